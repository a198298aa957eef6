/*
 * Serializable money counters and an expired-trade reference. Each type writes its integer
 * properties into a SerializationInfo through lambda-based AddValue calls, in the order they
 * appear in GetObjectData. Every property starts at zero.
 */
using Bralefen.Serialization;

namespace Bralefen.User.Finance
{
  public class AttainIcoin : Serializable
  {
    public AttainIcoin()
    {
      totalIcoin   = 0;
      count        = 0;
    }

    public int totalIcoin { get; set;}
    public int count      { get; set;}

    /// <summary>
    /// Only totalIcoin and count are written; the object has no other state.
    /// </summary>
    public void GetObjectData(SerializationInfo info)
    {
      // use lambda expression to auto obtain the member variable name: totalIcoin
      info.AddValue<int>(() => totalIcoin);
      info.AddValue<int>(() => count);

    }
  }

  public class AttainMoney : Serializable
  {
    public AttainMoney()
    {
      totalIcoin   = 0;
      countIcoin   = 0;
      totalGold    = 0;
      countGold    = 0;
    }

    public int totalIcoin   { get; set;}
    public int countIcoin   { get; set;}
    public int totalGold    { get; set;}
    public int countGold    { get; set;}

    /// <summary>
    /// Icoin and gold are kept as separate total and count pairs, and all four are written.
    /// </summary>
    public void GetObjectData(SerializationInfo info)
    {
      info.AddValue<int>(() => totalIcoin);
      info.AddValue<int>(() => countIcoin);
      info.AddValue<int>(() => totalGold);
      info.AddValue<int>(() => countGold);

    }
  }

  public class ExpiredTradingInfo : Serializable
  {
    public ExpiredTradingInfo()
    {
      tradeIndex = 0;
      chestIndex = 0;
    }

    public uint tradeIndex   { get; set;}
    public uint chestIndex   { get; set;}
    /// <summary>
    /// Both indexes are written as uint, matching their property types.
    /// </summary>
    public void GetObjectData(SerializationInfo info)
    {
      info.AddValue<uint>(() => tradeIndex);
      info.AddValue<uint>(() => chestIndex);
    }
  }
}
