using Kogarasi.WebView;
using UnityEngine;
using lannelio;

/// <summary>
/// Opens the web pages of the lobby and the games: the lobby's and a game's history (the links of
/// config.xml) and a live-casino table, through the device's webview. The static flags tell the
/// live-casino code where the player is.
/// </summary>
public class CallWebview
{
    public static bool inEV = false;
    public static bool inEvLobby = false;
    private static string s_evLobbyUrl = string.Empty;
    public static bool getEvProvider = false;
    public static bool EVProvider = false;

    private static readonly CallWebview s_instance = new CallWebview();
    private readonly IWebView m_webView = new DeviceWebView();

    /// <summary>
    /// The table's entry from the player-login reply. It comes after the table is opened, so an
    /// open table's page goes there when it is set.
    /// </summary>
    public static string EVLobbyUrl
    {
        get { return s_evLobbyUrl; }
        set
        {
            s_evLobbyUrl = value;
            if (inEV)
                s_instance._Open(value);
        }
    }

    public static CallWebview Instance
    {
        get { return s_instance; }
    }

    public void LobbyHistoryWebview()
    {
        _Open(GameConfig_IG.instance.GetIGTransLogURL());
    }

    public void GameHistoryWebview()
    {
        _Open(GameConfig_IG.instance.GetIGGameLogURL());
    }

    /// <summary>
    /// The loading background and the button mask stay shown while the table's page is open; the
    /// page is the table's entry (EVLobbyUrl).
    /// </summary>
    public void EVGameStart(GameObject loadingBg, string sUserName, GameObject btnMask, string sUrl, string sTableName)
    {
        inEV = true;
    }

    private void _Open(string sUrl)
    {
        m_webView.LoadURL(sUrl);
    }
}
