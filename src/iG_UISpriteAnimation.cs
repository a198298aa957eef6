using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays, on the UISprite beside it, the atlas sprites whose names start with namePrefix, in name
/// order. m_iStartIndex and m_iEndIndex pick the range of that list (both 0: the whole list); a
/// start past the end plays backwards. A clip that does not loop stops on its last frame, turns
/// the script off, hides the object if m_bHideWhenEnd, then calls callWhenFinished.
/// </summary>
public class iG_UISpriteAnimation : MonoBehaviour
{
	public delegate void cbFunc();

	public int m_FPS = 30;
	public bool loop = true;
	public bool m_Snap = true;
	public int m_iStartIndex = 0;
	public int m_iEndIndex = 0;
	public bool m_bHideWhenEnd = false;
	public bool m_bIgnoreTimeScale = false;
	public cbFunc callWhenFinished = null;

	[SerializeField] protected string m_sNamePrefix = "";

	protected List<string> m_vecSpriteName = new List<string>();
	protected bool m_bListDirty = true;
	protected int m_iCurFrame = 0;
	private float m_fDelta = 0;
	private UISprite m_Sprite = null;

	/// <summary>
	/// Looked up on first use, so other scripts may use it before this one's Awake.
	/// </summary>
	public UISprite sprite
	{
		get
		{
			if (m_Sprite == null) { m_Sprite = gameObject.GetComponent<UISprite>(); }
			return m_Sprite;
		}
	}

	public UIAtlas atlas
	{
		get { return sprite.atlas; }
		set { sprite.atlas = value; m_bListDirty = true; }
	}

	public string namePrefix
	{
		get { return m_sNamePrefix; }
		set { m_sNamePrefix = value; m_bListDirty = true; }
	}

	public int framesPerSecond
	{
		get { return m_FPS; }
		set { m_FPS = value; }
	}

	/// <summary>
	/// Frames in the played range.
	/// </summary>
	public int frames
	{
		get
		{
			int st, ed;
			if (!_getRange(out st, out ed)) { return 0; }
			return Mathf.Abs(ed - st) + 1;
		}
	}

	/// <summary>
	/// Index of the shown frame in the whole prefix list.
	/// </summary>
	public int CurrentFrame
	{
		get { return m_iCurFrame; }
	}

	void Update()
	{
		int st, ed;
		if (!_getRange(out st, out ed))
		{
			// Nothing to play counts as played through.
			if (!loop) { _finish(); }
			return;
		}
		if (m_FPS <= 0) { return; }

		m_fDelta += m_bIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float rate = 1f / m_FPS;
		while (m_fDelta >= rate)
		{
			m_fDelta -= rate;
			if (m_iCurFrame == ed)
			{
				if (!loop)
				{
					_finish();
					return;
				}
				m_iCurFrame = st;
			}
			else
			{
				m_iCurFrame += (ed > st) ? 1 : -1;
			}
			_applyFrame(m_iCurFrame);
		}
	}

	/// <summary>
	/// Shows the first frame of the range. bRebuild reads the sprite list again, as after a change
	/// of prefix or atlas.
	/// </summary>
	public void ResetToBeginning(bool bRebuild)
	{
		if (bRebuild) { m_bListDirty = true; }
		m_fDelta = 0;
		int st, ed;
		if (_getRange(out st, out ed))
		{
			m_iCurFrame = st;
			_applyFrame(st);
		}
	}

	/// <summary>
	/// Shows frame iIndex of the whole prefix list; an index outside it is ignored.
	/// </summary>
	public void ChangeSprite(int iIndex)
	{
		if (m_bListDirty) { RebuildSpriteList(); }
		if (iIndex < 0 || iIndex >= m_vecSpriteName.Count) { return; }
		m_iCurFrame = iIndex;
		_applyFrame(iIndex);
	}

	public virtual void RebuildSpriteList()
	{
		m_vecSpriteName.Clear();
		_addSprites(atlas, null);
		m_bListDirty = false;
	}

	/// <summary>
	/// Adds the atlas's sprites with the prefix, in name order; vecAtlasOf, when given, gets the
	/// atlas of each one.
	/// </summary>
	protected void _addSprites(UIAtlas theAtlas, List<UIAtlas> vecAtlasOf)
	{
		if (theAtlas == null || theAtlas.spriteList == null) { return; }
		List<string> names = new List<string>();
		foreach (UISpriteData data in theAtlas.spriteList)
		{
			if (string.IsNullOrEmpty(m_sNamePrefix) || data.name.StartsWith(m_sNamePrefix)) { names.Add(data.name); }
		}
		names.Sort(System.StringComparer.Ordinal);
		m_vecSpriteName.AddRange(names);
		if (vecAtlasOf != null) { for (int i = 0; i < names.Count; i++) { vecAtlasOf.Add(theAtlas); } }
	}

	protected virtual void _applyFrame(int iIndex)
	{
		sprite.spriteName = m_vecSpriteName[iIndex];
		if (m_Snap) { sprite.MakePixelPerfect(); }
	}

	private bool _getRange(out int st, out int ed)
	{
		if (m_bListDirty) { RebuildSpriteList(); }
		int last = m_vecSpriteName.Count - 1;
		st = m_iStartIndex;
		ed = (m_iStartIndex == 0 && m_iEndIndex == 0) ? last : m_iEndIndex;
		st = Mathf.Clamp(st, 0, Mathf.Max(last, 0));
		ed = Mathf.Clamp(ed, 0, Mathf.Max(last, 0));
		return last >= 0;
	}

	/// <summary>
	/// The script is off before the callback, so the callback may set up and start the next clip.
	/// </summary>
	private void _finish()
	{
		enabled = false;
		if (m_bHideWhenEnd) { gameObject.SetActive(false); }
		if (callWhenFinished != null) { callWhenFinished(); }
	}
}
