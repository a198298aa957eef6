using UnityEngine;

namespace WelbeBex
{
    public static class WelbeBex_Coordinates
    {
        /// <summary>
        /// The game camera shows 1280 x 720 world units and the canvas is laid out in the same units
        /// around the same centre, so a world point is its canvas point. A reversed game camera shows
        /// the point mirrored through the centre.
        /// </summary>
        public static Vector2 WorldToCanvas(Vector3 world)
        {
            Vector2 pos = new Vector2(world.x, world.y);
            return WelbeBexGlobal.CAMERA_REVERSE ? -pos : pos;
        }
    }
}
