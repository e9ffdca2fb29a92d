/*
 * Shows instruments as rows in a DevExpress grid and keeps their level 1 prices live, subscribing
 * only for rows that are actually being drawn. Painting a row's Bid cell stamps the instrument's
 * last render time, and the first such paint subscribes it through the price handler; the pricing
 * timer later drops interest in instruments not painted for more than ten seconds. Price callbacks
 * are merged per symbol into a pending dictionary, which the flash timer swaps out and applies to
 * the matching rows. A change to the FlashTrigger property marks a row as flashing, and cell
 * styling colours the tick columns until FlashTick clears the flash about a second later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using CALRIRIX.Business;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Dictionary.Interfaces;
using CALRIRIX.Business.Instruments;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.ScaleFactor;
using CALRIRIX.Business.TickMatricies.Core;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using DevExpress.XtraGrid.Views.Base;
using System.Drawing;

namespace CALRIRIX.DictionaryViewer.Grids.DevExpGrids
{
    /// <summary>
    /// T is the row type bound to the grid and must have a parameterless constructor so
    /// InstrumentAdded can build one per definition; the flash and styling code treats rows as
    /// ScaledDERowObject.
    /// </summary>
    public class InstrumentPricingDEGrid<T> : InstrumentDEGrid where T : IInstrumentPricingRow, new()
    {
        /// <summary>
        /// Set once by LocalDispose; UpdatePrices checks it before and during a batch so no row is
        /// changed after disposal.
        /// </summary>
        private bool _disposed;
        private readonly ILogger _logger;

        /// <summary>
        /// Fires every five seconds to find instruments whose rows have not been painted recently.
        /// </summary>
        private readonly Timer _pricingTimer;
        /// <summary>
        /// Each tick applies pending price updates and expires old flashes through UpdatePrices.
        /// </summary>
        private readonly FlashTimer _flashTimer;

        /// <summary>
        /// Guards _lastRowRenderedSecs, which the cell draw handler writes and the pricing timer
        /// reads and prunes.
        /// </summary>
        private readonly object _lastRowRenderedSecsLock = new object();
        /// <summary>
        /// Guards _updates and _bValidPrices, shared between PriceUpdateCallback and UpdatePrices.
        /// </summary>
        private readonly object _priceUpdateLock = new object();
        /// <summary>
        /// False means _updates holds prices not yet pushed to rows; the callback clears it and
        /// UpdatePrices sets it.
        /// </summary>
        private bool _bValidPrices;
        /// <summary>
        /// Grid data source; its positions are the indexes used as keys in _flashingRows.
        /// </summary>
        private BindingList<T> _boundList;
        /// <summary>
        /// Symbol to row, holding the same objects as _boundList, so updates can reach a row
        /// without searching the list.
        /// </summary>
        private Dictionary<string, T> _rowDictionary = new Dictionary<string, T>();
        /// <summary>
        /// Pending updates keyed by symbol, where a newer update replaces an older one for the same
        /// symbol.
        /// </summary>
        private Dictionary<string, PriceUpdateL1> _updates = new Dictionary<string, PriceUpdateL1>();
        private PriceHandlerL1 _priceHandler;
        /// <summary>
        /// A symbol present here has live interest registered with _priceHandler.
        /// </summary>
        private Dictionary<string, PriceUpdateL1> _level1Dictionary = new Dictionary<string,PriceUpdateL1>();
        /// <summary>
        /// Keyed by symbol and holding UTC seconds since midnight, which the pricing timer
        /// compares against to find instruments that have gone off screen.
        /// </summary>
        private Dictionary<string, long> _lastRowRenderedSecs;
        private readonly ScaleFactorService _scaleFactorService;
        /// <summary>
        /// Bound list index mapped to the time its flash started, sorted by index.
        /// </summary>
        private readonly SortedList<int, DateTime> _flashingRows = new SortedList<int, DateTime>();

        /// <summary>
        /// Name of the row property whose change starts a flash.
        /// </summary>
        protected string FlashTrigger = "Net";
        /// <summary>
        /// Field names of the columns coloured by flash and by the sign of Net; empty unless a
        /// subclass fills it.
        /// </summary>
        protected List<string> TickCells = new List<string>();

		protected Dictionary<string, PriceUpdateL1> Level1Dictionary { get { return _level1Dictionary; } set { _level1Dictionary = value; }}

		protected Dictionary<string, T> RowDictionary { get { return _rowDictionary; } set { _rowDictionary = value; } }
	
		protected InstrumentPricingDEGrid(Control parentCtrl) : this(parentCtrl, UserManager.Instance, InstrumentDefinitionService.Instance) { }

        protected InstrumentPricingDEGrid(Control parentCtrl, IUserManager userManager, IInstrumentDefinitionService instrumentDefinitionService)
            : base(parentCtrl, userManager, instrumentDefinitionService)
        {
            // Must run before the ListChanged subscription and the data source binding below,
            // since it creates _boundList and the price handler.
            InitializeCollections();
            _scaleFactorService = ScaleFactorService.Instance;
            _logger = new Logger(typeof(InstrumentPricingDEGrid<T>));

            _pricingTimer = new Timer();
            _flashTimer = new FlashTimer();
            _flashTimer.Tick += OnFlashTimerTick;

            // Routes the stale symbols raised by the pricing timer to the handler that drops their
            // price interest.
            UnSubscribeFromRowEvent += InstrumentPricingGrid_rowToRemove;

            _pricingTimer.Interval = 5000;
            _pricingTimer.Tick += OnPricingTimerTick;
            _pricingTimer.Enabled = true;

            _boundList.ListChanged += _boundList_ListChanged;
            Grid.DataSource = _boundList;

            View.CustomDrawCell += View_CustomDrawCell;
            View.RowCellStyle += GridView1_RowCellStyle;

            // Runs last, after the data source is bound and handlers are attached, so overrides
            // such as OTCDEGrid's can look up columns by name.
            InitializeGrid();
        }

        /// <summary>
        /// Only an ItemChanged event for the FlashTrigger property with an index inside the list
        /// starts a flash. The row is flagged, repainted and its start time recorded; a row already
        /// flashing keeps its first start time, so repeated changes do not extend the flash.
        /// </summary>
        private void _boundList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged && _boundList.Count > e.NewIndex && e.PropertyDescriptor.Name == FlashTrigger)
            {
                var row =  _boundList[e.NewIndex] as ScaledDERowObject;
                if (row != null) row.Flash = true;
                View.RefreshRow(e.NewIndex);
                if (!_flashingRows.ContainsKey(e.NewIndex)) _flashingRows.Add(e.NewIndex, DateTime.Now);
            }
        }

        /// <summary>
        /// Leaves non-tick columns alone. In a tick column a flashing row gets its TickColor
        /// background with white text; otherwise the text colour follows Net, so Net -0.5 gives
        /// Down, 0.5 gives Up and 0 gives Neutral.
        /// </summary>
        private void GridView1_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            var row = (ScaledDERowObject)View.GetRow(e.RowHandle);
            if (row == null) return;
            if (TickCells.Contains(e.Column.FieldName) && row != null && row.Flash)
            {
                e.Appearance.BackColor = row.TickColor;
                e.Appearance.ForeColor = Color.White;
            }
            else if (TickCells.Contains(e.Column.FieldName) && row.Net < 0)
            {
                e.Appearance.ForeColor = Down;
            }
            else if (TickCells.Contains(e.Column.FieldName) && row.Net > 0)
            {
                e.Appearance.ForeColor = Up;
            }
            else if (TickCells.Contains(e.Column.FieldName))
            {
                e.Appearance.ForeColor = Neutral;
            }
        }

        /// <summary>
        /// Creates fresh collections and a price handler whose batches arrive through
        /// PriceUpdateCallback.
        /// </summary>
        private void InitializeCollections()
        {
            _boundList = new BindingList<T>();
            _rowDictionary = new Dictionary<string, T>();
            _lastRowRenderedSecs = new Dictionary<string, long>();
            _updates = new Dictionary<string, PriceUpdateL1>();
            _level1Dictionary = new Dictionary<string, PriceUpdateL1>();
            _priceHandler = new PriceHandlerL1(PriceUpdateCallback);
        }

        /// <summary>
        /// Runs for each stale instrument raised by the pricing timer and drops its price
        /// interest so hidden rows stop receiving updates.
        /// </summary>
        private void InstrumentPricingGrid_rowToRemove(string instrument)
        {
            if (instrument != null)
            {
                // Instruments with no level 1 entry are ignored, so a symbol raised twice is
                // removed only once.
                if (_level1Dictionary.ContainsKey(instrument))
                {
                    lock (_level1Dictionary)
                    {
                        _priceHandler.RemoveInterest(instrument);
                        _level1Dictionary.Remove(instrument);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a grid row handle to its symbol, returning null when the handle has no row or the
        /// row is not a pricing row.
        /// </summary>
        private string GetInstrumentFromRow(int index)
        {
            var row = (ScaledDERowObject)View.GetRow(index);
            if (row != null)
            {
                IInstrumentPricingRow pricingRow = row as IInstrumentPricingRow;
                if (pricingRow != null)
                {
                    return pricingRow.Symbol;
                }
            }
            return null;
        }

        private void OnPricingTimerTick(object sender, EventArgs e)
        {
            try
            {
                // Seconds since UTC midnight, the same scale the draw handler stamps with.
                int utcSeconds = (int)Math.Floor(DateTime.UtcNow.TimeOfDay.TotalSeconds);
                List<string> keysToRemove = new List<string>();
                // Keys are collected first because removing entries from a Dictionary while
                // enumerating it throws. Example: a row stamped at 3600 is stale at 3611, since 11
                // is greater than 10, but kept at 3610.
                lock (_lastRowRenderedSecsLock)
                    foreach (KeyValuePair<string, long> pair in _lastRowRenderedSecs)
                        if (utcSeconds - pair.Value > 10)
                            keysToRemove.Add(pair.Key);
                foreach (string key in keysToRemove)
                {
                    lock (_lastRowRenderedSecsLock)
                        _lastRowRenderedSecs.Remove(key);
                    // With the timestamp gone, the next paint of this row re-adds it and
                    // subscribes again.
                    UnSubscribeFromRowEvent(key);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so the timer keeps ticking.
                _logger.Error(ex);
            }
        }

        private void OnFlashTimerTick(object sender, EventArgs e)
        {
            UpdatePrices();
        }

        /// <summary>
        /// Unknown symbols are ignored; a known row gets the update object returned by the new
        /// subscription as its current L1Update.
        /// </summary>
        public void SubscribeToPrices(string instrument)
        {
            lock (_rowDictionary)
            {
                T row;
                if (_rowDictionary.TryGetValue(instrument, out row))
                {
                    row.L1Update = SubscribeLevel1(row.Symbol, row.SymbolSfx);
                }
            }
        }

        /// <summary>
        /// Fills in each element's scaling factor, tick matrix and format string in place before
        /// rows are built. ALT mappings feed both the scale factor lookup and the parent passed to
        /// the format string factory, while SOR mappings supply the parent for the tick matrix. A
        /// symbol with no factor keeps its existing AdjustedScalingFactor, and a symbol with no
        /// mapping passes a null parent.
        /// </summary>
        protected void CompleteInstrumentDataForRendering(List<SymbolSearchResultElement> listOfViewableInstruments)
        {
            Dictionary<string, SymbolSearchResultElement> altMappings = _instrumentDefinitionService.GetALTMappings(listOfViewableInstruments);
            Dictionary<string, double> symbolFactors = _scaleFactorService.BeginGetScaleFactor(listOfViewableInstruments, altMappings);
            Dictionary<string, SymbolSearchResultElement> sorMappings = _instrumentDefinitionService.GetSORMappings(listOfViewableInstruments);
            foreach (var viewableInstrument in listOfViewableInstruments)
            {
                double adjustingScalingFactor;
                if (symbolFactors.TryGetValue(viewableInstrument.Symbol, out adjustingScalingFactor))
                {
                    viewableInstrument.AdjustedScalingFactor = adjustingScalingFactor;
                }
                SymbolSearchResultElement parentViewableInstrument = null;
                SymbolSearchResultElement parentTarriff = null;
                sorMappings.TryGetValue(viewableInstrument.Symbol, out parentViewableInstrument);
                viewableInstrument.TickMatrix = TickMatrixFactory.GetMatrix(viewableInstrument, parentViewableInstrument);
                if (!String.IsNullOrEmpty(viewableInstrument.AltInstrument))
                {
                    altMappings.TryGetValue(viewableInstrument.AltInstrument, out parentTarriff);
                }
                viewableInstrument.FormatString = FormatStringFactory.GetFormatString(viewableInstrument, parentTarriff);
            }
        }

        protected override void AddInstruments(List<SymbolSearchResultElement> listOfViewableInstruments)
        {
            // Completing the data before the base call means whatever the base builds from these
            // elements sees the finished values.
            CompleteInstrumentDataForRendering(listOfViewableInstruments);
            base.AddInstruments(listOfViewableInstruments);
        }

        /// <summary>
        /// Copies the definition's fields onto a new row, registers it by symbol and appends it to
        /// the grid. For a repeated symbol the dictionary keeps the first row, so price updates
        /// reach only that row.
        /// </summary>
        protected override void InstrumentAdded(SymbolSearchResultElement definition)
        {
            T row = new T();

            row.Symbol = definition.Symbol;
            row.SymbolSfx = definition.SymSfx;
            row.IsOTC = definition.IsOTC;
            row.IsShare = definition.IsShare;

            row.ScaleVal = definition.AdjustedScalingFactor;
            row.FormatString = definition.FormatString;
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

        private void UpdatePrices()
        {
            // Updates are not applied before the window handle exists or after disposal; OnLoad
            // calls this again once loaded.
            if (!IsHandleCreated || _disposed)
                return;

            lock (_priceUpdateLock)
            {
                if (!_bValidPrices)
                {
                    _bValidPrices = true;
                    if (_updates.Count == 0)
                    {
                        return;
                    }
                    // The pending dictionary is swapped for an empty one, so each batch is applied
                    // exactly once and later callbacks start a new batch.
                    Dictionary<string, PriceUpdateL1> localDictionary = _updates;
                    _updates = new Dictionary<string, PriceUpdateL1>();
                    foreach (PriceUpdateL1 update in localDictionary.Values)
                    {
                        // Stops mid-batch if the grid is disposed while updates are being applied.
                        if (_disposed)
                        {
                            return;
                        }
                        // Entries without a symbol cannot be matched to a row and are skipped.
                        if (update == null || update.Symbol == null)
                        {
                            continue;
                        }
                        lock (_rowDictionary)
                        {
                            T row;
                            if (_rowDictionary.TryGetValue(update.Symbol, out row))
                            {
                                row.L1Update = update;
                            }
                        }
                    }
                }
            }
            // Runs outside the price lock and even when no new prices arrived, so flashes still
            // expire on quiet ticks.
            FlashTick(_flashingRows, View, _boundList);
        }

        /// <summary>
        /// Repaints and clears every row whose flash started more than one second ago, removing it
        /// from the map. A list index is turned into a grid row handle with FindRow because sorting
        /// can put rows at different handles. Indexes beyond the current list length stay in the
        /// map.
        /// </summary>
        protected void FlashTick(IDictionary<int, DateTime> flashingRows, GridView gridView, IBindingList boundList)
        {
            if (!flashingRows.Any()) return;
            if (boundList.Count < 1) return;

            // ToList takes a copy of the keys, so entries can be removed from flashingRows inside
            // the loop below.
            List<int> refreshStack =
                flashingRows.Where(v => (DateTime.Now - v.Value).TotalSeconds > 1).Select(v => v.Key).ToList();
            if (refreshStack.Any())
            {
                foreach (var refId in refreshStack)
                {
                    if (boundList.Count > refId)
                    {
                        var f = boundList[refId] as ScaledDERowObject;
                        var ind = gridView.FindRow(boundList[refId]);
                        gridView.RefreshRow(ind);
                        if (flashingRows.ContainsKey(refId))
                        {
                            flashingRows.Remove(refId);
                        }

                        if (f != null) f.Flash = false;
                    }
                }
            }
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Applies any prices that arrived before the control finished loading.
            UpdatePrices();
        }

        /// <summary>
        /// Merges a batch into the pending dictionary under the lock and marks prices as stale for
        /// the next flash tick. A symbol updated twice, in one batch or across batches, keeps only
        /// its last update.
        /// </summary>
        protected virtual void PriceUpdateCallback(List<PriceUpdateL1> prices)
        {
            lock (_priceUpdateLock)
            {
                foreach (PriceUpdateL1 update in prices)
                {
                    if (_updates.ContainsKey(update.Symbol))
                    {
                        _updates[update.Symbol] = update;
                    }
                    else
                    {
                        _updates.Add(update.Symbol, update);
                    }
                }
                _bValidPrices = false;
            }
        }

        /// <summary>
        /// Callers on other threads are marshalled to the UI thread, where this method runs again.
        /// Only OTCDERowObject rows take the new display symbol and instrument type; other rows are
        /// left unchanged.
        /// </summary>
        protected override void InstrumentUpdated(InstrumentDefinitionClass definition)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    InstrumentUpdated(definition);
                }));
            }
            else
            {
                lock (_rowDictionary)
                {
                    T row;
                    if (_rowDictionary.TryGetValue(definition.Symbol, out row))
                    {
                        if (row is OTCDERowObject)
                        {
                            var r = row as OTCDERowObject;
                            r.Market = definition.DisplaySymbol;
                            r.InstrumentType = definition.InstrumentType;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops every row, removes price interest for each subscribed symbol and clears the render
        /// stamps, so rows added later subscribe afresh on their first paint. The row lock is taken
        /// before the level 1 lock.
        /// </summary>
        protected override void ResetGrid()
        {
            lock (_rowDictionary)
            {
                _rowDictionary.Clear();

                lock (_level1Dictionary)
                {
                    foreach(string instrument in _level1Dictionary.Keys)
                    {
                        _priceHandler.RemoveInterest(instrument);
                    }
                    _level1Dictionary.Clear();
                }

                _boundList.Clear();
            }

            lock (_lastRowRenderedSecsLock)
                _lastRowRenderedSecs.Clear();
        }

        /// <summary>
        /// AddInterest is called on every request, while the dictionary keeps the first object
        /// returned for a symbol; the caller always gets the object from this call.
        /// </summary>
        protected PriceUpdateL1 SubscribeLevel1(string symbol, string symbolSfx)
        {
            PriceUpdateL1 returnObject;
            lock (_level1Dictionary)
            {
                returnObject = _priceHandler.AddInterest(symbol, symbolSfx);
                if (!_level1Dictionary.ContainsKey(symbol))
                {
                    _level1Dictionary.Add(symbol, returnObject);
                }
            }          
            return returnObject;
        }

        private void View_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // Painting of the Bid cell is taken as the sign that a row is on screen.
            if (e.Column.FieldName == "Bid")
            {
                string instrument = GetInstrumentFromRow(e.RowHandle);
                if (instrument != null && _lastRowRenderedSecs.ContainsKey(instrument))
                {
                    lock (_lastRowRenderedSecsLock)
                        _lastRowRenderedSecs[instrument] = (int)Math.Floor(DateTime.UtcNow.TimeOfDay.TotalSeconds);
                }
                else if (instrument != null)
                {
                    // An instrument seen for the first time is subscribed, unless it already has
                    // a level 1 entry.
                    lock (_lastRowRenderedSecsLock)
                        _lastRowRenderedSecs.Add(instrument, (int)Math.Floor(DateTime.UtcNow.TimeOfDay.TotalSeconds));
                    if (!_level1Dictionary.ContainsKey(instrument))
                    {
                        SubscribeToPrices(instrument);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Local cleanup runs before the base dispose, so the timers and price handler stop
            // while the grid still exists.
            LocalDispose();
            base.Dispose(disposing);
        }

        private void LocalDispose()
        {
            // Repeat calls return at once, making cleanup run only once.
            if (_disposed)
                return;

            _disposed = true;

            // Disabled first so no pricing tick starts while handlers are being detached.
            _pricingTimer.Enabled = false;
            UnSubscribeFromRowEvent -= InstrumentPricingGrid_rowToRemove;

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

            if (_priceHandler != null)
            {
                _priceHandler.Dispose();
            }
        }

        /// <summary>
        /// Raised only by the pricing timer, once per stale symbol.
        /// </summary>
        private event SingleParamDelegate<string> UnSubscribeFromRowEvent;
    }
}
