namespace WelbeBex
{
    public static class WelbeBexGlobal
    {
        /// <summary>
        /// True when the local seat is 2 or 3: the game camera is turned 180 degrees so that seat
        /// is at the bottom, and UI items that follow a fish are turned with it.
        /// </summary>
        public static bool CAMERA_REVERSE = false;
    }
}
