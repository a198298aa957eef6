using UnityEngine;

/// <summary>
/// The notice shown while the connection is lost and the client logs in again.
/// </summary>
public class IG_ErrorMessageUI : MonoBehaviour
{
    public GameObject m_ErrorUI;
    public UILabel m_MessageLabel;

    private static IG_ErrorMessageUI s_Instance;

    /// <summary>
    /// Without the boot scene's notice, a bare one stands in.
    /// </summary>
    public static IG_ErrorMessageUI Instance()
    {
        if (s_Instance == null)
        {
            GameObject go = new GameObject("IG_ErrorMessageUI");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<IG_ErrorMessageUI>();
        }
        return s_Instance;
    }

    void Awake()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
        }
    }

    public void ShowUI(bool bShow)
    {
        if (m_MessageLabel != null)
        {
            m_MessageLabel.text = lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.DISCONNECTED_NETWORK_FAILED);
        }
        if (m_ErrorUI != null)
        {
            m_ErrorUI.SetActive(bShow);
        }
    }
}
