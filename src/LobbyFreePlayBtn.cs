/*
 * After a successful version check, a click takes the shared login lock, builds a free-play
 * account URL from area name, device type and the Android device serial, downloads an account and
 * password, and logs in through LoginStage. The lock is released when the download fails or when
 * the login-finished callback runs.
 */
using System;
using System.Collections;
using System.Xml;
using lannelio;
using UnityEngine;

public class LobbyFreePlayBtn : MonoBehaviour
{
    private XmlDocument Icon_xml = null;
    string m_sDeviceType = string.Empty;
    string m_sDeviceS = string.Empty;
    string m_sAreaName = string.Empty;
    string GetAccountUrl = string.Empty;

    public  static string LoginFreePlayServer = string.Empty;
    // Use this for initialization
    void Start()
    {
        m_sDeviceType = "Android";
    }

    private void OnClick()
    {
        if (CheckVersion.m_bCheckVersionSuccess)
        {
            // Shared with the normal login button, so only one login request runs at a time.
            if (LobbyLoginBtn.m_bLoginBtnClick)
            {
                DebugConsole.Log("Btn Lock", Color.green);
                return;
            }
            LobbyLoginBtn.m_bLoginBtnClick = true;
            m_sAreaName = CheckVersion.GetAreaName();
            // The UUID value is left empty here; GetDeviceS appends the device serial before the
            // request starts.
            GetAccountUrl = GameConfig_IG.instance.m_sFreePlayUrl + "/PlatformWeb/GetFreePlayAccount.ashx?Logo=" + m_sAreaName + "&Device=" + m_sDeviceType + "&UUID=";
            
            GetDeviceS();
        }
    }

    private void GetDeviceS()
    {
        try
        {
            AndroidJavaObject aj = new AndroidJavaObject("android.os.Build");
            if (aj != null)
            {
                m_sDeviceS = aj.GetStatic<string>("SERIAL");
            }
            GetAccountUrl = GetAccountUrl + m_sDeviceS;
            StartCoroutine(GetAccount());
        }
        catch (Exception)
        {

        }
    }

    IEnumerator GetAccount()
    {
        WWW www = new WWW(GetAccountUrl);
        yield return www;

        if (www.error != null)	 // is there an error?
        {
            DebugConsole.Log("Can't get Account");
            LobbyLoginBtn.m_bLoginBtnClick = false;
        }
        else
        {
            string txt = www.text;
            string[] sptxt = txt.Split('\n');//換行符號區分
            // Expects the account on the second line as "name;password": a body of
            // "header\nuser01;pw99" gives "user01" and "pw99".
            string[] sptxtAP = sptxt[1].Split(';');//符號“；”將帳號密碼區分出來成為陣列
            Login(sptxtAP[0], sptxtAP[1]);
        }
    }

    public void Login(string sUserName, string sPasswd)
    {
        iG_ScreenSleepCtrl.Instance.PushScreenLockPrevent();
        // Adds the handler on each call; OnLoginFinished pops the screen-sleep prevention pushed
        // just above.
        ClientNetwork.Instance.m_handleLoginFinishedCB += this.OnLoginFinished;

        // Longer values are cut: a 25-character name keeps its first 20 characters, a password
        // keeps its first 15.
        if (sUserName.Length > 20)
        {
            sUserName = sUserName.Substring(0, 20);
        }
        if (sPasswd.Length > 15)
        {
            sPasswd = sPasswd.Substring(0, 15);
        }

        LoginStage.m_sUserName = sUserName;
        LoginStage.m_sPasswd = sPasswd;
        LoginStage.m_bFreePlayLogin = true;

        LoginStage.DoStartLogin();
        LobbyLoading.SetEnable(true);
        GameEngine.Instance().SetDebugMode(true);

    }

    void OnLoginFinished(bool bLoginSuccess)
    {
        iG_ScreenSleepCtrl.Instance.PopScreenLockPrevent();
        LobbyLoginBtn.m_bLoginBtnClick = false;
        DebugConsole.Log("Btn UnLock", Color.green);
    }
}
