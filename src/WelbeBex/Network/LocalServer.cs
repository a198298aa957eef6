/*
 * Answers client commands in-process instead of over a network connection. Receive maps a
 * command's type to a response method. Each response builds a Command tagged with a
 * server-to-client type, writes an Int32 status of 0 and then its payload. Every outgoing command
 * goes through Send, which hands it to iG_cmdSender.Instance.SendToClientCommand. Connect pushes
 * the join-lobby result with a fixed ThemeSetting. SupplyFishes is a coroutine that keeps sending
 * new fish on a timer. IsDebugMode and gameRate are the only state shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Bralefen.Common;
using Bralefen.Serialization;
using WelbeBex.Data;


namespace WelbeBex.Network
{
	public class LocalServer
	{

		/// <summary>
		/// When true, Receive and Send each log the protocol name of every command they handle.
		/// </summary>
		public bool IsDebugMode = false;

		// 游戏费率(1.0 爆机, 0.0 收分)
		public float gameRate = 1.0f;

		/// <summary>
		/// Switches the process-wide Serializer string encoding to BIG5 only while it is still
		/// unspecified, so an encoding chosen earlier is left alone.
		/// </summary>
		public LocalServer(bool isDebugMode = false)
		{
			if (Serializer.stringEncoding == SerializationStringEncoding.UNSPECIFIED)
			{ 
				Serializer.stringEncoding = SerializationStringEncoding.BIG5;
			}

			IsDebugMode = isDebugMode;
		}

		public void Connect()
		{
			// The leading Int32 of 0 is the status slot that every response in this class writes
			// before its payload.
			Command cmd = new Command((byte)ENUM_S2C_PROTOCOL.WELBEBEX_S2C_JOIN_LOBBY_COMPLETE);
			cmd.WriteInt32(0);

			ThemeSetting config = new ThemeSetting();
			config.m_iRatio = 1;
			config.m_OddsIndex = 0;
			config.m_iMaxGate = 300000;
			config.m_iMinGate = 0;
			config.m_cRoomMatch = 0;

			// The bet table has 9 entries. Each small-fish odds table has 31 entries and each
			// big-fish table has 34. In all four odds tables the first 13 entries have equal min
			// and max, so those odds are fixed, and every table ends in seven zeros.
			config.m_vecBetTable = new List<Int32>() { 10, 20, 50, 100, 200, 300, 400, 500, 1000 };
			config.m_vecFishOddsTableSmallMin = new List<Int32>() { 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 15, 18, 20, 10, 10, 10, 20, 30, 100, 100, 100, 100, 100, 100, 0, 0, 0, 0, 0, 0, 0};
			config.m_vecFishOddsTableSmallMax = new List<Int32>() { 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 15, 18, 20, 30, 30, 30, 60, 100, 100, 500, 500, 500, 500, 500, 0, 0, 0, 0, 0, 0, 0};
			config.m_vecFishOddsTableBigMin = new List<Int32>() { 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 15, 18, 20, 0, 0, 0, 20, 20, 20, 30, 60, 350, 100, 100, 100, 100, 100, 0, 0, 0, 0, 0, 0, 0};
			config.m_vecFishOddsTableBigMax = new List<Int32>() { 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 15, 18, 20, 0, 0, 0, 60, 60, 60, 100, 200, 350, 800, 800, 800, 800, 800, 0, 0, 0, 0, 0, 0, 0 };

			cmd.WriteObject(config);

			Send(cmd);
		}

		/// <summary>
		/// Command types not listed in the switch are dropped without any reply. The debug log
		/// prints the cast enum before dispatch, so unknown numeric types appear as plain numbers.
		/// </summary>
		public void Receive(Command cmd)
		{
			if (IsDebugMode)
			{
				Utility.Debug.Log("LocalServer - server received " + (ENUM_C2S_PROTOCOL)cmd.type + " cmd from client", Utility.Debug.ENUM_LOG_MODE.LOG_3);
			}

			ENUM_C2S_PROTOCOL protocol = (ENUM_C2S_PROTOCOL)cmd.type;

			switch (protocol)
			{
				case ENUM_C2S_PROTOCOL.WELBEBEX_C2S_GAME_INFO_REQ:
					resp_game_info_req();
					break;
				case ENUM_C2S_PROTOCOL.WELBEBEX_C2S_SHOOT_REQ:
					resp_shoot_req(cmd);
					break;
				case ENUM_C2S_PROTOCOL.WELBEBEX_C2S_BLAST_REQ:
					resp_blast_req(cmd);
					break;
				case ENUM_C2S_PROTOCOL.WELBEBEX_C2S_ROOM_LIST_REQ:
					resp_room_list_req(cmd);
					break;
                case ENUM_C2S_PROTOCOL.WELBEBEX_C2S_LEAVE_ROOM_REQ:
					resp_leave_room_req(cmd);
					break;
			}
		}


        /// <summary>
        /// Replies with a status-only acknowledgement and ignores the request payload.
        /// </summary>
        private void resp_leave_room_req(Command cmd)
        {
			Command c = new Command((byte)ENUM_S2C_PROTOCOL.WELBEBEX_S2C_LEAVE_ROOM_ACK);
			c.WriteInt32(0);
			Send(c);
		}


		/// <summary>
		/// Builds 20 rooms with IDs 1 to 20 and a capacity of 4. The integer Random.Range excludes
		/// its upper bound, so m_Num falls in 0 to 4 and never exceeds m_MaxNum.
		/// </summary>
		private void resp_room_list_req(Command cmd)
		{
			List<RoomData> vec = new List<RoomData>();
			for (Int32 i = 1; i <= 20; i++)
			{
				RoomData info = new RoomData();
				info.m_ID = i;
				info.m_MaxNum = 4;
				info.m_Num = UnityEngine.Random.Range(0, 5);
				vec.Add(info);
			}

			Command c = new Command((byte)ENUM_S2C_PROTOCOL.WELBEBEX_S2C_ROOM_LIST_ACK);
			c.WriteInt32(0); // 0 = OK, NO-0 = FAIL
			c.WriteVector(vec);
			Send(c);
		}

		/// <summary>
		/// Success is drawn once per request, so either every fish SID in the request dies or none
		/// does. A failed draw still sends an ACK with status 0, echoing the bullet code and
		/// position, with an empty die list.
		/// </summary>
		private void resp_blast_req(Command cmd)
		{
			// simulate game rate
			// default rate is 100%
			bool isSuccess = true;
			// Random.value lies in 0 to 1 inclusive. With gameRate 1.0 every blast succeeds. With
			// 0.5 roughly half fail, and with 0.0 one succeeds only when the draw is exactly 0.
			if (UnityEngine.Random.value > gameRate)
			{
				isSuccess = false;
			}

			BlastReq info = cmd.ReadObject<BlastReq>();

			List<DieResult> vec = new List<DieResult>();

			if (isSuccess)
			{
				Int32 count = info.m_vecFishSID.Count;
				for (Int32 i = 0; i < count; i++)
				{
					DieResult result = new DieResult();
					result.m_FishSID = info.m_vecFishSID[i];
					// The integer Random.Range excludes 30, so each killed fish gets odds from 10
					// to 29.
					result.m_FishNowOdds = (Int16)UnityEngine.Random.Range(10, 30);
					vec.Add(result);
				}
			}

			BlastResultInfo result_info = new BlastResultInfo();
			result_info.m_BulletCode = info.m_BulletCode;
			result_info.m_Bet = 10;
			result_info.m_DieResultList = vec;
			result_info.m_BulletX = info.m_BulletX;
			result_info.m_BulletY = info.m_BulletY;
			result_info.m_PlayerState = 0;

			Command c = new Command((byte)ENUM_S2C_PROTOCOL.WELBEBEX_S2C_BLAST_ACK);
			c.WriteInt32(0); // 0 = OK, NO-0 = FAIL
			c.WriteObject(result_info);
			Send(c);
		}

		private void resp_shoot_req(Command cmd)
		{
		}

		/// <summary>
		/// Builds a fixed game state: room 9999, password 123, script "M003" at frame 0, and four
		/// players TEST_0 to TEST_3. Each player has bet 50 and 100000 money and credit. Player
		/// slot 0 is the local one, and the death list is empty.
		/// </summary>
		private void resp_game_info_req()
		{
			Int32 roomID = 9999;
			Int32 playerID = 0;
			Int32 playerMax = 4;
			Int32 gamePassword = 123;

			MainScriptInfo script = new MainScriptInfo();
			script.m_MainScriptName = "M003";
			script.m_MainScriptFrame = 0;
			script.m_MainScriptSceneID = 0;

			List<PlayerInfo> playerList = new List<PlayerInfo>();
			for (int i = 0; i < playerMax; ++i)
			{
				PlayerInfo pInfo = new PlayerInfo();
				pInfo.m_PlayerID = (SByte)i;
				pInfo.m_UserName = "TEST_" + i;
				pInfo.m_GunID = 0;
				pInfo.m_Bet = 50;
				pInfo.m_SetLastFishID = 0;
				pInfo.m_Money = 100000;
				pInfo.m_Credit = 100000;
				playerList.Add(pInfo);
			}

			Command c = new Command((byte)ENUM_S2C_PROTOCOL.WELBEBEX_S2C_GAME_INFO_ACK);
			c.WriteInt32(0); // 0 = OK, NO-0 = FAIL

			GameInfo info = new GameInfo();
			info.m_iRoomID = roomID;
			info.m_iPlayerID = (SByte)playerID;
			info.m_iPlayerMax = playerMax;
			info.m_vecMainScript = new List<MainScriptInfo>() { script };
			info.m_vecPlayerInfo = playerList;
			info.m_vecDeathFishSID = new List<Int16>();
			info.m_iGamePassword = gamePassword;

			c.WriteObject(info);
			Send(c);
		}

		/// <summary>
		/// Must be run through a Unity StartCoroutine for the WaitForSeconds yields to pause. It
		/// waits 5 seconds, then sends one fish every 10 seconds until the coroutine is stopped.
		/// </summary>
		public IEnumerator SupplyFishes()
		{
			yield return new WaitForSeconds(5);

			Utility.Debug.Log("LocalServer - begin supply fishes", Utility.Debug.ENUM_LOG_MODE.LOG_2);

			// Serial IDs start at 8000 and go up by one per fish. Because each is cast to Int16,
			// they wrap to negative values in an unchecked context once they pass 32767.
			Int32 sid = 8000;

			while (true)
			{
				// The spawn time is the local game time as a whole number plus 5 seconds, then
				// scaled by 1000. For example, a game time of 12 gives 17 and a m_StartTime of
				// 17000.
				Int32 scriptTime = ((Int32)WelbeBex_FishSystem.Instance.LocalGameTime) + 5;
				Int32 q = RandomSpawner.GetRandomQuadrant();
				Vector2 randPoint = RandomSpawner.GetRandomSpawnedLocation(q);
				Vector2 randDir = RandomSpawner.GetRandomSpawnedDirection(randPoint);

                SupplyFishInfo info = new SupplyFishInfo()
                {
                    m_MoveType = (int)WelbeBex_PathData.WELBEBEX_PATHKIND.NORMAL,
                    m_PathType = (int)WelbeBex_PathData.WELBEBEX_PATHTYPE.STYLE_BASIC_0,
                    m_PathSpeed = 0,
                    m_FishID = 31,
                    m_FishSID = (Int16)sid,
					m_StartTime = scriptTime * 1000,
                    m_FishCount = 1,
                    m_FishInterval = 0,
                    m_StartX = (Int16)randPoint.x,
                    m_StartY = (Int16)randPoint.y,
                    m_StartDirX = (Int16)randDir.x,
                    m_StartDirY = (Int16)randDir.y
                };

				++sid;

				Command cmd = new Command((byte)ENUM_S2C_PROTOCOL.WELBEBEX_S2C_SUPPLY_FISH);
				cmd.WriteInt32(0); // 0 = OK, NO-0 = FAIL
				cmd.WriteObject(info);
				Send(cmd);

				yield return new WaitForSeconds(10);
			}
		}

		/// <summary>
		/// When IsDebugMode is on, logs the outgoing command before handing it off.
		/// </summary>
		public void Send(Command cmd)
		{
			if (IsDebugMode)
			{
				Utility.Debug.Log("LocalServer - server send " + (ENUM_S2C_PROTOCOL)cmd.type + " cmd to client", Utility.Debug.ENUM_LOG_MODE.LOG_3);
			}

			iG_cmdSender.Instance.SendToClientCommand(cmd);
		}
	}
}
