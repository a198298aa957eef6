/*
 * Plain data holders for exchange requests and their outcomes. They cover a per-index result,
 * display strings with matching parsed times for a retrieved prize, a receipt of gold and icoin
 * counts with results keyed by index, per-player money totals, and fixed-size index and result
 * arrays. None of these types has behaviour. Callers fill the properties and read them back.
 */
using System.Collections.Generic;
using System;

namespace Bralefen.User.Finance
{
  public class GetData
  {
    public GetData()
    {
      indexNo = 0;
      // Starts at RequestResultType.NULL until a real result is assigned.
      result = RequestResultType.NULL;
    }
    
    public uint              indexNo {get; set;}
    public RequestResultType result  {get; set;}
  }

  public class RetrieveSection
  {
    public RetrieveSection()
    {
      createTime = string.Empty;
      prizeName  = string.Empty;
      gainSource = string.Empty;
      getDeadLine= string.Empty;
      getTime    = string.Empty;
      prizeIndex = string.Empty;
      prizeCode  = string.Empty;
      // These DateTime fields sit beside the string time fields above but are set separately. If
      // only one form is assigned, the two can disagree.
      dtCreateTime  = DateTime.MinValue;
      dtGetTime     = DateTime.MinValue;
      dtGetDeadLine = DateTime.MinValue;
      onlyPrizeName = string.Empty;
      prizeAmount   = 0;
    }

    public string createTime {get; set;}

    public string prizeName  {get; set;}

    public string gainSource {get; set;}

    public string getDeadLine{get; set;}

    public string getTime    {get; set;}

    public string prizeIndex {get; set;}

    public string prizeCode  {get; set;}

    public DateTime dtCreateTime {get; set;}
    public DateTime dtGetTime    {get; set;}
    public DateTime dtGetDeadLine{get; set;}

    public string onlyPrizeName {get; set;}

    public uint prizeAmount {get; set;}
  }

  public class Receipt
  {
    /// <summary>
    /// The constructor sets nothing, so the counts start at zero, the flag at false, and dataMap
    /// stays null until a caller assigns a dictionary.
    /// </summary>
    public Receipt()
    {
    }

    public int                     vitemCount      {get; set;}
    public int                     goldCount       {get; set;}
    public int                     goldTotal       {get; set;}
    public int                     icoinCount      {get; set;}
    public int                     icoinTotal      {get; set;}
    public int                     playerIcoin     {get; set;}
    public int                     errorCount      {get; set;}
    public bool                    isClientSendRequestInitiatively{get; set;}
    /// <summary>
    /// The uint key and the indexNo inside each GetData are separate values. Nothing here ties them
    /// together.
    /// </summary>
    public Dictionary<uint, GetData> dataMap       {get; set;}
  }

  internal class PlayerGetData
  {
    public PlayerGetData()
    {
      playerIcoin = 0;
      totalIcoin  = 0;
      countIcoin  = 0;
      totalGold   = 0;
      countGold   = 0;
    }

    public int playerIcoin {get; set;}
    public int totalIcoin  {get; set;}
    public int countIcoin  {get; set;}
    public int totalGold   {get; set;}
    public int countGold   {get; set;}
  }

  internal class ExchangeRequestResult
  {
    public ExchangeRequestResult()
    {
      // Both arrays are fixed at seven slots. The private setters stop callers from replacing the
      // arrays, but the elements can still be written.
      index  = new uint[7];
      result = new ExchangeRequestResultType[7];
    }

    public uint[] index  {get; private set;}
    public ExchangeRequestResultType[] result {get; private set;}
  }
}
