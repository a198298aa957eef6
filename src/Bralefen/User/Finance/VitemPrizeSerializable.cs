/*
 * Serializable prize messages. They cover a seven-entry list of per-item results, a seven-slot
 * list of requested prize ids, one prize's full details, and a growable list of removal results.
 * Each type writes its properties into a SerializationInfo through AddValue. The two fixed arrays
 * also pass their seven-element length constant.
 */
using Bralefen.Serialization;
using System;
using System.Collections.Generic;

namespace Bralefen.User.Finance
{
  public class GetPrizeItemResultContent : Serializable
  {
    public GetPrizeItemResultContent()
    {
      // A fresh entry reads as SUCCESS, not as a failure, until getResult is set.
      getResult = ExchangeRequestResultType.SUCCESS;
      prizeId   = 0    ;
    }

    public ExchangeRequestResultType getResult { get; set;}
    public uint                     prizeId   { get; set;}

    public void GetObjectData(SerializationInfo info)
    {
      info.AddValue<ExchangeRequestResultType>(() => getResult);
      info.AddValue<uint>(() => prizeId);
    }
  }

  public class GetPrizeItemResult : Serializable
  {
    private const Int16 MAX_ITEM_LIST_LENGHT = 7;
    public GetPrizeItemResult()
    {
      // The array starts with seven null references. The constructor creates no
      // GetPrizeItemResultContent entries, so callers must fill the slots.
      itemList = new GetPrizeItemResultContent[MAX_ITEM_LIST_LENGHT];
    }

    public GetPrizeItemResultContent[] itemList {get; private set;}

    public void GetObjectData(SerializationInfo info)
    {
      info.AddValue<GetPrizeItemResultContent[]>(() => itemList, MAX_ITEM_LIST_LENGHT);
    }
  }

  public class PrizeItemContent : Serializable
  {
    /// <summary>
    /// These are the two values defined for deadlineType. The constructor starts it at
    /// PD_NO_DEADLINE.
    /// </summary>
    public const byte PD_NO_DEADLINE  = 0;
    public const byte PD_HAS_DEADLINE = 1;

    public PrizeItemContent()
    {
      prizeId         = 0;
      prizeItemIndex  = string.Empty;
      itemCount       = 0;
      hasGotton       = false;
      getFrom         = string.Empty;
      createTime      = DateTime.MinValue;
      getTime         = DateTime.MinValue;
      deadline        = DateTime.MinValue;
      deadlineType    = PD_NO_DEADLINE;
    }

    public uint      prizeId       {  get; set;}
    public string    prizeItemIndex{ get; set;}
    public uint      itemCount     {  get; set;}
    public bool      hasGotton     {  get; set;}
    public string    getFrom       {  get; set;}
    public DateTime  createTime    {  get; set;}
    public DateTime  getTime       {  get; set;}
    public DateTime  deadline      {  get; set;}
    public byte      deadlineType  {  get; set;}

    public void GetObjectData(SerializationInfo info)
    {
      info.AddValue<uint>(() => prizeId);
      // The two strings use different StringType widths: NARROW here and WIDE for getFrom below.
      info.AddValue<string>(() => prizeItemIndex, StringType.NARROW);
      info.AddValue<uint>(() => itemCount);
      info.AddValue<bool>(() => hasGotton);
      info.AddValue<string>(() => getFrom, StringType.WIDE);
      info.AddValue<DateTime>(() => createTime);
      info.AddValue<DateTime>(() => getTime);
      info.AddValue<DateTime>(() => deadline);
      info.AddValue<byte>(() => deadlineType);
    }
  }

  public class RemovePrizeResult : Serializable
  {
    public RemovePrizeResult()
    {
      prizeId   = 0;
      isSuccess = false;
    }

    public uint prizeId  { get; set;}
    public bool isSuccess{ get; set;}

    public void GetObjectData(SerializationInfo info)
    {
      info.AddValue<uint>(() => prizeId);
      info.AddValue<bool>(() => isSuccess);
    }
  }

  public class RemovePrizeResultInfo : Serializable
  {
    public RemovePrizeResultInfo()
    {
      // Unlike the fixed arrays, this list starts empty, grows as results are added, and is passed
      // to AddValue without a length.
      resultList = new List<RemovePrizeResult>();
    }

    public List<RemovePrizeResult> resultList {get; private set;}

    public void GetObjectData(SerializationInfo info)
    {
      info.AddValue<List<RemovePrizeResult>>(() => resultList);
    }
  }

  public class ReqPrizeIds : Serializable
  {
    private const Int16 MAX_ID_LIST_LENGHT = 7;
    public ReqPrizeIds()
    {
      // Seven ids that are all zero by default. Any slot left unassigned stays 0 when written.
      prizeIdList = new uint[MAX_ID_LIST_LENGHT];
    }

    public uint[] prizeIdList {get; private set;}

    public void GetObjectData(SerializationInfo info)
    {
      info.AddValue<uint[]>(() => prizeIdList, MAX_ID_LIST_LENGHT);
    }
  }
}
