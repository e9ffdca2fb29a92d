/*
 * Shows pricing rows of type T in a Syncfusion grouping grid, subscribing to level-1 prices only
 * for rows whose Bid cell is actually painted. Each Bid paint stamps the row's symbol with the
 * current second of the UTC day and subscribes it if needed. Every 5 seconds the pricing timer
 * drops any subscription whose stamp is more than 10 seconds old. Incoming prices collect in a
 * pending dictionary keyed by symbol until the flash timer's tick copies them onto the matching
 * rows, and a refresh timer repaints the grid every 2 seconds once pricing has started. Rows,
 * subscriptions, paint stamps and pending updates are guarded by separate locks, and ResetGrid and
 * LocalDispose tear this state down.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Dictionary.Interfaces;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.Instruments;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.ScaleFactor;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.DictionaryViewer.Grids
{
    /// <summary>
    /// The new() constraint lets InstrumentAdded build a row for each added definition before
    /// filling it from that definition.
    /// </summary>
    public abstract class InstrumentPricingGrid<T> : InstrumentGrid where T : IInstrumentPricingRow, new()
    {
        /// <summary>
        /// Set once by LocalDispose; UpdatePrices checks it both before and during its loop, so no
        /// update is applied to rows after disposal starts.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Subclasses see the same instance that SubscribeLevel1, InstrumentPricingGrid_rowToRemove
        /// and ResetGrid use as their lock object.
        /// </summary>
        protected Dictionary<string, PriceUpdateL1> Level1Dictionary { get => _level1Dictionary; set => _level1Dictionary = value; }
        protected Dictionary<string, T> RowDictionary { get => _rowDictionary; set => _rowDictionary = value; }

        private readonly ILogger _logger;
        private readonly System.Windows.Forms.Timer _pricingTimer;
        private readonly System.Windows.Forms.Timer _refreshTimer;
        private readonly FlashTimer _flashTimer;
        private readonly System.Windows.Forms.Timer _checkingSubsTimer;
        /// <summary>
        /// False after each callback batch and true once UpdatePrices has taken that batch, so
        /// flash ticks with no new prices return at once.
        /// </summary>
        private bool _bValidPrices = false;
        /// <summary>
        /// The grid's data source: rows are appended in InstrumentAdded and emptied in ResetGrid.
        /// </summary>
        private BindingList<T> _boundList;
        private PriceHandlerL1 _priceHandler;
        private Dictionary<string, T> _rowDictionary;
        /// <summary>
        /// Maps a symbol to the second of the UTC day when its Bid cell was last painted; read and
        /// written under _lastRowRenderedSecsLock.
        /// </summary>
        private Dictionary<string, long> _lastRowRenderedSecs;

        private readonly object _lastRowRenderedSecsLock = new object();
        private readonly object _priceUpdateLock = new object();

        /// <summary>
        /// Holds the newest pending update per symbol, filled by PriceUpdateCallback and swapped
        /// out by UpdatePrices, both under _priceUpdateLock.
        /// </summary>
        private Dictionary<string, PriceUpdateL1> _updates;
        /// <summary>
        /// Holds the symbols this grid has subscribed to, with the update object the handler
        /// returned for each.
        /// </summary>
        private Dictionary<string, PriceUpdateL1> _level1Dictionary;
        private readonly ScaleFactorService _scaleFactorService;

        protected InstrumentPricingGrid(Control parentCtrl)
            : this(parentCtrl, UserManager.Instance, InstrumentDefinitionService.Instance) { }


        protected InstrumentPricingGrid(Control parentCtrl, IUserManager userManager, IInstrumentDefinitionService instrumentDefinitionService)
            : base(parentCtrl, userManager, instrumentDefinitionService)
        {
            // The collections must exist before the end of the constructor, where _boundList
            // becomes the grid's data source and the price handler is given PriceUpdateCallback.
            InitializeCollections();
            _scaleFactorService = ScaleFactorService.Instance;

            _logger = new Logger(typeof(InstrumentPricingGrid<T>));
            _pricingTimer = new System.Windows.Forms.Timer();
            _refreshTimer = new System.Windows.Forms.Timer();
            _checkingSubsTimer = new System.Windows.Forms.Timer();

            _flashTimer = new FlashTimer();
            _flashTimer.Tick += OnFlashTimerTick;

            // Stale-symbol removal from OnPricingTimerTick goes through this private event to the
            // unsubscribe handler.
            UnSubscribeFromRowEvent += InstrumentPricingGrid_rowToRemove;

            // 
            // Pricing Timer
            // 
            _pricingTimer.Interval = 5000;
            _pricingTimer.Tick += OnPricingTimerTick;
            // The pricing timer starts at once; the refresh timer below stays off until the first
            // pricing tick, so repainting begins about 5 seconds after construction.
            _pricingTimer.Enabled = true;

            // 
            // Refresh Timer
            // 
            _refreshTimer.Interval = 2000;
            _refreshTimer.Tick += OnRefreshTimerTick;

            // Logging the subscription count every 3 seconds only happens when debug logging is
            // enabled.
            if (Logger.IsDebugEnabled())
            {
                _checkingSubsTimer.Interval = 3000;
                _checkingSubsTimer.Tick += OnCheckingSubsTimerTick;
                _checkingSubsTimer.Enabled = true;
            }

            // The style hook drives both cell formatting and paint-based subscription.
            Grid.QueryCellStyleInfo += OnQueryCellStyleInfo;
            Grid.DataSource = _boundList;
        }

        private void InitializeCollections()
        {
            _boundList = new BindingList<T>();
            _rowDictionary = new Dictionary<string, T>();
            _lastRowRenderedSecs = new Dictionary<string, long>();
            _updates = new Dictionary<string, PriceUpdateL1>();
            _level1Dictionary = new Dictionary<string, PriceUpdateL1>();
            _priceHandler = new PriceHandlerL1(PriceUpdateCallback);
        }

        private void OnCheckingSubsTimerTick(object sender, EventArgs e)
        {
            _logger.Debug(String.Format("InstrumentPricingGrid: number of active subscriptions: {0}", _level1Dictionary.Count));
        }

        private void OnRefreshTimerTick(object sender, EventArgs e)
        {
            Grid.Refresh();
        }

        private event SingleParamDelegate<string> UnSubscribeFromRowEvent;

        /// <summary>
        /// Unsubscribes only symbols this grid recorded itself, so a null or unknown symbol changes
        /// nothing.
        /// </summary>
        private void InstrumentPricingGrid_rowToRemove(string symbol)
        {
            if (symbol != null)
            {
                // Extra check, since we're locking on the level1Dictionary
                // This is to prevent the grid from unsubscribing from a price, other grids are subscribed to
                if (_level1Dictionary.ContainsKey(symbol))
                {
                    lock (_level1Dictionary)
                    {
                        _logger.Debug(String.Format("InstrumentPricingGrid: unsubscribing from : {0}", symbol));
                        _priceHandler.RemoveInterest(symbol);
                        _level1Dictionary.Remove(symbol);
                    }
                }
            }
        }


        /// <summary>
        /// Turns a display row index into a symbol; returns null when the element is not a record
        /// row, has no record, or its data is not an IInstrumentPricingRow.
        /// </summary>
        private string GetInstrumentFromRow(int row)
        {
            if (((Table)Grid.Table).DisplayElements[row] is GridRecordRow record)
            {
                var rec = record.GetRecord();
                if (rec != null)
                {
                    var obj = rec.GetData();
                    if (obj is IInstrumentPricingRow pricingRow) return pricingRow.Symbol;
                }
            }
            return null;
        }

        private void OnPricingTimerTick(object sender, EventArgs e)
        {
            try
            {
                if (!_refreshTimer.Enabled)
                {
                    _refreshTimer.Enabled = true;
                }

                // Seconds since UTC midnight, e.g. 12:00:05 gives 43205, matching the stamps
                // written in OnQueryCellStyleInfo.
                int secsNow = (int)Math.Floor(DateTime.UtcNow.TimeOfDay.TotalSeconds);
                // Stale symbols are collected first and removed afterwards, because removing from
                // _lastRowRenderedSecs while enumerating it would throw.
                List<string> unsubList = new List<string>();
                lock (_lastRowRenderedSecsLock)
                {
                    foreach (KeyValuePair<string, long> kvp in _lastRowRenderedSecs)
                    {
                        // A symbol counts as stale once its Bid cell has not been painted for more
                        // than 10 seconds, e.g. stamped at 100 and checked at 111; its
                        // subscription is then dropped.
                        if ((secsNow - kvp.Value) > 10)
                        {
                            _logger.Debug(String.Format("InstrumentPricingGrid removing: {0}", kvp.Key));
                            unsubList.Add(kvp.Key);
                        }
                    }
                }

                foreach (string symbol in unsubList)
                {
                    lock (_lastRowRenderedSecsLock)
                    {
                        _lastRowRenderedSecs.Remove(symbol);
                    }

                    // Raises the event, whose handler drops the price interest and the
                    // _level1Dictionary entry for the symbol.
                    UnSubscribeFromRowEvent(symbol);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the timer keeps ticking.
                _logger.Error(ex);
            }
        }


        private void OnFlashTimerTick(object sender, EventArgs e)
        {
            UpdatePrices();
        }


        /// <summary>
        /// Only symbols that already have a row are subscribed; the row keeps the update object the
        /// handler returns and shares the grid's single flash timer.
        /// </summary>
        public void SubscribeToPrices(string instrument)
        {
            lock (_rowDictionary)
            {
                if (_rowDictionary.TryGetValue(instrument, out var row))
                {
                    row.L1Update = SubscribeLevel1(row.Symbol, row.SymbolSfx);
                    row.FlashTimer = _flashTimer;
                }
            }
        }

        /// <summary>
        /// Fills in each definition's scale factor, tick matrix and format string;
        /// alternate-instrument mappings feed the scale factors and format strings, and SOR
        /// mappings feed the tick matrices.
        /// </summary>
        protected void CompleteInstrumentDataForRendering(List<SymbolSearchResultElement> listOfViewableInstruments)
        {
            var symbolToAltDictionary = _instrumentDefinitionService.GetALTMappings(listOfViewableInstruments);

            var symbolToScaleFactorDictionary = _scaleFactorService.BeginGetScaleFactor(listOfViewableInstruments, symbolToAltDictionary);

            var symbolToSuperOTC_AltDic = _instrumentDefinitionService.GetSORMappings(listOfViewableInstruments);

            foreach (SymbolSearchResultElement search in listOfViewableInstruments)
            {
                // A definition with no scale factor in the result keeps the value it already had.
                if (symbolToScaleFactorDictionary.TryGetValue(search.Symbol, out var newScalingFactor))
                {
                    search.AdjustedScalingFactor = newScalingFactor;
                }

                SymbolSearchResultElement outAltInstrument = null;
                SymbolSearchResultElement outSORInstrument = null;

                // When no SOR mapping exists, outSORInstrument stays null and the tick matrix
                // factory gets null.
                symbolToSuperOTC_AltDic.TryGetValue(search.Symbol, out outSORInstrument);
                search.TickMatrix = Business.TickMatricies.Core.TickMatrixFactory.GetMatrix(search, outSORInstrument);

                // Without an alternate instrument, the format string factory gets a null
                // alternate.
                if (!string.IsNullOrEmpty(search.AltInstrument))
                {
                    // Get Alt Instrument;
                    symbolToAltDictionary.TryGetValue(search.AltInstrument, out outAltInstrument);
                }

                search.FormatString = Business.FormatStringFactory.GetFormatString(search, outAltInstrument);
            }
        }

        protected override void AddInstruments(List<SymbolSearchResultElement> listOfViewableInstruments)
        {
            // Enrichment runs first, so the definitions passed to the base already carry scale
            // factor, tick matrix and format string.
            CompleteInstrumentDataForRendering(listOfViewableInstruments);
            base.AddInstruments(listOfViewableInstruments);
        }

        protected override void InstrumentAdded(SymbolSearchResultElement definition)
        {
            var row = new T
            {
                Symbol = definition.Symbol,
                SymbolSfx = definition.SymSfx,
                IsOTC = definition.IsOTC,
                IsShare = definition.IsShare, // For extra row styling (Superdot)
                ScaleVal = definition.AdjustedScalingFactor, // Will be used for custom scaling value
                FormatString = definition.FormatString // Used for extra formatting
            };

            // Init runs after the copied properties are set, so it sees them filled in.
            row.Init(definition);

            lock (_rowDictionary)
            {
                if (!_rowDictionary.ContainsKey(definition.Symbol))
                {
                    _rowDictionary.Add(definition.Symbol, row);
                }
            }

            _boundList.Add(row);
        }


        /// <summary>
        /// Copies pending prices onto rows; it runs on each flash tick and on load, and does
        /// nothing unless a callback has arrived since the last run.
        /// </summary>
        private void UpdatePrices()
        {
            // Skips everything when the control has no window handle yet or is disposed; in that
            // case _bValidPrices is left false, so the pending batch is still applied on a later
            // call.
            if (!IsHandleCreated || _disposed) return;

            lock (_priceUpdateLock)
            {
                if (_bValidPrices) return;
                _bValidPrices = true;

                if (_updates.Count == 0) return;

                // Takes the whole pending batch and leaves an empty dictionary for the next
                // callback, which waits on the same lock.
                var oldUpdates = _updates;
                _updates = new Dictionary<string, PriceUpdateL1>();

                foreach (var update in oldUpdates.Values)
                {
                    if (_disposed) return;
                    // Updates that are null or have no symbol are skipped.
                    if (update?.Symbol == null) continue;

                    lock (_rowDictionary)
                    {
                        if (_rowDictionary.TryGetValue(update.Symbol, out var row))
                        {
                            // Updates for symbols that have no row are dropped with the batch.
                            row.L1Update = update;
                        }
                    }
                }
            }
        }



        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Applies any prices that arrived before the control was loaded.
            UpdatePrices();
        }

        /// <summary>
        /// Within and across batches the newest update per symbol wins: A at 1.0 then A at 1.1
        /// before the next flash tick leaves only 1.1 to apply.
        /// </summary>
        protected virtual void PriceUpdateCallback(List<PriceUpdateL1> prices)
        {
            lock (_priceUpdateLock)
            {
                foreach (var p in prices)
                {
                    if (_updates.ContainsKey(p.Symbol))
                    {
                        _updates[p.Symbol] = p;
                    }
                    else
                    {
                        _updates.Add(p.Symbol, p);
                    }
                }

                // Tells the next UpdatePrices call that there is new data to apply.
                _bValidPrices = false;
            }
        }

        protected override void InstrumentUpdated(InstrumentDefinitionClass definition)
        {
            // Off the UI thread, the call re-queues itself on the control's thread and returns at
            // once.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => InstrumentUpdated(definition)));
                return;
            }

            // Binding is suspended and the grid is put in update mode while the row changes, then
            // resumed in the reverse order.
            Grid.CurrencyManager.SuspendBinding();
            Grid.BeginUpdate();

            lock (_rowDictionary)
            {
                if (_rowDictionary.TryGetValue(definition.Symbol, out var row))
                {
                    // Only OTCRowObject rows get their market and instrument type changed; other
                    // row types are left as they are.
                    if (row is OTCRowObject otcRow)
                    {
                        otcRow.Market = definition.DisplaySymbol;
                        otcRow.InstrumentType = definition.InstrumentType;
                    }
                }
            }


            Grid.EndUpdate(true);
            Grid.CurrencyManager.ResumeBinding();
        }

        /// <summary>
        /// Locks _rowDictionary before _level1Dictionary, the same order SubscribeToPrices uses
        /// when it calls SubscribeLevel1.
        /// </summary>
        protected override void ResetGrid()
        {
            lock (_rowDictionary)
            {
                _rowDictionary.Clear();

                lock (_level1Dictionary)
                {
                    foreach (string symbol in _level1Dictionary.Keys)
                    {
                        // Every recorded symbol is released from the price handler before the map
                        // is cleared, so no interest stays registered after a reset.
                        _priceHandler.RemoveInterest(symbol);
                    }
                    _level1Dictionary.Clear();
                }

                _boundList.Clear();
            }

            lock (_lastRowRenderedSecsLock)
            {
                _lastRowRenderedSecs.Clear();
            }
        }

        /// <summary>
        /// The handler is asked for interest on every call, but only the first update object per
        /// symbol is recorded.
        /// </summary>
        protected PriceUpdateL1 SubscribeLevel1(string symbol, string symbolSfx)
        {
            PriceUpdateL1 update;

            lock (_level1Dictionary)
            {
                update = _priceHandler.AddInterest(symbol, symbolSfx);
                if (!_level1Dictionary.ContainsKey(symbol))
                {
                    _level1Dictionary.Add(symbol, update);
                }
            }

            return update;
        }

        /// <summary>
        /// Styles each record cell, then uses Bid cell paints as the signal that a row is visible
        /// and needs prices.
        /// </summary>
        private void OnQueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            switch (e.TableCellIdentity.TableCellType)
            {
                case GridTableCellType.RecordFieldCell:
                case GridTableCellType.AlternateRecordFieldCell:
                    RenderColumn(e);
                    break;
                default:
                    break;
            }

            // Only subscribe to the price on the bid column, to reduce excess unsubscribes
            // and verbose debug logs
            var column = e.TableCellIdentity.Column;

            // Row indices 0 and 1 are ignored, as are columns without a name of "Bid".
            if (column != null && column.Name == "Bid" && e.TableCellIdentity.RowIndex > 1)
            {
                // I don't know why but scrollbars cause resubscription to
                // prevent grid going blank
                string symbol = GetInstrumentFromRow(e.TableCellIdentity.RowIndex);
                // A symbol already stamped only gets a fresh stamp; a new one is stamped and
                // subscribed if this grid has no subscription for it yet.
                if (symbol != null && _lastRowRenderedSecs.ContainsKey(symbol))
                {
                    // Update existing value
                    lock (_lastRowRenderedSecsLock)
                    {
                        _lastRowRenderedSecs[symbol] = (long)Math.Floor(DateTime.UtcNow.TimeOfDay.TotalSeconds);
                    }
                }
                else if (symbol != null)
                {
                    lock (_lastRowRenderedSecsLock)
                    {
                        _lastRowRenderedSecs.Add(symbol, (long)Math.Floor(DateTime.UtcNow.TimeOfDay.TotalSeconds));
                    }

                    // A symbol that the pricing timer dropped and that is painted again gets
                    // stamped and subscribed again here.
                    if (!_level1Dictionary.ContainsKey(symbol))
                    {
                        _logger.Debug(String.Format("InstrumentPricingGrid: subscribed to: {0}", symbol));
                        SubscribeToPrices(symbol);
                    }
                }
            }
        }

        /// <summary>
        /// Formats only the Bid, Ask, Net, High and Low columns, taking values, colors and format
        /// string from the row.
        /// </summary>
        protected virtual void RenderColumn(GridTableCellStyleInfoEventArgs e)
        {
            var data = e.Style.TableCellIdentity.DisplayElement.GetRecord().GetData();
            IInstrumentPricingRow l2Row = (T)data;
            // Rows whose record data is null are left unstyled.
            if (l2Row == null) return;

            double value = Double.NaN;
            bool pricingColumn = true;

            switch (e.TableCellIdentity.Column.MappingName)
            {
                case "Bid":
                    value = l2Row.Bid;
                    break;
                case "Ask":
                    value = l2Row.Ask;
                    break;
                case "Net":
                    value = l2Row.Net;
                    break;
                case "High":
                    value = l2Row.High;
                    break;
                case "Low":
                    value = l2Row.Low;
                    break;
                default:
                    pricingColumn = false;
                    break;
            }


            // Other columns keep their default style; a NaN price shows as an empty cell.
            if (pricingColumn)
            {
                if (!Double.IsNaN(value))
                {
                    // Color.Empty from the row means the grid's default color stays in place.
                    if (l2Row.FormatString != null) e.Style.Format = l2Row.FormatString.Format(value);
                    var foreColor = l2Row.GetTextColor(e.TableCellIdentity.Column.MappingName);
                    var backColor = l2Row.GetBackColor(e.TableCellIdentity.Column.MappingName);
                    if (foreColor != Color.Empty)
                    {
                        e.Style.TextColor = foreColor;
                    }
                    if (backColor != Color.Empty)
                    {
                        e.Style.BackColor = backColor;
                    }
                }
                else
                {
                    e.Style.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// LocalDispose runs whether or not disposing is true, and its _disposed flag stops a
        /// second call from doing anything.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            LocalDispose();

            // Always call base dispose for managed resources
            base.Dispose(disposing);
        }

        private void LocalDispose()
        {
            if (_disposed) return;
            _disposed = true;

            // Stop timers first to prevent callbacks during disposal
            _checkingSubsTimer.Enabled = false;
            _pricingTimer.Enabled = false;
            _refreshTimer.Enabled = false;

            // Unsubscribe from events
            UnSubscribeFromRowEvent -= InstrumentPricingGrid_rowToRemove;
            Grid.QueryCellStyleInfo -= OnQueryCellStyleInfo;

            // Dispose timers
            if (_flashTimer != null)
            {
                _flashTimer.Tick -= OnFlashTimerTick;
                _flashTimer.Dispose();
            }

            if (_pricingTimer != null)
            {
                _pricingTimer.Tick -= OnPricingTimerTick;
                _pricingTimer.Dispose();
            }

            if (_refreshTimer != null)
            {
                _refreshTimer.Tick -= OnRefreshTimerTick;
                _refreshTimer.Dispose();
            }

            if (_checkingSubsTimer != null)
            {
                _checkingSubsTimer.Tick -= OnCheckingSubsTimerTick;
                _checkingSubsTimer.Dispose();
            }

            if(_priceHandler != null)
            {
                // Disposing the price handler comes last, after no timer or paint event can reach
                // it any more.
                _priceHandler.Dispose();
            }
        }


    }
}
