/*
 * Holds one exchange item record: creation, deadline and collection times, an amount, and three
 * name strings. The constructor starts every field at zero, an empty string or DateTime.MinValue.
 */
using System;

namespace Bralefen.User.Finance
{
  public class ExchangeItemData
  {
    public ExchangeItemData() 
    {
      //only initial, need real data from Server.
      indexNo      = 0;
      // DateTime cannot be null, so MinValue stands for "not set" in all three time fields.
      createTime   = DateTime.MinValue;
      getDeadline  = DateTime.MinValue;
      getTime      = DateTime.MinValue;
      itemAmount   = 0;
      itemName     = string.Empty;
      gainSource   = string.Empty;
      prizeName    = string.Empty;
    }
    
    public uint     indexNo     {get; set;}
    public DateTime createTime  {get; set;}
    public DateTime getDeadline {get; set;}
    public DateTime getTime     {get; set;}
    public uint     itemAmount  {get; set;}
    public string   itemName    {get; set;}
    public string   gainSource  {get; set;}
    public string   prizeName   {get; set;}
  }
}
