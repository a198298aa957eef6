/*
 * Keeps a stack of award banners, each an OK2_AwardMsgHnd created from m_goAwardPrefab as an NGUI
 * child, in a list whose slot index plus one is the ID handed to callers. newAwardMsg puts a new
 * banner in the first free or reusable slot, nudges the other banners up and schedules a long
 * timeout removal. showWin then plays the result sound, shows the score through m_awardWinHnd and
 * starts a short countdown. Each countdown ends in the banner's fade-out, whose callback nulls the
 * slot so it can be reused. Null and destroyed slots count as empty everywhere, since Unity's ==
 * null is true for destroyed objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OK2_AwardMsgCtrl : MonoBehaviour
{
    public enum AwardMsgType
    {
        Drill = 0,
        Elec = 1,
        Bomb = 2,
        Lightning = 3,
        Wind = 4,
        WaleKing = 5,
        Taco = 6,
        Crab = 7,
        Lantern = 8,
        Crocodile = 9,
        Dragon = 10,
        // message lists only, no banner: the chain's (the lightning's), the fire storm's wins by
        // odds and the kings' wins at the fort
        ChainLightning = Lightning,
        /// <summary>
        /// Counts on from 11: FireWin3 is 12 and FortWin is 16.
        /// </summary>
        FireWin2 = 11, FireWin3, FireWin5, FireWin7, FireWin10, FortWin
    }

    /// <summary>
    /// win equals FortWin, 16.
    /// </summary>
    public enum MsgArrIndex { win = (int)AwardMsgType.FortWin }

    public delegate void cbFunc();

    public GameObject m_goAwardPrefab;
    public OK2_AwardWinHnd m_awardWinHnd;

    private List<OK2_AwardMsgHnd> m_vecAwardMsgHnd;

    /// <summary>
    /// Seconds before a banner fades after showWin, and the default for cdToDel.
    /// </summary>
    readonly float DEF_CD_TO_DEL_TIME = 5;
    /// <summary>
    /// Seconds before a banner fades even if no win is ever shown for it.
    /// </summary>
    readonly float DEF_TIMEOUT_TO_DEL = 120;

    void Awake()
    {
        if (m_goAwardPrefab == null)
        {
            Debug.LogError("Transform m_goAwardPrefab is null!(用來顯示得獎文字訊息的Prefab沒有拖進來)");
        }
        if (m_awardWinHnd == null)
        {
            Debug.LogError("OK2_AwardWinHnd m_awardWinHnd is null");
        }

        m_vecAwardMsgHnd = new List<OK2_AwardMsgHnd>();
    }
    void Start()
    {
        // Nothing here needs Update, so the component is switched off; coroutines started on it
        // still run.
        enabled = false;
    }

    public void init()
    {
        m_awardWinHnd.init();
    }

    public void clear()
    {
        // Each handler's clear destroys its own object; exceptions are only logged so teardown
        // from OnDestroy can go on.
        try
        {
            StopAllCoroutines();
            int Len = m_vecAwardMsgHnd.Count;
            for (int i = 0; i < Len; i++)
            {
                if (m_vecAwardMsgHnd[i] != null)
                {
                    m_vecAwardMsgHnd[i].clear();
                }
            }
            m_vecAwardMsgHnd.Clear();
            m_awardWinHnd.clear();
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.ToString());
        }
    }

    public void OnDestroy()
    {
        clear();
        m_goAwardPrefab = null;
        m_awardWinHnd = null;
        m_vecAwardMsgHnd = null;
    }

    /// <summary>
    /// len ends at the first index that is null or, for Elec, Drill, Wind and Lightning, holds a
    /// banner of the same type and odds, since those arrive as one batch; every other live banner
    /// moves up one step. With [A, null, B], A and B move up, the new banner lands at index 1 and
    /// ID 2 is returned; with no free slot it is appended.
    /// </summary>
    public int newAwardMsg(AwardMsgType awType, int odds, bool isMyFort)
    {
        int oldLen = m_vecAwardMsgHnd.Count;
        int len = oldLen;
        for (int i = 0; i < oldLen; i++)
        {
            if (m_vecAwardMsgHnd[i] != null)
            {
                if (awType == AwardMsgType.Elec ||
                    awType == AwardMsgType.Drill ||
                    awType == AwardMsgType.Wind ||
                    awType == AwardMsgType.Lightning)
                {
                    // The i < len test lets only the first match count; later matches fall through
                    // and move up like any other banner.
                    if (m_vecAwardMsgHnd[i].nowAwardMsg.type == awType &&
                        //異常爆炸時同ID被取代，不管新得到的是什麼得獎訊息全放上那個，所以當odds相同時代表同批，現在舊有的可以放新的文字
                        i < len
                        && m_vecAwardMsgHnd[i].Odds == odds)
                    {
                        // The matching banner is not moved; its slot is overwritten below.
                        len = i;
                        continue;
                    }
                }
                m_vecAwardMsgHnd[i].moveUp(false); //上移一格(update)
            }
            else
            {
                if (i < len)
                    len = i;
            }
        }

        GameObject goNew = NGUITools.AddChild(gameObject, m_goAwardPrefab);
        OK2_AwardMsgHnd getAwHnd = goNew.GetComponent<OK2_AwardMsgHnd>();
        if (len == oldLen)
        {
            m_vecAwardMsgHnd.Add(getAwHnd);
        }
        else
        {
            m_vecAwardMsgHnd[len] = getAwHnd;
        }
        getAwHnd.showAwardMsg(awType, odds, isMyFort);

        // The 120-second timeout removes the banner even if showWin is never called for this ID.
        cdToDel(len + 1, DEF_TIMEOUT_TO_DEL);

        return len + 1;   //就是陣列計算index+1
    }

    public void showWin(int ID, int win, 
                        int fishType = -3, bool isMyFort = false,
                        cbFunc cb = null)  //顯示得分數字動畫
    {
        int i = ID - 1;
        if (i >= m_vecAwardMsgHnd.Count || i < 0 || m_vecAwardMsgHnd[i] == null)
        {
            return;
        }

        if (isMyFort)
        {
            // Tier is the win per unit of odds: win 300 at odds 10 gives 30, which picks
            // SE_RESULT_3; odds 0 uses the raw win.
            int s = m_vecAwardMsgHnd[i].Odds != 0 ? win / m_vecAwardMsgHnd[i].Odds : win;
            AudioClip se = s < 10 ? OK2_GlobalResource.Instance.SndMgr.SE_RESULT_1 :
                           s < 20 ? OK2_GlobalResource.Instance.SndMgr.SE_RESULT_2 :
                           s < 50 ? OK2_GlobalResource.Instance.SndMgr.SE_RESULT_3 :
                           OK2_GlobalResource.Instance.SndMgr.SE_RESULT_4;
            OK2_GlobalResource.Instance.SndMgr.Play(se, false);
        }
        OK2_AwardMsgHnd awHnd = m_vecAwardMsgHnd[i];
        awHnd.moveUp(true);
        m_awardWinHnd.showAwardWin(awHnd.nowAwardMsg.type, win, fishType);
        // Coroutines cannot start on an inactive object, so in that case the callback runs at once
        // and the banner is removed without fading.
        if (gameObject.activeInHierarchy)
            StartCoroutine(_cdToDel(awHnd, DEF_CD_TO_DEL_TIME, cb));
        else
        {
            if (cb != null)
                cb();
            _onFadeOutOK(awHnd);
        }
    }
    
    public bool isMsgShow(int ID)
    {
        int i = ID - 1;
        if (i < 0 || m_vecAwardMsgHnd.Count <= i || m_vecAwardMsgHnd[i] == null)
            return false;
        return true;
    }

    /// <summary>
    /// True if any listed ID maps to a live banner; an empty list gives false.
    /// </summary>
    public bool isMsgShow(List<int> vecID)
    {
        if (vecID.Count == 0)
            return false;
        int i;
        for (int j = 0, jmax = vecID.Count; j < jmax; j++)
        {
            i = vecID[j] - 1;
            if (i < 0 || m_vecAwardMsgHnd.Count <= i || m_vecAwardMsgHnd[i] == null)
                continue;
            return true;
        }
        return false;
    }

    public void cdToDel(int ID, float cdTime = -1) //獨立時間計算倒數移除 
    {
        int i = ID - 1;
        if (i >= m_vecAwardMsgHnd.Count || i < 0 ||
            m_vecAwardMsgHnd[i] == null)
        {
            return;
        }
        // -1 selects the default of 5 seconds.
        if (cdTime == -1)
        {
            cdTime = DEF_CD_TO_DEL_TIME;
        }
        OK2_AwardMsgHnd awHnd = m_vecAwardMsgHnd[i];
        if (gameObject.activeInHierarchy)
            StartCoroutine(_cdToDel(awHnd, cdTime));
        else
            _onFadeOutOK(awHnd);
    }

    /// <summary>
    /// May run alongside another countdown for the same banner; whichever ends first fades it, and
    /// the later one sees the destroyed banner as null and skips its fade. The win display fades
    /// and cb runs in either case.
    /// </summary>
    IEnumerator _cdToDel(OK2_AwardMsgHnd msgHnd, float cdTime, cbFunc cb = null) //倒數移除計時
    {  
        yield return new WaitForSeconds(cdTime); //特效顯示
        if (msgHnd != null)
        {
            msgHnd.fadeOut(_onFadeOutOK); //移除字樣
        }
        m_awardWinHnd.fadeOut();  //消失秀分的文字

        if (cb != null)
        {
            cb();
        }
    }

    /// <summary>戰魚文字顯示秀分消失後callback設定null</summary>
    private void _onFadeOutOK(OK2_AwardMsgHnd msgHnd)
    {
        int Len = m_vecAwardMsgHnd.Count;
        for (int i = 0; i < Len; i++)
        {
            if (m_vecAwardMsgHnd[i] == msgHnd)
            {
                msgHnd.clear();
                m_vecAwardMsgHnd[i] = null;
                break;
            }
        }
    }
}
