// The OceanKing2 scene, the OK2 fish game: "UI Root" with its camera and the path manager's main
// group holder, the sea's backgrounds (the taco king's with its tentacles), the fish and bullet
// containers, four forts with their barrels, banners, chain and fire panels, the player's
// controls, the target list, the stage change's foreground, the announcement, the info pages,
// the managers, and the pools' prefabs (27 fish, the bullets, scores, coins, effects, heads) with
// one atlas whose sprite names the animations play. The lobby loads it for IG_OceanKing2; started
// on its own the game plays against its local server.
using System.Collections.Generic;
using UnityEngine;
using OceanKing2;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// All three variant scenes build exactly the same tree through OceanKing2.
        /// </summary>
        public static void OceanKing2_low() { OceanKing2(); }
        public static void OceanKing2Plus() { OceanKing2(); }
        public static void OceanKing2Plus_low() { OceanKing2(); }

        /// <summary>
        /// Root of the game's objects; every manager, fort and panel below sits under it.
        /// </summary>
        const string OK2Game = "UI Root/Game";
        /// <summary>
        /// A separate root for the prefabs given to the pool, forts and lists. It gets Kit.Off once
        /// the whole scene is built.
        /// </summary>
        const string OK2Pre = "OK2 Prefabs";
        /// <summary>
        /// Shared by every sprite and animation helper below. OceanKing2 sets it before anything
        /// reads it, and OK2Go falls back to it for any sprite that has no atlas.
        /// </summary>
        static UIAtlas s_ok2Atlas;

        public static void OceanKing2()
        {
            // With an orthographic size of 1, the camera shows 2 world units from bottom to top.
            // Scaling the root by 2/640 makes 640 UI units fill that height; e.g. a fort seat at y
            // = 290 lands at about 0.906 units, inside the ±1 view.
            Transform root = Kit.Go("UI Root", typeof(UIRoot)).transform;
            root.localScale = Vector3.one * (2f / 640f);
            Camera camera = Kit.Add<Camera>("UI Root/Camera");
            camera.orthographic = true;
            camera.orthographicSize = 1f;
            Kit.Add<OK2_CameraScreen>("UI Root/Camera");
            Kit.Go("UI Root/Camera/MainGroup");

            // The atlas of every sprite: frames of the fish (swim, get, big), bullets, effects, coins.
            s_ok2Atlas = Kit.Add<UIAtlas>(OK2Pre + "/Atlas");
            // Each of the 27 fish gets two frames for each of its three clips, sized by
            // OK2FishSize. For example, fish 14 yields f14_swim_0 through f14_big_1, six 220x120
            // entries; the loop adds 162 entries in all.
            for (int id = 0; id < 27; id++)
            {
                Vector2 size = OK2FishSize(id);
                foreach (string clip in new[] { "swim", "get", "big" })
                    for (int f = 0; f < 2; f++)
                        OK2Sprite("f" + id + "_" + clip + "_" + f, (int)size.x, (int)size.y);
            }
            // Nineteen shared 40x40 frames for bullets, nets, coins and effects. The prefixes
            // passed to OK2Ani below, such as coin_ and explo_, find their first frames among
            // these.
            foreach (string name in new[] { "bullet_0", "net_0", "net_1", "coin_0", "coin_1", "coinefft_0", "coinefft_1", "coinefft_2",
                "efft_0", "efft_1", "taileff_0", "taileff_1", "taileff_2", "explo_0", "explo_1", "dragon_0", "dragon_1", "fg_0", "fg_1" })
                OK2Sprite(name, 40, 40);

            OK2_PoolMgr pool = Kit.Add<OK2_PoolMgr>(OK2Game + "/PoolMgr");
            // Runs before the later lookups of Sea/Bg. It adds the OK2_bgCtrlMgr that
            // GlobalResource reads back with GetComponent, which would otherwise find no
            // component.
            OK2Backgrounds();
            pool.m_tfFishCntr = Kit.Go(OK2Game + "/Sea/Fish").transform;
            pool.m_tfBulletCntr = Kit.Go(OK2Game + "/Sea/Bullet").transform;
            pool.m_tfScoreCntr = Kit.Go(OK2Game + "/Sea/Score").transform;
            pool.m_tfCoinCntr = Kit.Go(OK2Game + "/Sea/Coin").transform;
            pool.m_vecFishPrefab = new List<Transform>();
            // Fish prefabs are listed by ID, so entry n is the prefab for fish n, 27 entries in
            // all.
            for (int id = 0; id < 27; id++) pool.m_vecFishPrefab.Add(OK2FishPrefab(id).transform);
            // The default-count lists start empty, for fish and bullets alike.
            pool.m_vecFishDefNum = new List<int>();
            // The bullet list has eight slots indexed by bullet type, and some of them stay null.
            pool.m_vecBulletPrefab = OK2BulletPrefabs();
            pool.m_vecBulletDefNum = new List<int>();
            pool.m_ScorePrefab = OK2ScorePrefab();
            // OK2Go gives the coin the default bullet_0 frame. OK2Ani on the same path then
            // switches it to coin_0 and makes it loop.
            pool.m_CoinPrefab = OK2Go(OK2Pre + "/Coin", typeof(UISprite), typeof(iG_UISpriteAnimation), typeof(TweenPosition), typeof(OK2_winCoinHnd)).transform;
            OK2Ani(OK2Pre + "/Coin", "coin_", true);
            pool.m_CoinEfftPrefab = OK2Ani(OK2Pre + "/CoinEfft", "coinefft_", false).transform;
            pool.m_HeadPrefab = OK2HeadPrefab();
            pool.m_vecFishPool = new List<OK2_fishPoolCtrl>();

            // The dragon is a single animated sprite in the sea, not a prefab, and loops through
            // dragon_0 and dragon_1.
            OK2_dragonHnd dragon = OK2Go(OK2Game + "/Sea/Dragon", typeof(UISprite), typeof(iG_UISpriteAnimation)).AddComponent<OK2_dragonHnd>();
            OK2Ani(OK2Game + "/Sea/Dragon", "dragon_", true);
            dragon.m_vecAtlas = new List<UIAtlas> { s_ok2Atlas };
            // At y = 2000 UI units, about 6.25 world units after the root's scale, the dragon sits
            // well beyond the camera's ±1 view, so it starts off screen.
            dragon.transform.localPosition = new Vector3(0f, 2000f);

            OK2_FortCtrlMgr fortMgr = Kit.Add<OK2_FortCtrlMgr>(OK2Game + "/FortMgr");
            fortMgr.m_scrBtn = OK2Btn(OK2Game + "/Sea/ScrBtn");
            fortMgr.m_vecFort = new List<OK2_FortCtrl>();
            // Seats run bottom-left, bottom-right, top-right, top-left. The index i picks both the
            // seat and the Fort object of that number.
            Vector3[] seat = { new Vector3(-284f, -290f), new Vector3(284f, -290f), new Vector3(284f, 290f), new Vector3(-284f, 290f) };
            for (int i = 0; i < 4; i++) fortMgr.m_vecFort.Add(OK2Fort(i, seat[i]));

            // GlobalResource gathers the scene's managers. Each of its fields is filled from
            // objects built in this method.
            OK2_GlobalResource res = Kit.Add<OK2_GlobalResource>(OK2Game + "/GlobalResource");
            res.FortMgr = fortMgr;
            res.DragonHnd = dragon;
            res.MainGame = Kit.Add<OceanKing2_MainGame>(OK2Game + "/MainGame");
            res.PathMgr = Kit.Add<ControlManager>(OK2Game + "/PathMgr");
            // The touch manager shares the PathMgr object and is given the scene camera.
            Kit.Add<OK2_TouchMgr>(OK2Game + "/PathMgr").m_Camera = camera;
            res.AllFishMgr = Kit.Add<OK2_AllFishMgr>(OK2Game + "/AllFishMgr");
            res.WinShowCtrl = Kit.Add<OK2_winShowCtrl>(OK2Game + "/WinShowCtrl");
            res.SndMgr = Kit.Add<OK2_SoundMgr>(OK2Game + "/SndMgr");
            // Every public AudioClip field on OK2_SoundMgr gets a clip named after the field:
            // 44100 samples at 44100 Hz on two channels, i.e. one second, with no sample data
            // written.
            foreach (System.Reflection.FieldInfo clip in typeof(OK2_SoundMgr).GetFields())
                if (clip.FieldType == typeof(AudioClip)) clip.SetValue(res.SndMgr, AudioClip.Create(clip.Name, 44100, 2, 44100, false));
            // SE_BOMB_EXPLO is a list rather than an AudioClip field, so the loop above skips it;
            // it gets one clip here.
            res.SndMgr.SE_BOMB_EXPLO.Add(AudioClip.Create("SE_BOMB_EXPLO", 44100, 2, 44100, false));
            // GetComponent returns the OK2_bgCtrlMgr that OK2Backgrounds added; if this ran
            // earlier it would return null.
            res.BgCtrlMgr = Kit.Go(OK2Game + "/Sea/Bg").GetComponent<OK2_bgCtrlMgr>();
            res.m_tfMaskCntr = Kit.Go(OK2Game + "/Sea/LanternMask", typeof(UISprite)).transform;
            res.m_bk = Kit.Go(OK2Game + "/Bk", typeof(UISprite));
            // Both server time-out components share one ServerTimeOut object.
            res.ServerShootTimeOut = Kit.Add<OK2_ShootTimeOut>(OK2Game + "/ServerTimeOut");
            res.ServerBlastTimeOut = Kit.Add<OK2_BlastTimeOutMgr>(OK2Game + "/ServerTimeOut");
            // The shake moves Sea/Bg, the same object that holds the backgrounds.
            Kit.Add<iG_ShakeEffect>(OK2Game + "/Shake").m_tfShakeRoot = Kit.Go(OK2Game + "/Sea/Bg").transform;
            // The seven debug fields are set by name to labels under Debug, and the whole Debug
            // object is then deactivated. The references therefore exist while nothing under them
            // is shown.
            foreach (string label in new[] { "m_txtFPS", "m_txtFixedFPS", "m_txtTime", "m_txtScriptName", "m_txtErrLog", "m_BtnTest1", "m_BtnTest2" })
                Kit.Set(res, label, Kit.Add<UILabel>(OK2Game + "/Debug/" + label));
            Kit.Go(OK2Game + "/Debug").SetActive(false);

            // The stage change's foreground and logo.
            OK2_ChgStgMgr chgStg = Kit.Add<OK2_ChgStgMgr>(OK2Game + "/ChgStg");
            // The foreground loops through fg_0 and fg_1.
            chgStg.m_aniFg = OK2Ani(OK2Game + "/ChgStg/Fg/Sprite", "fg_", true);
            chgStg.m_sptLogo = Kit.Add<UITexture>(OK2Game + "/ChgStg/Fg/Logo");
            res.ChgStgMgr = chgStg;

            // The controls and the target list are built by helpers and stored straight into
            // GlobalResource.
            res.UsrCtrlBtn = OK2Controls();
            res.TagtListCtrl = OK2TargetList();

            iG_ShowInfoHnd info = Kit.Add<iG_ShowInfoHnd>(OK2Game + "/Info");
            info.m_goInfo = Kit.Go(OK2Game + "/Info/Pages");
            info.m_arrPage = new GameObject[3];
            // Three info pages, Page0 to Page2, each with a sprite, plus the Close, Next and Prev
            // buttons beside them.
            for (int i = 0; i < 3; i++) info.m_arrPage[i] = Kit.Go(OK2Game + "/Info/Pages/Page" + i, typeof(UISprite));
            info.m_btnClose = OK2Btn(OK2Game + "/Info/Pages/Close");
            info.m_btnNext = OK2Btn(OK2Game + "/Info/Pages/Next");
            info.m_btnPrev = OK2Btn(OK2Game + "/Info/Pages/Prev");
            res.InfoHnd = info;

            OK2_AnnounceCtrl announce = Kit.Add<OK2_AnnounceCtrl>(OK2Game + "/Announce");
            // The announcement panel is made with Kit.Off; the text and the Agree button are
            // created inside it.
            announce.m_go = Kit.Off(OK2Game + "/Announce/Panel");
            OK2Label(OK2Game + "/Announce/Panel/Text", Vector3.zero, "Welcome to the sea. Catch fish to win bet x odds.");
            announce.m_btnAgree = OK2Btn(OK2Game + "/Announce/Panel/Agree");
            res.AnnouceCtrl = announce;

            OK2_kingWarning warning = Kit.Add<OK2_kingWarning>(OK2Game + "/KingWarning");
            warning.m_goWarning = Kit.Go(OK2Game + "/KingWarning/Warning", typeof(UIWidget), typeof(TweenAlpha));
            warning.m_sptKing = Kit.Add<UISprite>(OK2Game + "/KingWarning/Warning/King");
            // m_twBlink is the TweenAlpha on the Warning object itself.
            warning.m_twBlink = warning.m_goWarning.GetComponent<TweenAlpha>();
            OK2Label(OK2Game + "/KingWarning/Warning/Text", Vector3.zero, "WARNING: A KING IS COMING");
            res.KingWarning = warning;
            // The prefab holder gets Kit.Off only after everything under it exists. The pool,
            // forts and lists keep references to those prefabs.
            Kit.Off(OK2Pre);
        }

        /// <summary>
        /// Sizes come by ID range, tested in order: 0–5 give 60x40, 6–12 110x70, 13–18 220x120, 23
        /// 100x100 and 24 up 120x100. Only 19 to 22 reach the fallback 300x260, e.g. ID 21.
        /// Negative IDs take the first branch.
        /// </summary>
        static Vector2 OK2FishSize(int id)
        {
            if (id <= 5) return new Vector2(60, 40);
            if (id <= 12) return new Vector2(110, 70);
            if (id <= 18) return new Vector2(220, 120);
            if (id == 23) return new Vector2(100, 100);
            if (id >= 24) return new Vector2(120, 100);
            return new Vector2(300, 260);
        }

        /// <summary>
        /// Adds an atlas entry with only a name and a size. Names are not checked, so calling this
        /// twice with one name adds two entries.
        /// </summary>
        static void OK2Sprite(string name, int w, int h)
        {
            UISpriteData data = new UISpriteData();
            data.name = name;
            data.width = w;
            data.height = h;
            s_ok2Atlas.spriteList.Add(data);
        }

        /// <summary>
        /// Creates the object, and if it has a UISprite with no atlas yet, gives it the shared
        /// atlas, frame bullet_0 and a 40x40 size. A sprite that already has an atlas is left
        /// alone, so a second call on the same path keeps the earlier settings.
        /// </summary>
        static GameObject OK2Go(string path, params System.Type[] types)
        {
            GameObject go = Kit.Go(path, types);
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && sprite.atlas == null)
            {
                sprite.atlas = s_ok2Atlas;
                sprite.spriteName = "bullet_0";
                sprite.width = sprite.height = 40;
            }
            return go;
        }

        /// <summary>
        /// Makes an animated sprite whose first frame is prefix + "0", e.g. "explo_" shows explo_0,
        /// and whose animation steps through names with that prefix. m_Snap is turned off.
        /// </summary>
        static iG_UISpriteAnimation OK2Ani(string path, string prefix, bool loop)
        {
            GameObject go = OK2Go(path, typeof(UISprite), typeof(iG_UISpriteAnimation));
            go.GetComponent<UISprite>().spriteName = prefix + "0";
            iG_UISpriteAnimation ani = go.GetComponent<iG_UISpriteAnimation>();
            ani.namePrefix = prefix;
            ani.loop = loop;
            ani.m_Snap = false;
            return ani;
        }

        /// <summary>
        /// A button on a sprite built through OK2Go, so the sprite has the shared atlas.
        /// </summary>
        static UIButton OK2Btn(string path)
        {
            OK2Go(path, typeof(UISprite));
            return Kit.Add<UIButton>(path);
        }

        /// <summary>
        /// Places the label at pos in its parent's space and sets its text, which is empty by
        /// default.
        /// </summary>
        static UILabel OK2Label(string path, Vector3 pos, string text = "")
        {
            UILabel label = Kit.Add<UILabel>(path);
            label.transform.localPosition = pos;
            label.text = text;
            return label;
        }

        /// <summary>
        /// Only the prefix and the loop flag are set; every other field keeps its default.
        /// </summary>
        static OK2_fishHnd.aniInfo OK2Info(string prefix, bool loop)
        {
            OK2_fishHnd.aniInfo info = new OK2_fishHnd.aniInfo();
            info.Prefix = prefix;
            info.beLoop = loop;
            return info;
        }

        /// <summary>The backgrounds, one a script state; the taco king's holds its tentacles.</summary>
        static void OK2Backgrounds()
        {
            OK2_bgCtrlMgr bg = Kit.Add<OK2_bgCtrlMgr>(OK2Game + "/Sea/Bg");
            bg.m_arrBg = new GameObject[5];
            for (int i = 0; i < 5; i++) bg.m_arrBg[i] = OK2Go(OK2Game + "/Sea/Bg/Bg" + i, typeof(UISprite));
            // The taco king's controller lives under Bg1, and the king-background array below
            // holds it at index 1 to match.
            OK2_bgTacoCtrl taco = Kit.Add<OK2_bgTacoCtrl>(OK2Game + "/Sea/Bg/Bg1/Taco");
            taco.m_arrTaco = new OK2_fishTacoKingHnd[3];
            for (int i = 0; i < 3; i++)
            {
                string path = OK2Game + "/Sea/Bg/Bg1/Taco/Tentacle" + i;
                // Each tentacle is a fish-19 body whose handler type is OK2_fishTacoKingHnd, so
                // the cast holds. The three tentacles sit at x = -300, 0 and 300.
                OK2_fishTacoKingHnd tentacle = (OK2_fishTacoKingHnd)OK2FishBody(path, 19, typeof(OK2_fishTacoKingHnd));
                tentacle.transform.localPosition = new Vector3(-300f + 300f * i, 0f, 0f);
                // All three tentacles share the one Crosshair object under Taco as their centre,
                // while each has its own Crosshair sprite.
                tentacle.m_tfCntrCrsshr = Kit.Go(OK2Game + "/Sea/Bg/Bg1/Taco/Crosshair").transform;
                tentacle.m_sptCrosshair = OK2Go(path + "/Crosshair", typeof(UISprite)).GetComponent<UISprite>();
                tentacle.m_vecCrsshrApprPos = new List<Vector3> { Vector3.zero, new Vector3(0f, 60f) };
                tentacle.m_vecCrsshrSwngPos = new List<Vector3> { new Vector3(0f, 80f), new Vector3(20f, 80f) };
                tentacle.m_aniInfo_Appear = OK2Info("f19_big_", false);
                tentacle.m_aniInfo_Retract = OK2Info("f19_big_", false);
                // Each tentacle is built in full and only then passed to Kit.Off.
                Kit.Off(path);
                taco.m_arrTaco[i] = tentacle;
            }
            // Five entries, one per background; only Bg1 has a king controller.
            bg.m_arrKingBgCtrl = new MonoBehaviour[] { null, taco, null, null, null };
        }

        /// <summary>A fish of ID id: its handler of type and its animation on path.</summary>
        static OK2_fishHnd OK2FishBody(string path, int id, System.Type type)
        {
            Vector2 size = OK2FishSize(id);
            iG_UISpriteAnimation ani = OK2Ani(path, "f" + id + "_swim_", true);
            // The component added with the given type is cast to OK2_fishHnd, so type must derive
            // from it or the cast throws.
            OK2_fishHnd fish = (OK2_fishHnd)ani.gameObject.AddComponent(type);
            // Frames advance at 6 per second, and the sprite takes the size for its ID.
            ani.m_FPS = 6;
            ani.sprite.width = (int)size.x;
            ani.sprite.height = (int)size.y;
            fish.m_AniScript = ani;
            fish.m_atlas_swim = fish.m_atlas_get = s_ok2Atlas;
            fish.m_aniInfo_Swim = OK2Info("f" + id + "_swim_", true);
            fish.m_aniInfo_ToBig = OK2Info("f" + id + "_big_", false);
            // The get clip loops only for IDs 16 and up: e.g. 16 loops and 15 plays once.
            fish.m_aniInfo_Get = OK2Info("f" + id + "_get_", id >= 16);
            fish.m_vecColliderInfo = new List<OK2_fishHnd.colliderInfo>();
            fish.m_vecBevelCollider = new List<OK2_fishHnd.colliderInfo>();
            fish.m_Width = size.x;
            fish.m_Height = size.y;
            // King fish get two coin effect points, at x = -60 and x = 60.
            if (fish is OK2_KingFishCtrl king)
            {
                king.m_vecCoinEfftInfo = new List<OK2_KingFishCtrl.CoinEfftInfo>();
                foreach (Vector3 at in new[] { new Vector3(-60f, 0f), new Vector3(60f, 0f) })
                {
                    OK2_KingFishCtrl.CoinEfftInfo coin = new OK2_KingFishCtrl.CoinEfftInfo();
                    coin.v3Position = at;
                    king.m_vecCoinEfftInfo.Add(coin);
                }
            }
            return fish;
        }

        /// <summary>
        /// Builds prefab Fish&lt;id&gt;. The handler type comes from the ID: 3, 17, 19, 20, 21, 22
        /// and 24 get their own handlers, and every other ID gets the base OK2_fishHnd.
        /// </summary>
        static GameObject OK2FishPrefab(int id)
        {
            string path = OK2Pre + "/Fish" + id;
            System.Type type = id == 3 ? typeof(OK2_fishFuguHnd) : id == 17 ? typeof(OK2_fishKillerWhaleHnd) : id == 19 ? typeof(OK2_fishTacoKingHnd)
                : id == 20 ? typeof(OK2_fishCrabKingHnd) : id == 21 ? typeof(OK2_lanternKingHnd) : id == 22 ? typeof(OK2_fishCrcdlKingHnd)
                : id == 24 ? typeof(OK2_fishBombHnd) : typeof(OK2_fishHnd);
            OK2_fishHnd fish = OK2FishBody(path, id, type);
            // Wind and lightning are made with Kit.Off. The lightning first gets its TweenScale
            // and efft_ animation.
            fish.m_goWindEfft = Kit.Off(path + "/Wind");
            fish.m_twScaleLightning = Kit.Go(path + "/Lightning", typeof(TweenScale)).GetComponent<TweenScale>();
            OK2Ani(path + "/Lightning", "efft_", true);
            Kit.Off(path + "/Lightning");
            // Each block below runs only when the handler is of that type, so each special fish
            // gets only its own parts.
            if (fish is OK2_fishKillerWhaleHnd whale) whale.m_vecSwimAtlas = new List<UIAtlas> { s_ok2Atlas };
            if (fish is OK2_fishTacoKingHnd taco)
            {
                taco.m_tfCntrCrsshr = Kit.Go(path + "/CrosshairCntr").transform;
                taco.m_sptCrosshair = OK2Go(path + "/Crosshair", typeof(UISprite)).GetComponent<UISprite>();
                // The prefab taco uses single zero positions for appearing and swinging, unlike
                // the tentacles' two-point lists.
                taco.m_vecCrsshrApprPos = new List<Vector3> { Vector3.zero };
                taco.m_vecCrsshrSwngPos = new List<Vector3> { Vector3.zero };
                taco.m_aniInfo_Appear = OK2Info("f19_big_", false);
                taco.m_aniInfo_Retract = OK2Info("f19_big_", false);
            }
            if (fish is OK2_fishCrabKingHnd crab)
            {
                // Each crab hand has its own multi-atlas animation fed the shared atlas. Both
                // hands use f20's swim and get prefixes.
                crab.m_aniHandR = Kit.Go(path + "/HandR", typeof(UISprite)).AddComponent<iG_UISpriteAnimationMultiAtlas>();
                crab.m_aniHandL = Kit.Go(path + "/HandL", typeof(UISprite)).AddComponent<iG_UISpriteAnimationMultiAtlas>();
                crab.m_aniHandR.m_vecAtlas.Add(s_ok2Atlas);
                crab.m_aniHandL.m_vecAtlas.Add(s_ok2Atlas);
                crab.m_szPrefix_Walk_HandR = crab.m_szPrefix_Walk_HandL = "f20_swim_";
                crab.m_szPrefix_Get_HandR = crab.m_szPrefix_Get_HandL = "f20_get_";
            }
            if (fish is OK2_lanternKingHnd lantern)
            {
                lantern.m_vecSwimMaskPos = new List<Vector3> { Vector3.zero, new Vector3(0f, 20f) };
                lantern.m_vecGetMaskPos = new List<Vector3> { Vector3.zero, new Vector3(0f, 20f) };
            }
            if (fish is OK2_fishCrcdlKingHnd crocodile)
            {
                crocodile.m_atlas_Jump = s_ok2Atlas;
                crocodile.m_aniInfo_Jump = OK2Info("f22_big_", false);
            }
            if (fish is OK2_fishBombHnd bomb)
            {
                // The bomb's grow-to-big atlas is the shared one.
                fish.m_atlas_toBig = s_ok2Atlas;
                // Five burst positions: two upper, the centre and two lower.
                bomb.m_vecBombPos = new List<Vector3> { new Vector3(-300f, 100f), new Vector3(300f, 100f), new Vector3(0f, 0f), new Vector3(-300f, -100f), new Vector3(300f, -100f) };
                bomb.m_twFishPos = Kit.Add<TweenPosition>(path);
                // Both position tweens last one second.
                bomb.m_twFishPos.duration = 1f;
                bomb.m_twBombCirclePos = Kit.Add<TweenPosition>(path + "/Circle");
                bomb.m_twBombCirclePos.duration = 1f;
                bomb.m_twBombCircleScale = Kit.Add<TweenScale>(path + "/Circle/Range");
                bomb.m_sptRange = OK2Go(path + "/Circle/Range", typeof(UISprite)).GetComponent<UISprite>();
                bomb.m_twBombRotate = Kit.Add<TweenRotation>(path + "/Radar");
                bomb.m_BombCircle = Kit.Go(path + "/Circle", typeof(TweenScale)).AddComponent<OK2_bombCircle>();
                bomb.m_BombCircle.m_tfbombRotate = bomb.m_twBombRotate.transform;
                // The bomb count label starts at 1.
                bomb.m_txtBombNum = OK2Label(path + "/Circle/Num", Vector3.zero, "1");
                bomb.m_aniEfft = OK2Ani(path + "/Explo", "explo_", false);
            }
            return fish.gameObject;
        }

        /// <summary>
        /// Returns eight slots indexed by bullet type: 0, 1 and 7 hold plain net bullets, 2 the
        /// targeted one and 4 the drill, while 3, 5 and 6 stay null.
        /// </summary>
        static List<Transform> OK2BulletPrefabs()
        {
            List<Transform> list = new List<Transform>();
            for (int i = 0; i < 8; i++) list.Add(null);
            // Slots 0, 1 and 7 get their type by casting the index. Slot 7 uses OK2_Bullet_Fire,
            // the others OK2_BulletHnd.
            foreach (int i in new[] { 0, 1, 7 })
            {
                string path = OK2Pre + "/Bullet" + i;
                OK2_BulletHnd bullet = (OK2_BulletHnd)OK2Go(path, typeof(UISprite)).AddComponent(i == 7 ? typeof(OK2_Bullet_Fire) : typeof(OK2_BulletHnd));
                bullet.DEF_BULLET_TYPE = (GameDefine.BulletTypeID)i;
                // Bullet 1 flies at 1000, the others at 700.
                bullet.m_fSpeed = i == 1 ? 1000f : 700f;
                bullet.m_goEfft = new GameObject[4];
                bullet.m_aniEfft = new iG_UISpriteAnimation[4];
                // Each gets four net effects, Net0 to Net3, that play once; each is made with
                // Kit.Off after its animation is set.
                for (int f = 0; f < 4; f++)
                {
                    bullet.m_aniEfft[f] = OK2Ani(path + "/Net" + f, "net_", false);
                    bullet.m_goEfft[f] = Kit.Off(path + "/Net" + f);
                }
                list[i] = bullet.transform;
            }

            string tagt = OK2Pre + "/Bullet2";
            OK2_Bullet_Targeted targeted = Kit.Add<OK2_Bullet_Targeted>(tagt);
            targeted.DEF_BULLET_TYPE = GameDefine.BulletTypeID.TARGETED;
            targeted.m_sptBullet = OK2Go(tagt + "/Beam", typeof(UISprite)).GetComponent<UISprite>();
            targeted.m_aniEfft = new[] { OK2Ani(tagt + "/Cross", "efft_", true) };
            targeted.m_goEfft = new[] { Kit.Off(tagt + "/Cross") };
            // The targeted bullet is placed at slot 2 directly, not through a cast of its enum
            // value.
            list[2] = targeted.transform;

            string drill = OK2Pre + "/Bullet4";
            OK2_Bullet_Drill drillHnd = OK2Go(drill, typeof(UISprite)).AddComponent<OK2_Bullet_Drill>();
            drillHnd.DEF_BULLET_TYPE = GameDefine.BulletTypeID.DRILL;
            drillHnd.m_aniToExplo = OK2Ani(drill + "/ToExplo", "efft_", true);
            drillHnd.m_aniExplo = OK2Ani(drill + "/Explo", "explo_", false);
            drillHnd.m_goEfft = new[] { OK2Go(drill + "/WallHit", typeof(UISprite), typeof(TweenAlpha), typeof(TweenScale)) };
            // The drill has one wall-hit effect object but an empty animation array.
            drillHnd.m_aniEfft = new iG_UISpriteAnimation[0];
            Kit.Off(drill + "/WallHit");
            list[4] = drillHnd.transform;
            return list;
        }

        static Transform OK2ScorePrefab()
        {
            string path = OK2Pre + "/Score";
            // The prefab's own UILabel doubles as its m_txtScore.
            OK2_winScoreHnd score = Kit.Go(path, typeof(UILabel), typeof(TweenScale)).AddComponent<OK2_winScoreHnd>();
            score.m_txtScore = score.GetComponent<UILabel>();
            UIFont font = Kit.Add<UIFont>(OK2Pre + "/Font");
            // One font serves all four score fonts and the big-odds font.
            score.m_arFont = new[] { font, font, font, font };
            score.m_fontBigOdds = font;
            score.m_aniBigBg = OK2Ani(path + "/BigBg", "efft_", true);
            score.m_arBigBgColor = new[] { Color.red, Color.green, Color.blue, Color.yellow };
            // The appear curve rises linearly from 0 to 1 over 0–1, while the jump-odds curve
            // stays at 1 throughout.
            score.m_curveAppear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            score.m_curveJumpOdds = AnimationCurve.Linear(0f, 1f, 1f, 1f);
            return score.transform;
        }

        static Transform OK2HeadPrefab()
        {
            string path = OK2Pre + "/Head";
            // The head sprite and its looping scale tween sit on Head, the effect plays coinefft_
            // once, and the name list starts empty.
            OK2_winHeadHnd head = Kit.Add<OK2_winHeadHnd>(path);
            head.m_spt = OK2Go(path + "/Head", typeof(UISprite)).GetComponent<UISprite>();
            head.m_twScaleLoop = Kit.Add<TweenScale>(path + "/Head");
            head.m_aniEfft = OK2Ani(path + "/Efft", "coinefft_", false);
            head.m_twScaleHead = Kit.Add<TweenScale>(path + "/HeadScale");
            head.m_vecHeadNameInfo = new List<OK2_winHeadHnd.winHeadName>();
            return head.transform;
        }

        /// <summary>A fort at its seat: barrel centre, barrels, labels, banners, chain and fire panel.</summary>
        static OK2_FortCtrl OK2Fort(int slot, Vector3 seat)
        {
            string fortPath = OK2Game + "/Forts/Fort" + slot;
            string cntr = fortPath + "/Cntr";
            // side is 1 for bottom seats and -1 for top ones, so each offset points the same way
            // relative to the screen centre. The bet label goes 20 toward the edge: a bottom seat
            // at y = -290 puts it at -310, a top seat at 310.
            float side = seat.y < 0f ? 1f : -1f;
            OK2_FortCtrl fort = Kit.Add<OK2_FortCtrl>(fortPath);
            fort.m_goFortCntr = Kit.Go(cntr);
            fort.m_goBarrelCntr = Kit.Go(cntr + "/BarrelCntr");
            fort.m_goBarrelCntr.transform.localPosition = seat;
            // Name and money sit 150 to the left and right of the seat; the barrel button sits 90
            // to the right.
            fort.m_txtUsrName = OK2Label(cntr + "/UsrName", seat + new Vector3(-150f, 0f));
            fort.m_txtMoney = OK2Label(cntr + "/Money", seat + new Vector3(150f, 0f), "0");
            fort.m_txtBet = OK2Label(cntr + "/Bet", seat + new Vector3(0f, -side * 20f), "0");
            fort.m_v3GetFishPos = new Vector3(seat.x, seat.y);
            fort.m_btnBarrel = OK2Btn(cntr + "/BtnBarrel");
            fort.m_btnBarrel.transform.localPosition = seat + new Vector3(90f, 0f);

            string barrels = cntr + "/BarrelCntr/";
            // Eight slots indexed by the BarrelID value. The six IDs below fill their own slots
            // and the rest stay null.
            fort.m_arrBarrel = new OK2_Barrel_Nor[8];
            GameDefine.BarrelID[] ids = { GameDefine.BarrelID.NORMAL, GameDefine.BarrelID.SPEED, GameDefine.BarrelID.TARGETED, GameDefine.BarrelID.ELEC, GameDefine.BarrelID.DRILL, GameDefine.BarrelID.FIRE };
            foreach (GameDefine.BarrelID id in ids)
            {
                string path = barrels + id;
                // TARGETED and ELEC get their own barrel types; the others use OK2_Barrel_Nor.
                System.Type type = id == GameDefine.BarrelID.TARGETED ? typeof(OK2_Barrel_Targeted) : id == GameDefine.BarrelID.ELEC ? typeof(OK2_Barrel_Elec) : typeof(OK2_Barrel_Nor);
                OK2_Barrel_Nor barrel = (OK2_Barrel_Nor)OK2Go(path, typeof(UISprite)).AddComponent(type);
                barrel.m_btType = id;
                // SPEED and FIRE shoot every 0.15, the others every 0.3.
                barrel.m_iShootInterval = id == GameDefine.BarrelID.SPEED || id == GameDefine.BarrelID.FIRE ? 0.15f : 0.3f;
                barrel.m_aniShoot = OK2Ani(path + "/Shoot", "efft_", false);
                if (barrel is OK2_Barrel_Targeted tagt)
                {
                    tagt.m_sptIcon = OK2Go(path + "/Icon", typeof(UISprite)).GetComponent<UISprite>();
                    tagt.m_btnIcon = OK2Btn(path + "/Icon");
                }
                if (barrel is OK2_Barrel_Elec elec) elec.m_goBeam = Kit.Off(path + "/Beam");
                // Only the NORMAL barrel stays as built; every other barrel is passed to Kit.Off
                // after set-up.
                if (id != GameDefine.BarrelID.NORMAL) Kit.Off(path);
                fort.m_arrBarrel[(int)id] = barrel;
            }

            OK2_ChainLightningHnd chain = Kit.Add<OK2_ChainLightningHnd>(cntr + "/Chain");
            // Every fort's chain uses the one Bolt object under the prefab holder, so all four
            // forts refer to the same prefab.
            chain.m_sptBoltPrefab = OK2Go(OK2Pre + "/Bolt", typeof(UISprite)).GetComponent<UISprite>();
            fort.m_ChainLightning = chain;

            string fire = cntr + "/Fire";
            OK2_FireUICtrl fireUI = Kit.Add<OK2_FireUICtrl>(fire);
            // The fire panel sits 200 toward the screen centre: a bottom seat at y = -290 puts it
            // at -90, a top seat at 90.
            fireUI.transform.localPosition = seat + new Vector3(0f, side * 200f);
            fireUI.m_goUIAll = Kit.Go(fire + "/All", typeof(UIWidget));
            fireUI.m_goReady = Kit.Go(fire + "/All/Ready", typeof(UISprite));
            fireUI.m_txtTime = OK2Label(fire + "/All/Time", new Vector3(-80f, 0f));
            fireUI.m_txtWin = OK2Label(fire + "/All/Win", new Vector3(0f, 0f), "0");
            fireUI.m_txtOdds = OK2Label(fire + "/All/Odds", new Vector3(80f, 0f), "x1");
            fireUI.m_goResult = Kit.Go(fire + "/All/Result");
            fireUI.m_txtResult = OK2Label(fire + "/All/Result/Total", Vector3.zero);
            // The fire item prefab path is the same for all four forts.
            string item = OK2Pre + "/FireItem";
            OK2_FireItemHnd fireItem = Kit.Add<OK2_FireItemHnd>(item);
            fireItem.m_txtValue = OK2Label(item + "/Value", Vector3.zero);
            fireItem.m_sptIcon = OK2Go(item + "/Icon", typeof(UISprite)).GetComponent<UISprite>();
            fireUI.m_itemPrefab = fireItem;
            fort.m_FireUICtrl = fireUI;

            string award = cntr + "/Award";
            OK2_AwardMsgCtrl awardCtrl = Kit.Add<OK2_AwardMsgCtrl>(award);
            // The award panel sits 120 toward the centre, e.g. at -170 for a bottom seat.
            awardCtrl.transform.localPosition = seat + new Vector3(0f, side * 120f);
            awardCtrl.m_goAwardPrefab = OK2AwardPrefab();
            OK2_AwardWinHnd win = Kit.Add<OK2_AwardWinHnd>(award + "/Win");
            win.m_goWin = Kit.Go(award + "/Win/Show", typeof(UIWidget));
            win.m_txtWin = OK2Label(award + "/Win/Show/Number", Vector3.zero, "0");
            win.m_sptTitle = OK2Go(award + "/Win/Show/Title", typeof(UISprite)).GetComponent<UISprite>();
            win.m_sptFish = OK2Go(award + "/Win/Show/Fish", typeof(UISprite)).GetComponent<UISprite>();
            awardCtrl.m_awardWinHnd = win;
            fort.AwardMsgCtrl = awardCtrl;
            return fort;
        }

        static GameObject OK2AwardPrefab()
        {
            string path = OK2Pre + "/AwardMsg";
            GameObject go = OK2Go(path, typeof(UISprite), typeof(TweenScale));
            // All forts share one award prefab. Once the object has OK2_AwardMsgHnd the method
            // returns it as it is, so the first fort's call builds it and the other three reuse
            // it.
            if (go.GetComponent<OK2_AwardMsgHnd>() != null) return go;
            OK2_AwardMsgHnd msg = go.AddComponent<OK2_AwardMsgHnd>();
            msg.m_txtOdds = OK2Label(path + "/Odds", new Vector3(80f, 0f));
            // Eleven messages, filled by index: the index is cast to AwardMsgType, whose name
            // gives both the child and its upper-case label, and fields[i] names the member that
            // is set.
            string[] fields = { "m_amDrill", "m_amElec", "m_amBomb", "m_amLighting", "m_amWind", "m_amWhaleKing", "m_amTaco", "m_amCrab", "m_amLantern", "m_amCrocodile", "m_amDragon" };
            for (int i = 0; i < fields.Length; i++)
            {
                OK2_AwardMsgHnd.AwardMsg am = new OK2_AwardMsgHnd.AwardMsg();
                am.type = (OK2_AwardMsgCtrl.AwardMsgType)i;
                // Only the first six types, Drill through WhaleKing, show odds.
                am.showOdds = i <= 5;
                am.go = Kit.Go(path + "/" + am.type, typeof(UILabel));
                am.go.GetComponent<UILabel>().text = am.type.ToString().ToUpper();
                Kit.Set(msg, fields[i], am);
            }
            return go;
        }

        /// <summary>The player's controls: bet, special shoot buttons with their countdown, settings, auto.</summary>
        static OK2_UsrCtrlBtn OK2Controls()
        {
            string ctrl = OK2Game + "/UsrCtrl";
            OK2_UsrCtrlBtn btn = Kit.Add<OK2_UsrCtrlBtn>(ctrl);
            btn.m_goUsrCtrlCntr = Kit.Go(ctrl + "/Cntr");
            btn.m_goArrowTip = OK2Go(ctrl + "/Cntr/ArrowTip", typeof(UISprite));
            btn.m_btnBetAdd = OK2Btn(ctrl + "/Cntr/BetAdd");
            btn.m_btnBetMinus = OK2Btn(ctrl + "/Cntr/BetMinus");
            btn.m_btnShootL = OK2Btn(ctrl + "/Cntr/ShootL");
            btn.m_btnShootR = OK2Btn(ctrl + "/Cntr/ShootR");
            btn.m_aniRemindL = OK2Ani(ctrl + "/Cntr/RemindL", "efft_", true);
            btn.m_aniRemindR = OK2Ani(ctrl + "/Cntr/RemindR", "efft_", true);
            OK2_ShootCDTimer cd = Kit.Add<OK2_ShootCDTimer>(ctrl + "/Cntr/ShootCD");
            cd.m_txtTime = OK2Label(ctrl + "/Cntr/ShootCD/Time", Vector3.zero);
            btn.m_ShootCDTimer = cd;
            btn.m_goSettingCntr = Kit.Go(ctrl + "/Setting");
            // The settings container is placed at x = 568.
            btn.m_goSettingCntr.transform.localPosition = new Vector3(568f, 0f);
            btn.m_btnSetting = OK2Btn(ctrl + "/BtnSetting");
            btn.m_btnHome = OK2Btn(ctrl + "/Setting/Home");
            btn.m_btnInfo = OK2Btn(ctrl + "/Setting/Info");
            btn.m_btnSpeakerOn = OK2Btn(ctrl + "/Setting/SpeakerOn");
            btn.m_btnSpeakerOff = OK2Btn(ctrl + "/Setting/SpeakerOff");
            btn.m_btnGameHistory = OK2Btn(ctrl + "/Setting/History");
            btn.m_btnAutoOff = OK2Btn(ctrl + "/AutoOff");
            btn.m_btnAutoOn = OK2Btn(ctrl + "/AutoOn");
            // AutoOn is passed to Kit.Off after both auto buttons exist; AutoOff is left as built.
            Kit.Off(ctrl + "/AutoOn");
            return btn;
        }

        static OK2_TargetedListCtrl OK2TargetList()
        {
            string list = OK2Game + "/TagtList";
            OK2_TargetedListCtrl ctrl = Kit.Add<OK2_TargetedListCtrl>(list);
            ctrl.m_goAllCntr = Kit.Go(list + "/All");
            ctrl.m_gridTagtCntr = Kit.Add<UIGrid>(list + "/All/Grid");
            // Target buttons are laid out 100 apart in the grid.
            ctrl.m_gridTagtCntr.cellWidth = 100f;
            // The target button prefab lives under the prefab holder, and its odds label sits 40
            // below it.
            string btn = OK2Pre + "/TagtBtn";
            OK2_TargetedBtnHnd btnHnd = Kit.Add<OK2_TargetedBtnHnd>(btn);
            btnHnd.m_btn = OK2Btn(btn);
            btnHnd.m_txtOdds = OK2Label(btn + "/Odds", new Vector3(0f, -40f));
            ctrl.m_goTagtBtnPrefab = btnHnd.gameObject;
            return ctrl;
        }
    }
}
