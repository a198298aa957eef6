using UnityEngine;

/// <summary>
/// The lobby's advertisement panel; the version XML turns it off together with the agreement
/// page, and a panel that is off hides itself whenever it is shown.
/// </summary>
public class ADPanel : MonoBehaviour
{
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
