/*
 * Shows a list of symbols as a grid of price rows that wraps into side-by-side column groups, and
 * keeps it current from a level-one price feed. Symbols are first collected in a cache by
 * AddAllSymbols. Once the window handle exists, FinalInitialiseWithHandleCreatedAndSymbolsLoaded
 * runs on the UI thread to build rows, resolve instrument definitions, subscribe to prices and
 * start the paint timer and the background worker. OnPriceUpdate keeps the latest update per
 * symbol in _queueOfPrices under _priceLocker. Every 250 ms PriceCheckerWorker drains that queue
 * into the rows, re-sorts and invalidates, and the 500 ms paint timer repaints. Header clicks
 * change the sort, and OnPaint also measures symbol text to size the symbol column.
 */
namespace CALRIRIX.Trigger.Trigger2
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using CALRIRIX.Business;
    using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
    using CALRIRIX.Business.Pricing;
    using CALRIRIX.Business.Pricing.Common;
    using CALRIRIX.Business.Pricing.L1;
    using CALRIRIX.GeneralFunctionLibrary;
    using CALRIRIX.GeneralFunctionLibrary.Fid;
    using CALRIRIX.GeneralFunctionLibrary.Launcher;
    using CALRIRIX.GeneralFunctionLibrary.Logger;

    public class TriggerControl : Panel
    {
        private readonly int PricingThreadSleepTimeMs;
        private readonly CALRIRIX.GeneralFunctionLibrary.Fid.FidTag[] FieldsToSubscribeTo;
        private CALRIRIX.Business.InstrumentDefinition_Handler _instrumentDefHandler;
        private CALRIRIX.Business.Pricing.L1.PriceHandlerL1 _priceHandlerL1;
        /// <summary>
        /// _priceLocker guards _queueOfPrices between the price callback and the worker thread;
        /// _sortLock guards sorting of _rowData between SetSortMode and the worker.
        /// </summary>
        private object _priceLocker; private object _sortLock;
        private float _fontSize;
        private Font _rowFont; private Font _headerFont;
        /// <summary>
        /// in pixels, for one column
        /// </summary>
        private int _rowWidth;
        /// <summary>
        /// how many 'columns' of symbols
        /// </summary>
        private int _numColumnGroups;
        /// <summary>
        /// how many rows of symbols per column
        /// </summary>
        private int _numRowsPerColumnGroup;
        private BackgroundWorker _priceCheckerWorker;
        private System.Windows.Forms.Timer _paintTimer;
        private bool _initialised; private bool _suspended; private bool _formClosing; private bool _disposed;
        /// <summary>
        /// While recalculation is in progress, OnPaint measures every symbol's text;
        /// _numSymbolResizes counts those paints so measuring stops after the third one.
        /// </summary>
        private bool _symbolWidthRecalculationInProgress; private int _numSymbolResizes;
        /// <summary>
        /// Set by SetSortMode and cleared by the worker, which then re-sorts and repaints
        /// everything on its next pass.
        /// </summary>
        private bool _sortModeUpdated; private RowData.ESortMode _sortMode;
        private Comparison<RowData> _sortFunction;

        /// <summary>
        /// The index of each column in this list equals its Ordering; code elsewhere relies on
        /// index 0 being the symbol column and index 1 the name column.
        /// </summary>
        private readonly List<Column> _columns;
        /// <summary>
        /// the final symbol list is the _symbols list, this _symbolsCache object allows us to load up whats loaded in the
        /// backing store file until we're ready to display
        /// in case the panel changes - i.e. we get the symbol list back before we're ready to display
        /// </summary>
        private List<string> _symbols, _symbolsCache;
        /// <summary>
        /// Both hold the same RowData objects: _rowDict finds a row by symbol for price and
        /// instrument updates, while _rowData's order (after sorting) is the on-screen order.
        /// </summary>
        private Dictionary<string, RowData> _rowDict; private List<RowData> _rowData;
        /// <summary>
        /// Latest unprocessed price per symbol; a newer update replaces an older one that the
        /// worker has not yet applied.
        /// </summary>
        private Dictionary<string, PriceUpdateL1> _queueOfPrices;
        /// <summary>
        /// Sort settings received before initialisation, applied by
        /// FinalInitialiseWithHandleCreatedAndSymbolsLoaded.
        /// </summary>
        private RowData.ESortMode _savedSortMode; private RowData.EDirection _savedDirection;
        private IContainer components;

        /// <summary>
        /// Raised once per price batch: the first flag is true when any update had an expired
        /// exchange slot or no slot, the second only when any had no slot.
        /// </summary>
        public event Action<bool, bool> NotifiedNeedChangeVisibilityConPanel;

        public TriggerControl()
        {
            PricingThreadSleepTimeMs = 250;
            // Each symbol whose instrument resolves is subscribed to exactly these five fields,
            // both on first resolution and on resuming from suspension.
            FieldsToSubscribeTo     = new[] { FidTag.BestBid, FidTag.BestAsk, FidTag.LastTradePrice, FidTag.NetChange, FidTag.PercentageNetChange };
            _priceLocker            = new object(); _sortLock = new object();
            _fontSize               = 8.25f;
            _columns                = new List<Column>();
            _symbols                = new List<string>(); _symbolsCache = new List<string>();
            _rowDict                = new Dictionary<string, RowData>(); _rowData = new List<RowData>();
            _queueOfPrices          = new Dictionary<string, PriceUpdateL1>();
            _sortFunction           = RowData.CompareOnSymbol;
            components              = new Container();
            // Registering the timer with components lets Dispose release it along with the
            // container.
            _paintTimer             = new System.Windows.Forms.Timer(components);
            DoubleBuffered          = true;
            BackColor               = Color.Black;
            InitializeComponent();
        }
     
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Columns and fonts need to exist before anything is painted; when symbols have
            // already arrived, initialisation can finish now that the handle exists.
            InitColumns();
            InitFonts();
            // i.e. we've finished loading handle, and symbol list is loaded from backing store
            if (_symbolsCache.Count > 0 && !_initialised)
                FinalInitialiseWithHandleCreatedAndSymbolsLoaded();            
        }

        /// <summary>
        /// Ignores null, empty and already-present symbols, so _symbols, _rowData and _rowDict
        /// always get the same entry together.
        /// </summary>
        private void AddSymbol(string symbol)
        {
            if (!string.IsNullOrEmpty(symbol) && !_symbols.Contains(symbol))
            {
                _symbols.Add(symbol);
                var thisRow = new RowData(symbol);
                _rowData.Add(thisRow);
                _rowDict.Add(thisRow.Symbol, thisRow);
            }
        }

        /// <summary>
        /// BeginInvoke runs the body on the UI thread; the null check on _priceHandlerL1 makes it
        /// run once even if both OnHandleCreated and AddAllSymbols queue it.
        /// </summary>
        private void FinalInitialiseWithHandleCreatedAndSymbolsLoaded()
            => BeginInvoke(new MethodInvoker(() =>
            {
                // happens first time symbols are added
                if (_priceHandlerL1 == null)
                {
                    // Both handlers must exist before subscriptions are created, since
                    // CreateInstrumentSubscription uses the definition handler and
                    // ProcessInstrument the price handler.
                    _priceHandlerL1          = new PriceHandlerL1(OnPriceUpdate);
                    _instrumentDefHandler    = new InstrumentDefinition_Handler(CALRIRIX.Business.InstrumentDefinitionService.Instance);
                    _instrumentDefHandler.InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                    this.SuspendLayout();
                    // Rows must be in _rowDict before any instrument is processed, because
                    // ProcessInstrument ignores symbols without a row; SizeGrid follows because
                    // its counts depend on _symbols.Count.
                    _symbolsCache.ForEach(s => AddSymbol(s));
                    SizeGrid();
                    CALRIRIX.Business.InstrumentDefinitionService.Instance.PreGetInstrumentsWithALT(_symbols);
                    foreach (var symbol in _symbols)
                    {
                        // we cannot do anything without the symbols
                        CreateInstrumentSubscription(symbol);
                    }
                    ApplySavedLayout(_savedDirection, _savedSortMode);                    
                    InitTimers();
                    // Set only after timers start; until then the worker just sleeps and OnPaint
                    // and OnInstrumentUpdateEvent do nothing.
                    _initialised = true;
                    // Measuring symbol widths over the next paints replaces the symbol column's
                    // initial 45-pixel width.
                    StartOrStopSymbolResizing(true);
                    this.ResumeLayout();
                    Refresh();
                }
            }));

        internal void AddAllSymbols(List<string> symbols)
        {
            // Filters blank symbols and those already cached; a symbol repeated within the input
            // list passes this check twice, but AddSymbol later drops the second copy. Once
            // initialised, further calls only extend the cache, since rows are built from it once.
            _symbolsCache.AddRange(symbols.FindAll(s => !string.IsNullOrWhiteSpace(s) && !_symbolsCache.Contains(s)));
            // initialised will be false only if handle created occurred before adding symbols - can occur with panels that are not up front on screen
            if (IsHandleCreated && !_initialised)
                FinalInitialiseWithHandleCreatedAndSymbolsLoaded();
        }

        private void InitColumns()
        {
            // Each Name except Spacer must match an ESortMode member, because OnMouseClick parses
            // the header name into a sort mode.
            _columns.Add(new SymbolColumn() { Name = "Symbol", Visible = true, WidthOverride = 45, AlignmentOfText = StringAlignment.Near, Ordering = 0 });
            _columns.Add(new NameColumn() { Name = "Name", Visible = false, AlignmentOfText = StringAlignment.Near, Ordering = 1 });
            _columns.Add(new PriceColumn() { Name = "Bid", Visible = false, AlignmentOfText = StringAlignment.Far, Ordering = 2 });
            _columns.Add(new PriceColumn() { Name = "Ask", Visible = false, AlignmentOfText = StringAlignment.Far, Ordering = 3 });
            _columns.Add(new PriceColumn() { Name = "Last", Visible = true, AlignmentOfText = StringAlignment.Far, Ordering = 4 });
            _columns.Add(new PriceColumn() { Name = "Chg", Visible = true, AlignmentOfText = StringAlignment.Far, Ordering = 5 });
            _columns.Add(new PriceColumn() { Name = "PChg", HeaderText = "% Chg", Visible = false, AlignmentOfText = StringAlignment.Far, Ordering = 6 });
            _columns.Add(new Column() { Name = "Spacer", HeaderText = "", Visible = true, WidthOverride = 10, AlignmentOfText = StringAlignment.Far, Ordering = 7 });            
            CalculateColumnOffsets();
        }

        /// <summary>
        /// Setting _formClosing makes OnPaint skip all drawing from then on.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            _instrumentDefHandler.InstrumentUpdateEvent -= OnInstrumentUpdateEvent;
            _formClosing = true;
        }

        private void InitTimers()
        {
            // The tick calls Control.Update, which paints whatever regions the worker has
            // invalidated since the last tick.
            _paintTimer.Interval = 500;
            _paintTimer.Tick += new EventHandler((c, e) => { Update(); });
            _paintTimer.Start();
            _priceCheckerWorker = new BackgroundWorker();
            _priceCheckerWorker.DoWork += PriceCheckerWorker;
            // The worker runs on a thread-pool thread and loops until Dispose sets _disposed.
            _priceCheckerWorker.RunWorkerAsync(DateTime.Now + new TimeSpan(0, 0, 5));
        }

        private void StartOrStopTimers(bool start = true)
        {
            if (start)
                _paintTimer.Start();
            else _paintTimer.Stop();
        }

        /// <summary>
        /// Acts only on a real change of state: suspending drops price interest for every row with
        /// a resolved instrument and stops the paint timer; resuming re-adds interest with the same
        /// fields and restarts it.
        /// </summary>
        internal void ChangeSubscriptionStatus(bool suspend)
        {
            if (_suspended != suspend)
            {
                _suspended = suspend;
                foreach (RowData rowData in _rowData)
                {
                    if (rowData.Instrument != null && rowData.Instrument.Symbol != null)
                    {
                        if (suspend)
                        {
                            _priceHandlerL1.RemoveInterest(rowData.Instrument.Symbol);
                        }
                        else
                        {
                            _priceHandlerL1.AddInterest(rowData.Instrument.Symbol, rowData.Instrument.SymbolSfx, FieldsToSubscribeTo);
                        }
                    }
                }
                StartOrStopTimers(!suspend);
            }    
        }

        private void StartOrStopSymbolResizing(bool start)
        {
            if (start)
            {
                // Resetting the counter gives three measuring paints: the check in OnPaint sees 0,
                // 1 and then 2, and stops after the third.
                _symbolWidthRecalculationInProgress = true;
                _numSymbolResizes = 0;
            }
            else _symbolWidthRecalculationInProgress = false;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SizeGrid();
        }


        private void SizeGrid()
        {
            SuspendLayout();
            // Rows are worked out first because the number of column groups is derived from them.
            _numRowsPerColumnGroup   = CalculateNumRows();
            _numColumnGroups         = CalculateNumColGroups();
            ResumeLayout();
        }

        /// <summary>
        /// Also refreshes _rowWidth as a side effect. For example, two groups of 200-pixel rows
        /// give a width of 2 × 200 + 35 = 435; height is rows × RowHeight plus the header height
        /// plus 60.
        /// </summary>
        public Size CalculateTotalSize()
        {
            _rowWidth   = CalculateRowWidth();
            int width   = (_numColumnGroups * _rowWidth) + 35;
            int height  = _numRowsPerColumnGroup * RowData.RowHeight;
            height     += RowData.HeaderRowHeight + 60;
            return new Size(width, height);
        }

        private int CalculateNumColGroups()
        {
            // Ceiling of symbols divided by rows per group, e.g. 25 symbols at 10 rows give div 2,
            // rem 5, so 3 groups. With no symbols CalculateNumRows still returns 1, which is more
            // than the count, so one group is used.
            if (_numRowsPerColumnGroup == 0 || _numRowsPerColumnGroup > _symbols.Count)
                return 1;
            else
            {
                int rem, div;
                div = Math.DivRem(_symbols.Count, _numRowsPerColumnGroup, out rem);
                return rem == 0 ? div : div + 1;
            }
        }

        private int CalculateRowWidth()
        {
            var visibleColumns = GetVisibleColumns();
            return visibleColumns.Sum(c => c.Width);
        }

        private int CalculateNumRows()
        {
            int height = ClientSize.Height;
            // Whole rows that fit in the client height, less two rows' worth, capped at the symbol
            // count and never below 1. For instance, a height of 300 and a row height of 20 give
            // div 15, so at most 13 rows.
            int rem, div = Math.DivRem(height, RowData.RowHeight, out rem);
            return Math.Max(1, Math.Min(_symbols.Count, div - 2));
        }

        public void NotifiedHandlerOfNeedForResubscription()
        {
            // Does nothing before initialisation, as the price handler is only created then.
            _priceHandlerL1?.NotifyOfNeedForRerequest();
        }

        private void CreateInstrumentSubscription(string symbol)
        {
            // If a definition comes back at once the row is filled and subscribed here; otherwise
            // only an InstrumentDefinitionUpdate handled by OnInstrumentUpdateEvent can fill it.
            var instrument  = _instrumentDefHandler.AddInstrument(symbol, InstrumentDefinition_Handler.InstrumentRangeSearch.BySamePrimaryName);
            if (instrument != null)
            {
                ProcessInstrument(instrument);
            }
        }

        private void OnInstrumentUpdateEvent(IUpdate update)
        {
            // Updates arriving before initialisation are dropped; rows resolved during
            // initialisation come from CreateInstrumentSubscription instead.
            if (_initialised)
            {
                if (update.TypeID() == UpdateType.InstrumentDefinitionUpdate)
                {
                    var instrumentUpdate = update as InstrumentDefinitionUpdate;
                    if (instrumentUpdate != null)
                    {
                        ProcessInstrument(instrumentUpdate.Instrument);
                    }
                }
            }
        }

        private void ProcessInstrument(InstrumentDefinitionClass instrument)
        {
            // Only the first definition for a symbol shown in the grid is taken, so each row is
            // subscribed once here; later definitions for the same symbol and unknown symbols are
            // ignored.
            if (instrument != null && instrument.Symbol          != null &&
                    _rowDict.ContainsKey(instrument.Symbol)      == true &&
                _rowDict[instrument.Symbol].Instrument           == null)
            {
                _rowDict[instrument.Symbol].Instrument           = instrument;
                _priceHandlerL1.AddInterest(instrument.Symbol, instrument.SymbolSfx, FieldsToSubscribeTo);
            }
        }

        protected void OnPriceUpdate(List<CALRIRIX.Business.Pricing.L1.PriceUpdateL1> prices)
        {
            // anyExchangeSlotExpired also becomes true for no-slot updates, so the first event
            // flag covers both conditions; an empty batch raises the event with both flags false.
            bool anyExchangeSlotExpired  = false;
            bool anyNoSlotAvailable      = false;
            foreach (CALRIRIX.Business.Pricing.L1.PriceUpdateL1 priceUpdate in prices)
            {
                if (priceUpdate.IsExchangeSlotExpired || priceUpdate.IsNoSlotAvailable)
                    anyExchangeSlotExpired = true;

                if (priceUpdate.IsNoSlotAvailable)
                    anyNoSlotAvailable     = true;

                // L1 updates can come with null L1 for tick updates such as on suspended, bankrupt etc.
                if (priceUpdate.L1 != null && priceUpdate.SubscriptionDetails != null  &&
                    priceUpdate.SubscriptionDetails.Status == SubscriptionStatus.Subscribed)
                {
                    lock (_priceLocker)
                    {
                        if (!_queueOfPrices.ContainsKey(priceUpdate.Symbol))
                            _queueOfPrices.Add(priceUpdate.Symbol, priceUpdate);
                        else
                            // will overwrite with latest versions
                            _queueOfPrices[priceUpdate.Symbol] = priceUpdate;
                    }
                }
            }
            NotifiedNeedChangeVisibilityConPanel?.Invoke(anyExchangeSlotExpired, anyNoSlotAvailable);
        }

        /// <summary>
        /// Each pass either handles a pending sort change or applies queued prices, never both,
        /// then sleeps 250 ms; errors are logged and the loop continues, leaving only when
        /// _disposed is set.
        /// </summary>
        private void PriceCheckerWorker(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                try
                {
                    if (_disposed)
                        return;

                    // While suspended or not yet initialised the worker just polls once a second.
                    if (!_initialised || _suspended)
                    {
                        Thread.Sleep(1000);
                        continue;
                    }

                    // A sort change takes priority over prices: the list is re-sorted under
                    // _sortLock (picking up a direction-only change) and fully repainted, and
                    // prices wait for the next pass.
                    if (_sortModeUpdated)
                    {
                        lock (_sortLock)
                        {
                            _sortModeUpdated = false;
                            _rowData.Sort(_sortFunction);
                        }
                        Invalidate();
                        Thread.Sleep(PricingThreadSleepTimeMs);
                        continue;
                    }

                    // lock the updating of prices while we're reading price data and not reading new prices
                    // if we wait until all data loaded, we may have to lock too long
                    lock (_priceLocker)
                    {
                        // Prices are applied while holding _priceLocker, so the price callback
                        // blocks until this pass finishes.
                        for (int i = 0; i < _queueOfPrices.Values.Count; i++)
                        {
                            var thisPrice   = _queueOfPrices.Values.ElementAt(i);
                            var thisRow     = _rowDict[thisPrice.Symbol];

                            thisRow.ProcessPrice(thisPrice);
                            // A row that is not flashing is done with its queued price; a flashing
                            // row keeps it queued so later passes come back and stop the flash
                            // once more than a second has passed since the last price change.
                            if (!thisRow.IsFlashing)
                            {
                                _queueOfPrices.Remove(thisPrice.Symbol);
                            }
                            else
                            {
                                var timeInSeconds   = (DateTime.Now - thisRow.DateTimeOfLastPriceChange).TotalSeconds;
                                if (timeInSeconds > 1)
                                {
                                    thisRow.StopFlashing();
                                }
                            }

                            // With symbol or name order the rows do not move on a price change, so
                            // only the changed row's rectangle, found by its position in _rowData,
                            // is invalidated.
                            if (IsSortModeTextBased(_sortMode))
                            {
                                int rowIndex        = _rowData.IndexOf(thisRow);
                                var rowRect         = new Rectangle(GetRowOriginForRowNumber(rowIndex), new Size(_rowWidth, RowData.RowHeight));
                                Invalidate(rowRect); 
                            }
                        }

                        // Price-based orders can change with any update, so the whole list is
                        // re-sorted and repainted after each pass.
                        if (!IsSortModeTextBased(_sortMode))
                        {
                            lock (_sortLock)
                            {
                                _rowData.Sort(_sortFunction);
                            }
                            Invalidate();
                        }
                    }
                    
                    Thread.Sleep(PricingThreadSleepTimeMs);
                }
                catch (Exception ex)
                {
                    Logger.LogError("Error in TriggerPage pricing thread: " + ex.Message);
                    Thread.Sleep(PricingThreadSleepTimeMs);
                }
            }
        }

        /// <summary>
        /// Symbol and name text do not change with prices, which is why these two modes skip
        /// re-sorting on price updates.
        /// </summary>
        private static bool IsSortModeTextBased(RowData.ESortMode sortMode)
        {
            return sortMode == RowData.ESortMode.Name || sortMode == RowData.ESortMode.Symbol;
        }

        public void FontSizeChanged(float fontSize)
        {
            if (fontSize != _fontSize)
            {
                // Invoke runs synchronously on the UI thread; measuring is restarted because
                // symbol widths depend on the font size.
                Invoke(new MethodInvoker(() =>
                {
                    this._fontSize = fontSize;
                    InitFonts();                
                    StartOrStopSymbolResizing(true);
                    Refresh();
                }));
            }
        }

        private void InitFonts()
        {
            // Old fonts are disposed before being replaced so each change does not leave GDI font
            // handles behind.
            if (_rowFont != null)
                _rowFont.Dispose();

            if (_headerFont != null)
                _headerFont.Dispose();

            _rowFont        = new Font("Arial", _fontSize);
            _headerFont     = new Font("Arial", _fontSize, FontStyle.Bold);
            _columns.ForEach(C => C.SetFontSize(_fontSize));
        }

        /// <summary>
        /// Returns the row's tooltip when the mouse is over its symbol cell or, if the name column
        /// (index 1) is visible, over its name cell; otherwise null.
        /// </summary>
        private string GetToolTipText(Rectangle symbolRect, RowData row)
        {
            var column  = _columns[1];
            var mPoint  = PointToClient(MousePosition);
            if (IsPointInsideRectangle(mPoint, symbolRect))
            {
                return row.ToolTipText;
            }
            else
            {
                if (column.Visible)
                {
                    var rect = new Rectangle(new Point(symbolRect.X + column.Offset, symbolRect.Y), new Size(column.Width, RowData.RowHeight));
                    if (IsPointInsideRectangle(mPoint, rect))
                        return row.ToolTipText;
                }
                return null;
            }
        }

        /// <summary>
        /// Linear scan over every row in display order; because edges are inclusive, a point on the
        /// boundary between two rows matches the earlier one.
        /// </summary>
        private RowData GetRowAtScreenCoords(Point coords)
        {
            for (int i = 0; i < _symbols.Count; i++)
            {
                var row         = GetRowDataForIndex(i);
                var origin      = GetRowOriginForRowNumber(i);
                var rect        = new Rectangle(origin, new Size(_rowWidth, RowData.RowHeight));
                if (IsPointInsideRectangle(coords, rect))
                   return row;
            }
            return null;
        }

        /// <summary>
        /// Headers repeat in every column group, so each group is tested; which group was hit does
        /// not matter, only the column.
        /// </summary>
        private Column GetColumnHeaderAtCoords(Point coords)
        {
            var visibleColumns = GetVisibleColumns();
            for (int c = 0; c < _numColumnGroups; c++)
            {
                foreach (var column in visibleColumns)
                {
                    var rect = new Rectangle(new Point(c * _rowWidth + column.Offset, 0), new Size(column.Width, RowData.HeaderRowHeight));
                    if (IsPointInsideRectangle(coords, rect))
                        return column;
                }
            }
            return null;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var row = GetRowAtScreenCoords(e.Location);
            IL2ApplicationCommands commands = L2Application.Commands;
            // Opens the L2 screen only for rows whose instrument has been resolved.
            if (commands != null && row != null && row.Instrument != null && row.Instrument.Symbol != null)
            {
                commands.Action("L2Screen", row.Instrument.Symbol);             
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);            
            var column  = GetColumnHeaderAtCoords(e.Location);
            // clicking on spacer would cause mayhem
            if (column != null && !column.Name.Equals("Spacer"))
            {
                // Enum.Parse throws if a column's Name is not an ESortMode member, which is why
                // Spacer is excluded above. The direction flips on every header click, even when
                // switching to a different column.
                var sortMode    = (RowData.ESortMode)Enum.Parse(typeof(RowData.ESortMode), column.Name);
                var direction   = RowData.Direction == RowData.EDirection.ASC ? RowData.EDirection.DESC : RowData.EDirection.ASC;
                SetSortMode(sortMode, direction);
            }            
        }

        /// <summary>
        /// from the screen menu
        /// </summary>
        public void VisibilityChangedForColumn(string name, bool visible)
        {
            // Rather than recomputing all offsets, every column with a higher Ordering is shifted
            // by the toggled column's width, e.g. hiding Bid moves Ask, Last, Chg, PChg and Spacer
            // left by Bid's width.
            var col = _columns.Find(c => c.Name == name);
            if (col.Visible != visible)
            {
                col.Visible = !col.Visible;
                var columnsRelevant = _columns.FindAll(c => c.Ordering > col.Ordering);
                foreach (var lowerpriorityColumn in columnsRelevant)
                {
                    if (col.Visible)
                        lowerpriorityColumn.Offset += col.Width;
                    else lowerpriorityColumn.Offset -= col.Width;
                }
                _rowWidth = CalculateRowWidth();
                // Restarting measurement makes the next paints call CalculateColumnOffsets and
                // resize the form's scroll area for the new row width.
                StartOrStopSymbolResizing(true);
                Refresh();
            }
        }

        internal List<Column> GetVisibleColumns()
        {
            return _columns.FindAll(c => c.Visible);
        }

        internal List<Column> GetInvisibleColumns()
        {
            return _columns.FindAll(c => !c.Visible);
        }

        private RowData GetRowDataForIndex(int index)
        {
            return _rowData.ElementAt(index);
        }

        private Point GetRowOriginForRowNumber(int num)
        {
            // Rows fill each group top to bottom and then wrap right. With 10 rows per group,
            // index 23 lands at x = 2 × _rowWidth and y = HeaderRowHeight + 3 × RowHeight. Needs
            // SizeGrid to have run, since a zero row count would divide by zero.
            int x = num / _numRowsPerColumnGroup * _rowWidth;
            int y = num % _numRowsPerColumnGroup * RowData.RowHeight;
            y += RowData.HeaderRowHeight;
            return new Point(x, y);
        }

        private Rectangle GetRowRectangleForRowNumber(int num)
        {
            var origin   = GetRowOriginForRowNumber(num);
            return new Rectangle(origin, new Size(_rowWidth, RowData.RowHeight));
        }

        private void DrawRowText(PaintEventArgs e, Rectangle symbolRect, StringFormat stringFormat, RowData row, List<Column> columns)
        {
            // Each cell is filled with its background before the text is drawn, so old text is
            // covered; the shared StringFormat's alignment is overwritten per column.
            foreach (var column in columns)
            {
                stringFormat.Alignment  = column.AlignmentOfText;
                var rect                = new Rectangle(new Point(symbolRect.Location.X + column.Offset, symbolRect.Y), new Size(column.Width, RowData.RowHeight));
                e.Graphics.FillRectangle(row.GetBackColourForColumn(column), rect);
                e.Graphics.DrawString(row.GetTextForColumnNumber(column.Ordering), _rowFont, row.GetForeColourForColumn(column), rect, stringFormat);
            }
        }

        private void DrawHeaderColumns(PaintEventArgs e, StringFormat stringFormat, List<Column> visibleColumns)
        {
            // Header cells are drawn at y = 0 in every column group, so each group has its own
            // header.
            for (int columnGroup = 0; columnGroup < _numColumnGroups; columnGroup++)
            {
                foreach (var column in visibleColumns)
                {
                    DrawHeaderColumn(e, stringFormat, columnGroup, column);
                }
            }
        }

        private void DrawHeaderColumn(PaintEventArgs e, StringFormat stringFormat, int columnGroup, Column column)
        {
            stringFormat.Alignment      = column.AlignmentOfText;
            var rect                    = new Rectangle(new Point(columnGroup * _rowWidth + column.Offset, 0), new Size(column.Width, RowData.HeaderRowHeight));
            e.Graphics.FillRectangle(Brushes.Black, rect);
            e.Graphics.DrawString(column.DisplayName(), _headerFont, Brushes.WhiteSmoke, rect, stringFormat);
        }

        /// <summary>
        /// Right and bottom edges count as inside, unlike Rectangle.Contains, which excludes them.
        /// </summary>
        private static bool IsPointInsideRectangle(Point p, Rectangle r)
            => p.X >= r.X && p.X <= r.X + r.Width && p.Y >= r.Y && p.Y <= r.Y + r.Height;
             
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // AutoScrollPosition is negative when scrolled, so drawing shifts to match the scroll
            // offset.
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            if (_initialised && !_formClosing)
            {
                var stringFormat                = new StringFormat();
                stringFormat.LineAlignment      = StringAlignment.Center;
                string bestToolTipText          = string.Empty; int resize = 0;
                var visibleColumns              = GetVisibleColumns();
                DrawHeaderColumns(e, stringFormat, visibleColumns);
                // Rows are drawn in _rowData order, so the current sort decides where each symbol
                // appears.
                for (int i = 0; i < _symbols.Count; i++)
                {
                    var row             = GetRowDataForIndex(i);
                    var origin          = GetRowOriginForRowNumber(i);
                    var symbolRect      = new Rectangle(origin, new Size(_columns[0].Width, RowData.RowHeight));
                    DrawRowText(e, symbolRect, stringFormat, row, visibleColumns);
                    if (_symbolWidthRecalculationInProgress)
                    {
                        var size        = e.Graphics.MeasureString(row.Symbol, _rowFont);
                        // Keeps the widest measured symbol plus one pixel, e.g. a 37.4-pixel
                        // measure gives a ceiling of 38, which beats 0, so resize becomes 38.
                        if ((int)Math.Ceiling(size.Width) > resize)
                            resize      = (int)size.Width + 1;
                    }
                    // If several cells contain the mouse, the last matching row's tooltip wins; an
                    // empty string clears the tooltip. ToolTip must be assigned before the control
                    // is initialised and painted.
                    var symbolToolTip = GetToolTipText(symbolRect, row);
                    if (symbolToolTip != null)
                        bestToolTipText = symbolToolTip;
                }
                ToolTip.SetToolTip(this, bestToolTipText);

                if (_symbolWidthRecalculationInProgress)
                {
                    // The symbol column takes the measured width, then all offsets and the form's
                    // minimum scroll width are recomputed so a horizontal scrollbar appears when
                    // the groups overflow.
                    _columns[0].WidthOverride = resize;
                    CalculateColumnOffsets();
                    var newSize             = (CalculateTotalSize());
                    FindForm().AutoScrollMinSize = new Size(newSize.Width - 5, 1);
                    if (_numSymbolResizes++ >= 2)
                        StartOrStopSymbolResizing(false);
                }
            }
        }

        /// <summary>
        /// Each column after the symbol column starts where the nearest visible column with a lower
        /// Ordering ends, or at 0 if there is none. Because _columns is in Ordering order, that
        /// earlier column's offset is already updated. For example, with Symbol visible and Name,
        /// Bid and Ask hidden, Last starts at Symbol's width.
        /// </summary>
        private void CalculateColumnOffsets()
        {
            // skip symbol
            for (int i = 1; i < _columns.Count; i++)
            {
                var relevantColumns     = _columns.FindAll(c => c.Ordering < _columns[i].Ordering && c.Visible).OrderBy(order => order.Ordering);
                var lastRelevantColumn  = relevantColumns.LastOrDefault();
                _columns[i].Offset      = lastRelevantColumn == null ? 0 : lastRelevantColumn.Offset + lastRelevantColumn.Width;
            }

            SizeGrid();
            _rowWidth   = CalculateRowWidth();
            Invalidate();
        }

        private void SetSortMode(RowData.ESortMode sortMode, RowData.EDirection direction)
        {
            // The direction is stored on RowData itself and is set on every call, even if the mode
            // is unchanged.
            RowData.Direction           = direction;
            if (_sortMode != sortMode)
            {
                // Only a new mode swaps the comparer and sorts immediately; a mode with no
                // matching branch keeps the previous comparer.
                lock (_sortLock)
                {
                    _sortMode           = sortMode;
                    if (_sortMode == RowData.ESortMode.Symbol)
                        _sortFunction = RowData.CompareOnSymbol;
                    else if (_sortMode == RowData.ESortMode.Name)
                    _sortFunction = RowData.CompareOnName;
                    else if (_sortMode == RowData.ESortMode.Ask)
                        _sortFunction = RowData.CompareOnAsk;
                    else if (_sortMode == RowData.ESortMode.Bid)
                        _sortFunction = RowData.CompareOnBid;
                    else if (_sortMode == RowData.ESortMode.Last)
                        _sortFunction = RowData.CompareOnLast;
                    else if (_sortMode == RowData.ESortMode.Chg)
                        _sortFunction = RowData.CompareOnChg;
                    else if (_sortMode == RowData.ESortMode.PChg)
                        _sortFunction = RowData.CompareOnPChg;
                    _rowData.Sort(_sortFunction);
                }
            }
            // Raised on every call so the worker re-sorts and repaints on its next pass, which
            // also covers a direction-only change.
            _sortModeUpdated = true;
        }

        private void ApplySavedLayout(RowData.EDirection direction, RowData.ESortMode sortMode)
        {
            SetSortMode(sortMode, direction);
        }

        /// <summary>
        /// we need to apply immediately, not wait for pricing thread as its possibly asleep
        /// user wont see the changes if this is called too early (i.e. on panel change), this happens with layout save/load
        /// use the backup fields - _savedSortMode and _savedDirection
        /// </summary>
        internal void SetFilterSettings(RowData.EDirection direction, RowData.ESortMode sortMode)
        {
            if (_initialised)
            {
                ApplySavedLayout(direction, sortMode);
            }
            else
            {
                _savedDirection     = direction;
                _savedSortMode      = sortMode;
            }
        }

        internal RowData.ESortMode SortMode
        {
            get { return _sortMode; }
        }

        internal RowData.EDirection Direction
        {
            get { return RowData.Direction; }
        }

        internal float FontSize
        {
            get { return _fontSize; }
        }

        internal Size TotalControlSize { get; set; }

        internal ToolTip ToolTip { get; set; }

        public bool Initialised => _initialised;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {                
                NotifiedNeedChangeVisibilityConPanel = null;
                if (components != null) components.Dispose();
                if (!_disposed)
                {
                    _queueOfPrices.Clear();
                    _priceCheckerWorker?.Dispose();
                    _paintTimer?.Dispose();
                    // Fonts are created in OnHandleCreated, so these calls assume the handle was
                    // created at some point.
                    _rowFont.Dispose();
                    _headerFont.Dispose();
                    _priceHandlerL1?.Dispose();
                    _instrumentDefHandler?.Dispose();
                    // Marking disposed makes the worker's loop return on its next check and keeps
                    // a second Dispose call from releasing the members again.
                    _disposed = true;
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TriggerControl
            // 
            this.Name = "TriggerControl";
            this.ResumeLayout(false);
        }
    }
}
