/*
 * Displays one pooled score label in one of two modes. show sets the number at once in the
 * barrel's font and plays a one-second scale-in. rolling switches to the big-odds font and a
 * colored background, then counts up through a list of step scores while moving toward a target
 * position. Each step rolls the number with IG_NumberAnimation; its finish starts a short scale
 * jump, and the jump's finish starts the next step, until the list runs out and the finish
 * callback fires. clear either snaps an unfinished roll to its final score or returns the object
 * to OK2_PoolMgr.
 */
using UnityEngine;
using System.Collections.Generic;

public class OK2_winScoreHnd : MonoBehaviour
{
    public UILabel m_txtScore;
    public UIFont[] m_arFont;
    public UIFont m_fontBigOdds;
    public iG_UISpriteAnimation m_aniBigBg;
    public Color[] m_arBigBgColor;
    public AnimationCurve m_curveAppear;
    public AnimationCurve m_curveJumpOdds;

    private FinishRollingCB m_finishRollingCB;

    private Vector3 m_v3CbPos;
    private int m_iCbScore;

    private Vector3 m_v3CbToPos;
    private List<int> m_vecScore;
    private int m_iJumpScoreIndex;
    private EventDelegate m_edJumpToRolling;

    /// <summary>
    /// Seconds the number takes to roll to each step.
    /// </summary>
    private readonly float DEF_ROLLING_SCORE_JUMP_TIME = 0.8f;
    private int m_iSeOdear;

    private TweenPosition m_twPos;
    private TweenScale m_twScale;
    private Transform m_tf;

    private IG_NumberAnimation m_numAni;
    private bool m_isRolling = false;
    /// <summary>
    /// Seconds the rolling label takes to travel to v3To.
    /// </summary>
    private float DEF_GET_TO_PLAYER_TIME = 2;
    public bool isRolling { get { return m_isRolling; } }

    void Awake()
    {
        m_twScale = gameObject.GetComponent<TweenScale>();   //屬性縮放
        if (m_twScale == null)
        {
            Debug.LogError("get TweenScale Err !");
            // Without TweenScale the rest of Awake is skipped.
            return;
        }

        if(m_txtScore == null)
        {
            Debug.LogError("UILabel m_txtScore is null");
        }
        if (m_arFont.Length == 0)
        {
            Debug.LogError("UIFont[] m_arFont 沒設定");
        }
        if (m_fontBigOdds == null)
        {
            Debug.LogError("UIFont m_fontBigOdds 大倍數得分字型沒設定");
        }

        m_twScale.enabled = false;  //縮放隱藏
        m_twScale.ignoreTimeScale = false;
        m_tf = transform;
        m_numAni = gameObject.GetComponent<IG_NumberAnimation>();
        if (m_numAni == null)
        {
            m_numAni = gameObject.AddComponent<IG_NumberAnimation>();  //取得或加入化分數動畫
        }

        // F0 shows whole numbers with no decimals.
        m_numAni.m_sNumDisplayType = "F0";
        m_numAni.m_bInteger = true;
        // Created once so the add in _showJump and the later removes refer to the same instance.
        m_edJumpToRolling = new EventDelegate(_rollingScore);   //連鎖效果動畫演出
    }

    void Start()
    {
        enabled = false;
    }

    public void init()
    {
        // Appear effect: scale 0 to 1 over one second along m_curveAppear.
        if (m_twScale != null)
        {
            m_twScale.animationCurve = m_curveAppear;
            m_twScale.from = Vector3.zero;  //v3初始
            m_twScale.value = Vector3.zero;
            m_twScale.to = Vector3.one;
            m_twScale.duration = 1;  //持續時間
            m_twScale.ResetToBeginning();   //對象變數從新，通過begin計算
            m_twScale.enabled = true;  //啟動縮放
        }
    }

    public void forceRollToFinalScore()
    {
        // Only moves the index to the last step, so the step in progress finishes and the next
        // _rollingScore rolls straight to the final score.
        if (m_vecScore != null)
        {
            int iLast = m_vecScore.Count - 1;
            int iScore = iG_RatioCtrl.Instance.CreditToCent(m_vecScore[iLast], -1);
            if (m_txtScore.text != iScore.ToString())
            {
                m_iJumpScoreIndex = iLast;
            }
        }
    }

    public void clear()
    {
        // Unhooks the jump chain so no further step starts.
        m_twScale.RemoveOnFinished(m_edJumpToRolling);
        if (m_vecScore != null)
        {
            m_iJumpScoreIndex = m_vecScore.Count - 1;
            int iScore = iG_RatioCtrl.Instance.CreditToCent(m_vecScore[m_iJumpScoreIndex], -1);
            // An unfinished roll is snapped to its final value and the callback fires now; clear
            // then runs again a second later to do the teardown.
            if (m_txtScore.text != iScore.ToString())
            {
                m_numAni.SetFinishRollingCB(null);
                m_numAni.SetTargetNumberNow(iScore);

                if (m_finishRollingCB != null)
                {
                    m_finishRollingCB();
                }
                
                Invoke("clear", 1);
                return;
            }
        }

        // Cancels the pending fallback so the callback cannot fire after teardown.
        CancelInvoke("_waitToCallCB");
        m_finishRollingCB = null;
        m_vecScore = null;
        m_aniBigBg.gameObject.SetActive(false);
        OK2_PoolMgr.Instance.ClearScore(m_tf, 0.1f);
        OK2_GlobalResource.Instance.SndMgr.StopSoundByOrder(m_iSeOdear);
    }

    public void rolling(List<int> score, 
                        int BarrelID,
                        Vector3 v3To,
                        bool isMyFort, 
                        FinishRollingCB cb)
    {
        m_isRolling = true;
        // Fallback: if the step chain never completes, the callback still fires after 20 seconds.
        Invoke("_waitToCallCB", 20);
        m_txtScore.bitmapFont = m_fontBigOdds;
        m_txtScore.fontSize = 70;
        m_txtScore.spacingX = -35;
        m_txtScore.depth = 261;

        // BarrelID indexes m_arBigBgColor and must be within its length.
        m_aniBigBg.sprite.color = m_arBigBgColor[BarrelID];
        m_aniBigBg.gameObject.SetActive(true);
        
        m_finishRollingCB = cb;

        m_vecScore = score;
        m_iJumpScoreIndex = 0;

        // Full size at once; this mode does not play the appear tween.
        m_twScale.value = Vector3.one;

        _rollingScore();
        if (isMyFort)
        {
            // PlayByOdear returns a handle kept in m_iSeOdear, so the sound can be stopped when
            // the roll ends or on clear.
            if (score.Count > 1)
                m_iSeOdear = OK2_GlobalResource.Instance.SndMgr.
                                               PlayByOdear(OK2_GlobalResource.Instance.SndMgr.SE_SCORE_ADD, -0.2f);
            else
                m_iSeOdear = OK2_GlobalResource.Instance.SndMgr.
                                               PlayByOdear(OK2_GlobalResource.Instance.SndMgr.SE_SCORE_ROLLING, 0);
        }

        m_twPos = TweenPosition.Begin(gameObject, DEF_GET_TO_PLAYER_TIME, v3To);

        m_twPos.ignoreTimeScale = false;
    }

    public void show(int score, int BarrelID)
    {
        m_isRolling = false;

        m_twScale.RemoveOnFinished(m_edJumpToRolling);
        
        // A null list marks the label as not rolling for forceRollToFinalScore and clear.
        m_vecScore = null;

        int iCent = iG_RatioCtrl.Instance.CreditToCent(score, -1);
        m_numAni.SetTargetNumberNow(iCent);
        m_aniBigBg.gameObject.SetActive(false);

        // An out-of-range BarrelID keeps the previous font and only logs.
        if (BarrelID < m_arFont.Length)
        {
            m_txtScore.bitmapFont = m_arFont[BarrelID];
        }
        else
        {
            Debug.LogError("index out of range! BarrelID = " +BarrelID+ 
                           ", but the set Font len = " + m_arFont.Length);
        }
        m_txtScore.fontSize = 44;
        m_txtScore.spacingX = -10;
        m_txtScore.depth = 251;

        init();
    }

    /// <summary>
    /// Steps [2000, 4000, 5000] roll 0 to 2000, jump, to 4000, jump, to 5000, jump; the next call
    /// finds the index at 3, stops the sound and fires the callback a second later.
    /// </summary>
    private void _rollingScore()
    {
        // Removed first so each jump adds the delegate exactly once.
        m_twScale.RemoveOnFinished(m_edJumpToRolling);

        if (m_iJumpScoreIndex >= m_vecScore.Count)
        {
            OK2_GlobalResource.Instance.SndMgr.StopSoundByOrder(m_iSeOdear);
            Invoke("_waitToCallCB", 1);
            return;
        }
        
        int iCent = iG_RatioCtrl.Instance.CreditToCent(m_vecScore[m_iJumpScoreIndex], -1);
        // The first step counts up from 0 instead of from whatever the label last showed.
        if (m_iJumpScoreIndex == 0)
        {
            m_numAni.SetTargetNumberNow(0);
        }
        m_numAni.SetFinishRollingCB(_showJump);
        m_numAni.SetRollingTime(DEF_ROLLING_SCORE_JUMP_TIME);
        m_numAni.SetTargetNumber(iCent);

        m_iJumpScoreIndex++;
    }

    private void _showJump()
    {
        m_twScale.animationCurve = m_curveJumpOdds;
        m_twScale.duration = 0.5f;
        m_twScale.ResetToBeginning();
        m_twScale.AddOnFinished(m_edJumpToRolling);   //再準備跳動的連鎖動畫
        m_twScale.enabled = true;
    }


    private void _waitToCallCB()
    {
        // The 1-second and 20-second timers both target this method; any call of it still pending
        // is cancelled here.
        CancelInvoke("_waitToCallCB");
        m_isRolling = false;
        if (m_finishRollingCB != null)
        {
            m_finishRollingCB();
        }
    }
}
