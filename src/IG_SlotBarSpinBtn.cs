using UnityEngine;

/// <summary>
/// IG_SlotBarSpinBtn
/// </summary>
public class IG_SlotBarSpinBtn : MonoBehaviour
{
	/// <summary>
	/// A press held for one second becomes a hold reported from Update; released earlier, it
	/// reports a click.
	/// </summary>
	private int m_iPressState = 0;	//0, normal; 1, pressed; 2, hold pressed; 3, released before hold
	private double m_dPressTime = 0.0f;

	// Use this for initialization
	private void Start ()
    {
		m_iPressState = 0;
		m_dPressTime = 0.0f;
	}
    
	// Update is called once per frame
	void Update ()
    {
		if (m_iPressState == 1)
		{
			m_dPressTime += Time.deltaTime;
			if (m_dPressTime >= 1.0f)
			{
				m_dPressTime = 0.0f;
				m_iPressState = 2;
				OnClick();
			}
		}
	}

	/// <summary>
	/// State 0 also reports a hold, covering the release after a hold has fired.
	/// </summary>
	private void OnClick()
	{
		if (m_iPressState == 1 || m_iPressState == 3)
		{
			IG_SlotBar.m_bSpinBtnClicked = true;
		}
		else
		{
			IG_SlotBar.m_bSpinBtnHoldPressed = true;
		}

		m_iPressState = 0;
		m_dPressTime = 0.0f;
	}

	private void OnPress(bool bpress)
	{
		if (bpress)
		{
			m_iPressState = 1;
		}
		else if (m_iPressState == 1)
		{
			m_iPressState = 3;
			m_dPressTime = 0.0f;
		}
	}
}
