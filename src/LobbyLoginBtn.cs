/*
 * Handles the lobby login button. A click does nothing until the version check has succeeded, and
 * the static flag m_bLoginBtnClick then blocks repeat clicks until OnLoginFinished clears it. The
 * typed user name may get a prefix. Login then cuts both values to length, stores them on
 * LoginStage, starts the login, and shows the LobbyLoading overlay. A screen-sleep lock is pushed
 * in Login and popped in the finish callback.
 */
using UnityEngine;
using lannelio;

public class LobbyLoginBtn : MonoBehaviour
{
    public GameObject m_UserIDLabel; // UI Lable 物件
    public GameObject m_PasswdIDInput; // UI Input 物件
    /// <summary>
    /// Static and reset in Start, so a new button in a new scene starts unlocked.
    /// </summary>
    public static bool m_bLoginBtnClick = false;

    // Use this for initialization
    void Start()
    {
        m_bLoginBtnClick = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClick()
    {
        if (CheckVersion.m_bCheckVersionSuccess) // 必須先執行CheckVersion，不然按login沒反應
        {
            Debug.Log("Clicked Login Button.");
            // 防止飄遊戲先按Login
            if (m_bLoginBtnClick)
            {
                DebugConsole.Log("Btn Lock", Color.green);
                return;
            }

            m_bLoginBtnClick = true;

            UILabel _lbUserName = m_UserIDLabel.GetComponent<UILabel>();
            UIInput _iiPasswd = m_PasswdIDInput.GetComponent<UIInput>();

            string _sUserName = _lbUserName.text;
            // Special login mode. For example, "0912" becomes "sc_60912" and "912" becomes
            // "sc_8912". An empty name is left as is.
            if (GameConfig_IG.instance.GetSpecialLoginFlag() == 1)
            {
                if (_sUserName.Length > 0)
                {
                    if (_sUserName.Substring(0, 1) == "0")
                    {
                        _sUserName = "sc_6" + _sUserName;
                    }
                    else
                    {
                        _sUserName = "sc_8" + _sUserName;
                    }
                }            
            }

            Login(_sUserName, _iiPasswd.text);
        }
    }

    public void Login(string sUserName, string sPasswd)
    {
        iG_ScreenSleepCtrl.Instance.PushScreenLockPrevent();
        // The callback is added on every Login call; it is what releases the click lock and pops
        // the screen lock.
        ClientNetwork.Instance.m_handleLoginFinishedCB += new ClientNetwork.HandleLoginFinishedCB(OnLoginFinished);

        // The cut comes after any prefix, so the prefix counts: "sc_8" plus an 18-character name
        // is 22 characters and is cut to 20.
        if (sUserName.Length > 20) // 限制最多長20字
            sUserName = sUserName.Substring(0, 20);

        if (sPasswd.Length > 15) // 限制最多長15 bytes
            sPasswd = sPasswd.Substring(0, 15);

        LoginStage.m_sUserName = sUserName;
        LoginStage.m_sPasswd = sPasswd;
        LoginStage.m_bFreePlayLogin = false;

        LoginStage.DoStartLogin();

        LobbyLoading.SetEnable(true);

        GameEngine.Instance().SetDebugMode(true);
    }

    void OnLoginFinished(bool bLoginSuccess)
    {
        iG_ScreenSleepCtrl.Instance.PopScreenLockPrevent();
        // The lock is released whether or not the login succeeded, so the user can try again.
        m_bLoginBtnClick = false;
        DebugConsole.Log("Btn UnLock", Color.green);
    }
}
