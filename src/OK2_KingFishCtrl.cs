/*
 * Base for king fish that, once caught, burst into pooled coin animations around their body and
 * then show a win-head banner. Subclasses call _showCoin before _showHead, because _showCoin
 * records m_v3HeadShowPos from the first coin while that field is still zero. init sets it back to
 * zero so each reuse picks a new spot. A subclass can also preset it, and _showCoin then leaves it
 * alone. Each coin's animation hands itself back to the pool through its own CoinEfftInfo when it
 * finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class OK2_KingFishCtrl : OK2_fishHnd
{
    //coiin effect
    [System.Serializable]
    public class CoinEfftInfo
    {
        /// <summary>
        /// Holds the running pooled coin animation between _showCoin and its finish callback; null
        /// when idle.
        /// </summary>
        [HideInInspector]
        public iG_UISpriteAnimation m_aniCoinEfft = null;
        /// <summary>
        /// Offset in the fish's own local space; _showCoin converts it into the coin's pool parent
        /// space.
        /// </summary>
        public Vector3 v3Position;
        public float fScale = 1;

        /// <summary>
        /// Registered as the finish callback in _showCoin; it returns the transform to the pool and
        /// drops the reference so the entry can be reused on the next catch.
        /// </summary>
        public void onCoinEfftOK()
        {
            OK2_PoolMgr.Instance.ClearCoinEfft(m_aniCoinEfft.transform);
            m_aniCoinEfft = null;
        }
    }
    public List<CoinEfftInfo> m_vecCoinEfftInfo;

    //head
    protected Vector3 m_v3HeadShowPos = Vector3.zero;

    public override void init(int iMainScriptID, int FishKind, bool dontDel = false)
    {
        base.init(iMainScriptID, FishKind, dontDel);
        m_v3HeadShowPos = Vector3.zero;
    }
  
    protected void _showCoin()
    {
        for (int i = 0, imax = m_vecCoinEfftInfo.Count; i < imax; i++)
        {
            CoinEfftInfo info = m_vecCoinEfftInfo[i];
            Transform tfCoin = OK2_PoolMgr.Instance.CreateCoinEfft(info.fScale);

            // Parent the coin under the fish only long enough to apply v3Position in fish space,
            // then put it back. Setting Transform.parent keeps the world position, so the coin
            // stays at that spot and its localPosition becomes relative to the original parent.
            Transform tfParent = tfCoin.parent;
            tfCoin.parent = m_tf;
            tfCoin.localPosition = info.v3Position;
            tfCoin.parent = tfParent;

            // Only the first coin sets the head position, and only if nothing set it earlier. The
            // value is in the pool parent's local space.
            if (m_v3HeadShowPos == Vector3.zero)
                m_v3HeadShowPos = tfCoin.localPosition;
            info.m_aniCoinEfft = tfCoin.GetComponent<iG_UISpriteAnimation>();
            // The coin is reset and its callback is attached before it is enabled, so it plays
            // from frame one and its finish is always reported.
            info.m_aniCoinEfft.ResetToBeginning(false);
            info.m_aniCoinEfft.callWhenFinished = info.onCoinEfftOK;
            info.m_aniCoinEfft.enabled = true;
        }

        // One shake for the whole burst, not one per coin.
        iG_ShakeEffect.Instance.doShake(8, 10, false);
    }

    protected void _showHead(OK2_winHeadHnd.winHeadType headType)
    {
        Transform tfWinHead = OK2_PoolMgr.Instance.CreateHead();
        tfWinHead.localPosition = m_v3HeadShowPos;
        OK2_winHeadHnd winHead = tfWinHead.GetComponent<OK2_winHeadHnd>();

        Vector3 pos = winHead.m_aniEfft.gameObject.transform.localPosition;
        // Fort IDs 0 and 1 force the effect's y offset positive; any other fort forces it
        // negative. Example: y = -40 becomes 40 for FortID 0 and stays -40 for FortID 3.
        if (m_scoreInfo.hitFort.FortID < 2)
        {
            if (pos.y < 0)
                pos.y *= -1;
        }
        else
        {
            if (pos.y > 0)
                pos.y *= -1;
        }
        winHead.m_aniEfft.gameObject.transform.localPosition = pos;
        // The scale-head child gets the same adjusted offset, so both parts line up.
        winHead.m_twScaleHead.gameObject.transform.localPosition = pos;

        winHead.init();
        winHead.m_scoreInfo = m_scoreInfo;
        winHead.showEfft(headType);
    }
}
