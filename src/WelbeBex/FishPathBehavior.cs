/*
 * Drives one fish's position over time along either a timed polyline (LinePath) or a generated
 * path (AIPath). The constructor picks the per-frame update function by the path data's exact
 * type, DoUpdate calls it, and GoOut swaps it for a straight exit move. Each update passes the
 * previous and new positions to the fish's SetPosition and keeps the new one in m_currentPos. When
 * the path ends or the fish leaves the outer box, m_endTime is set to that time and the done
 * callback fires. CanMove is then false for any later time.
 */
using UnityEngine;
using DG.Tweening;
using WelbeBex.PathScript;

namespace WelbeBex {
	public class FishPathBehavior {
		private delegate void UpdateFunc(float gameTime);
		private UpdateFunc m_updateFunc;
		private TweenCallback m_moveDoneCb;
		private FishBase m_fish2D;
		private PathData m_pathData;
		private FishAIPath m_AIPath;
		private float m_startTime;
		private float m_endTime;

		//Offset
		private Vector3 m_currentPos;
		/// <summary>
		/// Exit distance per update; it grows by 0.25 before each move, so the first exit step is
		/// 7.25.
		/// </summary>
		private float m_goOutSpeedTick = 7f;

		public FishPathBehavior(FishBase fish2D, PathData pathData, TweenCallback callback) {
			m_fish2D = fish2D;
			m_startTime = fish2D.Info.StartTime;
			m_endTime = fish2D.Info.EndTime;

			m_pathData = pathData;
			m_moveDoneCb = callback;

			// Exact type comparison: a subclass of either path type matches neither branch and
			// leaves no update function set.
			if (m_pathData.GetType() == typeof(LinePath)) {
				m_updateFunc = UpdateByLine;
				m_currentPos = (m_pathData as LinePath).PtArray[0];
			}
			else if (m_pathData.GetType() == typeof(AIPath)) {
				AIPath aiData = m_pathData as AIPath;
				m_AIPath = new FishAIPath(aiData.Direction, m_startTime, aiData.PathType, aiData.SpeedType);
				m_updateFunc = UpdateByAI;
				m_currentPos = aiData.StartPoint;
			}
		}

		public void Release() {
			m_moveDoneCb = null;
			m_fish2D = null;
			m_updateFunc = null;
			m_pathData = null;
			m_AIPath = null;
		}

		/// <summary>
		/// Rebuilds m_currentPos for a given time. Line paths just reset to the first point, since
		/// UpdateByLine derives the position from elapsed time alone. AI paths are restored and
		/// replayed in 300 equal slices from the start time, evaluating steps 1 to 299. E.g. 3
		/// seconds in gives slices of 0.01 and a last sample at start + 2.99.
		/// </summary>
		public void Sync(float syncTime) {
			if (m_AIPath == null) {		// line path
				m_currentPos = (m_pathData as LinePath).PtArray[0];
			}
			else {						// ai path
				m_currentPos	= (m_pathData as AIPath).StartPoint;
				m_AIPath.Restore();

				float countTime	= syncTime - m_startTime;
				if (countTime <= 0) return;

				int stepCount = 300;
				float deltaTime = countTime / (float)stepCount;

				float tempTime = 0f;
				for (int i = 1; i < stepCount; ++i) {
					tempTime = m_startTime + (deltaTime * i);
					m_currentPos = m_AIPath.GetNextPosition(m_currentPos, tempTime);
				}
			}
		}

		public void GoOut() {
			m_updateFunc = UpdateForGoOut;
		}

		public bool CanMove(float gameTime) {
			return (gameTime >= m_startTime && gameTime <= m_endTime);
		}

		public void DoUpdate(float gameTime) {
			m_updateFunc(gameTime);
		}

		/// <summary>
		/// Finds the segment whose time span holds the elapsed time and moves that fraction of the
		/// segment's length from its start point. E.g. times [0,2,4] with points (0,0), (100,0),
		/// (100,100): at 3 seconds the range is 1 and the fraction 0.5, giving (100,50).
		/// </summary>
		private void UpdateByLine(float gameTime) {
			float countTime	= gameTime - m_startTime;
			LinePath lineData = m_pathData as LinePath;

			// 這條路徑魚還沒出現在螢幕時間起點
			if (countTime <= lineData.TimeCountArray[0])
				countTime = 0;

			// 這條路徑魚已經移動完畢
			else if (countTime >= lineData.TimeCountArray[lineData.TimeCountArray.Length - 1]) {
				m_endTime = gameTime;
				m_moveDoneCb();
				return;
			}

			int currentRange = SearchTimeCountList(lineData, countTime);

			// Reached when the first time entry is above zero and the elapsed time was clamped to
			// 0; the fish stays where it is.
			if (currentRange == -1) {
				Debug.Log("[TM] FishMoveBehavior Can't find path.");
				return;
			}

			//從 timeCountList[currentRange] 移動到 timeCountList[currentRange + 1] 的時間
			float startTimeCount = lineData.TimeCountArray[currentRange];
			float endTimeCount = lineData.TimeCountArray[currentRange + 1];

			//根據時間計算比例
			float deltaTime = countTime - startTimeCount;

			Vector3 startPoint = lineData.PtArray[currentRange];
			Vector3 endPoint = lineData.PtArray[currentRange + 1];

			float lcs = deltaTime / (endTimeCount - startTimeCount);
			float pathLength = (endPoint - startPoint).magnitude * lcs;

			Vector3 currentPoint = Vector3.MoveTowards(startPoint, endPoint, pathLength);
			m_fish2D.SetPosition(m_currentPos, currentPoint);
			m_currentPos = currentPoint;
		}

		private void UpdateByAI(float gameTime) {
			Vector3 newPos = m_AIPath.GetNextPosition(m_currentPos, gameTime);
			m_fish2D.SetPosition(m_currentPos, newPos);
			m_currentPos = newPos;

			if (CheckBound(m_currentPos)) {
				m_endTime = gameTime;
				m_moveDoneCb();
			}
		}

		private void UpdateForGoOut(float gameTime) {
			// Moves backwards along the fish's up axis; MoveTowards caps each step at the 100-unit
			// distance to the target.
			Vector3 speed = m_fish2D.transform.up;
			m_goOutSpeedTick += 0.25f;
			Vector3 nextPos = Vector3.MoveTowards(m_currentPos, m_currentPos + speed * -100, m_goOutSpeedTick);
			m_fish2D.SetPosition(m_currentPos, nextPos);
			m_currentPos = nextPos;

			if (CheckBound(m_currentPos)) {
				m_endTime = gameTime;
				m_moveDoneCb();
			}
		}

		/// <summary>
		/// True once outside ±940 by ±645, a larger box than the ±568 by ±320 one GetAllOdds
		/// checks.
		/// </summary>
		private static bool CheckBound(Vector3 pos) {
			return (pos.x < -940f || pos.x > 940f || pos.y < -645f || pos.y > 645f);
		}

		//
		// 比較timeCountList中的數值和findTime，找到符合條件的Range
		//
		private static int SearchTimeCountList(LinePath lineData, float find_time) {
			// Returns the last index i below Length-1 whose entry find_time has reached, so i+1 is
			// always a valid index; returns -1 when find_time is before the first entry. The scan
			// stops at the first larger entry, so it relies on entries ascending.
			int count = lineData.TimeCountArray.Length;
			int result = -1;

			for (int i = 0; i < count - 1; i++) {
				if(find_time >= lineData.TimeCountArray[i])
					result = i;
				else
					break;
			}

			return result;
		}
	}
}
