/*
 * Bomb crab that, once killed, turns into a rotating radar with a range circle and fires a series
 * of bombs. Die shows the circle, passes _bigToBeGotten to _ToBig, and schedules a self-explosion
 * after 120 seconds. Each shootBomb with a new bullet ID either moves the crab to the centre
 * (bombTimes 0) or moves the circle to the target. When that tween ends, a 2-second coroutine
 * calls the stored shoot callback; a 10-second Invoke calls it too if it has not fired. doExplo
 * plays the blast, and a last blast ends with setCanClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Ok2 fish bomb hnd.
///  閃雷蟹程序
/// </summary>
public class OK2_fishBombHnd : OK2_fishHnd
{
    /// <summary>
    /// Receives the bullet ID of the shot being reported.
    /// </summary>
    public delegate void cbFuncShoot(int bulletID);

    /// <summary>炸彈蟹發射五次的地點</summary>
    public List<Vector3> m_vecBombPos;
    /// <summary> toBig後,對炸彈蟹移動的類別(螃蟹自己的不會隨著移動)</summary> 
    public TweenPosition m_twFishPos;
    /// <summary> AimToShoot的動畫,是個圓圈</summary>
    public TweenPosition m_twBombCirclePos;
    /// <summary> 閃電AimToShoot時配合面積大小的放大與縮小</summary>
    public TweenScale m_twBombCircleScale;
    /// <summary> 放雷達時的旋轉類別</summary>
    public TweenRotation m_twBombRotate;
    /// <summary> 顯示雷達調整方向restore 到0度的component</summary>
    public OK2_bombCircle m_BombCircle;
    /// <summary> 顯示AimToShoot的文字</summary>
    public UILabel m_txtBombNum;
    /// <summary> 閃電蟹傷害範圍</summary>
    public UISprite m_sptRange;
    /// <summary> 閃電蟹爆炸時的畫面</summary>
    public iG_UISpriteAnimation m_aniEfft;
    /// <summary> 避免一次爆炸被重複呼叫</summary>
    private int m_iBulletID;
    /// <summary> bomb circle物件</summary>
    private GameObject m_goBombCircle;
    /// <summary> AniEffect的物件</summary>
    private Transform m_tfAniEfft;
    /// <summary> m_vecBombPos的索引值，判斷判斷應該推送哪個位置炸彈(超過陣列數字會取餘數判斷)</summary>
    private int m_iBombPosIdx = 0;
    /// <summary>螃蟹移動完成後，使用toBig ani扭的事件註冊用</summary>
    private EventDelegate m_edFishMoveOK;
    /// <summary>toBig ani扭的事件註冊完成後，使用 居中including雷達與螃蟹 動畫和動畫完成的訊息註冊用</summary>
    private EventDelegate m_edShowScale;
    /// <summary> 炸彈發射後要通知的回呼</summary>
    private cbFuncShoot m_ShootCB;


    /// <summary> 炸彈蟹傷害範圍固定半徑,此準則有提供外部來顯示炸彈圈圈</summary>
    public readonly int DEF_EXPLO_R = 350;
    /// <summary> 傷害範圍圓圈根據炸彈蟹所在砲台決定size</summary>
    private readonly string DEF_BOMB_RANGE_NAME_PREFIX = "bullet_bomb_area_0";

    /// <summary> 此訊息有用扇型瞄址，item本身爆炸效果sprite偏移的位置</summary>
    public Vector3 BombEffectPos
    {
        get
        {
            // Where the explosion effect sits: zero for the first shot, then wherever the circle
            // was when _CallSendBlastREQ ran.
            return m_tfAniEfft.localPosition;
        }
    }
    /// <summary> 取得炸彈要AimToShoot到的玩家座標</summary>
    public Vector3 ShootToPos
    {
        get
        {
            // Wraps by modulo; with 5 positions, index 7 gives position 2.
            int idx = m_iBombPosIdx % m_vecBombPos.Count;
            return m_vecBombPos[idx];
        }
    }

    /// <summary> 參考目前炸彈蟹裡面的index</summary>
    public int BombTimes
    {
        // Counts the shots accepted since Die reset it to zero.
        get { return m_iBombPosIdx; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (m_atlas_toBig == null)
            Debug.LogError("m_atlas_toBig is null");
        if (m_atlas_get == null)
            Debug.LogError("m_atlas_get is null");
        // Only logs; ShootToPos still wraps over however many positions exist.
        if (m_vecBombPos.Count < 5)
            Debug.LogError("bomb explode position setting err!");
        if (m_twFishPos == null)
            Debug.LogError("m_twFishPos is null");
        if (m_twBombCirclePos == null)
            Debug.LogError("m_twBombCirclePos is null");
        if (m_twBombCircleScale == null)
            Debug.LogError("m_twBombCircleScale is null");
        if (m_twBombRotate == null)
            Debug.LogError("m_twBombRotate is null");
        if (m_BombCircle == null)
            Debug.LogError("m_BombCircle is null");
        if (m_txtBombNum == null)
            Debug.LogError("m_txtBombNum is null");
        if (m_sptRange == null)
            Debug.LogError("m_sptRange is null");

        m_goBombCircle = m_BombCircle.gameObject;
        m_tfAniEfft = m_aniEfft.transform;

        //註冊事件，ToBig的時候移動會OK
        m_edFishMoveOK = new EventDelegate(_onFishMoveOK);
        // Registered once here and kept across reuse. The crab's move finishing leads to
        // _onFishMoveOK; the circle's move finishing leads to _onChgSit.
        m_twFishPos.SetOnFinished(m_edFishMoveOK);
        //註冊事件，等待控制移動完成後的中心都準備好了之後執行AimToShoot
        m_edShowScale = new EventDelegate(_onChgSit);
        m_twBombCirclePos.SetOnFinished(m_edShowScale);
    }

    #region attribute
    #endregion attribute

    #region override
    public override void init(int iMainScriptID, int FishKind, bool bDontDel)
    {
        // Cancels any pending self-explosion from the previous life, then returns the circle,
        // radar, label and effect to their idle state before base.init.
        CancelInvoke("_ExploSelf");
        m_twBombCirclePos.from = Vector3.zero;
        m_twBombCirclePos.value = Vector3.zero;
        // from and value are both zero before the reset, so the circle starts at the centre.
        m_twBombCirclePos.ResetToBeginning();
        m_AniScript.sprite.enabled = true;
        m_twBombRotate.gameObject.SetActive(false);
        m_goBombCircle.SetActive(false);
        m_txtBombNum.text = "1";
        m_aniEfft.enabled = false;
        m_aniEfft.gameObject.SetActive(false);
        base.init(iMainScriptID, FishKind, bDontDel);
    }

    public override void Die(OK2_fishHnd.cbFunc callback = null, bool dieRightNow = false)
    {
        // Only the first Die call runs; later ones return at once.
        if (m_bLife == false)
            return;

        m_bLife = false;

        m_AniScript.sprite.depth = DEF_FISH_DIE_DEPTH;

        //初始化positionRotate設定
        m_iBombPosIdx = 0;

        //炸彈蟹範圍尺寸
        m_tf.localEulerAngles = Vector3.zero;
        // The range sprite depends on the barrel; BarrelID 3 selects "bullet_bomb_area_03".
        m_sptRange.spriteName = DEF_BOMB_RANGE_NAME_PREFIX + m_scoreInfo.BarrelID;
        m_BombCircle.showScale();
        m_goBombCircle.SetActive(true);
        m_txtBombNum.text = "1";

        _ToBig(_bigToBeGotten);
        // Only init cancels this, so the crab explodes on its own 120 s after Die unless it is
        // reused first.
        Invoke("_ExploSelf", 120);//若一次都沒射出去的話，兩分鐘後自己爆炸
    }

    private void _ExploSelf()
    {
        // A self-explosion counts as the last one, so the crab becomes clearable when its effect
        // finishes.
        doExplo(true);
    }

    /// <summary>
    /// 炸彈蟹射中此隻魚的瞬間，
    /// 會有兩種運作;
    ///     1)首部被射時螃蟹會傳送到砲中心，後續連發時再將AimToShoot瞄址位置給龍珠及雷達球用於播放AimToShoot效果
    ///     2)已經炸過的，此次被炸會根據螃蟹本身停留的位置來爆炸
    /// </summary>
    /// <param name="toX">炸彈要射到的X座標</param>
    /// <param name="toY">炸彈要射到的Y座標</param>
    /// <param name="bulletID">此次炸彈的子彈ID</param>
    /// <param name="bombTimes">已發射的次數</param>
    /// <param name="callback">發射完成後的回呼</param>
    public bool shootBomb(int toX, int toY, int bulletID, int bombTimes, cbFuncShoot callback)
    {
        // A repeated bullet ID is rejected with no state changed, so one hit cannot start two
        // shots.
        if (m_iBulletID == bulletID)
        {
            return false;
        }
        DebugConsole.LogWarning("shootBomb BulletID = " + bulletID);
        m_iBulletID = bulletID;
        // Only the latest callback is kept; _CallSendBlastREQ clears it after calling.
        m_ShootCB = callback;

        //呼叫SendBlast的保險程序
        CancelInvoke("_CallSendBlastREQ");
        // Restart the 10-second backup. If no tween path reports first, _CallSendBlastREQ runs
        // anyway; once it calls back, it cancels this invoke.
        Invoke("_CallSendBlastREQ", 10);

        // The branch follows the caller's bombTimes, not m_iBombPosIdx. toX and toY are not used
        // on the first shot.
        if (bombTimes == 0)
        {
            m_tfAniEfft.localPosition = Vector3.zero;

            //設定螃蟹回到畫面中央
            m_twFishPos.from = m_tf.localPosition;
            m_twFishPos.value = m_tf.localPosition;
            m_twFishPos.ResetToBeginning();
            m_twFishPos.to = Vector3.zero;
            m_twFishPos.enabled = true;

            //初始化
            m_txtBombNum.text = (bombTimes + 1) + "";
            m_sptRange.enabled = true;
            m_BombCircle.showScale();
        }
        else
        {
            Vector3 v3BombCirclePos = m_twBombCirclePos.transform.localPosition;
            // The circle starts from its current position and moves to (toX, toY), keeping the old
            // z. On finish, _onChgSit shows the range again and starts the wait.
            m_twBombCirclePos.from = v3BombCirclePos;
            m_twBombCirclePos.value = v3BombCirclePos;
            m_twBombCirclePos.ResetToBeginning();

            //設定AimToShoot到的訊息
            m_twBombCirclePos.to.x = toX;
            m_twBombCirclePos.to.y = toY;
            m_twBombCirclePos.enabled = true;

            //初始化
            m_txtBombNum.text = (bombTimes + 1) + "";

            //設定顯示AimToShoot
            m_twBombCircleScale.ResetToBeginning();
            m_twBombCircleScale.enabled = true;
        }

        // The shot is counted when accepted, before its explosion happens.
        ++m_iBombPosIdx;
        return true;
    }

    public void doExplo(bool isLastOnce = false)
    {
        DebugConsole.LogWarning("<>[]<>炸彈蟹doExplo, isLastOnce = " + isLastOnce);
        // Non-final blasts leave the circle and radar up for the next shot; only the range sprite
        // is hidden.
        m_sptRange.enabled = false;
        m_aniEfft.ResetToBeginning(true);
        m_aniEfft.gameObject.SetActive(true);
        m_aniEfft.enabled = true;
        iG_ShakeEffect.Instance.doShake(8, 10, false);

        if (isLastOnce)
        {
            // On the last blast the crab becomes clearable when the effect finishes; the circle
            // and radar are hidden at once.
            m_aniEfft.callWhenFinished = setCanClear;
            m_goBombCircle.SetActive(false);
            m_twBombRotate.gameObject.SetActive(false);
        }
    }
    #endregion override

    #region private
    /// <summary> 結束toBig程序</summary>
    private void _bigToBeGotten()
    {
        _beGotten();
    }

    /// <summary> 停止螃蟹的動畫並顯示雷達，雷達會訓轉至螃蟹朝向面</summary>
    protected override void _beGotten(bool dieRightNow = false)
    {
        // Does not call the base version. It hides the crab sprite and shows the radar with its
        // rotation restarted.
        m_AniScript.sprite.enabled = false;
        m_twBombRotate.ResetToBeginning();
        m_twBombRotate.gameObject.SetActive(true);
    }

    //若炸彈蟹畫出去的訊息抓OK的話推訊息
    private void _onFishMoveOK()
    {
        StopCoroutine("_onShootMoveOK");
        // Both tween paths end in the same 2-second wait before the shot is reported.
        StartCoroutine(_onShootMoveOK());
    }

    private void _onChgSit()
    {
        // The range and its scale pulse are shown again at the circle's new spot before waiting.
        m_sptRange.enabled = true;
        m_BombCircle.showScale();
        _onFishMoveOK();
    }

    /// <summary> 等待炸彈蟹位移完成後，center centerincluding炸彈蟹的雷達球及閃電球完成後，執行動畫</summary>
    IEnumerator _onShootMoveOK()
    {
        // Two seconds lets the move and scale animations play before the shot is reported.
        yield return new WaitForSeconds(2f);
        _CallSendBlastREQ();
        StopCoroutine("_onShootMoveOK");
    }

    /// <summary> 通知炸彈開始爆炸</summary>
    private void _CallSendBlastREQ()
    {
        // Puts the crab at the centre even if its move tween did not finish, as when the 10-second
        // backup fires first.
        if (m_tf != null && m_tf.localPosition != Vector3.zero)
            m_tf.localPosition = Vector3.zero;
        if (m_tfAniEfft != null)
            m_tfAniEfft.localPosition = m_twBombCirclePos.transform.localPosition;
        // The callback fires once per shot: it is cleared, coroutines stop and the backup invoke
        // is cancelled, so a later path finds null and does nothing.
        if (m_ShootCB != null)
        {
            m_ShootCB(m_iBulletID);
            m_ShootCB = null;
            StopAllCoroutines();
            CancelInvoke("_CallSendBlastREQ");
        }
    }
    #endregion private
}
