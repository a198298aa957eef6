// Stand-in for the NGUI plug-in: widgets (sprites, labels, textures), atlases, fonts and sprite animation.
// Nothing is drawn; the widgets hold the values that the game sets and reads.
using System;
using System.Collections.Generic;
using UnityEngine;

/// Anything with an alpha that tweens can fade: widgets and panels.
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color m_color = Color.white;
	[SerializeField] protected int m_depth;
	[SerializeField] protected int m_width = 100;
	[SerializeField] protected int m_height = 100;

	public Color color { get { return m_color; } set { m_color = value; } }
	public override float alpha { get { return m_color.a; } set { m_color.a = value; } }
	public int depth { get { return m_depth; } set { m_depth = value; } }
	public int width { get { return m_width; } set { m_width = value; } }
	public virtual int height { get { return m_height; } set { m_height = value; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }

	/// Puts the widget on whole pixels at scale 1.
	public virtual void MakePixelPerfect()
	{
		Transform t = transform;
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		t.localScale = new Vector3(1f, 1f, t.localScale.z);
	}
}

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] protected float m_fillAmount = 1f;

	/// How much of a filled sprite shows, 0..1.
	public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
}

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, width, height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public float pixelSize = 1f;

	public UISpriteData GetSprite(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName)) return null;
		return spriteList.Find(s => s.name == spriteName);
	}
}

/// A bitmap font asset; labels only keep a reference to it.
public class UIFont : MonoBehaviour
{
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	/// The atlas entry of spriteName; without an atlas entry (no art) a blank entry of the widget's size.
	public UISpriteData GetAtlasSprite()
	{
		UISpriteData data = atlas != null ? atlas.GetSprite(spriteName) : null;
		return data ?? new UISpriteData { name = spriteName, width = width, height = height };
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData data = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (data == null) return;
		float px = atlas.pixelSize;
		width = Mathf.RoundToInt(data.width * px);
		height = Mathf.RoundToInt(data.height * px);
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string m_text = "";
	public UIFont bitmapFont;
	public int fontSize = 16;
	public int spacingX;

	public string text { get { return m_text; } set { m_text = value ?? ""; } }

	/// At least one line of fontSize per line of text.
	public override int height
	{
		get
		{
			int lines = 1;
			foreach (char c in m_text) if (c == '\n') lines++;
			return Math.Max(m_height, lines * fontSize);
		}
		set { base.height = value; }
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

/// Plays the atlas sprites whose names start with namePrefix on the UISprite beside it.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
	public bool snap = true;

	UISprite m_sprite;
	readonly List<string> m_names = new List<string>();
	float m_delta;
	int m_index;
	bool m_active = true;

	public int frames { get { return m_names.Count; } }
	public bool isPlaying { get { return m_active; } }

	void Start() { RebuildSpriteList(); }

	void Update()
	{
		if (!m_active || m_names.Count < 2 || framesPerSecond <= 0) return;
		m_delta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (m_delta >= rate)
		{
			m_delta -= rate;
			if (m_index + 1 >= m_names.Count && !loop) { m_active = false; return; }
			m_index = (m_index + 1) % m_names.Count;
			ShowFrame();
		}
	}

	void RebuildSpriteList()
	{
		if (m_sprite == null) m_sprite = GetComponent<UISprite>();
		m_names.Clear();
		if (m_sprite == null || m_sprite.atlas == null) return;
		foreach (UISpriteData d in m_sprite.atlas.spriteList)
			if (string.IsNullOrEmpty(namePrefix) || d.name.StartsWith(namePrefix, StringComparison.Ordinal)) m_names.Add(d.name);
		m_names.Sort(StringComparer.Ordinal);
	}

	void ShowFrame()
	{
		if (m_sprite == null || m_index >= m_names.Count) return;
		m_sprite.spriteName = m_names[m_index];
		if (snap) m_sprite.MakePixelPerfect();
	}

	public void Play() { m_active = true; }
	public void Pause() { m_active = false; }
}
