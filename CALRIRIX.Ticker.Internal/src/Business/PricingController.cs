/*
 * Feeds level-1 prices into Stock objects keyed by symbol. AddInstrument records a stock and asks
 * the price handler for its symbol. The handler calls PriceUpdateCallback with batches, which set
 * each known stock's price and net change and then raise one contention notification for the whole
 * batch. Shutdown or Dispose releases the handler, after which the public methods return without
 * doing anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.GeneralFunctionLibrary.Extension;
using CALRIRIX.Business.Pricing.Common.Interfaces;

using System.ComponentModel;
using System.Globalization;

namespace CALRIRIX.Ticker.Internal.Business;

public class PricingController : Component
{
    #region Events

    public event Action<bool, bool>? NotificationNeedToShowContentionPanel;

    #endregion

    #region Fields'

    /// <summary>
    /// Shutdown and Dispose set this to null, so the public methods check it before use.
    /// </summary>
    private IPriceHandlerL1 _priceHandler;

    private readonly ConcurrentDictionary<string, Stock> _dict = new ConcurrentDictionary<string, Stock>();

    #endregion
        
    public PricingController(IContainer container)
    {
        InitializeComponent();
        container.Add(this);
        
        _priceHandler = new PriceHandlerL1(PriceUpdateCallback);
    }

    /// <summary>
    /// Lets a caller supply the handler and the dictionary. This path skips InitializeComponent, so
    /// components stays null.
    /// </summary>
    public PricingController(IPriceHandlerL1 priceHandler, ConcurrentDictionary<string, Stock> dict)
    {
        priceHandler.SetCallback(PriceUpdateCallback);
        _priceHandler = priceHandler;
        _dict = dict;
    }

    /// <summary>
    /// Exposes the live dictionary itself, not a copy.
    /// </summary>
    public IDictionary<string, Stock> Stocks => _dict;

    #region Private Methods

    protected void PriceUpdateCallback(List<IPriceUpdateL1> prices)
    {
        bool showContention = false;
        bool noSlotAvailable = false;

        // The flags accumulate over the batch, so a single update with an expired or missing slot
        // reports contention for the whole batch.
        foreach (IPriceUpdateL1 price in prices)
        {
            if (price.IsExchangeSlotExpired || price.IsNoSlotAvailable)
                showContention = true;

            if (price.IsNoSlotAvailable)
                noSlotAvailable = true;

            // Updates for symbols never added through AddInstrument are ignored.
            if (_dict.TryGetValue(price.Symbol, out var stock) && stock != null)
            {
                decimal decStock;

                // A NaN mid price formats as "NaN", which decimal.TryParse rejects, leaving
                // decStock at 0. A parseable value is replaced by the scaled price.
                if (decimal.TryParse((price.L1.MidPrice).ToString(CultureInfo.InvariantCulture), out decStock))
                {
                    decStock = (ScalePrice(price.L1.MidPrice, stock.Instrument)).ToDecimal();
                }
                stock.CurrentPrice = decStock;

                decimal decNetChange;

                // An unparseable net change is stored as zero.
                if (!decimal.TryParse((price.L1.LastPriceNetChangeOnDay).ToString(CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out decNetChange))
                {
                    decNetChange = 0;
                }

                stock.NetChange = decNetChange;
            }
        }

        // Raised after every batch, including when both flags are false.
        NotificationNeedToShowContentionPanel?.Invoke(showContention, noSlotAvailable);
    }

    private double ScalePrice(double price, InstrumentDefinitionClass instrument)
    {
        double scaledPrice = price;

        // Only OTC currency instruments that are not betting instruments are scaled. For example,
        // a feed price of 12345 with a ScaleFactorFromFeed of 100 becomes 123.45.
        if (instrument is InstrumentDefinitionOTC && ((InstrumentDefinitionOTC)instrument).IsCurrency
                                                  && !instrument.IsBetting)
        {
            // only divide by ScaleFactorFromFeed when the price is not NaN
            if (!double.IsNaN(price))
            {
                scaledPrice = scaledPrice / instrument.ScaleFactorFromFeed;
            }
        }

        return scaledPrice;
    }
    #endregion

    #region Public Function

    public void ContentionResubscribe()
    {
        if (_priceHandler == null)
            return;

        _priceHandler.NotifyOfNeedForRerequest();
    }

    public void AddInstrument(Stock stock)
    {
        if (_priceHandler == null)
            return;

        // ContainsKey skips the usual duplicate case, and TryAdd still decides the winner if two
        // calls race, so AddInterest runs once per symbol.
        if (stock.Instrument is { Symbol: not null } && !_dict.ContainsKey(stock.Instrument.Symbol))
        {
            if (_dict.TryAdd(stock.Instrument.Symbol, stock))
            {
                _priceHandler.AddInterest(stock.Instrument.Symbol, stock.Instrument.SymbolSfx);
            }
        }
    }

    public void ClearStocks()
    {
        // Only empties the dictionary; no call is made to the price handler.
        _dict?.Clear();
    }

        public void Shutdown()
    {
            // With the subscribers removed, any later callback raises no notification.
            NotificationNeedToShowContentionPanel = null;

            if (_priceHandler == null)
                return;

            _priceHandler.Dispose();
            // Setting the handler to null makes a later Dispose skip it instead of disposing it a
            // second time.
            _priceHandler = null!;

    }
        

        #endregion

        protected override void Dispose(bool disposing)
    {
            NotificationNeedToShowContentionPanel = null;

            if (_priceHandler != null!)
            {
                _priceHandler.Dispose();
                _priceHandler = null!;
            }

        if( disposing )
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer? components = null;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }
    #endregion
}
