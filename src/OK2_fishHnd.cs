/*
 * Drives one pooled fish sprite through its whole life. Awake caches the animated sprite's
 * transform and builds collision rectangles. init resets the fish for reuse, plays the swim
 * animation and fades it in. Once the fade-in ends, m_bLife turns true. From then on the fish can
 * be hit, die normally (Die), die by wind (WindToDie then setWindToGetten), die by lightning chain
 * (showLightingEfft then showChainFishDie), or fade out. Every death path ends in setCanClear,
 * which raises m_bCanDel, and clear then returns the fish to the pool. Awake must run before init,
 * and m_scoreInfo and m_fishInfo must be filled in before a death or clear reads them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OK2_fishHnd : MonoBehaviour
{
    /// <summary>
    /// Callback type stored by Die in m_cbDie; clear hands it to showCoin.
    /// </summary>
    public delegate void cbFunc();

    /// <summary>
    /// How one offset axis is rewritten for a rotated fish. Negative flips the sign of that axis's
    /// own offset, Change takes the other axis's offset, and NegativeChange takes the other axis's
    /// offset with its sign flipped.
    /// </summary>
    private enum chgType { Same, Negative, Change, NegativeChange } // 圖要更換的型態

    //=== public var
    public iG_UISpriteAnimation m_AniScript;
    public UIAtlas m_atlas_swim;
    public UIAtlas m_atlas_toBig;
    public UIAtlas m_atlas_get;
    public aniInfo m_aniInfo_Swim;
    public aniInfo m_aniInfo_ToBig;
    public aniInfo m_aniInfo_Get;
    public GameObject m_goWindEfft; // 死亡時會噴出的風
    public TweenScale m_twScaleLightning; // 死亡時會出現的閃電
    /// <summary>
    /// Awake divides 1 by this value to build DEF_NORMAL_TINT, so the default of 2 gives a tint of
    /// 0.5 on each colour channel.
    /// </summary>
    public float m_fMaterialBrightness = 2f;

    /// <summary>
    /// When both sizes truncate to 0, size falls back to the first collision rectangle instead.
    /// </summary>
    public float m_Width;
    public float m_Height;
    /// <summary>
    /// If this list is empty, Awake adds one default entry, so index 0 always exists afterwards and
    /// size can rely on it.
    /// </summary>
    public List<colliderInfo> m_vecColliderInfo;
    /// <summary>
    /// When this list is non-empty, vecRect splits angles into 45-degree bands and uses these
    /// rectangles near the diagonals.
    /// </summary>
    public List<colliderInfo> m_vecBevelCollider;

    public bool m_bDieRotate; // 死亡時要不要 Rotate
    /// <summary>
    /// Stays false until the fade-in coroutine finishes. Die and WindToDie do nothing while it is
    /// false, and the position setter only writes while it is false.
    /// </summary>
    public bool m_bLife;
    /// <summary>
    /// Raised only by setCanClear; init lowers it again.
    /// </summary>
    public bool m_bCanDel;
    protected bool m_bHit;

    //=== protected var
    protected int m_iMainScriptID = -1;
    /// <summary>
    /// Transform of the animated sprite object, which is not necessarily this component's own
    /// transform; positions and rectangles are read from it.
    /// </summary>
    protected Transform m_tf;
    protected Rect m_Rect;
    /// <summary>
    /// Holds one rectangle per entry in m_vecColliderInfo, at the same index. The y value is built
    /// from the negated localPosition.y.
    /// </summary>
    protected List<Rect> m_vecRect; // 保存的是 世界座標系的位置
    /// <summary>
    /// Awake sizes this list to match m_vecBevelCollider, so _setColliderRect can index it.
    /// </summary>
    protected List<Rect> m_vecBevelRect;
    /// <summary>
    /// Sprite depth captured in Awake; init restores it only when the current depth equals
    /// DEF_FISH_DIE_DEPTH.
    /// </summary>
    protected int m_iDepth;

    public UISprite sprite { get { return m_AniScript.sprite; } }
    protected iG_UISpriteAnimation m_aniLightning;
    protected TweenPosition m_twPos;
    protected TweenAlpha m_twA;
    protected TweenRotation m_twRot;
    protected TweenColor m_twColor;

    /// <summary>
    /// Set by Die; clear passes it to showCoin and then drops it.
    /// </summary>
    protected cbFunc m_cbDie;

    [HideInInspector]
    public List<int> m_vecAwardMsgID;
    /// <summary>
    /// Handle to the running waitWindToGetten coroutine, kept so that setWindToGetten can stop it
    /// when called early.
    /// </summary>
    private IEnumerator m_delay;

    //=== public method
    public int MainScriptID { get { return m_iMainScriptID; } }
    public bool isLife { get { return m_bLife; } set { m_bLife = value; } }
    public bool isHit { get { return m_bHit; } set { m_bHit = value; } }
    /// <summary>
    /// Returns the larger of m_Width and m_Height, truncated. For example, 120.7 by 80 gives 120.
    /// When that is 0, it uses the larger side of vecRect[0], which also recomputes every
    /// rectangle.
    /// </summary>
    public int size
    {
        get
        {
            int size = m_Width > m_Height ? (int)m_Width : (int)m_Height;
            if (size == 0)
            {
                Rect rect = vecRect[0];
                size = rect.width > rect.height ? (int)rect.width : (int)rect.height;
            }
            return size;
        }
    }

    /// <summary>
    /// Normalises the z rotation into the 0 to 360 range. For example, -30 % 360 is -30, and adding
    /// 360 gives 330. It then picks a width/height swap and offset rewrites for the nearest quarter
    /// or eighth turn, refills the matching list and returns that live list. The rectangles are
    /// recomputed on every read.
    /// </summary>
    public virtual List<Rect> vecRect
    {
        get
        {
            float eulerZ = transform.localEulerAngles.z;
            eulerZ %= 360;
            if (eulerZ < 0) { eulerZ += 360; }
            bool chgHWScaleXY = false;
            chgType chgX = chgType.Same, chgY = chgType.Same;
            if (m_vecBevelCollider.Count == 0)
            {
                // Without bevel colliders, each band spans 90 degrees around 0, 90, 180 and 270. A
                // fish at 90 degrees swaps width and height, uses -OffsetY for x and OffsetX for
                // y. Angles from 315 to 45 keep Same on both axes.
                chgHWScaleXY = (45f <= eulerZ && eulerZ < 135f) || (225f <= eulerZ && eulerZ < 315f);
                if (45f <= eulerZ && eulerZ < 135f)
                {
                    chgX = chgType.NegativeChange;
                    chgY = chgType.Change;
                }
                else if (135f <= eulerZ && eulerZ < 225f)
                {
                    chgX = chgType.Negative;
                    chgY = chgType.Negative;
                }
                else if (225f <= eulerZ && eulerZ < 315f)
                {
                    chgX = chgType.Change;
                    chgY = chgType.NegativeChange;
                }
                _setColliderRect(ref m_vecColliderInfo, ref m_vecRect, chgHWScaleXY, chgX, chgY);
                return m_vecRect;
            }
            else
            {
                // With bevel colliders, each band spans 45 degrees. Bands centred on 45, 135, 225
                // and 315 use the bevel list. Width and height swap from 67.5 to 157.5 and from
                // 247.5 to 337.5. At 135, for example, the bevel list is used with the swap, x
                // gets -OffsetY and y gets OffsetX. The bands from 337.5 to 22.5 and from 22.5 to
                // 67.5 keep both offsets unchanged.
                chgHWScaleXY = (67.5f <= eulerZ && eulerZ < 157.5f) || (247.5f <= eulerZ && eulerZ < 337.5f);
                bool chgBevel = false;
                if (22.5f <= eulerZ && eulerZ < 67.5f)
                {
                    chgBevel = true;
                }
                else if (67.5f <= eulerZ && eulerZ < 112.5f)
                {
                    chgX = chgType.NegativeChange;
                    chgY = chgType.Change;
                }
                else if (112.5f <= eulerZ && eulerZ < 157.5f)
                {
                    chgBevel = true;
                    chgX = chgType.NegativeChange;
                    chgY = chgType.Change;
                }
                else if (157.5f <= eulerZ && eulerZ < 202.5f)
                {
                    chgX = chgType.Negative;
                    chgY = chgType.Negative;
                }
                else if (202.5f <= eulerZ && eulerZ < 247.5f)
                {
                    chgBevel = true;
                    chgX = chgType.Negative;
                    chgY = chgType.Negative;
                }
                else if (247.5f <= eulerZ && eulerZ < 292.5f)
                {
                    chgX = chgType.Change;
                    chgY = chgType.NegativeChange;
                }
                else if (292.5f <= eulerZ && eulerZ < 337.5f)
                {
                    chgBevel = true;
                    chgX = chgType.Change;
                    chgY = chgType.NegativeChange;
                }
                if (!chgBevel)
                {
                    _setColliderRect(ref m_vecColliderInfo, ref m_vecRect, chgHWScaleXY, chgX, chgY);
                    return m_vecRect;
                }
                else
                {
                    _setColliderRect(ref m_vecBevelCollider, ref m_vecBevelRect, chgHWScaleXY, chgX, chgY);
                    return m_vecBevelRect;
                }
            }
        }
    }

    /// <summary>
    /// Writes one rectangle into vecRect for each entry, at the same index, so vecRect must be at
    /// least as long as vecColliderInfo. The base size is the atlas sprite size times pixelSize.
    /// Under a swap, width and height trade places along with their scales, so the scaled box turns
    /// by a quarter. For example, a 100 by 40 sprite with scale 0.5 by 1, position (10, 20) and
    /// offsets (4, 2) gives x = 10 - 25 + 4 = -11, y = -20 - 20 - 2 = -42, width 50 and height 40.
    /// </summary>
    private void _setColliderRect(ref List<colliderInfo> vecColliderInfo, ref List<Rect> vecRect, bool chgHWScaleXY, chgType chgX, chgType chgY)
    {
        for (int i = 0, iCnt = vecColliderInfo.Count; i < iCnt; i++)
        {
            colliderInfo info = vecColliderInfo[i];
            var UISpData = info.SpriteView.GetAtlasSprite();
            float pixelSize = info.SpriteView.atlas.pixelSize;
            float width = UISpData.width * pixelSize;
            float height = UISpData.height * pixelSize;
            float newWidth = width;
            float newHeight = height;
            float scaleX = info.m_fScaleX;
            float scaleY = info.m_fScaleY;
            float OffsetX = info.OffsetX;
            float OffsetY = info.OffsetY;
            if (chgHWScaleXY)
            {
                newWidth = height;
                newHeight = width;
                scaleX = info.m_fScaleY;
                scaleY = info.m_fScaleX;
            }
            switch (chgX)
            {
                case chgType.Negative: OffsetX = -info.OffsetX; break;
                case chgType.Change: OffsetX = info.OffsetY; break;
                case chgType.NegativeChange: OffsetX = -info.OffsetY; break;
            }
            switch (chgY)
            {
                case chgType.Negative: OffsetY = -info.OffsetY; break;
                case chgType.Change: OffsetY = info.OffsetX; break;
                case chgType.NegativeChange: OffsetY = -info.OffsetX; break;
            }
            // Rect is a struct, so the element is copied, edited and then stored back; editing the
            // copy alone would leave the list unchanged.
            Rect rect = vecRect[i];
            rect.x = m_tf.localPosition.x - newWidth * 0.5f * scaleX + OffsetX;
            // The y axis is flipped here, so the offset is subtracted, and a positive OffsetY
            // moves the rectangle toward smaller values.
            rect.y = -m_tf.localPosition.y - newHeight * 0.5f * scaleY - OffsetY;
            rect.width = newWidth * scaleX;
            rect.height = newHeight * scaleY;
            vecRect[i] = rect;
        }
    }

    /// <summary>
    /// Sprite name prefixes for the lightning animation. The first plays while the chain is shown;
    /// showChainOKLightning switches to the second.
    /// </summary>
    protected string DEF_LIGHTNING_SHOW_PREFIX = "Eball_GReen_";
    protected string DEF_LIGHTNING_FINISH_PREFIX = "Eline_hit_";
    /// <summary>
    /// Half of the lightning sprite's local width.
    /// </summary>
    public float LightningR { get { return m_aniLightning.sprite.localSize.x * 0.5f; } }

    /// <summary>
    /// Durations in seconds. The fade-in length also times _onFadeInOK, so m_bLife turns on just as
    /// the alpha reaches 1.
    /// </summary>
    protected float DEF_SHOW_ALPHA_TIME = 0.4f;
    protected float DEF_FADE_OUT_ALPHA_TIME = 3f;

    protected float DEF_SHOW_GET_TIME = 1.5f;
    protected float DEF_GET_TO_PLAYER_TIME = 2f;
    protected float DEF_DIE_FISH_ROT_TIME = 4f;
    protected float DEF_TO_HIT_TIME = 0.1f;
    protected float DEF_HIT_TIME = 0.2f;
    /// <summary>
    /// The wind drift tween lasts 7 seconds, but waitWindToGetten fires after 6, so setWindToGetten
    /// stops the tween before it reaches its target.
    /// </summary>
    protected float DEF_WIND_TO_PLAYER_TIME = 7f;
    protected float DEF_WIND_TO_PLAYER_DIE_TIME = 6f;

    /// <summary>
    /// Sprite depths given to dying fish so they draw at a separate depth from living ones.
    /// </summary>
    protected int DEF_FISH_DIE_DEPTH = 149;
    protected int DEF_WIND_DIE_DEPTH = 170;
    protected virtual void Awake()
    {
        if (m_AniScript == null)
        {
            Debug.LogError("m_AniScript null");
        }
        m_tf = m_AniScript.transform;
        m_iDepth = m_AniScript.sprite.depth;

        // Guarantees at least one collider entry; a default entry then covers the full animated
        // sprite.
        if (m_vecColliderInfo.Count == 0)
        {
            colliderInfo info = new colliderInfo();
            m_vecColliderInfo.Add(info);
        }
        m_vecRect = new List<Rect>();
        for (int i = 0, iCnt = m_vecColliderInfo.Count; i < iCnt; i++)
        {
            colliderInfo info = m_vecColliderInfo[i];
            // An entry without its own sprite measures the animated sprite.
            if (info.SpriteView == null)
            {
                info.SpriteView = m_AniScript.sprite;
            }
            var UISpData = info.SpriteView.GetAtlasSprite();
            float pixelSize = info.SpriteView.atlas.pixelSize;
            float width = UISpData.width * pixelSize;
            float height = UISpData.height * pixelSize;
            // A Width or Height of 0, or one larger than the sprite, is clamped to the sprite
            // size, and the scale becomes the ratio. For example, a 200-wide sprite with Width 150
            // gets scale 0.75, while Width 0 becomes 200 with scale 1. The serialized entries are
            // changed in place.
            info.Width = (info.Width == 0 || info.Width > width) ? width : info.Width;
            info.Height = (info.Height == 0 || info.Height > height) ? height : info.Height;
            info.m_fScaleX = info.Width / width;
            info.m_fScaleY = info.Height / height;
            Vector3 pos = m_tf.localPosition;
            Rect rect = new Rect(pos.x - info.Width * 0.5f + info.OffsetX, -pos.y - info.Height * 0.5f - info.OffsetY, info.Width, info.Height);
            m_vecRect.Add(rect);
        }

        m_vecBevelRect = new List<Rect>();
        // Bevel entries get the same clamping and scales. Their list holds empty rectangles until
        // vecRect fills them.
        if (m_vecBevelCollider.Count > 0)
        {
            for (int i = 0, iCnt = m_vecBevelCollider.Count; i < iCnt; i++)
            {
                colliderInfo info = m_vecBevelCollider[i];
                if (info.SpriteView == null)
                {
                    info.SpriteView = m_AniScript.sprite;
                }
                var UISpData = info.SpriteView.GetAtlasSprite();
                float pixelSize = info.SpriteView.atlas.pixelSize;
                float width = UISpData.width * pixelSize;
                float height = UISpData.height * pixelSize;
                info.Width = (info.Width == 0 || info.Width > width) ? width : info.Width;
                info.Height = (info.Height == 0 || info.Height > height) ? height : info.Height;
                info.m_fScaleX = info.Width / width;
                info.m_fScaleY = info.Height / height;
                Vector3 pos = m_tf.localPosition;
                Rect rect = new Rect(pos.x - info.Width * 0.5f + info.OffsetX, -pos.y - info.Height * 0.5f - info.OffsetY, info.Width, info.Height);
                m_vecBevelRect.Add(new Rect());
            }
        }

        // Rotation tween created up front, disabled, and looping every 4 seconds. _beGotten uses
        // it together with the 720-degree span in m_v3RotZ whenever m_bDieRotate is set.
        if (m_bDieRotate)
        {
            m_twRot = gameObject.AddComponent<TweenRotation>();
            m_twRot.enabled = false;
            m_twRot.style = UITweener.Style.Loop;
            m_twRot.duration = DEF_DIE_FISH_ROT_TIME;
            m_twRot.ignoreTimeScale = true;
            m_v3RotZ = new Vector3(0f, 0f, 720f);
        }

        DEF_NORMAL_TINT = new Color(1f / m_fMaterialBrightness, 1f / m_fMaterialBrightness, 1f / m_fMaterialBrightness);
        m_AniScript.sprite.color = DEF_NORMAL_TINT;

        // Starts invisible; init fades the fish in.
        m_AniScript.sprite.alpha = 0;

        if (m_twScaleLightning != null)
        {
            m_aniLightning = m_twScaleLightning.GetComponent<iG_UISpriteAnimation>();
        }
        m_vecAwardMsgID = new List<int>();
    }

    protected Vector3 m_v3RotZ;
    protected Color DEF_NORMAL_TINT;
    protected iG_UISpriteAnimation m_aniCoinEfft;
    protected OK2_winScoreHnd m_winScoreHnd;
    protected virtual void Start()
    {
        enabled = false; // 把 Start 關掉,等到放掉再讓 Update 執行。
    }

    /// <summary>
    /// Supplies ID, FishKind and Position, which decide the special cases in Die, beHit and
    /// position.
    /// </summary>
    public ControlManager.sFishStatus m_fishInfo;
    public float m_fBefUpdTime = 0;
    /// <summary>
    /// Prepares a pooled fish for reuse. It stops old coroutines and any pending setCanClear so
    /// that a timer from the previous life cannot mark this one deletable. It shows the wind or
    /// lightning effect that matches FishKind and hides both for other kinds. It resets flags and
    /// depth, restarts the swim animation at the normal tint, and fades in over
    /// DEF_SHOW_ALPHA_TIME; only after that does m_bLife become true.
    /// </summary>
    public virtual void init(int iMainScriptID, int FishKind, bool dontDel = false)
    {
        StopAllCoroutines();
        CancelInvoke("setCanClear");
        m_iMainScriptID = iMainScriptID;
        m_bDontDel = dontDel;
        if (FishKind == (int)OK2_GlobalResource.sFishKind.Wind)
        {
            if (m_goWindEfft != null)
            {
                m_goWindEfft.SetActive(true);
            }
            else
            {
                Debug.LogError("fish init: set Wind, but goWindEfft is null!");
            }
        }
        else if (FishKind == (int)OK2_GlobalResource.sFishKind.Lightning)
        {
            if (m_twScaleLightning != null)
            {
                m_aniLightning.namePrefix = DEF_LIGHTNING_SHOW_PREFIX;
                // Jumps the lightning scale straight to its end value and leaves the tween off, so
                // the ball appears at full size without animating.
                m_twScaleLightning.value = m_twScaleLightning.to;
                m_twScaleLightning.enabled = false;
                m_twScaleLightning.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("fish init: set Lightning, but goWindEfft is null!");
            }
        }
        else
        {
            if (m_goWindEfft != null && m_goWindEfft.activeInHierarchy)
            {
                m_goWindEfft.SetActive(false);
            }
            if (m_twScaleLightning != null && m_twScaleLightning.gameObject.activeInHierarchy)
            {
                m_twScaleLightning.gameObject.SetActive(false);
            }
        }
        m_bLife = false;
        m_bCanDel = false;
        m_bHit = false;
        m_vecAwardMsgID.Clear();
        m_winScoreHnd = null;
        // A wind or lightning death leaves depth at DEF_WIND_DIE_DEPTH, which this check does not
        // match.
        if (m_AniScript.sprite.depth == DEF_FISH_DIE_DEPTH)
        {
            m_AniScript.sprite.depth = m_iDepth;
        }
        Swim();
        m_AniScript.sprite.color = DEF_NORMAL_TINT;

        // Stops and rewinds any earlier alpha tween before TweenAlpha.Begin starts a new fade from
        // alpha 0.
        if (m_twA != null)
        {
            m_twA.enabled = false;
            m_twA.ResetToBeginning();
        }
        m_AniScript.sprite.alpha = 0;
        m_twA = TweenAlpha.Begin(gameObject, DEF_SHOW_ALPHA_TIME, 1f);
        StartCoroutine(_onFadeInOK());
    }

    /// <summary>
    /// Marks the fish deletable unless its win score is still rolling. In that case it forces the
    /// roll to its final value and tries again after 2 seconds. It is reached from animation-finish
    /// callbacks, the fade-out and gotten coroutines, the 30-second fallback in _beGotten, and the
    /// callback handed to showScore.
    /// </summary>
    public virtual void setCanClear()
    {
        CancelInvoke("setCanClear");
        if (m_winScoreHnd != null)
        {
            if (!m_winScoreHnd.isRolling)
            {
                m_bCanDel = true;
            }
            else
            {
                m_winScoreHnd.forceRollToFinalScore();
                Invoke("setCanClear", 2f);
            }
        }
        else
        {
            m_bCanDel = true;
        }
    }
    /// <summary>
    /// Stops every tween and drops the score display and effects. It schedules the fish's award
    /// messages for removal after delayTime. If a score is pending, it shows coins flying to
    /// v3ToPos and then zeroes the score, so a repeated clear does not pay out twice. Finally it
    /// returns the coin effect at once and the fish after delayTime to the pool. hitFort must be
    /// set whenever award ids or a positive score exist.
    /// </summary>
    public virtual void clear(float delayTime = 0.3f)
    {
        // tween 相關
        {
            if (m_twA != null) { m_twA.enabled = false; }
            if (m_twPos != null) { m_twPos.enabled = false; }
            if (m_twRot != null) { m_twRot.enabled = false; }
            if (m_twColor != null) { m_twColor.enabled = false; }
        }

        // 噴風 相關
        {
            if (m_winScoreHnd != null)
            {
                m_winScoreHnd.clear();
                m_winScoreHnd = null;
            }
            if (m_goWindEfft != null && m_goWindEfft.activeInHierarchy)
            {
                m_goWindEfft.SetActive(false);
            }
        }

        // 閃電 相關
        {
            if (m_twScaleLightning != null)
            {
                m_twScaleLightning.enabled = false;
                m_twScaleLightning.ResetToBeginning();
                m_twScaleLightning.gameObject.SetActive(false);
            }
        }
        for (int i = 0, iCnt = m_vecAwardMsgID.Count; i < iCnt; ++i)
        {
            int iCmdId = m_vecAwardMsgID[i];
            m_scoreInfo.hitFort.AwardMsgCtrl.cdToDel(iCmdId, delayTime);
            List<int> vec = m_scoreInfo.hitFort.m_arrMsgInx[(int)OK2_GlobalResource.eMSG_IDX.AALL_BIG].vecID;
            if (vec.Contains(iCmdId))
            {
                // Removes only the first matching id from the fort's list.
                vec.RemoveAt(vec.IndexOf(iCmdId));
            }
        }
        m_vecAwardMsgID.Clear();

        if (m_scoreInfo.Score > 0)
        {
            OK2_GlobalResource.Instance.WinShowCtrl
                .showCoin(position, m_scoreInfo.Odds, m_scoreInfo.v3ToPos, m_scoreInfo.hitFort.isMyFort, m_cbDie);
            m_scoreInfo.Score = 0;
        }

        if (m_aniCoinEfft != null)
        {
            OK2_PoolMgr.Instance.ClearCoinEfft(m_aniCoinEfft.transform, 0f);
            m_aniCoinEfft = null;
        }

        OK2_PoolMgr.Instance.ClearFish(m_tf, delayTime);
        // m_cbDie has already been handed to showCoin above when a score was pending, so dropping
        // it here only ends this fish's hold on it.
        if (m_cbDie != null)
        {
            m_cbDie = null;
        }
    }

    public void OnDestroy()
    {
        m_AniScript = null;
        m_atlas_swim = null;
        m_atlas_toBig = null;
        m_atlas_get = null;
        m_aniInfo_Swim = null;
        m_aniInfo_ToBig = null;
        m_aniInfo_Get = null;
        m_goWindEfft = null;
        m_twScaleLightning = null;
        m_vecColliderInfo = null;
        m_vecBevelCollider = null;
        m_tf = null;
        m_vecRect = null;
        m_vecBevelRect = null;
        m_aniLightning = null;
        m_twPos = null;
        m_twA = null;
        m_twRot = null;
        m_twColor = null;
        m_cbDie = null;
        m_vecAwardMsgID = null;
        m_aniCoinEfft = null;
        m_winScoreHnd = null;
        m_delay = null;
    }

    
    /// <summary>
    /// Last position written by setPosition or the position setter; Die places the coin effect
    /// here.
    /// </summary>
    protected Vector3 m_v3Pos = Vector3.zero;
    /// <summary>
    /// Faces the fish along the segment from v3St to v3Next and places it at v3St with z forced to
    /// 0. For example, moving right (1, 0) gives 270 - 180 = 90, moving up (0, 1) gives 180, and
    /// moving left gives 270. Unlike the position setter, this does not check m_bLife.
    /// </summary>
    public virtual void setPosition(Vector3 v3St, Vector3 v3Next)
    {
        float distX = v3Next.x - v3St.x;
        float distY = v3Next.y - v3St.y;
        Vector3 euler = Vector3.zero;
        euler.z = 270f - Mathf.Atan2(distY, -distX) * Mathf.Rad2Deg;
        m_tf.localEulerAngles = euler;
        v3St.z = 0;
        m_v3Pos = v3St;
        m_tf.localPosition = m_v3Pos;
    }
    public virtual Vector3 position
    {
        get
        {
            // Without the cached transform, it falls back to this object's own transform and then
            // to the stored fish info position.
            if(m_tf == null){
                if( gameObject != null && base.transform != null ){
                    return base.transform.localPosition;
                }else{
                    Debug.LogError("▃ fishHnd::get position : gameObject is null ? " + (gameObject==null)+ ", fishInfo.Position is null ? " +(false));
                    return m_fishInfo.Position;
                }
            }
            return m_tf.localPosition;
        }
        set
        {
            // Ignores writes while the fish is alive, so external moves only apply before the
            // fade-in finishes or after death.
            if (!m_bLife)
            {
                m_v3Pos = value;
                m_tf.localPosition = value;
            }
        }
    }

    public virtual void Swim()
    {
        // With no swim atlas, the animation is simply switched off and the sprite keeps its
        // current frame.
        if (m_atlas_swim == null)
        {
            m_AniScript.enabled = false;
            return;
        }
        _setAniInfo(m_atlas_swim, m_aniInfo_Swim);
    }

    /// <summary>
    /// Creates the win-score display only once per life. The loop flag passed in is true only when
    /// a get atlas exists, its animation loops and the death is not immediate. setCanClear is
    /// registered as the display's callback.
    /// </summary>
    protected void _showWinScore(bool dieRightNow)
    {
        if (m_winScoreHnd == null)
        {
            m_winScoreHnd = OK2_GlobalResource.Instance.WinShowCtrl
            .showScore(position, m_scoreInfo.Score, m_scoreInfo.Odds, m_fishInfo.ID, m_scoreInfo.BarrelID,
                        m_scoreInfo.v3ToGetten, m_scoreInfo.hitFort.isMyFort, m_atlas_get != null && m_aniInfo_Get.beLoop && !dieRightNow, setCanClear);
        }
    }

    /// <summary>
    /// Finish callback of the coin effect; it returns the effect to the pool and forgets it.
    /// </summary>
    protected void _onCoinEfftOK()
    {
        OK2_PoolMgr.Instance.ClearCoinEfft(m_aniCoinEfft.transform, 0f);
        m_aniCoinEfft = null;
    }

    protected virtual IEnumerator _onFadeInOK()
    {
        yield return new WaitForSeconds(DEF_SHOW_ALPHA_TIME);
        m_bLife = true;
    }

    protected IEnumerator _onFadeOutOK()
    {
        yield return new WaitForSeconds(DEF_FADE_OUT_ALPHA_TIME);
        setCanClear();
    }

    /// <summary>
    /// Used when there is no get atlas, giving the death a short pause before the fish becomes
    /// deletable.
    /// </summary>
    protected IEnumerator _waitGottenOK(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        setCanClear();
    }

    public IEnumerator waitWindToGetten(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        setWindToGetten();
    }

    /// <summary>
    /// Kills a live fish once: it stores the callback, raises the depth, starts the score and the
    /// get animation. A looping get animation or a wind fish also spawns a pooled coin effect at
    /// the fish and, unless the death is immediate, the fish is a wind fish or its ID is 24, 25 or
    /// 26, tweens toward v3ToGetten over 2 seconds. Any other fish spins 1080 degrees per 4-second
    /// loop.
    /// </summary>
    public virtual void Die(cbFunc callback = null, bool dieRightNow = false)
    {
        if (!m_bLife) { return; }
        m_cbDie = callback;
        m_bLife = false;
        m_AniScript.sprite.depth = DEF_FISH_DIE_DEPTH;

        _showWinScore(dieRightNow);
        _beGotten(dieRightNow);

        if (m_aniInfo_Get.beLoop
            || m_fishInfo.FishKind == (int)OK2_GlobalResource.sFishKind.Wind)
        {
            Transform t = OK2_PoolMgr.Instance.CreateCoinEfft(1f);
            t.localPosition = m_v3Pos;
            m_aniCoinEfft = t.GetComponent<iG_UISpriteAnimation>();
            m_aniCoinEfft.ResetToBeginning(false);
            m_aniCoinEfft.callWhenFinished = _onCoinEfftOK;
            m_aniCoinEfft.enabled = true;
            if (!dieRightNow && m_fishInfo.FishKind != (int)OK2_GlobalResource.sFishKind.Wind
                && m_fishInfo.ID != 24 && m_fishInfo.ID != 25 && m_fishInfo.ID != 26)
            {
                m_twPos = TweenPosition.Begin(gameObject, DEF_GET_TO_PLAYER_TIME, m_scoreInfo.v3ToGetten);
            }
        }
        else
        {
            if (m_atlas_get == null)
            {
                // No get atlas means the swim animation keeps playing, so it is sped up to 30
                // frames per second during the spin.
                m_AniScript.m_FPS = 30;
            }           

            if (m_twRot == null)
            {
                m_twRot = gameObject.AddComponent<TweenRotation>();
                m_twRot.enabled = false;
                m_twRot.style = UITweener.Style.Loop;
                m_twRot.duration = DEF_DIE_FISH_ROT_TIME;
                m_twRot.ignoreTimeScale = true;
            }

            Vector3 rotR = m_tf.localEulerAngles;
            m_twRot.from = rotR;
            rotR.z += 1080f;
            m_twRot.to = rotR;
            m_twRot.enabled = true;
        }
    }

    /// <summary>
    /// Wind death: flashes white and raises the depth. It spins 2160 degrees, six turns, per
    /// 4-second loop while drifting toward v3ToGetten over 7 seconds. A coroutine finishes the
    /// death through setWindToGetten after 6 seconds.
    /// </summary>
    public void WindToDie()
    {
        if (!m_bLife) { return; }
        m_bLife = false;
        m_bHit = true;

        m_twColor = TweenColor.Begin(m_AniScript.gameObject, DEF_TO_HIT_TIME, Color.white);

        m_AniScript.sprite.depth = DEF_WIND_DIE_DEPTH;
        m_AniScript.m_FPS = 30;

        if (m_twRot == null)
        {
            m_twRot = gameObject.AddComponent<TweenRotation>();
            m_twRot.enabled = false;
            m_twRot.style = UITweener.Style.Loop;
            m_twRot.duration = DEF_DIE_FISH_ROT_TIME;
            m_twRot.ignoreTimeScale = true;
        }

        Vector3 rotR = m_tf.localEulerAngles;
        m_twRot.from = rotR;
        rotR.z += 2160f;
        m_twRot.to = rotR;
        m_twRot.enabled = true;

        m_twPos = TweenPosition.Begin(gameObject, DEF_WIND_TO_PLAYER_TIME, m_scoreInfo.v3ToGetten);
        m_delay = waitWindToGetten(DEF_WIND_TO_PLAYER_DIE_TIME);
        StartCoroutine(m_delay);
    }

    /// <summary>
    /// Completes a wind death. It can be called before the 6-second coroutine fires, so it stops
    /// that coroutine and the drift tween first, then shows the score and starts the immediate get
    /// sequence.
    /// </summary>
    public void setWindToGetten()
    {
        if (m_delay != null)
        {
            StopCoroutine(m_delay);
            m_delay = null;
        }
        if (m_twPos != null && m_twPos.enabled)
        {
            m_twPos.enabled = false;
        }

        _showWinScore(true);
        _beGotten(true);
    }

    /// <summary>
    /// Lightning death: clears m_bLife without checking it and raises the depth. A rotation tween
    /// created here spins 360 degrees per 2 seconds. An existing tween keeps its earlier duration
    /// and only gets new angles. The lightning scale tween replays from its start.
    /// </summary>
    public void showLightingEfft()
    {
        m_bLife = false;
        m_AniScript.sprite.depth = DEF_WIND_DIE_DEPTH;

        if (m_twRot == null)
        {
            m_twRot = gameObject.AddComponent<TweenRotation>();
            m_twRot.enabled = false;
            m_twRot.style = UITweener.Style.Loop;
            m_twRot.duration = DEF_GET_TO_PLAYER_TIME;
            m_twRot.ignoreTimeScale = true;
        }

        Vector3 rotR = m_tf.localEulerAngles;
        m_twRot.from = rotR;
        rotR.z += 360f;
        m_twRot.to = rotR;
        m_twRot.enabled = true;

        if (m_twScaleLightning != null)
        {
            m_aniLightning.namePrefix = DEF_LIGHTNING_SHOW_PREFIX;
            m_twScaleLightning.ResetToBeginning();
            m_twScaleLightning.enabled = true;
            m_twScaleLightning.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Swaps the lightning animation to its finishing frames once the chain has completed.
    /// </summary>
    public void showChainOKLightning()
    {
        m_aniLightning.namePrefix = DEF_LIGHTNING_FINISH_PREFIX;
    }

    /// <summary>
    /// Completes a lightning chain death in the same way as setWindToGetten.
    /// </summary>
    public void showChainFishDie()
    {
        _showWinScore(true);
        _beGotten(true);
    }

    /// <summary>
    /// Fish ID 23 also forwards the hit to the dragon handler. Each hit cancels the pending revert
    /// before scheduling a new one, so rapid hits keep the white flash on until 0.2 seconds after
    /// the last hit.
    /// </summary>
    public virtual void beHit()
    {
        if (m_fishInfo.ID == 23)
        {
            OK2_GlobalResource.Instance.DragonHnd.setHit(DEF_TO_HIT_TIME);
        } 

        CancelInvoke("revertHit");
        m_bHit = true;
        m_twColor = TweenColor.Begin(m_AniScript.gameObject, DEF_TO_HIT_TIME, Color.white);
        Invoke("revertHit", DEF_HIT_TIME);
    }

    public virtual void revertHit()
    {
        if( m_fishInfo.ID == 23 ){
            OK2_GlobalResource.Instance.DragonHnd.revertHit(DEF_TO_HIT_TIME);
        }
        // Stops the flash tween so the fade back to DEF_NORMAL_TINT starts from the current
        // colour.
        m_twColor.enabled = false;
        m_twColor = TweenColor.Begin(m_AniScript.gameObject, DEF_TO_HIT_TIME, DEF_NORMAL_TINT);
        m_bHit = false;
    }

    /// <summary>
    /// Takes the fish out of play and fades the alpha from 1 to 0 over 3 seconds; _onFadeOutOK then
    /// calls setCanClear.
    /// </summary>
    public virtual void fadeOut()
    {
        m_bLife = false;
        if (m_twA != null)
        {
            m_twA.enabled = false;
            m_twA.ResetToBeginning();
        }
        m_AniScript.sprite.alpha = 1;
        m_twA = TweenAlpha.Begin(gameObject, DEF_FADE_OUT_ALPHA_TIME, 0f);
        StartCoroutine(_onFadeOutOK());
    }

    /// <summary>
    /// Always schedules setCanClear after 30 seconds as a fallback. Without a get atlas, the fish
    /// clears after 1 second, but only while it is active, because a coroutine cannot start on an
    /// inactive object. A non-looping or immediate get animation clears the fish when it finishes.
    /// A looping one either spins or turns the fish to 180 degrees.
    /// </summary>
    protected virtual void _beGotten(bool dieRightNow = false)
    {
        Invoke("setCanClear", 30f);

        if (m_atlas_get == null)
        {
            if (gameObject.activeInHierarchy) { StartCoroutine(_waitGottenOK(1)); }
            return;
        }
        _setAniInfo(m_atlas_get, m_aniInfo_Get);
        if (!m_aniInfo_Get.beLoop || dieRightNow)
        {
            m_AniScript.callWhenFinished = setCanClear;
        }
        else
        {
            if (m_bDieRotate)
            {
                Vector3 fromR = m_tf.localEulerAngles;
                // Starts two full turns behind the current heading and ends on it. For example, z
                // of 90 tweens from -630 to 90 in each 4-second loop. This needs the tween created
                // in Awake when m_bDieRotate is set.
                Vector3 rotR = fromR.z >= 0 ? fromR - m_v3RotZ : fromR;
                Vector3 toR = rotR + m_v3RotZ;
                m_twRot.from = rotR;
                m_twRot.to = toR;
                m_twRot.enabled = true;
            }
            else
            {
                Vector3 euler = Vector3.zero;
                euler.z = 180f;
                m_tf.localEulerAngles = euler;
            }
        }
    }
    /// <summary>
    /// Without a grow atlas, only the callback is attached to the animation that is already
    /// playing.
    /// </summary>
    protected virtual void _ToBig(iG_UISpriteAnimation.cbFunc callback = null)
    {
        if (m_atlas_toBig == null)
        {
            if (callback != null)
            {
                m_AniScript.callWhenFinished = callback;
            }
            return;
        }
        _setAniInfo(m_atlas_toBig, m_aniInfo_ToBig);
        if (callback != null)
        {
            m_AniScript.callWhenFinished = callback;
        }
    }

    [HideInInspector]
    public bool m_bDontDel = false;
    /// <summary>
    /// Switches the sprite animation to another atlas and frame range. Animation is disabled during
    /// the change and restarted from the beginning afterwards. Draw calls are rebuilt only when the
    /// atlas actually changes.
    /// </summary>
    protected virtual void _setAniInfo(UIAtlas atlas, aniInfo info)
    {
        m_AniScript.enabled = false;
        if (m_AniScript.atlas != atlas)
        {
            m_AniScript.atlas = atlas;
            NGUITools.ImmediatelyCreateDrawCalls(m_AniScript.gameObject);
        }
        m_AniScript.m_FPS = info.FPS;
        m_AniScript.namePrefix = info.Prefix;
        m_AniScript.loop = info.beLoop;
        m_AniScript.m_Snap = info.beSnap;
        m_AniScript.m_iStartIndex = info.StartIndex;
        m_AniScript.m_iEndIndex = info.EndIndex;
        m_AniScript.m_bHideWhenEnd = info.beHideWhenEnd;
        m_AniScript.m_bIgnoreTimeScale = info.beIgnoreTimeScale;
        m_AniScript.ResetToBeginning(true);
        m_AniScript.enabled = true;
    }

    /// <summary>
    /// Playback settings that _setAniInfo copies onto the sprite animation for the swim, grow and
    /// get phases.
    /// </summary>
    [Serializable]
    public class aniInfo
    {
        public string Prefix;
        public int FPS = 6;
        public bool beLoop;
        public bool beSnap;
        public int StartIndex;
        public int EndIndex;
        public bool beHideWhenEnd;
        public bool beIgnoreTimeScale;
    }
    /// <summary>
    /// One collision box. A Width or Height of 0 means the full sprite size. Offsets are added to x
    /// and subtracted from the flipped y. The two scales are filled in by Awake.
    /// </summary>
    [Serializable]
    public class colliderInfo
    {
        public UISprite SpriteView;
        public float Width;
        public float Height;
        public float OffsetX;
        public float OffsetY;
        [HideInInspector]
        public float m_fScaleX;
        [HideInInspector]
        public float m_fScaleY;
    }

    /// <summary>
    /// Payout data for a kill. v3ToGetten is the target of the death tweens and of showScore, and
    /// v3ToPos is where clear sends the coins.
    /// </summary>
    public struct scoreInfo
    {
        public int Score;
        public int Odds;
        public int BarrelID;
        public Vector3 v3ToPos;
        public Vector3 v3ToGetten;
        public OK2_FortCtrl hitFort;
    }
    /// <summary>
    /// Edited in place through this field, so clear can zero Score.
    /// </summary>
    [HideInInspector]
    public scoreInfo m_scoreInfo = new scoreInfo();
}
