/*
 * Shows or hides an announcement panel together with the shared background, and on a click of the
 * agree button hides both, then runs the optional m_onAgree callback.
 */
using UnityEngine;

public class OK2_AnnounceCtrl : MonoBehaviour {
    public delegate void cbFunc();

    public GameObject m_go;
    public UIButton m_btnAgree;

    public OK2_AnnounceCtrl.cbFunc m_onAgree;

	//==============================================
	// Unity function :
	//==============================================	
	void Awake () {
        if (m_btnAgree == null)
        {
            Debug.LogError("m_btnAgree is null");
        }

        // Assigning onClick replaces any earlier click handler on this button rather than adding
        // one more.
        UIEventListener.Get(m_btnAgree.gameObject).onClick = onScrBtnClick;
    }
	
	// Use this for initialization
	void Start () {
        this.enabled = false;
	}

    public void show(bool bActive)
    {
        m_go.SetActive(bActive);
        OK2_GlobalResource.Instance.m_bk.SetActive(bActive);
    }

    //set Event
    void onScrBtnClick(GameObject button)
    {
        this.show(false);
        if (m_onAgree != null)
        {
            m_onAgree();
        }
    }
}
