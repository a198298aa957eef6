using UnityEngine;

/// <summary>
/// Keeps the screen awake while at least one caller holds a prevention; the last Pop gives the
/// setting back to the system.
/// </summary>
public class iG_ScreenSleepCtrl
{
    private static readonly iG_ScreenSleepCtrl s_instance = new iG_ScreenSleepCtrl();
    private int m_iLockCount = 0;

    public static iG_ScreenSleepCtrl Instance
    {
        get { return s_instance; }
    }

    public void PushScreenLockPrevent()
    {
        m_iLockCount++;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// A Pop without a Push is ignored.
    /// </summary>
    public void PopScreenLockPrevent()
    {
        if (m_iLockCount == 0)
        {
            return;
        }
        m_iLockCount--;
        if (m_iLockCount == 0)
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
