/*
 * Fills the odds labels from the current theme's min/max odds tables, choosing the small or big
 * tables by m_OddsIndex. Label i is paired with table entry i, and a label is shrunk horizontally
 * when its text is long. When the same Text appears in consecutive slots, each later slot
 * overwrites it and raises the length thresholds for shrinking.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using WelbeBex.Data;

namespace WelbeBex.UI
{
    public class UIInfoOdds : Utility.SingletonMono<UIInfoOdds>
    {
        /// <summary>
        /// The same Text may appear in consecutive entries, and index i reads table index i.
        /// </summary>
        public List<Text> m_vecTxtOdds = null;

        /// <summary>
        /// Scale for medium-length text; 321 is full width and 320 is used for the longest text.
        /// </summary>
        Vector3 m_v3HalfWidthScale  = new Vector3(0.6f, 1f, 1f);
        Vector3 m_v3HalfWidthScale1 = new Vector3(0.5f, 1f, 1f);
        Vector3 m_v3WholeWidthScale = new Vector3(1f, 1f, 1f);
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_vecTxtOdds = null;
        }
        // 設定倍率
        public void SetInfoOdds()
        {
            // Counts the run of consecutive slots that share the same label; it multiplies the
            // length thresholds below.
            int FishTypeIndex = 1;
            List<int> vec_Min;
            List<int> vec_Max;
            ThemeSetting themeSetting = Utility.SingletonMono<WelbeBex_GameData>.Instance.ThemeData;
            // An odds index of 0 selects the small tables, and any other value selects the big
            // ones.
            if (themeSetting.m_OddsIndex == 0)
            {
                vec_Min = themeSetting.m_vecFishOddsTableSmallMin;
                vec_Max = themeSetting.m_vecFishOddsTableSmallMax;
            }
            else
            {
                vec_Min = themeSetting.m_vecFishOddsTableBigMin;
                vec_Max = themeSetting.m_vecFishOddsTableBigMax;
            }
            
            int nMin = 0, nMax = 0;

            Text _oddsHolder;
            string strMin;
            int _len = m_vecTxtOdds.Count;
            for (int i = 0; i < _len; i++)
            {
                _oddsHolder = m_vecTxtOdds[i];
                // Skips null labels and any index past the end of either table, so a shorter table
                // leaves its extra labels untouched.
                if (null != _oddsHolder &&
                    vec_Min.Count > i && vec_Max.Count > i)
                {
                    //同个物件两次则是继续上次规则
					if (i > 0 && m_vecTxtOdds[i - 1] == _oddsHolder)
                        FishTypeIndex++;
                    else
                        FishTypeIndex = 1;

                    nMin = vec_Min[i];
                    nMax = vec_Max[i];
                    // A zero in either bound gives empty text, equal bounds give a single number,
                    // and anything else gives "min~max"; for example, 10 and 30 give "10~30".
                    if (nMin == 0 || nMax == 0)
                    {
						strMin = string.Empty;
                    }
                    else if (nMin == nMax)
                    {
                        strMin = nMin.ToString() + string.Empty;
                    }
                     
                    else   
                    {
                        strMin = nMin + "~" + nMax;
                    }
                    
                    // For the first slot of a run, text up to 3 characters stays full width, 4 to
                    // 5 characters use 0.6 and 6 or more use 0.5, so "10~30" gets 0.6; a second
                    // consecutive slot doubles the limits to 6 and 12.
                    if (strMin.Length > (3*FishTypeIndex))
                    {
                        if (strMin.Length >= (6*FishTypeIndex))
                            _oddsHolder.transform.localScale = m_v3HalfWidthScale1;
                        else
                            _oddsHolder.transform.localScale = m_v3HalfWidthScale;
                    }
                    else
                    {
                        _oddsHolder.transform.localScale = m_v3WholeWidthScale;
                    }

                    _oddsHolder.text = strMin;
                }
            }
        }
    }
}
