using UnityEngine;

/// <summary>
/// Rolls the number shown on the UILabel beside it. SetTargetNumber rolls from the shown value to
/// the target in the rolling time, then calls the finish callback; SetTargetNumberNow shows the
/// target at once and calls nothing. The label shows number × ratio in m_sNumDisplayType.
/// </summary>
public class IG_NumberAnimation : MonoBehaviour
{
	public string m_sNumDisplayType = "F0";
	/// <summary>
	/// Keeps the rolling number whole, so a fractional display type shows no fractions mid-roll.
	/// </summary>
	public bool m_bInteger = false;

	private double m_dNumber = 0;
	private double m_dStartNumber = 0;
	private double m_dTargetNumber = 0;
	private double m_dRollingTime = 1.0;
	private double m_dPassTime = 0;
	private double m_dRatio = 1;
	private bool m_bRolling = false;

	private UILabel m_Label = null;
	private RollingCB m_RollingCB = null;
	private FinishRollingCB m_FinishRollingCB = null;

	void Update()
	{
		if (m_bRolling == false)
		{
			return;
		}
		m_dPassTime += Time.deltaTime;
		if ((m_dRollingTime <= 0) || (m_dPassTime >= m_dRollingTime))
		{
			// A target equal to the shown number still finishes here, so the callback always comes.
			m_bRolling = false;
			m_dNumber = m_dTargetNumber;
			_show();
			if (m_FinishRollingCB != null)
			{
				m_FinishRollingCB();
			}
			return;
		}
		m_dNumber = m_dStartNumber + (m_dTargetNumber - m_dStartNumber) * (m_dPassTime / m_dRollingTime);
		if (m_bInteger)
		{
			m_dNumber = System.Math.Floor(m_dNumber);
		}
		_show();
	}

	public void SetTargetNumberNow(double dNumber)
	{
		m_bRolling = false;
		m_dNumber = m_dTargetNumber = dNumber;
		_show();
	}

	/// <summary>
	/// The rolling callback is called once as the roll starts.
	/// </summary>
	public void SetTargetNumber(double dNumber)
	{
		m_dStartNumber = m_dNumber;
		m_dTargetNumber = dNumber;
		m_dPassTime = 0;
		m_bRolling = true;
		if (m_RollingCB != null)
		{
			m_RollingCB();
		}
	}

	/// <summary>
	/// Adds to the target, not to the shown number, so an add during a roll extends it.
	/// </summary>
	public void AddTargetNumberNow(double dAddNumber)
	{
		SetTargetNumberNow(m_dTargetNumber + dAddNumber);
	}

	public void AddTargetNumber(double dAddNumber)
	{
		SetTargetNumber(m_dTargetNumber + dAddNumber);
	}

	/// <summary>
	/// Seconds for a whole roll, whatever its distance.
	/// </summary>
	public void SetRollingTime(double dRollingTime)
	{
		m_dRollingTime = dRollingTime;
	}

	public void SetRollingCB(RollingCB cb)
	{
		m_RollingCB = cb;
	}

	/// <summary>
	/// Kept until replaced: every later roll ends with it too.
	/// </summary>
	public void SetFinishRollingCB(FinishRollingCB cb)
	{
		m_FinishRollingCB = cb;
	}

	/// <summary>
	/// The number shown, before the ratio.
	/// </summary>
	public double GetNumber()
	{
		return m_dNumber;
	}

	public void SetRatio(double dRatio)
	{
		m_dRatio = dRatio;
		_show();
	}

	public void SetNumDisplayType(string sType)
	{
		m_sNumDisplayType = sType;
		_show();
	}

	private void _show()
	{
		if (m_Label == null)
		{
			m_Label = gameObject.GetComponent<UILabel>();
		}
		if (m_Label != null)
		{
			m_Label.text = (m_dNumber * m_dRatio).ToString(m_sNumDisplayType);
		}
	}
}
