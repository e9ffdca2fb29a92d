using System;
using System.Collections.Generic;
using System.Linq;
using CALRIRIX.Business.Permissions;
using CALRIRIX.Business.Rest;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.Protobuf.Models;

namespace CALRIRIX.Business
{
  public partial class ExchangeDefinition
  {
    /// <summary>The account's entitlement to this exchange, as the server lists it; null when unlisted.</summary>
    private ExchangeEntitlement Entitlement => ExchangeDefinitionService.GetEntitlement(ExchangeID);

    public string DisplayName => Entitlement?.DisplayName ?? ExchangeID;
  }

  /// <summary>The account's exchange entitlements, fetched once from the server's REST service.</summary>
  public partial class ExchangeDefinitionService
  {
    private Dictionary<string, ExchangeEntitlement> m_entitlements;

    /// <summary>The exchanges the account may see and trade or price: public ones, or visible ones
    /// with a trading or price permission.</summary>
    public ExchangeDefinitionCollection GetPermissionedExchanges()
    {
      var result = new ExchangeDefinitionCollection();
      foreach (string id in Entitlements().Keys)
      {
        var exchange = Get(id);
        if (exchange.PublicHierarchy || (exchange.VisibleInstruments && (exchange.Tradable || exchange.PermissionLevel1 || exchange.PermissionLevel2)))
          result[id] = exchange;
      }
      return result;
    }

    internal static ExchangeEntitlement GetEntitlement(string exchangeId)
    {
      ExchangeEntitlement entitlement;
      return exchangeId != null && s_instance.Entitlements().TryGetValue(exchangeId, out entitlement) ? entitlement : null;
    }

    private Dictionary<string, ExchangeEntitlement> Entitlements()
    {
      lock (m_exchanges)
        if (m_entitlements != null)
          return m_entitlements;
      var entitlements = new Dictionary<string, ExchangeEntitlement>(StringComparer.OrdinalIgnoreCase);
      try
      {
        foreach (var e in RestClient.Get("exchanges", ExchangeEntitlementList.Parser).Exchanges)
          entitlements[e.ExchangeId] = e;
      }
      catch (Exception ex)
      {
        // Unlisted exchanges keep the account-wide permissions; the next call asks again.
        Logger.LogError("Exchange entitlement request failed", ex);
        return entitlements;
      }
      lock (m_exchanges)
        m_entitlements = entitlements;
      return entitlements;
    }
  }
}
