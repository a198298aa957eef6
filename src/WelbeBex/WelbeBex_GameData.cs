using System.Collections.Generic;
using Utility;
using WelbeBex.Data;

namespace WelbeBex
{
    /// <summary>
    /// What the running game knows: the theme's settings, the local seat and the level scripts.
    /// </summary>
    public class WelbeBex_GameData : SingletonMono<WelbeBex_GameData>
    {
        public ThemeSetting ThemeData = new ThemeSetting();
        /// <summary>
        /// -1 until the game info gives the local seat.
        /// </summary>
        public int LocalPlayerID = -1;
        public string CurLevel = string.Empty;
        public string NextLevel = string.Empty;
        public int NextSceneID;
        /// <summary>
        /// Set when a script broadcast announces the next level, cleared when it starts.
        /// </summary>
        public bool ReceivedNextScriptData;

        /// <summary>
        /// The lowest and highest odds of a fish kind, from the theme's small table (odds index 0)
        /// or big table, by the kind's value. A kind past the table's end gives 0 and 0.
        /// </summary>
        public int[] GetFishOdds(FishBase.enumFishKind kind)
        {
            bool small = ThemeData.m_OddsIndex == 0;
            List<int> min = small ? ThemeData.m_vecFishOddsTableSmallMin : ThemeData.m_vecFishOddsTableBigMin;
            List<int> max = small ? ThemeData.m_vecFishOddsTableSmallMax : ThemeData.m_vecFishOddsTableBigMax;
            int index = (int)kind & 0x7F;
            int[] odds = new int[2];
            if (index < min.Count) odds[0] = min[index];
            if (index < max.Count) odds[1] = max[index];
            return odds;
        }
    }
}
