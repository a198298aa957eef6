using System.Collections.Generic;

/// <summary>
/// One hit fish of a blast request: which script, group, line and fish it is, how many of its
/// type are in the scene, and its special kind (1 wind, 2 lightning).
/// </summary>
public class iG06_HitFishInfo
{
	public int m_iMainScriptID;
	public int m_iGroupIndexID;
	public int m_iLineID;
	public int m_iFishIndexID;
	public sbyte m_cFishKind;
	public int m_iFishAliveNum;
	public sbyte m_cFishSpecialID;
	public int m_iFishNowHitIndexID;
	public int m_iFishSerialID;
}

/// <summary>
/// The fish that one bullet hit, sent with the blast request.
/// </summary>
public class iG06_BlastInfo
{
	public List<iG06_HitFishInfo> m_vecHitFishInfo = new List<iG06_HitFishInfo>();
}

/// <summary>
/// One fish that a blast killed: its serial and fish ID, the credit it won now and its odds.
/// A serial ID of -1 means no fish on the paths.
/// </summary>
public class iG06_DieFishInfo
{
	public int m_iFishSerialID;
	public int m_iFishIndexID;
	public int m_iFishNowDieNowWin;
	public int m_iFishNowOdds;
}

public class iG06_DieResult
{
	public List<iG06_DieFishInfo> m_vecDieFishInfo = new List<iG06_DieFishInfo>();
}

/// <summary>
/// The server's answer to a blast: whose bullet, its property (bullet type), the player state it
/// leaves, the bet, the rush time (ms) and odds of the fire award, and the fish that died.
/// </summary>
public class iG06_BlastResultInfo
{
	public sbyte m_cPlayerID;
	public int m_iBulletID;
	public sbyte m_cBulletProperty;
	public int m_iPlayerState;
	public int m_iBet;
	public int m_iRushTime;
	public int m_iRushOdds;
	public iG06_DieResult m_sDieResult = new iG06_DieResult();
}

/// <summary>
/// The theme's settings: the credit gates, the bet steps, and the odds tables by fish ID, small
/// (m_OddsIndex 0) or big.
/// </summary>
public class iG06_ThemeSettings
{
	public int m_iMinGate;
	public int m_iMaxGate;
	public int m_OddsIndex;
	public List<int> m_vecCreditBetRange = new List<int>();
	public List<int> m_vecFishOddsTableSmallMin = new List<int>();
	public List<int> m_vecFishOddsTableSmallMax = new List<int>();
	public List<int> m_vecFishOddsTableBigMin = new List<int>();
	public List<int> m_vecFishOddsTableBigMax = new List<int>();
}

/// <summary>
/// A main script (main group) the server runs: its ID and its state (1 to 4: the king of the
/// stage, see GameDefine.ScriptStatusID).
/// </summary>
public class iG06_MainScriptInfo
{
	public int m_iMainScriptID;
	public sbyte m_cNowScriptState;
}
