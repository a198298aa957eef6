using System;
using System.Xml;
using UnityEngine;

namespace lannelio
{
    /// <summary>
    /// The agreement text that the lobby's agreement page shows. The file is read from the same
    /// place as config.xml; OnXmlLoaded must be called once xml_file is done.
    /// </summary>
    public class AgreementMsg
    {
        private static readonly AgreementMsg s_instance = new AgreementMsg();
        private string m_sContent = string.Empty;
        public WWW xml_file;

        private AgreementMsg()
        {
            string file;
            if (Application.isWebPlayer || Application.isEditor || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                file = Application.streamingAssetsPath + "/Message/AgreementMsg.xml";
            }
            else
            {
                file = Application.dataPath + "/../Message/AgreementMsg.xml";
            }

            if (!Application.isWebPlayer && Application.platform != RuntimePlatform.Android)
            {
                xml_file = new WWW("file://" + file);
            }
            else
            {
                xml_file = new WWW(file);
            }
        }

        public static AgreementMsg instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// Keeps the text of /AgreementMsg/Content. A failed read leaves the text empty.
        /// </summary>
        public void OnXmlLoaded()
        {
            if (xml_file.error != null)
            {
                DebugConsole.LogWarning("AgreementMsg.xml read error![" + xml_file.error + "]");
                return;
            }
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.LoadXml(xml_file.text);
                XmlNode node = xml.SelectSingleNode("/AgreementMsg/Content");
                if (node != null)
                {
                    m_sContent = node.InnerText;
                }
            }
            catch (Exception e)
            {
                DebugConsole.LogError("AgreementMsg.xml parse fail: " + e.Message);
            }
        }

        public string GetAgreementMsgContent()
        {
            return m_sContent;
        }
    }
}
