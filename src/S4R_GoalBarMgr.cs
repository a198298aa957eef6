/*
 * Shows a goal bar where the current goal and the current power are placed on a shared vertical
 * scale. setGoal converts the goal to cents for the labels, shifts the old goal into
 * m_iBefGoalValue and stores the level, then places the goal marker. setPower places the power
 * marker on the same scale, capped at m_vecGoalY[3]. Both go through getGoalY, so setGoal must run
 * first to set the level and value range. The JP counters are filled separately through
 * updJpValue.
 */
using UnityEngine;
using System.Collections.Generic;

public class S4R_GoalBarMgr : MonoBehaviour {
    public S4R_PowerHnd m_pwrHnd;
    public S4R_GoalArrowHnd m_GlArrwHnd;
    public GameObject m_goAwardFrame;      //玩家目前等級獎項，這個有閃動    
    public UILabel m_txtGoal;
    public UILabel m_txtGoalS;
    public IG_NumberAnimation m_numAniNowValue;
    public List<IG_NumberAnimation> m_vecNumAniJpScore;     //Jp計分器:mini, minor, major, grand

    /// <summary>
    /// Y position for each level, indexed by level; getGoalY needs an entry for the current level
    /// and setPower reads index 3, so at least four are expected.
    /// </summary>
    public List<int> m_vecGoalY;

    int m_iNowLevel;
    int m_iNowGoalValue;
    int m_iBefGoalValue;

    void Awake()
    {
        if (m_pwrHnd == null)
        {
            Debug.LogError("m_pwrHnd is null");
        }
        if (m_GlArrwHnd == null)
        {
            Debug.LogError("m_GlArrwHnd is null");
        }
        if (m_goAwardFrame == null)
        {
            Debug.LogError("m_goAwardFrame is null");
        }
        m_numAniNowValue.SetTargetNumberNow(0);
        m_numAniNowValue.SetRollingTime(1);
    }

    // Use this for initialization
    void Start()
    {
        this.enabled = false;
    }

    public void init()
    {
        // With both goals at zero, the setGoal(0, 0) below takes the zero-span branch and places
        // everything at Y 0.
        m_iNowGoalValue = m_iBefGoalValue = 0;
        m_numAniNowValue.SetTargetNumberNow(0);
        m_goAwardFrame.SetActive(false);
        m_pwrHnd.init();
        m_GlArrwHnd.init();
        // setGoal must come before setPower because setPower reads the level and goal range that
        // setGoal stores.
        setGoal(0, 0, true);
        setPower(0, true);
    }

    public void clear()
    {        
        m_pwrHnd.clear();
        m_GlArrwHnd.clear();        
    }

    /// <summary>
    /// Maps a goal value linearly from the span (previous goal to current goal) onto (previous
    /// level's Y to this level's Y). Example: level 1, m_vecGoalY[0] = 100, m_vecGoalY[1] = 300,
    /// previous goal 50, current goal 150, value 100 gives 100 + 200 / 100 * 50 = 200. The division
    /// is done in float because the Y difference is a float.
    /// </summary>
    public float getGoalY(int GoalValue)
    {
        float y = 0;
        float BefGoalY = (m_iNowLevel == 0) ? 0 : m_vecGoalY[m_iNowLevel - 1];
        float NowGoalY = m_vecGoalY[m_iNowLevel];
        //初始位置後要移動的距離
        if (NowGoalY - BefGoalY == 0 || (m_iNowGoalValue - m_iBefGoalValue) == 0 || (GoalValue - m_iBefGoalValue) == 0)
        {
            y = BefGoalY;
        }
        else
        {
            y = BefGoalY + (NowGoalY - BefGoalY) / (m_iNowGoalValue - m_iBefGoalValue) * (GoalValue - m_iBefGoalValue);
        }
        return y;
    }

    /// <summary>
    /// 設定水晶球現在的Y位置
    /// </summary>
    /// <param name="GoalValue"></param>
    public void setPower(int GoalValue, bool bRightNow = false)
    {
        float value = getGoalY(GoalValue);        
        if (value >= m_vecGoalY[3])
        {
            value = m_vecGoalY[3];
        }
        if (bRightNow)
        {
            m_pwrHnd.setPowerPos(value);
        }
        else
        {
            m_pwrHnd.setPowerTo(value);
        }
    }

    /// <summary>
    /// 設定Goal
    /// </summary>
    /// <param name="GoalValue"></param>
    /// <param name="nowLevel"></param>
    public void setGoal(int GoalValue, int nowLevel, bool bRightNow = false)
    {
        // Only the label text is in cents; the stored goal values stay in raw credits for
        // interpolation.
        int value = iG_RatioCtrl.Instance.CreditToCent(GoalValue);
        m_txtGoal.text = "/" + value + "";
        m_txtGoalS.text = "" + value + "";
        m_iNowLevel = nowLevel;
        // The current goal becomes the lower bound before the new one is stored, so the span runs
        // from the previous goal to the new one.
        m_iBefGoalValue = m_iNowGoalValue;
        m_iNowGoalValue = GoalValue;
        float GoalY = getGoalY(GoalValue);
        if (bRightNow)
        {
            m_GlArrwHnd.setGoalPos(GoalY);
        }
        else
        {
            m_GlArrwHnd.setGoalTo(GoalY);
        }
    }

    /// <summary>
    /// 暫時
    /// </summary>
    /// <param name="value"></param>
    /// <param name="cb"></param>
    public void rollGoalValue(int value, FinishRollingCB cb)
    {
        // The finish callback is set before the target, and the rolled number is shown in cents.
        m_numAniNowValue.SetFinishRollingCB(cb);
        m_numAniNowValue.SetTargetNumber(iG_RatioCtrl.Instance.CreditToCent(value));
    }

    /// <summary>
    /// 更新jp值
    /// </summary>
    /// <param name="vecJpValue"></param>
    /// <param name="rollingTime">為0時不會跑數字</param>
    public void updJpValue(List<int> vecJpValue, int rollingTime, bool bHalfValue = false)
    {        
        // Counters and values are matched by index, so vecJpValue needs at least as many entries
        // as there are counters.
        for (int i = 0, cnt = m_vecNumAniJpScore.Count; i < cnt; i++)
        {            
            if (rollingTime > 0)
            {
                m_vecNumAniJpScore[i].SetRollingTime(rollingTime);
                m_vecNumAniJpScore[i].SetTargetNumber(vecJpValue[i]);
            }
            else
            {
                m_vecNumAniJpScore[i].SetTargetNumberNow(vecJpValue[i]);
            }
        }
    }

    public void updJpValue(int Grand, int Major, int Minor, int Mini)
    {
        // Needs all four counters, ordered mini, minor, major, grand; with fewer it changes
        // nothing.
        if(m_vecNumAniJpScore.Count < 4)
        {
            return;
        }
        m_vecNumAniJpScore[3].SetTargetNumberNow(Grand);
        m_vecNumAniJpScore[2].SetTargetNumberNow(Major);
        m_vecNumAniJpScore[1].SetTargetNumberNow(Minor);
        m_vecNumAniJpScore[0].SetTargetNumberNow(Mini);
    }
}
