using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using CALRIRIX.Business.Positions.Model;
using CALRIRIX.Business.Positions.XMLBinding;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.Business.Positions.XMLBinding
{
  /// <summary>An entry of the position keeper (a position, a working order or a holding) of one account.</summary>
  public class PosKeeperEntry : INotifyPropertyChanged
  {
    public string DealID { get; internal set; }
    public string Account { get; internal set; }
    public string Symbol { get; internal set; }
    public string MarketName { get; internal set; }
    public decimal OpenSizeDecimal { get; internal set; }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>Tells the listeners (the row of the entry) that a property changed.</summary>
    public void TouchProperty(string name)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
  }
}

namespace CALRIRIX.Business.Positions.Model
{
  public class GoodTillCancelled
  {
    public static string Value => "GTC";
  }

  public class GoodTillDate
  {
    public GoodTillDate(DateTime dateTime)
    {
      DateTime = dateTime;
    }

    public DateTime DateTime { get; }
  }
}

namespace CALRIRIX.Business
{
  /// <summary>A currency by its ISO code, with the signs prices are shown with; GBX is pence.</summary>
  public class Currency
  {
    private static readonly Dictionary<string, Currency> s_currencies = new Dictionary<string, Currency>(StringComparer.OrdinalIgnoreCase);

    private Currency(string isoCode, string prefix, string postfix)
    {
      IsoCode = isoCode;
      Prefix = prefix;
      Postfix = postfix;
    }

    /// <summary>No currency.</summary>
    public static Currency Empty { get; } = new Currency(string.Empty, string.Empty, string.Empty);

    public string IsoCode { get; }
    public string Prefix { get; }
    public string Postfix { get; }
    public string DisplayName => IsoCode;

    /// <summary>The currency of an ISO code; null for none.</summary>
    public static Currency Get(string isoCode)
    {
      if (string.IsNullOrEmpty(isoCode))
        return null;
      isoCode = isoCode.ToUpperInvariant();
      lock (s_currencies)
      {
        Currency currency;
        if (!s_currencies.TryGetValue(isoCode, out currency))
          s_currencies[isoCode] = currency = isoCode == "GBP" ? new Currency(isoCode, "£", "") : isoCode == "USD" ? new Currency(isoCode, "$", "")
            : isoCode == "EUR" ? new Currency(isoCode, "€", "") : isoCode == "GBX" ? new Currency(isoCode, "", "p") : new Currency(isoCode, "", " " + isoCode);
        return currency;
      }
    }

    /// <summary>The amount in another currency at the latest FX prices; null while a rate is missing.</summary>
    public decimal? ConvertTo(decimal amount, Currency target)
    {
      decimal? rate = Positions.FxRates.Rate(IsoCode, target.IsoCode);
      return rate * amount;
    }

    public override string ToString()
    {
      return IsoCode;
    }
  }

  /// <summary>A position, working order or holding of an account, as the positions controller keeps it.</summary>
  public class PositionDefinition : PosKeeperEntry
  {
    private InstrumentDefinitionClass m_instrument;

    public string AccountName { get; internal set; }
    /// <summary>"+" bought, "-" sold.</summary>
    public string Direction { get; internal set; }
    public decimal OpenPrice { get; internal set; }
    public decimal StopLevel { get; internal set; }
    public decimal LimitLevel { get; internal set; }
    public DateTime? Date { get; internal set; }
    public string Period { get; internal set; }
    public string AssetType { get; internal set; }
    public string Channel { get; internal set; }
    public Currency Currency { get; internal set; }
    public bool GuaranteedStop { get; internal set; }
    public bool TrailingStop => TrailingDistance > 0;
    public decimal TrailingDistance { get; internal set; }
    public decimal TrailingStep { get; internal set; }
    public string StopType => GuaranteedStop ? "Guaranteed" : StopLevel != 0 ? "Normal" : string.Empty;
    public string StopLimitStatus => string.Empty;
    public string IGUSParentID => string.Empty;
    public string IGUSPartOfOTOOrOCO => string.Empty;
    public string WorkingIndicator => string.Empty;
    public string TrailingStopDistance => TrailingDistance.ToString(CultureInfo.InvariantCulture);
    public string Name => MarketName;
    public string Quantity => OpenSizeDecimal.ToString(CultureInfo.InvariantCulture);
    public string Price => OpenPrice.ToString(CultureInfo.InvariantCulture);
    public string SymbolSfx => Instrument?.SymbolSfx ?? string.Empty;
    /// <summary>Feed price units per unit shown (points of an FX pair).</summary>
    public double ScaleFactor => Instrument?.ScaleFactorFromFeed ?? 1;
    public string DisplayKnockoutLevel => (this as OpenPositionDefinition)?.Knockout;
    public bool IsPositionLocked => false;
    public bool DisableCloseEditForIGFX => false;
    public bool IsDMA { get; internal set; }
    public bool AutoRoll { get; internal set; }
    /// <summary>True when the account currency differs and an FX rate to it is known.</summary>
    public bool IsBaseCurrencyConversionValid => BaseCurrency != null && Currency.ConvertTo(1, BaseCurrency) != null;
    /// <summary>The account's currency.</summary>
    public Currency BaseCurrency => Currency.Get(AccountManager.Instance.GetAccount(Account)?.Currency);

    /// <summary>The instrument's definition; null until the server has given it.</summary>
    public InstrumentDefinitionClass Instrument
    {
      get
      {
        bool notFound;
        return m_instrument ?? (m_instrument = InstrumentDefinitionService.Instance.BeginGetInstrument(Symbol, out notFound));
      }
    }
  }

  public class OpenPositionDefinition : PositionDefinition
  {
    /// <summary>The knockout level of a knockout position; null for others.</summary>
    public string Knockout { get; internal set; }
    /// <summary>Units per contract; the stand-in's instruments are dealt per unit.</summary>
    public string LotSize => "1";
    public decimal OpenLevelDecimal => OpenPrice;

    /// <summary>A knockout's price as shown: its distance from the knockout level; other prices as they are.</summary>
    public static decimal GetKOFormattedPrice(InstrumentDefinitionClass instrument, string knockout, decimal price)
    {
      decimal level;
      if (instrument == null || !instrument.IsKnockout || !decimal.TryParse(knockout, NumberStyles.Any, CultureInfo.InvariantCulture, out level))
        return price;
      return Math.Abs(price - level);
    }
  }

  /// <summary>A holding of a share account.</summary>
  public class PortfolioDefinition : PositionDefinition
  {
    public new decimal Quantity => OpenSizeDecimal;
    public string BookCost => (OpenPrice * OpenSizeDecimal).ToString("0.00");
  }

  /// <summary>A working order of the orders layer (trade book), as a position keeper entry.</summary>
  public class WorkingOrderDefinition : PositionDefinition
  {
    internal WorkingOrderDefinition(BaseOrder order)
    {
      Order = order;
      DealID = order.ClientOrderId;
      IsDMA = true;
      Update();
    }

    public BaseOrder Order { get; }
    public TimeSpan? OrderTime { get; private set; }
    public object GoodUntil { get; private set; }
    public string DisplayOrderType { get; private set; }
    public decimal QuanityDecimal => OpenSizeDecimal;

    /// <summary>For tickets that replace the order by a new one; the orders layer amends in place, so it is not raised.</summary>
    public event EventHandler Amended { add { } remove { } }

    internal void Update()
    {
      Account = Order.Account;
      Symbol = Order.Symbol;
      MarketName = Order.SecurityDesc;
      OpenSizeDecimal = Order.SizeLeft;
      Direction = Order.Direction == TradeDirection.Buy ? "+" : "-";
      OpenPrice = Level;
      Date = Order.OrderDateTime.ToUniversalTime();
      OrderTime = Order.OrderDateTime.ToUniversalTime().TimeOfDay;
      Currency = Currency.Get(Order.Currency);
      Channel = Order.Channel;
      AssetType = Order.InstrumentType;
      GoodUntil = Order.TimeInForce == "1" ? new GoodTillCancelled() : Order.ExpireTime.HasValue ? new GoodTillDate(Order.ExpireTime.Value) : null;
      DisplayOrderType = Order.OrdType == "1" ? "Market" : Order.OrdType == "2" ? "Limit" : Order.OrdType == "3" ? "Stop" : "Stop limit";
    }

    private decimal Level => Order.OrdType == "3" ? Order.StopPrice : Order.Price;
  }
}
