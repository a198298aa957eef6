/*
 * Works out a fish's next position from game time. It combines a path function, which bends the
 * route, with a speed function, which sets speed from the time since the start; both are picked by
 * array index in the constructor. GetNextPosition adds elapsed time to a running tick, turns the
 * tick into a speed, scales that into a distance, and lets the path function rotate the base
 * direction in the XY plane before stepping toward it. Restore puts back the constructor's values
 * so the route can be replayed. Callers must pass increasing game times; an equal or earlier time
 * leaves the position unchanged.
 */
using UnityEngine;

namespace WelbeBex
{
    public class FishAIPath
    {
        public enum enumPathType
        {
            enumLinear,
            enumSin,
            enumHelix,
            enumSMove,
            enumDoubleHelix,

            enumTotal,
        }

        public enum enumSpeedType
        {
            enumConstant,
            enumLinearIncrease,
            enumCustom1,
            enumTurtle,
            enumJellyfish,

            enumTotal,
        }

        public enum enumTeamType
        {
            enumSingle,
            enumGroup,
            enumKaleidoscope,

            enumTotal,
        }

        /// <summary>
        /// Multiplies the step distance, and in Path_Helix also the rotation in degrees per second
        /// of tick.
        /// </summary>
        private const float SPEED_SCALE = 50f;

        private delegate Vector3 PathFunc(Vector3 pos, Vector3 dir, float speed, float tick);
        private delegate float SpeedFunc(float tick);

        private PathFunc m_pathFunc;
        private SpeedFunc m_speedFunc;

        /// <summary>
        /// Indexed by the constructor's path_type and speed_type; an index outside an array throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static readonly PathFunc[] PATH_FUNCS = new PathFunc[] {
            Path_Linear,
            Path_Sin,
            Path_Helix,
            Path_SMove,
            Path_DoubleHelix,
            Path_EleJellyFish,
        };

        private static readonly SpeedFunc[] SPEED_FUNCS = new SpeedFunc[] {
            Speed_Default,
            Speed_LinearIncrese,
            Speed_Custom1,
            Speed_Turtle,
            Speed_Jellyfish,
            Speed_JellyKing,
            Speed_LobsterKing,
        };

        private Vector3 m_dirction;
        private float m_lastGameTime;
        private float m_tick;

        private float m_startTime;
        private Vector3 m_startDirection;

        public FishAIPath(Vector3 dirction, float startTime, int path_type, int speed_type)
        {
            // The direction is stored with length 10, and MoveTowards never goes past pos + dir,
            // so one step covers at most 10 units (30 for Path_Sin). Example: speed 1.6 and
            // deltaTime 0.1 give 1.6 * 0.1 * 50 = 8 units; deltaTime 0.2 would give 16, which is
            // capped at 10.
            m_dirction = dirction.normalized * 10f;
            m_lastGameTime = startTime;
            m_pathFunc = PATH_FUNCS[path_type];
            m_speedFunc = SPEED_FUNCS[speed_type];

            m_startTime = startTime;
            m_startDirection = m_dirction;
        }

        public void Restore()
        {
            m_dirction = m_startDirection;
            m_lastGameTime = m_startTime;
            m_tick = 0f;
        }

        public Vector3 GetNextPosition(Vector3 currentPos, float gameTime)
        {
            float deltaTime = gameTime - m_lastGameTime;
            // Returning early also leaves m_tick and m_lastGameTime unchanged, so a repeated or
            // earlier time does not advance the speed or path pattern.
            if (deltaTime <= 0f)
                return currentPos;

            m_tick += deltaTime;
            m_lastGameTime = gameTime;

            float moveSpeed = m_speedFunc(m_tick);
            float moveDistance = deltaTime * moveSpeed * SPEED_SCALE;
            Vector3 dest = m_pathFunc(currentPos, m_dirction, moveDistance, m_tick);
            return dest;
        }

        #region PathFuncs
        private static Vector3 Path_Linear(Vector3 pos, Vector3 dir, float speed, float tick)
        {
            Vector3 dest = Vector3.MoveTowards(pos, pos + dir, speed);
            return dest;
        }

        /// <summary>
        /// The heading turns 50 degrees per second of tick for the first 5 seconds, reaching 250
        /// degrees from the base direction, then stays there so the fish goes straight. The angle
        /// is always measured from the constructor's direction, not accumulated.
        /// </summary>
        private static Vector3 Path_Helix(Vector3 pos, Vector3 dir, float speed, float tick)
        {

            if (tick < 5f)
            {
                dir = RotateXY(dir, tick * SPEED_SCALE);
            }
            else
            {
                dir = RotateXY(dir, 5f * SPEED_SCALE);
            }

            Vector3 dest = Vector3.MoveTowards(pos, pos + dir, speed);
            return dest;
        }

        private static Vector3 Path_Sin(Vector3 pos, Vector3 dir, float speed, float tick)
        {
            // The heading swings between +90 and -90 degrees around the base direction, one full
            // swing every 2π seconds. The direction is tripled, which raises the per-step cap to
            // 30 units.
            float angle = Mathf.Sin(tick) * 90f;
            Vector3 newDir = RotateXY(dir, angle) * 3f;

            Vector3 dest = Vector3.MoveTowards(pos, pos + newDir, speed);
            return dest;
        }

        private static Vector3 Path_SMove(Vector3 pos, Vector3 dir, float speed, float tick)
        {
            // The cycle is 4 seconds long: the angle rises from 0 to 30 degrees in the first
            // second, falls to -30 by second 3, and returns to 0 at second 4. For example, tick
            // 5.5 becomes 1.5, giving 30 - 0.5 * 30 = 15 degrees.
            tick = tick % 4f;
            float angleStep = 30f;

            if (tick < 1f)
            {
                dir = RotateXY(dir, tick * angleStep);
            }
            else if (tick < 3f)
            {
                dir = RotateXY(dir, angleStep - (tick - 1f) * angleStep);
            }
            else
            {
                dir = RotateXY(dir, -1f * angleStep + (tick - 3f) * angleStep);
            }

            Vector3 dest = Vector3.MoveTowards(pos, pos + dir, speed);
            return dest;
        }

        private static Vector3 Path_DoubleHelix(Vector3 pos, Vector3 dir, float speed, float tick)
        {
            // Periods of 6.5 seconds alternate in direction. Each period goes straight for 2
            // seconds, then turns at 80 degrees per second, and 4.5 * 80 = 360 means a full loop
            // by the end of the period. Example: tick 8 falls in period 1 (odd, so
            // counterclockwise) at local time 1.5, which is still the straight part.
            bool isClockwise = (int)(tick / 6.5f) % 2 == 0;
            tick = tick % 6.5f;

            if (tick >= 2f)
            {
                if (isClockwise)
                {
                    dir = RotateXY(dir, (tick - 2f) * -80f);
                }
                else
                {
                    dir = RotateXY(dir, (tick - 2f) * 80f);
                }
            }

            Vector3 dest = Vector3.MoveTowards(pos, pos + dir, speed);
            return dest;
        }

        private static Vector3 Path_Stand(Vector3 pos, Vector3 dir, float speed, float tick)
        {
            return pos;
        }

        private static Vector3 Path_EleJellyFish(Vector3 pos, Vector3 dir, float speed, float tick)
        {
            // During the first 2 seconds of tick the fish moves only 0.001 units per call, so it
            // looks stationary; after that it moves normally along its base direction.
            if (tick < 2f)
                return Vector3.MoveTowards(pos, pos + dir, 0.001f);

            Vector3 dest = Vector3.MoveTowards(pos, pos + dir, speed);
            return dest;
        }

        #endregion
        #region SpeedFuncs
        private static float Speed_Default(float tick)
        {
            return 1.6f;
        }

        private static float Speed_LinearIncrese(float tick)
        {
            return 2f + tick;
        }

        /// <summary>
        /// The cycle is 4 seconds long: speed starts at 1.6 + 1.2 = 2.8, falls linearly to 0.8 at
        /// second 2, then climbs back to 2.8 at second 4. The two branches meet at 0.8, so there is
        /// no jump.
        /// </summary>
        private static float Speed_Custom1(float tick)
        {
            tick = tick % 4f;
            float speed = 2f;
            if (tick < 2f)
            {
                speed = 1.6f - (tick - 1.2f);
            }
            else
            {
                speed = 0.8f + (tick - 2f);
            }

            return speed;
        }

        private static float Speed_Turtle(float tick)
        {
            // Stepwise speed over a 2.25-second cycle: 1.2 until 0.46 s, then 1.4, 2.4, 2.0 and
            // 1.8, back to 1.2 for the last quarter second.
            tick = tick % 2.25f;
            float speed = 1.2f;
            if (tick < 0.46f)
            {
                speed = 1.2f;
            }
            else if (tick < 0.6f)
            {
                speed = 1.4f;
            }
            else if (tick < 1f)
            {
                speed = 2.4f;
            }
            else if (tick < 1.5f)
            {
                speed = 2f;
            }
            else if (tick < 2f)
            {
                speed = 1.8f;
            }
            else
            {
                speed = 1.2f;
            }

            return speed;
        }

        private static float Speed_Jellyfish(float tick)
        {
            // The cycle is 4 seconds long: speed starts at 1 + 0.6 = 1.6, falls to 0.6 at second
            // 2, then rises back to 1.6 at second 4.
            tick = tick % 4f;
            float speed = 1f;
            if (tick < 2f)
            {
                speed = 1f - (tick - 1.2f) * 0.5f;
            }
            else
            {
                speed = 0.6f + (tick - 2f) * 0.5f;
            }

            return speed;
        }

        private static float Speed_JellyKing(float tick)
        {
            return 0.8f;
        }

        private static float Speed_LobsterKing(float tick)
        {
            return 0.75f;
        }

        #endregion

        /// <summary>
        /// Standard 2D rotation, where a positive angle turns counterclockwise. The result is built
        /// as a Vector2, so the returned Vector3 always has z = 0.
        /// </summary>
        private static Vector3 RotateXY(Vector3 dir, float angle)
        {
            float angleRadians = angle * Mathf.PI / 180f;
            var dest = new Vector2(
                dir.x * Mathf.Cos(angleRadians) - dir.y * Mathf.Sin(angleRadians), // X' = Xcos(0) - Ysin(0)
                dir.x * Mathf.Sin(angleRadians) + dir.y * Mathf.Cos(angleRadians)  // Y' = Xsin(0) + Ycos(0)
                );

            return dest;
        }
    }
}
