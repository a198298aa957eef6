using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The OK2 game's shared state, one instance. The arrays are fields because callers fill and
/// resize them by ref: m_arrFishInfo ends at its first SerialID of -1, and m_arrFishHnd is indexed
/// by serial ID.
/// </summary>
public class OK2_GameData
{
	public readonly int DEF_SCREEN_WIDTH = 1136;
	public readonly int DEF_SCREEN_HEIGHT = 640;
	public readonly float DEF_TAGT_BULLET_FADE_OUT_TIME = 0.3f;
	public readonly float DEF_TAGT_BULLET_SHOW_TIME = 1.0f;
	public readonly float DEF_TAGT_BULLET_MAX_SHOW_TIME = 3.0f;

	public sbyte m_cPlayerID;
	public int m_iMainScriptID;
	public List<iG06_MainScriptInfo> m_vecMainScript = new List<iG06_MainScriptInfo>();
	public iG06_ThemeSettings m_sThemeSetting = new iG06_ThemeSettings();

	public ControlManager.sFishStatus[] m_arrFishInfo = new ControlManager.sFishStatus[] { new ControlManager.sFishStatus { SerialID = -1 } };
	public OK2_fishHnd[] m_arrFishHnd = new OK2_fishHnd[0];

	// -1: no targeted shot waits for its blast ack.
	public int m_iWaitTagtBlastAck = -1;
	public int m_iSendShootReqNum;
	// The fish ID the targeted barrel locks, for the server; -1 none.
	public sbyte m_cSetLastFishID = -1;
	public int m_iBefHitCrabKingSID = -1;
	public iG06_BlastResultInfo m_sBlastResult;
	public List<iG06_BlastResultInfo> m_vecBlastResult = new List<iG06_BlastResultInfo>();

	private static OK2_GameData m_instance;

	public static OK2_GameData Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new OK2_GameData();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Whether a path position lies on the screen grown by offset on each side (a negative offset
	/// shrinks it). Example: offset -100 keeps x in [-468, 468] and y in [-220, 220].
	/// </summary>
	public bool isInScene(Vector3 pos, int offset)
	{
		float w = DEF_SCREEN_WIDTH * 0.5f + offset;
		float h = DEF_SCREEN_HEIGHT * 0.5f + offset;
		return pos.x >= -w && pos.x <= w && pos.y >= -h && pos.y <= h;
	}
}
