/*
 * Publishes the camera as a static instance and, in Awake, widens its aspect to at least m_fW /
 * m_fH (960 by 640 when unset), recording in m_bChgAspect whether it changed.
 */
using UnityEngine;

public class OK2_CameraScreen : MonoBehaviour
{
	private static OK2_CameraScreen m_Instance;

	[HideInInspector]
	public bool m_bChgAspect;

	private float m_fRate = 1f;

	public float m_fW;

	public float m_fH;

	public static OK2_CameraScreen Instance => m_Instance;

	private void Awake()
	{
		m_Instance = this;
		Debug.LogError("camera.aspect = " + GetComponent<Camera>().aspect);
		if (m_fW == 0f)
		{
			m_fW = 960f;
			Debug.LogError("m_fW is 0, auto set 960");
		}
		if (m_fH == 0f)
		{
			m_fH = 640f;
			Debug.LogError("m_fH is 0, auto set 640");
		}
		m_fRate = m_fW / m_fH;
		// A 4:3 screen (1.33) is below 960 / 640 = 1.5 and is forced to 1.5, while wider screens
		// keep their own aspect.
		if (GetComponent<Camera>().aspect < m_fRate)
		{
			Debug.LogError("camera.aspect = " + GetComponent<Camera>().aspect + ", change to : " + m_fRate);
			GetComponent<Camera>().aspect = m_fRate;
			m_bChgAspect = true;
		}
		else
		{
			m_bChgAspect = false;
		}
	}

	public void OnDestroy()
	{
		m_Instance = null;
	}
}
