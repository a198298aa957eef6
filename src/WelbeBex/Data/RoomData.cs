/*
 * Describes a room by ID, current count and maximum count. GetObjectData passes the three ints in
 * that order, and ToString prints the ID and then the count shown as a fraction of the maximum.
 */
using Bralefen.Serialization;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace WelbeBex.Data {
  public class RoomData : Serializable {
    public int m_ID;
    public int m_Num;
    public int m_MaxNum;

    public void GetObjectData(SerializationInfo info) {
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (RoomData).GetField("m_ID")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (RoomData).GetField("m_Num")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (RoomData).GetField("m_MaxNum")), new ParameterExpression[0]));
    }

    public override string ToString() {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("\n===== ROOM_DATA =====\n");
      stringBuilder.Append("RoomID = " + (object) this.m_ID + "\n");
      // For example, m_Num 3 and m_MaxNum 8 print as RoomNum = 3 / 8.
      stringBuilder.Append("RoomNum = " + (object) this.m_Num + " / " + (object) this.m_MaxNum + "\n");
      return stringBuilder.ToString();
    }
  }
}
