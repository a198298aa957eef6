// The Lobby scene: the lobby controller with its top bar (credit, settings, logout), S4R pool
// counter, user name, agreement page and the panels that the lobby's other parts fill: the category
// bar, the game tiles, the live casino, the bottom bar with news, the password, telephone and help pages.
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the lobby's object tree under Lobby/Camera and wires it into one LobbyController
        /// and one IG_NTopBar. LobbyGames and LobbyPages then add their objects to the same
        /// controller and bar, so they have to run after the top bar's buttons exist.
        /// </summary>
        public static void Lobby()
        {
            // Unity's Camera.main looks up the camera by the MainCamera tag. This camera also
            // carries the scene's AudioListener.
            Kit.Go("Lobby/Camera", typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
            const string panel = "Lobby/Camera/Anchor/Panel";
            // Most of the controller's members are filled through Kit.Set with the member name as
            // a string. Renaming one of those fields in LobbyController is therefore not caught by
            // the compiler here.
            LobbyController lobby = Kit.Add<LobbyController>(panel);
            Kit.Set(lobby, "m_lobby_panel2", Kit.Go("Lobby/Camera/Anchor/Panel2"));
            Kit.Set(lobby, "m_userName", Kit.Go(panel + "/UserName", typeof(UILabel), typeof(LobbyUserNamePosition)));
            Kit.Set(lobby, "m_BottomBar", Kit.Go(panel + "/BottomBar"));
            // This Loading object is the one LobbyPages later passes to the bottom bar and the
            // password page by the same path, so all three refer to a single object.
            Kit.Set(lobby, "m_loading", Kit.Off(panel + "/Loading"));

            // The agreement page's object is also passed on to LobbyPages, where the SystemNews
            // button is given it.
            AgreementPageControl agreement = Kit.Add<AgreementPageControl>(panel + "/AgreementPage");
            Kit.Go(panel + "/AgreementPage/Scroll View", typeof(UIPanel), typeof(UIScrollView));
            agreement.m_agreementMsg = Kit.Go(panel + "/AgreementPage/Scroll View/Msg", typeof(UILabel));
            // PwExitBtn acts on whatever object its m_PwPage names. The same class is used for the
            // telephone page's exit button in LobbyPages.
            Kit.Go(panel + "/AgreementPage/ExitBtn", typeof(PwExitBtn)).GetComponent<PwExitBtn>().m_PwPage = agreement.gameObject;
            Kit.Set(lobby, "m_agreement_page", agreement.gameObject);

            const string bar = panel + "/TopBar";
            // This one IG_NTopBar is shared: LobbyGames gives it to EVGame, and LobbyPages hooks
            // the password and history buttons to its methods.
            IG_NTopBar topBar = Kit.Add<IG_NTopBar>(bar);
            Kit.Set(lobby, "m_topBar", topBar.gameObject);
            topBar.m_iMode = 0;
            Kit.Go(bar + "/Credit/Number", typeof(UILabel), typeof(IG_NumberAnimation));
            Kit.Go(bar + "/Credit/CreditBg", typeof(UIButton));
            topBar.m_plus = Kit.Go(bar + "/Credit/Plus");
            // The logout object first gets a UIButton, then LogoutBtn on the same path, so both
            // components sit on one object.
            topBar.m_LogoutBtn = Kit.Add<UIButton>(bar + "/Logout");
            Kit.Go(bar + "/Logout", typeof(LogoutBtn));
            topBar.m_settingBtn = Kit.Go(bar + "/Setting", typeof(UIButton));
            // NGUI's EventDelegate resolves SettingButton by name at run time, so this string must
            // match the IG_NTopBar method exactly.
            topBar.m_settingBtn.GetComponent<UIButton>().onClick.Add(new EventDelegate(topBar, "SettingButton"));
            topBar.m_speaker = Kit.Go(bar + "/Setting/Speaker");
            // Both speaker buttons only raise the static IG_TopBar.m_bSpeakerClicked flag. Because
            // the flag is static, the lambda needs no reference to the bar.
            foreach (string name in new[] { "OnBtn", "OffBtn" })
                Kit.Add<UIButton>(bar + "/Setting/Speaker/" + name).onClick.Add(new EventDelegate(() => IG_TopBar.m_bSpeakerClicked = true));
            // Kit.Off is applied before Kit.Go adds the UIButton, the same order used for Record
            // just below.
            Kit.Off(bar + "/Setting/Close");
            topBar.m_closebutton = Kit.Go(bar + "/Setting/Close", typeof(UIButton));
            topBar.m_closebutton.GetComponent<UIButton>().onClick.Add(new EventDelegate(topBar, "CloseButton"));
            Kit.Off(bar + "/Setting/Record");
            topBar.m_record = Kit.Go(bar + "/Setting/Record", typeof(UIButton));
            // These three buttons sit under Setting/Speaker. LobbyPages relies on these paths: it
            // hooks Password's click and adds TelephoneBtn to CustomerService.
            topBar.m_Password = Kit.Go(bar + "/Setting/Speaker/Password", typeof(UIButton));
            topBar.m_customerService = Kit.Go(bar + "/Setting/Speaker/CustomerService", typeof(UIButton));
            topBar.m_social = Kit.Go(bar + "/Setting/Speaker/Social", typeof(UIButton));
            Kit.Add<UIButton>(bar + "/Agreement").onClick.Add(new EventDelegate(topBar, "OnAgreementBtnClicked"));
            // The S4R pool counter, which rolls when the top bar sets m_bS4R_OnRolling.
            Kit.Go(panel + "/S4RPool", typeof(UILabel), typeof(IG_NumberAnimation), typeof(GameS4RAnimation)).GetComponent<GameS4RAnimation>().coinAnim = Kit.Off(panel + "/S4RPool/Coin");

            // LobbyPages reads topBar.m_Password, which is set above, and takes the agreement
            // page's object, so both calls come after the top bar is filled.
            LobbyGames(panel, topBar);
            LobbyPages(panel, lobby, topBar, agreement.gameObject);
        }

        /// <summary>
        /// The category bar and its labels, the game list (a tile for each game of the server's
        /// list, the live casino's and the coming-soon tile last) and the live casino.
        /// </summary>
        static void LobbyGames(string panel, IG_NTopBar topBar)
        {
            // The list path is written out in full. It names the same object as panel +
            // "/GameList" only for the panel path that Lobby passes in.
            const string list = "Lobby/Camera/Anchor/Panel/GameList";
            const string view = list + "/ScrollView";
            // The scroll view object holds the icon controller, its UIPanel and its UIScrollView.
            // The category bar below reuses this scroll view and both grids.
            LobbyMachineIconScrollView icons = Kit.Add<LobbyMachineIconScrollView>(view);
            icons.m_ScrollPanel = Kit.Add<UIPanel>(view);
            icons.m_IconScrollView = Kit.Add<UIScrollView>(view);
            icons.m_background = Kit.Add<UIPanel>(list + "/Background");
            icons.m_machineIcon = Kit.Go(view + "/Grid", typeof(UIGrid));
            // Grid2 gets Kit.Off before its UIGrid and UIPanel are added. It later becomes the
            // category bar's IconScroll2, whose icon array is left empty.
            icons.m_machineIcon2 = Kit.Off(view + "/Grid2");
            Kit.Go(view + "/Grid2", typeof(UIGrid), typeof(UIPanel));
            icons.Loadinglobby = Kit.Off(panel + "/LoadingLobby");

            // One EVGame serves the live casino tile. Its btnMask is the same object that every
            // game button receives.
            EVGame ev = Kit.Add<EVGame>(panel + "/EVGame");
            ev.topBar = topBar;
            ev.EVloadingBg = Kit.Off(panel + "/EVGame/LoadingBg");
            ev.btnMask = Kit.Off(panel + "/BtnMask");

            // The jackpot games' tiles (a third entry) keep their S4R and jackpot overlays shown, as
            // CategoryEverRun registers the numbers in them at its start.
            string[][] games = { new[] { "OceanKing2", "IG_OceanKing2" }, new[] { "WelbeBex", "IG_WelbeBex" },
                new[] { "Laura", "IG_Laura", "JP" }, new[] { "MagicPlus", "IG_MagicPlus", "JP" } };
            // Tiles are collected in display order: the four games, then the live casino, then
            // coming soon, six in all. The list becomes category.Icon in that order.
            List<GameObject> tiles = new List<GameObject>();
            foreach (string[] game in games)
            {
                string tile = view + "/Grid/" + game[0];
                // LobbyTile adds LobbyDownloader and LobbyGameBtn onto the tile, so the entry just
                // added can be read back for its LobbyGameBtn.
                tiles.Add(LobbyTile(tile, typeof(LobbyDownloader), typeof(LobbyGameBtn)));
                LobbyGameBtn btn = tiles[tiles.Count - 1].GetComponent<LobbyGameBtn>();
                // The second entry is the name handed to the button, e.g. "IG_OceanKing2" for the
                // OceanKing2 tile.
                btn.m_sGameName = game[1];
                btn.btnMask = ev.btnMask;
                foreach (string part in new[] { "LoadingBarBg", "Lock", "LoadingBarStar" })
                    Kit.Go(tile + "/" + part, typeof(UISprite));
                Kit.Add<UISprite>(tile + "/LoadingBar").width = 200;
                Kit.Add<UISprite>(tile + "/Mask").width = 400;
                // Only Laura and MagicPlus have a third entry. So only their S4R and JP overlays,
                // which LobbyTile created with Kit.Off, are set active.
                if (game.Length > 2)
                    foreach (string part in new[] { "S4R", "JP" })
                        Kit.Go(tile + "/" + part).SetActive(true);
            }
            // The live casino tile gets no download component. Unity only accepts tags defined in
            // the project's tag list, so "EV" has to be defined there.
            GameObject live = LobbyTile(view + "/Grid/99_EV", typeof(UIButton));
            live.tag = "EV";
            // A click on the live tile calls EVGame's Baccarat method by name.
            live.GetComponent<UIButton>().onClick.Add(new EventDelegate(ev, "Baccarat"));
            tiles.Add(live);
            // The coming-soon tile gets GameButton and stays last in the list. Its panel's
            // TweenScale is disabled so the tween does not run at start.
            tiles.Add(LobbyTile(view + "/Grid/CommingSoon", typeof(GameButton)));
            Kit.Go(view + "/Grid/CommingSoon/CommingSoonPanel", typeof(TweenScale), typeof(OceanKing2CommingSoonBtn)).GetComponent<TweenScale>().enabled = false;

            const string bar = "Lobby/Camera/Anchor/Panel/Category";
            CategoryEverRun category = Kit.Add<CategoryEverRun>(bar);
            Kit.Go(bar, typeof(BoxCollider2D));
            // The category bar shares the icon controller's scroll view, grid and second grid
            // instead of building its own.
            category.m_Scroll = icons.m_IconScrollView;
            category.m_Camera = Kit.Go("Lobby/Camera").GetComponent<Camera>();
            category.m_TrsGameListAnchor = Kit.Go(list).transform;
            category.IconScroll = icons.m_machineIcon;
            category.grid = icons.m_machineIcon.GetComponent<UIGrid>();
            category.IconScroll2 = icons.m_machineIcon2;
            category.Icon = tiles.ToArray();
            // The tiles' shrink and grow end in the tab's highlight.
            foreach (GameObject tile in tiles)
                tile.GetComponent<TweenScale>().onFinished.Add(new EventDelegate(category, "Shfit_Over"));
            // Icon2 gets an empty array, so it has zero entries but is not null.
            category.Icon2 = new GameObject[0];
            category.Twink_object = Kit.Off(bar + "/Twink");
            // The size 5 matches the five tab names below, one slot each in the order Slot, Multi,
            // Single, Live, Fish.
            category.CategoryOtherAll = new GameObject[5];
            string[] tabs = { "SlotTab", "MultiTab", "SingleTab", "LiveTab", "FishTab" };
            for (int i = 0; i < tabs.Length; i++)
                category.CategoryOtherAll[i] = Kit.Off(bar + "/Tabs/" + tabs[i]);
            category.BackLobbyBtn = Kit.Off(bar + "/BackLobbyBtn");
            // The back button calls LobbyModeBtn on the category bar by name.
            Kit.Add<UIButton>(bar + "/BackLobbyBtn").onClick.Add(new EventDelegate(category, "LobbyModeBtn"));
            category.BackGroud = Kit.Go(panel + "/Background", typeof(UITexture));
            // Six 2x2 textures named LobbyBg0 to LobbyBg5 fill the background list. This code
            // writes no pixels into them.
            category.BgTexture = new Texture[6];
            for (int i = 0; i < 6; i++)
                category.BgTexture[i] = new Texture2D(2, 2) { name = "LobbyBg" + i };
            // GameLable holds the LabelBoard object and GameLabel its Labels child; both fields
            // are set side by side.
            category.GameLable = Kit.Go(bar + "/LabelBoard");
            category.GameLabel = Kit.Go(bar + "/LabelBoard/Labels");
            // Both label rows are in the order Multi, Single, Live, Slot, Fishing.
            string[] labels = { "Multi", "Single", "Live", "Slot", "Fishing" };
            // clicks runs parallel to labels: index 3 pairs Label_Slot with slotBtn, and index 4
            // pairs Label_Fishing with fishingBtn.
            string[] clicks = { "multiBtn", "singleBtn", "liveBtn", "slotBtn", "fishingBtn" };
            category.m_obj_LargeLabel = new GameObject[5];
            category.m_obj_SmallLabel = new GameObject[5];
            for (int i = 0; i < labels.Length; i++)
            {
                // The large and the small label of a category call the same method, so either size
                // triggers the same handler.
                category.m_obj_LargeLabel[i] = LobbyLabel(bar + "/LabelBoard/Labels/Large/Label_" + labels[i], category, clicks[i]);
                category.m_obj_SmallLabel[i] = LobbyLabel(bar + "/LabelBoard/Labels/Small/Label_" + labels[i], category, clicks[i]);
            }
        }

        /// <summary>A game tile: its sprite, collider, tweens and the 21 overlays that iG_IconControl switches.</summary>
        static GameObject LobbyTile(string path, params System.Type[] components)
        {
            // Every tile gets the same base components. The second Kit.Go on the same path adds
            // the caller's extra components to that object, which callers rely on when they read
            // those components back.
            GameObject tile = Kit.Go(path, typeof(UISprite), typeof(BoxCollider2D), typeof(TweenScale), typeof(TweenAlpha), typeof(iG_IconControl));
            Kit.Go(path, components);
            // Both tweens start disabled, so they stay still until something enables them.
            tile.GetComponent<TweenScale>().enabled = false;
            tile.GetComponent<TweenAlpha>().enabled = false;
            iG_IconControl control = tile.GetComponent<iG_IconControl>();
            control.Category_type = new List<string>();
            // Entry 0 is null because slot 0 of Icon_list holds the tile itself. Every other name
            // becomes a child made with Kit.Off; e.g. index 19 is S4R and index 20 is JP, the two
            // that LobbyGames turns on for jackpot games.
            string[] overlays = { null, "Frame", "Light", "Logo", "Glow", "Title", "Disable", "Bottom", "Hot", "CommingSoon", "New",
                "Downloading", "Progress", "Locked", "Name", "Download", "DownloadBar", "DownloadStar", "Update", "S4R", "JP" };
            control.Icon_list = new GameObject[overlays.Length];
            control.Icon_list[0] = tile;
            for (int i = 1; i < overlays.Length; i++)
                control.Icon_list[i] = Kit.Off(path + "/" + overlays[i]);
            // Frame gets an atlas animation and Name a label. Download and Update get a TweenScale
            // that is disabled, like the tile's own.
            Kit.Add<IG_AnimationAtlas>(path + "/Frame");
            Kit.Add<UILabel>(path + "/Name");
            Kit.Add<TweenScale>(path + "/Download").enabled = false;
            Kit.Add<TweenScale>(path + "/Update").enabled = false;
            // Each of the S4R and JP overlays holds a Number child with a label and a number
            // animation.
            foreach (string jp in new[] { "S4R", "JP" })
                Kit.Go(path + "/" + jp + "/Number", typeof(UILabel), typeof(IG_NumberAnimation));
            return tile;
        }

        /// <summary>
        /// Builds a category label: made with Kit.Off, given a collider and disabled tweens, and
        /// wired to call the named method on the category bar, e.g. slotBtn for Label_Slot.
        /// </summary>
        static GameObject LobbyLabel(string path, CategoryEverRun category, string click)
        {
            GameObject label = Kit.Off(path);
            Kit.Go(path, typeof(BoxCollider2D), typeof(TweenScale), typeof(TweenAlpha));
            label.GetComponent<TweenScale>().enabled = false;
            label.GetComponent<TweenAlpha>().enabled = false;
            Kit.Add<UIButton>(path).onClick.Add(new EventDelegate(category, click));
            return label;
        }

        /// <summary>
        /// The bottom bar (history, news, settings), the news, password, telephone and help pages,
        /// and the older page buttons with their point bar.
        /// </summary>
        static void LobbyPages(string panel, LobbyController lobby, IG_NTopBar topBar, GameObject agreement)
        {
            // The bottom bar's fields are set by member name through Kit.Set. Its m_loading is the
            // same Loading object the lobby holds.
            IG_BottomBar bottom = Kit.Add<IG_BottomBar>(panel + "/BottomBar");
            Kit.Set(bottom, "m_HistoryBtn", Kit.Go(panel + "/BottomBar/HistoryBtn", typeof(UIButton)));
            Kit.Set(bottom, "m_NewsBtn", Kit.Go(panel + "/BottomBar/NewsBtn", typeof(UIButton)));
            Kit.Set(bottom, "m_loading", Kit.Go(panel + "/Loading"));
            // SettingBtnClick sits on the setting button and is given the speaker, ad and log-view
            // buttons. The log-view button opens the lobby history through the top bar.
            SettingBtnClick setting = Kit.Add<SettingBtnClick>(panel + "/BottomBar/SettingBtn");
            Kit.Go(panel + "/BottomBar/SettingBtn", typeof(UIButton));
            setting.speakerBtn = Kit.Go(panel + "/BottomBar/SpeakerBtn", typeof(UIButton));
            setting.adBtn = Kit.Go(panel + "/BottomBar/ADBtn", typeof(UIButton));
            setting.logWebViewBtn = Kit.Go(panel + "/BottomBar/LogWebViewBtn", typeof(UIButton));
            setting.logWebViewBtn.GetComponent<UIButton>().onClick.Add(new EventDelegate(topBar, "OpenLobbyHistory"));
            Kit.Go(panel + "/ADPanel", typeof(ADPanel), typeof(UITexture));

            const string news = "Lobby/Camera/Anchor/Panel/NewsPage";
            // The news page is made with Kit.Off before its control is added. The same page object
            // then goes to both the bottom bar and the lobby.
            GameObject newsPage = Kit.Off(news);
            NewsPageControl newsControl = Kit.Add<NewsPageControl>(news);
            Kit.Go(news + "/Scroll View", typeof(UIPanel), typeof(UIScrollView));
            Kit.Set(newsControl, "m_Text", Kit.Go(news + "/Scroll View/Grid/Text"));
            Kit.Add<UILabel>(news + "/Scroll View/Grid/Text");
            Kit.Set(newsControl, "m_CancelBtn", Kit.Go(news + "/CancelBtn", typeof(UIButton), typeof(BoxCollider2D)));
            Kit.Set(bottom, "m_NewsPage", newsPage);
            Kit.Set(lobby, "m_NewsPage", newsPage);

            const string pw = "Lobby/Camera/Anchor/Panel/PWPage";
            // The password page's fields are filled directly. Its Loadinglobby is the shared
            // Loading object again.
            IG_ChaPW chpw = Kit.Add<IG_ChaPW>(pw);
            Kit.Set(lobby, "m_PWPage", chpw.gameObject);
            chpw.Loadinglobby = Kit.Go(panel + "/Loading");
            chpw.MainView = Kit.Off(pw + "/MainView");
            chpw.AccountLabel = Kit.Add<UILabel>(pw + "/MainView/Account");
            // Each of the three inputs gets a UIInput, a collider for taps and a Label child.
            chpw.PWInput_Current = LobbyInput(pw + "/MainView/Current");
            chpw.PWInput_New = LobbyInput(pw + "/MainView/New");
            chpw.PWInput_NewConfirm = LobbyInput(pw + "/MainView/NewConfirm");
            // Kit.Go returns the GameObject, so the UIButton is added with Unity's AddComponent
            // after the collider.
            chpw.CloseBtn = Kit.Go(pw + "/MainView/CloseBtn", typeof(BoxCollider2D)).AddComponent<UIButton>();
            chpw.SubmitBtn = Kit.Go(pw + "/MainView/SubmitBtn", typeof(BoxCollider2D)).AddComponent<UIButton>();
            chpw.MsgView = Kit.Off(pw + "/MainView/MsgView");
            chpw.ConfirmBtn = Kit.Go(pw + "/MainView/MsgView/ConfirmBtn", typeof(BoxCollider2D)).AddComponent<UIButton>();
            // Each result message and symbol is made with Kit.Off, so the message view holds seven
            // separate objects.
            chpw.GoSuccess = Kit.Off(pw + "/MainView/MsgView/Success");
            chpw.GoOriginal_error = Kit.Off(pw + "/MainView/MsgView/OriginalError");
            chpw.GoInterDifferently = Kit.Off(pw + "/MainView/MsgView/InterDifferently");
            chpw.GoAdjustment_Error = Kit.Off(pw + "/MainView/MsgView/AdjustmentError");
            chpw.GoTheSame = Kit.Off(pw + "/MainView/MsgView/TheSame");
            chpw.GoSuccessSymbol = Kit.Off(pw + "/MainView/MsgView/SuccessSymbol");
            chpw.GOfailureSymbol = Kit.Off(pw + "/MainView/MsgView/FailureSymbol");
            // The password button's click is hooked only here, after the page exists. It calls
            // OnPWBtnClicked on the top bar by name.
            topBar.m_Password.GetComponent<UIButton>().onClick.Add(new EventDelegate(topBar, "OnPWBtnClicked"));

            // SystemNewsBtn is given the agreement page object built in Lobby.
            Kit.Go(panel + "/TopBar/Setting/Speaker/SystemNews", typeof(UIButton), typeof(SystemNewsBtn)).GetComponent<SystemNewsBtn>().m_agreementPage = agreement;
            // The telephone page is shared: its exit button and the customer-service button both
            // point to this one object.
            GameObject phone = Kit.Off(panel + "/TelephonePage");
            Kit.Go(panel + "/TelephonePage/ExitBtn", typeof(PwExitBtn)).GetComponent<PwExitBtn>().m_PwPage = phone;
            Kit.Go(panel + "/TopBar/Setting/Speaker/CustomerService", typeof(TelephoneBtn)).GetComponent<TelephoneBtn>().m_TelePhonePage = phone;

            // The help pictures are found by these paths; the button shows the next one.
            for (int i = 1; i <= 6; i++)
                Kit.Add<UITexture>("UI Root (2D)/Camera/Anchor/Panel/Pic" + i).alpha = i == 1 ? 1f : 0f;
            // NextPicBtn sits in the same UI Root (2D) tree as the pictures, outside the Lobby
            // tree.
            Kit.Go("UI Root (2D)/Camera/Anchor/Panel/NextPicBtn", typeof(LobbyShowPicBtn));

            // The older lobby's six pages and their point bar.
            const string pages = "Lobby/Camera/Anchor/Panel/Pages";
            // Both page buttons receive references to all six pages and all six page backgrounds.
            LobbyLeftBtn left = Kit.Add<LobbyLeftBtn>(pages + "/LeftBtn");
            LobbyRightBtn right = Kit.Add<LobbyRightBtn>(pages + "/RightBtn");
            GameObject[] page = new GameObject[6], pageBg = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                page[i] = Kit.Go(pages + "/Page" + (i + 1));
                pageBg[i] = Kit.Go(pages + "/PageBg" + (i + 1));
                // Field names count from 1: i = 0 sets m_page1 and m_changePageBg1, and i = 5 sets
                // m_page6 and m_changePageBg6, on the left and the right button alike.
                foreach (MonoBehaviour btn in new MonoBehaviour[] { left, right })
                {
                    Kit.Set(btn, "m_page" + (i + 1), page[i]);
                    Kit.Set(btn, "m_changePageBg" + (i + 1), pageBg[i]);
                }
            }
            LobbyProgressPoint points = Kit.Add<LobbyProgressPoint>(pages + "/Points");
            // Six steps match the six pages. Fg and Bg are the child names of the point prefab
            // created below.
            points.numberOfSteps = 6;
            points.mGap = 20f;
            points.mFGprefix = "Fg";
            points.mBGprefix = "Bg";
            // The Prefabs holder gets Kit.Off before the point prefab is created under it.
            Kit.Off(pages + "/Prefabs");
            points.mPointPrefab = Kit.Go(pages + "/Prefabs/PointPrefab", typeof(UISprite));
            Kit.Add<UISprite>(pages + "/Prefabs/PointPrefab/Bg");
            Kit.Add<UISprite>(pages + "/Prefabs/PointPrefab/Fg");
        }

        /// <summary>
        /// Builds a text input with a collider and a Label child that the UIInput uses as its
        /// label.
        /// </summary>
        static UIInput LobbyInput(string path)
        {
            UIInput input = Kit.Add<UIInput>(path);
            Kit.Go(path, typeof(BoxCollider2D));
            input.label = Kit.Add<UILabel>(path + "/Label");
            return input;
        }
    }
}
