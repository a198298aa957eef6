/*
 * King crab whose body and two claws are three sprite animations kept in step by _setAniInfo. Each
 * part gets the same timing settings and its own name prefix. setPosition turns the crab toward
 * its next point, flipping or holding the angle by the quadrant of its start point. setBeHit
 * counts hits and fades the right claw at 50 and the left at 100; Swim resets both. Death plays
 * the caught animation on all three parts, then coins and head, with a 10-second setCanClear
 * backup.
 */
using UnityEngine;
using DG.Tweening;

public class OK2_fishCrabKingHnd : OK2_KingFishCtrl
{
    private const int DEF_TIMES_HIT_TO_HIDE_RIGHT = 50;
    private const int DEF_TIMES_HIT_TO_HIDE_LEFT = 100;

    public iG_UISpriteAnimationMultiAtlas m_aniHandR;
    public iG_UISpriteAnimationMultiAtlas m_aniHandL;
    public string m_szPrefix_Walk_HandR;
    public string m_szPrefix_Walk_HandL;
    public string m_szPrefix_Get_HandR;
    public string m_szPrefix_Get_HandL;

    /// <summary>
    /// Last angle applied; 0 means none yet, and OnDisable clears it so a pooled crab starts fresh.
    /// </summary>
    private float m_fBefRot = 0;

    private int m_iHitTimes = 0;

    private void OnDisable()
    {
        m_fBefRot = 0;
    }

    //override
    public override void setPosition(Vector3 v3St, Vector3 v3Next)
    {
        float toX = v3Next.x - v3St.x;
        float toY = v3Next.y - v3St.y;
        Vector3 rot = Vector3.zero;
        // 57.29577951308 is degrees per radian. Moving right gives 90, up 180, left 270, and down
        // -90, which the next lines turn into 0.
        rot.z = 270 - Mathf.Atan2(toY, -toX) * 57.29577951308f;
        rot.z %= 360;
        if (rot.z < 0)
            rot.z += 360;

        if (m_fBefRot == 0)
            m_fBefRot = rot.z;

        // Each quadrant keeps one range of angles, turns one range by 180, and holds the previous
        // angle for the rest. Example: start in the upper right and move left, 270 becomes 90.
        // Results can be negative, such as 0 - 180 in the upper left.
        if (v3St.y > 0) //從上面往下打
        {
            if (v3St.x > 0) //在右邊
            {
                if (rot.z >= 180 && rot.z <= 270)
                    rot.z -= 180;
                else if (rot.z > 90)
                    rot.z = m_fBefRot;
            }
            else //在左邊
            {
                if (rot.z >= 270 || rot.z == 0)
                    rot.z -= 180;
                else if (rot.z < 90 || rot.z > 180)
                    rot.z = m_fBefRot;
            }
        }
        else //從下面往上打
        {
            if (v3St.x > 0)
            {
                if (rot.z >= 90 && rot.z <= 180)
                    rot.z -= 180;
                else if (rot.z < 270 && rot.z > 0)
                    rot.z = m_fBefRot;
            }
            else
            {
                if (rot.z >= 0 && rot.z <= 90)
                    rot.z -= 180;
                else if (rot.z < 180 || rot.z > 270)
                    rot.z = m_fBefRot;
            }
        }

        // Stored after adjustment, so a held angle keeps holding until a usable one appears.
        m_fBefRot = rot.z;
        m_tf.localEulerAngles = rot;

        // The path's z is dropped so it never affects draw depth.
        v3St.z = 0;
        m_tf.localPosition = v3St;
    }
    
    //override
    public override void Swim()
    {
        // Resets the hit count and makes the claws opaque again after any earlier fade.
        m_iHitTimes = 0;

        m_aniHandR.sprite.color = Color.white;
        m_aniHandL.sprite.color = Color.white;

        // All three parts share m_aniInfo_Swim and restart together, so they stay frame-aligned.
        _setAniInfo(m_AniScript, m_aniInfo_Swim, m_aniInfo_Swim.Prefix);
        _setAniInfo(m_aniHandR, m_aniInfo_Swim, m_szPrefix_Walk_HandR);
        _setAniInfo(m_aniHandL, m_aniInfo_Swim, m_szPrefix_Walk_HandL);
    }

    //override
    public override void Die(OK2_fishHnd.cbFunc callback = null, bool dieRightNow = false)
    {
        if (m_bLife == false)
            return;

        // dieRightNow is passed on, but this _beGotten does not use it.
        m_cbDie = callback;
        m_bLife = false;

        _beGotten(dieRightNow);
    }
    //override
    protected override void _beGotten(bool dieRightNow = false)
    {
        // Backup in case the body's finish callback never comes; _onGottenAniFinish also calls
        // setCanClear.
        Invoke("setCanClear", 10);
        _setAniInfo(m_AniScript, m_aniInfo_Get, m_aniInfo_Get.Prefix);
        _setAniInfo(m_aniHandR, m_aniInfo_Get, m_szPrefix_Get_HandR);
        _setAniInfo(m_aniHandL, m_aniInfo_Get, m_szPrefix_Get_HandL);
        // Only the body's finish drives coins and head.
        m_AniScript.callWhenFinished = _onGottenAniFinish;
    }

    //new
    public override void beHit()
    {
        base.beHit();
        // Records, in shared game data, the serial ID of the king crab hit most recently.
        OK2_GameData.Instance.m_iBefHitCrabKingSID = m_fishInfo.SerialID;
    }
    public void setBeHit()
    {
        m_iHitTimes++;

        // Exact equality makes each fade fire once per Swim, since only Swim resets the count.
        if(m_iHitTimes == DEF_TIMES_HIT_TO_HIDE_RIGHT)
        {
            // DOTween fades the claw's alpha to 0 over 0.5 s through the getter and setter.
            DOTween.ToAlpha(() => m_aniHandR.sprite.color, x => m_aniHandR.sprite.color = x, 0, 0.5f);
        }

        if (m_iHitTimes == DEF_TIMES_HIT_TO_HIDE_LEFT)
        {
            DOTween.ToAlpha(() => m_aniHandL.sprite.color, x => m_aniHandL.sprite.color = x, 0, 0.5f);
        }
    }

    //螃蟹獲得操作心得
    private void _onGottenAniFinish()
    {
        _showCoin();

        _showHead(OK2_winHeadHnd.winHeadType.Crab);
        setCanClear();
    }

    //private
    private void _setAniInfo(iG_UISpriteAnimation ani, OK2_fishHnd.aniInfo info, string namePrefix)
    {
        // Disable, configure, reset and re-enable, so the new settings start from their first
        // frame.
        ani.enabled = false;

        ani.m_FPS = info.FPS;
        ani.namePrefix = namePrefix;
        ani.loop = info.beLoop;

        ani.m_Snap = info.beSnap;
        ani.m_iStartIndex = info.StartIndex;
        ani.m_iEndIndex = info.EndIndex;

        ani.m_bHideWhenEnd = info.beHideWhenEnd;
        ani.m_bIgnoreTimeScale = info.beIgnoreTimeScale;

        ani.ResetToBeginning(true);
        ani.enabled = true;
    }


}
