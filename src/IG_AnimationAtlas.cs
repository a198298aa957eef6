/*
 * Configures a UISpriteAnimation on another object and, for non-looping animations, replays it at
 * intervals. Start copies the inspector settings onto the animation and pauses it when it does not
 * loop. FixedUpdate then accumulates time and waits delayTimeAfterStart seconds before the first
 * play. After that it requests a play every playOnceAfterTime seconds, starting each play only
 * once the previous run has stopped.
 */
using UnityEngine;

public class IG_AnimationAtlas : MonoBehaviour {
	
	public GameObject m_gameObject;
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = false;
	public bool snap = true;

	public int playOnceAfterTime = 0; //0 means don't need play once
	public int delayTimeAfterStart = 0; //in order to stick with other Animation atlas, when start, need delay some time

	/// <summary>
	/// When false, m_gameObject must already carry a UISpriteAnimation for Start to read back and
	/// configure.
	/// </summary>
	public bool m_bCreateAnimation = true;

	/// <summary>
	/// True while the initial delay is still pending; Start clears it for looping animations or
	/// when there is no delay.
	/// </summary>
	private bool m_bFirstPlay = true;

	private UISpriteAnimation m_AnimationScript;

	private bool m_bNeedPlayOnce = false;
	private double m_dPassTime = 0.0f;
	
	void Start () 
	{ 
		if (m_gameObject != null)
		{
			if (m_bCreateAnimation) {
				m_gameObject.AddComponent<UISpriteAnimation>();
			}
			
			m_AnimationScript = m_gameObject.GetComponent<UISpriteAnimation>();
			m_AnimationScript.namePrefix = namePrefix;
			m_AnimationScript.loop = loop;
			m_AnimationScript.framesPerSecond = framesPerSecond;
			m_AnimationScript.snap = snap;

			if (m_AnimationScript.loop || delayTimeAfterStart == 0) {
				m_bFirstPlay = false;
			}

			if (!m_AnimationScript.loop)
			{
				m_AnimationScript.Pause();
			}
			
			// With no start delay, the first play is requested at once rather than after a full
			// interval.
			if (!m_AnimationScript.loop && playOnceAfterTime > 0 && delayTimeAfterStart == 0)
			{
				m_bNeedPlayOnce = true;
			}
		}
	}

	void Update () {
	
	}

	void FixedUpdate()
	{
		if (m_gameObject != null && !m_AnimationScript.loop && playOnceAfterTime > 0)
		{
			if (m_bNeedPlayOnce == true)
			{
				if (m_AnimationScript.isPlaying != true)
				{
					m_AnimationScript.Play();
					m_bNeedPlayOnce = false;
				}
			}
			else
			{
				// Time accumulates only while no play is pending. Example: with a 2 s delay and a
				// 5 s interval, the first play is requested at 2 s, and each later request comes 5
				// s after the previous play started.
				m_dPassTime += Time.deltaTime;

				if (m_bFirstPlay) {

					if (m_dPassTime >= delayTimeAfterStart)
					{
						m_dPassTime = 0.0f;
						m_bNeedPlayOnce = true;
						m_bFirstPlay = false;
					}

				} else {

					if (m_dPassTime >= playOnceAfterTime)
					{
						m_dPassTime = 0.0f;
						m_bNeedPlayOnce = true;
					}
				}
			}
		}
	}
}
