/*
 * Counts down a given number of seconds, flashing each of the last three numbers with the label's
 * alpha and scale tweens and a sound, then calls the callback given to StartCD. The component
 * stays disabled until StartCD enables it, so FixedUpdate only polls while a count runs. clear and
 * StopCD disable it again, and StopCD also fires the callback early.
 */
using UnityEngine;
using System;

public class S4R_CountDownHnd : MonoBehaviour {

	public UILabel m_txtNum = null;
	public S4R_SoundMgr m_SndMgr = null;

	private TweenAlpha m_twAlpha = null;
	private TweenScale m_twScale = null;

	public delegate void cbFunc();
	private cbFunc	m_cb = null;

	private int		m_iCount = 0;
	private long	m_lBefTime = 0;

	void Awake()
	{
		if(m_txtNum == null)
			Debug.LogError("m_txtNum is null");
		m_twAlpha = m_txtNum.GetComponent<TweenAlpha>();
		if(m_twAlpha == null)
			Debug.LogError("m_twAlpha is null");
		m_twAlpha.enabled = false;
		m_twScale = m_txtNum.GetComponent<TweenScale>();
		if(m_twScale == null)
			Debug.LogError("m_twScale is null");
		m_twScale.enabled = false;
	}
	// Use this for initialization
	void Start () 
	{
		enabled = false;
    }
    
    void FixedUpdate()
    {
		_chkCD();
	}

	public void init()
	{
		m_txtNum.alpha = 0.0f;
		m_twAlpha.enabled = false;
		m_twAlpha.ResetToBeginning();
		m_twScale.enabled = false;
		m_twScale.ResetToBeginning();
	}

	public void clear()
	{
		enabled = false;
		init();
	}

	public void StartCD(int cdTime, cbFunc callback)
	{
		m_cb = callback;
		m_iCount = cdTime;
		init();
		m_lBefTime = DateTime.Now.Ticks;
		enabled = true;
	}

	public void StopCD()
	{
		clear();
		if(m_cb != null)
			m_cb();
	}

	private void _chkCD()
	{
		long	iCurTime = DateTime.Now.Ticks;
		// DateTime ticks are 100 ns, so multiplying by 0.0000001 gives seconds; the count drops
		// once per elapsed second, measured from the previous step.
		if( ((iCurTime - m_lBefTime) * 0.0000001) >= 1)
		{
			m_lBefTime = iCurTime;
			m_iCount--;
			Debug.LogWarning(m_iCount);
			if(m_iCount <= 3 && m_iCount > 0) 
			{
				m_txtNum.text = m_iCount + string.Empty;
				init();
				m_twAlpha.enabled = true;
				m_twScale.enabled = true;
				m_SndMgr.Play(m_SndMgr.JP_COUNTDOWN, false, 0.8f);
			}
			if(m_iCount == 0)
			{
				StopCD();
			}
		}
	}
}
