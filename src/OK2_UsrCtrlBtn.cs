/*
 * Drives the on-screen player controls: bet up and down, left and right shoot buttons, a slide-out
 * settings panel with home, info, speaker, game history and auto-shoot toggles, and an arrow tip
 * shown until the first press. Awake wires each button to a handler through UIEventListener. Start
 * records the panel's shown and hidden positions, hooks a one-time handler for the tip, then
 * disables the component. The owner sets the layout through setStatus, which maps a game Status to
 * an enable and visibility state per button group and applies it with _setBtnStu. Home, info and
 * shoot presses are forwarded to callbacks the owner supplies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OK2_UsrCtrlBtn : MonoBehaviour
{
	public delegate void cbFunc();
	/// <summary>
	/// Each name says what _setBtnStu does to the button's isEnabled and to its GameObject's active
	/// flag, where IGNORE leaves that part untouched. ENABLE_IGNORE__VISIBLE_IGNORE has no case in
	/// _setBtnStu, so passing it changes nothing.
	/// </summary>
	private enum BtnStu
    {
		// Undefined is series minus value
        ENABLE_IGNORE__VISIBLE_IGNORE = -1 * 1 - 2,
        ENABLE_IGNORE__VISIBLE_TRUE = -1 * 1 - 1,
        ENABLE_FALSE__VISIBLE_IGNORE = -1 * 1 - 0,
        ENABLE_FALSE__VISIBLE_TRUE = 0 * 1,
        ENABLE_TRUE__VISIBLE_TRUE = 0 * 1 + 1,
        ENABLE_FALSE__VISIBLE_FALSE = 0 * 1 + 2,
    };

    /// <summary>
    /// Layouts accepted by setStatus; MAIN_GAME_NORMAL and CHANGE_STAGE give identical button
    /// states.
    /// </summary>
    public enum Status
    {
        DISABLE,
        MAIN_GAME_NORMAL,
        SPECIAL_SHOOT,                      // auto shoot & no change bet
        SPECIAL_SHOOT_DISABLE,
        FIRE_LOCK,

        CHANGE_STAGE,
    };

    public GameObject m_goUsrCtrlCntr = null;
    public GameObject m_goArrowTip = null;
    public UIButton m_btnBetAdd = null;
    public UIButton m_btnBetMinus = null;
    public UIButton m_btnShootL = null;
    public UIButton m_btnShootR = null;
    public iG_UISpriteAnimation m_aniRemindL = null;
    public iG_UISpriteAnimation m_aniRemindR = null;
    public GameObject m_goSettingCntr = null;
    public UIButton m_btnSetting = null;
    public UIButton m_btnHome = null;
    public UIButton m_btnInfo = null;
    public UIButton m_btnSpeakerOn = null;
    public UIButton m_btnSpeakerOff = null;
    public UIButton m_btnGameHistory = null;
    public UIButton m_btnAutoOff = null;
    public UIButton m_btnAutoOn = null;

    public OK2_ShootCDTimer m_ShootCDTimer = null;

    public AudioClip s_Webview_open;

    private Transform m_tfCntr = null;
    private Transform m_tfSettingCntr = null;
    /// <summary>
    /// Settings panel targets for TweenPosition, set in Start. The hidden position is where the
    /// panel starts; the shown position is DEF_SETTING_PANEL_WIDTH further left.
    /// </summary>
    private Vector3 m_v3SetCntrShowPos;
    private Vector3 m_v3SetCntrHidePos;

    private readonly float DEF_SETTING_PANEL_WIDTH = 100.0f;
    private readonly float DEF_SETTING_PANEL_SHOW_TIME = 0.2f;

    /// <summary>
    /// Invoked on each press of either shoot button; while it is null, shoot presses do nothing.
    /// </summary>
    public cbFunc m_cbShoot = null;
    private InfoBtnClickedCB m_InfoBtnClickedCB = null;
    private HomeBtnClickedCB m_HomeBtnClickedCB = null;


    private void Awake()
    {
        // prepare for development
        if (m_goUsrCtrlCntr == null) { Debug.LogError("GameObject m_goUsrCtrlCntr is null"); }
        if (m_goArrowTip == null) { Debug.LogError("GameObject m_goArrowTip is null"); }
        if (m_btnBetAdd == null) { Debug.LogError("UIButton m_btnBetAdd is null"); }
        if (m_btnBetMinus == null) { Debug.LogError("UIButton m_btnBetMinus is null"); }
        if (m_btnShootL == null) { Debug.LogError("UIButton m_btnShootL is null"); }
        if (m_btnShootR == null) { Debug.LogError("UIButton m_btnShootR is null"); }
        if (m_aniRemindL == null) { Debug.LogError("m_aniRemindL is null"); }
        if (m_aniRemindR == null) { Debug.LogError("m_aniRemindR is null"); }

        if (m_btnSetting == null) { Debug.LogError("UIButton m_btnSetting is null"); }
        if (m_goSettingCntr == null) { Debug.LogError("GameObject m_goSettingCntr is null"); }
        if (m_btnHome == null) { Debug.LogError("UIButton m_btnHome is null"); }
        if (m_btnInfo == null) { Debug.LogError("UIButton m_btnInfo is null"); }
        if (m_btnSpeakerOn == null) { Debug.LogError("UIButton m_btnSpeakerOn is null"); }
        if (m_btnSpeakerOff == null) { Debug.LogError("UIButton m_btnSpeakerOff is null"); }
        if (m_btnGameHistory == null) { Debug.LogError("UIButton m_btnGameHistory is null"); }
        if (m_btnAutoOff == null) { Debug.LogError("UIButton m_btnAutoOff is null"); }
        if (m_btnAutoOn == null) { Debug.LogError("UIButton m_btnAutoOn is null"); }

        if (m_ShootCDTimer == null) { Debug.LogError("m_ShootCDTimer is null"); }

        // The tip starts visible and stays so until onScrBtnPressFirst hides it.
        m_goArrowTip.SetActive(true);
        m_tfCntr = m_goUsrCtrlCntr.transform;
        m_tfSettingCntr = m_goSettingCntr.transform;

        // set button callback
        UIEventListener.Get(m_btnBetAdd.gameObject).onPress = _onBetAdd;
        UIEventListener.Get(m_btnBetMinus.gameObject).onPress = _onBetMinus;
        UIEventListener.Get(m_btnShootL.gameObject).onPress = _onShoot;
        UIEventListener.Get(m_btnShootR.gameObject).onPress = _onShoot;
        UIEventListener.Get(m_btnSetting.gameObject).onPress = _onSetting;
        UIEventListener.Get(m_btnHome.gameObject).onPress = _onHome;
        UIEventListener.Get(m_btnInfo.gameObject).onClick = _onInfo;
        UIEventListener.Get(m_btnSpeakerOn.gameObject).onPress = _onSpeakerOn;
        UIEventListener.Get(m_btnSpeakerOff.gameObject).onPress = _onSpeakerOff;
        UIEventListener.Get(m_btnGameHistory.gameObject).onClick = _onGameHistory;
        UIEventListener.Get(m_btnAutoOff.gameObject).onPress = _onAutoOff;
        UIEventListener.Get(m_btnAutoOn.gameObject).onPress = _onAutoOn;

        // Free play for test, no history
        m_btnGameHistory.isEnabled = LoginStage.m_bFreePlayLogin ? false : true;
    }

    private void Start()
    {
        // set panel for show & hide
        Vector3 v3SetCntrPos = m_tfSettingCntr.localPosition;
        // With the aspect change the panel is first moved to x = m_fW / 2, so both recorded
        // targets use the adjusted x.
        if (OK2_CameraScreen.Instance.m_bChgAspect)
        {
            v3SetCntrPos.x = OK2_CameraScreen.Instance.m_fW / 2;
            m_tfSettingCntr.localPosition = v3SetCntrPos;
        }

        m_v3SetCntrHidePos = v3SetCntrPos;
        // Example: a hidden x of 480 gives a shown x of 380; z is forced to 0 for the shown
        // position.
        m_v3SetCntrShowPos = new Vector3(m_v3SetCntrHidePos.x - DEF_SETTING_PANEL_WIDTH, m_v3SetCntrHidePos.y, 0);

        // for home arrow bubble tip
        UIEventListener.Get(OK2_GlobalResource.Instance.FortMgr.m_scrBtn.gameObject).onPress += onScrBtnPressFirst;
        UIEventListener.Get(m_btnBetAdd.gameObject).onPress += onScrBtnPressFirst;
        UIEventListener.Get(m_btnBetMinus.gameObject).onPress += onScrBtnPressFirst;
        UIEventListener.Get(m_btnSetting.gameObject).onPress += onScrBtnPressFirst;

        // for 1st shoot long pass
        List<OK2_FortCtrl> vecFort = OK2_GlobalResource.Instance.FortMgr.m_vecFort;
        for (int i = 0, iCount = vecFort.Count; i < iCount; ++i)
        {
            UIEventListener.Get(vecFort[i].m_btnBarrel.gameObject).onPress += onScrBtnPressFirst;
        }

        // Unity stops per-frame messages to a disabled component. The button handlers wired above
        // are held by the buttons' listeners, so they still fire.
        this.enabled = false;
    }


    public void init()
    {
        // The DISABLE layout locks the bet, shoot, settings and home buttons.
        setStatus( Status.DISABLE );
    }

    public void clear()
    {
    }

    public void OnDestroy()
    {
        m_goUsrCtrlCntr = null;
        m_goArrowTip = null;
        m_btnBetAdd = null;
        m_btnBetMinus = null;
        m_btnShootL = null;
        m_btnShootR = null;
        m_aniRemindL = null;
        m_aniRemindR = null;

        m_goSettingCntr = null;
        m_btnSetting = null;
        m_btnHome = null;
        m_btnInfo = null;
        m_btnSpeakerOn = null;
        m_btnSpeakerOff = null;
        m_btnGameHistory = null;
        m_btnAutoOff = null;
        m_btnAutoOn = null;

        m_ShootCDTimer = null;

        m_tfCntr = null;
        m_tfSettingCntr = null;
        m_cbShoot = null;
        m_InfoBtnClickedCB = null;
        m_HomeBtnClickedCB = null;
    }

    public void setPosition(Vector3 v3Pos)
    {
        // Only x is kept: the container is always placed at local y 0 and z 0.
        v3Pos.y = 0;
        v3Pos.z = 0;
        m_tfCntr.localPosition = v3Pos;
    }

    public void setStatus(Status stu)
    {
        // Defaults used by DISABLE and by any group a case leaves alone: bet and shoot are
        // disabled with visibility unchanged, settings and home are disabled but shown.
        BtnStu nBetChgStu = BtnStu.ENABLE_FALSE__VISIBLE_IGNORE;
        BtnStu nShootStu = BtnStu.ENABLE_FALSE__VISIBLE_IGNORE;
        BtnStu nSettingStu = BtnStu.ENABLE_FALSE__VISIBLE_TRUE;
        BtnStu nHomeStu = BtnStu.ENABLE_FALSE__VISIBLE_TRUE;
        switch (stu)
        {
            case Status.DISABLE:
                break;
            case Status.MAIN_GAME_NORMAL:
                nBetChgStu = BtnStu.ENABLE_TRUE__VISIBLE_TRUE;
                nShootStu = BtnStu.ENABLE_FALSE__VISIBLE_FALSE;
                nSettingStu = BtnStu.ENABLE_TRUE__VISIBLE_TRUE;
                nHomeStu = BtnStu.ENABLE_TRUE__VISIBLE_TRUE;
                break;
            // SPECIAL_SHOOT:
            case Status.SPECIAL_SHOOT:
                nBetChgStu = BtnStu.ENABLE_FALSE__VISIBLE_FALSE;
                nShootStu = BtnStu.ENABLE_TRUE__VISIBLE_TRUE;
                nSettingStu = BtnStu.ENABLE_TRUE__VISIBLE_TRUE;
                break;
            // SPECIAL_SHOOT_DISABLE:
            case Status.SPECIAL_SHOOT_DISABLE:
                nBetChgStu = BtnStu.ENABLE_FALSE__VISIBLE_FALSE;
                nShootStu = BtnStu.ENABLE_FALSE__VISIBLE_TRUE;
                nSettingStu = BtnStu.ENABLE_TRUE__VISIBLE_TRUE;
                break;
            // CHANGE_STAGE / FIRE_LOCK
            case Status.CHANGE_STAGE:
                nBetChgStu = BtnStu.ENABLE_TRUE__VISIBLE_TRUE;
                nShootStu = BtnStu.ENABLE_FALSE__VISIBLE_FALSE;
                nSettingStu = BtnStu.ENABLE_TRUE__VISIBLE_TRUE;
                nHomeStu = BtnStu.ENABLE_TRUE__VISIBLE_TRUE;
                break;
            // Only settings is enabled. Bet and shoot remain disabled with their visibility
            // unchanged.
            case Status.FIRE_LOCK:
                nSettingStu = BtnStu.ENABLE_TRUE__VISIBLE_TRUE;
                break;
        }

        // Both bet buttons share one state and both shoot buttons another. _setBtnStu sets the
        // reminder animations on each shoot call, so after the second call they match m_btnShootR.
        _setBtnStu(m_btnBetAdd, nBetChgStu);
        _setBtnStu(m_btnBetMinus, nBetChgStu);
        _setBtnStu(m_btnShootL, nShootStu);
        _setBtnStu(m_btnShootR, nShootStu);
        _setBtnStu(m_btnSetting, nSettingStu);
        _setBtnStu(m_btnHome, nHomeStu);
    }

    public void SetHomeBtnClickedCB(HomeBtnClickedCB cb)
    {
        m_HomeBtnClickedCB = cb;
    }

    public void SetInfoBtnClickedCB(InfoBtnClickedCB cb)
    {
        m_InfoBtnClickedCB = cb;
    }

    //--------

    private void _setBtnStu(UIButton btn, BtnStu btnStu)
    {
        switch (btnStu)
        {
            case BtnStu.ENABLE_IGNORE__VISIBLE_TRUE:
                btn.gameObject.SetActive(true);
                break;
            case BtnStu.ENABLE_FALSE__VISIBLE_IGNORE:
                btn.isEnabled = false;
                break;
            case BtnStu.ENABLE_FALSE__VISIBLE_TRUE:
                btn.isEnabled = false;
                btn.gameObject.SetActive(true);
                break;
            case BtnStu.ENABLE_TRUE__VISIBLE_TRUE:
                btn.isEnabled = true;
                btn.gameObject.SetActive(true);
                break;
            case BtnStu.ENABLE_FALSE__VISIBLE_FALSE:
                btn.isEnabled = false;
                btn.gameObject.SetActive(false);
                break;
        }

        // for arrow
        if (btn == m_btnShootL || btn == m_btnShootR)
        {
            bool bActive = btn.isEnabled;
            m_aniRemindL.gameObject.SetActive(bActive);
            m_aniRemindR.gameObject.SetActive(bActive);
            if (bActive)
            {
                m_aniRemindL.ResetToBeginning(false);
                m_aniRemindR.ResetToBeginning(false);
            }
        }
    }

    private void _chgBet(bool bAdd)
    {
        // The bet steps through the theme's bet list, wrapping at both ends; an empty list leaves
        // the bet unchanged and plays no sound.
        List<int> vecBetRange = OK2_GameData.Instance.m_sThemeSetting.m_vecCreditBetRange;
        if (vecBetRange.Count==0)
        {
            return;
        }
        int index = vecBetRange.IndexOf(OK2_GlobalResource.Instance.FortMgr.myFort.Bet);
        // Adding Count keeps the index non-negative before the modulo, since C# % keeps the sign.
        // Example with 5 bets and the current bet at index 0: 0 + 5 = 5, minus gives 4 and 4 % 5 =
        // 4, the last bet. If the current bet is not in the list, IndexOf gives -1, so add lands
        // on index 0 and minus on index 3.
        index += vecBetRange.Count;
        int nNewBetIndex = bAdd ? ++index : --index;
        int nNewBetIndexRound = nNewBetIndex % vecBetRange.Count;
        int bet = vecBetRange[nNewBetIndexRound];

        // Change bet
        OK2_GlobalResource.Instance.FortMgr.myFort.Bet = bet;

        // sound
        if (nNewBetIndexRound == vecBetRange.Count-1)
        {
            OK2_GlobalResource.Instance.SndMgr.Play(
                OK2_GlobalResource.Instance.SndMgr.SE_BET_MAX, false, 4, -0.25f);
        }
        else
        {
            OK2_GlobalResource.Instance.SndMgr.Play(
                OK2_GlobalResource.Instance.SndMgr.SE_BET_BTN);
        }

    }

    private void _setSound(bool bSoundOn)
    {
        // Audio is muted or unmuted only when a ClientNetwork instance exists, but the speaker
        // buttons are always swapped so exactly one of the pair is shown and enabled.
        if (ClientNetwork.IsInstanceExist())
        {
            lannelio.SoundManager.Instance().SetSoundMute(!bSoundOn);
            lannelio.SoundManager.Instance().SetMusicMute(!bSoundOn);
        }

        m_btnSpeakerOn.isEnabled = bSoundOn;
        m_btnSpeakerOn.gameObject.SetActive(bSoundOn);
        m_btnSpeakerOff.isEnabled = !bSoundOn;
        m_btnSpeakerOff.gameObject.SetActive(!bSoundOn);
    }

    /// <summary>
    /// Stores the flag on the fort manager and swaps the pair so only the button for the current
    /// mode is shown; the Off button appears while auto is off, and pressing it turns auto on.
    /// </summary>
    public void setAutoShoot(bool bAuto)
    {
        OK2_GlobalResource.Instance.FortMgr.AutoShoot = bAuto;
        m_btnAutoOn.isEnabled = bAuto;
        m_btnAutoOn.gameObject.SetActive(bAuto);
        m_btnAutoOff.isEnabled = !bAuto;
        m_btnAutoOff.gameObject.SetActive(!bAuto);
    }

    //-------- btn listener

    private void onScrBtnPressFirst(GameObject button, bool isPressed)
    {
        // The first press on any hooked control hides the tip and unhooks this handler from all of
        // them, so later presses skip it.
        m_goArrowTip.SetActive(false);

        UIEventListener.Get(OK2_GlobalResource.Instance.FortMgr.m_scrBtn.gameObject).onPress -= onScrBtnPressFirst;
        UIEventListener.Get(m_btnBetAdd.gameObject).onPress -= onScrBtnPressFirst;
        UIEventListener.Get(m_btnBetMinus.gameObject).onPress -= onScrBtnPressFirst;
        UIEventListener.Get(m_btnSetting.gameObject).onPress -= onScrBtnPressFirst;
        List<OK2_FortCtrl> vecFort = OK2_GlobalResource.Instance.FortMgr.m_vecFort;
        for (int i = 0, iCount = vecFort.Count; i < iCount; ++i)
        {
            UIEventListener.Get(vecFort[i].m_btnBarrel.gameObject).onPress -= onScrBtnPressFirst;
        }
    }

    public void _onBetAdd(GameObject button, bool isPressed)
    {
        if (isPressed)
        {
            _chgBet(true);
        }
    }

    public void _onBetMinus(GameObject button, bool isPressed)
    {
        if (isPressed)
        {
            _chgBet(false);
        }
    }

    public void _onShoot(GameObject button, bool isPressed)
    {
        // Presses with no callback set also leave the reminder animations running.
        if ((isPressed) && (m_cbShoot != null))
        {
            m_cbShoot();
            m_aniRemindL.gameObject.SetActive(false);
            m_aniRemindR.gameObject.SetActive(false);
        }
    }

    public void _onSetting(GameObject button, bool isPressed)
    {
        if (isPressed)
        {
            // The button's z rotation holds the panel's toggle state: near 180 degrees the press
            // shows the panel, otherwise it hides it, and the button is then turned a half turn.
            // Example: z = 180 shows the panel, and (180 + 180) % 360 gives 0; the next press sees
            // 0, hides the panel and turns it back to 180.
            GameObject goAni = button;
            Vector3 v3Setting = goAni.transform.localEulerAngles;
            if (Math.Abs(v3Setting.z) > 170.0f)
            {
                TweenPosition.Begin(m_goSettingCntr, DEF_SETTING_PANEL_SHOW_TIME, m_v3SetCntrShowPos);
            }
            else
            {
                TweenPosition.Begin(m_goSettingCntr, DEF_SETTING_PANEL_SHOW_TIME, m_v3SetCntrHidePos);
            }
            v3Setting.z = (v3Setting.z + 180.0f) % 360.0f;

            goAni.transform.localEulerAngles = v3Setting;

            // Other btn sound
            OK2_GlobalResource.Instance.SndMgr.Play(
                OK2_GlobalResource.Instance.SndMgr.SE_SETTING_BTN);
        }
    }

    public void _onHome(GameObject button, bool isPressed)
    {
        if (isPressed)
        {
            // Order: the owner's callback first, then the click sound if the sound manager and
            // clip exist, then the return to game selection when a ClientNetwork instance exists.
            if (m_HomeBtnClickedCB != null)
            {
                m_HomeBtnClickedCB();
            }

            if (lannelio.SoundManager.Instance() != null)
            {
                AudioClip clipBtnClicked = lannelio.SoundManager.Instance().GetSoundFromDic(IG_ResourceLoad.SOUND_SYSTEM_DEF_BTN_CLICKED);
                if (clipBtnClicked != null)
                {
                    lannelio.SoundManager.Instance().PlaySoundByOrder(clipBtnClicked, 0.0f);
                }
            }

            if (ClientNetwork.IsInstanceExist())
            {
                ClientNetwork.Instance.OnReturnSelectGame();
            }
        }
    }

    /// <summary>
    /// Bound to onClick in Awake, so it runs once per click with no isPressed check.
    /// </summary>
    public void _onInfo(GameObject button)
    {
        if (m_InfoBtnClickedCB != null)
        {
            m_InfoBtnClickedCB();
        } 
    }

    public void _onSpeakerOn(GameObject button, bool isPressed)
    {
        if (isPressed)
        {
            // The speaker-on button is visible while sound is on, so pressing it mutes;
            // _onSpeakerOff does the reverse.
            _setSound(false);
            BtnDebugConsoleHnd.Instance.onShowLog_1();
        }
    }

    public void _onSpeakerOff(GameObject button, bool isPressed)
    {
        if (isPressed)
        {
            _setSound(true);
            BtnDebugConsoleHnd.Instance.onShowLog_4();
        }
    }

    public void _onGameHistory(GameObject button)
    {
        if (s_Webview_open != null)
        {
            lannelio.SoundManager.Instance().PlaySoundByOrder(s_Webview_open);
        }
        // The open sound plays even in local mode, where this return then skips the webview.
        if (iG_cmdSender.Instance.isLocalMode == true) return;
        CallWebview.Instance.GameHistoryWebview();
    }

    public void _onAutoOff(GameObject button, bool isPressed)
    {
        if (isPressed)
        {
            setAutoShoot(true);
        }
    }

    public void _onAutoOn(GameObject button, bool isPressed)
    {
        if (isPressed)
        {
            setAutoShoot(false);
        }
    }

}
