using UnityEngine;

namespace WelbeBex.PathScript
{
    /// <summary>
    /// Straight segments: the fish is at PtArray[i] TimeCountArray[i] seconds after its start and
    /// moves evenly to the next point. Both arrays have the same length, at least 2.
    /// </summary>
    public class LinePath : PathData
    {
        public Vector3[] PtArray;
        public float[] TimeCountArray;
    }
}
