using UnityEngine;

/// <summary>
/// A countdown for one answer of the server: StartCD starts it again, StopCD stops it, and when
/// DEF_TIME_OUT seconds pass first, the main game reports ErrCode and leaves.
/// </summary>
public class OK2_ShootTimeOut : MonoBehaviour
{
	public float DEF_TIME_OUT = 10f;
	public int ErrCode = (int)lannelio.GameErrorCode.SERVER_TOOLONG_NOT_RESPONSE_CLIENT;

	private float m_fLeft = -1f;

	public void StartCD()
	{
		m_fLeft = DEF_TIME_OUT;
	}

	public void StopCD()
	{
		m_fLeft = -1f;
	}

	private void Update()
	{
		if (m_fLeft < 0f)
		{
			return;
		}
		m_fLeft -= Time.unscaledDeltaTime;
		if (m_fLeft < 0f && OK2_GlobalResource.Instance != null)
		{
			OK2_GlobalResource.Instance.MainGame.OnServerTimeout(0f, (uint)ErrCode, string.Empty, true);
		}
	}
}
