using System.Collections.Generic;
using Bralefen.Common;

/// <summary>
/// The OK2 game's requests to its server, through iG_cmdSender: the local server in local mode,
/// else the theme through ClientNetwork's game client. The codes are OK2_LocalSever.Protocol.
/// </summary>
public class OK2_Join_Send
{
	private static OK2_Join_Send m_Instance;

	public static OK2_Join_Send Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new OK2_Join_Send();
			}
			return m_Instance;
		}
	}

	public void clear()
	{
	}

	/// <summary>
	/// A shot: the bet (0 for a special barrel's shot), the aim as an offset from the start, the
	/// locked fish (-1 none), the bullet type and the start. A drill that hits a wall sends its new
	/// course this way with the hits it has left. bUncounted keeps it out of the shots that wait
	/// for their answer.
	/// </summary>
	public void Send_Shoot_Req(int iBet, int iDx, int iDy, int iTagtSID, sbyte cBulletType, int iStX, int iStY, sbyte cCanHitTimes, bool bUncounted)
	{
		OK2_GameData GameData = OK2_GameData.Instance;
		Command cmd = new Command((byte)OK2_LocalSever.Protocol.SHOOT);
		cmd.WriteInt32(iBet);
		cmd.WriteInt32(iDx);
		cmd.WriteInt32(iDy);
		cmd.WriteInt32(iTagtSID);
		cmd.WriteObject(cBulletType);
		cmd.WriteInt32(iStX);
		cmd.WriteInt32(iStY);
		cmd.WriteObject(cCanHitTimes);
		cmd.WriteObject(GameData.m_cSetLastFishID);
		if (!bUncounted)
		{
			GameData.m_iSendShootReqNum++;
		}
		if (OK2_GlobalResource.Instance != null && OK2_GlobalResource.Instance.ServerShootTimeOut != null)
		{
			OK2_GlobalResource.Instance.ServerShootTimeOut.StartCD();
		}
		iG_cmdSender.Instance.SendToServerCommand(cmd);
	}

	/// <summary>
	/// The fish that a bullet hit (a special award's bullet ID is 0).
	/// </summary>
	public void Send_Blast_Req(int iBulletID, sbyte cBulletType, iG06_BlastInfo blastInfo)
	{
		Command cmd = new Command((byte)OK2_LocalSever.Protocol.BLAST);
		cmd.WriteInt32(iBulletID);
		cmd.WriteObject(cBulletType);
		List<iG06_HitFishInfo> vec = blastInfo.m_vecHitFishInfo;
		cmd.WriteInt32(vec.Count);
		for (int i = 0, imax = vec.Count; i < imax; i++)
		{
			iG06_HitFishInfo info = vec[i];
			cmd.WriteInt32(info.m_iMainScriptID);
			cmd.WriteInt32(info.m_iGroupIndexID);
			cmd.WriteInt32(info.m_iLineID);
			cmd.WriteInt32(info.m_iFishIndexID);
			cmd.WriteObject(info.m_cFishKind);
			cmd.WriteInt32(info.m_iFishAliveNum);
			cmd.WriteObject(info.m_cFishSpecialID);
			cmd.WriteInt32(info.m_iFishNowHitIndexID);
			cmd.WriteInt32(info.m_iFishSerialID);
		}
		if (OK2_GlobalResource.Instance != null && OK2_GlobalResource.Instance.ServerBlastTimeOut != null)
		{
			OK2_GlobalResource.Instance.ServerBlastTimeOut.StartCdFromPool(iBulletID);
		}
		iG_cmdSender.Instance.SendToServerCommand(cmd);
	}
}
