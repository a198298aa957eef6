namespace Bralefen.User
{
    /// <summary>
    /// 웹 제품 환경 설정에 대한 디테일 구조.
    /// </summary>
    internal class WebEnvironmentCellDesc
    {
        /// <summary>
        /// All strings start empty rather than null, so a cell built from a default desc has no
        /// null fields.
        /// </summary>
        public WebEnvironmentCellDesc() 
        { 
            type = WebEnvironmentProductionType.UNKNOWN;
            contentDomain = string.Empty;
            domainName = string.Empty;
            description = string.Empty;
            forbidString = string.Empty;
        }

        /// <summary>
        /// 제품 실행 종류.
        /// </summary>
        public WebEnvironmentProductionType type { get; set; }

        /// <summary>
        /// 컨텐츠 서버 주소.
        /// </summary>
        public string contentDomain { get; set; }

        /// <summary>
        /// 도메인 이름.
        /// </summary>
        public string domainName { get; set; }

        /// <summary>
        /// 설명.
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 보안 검사.
        /// </summary>
        public string forbidString { get; set; }
    }

    /// <summary>
    /// 웹 제품에 대한 환경 설정 구조.
    /// </summary>
    internal class WebEnvironmentCell
    {
        public WebEnvironmentCell() 
        {
            // A cell made with this constructor has no XML setting, so xmlSetting stays null; only
            // the desc constructor creates one.
            type = WebEnvironmentProductionType.UNKNOWN;
            contentDomain = string.Empty;
            domainName = string.Empty;
            description = string.Empty;
            forbidString = string.Empty;
        }

        /// <summary>
        /// 초기화.
        /// </summary>
        public WebEnvironmentCell(WebEnvironmentCellDesc desc)
        {
            // Copies the desc values once; later changes to the desc do not reach this cell.
            type = desc.type;
            contentDomain = desc.contentDomain;
            domainName = desc.domainName;
            description = desc.description;
            forbidString = desc.forbidString;

            // The new setting holds only zero addresses until LoadByNodeXml fills it.
            this.xmlSetting = new XmlEnvironmentSetting();
        }

        /// <summary>
        /// XML 환경 설정.
        /// </summary>
        public XmlEnvironmentSetting xmlSetting { get; private set; }

        /// <summary>
        /// 제품 실행 종류.
        /// </summary>
        public WebEnvironmentProductionType type { get; private set; }

        /// <summary>
        /// 컨텐츠 서버 주소.
        /// </summary>
        public string contentDomain { get; private set; }

        /// <summary>
        /// 도메인 이름.
        /// </summary>
        public string domainName { get; private set; }

        /// <summary>
        /// 설명.
        /// </summary>
        public string description { get; private set; }

        /// <summary>
        /// 보안 검사.
        /// </summary>
        public string forbidString { get; private set; }
    }
}
