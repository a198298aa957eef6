/*
 * Samples the odds of on-screen fish during a round and writes them out as a tab-separated table.
 * Each UpdateRecordOdds call sums odds for three bands of fish kinds. It counts only fish inside
 * the visible rectangle and reads their odds from DataArray rows looked up by kind. The sums are
 * stored as one OddsRecord stamped with the game time. Once game time passes 30, the list is
 * written to Odds.txt and cleared, and recording pauses until time drops back under 30.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

namespace WelbeBex {
	public class FishDataRecoder {
		/// <summary>
		/// Created eagerly and returned by Instance, so every caller appends to the same odds list
		/// and shares the same stop flag.
		/// </summary>
		private static readonly FishDataRecoder m_instance = new FishDataRecoder();
		private bool m_isStop;
		/// <summary>
		/// One entry per recorded call, in call order; emptied after each file write or by Clear.
		/// </summary>
		private List<OddsRecord> m_oddsList = new List<OddsRecord>();

		/// <summary>
		/// Rows are read by (int)fish kind, so their order must follow enumFishKind. The two
		/// numbers are min and max odds. Kinds past the last row are not counted.
		/// </summary>
		public static FishDataRecoder.FishData[]DataArray = new FishDataRecoder.FishData[] {
			new FishDataRecoder.FishData("迦魶魚", "小", 2, 2),
			new FishDataRecoder.FishData("小丑魚", "小", 3, 3),
			new FishDataRecoder.FishData("鰈　魚", "小", 4, 4),
			new FishDataRecoder.FishData("河　魨", "小", 5, 5),
			new FishDataRecoder.FishData("獅子魚", "小", 6, 6),
			new FishDataRecoder.FishData("比目魚", "小", 7, 7),
			new FishDataRecoder.FishData("龍　蝦", "小", 8, 8),
			new FishDataRecoder.FishData("旗　魚", "小", 9, 9),
			new FishDataRecoder.FishData("章　魚", "小", 10, 10),
			new FishDataRecoder.FishData("燈籠魚", "中", 12, 12),
			new FishDataRecoder.FishData("海  龜", "中", 15, 15),
			new FishDataRecoder.FishData("鋸齒鯊", "中", 18, 18)
		};

		public static FishDataRecoder Instance
		{
			get { return m_instance; }
		}

		public struct OddsRecord
		{
			public float Time;
			public Dictionary<string, float> OddsDic;

			public OddsRecord(float time, Dictionary<string, float> oddsDic)
			{
				this.Time = time;
				this.OddsDic = oddsDic;
			}
		}

		public struct FishData
		{
			public string Name;
			public string Type;
			public int MinOdds;
			public int MaxOdds;

			public FishData(string name, string type, int minOdds, int maxOdds)
			{
				this.Name = name;
				this.Type = type;
				this.MinOdds = minOdds;
				this.MaxOdds = maxOdds;
			}
		}

		public void Clear() {
			m_oddsList.Clear();
		}

		/// <summary>
		/// Indexes DataArray by the numeric kind with no bounds check; GetAllOdds filters out kinds
		/// at or past DataArray.Length before calling it.
		/// </summary>
		public FishData GetData(FishBase fish) {
			return DataArray[(int)fish.Info.Kind];
		}

		public void UpdateRecordOdds(float gameTime, List<FishBase> fishList) {
			float TOTAL_TIME = 30f;

			// A time under 30 after a stop means a new round has begun, so the flag is lifted and
			// recording resumes. At exactly 30 neither branch triggers, so that sample is still
			// recorded.
			if (gameTime < TOTAL_TIME && m_isStop)
				m_isStop = false;

			if (m_isStop)
				return;

			// The file is written once, when time passes 30, if anything was recorded. Clearing the
			// list lets the next round start empty.
			if (gameTime > TOTAL_TIME) {
				m_isStop = true;
				WriteFile("Odds.txt");
				Clear();
				return;
			}

			Dictionary<string, float> oddsDic = new Dictionary<string, float>();
			// Bands are half-open ranges of kind values: [0,10) small, [10,16) normal and [16,29)
			// large; total is their sum.
			float sicol = GetAllOdds(fishList, 0, 10);
			float midi = GetAllOdds(fishList, 10, 16);
			float big = GetAllOdds(fishList, 16, 29);
			float total = sicol + midi + big;

			// Keys are added in the same order on every record. WriteFile relies on this to line
			// values up under the header it builds from the first record.
			oddsDic.Add("small", sicol);
			oddsDic.Add("normal", midi);
			oddsDic.Add("large", big);
			oddsDic.Add("total", total);

			m_oddsList.Add(new OddsRecord(gameTime, oddsDic));
		}

		/// <summary>
		/// Returns the sum, over qualifying fish, of the midpoint of each kind's min and max odds.
		/// A fish qualifies if it is non-null, has a transform, is of a kind in [threshold1,
		/// threshold2) that has a DataArray row, and sits inside ±568 by ±320 in local coordinates.
		/// E.g. two visible fish on rows (2,2) and (12,12) give minSum 14, maxSum 14, result 14.
		/// </summary>
		public float GetAllOdds(List<FishBase> fishList, int threshold1 = 0, int threshold2 = 99) {
			int num = 0, minSum = 0, maxSum = 0;
			float avgSum = 0f;

			for(int i = 0; i < fishList.Count; i++) {
				var fish = fishList[i];

				if (fish == null)
					continue;

				if (fish.transform == null)
					continue;

				if ((int)fish.Info.Kind < threshold1 || (int)fish.Info.Kind >= threshold2 || (int)fish.Info.Kind >= DataArray.Length)
					continue;

				Vector3 pos = fish.transform.localPosition;
				if (pos.x < -568f || pos.x > 568f || pos.y < -320f || pos.y > 320f)
					continue;

				var info = GetData(fishList[i]);
				minSum += info.MinOdds;
				maxSum += info.MaxOdds;
				num++;
			}

			// Halving the combined sums equals adding each fish's midpoint; an empty list or no
			// qualifying fish yields 0.
			avgSum = (minSum + maxSum) * 0.5f;

			return avgSum;
		}

		public void WriteFile(string file_path) {
			// With no samples, nothing is written and no file is created.
			if (m_oddsList.Count == 0)
				return;
			StreamWriter fout = new StreamWriter(file_path);
			string temp;
			temp = "Time";
			// Header columns are Time followed by the first record's keys.
			foreach (var kv in m_oddsList[0].OddsDic) {
				temp += "\t" + kv.Key;
			}
			fout.WriteLine(temp);
			for(int i = 0; i < m_oddsList.Count; i++) {
				// Time is truncated to a whole number, so samples within the same unit share a
				// label.
				temp = ((int)m_oddsList[i].Time).ToString();
				foreach(var kv in m_oddsList[i].OddsDic) {
					temp += "\t" + kv.Value;
				}
				fout.WriteLine(temp);
			}
			fout.Close();

			Debug.Log("[TM] FishDataRecoder write file{" + file_path + "}.");
		}
	}
}
