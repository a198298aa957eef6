// Stand-in for the NGUI plug-in: event delegates, buttons, event listeners, inputs, panels, grids,
// scroll views, progress bars, the UI root and NGUITools. Clicks arrive as the "OnClick"/"OnPress" messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// A callback kept in NGUI event lists: a delegate, or a method named on a target behaviour.
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour m_target;
	[SerializeField] string m_methodName;
	Callback m_callback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { m_callback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { m_target = target; m_methodName = methodName; }

	/// Runs the callback; false when there is nothing (left) to call.
	public bool Execute()
	{
		if (m_callback != null)
		{
			UnityEngine.Object owner = m_callback.Target as UnityEngine.Object;
			if (m_callback.Target is UnityEngine.Object && owner == null) return false;
			m_callback();
			return true;
		}
		if (m_target == null || string.IsNullOrEmpty(m_methodName)) return false;
		for (Type t = m_target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m == null) continue;
			m.Invoke(m_target, null);
			return true;
		}
		Debug.LogWarning("EventDelegate: no method " + m_methodName + "() on " + m_target.GetType().Name);
		return false;
	}

	bool Same(EventDelegate other)
	{
		if (other == null) return false;
		if (ReferenceEquals(this, other)) return true;
		if (m_callback != null) return m_callback == other.m_callback;
		return other.m_callback == null && ReferenceEquals(m_target, other.m_target) && m_methodName == other.m_methodName;
	}

	/// Runs every delegate of the list once.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null || !list.Contains(d)) continue;
			d.Execute();
		}
	}

	/// Adds the delegate unless an equal one is already in the list; returns the one in the list.
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return null;
		EventDelegate same = list.Find(ev.Same);
		if (same != null) return same;
		list.Add(ev);
		return ev;
	}

	public static void Set(List<EventDelegate> list, Callback callback) { Set(list, new EventDelegate(callback)); }
	public static void Set(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return;
		list.Clear();
		if (ev != null) list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return false;
		return list.RemoveAll(ev.Same) > 0;
	}
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled }

	public virtual void SetState(State state, bool instant) { }
}

/// Fires onClick when the object gets the "OnClick" message while the button is enabled.
public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite, hoverSprite, pressedSprite, disabledSprite;

	/// Enabled when the component is, and its 2D collider (if any) is.
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider2D c = GetComponent<Collider2D>();
			return c == null || c.enabled;
		}
		set
		{
			Collider2D c = GetComponent<Collider2D>();
			if (c != null) c.enabled = value;
			enabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	void OnClick()
	{
		if (!isEnabled) return;
		UIButton before = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = before; }
	}
}

/// Hands the object's "OnClick" and "OnPress" messages on to delegates.
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

/// A text field: value holds the text (shown on its label); typing fires onChange.
public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] string m_value = "";

	public string value
	{
		get { return m_value; }
		set
		{
			value = value ?? "";
			if (label == null) label = GetComponentInChildren<UILabel>(true);
			if (label != null) label.text = value;
			if (value == m_value) return;
			m_value = value;
			Fire(onChange);
		}
	}

	public string text { get { return value; } set { this.value = value; } }

	public bool isSelected
	{
		get { return selection == this; }
		set { if (value) selection = this; else if (selection == this) selection = null; }
	}

	/// Sets the value to the one saved for the input: no input names a key to save under, so the
	/// value stays as it is.
	public void LoadValue()
	{
	}

	void Fire(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = before; }
	}
}

public class UIPanel : UIRect
{
	[SerializeField] float m_alpha = 1f;
	public int depth;
	public Vector2 clipOffset;
	public Vector4 clipRange;
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	public override float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
}

/// Lays out its active children in one row, cellWidth apart.
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		int x = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(cellWidth * x++, 0f, child.localPosition.z);
		}
	}
}

/// A clipped view; it scrolls by moving itself against its panel's clip offset, and ResetPosition undoes that.
public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;

	UIPanel m_panel;
	Vector3 m_startPos;
	Vector2 m_startOffset;
	bool m_hasStart;

	public UIPanel panel { get { if (m_panel == null) m_panel = GetComponent<UIPanel>(); return m_panel; } }

	void Awake() { Remember(); }

	void Remember()
	{
		if (m_hasStart) return;
		m_hasStart = true;
		m_startPos = transform.localPosition;
		m_startOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	/// Back to where the view started.
	public void ResetPosition()
	{
		Remember();
		transform.localPosition = m_startPos;
		if (panel != null) panel.clipOffset = m_startOffset;
	}
}

public class UIProgressBar : MonoBehaviour
{
	public int numberOfSteps;
	[SerializeField] protected float m_value = 1f;

	public float value { get { return m_value; } }

	void Start()
	{
		OnStart();
		ForceUpdate();
	}

	protected virtual void OnStart() { }

	/// Shows the value; a subclass draws it.
	public virtual void ForceUpdate() { }
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, bool undo)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	/// A copy of the prefab under the parent, at the parent's origin.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.name = prefab.name;
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// Draw calls are made by the renderer; there is none here.
	public static void ImmediatelyCreateDrawCalls(GameObject root) { }
}
