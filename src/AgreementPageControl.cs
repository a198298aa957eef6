using UnityEngine;

/// <summary>
/// The lobby's agreement page. The version XML can turn the page off (AgreementPage 0); a page
/// that is off hides itself whenever it is shown.
/// </summary>
public class AgreementPageControl : MonoBehaviour
{
    public GameObject m_agreementMsg;

    private static bool s_bDisabled = false;

    public static void Reset()
    {
        s_bDisabled = false;
    }

    public static void Disable()
    {
        s_bDisabled = true;
    }

    void OnEnable()
    {
        if (s_bDisabled)
        {
            gameObject.SetActive(false);
        }
    }
}
