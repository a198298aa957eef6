/*
 * Manages the lobby's machine-icon scroll view. It holds a loading cover in front until every icon
 * has been downloaded. Awake raises the background depth and shows the cover. Update watches
 * iG_IconControl's shared counter, and once the count is reached it lays out both icon grids,
 * hides the cover, applies the default-category layout and lowers the background again.
 * ReturnGridIcon restores a scroll position saved in LoginInfo.
 */
using UnityEngine;
using lannelio;

public class LobbyMachineIconScrollView : MonoBehaviour {

    public UIPanel m_ScrollPanel;
    public UIPanel m_background;
    public UIScrollView m_IconScrollView;
    private static LobbyMachineIconScrollView s_monoRef;
    public GameObject m_machineIcon;
    public GameObject m_machineIcon2;
    public static bool isLogintoLobby = true;
    public GameObject Loadinglobby;

    public static LobbyMachineIconScrollView MonoRef
    {
        get { return s_monoRef; }
    }

    /// <summary>
    /// Update compares this target with the shared downloaded-icon count.
    /// </summary>
    private int CheckIconNumber = LobbyGameDef.GAME_NUM + 1;

    void Awake()
    {
        // Depth 4 keeps the background in front while loading; Update sets it back to 0 when every
        // icon is in.
        m_background.depth = 4;
        if (isLogintoLobby == true)
            Loadinglobby.SetActive(true);

        s_monoRef = this;
        if (m_ScrollPanel == null)
        {
            m_ScrollPanel = gameObject.GetComponent<UIPanel>();
        }

        if (m_IconScrollView == null)
        {
            m_IconScrollView = gameObject.GetComponent<UIScrollView>();
        }
    }

    public void ReturnGridIcon()
    {
        // A saved value of exactly 0 counts as nothing saved. Both values are zeroed after use, so
        // the position is restored only once for each save.
        if (LoginInfo.s_fRecordMachineMenuPanelX != 0f && LoginInfo.s_fRecordMachineMenuObjX != 0f)
        {
            Vector3 _v3 = this.gameObject.transform.localPosition;
            this.gameObject.transform.localPosition = new Vector3(LoginInfo.s_fRecordMachineMenuObjX, _v3.y, _v3.z);
            Vector2 _v2 = m_ScrollPanel.clipOffset;
            m_ScrollPanel.clipOffset = new Vector2(LoginInfo.s_fRecordMachineMenuPanelX, _v2.y);
            LoginInfo.s_fRecordMachineMenuObjX = 0f;
            LoginInfo.s_fRecordMachineMenuPanelX = 0f;
        }
    }

    void OnDestroy()
    {
        s_monoRef = null;
    }

    void Update()
    {
        // Only exact equality triggers this. Resetting the counter to 0 below keeps the block from
        // running again on later frames.
        if (iG_IconControl.Icon_Total_sum == CheckIconNumber)
        {//所有Icon下載完成
            Debug.LogError("Download IGLobbyMobileVersion2.xml Over!!!");
            m_machineIcon.GetComponent<UIGrid>().Reposition();
            m_machineIcon2.GetComponent<UIGrid>().Reposition();
            //此處開始移動機檯
            iG_IconControl.Icon_Total_sum = 0;
            iG_IconControl.reRun_Grid = true;
            Loadinglobby.SetActive(false);

            string categoryDefault = GameConfig_IG.instance.GetCategoryDefault();
            // "NoGame" shows the second grid but hides its "06_OceanKing2" child if present.
            // "SGOceanKing" shows the grid and moves it to a fixed x offset.
            if (categoryDefault == "NoGame")
            {
                m_machineIcon2.SetActive(true);
                Transform test = m_machineIcon2.transform.FindChild("06_OceanKing2");
                if (test != null)
                    test.gameObject.SetActive(false);
            }
            if (categoryDefault == "SGOceanKing")
            {
                m_machineIcon2.SetActive(true);
                m_machineIcon2.transform.localPosition = new Vector3(-19.87f, 0f, 0f);
            }
            m_background.depth = 0;
        }
    }
}
