using UnityEngine;

/// <summary>
/// Shakes a transform (the scene's shake root when none is given) for a number of steps: each step
/// moves it by a random offset of up to iRange units, the range shrinking by fDamp a step, and the
/// last step puts it back. A new shake ends the one before, unless bKeep keeps a longer one going.
/// </summary>
public class iG_ShakeEffect : MonoBehaviour
{
	public Transform m_tfShakeRoot;

	private static iG_ShakeEffect m_Instance;

	private Transform m_tf;
	private Vector3 m_v3Origin;
	private int m_iSteps;
	private int m_iStepFrames;
	private int m_iFrame;
	private float m_fRange;
	private float m_fDamp;

	/// <summary>
	/// The scene's shaker; without one in the scene a bare one shakes nothing visible.
	/// </summary>
	public static iG_ShakeEffect Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject("iG_ShakeEffect").AddComponent<iG_ShakeEffect>();
			}
			return m_Instance;
		}
	}

	private void Awake()
	{
		m_Instance = this;
		if (m_tfShakeRoot == null)
		{
			m_tfShakeRoot = transform;
		}
	}

	private void OnDestroy()
	{
		_stop();
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	/// <summary>
	/// iTimes steps (less than 1 counts as one jolt), one every iStepFrames frames.
	/// </summary>
	public void doShake(int iTimes, int iRange, bool bKeep, Transform tf = null, float fDamp = 0.9f, int iStepFrames = 1)
	{
		if (tf == null)
		{
			tf = m_tfShakeRoot != null ? m_tfShakeRoot : transform;
		}
		int iSteps = iTimes < 1 ? 1 : iTimes;
		if (bKeep && m_tf == tf && m_iSteps >= iSteps)
		{
			return;
		}
		_stop();
		m_tf = tf;
		m_v3Origin = tf.localPosition;
		m_iSteps = iSteps;
		m_iStepFrames = iStepFrames < 1 ? 1 : iStepFrames;
		m_iFrame = 0;
		m_fRange = iRange;
		m_fDamp = fDamp;
	}

	private void LateUpdate()
	{
		if (m_tf == null || ++m_iFrame % m_iStepFrames != 0)
		{
			return;
		}
		if (--m_iSteps <= 0)
		{
			_stop();
			return;
		}
		m_tf.localPosition = m_v3Origin + new Vector3(Random.Range(-m_fRange, m_fRange), Random.Range(-m_fRange, m_fRange), 0f);
		m_fRange *= m_fDamp;
	}

	private void _stop()
	{
		if (m_tf != null)
		{
			m_tf.localPosition = m_v3Origin;
		}
		m_tf = null;
	}
}
