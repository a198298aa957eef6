using System.Net;
using Bralefen.Types;
using lannelio;

/// <summary>
/// The login step: the buttons put the typed user here, DoStartLogin connects with it. A free-play
/// login goes to the free-play server that the version XML names, when it names one.
/// </summary>
public static class LoginStage
{
    public static string m_sUserName = string.Empty;
    public static string m_sPasswd = string.Empty;
    public static bool m_bFreePlayLogin = false;

    public static void DoStartLogin()
    {
        GameConfig_IG config = GameConfig_IG.instance;
        bool bFreePlayServer = m_bFreePlayLogin && config.m_sFreePlayServerIP.Length > 0;
        string sIP = bFreePlayServer ? config.m_sFreePlayServerIP : config.GetLoginServerIP();
        string sPort = bFreePlayServer ? config.m_sFreePlayServerPort : config.GetLoginServerPort();

        IPAddress address;
        if (!IPAddress.TryParse(sIP, out address))
        {
            address = Dns.GetHostAddresses(sIP)[0];
        }

        ConnectParameters paras = new ConnectParameters();
        paras.userName = m_sUserName;
        paras.password = m_sPasswd;
        paras.ipEndpoint = new IPEndPoint(address, int.Parse(sPort));

        ClientNetwork.Instance.DoLogin(paras, false);
    }

    /// <summary>
    /// Closes what is left of the last login, so the next one starts on a new connection.
    /// </summary>
    public static void Reset()
    {
        ClientNetwork.Instance.Disconnect();
    }
}
