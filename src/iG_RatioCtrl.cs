/// <summary>
/// Converts between the credits a game counts in and the cents the account holds:
/// cents = credits × m_iRatio.
/// </summary>
public class iG_RatioCtrl
{
	private static iG_RatioCtrl m_Instance = null;
	public static iG_RatioCtrl Instance
	{
		get
		{
			if (m_Instance == null) { m_Instance = new iG_RatioCtrl(); }
			return m_Instance;
		}
	}

	/// <summary>
	/// Cents per credit; 1 until a game sets its own.
	/// </summary>
	public int m_iRatio = 1;

	/// <summary>
	/// iRatio above 0 is used in place of m_iRatio.
	/// </summary>
	public int CreditToCent(int iCredit, int iRatio = -1)
	{
		return iCredit * ((iRatio > 0) ? iRatio : m_iRatio);
	}

	/// <summary>
	/// Whole credits; a remainder of cents is dropped.
	/// </summary>
	public int CentToCredit(int iCent)
	{
		return (m_iRatio > 0) ? iCent / m_iRatio : iCent;
	}
}
