// The OK2 fish game played from its scene in local mode (against OK2_LocalSever, the
// rules that the server stand-in runs too): enter and swim, shoot, hit and win, stage change. Plus
// the rules of the server side and the faults mended in the fort and the fish manager.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Bralefen.Common;
using OceanKing2;
using UnityEngine;
using Xunit;
using static EngineReset;

[Collection("Engine")]
public class OK2GameTests
{
	public OK2GameTests()
	{
		EngineReset.Clean();
	}

	static OK2_GlobalResource Res { get { return OK2_GlobalResource.Instance; } }
	static OK2_FortCtrl Fort { get { return Res.FortMgr.myFort; } }
	static int Money() { return int.Parse(Fort.m_txtMoney.text); }

	// The fish's clock is the wall clock.
	static void Wait(double seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds)
		{
			System.Threading.Thread.Sleep(10);
			Frames(1);
		}
	}

	static void Input(string lines)
	{
		Player.Program.RunInput(new StringReader(lines), new StringWriter());
	}

	// Started on its own, not from a logged-in lobby, the game plays locally.
	static void Enter()
	{
		OK2_RecvCommandWorker.Instance.IsEnable = false;
		Player.Program.Start("OceanKing2");
		Frames(3);
	}

	static List<Command> Requests()
	{
		List<Command> sent = new List<Command>();
		Action<Command> server = iG_cmdSender.Instance.onServerCommand;
		iG_cmdSender.Instance.onServerCommand = cmd => { sent.Add(cmd.Clone()); server(cmd); };
		return sent;
	}

	static OK2_fishHnd FishOnScreen(Func<OK2_fishHnd, bool> which)
	{
		for (int i = 0; i < 300; i++)
		{
			OK2_fishHnd fish = Res.AllFishMgr.m_vecInSceneFish.FirstOrDefault(f => f != null && f.isLife && OK2_GameData.Instance.isInScene(f.position, -150) && which(f));
			if (fish != null) return fish;
			Wait(0.05);
		}
		throw new Exception("no such fish came on screen");
	}

	static void Touch(Vector3 ui)
	{
		Input("touch " + (ui.x * 720f / 640f + 640f) + " " + (ui.y * 720f / 640f + 360f) + "\n");
	}

	static void Answer(iG06_BlastResultInfo res, int credit)
	{
		iG_cmdSender.Instance.SendToClientCommand(OK2_LocalSever.BlastCmd(OK2_LocalSever.Protocol.BLAST, res, credit));
		Frames(1);
	}

	[Fact]
	public void EnterJoinsGetsSeatSettingsAndScriptAndTheFishSwim()
	{
		Enter();
		// Seat 0 with the local credit and the first bet; main script 1, the lantern king's stage.
		Assert.Equal(0, Fort.FortID);
		Assert.Equal(OK2_LocalSever.DEF_LOCAL_CREDIT, Money());
		Assert.Equal("1", Fort.m_txtBet.text);
		Assert.Equal(OceanKing2_MainGame.Status.MAIN_GAME, Res.MainGame.m_sStu);
		Assert.Equal(1, OK2_GameData.Instance.m_iMainScriptID);
		Assert.True(Res.BgCtrlMgr.m_arrBg[3].activeSelf);
		Assert.False(Res.MainGame.isPlaying);
		Input("click Agree\n");
		Assert.True(Res.MainGame.isPlaying);
		OK2_fishHnd fish = FishOnScreen(f => true);
		Vector3 at = fish.position;
		Wait(0.3);
		Assert.NotEqual(at, fish.position);
		// The fish's first tick starts its clock (it used to jump by the date's ticks).
		Assert.InRange(Res.AllFishMgr.ScriptTime, 0f, 10f);
	}

	[Fact]
	public void TouchAimsAndShootsAtTheBetAndAutoFireKeepsShooting()
	{
		Enter();
		Input("click Agree\npress BetAdd\n");
		Assert.Equal("2", Fort.m_txtBet.text);
		List<Command> sent = Requests();
		Wait(0.4);
		Touch(new Vector3(300f, 100f));
		Command shot = sent.Single(c => c.type == (byte)OK2_LocalSever.Protocol.SHOOT);
		Assert.Equal(2, shot.ReadInt32());
		Frames(6);
		// The barrel turned to the aim and its bullet flies.
		Assert.InRange(Fort.m_tfBarrelCntr.localEulerAngles.z, 270f, 359f);
		Assert.True(OK2_PoolMgr.Instance.m_PoolBullet.Any(b => b.GetComponent<OK2_BulletHnd>().BulletID > 0));
		Input("press AutoOff\n");
		Wait(1.5);
		Assert.True(sent.Count(c => c.type == (byte)OK2_LocalSever.Protocol.SHOOT) >= 3);
	}

	[Fact]
	public void AHitFishThatTheServerKillsShowsItsScoreCoinsAndBanner()
	{
		Enter();
		Input("click Agree\n");
		List<Command> sent = Requests();
		OK2_fishHnd fish = FishOnScreen(f => f.m_fishInfo.ID <= 3);
		// A second fish under the same bullet goes into the same request.
		OK2_fishHnd other = FishOnScreen(f => f != fish && f.m_fishInfo.ID <= 3);
		other.m_AniScript.transform.localPosition = fish.m_AniScript.transform.localPosition;
		// A bullet laid on the fish: the fort finds the hit and asks the server.
		Fort.m_vecMyBullet.Clear();
		Transform tf = OK2_PoolMgr.Instance.CreateBullet(0, fish.position);
		OK2_BulletHnd bullet = tf.GetComponent<OK2_BulletHnd>();
		bullet.BulletID = 77;
		bullet.isLife = true;
		Fort.m_vecMyBullet.Add(bullet);
		Fort.chkCollision();
		Command blast = sent.Single(c => c.type == (byte)OK2_LocalSever.Protocol.BLAST);
		Assert.Equal(77, blast.ReadInt32());
		blast.ReadObject<sbyte>();
		Assert.Equal(2, blast.ReadInt32());
		int sid = fish.m_fishInfo.SerialID;
		// The server's answer kills it at odds 20 for bet 1 and starts the chain lightning.
		iG06_BlastResultInfo res = new iG06_BlastResultInfo { m_iBulletID = 77, m_iPlayerState = 9, m_iBet = 1 };
		res.m_sDieResult.m_vecDieFishInfo.Add(new iG06_DieFishInfo { m_iFishSerialID = sid, m_iFishIndexID = fish.m_fishInfo.ID, m_iFishNowDieNowWin = 20, m_iFishNowOdds = 20 });
		Answer(res, 12345);
		Assert.False(fish.isLife);
		Assert.Equal(12345, Money());
		Assert.True(Res.MainGame.m_bChainAward);
		GameObject banner = EngineHost.AllObjects(false).First(o => o.GetComponent<OK2_AwardMsgHnd>() != null);
		Assert.Equal(OK2_AwardMsgCtrl.AwardMsgType.Lightning, banner.GetComponent<OK2_AwardMsgHnd>().nowAwardMsg.type);
		// The chain's end shows the fish's score and its coins fly to the fort.
		Answer(new iG06_BlastResultInfo { m_cBulletProperty = 9, m_iBet = 1 }, 12345);
		Frames(2);
		Assert.Contains(EngineHost.AllObjects(false), o => o.GetComponent<OK2_winScoreHnd>() != null && o.GetComponent<UILabel>().text == "20");
		Wait(0.5);
		Assert.Contains(EngineHost.AllObjects(false), o => o.GetComponent<OK2_winCoinHnd>() != null);
	}

	[Fact]
	public void TheNextScriptFadesToTheNextStageAndAKingIsAnnounced()
	{
		Enter();
		Input("click Agree\n");
		OK2_LocalSever.Instance.Tick(60f);
		Frames(1);
		Assert.Equal(OceanKing2_MainGame.Status.CHANGE_STAGE, Res.MainGame.m_sStu);
		Assert.True(Res.ChgStgMgr.m_aniFg.gameObject.activeInHierarchy);
		Frames(30 * 8);
		Assert.Equal(OceanKing2_MainGame.Status.MAIN_GAME, Res.MainGame.m_sStu);
		Assert.Equal(2, OK2_GameData.Instance.m_iMainScriptID);
		Assert.True(Res.BgCtrlMgr.m_arrBg[0].activeSelf);
		Assert.False(Res.KingWarning.m_goWarning.activeSelf);
		// Script 3: the taco king's stage is announced, and its tentacle rises.
		OK2_LocalSever.Instance.Tick(60f);
		Frames(1);
		Assert.True(Res.KingWarning.m_goWarning.activeSelf);
		Frames(30 * 8);
		Assert.Equal(3, OK2_GameData.Instance.m_iMainScriptID);
		Assert.True(Res.BgCtrlMgr.m_arrBg[1].activeSelf);
		Assert.IsType<OK2_fishTacoKingHnd>(FishOnScreen(f => f.m_fishInfo.ID == 19));
	}

	// A fort that hits one of several wind fish of a kind stores one wind request with the others
	// (it used to store one for each in turn, without end).
	[Fact]
	public void AWindFishStoresOneRequestWithTheOtherWindFish()
	{
		Enter();
		Res.AllFishMgr.ScriptTime = 17000;
		Frames(2);
		List<ControlManager.sFishStatus> wind = new List<ControlManager.sFishStatus>();
		for (int i = 0; wind.Count < 2 && i < 100; i++, Wait(0.05))
			wind = OK2_GameData.Instance.m_arrFishInfo.TakeWhile(f => f.SerialID != -1)
				.Where(f => f.FishKind == 3 && OK2_GameData.Instance.isInScene(f.Position, 0) && Res.AllFishMgr.m_vecInSceneFish.Exists(h => h.m_fishInfo.SerialID == f.SerialID && h.isLife)).ToList();
		Assert.True(wind.Count >= 2);
		Fort.saveWindBlastFish(wind[0].SerialID, wind[0].ID, wind);
		Assert.Single(Fort.m_dicWindBlastFish);
		Assert.Equal(wind.Count - 1, Fort.m_dicWindBlastFish[wind[0].SerialID].BlastInfo.m_sBlastInfo.m_vecHitFishInfo.Count);
	}

	static OK2_LocalSever Room(out OK2_LocalSever.Seat seat, out List<Command> got, int credit = 1000)
	{
		OK2_LocalSever room = new OK2_LocalSever(new List<OK2_LocalSever.Script> { new OK2_LocalSever.Script { m_iID = 1, m_fTime = 30f } }, new System.Random(1));
		List<Command> sent = got = new List<Command>();
		seat = room.Join(0, add => { if (credit + add < 0) return false; credit += add; return true; }, () => credit, sent.Add);
		return room;
	}

	static Command Shoot(int bet, sbyte type)
	{
		Command cmd = new Command((byte)OK2_LocalSever.Protocol.SHOOT);
		cmd.WriteInt32(bet); cmd.WriteInt32(0); cmd.WriteInt32(100); cmd.WriteInt32(-1);
		cmd.WriteObject(type); cmd.WriteInt32(0); cmd.WriteInt32(-300); cmd.WriteObject((sbyte)0); cmd.WriteObject((sbyte)-1);
		return cmd;
	}

	static Command Blast(int bulletID, sbyte type, params int[] fishIDs)
	{
		Command cmd = new Command((byte)OK2_LocalSever.Protocol.BLAST);
		cmd.WriteInt32(bulletID); cmd.WriteObject(type); cmd.WriteInt32(fishIDs.Length);
		for (int i = 0; i < fishIDs.Length; i++)
		{
			cmd.WriteInt32(1); cmd.WriteInt32(0); cmd.WriteInt32(0); cmd.WriteInt32(fishIDs[i]); cmd.WriteObject((sbyte)0);
			cmd.WriteInt32(1); cmd.WriteObject((sbyte)0); cmd.WriteInt32(0); cmd.WriteInt32(i);
		}
		return cmd;
	}

	static iG06_BlastResultInfo Result(Command cmd)
	{
		return (iG06_BlastResultInfo)OK2_Join_Recv.Decode(cmd).m_data;
	}

	[Fact]
	public void ServerRefusesABetOutOfRangeAShotItCannotPayAndASpecialShotWithoutItsAward()
	{
		OK2_LocalSever.Seat seat;
		List<Command> got;
		OK2_LocalSever room = Room(out seat, out got, 3);
		foreach (Command shot in new[] { Shoot(3, 0), Shoot(5, 0), Shoot(0, 3), Shoot(0, 10) })
		{
			room.OnCommand(seat, shot);
			OK2_Join_Recv.ShootInfo ack = (OK2_Join_Recv.ShootInfo)OK2_Join_Recv.Decode(got.Last()).m_data;
			Assert.NotEqual(0, ack.m_iResult);
			Assert.Equal(3, ack.m_iCredit);
		}
		room.OnCommand(seat, Shoot(2, 0));
		Assert.Equal(1, OK2_Join_Recv.Decode(got.Last()).m_iCredit);
	}

	// The game sends the next bomb for each result that tells the bomb crab's award: an ordinary
	// bullet's result tells none, the fifth bomb's ends it.
	[Fact]
	public void ServerTellsTheBombAwardToItsFiveBombsAlone()
	{
		OK2_LocalSever.Seat seat;
		List<Command> got;
		OK2_LocalSever room = Room(out seat, out got);
		seat.m_iState = 10;
		seat.m_iSpecialBet = 1;
		seat.m_iLeft = 5;
		for (int shot = 0; shot < 6; shot++)
		{
			sbyte type = (sbyte)(shot == 0 ? 0 : 10);
			room.OnCommand(seat, Shoot(type == 0 ? 1 : 0, type));
			room.OnCommand(seat, Blast(((OK2_Join_Recv.ShootInfo)OK2_Join_Recv.Decode(got.Last()).m_data).m_iBulletID, type, 0));
			Assert.Equal(shot == 0 || shot == 5 ? 0 : 10, Result(got.Last()).m_iPlayerState);
		}
	}

	[Fact]
	public void ServerChainStrikesThreeFishThreeTimesPaysBetTimesOddsAndABulletBlastsOnce()
	{
		OK2_LocalSever.Seat seat;
		List<Command> got;
		OK2_LocalSever room = Room(out seat, out got);
		seat.m_iState = 9;
		seat.m_iSpecialBet = 5;
		seat.m_iLeft = 3;
		OK2_Join_Recv.Recv recv = null;
		for (int link = 0; link < 3; link++)
		{
			room.OnCommand(seat, Blast(0, 9, 0, 0, 0, 0, 0));
			recv = OK2_Join_Recv.Decode(got.Last());
			iG06_BlastResultInfo res = (iG06_BlastResultInfo)recv.m_data;
			Assert.Equal(3, res.m_sDieResult.m_vecDieFishInfo.Count);
			Assert.All(res.m_sDieResult.m_vecDieFishInfo, d => Assert.Equal(5 * 2, d.m_iFishNowDieNowWin));
			Assert.Equal(link < 2 ? 9 : 0, res.m_iPlayerState);
		}
		Assert.Equal(1000 + 3 * 3 * 10, recv.m_iCredit);
		// The chain is over: another chain blast, and a bullet's second blast, kill nothing.
		room.OnCommand(seat, Blast(0, 9, 0, 0));
		Assert.Empty(Result(got.Last()).m_sDieResult.m_vecDieFishInfo);
		room.OnCommand(seat, Shoot(1, 0));
		int bullet = ((OK2_Join_Recv.ShootInfo)OK2_Join_Recv.Decode(got.Last()).m_data).m_iBulletID;
		room.OnCommand(seat, Blast(bullet, 0, 0));
		room.OnCommand(seat, Blast(bullet, 0, Enumerable.Repeat(0, 20).ToArray()));
		Assert.Empty(Result(got.Last()).m_sDieResult.m_vecDieFishInfo);
	}
}
