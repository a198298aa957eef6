using UnityEngine;

/// <summary>
/// Quits the app shortly after it starts, by counting fixed physics steps.
/// </summary>
public class LobbyExit : MonoBehaviour
{
    private int m_iCounter = 0;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        m_iCounter++;
        // Equality makes the quit fire once, on the second fixed step.
        if (m_iCounter == 2)
        {
            Application.Quit();
        }
    }
}
