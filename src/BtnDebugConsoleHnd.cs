/*
 * Toggles the debug console either directly or through a hidden press sequence. m_iStu tracks
 * progress as buttons 1, 2, 3, 4 are pressed twice in that order. The fourth button opens the
 * console only when the count has reached 7, and any wrong press resets the count.
 */
using UnityEngine;

public class BtnDebugConsoleHnd : MonoBehaviour
{

    private static BtnDebugConsoleHnd m_Instance;

    /// <summary>
    /// Sequence progress: 0 is idle, 1 to 3 during the first pass of buttons 1 to 3, 4 after the
    /// first button 4, and 5 to 7 during the second pass.
    /// </summary>
    private int m_iStu;

    public static BtnDebugConsoleHnd Instance
    {
        get
        {
            return m_Instance;
        }
    }

    void Awake()
    {
        // Instance returns whichever component ran Awake last.
        m_Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Disabling stops only Unity's per-frame callbacks; the public click handlers still work.
        this.enabled = false;
    }

    public void onShowLog()
    {
        DebugConsole.IsOpen = !DebugConsole.IsOpen;
    }

    public void onShowLog_1()
    {
        // From 4 the sequence advances; from any other value it restarts at 1, so this button
        // always begins a new attempt.
        if (m_iStu == 4)
        {
            m_iStu = 5;
        }
        else
        {
            m_iStu = 1;
        }
        _showStu();
    }

    public void onShowLog_2()
    {
        if (m_iStu == 1)
        {
            m_iStu = 2;
        }
        else if (m_iStu == 5)
        {
            m_iStu = 6;
        }
        else
        {
            m_iStu = 0;
        }
        _showStu();
    }

    public void onShowLog_3()
    {
        if (m_iStu == 2)
        {
            m_iStu = 3;
        }
        else if (m_iStu == 6)
        {
            m_iStu = 7;
        }
        else
        {
            m_iStu = 0;
        }
        _showStu();
    }

    public void onShowLog_4()
    {
        // When the console is already open, this button closes it and leaves m_iStu unchanged.
        if (DebugConsole.IsOpen)
        {
            DebugConsole.IsOpen = false;
        }
        else if (m_iStu == 3)
        {
            m_iStu = 4;
        }
        else if (m_iStu == 7)
        {
            DebugConsole.IsOpen = true;
            m_iStu = 0;
        }
        else
        {
            m_iStu = 0;
        }
        _showStu();
    }

    private void _showStu()
    {
    }
}
