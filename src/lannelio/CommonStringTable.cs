/*
 * Keeps the fixed English texts of the lobby screens in one dictionary. The constructor of the
 * single shared instance fills it once, and GetMsg only reads from it after that.
 */
using System.Collections.Generic;

namespace lannelio
{
    /// <summary>
    /// Texts of the lobby screens by id. %AgentName and %Money are filled in by the caller.
    /// </summary>
    public class CommonStringTable
    {
        public const uint LOBBY_DOWNLOAD_NEW_APK_TEXT = 1;
        public const uint LOBBY_LOADING_TEXT = 2;
        public const uint LOBBY_SCORE_TEXT = 3;
        public const uint LOBBY_SCORE_MYR_TEXT = 4;
        public const uint LOBBY_ADD_MONEY_TEXT = 5;

        private static readonly CommonStringTable s_instance = new CommonStringTable();
        private readonly Dictionary<uint, string> m_dicMsg = new Dictionary<uint, string>();

        public static CommonStringTable instance
        {
            get { return s_instance; }
        }

        private CommonStringTable()
        {
            m_dicMsg[LOBBY_DOWNLOAD_NEW_APK_TEXT] = "Downloading the new %AgentName app";
            m_dicMsg[LOBBY_LOADING_TEXT] = "Loading...";
            m_dicMsg[LOBBY_SCORE_TEXT] = "Credit";
            m_dicMsg[LOBBY_SCORE_MYR_TEXT] = "MYR";
            m_dicMsg[LOBBY_ADD_MONEY_TEXT] = "%Money credit has been added.";
        }

        public string GetMsg(uint id)
        {
            string sMsg;
            // TryGetValue keeps a missing id from throwing. An id with no entry, such as 0 or 6,
            // gives string.Empty, so a caller cannot tell an unknown id from a text that is empty.
            return m_dicMsg.TryGetValue(id, out sMsg) ? sMsg : string.Empty;
        }
    }
}
