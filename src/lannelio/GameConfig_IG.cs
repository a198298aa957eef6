/*
 * Loads one XML configuration document for the game and offers typed lookups over it through a
 * single shared instance. The private constructor picks the file location for the running platform
 * and starts a WWW request. The caller must wait for that request to finish and then call
 * OnConfigLoaded, which parses the text into m_xml and disposes the request. Until a parse
 * succeeds, m_xml is an empty document, so each lookup finds no node and returns its built-in
 * default. Most getters run one XPath query under /GameConfig, and a few results can be overridden
 * through public fields or a random pick between two asset bundle server entries.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Globalization;

namespace lannelio
{
    //Game global setting
	public class GameConfig_IG
	{
        //ip for multi server assetbundle
        private int m_iAssetbundleIPRandNum = UnityEngine.Random.Range(0, 10)<5?0:1;

        //instance
        private static readonly GameConfig_IG s_instance = new GameConfig_IG();

        /// <summary>
        /// Created empty in the constructor and filled only by OnConfigLoaded; every getter reads
        /// from it, so values read before loading completes come from each getter's default.
        /// </summary>
        private XmlDocument m_xml;
        /// <summary>
        /// Public so the caller can poll isDone before calling OnConfigLoaded; it is disposed at
        /// the end of OnConfigLoaded and must not be used after that.
        /// </summary>
        public WWW xml_file;
        /// <summary>
        /// Runs once, from the static s_instance initializer, on first access to the class; it only
        /// starts the download and does not wait for it.
        /// </summary>
        private GameConfig_IG()
        {
            m_xml = new XmlDocument();
            string file;
            // Web player, editor and mobile all read config.xml from the streaming assets folder,
            // so these three branches build the same path.
            if (Application.isWebPlayer) //for webplayer
            {
                file = Application.streamingAssetsPath + "/config.xml";
            }
            else if (Application.isEditor) //for editor
            {
                file = Application.streamingAssetsPath + "/config.xml";
            }
            else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                file = Application.streamingAssetsPath + "/config.xml";
            }
            else//for stand alone, using file to load config.xml
            {
                // Standalone builds read config.xml from the folder that holds the data folder, so
                // the file can be edited beside the executable.
                file = Application.dataPath + "/../config.xml";
            }

            DebugConsole.Log("Load config.xml!");
            if (!Application.isWebPlayer && Application.platform != RuntimePlatform.Android)
            {
                xml_file = new WWW("file://" + file);
            }
            else
            {
                xml_file = new WWW(file);
            }
        }

        /// <summary>
        /// When non-empty, this replaces the IP returned by GetLoginServerIP, but only once the
        /// Login server entry and its IP element exist in the XML.
        /// </summary>
        public string m_sAnotherIP = string.Empty;

        /// <summary>
        /// The sentinel "NoAssigned" means no override; any other value, including an empty string,
        /// is returned by GetCategoryDefault in place of the XML value.
        /// </summary>
        public string m_sAssignedCategory = "NoAssigned";
        public string m_sFreePlayUrl = string.Empty;
        public string m_sFreePlayServerIP = string.Empty;
        public string m_sFreePlayServerPort = string.Empty;
        public string m_sGoogleUrl = string.Empty;
        public string m_sOnlyFreePlay = string.Empty;

        //get instance
        public static GameConfig_IG instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// Must be called only after xml_file.isDone is true: if the request is still running, the
        /// error branch runs, the request is disposed, and the config is never loaded.
        /// </summary>
        public void OnConfigLoaded()
        {
            if (xml_file.isDone && xml_file.error == null)
            {
                try
                {
                    string xml_text=xml_file.text;
                    // Cuts away everything before the root element, such as an XML declaration or
                    // leading bytes, so LoadXml starts at <GameConfig>; if that text is absent,
                    // IndexOf gives -1, Substring throws, and the catch logs the failure, leaving
                    // m_xml empty.
                    xml_text=xml_text.Substring(xml_text.IndexOf("<GameConfig>"));
                     
                    m_xml.LoadXml(xml_text);
                    DebugConsole.Log("load config.xml success.");
                }
                catch (Exception e)
                {
                    DebugConsole.LogError("config.xml parse fail: " + e.StackTrace);
                }
            }
            else
            {
                DebugConsole.LogWarning("config.xml read error![" + xml_file.error + "]");
            }

            // The request is released on every path, success or failure, so a later call to this
            // method would touch a disposed object.
            xml_file.Dispose();
        }

        /// <summary>
        /// Returns the live document, not a copy, so changes a caller makes to it are seen by every
        /// getter.
        /// </summary>
        public XmlDocument GetData(){ return m_xml; }

        /// <summary>
        /// Scans the elements named tag in document order and returns the first whose attribute
        /// attName equals attvalue exactly, or null when none match.
        /// </summary>
        private XmlNode findByAtt(XmlDocument xml, string tag, string attName, string attvalue)
        {
            XmlNode result = null;

            XmlNodeList serverlist = xml.GetElementsByTagName(tag);
            if (serverlist != null)
            {
                foreach (XmlNode ServerNode in serverlist)
                {
                    if (ServerNode.Attributes[attName].Value == attvalue)
                    {
                        result = ServerNode;
                        break;
                    }
                }
            }

            return result;
        }

        //////login
        // Login Server
        public string GetLoginServerIP()
        {
            if (m_xml == null)
            {
                return string.Empty;
            }

            // Selects the first Server element under the root whose Name attribute is Login; a
            // missing element, or a missing IP child, gives an empty string.
            XmlNode LoginServer = m_xml.SelectSingleNode("/GameConfig/Server[@Name='Login']");
            if (LoginServer == null)
            {
                return string.Empty;
            }

            XmlNode ip = LoginServer.SelectSingleNode("IP");
            if (ip == null)
            {
               return string.Empty;
            }

            string sIP = ip.InnerText;
            // The override applies after the XML lookups, so an empty-string return still means
            // the Login entry itself is missing.
            if (m_sAnotherIP.Length > 0)
            {
                sIP = m_sAnotherIP;
            }
            return sIP;
        }

        /// <summary>
        /// Reads the Port child of the same Login server entry; m_sAnotherIP does not affect the
        /// port.
        /// </summary>
        public string GetLoginServerPort()
        {
            if (m_xml == null)
            {
                return string.Empty;
            }

            XmlNode LoginServer = m_xml.SelectSingleNode("/GameConfig/Server[@Name='Login']");
            if (LoginServer == null)
            {
                return string.Empty;
            }

            XmlNode port = LoginServer.SelectSingleNode("Port");
            if (port == null)
            {
                return string.Empty;
            }

            return port.InnerText;
        }
        /// <summary>
        /// Returns the IGHelp link after renaming its IGHelp folder to the name from
        /// GameSetting.instance.GetIGHelpName(), which is called only when the node exists.
        /// </summary>
        public string GetIGHelpURL()
        {
            if (m_xml == null)
            {
                return string.Empty;
            }

            XmlNode LinkURL = m_xml.SelectSingleNode("/GameConfig/LinkURL");
            if (LinkURL == null)
            {
                return string.Empty;
            }

            XmlNode IGHelp = LinkURL.SelectSingleNode("IGHelp");
            if (IGHelp == null)
            {
                return string.Empty;
            }

            string sIP = IGHelp.InnerText;
            // Every occurrence of "IGHelp/" is replaced; for example, "a/IGHelp/b" with a help
            // name of Name becomes "a/Name/b", while text without that segment is returned
            // unchanged.
            sIP = sIP.Replace("IGHelp/", GameSetting.instance.GetIGHelpName() + "/");

            return sIP;
        }
        public string GetIGLogURL()
        {
            if (m_xml == null)
            {
                return string.Empty;
            }

            XmlNode LinkURL = m_xml.SelectSingleNode("/GameConfig/LinkURL");
            if (LinkURL == null)
            {
                return string.Empty;
            }

            XmlNode IGLog = LinkURL.SelectSingleNode("IGLog");
            if (IGLog == null)
            {
                return string.Empty;
            }

            string sIP = IGLog.InnerText;
            // Same rewrite as for the help link: each "IGLog/" becomes the name from
            // GameSetting.instance.GetIGLogName() followed by "/".
            sIP = sIP.Replace("IGLog/", GameSetting.instance.GetIGLogName() + "/");

            return sIP;
        }
        /// <summary>
        /// Returns the raw element text, not a bool; "0" is the default when there is no document
        /// or no isTrace element.
        /// </summary>
        public string GetIsTrace()
        {
            if (m_xml == null)
            {
                return "0";
            }
            XmlNode isTraceIP = m_xml.SelectSingleNode("/GameConfig/isTrace");
            if (isTraceIP == null)
            {
                return "0";
            }
            return isTraceIP.InnerText;
        }

        /// <summary>
        /// The four Debug getters read attributes of one /GameConfig/Debug element: value defaults
        /// to "0", while username, password and isLogin default to an empty string.
        /// </summary>
        public string GetDebugValue()
        {
            if (m_xml == null)
            {
                return "0";
            }
            XmlNode debug = m_xml.SelectSingleNode("/GameConfig/Debug");
            if (debug == null)
            {
                return "0";
            }

            // A missing attribute yields null from the indexer, so this check keeps the default
            // rather than reading .Value on null.
            if (debug.Attributes["value"] == null)
            {
                return "0";
            }
            return debug.Attributes["value"].Value;
        }

        public string GetDebugUserName()
        {
            if (m_xml == null)
            {
                return string.Empty;
            }
            XmlNode debug = m_xml.SelectSingleNode("/GameConfig/Debug");
            if (debug == null)
            {
                return string.Empty;
            }

            if (debug.Attributes["username"] == null)
            {
                return string.Empty;
            }
            return debug.Attributes["username"].Value;
        }

        public string GetDebugPassWord()
        {
            if (m_xml == null)
            {
                return string.Empty;
            }
            XmlNode debug = m_xml.SelectSingleNode("/GameConfig/Debug");
            if (debug == null)
            {
                return string.Empty;
            }

            if (debug.Attributes["password"] == null)
            {
                return string.Empty;
            }
            return debug.Attributes["password"].Value;
        }

        public string GetDebugIsLogin()
        {
            if (m_xml == null)
            {
                return string.Empty;
            }
            XmlNode debug = m_xml.SelectSingleNode("/GameConfig/Debug");
            if (debug == null)
            {
                return string.Empty;
            }

            if (debug.Attributes["isLogin"] == null)
            {
                return string.Empty;
            }
            return debug.Attributes["isLogin"].Value;
        }

        /// <summary>
        /// The trace log IP and port are separate child elements of TraceLog, and each defaults to
        /// empty on its own.
        /// </summary>
        public string GetTraceLogIP()
        {
            string sIP = string.Empty;
            if (m_xml != null)
            {
                XmlNode TraceLogIP = m_xml.SelectSingleNode("/GameConfig/TraceLog/IP");
                if (TraceLogIP != null)
                {
                    sIP = TraceLogIP.InnerText;
                }
            }

            return sIP;
        }

        public string GetTraceLogPort()
        {
            string sIP = string.Empty;
            if (m_xml != null)
            {
                XmlNode TraceLogPort = m_xml.SelectSingleNode("/GameConfig/TraceLog/Port");
                if (TraceLogPort != null)
                {
                    sIP = TraceLogPort.InnerText;
                }
            }

            return sIP;
        }

        public string GetAssetbundleIP()
        {
            string sIP = string.Empty;

            // The per-instance random number is 0 or 1, with roughly even odds. At 1 this queries
            // "/GameConfig/Assetbundle/IP1"; at 0 it queries "/GameConfig/Assetbundle/IP"
            // directly.
            string baseXPath = "/GameConfig/Assetbundle/IP";
            string xPath= baseXPath;
            if (m_iAssetbundleIPRandNum > 0)
            {
                xPath += m_iAssetbundleIPRandNum.ToString();
            }
            if (m_xml != null)
            {
                XmlNode AssetbundleIP = m_xml.SelectSingleNode(xPath);

                //not found, get default one
                if (AssetbundleIP != null)
                {
                    sIP = AssetbundleIP.InnerText;
                }
                else
                {
                    // When the numbered entry is absent, the plain IP element is used, so a config
                    // with a single server still works whatever the random pick was.
                    AssetbundleIP = m_xml.SelectSingleNode(baseXPath);
                    if (AssetbundleIP != null)
                    {
                        sIP = AssetbundleIP.InnerText;
                    }
                }
            }

            return sIP;
        }

        /// <summary>
        /// Uses the same random number as GetAssetbundleIP, so the second IP pairs with Port1. Each
        /// getter falls back on its own, so if IP1 exists but Port1 does not, IP1 is paired with
        /// the plain Port.
        /// </summary>
        public string GetAssetbundlePort()
        {
            
            string port = string.Empty;

            string baseXPath = "/GameConfig/Assetbundle/Port";
           string xPath= baseXPath;
            if (m_iAssetbundleIPRandNum > 0)
            {
                xPath += m_iAssetbundleIPRandNum.ToString();
            }

            if (m_xml != null)
            {
                XmlNode AssetbundlePort = m_xml.SelectSingleNode(xPath);
                if (AssetbundlePort != null)
                {
                    port = AssetbundlePort.InnerText;
                }
                else
                {
                    AssetbundlePort = m_xml.SelectSingleNode(baseXPath);
                    if (AssetbundlePort != null)
                    {
                        port = AssetbundlePort.InnerText;
                    }
                }
            }

            return port;
            
        }

        public bool IsUseAssetbundle()
        {
            bool use = false;
            if (m_xml != null)
            {
                XmlNode AssetbundleUse = m_xml.SelectSingleNode("/GameConfig/Assetbundle/IsUse");
                if (AssetbundleUse != null)
                {
                    // Only the exact text "1" turns asset bundles on; any other text, including
                    // "1" with surrounding whitespace, means off.
                    if (AssetbundleUse.InnerText == "1")
                    {
                        use = true;
                    }
                }

            }

            return use;
        }

        /// <summary>
        /// The FreePlayer element enables the mode only when its text is exactly "1"; a missing
        /// element or any other value leaves it off.
        /// </summary>
        public bool IsFreePlayerMode()
        {
            bool IsFreePlayerMode = false;
            if (m_xml != null)
            {
                XmlNode nodeFreePlayer = m_xml.SelectSingleNode("/GameConfig/FreePlayer");
                if (nodeFreePlayer != null)
                {
                    if (nodeFreePlayer.InnerText == "1")
                    {
                        IsFreePlayerMode = true;
                    }
                }
            }

            return IsFreePlayerMode;
        }

        public string GetAssetbundleFolder()
        {
            // "IGLobbyMobile" is returned when there is no document or no Folder element.
            string folder = "IGLobbyMobile";
            if (m_xml != null)
            {
                XmlNode AssetbundleFolder = m_xml.SelectSingleNode("/GameConfig/Assetbundle/Folder");
                if (AssetbundleFolder != null)
                {
                    folder = AssetbundleFolder.InnerText;
                }
            }

            return folder;
        }

        public int GetLobbyTopBarLogoPosX()
        {
            int pos = 134;
            if (m_xml != null)
            {
                XmlNode node = m_xml.SelectSingleNode("/GameConfig/LobbyTopBarLogoPosX");
                if (node != null)
                {
                    // int.Parse throws on text that is not an integer, so a bad value raises an
                    // exception in the caller instead of falling back to 134.
                    pos = int.Parse(node.InnerText);
                }
            }

            return pos;
        }

        public int GetLobbyTopBarLogoPosY()
        {
            // Defaults to 10 without the element; as with the X position, non-integer text throws
            // instead of falling back.
            int pos = 10;
            if (m_xml != null)
            {
                XmlNode node = m_xml.SelectSingleNode("/GameConfig/LobbyTopBarLogoPosY");
                if (node != null)
                {
                    pos = int.Parse(node.InnerText);
                }
            }
            return pos;
        }

        public string GetAgentName()
        {
            // The default agent name applies only when the AgentName element is missing; an empty
            // element returns an empty string.
            string agentName = "LanroTia";
            if (m_xml != null)
            {
                XmlNode node = m_xml.SelectSingleNode("/GameConfig/AgentName");
                if (node != null)
                {
                    agentName = node.InnerText;
                }
            }

            return agentName;
        }

        /// <summary>
        /// Multi-theme support is on only for the exact text "1".
        /// </summary>
        public bool IsSupportMultiTheme()
        {
            bool support = false;
            if (m_xml != null)
            {
                XmlNode node = m_xml.SelectSingleNode("/GameConfig/SupportMultiTheme");
                if (node != null)
                {
                    if (node.InnerText == "1")
                    {
                        support = true;
                    }
                }
            }

            return support;
        }

        public int GetSpecialLoginFlag()
        {
            int flag = 0;
            if (m_xml != null)
            {
                XmlNode node = m_xml.SelectSingleNode("/GameConfig/SpecialLoginFlag");
                if (node != null)
                {
                    // A missing element gives 0; text that is not an integer throws from
                    // int.Parse.
                    flag = int.Parse( node.InnerText );
                }
            }

            return flag;
        }

        public string GetAgreementSpec()
        {
            // The default text already contains real newline characters; the escape conversion
            // below applies only to text read from the XML.
            string str = "CPU: 1.2GHz Minimum\n    RAM: 2.0G Minimum \n    Android: 4.0 Minimum";
            if (m_xml != null)
            {
                XmlNode node = m_xml.SelectSingleNode("/GameConfig/AgreementSpec");
                if (node != null)
                {
                    str = node.InnerText;
                    string strWrap = string.Empty + (char)10;
                    // XML text holds line breaks as the two characters backslash and n, and these
                    // are turned into newline characters (code 10), so "A\nB" in the file becomes
                    // two lines.
                    str = str.Replace("\\n", strWrap);
                }
            }

            return str;
        }

        /// <summary>
        /// Returns the same document object as GetData.
        /// </summary>
        public XmlDocument GetXml() { return m_xml; }

        /// <summary>
        /// The change-password service is described by two sibling elements under ChangePW:
        /// AsmxURL, read here, and Host, read by GetChangePWHost.
        /// </summary>
        public string GetChangePWURL()
        {
            string sURL = string.Empty;
            if (m_xml != null)
            {
                XmlNode ChangePW = m_xml.SelectSingleNode("/GameConfig/ChangePW/AsmxURL");
                if (ChangePW != null)
                {
                    sURL = ChangePW.InnerText;
                }
            }

            return sURL;
        }

        public string GetChangePWHost()
        {
            string sHost = string.Empty;
            if (m_xml != null)
            {
                XmlNode ChangePW = m_xml.SelectSingleNode("/GameConfig/ChangePW/Host");
                if (ChangePW != null)
                {
                    sHost = ChangePW.InnerText;
                }
            }

            return sHost;
        }

        /// <summary>
        /// Reads the IGGameLog link as written; unlike GetIGLogURL, no folder name is rewritten.
        /// </summary>
        public string GetIGGameLogURL()
        {
            string sURL = string.Empty;
            if (m_xml != null)
            {
                XmlNode IGGameLog = m_xml.SelectSingleNode("/GameConfig/LinkURL/IGGameLog");
                if (IGGameLog != null)
                {
                    sURL = IGGameLog.InnerText;
                }
            }

            return sURL;
        }

        public string GetIGTransLogURL()
        {
            string sURL = string.Empty;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/LinkURL/IGTransLog");
                if (configNode != null)
                {
                    sURL = configNode.InnerText;
                }
            }

            return sURL;
        }

        /// <summary>
        /// The LinkURL children LobbyConfig and Lang are returned as raw text, empty when absent.
        /// </summary>
        public string GetIGLobbyConfig()
        {
            string sURL = string.Empty;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/LinkURL/LobbyConfig");
                if (configNode != null)
                {
                    sURL = configNode.InnerText;
                }
            }

            return sURL;
        }

        public string GetIGLang()
        {
            string sURL = string.Empty;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/LinkURL/Lang");
                if (configNode != null)
                {
                    sURL = configNode.InnerText;
                }
            }

            return sURL;
        }

        /// <summary>
        /// The SetButton group holds one child per setting (Password, CustomerService, Social,
        /// ScoreWeb, TopViewBroadCast, MemoryView), and each getter returns that child's text or an
        /// empty string.
        /// </summary>
        public string GetPassword()
        {
            string sURL = string.Empty;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/SetButton/Password");
                if (configNode != null)
                {
                    sURL = configNode.InnerText;
                }
            }

            return sURL;
        }

        public string GetCustomerService()
        {
            string sURL = string.Empty;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/SetButton/CustomerService");
                if (configNode != null)
                {
                    sURL = configNode.InnerText;
                }
            }

            return sURL;
        }

        public string GetSocial()
        {
            string sURL = string.Empty;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/SetButton/Social");
                if (configNode != null)
                {
                    sURL = configNode.InnerText;
                }
            }

            return sURL;
        }

        public string GetScoreWeb()
        {
            string sURL = string.Empty;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/SetButton/ScoreWeb");
                if (configNode != null)
                {
                    sURL = configNode.InnerText;
                }
            }

            return sURL;
        }

        public string GetTopViewBroadCast()
        {
            string sURL = string.Empty;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/SetButton/TopViewBroadCast");
                if (configNode != null)
                {
                    sURL = configNode.InnerText;
                }
            }

            return sURL;
        }

        public string GetMemoryView()
        {
            string sURL = string.Empty;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/SetButton/MemoryView");
                if (configNode != null)
                {
                    sURL = configNode.InnerText;
                }
            }

            return sURL;
        }

        /// <summary>
        /// The XML is read first, but an assigned category wins. For example, with CategoryDefault
        /// "A" and m_sAssignedCategory "B", this returns "B"; with the sentinel still in place, it
        /// returns "A".
        /// </summary>
        public string GetCategoryDefault()
        {
            string category = string.Empty;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/CategoryDefault");
                if (configNode != null)
                {
                    category = configNode.InnerText;
                }
            }

            if (m_sAssignedCategory != "NoAssigned")
            {
                return m_sAssignedCategory;
            }

            return category;
        }

        /// <summary>
        /// Returns 0 without the element; non-integer text throws from int.Parse.
        /// </summary>
        public int GetEnableScoreCurrencyStyle()
        {
            int style = 0;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/EnableScoreCurrencyStyle");
                if (configNode != null)
                {
                    style = int.Parse(configNode.InnerText);
                }
            }

            return style;
        }

        /// <summary>
        /// Returns the GroupName text, or an empty string when the element or document is missing.
        /// </summary>
        public string GetGroupName()
        {
            string groupName = string.Empty;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/GroupName");
                if (configNode != null)
                {
                    groupName = configNode.InnerText;
                }
            }

            return groupName;
        }

        public double GetRatio()
        {
            // 0.0 is returned when there is no document or no Ratio element.
            double ratio = 0.0;
            if (m_xml != null)
            {
                XmlNode configNode = m_xml.SelectSingleNode("/GameConfig/Ratio");
                if (configNode != null)
                {
                    // double.Parse uses the invariant culture, so the decimal separator is a
                    // point whatever the device locale. Invalid text throws to the caller.
                    ratio = double.Parse(configNode.InnerText, CultureInfo.InvariantCulture);
                }
            }

            return ratio;
        }

        /// <summary>
        /// The feature is on only when the ChangeCurrency text is exactly "1"; a missing element
        /// leaves IsOpen empty, so the result is false.
        /// </summary>
        public bool OpenChangeCurrency()
        {
            string IsOpen = string.Empty;
            bool r = false;
            if (m_xml != null)
            {
                XmlNode node = m_xml.SelectSingleNode("/GameConfig/ChangeCurrency");
                if (node != null)
                {
                    IsOpen = node.InnerText;
                }

                if (IsOpen == "1")
                {
                    r = true;
                }
            }

            return r;
        }
	}
}
