/*
 * Holds one player's seat data: ID, user name, gun, bet, a last-fish value, money as a double and
 * three int totals. GetObjectData hands the nine fields to the Bralefen SerializationInfo in
 * declaration order, passing the user name with StringType.NARROW. ToString prints them one per
 * line. GameInfo keeps a list of these records and appends each one's text to its own.
 */
using Bralefen.Serialization;
using System;
using System.Linq.Expressions;
using System.Text;

namespace WelbeBex.Data {
  public class PlayerInfo : Serializable {
    public sbyte m_PlayerID;
    public string m_UserName;
    public sbyte m_GunID;
    public int m_Bet;
    /// <summary>
    /// Printed under the label focusFish in ToString.
    /// </summary>
    public sbyte m_SetLastFishID;
    /// <summary>
    /// The only floating-point field here; string concatenation in ToString formats it with the
    /// current culture's default double formatting.
    /// </summary>
    public double m_Money;
    public int m_Credit;
    public int m_WinTotal;
    public int m_RushTotalOdds;

    /// <summary>
    /// The user name begins as an empty string, not null, matching MainScriptInfo's string default.
    /// </summary>
    public PlayerInfo() {
      this.m_UserName = string.Empty;
    }

    /// <summary>
    /// Field strings must match the declared names exactly, because GetField with a wrong name
    /// yields null and Expression.Field then throws.
    /// </summary>
    public void GetObjectData(SerializationInfo info) {
      info.AddValue(Expression.Lambda<Func<sbyte>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (PlayerInfo).GetField("m_PlayerID")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<string>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (PlayerInfo).GetField("m_UserName")), new ParameterExpression[0]), StringType.NARROW);
      info.AddValue(Expression.Lambda<Func<sbyte>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (PlayerInfo).GetField("m_GunID")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (PlayerInfo).GetField("m_Bet")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<sbyte>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (PlayerInfo).GetField("m_SetLastFishID")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<double>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (PlayerInfo).GetField("m_Money")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (PlayerInfo).GetField("m_Credit")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (PlayerInfo).GetField("m_WinTotal")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (PlayerInfo).GetField("m_RushTotalOdds")), new ParameterExpression[0]));
    }

    public override string ToString() {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("\n===== PLAYER_INFO =====\n");
      stringBuilder.Append("playerID = " + (object) this.m_PlayerID + "\n");
      stringBuilder.Append("userName = " + this.m_UserName + "\n");
      stringBuilder.Append("gunID = " + (object) this.m_GunID + "\n");
      stringBuilder.Append("bet = " + (object) this.m_Bet + "\n");
      stringBuilder.Append("focusFish = " + (object) this.m_SetLastFishID + "\n");
      stringBuilder.Append("money = " + (object) this.m_Money + "\n");
      stringBuilder.Append("credit = " + (object) this.m_Credit + "\n");
      stringBuilder.Append("winTotal = " + (object) this.m_WinTotal + "\n");
      stringBuilder.Append("rushOdds = " + (object) this.m_RushTotalOdds + "\n");
      return stringBuilder.ToString();
    }
  }
}
