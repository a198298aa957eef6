using UnityEngine;
using lannelio;

/// <summary>
/// Opens the web pages of the lobby and the games: the lobby's and a game's history (the links of
/// config.xml) and a live-casino table. A webview is a device; this one logs the page it would
/// open. The static flags tell the live-casino code where the player is.
/// </summary>
public class CallWebview
{
    public static bool inEV = false;
    public static bool inEvLobby = false;
    public static string EVLobbyUrl = string.Empty;
    public static bool getEvProvider = false;
    public static bool EVProvider = false;

    private static readonly CallWebview s_instance = new CallWebview();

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
    /// The loading background and the button mask stay shown while the table's page is open.
    /// </summary>
    public void EVGameStart(GameObject loadingBg, string sUserName, GameObject btnMask, string sUrl, string sTableName)
    {
        inEV = true;
        _Open(sUrl);
    }

    private void _Open(string sUrl)
    {
        Debug.Log("Webview open " + sUrl);
    }
}
