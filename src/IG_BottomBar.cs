/*
 * Wires the lobby bottom bar's history and news buttons. The history button is disabled for
 * free-play logins; when pressed it plays the open sound and asks CallWebview to show the lobby
 * history page. The news button shows the news page with the loading indicator on and the close
 * button hidden. A coroutine then fetches the announcement text from the trace-log server and
 * fills the page. The loading indicator and close button are restored whether or not the request
 * succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using lannelio;

public class IG_BottomBar : MonoBehaviour
{
    [SerializeField]
    GameObject m_HistoryBtn;
    [SerializeField]
    GameObject m_NewsBtn;
    [SerializeField]
    GameObject m_NewsPage;
    [SerializeField]
    GameObject m_loading;

    System.Action HistoryClickedCB;
    System.Action NewsClickedCB;

    [SerializeField]
    AudioClip s_Webview_open;// 大廳開啟投注紀錄，開啟最新消息

    void Start()
    {
        m_HistoryBtn.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnHistoryBtn));
        // The free-play flag is read once in Start, so a later change to it does not update the
        // button.
        m_HistoryBtn.GetComponent<UIButton>().isEnabled = !LoginStage.m_bFreePlayLogin;
        m_NewsBtn.GetComponent<UIButton>().onClick.Add(new EventDelegate(OpenLobbyNews));
    }

    //---------------------------------
    //HistoryBtn
    private void OnHistoryBtn()
    {
        if (s_Webview_open != null)
        {
            lannelio.SoundManager.Instance().PlaySoundByOrder(s_Webview_open);
        }

        DebugConsole.Log("OnHistoryBtn");
        DebugConsole.Log("CallWebview.Instance : " + CallWebview.Instance);
        CallWebview.Instance.LobbyHistoryWebview();
    }

    //---------------------------------
    //NewsBtn
    private void OpenLobbyNews()
    {
        if (s_Webview_open != null)
        {
            lannelio.SoundManager.Instance().PlaySoundByOrder(s_Webview_open);
        }

        // The close button stays hidden until _AskSystemNotice finishes, so the page offers no
        // close button mid-request.
        m_NewsPage.GetComponent<NewsPageControl>().SetCloseBtnActive(false);
        m_loading.SetActive(true);
        m_NewsPage.SetActive(true);
        StartCoroutine(_AskSystemNotice());
    }

    IEnumerator _AskSystemNotice()
    {
        string TraceLogPort = lannelio.GameConfig_IG.instance.GetTraceLogPort();
        string TraceLogIP = lannelio.GameConfig_IG.instance.GetTraceLogIP();
        string WebProtocol = (TraceLogPort == "443") ? "https" : "http";

        string sUrl = WebProtocol + "://"
                                + TraceLogIP + ":"
                                + TraceLogPort
                                + "/IGTrace/Announce.ashx";

        WWW www = new WWW(sUrl);
        yield return www;

        // On an error the page keeps its previous grid content; only the loading indicator and
        // close button are reset.
        if (www.error == null)
        {
            m_NewsPage.GetComponent<NewsPageControl>().SetGridContent(www.text);
        }

        www.Dispose();
        m_loading.SetActive(false);
        m_NewsPage.GetComponent<NewsPageControl>().SetCloseBtnActive(true);
    }
}
