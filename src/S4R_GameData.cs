/*
 * Holds jackpot round state as public fields on one shared instance reached through Instance;
 * callers read and write the fields directly, and clear() changes nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class S4R_GameData
{
    public int m_iNextStatus;

    public int m_iCurLvRemainingJPTimes;
    public int m_iJPTargetScores;
    public List<int> m_vecJPValueList;
    public int m_iCurJPLevel;
    public int m_iThisJPScores;

    public int m_iCurLvAccumulateJPScores;
    public List<int> m_vecCurLvJPScoresMap;

    //finish 
    public int m_iFinalWinJPType;
    public int m_iFinalJPWin;
    public List<int> m_vecJPValues;

    public S4R_GameData()
    {
        // Only the instance built by the static initializer, while m_Instance is still null, gets
        // its three lists allocated; any instance created later keeps those list fields null.
        if (m_Instance == null) {
            m_vecJPValueList = new List<int>();
            m_vecCurLvJPScoresMap = new List<int>();
            m_vecJPValues = new List<int>();
        }
    }

    static S4R_GameData m_Instance = new S4R_GameData();
    public static S4R_GameData Instance
    {
        get { return m_Instance; }
    }

    public void clear()
    {

    }
}
