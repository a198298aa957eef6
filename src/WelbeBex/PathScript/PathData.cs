namespace WelbeBex.PathScript
{
    /// <summary>
    /// One entry of a level script or one supply fish: which fish, from when, and how many. The
    /// subclass says how it moves. DelayTime is in seconds of game time; FishCount fish follow the
    /// same path FishIntervalTime seconds apart, with SIDs counting up from SID.
    /// </summary>
    public abstract class PathData
    {
        public int FishKind;
        public int SID;
        public float DelayTime;
        public int FishCount = 1;
        public float FishIntervalTime;
    }
}
