/*
 * Holds the outcome of one shot as public fields: the packed bullet code, bet, player state, rush
 * values, the shot's X and Y position and a list of DieResult entries. GetObjectData hands each
 * field to the Bralefen SerializationInfo in declaration order. ToString renders the same values
 * for logging, unpacking the bullet code through BulletHelper.Decode and appending each
 * DieResult's own text block.
 */
using Bralefen.Serialization;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;

namespace WelbeBex.Data {
  public class BlastResultInfo : IGameData, Serializable {
    public int m_BulletCode;
    public int m_Bet;
    public sbyte m_PlayerState;
    public int m_RushTime;
    public short m_RushOdds;
    /// <summary>
    /// Created empty by the constructor; ToString walks it by index, so a null assigned here would
    /// make ToString throw.
    /// </summary>
    public List<DieResult> m_DieResultList;
    public float m_BulletX;
    public float m_BulletY;

    public BlastResultInfo() {
      this.m_DieResultList = new List<DieResult>();
    }

    /// <summary>
    /// Each AddValue call receives a parameterless lambda that reads one field of this instance,
    /// found by reflection from its name string. If a field is renamed without updating its string,
    /// GetField returns null and Expression.Field throws ArgumentNullException. The list field is
    /// passed whole, as a List&lt;DieResult&gt;.
    /// </summary>
    public void GetObjectData(SerializationInfo info) {
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BlastResultInfo).GetField("m_BulletCode")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BlastResultInfo).GetField("m_Bet")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<sbyte>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BlastResultInfo).GetField("m_PlayerState")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BlastResultInfo).GetField("m_RushTime")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<short>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BlastResultInfo).GetField("m_RushOdds")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<List<DieResult>>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BlastResultInfo).GetField("m_DieResultList")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<float>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BlastResultInfo).GetField("m_BulletX")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<float>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (BlastResultInfo).GetField("m_BulletY")), new ParameterExpression[0]));
    }

    public override string ToString() {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("\n===== BLAST_RESULT_REQ =====\n");
      // Decode's slots 0 to 3 hold player, cannon, bullet and bullet SID; for example, code
      // 203150042 prints player 2, cannon 3, bullet 15 and SID 42.
      int[] numArray = BulletHelper.Decode(this.m_BulletCode);
      stringBuilder.Append("bulletCode = " + this.m_BulletCode + "\n");
      stringBuilder.Append("player = " + (object) numArray[0] + "\n");
      stringBuilder.Append("cannon = " + (object) numArray[1] + "\n");
      stringBuilder.Append("bullet = " + (object) numArray[2] + "\n");
      stringBuilder.Append("bullet SID = " + (object) numArray[3] + "\n");
      stringBuilder.Append("bet = " + (object) this.m_Bet + "\n");
      stringBuilder.Append("playerState = " + (object) this.m_PlayerState + "\n");
      stringBuilder.Append("rushTime = " + (object) this.m_RushTime + "\n");
      stringBuilder.Append("rushOdds = " + (object) this.m_RushOdds + "\n");
      stringBuilder.Append("bullet X = " + (object) this.m_BulletX + "\n");
      stringBuilder.Append("bullet Y = " + (object) this.m_BulletY + "\n");
      // An empty list adds nothing after the bullet Y line.
      for (int index = 0; index < this.m_DieResultList.Count; ++index)
        stringBuilder.Append(this.m_DieResultList[index].ToString());
      return stringBuilder.ToString();
    }
  }
}
