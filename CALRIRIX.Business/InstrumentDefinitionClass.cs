using System;
using System.Globalization;

namespace CALRIRIX.Business
{
  public enum InstrumentDefinitionType
  {
    EQUITY,
    FUTURE,
    FX,
    OTC,
    SPREAD,
    CURRENCY,
    MULTIUSE
  }

  /// <summary>
  /// An instrument's definition as the server gives it (35=d). The class is named InstrumentDefinitionClass
  /// because CALRIRIX.Business.InstrumentDefinition is the namespace of the typed instruments.
  /// </summary>
  public class InstrumentDefinitionClass
  {
    public string Symbol { get; internal set; }
    public string SymbolSfx { get; internal set; } = string.Empty;
    public string Name { get; internal set; }
    public string ShortName => Name;
    /// <summary>A venue's instrument shows the symbol of the instrument whose venues it shares.</summary>
    public string DisplaySymbol => string.IsNullOrEmpty(SOR_Value) ? Symbol : SOR_Value;
    public ExchangeDefinition Exchange { get; internal set; }
    public InstrumentDefinitionType Type { get; internal set; }
    /// <summary>Equity, Future, FX, OTC, Spread or Currency.</summary>
    public string InstrumentType { get; internal set; }
    public string Currency { get; internal set; }
    public string Isin { get; internal set; }
    public string DisplayIsin => Isin ?? string.Empty;
    public string BaseCurrency => Currency;
    public double TickSize { get; internal set; }
    public double ScaleFactorFromFeed { get; internal set; } = 1;
    public DateTime? ExpiryDate { get; internal set; }
    public string PeriodPrompt { get; internal set; }
    public string MarketStatus { get; internal set; }
    /// <summary>The smart order routing key its venues share (empty when it has none).</summary>
    public string SOR_Value { get; internal set; } = string.Empty;
    public string SiteType => InstrumentType;

    public static string GetDisplaySymbolFromInstrument(InstrumentDefinitionClass instrument)
    {
      return instrument?.DisplaySymbol;
    }

    /// <summary>The instrument that stands for this one on charts, when the server names one.</summary>
    public InstrumentDefinitionClass AltInstrument { get; internal set; }

    public bool IsBetting => false;
    /// <summary>The user may view the instrument (its exchange is entitled or public).</summary>
    public bool CanView => Exchange == null || Exchange.PermissionLevel1;
    public bool IsKnockout => InstrumentType == "Knockout";

    /// <summary>An option's symbol suffix starts with "O".</summary>
    public static bool IsOption(string symbolSfx)
    {
      return !string.IsNullOrEmpty(symbolSfx) && symbolSfx.StartsWith("O", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Test instruments are named "TEST..." (no real market).</summary>
    public static bool IsTest(InstrumentDefinitionClass instrument)
    {
      return instrument != null && instrument.Symbol.StartsWith("TEST", StringComparison.OrdinalIgnoreCase);
    }
    public bool IsCFD => Type == InstrumentDefinitionType.OTC || Type == InstrumentDefinitionType.CURRENCY;
    public bool IsPhysical => !IsCFD;

    /// <summary>The .NET format for a price of this instrument: the tick's decimals, more when the
    /// price holds more (up to maxDecimals).</summary>
    public string PriceFormatSpecifier(double price, int maxDecimals = 10)
    {
      return FormatStringFactory.GetFormatString(this, null).Format(price, maxDecimals);
    }

    /// <summary>A price as text in the instrument's format; empty for no price (NaN).</summary>
    public string FormatPriceAsString(double price)
    {
      if (double.IsNaN(price) || double.IsInfinity(price))
        return string.Empty;
      return price.ToString(PriceFormatSpecifier(price), CultureInfo.CurrentCulture);
    }

    public override string ToString()
    {
      return Symbol;
    }
  }
}
