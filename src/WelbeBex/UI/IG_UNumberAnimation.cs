using UnityEngine;
using UnityEngine.UI;

public delegate void UFinishRollingCB();

/// <summary>
/// Rolls the number shown on the Text beside it (UI version of IG_NumberAnimation): SetTargetNumber
/// rolls from the shown value to the target in the rolling time, then calls the finish callback;
/// SetTargetNumberNow shows the target at once and calls nothing.
/// </summary>
public class IG_UNumberAnimation : MonoBehaviour
{
	public string m_sNumDisplayType = "F0";

	private double m_dNumber = 0;
	private double m_dStartNumber = 0;
	private double m_dTargetNumber = 0;
	private double m_dRollingTime = 1.0;
	private double m_dPassTime = 0;
	private bool m_bRolling = false;
	private Text m_Text = null;
	private UFinishRollingCB m_FinishRollingCB = null;

	void Update()
	{
		if (!m_bRolling)
			return;
		m_dPassTime += Time.deltaTime;
		if (m_dRollingTime <= 0 || m_dPassTime >= m_dRollingTime)
		{
			m_bRolling = false;
			m_dNumber = m_dTargetNumber;
			_show();
			if (m_FinishRollingCB != null)
				m_FinishRollingCB();
			return;
		}
		m_dNumber = System.Math.Floor(m_dStartNumber + (m_dTargetNumber - m_dStartNumber) * (m_dPassTime / m_dRollingTime));
		_show();
	}

	public void SetTargetNumberNow(double dNumber)
	{
		m_bRolling = false;
		m_dNumber = m_dTargetNumber = dNumber;
		_show();
	}

	public void SetTargetNumber(double dNumber)
	{
		m_dStartNumber = m_dNumber;
		m_dTargetNumber = dNumber;
		m_dPassTime = 0;
		m_bRolling = true;
	}

	public void SetRollingTime(double dRollingTime)
	{
		m_dRollingTime = dRollingTime;
	}

	/// <summary>
	/// Kept until replaced: every later roll ends with it too.
	/// </summary>
	public void SetFinishRollingCB(UFinishRollingCB cb)
	{
		m_FinishRollingCB = cb;
	}

	public double GetNumber()
	{
		return m_dNumber;
	}

	private void _show()
	{
		if (m_Text == null)
			m_Text = GetComponent<Text>();
		if (m_Text != null)
			m_Text.text = m_dNumber.ToString(m_sNumDisplayType);
	}
}
