/*
 * Carries a shot request: packed bullet code, bet, tap coordinates and target fish SID. It offers
 * two ways to emit the data. GetObjectData hands the fields to the Bralefen SerializationInfo,
 * while Serialize writes the same five fields, in the same order, straight into a caller-supplied
 * MemoryStream through a BinaryWriter. ToString prints the fields with the bullet code unpacked by
 * BulletHelper.Decode.
 */
using System.Linq;
using Bralefen.Serialization;
using System;
using System.IO;
using System.Linq.Expressions;
using System.Text;

namespace WelbeBex.Data {
  public class ShootReq : Serializable {
    public int m_BulletCode;
    public int m_Bet;
    public short m_tapX;
    public short m_tapY;
    public short m_FishSID;

    /// <summary>
    /// The reflection names must match the fields exactly, and the order here matches the order
    /// Serialize writes in.
    /// </summary>
    public void GetObjectData(SerializationInfo info) {
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (ShootReq).GetField("m_BulletCode")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (ShootReq).GetField("m_Bet")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<short>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (ShootReq).GetField("m_tapX")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<short>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (ShootReq).GetField("m_tapY")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<short>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (ShootReq).GetField("m_FishSID")), new ParameterExpression[0]));
    }

    public override string ToString() {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("\n===== SHOOT_REQ =====\n");
      // Decode's slots 0 to 3 are printed in order as player, cannon, bullet and bullet SID.
      int[] numArray = BulletHelper.Decode(this.m_BulletCode);
      stringBuilder.Append("bulletCode = " + this.m_BulletCode + "\n");
      stringBuilder.Append("player = " + (object) numArray[0] + "\n");
      stringBuilder.Append("cannon = " + (object) numArray[1] + "\n");
      stringBuilder.Append("bullet = " + (object) numArray[2] + "\n");
      stringBuilder.Append("bullet SID = " + (object) numArray[3] + "\n");
      stringBuilder.Append("bet = " + (object) this.m_Bet + "\n");
      stringBuilder.Append("tapX = " + (object) this.m_tapX + "\n");
      stringBuilder.Append("tapY = " + (object) this.m_tapY + "\n");
      stringBuilder.Append("fishSID = " + (object) this.m_FishSID + "\n");
      return stringBuilder.ToString();
    }

      /// <summary>
      /// Writes 14 bytes from the start of the stream: two 4-byte ints, then three 2-byte shorts,
      /// little-endian as BinaryWriter writes them. Resetting Position puts the bytes at offset 0
      /// only if writer wraps this same stream. The stream's length is not shortened, so bytes from
      /// an earlier, longer write remain after byte 14. Neither ref argument is reassigned.
      /// </summary>
      public void Serialize(ref MemoryStream stream, ref BinaryWriter writer) {
      stream.Position = 0L;
      writer.Write(this.m_BulletCode);
      writer.Write(this.m_Bet);
      writer.Write(this.m_tapX);
      writer.Write(this.m_tapY);
      writer.Write(this.m_FishSID);
    }
  }
}
