/*
 * Picks random spawn points just outside a 1280 by 720 area centred on the origin, in one of four
 * corner regions. It also picks a heading aimed at a random point within 200 units of the centre.
 * LocalServer calls the three methods in order: quadrant, then location, then direction.
 */
using System;
using UnityEngine;

namespace WelbeBex.Network
{
	public class RandomSpawner
	{
		private static readonly Vector2 BL = new Vector2(-640f, -360f); // bottom-left
		private static readonly Vector2 TR = new Vector2(640f, 360f); // top-right
		private static readonly Vector2 ORIGIN = new Vector2(0f, 0f); // 遊戲中心
		private const Int32 MIN_OFFSET = 0;
		private const Int32 MAX_OFFSET = 200;

		/// <summary>
		/// The integer Random.Range returns 0 to 3, so the result is 1 to 4.
		/// </summary>
		public static Int32 GetRandomQuadrant()
		{
			// 1~4, right-top, left-top, left-bottom, right-bottom
			return UnityEngine.Random.Range(0, 4) + 1;
		}

		public static Vector2 GetRandomSpawnedLocation(Int32 q)
		{
			// Quadrants 2 and 3 put x between -640 and -840, and 1 and 4 put x between 640 and
			// 840. Quadrants 1 and 2 put y between 360 and 560, the others between -360 and -560.
			// For example, q=3 lands near the bottom-left corner, and the casts truncate toward
			// zero.
			Int32 x = (q > 1 && q < 4) ? (Int32)UnityEngine.Random.Range(BL.x, BL.x - MAX_OFFSET) : (Int32)UnityEngine.Random.Range(TR.x, TR.x + MAX_OFFSET);
			Int32 y = (q < 3) ? (Int32)UnityEngine.Random.Range(TR.y, TR.y + MAX_OFFSET) : (Int32)UnityEngine.Random.Range(BL.y, BL.y - MAX_OFFSET);
			Vector2 ret = new Vector2(x, y);
			return ret;
		}

		/// <summary>
		/// Returns an unnormalised vector from p to the target. For example, p=(700,400) with
		/// target (0,0) gives (-700,-400).
		/// </summary>
		public static Vector2 GetRandomSpawnedDirection(Vector2 p)
		{
			Int32 x = (Int32)UnityEngine.Random.Range(ORIGIN.x - MAX_OFFSET, ORIGIN.x + MAX_OFFSET); // -200 ~ 200 before offset
			Int32 y = (Int32)UnityEngine.Random.Range(ORIGIN.y - MAX_OFFSET, ORIGIN.y + MAX_OFFSET);
			return (new Vector2(x, y) - p);
		}
	}
}
