/*
 * Moves server messages from the thread that receives them to the main thread through one locked
 * queue. OnCommand turns each Command into a Recv, or leaves it to OK2_RecvCommandWorker, and Push
 * enqueues it. Update then dequeues the messages first in, first out and dispatches them by type.
 * Decode reads fields in a fixed order for each type, so its layout must match what the server
 * writes. Every access to the queue takes its lock.
 */
using System;
using System.Collections.Generic;
using Bralefen.Common;
using UnityEngine;

/// <summary>
/// The OK2 game's messages from its server. OnCommand reads each one (or hands it to
/// OK2_RecvCommandWorker to read on its thread) and keeps it; the main game's Update takes them in
/// order: the seat and settings, the players, the script and its time, the shots and the blast
/// results, each with the credit that its player has after it.
/// </summary>
public class OK2_Join_Recv
{
	public class Recv
	{
		/// <summary>
		/// The message type; it decides which class m_data holds.
		/// </summary>
		public OK2_LocalSever.Protocol m_type;
		public object m_data;
		/// <summary>
		/// The player's credit after the message, except for JOIN_ACK, where it carries the
		/// player's seat ID read as an sbyte.
		/// </summary>
		public int m_iCredit;
		/// <summary>
		/// Set only for SCRIPT_UPDATE.
		/// </summary>
		public int m_iTime;
	}

	public class ShootInfo
	{
		public int m_iResult;
		public sbyte m_cPlayerID;
		public int m_iBulletID;
		public sbyte m_cBulletType;
		public int m_iDx;
		public int m_iDy;
		public int m_iTagtSID;
		public int m_iStX;
		public int m_iStY;
		public sbyte m_cCanHitTimes;
		public int m_iCredit;
		public int m_iBet;
	}

	public class PlayerInfo
	{
		public sbyte m_cPlayerID;
		public int m_iCredit;
		public int m_iBet;
	}

	private static OK2_Join_Recv m_Instance;

	public static OK2_Join_Recv Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new OK2_Join_Recv();
			}
			return m_Instance;
		}
	}

	private readonly Queue<Recv> m_queue = new Queue<Recv>();

	public void clear()
	{
		lock (m_queue)
		{
			m_queue.Clear();
		}
	}

	/// <summary>
	/// A command from the server (iG_cmdSender's receiver).
	/// </summary>
	public void OnCommand(Command cmd)
	{
		// Decodes here only when the worker does not take the command.
		if (!OK2_RecvCommandWorker.Instance.Push(cmd))
		{
			Push(Decode(cmd));
		}
	}

	public void Push(Recv recv)
	{
		// A null from an unknown or unreadable command is dropped here, so Update never sees it.
		if (recv != null)
		{
			lock (m_queue)
			{
				m_queue.Enqueue(recv);
			}
		}
	}

	/// <summary>
	/// Reads a command; null for one that is unknown or can't be read.
	/// </summary>
	public static Recv Decode(Command cmd)
	{
		Recv recv = new Recv();
		recv.m_type = (OK2_LocalSever.Protocol)cmd.type;
		try
		{
			switch (recv.m_type)
			{
				case OK2_LocalSever.Protocol.JOIN_ACK:
					// This is the seat ID; it stays in m_iCredit until Update copies it to
					// m_cPlayerID.
					recv.m_iCredit = cmd.ReadObject<sbyte>();
					iG06_ThemeSettings settings = new iG06_ThemeSettings();
					settings.m_iMinGate = cmd.ReadInt32();
					settings.m_iMaxGate = cmd.ReadInt32();
					settings.m_OddsIndex = cmd.ReadInt32();
					settings.m_vecCreditBetRange = cmd.ReadObject<List<int>>();
					settings.m_vecFishOddsTableSmallMin = cmd.ReadObject<List<int>>();
					settings.m_vecFishOddsTableSmallMax = cmd.ReadObject<List<int>>();
					settings.m_vecFishOddsTableBigMin = cmd.ReadObject<List<int>>();
					settings.m_vecFishOddsTableBigMax = cmd.ReadObject<List<int>>();
					recv.m_data = settings;
					break;
				case OK2_LocalSever.Protocol.PLAYER_UPDATE:
					List<PlayerInfo> vecPlayer = new List<PlayerInfo>();
					// The count is read first; a count of 0 gives an empty list.
					for (int i = 0, imax = cmd.ReadInt32(); i < imax; i++)
					{
						PlayerInfo player = new PlayerInfo();
						player.m_cPlayerID = cmd.ReadObject<sbyte>();
						player.m_iCredit = cmd.ReadInt32();
						player.m_iBet = cmd.ReadInt32();
						vecPlayer.Add(player);
					}
					recv.m_data = vecPlayer;
					break;
				case OK2_LocalSever.Protocol.SCRIPT_UPDATE:
					iG06_MainScriptInfo script = new iG06_MainScriptInfo();
					script.m_iMainScriptID = cmd.ReadInt32();
					script.m_cNowScriptState = cmd.ReadObject<sbyte>();
					recv.m_iTime = cmd.ReadInt32();
					recv.m_data = script;
					break;
				// Shot answers and bullet updates share one layout.
				case OK2_LocalSever.Protocol.SHOOT:
				case OK2_LocalSever.Protocol.BULLET_UPDATE:
					ShootInfo shoot = new ShootInfo();
					shoot.m_iResult = cmd.ReadInt32();
					shoot.m_cPlayerID = cmd.ReadObject<sbyte>();
					shoot.m_iBulletID = cmd.ReadInt32();
					shoot.m_cBulletType = cmd.ReadObject<sbyte>();
					shoot.m_iDx = cmd.ReadInt32();
					shoot.m_iDy = cmd.ReadInt32();
					shoot.m_iTagtSID = cmd.ReadInt32();
					shoot.m_iStX = cmd.ReadInt32();
					shoot.m_iStY = cmd.ReadInt32();
					shoot.m_cCanHitTimes = cmd.ReadObject<sbyte>();
					// The credit is stored both in the shot and in the Recv.
					shoot.m_iCredit = recv.m_iCredit = cmd.ReadInt32();
					shoot.m_iBet = cmd.ReadInt32();
					recv.m_data = shoot;
					break;
				case OK2_LocalSever.Protocol.BLAST:
				case OK2_LocalSever.Protocol.BLAST_UPDATE:
					iG06_BlastResultInfo res = new iG06_BlastResultInfo();
					res.m_cPlayerID = cmd.ReadObject<sbyte>();
					res.m_iBulletID = cmd.ReadInt32();
					res.m_cBulletProperty = cmd.ReadObject<sbyte>();
					res.m_iPlayerState = cmd.ReadInt32();
					res.m_iBet = cmd.ReadInt32();
					res.m_iRushTime = cmd.ReadInt32();
					res.m_iRushOdds = cmd.ReadInt32();
					// Each dead fish is four ints that follow the count.
					for (int i = 0, imax = cmd.ReadInt32(); i < imax; i++)
					{
						iG06_DieFishInfo die = new iG06_DieFishInfo();
						die.m_iFishSerialID = cmd.ReadInt32();
						die.m_iFishIndexID = cmd.ReadInt32();
						die.m_iFishNowDieNowWin = cmd.ReadInt32();
						die.m_iFishNowOdds = cmd.ReadInt32();
						res.m_sDieResult.m_vecDieFishInfo.Add(die);
					}
					// The player's credit comes after the list of dead fish.
					recv.m_iCredit = cmd.ReadInt32();
					recv.m_data = res;
					break;
				// Unknown types give null.
				default:
					return null;
			}
		}
		catch (Exception e)
		{
			// A command that is too short or has the wrong shape throws while it is read; the
			// error is logged and null is returned instead of passing the exception on.
			Debug.LogWarning("OK2_Join_Recv: command " + cmd.type + " can't be read: " + e.Message);
			return null;
		}
		return recv;
	}

	/// <summary>
	/// Hands every message kept to the main game, in the order they came.
	/// </summary>
	public void Update(OceanKing2_MainGame mainGame)
	{
		while (true)
		{
			Recv recv;
			// The lock is held only to take one message and is released before handling it. The
			// receiving thread is then not blocked by the main game's work, and a clear made by a
			// handler ends the loop at the next check.
			lock (m_queue)
			{
				if (m_queue.Count == 0)
				{
					return;
				}
				recv = m_queue.Dequeue();
			}
			OK2_GameData GameData = OK2_GameData.Instance;
			switch (recv.m_type)
			{
				case OK2_LocalSever.Protocol.JOIN_ACK:
					// Takes back the seat ID that Decode placed in m_iCredit.
					GameData.m_cPlayerID = (sbyte)recv.m_iCredit;
					GameData.m_sThemeSetting = (iG06_ThemeSettings)recv.m_data;
					mainGame.RecvJoin();
					break;
				case OK2_LocalSever.Protocol.PLAYER_UPDATE:
					mainGame.RecvPlayers((List<PlayerInfo>)recv.m_data);
					break;
				case OK2_LocalSever.Protocol.SCRIPT_UPDATE:
					mainGame.RecvScript((iG06_MainScriptInfo)recv.m_data, recv.m_iTime);
					break;
				case OK2_LocalSever.Protocol.SHOOT:
				case OK2_LocalSever.Protocol.BULLET_UPDATE:
					// The flag is true for the answer to a shot and false for BULLET_UPDATE.
					mainGame.RecvShoot((ShootInfo)recv.m_data, recv.m_type == OK2_LocalSever.Protocol.SHOOT);
					break;
				case OK2_LocalSever.Protocol.BLAST:
				case OK2_LocalSever.Protocol.BLAST_UPDATE:
					// The flag is true for BLAST and false for BLAST_UPDATE; the credit comes from
					// the Recv, not from the result.
					mainGame.RecvBlast((iG06_BlastResultInfo)recv.m_data, recv.m_iCredit, recv.m_type == OK2_LocalSever.Protocol.BLAST);
					break;
			}
		}
	}
}
