/*
 * Fades a foreground sprite animation and a logo texture in and out with NGUI TweenAlpha tweens,
 * and passes background changes on to the global background manager. fadeInFG shows both objects
 * at alpha 0 and tweens them to 1, leaving them visible. fadeOutFg tweens them from 1 to 0, then
 * clear hides both, and an optional callback runs after the same fade time. Each fade first stops
 * and rewinds the tweens from the previous fade, so an earlier fade does not keep driving alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OK2_ChgStgMgr : MonoBehaviour {
    public iG_UISpriteAnimation m_aniFg;
    public UITexture m_sptLogo;

    private UISprite m_sptFg;
    private TweenAlpha m_twAlphaFg;
    private TweenAlpha m_twAlphaLogo;
    private EventDelegate m_cbClear;

    private readonly float DEF_FG_FADE_IN_TIME = 2f;
    private readonly float DEF_FG_FADE_OUT_TIME = 2f;

	//==============================================
	// Unity function :
	//==============================================	
	void Awake () {
        if (m_aniFg == null) {
            Debug.LogError("iG_UISpriteAnimation m_aniFg is null");
        }

        if (m_sptLogo == null) {
            Debug.LogError("UISprite m_sptLogo");
        }
        // Caches the sprite that the animation drives; init, fadeInFG and fadeOutFg all read it.
        m_sptFg = m_aniFg.sprite;

        GameObject fgCntr = m_aniFg.transform.parent.gameObject;
        if (!fgCntr.activeInHierarchy) {
            fgCntr.SetActive(true);
        }

        // Kept as one instance so the same delegate can be removed and re-added on the tween's
        // finish list without piling up copies.
        m_cbClear = new EventDelegate(clear);
    }
	
	// Use this for initialization
	void Start () {
        this.enabled = false;
	}

    public void init() {
        m_sptFg.alpha = 0;
        m_sptLogo.alpha = 0;
        if (m_sptFg != null) {
            m_sptFg.gameObject.SetActive(false);
        }
        if (m_sptLogo != null) {
            m_sptLogo.gameObject.SetActive(false);
        }
    }

    public void clear() {
        _resetAlpha();
        init();
    }

    public void chgBG(int index) {
        OK2_GlobalResource.Instance.BgCtrlMgr.chgBG(index);
    }

    public void fadeInFG() {
        _resetAlpha();

        m_sptFg.alpha = 0;
        m_sptLogo.alpha = 0;
        m_sptFg.gameObject.SetActive(true);
        m_sptLogo.gameObject.SetActive(true);

        m_twAlphaFg = TweenAlpha.Begin(m_sptFg.gameObject, DEF_FG_FADE_IN_TIME, 1f);
        m_twAlphaLogo = TweenAlpha.Begin(m_sptLogo.gameObject, DEF_FG_FADE_IN_TIME, 1f);
        // A fade-in ends with both objects visible, so the clear callback left over from an
        // earlier fade-out is detached from the reused tween here.
        m_twAlphaFg.RemoveOnFinished(m_cbClear);

        OK2_GlobalResource.Instance.FortMgr.closeTagtList();
    }

    public void fadeOutFg(System.Action cb = null) {
        _resetAlpha();

        m_sptFg.alpha = 1;
        m_sptLogo.alpha = 1;

        m_twAlphaFg = TweenAlpha.Begin(m_sptFg.gameObject, DEF_FG_FADE_OUT_TIME, 0);
        m_twAlphaLogo = TweenAlpha.Begin(m_sptLogo.gameObject, DEF_FG_FADE_OUT_TIME, 0);
        m_twAlphaFg.RemoveOnFinished(m_cbClear);
        // Removing before adding keeps a single clear callback even when repeated fades reuse the
        // same tween component.
        m_twAlphaFg.AddOnFinished(m_cbClear);

        if (cb != null) {
            // The callback is timed by its own coroutine for the fade length, not by tween
            // completion, so it fires about 2 seconds after this call.
            StartCoroutine(_delayToCb(cb, DEF_FG_FADE_OUT_TIME));
        }
    }

    private void _resetAlpha() {
        if (m_twAlphaFg != null) {
            m_twAlphaFg.enabled = false;
            m_twAlphaFg.ResetToBeginning();
        }

        if (m_twAlphaLogo != null) {
            m_twAlphaLogo.enabled = false;
            m_twAlphaLogo.ResetToBeginning();
        }
    }

    private IEnumerator _delayToCb(System.Action cb, float waitTime) {
        yield return new WaitForSeconds(waitTime);
        if (cb != null) {
            cb();
        }
    }
}
