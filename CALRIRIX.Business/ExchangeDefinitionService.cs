using System;
using System.Collections.Generic;

namespace CALRIRIX.Business
{
  public interface IExchangeDefinition
  {
    string DisplayName { get; }
    string ExchangeID { get; }
    bool PermissionLevel1 { get; }
    bool PermissionLevel2 { get; }
    bool PublicHierarchy { get; }
    bool Tradable { get; }
    bool VisibleInstruments { get; }
  }

  public interface IExchangeDefinitionService
  {
    IExchangeDefinition GetExchange(string exchangeId);
    CALRIRIX.Business.Permissions.ExchangeDefinitionCollection GetPermissionedExchanges();
  }

  /// <summary>An exchange; what the user may see and do there follows the master account's
  /// permissions (L1, L2, TRADE).</summary>
  public partial class ExchangeDefinition : IExchangeDefinition
  {
    public ExchangeDefinition(string exchangeId)
    {
      ExchangeID = exchangeId;
    }

    public string ExchangeID { get; }
    public bool PermissionLevel1 => HasPermission("L1") && (Entitlement?.PermissionLevel1 ?? true);
    public bool PermissionLevel2 => HasPermission("L2") && (Entitlement?.PermissionLevel2 ?? true);
    public bool Tradable => HasPermission("TRADE") && (Entitlement?.Tradable ?? true);
    public bool VisibleInstruments => Entitlement?.VisibleInstruments ?? PermissionLevel1;
    public bool PublicHierarchy => Entitlement?.PublicHierarchy ?? true;
    /// <summary>Algorithmic orders are offered where the user may trade and holds the ALGO permission.</summary>
    public bool SupportsAlgorithmicTrading => Tradable && HasPermission("ALGO");

    private static bool HasPermission(string permission)
    {
      var master = AccountManager.Instance.MasterAccount;
      return master != null && master.HasPermission(permission);
    }

    public override string ToString()
    {
      return ExchangeID;
    }
  }

  /// <summary>The exchanges met in instrument definitions, one object per exchange.</summary>
  public partial class ExchangeDefinitionService : IExchangeDefinitionService
  {
    private static readonly ExchangeDefinitionService s_instance = new ExchangeDefinitionService();
    private readonly Dictionary<string, ExchangeDefinition> m_exchanges =
      new Dictionary<string, ExchangeDefinition>(StringComparer.OrdinalIgnoreCase);

    /// <summary>The service; the flag (wait for loading) is kept for the callers' sake, exchanges are
    /// known as soon as an instrument names them.</summary>
    public static IExchangeDefinitionService Instance(bool wait)
    {
      return s_instance;
    }

    public IExchangeDefinition GetExchange(string exchangeId)
    {
      return Get(exchangeId);
    }

    internal static ExchangeDefinition Get(string exchangeId)
    {
      lock (s_instance.m_exchanges)
      {
        ExchangeDefinition exchange;
        if (!s_instance.m_exchanges.TryGetValue(exchangeId ?? string.Empty, out exchange))
          s_instance.m_exchanges[exchangeId ?? string.Empty] = exchange = new ExchangeDefinition(exchangeId);
        return exchange;
      }
    }
  }
}
