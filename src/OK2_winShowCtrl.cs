/*
 * Spawns the visible payout for a catch: pooled score labels through showScore and a stream of
 * pooled coins through showCoin. For a rolling score it builds a list of intermediate scores from
 * the fish's odds table, so the label counts up in steps to the final win, and hands that list to
 * OK2_winScoreHnd.rolling. Otherwise the label shows the score at once. SndMgr and GameData are
 * cached in Start, so these methods rely on Start having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OK2_winShowCtrl : MonoBehaviour
{
    Vector3 m_v3;

    private OK2_SoundMgr SndMgr;
    private OK2_GameData GameData;

    /// <summary>
    /// Delay between coins, so 100 coins take about 5 seconds.
    /// </summary>
    readonly float DEF_PRE_COIN_SHOW_TIME = 0.05f;
    readonly int DEF_PRE_COIN_DIS_RANGE = 15;

    /// <summary>
    /// The odds range from min to max is split into DEF_JUMP_TIMES - 1 = 4 intervals.
    /// </summary>
    readonly int DEF_JUMP_TIMES = 5;

    private List<int> m_vecScore;

    void Awake()
    {
        m_v3 = Vector3.zero;
        m_vecScore = new List<int>();
    }

    void Start()
    {
        SndMgr = OK2_GlobalResource.Instance.SndMgr;
        GameData = OK2_GameData.Instance;

        enabled = false;
    }

    public void init()
    {
    }

    public void clear()
    {
        StopAllCoroutines();
    }

    public OK2_winScoreHnd showScore(Vector3 v3Pos,
                                     int Score, 
                                     int Odds,
                                     int fishID,
                                     int BarrelID,
                                     Vector3 v3To,
                                     bool isMyFort,
                                     bool bRolling = false,
                                     FinishRollingCB cb = null)
    {
        // No label for a zero or negative score; callers get null.
        if (Score <= 0)
            return null;

        Transform tf = OK2_PoolMgr.Instance.CreateScore();
        OK2_winScoreHnd scoreHnd = null;
        if (tf != null)
        {
            tf.localPosition = v3Pos;
            scoreHnd = tf.GetComponent<OK2_winScoreHnd>();
            OK2_PoolMgr.Instance.m_poolScore.Despawn(tf, 10);
            if (bRolling)
            {
                int s = 0;

                int b = 0;

                // A new list each call, since the handler keeps the reference it is given.
                m_vecScore = new List<int>();
                // m_OddsIndex 0 reads the small odds tables and any other value reads the big
                // ones, both indexed by fishID.
                if (GameData.m_sThemeSetting.m_OddsIndex == 0)
                {
                    s = GameData.m_sThemeSetting.m_vecFishOddsTableSmallMin[fishID];
                    b = GameData.m_sThemeSetting.m_vecFishOddsTableSmallMax[fishID];
                }
                else
                {
                    s = GameData.m_sThemeSetting.m_vecFishOddsTableBigMin[fishID];
                    b = GameData.m_sThemeSetting.m_vecFishOddsTableBigMax[fishID];
                }
                // Missing or fixed odds range: a single step holding the full score.
                if (s == 0 || b == 0 || s == b)
                {
                    m_vecScore.Add(Score);
                }
                else
                {
                    // With s 20, b 100, Odds 50 and Score 5000: c = ceil(80/4) = 20, t =
                    // ceil(30/20) + 1 = 3, sc = 100, giving steps 2000, 4000, 5000. The last step
                    // is capped at sc * Odds, which equals Score only when Score divides evenly by
                    // Odds.
                    int c = Mathf.CeilToInt((float)(b - s) / (DEF_JUMP_TIMES - 1));
                    int t = Mathf.CeilToInt((float)(Odds - s) / c) + 1;
                    int sc = (int)(Score / Odds);
                    int di = s;
                    for (int ti = 0; ti < t; ti++)
                    {
                        di = (s + ti * c);
                        if (di < Odds)
                        {
                            m_vecScore.Add(sc * di);
                        }
                        else
                        {
                            m_vecScore.Add(sc * Odds);
                        }
                    }
                }

                scoreHnd.rolling(m_vecScore, BarrelID, v3To, isMyFort, cb);

                v3Pos = v3To;
            }
            else
            {
                scoreHnd.show(Score, BarrelID);
            }
        }

        return scoreHnd;
    }


    public void showCoin(Vector3 v3Pos,
                         int Odds,
                         Vector3 v3ToPos,
                         bool isMyFort,
                         OK2_fishHnd.cbFunc callback = null)
    {
		if (Odds >= 10 && isMyFort == true)
		{
			AudioClip se = Odds >= 50 ? OK2_GlobalResource.Instance.SndMgr.SE_COIN_JUMP_3
                                      : OK2_GlobalResource.Instance.SndMgr.SE_COIN_JUMP_2;
            OK2_GlobalResource.Instance.SndMgr.Play(se, false);
		}
        StartCoroutine(_showCoin(v3Pos, Odds, v3ToPos, callback));
    }

    IEnumerator _showCoin(Vector3 v3Pos,
                          int iOdds,
                          Vector3 v3ToPos,
                          OK2_fishHnd.cbFunc callback = null)
    {
        // At most 100 coins; odds of 0 or less spawn none and go straight to the callback.
        int iLen = iOdds > 100 ? 100 : iOdds; //最多顯示一百個coin
        for (int i = 0; i < iLen; i++)
        {
            Transform tfCoin = OK2_PoolMgr.Instance.CreateCoin();
            // A failure on one coin is logged and the loop goes on to the next.
            try
            {
                OK2_winCoinHnd coinHnd = tfCoin.GetComponent<OK2_winCoinHnd>();
                // The int overload of Random.Range excludes its upper bound, so x varies by -15 to
                // 15.
                m_v3.x = v3Pos.x + Random.Range(-DEF_PRE_COIN_DIS_RANGE,
                                                DEF_PRE_COIN_DIS_RANGE + 1);
                m_v3.y = v3Pos.y;
                coinHnd.show(m_v3, v3ToPos);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
            }
            yield return new WaitForSeconds(DEF_PRE_COIN_SHOW_TIME);
        }

        if (callback != null)
        {
            callback();
        }
    }
}
