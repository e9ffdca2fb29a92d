namespace CALRIRIX.Business
{
  /// <summary>The order types and times in force an exchange takes (FIX OrdType and TimeInForce codes).</summary>
  public partial class ExchangeDefinition
  {
    private bool IsOTC => ExchangeID == "OTC" || ExchangeID == "FX";

    /// <summary>A named property of the exchange: ShortName is its identifier; null for others.</summary>
    public string GetProperty(string name)
    {
      return name == "ShortName" ? ExchangeID : null;
    }

    public DisplayList GetOrderTypes()
    {
      var list = new DisplayList();
      list.Add("Limit", "2");
      list.Add("Market", "1");
      if (!IsOTC)
      {
        list.Add("Stop", "3");
        list.Add("Stop Limit", "4");
      }
      return list;
    }

    /// <summary>The times in force of an order type: market orders are day orders.</summary>
    public DisplayList TimeInForce(string orderType)
    {
      var list = new DisplayList();
      list.Add("Day", "0");
      if (orderType != "1")
      {
        list.Add("Good till Cancelled", "1");
        list.Add("Good till Date", "6");
      }
      return list;
    }
  }
}
