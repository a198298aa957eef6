/*
 * Drives the in-game side menu: Start wires six buttons, and the menu panel slides in and out with
 * DOTween. The menu also shows a scrolling rules panel, toggles mute and opens the history view.
 * Auto-fire state lives in isAutoOn, and both the auto button and the EVENT_TOGGLE_AUTO_SHOOT
 * event this component listens for go through ToggleAutoButton. ToggleAutoButton swaps the button
 * animation, shows the indicator line that Update spins, and posts EVENT_CLICK_AUTO_SHOOT_BTN. The
 * info, setting and history handlers post EVENT_TOGGLE_AUTO_SHOOT with false before their own
 * action, and OnEvent answers it by calling ToggleAutoButton(false). Cleanup snaps the panel back
 * to the position Start captured, so Start must have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeBex.Event;
using WelbeBex.Network;
using DG.Tweening;

namespace WelbeBex.UI
{
    public class UIGameMenu : MonoBehaviour ,IEventListener
    {
        [SerializeField]
        private Button btnToggleZone            = null;
        [SerializeField]
        private Button btnAuto                  = null;
        [SerializeField]
        private Button btnHome                  = null;
        [SerializeField]
        private Button btnInfo                  = null;
        [SerializeField]
        private Button btnSetting               = null;
        [SerializeField]
        private Button btnHistory               = null;
        [SerializeField]
        private Transform autoLine              = null;
        [SerializeField]
        private Image imgNetworkIcon            = null;
        [SerializeField]
        private RectTransform mainMenu          = null;
        [SerializeField]
        private GameObject   infoCntr           = null;
        [SerializeField]
        private RectTransform  infoScroll       = null;
        [SerializeField]
        private RectTransform  infoMain         = null;
        [SerializeField]
        private Text gameVersion                = null;

        /// <summary>
        /// True while the panel sits in its shifted-left (shown) position; it flips on each
        /// accepted toggle click, before the slide finishes.
        /// </summary>
        private bool isMenuShow                 = false;
        /// <summary>
        /// Set when a slide tween starts and cleared in that tween's OnComplete; while it is set,
        /// toggle clicks are ignored, so two slides never stack their offsets.
        /// </summary>
        private bool isMenuMoving               = false;
        private bool btnHistoryClicked          = false;
        private bool btnInfoClicked             = false;
        private int  btnInfoClickTimes          = 0;
        private bool btnVolumeClicked           = false;
        private bool isAutoOn                   = false;
        /// <summary>
        /// Resting anchored position captured in Start; Cleanup snaps the panel back here,
        /// discarding any slide offset.
        /// </summary>
        private Vector2 menuStartPos            = Vector2.zero;

        /// <summary>
        /// Local-space distance of one slide: showing subtracts it from x and hiding adds it back.
        /// </summary>
        public float toggleMoveDistance         = 100f;
        /// <summary>
        /// Length of one slide in seconds.
        /// </summary>
        public float toggleMenuDuration         = 0.7f;


        // Initialize
        void Start()
        {
            registerBtns();
            // Captured before any tween can move the panel, so this is the hidden resting spot.
            menuStartPos = this.mainMenu.anchoredPosition;

            // Paired with UnregisterEvent in OnDestroy so the event system does not keep a
            // reference to a destroyed listener.
            WelbeBex_EventSystem.Instance.RegisterEvent(ENUM_EVENT_ID.EVENT_TOGGLE_AUTO_SHOOT, this);

            // set rules data resize
            Image _textAnchor = this.infoMain.GetComponent<Image>();
            if (null != _textAnchor)
            {
                // Sizes the rules content to its sprite's pixel rect, because OnInfoBtnClick
                // derives the scroll start from sizeDelta.y; for example, a sprite 1000 high gives
                // a start line of 200.
                this.infoMain.sizeDelta = new Vector2(_textAnchor.sprite.rect.width, _textAnchor.sprite.rect.height);
            }
            
            // The rules panel starts hidden so that the first info click takes the opening branch.
            if (infoCntr.activeSelf)
                infoCntr.SetActive(false);                        
        }

        public void OnDestroy()
        {
            // Kills any running rules-scroll tween without completing it, so its OnComplete
            // (_InfoRollBack) does not fire on an object being torn down.
            this.infoScroll.DOKill(false);
            WelbeBex_EventSystem.Instance.UnregisterEvent(ENUM_EVENT_ID.EVENT_TOGGLE_AUTO_SHOOT, this);
            this.btnToggleZone              = null;
            this.btnAuto                    = null;
            this.btnHome                    = null;
            this.btnInfo                    = null;
            this.btnSetting                 = null;
            this.btnHistory                 = null;
            this.autoLine                   = null;
            this.imgNetworkIcon             = null;
            this.mainMenu                   = null;
            this.infoCntr                   = null;
            this.infoScroll                 = null;
            this.infoMain                   = null;
        }
        // 註冊Home, Setting, Token按鈕
        private void registerBtns()
        {
            this.btnAuto.onClick.AddListener(OnAutoBtnClick);
            this.btnToggleZone.onClick.AddListener(OnToggleBtnClick);
            this.btnHome.onClick.AddListener(OnHomeBtnClick);
            this.btnInfo.onClick.AddListener(OnInfoBtnClick);
            this.btnSetting.onClick.AddListener(OnSettingBtnClick);
            this.btnHistory.onClick.AddListener(OnHistoryBtnClick);
            // History is disabled for free-play logins.
            this.btnHistory.interactable = (LoginStage.m_bFreePlayLogin) ? false : true;
        }

        void Update()
        {
           if(isAutoOn)
           {
               // Rotates the indicator line one degree per frame around the auto button, so its
               // spin speed follows the frame rate.
               autoLine.RotateAround(btnAuto.transform.position, -Vector3.forward, 1f);
           }
        }

        public void Init()
        {
            // A room-match value above zero marks bonus mode; in that mode the home icon is
            // replaced with frame 1 of the menu/buttons clip.
            bool isBonus = (Utility.SingletonMono<WelbeBex_GameData>.Instance.ThemeData.m_cRoomMatch > 0);
            if (isBonus)
            {
                Sprite _hallWggreenSprite = Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("menu", "buttons").Sprites[1];
                this.btnHome.transform.GetChild(0).GetComponent<Image>().sprite = _hallWggreenSprite;
            }
        }

        public void Cleanup()
        {
            // Returns to the initial hidden-menu state and makes the home button interactable
            // again.
            isAutoOn                         = false;
            isMenuShow                       = false;
            isMenuMoving                     = false;
            this.mainMenu.anchoredPosition   = menuStartPos;
            ToggleHomeBtn(true);
        }
        
        public void SetNetowrkIcon(ENUM_NETWORK_STATUS status)
        {          
            string icon_name = string.Empty;
            // Maps the status to a clip name in the "network" group; the icon uses frame 0 of that
            // clip.
            switch (status)
            {
                case ENUM_NETWORK_STATUS.BAD:
                    icon_name = "network_bad";
                    break;
                case ENUM_NETWORK_STATUS.DELAY:
                    icon_name = "network_delay";
                    break;
                case ENUM_NETWORK_STATUS.GOOD:
                    icon_name = "network_good";
                    break;
            }
            imgNetworkIcon.sprite = Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("network", icon_name).Sprites[0];
        }
        public void ToggleAutoButton(bool isOn)
        {
             // The state is set and the sound played on every call, even when the value has not
             // changed, and the event is posted again.
             isAutoOn = isOn;
             WelbeBex_SoundManager.Instance.PlaySFX(ENUM_SFX_ID.SFX_AUTO);
             if(isAutoOn)
             {
                // Both branches set the line's visibility to isOn; they differ only in whether the
                // autoOn or autoOff clip is used.
                this.autoLine.gameObject.SetActive(isOn);
                btnAuto.GetComponent<WelbeBex_UISpriteAnimation>().SetClip(Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("btnAuto", "autoOn"));
             }
             else
             {
                this.autoLine.gameObject.SetActive(isOn);
                btnAuto.GetComponent<WelbeBex_UISpriteAnimation>().SetClip(Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("btnAuto", "autoOff"));
             }
             // Publishes the new state so that other listeners can start or stop firing.
             WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_CLICK_AUTO_SHOOT_BTN, this, isAutoOn);
        }

        // auto button on/off
        private void OnAutoBtnClick()
        {
            // Flips the state and then routes it through ToggleAutoButton, so a click and the
            // incoming event share one path.
            isAutoOn = !isAutoOn;
            ToggleAutoButton(isAutoOn);
        }

        // 開/關選單
        private void OnToggleBtnClick()
        {
            // Clicks during a slide are dropped rather than queued.
            if(isMenuMoving)
                return;

            // Sound：開關選單
            WelbeBex_SoundManager.Instance.PlaySFX(ENUM_SFX_ID.SFX_BET_SWITCH);
            if (isMenuShow)
            {
                
                // Hiding slides right with OutQuad and showing slides left with OutBack, which
                // overshoots slightly; from x 0 with the default distance, show goes to -100 and
                // hide returns to 0.
                this.mainMenu.DOLocalMoveX(this.mainMenu.localPosition.x + toggleMoveDistance, toggleMenuDuration)
                .SetEase(Ease.OutQuad)
                .OnComplete(()=> { isMenuMoving = false;});
            }
            else
            {
                this.mainMenu.DOLocalMoveX(this.mainMenu.localPosition.x - toggleMoveDistance, toggleMenuDuration)
                .SetEase(Ease.OutBack)
                .OnComplete(()=> { isMenuMoving = false;});
            }
           
            // Both flags are set after the tween starts; the tween's OnComplete clears
            // isMenuMoving once the slide ends.
            isMenuMoving = true;
            isMenuShow   = !isMenuShow;
        }

        // home button on/off
        public void ToggleHomeBtn(bool isOn)
        {
            this.btnHome.interactable = isOn;
        }

        void OnHomeBtnClick()
        {
            // Turning auto off first also posts the auto-button event with false before leaving.
            ToggleAutoButton(false);
            // The click sound plays only when the sound manager and the clip both exist.
            if (null != lannelio.SoundManager.Instance())
            {
                AudioClip _clip = lannelio.SoundManager.Instance().GetSoundFromDic(IG_ResourceLoad.SOUND_SYSTEM_DEF_BTN_CLICKED);
                if (null != _clip)
                {
                    lannelio.SoundManager.Instance().PlaySoundByOrder(_clip);
                }
            }

            // 離開遊戲
            bool isBonus = (Utility.SingletonMono<WelbeBex_GameData>.Instance.ThemeData.m_cRoomMatch > 0);
            // In a normal game the client leaves and returns to game selection; in room-match mode
            // music and sounds stop and a leave-room request is sent instead.
            if (!isBonus)
            {
                WelbeBex_Client.Instance.Leave();
                WelbeBex_Client.Instance.OnReturnSelectGame();
            }
            else
            {
                Utility.SingletonMono<WelbeBex_SoundManager>.Instance.StopMusic();
                Utility.SingletonMono<WelbeBex_SoundManager>.Instance.StopSound(true);
                //離開房間
                Utility.SingletonMono<WelbeBex_MainGame>.Instance.Send_leave_room_req();
            }
        }

        // info button on/off
        public void OnInfoBtnClick()
        {
            // Opening or closing the rules turns auto-fire off through the event this component
            // listens for.
            WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_TOGGLE_AUTO_SHOOT, this, false);
            if (!infoCntr.activeSelf)
            {
                gameVersion.text = "1710.11";
                Vector3 _initPos = Vector3.zero;

                //rules data drop to start where
                float _startlinepos = infoMain.sizeDelta.y * 0.5f - 300f;
                _initPos.y = _startlinepos;
                infoScroll.localPosition = _initPos;

                // text init position
                _initPos.y = -_startlinepos;
                infoMain.localPosition = _initPos;
                infoCntr.SetActive(true);

                // move to begining rules
                _initPos.y = -60f;
                infoScroll.DOLocalMove(_initPos, 0.3f).SetEase(Ease.Linear).OnComplete(_InfoRollBack);
            }
            else
            {
                // Killing without completing keeps _InfoRollBack from running after the panel is
                // hidden.
                infoScroll.DOKill(false);
                infoCntr.SetActive(false);
            }

            // Alternates between 0 and 1 on each click.
            btnInfoClickTimes++;
            if (btnInfoClickTimes >= 2)
                btnInfoClickTimes = 0;
        }

        private void _InfoRollBack()
        {
            // Second leg of the opening animation: eases the scroll from -60 back to the local
            // origin over 0.2 s.
            infoScroll.DOLocalMove(Vector3.zero, 0.2f).SetEase(Ease.InSine).SetAutoKill(true);
        }
        // setting button clicked
        void OnSettingBtnClick()
        {
            WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_TOGGLE_AUTO_SHOOT, this, false);

            // Sound：開關音樂
            btnVolumeClicked = !btnVolumeClicked;
            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.SetMute(btnVolumeClicked, btnVolumeClicked);
            Sprite _volumnSprite = Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("menu", "buttons").Sprites[btnVolumeClicked ? 3 : 2];

            this.btnSetting.transform.GetChild(0).GetComponent<Image>().sprite = _volumnSprite;

            // 開啟Debug Key
            Utility.SingletonMono<DebugSystem>.Instance.SetDebugKey(DebugSystem.ENUM_DEBUG_KEY.KEY_VOLUMN);
        }

        // history button clicked
        void OnHistoryBtnClick()
        {
            WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_TOGGLE_AUTO_SHOOT, this, false);

            // The flag flips on each click, while the history webview opens on every click
            // regardless.
            btnHistoryClicked = !btnHistoryClicked;
            CallWebview.Instance.GameHistoryWebview();       
        }

        //----------------------------------------------
        // 實作IEventListener
        public void OnEvent(ENUM_EVENT_ID evt, object sender, object param)
        {
            switch (evt)
            {
                // param is cast straight to bool, so this event must always be posted with a bool.
                case ENUM_EVENT_ID.EVENT_TOGGLE_AUTO_SHOOT:
                    {
                        ToggleAutoButton((bool)param);
                        break;
                    }
            }

        }
    }
}
