using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays frames on the Image beside it, at m_FPS. A clip that does not loop stops on its last frame
/// and hides the object if m_bHideWhenEnd. The frames are taken up by RebuildSpriteList.
/// </summary>
public class iG_UImageAnimation : MonoBehaviour
{
	public int m_FPS = 20;
	public bool loop = true;
	public bool m_bHideWhenEnd = false;
	public Sprite[] frames = new Sprite[0];

	private Sprite[] m_Frames = new Sprite[0];
	private int m_iCurFrame = 0;
	private float m_fDelta = 0;
	private bool m_bPlaying = true;
	private Image m_Image = null;

	public void RebuildSpriteList()
	{
		m_Frames = frames != null ? (Sprite[])frames.Clone() : new Sprite[0];
		m_iCurFrame = 0;
		_show();
	}

	/// <summary>
	/// Starts from the first frame; with bOnlyFirstFrame it stays there.
	/// </summary>
	public void ResetToBeginningAndPlay(bool bOnlyFirstFrame)
	{
		if (m_Frames.Length == 0)
			RebuildSpriteList();
		m_iCurFrame = 0;
		m_fDelta = 0;
		m_bPlaying = !bOnlyFirstFrame;
		_show();
	}

	void Update()
	{
		if (!m_bPlaying || m_FPS <= 0 || m_Frames.Length == 0)
			return;
		m_fDelta += Time.deltaTime;
		float interval = 1f / m_FPS;
		if (m_fDelta < interval)
			return;
		m_fDelta -= interval;
		if (++m_iCurFrame >= m_Frames.Length)
		{
			if (loop)
				m_iCurFrame = 0;
			else
			{
				m_iCurFrame = m_Frames.Length - 1;
				m_bPlaying = false;
				if (m_bHideWhenEnd)
					gameObject.SetActive(false);
			}
		}
		_show();
	}

	private void _show()
	{
		if (m_Image == null)
			m_Image = GetComponent<Image>();
		if (m_Image != null && m_iCurFrame < m_Frames.Length)
			m_Image.sprite = m_Frames[m_iCurFrame];
	}
}
