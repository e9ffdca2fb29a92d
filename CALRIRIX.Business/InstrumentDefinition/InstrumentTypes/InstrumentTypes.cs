namespace CALRIRIX.Business.InstrumentDefinition.InstrumentTypes
{
  /// <summary>An exchange-traded share.</summary>
  public class InstrumentDefinitionEquity : InstrumentDefinitionClass
  {
  }

  /// <summary>A share traded on the London Stock Exchange (SETS).</summary>
  public class InstrumentDefinitionLSE : InstrumentDefinitionEquity
  {
  }

  /// <summary>An over-the-counter (CFD) instrument quoted by the broker.</summary>
  public class InstrumentDefinitionOTC : InstrumentDefinitionClass
  {
    /// <summary>The factor the feed's prices are quoted in (points per price unit).</summary>
    public decimal? ScaleFactor => (decimal)ScaleFactorFromFeed;
    public bool IsCurrency => Type == InstrumentDefinitionType.CURRENCY;
    /// <summary>A share CFD (HS).</summary>
    public bool IsShare => InstrumentType == "HS";
    public bool IsContract => !IsShare;
    /// <summary>Daily (rolling) OTC markets take trailing stops.</summary>
    public bool TraillingStopsEnabled => PeriodPrompt == "DFB";
    /// <summary>The premium (in points) of a guaranteed stop: ten ticks.</summary>
    public decimal LRPremiumFactor => (decimal)(TickSize * ScaleFactorFromFeed * 10);
    public new Currency Currency => Business.Currency.Get(base.Currency);
  }

  /// <summary>A calendar spread between two contracts.</summary>
  public class InstrumentDefinitionRSP : InstrumentDefinitionClass
  {
  }
}

namespace CALRIRIX.Business.InstrumentDefinition.InstrumentTypes.Futures
{
  /// <summary>An exchange-traded future with an expiry.</summary>
  public class InstrumentDefinitionFuture : InstrumentDefinitionClass
  {
  }
}
