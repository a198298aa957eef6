/*
 * King crocodile that swims and plays a jump animation once it has moved fast on enough physics
 * steps. FixedUpdate estimates speed from wall-clock ticks and position. Update watches the jump
 * frames to change sprite depth, then disables the behaviour. On death it freezes and shakes, then
 * shows coins and head after one second, with a 10-second setCanClear backup. setHitPOS can preset
 * where the head appears.
 */
using UnityEngine;
using DG.Tweening;

public class OK2_fishCrcdlKingHnd : OK2_KingFishCtrl
{
    private const int DEF_DEPTH_APPEAR = 19;
    private const int DEF_DEPTH_JUMP = 220;
    private const int DEF_DEPTH_OUT = 37;
    private const int DEF_FRAME_BITE = 12;
    private const int DEF_FRAME_JUMP_TO_OUT = 17;
    private const int DEF_JUMP_V = 250;
    private const int DEF_CAN_JUMP_COUNT = 5;

    public UIAtlas m_atlas_Jump;
    public aniInfo m_aniInfo_Jump;

    private Vector3 m_v3BefPos;
    private long m_lBefUpdTime;
    private float m_fBefDis;
    private int m_iCountV;

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        // Does not call base.Start; it seeds the clock for the first speed sample.
        m_lBefUpdTime = System.DateTime.Now.Ticks;
        m_iCountV = 0;
        enabled = true;
    }
    void Update()
    {
        if (m_AniScript.namePrefix == m_aniInfo_Jump.Prefix)
        {
            // Frame 12 raises depth to 220 so the jump draws above others. Frame 17 drops it to 37
            // and disables this behaviour, which also stops FixedUpdate until Swim or _setToJump
            // enables it.
            if (m_AniScript.CurrentFrame == DEF_FRAME_BITE)
                m_AniScript.sprite.depth = DEF_DEPTH_JUMP;
            if (m_AniScript.CurrentFrame == DEF_FRAME_JUMP_TO_OUT)
            {
                m_AniScript.sprite.depth = DEF_DEPTH_OUT;
                enabled = false;
            }
        }
    }
    void FixedUpdate()
    {
        // Speed is checked only while the swim animation plays and the manager allows fish
        // updates.
        if (m_AniScript.namePrefix == m_aniInfo_Swim.Prefix
            && OK2_GlobalResource.Instance.AllFishMgr.m_bUpdateFish)
        {
            long nowTime = System.DateTime.Now.Ticks;
            // Equal ticks would divide by zero, so that sample is skipped.
            if (nowTime == m_lBefUpdTime)
                return;
            Vector3 nowPos = m_tf.localPosition;
            float dis = Vector3.Distance(m_v3BefPos, nowPos);

            // Ticks are 100 ns, so multiplying by 1e-7 gives seconds. Moving 5 units in 200000
            // ticks (0.02 s) gives 250, which reaches DEF_JUMP_V.
            float v = dis / (float)((nowTime - m_lBefUpdTime) * 0.0000001);
            m_lBefUpdTime = nowTime;
            m_v3BefPos = nowPos;

            // A fast step counts only after a slower step with nonzero distance. The counter is
            // not reset on slow steps, so five fast steps since Swim trigger the jump.
            if ((v >= DEF_JUMP_V) && (m_fBefDis != 0))
            {
                m_iCountV++;
                if (m_iCountV >= DEF_CAN_JUMP_COUNT)
                    _setToJump();
            }
            else
            {
                m_fBefDis = dis;
            }
        }
    }

    //override
    public override void Swim()
    {
        // The appear depth is set before base.Swim. The finish callback is cleared afterwards so
        // _onJumpOK is not left attached.
        m_AniScript.sprite.depth = DEF_DEPTH_APPEAR;
        base.Swim();
        m_AniScript.callWhenFinished = null;
        // New speed baseline and counter, and enabled again since Update may have turned it off.
        m_v3BefPos = m_tf.localPosition;
        m_iCountV = 0;
        enabled = true;
    }
    //override
    public override void Die(OK2_fishHnd.cbFunc callback = null, bool dieRightNow = false)
    {
        if (m_bLife == false)
            return;

        m_cbDie = callback;
        m_bLife = false;

        _beGotten(dieRightNow);
    }
    //override
    protected override void _beGotten(bool dieRightNow = false)
    {
        Invoke("setCanClear", 10);

        if (m_AniScript.gameObject.activeSelf == false)
            m_AniScript.gameObject.SetActive(true);

        // Freezes the animation and this behaviour so no jump starts during death.
        m_AniScript.enabled = false;

        enabled = false;

        iG_ShakeEffect.Instance.doShake(8, 10, false, m_AniScript.transform);
        // One second of shaking, then coins and head.
        Invoke("_onGottenAniFinish", 1);
    }
    //override
    public override void fadeOut()
    {
        CancelInvoke("_setToJump");
        // Disabled before the base fade so no jump check runs while fading.
        enabled = false;
        base.fadeOut();
    }

    public void setHitPOS(Rect rect)
    {
        // Only x and y change. A nonzero value survives _showCoin, which replaces the head
        // position only when it is still zero.
        m_v3HeadShowPos.x = rect.center.x;
        m_v3HeadShowPos.y = rect.center.y;
    }

    //新crcdl 獲得操作心得
    private void _onGottenAniFinish()
    {
        _showCoin();

        _showHead(OK2_winHeadHnd.winHeadType.Crocodile);
        setCanClear();
    }
    private void _setToJump()
    {
        CancelInvoke("_setToJump");

        // Switches to the jump atlas and its settings, so Update's frame checks apply.
        _setAniInfo(m_atlas_Jump, m_aniInfo_Jump);

        // When the jump ends, swim resumes; enabling lets Update track the bite and exit frames.
        m_AniScript.callWhenFinished = _onJumpOK;
        enabled = true;
    }
    private void _onJumpOK()
    {
        // Swim resumes on the swim atlas. If Update disabled this behaviour at the exit frame, no
        // new jump is detected until Swim enables it.
        m_AniScript.callWhenFinished = null;
        _setAniInfo(m_atlas_swim, m_aniInfo_Swim);
    }
}
