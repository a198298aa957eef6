/*
 * Shows the four jackpot values and rolls them toward targets set by SetJpValues. Each frame,
 * Update advances the float rolling values toward their targets using iG_JpRollingMgr and the
 * elapsed milliseconds. It then scales the values by the percent of the first PJP level whose bet
 * the current total bet reaches. When that percent changes, it plays a sound and starts the title
 * effects, then passes the scaled values to every registered callback. The labels end each frame
 * showing the scaled values.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// JP 主顯示器
/// </summary>
public class S4R_JpBoardMgr : MonoBehaviour {
    //轉盤開獎一段成功的時候，使用如下JP滾動
    public readonly float[,] ROLLING_TYPE_CUSTOM = iG_JpRollingMgr.Instance.ROLLING_TYPE_S4R;

    public Transform m_tfCntr;
    public UILabel m_labGrand;
    public UILabel m_labMajor;
    public UILabel m_labMinor;
    public UILabel m_labMini;
    public List<JpUpEffectUI> m_vecJpUpEfft;     //jp up時，由左而右 雷公電母, Mega Fortune 標題

    /// <summary>
    /// Replaced with an empty list in Awake, so callbacks have to be added after Awake; every
    /// Update calls each one with the scaled values.
    /// </summary>
    public List<JpBoardCB> m_vecCB;

    /// <summary>
    /// Stays 0 until UpdateJpMode is called, and is compared against each level's m_iBet.
    /// </summary>
    int m_iTotalBetValue;
    /// <summary>
    /// Update takes the first level whose bet is reached, so levels must be sorted by bet, highest
    /// first.
    /// </summary>
    List<S4R_PJPLevel> m_vecPjpLevel;

    int m_iGrand;
    int m_iMajor;
    int m_iMinor;
    int m_iMini;
    int m_iTagtGrand;
    int m_iTagtMajor;
    int m_iTagtMinor;
    int m_iTagtMini;
    /// <summary>
    /// Keep the fractional rolling progress between frames; the properties only hold the truncated
    /// ints.
    /// </summary>
    float m_fRollingGrand;
    float m_fRollingMajor;
    float m_fRollingMinor;
    float m_fRollingMini;
    /// <summary>
    /// Percent applied on the previous frame; it starts at 0, so the first frame that matches a
    /// level counts as a rise.
    /// </summary>
    int m_iBefPercent;

    /// <summary>
    /// Each setter also rewrites its label, so the unscaled assignment in Update is followed by the
    /// scaled one within the same frame.
    /// </summary>
    public int Grand   //顯示器的值會影響到其他的Object
    {
        get { return m_iGrand; }
        set { m_labGrand.text = "" + value; m_iGrand = value; }
    }
    public int Major
    {
        get { return m_iMajor; }
        set { m_labMajor.text = "" + value; m_iMajor = value; }
    }
    public int Minor
    {
        get { return m_iMinor; }
        set { m_labMinor.text = "" + value; m_iMinor = value; }
    }
    public int Mini
    {
        get { return m_iMini; }
        set { m_labMini.text = "" + value; m_iMini = value; }
    }
  
    void Awake()
    {
        if (m_labGrand == null)
        {
            Debug.LogError("請把5100 TapBarJpInfo/Grand/Label拖進來");
        }
        if (m_labMajor == null)
        {
            Debug.LogError("請把5100 TapBarJpInfo/Major/Label拖進來");
        }
        if (m_labMinor == null)
        {
            Debug.LogError("請把5100 TapBarJpInfo/Minor/Label拖進來");
        }
        if (m_labMini == null)
        {
            Debug.LogError("請把5100 TapBarJpInfo/Mini/Label拖進來");
        }
        if (m_vecJpUpEfft.Count == 0)
        {
            Debug.LogError("請把5100 TapBarJpInfo/底下四個JP裡的Title(TweenScale)、Effect(iG_UISpriteAnimation)拖進來");
        }
        for (int i = 0, cnt = m_vecJpUpEfft.Count; i < cnt; i++)
        {
            m_vecJpUpEfft[i].init();
        }

        // Default levels: a bet of at least 100 shows 100 %, and at least 50 shows 50 %. For
        // example, bet 70 turns Grand 1000 into 500, and bet 30 matches nothing, so all four
        // become 0.
        m_vecPjpLevel = new List<S4R_PJPLevel>();
        S4R_PJPLevel tLevel = new S4R_PJPLevel();
        tLevel.m_iBet = 100; //有下注的話優先吃固定值
        tLevel.m_iPercent = 100;
        m_vecPjpLevel.Add(tLevel);
        tLevel = new S4R_PJPLevel();
        tLevel.m_iBet = 50;
        tLevel.m_iPercent = 50;
        m_vecPjpLevel.Add(tLevel);

        m_vecCB = new List<JpBoardCB>();
    }    

    public void init()
    {
        Grand = Major = Minor = Mini = 0;
    }

    public void setJpBoardPos(Vector3 pos)
    {
        m_tfCntr.localPosition = pos;
    }

    // Update is called once per frame
    void Update()
    {
        // Elapsed frame time in whole milliseconds, about 16 at 60 fps.
        int deltaTime = (int)(Time.deltaTime * 1000);

        Grand = (int)(m_fRollingGrand = iG_JpRollingMgr.Instance.GetRollingValue(m_fRollingGrand, m_iTagtGrand, ROLLING_TYPE_CUSTOM, deltaTime));
        Major = (int)(m_fRollingMajor = iG_JpRollingMgr.Instance.GetRollingValue(m_fRollingMajor, m_iTagtMajor, ROLLING_TYPE_CUSTOM, deltaTime));
        Minor = (int)(m_fRollingMinor = iG_JpRollingMgr.Instance.GetRollingValue(m_fRollingMinor, m_iTagtMinor, ROLLING_TYPE_CUSTOM, deltaTime));
        Mini = (int)(m_fRollingMini = iG_JpRollingMgr.Instance.GetRollingValue(m_fRollingMini, m_iTagtMini, ROLLING_TYPE_CUSTOM, deltaTime));

        bool bNoMatchCFG = true;
        int thePercent = 0;
        for (int i = 0, cnt = m_vecPjpLevel.Count; i < cnt; i++)
        {
            if (m_iTotalBetValue >= m_vecPjpLevel[i].m_iBet)
            {//見到等or小於當前下注值才做改動，當前下注需由高到低排列
                thePercent = m_vecPjpLevel[i].m_iPercent;
                // Integer math multiplies before dividing, so 50 % of 999 gives 499.
                Grand = Grand * thePercent / 100;
                Major = Major * thePercent / 100;
                Minor = Minor * thePercent / 100;
                Mini = Mini * thePercent / 100;
                bNoMatchCFG = false; //表示有見到合適的等級CFG
                break;
            }
        }
        // A bet of 0 also matches no level, but it skips this reset, so the unscaled rolled values
        // stay on the board.
        if (m_iTotalBetValue != 0 && bNoMatchCFG) // 有投注最小也要吃default:全部為0 的CFG
        {
            Grand = Major = Minor = Mini = 0;
        }
        // A rise in percent plays the sound and starts both effects; a drop only stops the title
        // from scaling again.
        if (m_iBefPercent != thePercent)
        {            
            if (thePercent > m_iBefPercent)
            {
                S4R_JpGameCtrl.Instance.m_SndMgr.Play(S4R_JpGameCtrl.Instance.m_SndMgr.JP_PERCENT_TO_HIGH, false, 0.5f);
                _showJpUpEffect(true);
            }
            else
            {
                _showJpUpEffect(false);
            }
            m_iBefPercent = thePercent;
        }

        //早期架構中不需要換行抓的值是在jpLabel上，本次改抽出來的好處時可控制顯示比率
        for (int j = 0, jCnt = m_vecCB.Count; j < jCnt; j++)
        {
            m_vecCB[j](Grand, Major, Minor, Mini);
        }
    }

    public void clear()
    {
        init();
    }

    /// <summary>
    /// 用來驅動主控台的bar是否能顯示大獎文字
    /// </summary>
    /// <param name="betVal"></param>
    public void UpdateJpMode(int betVal)
    {
        m_iTotalBetValue = betVal;
    }

    /// <summary>
    /// 設定JP捲動等比○％
    /// </summary>
    /// <param name="pjpLevel"></param>
    public void SetJpLevel(List<S4R_PJPLevel> pjpLevel)
    {
        // An empty list, or one whose first bet is 0, is ignored. Otherwise the caller's list is
        // kept by reference, so later edits to it affect Update.
        if (pjpLevel.Count > 0 && pjpLevel[0].m_iBet != 0)
        {
            m_vecPjpLevel = pjpLevel;
        }
    }

    /// <summary>
    /// 設定jp值給JpBoard
    /// </summary>
    /// <param name="vecJpValues"></param>
    /// <param name="bForceUpdate"></param>
    public void SetJpValues(List<int> vecJpValues, bool bForceUpdate = false)
    {
        // The list is ordered mini, minor, major, grand; any count other than four is ignored.
        if (vecJpValues.Count == 4)
        {
            SetJpValues(vecJpValues[3], vecJpValues[2], vecJpValues[1], vecJpValues[0], bForceUpdate);
        }
    }

    /// <summary>
    /// 設定jp滾動的目標值
    /// </summary>
    /// <param name="grand"></param>
    /// <param name="major"></param>
    /// <param name="minor"></param>
    /// <param name="mini"></param>
    /// <param name="bForceUpdate"></param>
    public void SetJpValues(int grand, int major, int minor, int mini, bool bForceUpdate = false)
    {
        m_iTagtGrand = grand;
        m_iTagtMajor = major;
        m_iTagtMinor = minor;
        m_iTagtMini = mini;
        // Forcing snaps the rolling values straight to their targets, so the next Update shows
        // them without rolling.
        if (bForceUpdate)
        {
            m_fRollingGrand = m_iTagtGrand;
            m_fRollingMajor = m_iTagtMajor;
            m_fRollingMinor = m_iTagtMinor;
            m_fRollingMini = m_iTagtMini;
        }
        else
        {
            // In this else-if chain, only the first tier, in order grand, major, minor, mini,
            // whose rolling value is above its new target is snapped down in one call. For
            // example, if both Grand and Mini are above, only Grand is snapped.
            if (m_fRollingGrand > m_iTagtGrand)
            {
                m_fRollingGrand = m_iTagtGrand;
            }
            else if (m_fRollingMajor > m_iTagtMajor)
            {
                m_fRollingMajor = m_iTagtMajor;
            }
            else if (m_fRollingMinor > m_iTagtMinor)
            {
                m_fRollingMinor = m_iTagtMinor;
            }
            else if (m_fRollingMini > m_iTagtMini)
            {
                m_fRollingMini = m_iTagtMini;
            }
        }
    }

    /// <summary>
    /// 顯示/關閉JP百分比提高的效果
    /// </summary>
    /// <param name="bShow"></param>
    private void _showJpUpEffect(bool bShow)
    {
        for (int i = 0, cnt = m_vecJpUpEfft.Count; i < cnt; i++)
        {
            if (bShow)
            {
                m_vecJpUpEfft[i].showEfftAni();
                m_vecJpUpEfft[i].showEfftScale();                
            }
            else
            {
                m_vecJpUpEfft[i].stopEfftScale();                
            }
        }
    }

    /// <summary>
    /// One jackpot title's effects: a sprite animation that hides itself when done, and a scale
    /// tween that replays a fixed number of times.
    /// </summary>
    [System.Serializable]
    public class JpUpEffectUI
    {
        public TweenScale m_twScaleTitle;
        public iG_UISpriteAnimation m_aniEfft;

        EventDelegate m_ed;
        int m_iScaleCount;
        readonly int DEF_JP_UP_SCALE_TIMES = 3;

        public void init()
        {
            // One delegate instance is kept so that RemoveOnFinished can detach the same delegate
            // AddOnFinished attached.
            m_ed = new EventDelegate(_doScale);
            m_aniEfft.enabled = false;
            m_aniEfft.gameObject.SetActive(false);
            m_twScaleTitle.enabled = false;
        }

        /// <summary>
        /// 當jp percent提高時，閃動的tile  and animaton
        /// </summary>
        public void showEfftAni()
        {
            m_aniEfft.ResetToBeginning(false);
            m_aniEfft.m_bHideWhenEnd = true;
            m_aniEfft.enabled = true;
            m_aniEfft.gameObject.SetActive(true);
        }

        public void showEfftScale()
        {
            m_iScaleCount = 0;
            _doScale();
        }

        /// <summary>
        /// 執行
        /// </summary>
        private void _doScale()
        {
            if (m_twScaleTitle.enabled)
            {
                m_twScaleTitle.enabled = false;
            }
            m_twScaleTitle.RemoveOnFinished(m_ed);
            if (m_iScaleCount < DEF_JP_UP_SCALE_TIMES)
            {
                m_twScaleTitle.ResetToBeginning();
                m_twScaleTitle.AddOnFinished(m_ed);
                m_twScaleTitle.enabled = true;
                m_iScaleCount++;
            }
        }

        public void stopEfftScale()
        {
            // The pass already running plays out, but its finish no longer starts another one.
            m_twScaleTitle.RemoveOnFinished(m_ed);
        }
    }
}
