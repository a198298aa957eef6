/*
 * Shows a dragon by choosing single frames rather than playing an animation. Awake flattens the
 * frames of every atlas in m_vecAtlas into one list, and gotoFrame or setShowByTime pick an index,
 * swapping atlas at boundaries. setRotation and setPosition orient and place it. setHit and
 * revertHit tween its tint between white and a dimmed normal tint. showShakeDie shakes it, fires
 * the head callback after one second, fades it out, then restores frame 0 and full alpha; clear
 * does that reset at once and hides the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

//砲道分單砲 三連裝 五連裝的龍
//龍在各砲道式不同風格
public class OK2_dragonHnd : MonoBehaviour
{
    /// <summary> 用來記住加載進的每一張連續frame的atlas與index </summary>
    private class FrameInfo
    {
        /// <summary> 加載進的每一張atlas</summary>
        public UIAtlas m_atlas = null;

        /// <summary> 加載進的每一個frame</summary>
        public int m_iIndex = 0;
    }

    protected Color DEF_NORMAL_TINT;

    /// <summary> 當前的龍因要分砲道顯示,會有多份atlas </summary>
    [Tooltip("因為每個砲道的龍可能不同,所以比方三連砲的S型龍有兩份atlas")]
    public List<UIAtlas> m_vecAtlas = null;

    /// <summary> 等於gameObject.transform,因為效能最佳化要查詢一下 </summary>
    private Transform m_tf;
    /// <summary> 此物件播畫面的類別 </summary>
    private iG_UISpriteAnimation m_ani;
    /// <summary> 此物件之sprite </summary>
    private UISprite m_spt;

    /// <summary> 此龍所有的畫面,可查詢等於這隻龍動畫的長度 </summary>
    private List<FrameInfo> m_vecFrameAtlas;
    /// <summary> 被打到死亡時要淡出的類別</summary>
    private TweenAlpha m_twAlpha;
    /// <summary> 被擊中時要撥放閃爍效果的類別</summary>
    private TweenColor m_twColor;
    /// <summary> 標記是否被擊中死亡淡出程序</summary>
    private bool m_bDieShowing = false;

    /// <summary> 美術給的素材,在sprite的xml若有加tore的因素,要依照數值自行調整 </summary>
    public float m_fMaterialBrightness = 2f;

    public int frames
    {
        // Total across all atlases; two atlases of 30 and 20 frames give 50.
        get { return m_vecFrameAtlas.Count; }
    }

    public bool isDieShowing
    {
        get { return m_bDieShowing; }
    }

    void Awake()
    {
        // Only logs; with no atlases the list stays empty and gotoFrame later has nothing to
        // index.
        if (m_vecAtlas.Count == 0)
            Debug.LogError("Please set the dragon's Atlas!");

        m_ani = gameObject.GetComponent<iG_UISpriteAnimation>();
        // The animation component is kept disabled so it never advances frames by itself; it only
        // loads atlases and changes the sprite.
        m_ani.enabled = false;
        m_spt = m_ani.sprite;

        m_vecFrameAtlas = new List<FrameInfo>();
        for (int i = 0, imax = m_vecAtlas.Count; i < imax; i++)
        {
            m_ani.atlas = m_vecAtlas[i];
            m_ani.RebuildSpriteList();
            m_ani.m_iStartIndex = 0;
            m_ani.m_iEndIndex = 0;

            // m_ani.frames reflects the atlas just rebuilt. Entries keep that atlas and its local
            // index, in m_vecAtlas order. With atlases A(30) and B(20), global index 35 maps to B,
            // local 5.
            for (int j = 0, jmax = m_ani.frames; j < jmax; j++)
            {
                FrameInfo info = new FrameInfo();
                info.m_atlas = m_ani.atlas;
                info.m_iIndex = j;
                m_vecFrameAtlas.Add(info);
            }
        }

        m_tf = transform;

        // Each channel is 1 / m_fMaterialBrightness; with the default 2 the tint is (0.5, 0.5,
        // 0.5), making white in setHit a visible flash.
        DEF_NORMAL_TINT = new Color(1f / m_fMaterialBrightness, 1f / m_fMaterialBrightness, 1f / m_fMaterialBrightness);
        m_ani.sprite.color = DEF_NORMAL_TINT;
    }

    //因為有用到TweenColor的關係要先等Awake結束後才能關閉掉Script
    void Start()
    {
        this.enabled = false;
    }

    public void init()
    {

    }
    /// <summary>
    /// 完全隱藏掉龍的show,並暫時關掉此之neabled
    /// </summary>
    public void clear()
    {
        // The try/finally ensures the alpha, die flag and active state are reset even if gotoFrame
        // throws.
        try
        {
            gotoFrame(0);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }
        finally
        {
            if (m_twAlpha != null)
                m_twAlpha.enabled = false;
            m_ani.sprite.alpha = 1;
            m_bDieShowing = false;
            StopCoroutine("_waitShake");
            gameObject.SetActive(false);
            System.GC.Collect();
        }
    }
    /// <summary>
    /// 因龍的動畫並沒有真的讓他在播動畫,而會SetShow到填入值的畫面
    /// ,Step1:獲取到填入值所在segment的atlas,Step2:setAtlas加換ChangeSprite
    /// </summary>
    /// <param name="index"></param>
    public void gotoFrame(int index)
    {
        if (m_vecFrameAtlas == null)
            return;

        // Showing a frame also shows the object, since clear hides it.
        if (!gameObject.activeInHierarchy)
            gameObject.SetActive(true);

        // Out-of-range indices clamp; 60 in a 50-frame list shows frame 49, and -3 shows frame 0.
        if (index >= m_vecFrameAtlas.Count)
            index = m_vecFrameAtlas.Count - 1;
        if (index < 0)
            index = 0;

        FrameInfo info = m_vecFrameAtlas[index];
        // The atlas is assigned only when crossing into a different atlas; within one atlas only
        // the sprite index changes.
        if (m_ani.atlas != info.m_atlas)
        {
            m_ani.atlas = info.m_atlas;
        }
        m_ani.ChangeSprite(info.m_iIndex);
    }

    /// <summary>
    /// 設定文理要顯示在哪個畫面
    /// </summary>
    /// <param name="appearTime"></param>
    /// <param name="nowTime"></param>
    public void setShowByTime(float appearTime, float nowTime)
    {
        // Elapsed seconds times fps, truncated. Example: appear 2.0, now 3.5, 20 fps gives frame
        // 30. Times before appearance give a negative index, which gotoFrame clamps to 0.
        float _aniPassTime = nowTime - appearTime;

        int _click_index = (int)(_aniPassTime * m_ani.framesPerSecond);
        gotoFrame(_click_index);
    }

    /// <summary>
    /// 設定方向
    /// </summary>
    /// <param name="v3Pos"></param>
    /// <param name="v3NextPos"></param>
    public void setRotation(Vector3 v3Pos, Vector3 v3NextPos)
    {
        // m_tf is set in Awake, and activating an object for the first time runs Awake, so this
        // fills m_tf before use.
        if (m_tf == null)
            gameObject.SetActive(true);

        Vector3 rot = m_tf.localEulerAngles;
        float xdis = v3NextPos.x - v3Pos.x;
        float ydis = v3NextPos.y - v3Pos.y;

        // Four directions only. When horizontal movement dominates, z is 0 for rightward and 180
        // for leftward, and a 180 on x mirrors the sprite vertically. Example: moving (10, 3)
        // gives z 0, x 180; moving (-10, 3) gives z 180, x 0.
        if (Mathf.Abs(xdis) > Mathf.Abs(ydis))
        {
            rot.z = xdis >= 0 ? /*左邊小丑龍*/ 0 : 180;
            rot.x = xdis >= 0 ? ydis <= 0 ? 0 /*左邊小丑龍飛上*/ : 180 /*左邊小丑龍飛下*/ : ydis >= 0 ? 0 /* 右邊小丑龍飛上*/: 180; /*右邊小丑龍飛下*/
            rot.y = 0;
        }
        else
        {
            // When vertical movement dominates, z is 90 up or 270 down, and a 180 on y mirrors it;
            // moving (2, 10) gives z 90, y 0.
            rot.z = ydis >= 0 ? 90 : 270;
            rot.y = ydis >= 0 ? xdis >= 0 ? 0 /*飛上 右邊*/ : 180/*飛上左邊*/ : xdis <= 0 ? 0 /*飛右小丑龍飛下右邊*/: 180; /*飛右小丑龍飛下左邊*/
            rot.x = 0;
        }
        m_tf.localEulerAngles = rot;
    }

    /// <summary>
    /// 設定龍頭的位置
    /// </summary>
    /// <param name="v3Pos"></param>
    public void setPosition(Vector3 v3Pos)
    {
        m_tf.localPosition = v3Pos;
    }

    //牽涉到material效果問題,若沒有規格,使用Color來做閃爍效果
    public void setHit(float ToHitTime)
    {
        if (m_ani != null)
            m_twColor = TweenColor.Begin(m_ani.gameObject, ToHitTime, Color.white);
    }

    //牽涉到material效果問題,若沒有規格,使用Color來做閃爍效果
    public void revertHit(float ToHitTime)
    {
        if (m_ani != null)
        {
            if (m_twColor != null)
                m_twColor.enabled = false;
            m_twColor = TweenColor.Begin(m_ani.gameObject, ToHitTime, DEF_NORMAL_TINT);
        }
    }

    /// <summary>
    /// 龍玉死亡後後停止閃爍效果(呼叫revertHit後沒多久立即使用)
    /// </summary>
    public void revertHitNow()
    {
        if (!gameObject.activeInHierarchy)
            gameObject.SetActive(true);

        if (m_ani != null)
            m_ani.sprite.color = DEF_NORMAL_TINT;
    }

    /// <summary>
    /// 死亡後閃爍搭配淡出程序
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="winHead"></param>
    public void showShakeDie(OK2_AllFishMgr.cbFuncHead callback, OK2_winHeadHnd winHead)
    {
        // Blocks re-entry while dying; _waitShake or clear resets the flag.
        if (m_bDieShowing)
            return;
        m_bDieShowing = true;

        iG_ShakeEffect.Instance.doShake(8, 10, false, m_tf);

        if (gameObject.activeSelf == false)
            gameObject.SetActive(true);
        StartCoroutine(_waitShake(callback, winHead));
    }

    /// <summary>
    /// 顯示死亡後閃爍過了1sec就讓爆頭畫面runnnig
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="winHead"></param>
    /// <returns></returns>
    private IEnumerator _waitShake(OK2_AllFishMgr.cbFuncHead callback, OK2_winHeadHnd winHead)
    {
        // Timeline: one second of shaking, then the callback with winHead, a 0.5 s fade to alpha
        // 0, and a 0.6 s wait so the fade ends. Frame 0 and full alpha are then restored so the
        // next use starts visible.
        yield return new WaitForSeconds(1f);
        if (callback != null)
            callback(winHead);

        m_twAlpha = TweenAlpha.Begin(gameObject, 0.5f, 0);

        yield return new WaitForSeconds(0.6f);
        gotoFrame(0);
        m_twAlpha.enabled = false;
        m_ani.sprite.alpha = 1;
        m_bDieShowing = false;
    }
}
