using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Bralefen.Common;

/// <summary>
/// The OK2 game's server side for one room of up to four seats: the seats and their credit, the
/// main scripts one after another (with DEF_CHANGE_TIME for the stage change between two), the
/// shots and their bullets, and the blast results, worked out from the hit fish and their odds. A
/// fish dies with the chance DEF_RTP / odds (times the award's factor for the special bullets) and
/// pays bet × odds. Killing a special fish starts its award: the bomb crab (24) five bombs, the
/// laser crab (25) the electric barrel, the drill crab (26) the drill, the killer whale (17) the
/// fire storm, a wind fish the wind and a lightning fish the chain. In local mode the game plays
/// against Instance with one seat; the server stand-in runs one room a theme.
/// </summary>
public class OK2_LocalSever
{
	public enum Protocol : byte
	{
		JOIN_ACK = 1,		// S2C seat and theme settings
		PLAYER_UPDATE = 2,	// S2C every seat: player ID, credit, bet
		SCRIPT_UPDATE = 11,	// S2C main script, its state, its time (ms)
		BULLET_UPDATE = 12,	// S2C another seat's shot
		BLAST_UPDATE = 13,	// S2C another seat's blast result
		SHOOT = 20,			// C2S shoot request, S2C its answer
		BLAST = 30,			// C2S blast request, S2C its answer
	}

	public class Script
	{
		public int m_iID;
		public sbyte m_cState;
		public float m_fTime;
	}

	public class Seat
	{
		public sbyte m_cPlayerID;
		public int m_iBet;
		public Func<int, bool> m_cbAddMoney;	// false when the credit would go below 0
		public Func<int> m_cbMoney;
		public Action<Command> m_cbSend;
		// the special award under way (a player state, 0 none), its bet and what it has left
		public int m_iState;
		public int m_iSpecialBet;
		public int m_iLeft;
		public float m_fFireLeft;
		public int m_iFireWin;
		public int m_iFireOdds;
		public int m_iNextBulletID = 1;
		public Dictionary<int, sbyte> m_dicBullet = new Dictionary<int, sbyte>();
		public Dictionary<int, int> m_dicBulletBet = new Dictionary<int, int>();
	}

	public const int DEF_LOCAL_CREDIT = 10000;
	public const float DEF_CHANGE_TIME = 5f;
	private const double DEF_RTP = 0.97;
	private const float DEF_SYNC_TIME = 5f;
	private const int DEF_BOMB_TIMES = 5;
	private const int DEF_CHAIN_LINKS = 3;
	private const int DEF_CHAIN_FISH = 3;
	private const sbyte DEF_DRILL_HITS = 12;
	private const float DEF_FIRE_READY = 2f;
	private const int DEF_FIRE_TIME = 15;
	private const int DEF_FIRE_ADD_TIME = 5;

	// odds by fish ID: min, max
	private static readonly int[,] DEF_ODDS = {
		{2,2},{3,3},{4,4},{5,5},{6,6},{8,8},{10,10},{12,12},{15,15},{18,18},{20,20},{25,25},{30,30},{40,40},
		{50,50},{60,60},{80,100},{100,150},{150,300},{100,300},{100,300},{100,300},{100,500},{200,500},{30,30},{30,30},{30,30} };

	public readonly iG06_ThemeSettings m_sSettings = new iG06_ThemeSettings();
	private readonly List<Script> m_vecScript = new List<Script>();
	private readonly Seat[] m_arrSeat = new Seat[4];
	private readonly Random m_rand;
	private int m_iScript;
	private float m_fScriptTime = DEF_CHANGE_TIME;
	private float m_fSyncTime;

	private static OK2_LocalSever m_Instance;

	/// <summary>
	/// The room that the game plays against in local mode.
	/// </summary>
	public static OK2_LocalSever Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new OK2_LocalSever(null, new Random());
			}
			return m_Instance;
		}
	}

	public OK2_LocalSever(List<Script> vecScript, Random rand)
	{
		m_rand = rand;
		if (vecScript != null)
		{
			m_vecScript.AddRange(vecScript);
		}
		m_sSettings.m_vecCreditBetRange.AddRange(new int[] { 1, 2, 5, 10, 20, 50, 100 });
		for (int i = 0; i < DEF_ODDS.GetLength(0); i++)
		{
			m_sSettings.m_vecFishOddsTableSmallMin.Add(DEF_ODDS[i, 0]);
			m_sSettings.m_vecFishOddsTableSmallMax.Add(DEF_ODDS[i, 1]);
			m_sSettings.m_vecFishOddsTableBigMin.Add(DEF_ODDS[i, 0]);
			m_sSettings.m_vecFishOddsTableBigMax.Add(DEF_ODDS[i, 1]);
		}
	}

	public Script NowScript { get { return m_vecScript.Count > 0 ? m_vecScript[m_iScript] : null; } }

	/// <summary>
	/// The time of the running script in ms, 0 while the stage still changes.
	/// </summary>
	public int ScriptTimeMs { get { return (int)(Math.Max(0f, m_fScriptTime - DEF_CHANGE_TIME) * 1000); } }

	/// <summary>
	/// The local game's room starts again with these scripts and no seat.
	/// </summary>
	public void start(List<Script> vecScript)
	{
		clear();
		m_vecScript.Clear();
		m_vecScript.AddRange(vecScript);
		m_iScript = 0;
		m_fScriptTime = DEF_CHANGE_TIME;
	}

	public void clear()
	{
		Array.Clear(m_arrSeat, 0, m_arrSeat.Length);
	}

	/// <summary>
	/// A seat takes player ID iPlayerID: it gets its seat and settings and the script, every seat
	/// the players.
	/// </summary>
	public Seat Join(int iPlayerID, Func<int, bool> cbAddMoney, Func<int> cbMoney, Action<Command> cbSend)
	{
		Seat seat = new Seat();
		seat.m_cPlayerID = (sbyte)iPlayerID;
		seat.m_iBet = m_sSettings.m_vecCreditBetRange[0];
		seat.m_cbAddMoney = cbAddMoney;
		seat.m_cbMoney = cbMoney;
		seat.m_cbSend = cbSend;
		m_arrSeat[iPlayerID] = seat;

		Command cmd = new Command((byte)Protocol.JOIN_ACK);
		cmd.WriteObject(seat.m_cPlayerID);
		cmd.WriteInt32(m_sSettings.m_iMinGate);
		cmd.WriteInt32(m_sSettings.m_iMaxGate);
		cmd.WriteInt32(m_sSettings.m_OddsIndex);
		cmd.WriteObject(m_sSettings.m_vecCreditBetRange);
		cmd.WriteObject(m_sSettings.m_vecFishOddsTableSmallMin);
		cmd.WriteObject(m_sSettings.m_vecFishOddsTableSmallMax);
		cmd.WriteObject(m_sSettings.m_vecFishOddsTableBigMin);
		cmd.WriteObject(m_sSettings.m_vecFishOddsTableBigMax);
		seat.m_cbSend(cmd);
		if (NowScript != null)
		{
			seat.m_cbSend(_scriptCmd());
		}
		_sendPlayers();
		return seat;
	}

	public void Leave(Seat seat)
	{
		if (seat != null && m_arrSeat[seat.m_cPlayerID] == seat)
		{
			m_arrSeat[seat.m_cPlayerID] = null;
			_sendPlayers();
		}
	}

	/// <summary>
	/// The local game's requests, from its one seat.
	/// </summary>
	public void OnCommand(Command cmd)
	{
		OnCommand(m_arrSeat[0], cmd);
	}

	public void OnCommand(Seat seat, Command cmd)
	{
		if (seat == null)
		{
			return;
		}
		switch ((Protocol)cmd.type)
		{
			case Protocol.SHOOT: _onShoot(seat, cmd); break;
			case Protocol.BLAST: _onBlast(seat, cmd); break;
		}
	}

	/// <summary>
	/// The scripts' time and the fire storms' countdowns go on by fTime seconds.
	/// </summary>
	public void Tick(float fTime)
	{
		Script script = NowScript;
		if (script != null)
		{
			m_fScriptTime += fTime;
			m_fSyncTime += fTime;
			if (m_fScriptTime >= DEF_CHANGE_TIME + script.m_fTime)
			{
				m_iScript = (m_iScript + 1) % m_vecScript.Count;
				m_fScriptTime = 0f;
				m_fSyncTime = DEF_SYNC_TIME;
			}
			if (m_fSyncTime >= DEF_SYNC_TIME)
			{
				m_fSyncTime = 0f;
				_broadcast(_scriptCmd(), null);
			}
		}
		foreach (Seat seat in m_arrSeat)
		{
			if (seat != null && seat.m_iState == 7 && (seat.m_fFireLeft -= fTime) <= 0f)
			{
				// The storm ends: its win times the odds it gathered is paid.
				seat.m_iState = 0;
				seat.m_cbAddMoney(seat.m_iFireWin * seat.m_iFireOdds);
				iG06_BlastResultInfo res = _result(seat, 0, 7, seat.m_iSpecialBet);
				res.m_iRushTime = seat.m_iFireWin;
				res.m_iRushOdds = seat.m_iFireOdds;
				_sendBlast(seat, res);
			}
		}
	}

	private void _onShoot(Seat seat, Command cmd)
	{
		int iBet = cmd.ReadInt32();
		int iDx = cmd.ReadInt32();
		int iDy = cmd.ReadInt32();
		int iTagtSID = cmd.ReadInt32();
		sbyte cType = cmd.ReadObject<sbyte>();
		int iStX = cmd.ReadInt32();
		int iStY = cmd.ReadInt32();
		sbyte cCanHitTimes = cmd.ReadObject<sbyte>();
		int iResult = 0;
		switch (cType)
		{
			case 0: case 1: case 2:
				if (!m_sSettings.m_vecCreditBetRange.Contains(iBet)) { iResult = 1; }
				else if (!seat.m_cbAddMoney(-iBet)) { iResult = 2; }
				else { seat.m_iBet = iBet; }
				break;
			case 4:
				// The drill's first shot says how many walls it hits; a wall it hits sends its
				// new course with the hits left.
				if (seat.m_iState != 4 || cCanHitTimes == 0 && seat.m_iLeft <= 0) { iResult = 1; }
				else if (cCanHitTimes == 0) { seat.m_iLeft = 0; cCanHitTimes = DEF_DRILL_HITS; }
				break;
			case 5: case 6:
				if (seat.m_iState != 4) { iResult = 1; }
				break;
			case 3: case 10:
				if (seat.m_iState != cType || seat.m_iLeft <= 0) { iResult = 1; }
				else if (cType == 3) { seat.m_iLeft = 0; }
				break;
			case 7:
				if (seat.m_iState != 7) { iResult = 1; }
				break;
			default:
				iResult = 1;
				break;
		}
		int iBulletID = -1;
		if (iResult == 0)
		{
			iBulletID = seat.m_iNextBulletID++;
			seat.m_dicBullet[iBulletID] = cType;
			seat.m_dicBulletBet[iBulletID] = iBet;
		}
		Command ack = new Command((byte)Protocol.SHOOT);
		ack.WriteInt32(iResult);
		_writeShoot(ack, seat, iBulletID, cType, iDx, iDy, iTagtSID, iStX, iStY, cCanHitTimes);
		seat.m_cbSend(ack);
		if (iResult == 0)
		{
			Command upd = new Command((byte)Protocol.BULLET_UPDATE);
			upd.WriteInt32(0);
			_writeShoot(upd, seat, iBulletID, cType, iDx, iDy, iTagtSID, iStX, iStY, cCanHitTimes);
			_broadcast(upd, seat);
		}
	}

	private void _writeShoot(Command cmd, Seat seat, int iBulletID, sbyte cType, int iDx, int iDy, int iTagtSID, int iStX, int iStY, sbyte cCanHitTimes)
	{
		cmd.WriteObject(seat.m_cPlayerID);
		cmd.WriteInt32(iBulletID);
		cmd.WriteObject(cType);
		cmd.WriteInt32(iDx);
		cmd.WriteInt32(iDy);
		cmd.WriteInt32(iTagtSID);
		cmd.WriteInt32(iStX);
		cmd.WriteInt32(iStY);
		cmd.WriteObject(cCanHitTimes);
		cmd.WriteInt32(seat.m_cbMoney());
		cmd.WriteInt32(seat.m_iBet);
	}

	private void _onBlast(Seat seat, Command cmd)
	{
		int iBulletID = cmd.ReadInt32();
		sbyte cType = cmd.ReadObject<sbyte>();
		List<iG06_HitFishInfo> vecHit = new List<iG06_HitFishInfo>();
		for (int i = 0, imax = cmd.ReadInt32(); i < imax; i++)
		{
			iG06_HitFishInfo info = new iG06_HitFishInfo();
			info.m_iMainScriptID = cmd.ReadInt32();
			info.m_iGroupIndexID = cmd.ReadInt32();
			info.m_iLineID = cmd.ReadInt32();
			info.m_iFishIndexID = cmd.ReadInt32();
			info.m_cFishKind = cmd.ReadObject<sbyte>();
			info.m_iFishAliveNum = cmd.ReadInt32();
			info.m_cFishSpecialID = cmd.ReadObject<sbyte>();
			info.m_iFishNowHitIndexID = cmd.ReadInt32();
			info.m_iFishSerialID = cmd.ReadInt32();
			vecHit.Add(info);
		}

		// A bullet blasts once; one not shot, or of another type or award, kills nothing. The
		// wind and the chain blast with bullet 0.
		sbyte cShotType;
		int iBet;
		bool bKnown = seat.m_dicBullet.TryGetValue(iBulletID, out cShotType);
		seat.m_dicBulletBet.TryGetValue(iBulletID, out iBet);
		seat.m_dicBullet.Remove(iBulletID);
		seat.m_dicBulletBet.Remove(iBulletID);
		bool bNormal = cType <= 2;
		bool bShot;
		if (bNormal)
		{
			bShot = bKnown && cShotType == cType;
		}
		else
		{
			int iState = (cType >= 4 && cType <= 6) ? 4 : cType;
			bShot = (iBulletID == 0) ? (cType == 8 || cType == 9) && seat.m_iState == cType
				: bKnown && seat.m_iState == iState && (cShotType == cType || iState == 4 && cShotType >= 4 && cShotType <= 6);
			iBet = seat.m_iSpecialBet;
		}
		iG06_BlastResultInfo res = _result(seat, iBulletID, cType, iBet);
		if (!bShot)
		{
			vecHit.Clear();
		}
		// the award's factor on the chance: 0 kills every fish hit
		double dFactor = cType == 3 ? 5 : cType == 10 ? 4 : cType >= 4 && cType <= 6 ? 3 : cType == 7 ? 2 : cType == 8 ? 0 : 1;
		if (cType == 9)
		{
			// The chain strikes a few of the fish on screen.
			while (vecHit.Count > DEF_CHAIN_FISH)
			{
				vecHit.RemoveAt(m_rand.Next(vecHit.Count));
			}
			dFactor = 0;
		}
		int iWin = 0;
		int iNewState = 0, iNewBet = iBet;
		for (int i = 0; i < vecHit.Count; i++)
		{
			iG06_HitFishInfo hit = vecHit[i];
			int iFishID = hit.m_iFishIndexID;
			if (iFishID < 0 || iFishID >= DEF_ODDS.GetLength(0))
			{
				continue;
			}
			int iOdds = DEF_ODDS[iFishID, 0] + m_rand.Next(DEF_ODDS[iFishID, 1] - DEF_ODDS[iFishID, 0] + 1);
			if (dFactor > 0 && m_rand.NextDouble() >= Math.Min(1.0, dFactor * DEF_RTP / iOdds))
			{
				continue;
			}
			iG06_DieFishInfo die = new iG06_DieFishInfo();
			die.m_iFishSerialID = hit.m_iFishSerialID;
			die.m_iFishIndexID = iFishID;
			die.m_iFishNowOdds = iOdds;
			die.m_iFishNowDieNowWin = iBet * iOdds;
			res.m_sDieResult.m_vecDieFishInfo.Add(die);
			iWin += die.m_iFishNowDieNowWin;
			if (bNormal && seat.m_iState == 0 && iNewState == 0)
			{
				iNewState = iFishID == 24 ? 10 : iFishID == 25 ? 3 : iFishID == 26 ? 4 : iFishID == 17 ? 7
					: hit.m_cFishKind == 1 ? 8 : hit.m_cFishKind == 2 ? 9 : 0;
			}
		}
		switch (bShot ? cType : -1)
		{
			case 3: case 6: case 8: seat.m_iState = 0; break;
			case 9: seat.m_iState = (--seat.m_iLeft > 0 && res.m_sDieResult.m_vecDieFishInfo.Count > 0) ? 9 : 0; break;
			case 10: seat.m_iState = --seat.m_iLeft > 0 ? 10 : 0; break;
			case 7:
				// The storm pays at its end; now and then a kill brings an item: more time, or
				// more odds.
				seat.m_iFireWin += iWin;
				iWin = 0;
				if (res.m_sDieResult.m_vecDieFishInfo.Count > 0 && m_rand.Next(10) == 0)
				{
					if (m_rand.Next(2) == 0) { seat.m_fFireLeft += DEF_FIRE_ADD_TIME; res.m_iRushTime = DEF_FIRE_ADD_TIME * 1000; }
					else { seat.m_iFireOdds++; res.m_iRushOdds = 1; }
				}
				break;
		}
		if (iNewState != 0)
		{
			seat.m_iState = iNewState;
			seat.m_iSpecialBet = iNewBet;
			seat.m_iLeft = iNewState == 10 ? DEF_BOMB_TIMES : iNewState == 9 ? DEF_CHAIN_LINKS : 1;
			if (iNewState == 7)
			{
				seat.m_fFireLeft = DEF_FIRE_READY + DEF_FIRE_TIME;
				seat.m_iFireWin = 0;
				seat.m_iFireOdds = 1;
				res.m_iRushTime = DEF_FIRE_TIME * 1000;
			}
		}
		if (iWin > 0)
		{
			seat.m_cbAddMoney(iWin);
		}
		// The award's state goes to the shot that starts it and to the award's own shots; an
		// ordinary bullet's result during an award carries none (the game sends the next bomb for
		// each result that carries the bomb crab's).
		res.m_iPlayerState = bNormal && iNewState == 0 ? 0 : seat.m_iState;
		_sendBlast(seat, res);
	}

	private iG06_BlastResultInfo _result(Seat seat, int iBulletID, sbyte cType, int iBet)
	{
		iG06_BlastResultInfo res = new iG06_BlastResultInfo();
		res.m_cPlayerID = seat.m_cPlayerID;
		res.m_iBulletID = iBulletID;
		res.m_cBulletProperty = cType;
		res.m_iBet = iBet;
		return res;
	}

	private void _sendBlast(Seat seat, iG06_BlastResultInfo res)
	{
		seat.m_cbSend(BlastCmd(Protocol.BLAST, res, seat.m_cbMoney()));
		_broadcast(BlastCmd(Protocol.BLAST_UPDATE, res, seat.m_cbMoney()), seat);
	}

	/// <summary>
	/// A blast result as the server sends it, with its player's credit after it.
	/// </summary>
	public static Command BlastCmd(Protocol protocol, iG06_BlastResultInfo res, int iCredit)
	{
		Command cmd = new Command((byte)protocol);
		cmd.WriteObject(res.m_cPlayerID);
		cmd.WriteInt32(res.m_iBulletID);
		cmd.WriteObject(res.m_cBulletProperty);
		cmd.WriteInt32(res.m_iPlayerState);
		cmd.WriteInt32(res.m_iBet);
		cmd.WriteInt32(res.m_iRushTime);
		cmd.WriteInt32(res.m_iRushOdds);
		List<iG06_DieFishInfo> vecDie = res.m_sDieResult.m_vecDieFishInfo;
		cmd.WriteInt32(vecDie.Count);
		foreach (iG06_DieFishInfo die in vecDie)
		{
			cmd.WriteInt32(die.m_iFishSerialID);
			cmd.WriteInt32(die.m_iFishIndexID);
			cmd.WriteInt32(die.m_iFishNowDieNowWin);
			cmd.WriteInt32(die.m_iFishNowOdds);
		}
		cmd.WriteInt32(iCredit);
		return cmd;
	}

	private Command _scriptCmd()
	{
		Command cmd = new Command((byte)Protocol.SCRIPT_UPDATE);
		cmd.WriteInt32(NowScript.m_iID);
		cmd.WriteObject(NowScript.m_cState);
		cmd.WriteInt32(ScriptTimeMs);
		return cmd;
	}

	private void _sendPlayers()
	{
		Command cmd = new Command((byte)Protocol.PLAYER_UPDATE);
		List<Seat> vecSeat = new List<Seat>();
		foreach (Seat seat in m_arrSeat)
		{
			if (seat != null) { vecSeat.Add(seat); }
		}
		cmd.WriteInt32(vecSeat.Count);
		foreach (Seat seat in vecSeat)
		{
			cmd.WriteObject(seat.m_cPlayerID);
			cmd.WriteInt32(seat.m_cbMoney());
			cmd.WriteInt32(seat.m_iBet);
		}
		_broadcast(cmd, null);
	}

	private void _broadcast(Command cmd, Seat except)
	{
		foreach (Seat seat in m_arrSeat)
		{
			if (seat != null && seat != except)
			{
				seat.m_cbSend(cmd.Clone());
			}
		}
	}

	/// <summary>
	/// The main scripts of the path tables (MainGroupTable, ServerGroupTable, LineTable): each main
	/// group with its time, its state the king that swims in it (fish 19 to 22 give 1 to 4).
	/// </summary>
	public static List<Script> LoadScripts(string szMainGroup, string szServerGroup, string szLine)
	{
		List<Script> vecScript = new List<Script>();
		XmlDocument main = _xml(szMainGroup), server = _xml(szServerGroup), line = _xml(szLine);
		Dictionary<string, string> dicLineFish = new Dictionary<string, string>();
		foreach (XmlNode node in line.DocumentElement.ChildNodes)
		{
			dicLineFish[node["ID"].InnerText.Split(',')[1]] = node["Fish"].InnerText;
		}
		foreach (XmlNode node in main.DocumentElement.ChildNodes)
		{
			string[] data = node["Data"].InnerText.Split(',');
			Script script = new Script();
			script.m_iID = int.Parse(data[1]);
			script.m_fTime = float.Parse(node["TotalTime"].InnerText, CultureInfo.InvariantCulture);
			foreach (XmlNode group in server.GetElementsByTagName("MainGroup"))
			{
				if (group["Data"].InnerText != data[0])
				{
					continue;
				}
				foreach (XmlNode lineID in group.SelectNodes("Group/Line"))
				{
					string szFish;
					if (!dicLineFish.TryGetValue(lineID.InnerText, out szFish))
					{
						continue;
					}
					foreach (string fish in szFish.Split(','))
					{
						int iFish = int.Parse(fish);
						if (iFish >= 19 && iFish <= 22)
						{
							script.m_cState = (sbyte)(iFish - 18);
						}
					}
				}
			}
			vecScript.Add(script);
		}
		return vecScript;
	}

	private static XmlDocument _xml(string szText)
	{
		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;
		xml.LoadXml(szText);
		return xml;
	}
}
