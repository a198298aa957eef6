/// <summary>
/// Rolls jackpot values up to their targets. A rolling type is a table of rows {gap, units per
/// second}: the first row whose gap the distance to the target reaches gives the speed, so a far
/// target is closed fast and a near one slowly.
/// </summary>
public class iG_JpRollingMgr
{
	private static iG_JpRollingMgr m_Instance = null;
	public static iG_JpRollingMgr Instance
	{
		get
		{
			if (m_Instance == null) { m_Instance = new iG_JpRollingMgr(); }
			return m_Instance;
		}
	}

	//S4R JP 顯示器: 與目標的差距, 每秒增加的值
	public readonly float[,] ROLLING_TYPE_S4R = new float[,] { { 10000, 20000 }, { 1000, 4000 }, { 100, 800 }, { 0, 200 } };

	/// <summary>
	/// One step of iDeltaTime milliseconds from fNow toward iTarget, never past it. A target below
	/// fNow (a won jackpot starting again) is taken at once.
	/// </summary>
	public float GetRollingValue(float fNow, int iTarget, float[,] rollingType, int iDeltaTime)
	{
		if (fNow >= iTarget)
		{
			return iTarget;
		}
		float gap = iTarget - fNow;
		int rows = rollingType.GetLength(0);
		float speed = rollingType[rows - 1, 1];
		for (int i = 0; i < rows; i++)
		{
			if (gap >= rollingType[i, 0])
			{
				speed = rollingType[i, 1];
				break;
			}
		}
		fNow += speed * iDeltaTime / 1000f;
		return (fNow > iTarget) ? iTarget : fNow;
	}
}
