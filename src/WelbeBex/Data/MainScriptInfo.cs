/*
 * Records one script entry by name, frame and scene ID. GetObjectData passes the name with an
 * extra StringType.NARROW argument and then the two ints without one, in that order. ToString
 * prints all three values, labelling the frame as scriptTime.
 */
using Bralefen.Serialization;
using System;
using System.Linq.Expressions;
using System.Text;

namespace WelbeBex.Data {
  public class MainScriptInfo : IGameData, Serializable {
    public string m_MainScriptName;
    public int m_MainScriptFrame;
    public int m_MainScriptSceneID;

    /// <summary>
    /// The name starts as an empty string rather than null, so a fresh instance already has a
    /// string value to hand over in GetObjectData.
    /// </summary>
    public MainScriptInfo() {
      this.m_MainScriptName = string.Empty;
    }

    public void GetObjectData(SerializationInfo info) {
      info.AddValue(Expression.Lambda<Func<string>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (MainScriptInfo).GetField("m_MainScriptName")), new ParameterExpression[0]), StringType.NARROW);
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (MainScriptInfo).GetField("m_MainScriptFrame")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (MainScriptInfo).GetField("m_MainScriptSceneID")), new ParameterExpression[0]));
    }

    public override string ToString() {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("\n===== MAIN_SCRIPT_INFO =====\n");
      stringBuilder.Append("scriptName = " + this.m_MainScriptName + "\n");
      stringBuilder.Append("scriptTime = " + (object) this.m_MainScriptFrame + "\n");
      stringBuilder.Append("scriptScene = " + (object) this.m_MainScriptSceneID + "\n");
      return stringBuilder.ToString();
    }
  }
}
