// The WelbeBex fish game online, through ClientNetwork logged in to the server stand-in
// started in this process: the five bonus fish, another seat, the boss and PASS scripts, room
// match and leaving. Plus the rules that the game's own blasts and flame shots keep.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bralefen.Common;
using Bralefen.Types;
using Bralefen.User;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utility;
using WelbeBex;
using WelbeBex.Data;
using WelbeBex.Network;
using Xunit;
using static EngineReset;

[Collection("Engine")]
public class WelbeBexOnlineTests : IClassFixture<ServerFixture>, IDisposable
{
	/// <summary>Records the callbacks that it stands in for; a second seat's game commands.</summary>
	public class Calls : DispatchProxy
	{
		public readonly List<Command> Got = new List<Command>();

		protected override object Invoke(MethodInfo method, object[] args)
		{
			if (method.Name == "OnCommand")
				Got.Add((Command)args[0]);
			return method.ReturnType == typeof(bool) ? (object)false : null;
		}
	}

	readonly StandIn m_server;
	readonly Application.LogCallback m_log;
	readonly Xunit.Abstractions.ITestOutputHelper m_output;
	static IUserClient s_bot;

	/// <summary>Logs in as the login scene would, and waits for the lobby.</summary>
	public WelbeBexOnlineTests(ServerFixture fixture, Xunit.Abstractions.ITestOutputHelper output)
	{
		EngineReset.Clean();
		m_output = output;
		m_log = (text, stack, type) => { if (type == LogType.Exception) output.WriteLine(text + "\n" + stack); };
		Application.logMessageReceived += m_log;
		m_server = fixture.Server;
		EngineHost.SceneBuilder = Player.Program.Build;
		AfterFrame = () =>
		{
			if (GameEngine.Instance() == null)
				ClientNetwork.Instance.Update();
			if (s_bot != null)
				s_bot.MainProcess();
		};
		ClientNetwork.Instance.DoLogin(Connect(m_server, "demo", "demo1234"), false);
		WaitFor(() => EngineHost.ActiveScene == "Lobby");
	}

	public void Dispose()
	{
		Application.logMessageReceived -= m_log;
	}

	/// <summary>The lobby launches the game and the player picks the theme.</summary>
	static void Enter(string theme)
	{
		LoadingBar.m_sGameName = WelbeBex_Client.DEF_GAME_NAME;
		List<Bralefen.ThemeInfo> themes = ClientNetwork.Instance.ThemeInfos;
		SceneManager.LoadScene("WelbeBex");
		WaitFor(() => ClientNetwork.Instance.ThemeInfos != themes);
		ClientNetwork.Instance.JoinGame(theme);
		if (!theme.Contains("_Room"))
			WaitFor(() => SingletonMono<WelbeBex_GameData>.Instance.LocalPlayerID >= 0
				&& WelbeBex_FortSystem.Instance.GetLocalFort().LockStatus == Fort.ENUM_LOCK_STATUS.LOCK_NONE);
	}

	static GameObject Ui(string path) { return GameObject.Find("UI/Canvas").transform.Find(path).gameObject; }
	static string Label(string path) { return Ui(path).GetComponent<Text>().text; }
	static int Credit() { return int.Parse(Label("Players/0/uiPlayerInfo/credit/txtCredit")); }
	static bool Shown(string prefix) { return EngineHost.AllObjects(false).Any(o => o.name.StartsWith(prefix)); }
	static string Room(int slot) { return "UI/Canvas/roomMatch/roomPanel/page_1/room_" + slot; }
	static string RoomId(int slot) { GameObject room = GameObject.Find(Room(slot)); return room != null ? room.transform.Find("id").GetComponent<Text>().text : null; }
	static void Click(string path) { GameObject.Find(path).GetComponent<Button>().onClick.Invoke(); Frames(1); }

	/// <summary>The targeted cannon locks the fish when it is well on screen and its beam kills it.</summary>
	static void ShootWithTargetedCannon(int sid)
	{
		FishBase fish = null;
		WaitFor(() => (fish = WelbeBex_FishSystem.Instance.FocusFish(sid)) != null && Mathf.Abs(fish.transform.position.x) < 500f);
		if (WelbeBex_FortSystem.Instance.GetLocalFort().ActiveCannon != ENUM_CANNON_TYPE.CANNON_TARGETED)
			Touch(new Vector2(-320f, -320f), Frames);
		Touch(fish.transform.position, Frames);
		WaitFor(() => !fish.isAlive);
	}

	static Command Request(ENUM_C2S_PROTOCOL type, params object[] values)
	{
		Command command = new Command((byte)type);
		foreach (object value in values)
			command.WriteObject(value);
		return command;
	}

	/// <summary>A second user takes a seat in the theme (room) with its own client.</summary>
	IGameClient Seat(string theme, int room, int password, out Calls calls)
	{
		s_bot = UserClientFactory.CreateUserClient(DispatchProxy.Create<IUserClientCallbacks, Calls>());
		s_bot.SetGameNameAndID(LanvaNix.Game.GameDefine.GAME_NAME, LanvaNix.Game.GameDefine.GAME_ID);
		s_bot.Connect(Connect(m_server, "player1", "pass1"));
		WaitFor(() => s_bot.IsConnected());
		IGameClientCallbacks callbacks = DispatchProxy.Create<IGameClientCallbacks, Calls>();
		Calls got = (Calls)(object)callbacks;
		IGameClient game = s_bot.CreateGameClient(callbacks);
		game.Join(theme, new ReleaseVersion());
		WaitFor(() => got.Got.Count > 0);
		game.SendCommand(Request(ENUM_C2S_PROTOCOL.WELBEBEX_C2S_GAME_INFO_REQ, room, password));
		WaitFor(() => got.Got.Any(c => c.type == (byte)ENUM_S2C_PROTOCOL.WELBEBEX_S2C_GAME_INFO_ACK));
		calls = got;
		return game;
	}

	static void Unseat()
	{
		if (s_bot != null)
			s_bot.Disconnect();
		s_bot = null;
	}

	[Theory]
	[InlineData(101, ENUM_BONUS_STATE.BONUS_BOMB_CRAB)]
	[InlineData(102, ENUM_BONUS_STATE.BONUS_TORPEDO)]
	[InlineData(103, ENUM_BONUS_STATE.BONUS_ELECTROJELLYFISH)]
	[InlineData(104, ENUM_BONUS_STATE.BONUS_FROZEN_SCENE)]
	[InlineData(105, ENUM_BONUS_STATE.BONUS_FLAME)]
	public void KillingABonusFishRunsItsBonusToItsEndAndPays(int sid, ENUM_BONUS_STATE bonus)
	{
		Enter("IG_WelbeBex_01");
		Account demo = m_server.FindAccount("demo");
		int before = demo.Money;
		ShootWithTargetedCannon(sid);
		Fort fort = WelbeBex_FortSystem.Instance.GetLocalFort();
		if (bonus == ENUM_BONUS_STATE.BONUS_FLAME)
			WaitFor(() => fort.ActiveCannon == ENUM_CANNON_TYPE.CANNON_FLAME);
		else
			WaitFor(() => fort.LockStatus != Fort.ENUM_LOCK_STATUS.LOCK_NONE);
		if (bonus == ENUM_BONUS_STATE.BONUS_TORPEDO)
		{
			Frames(70);
			foreach (Vector2 target in new[] { new Vector2(0f, 0f), new Vector2(-250f, 100f), new Vector2(250f, -100f) })
				Touch(target, Frames);
			Assert.True(Shown("torpedo_down"));
		}
		// The bonus ends: the fort is free again with its own cannon, the notice has paid.
		WaitFor(() => fort.LockStatus == Fort.ENUM_LOCK_STATUS.LOCK_NONE && fort.ActiveCannon != ENUM_CANNON_TYPE.CANNON_FLAME
			&& !Shown("bonusNotification") && Credit() == demo.Money, 60);
		// The frozen fish's ice breaks and goes.
		WaitFor(() => !Shown("iced"));
		m_output.WriteLine(bonus + " won " + (demo.Money - before + 10) + " by frame " + Time.frameCount);
		Assert.True(demo.Money >= before - 10 + 200, (demo.Money - before).ToString());
		Assert.True(Shown("winMoneyTips_01"));
	}

	[Fact]
	public void AnotherSeatJoinsShootsAndKills()
	{
		Enter("IG_WelbeBex_01");
		Calls calls;
		IGameClient other = Seat("IG_WelbeBex_01", -1, -1, out calls);
		try
		{
			// Seat 1 comes in with the other user's name.
			WaitFor(() => Label("Players/1/uiPlayerInfo/userName") == "ayer1");
			FishBase fish = null;
			WaitFor(() => (fish = WelbeBex_FishSystem.Instance.FocusFish(2)) != null);
			int code = BulletHelper.Code(1, 1, 1, 7);
			Account player1 = m_server.FindAccount("player1");
			int credit = player1.Money;
			other.SendCommand(Request(ENUM_C2S_PROTOCOL.WELBEBEX_C2S_SHOOT_REQ, new ShootReq { m_BulletCode = code, m_Bet = 20, m_tapX = 300, m_tapY = 100, m_FishSID = -1 }));
			WaitFor(() => Shown("bullet_02"));
			// Its credit follows its shots and wins.
			WaitFor(() => Label("Players/1/uiPlayerInfo/credit/txtCredit") == (credit - 20).ToString());
			Assert.Equal(ENUM_CANNON_TYPE.CANNON_FAST, WelbeBex_FortSystem.Instance.GetFort(1).ActiveCannon);
			other.SendCommand(Request(ENUM_C2S_PROTOCOL.WELBEBEX_C2S_BLAST_REQ, new BlastReq { m_BulletCode = code, m_vecFishSID = new List<short> { 2 }, m_BulletY = 1f }));
			WaitFor(() => !fish.isAlive);
			WaitFor(() => Shown("silver_coin"));
			WaitFor(() => Label("Players/1/uiPlayerInfo/credit/txtCredit") == player1.Money.ToString() && player1.Money > credit - 20);
			// A bullet of its that hits goes; its code, used again once the shot counter wraps, is shown again.
			for (int shot = 0; shot < 2; shot++)
			{
				other.SendCommand(Request(ENUM_C2S_PROTOCOL.WELBEBEX_C2S_SHOOT_REQ, new ShootReq { m_BulletCode = BulletHelper.Code(1, 1, 1, 8), m_Bet = 20, m_tapX = 300, m_tapY = 100, m_FishSID = -1 }));
				WaitFor(() => Shown("bullet_02"));
				WaitFor(() => !Shown("bullet_02"));
			}
		}
		finally
		{
			Unseat();
		}
		// The seat goes when its user leaves.
		WaitFor(() => !Ui("Players/1/bet").activeSelf);
	}

	[Fact]
	public void PassGoesToTheBossLevelWithItsNoticeAndBack()
	{
		WelbeBexGame.LevelSeconds = 2f;
		try
		{
			Enter("IG_WelbeBex_01");
			WelbeBex_GameData data = SingletonMono<WelbeBex_GameData>.Instance;
			Assert.Equal("M101", data.CurLevel);
			Fort fort = WelbeBex_FortSystem.Instance.GetLocalFort();
			// PASS: the forts lock while the fish leave and the bubbles cover the change.
			WaitFor(() => data.ReceivedNextScriptData);
			Assert.Equal("NEXT_MBKL01", data.NextLevel);
			WaitFor(() => fort.LockStatus == Fort.ENUM_LOCK_STATUS.LOCK_SYSTEM);
			WaitFor(() => GameObject.Find("UI/bubbleEmitter").GetComponentsInChildren<ParticleSystem>().Any(p => p.isPlaying));
			// The boss level: back to gameplay, then the boss's notice.
			WaitFor(() => data.CurLevel == "MBKL01" && fort.LockStatus == Fort.ENUM_LOCK_STATUS.LOCK_NONE);
			WaitFor(() => GameObject.Find("UI/Canvas/bossNotification/cntr") != null);
			Assert.True(GameObject.Find("Game/Camera/alarm").activeSelf);
		}
		finally
		{
			WelbeBexGame.LevelSeconds = 0f;
		}
	}

	[Fact]
	public void RoomMatchListsRoomsEntersTheChosenOneAndLeavesBackToTheList()
	{
		Enter("IG_WelbeBex_Room_01");
		WaitFor(() => RoomId(2) == "03");
		Assert.Equal("08", RoomId(7));
		// A tap asks for the room once: a second ask would be refused.
		Assert.DoesNotContain(LogLines(() =>
		{
			Player.Program.RunInput(new System.IO.StringReader("click page_1/room_2\n"), System.IO.TextWriter.Null);
			WaitFor(() => SingletonMono<WelbeBex_GameData>.Instance.LocalPlayerID == 0);
			// The room's number and code wait in the free seats.
			Assert.Equal("03", Label("Players/1/wait/Password/txtRoomID"));
			Assert.False(Ui("roomMatch").activeSelf);

			Click("UI/Canvas/gameMenu/mainMenu/btnHome");
			WaitFor(() => GameObject.Find("UI/Canvas/roomMatch/roomPanel") != null && RoomId(2) == "03");
			Assert.False(Ui("gameMenu").activeSelf);
		}), text => text.Contains("GAME_INFO_ACK failed"));
		// On the last page, a refreshed list with fewer pages is drawn from its first page.
		Click("UI/Canvas/roomMatch/roomPanel/prev");
		GameObject.Find("UI/Canvas/roomMatch/roomPanel").GetComponent<WelbeBex.UI.RoomPanel>().UpdateRoomList(Enumerable.Range(1, 5).Select(id => new RoomData { m_ID = id }).ToList());
	}

	[Fact]
	public void LeavingAThemeReturnsToTheLobby()
	{
		Enter("IG_WelbeBex_01");
		Click("UI/Canvas/gameMenu/mainMenu/btnHome");
		WaitFor(() => EngineHost.ActiveScene == "ExitGame" || EngineHost.ActiveScene == "Lobby");
		WaitFor(() => !WelbeBex_Client.Instance.IsJoined);
	}

	[Fact]
	public void ABlastWhoseFirstFishIsNotOnScreenStillKillsTheOthers()
	{
		Enter("IG_WelbeBex_01");
		FishBase fish = null;
		WaitFor(() => (fish = WelbeBex_FishSystem.Instance.FocusFish(1)) != null);
		WelbeBex_MainGame game = SingletonMono<WelbeBex_MainGame>.Instance;
		int code = BulletHelper.Code(0, 1, 1, 450);
		WelbeBex_FortSystem.Instance.OnCreateBullet(code);
		game.Send_shoot_req(10, ENUM_CANNON_TYPE.CANNON_FAST, ENUM_BULLET_TYPE.BULLET_FAST, code, Vector2.zero, -1);
		// Fish 30 comes late in the level: killed now it is paid at once, and fish 1 still dies.
		game.Send_blast_req(ENUM_CANNON_TYPE.CANNON_FAST, ENUM_BULLET_TYPE.BULLET_FAST, code, new short[] { 30, 1 }, 0f, 1f);
		WaitFor(() => !fish.isAlive);
	}

	[Fact]
	public void TheFlameCannonFiresOnlyInAFlameBonus()
	{
		Enter("IG_WelbeBex_01");
		Assert.Null(WelbeBex_FortSystem.Instance.SpawnLocalFlameBullet(Vector2.zero));
		Assert.False(Shown("flameBullet"));
	}
}
