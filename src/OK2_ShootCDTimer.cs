using UnityEngine;

/// <summary>
/// The countdown beside the shoot buttons of a special barrel: it shows the seconds left and,
/// when they run out before the player shoots, shoots for the player.
/// </summary>
public class OK2_ShootCDTimer : MonoBehaviour
{
	public delegate void cbFunc();

	public UILabel m_txtTime;

	private float m_fLeft;
	private cbFunc m_cbTimeUp;

	private void Awake()
	{
		if (m_txtTime == null) { Debug.LogError("UILabel m_txtTime is null"); }
		gameObject.SetActive(false);
	}

	public void startCD(int iSeconds, cbFunc cbTimeUp)
	{
		m_fLeft = iSeconds;
		m_cbTimeUp = cbTimeUp;
		m_txtTime.text = iSeconds + "";
		gameObject.SetActive(true);
	}

	public void stopCD()
	{
		m_cbTimeUp = null;
		gameObject.SetActive(false);
	}

	private void Update()
	{
		m_fLeft -= Time.deltaTime;
		m_txtTime.text = Mathf.CeilToInt(Mathf.Max(m_fLeft, 0f)) + "";
		if (m_fLeft <= 0f)
		{
			cbFunc cb = m_cbTimeUp;
			stopCD();
			if (cb != null)
			{
				cb();
			}
		}
	}
}
