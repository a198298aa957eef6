/*
 * Holds one fish-supply record of twelve small numeric fields and exposes them for serialization
 * and for a readable dump. GetObjectData registers each field with the SerializationInfo in
 * declaration order, and ToString prints the same fields in the same order.
 * LocalServer.SupplyFishes fills one of these for each spawned fish and writes it into a supply
 * command.
 */
using System;
using System.Linq.Expressions;
using System.Text;
using Bralefen.Serialization;

namespace WelbeBex.Data
{
	public class SupplyFishInfo : IGameData, Serializable
	{
		// 鱼群移动类型
		public SByte m_MoveType = 0;
		// 鱼群路径信息
		public SByte m_PathType = 0;
		// 鱼群路径速度
		public SByte m_PathSpeed = 0;
		// 补充鱼的ID
		public SByte m_FishID = 0;
		// 补充鱼的SID
		public Int16 m_FishSID = 0;
		// 鱼到达场景的时间
		public Int32 m_StartTime = 0;
		// 鱼群数量, 通常只有1
		public SByte m_FishCount = 0;
		// 鱼群间隔
		public SByte m_FishInterval = 0;
		// 起始点x坐标
		public Int16 m_StartX = 0;
		// 起始点y坐标
		public Int16 m_StartY = 0;
		// 起始方向x坐标
		public Int16 m_StartDirX = 0;
		// 起始方向y坐标
		public Int16 m_StartDirY = 0;

		public void GetObjectData(SerializationInfo info)
		{
			// Each value is registered as a compiled-on-demand lambda that reads the named field
			// from this instance, so the string passed to GetField must match a public field
			// exactly. A rename without updating the string makes GetField return null, and
			// Expression.Field then throws at runtime rather than at compile time.
			info.AddValue<SByte>(
				Expression.Lambda<Func<SByte>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_MoveType"))));

			info.AddValue<SByte>(
				Expression.Lambda<Func<SByte>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_PathType"))));

			info.AddValue<SByte>(
				Expression.Lambda<Func<SByte>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_PathSpeed"))));

			info.AddValue<SByte>(
				Expression.Lambda<Func<SByte>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_FishID"))));

			// m_FishSID is the only 16-bit identifier here. Callers narrow larger counters to
			// Int16 before storing them.
			info.AddValue<Int16>(
				Expression.Lambda<Func<Int16>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_FishSID"))));

			// m_StartTime is the only 32-bit field. LocalServer stores seconds multiplied by 1000
			// in it, for example a script time of 17 gives 17000.
			info.AddValue<Int32>(
				Expression.Lambda<Func<Int32>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_StartTime"))));

			info.AddValue<SByte>(
				Expression.Lambda<Func<SByte>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_FishCount"))));

			info.AddValue<SByte>(
				Expression.Lambda<Func<SByte>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_FishInterval"))));

			// The start point and the direction are stored as whole Int16 values, so fractional
			// coordinates are truncated by the caller before they get here.
			info.AddValue<Int16>(
				Expression.Lambda<Func<Int16>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_StartX"))));

			info.AddValue<Int16>(
				Expression.Lambda<Func<Int16>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_StartY"))));

			info.AddValue<Int16>(
				Expression.Lambda<Func<Int16>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_StartDirX"))));

			info.AddValue<Int16>(
				Expression.Lambda<Func<Int16>>(
					Expression.Field(
						Expression.Constant(this),
						typeof(SupplyFishInfo).GetField("m_StartDirY"))));
		}

		/// <summary>
		/// Produces a multi-line text block that starts with a newline and a header and has one
		/// "name = value" line per field. The last line has no trailing newline.
		/// </summary>
		public override String ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("\n===== SUPPLY_FISH_INFO =====\n");
			sb.Append("moveType = " + this.m_MoveType + "\n");
			sb.Append("pathType = " + this.m_PathType + "\n");
			sb.Append("pathSpeed = " + this.m_PathSpeed + "\n");
			sb.Append("fish ID = " + this.m_FishID + "\n");
			sb.Append("fish SID = " + this.m_FishSID + "\n");
			sb.Append("startTime = " + this.m_StartTime + "\n");
			sb.Append("fishCount = " + this.m_FishCount + "\n");
			sb.Append("fishInterval = " + this.m_FishInterval + "\n");
			sb.Append("start X = " + this.m_StartX + "\n");
			sb.Append("start Y = " + this.m_StartY + "\n");
			sb.Append("direction X = " + this.m_StartDirX + "\n");
			sb.Append("direction Y = " + this.m_StartDirY);
			return sb.ToString();
		}
	}
}
