// Stand-in for the NGUI plug-in: the tween components (UITweener, TweenAlpha/Color/Position/Rotation/Scale).
// They are behaviours: each Update advances the tween by the frame's time and fires onFinished at the end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Style style = Style.Once;
	public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	/// Old-style finish call: callWhenFinished is sent as a message to eventReceiver (or this object).
	public GameObject eventReceiver;
	public string callWhenFinished;

	bool m_started;
	float m_startTime;
	float m_factor;
	int m_direction = 1;

	void Update()
	{
		float now = ignoreTimeScale ? Time.unscaledTime : Time.time;
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!m_started)
		{
			m_started = true;
			m_startTime = now + delay;
		}
		if (now < m_startTime) return;
		if (now - delta < m_startTime) delta = now - m_startTime;

		m_factor += (duration > 0f ? delta / duration : 1f) * m_direction;
		if (style == Style.Loop)
		{
			if (m_factor > 1f) m_factor -= Mathf.Floor(m_factor);
			else if (m_factor < 0f) m_factor -= Mathf.Floor(m_factor);
		}
		else if (style == Style.PingPong)
		{
			if (m_factor > 1f) { m_factor = 1f - (m_factor - Mathf.Floor(m_factor)); m_direction = -1; }
			else if (m_factor < 0f) { m_factor = -m_factor; m_factor -= Mathf.Floor(m_factor); m_direction = 1; }
		}

		if (style == Style.Once && (m_direction > 0 ? m_factor >= 1f : m_factor <= 0f))
		{
			m_factor = Mathf.Clamp01(m_factor);
			Sample(m_factor, true);
			enabled = false;
			Finish();
		}
		else Sample(m_factor, false);
	}

	void Finish()
	{
		UITweener before = current;
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
			if (!string.IsNullOrEmpty(callWhenFinished))
				(eventReceiver != null ? eventReceiver : gameObject).SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		finally { current = before; }
	}

	/// Applies the tween at the given factor, shaped by the curve.
	public void Sample(float factor, bool isFinished)
	{
		float v = Mathf.Clamp01(factor);
		if (animationCurve != null) v = animationCurve.Evaluate(v);
		OnUpdate(v, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		m_direction = forward ? 1 : -1;
		enabled = true;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// Back to the start of the current direction (from when forward, to when reversed), delay included.
	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = m_direction < 0 ? 1f : 0f;
		Sample(m_factor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
	public void RemoveOnFinished(EventDelegate del) { EventDelegate.Remove(onFinished, del); }

	/// Gets or adds the tween on the object and starts it once forward from the beginning.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.m_started = false;
		comp.m_factor = 0f;
		comp.m_direction = 1;
		comp.style = Style.Once;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}

	/// Ends a zero-length tween at once.
	protected static T Started<T>(T comp, float duration) where T : UITweener
	{
		if (duration > 0f) return comp;
		comp.m_factor = 1f;
		comp.Sample(1f, true);
		comp.enabled = false;
		return comp;
	}
}

/// Fades the UIRect (widget or panel) or the SpriteRenderer on its object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	float m_alpha = 1f;

	public float value
	{
		get
		{
			UIRect rect = GetComponent<UIRect>();
			if (rect != null) return rect.alpha;
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			return sr != null ? sr.color.a : m_alpha;
		}
		set
		{
			m_alpha = value;
			UIRect rect = GetComponent<UIRect>();
			if (rect != null) { rect.alpha = value; return; }
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null) { Color c = sr.color; c.a = value; sr.color = c; }
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.LerpUnclamped(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		return Started(comp, duration);
	}
}

/// Tints the widget or the SpriteRenderer on its object.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	Color m_color = Color.white;

	public Color value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			return sr != null ? sr.color : m_color;
		}
		set
		{
			m_color = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.color = value; return; }
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null) sr.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.LerpUnclamped(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		return Started(comp, duration);
	}
}

/// Moves the object's local position.
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.LerpUnclamped(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		return Started(comp, duration);
	}
}

/// Turns the object's local rotation between two sets of Euler angles.
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Euler(Vector3.LerpUnclamped(from, to, factor)); }
}

/// Scales the object's local scale.
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.LerpUnclamped(from, to, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		return Started(comp, duration);
	}
}
