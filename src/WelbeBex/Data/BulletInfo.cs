/*
 * Describes a fired bullet: a packed bullet code, a bet, tap coordinates stored as shorts, and a
 * fish SID. GetObjectData passes the five fields to the Bralefen SerializationInfo in declaration
 * order. ToString prints them for logging, with the bullet code split by BulletHelper.Decode into
 * player, cannon, bullet and SID. Its fields and printed output match ShootReq, apart from the
 * header and the label on the last line.
 */
using Bralefen.Serialization;
using System;
using System.Linq.Expressions;
using System.Text;

namespace WelbeBex.Data {
  public class BulletInfo : Serializable {
    public int m_BulletCode;
    public int m_Bet;
    public short m_tapX;
    public short m_tapY;
    public short m_FishSID;

    /// <summary>
    /// Fields are found by name through reflection, so each string must match its field exactly; a
    /// mismatch makes GetField return null, and Expression.Field then throws.
    /// </summary>
    public void GetObjectData(SerializationInfo info) {
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BulletInfo).GetField("m_BulletCode")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BulletInfo).GetField("m_Bet")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<short>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BulletInfo).GetField("m_tapX")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<short>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BulletInfo).GetField("m_tapY")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<short>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BulletInfo).GetField("m_FishSID")), new ParameterExpression[0]));
    }

    public override string ToString() {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("\n===== BULLET_INFO =====\n");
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
      stringBuilder.Append("fish = " + (object) this.m_FishSID + "\n");
      return stringBuilder.ToString();
    }

  }
}
