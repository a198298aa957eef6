// The slot screen's objects, with the names, paths and field values that the components look up.
using System;
using System.Collections.Generic;
using UnityEngine;
using Player;

namespace Slot
{
    /// <summary>
    /// Builds every object of the slot screen through Kit, wires the components to one another by
    /// their fields, and returns the SlotGame that ties them together. New roots stay inactive
    /// until Kit.Done runs after Build, so no Awake or Start sees a field that is still unset.
    /// </summary>
    public static class SlotScene
    {
        static UILabel Label(string path) { return Kit.Add<UILabel>(path); }
        /// <summary>
        /// The label goes on first, so the object holds both a UILabel and the number animation;
        /// callers that need the label read it back with GetComponent&lt;UILabel&gt;.
        /// </summary>
        static IG_NumberAnimation Num(string path) { Kit.Add<UILabel>(path); return Kit.Add<IG_NumberAnimation>(path); }
        /// <summary>
        /// Kit.Go adds each given script only if it is missing, then the UIButton is found or added
        /// on the same object, so calling this twice on one path adds nothing new.
        /// </summary>
        static UIButton Btn(string path, params Type[] scripts) { Kit.Go(path, scripts); return Kit.Add<UIButton>(path); }
        /// <summary>
        /// Only the duration is set here; callers that need a start or end value set it on the
        /// returned tween.
        /// </summary>
        static T Tween<T>(string path, float duration) where T : UITweener { T t = Kit.Add<T>(path); t.duration = duration; return t; }

        public static SlotGame Build()
        {
            // The atlas is its own root, and the six sprite names it lists, JpUpEfft_00 to
            // JpUpEfft_05, are the frames that the board's effects find through the prefix
            // "JpUpEfft_" set below.
            UIAtlas atlas = Kit.Add<UIAtlas>("Atlas");
            for (int i = 0; i < 6; i++) atlas.spriteList.Add(new UISpriteData { name = "JpUpEfft_0" + i });

            // The chest game's parts first, so they wake before S4R_JpGameCtrl hides their container.
            S4R_GoalBarMgr goal = Kit.Add<S4R_GoalBarMgr>("JpMain/Goal");
            // The power handler and its panel share one object, JpMain/Goal/Power, because Kit.Add
            // finds that object again rather than making a second one.
            goal.m_pwrHnd = Kit.Add<S4R_PowerHnd>("JpMain/Goal/Power");
            goal.m_pwrHnd.m_pnlPowerAni = Kit.Add<UIPanel>("JpMain/Goal/Power");
            // Tween returns the TweenPosition itself; only its transform is kept, as the container
            // of the lines.
            goal.m_pwrHnd.m_tfLineCntr = Tween<TweenPosition>("JpMain/Goal/Power/Lines", 0.5f).transform;
            goal.m_GlArrwHnd = Kit.Add<S4R_GoalArrowHnd>("JpMain/Goal/Arrow");
            goal.m_GlArrwHnd.m_twPosCntr = Tween<TweenPosition>("JpMain/Goal/Arrow/Cntr", 0.5f);
            goal.m_GlArrwHnd.m_aniGoal = Kit.Go("JpMain/Goal/Arrow/Cntr/Stone", typeof(UISprite)).AddComponent<iG_UISpriteAnimation>();
            goal.m_GlArrwHnd.m_twAlphaArrow = Kit.Go("JpMain/Goal/Arrow/Cntr/Hint", typeof(UISprite)).AddComponent<TweenAlpha>();
            goal.m_goAwardFrame = Kit.Go("JpMain/Goal/AwardFrame", typeof(UISprite));
            goal.m_txtGoal = Label("JpMain/Goal/Goal");
            goal.m_txtGoalS = Label("JpMain/Goal/GoalS");
            goal.m_numAniNowValue = Num("JpMain/Goal/Now");
            goal.m_vecNumAniJpScore = new List<IG_NumberAnimation>();
            // The four scores are added in the order Mini, Minor, Major, Grand, which is the index
            // order of SlotServer's pools (0 to 3).
            foreach (string jp in new[] { "Mini", "Minor", "Major", "Grand" }) goal.m_vecNumAniJpScore.Add(Num("JpMain/Goal/" + jp));
            // Four values, the same count as the four jackpot scores above.
            goal.m_vecGoalY = new List<int> { 100, 200, 300, 400 };

            S4R_TreasureMgr treasure = Kit.Add<S4R_TreasureMgr>("JpMain/Treasure");
            // The tween sits on the Treasure object itself, and from = 0 makes it begin at full
            // transparency.
            treasure.m_twAlphaSymbol = Tween<TweenAlpha>("JpMain/Treasure", 0.5f);
            treasure.m_twAlphaSymbol.from = 0;
            treasure.m_vecSymbolHnd = new List<S4R_UISymbolHnd>();
            // One chest per SlotServer.CHESTS (9), named Chest0 to Chest8, so a chest's number is
            // the index that a chest game pick sends to the server.
            for (int i = 0; i < SlotServer.CHESTS; i++)
            {
                string path = "JpMain/Treasure/Chest" + i;
                S4R_UISymbolHnd chest = Kit.Add<S4R_UISymbolHnd>(path);
                chest.m_sptSymbol = Kit.Add<UISprite>(path);
                // Num also leaves a number animation on Score; the chest keeps only the label.
                chest.m_txtScore = Num(path + "/Score").GetComponent<UILabel>();
                // A 3 × 3 grid 200 units apart: the column is i % 3 and the row is i / 3. Chest0
                // sits at (-200, 200), Chest4 at (0, 0) and Chest8 at (200, -200).
                chest.transform.localPosition = new Vector3(-200 + 200 * (i % 3), 200 - 200 * (i / 3), 0);
                treasure.m_vecSymbolHnd.Add(chest);
            }
            treasure.m_txtSelectCount = Label("JpMain/Treasure/Count");
            treasure.m_CDHnd = Kit.Add<S4R_CountDownHnd>("JpMain/Treasure/CountDown");
            treasure.m_CDHnd.m_txtNum = Label("JpMain/Treasure/CountDown/Num");
            // These two tweens are stored in no field; they sit on the same object as the
            // countdown's label.
            Tween<TweenAlpha>("JpMain/Treasure/CountDown/Num", 0.5f);
            Tween<TweenScale>("JpMain/Treasure/CountDown/Num", 0.5f);
            treasure.m_twPosEfft = Kit.Go("JpMain/Treasure/Efft", typeof(UISprite)).AddComponent<TweenPosition>();
            treasure.m_twPosEfft.duration = 0.5f;
            // The effect moves to (-500, 0, 0) over half a second.
            treasure.m_twPosEfft.to = new Vector3(-500, 0, 0);

            S4R_JpTitleMgr title = Kit.Add<S4R_JpTitleMgr>("JpTitle");
            title.m_twScaleTitle = Kit.Go("JpTitle/Cntr/Title", typeof(UISprite)).AddComponent<TweenScale>();
            title.m_twAlphaBk = Kit.Go("JpTitle/Cntr/Bk", typeof(UISprite)).AddComponent<TweenAlpha>();
            title.m_twScaleYouWin = Tween<TweenScale>("JpTitle/Cntr/YouWin", 0.5f);
            title.m_sptAwardWord = Kit.Add<UISprite>("JpTitle/Cntr/YouWin/Word");
            title.m_numAniWin = Num("JpTitle/Cntr/YouWin/Win");
            // Cntr already exists as a child, made by the two Kit.Go calls above. Off turns it
            // inactive because only new roots are in Kit's pending list, so the title's sprites
            // stay hidden with their container.
            title.m_goCntr = Kit.Off("JpTitle/Cntr");
            // BkUnder is made here as a new child and turned inactive at once.
            title.m_goBKunder = Kit.Off("JpTitle/BkUnder");

            S4R_JpBoardMgr board = Kit.Add<S4R_JpBoardMgr>("JpBoard");
            // The board moves its own transform as its container.
            board.m_tfCntr = board.transform;
            board.m_labMini = Label("JpBoard/Mini");
            board.m_labMinor = Label("JpBoard/Minor");
            board.m_labMajor = Label("JpBoard/Major");
            board.m_labGrand = Label("JpBoard/Grand");
            board.m_vecJpUpEfft = new List<S4R_JpBoardMgr.JpUpEffectUI>();
            // The effects are listed from Grand down to Mini, so index 0 of m_vecJpUpEfft is
            // Grand, the reverse of the label and pool order.
            foreach (string jp in new[] { "Grand", "Major", "Minor", "Mini" })
            {
                S4R_JpBoardMgr.JpUpEffectUI efft = new S4R_JpBoardMgr.JpUpEffectUI();
                efft.m_twScaleTitle = Tween<TweenScale>("JpBoard/" + jp + "/Title", 0.3f);
                efft.m_aniEfft = Kit.Go("JpBoard/" + jp + "/Efft", typeof(UISprite)).AddComponent<iG_UISpriteAnimation>();
                efft.m_aniEfft.sprite.atlas = atlas;
                efft.m_aniEfft.namePrefix = "JpUpEfft_";
                efft.m_aniEfft.loop = false;
                // Six frames at 12 per second, played once with no loop.
                efft.m_aniEfft.m_FPS = 12;
                board.m_vecJpUpEfft.Add(efft);
            }

            S4R_JpGameCtrl jpGame = Kit.Add<S4R_JpGameCtrl>("JpGame");
            jpGame.m_SndMgr = Kit.Add<S4R_SoundMgr>("JpGame");
            // Four entries with no clip in either list, the same count as the four jackpot levels.
            jpGame.m_SndMgr.JP_BG = new List<AudioClip> { null, null, null, null };
            jpGame.m_SndMgr.JP_WIN = new List<AudioClip> { null, null, null, null };
            // The countdown plays through the chest game's sound manager rather than a second one.
            treasure.m_CDHnd.m_SndMgr = jpGame.m_SndMgr;
            jpGame.m_JpTitleMgr = title;
            jpGame.m_GoalBarMgr = goal;
            jpGame.m_TreasureMgr = treasure;
            jpGame.m_JpBoardMgr = board;
            // JpMain is the root that holds the goal bar and the treasure made first above.
            jpGame.m_goMainCntr = Kit.Go("JpMain");

            IG_SlotBar bar = Kit.Add<IG_SlotBar>("SlotBar");
            Label("SlotBar/Play/Label");
            Btn("SlotBar/Play/Negative", typeof(IG_SlotBarNegativeBtn));
            Btn("SlotBar/Play/Positive", typeof(IG_SlotBarPositiveBtn));
            Label("SlotBar/TotalPlay/Label");
            Num("SlotBar/Win/Label");
            // Each bar button gets its own script through Btn's type list before the UIButton is
            // added.
            Btn("SlotBar/SpinBtn", typeof(IG_SlotBarSpinBtn));
            Btn("SlotBar/StartBtn", typeof(IG_SlotBarStartBtn));
            Btn("SlotBar/AutoSpinBtn", typeof(IG_SlotBarAutoSpinBtn));
            Label("SlotBar/AutoSpinBtn/Label");
            Btn("SlotBar/TakeBtn", typeof(IG_SlotBarTakeBtn));
            Kit.Go("SlotBar/TakeBtn/Light", typeof(UISprite));
            int[] autoSpins = { 10, 20, 50, 100 };
            for (int i = 0; i < autoSpins.Length; i++)
            {
                string path = "SlotBar/AutoSpinPanel/Spin" + (i + 1) + "Btn";
                // The buttons are Spin1Btn to Spin4Btn, and each one's count comes from the array
                // at the same index; for example, i = 2 gives Spin3Btn with 50 spins. GetComponent
                // reads back the script that Btn added.
                Btn(path, typeof(IG_SlotBarSpinNumBtn)).GetComponent<IG_SlotBarSpinNumBtn>().m_iSpinNumber = autoSpins[i];
                Label(path + "/Label");
            }

            IG_TopBar top = Kit.Add<IG_TopBar>("TopBar");
            top.m_iMode = 1;
            top.m_ScoreLabel = Label("TopBar/Credit/Title");
            // The top bar's number is the label under the number animation that Num made.
            top.m_ScoreNumber = Num("TopBar/Credit/Number").GetComponent<UILabel>();
            Btn("TopBar/Credit/CreditBg").onClick.Add(new EventDelegate(top.CreditClick));
            // Info, home and the speaker buttons only set static flags on IG_TopBar instead of
            // calling a method on it. Both speaker buttons below set the same flag.
            Btn("TopBar/InfoBtn").onClick.Add(new EventDelegate(() => IG_TopBar.m_bInfoClicked = true));
            Btn("TopBar/HomeBtn").onClick.Add(new EventDelegate(() => IG_TopBar.m_bHomeClicked = true));
            UIButton setting = Btn("TopBar/Setting");
            setting.onClick.Add(new EventDelegate(top.SettingButton));
            // Only the settings button's object is stored; its click is already wired to
            // SettingButton.
            top.m_settingBtn = setting.gameObject;
            top.m_speaker = Kit.Go("TopBar/Setting/Speaker");
            foreach (string name in new[] { "OnBtn", "OffBtn" })
                Btn("TopBar/Setting/Speaker/" + name).onClick.Add(new EventDelegate(() => IG_TopBar.m_bSpeakerClicked = true));
            UIButton history = Btn("TopBar/Setting/History");
            history.onClick.Add(new EventDelegate(top.OpenGameHistory));
            UIButton close = Btn("TopBar/Setting/Close");
            close.onClick.Add(new EventDelegate(top.CloseButton));
            Btn("TopBar/Setting/Record");
            top.m_LogoutBtn = Btn("TopBar/Logout");
            // The menu's entries are hidden until the settings button opens it; the rest are the lobby's.
            top.m_history = Kit.Off("TopBar/Setting/History");
            // History, Close and Record were made as children by Btn above, so Off turns these
            // existing objects inactive. Social, CustomerService, Password, SystemNews and Plus
            // are new children, made hidden.
            top.m_closebutton = Kit.Off("TopBar/Setting/Close");
            top.m_record = Kit.Off("TopBar/Setting/Record");
            top.m_social = Kit.Off("TopBar/Setting/Social");
            top.m_customerService = Kit.Off("TopBar/Setting/CustomerService");
            top.m_Password = Kit.Off("TopBar/Setting/Password");
            top.m_systemnewbtn = Kit.Off("TopBar/SystemNews");
            top.m_plus = Kit.Off("TopBar/Credit/Plus");

            // A game's password button; the bar makes its dialog from the prefab, kept hidden.
            IG_ChangePW_Top chpwTop = Kit.Add<IG_ChangePW_Top>("TopBar/ChangePW");
            chpwTop.ChpwBtn = Btn("TopBar/ChangePW/ChpwBtn");
            // Prefabs becomes a new root that Off takes out of the pending list, so Kit.Done never
            // activates it. Everything built under it keeps its components unwoken, as a template
            // for the bar to copy.
            Kit.Off("Prefabs");
            IG_ChangePW chpw = Kit.Add<IG_ChangePW>("Prefabs/ChangePW");
            chpwTop.ChpwPrefab = chpw.gameObject;
            chpw.MainView = Kit.Go("Prefabs/ChangePW/MainView");
            chpw.MainMsg = Label("Prefabs/ChangePW/MainView/Msg");
            chpw.PWInput_Current = Kit.Add<UIInput>("Prefabs/ChangePW/MainView/Current");
            chpw.PWInput_New = Kit.Add<UIInput>("Prefabs/ChangePW/MainView/New");
            chpw.PWInput_NewConfirm = Kit.Add<UIInput>("Prefabs/ChangePW/MainView/Confirm");
            chpw.CloseBtn = Btn("Prefabs/ChangePW/MainView/CloseBtn");
            chpw.SubmitBtn = Btn("Prefabs/ChangePW/MainView/SubmitBtn");
            chpw.SuccessView = Kit.Go("Prefabs/ChangePW/SuccessView");
            chpw.ChangePwlabel = new GameObject[6];
            // Six labels, Label0 to Label5, fill the six-slot array in order.
            for (int i = 0; i < 6; i++) chpw.ChangePwlabel[i] = Label("Prefabs/ChangePW/MainView/Label" + i).gameObject;
            chpw.Successlabel = new[] { Label("Prefabs/ChangePW/SuccessView/Label0").gameObject, Label("Prefabs/ChangePW/SuccessView/Label1").gameObject };

            Btn("CheatBtn", typeof(IG_CheatBtn));
            IG_CheatPanel cheat = Kit.Add<IG_CheatPanel>("CheatPanel");
            cheat.m_goItemList = Kit.Go("CheatPanel/List");
            // This item and scrollJp below both go to SlotGame.m_cheatJp, so either panel can set
            // the "JP" cheat key.
            IG_CheatItemBtn cheatJp = Btn("CheatPanel/List/JpItem", typeof(IG_CheatItemBtn)).GetComponent<IG_CheatItemBtn>();
            Label("CheatPanel/List/JpItem/Label");
            // The panel for a long list: its items in a grid, laid out on each opening.
            IG_CheatPanel_Scroll scroll = Kit.Add<IG_CheatPanel_Scroll>("CheatScroll");
            scroll.m_goItemList = Kit.Go("CheatScroll/View");
            // The grid holds the scroll panel's item, JpScroll, placed under it.
            scroll.m_Grid = Kit.Add<UIGrid>("CheatScroll/View/Grid");
            IG_CheatItemBtn scrollJp = Btn("CheatScroll/View/Grid/JpScroll", typeof(IG_CheatItemBtn)).GetComponent<IG_CheatItemBtn>();
            Label("CheatScroll/View/Grid/JpScroll/Label");

            // SlotGame is made last and its fields are set while its root is still inactive, so
            // its Start, which runs at Kit.Done, finds the bar, top bar, chest game and board
            // already assigned.
            SlotGame game = Kit.Add<SlotGame>("SlotGame");
            game.m_bar = bar;
            game.m_top = top;
            game.m_jp = jpGame;
            game.m_board = board;
            game.m_cheatJp = new[] { cheatJp, scrollJp };
            return game;
        }
    }
}
