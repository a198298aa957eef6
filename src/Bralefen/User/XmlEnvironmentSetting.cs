using System.Net;
using System.Xml;

namespace Bralefen.User
{
    /// <summary>
    /// 접속 환경 설정 파일 구조.
    /// </summary>
    internal class XmlEnvironmentSetting
    {
        private XmlNode m_xmlNode;

        public XmlEnvironmentSetting()
        {
            this.loginIosTestIP = IPAddress.Parse("0.0.0.0");
            // Each endpoint must be non-null before LoadByNodeXml runs, because FillToIPEndPoint
            // sets Address and Port on these instances instead of creating new ones.
            this.login = new IPEndPoint(0, 0);
            this.verify = new IPEndPoint(0, 0);
            this.verify2 = new IPEndPoint(0, 0);
            this.webService = new IPEndPoint(0, 0);
        }

        /// <summary>
        /// 로그인-IOS테스트-IP.
        /// </summary>
        public IPAddress loginIosTestIP { get; set; }

        /// <summary>
        /// 로그인서버에 대한 주소.
        /// </summary>
        public IPEndPoint login{ get; set; }
        /// <summary>
        /// 게임서버에 대한 주소.
        /// </summary>
        public IPEndPoint verify { get; set; }
        /// <summary>
        /// 게임서버 - 몬스터접속 2에 대한 주소.
        /// </summary>
        public IPEndPoint verify2 { get; set; }
        /// <summary>
        /// 게임서버 - 웹서비스.
        /// </summary>
        public IPEndPoint webService { get; set; }

        /// <summary>
        /// 환경설정 XML로부터 서버 주소를 복원함.
        /// </summary>
        /// <param name="xml">XmlNode 데이터.</param>
        public void LoadByNodeXml(XmlNode xml)
        {
           
            m_xmlNode = xml;

            XmlNode node;
            // The leading "//" searches all descendants from the document root, not only children
            // of xml. IPAddress.Parse throws FormatException on malformed text.
            node = xml.SelectSingleNode("//Login//IOSTestIP");
            if (node != null)
            {
                string test_ip = node.InnerText;
                loginIosTestIP = IPAddress.Parse(test_ip);
            }


            // These are relative child lookups. If a child is missing, the node is null and that
            // endpoint keeps its earlier value.
            node = xml.SelectSingleNode("Login");
            this.FillToIPEndPoint(login, node);

            node = xml.SelectSingleNode("Verify");
            this.FillToIPEndPoint(verify, node);

            node = xml.SelectSingleNode("Verify2");
            this.FillToIPEndPoint(verify2, node);

            node = xml.SelectSingleNode("WebService");
            this.FillToIPEndPoint(webService, node);
        }

        /// <summary>
        /// A missing IP or Port child leaves that part of the endpoint unchanged.
        /// </summary>
        private void FillToIPEndPoint(IPEndPoint ipEndPoint, XmlNode xmlNode)
        {
            if (xmlNode != null)
            {
                XmlNode node;
                node = xmlNode.SelectSingleNode("IP");
                if (node != null)
                {
                    string ip = node.InnerText;
                    ipEndPoint.Address = IPAddress.Parse(ip);
                }

                node = xmlNode.SelectSingleNode("Port");
                if (node != null)
                {
                    string port = node.InnerText;
                    // int.Parse throws on non-numeric text, and the Port setter throws
                    // ArgumentOutOfRangeException outside 0 to 65535, so "70000" fails.
                    ipEndPoint.Port = int.Parse(port);
                }
            }
        }
    }    
}
