/*
 * Pairs a fish SID with its current odds. GetObjectData passes the odds first and then the SID to
 * the Bralefen SerializationInfo, and ToString prints both under a DIE_RESULT header, so
 * BlastResultInfo can append one block per entry.
 */
using Bralefen.Serialization;
using System;
using System.Linq.Expressions;
using System.Text;

namespace WelbeBex.Data {
  public class DieResult : Serializable {
    public short m_FishNowOdds;
    public short m_FishSID;

    public void GetObjectData(SerializationInfo info) {
      info.AddValue(Expression.Lambda<Func<short>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (DieResult).GetField("m_FishNowOdds")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<short>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (DieResult).GetField("m_FishSID")), new ParameterExpression[0]));
    }

    public override string ToString() {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("\n===== DIE_RESULT =====\n");
      stringBuilder.Append("fishOdds = " + (object) this.m_FishNowOdds + "\n");
      stringBuilder.Append("fishSID = " + (object) this.m_FishSID + "\n");
      return stringBuilder.ToString();
    }
  }
}
