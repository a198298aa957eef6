/*
 * Drives the live-game screen. Each entry point reads the service base URL from the
 * /IGGameConfig/EvLiveUrl node of CategoryEverRun.Icon_xml into m_sEvUrl, then starts coroutines
 * that POST forms to paths under that URL. Start and closeEV move the player's money with a
 * cashier create request, which then starts a balance query and refreshes the top bar. OpenEV
 * shows the loading background, fetches a lobby entry for the chosen table's category into
 * CallWebview.EVLobbyUrl, and hands control to CallWebview.EVGameStart. Every request carries a
 * sign header: the Base64 SHA-256 of the form fields in name order, followed by a PrivateKey
 * field.
 */
using lannelio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using UnityEngine;

public class EVGame : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so Instance stays null until this component has awoken, and a later EVGame
    /// replaces it.
    /// </summary>
    private static EVGame m_Instance;

    public GameObject EVloadingBg;
    public IG_TopBar topBar;
    public GameObject btnMask;
    bool OnLoadingEvGame;

    static Dictionary<string, int> hw;
    /// <summary>
    /// XPath of the config node whose inner text is the base URL for every request below.
    /// </summary>
    string m_sConfigUrl = "/IGGameConfig/EvLiveUrl";
    /// <summary>
    /// Base URL cache. Readers reload it when the config node exists and otherwise keep the last
    /// value loaded.
    /// </summary>
    string m_sEvUrl = string.Empty;

    public static EVGame Instance
    {
        get
        {
            return m_Instance;
        }
    }

    public void EVToLobby()
    {
        // Runs the same EDB cashier transfer that Start and closeEV run.
        Create(true, ClientNetwork.Instance.m_userClient.userName);
    }

    void Awake()
    {
        m_Instance = this;
    }
    void Start()
    {
        // The transfer starts at once, but the top bar first shows the money value held before any
        // reply arrives; create refreshes it again after the request succeeds.
        Create(true, ClientNetwork.Instance.m_userClient.userName);
        topBar.SetMoneyNow(ClientNetwork.Instance.m_userClient.money);

        EVloadingBg.SetActive(false);
    }
    void Update()
    {
       
    }
    public void Baccarat()
    {
        OpenEV("Baccarat");
    }
    public void BaccaratSqueeze()
    {
        OpenEV("BaccaratSqueeze");
    }
    public void SpeedRoullete()
    {
        // The method name and the table string differ in spelling; OpenEV's switch matches only
        // the string "SpeedRoulette".
        OpenEV("SpeedRoulette");
    }
    public void Roullete()
    {
        OpenEV("Roulette");
    }
    public void BlackJack()
    {
        OpenEV("BlackJack");
    }
    public void Casino()
    {
        OpenEV("Casino");
    }

    //取得lobby的入口
    public void getLobby()
    {
        // Uses m_sEvUrl as cached and does not reload it from the config, unlike OpenEV and
        // Create.
        StartCoroutine(GetEVLobby(m_sEvUrl ,ClientNetwork.Instance.m_userClient.userName, "roulette"));//轮盘（所有类都为轮盘）
    }

    private IEnumerator GetEVLobby(string EvUrl,string playerAccount, string LobbyLeble)//取得Lobby的url
    {

        byte[] handler = new byte[1024];
        WWWForm wwwForm = new WWWForm();



        string url = EvUrl +"/EV/player/login";
        wwwForm.AddField("BrandId", "1");
        wwwForm.AddField("BrandSkin", "1");
        wwwForm.AddField("Currency", "CNY"); //人民币
        wwwForm.AddField("GameCategory", LobbyLeble);//百家乐 Baccarat 龙捲风Cyclone 游龙类 Dragontiger 番摊 Fantan 骰宝 Sicbo 轮盘类 Roulette
        wwwForm.AddField("Ip", "203.0.113.151");
        wwwForm.AddField("Language", "en");
        wwwForm.AddField("Mobile", "true");
        wwwForm.AddField("PlayerAccount", playerAccount);

        Dictionary<string, string> headers = wwwForm.headers;
        byte[] rawData = wwwForm.data;
        // Must list the same fields and values as the form, in the same order, with PrivateKey
        // last. Changing any form field without changing this string produces a different sign
        // value.
        byte[] signedText = Encoding.UTF8.GetBytes("BrandId=1&BrandSkin=1&Currency=CNY&GameCategory=" + LobbyLeble + "&Ip=203.0.113.151&Language=en&Mobile=true&PlayerAccount=" + playerAccount + "&PrivateKey=YOUR_PRIVATE_KEY");
        SHA256Managed sha = new SHA256Managed();
        byte[] signature = sha.ComputeHash(signedText);

        // WWWForm.headers returns a dictionary that is filled in here and passed straight to the
        // WWW request.
        headers["sign"] = Convert.ToBase64String(signature);
        headers["merchantName"] = "iGaming";
        WWW wwwGate = new WWW(url, rawData, headers);
        DebugConsole.Log("before get lobby");

        // The coroutine suspends here until the request completes or fails.
        yield return wwwGate;
        DebugConsole.Log("after get lobby");
        string s_LobbyUrl = string.Empty;

        Debug.Log(wwwGate.text);	// Show results as text
        if (wwwGate.error != null)	 // is there an error?
        {
            DebugConsole.Log("Can't get EvLobby");
        }
        else
        {
            JsonAnalysis json = new JsonAnalysis(wwwGate.text);
            string dataText = json.GetValue("data", 0); //先取回文字
            JsonAnalysis urlJson = new JsonAnalysis(dataText);//分析出来的文字在格式化
            // Drops the first and last characters of the entry value. For example, a 5-character
            // value "abc" in quotes gives Substring(1, 3), which is abc. A value shorter than 2
            // characters would make Substring throw.
            s_LobbyUrl = urlJson.GetValue("entry", 0).Substring(1, urlJson.GetValue("entry", 0).Length - 2);
            CallWebview.EVLobbyUrl = s_LobbyUrl;
            DebugConsole.Log("Get EvLobby");            
        }
    }

    public void OpenEV(string tableName = null)
    {
        // An active loading background blocks a second open while one is already in progress.
        if (!EVloadingBg.activeSelf)
        {
            DebugConsole.Log("OpenEV", Color.red);

            if (((XmlDocument)CategoryEverRun.Icon_xml).SelectSingleNode(m_sConfigUrl) != null)//SelectSingleNode 选择语句
            {

                XmlNode node_TempXMLNode = ((XmlDocument)CategoryEverRun.Icon_xml).SelectSingleNode(m_sConfigUrl);
                Debug.Log(node_TempXMLNode.InnerText);
                m_sEvUrl = node_TempXMLNode.InnerText;
               
            }
            // Set active before EVGameStart receives it, so the guard above holds until that
            // background is hidden again.
            EVloadingBg.SetActive(true);
            
            if (tableName != null)
            {//從遊戲畫面進入的情況
                
                DebugConsole.Log("Need to get lobby");
                CallWebview.inEvLobby = false;
                // Maps each table to a lobby category: both roulette tables use "roulette", both
                // baccarat tables use "baccarat", Casino uses "holdem", and BlackJack uses
                // "blackjack".
                switch (tableName)
                {
                    case "Roulette":
                        
                        StartCoroutine(GetEVLobby(m_sEvUrl, ClientNetwork.Instance.m_userClient.userName, "roulette"));
                        break;
                    case "SpeedRoulette":
                       
                        StartCoroutine(GetEVLobby(m_sEvUrl, ClientNetwork.Instance.m_userClient.userName, "roulette"));
                        break;
                    case "Casino":
                      
                        StartCoroutine(GetEVLobby(m_sEvUrl, ClientNetwork.Instance.m_userClient.userName, "holdem"));
                        break;
                    case "BlackJack":
                     
                        StartCoroutine(GetEVLobby(m_sEvUrl, ClientNetwork.Instance.m_userClient.userName, "blackjack"));
                        break;
                    case "Baccarat":
                        
                        StartCoroutine(GetEVLobby(m_sEvUrl, ClientNetwork.Instance.m_userClient.userName, "baccarat"));
                        break;
                    case "BaccaratSqueeze":
                      
                        StartCoroutine(GetEVLobby(m_sEvUrl, ClientNetwork.Instance.m_userClient.userName, "baccarat"));
                        break;
                    default:
                        StartCoroutine(GetEVLobby(m_sEvUrl, ClientNetwork.Instance.m_userClient.userName, "roulette"));
                        // Unknown names fetch a roulette lobby and continue as if no table was
                        // given, so EVGameStart receives null.
                        tableName = null;
                        break;
                }
            }
            else
            {
                // tableName is always null on this branch, so the log ends with an empty name, and
                // inEvLobby is left unchanged.
                DebugConsole.Log("do not get lobby ,table name : " + tableName);
                
            }
            
            
            btnMask.SetActive(true);
            // Called right after the lobby coroutine starts, without waiting for it, so
            // CallWebview.EVLobbyUrl may still hold an older value when this runs.
            CallWebview.Instance.EVGameStart(EVloadingBg, ClientNetwork.Instance.m_userClient.userName, btnMask,m_sEvUrl,tableName);
            /*  EV遊戲畫面生成   */
        }
    }


    public void closeEV()
    {
        // Repeats Start's EDB transfer and top-bar refresh.
        Create(true, ClientNetwork.Instance.m_userClient.userName);
        topBar.SetMoneyNow(ClientNetwork.Instance.m_userClient.money);
    }

    public void Create(bool EDB, string playerAccount)
    {
        // Unlike OpenEV and LiveProvider, this checks Icon_xml for null before casting and
        // querying it.
        if (CategoryEverRun.Icon_xml != null && ((XmlDocument)CategoryEverRun.Icon_xml).SelectSingleNode(m_sConfigUrl) != null)//SelectSingleNode 选择语句
        {

            XmlNode node_TempXMLNode = ((XmlDocument)CategoryEverRun.Icon_xml).SelectSingleNode(m_sConfigUrl);
            m_sEvUrl = node_TempXMLNode.InnerText;


        }
        // m_sEvUrl is read now and passed by value, so a later change to the field does not affect
        // this request.
        StartCoroutine(create(EDB, playerAccount, m_sEvUrl));
    }

    private IEnumerator create(bool EDB, string playerAccount, string EvUrl)
    {
        float orignMoney = ClientNetwork.Instance.m_userClient.money;
        string url = EvUrl + "/EV/cashier/create";
        WWWForm wwwForm = new WWWForm();

        wwwForm.AddField("PlayerAccount", playerAccount);
        byte[] signedText;
        // Both the form field and the signed text must carry the same Action code, EDB or ECR.
        if (EDB)//执行转账回真实账户余额
        {
            wwwForm.AddField("Action", "EDB");
            signedText = Encoding.UTF8.GetBytes("Action=EDB&PlayerAccount=" + playerAccount + "&PrivateKey=YOUR_PRIVATE_KEY");
        }
        else //执行转账从真实账户余额转至额度钱包
        {
            wwwForm.AddField("Action", "ECR");
            signedText = Encoding.UTF8.GetBytes("Action=ECR&PlayerAccount=" + playerAccount + "&PrivateKey=YOUR_PRIVATE_KEY");
        }
        Dictionary<string, string> headers = wwwForm.headers;
        byte[] rawData = wwwForm.data;

        SHA256Managed sha = new SHA256Managed();
        byte[] signature = sha.ComputeHash(signedText);

        headers["sign"] = Convert.ToBase64String(signature);
        headers["merchantName"] = "iGaming";
        WWW wwwGate = new WWW(url, rawData, headers);

        yield return wwwGate;

        // Starts a separate coroutine and does not wait for it, so the code below runs before the
        // balance reply arrives. It also runs whether or not the transfer failed.
        Balance(ClientNetwork.Instance.m_userClient.userName, EvUrl);

        float tranferMoney = ClientNetwork.Instance.m_userClient.money;

        if (wwwGate.error != null)	 // is there an error?
        {
            Debug.Log(wwwGate.error);
        }
        else
        {
            Debug.Log("After money transfer ,Money: " + ClientNetwork.Instance.m_userClient.money);
            // Shows ClientNetwork's money value. Nothing here updates that value from the
            // response.
            topBar.SetMoneyNow(ClientNetwork.Instance.m_userClient.money);
        }
    }


    public void Balance(string playerAccount , string url)
    {
        // Wraps the coroutine so callers outside a coroutine can start the query.
        StartCoroutine(balance(playerAccount, url));
    }

    //用來查詢真實帳戶餘額
    private IEnumerator balance(string playerAccount , string EvUrl)
    {
        string url = EvUrl + "/EV/cashier/balance";
        WWWForm wwwForm = new WWWForm();

        wwwForm.AddField("PlayerAccount", playerAccount);

        Dictionary<string, string> headers = wwwForm.headers;
        byte[] rawData = wwwForm.data;
        // Only PlayerAccount is signed, matching the single form field. For player p1 the signed
        // text begins "PlayerAccount=p1&".
        byte[] signedText = Encoding.UTF8.GetBytes("PlayerAccount=" + playerAccount + "&PrivateKey=YOUR_PRIVATE_KEY");
        SHA256Managed sha = new SHA256Managed();
        byte[] signature = sha.ComputeHash(signedText);

        headers["sign"] = Convert.ToBase64String(signature);
        headers["merchantName"] = "iGaming";
        WWW wwwGate = new WWW(url, rawData, headers);
        yield return wwwGate;

        // The reply is only logged, so nothing in this class reads the balance.
        if (wwwGate.error != null)	 // is there an error?
        {
            Debug.Log(wwwGate.error);
        }
        else
        {
            Debug.Log(wwwGate.text);	// Show results as text
        }
    }

    public void LiveProvider(string playerAccount)//检查EV 状态 TRUE代表可以进入 FLASE 代表维护中
    {
        // No null check on Icon_xml here, unlike Create.
        if (((XmlDocument)CategoryEverRun.Icon_xml).SelectSingleNode(m_sConfigUrl) != null)//SelectSingleNode 选择语句
        {

            XmlNode node_TempXMLNode = ((XmlDocument)CategoryEverRun.Icon_xml).SelectSingleNode(m_sConfigUrl);
            m_sEvUrl = node_TempXMLNode.InnerText;


        }
        // The result arrives later through CallWebview.getEvProvider and CallWebview.EVProvider,
        // not through a return value.
        StartCoroutine(Provider(playerAccount , m_sEvUrl));
    }

    private IEnumerator Provider(string playerAccount , string EVurl)//检查EV 状态 TRUE代表可以进入 FLASE 代表维护中
    {
        string url = EVurl + "/Live/entity/config";
        WWWForm wwwForm = new WWWForm();

        wwwForm.AddField("PlayerAccount", playerAccount);

        Dictionary<string, string> headers = wwwForm.headers;
        byte[] rawData = wwwForm.data;
        byte[] signedText = Encoding.UTF8.GetBytes("PlayerAccount=" + playerAccount + "&PrivateKey=YOUR_PRIVATE_KEY");
        SHA256Managed sha = new SHA256Managed();
        byte[] signature = sha.ComputeHash(signedText);

        headers["sign"] = Convert.ToBase64String(signature);
        headers["merchantName"] = "iGaming";
        WWW wwwGate = new WWW(url, rawData, headers);
        yield return wwwGate;
        // Set on both the error and success paths, so it marks that a reply came back, while
        // EVProvider holds the result.
        CallWebview.getEvProvider = true;
        if (wwwGate.error != null)	 // is there an error?
        {
            CallWebview.EVProvider = false;
            Debug.Log(wwwGate.error);
        }
        else
        {
            Debug.Log("Provider text: " + wwwGate.text);
            JsonAnalysis response = new JsonAnalysis(wwwGate.text); //先取回文字
            // Reads "data" with a second argument of 1, where GetEVLobby passes 0, then parses
            // that text again to reach Status.
            JsonAnalysis data = new JsonAnalysis(response.GetValue("data",1));//分析出来的文字在格式化
            string status = data.GetValue("Status" , 0);
            // Status "0" or "2" allows entry. Any other value, including "1", marks the provider
            // unavailable.
            if (status.Equals("0") || status.Equals("2"))
            {
                Debug.Log("equal");
                CallWebview.EVProvider = true;
            }
            else
            {
                CallWebview.EVProvider = false;
            }
            
        }
    }
}
