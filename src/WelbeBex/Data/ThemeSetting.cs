/*
 * Carries a room's theme configuration: four Int32 settings, five Int32 tables for bet and
 * fish-odds ranges, and one SByte. The constructor guarantees the tables start as empty lists.
 * GetObjectData registers the scalars first, then the five lists, then m_cRoomMatch. ToString
 * prints the same values in that order, formatting the lists through a helper.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using Bralefen.Serialization;

namespace WelbeBex.Data
{
	public class ThemeSetting : IGameData, Serializable
	{
		public Int32 m_iRatio = 0;                          // 玩家倍率
		public Int32 m_OddsIndex = 0;
		public Int32 m_iMaxGate = 0;                        // 奖池最大值
		public Int32 m_iMinGate = 0;                        // 奖池最小值
		public List<Int32> m_vecBetTable;                   // 下注倍率
		public List<Int32> m_vecFishOddsTableSmallMin;      // 小鱼赔率下限表
		public List<Int32> m_vecFishOddsTableSmallMax;      // 小鱼赔率上限表
		public List<Int32> m_vecFishOddsTableBigMin;        // 大鱼赔率下限表
		public List<Int32> m_vecFishOddsTableBigMax;        // 大鱼赔率上限表
		// 新增变数
		public SByte m_cRoomMatch = 0;                      // 开场波动,前端会邏辑判断0~6,7~15,16以上

		/// <summary>
		/// Creating the lists here means a freshly built setting serializes and prints empty tables
		/// instead of null ones. LocalServer.Connect then replaces each list with a filled one.
		/// </summary>
		public ThemeSetting()
		{
			m_vecBetTable = new List<Int32>();
			m_vecFishOddsTableBigMax = new List<Int32>();
			m_vecFishOddsTableBigMin = new List<Int32>();
			m_vecFishOddsTableSmallMax = new List<Int32>();
			m_vecFishOddsTableSmallMin = new List<Int32>();
		}

		public void GetObjectData(SerializationInfo info)
		{
			// Fields are looked up by name through reflection, so the strings must track the field
			// names exactly. A missing name makes Expression.Field throw when this method runs.
			info.AddValue<Int32>(
				Expression.Lambda<Func<Int32>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(ThemeSetting).GetField("m_iRatio"))));

			info.AddValue<Int32>(
				Expression.Lambda<Func<Int32>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(ThemeSetting).GetField("m_OddsIndex"))));

			info.AddValue<Int32>(
				Expression.Lambda<Func<Int32>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(ThemeSetting).GetField("m_iMaxGate"))));

			info.AddValue<Int32>(
				Expression.Lambda<Func<Int32>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(ThemeSetting).GetField("m_iMinGate"))));

			// The five tables go in as whole List<Int32> values, after the four scalars and in the
			// order bet, small min, small max, big min, big max.
			info.AddValue<List<Int32>>(
				Expression.Lambda<Func<List<Int32>>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(ThemeSetting).GetField("m_vecBetTable"))));

			info.AddValue<List<Int32>>(
				Expression.Lambda<Func<List<Int32>>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(ThemeSetting).GetField("m_vecFishOddsTableSmallMin"))));

			info.AddValue<List<Int32>>(
				Expression.Lambda<Func<List<Int32>>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(ThemeSetting).GetField("m_vecFishOddsTableSmallMax"))));

			info.AddValue<List<Int32>>(
				Expression.Lambda<Func<List<Int32>>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(ThemeSetting).GetField("m_vecFishOddsTableBigMin"))));

			info.AddValue<List<Int32>>(
				Expression.Lambda<Func<List<Int32>>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(ThemeSetting).GetField("m_vecFishOddsTableBigMax"))));

			// m_cRoomMatch is registered last, after all five tables.
			info.AddValue<SByte>(
				Expression.Lambda<Func<SByte>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(ThemeSetting).GetField("m_cRoomMatch"))));
		}

		public override String ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("\n===== THEME_SETTING =====\n");
			sb.Append("ratio = " + this.m_iRatio+"\n"); 
			sb.Append("oddsIndex = " + this.m_OddsIndex + "\n");
			sb.Append("maxGate = " + this.m_iMaxGate + "\n");
			sb.Append("minGate = " + this.m_iMinGate + "\n");
			// Each table is turned into text by iG_ArrayToString.toString, one line per table,
			// using the same order as serialization.
			sb.Append("betTable = " + iG_ArrayToString.toString(this.m_vecBetTable) + "\n");			
			sb.Append("fishOdds_smin = " + iG_ArrayToString.toString(this.m_vecFishOddsTableSmallMin) + "\n");			
			sb.Append("fishOdds_smax = " + iG_ArrayToString.toString(this.m_vecFishOddsTableSmallMax) + "\n");			
			sb.Append("fishOdds_bmin = " + iG_ArrayToString.toString(this.m_vecFishOddsTableBigMin) + "\n");			
			sb.Append("fishOdds_bmax = " + iG_ArrayToString.toString(this.m_vecFishOddsTableBigMax) + "\n");			
			sb.Append("gameMatch = " + this.m_cRoomMatch); 
			return sb.ToString();
		}
	}
}
