using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utility;
using WelbeBex;
using WelbeBex.Data;
using WelbeBex.Event;
using Xunit;
using static EngineReset;

// The WelbeBex fish game in local mode, played through the player's scene with
// touches: enter, shoot and win, the targeted cannon and auto shoot, supply fish.
[Collection("Engine")]
public class WelbeBexTests
{
	const float Frame = 1f / 30f;

	public WelbeBexTests()
	{
		EngineReset.Clean();
	}

	// Started on its own, not from a logged-in lobby, the game plays locally.
	static void Enter()
	{
		Player.Program.Start("WelbeBex");
		Frames(5);
	}

	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	static int Credit()
	{
		return int.Parse(Label("UI/Canvas/Players/0/uiPlayerInfo/credit/txtCredit"));
	}

	// Where the fish will be when a bullet from seat 0's cannon gets there.
	static Vector2 Lead(FishBase fish)
	{
		Vector2 p0 = fish.transform.position;
		Frames(1);
		Vector2 p1 = fish.transform.position;
		Vector2 muzzle = new Vector2(-320f, -355f);
		Vector2 aim = p1;
		for (int i = 0; i < 3; i++)
			aim = p1 + (p1 - p0) * ((Vector2.Distance(muzzle, aim) - 100f) / 1000f / Frame + 2f);
		return aim;
	}

	static FishBase FishOnScreen()
	{
		for (int i = 0; i < 300; i++)
		{
			FishBase fish = WelbeBex_FishSystem.Instance.FocusFish(1);
			if (fish != null && Mathf.Abs(fish.transform.position.x) < 400f) return fish;
			Frames(1);
		}
		throw new Exception("fish 1 never came on screen");
	}

	static string WinTip()
	{
		GameObject tip = EngineHost.AllObjects(false).FirstOrDefault(o => o.name.StartsWith("winMoneyTips_01"));
		return tip != null ? tip.GetComponent<Text>().text : null;
	}

	[Fact]
	public void EnterGoesFromTheLocalServerToGameplay()
	{
		Enter();
		// Theme settings, game info, players and forts: the seats are filled and the menu is back.
		Assert.Equal("100000", Label("UI/Canvas/Players/0/uiPlayerInfo/credit/txtCredit"));
		Assert.Equal("10", Label("UI/Canvas/Players/0/bet/txtBet"));
		Assert.Equal("EST_3", Label("UI/Canvas/Players/3/uiPlayerInfo/userName"));
		Assert.True(GameObject.Find("UI/Canvas/gameMenu").activeInHierarchy);
		Fort fort = WelbeBex_FortSystem.Instance.GetLocalFort();
		Assert.Equal(ENUM_CANNON_TYPE.CANNON_FAST, fort.ActiveCannon);
		// Gameplay: the forts slide in and unlock, the level's fish swim in.
		Frames(60);
		Assert.Equal(Fort.ENUM_LOCK_STATUS.LOCK_NONE, fort.LockStatus);
		Assert.True(FishBase.IsInsideScreen(WelbeBex_FishSystem.Instance.FocusFish(1).transform.position));
	}

	[Fact]
	public void ShotFishDiesAndCreditRisesByBetTimesOdds()
	{
		Enter();
		FishBase fish = FishOnScreen();
		Touch(Lead(fish));
		Assert.Equal(100000 - 10, Credit());
		string tip = null;
		for (int i = 0; i < 150 && (tip = WinTip()) == null; i++) Frames(1);
		Assert.False(fish.isAlive);
		int win = int.Parse(tip.TrimStart('+'));
		// Bet 10 × odds from 10 to 29.
		Assert.True(win % 10 == 0 && win >= 100 && win <= 290, tip);
		Assert.Equal(100000 - 10 + win, Credit());
	}

	[Fact]
	public void TargetedCannonLocksAFishAndAutoShootFiresByItself()
	{
		Enter();
		FishBase fish = FishOnScreen();
		Touch(new Vector2(-320f, -320f));
		Fort fort = WelbeBex_FortSystem.Instance.GetLocalFort();
		Assert.Equal(ENUM_CANNON_TYPE.CANNON_TARGETED, fort.ActiveCannon);
		Assert.Equal(100000, Credit());

		Touch(fish.transform.position);
		Assert.Equal(1, SingletonMono<WelbeBex_InputManager>.Instance.focusFishSID);
		GameObject beam = fort.transform.Find("electric").gameObject;
		for (int i = 0; i < 5 && !beam.activeSelf; i++) Frames(1);
		Assert.True(beam.activeSelf);
		Frames(3);
		Assert.False(fish.isAlive);

		Frames(30);
		Touch(new Vector2(-320f, -320f));
		Assert.Equal(ENUM_CANNON_TYPE.CANNON_FAST, fort.ActiveCannon);

		int credit = Credit();
		GameObject.Find("UI/Canvas/gameMenu/mainMenu/btnAuto").GetComponent<Button>().onClick.Invoke();
		Frames(30);
		Assert.True(Credit() <= credit - 50);
		GameObject.Find("UI/Canvas/gameMenu/mainMenu/btnAuto").GetComponent<Button>().onClick.Invoke();
		Frames(10);
		credit = Credit();
		Frames(30);
		Assert.Equal(credit, Credit());

		// A destroyed menu no longer hears auto being switched off.
		UnityEngine.Object.Destroy(GameObject.Find("UI/Canvas/gameMenu"));
		Frames(1);
		WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_TOGGLE_AUTO_SHOOT, null, false);
	}

	[Fact]
	public void LocalServerSuppliesFishOnAnAIPath()
	{
		Enter();
		Frames(30 * 12);
		GameObject supplied = EngineHost.AllObjects(false).FirstOrDefault(o => o.name.StartsWith("fish_31"));
		Assert.NotNull(supplied);
		FishBase fish = WelbeBex_FishSystem.Instance.GetFishInScene(8000, true, false);
		Assert.Equal(FishBase.enumFishKind.FISH_KRAKEN_LASERJELLYFISH, fish.Info.Kind);
	}

	[Fact]
	public void KillOfAFishNotYetOnScreenIsPaidWithoutCoins()
	{
		Enter();
		int credit = Credit();
		// Fish 36 comes late in the script; a blast that kills it now pays at once.
		int code = BulletHelper.Code(0, 1, 1, 77);
		WelbeBex_FortSystem.Instance.OnCreateBullet(code);
		SingletonMono<WelbeBex_MainGame>.Instance.Send_blast_req(ENUM_CANNON_TYPE.CANNON_FAST, ENUM_BULLET_TYPE.BULLET_FAST,
			code, new short[] { 36 }, 0f, 1f);
		Frames(2);
		Assert.False(WelbeBex_FortSystem.Instance.FindSyncBullet(code));
		int win = Credit() - credit;
		Assert.True(win % 10 == 0 && win >= 100 && win <= 290, win.ToString());
		Assert.Null(WinTip());
	}

	// The ice on a frozen fish breaks once and goes back to its pool, the second time it is used too.
	[Fact]
	public void IceOnAFrozenFishBreaksAndGoesEachTime()
	{
		Enter();
		FishBase fish = FishOnScreen();
		for (int i = 0; i < 2; i++)
		{
			new WelbeBex.Effect.FishIcedEffect(fish.transform).Initialize();
			Frames(2);
			Assert.Contains(EngineHost.AllObjects(false), o => o.name.StartsWith("iced"));
			Frames(30 * 5);
			Assert.DoesNotContain(EngineHost.AllObjects(false), o => o.name.StartsWith("iced"));
		}
	}
}
