/*
 * Moves the lobby forward one page when clicked, using the same rule as LobbyLeftBtn: a page is
 * shown at local x 0 and hidden at local x m_iPageFarAwayNumber. Start does nothing here, so the
 * first placement comes from positions set elsewhere, such as LobbyLeftBtn.Start. OnClick finds
 * the current page, hides all six pages and backgrounds, shows the next one and stores the new
 * number in LobbyController.
 */
using UnityEngine;
using lannelio;

public class LobbyRightBtn : MonoBehaviour
{
    public GameObject m_page1;
    public GameObject m_page2;
    public GameObject m_page3;
    public GameObject m_page4;
    public GameObject m_page5;
    public GameObject m_page6;
    public GameObject m_changePageBg1;
    public GameObject m_changePageBg2;
    public GameObject m_changePageBg3;
    public GameObject m_changePageBg4;
    public GameObject m_changePageBg5;
    public GameObject m_changePageBg6;
    public AudioClip m_clicked_sound;

    private int m_iPageFarAwayNumber = 10000;
    private static readonly int MAX_LOBBY_PAGE_NUM = 6;


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClick()
    {
        int iPage = 0;
        // Scans pages 1 to 6 for the first one not at the far-away x; if all six are hidden the
        // result is also 6, which then blocks the click.
        if(!_IsFarAway(m_page1))
            iPage = 1;
        else if (!_IsFarAway(m_page2))
            iPage = 2;
        else if (!_IsFarAway(m_page3))
            iPage = 3;
        else if (!_IsFarAway(m_page4))
            iPage = 4;
        else if (!_IsFarAway(m_page5))
            iPage = 5;
        else
            iPage = 6;

        // On the last page the click is ignored, so this button never stores a page number above
        // 6.
        if (iPage != MAX_LOBBY_PAGE_NUM )
        {
            _SetFarAway(m_page1, m_changePageBg1);
            _SetFarAway(m_page2, m_changePageBg2);
            _SetFarAway(m_page3, m_changePageBg3);
            _SetFarAway(m_page4, m_changePageBg4);
            _SetFarAway(m_page5, m_changePageBg5);
            _SetFarAway(m_page6, m_changePageBg6);

            // Example: page 4 on screen gives iPage 4, so page 5 is shown and 5 is stored; iPage 5
            // reaches the final else and shows page 6.
            if(iPage == 1)
                _SetActive(m_page2, m_changePageBg2);
            else if (iPage == 2)
                _SetActive(m_page3, m_changePageBg3);
            else if (iPage == 3)
                _SetActive(m_page4, m_changePageBg4);
            else if (iPage == 4)
                _SetActive(m_page5, m_changePageBg5);
            else
                _SetActive(m_page6, m_changePageBg6);

            LobbyController.SetLobbyPageNumber((iPage + 1));
            // play sound
            if (m_clicked_sound != null && GameEngine.Instance() != null && lannelio.SoundManager.Instance() != null)
                lannelio.SoundManager.Instance().PlaySoundByOrder(m_clicked_sound, 0.0f);
        }
    }

    private void _SetFarAway(GameObject page, GameObject changePageBg)
    {
        page.transform.localPosition = new Vector3(m_iPageFarAwayNumber, page.transform.localPosition.y, page.transform.localPosition.z);
        changePageBg.transform.localPosition = new Vector3(m_iPageFarAwayNumber, m_changePageBg2.transform.localPosition.y, m_changePageBg2.transform.localPosition.z);
    }

    private bool _IsFarAway(GameObject page)
    {
        // Exact float comparison, so a page counts as hidden only when its x is exactly the
        // far-away value.
        return page.transform.localPosition.x == m_iPageFarAwayNumber;
    }

    private void _SetActive(GameObject page, GameObject changePageBg)
    {
        page.transform.localPosition = new Vector3(0.0f, page.transform.localPosition.y, page.transform.localPosition.z);
        changePageBg.transform.localPosition = new Vector3(0.0f, changePageBg.transform.localPosition.y, changePageBg.transform.localPosition.z);
    }
}
