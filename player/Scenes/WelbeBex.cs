// The WelbeBex scene, the fish game: the game camera, the sea, four forts, the managers, the UI
// canvas with the seats' panels and menus, the special-fish and boss notices, and the pools with
// their prefabs (fish and bonus fish, bullets and bonus shots, effects, coins, texts, bonus and
// boss notices). Started from the lobby it plays online; started on its own against its local server.
using System;
using System.Collections.Generic;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using WelbeBex;
using WelbeBex.Award;
using WelbeBex.Effect;
using WelbeBex.Gun;
using WelbeBex.UI;

namespace Player
{
    public static partial class Scenes
    {
        public static void WelbeBex()
        {
            // The orthographic size of 360 gives a view 720 units tall, centred on the origin by
            // the position below, so the forts at y = ±320 and the seats sit inside it; z = -10
            // keeps the camera in front of the sprites, which lie at z = 0.
            Camera camera = Kit.Add<Camera>("Game/Camera");
            camera.orthographic = true;
            camera.orthographicSize = 360f;
            camera.transform.position = new Vector3(0f, 0f, -10f);

            // The sea's six background sprites go under the scene manager with sorting order
            // -1000, so they draw below fish, bullets and effects that keep a higher order.
            GameObject sea = Kit.Go("Game/SceneManager", typeof(WelbeBex_SceneManager));
            for (int i = 0; i < 6; i++)
                Kit.Add<SpriteRenderer>("Game/SceneManager/scene_" + i).sortingOrder = -1000;

            // The fort corners go counter-clockwise from bottom left. Forts 0 and 1 are the bottom
            // pair and forts 2 and 3 the top pair.
            Vector3[] fortPos = { new Vector3(-320f, -320f, 0f), new Vector3(320f, -320f, 0f), new Vector3(320f, 320f, 0f), new Vector3(-320f, 320f, 0f) };
            for (int i = 0; i < 4; i++)
            {
                string fort = "Game/FortList/" + i;
                Transform t = Kit.Go(fort).transform;
                t.localPosition = fortPos[i];
                // Only the top pair turns 180°. The cannon's local y of -35 then lands at world y
                // 285 for a top fort and -355 for a bottom one, so each cannon sits on the fort's
                // own rotated frame.
                t.localRotation = Quaternion.Euler(0f, 0f, i < 2 ? 0f : 180f);
                Kit.Go(fort + "/cannon").transform.localPosition = new Vector3(0f, -35f, 0f);
                Kit.Go(fort + "/cannon/body", typeof(SpriteRenderer), typeof(WelbeBex_SpriteAnimation));
                Kit.Go(fort + "/cannon/muzzle", typeof(SpriteRenderer), typeof(WelbeBex_SpriteAnimation));
                Kit.Go(fort + "/flameIcon", typeof(SpriteRenderer));
                Kit.Go(fort + "/electric/renderer_01", typeof(SpriteRenderer), typeof(WelbeBex_SpriteAnimation));
                Kit.Go(fort + "/electric/targetBall", typeof(SpriteRenderer), typeof(WelbeBex_SpriteAnimation));
                // The electric holder is switched off only after its two children exist, so the
                // whole branch starts hidden.
                Kit.Go(fort + "/electric").SetActive(false);
            }

            // The entry first: leaving the scene, it lets go of the game while the managers are there.
            Kit.Add<WelbeBex_MainGame>("Game/Managers");
            // The light mask is a separate object handed to the effect manager and switched off at
            // once; the manager holds the only reference set here.
            WelbeBex_EffectManager effects = Kit.Add<WelbeBex_EffectManager>("Game/Managers");
            effects._LightMaskGO = Kit.Go("Game/LightMask", typeof(SpriteRenderer));
            effects._LightMaskGO.SetActive(false);
            // All these managers share the single "Game/Managers" object with the entry and the
            // effect manager. Later code finds the GameNotifier there by GetComponent, so it must
            // be added here first.
            Kit.Go("Game/Managers", typeof(WelbeBex_InputManager), typeof(WelbeBex_SoundManager),
                typeof(WelbeBex_GameData), typeof(WelbeBex_AssetsLoader), typeof(WelbeBex_AnimationDatabase), typeof(WelbeBex_AwardManager),
                typeof(GameNotifier));
            // The camera's alarm and blur are made by Kit.Off and passed in as objects to switch,
            // not as children shown from the start.
            WelbeBex_CameraManager cameraManager = Kit.Add<WelbeBex_CameraManager>("Game/Managers");
            cameraManager.m_Alarm = Kit.Off("Game/Camera/alarm");
            cameraManager.m_Blur = Kit.Off("Game/Camera/blur");

            // The three game pools are made before any prefab is registered. Each prefab below
            // names one of them when WelbeBexPrefab adds it.
            SpawnPool fishPool = WelbeBexPool("Game/Fish Pool");
            SpawnPool bulletPool = WelbeBexPool("Game/Bullet Pool");
            SpawnPool effectPool = WelbeBexPool("Game/Effect Pool");

            // The UI canvas, in the game camera's units around the same centre.
            WelbeBexRect("UI/Canvas", typeof(Canvas));
            // The seats mirror the fort order at a wider x (±500 rather than ±320). Seat i's panel
            // belongs to fort i: bottom left, bottom right, top right, top left.
            Vector2[] seatPos = { new Vector2(-500f, -320f), new Vector2(500f, -320f), new Vector2(500f, 320f), new Vector2(-500f, 320f) };
            for (int i = 0; i < 4; i++)
            {
                string seat = "UI/Canvas/Players/" + i;
                // WelbeBexRect builds every level of the seat path as a UI object, so the whole
                // panel tree under a seat carries RectTransforms and can be anchored.
                WelbeBexRect(seat).anchoredPosition = seatPos[i];
                WelbeBexRect(seat + "/uiPlayerInfo", typeof(Image));
                WelbeBexRect(seat + "/uiPlayerInfo/userName", typeof(Text));
                WelbeBexRect(seat + "/uiPlayerInfo/credit/txtCredit", typeof(Text));
                WelbeBexRect(seat + "/uiPlayerInfo/coinRecycle");
                WelbeBexRect(seat + "/bet/txtBet", typeof(Text));
                WelbeBexRect(seat + "/wait/Image", typeof(Image));
                WelbeBexRect(seat + "/wait/Password/txtRoomID", typeof(Text));
                WelbeBexRect(seat + "/wait/Password/txtPassword", typeof(Text));
            }

            const string menu = "UI/Canvas/gameMenu";
            // The menu's widgets are wired by Kit.Set with the menu's field names as strings. A
            // renamed field in UIGameMenu has to be renamed here as well.
            UIGameMenu gameMenu = WelbeBexRect(menu).gameObject.AddComponent<UIGameMenu>();
            Kit.Set(gameMenu, "mainMenu", WelbeBexRect(menu + "/mainMenu"));
            Kit.Set(gameMenu, "btnToggleZone", WelbeBexButton(menu + "/btnToggleZone"));
            Kit.Set(gameMenu, "btnAuto", WelbeBexButton(menu + "/mainMenu/btnAuto", typeof(WelbeBex_UISpriteAnimation)));
            Kit.Set(gameMenu, "autoLine", WelbeBexRect(menu + "/mainMenu/btnAuto/autoLine"));
            // The auto line is handed to the menu first and then hidden, so the menu gets a
            // reference to an object that starts inactive.
            Kit.Go(menu + "/mainMenu/btnAuto/autoLine").SetActive(false);
            Kit.Set(gameMenu, "btnHome", WelbeBexButton(menu + "/mainMenu/btnHome"));
            WelbeBexRect(menu + "/mainMenu/btnHome/icon", typeof(Image));
            Kit.Set(gameMenu, "btnInfo", WelbeBexButton(menu + "/mainMenu/btnInfo"));
            Kit.Set(gameMenu, "btnSetting", WelbeBexButton(menu + "/mainMenu/btnSetting"));
            WelbeBexRect(menu + "/mainMenu/btnSetting/icon", typeof(Image));
            Kit.Set(gameMenu, "btnHistory", WelbeBexButton(menu + "/mainMenu/btnHistory"));
            // WelbeBexRect returns the RectTransform, so the Image added with it is fetched back
            // by GetComponent before it is handed over; later lines do the same for Text and
            // Image.
            Kit.Set(gameMenu, "imgNetworkIcon", WelbeBexRect(menu + "/networkIcon", typeof(Image)).GetComponent<Image>());
            Kit.Set(gameMenu, "infoCntr", WelbeBexRect(menu + "/info").gameObject);
            Kit.Set(gameMenu, "infoScroll", WelbeBexRect(menu + "/info/scroll"));
            RectTransform rules = WelbeBexRect(menu + "/info/scroll/rules", typeof(Image));
            // The rules picture is loaded by path from Resources. A missing asset leaves the
            // sprite null instead of failing here.
            rules.GetComponent<Image>().sprite = Resources.Load<Sprite>("WelbeBex/info_rules");
            Kit.Set(gameMenu, "infoMain", rules);
            Kit.Set(gameMenu, "gameVersion", WelbeBexRect(menu + "/info/version", typeof(Text)).GetComponent<Text>());

            const string flame = "UI/Canvas/flameMenu";
            // The flame menu is switched off before its fields are set. Its components then get no
            // Awake until it is activated, and by that time all the references below are in place.
            FlameMenu flameMenu = WelbeBexRect(flame, typeof(Animator)).gameObject.AddComponent<FlameMenu>();
            flameMenu.gameObject.SetActive(false);
            Kit.Set(flameMenu, "animator", flameMenu.GetComponent<Animator>());
            // The label names serve both as the child object names and as the FlameMenu field
            // names, so each one has to match in both places.
            foreach (string label in new[] { "txtWin", "txtOdds", "txtTime_1", "txtTime_2" })
                Kit.Set(flameMenu, label, WelbeBexRect(flame + "/" + label, typeof(Text)).GetComponent<Text>());
            Kit.Set(flameMenu, "leftTransform", WelbeBexRect(flame + "/left"));
            Kit.Set(flameMenu, "rightTransform", WelbeBexRect(flame + "/right"));

            const string rooms = "UI/Canvas/roomMatch";
            RoomMatch roomMatch = WelbeBexRect(rooms).gameObject.AddComponent<RoomMatch>();
            RoomPanel roomPanel = WelbeBexRect(rooms + "/roomPanel").gameObject.AddComponent<RoomPanel>();
            Kit.Set(roomMatch, "roomPanel", roomPanel);
            Kit.Set(roomPanel, "_nextBtn", WelbeBexButton(rooms + "/roomPanel/next"));
            Kit.Set(roomPanel, "_prevBtn", WelbeBexButton(rooms + "/roomPanel/prev"));
            Kit.Set(roomPanel, "_refreshBtn", WelbeBexButton(rooms + "/roomPanel/refresh"));
            Kit.Set(roomPanel, "_title", WelbeBexRect(rooms + "/roomPanel/title", typeof(Text)).GetComponent<Text>());
            RoomPage[] pages = new RoomPage[3];
            for (int p = 0; p < pages.Length; p++)
            {
                string page = rooms + "/roomPanel/page_" + p;
                RectTransform pageRect = WelbeBexRect(page);
                // The pages sit side by side one screen width apart. Page 0 is at x = -1280, page
                // 1 at 0 and page 2 at 1280, so page 1 is in view.
                pageRect.anchoredPosition = new Vector2((p - 1) * 1280f, 0f);
                pages[p] = pageRect.gameObject.AddComponent<RoomPage>();
                // Each page gets RoomPanel.ROOMS_PAGE room buttons. Each button carries an Image
                // for its face and its own id text and table image.
                for (int r = 0; r < RoomPanel.ROOMS_PAGE; r++)
                {
                    UIRoom room = WelbeBexButton(page + "/room_" + r, typeof(Image)).gameObject.AddComponent<UIRoom>();
                    Kit.Set(room, "roomID", WelbeBexRect(page + "/room_" + r + "/id", typeof(Text)).GetComponent<Text>());
                    Kit.Set(room, "table", WelbeBexRect(page + "/room_" + r + "/table", typeof(Image)).GetComponent<Image>());
                }
            }
            // The pages array is handed over only after all three pages and their rooms exist.
            Kit.Set(roomPanel, "pages", pages);
            // The code of a room with players, and the way back to the lobby.
            Kit.Set(roomMatch, "passwordPanel", Kit.Off(rooms + "/password"));
            InputField code = WelbeBexRect(rooms + "/password/input", typeof(Image)).gameObject.AddComponent<InputField>();
            code.textComponent = WelbeBexRect(rooms + "/password/input/text", typeof(Text)).GetComponent<Text>();
            // Integer content with a limit of 4 lets the code field take at most four digits, as
            // in "0042".
            code.contentType = InputField.ContentType.IntegerNumber;
            code.characterLimit = 4;
            Kit.Set(roomMatch, "passwordInput", code);
            Kit.Set(roomMatch, "btnPasswordOK", WelbeBexButton(rooms + "/password/ok"));
            Kit.Set(roomMatch, "btnPasswordCancel", WelbeBexButton(rooms + "/password/cancel"));
            Kit.Set(roomMatch, "btnHome", WelbeBexButton(rooms + "/home"));
            // The whole room-match tree is hidden at the end, after all its references were handed
            // to RoomMatch and RoomPanel.
            Kit.Go(rooms).SetActive(false);

            UIInfoOdds infoOdds = WelbeBexRect("UI/Canvas/infoOdds").gameObject.AddComponent<UIInfoOdds>();
            infoOdds.m_vecTxtOdds = new List<Text>();
            // The range 0 to 12 inclusive makes 13 odds texts, and list index k holds the text
            // named odds_k.
            for (int k = 0; k <= 12; k++)
                infoOdds.m_vecTxtOdds.Add(WelbeBexRect("UI/Canvas/infoOdds/odds_" + k, typeof(Text)).GetComponent<Text>());

            SpawnPool awardPool = WelbeBexPool("UI/Canvas/UI Award Pool");
            Kit.Go("UI/bubbleEmitter", typeof(BubbleEmitter));
            // Each of the three bubble children is made hidden by Kit.Off before its
            // ParticleSystem is added.
            for (int b = 0; b < 3; b++)
                Kit.Off("UI/bubbleEmitter/bubbles_" + b).AddComponent<ParticleSystem>();

            // The special fish's and the boss's notices.
            GameNotifier notifier = Kit.Go("Game/Managers").GetComponent<GameNotifier>();
            // The fonts are new Font objects made from a name, not assets loaded from Resources.
            notifier.m_fontNotification = new Font("notification");
            notifier.m_fontSyncNotification = new Font("syncNotification");
            const string fishNotice = "UI/Canvas/fishNotification";
            notifier.fishNotification = WelbeBexRect(fishNotice, typeof(Animator)).gameObject.AddComponent<FishNotification>();
            // The image and its iG_UImageCorrect are added to the same object, so the next line
            // can fetch the corrector from the image.
            notifier.fishNotification.icon_02_image = WelbeBexRect(fishNotice + "/icon_02", typeof(Image), typeof(iG_UImageCorrect)).GetComponent<Image>();
            notifier.fishNotification.uImageCorrect = notifier.fishNotification.icon_02_image.GetComponent<iG_UImageCorrect>();
            // The array has 16 slots, filled from fish_notification_0 to fish_notification_15 by
            // the same index.
            notifier.fishNotification.iconSprites = new Sprite[16];
            for (int n = 0; n < 16; n++)
                notifier.fishNotification.iconSprites[n] = WelbeBexArt("fish_notification_" + n);
            const string boss = "UI/Canvas/bossNotification";
            BossNotification bossNotice = WelbeBexRect(boss).gameObject.AddComponent<BossNotification>();
            notifier.bossNotification = bossNotice;
            bossNotice.m_tfCntr = WelbeBexRect(boss + "/cntr");
            bossNotice.m_tfLineTop = WelbeBexRect(boss + "/cntr/lineTop");
            bossNotice.m_tfLineTopWord = WelbeBexRect(boss + "/cntr/lineTopWord");
            bossNotice.m_tfLineBottom = WelbeBexRect(boss + "/cntr/lineBottom");
            bossNotice.m_imgBg = WelbeBexRect(boss + "/cntr/bg", typeof(Image)).GetComponent<Image>();
            bossNotice.m_tfBorderTop = WelbeBexRect(boss + "/cntr/borderTop");
            bossNotice.m_tfBorderBottom = WelbeBexRect(boss + "/cntr/borderBottom");
            bossNotice.m_imgBoss = WelbeBexRect(boss + "/cntr/boss", typeof(Image)).GetComponent<Image>();
            bossNotice.m_vecImgBossEfft = new List<Image>();
            for (int e = 0; e < 3; e++)
                bossNotice.m_vecImgBossEfft.Add(WelbeBexRect(boss + "/cntr/bossEffect_" + e, typeof(Image)).GetComponent<Image>());
            bossNotice.m_imgBossWord = WelbeBexRect(boss + "/cntr/bossWord", typeof(Image)).GetComponent<Image>();
            bossNotice.m_imgBossBg = WelbeBexRect(boss + "/cntr/bossBg", typeof(Image)).GetComponent<Image>();
            bossNotice.m_imgEfftLight = WelbeBexRect(boss + "/cntr/light", typeof(Image)).GetComponent<Image>();
            // The boss notice gets a list with one particle system in it.
            bossNotice.m_vecPsBubble = new List<ParticleSystem> { Kit.Add<ParticleSystem>(boss + "/cntr/bubbles") };
            bossNotice.m_vecKingIconInfo = new List<BossNotification.KingIconInfo>();
            // The three boss kinds each take their picture and word art by the enum's integer
            // value, so the art names follow the enum's numbering.
            foreach (FishBase.enumFishKind king in new[] { FishBase.enumFishKind.FISH_KRAKEN_LOBSTERGENERAL, FishBase.enumFishKind.FISH_KRAKEN_TIGERSHARK, FishBase.enumFishKind.FISH_KRAKEN_LASERJELLYFISH })
                bossNotice.m_vecKingIconInfo.Add(new BossNotification.KingIconInfo { KingKind = king, KingImg = WelbeBexArt("boss_" + (int)king), KingWord = WelbeBexArt("boss_word_" + (int)king) });

            // Prefabs: kept hidden, the pools copy them.
            const string prefabs = "Prefabs";
            Kit.Off(prefabs);
            // Nineteen fish kinds get prefabs: 1 to 12, then 29 to 31 and 33 to 36. Kinds 13 to 28
            // and 32 are not built here.
            int[] kinds = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 29, 30, 31, 33, 34, 35, 36 };
            foreach (int kind in kinds)
            {
                string fish = prefabs + "/" + FishBase.FishTag((FishBase.enumFishKind)kind);
                Kit.Go(fish, typeof(SpriteRenderer), typeof(WelbeBex_FishSpriteAnimation), typeof(FishEffectController), typeof(FishIdentifier));
                // Kinds 29–31 get radius 90 and kinds above 31 get 45. The rest grow by 3 a kind
                // from 24: kind 1 gives 27 and kind 12 gives 60.
                float size = kind >= 29 && kind <= 31 ? 90f : kind > 31 ? 45f : 24f + kind * 3f;
                for (int c = 0; c < 2; c++)
                {
                    GameObject collider = Kit.Go(fish + "/colliders/c" + c, typeof(CircleCollider2D));
                    collider.layer = BulletBase.FISH_LAYER;
                    collider.GetComponent<CircleCollider2D>().radius = size;
                    // The two circles sit half a radius above and below the centre. For kind 12
                    // (radius 60) they lie at y = 30 and y = -30 and overlap into a long body.
                    collider.transform.localPosition = new Vector3(0f, (c == 0 ? 0.5f : -0.5f) * size, 0f);
                }
                // The fish is registered only after its colliders exist, so the pool's copies
                // carry them.
                WelbeBexPrefab(fishPool, fish);
            }

            // The bonus fish's parts: the bomb crab's range, the torpedo crab's launcher, the tiger
            // shark's swirl points.
            Kit.Go(prefabs + "/fish_33/bombRange", typeof(SpriteRenderer));
            // Both Kit.Add calls name the launcher path, so the TorpedoEmitter and its Animator
            // live on one object.
            TorpedoEmitter emitter = Kit.Add<TorpedoEmitter>(prefabs + "/fish_34/launcher");
            emitter._animator = Kit.Add<Animator>(prefabs + "/fish_34/launcher");
            Kit.Go(prefabs + "/fish_30/swirlPosition/appear");
            Kit.Go(prefabs + "/fish_30/swirlPosition/disappear");

            WelbeBexPrefab(bulletPool, prefabs + "/bullet_01", typeof(SpriteRenderer), typeof(BulletBase));
            WelbeBexPrefab(bulletPool, prefabs + "/bullet_02", typeof(SpriteRenderer), typeof(BulletBase));
            // A flame goes out when it has burnt nothing within its time.
            Kit.Go(prefabs + "/flameBullet", typeof(SpriteRenderer), typeof(BulletBase)).GetComponent<BulletBase>().m_LifeTime = 1.2f;
            WelbeBexPrefab(bulletPool, prefabs + "/flameBullet");
            WelbeBexPrefab(bulletPool, prefabs + "/focusedBullet_01", typeof(FocusedBullet));
            // The bomb's net radius is 250 and the electric's is 300, each set on its component
            // before the prefab is registered.
            Kit.Add<Bomb>(prefabs + "/bomb").m_NetRadius = 250f;
            WelbeBexPrefab(bulletPool, prefabs + "/bomb");
            Kit.Add<Electric>(prefabs + "/electric").m_NetRadius = 300f;
            WelbeBexPrefab(bulletPool, prefabs + "/electric");

            foreach (string net in new[] { "net_01", "net_02" })
            {
                NetEffect effect = Kit.Go(prefabs + "/" + net, typeof(SpriteRenderer), typeof(NetEffect)).GetComponent<NetEffect>();
                // The net effect's transform and renderer are stored in its fields here.
                effect._transform = effect.transform;
                effect._spriteRenderer = effect.GetComponent<SpriteRenderer>();
                WelbeBexPrefab(effectPool, prefabs + "/" + net);
            }
            WelbeBexPrefab(effectPool, prefabs + "/bubble", typeof(ParticleSystem));
            WelbeBexPrefab(effectPool, prefabs + "/burst_coin_small", typeof(ParticleSystem));
            WelbeBexPrefab(effectPool, prefabs + "/bossCoinEffect", typeof(ParticleSystem));
            foreach (string effect in new[] { "torpedo_down", "electricBall", "fishLightingBall", "jellyfishLighting", "flameExp", "tiger_swirl" })
                WelbeBexPrefab(effectPool, prefabs + "/" + effect, typeof(SpriteRenderer), typeof(WelbeBex_SpriteAnimation));
            // Ice on a frozen fish (its break plays once), flames on a burnt one, the flame icon that flies to a fort.
            WelbeBex_SpriteAnimation ice = Kit.Go(prefabs + "/iced", typeof(SpriteRenderer), typeof(WelbeBex_SpriteAnimation), typeof(IcedEffect)).GetComponent<WelbeBex_SpriteAnimation>();
            // The ice animation has a single frame and no loop, so it plays once.
            ice.m_SpriteArray = new[] { WelbeBexArt("iced") };
            ice.m_Loop = false;
            WelbeBexPrefab(effectPool, prefabs + "/iced");
            // The three fire particle children exist before the parent is registered with
            // FireEffect, so each copy of the parent carries them.
            for (int f = 0; f < 3; f++)
                Kit.Go(prefabs + "/fish_die_fire/fire_" + f, typeof(ParticleSystem));
            WelbeBexPrefab(effectPool, prefabs + "/fish_die_fire", typeof(FireEffect));
            // The flame icon's own transform, its icon child's transform and that child's renderer
            // are all handed over by field name.
            FlameIcon flameIcon = Kit.Add<FlameIcon>(prefabs + "/flameIcon");
            Kit.Set(flameIcon, "selfTransform", flameIcon.transform);
            Kit.Set(flameIcon, "iconTransform", Kit.Go(prefabs + "/flameIcon/icon").transform);
            Kit.Set(flameIcon, "iconRenderer", Kit.Add<SpriteRenderer>(prefabs + "/flameIcon/icon"));
            WelbeBexPrefab(effectPool, prefabs + "/flameIcon");

            foreach (string coin in new[] { "golden_coin", "silver_coin" })
            {
                // Coins are UI Images marked as UI awards and go into the canvas's award pool, not
                // the game pools.
                CoinAward award = WelbeBexRect(prefabs + "/" + coin, typeof(Image)).gameObject.AddComponent<CoinAward>();
                award.AwardType = AwardBase.ENUM_AWARD_TYPE.UI;
                // The cast holds because WelbeBexRect gave the coin a RectTransform; the bonus
                // notices and the boss token rely on the same thing.
                award._rectTransform = (RectTransform)award.transform;
                WelbeBexPrefab(awardPool, prefabs + "/" + coin);
            }
            foreach (string text in new[] { "txtAward_01", "txtAward_02", "txtAward_03" })
            {
                TextAward award = WelbeBexRect(prefabs + "/" + text, typeof(Text)).gameObject.AddComponent<TextAward>();
                award.AwardType = AwardBase.ENUM_AWARD_TYPE.UI;
                // The text award's own Text is handed to its m_Text field; the tips and rolling
                // texts below do the same.
                Kit.Set(award, "m_Text", award.GetComponent<Text>());
                WelbeBexPrefab(awardPool, prefabs + "/" + text);
            }
            foreach (string tips in new[] { "winMoneyTips_01", "winMoneyTips_02" })
            {
                WinMoneyTips award = WelbeBexRect(prefabs + "/" + tips, typeof(Text)).gameObject.AddComponent<WinMoneyTips>();
                award.AwardType = AwardBase.ENUM_AWARD_TYPE.UI;
                Kit.Set(award, "m_Text", award.GetComponent<Text>());
                WelbeBexPrefab(awardPool, prefabs + "/" + tips);
            }
            // A caught boss's token and bonus notice.
            string token = prefabs + "/bossToken";
            BossToken bossToken = WelbeBexRect(token).gameObject.AddComponent<BossToken>();
            bossToken.rectTransform = (RectTransform)bossToken.transform;
            // The effect and the token are separate image animations on two children of the token.
            bossToken.m_aniEfft = WelbeBexRect(token + "/effect", typeof(Image)).gameObject.AddComponent<iG_UImageAnimation>();
            bossToken.m_aniToken = WelbeBexRect(token + "/token", typeof(Image)).gameObject.AddComponent<iG_UImageAnimation>();
            WelbeBexPrefab(awardPool, token);
            // The local bonus notice, and another seat's, pinned at its seat.
            WelbeBexBonusNotice<BonusNotification>(awardPool, prefabs + "/bonusNotification");
            WelbeBexBonusNotice<SyncBonusNotification>(awardPool, prefabs + "/syncBonusNotification");
            // The flame's odds and time that fly to the flame menu.
            foreach (string item in new[] { "flameOdds", "flameTime" })
            {
                string path = prefabs + "/" + item;
                FlameItem flameItem = WelbeBexRect(path).gameObject.AddComponent<FlameItem>();
                flameItem.AwardType = AwardBase.ENUM_AWARD_TYPE.UI;
                // The transform is handed over as the rectTransform field.
                Kit.Set(flameItem, "rectTransform", flameItem.transform);
                Kit.Set(flameItem, "text", WelbeBexRect(path + "/text", typeof(Text)).GetComponent<Text>());
                // The bg1 and bg3 objects are each handed over twice, once as their Image and once
                // as their transform.
                Kit.Set(flameItem, "bg1", WelbeBexRect(path + "/bg1", typeof(Image)).GetComponent<Image>());
                Kit.Set(flameItem, "bg3", WelbeBexRect(path + "/bg3", typeof(Image)).GetComponent<Image>());
                Kit.Set(flameItem, "bg1Transform", Kit.Go(path + "/bg1").transform);
                Kit.Set(flameItem, "bg3Transform", Kit.Go(path + "/bg3").transform);
                WelbeBexPrefab(awardPool, path);
            }

            foreach (string roll in new[] { "rollTxtAward_01", "rollTxtAward_02" })
            {
                RollTextAward award = WelbeBexRect(prefabs + "/" + roll, typeof(Text)).gameObject.AddComponent<RollTextAward>();
                award.AwardType = AwardBase.ENUM_AWARD_TYPE.UI;
                Kit.Set(award, "m_Text", award.GetComponent<Text>());
                WelbeBexPrefab(awardPool, prefabs + "/" + roll);
            }
        }

        /// <summary>A blank sprite standing in for the art of that name.</summary>
        static Sprite WelbeBexArt(string name)
        {
            // Resources.Load looks under a Resources folder at WelbeBex/name and returns null when
            // no sprite is found there.
            return Resources.Load<Sprite>("WelbeBex/" + name);
        }

        /// <summary>A SpawnPool named after the object's last part.</summary>
        static SpawnPool WelbeBexPool(string path)
        {
            // The pool takes the name of the object made for the path.
            GameObject go = Kit.Go(path);
            SpawnPool pool = go.AddComponent<SpawnPool>();
            pool.poolName = go.name;
            return pool;
        }

        /// <summary>The object at the path as a prefab of the pool.</summary>
        static void WelbeBexPrefab(SpawnPool pool, string path, params Type[] components)
        {
            // A preloadAmount of 0 adds the prefab to the pool's per-prefab options without making
            // copies in advance.
            pool._perPrefabPoolOptions.Add(new PrefabPool(Kit.Go(path, components).transform) { preloadAmount = 0 });
        }

        /// <summary>A bonus notice (icon and rolling value) as a prefab of the pool.</summary>
        static void WelbeBexBonusNotice<T>(SpawnPool pool, string path) where T : BonusNotification
        {
            // The notice's component is added by its generic type, but its fields are the ones
            // BonusNotification declares.
            T notice = WelbeBexRect(path).gameObject.AddComponent<T>();
            notice.rectTransform = (RectTransform)notice.transform;
            // The icon's RectTransform and its Image are both kept, the Image fetched from the
            // same object.
            notice.iconRectTransform = WelbeBexRect(path + "/icon", typeof(Image));
            notice.icon = notice.iconRectTransform.GetComponent<Image>();
            // The value child carries the Text and the number animation together, and both are
            // read back from its RectTransform.
            notice.rectTfNumAni = WelbeBexRect(path + "/value", typeof(Text), typeof(IG_UNumberAnimation));
            notice.txtValue = notice.rectTfNumAni.GetComponent<Text>();
            notice.numAnimation = notice.rectTfNumAni.GetComponent<IG_UNumberAnimation>();
            // No background effects: a saved scene holds an empty list here.
            Kit.Set(notice, "m_vecEffectBgInfo", Activator.CreateInstance(typeof(BonusNotification)
                .GetField("m_vecEffectBgInfo", BindingFlags.Instance | BindingFlags.NonPublic).FieldType));
            WelbeBexPrefab(pool, path);
        }

        /// <summary>Each level of the path as a UI object (RectTransform).</summary>
        static RectTransform WelbeBexRect(string path, params Type[] components)
        {
            // The first part is not made as its own UI object. The loop starts by building
            // "first/second", so a path such as "UI/Canvas" gives a RectTransform to "UI/Canvas"
            // but not to "UI".
            string[] parts = path.Split('/');
            string sub = parts[0];
            for (int i = 1; i < parts.Length; i++)
            {
                sub += "/" + parts[i];
                // Each intermediate level is asked for a RectTransform before the leaf, so every
                // parent in the chain can lay out its children. For "UI/Canvas/Players/0" that
                // means "UI/Canvas", then "UI/Canvas/Players", then the seat itself.
                Kit.Go(sub, typeof(RectTransform));
            }
            // The leaf is asked for again with the extra components, and the cast needs the
            // RectTransform added for it in the loop.
            return (RectTransform)Kit.Go(path, components).transform;
        }

        static Button WelbeBexButton(string path, params Type[] components)
        {
            RectTransform rect = WelbeBexRect(path, components);
            // A Button is added unless GetComponent returns one, so building the same path twice
            // does not call AddComponent<Button> a second time.
            return rect.GetComponent<Button>() ?? rect.gameObject.AddComponent<Button>();
        }
    }
}
