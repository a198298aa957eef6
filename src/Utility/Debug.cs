namespace Utility
{
    /// <summary>
    /// Log with a level: the LOG_ levels go to the engine's log, WARNING and ERROR to its warning
    /// and error logs.
    /// </summary>
    public static class Debug
    {
        public enum ENUM_LOG_MODE
        {
            LOG_1,
            LOG_2,
            LOG_3,
            WARNING,
            ERROR,
        }

        public static void Log(string message, ENUM_LOG_MODE mode = ENUM_LOG_MODE.LOG_1)
        {
            switch (mode)
            {
                case ENUM_LOG_MODE.WARNING:
                    UnityEngine.Debug.LogWarning(message);
                    break;
                case ENUM_LOG_MODE.ERROR:
                    UnityEngine.Debug.LogError(message);
                    break;
                default:
                    UnityEngine.Debug.Log(message);
                    break;
            }
        }
    }
}
