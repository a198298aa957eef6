/*
 * Gathers a room's game state: room ID, player limit, local player ID, script entries, per-player
 * records, SIDs of dead fish and a game password. The constructor creates the three lists empty.
 * GetObjectData hands all seven fields to the Bralefen SerializationInfo in declaration order,
 * passing the lists whole. ToString prints the scalars, then each MainScriptInfo block and each
 * PlayerInfo block, then the dead-fish list through iG_ArrayToString, and finally the password.
 */
using Bralefen.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace WelbeBex.Data {
  public class GameInfo : IGameData, Serializable {
    public int m_iRoomID;
    public int m_iPlayerMax;
    public sbyte m_iPlayerID;
    public List<MainScriptInfo> m_vecMainScript;
    public List<PlayerInfo> m_vecPlayerInfo;
    public List<short> m_vecDeathFishSID;
    public int m_iGamePassword;

    /// <summary>
    /// Starting the lists empty lets ToString loop over them straight away; a list set to null
    /// later would make those loops throw.
    /// </summary>
    public GameInfo() {
      this.m_vecMainScript = new List<MainScriptInfo>();
      this.m_vecPlayerInfo = new List<PlayerInfo>();
      this.m_vecDeathFishSID = new List<short>();
    }

    /// <summary>
    /// Each lambda's type follows the field's declared type, so the player ID goes over as an sbyte
    /// and the lists as their own List types.
    /// </summary>
    public void GetObjectData(SerializationInfo info) {
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (GameInfo).GetField("m_iRoomID")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (GameInfo).GetField("m_iPlayerMax")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<sbyte>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (GameInfo).GetField("m_iPlayerID")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<List<MainScriptInfo>>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (GameInfo).GetField("m_vecMainScript")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<List<PlayerInfo>>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (GameInfo).GetField("m_vecPlayerInfo")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<List<short>>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (GameInfo).GetField("m_vecDeathFishSID")), new ParameterExpression[0]));
      info.AddValue(Expression.Lambda<Func<int>>((Expression)Expression.Field((Expression)Expression.Constant((object)this), typeof (GameInfo).GetField("m_iGamePassword")), new ParameterExpression[0]));
    }

    public override string ToString() {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("\n===== GAME_INFO =====\n");
      stringBuilder.Append("room = " + (object) this.m_iRoomID + "\n");
      stringBuilder.Append("maxPlayers = " + (object) this.m_iPlayerMax + "\n");
      stringBuilder.Append("localPlayerID = " + (object) this.m_iPlayerID + "\n");
      for (int index = 0; index < this.m_vecMainScript.Count; ++index)
        stringBuilder.Append(this.m_vecMainScript[index].ToString());
      for (int index = 0; index < this.m_vecPlayerInfo.Count; ++index)
        stringBuilder.Append(this.m_vecPlayerInfo[index].ToString());
      // The password line comes last and, unlike every other line, has no trailing newline.
      stringBuilder.Append("deathFishes = " + iG_ArrayToString.toString(this.m_vecDeathFishSID) + "\n");
      stringBuilder.Append("password = " + (object) this.m_iGamePassword);
      return stringBuilder.ToString();
    }

  }
}
