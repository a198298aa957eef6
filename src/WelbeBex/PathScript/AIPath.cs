using UnityEngine;

namespace WelbeBex.PathScript
{
    /// <summary>
    /// A path worked out as the fish swims (FishAIPath): from StartPoint along Direction, shaped by
    /// PathType and paced by SpeedType, until it leaves the screen.
    /// </summary>
    public class AIPath : PathData
    {
        public int PathType;
        public int SpeedType;
        public Vector2 StartPoint;
        public Vector2 Direction;
    }
}
