/*
 * Drives one award banner made of AwardMsg entries, each a child object tagged with an award type;
 * showAwardMsg activates the entry matching the requested type together with an odds label. Awake
 * gathers the entries and the NGUI tweens on the same object, adding TweenAlpha and TweenPosition
 * when absent. showAwardMsg plays a scale-in, moveUp slides the banner up, and fadeOut lowers
 * alpha and then passes this banner to the caller's callback. The banner destroys itself 60
 * seconds after it is shown, whether or not anyone fades it.
 */
using UnityEngine;
using System.Collections.Generic;

public class OK2_AwardMsgHnd : MonoBehaviour 
{
    public UILabel m_txtOdds;

    public AwardMsg m_amDrill;
    public AwardMsg m_amElec;
    public AwardMsg m_amBomb;
    public AwardMsg m_amLighting;
    public AwardMsg m_amWind;
    public AwardMsg m_amWhaleKing;
    public AwardMsg m_amTaco;
    public AwardMsg m_amCrab;
    public AwardMsg m_amLantern;
    public AwardMsg m_amCrocodile;
    public AwardMsg m_amDragon;

    /// <summary>
    /// Serializable so the entries are filled in the Inspector; showOdds decides whether the odds
    /// background and label stay visible for that type.
    /// </summary>
    [System.Serializable]
    public class AwardMsg
    {
        public GameObject go;
        public OK2_AwardMsgCtrl.AwardMsgType type;
        public bool showOdds = true;
    }

    public delegate void cbFunc(OK2_AwardMsgHnd target);

    private List<AwardMsg> m_vecAmMsg;
    private Dictionary<OK2_AwardMsgCtrl.AwardMsgType, AwardMsg> m_dicAmMsg;
    /// <summary>
    /// The entry last activated by showAwardMsg; null until a type is first matched.
    /// </summary>
    private AwardMsg m_amNow;

    public AwardMsg nowAwardMsg { get { return m_amNow; } }

    private UISprite m_sptOddsBg;
    private TweenScale m_twScale;
    private TweenAlpha m_twAlpha;
    private TweenPosition m_twPosition;

    private int m_iOdds;
    public int Odds
    {
        // Setting Odds also rewrites the label, so 25 shows "25".
        set
        {
            m_iOdds = value;
            m_txtOdds.text = value + "";
        }
        get
        {
            return m_iOdds;
        }
    }

    private cbFunc m_callback;
    private EventDelegate m_cbFadeOut;

    readonly float DEF_FADE_TIME = 0.2f;
    /// <summary>
    /// Units each moveUp raises the banner.
    /// </summary>
    readonly int DEF_MOVE_UP_DIS = 50;

    void Awake()
    {
        if (m_txtOdds == null)
        {
            Debug.LogError("UILabel m_txtOdds is null");
        }
        if (m_amDrill == null)
        {
            Debug.LogError("GameObject m_amDrill is null");
        }
        if (m_amElec == null)
        {
            Debug.LogError("GameObject m_amElec is null");
        }
        if (m_amBomb == null)
        {
            Debug.LogError("GameObject m_amBomb is null");
        }
        if (m_amLighting == null)
        {
            Debug.LogError("GameObject m_amLighting is null");
        }
        if (m_amWind == null)
        {
            Debug.LogError("GameObject m_amWind is null");
        }
        if (m_amWhaleKing == null)
        {
            Debug.LogError("GameObject m_amWhaleKing is null");
        }
        if (m_amDragon == null)
        {
            Debug.LogError("GameObject m_amDragon is null");
        }

        m_vecAmMsg = new List<AwardMsg>()
                    {
                        m_amDrill, m_amElec, m_amBomb, 
                        m_amLighting, m_amWind, m_amWhaleKing,
                        m_amTaco, m_amCrab, m_amLantern,
                        m_amCrocodile, m_amDragon
                    };
        m_dicAmMsg = new Dictionary<OK2_AwardMsgCtrl.AwardMsgType,AwardMsg>();

        int Len = m_vecAmMsg.Count;
        for (int i = 0; i < Len; i++)
        {
            // Dictionary.Add throws on a repeated key, so every entry needs its own type.
            m_dicAmMsg.Add(m_vecAmMsg[i].type, m_vecAmMsg[i]);
        }

        m_sptOddsBg = gameObject.GetComponent<UISprite>();
        // TweenScale must already be on the prefab; unlike the alpha and position tweens it is not
        // added here.
        m_twScale = gameObject.GetComponent<TweenScale>();
        m_twScale.enabled = false;
        m_twAlpha = gameObject.GetComponent<TweenAlpha>();
        if (m_twAlpha == null)
        {
            m_twAlpha = gameObject.AddComponent<TweenAlpha>();
        }
        m_twAlpha.enabled = false;
        m_twAlpha.duration = DEF_FADE_TIME;
        m_twAlpha.style = UITweener.Style.Once;
        m_twAlpha.eventReceiver = gameObject;

        m_twPosition = gameObject.GetComponent<TweenPosition>();
        if (m_twPosition == null)
        {
            // A tween added at runtime gets starting values here; moveUp overwrites from and to on
            // every call anyway.
            m_twPosition = gameObject.AddComponent<TweenPosition>();
            m_twPosition.from = Vector3.zero;
            m_twPosition.to = new Vector3(0, 60, 0);
            m_twPosition.duration = 0.6f;
        }
        m_twPosition.enabled = false;

        // Built once and re-added on each fadeOut, so the alpha tween's finish always leads to
        // _onFadeOutOK.
        m_cbFadeOut = new EventDelegate(_onFadeOutOK);
    }

    void Start()
    {
        enabled = false;
    }

    public void init()
    {
    }

    public void clear()
    {
        StopAllCoroutines();
        Destroy(gameObject);
    }

    /// <summary>戰魚秀出文字提示</summary>
    public void showAwardMsg(OK2_AwardMsgCtrl.AwardMsgType type, int odds, bool isMyFort)
    {
        int iType = (int)type;
        // Only the entry whose type equals the request stays active; if none matches, all are
        // hidden and nowAwardMsg keeps its previous value.
        int Len = m_vecAmMsg.Count;
        for (int i = 0; i < Len; i++)
        {
            if (m_vecAmMsg[i].type == type)
            {
                m_amNow = m_vecAmMsg[i];
                m_amNow.go.SetActive(true);
                m_sptOddsBg.enabled = m_amNow.showOdds;
                m_txtOdds.enabled = m_amNow.showOdds;
            }
            else
            {
                m_vecAmMsg[i].go.SetActive(false);
            }
        }

        // The title sound plays only for the player's own fort and only for the six types below;
        // ChainLightning has Lightning's value and so gets the chain title.
        if (isMyFort)  //有文字type 播撥音效
        {
            AudioClip se = null;
            switch(iType)
            {
            case (int)(OK2_AwardMsgCtrl.AwardMsgType.Bomb):
                se = OK2_GlobalResource.Instance.SndMgr.SE_BOMB_TITLE;
                break;

            case (int)(OK2_AwardMsgCtrl.AwardMsgType.Drill):
                se = OK2_GlobalResource.Instance.SndMgr.SE_DRILL_TITLE;
                break;

            case (int)(OK2_AwardMsgCtrl.AwardMsgType.Elec):
                se = OK2_GlobalResource.Instance.SndMgr.SE_ELEC_TITLE;
                break;

            case (int)(OK2_AwardMsgCtrl.AwardMsgType.Wind):
                se = OK2_GlobalResource.Instance.SndMgr.SE_WIND_TITLE;
                break;

            case (int)(OK2_AwardMsgCtrl.AwardMsgType.Lightning):
                se = OK2_GlobalResource.Instance.SndMgr.SE_CHAIN_TITLE;
                break;

            case (int)(OK2_AwardMsgCtrl.AwardMsgType.WaleKing):
                se = OK2_GlobalResource.Instance.SndMgr.SE_WHALE_CATCH;
                break;
            }

            if (se != null)
                OK2_GlobalResource.Instance.SndMgr.PlayByOdear(se);
        }

        // Odds of 0 hide the label object even for types whose showOdds is true.
        if (odds == 0)
        {
            if(m_txtOdds.gameObject.activeInHierarchy)
                m_txtOdds.gameObject.SetActive(false);
        }
        else
        {
            if (!m_txtOdds.gameObject.activeInHierarchy)
                m_txtOdds.gameObject.SetActive(true);
        }
        Odds = odds; //要顯示得倍數跑字串一次

        m_twScale.ResetToBeginning();
        m_twScale.enabled = true;
        // Destroys the banner after 60 seconds; the controller's slot then reads as null through
        // Unity's destroyed-object equality and gets reused.
        Invoke("clear", 60);
    }

    /// <summary>戰魚文字上移</summary>
    public void moveUp(bool bCD)
    {
        // The tween starts at the current position and ends 50 units higher at x 0; from is set
        // before ResetToBeginning so the reset samples the current spot and the banner does not
        // jump.
        Vector3 to = transform.localPosition;
        m_twPosition.from = to;
        m_twPosition.ResetToBeginning();
        m_twPosition.to = new Vector3(0, to.y + DEF_MOVE_UP_DIS, 0);
        m_twPosition.enabled = true;
    }

    public void fadeOut(cbFunc callback)
    {
        try
        {
            // An inactive banner is left as it is, and the callback is not invoked.
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                return;
            }

            m_callback = callback;
            // Fades from the odds background's current alpha to 0 over 0.2 seconds.
            m_twAlpha.from = m_sptOddsBg.alpha;
            m_twAlpha.to = 0;
            m_twAlpha.enabled = true;
            // Clearing first keeps a single finish handler even when fadeOut is called more than
            // once.
            m_twAlpha.onFinished.Clear();
            m_twAlpha.onFinished.Add(m_cbFadeOut);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    void _onFadeOutOK()
    {
        // m_callback is the one passed to the latest fadeOut.
        m_callback(this);
    }
}
