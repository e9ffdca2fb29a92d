using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes.Futures;
using CALRIRIX.Business.ScaleFactor;
using CALRIRIX.Business.SORLookupService;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.Pricing;
using Pricing = CALRIRIX.Business.Pricing.Common;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.Rest.Session;
using CALRIRIX.CommonControls;
using CALRIRIX.DataGrid;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.VisualStyle;
using CALRIRIX.VisualStyle.PreDefinedColours;
using CALRIRIX.WatchlistPro;
using CALRIRIX.WatchlistPro.Properties;
using CALRIRIX.WatchlistPro.Types;
using Xceed.Editors;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;
using DataRow = Xceed.Grid.DataRow;
using HorizontalAlignment = Xceed.Grid.HorizontalAlignment;
using Timer = System.Windows.Forms.Timer;
namespace CALRIRIX.WatchlistPro
{
    /// <summary>
    /// The control owns one L2GridControl built by InitializeComponent and configured by
    /// SetGridStyle. Its public members let a host fill or read the symbol list, switch trading on,
    /// send orders, change the font and save column visibility; most other members are grid, editor
    /// and menu handlers wired during construction.
    /// </summary>
    public class BasketGrid : UserControl
    {
        #region Constructor
        /// <summary>
        /// Raised by the FontSize setter with a FontChangedEventArgs carrying the new point size.
        /// It fires after the grid font is replaced but before the trade button fonts and column
        /// widths are updated, so a handler reading widths still sees the old ones.
        /// </summary>
        public event EventHandler FontChangedEvent;
        /// <summary>
        /// Raised by DeleteAllRows once the selection, the rows and the symbol lookup have been
        /// cleared. SetStockSymbols calls DeleteAllRows, so it also fires there, before the new
        /// symbols are inserted.
        /// </summary>
        public event MethodInvoker BasketCleared;
        /// <summary>
        /// Raised after DeleteSelection has removed the selected rows, and on every change of the
        /// grid's current cell, where any exception a handler throws is caught and logged.
        /// </summary>
        public event MethodInvoker BasketUpdated;
        /// <summary>
        /// Raised from AddHybridElement while that method holds the m_hybridLookup lock, on
        /// whatever thread the row reported its instrument change from, so a handler runs inside
        /// that lock.
        /// </summary>
        public event MethodInvoker NewStockAdded;
        /// <summary>
        /// Raised by TradeCreated: true when a trade button is first painted enabled, false when a
        /// disabled button is painted while no row in the grid validates.
        /// </summary>
        public event ValidTradeCreatedDlg ValidTradeCreated;
        /// <summary>
        /// Row cap compared with DataRows.Count before each pasted line is added and before the
        /// insertion row is committed; the insertion row itself is not part of that count.
        /// </summary>
        internal const int MAX_ROWS = 500;
        /// <summary>
        /// Session singleton read as Init's last step. Its IsMifid2Compliant flag gates the per-row
        /// send button and the Send Selection and Send All menu items.
        /// </summary>
        private MainSessionView _mainSession;
        #region Member Variables

        /// <summary>
        /// Latest price update per symbol, keyed exactly as the update's Symbol.
        /// PriceUpdateCallback writes it and ScaleFactorUpdate reads and removes it; both lock the
        /// dictionary itself because price batches arrive off the UI thread.
        /// </summary>
        private readonly Dictionary<string, PriceUpdateL1> _recentPriceUpdates = new Dictionary<string, PriceUpdateL1>();

        /// <summary>
        /// Maps an invariant upper-cased symbol to the rows committed with it.
        /// dataRowTemplate1_EndingEdit adds rows, DeleteLookupElement and DeleteAllLookupElements
        /// remove and stop them, and instrument-definition updates are routed through it. Every
        /// access locks the dictionary.
        /// </summary>
        private Dictionary<string, List<StockElement>> m_elementLookup;
        /// <summary>
        /// Maps an instrument's Symbol, as the instrument reports it and with no case folding, to
        /// the rows priced from that instrument. OnInstrumentChanged maintains it and
        /// GetStockElementUpdates reads it for every price update.
        /// </summary>
        private Dictionary<string, List<StockElement>> m_hybridLookup;
        /// <summary>
        /// Created in Init only when Assembly.GetEntryAssembly returns an assembly, otherwise left
        /// null along with _priceHandler, _launcher and _accountManager. It is handed to the row
        /// template in InitializeComponent, so it has to exist before that call.
        /// </summary>
        private InstrumentDefinition_Handler _instrumentHandler;
        /// <summary>
        /// Taken from AccountManager.Instance, exposed through the AccountManager property and
        /// passed to FormTradeControl when orders are sent. Dispose disposes it and sets the field
        /// to null.
        /// </summary>
        private AccountManager _accountManager;
        /// <summary>
        /// Opens tick charts, trigger pages and L2 screens for rows; Dispose disposes it.
        /// </summary>
        private UniversalLauncher _launcher;
        /// <summary>
        /// Owns the price subscriptions and delivers batches to PriceUpdateCallback.
        /// RemoveHybridElement calls RemoveInterest on it when the last row for a symbol goes, and
        /// the row template receives it in InitializeComponent.
        /// </summary>
        private PriceHandlerL1 _priceHandler;
        /// <summary>
        /// One-shot delay of 5000 ms. ProcessWindowStateChangeDelegate enables it when the control
        /// is hidden or its form is minimised, and the tick handler disables it before anything
        /// else.
        /// </summary>
        private Timer _unsubscribeTimer;
        /// <summary>
        /// Ticks every 200 ms from the end of Init. It is passed to the row template in
        /// InitializeComponent, so it must be created before that call.
        /// </summary>
        private Timer m_highlightTimer;
        /// <summary>
        /// The cell whose fore colour gridBasketControl_CurrentCellChanged last switched to the
        /// back colour; the next current-cell change restores that colour and clears this
        /// reference.
        /// </summary>
        private Cell m_LastSelectedCell;
        /// <summary>
        /// Set by the unsubscribe tick and cleared when a resume is queued, so pricing is resumed
        /// at most once per suspend. It starts false, so the first show after construction queues
        /// nothing.
        /// </summary>
        private bool m_activated;
        /// <summary>
        /// True for the duration of InsertNewRows. While set, a restore does not queue a resume,
        /// and LoadingData reports it to callers.
        /// </summary>
        private bool m_loadingInstruments;
        /// <summary>
        /// Identifier given to the constructor and passed unchanged to FormTradeControl when trades
        /// are sent.
        /// </summary>
        private readonly string m_strTypeID;
        /// <summary>
        /// Re-entrancy guard shared by ExtendColumn and TradeColumn_VisibleIndexChanged. Each sets
        /// it while changing widths or visible indexes and returns at once while it is set, so
        /// neither reacts to grid events the other raises.
        /// </summary>
        private bool m_bIgnoreEvents;
        /// <summary>
        /// Set at the end of the disposing branch of Dispose, after which every later Dispose call
        /// returns straight away.
        /// </summary>
        private bool m_disposed;
        /// <summary>
        /// Backing field for TradingEnabled. It starts false, so the ShowTradingColumns call in
        /// Init always hides the trading columns.
        /// </summary>
        private bool m_allowTrading;
        /// <summary>
        /// Source of display text for column titles, menu items and editor items. SetGridStyle,
        /// ConfigureColumnsMenu and PerformTranslations all read it during Init.
        /// </summary>
        private readonly Translator _translator;
        private bool _validOrder;

        #endregion

        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The grid itself. Its columns, row template, header rows and insertion footer are
        /// assembled in InitializeComponent, and every row, column and editor lookup in this class
        /// goes through it.
        /// </summary>
        private L2GridControl gridBasketControl;
        /// <summary>
        /// Template for data rows. DataRows.AddNew builds rows from it, and InitializeComponent
        /// attaches the EndingEdit and ValidationError handlers to it, which is how each committed
        /// row reaches the symbol lookup.
        /// </summary>
        private StockElement dataRowTemplate1;
        private Xceed.Grid.GroupByRow groupByRow1;
        private Xceed.Grid.ColumnManagerRow columnManagerRow1;
        private Xceed.Grid.Column columnSymbolData;
        private Xceed.Grid.Column columnVenue;
        private Xceed.Grid.Column columnStockName;
        private Xceed.Grid.Column columnPeriod;
        private Xceed.Grid.Column columnSide;
        private Xceed.Grid.Column columnQuantity;
        private Xceed.Grid.Column columnPriceLevel;
        private Xceed.Grid.Column columnOrderType;
        private Xceed.Grid.Column columnBidVol;
        private Xceed.Grid.Column columnBid;
        private Xceed.Grid.Column columnAsk;
        private Xceed.Grid.Column columnAskVol;
        private Xceed.Grid.Column columnLast;
        private Xceed.Grid.Column columnNet;
        private Xceed.Grid.Column columnChecked;
        private Xceed.Grid.Column columnChange;
        private Xceed.Grid.Column columnTradeButtons;
        private Xceed.Grid.Column columnValid;
        private Xceed.Grid.Column columnCumVolume;
        private Xceed.Grid.Column columnOpenPrice;
        private Xceed.Grid.Column columnClosePrice;
        private Xceed.Grid.Column columnTradeHigh;
        private Xceed.Grid.Column columnTradeLow;
        private Xceed.Grid.Column columnTickChart;
        private Xceed.Grid.Column columnReutersNews;
        private Xceed.Grid.Column columnAccount;
        /// <summary>
        /// Template cells, one per column, each bound to its column by the field name passed to
        /// Initialize.
        /// </summary>
        private Xceed.Grid.DataCell celldataRowTemplate1column3;
        private Xceed.Grid.DataCell celldataRowTemplate1column4;
        private Xceed.Grid.DataCell celldataRowTemplate1column5;
        private Xceed.Grid.DataCell celldataRowTemplate1column6;
        private Xceed.Grid.DataCell celldataRowTemplate1column7;
        private Xceed.Grid.DataCell celldataRowTemplate1column8;
        private Xceed.Grid.DataCell celldataRowTemplate1column9;
        private Xceed.Grid.DataCell celldataRowTemplate1column10;
        private Xceed.Grid.DataCell celldataRowTemplate1column11;
        private Xceed.Grid.DataCell celldataRowTemplate1column12;
        private Xceed.Grid.DataCell celldataRowTemplate1column14;
        private Xceed.Grid.DataCell celldataRowTemplate1column13;
        private Xceed.Grid.DataCell celldataRowTemplate1column121;
        private Xceed.Grid.DataCell celldataRowTemplate1column1;
        private Xceed.Grid.DataCell celldataRowTemplate1column2;
        private Xceed.Grid.DataCell celldataRowTemplate1column15;
        private Xceed.Grid.DataCell celldataRowTemplate1column25;
        private Xceed.Grid.DataCell celldataRowTemplate1column26;
        private Xceed.Grid.DataCell celldataRowTemplate1column27;
        private Xceed.Grid.DataCell celldataRowTemplate1column28;
        private Xceed.Grid.DataCell celldataRowTemplate1column29;
        private Xceed.Grid.DataCell celldataRowTemplate1column40;
        private Xceed.Grid.DataCell celldataRowTemplate1column41;
        private Xceed.Grid.DataCell celldataRowTemplate1column42;
        private Xceed.Grid.DataCell celldataRowTemplate1column43;
        private Xceed.Grid.DataCell celldataRowTemplate1column44;
        /// <summary>
        /// Header cells, one per column, bound by field name in InitializeComponent.
        /// </summary>
        private L2ColumnManagerCell colMgrSymbolData;
        private L2ColumnManagerCell colMgrStockName;
        private L2ColumnManagerCell colMgrPeriod;
        private L2ColumnManagerCell colMgrSide;
        private L2ColumnManagerCell colMgrQuantity;
        private L2ColumnManagerCell colMgrPriceLevel;
        private L2ColumnManagerCell colMgrOrderType;
        private L2ColumnManagerCell colMgrBidVol;
        private L2ColumnManagerCell colMgrBid;
        private L2ColumnManagerCell colMgrAsk;
        private L2ColumnManagerCell colMgrAskVol;
        private L2ColumnManagerCell colMgrLast;
        private L2ColumnManagerCell colMgrNet;
        private L2ColumnManagerCell colMgrChange;
        private L2ColumnManagerCell colMgrChecked;
        private L2ColumnManagerCell colMgrTradeButtons;
        private L2ColumnManagerCell colMgrValid;
        private L2ColumnManagerCell colMgrCumVol;
        private L2ColumnManagerCell colMgrOpenPrice;
        private L2ColumnManagerCell colMgrClosePrice;
        private L2ColumnManagerCell colMgrTradeHigh;
        private L2ColumnManagerCell colMgrTradeLow;
        private L2ColumnManagerCell colMgrTickChart;
        private L2ColumnManagerCell colMgrReutersNews;
        private L2ColumnManagerCell colMgrAccount;
        private L2ColumnManagerCell colMgrVenue;
        /// <summary>
        /// Footer row for typing a new symbol. Only its Symbol cell can become current, and
        /// InsertionRow_LeavingEdit refuses to leave that cell once the grid holds MAX_ROWS rows.
        /// </summary>
        private Xceed.Grid.InsertionRow insertionRow1;
        private Xceed.Grid.InsertionCell cellinsertionRow1column1;
        private Xceed.Grid.InsertionCell cellinsertionRow1column2;
        private Xceed.Grid.InsertionCell cellinsertionRow1column3;
        private Xceed.Grid.InsertionCell cellinsertionRow1column4;
        private Xceed.Grid.InsertionCell cellinsertionRow1column5;
        private Xceed.Grid.InsertionCell cellinsertionRow1column6;
        private Xceed.Grid.InsertionCell cellinsertionRow1column7;
        private Xceed.Grid.InsertionCell cellinsertionRow1column8;
        private Xceed.Grid.InsertionCell cellinsertionRow1column9;
        private Xceed.Grid.InsertionCell cellinsertionRow1column10;
        private Xceed.Grid.InsertionCell cellinsertionRow1column11;
        private Xceed.Grid.InsertionCell cellinsertionRow1column12;
        private Xceed.Grid.InsertionCell cellinsertionRow1column121;
        private Xceed.Grid.InsertionCell cellinsertionRow1column13;
        private Xceed.Grid.InsertionCell cellinsertionRow1column14;
        private Xceed.Grid.InsertionCell cellinsertionRow1column15;
        private Xceed.Grid.InsertionCell cellinsertionRow1column25;
        private Xceed.Grid.InsertionCell cellinsertionRow1column26;
        private Xceed.Grid.InsertionCell cellinsertionRow1column27;
        private Xceed.Grid.InsertionCell cellinsertionRow1column28;
        private Xceed.Grid.InsertionCell cellinsertionRow1column29;
        private Xceed.Grid.InsertionCell cellinsertionRow1column40;
        private Xceed.Grid.InsertionCell cellinsertionRow1column41;
        private Xceed.Grid.InsertionCell cellinsertionRow1column42;
        private Xceed.Grid.InsertionCell cellinsertionRow1column43;
        private Xceed.Grid.InsertionCell cellinsertionRow1column44;
        /// <summary>
        /// Context menu for the grid: copy, delete and send items first, then the shared L2 items
        /// added by AddL2Items, then the font size and column chooser items.
        /// </summary>
        private L2ContextMenu m_ContextMenu;
        private System.Windows.Forms.ToolStripMenuItem miCopy;
        private System.Windows.Forms.ToolStripMenuItem miPaste;
        private System.Windows.Forms.ToolStripMenuItem miSelectAll;
        private System.Windows.Forms.ToolStripMenuItem miDeleteRow;
        private System.Windows.Forms.ToolStripMenuItem miDeleteSelection;
        private System.Windows.Forms.ToolStripMenuItem miDeleteAll;
        private System.Windows.Forms.ToolStripMenuItem miSendRow;
        private System.Windows.Forms.ToolStripMenuItem miSendSelection;
        private System.Windows.Forms.ToolStripMenuItem miSendAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// Column chooser. ConfigureColumnsMenu fills it with one item per tagged column, each
        /// item's Tag holding its Column.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem miSelectColumns;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        /// <summary>
        /// Font size submenu. Each child item's Tag holds a point size as text, parsed by
        /// miFontSize_DropDownItemClicked.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem miFontSize;
        private System.Windows.Forms.ToolStripMenuItem miFontSizeLargest;
        private System.Windows.Forms.ToolStripMenuItem miFontSizeLarge;
        private System.Windows.Forms.ToolStripMenuItem miFontSizeMedium;
        private System.Windows.Forms.ToolStripMenuItem miFontSizeNormal;

        public BasketGrid()
        {
            m_strTypeID = "Blah";
            Init();
        }

        /// <summary>
        /// Main constructor. The id and translator are stored before Init because Init reads the
        /// translator while building editors and titles.
        /// </summary>
        public BasketGrid(string uniqueId, Translator translator)
        {
            m_strTypeID = uniqueId;
            _translator = translator;
            Init();
        }

        #region _init
        /// <summary>
        /// Construction order matters: handlers and timers come first because InitializeComponent
        /// passes them to the row template; SetGridStyle needs the columns InitializeComponent
        /// creates; PerformTranslations then overwrites titles and menu texts; the scale-factor
        /// subscription, removed again in Dispose, is made near the end.
        /// </summary>
        private void Init()
        {
            _unsubscribeTimer = new Timer();
            // Five seconds between hiding or minimising the window and suspending pricing.
            _unsubscribeTimer.Interval = 5000;

            m_highlightTimer = new Timer();
            // Highlight interval of 200 ms, shared with the rows through the template.
            m_highlightTimer.Interval = 200;

            m_elementLookup = new Dictionary<string, List<StockElement>>();
            m_hybridLookup = new Dictionary<string, List<StockElement>>();

            // Without an entry assembly none of the services below are created and neither the
            // instrument-update nor the timer-tick handler is attached, so the grid is built but
            // receives no instruments or prices.
            if (Assembly.GetEntryAssembly() != null)
            {
                _instrumentHandler = new InstrumentDefinition_Handler();
                _priceHandler = new PriceHandlerL1(PriceUpdateCallback);
                _launcher = new UniversalLauncher();
                _accountManager = AccountManager.Instance;

                // Instrument definition updates reach committed rows through
                // _instrumentHandler_InstrumentUpdateEvent.
                _instrumentHandler.InstrumentUpdateEvent += _instrumentHandler_InstrumentUpdateEvent;
                _unsubscribeTimer.Tick += _unsubscribeTimer_Tick;

            }

            // Must run after the handlers above exist, because the row template is constructed
            // with them.
            InitializeComponent();

            SetGridStyle();

            m_highlightTimer.Enabled = true;

            // TradingEnabled is still false here, so this always hides the trading columns and
            // disables the send items. Its ExtendColumn call does nothing yet because the control
            // has no parent.
            ShowTradingColumns = false;
            // The L2 menu item SortOnThisCQG is hidden for this grid.
            m_ContextMenu.L2ContextMenuItems[L2ContextMenuItemIDs.SortOnThisCQG].Visible = false;

            // Runs after SetGridStyle, so titles and menu texts set in InitializeComponent are
            // replaced by translated words.
            PerformTranslations();

            // Scale-factor changes re-render cached prices through ScaleFactorUpdate; Dispose
            // removes this handler first.
            ScaleFactorService.Instance.ScaleFactorCacheUpdated += Instance_ScaleFactorCacheUpdated;
            _mainSession = MainSessionView.Instance;
        }

        private void _unsubscribeTimer_Tick(object sender, EventArgs e)
        {
            // The timer is one-shot. Pricing is suspended only if the form is still minimised when
            // the 5 s delay ends, so a quick minimise and restore keeps its subscriptions.
            _unsubscribeTimer.Enabled = false;
            if (ParentForm != null && ParentForm.WindowState == FormWindowState.Minimized)
            {
                // A WinForms Timer ticks on the UI thread, so the grid's rows can be walked here
                // directly.
                foreach (StockElement e1 in gridBasketControl.DataRows)
                {
                    if (e1 == null)
                        continue;
                    e1.SuspendPricing(true);
                }
            }
            // Setting m_activated allows the next restore to resubscribe.
            m_activated = true;
        }

        /// <summary>
        /// Callback handed to the row template; rows call it when their instrument changes. With
        /// subscribe true the row moves from the old instrument's list to the new one's; with
        /// subscribe false it leaves the list for the instrument passed as newInstrument. For
        /// example, a row switching from A to B leaves A's list, dropping interest in A if it was
        /// the last row there, and joins B's.
        /// </summary>
        public void OnInstrumentChanged(InstrumentDefinitionClass newInstrument, InstrumentDefinitionClass oldInstrument, StockElement element, bool subscribe)
        {
            if (subscribe)
            {
                if (oldInstrument != null)
                {
                    RemoveHybridElement(oldInstrument, element);
                }
                AddHybridElement(newInstrument, element);
            }
            else
            {
                RemoveHybridElement(newInstrument, element);
            }
        }

        /// <summary>
        /// A null instrument is ignored; otherwise the row is appended to the list for
        /// instrument.Symbol, which is created when the symbol is new.
        /// </summary>
        private void AddHybridElement(InstrumentDefinitionClass instrument, StockElement element)
        {
            if (instrument != null)
            {
                // Hybrid lookup maps an instrument symbol to the rows priced from it, and is
                // shared with price threads, so all access takes the lock.
                lock (m_hybridLookup)
                {
                    List<StockElement> elementList;
                    if (m_hybridLookup.TryGetValue(instrument.Symbol, out elementList))
                    {
                        foreach (StockElement elementFromList in elementList)
                        {
                            // A row already listed for this symbol is not added a second time.
                            if (elementFromList == element)
                            {
                                return;
                            }
                        }

                        elementList.Add(element);
                    }
                    else
                    {
                        elementList = new List<StockElement>();
                        elementList.Add(element);
                        m_hybridLookup.Add(instrument.Symbol, elementList);
                        // NewStockAdded fires only when the lookup goes from empty to its first
                        // symbol.
                        if (m_hybridLookup.Count == 1)
                        {
                            MethodInvoker handler = NewStockAdded;
                            if (handler != null) { handler(); }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first entry that is the same row object. When the list becomes empty the key
        /// is dropped and the price handler is told to remove interest, so a symbol stays
        /// subscribed while any row still uses it. An unknown symbol or a null instrument changes
        /// nothing.
        /// </summary>
        private void RemoveHybridElement(InstrumentDefinitionClass instrument, StockElement element)
        {
            if (instrument != null)
            {
                lock (m_hybridLookup)
                {
                    List<StockElement> elementList;
                    if (m_hybridLookup.TryGetValue(instrument.Symbol, out elementList))
                    {
                        foreach (StockElement elementFromList in elementList)
                        {
                            if (elementFromList == element)
                            {
                                elementList.Remove(elementFromList);
                                break;
                            }
                        }
                        
                        // Empty lists are never kept, so every key in the hybrid lookup has at
                        // least one row.
                        if (elementList.Count == 0)
                        {
                            m_hybridLookup.Remove(instrument.Symbol);
                            if (_priceHandler != null) _priceHandler.RemoveInterest(instrument.Symbol);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-renders the cached update for a symbol under a new scale factor. The cached update is
        /// changed in place and handed to the rows through GetStockElementUpdates; rendering
        /// happens after the cache lock is released.
        /// </summary>
        private void ScaleFactorUpdate(string symbol, double scaleFactor)
        {
            var elementList = new List<StockElement>();
            PriceUpdateL1 priceUpdateL1;

            lock (_recentPriceUpdates)
            {
                // The cached update is used once: it is removed whether or not the scale factor
                // changed, so a second change for the same symbol needs a fresh tick.
                if (_recentPriceUpdates.TryGetValue(symbol, out priceUpdateL1))
                {
                    // if the scale factor has actually changed we should update
                    if (Math.Abs(priceUpdateL1.L1.ScaleFactor - scaleFactor) > double.Epsilon)
                    {
                        // For example, a cached factor of 1 and a new factor of 100 differ, so the
                        // factor becomes 100 and the rows are re-rendered; a cached 100 and a new
                        // 100 render nothing.
                        priceUpdateL1.L1.ScaleFactor = scaleFactor;
                        elementList.AddRange(GetStockElementUpdates(priceUpdateL1));
                    }
                    _recentPriceUpdates.Remove(symbol);
                }
            }

            // Nothing is rendered when no update was cached or the factor was unchanged.
            if (elementList.Count > 0)
            {
                RenderUpdates(elementList);
            }
        }

        /// <summary>
        /// The service raises this for any symbol; a symbol with no cached update has nothing to
        /// re-render.
        /// </summary>
        private void Instance_ScaleFactorCacheUpdated(object sender, ScalingFactorUpdatedEventArgs e)
        {
            // A NaN scale factor is ignored.
            if (!double.IsNaN(e.ScalingFactor))
            {
                ScaleFactorUpdate(e.Symbol, e.ScalingFactor);
            }
        }

        #endregion

        #region Pricing calls

        /// <summary>
        /// The latest update for each symbol is cached so that a later scale-factor change can
        /// re-render it without waiting for a new tick.
        /// </summary>
        private void PriceUpdateCallback(List<PriceUpdateL1> prices)
        {
            var elementList = new List<StockElement>();

            // Rows matched across the whole batch are collected and rendered by one RenderUpdates
            // call. A row matched by two updates in one batch is listed twice and displays twice,
            // both times with the later update, because the second assignment replaces the first.
            foreach (PriceUpdateL1 priceUpdate in prices)
            {
                // Updates stop being processed once disposal has begun. Any updates already
                // gathered in this batch are not rendered.
                if (Disposing)
                    return;

                lock (_recentPriceUpdates)
                {
                    // The indexer overwrites any earlier update for the symbol, so the cache holds
                    // only the latest.
                    _recentPriceUpdates[priceUpdate.Symbol] = priceUpdate;
                }

                List<StockElement> stockElementUpdates = GetStockElementUpdates(priceUpdate);
                elementList.AddRange(stockElementUpdates);
            }

            if (elementList.Count > 0)
            {
                RenderUpdates(elementList);
            }
        }

        /// <summary>
        /// Assigns the update to each listed row whose current instrument still carries the
        /// update's symbol and returns those rows for rendering. An unknown symbol gives an empty
        /// list. Assignment happens under the hybrid lock; display is left to the caller.
        /// </summary>
        private List<StockElement> GetStockElementUpdates(PriceUpdateL1 update)
        {
            var elementList = new List<StockElement>();

            lock (m_hybridLookup)
            {
                List<StockElement> stockList;
                if (m_hybridLookup.TryGetValue(update.Symbol, out stockList) && stockList != null)
                {
                    foreach (StockElement stockElement in stockList)
                    {
                        // Once disposal has begun every row is skipped, so the list comes back
                        // empty.
                        if (Disposing)
                            continue;

                        // The row's current instrument symbol must still match the update. A row
                        // that has switched instrument is skipped even if it is still listed under
                        // the old key.
                        if (stockElement == null || stockElement.Instrument == null || stockElement.Instrument.Symbol != update.Symbol)
                            continue;
                        
                        // The update is stored on the row for the later DisplayPrices call.
                        stockElement.PriceUpdate = update;
                        elementList.Add(stockElement);
                    }
                }
            }
            return elementList;
        }

        /// <summary>
        /// Displays a list of rows on the UI thread, re-posting itself when called from another
        /// thread.
        /// </summary>
        private void RenderUpdates(List<StockElement> elementList)
        {
            // Prices arrive on worker threads, so rendering is marshalled to the UI thread.
            if (InvokeRequired)
            {
                // BeginInvoke does not wait, so the calling thread returns at once; each caller
                // builds a fresh list, so nothing else changes it in the meantime.
                BeginInvoke(new SingleParamDelegate<List<StockElement>>(RenderUpdates), new object[] { elementList });
            }
            else
            {
                // Layout is suspended so a batch of rows repaints once instead of once per row.
                gridBasketControl.SuspendLayout();
                foreach (StockElement element in elementList)
                {
                    // Each row paints from the PriceUpdate assigned in GetStockElementUpdates.
                    element.DisplayPrices();
                }
                gridBasketControl.ResumeLayout();
            }
        }

        /// <summary>
        /// Pushes a new instrument definition to every row committed with that symbol. Updates of
        /// any other IUpdate type are ignored, and a symbol with no committed rows changes nothing.
        /// </summary>
        private void _instrumentHandler_InstrumentUpdateEvent(IUpdate update)
        {
            if (!(update is InstrumentDefinitionUpdate))
                return;

            var idUpdate = (InstrumentDefinitionUpdate)update;

            lock (m_elementLookup)
            {
                List<StockElement> elementList;
                // Keys are upper-cased with the invariant culture, the same as AddLookupElement's
                // callers and DeleteLookupElement, so symbols typed in any case find their rows.
                if (!m_elementLookup.TryGetValue(idUpdate.Instrument.Symbol.ToUpper(CultureInfo.InvariantCulture), out elementList) || elementList == null)
                    return;

                // Every matching row receives the same instrument object, under the element lookup
                // lock.
                foreach (StockElement element in elementList)
                    element.Instrument = idUpdate.Instrument;
            }          
        }

        #endregion

        /// <summary>
        /// Cleanup order: the scale-factor handler and unsubscribe timer are stopped first, the
        /// hybrid lookup is emptied so price batches find no rows, every committed row is stopped,
        /// and only then are the price handler, instrument handler, account manager and launcher
        /// disposed. With disposing false only the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Dispose runs its cleanup only once.
            if (m_disposed)
                return;

            if (disposing)
            {
                ScaleFactorService.Instance.ScaleFactorCacheUpdated -= Instance_ScaleFactorCacheUpdated;

                // The timer is disabled so no further tick suspends or walks rows.
                if (_unsubscribeTimer != null)
                {
                    _unsubscribeTimer.Enabled = false;
                    _unsubscribeTimer = null;
                }

                lock (m_hybridLookup)
                {
                    m_hybridLookup.Clear();
                }

                lock (m_elementLookup)
                {
                    foreach (var list in m_elementLookup.Values)
                    {
                        foreach (var m in list)
                        {
                            // A failing Stop is logged so the remaining rows are still stopped.
                            try
                            {
                                m.Stop();
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError("WLP:", ex);
                            }
                        }
                    }   
                }

                if (_priceHandler != null)
                {
                    _priceHandler.Dispose();
                    _priceHandler = null;
                }

                if (_instrumentHandler != null)
                {
                    // Instruments are cleared before the handler is disposed.
                    _instrumentHandler.ClearInstruments();
                    _instrumentHandler.Dispose();
                    _instrumentHandler = null;
                }

                if (_accountManager != null)
                {
                    _accountManager.Dispose();
                    _accountManager = null;
                }

                if (_launcher != null)
                {
                    _launcher.Dispose();
                    _launcher = null;
                }

                // components holds the context menu, which InitializeComponent created with it as
                // container.
                if (components != null)
                    components.Dispose();

                m_disposed = true;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds one chooser item for each column whose Tag is set. Only pricing columns receive a
        /// BasketColumnDetails tag in SetGridStyle, just before this runs, so Symbol and the
        /// trading columns never appear. An empty title falls back to the field name, so the
        /// TickChart and ReutersNews items show their field names.
        /// </summary>
        private void ConfigureColumnsMenu()
        {
            miSelectColumns.Name = "miSelectColumns";
            miSelectColumns.Size = new Size(164, 22);
            miSelectColumns.Text = _translator.GetWord("WLP_miSelectColumns");
            miSelectColumns.DropDownOpening += miSelectColumns_DropDownOpening;
            miSelectColumns.DropDownItemClicked += miSelectColumns_DropDownItemClicked;
            foreach (Column col in gridBasketControl.Columns)
            {
                if (col.Tag != null)
                {
                    var menuItem = new ToolStripMenuItem();
                    menuItem.Text = string.IsNullOrEmpty(col.Title) ? col.FieldName : col.Title;
                    menuItem.Tag = col;
                    miSelectColumns.DropDownItems.Add(menuItem);
                }
            }
        }

        #region Grid styling
        /// <summary>
        /// Runs once from Init after InitializeComponent. It sets editing and error behaviour,
        /// builds the combo box and button editors, right-aligns numeric columns, tags pricing
        /// columns, fills the column chooser and sizes the trading columns. The outer BeginInit
        /// here is closed by the EndInit near the end.
        /// </summary>
        private void SetGridStyle()
        {
            gridBasketControl.BeginInit();
            SuspendLayout();
            gridBasketControl.SetGridStyle();
            gridBasketControl.BorderStyle = BorderStyle.None;
            ResumeLayout();

            gridBasketControl.AllowDrop = true;
            // Drops are allowed on the template's Symbol cells as well as on the grid; DisableDrop
            // turns both off together with the side margin.
            gridBasketControl.DataRowTemplate.Cells["Symbol"].AllowDrop = true;

            // by default single click edit is on
            gridBasketControl.SingleClickEdit = true;

            // Starts from the default error behaviour before the two flags below are removed.
            gridBasketControl.ErrorBehaviors = ErrorBehaviors.Default;
            // Validation after field and row edits is switched off, so incomplete order rows can
            // still be committed.
            gridBasketControl.ErrorBehaviors &= ~ErrorBehaviors.ValidateFieldAfterEdit;
            gridBasketControl.ErrorBehaviors &= ~ErrorBehaviors.ValidateRowAfterEdit;

            // The insertion Symbol cell swaps the screen colours: fore colour as background, back
            // colour as text.
            insertionRow1.Cells["Symbol"].BackColor = L2ScreenColours.L2ForeColor;
            insertionRow1.Cells["Symbol"].ForeColor = L2ScreenColours.L2BackColor;

            // Every attempt to leave the insertion Symbol editor is checked against the row cap.
            insertionRow1.Cells["Symbol"].LeavingEdit += InsertionRow_LeavingEdit;

            #region Configure Venue drop down
            var comboBoxEditor = new ComboBoxEditor();

            // The venue editor has a single string column, Venue, sorted descending.
            comboBoxEditor.Columns.Add(new ColumnInfo("Venue", typeof(string), 0, ColumnSortDirection.Descending));

            comboBoxEditor.TemplateControl.DropDownControl.ForeColor = L2ScreenColours.L2ForeColor;
            comboBoxEditor.TemplateControl.DropDownControl.BackColor = L2ScreenColours.L2BackColor;

            comboBoxEditor.TemplateControl.DropDownControl.ScrollBars = GridScrollBars.Automatic;

            // The venue drop-down is five rows tall.
            int h = gridBasketControl.Font.Height * 5;

            // The drop-down takes the Venue column's width at the moment this runs.
            comboBoxEditor.TemplateControl.DropDownSize = new Size(gridBasketControl.Columns["Venue"].Width, h);
            gridBasketControl.Columns["Venue"].CellEditorManager = comboBoxEditor;
            gridBasketControl.Columns["Venue"].HorizontalAlignment = HorizontalAlignment.Left;
            // The venue selection handler is attached only while the editor is active and removed
            // on deactivation, so the shared combo control never carries it twice.
            gridBasketControl.Columns["Venue"].CellEditorManager.ActivatingControl += VenueCellEditorManager_ActivatingControl;
            gridBasketControl.Columns["Venue"].CellEditorManager.DeactivatingControl += VenueCellEditorManager_DeactivatingControl;
            #endregion

            #region Configure Buy/Sell combo box

            // The drop-down is sized to its items plus one row.
            h = gridBasketControl.Font.Height * (gridBasketControl.BuySellComboBoxEditor.Items.Count + 1);

            // The Buy/Sell editor comes ready-made from the grid; only its size and alignment are
            // set here. For example, with two items and a 14 px font height the drop-down is 42 px
            // tall.
            gridBasketControl.BuySellComboBoxEditor.TemplateControl.DropDownSize = new Size(gridBasketControl.Columns["Side"].Width, h);
            gridBasketControl.Columns["Side"].CellEditorManager = gridBasketControl.BuySellComboBoxEditor;
            gridBasketControl.Columns["Side"].HorizontalAlignment = HorizontalAlignment.Center;
            #endregion
            #region Configure OrderType drop down

            comboBoxEditor = new ComboBoxEditor();
            comboBoxEditor.Columns.Add(new ColumnInfo("OrderType", typeof(string)));
            // Order type items are translated words, and OrderTypeColumnEditor_GettingControlValue
            // compares cell values against translated words the same way.
            comboBoxEditor.Items.Add(_translator.GetWord("Limit"));
            comboBoxEditor.Items.Add(_translator.GetWord("Limit (FX)"));

            comboBoxEditor.TemplateControl.DropDownControl.ForeColor = L2ScreenColours.L2ForeColor;
            comboBoxEditor.TemplateControl.DropDownControl.BackColor = L2ScreenColours.L2BackColor;

            comboBoxEditor.TemplateControl.DropDownControl.ScrollBars = GridScrollBars.Automatic;

            h = gridBasketControl.Font.Height * 5;

            comboBoxEditor.TemplateControl.DropDownSize = new Size(gridBasketControl.Columns["OrderType"].Width, h);
            gridBasketControl.Columns["OrderType"].CellEditorManager = comboBoxEditor;
            gridBasketControl.Columns["OrderType"].HorizontalAlignment = HorizontalAlignment.Left;

            // Quantity keeps the column's existing editor; only its GettingControlValue event is
            // hooked.
            gridBasketControl.Columns["Quantity"].CellEditorManager.GettingControlValue += QuantityColumnEditor_GettingControlValue;
            gridBasketControl.Columns["OrderType"].CellEditorManager.GettingControlValue += OrderTypeColumnEditor_GettingControlValue;

            #endregion
            #region Configure Valid drop down

            comboBoxEditor = new ComboBoxEditor();

            // Free text is allowed, so Valid can hold text other than the listed item.
            comboBoxEditor.TemplateControl.AllowFreeText = true;

            comboBoxEditor.TemplateControl.DropDownControl.ForeColor = L2ScreenColours.L2ForeColor;
            comboBoxEditor.TemplateControl.DropDownControl.BackColor = L2ScreenColours.L2BackColor;

            comboBoxEditor.Columns.Add(new ColumnInfo("Valid", typeof(string)));
            comboBoxEditor.Items.Add(_translator.GetWord("Day"));

            comboBoxEditor.TemplateControl.DropDownControl.ScrollBars = GridScrollBars.Automatic;

            // One item gives a drop-down two font heights tall.
            h = gridBasketControl.Font.Height * (comboBoxEditor.Items.Count + 1);

            comboBoxEditor.TemplateControl.DropDownSize = new Size(gridBasketControl.Columns["Valid"].Width, h);
            gridBasketControl.Columns["Valid"].CellEditorManager = comboBoxEditor;
            gridBasketControl.Columns["Valid"].HorizontalAlignment = HorizontalAlignment.Left;
            #endregion

            // All numeric price and volume columns are right-aligned.
            gridBasketControl.Columns["Quantity"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["PriceLevel"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["Bid"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["Ask"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["BidVol"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["AskVol"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["Last"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["Net"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["Change"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["CumVol"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["ClosePrice"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["OpenPrice"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["TradeHigh"].HorizontalAlignment = HorizontalAlignment.Right;
            gridBasketControl.Columns["TradeLow"].HorizontalAlignment = HorizontalAlignment.Right;
            #region TradeButton Columns

            // setting up cell editor and viewer managers
            var buttonControl = new GraphicsButton
            {
                LabelText = Resources.SEND,
                MinimumSize = new Size(0,0),
                Normal = Resources.TradeButton,
                Highlit = Resources.TradeButton,
                Depressed = Resources.TradeButton,
                DrawFocusRectangle = false,
                LabelColor = L2ScreenColours.L2ForeColor
            };

            // A second, identical button is built because the editor manager and the viewer
            // manager below each take their own control.
            var buttonControl2 = new GraphicsButton
            {
                LabelText = Resources.SEND,
                MinimumSize = new Size(0,0),
                Normal = Resources.TradeButton,
                Highlit = Resources.TradeButton,
                Depressed = Resources.TradeButton,
                DrawFocusRectangle = false,
                LabelColor = L2ScreenColours.L2ForeColor
            };

            // A nested BeginInit/EndInit pair wraps the viewer assignment, inside the outer pair
            // opened at the start of the method.
            gridBasketControl.BeginInit();
            // One shared L2CellViewerManager goes on every column first; TradeButtons, TickChart
            // and ReutersNews then replace it with their own button viewers, so this loop must
            // stay ahead of those assignments.
            var cellViewerManager = new L2CellViewerManager();

            foreach (Column col in gridBasketControl.Columns)
            {
                col.CellViewerManager = cellViewerManager;
            }
            
            gridBasketControl.EndInit();

            // Trade buttons are bound to the cell's Tag; the send action is attached only while
            // the editor control is active.
            gridBasketControl.Columns["TradeButtons"].CellEditorManager = new CellEditorManager(buttonControl, "Tag", true, true);

            gridBasketControl.Columns["TradeButtons"].CellViewerManager = new CellViewerManager(buttonControl2, "Tag");

            // Viewer painting sets the button's state and can raise ValidTradeCreated; editor
            // painting only sets state.
            gridBasketControl.Columns["TradeButtons"].CellViewerManager.SettingControlAppearance += TradeButtonsCellViewer_SettingControlAppearance;
            gridBasketControl.Columns["TradeButtons"].CellEditorManager.SettingControlAppearance += TradeButtonsCellEditor_SettingControlAppearance;

            gridBasketControl.Columns["TradeButtons"].CellEditorManager.ActivatingControl += TradeButtonsCellEditor_ActivatingControl;
            gridBasketControl.Columns["TradeButtons"].CellEditorManager.DeactivatingControl += TradeButtonsCellEditor_DeactivatingControl;

            gridBasketControl.Columns["TradeButtons"].BackColor = L2ScreenColours.L2BackColor;
            #endregion

            // Tick chart and news buttons are 14 px square and draw only images; the ButtonCell
            // appearance handlers swap in disabled images per row.
            var tickChartButton = new GraphicsButton
            {
                LabelColor = L2ScreenColours.L2ForeColor,
                Size = new Size(14, 14),
                MinimumSize = new Size(0,0),
                Margin = new Padding(1),
                Normal = Resources.TickChartButton,
                Highlit = Resources.TickChartButton,
                Depressed = Resources.TickChartButton,
                DrawFocusRectangle = false,
                BackColor = Color.Transparent
            };

            var tickChartButton2 = new GraphicsButton
            {
                LabelColor = L2ScreenColours.L2ForeColor,
                Size = new Size(14, 14),
                MinimumSize = new Size(0,0),
                Margin = new Padding(1),
                Normal = Resources.TickChartButton,
                Highlit = Resources.TickChartButton,
                Depressed = Resources.TickChartButton,
                DrawFocusRectangle = false,
                BackColor = Color.Transparent
            };

            // Same editor and viewer split as the trade buttons, with the launch handler attached
            // only while the editor is active.
            gridBasketControl.Columns["TickChart"].CellEditorManager = new CellEditorManager(tickChartButton, "Tag", true, true);
            gridBasketControl.Columns["TickChart"].CellViewerManager = new CellViewerManager(tickChartButton2, "Tag");

            gridBasketControl.Columns["TickChart"].CellViewerManager.SettingControlAppearance += ButtonCellViewerManager_SettingControlAppearance;
            gridBasketControl.Columns["TickChart"].CellEditorManager.SettingControlAppearance += ButtonCellEditorManager_SettingControlAppearance;

            gridBasketControl.Columns["TickChart"].CellEditorManager.ActivatingControl += TickChartCellEditorManager_ActivatingControl;
            gridBasketControl.Columns["TickChart"].CellEditorManager.DeactivatingControl += TickChartCellEditorManager_DeactivatingControl;

            // The news button differs from the tick chart button only in its images and white
            // background.
            var reutersNewsButton = new GraphicsButton
            {
                LabelColor = L2ScreenColours.L2ForeColor,
                Size = new Size(14, 14),
                MinimumSize = new Size(0,0),
                Normal = CommonResources.Reuters_Button,
                Highlit = CommonResources.Reuters_Button,
                Depressed = CommonResources.Reuters_Button,
                DrawFocusRectangle = false,
                BackColor = Color.White
            };

            var reutersNewsButton2 = new GraphicsButton
            {
                LabelColor = L2ScreenColours.L2ForeColor,
                Size = new Size(14, 14),
                MinimumSize = new Size(0,0),
                Normal = CommonResources.Reuters_Button,
                Highlit = CommonResources.Reuters_Button,
                Depressed = CommonResources.Reuters_Button,
                DrawFocusRectangle = false,
                BackColor = Color.White
            };

            gridBasketControl.Columns["ReutersNews"].CellEditorManager = new CellEditorManager(reutersNewsButton, "Tag", true, true);
            gridBasketControl.Columns["ReutersNews"].CellViewerManager = new CellViewerManager(reutersNewsButton2, "Tag");

            gridBasketControl.Columns["ReutersNews"].CellViewerManager.SettingControlAppearance += ButtonCellViewerManager_SettingControlAppearance;
            gridBasketControl.Columns["ReutersNews"].CellEditorManager.SettingControlAppearance += ButtonCellEditorManager_SettingControlAppearance;

            gridBasketControl.Columns["ReutersNews"].CellEditorManager.ActivatingControl += ReutersNewsCellEditorManager_ActivatingControl;
            gridBasketControl.Columns["ReutersNews"].CellEditorManager.DeactivatingControl += ReutersNewsCellEditorManager_DeactivatingControl;

            #region Configure right-click columns menu

            // Moving Symbol or any trading column triggers the reorder in
            // TradeColumn_VisibleIndexChanged.
            gridBasketControl.Columns["Symbol"].VisibleIndexChanged += TradeColumn_VisibleIndexChanged;
            gridBasketControl.Columns["Quantity"].VisibleIndexChanged += TradeColumn_VisibleIndexChanged;
            gridBasketControl.Columns["PriceLevel"].VisibleIndexChanged += TradeColumn_VisibleIndexChanged;
            gridBasketControl.Columns["Side"].VisibleIndexChanged += TradeColumn_VisibleIndexChanged;
            gridBasketControl.Columns["OrderType"].VisibleIndexChanged += TradeColumn_VisibleIndexChanged;
            gridBasketControl.Columns["Valid"].VisibleIndexChanged += TradeColumn_VisibleIndexChanged;
            gridBasketControl.Columns["Account"].VisibleIndexChanged += TradeColumn_VisibleIndexChanged;
            gridBasketControl.Columns["TradeButtons"].VisibleIndexChanged += TradeColumn_VisibleIndexChanged;

            // A non-null Tag marks a pricing column; ConfigureColumnsMenu,
            // gridBasketControl_KeyDown and gridBasketControl_CurrentCellChanged all test it. The
            // flag decides whether zero shows: StockName, Period, Net and Change display 0, while
            // the price and volume columns leave it blank.
            gridBasketControl.Columns["StockName"].Tag = new BasketColumnDetails(Pricing.Fields.StockName, true);
            gridBasketControl.Columns["Period"].Tag = new BasketColumnDetails(Pricing.Fields.Period, true);
            gridBasketControl.Columns["Bid"].Tag = new BasketColumnDetails(Pricing.Fields.Bid, false);
            gridBasketControl.Columns["Ask"].Tag = new BasketColumnDetails(Pricing.Fields.Ask, false);
            gridBasketControl.Columns["BidVol"].Tag = new BasketColumnDetails(Pricing.Fields.BidVol, false);
            gridBasketControl.Columns["AskVol"].Tag = new BasketColumnDetails(Pricing.Fields.AskVol, false);
            gridBasketControl.Columns["Last"].Tag = new BasketColumnDetails(Pricing.Fields.Last, false);
            gridBasketControl.Columns["Net"].Tag = new BasketColumnDetails(Pricing.Fields.Net, true);
            gridBasketControl.Columns["Change"].Tag = new BasketColumnDetails(Pricing.Fields.Change, true);
            gridBasketControl.Columns["CumVol"].Tag = new BasketColumnDetails(Pricing.Fields.CumVol, false);
            gridBasketControl.Columns["ClosePrice"].Tag = new BasketColumnDetails(Pricing.Fields.ClosePrice, false);
            gridBasketControl.Columns["OpenPrice"].Tag = new BasketColumnDetails(Pricing.Fields.OpenPrice, false);
            gridBasketControl.Columns["TradeHigh"].Tag = new BasketColumnDetails(Pricing.Fields.TradeHigh, false);
            gridBasketControl.Columns["TradeLow"].Tag = new BasketColumnDetails(Pricing.Fields.TradeLow, false);
            gridBasketControl.Columns["TickChart"].Tag = new BasketColumnDetails(Pricing.Fields.ReutersNews, false);
            gridBasketControl.Columns["ReutersNews"].Tag = new BasketColumnDetails(Pricing.Fields.ReutersNews, false);

            // Runs after the tags above are set, since it lists only tagged columns.
            ConfigureColumnsMenu();
            #endregion
            // Closes the BeginInit opened at the start of the method.
            gridBasketControl.EndInit();
            // Trading column widths are set last, once every editor is in place.
            SizeColumns();
        }
        #endregion

        private void VenueCellEditorManager_DeactivatingControl(object sender, CellEditorEventArgs e)
        {
            var box = e.Control as WinComboBox;
            if (box != null)
            {
                box.SelectedIndexChanged -= combo_SelectedIndexChanged;
            }
        }

        private void VenueCellEditorManager_ActivatingControl(object sender, CellEditorEventArgs e)
        {
            var box = e.Control as WinComboBox;
            if (box != null)
            {
                box.SelectedIndexChanged += combo_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Takes the chosen venue from the combo's SelectedValue and passes it to the row holding
        /// the current cell.
        /// </summary>
        private void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            string exch = ((WinComboBox)sender).SelectedValue.ToString();
            var element = gridBasketControl.CurrentCell.ParentRow as StockElement;
            element.ChangeVenue(exch);
        }

        /// <summary>
        /// Sizes the order type, valid, venue and account columns through
        /// TradeControl.SetColumnWidth; it runs at the end of SetGridStyle and again on every
        /// current-cell change.
        /// </summary>
        private void SizeColumns()
        {
            TradeControl.SetColumnWidth(gridBasketControl.Columns["OrderType"]);
            TradeControl.SetColumnWidth(gridBasketControl.Columns["Valid"]);
            TradeControl.SetColumnWidth(gridBasketControl.Columns["Venue"]);
            TradeControl.SetColumnWidth(gridBasketControl.Columns["Account"]);
        }

        /// <summary>
        /// The shared editor button gets the click handler only while active and loses it on
        /// deactivation, so one click launches once.
        /// </summary>
        private void TickChartCellEditorManager_ActivatingControl(object sender, CellEditorEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null)
                return;

            button.Click += TickChartButton_Click;
        }
        private void TickChartCellEditorManager_DeactivatingControl(object sender, CellEditorEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null)
                return;

            button.Click -= TickChartButton_Click;
        }

        /// <summary>
        /// The button control is shared by all rows, so the row is found from the mouse position.
        /// The chart opens for the parent instrument that SORLookup.SymbolObjectToParentInstrument
        /// derives from the row's instrument; a click off a data cell, or on a row with no
        /// instrument, does nothing.
        /// </summary>
        private void TickChartButton_Click(object sender, EventArgs e)
        {
            Point location = gridBasketControl.PointToClient(Control.MousePosition);
            VisualGridElement cell = gridBasketControl.GetVisualGridElementAtPoint(location);
            var dataCell = cell as DataCell;

            if (dataCell != null)
            {
                var element = dataCell.ParentRow as StockElement;
                if (element != null && element.Instrument != null)
                {
                    _launcher.LaunchTickChart(SORLookup.SymbolObjectToParentInstrument(element.Instrument).Symbol);
                }
            }
        }

        private void ReutersNewsCellEditorManager_ActivatingControl(object sender, CellEditorEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null)
                return;

            button.Click += ReutersNewsButton_Click;
        }

        private void ReutersNewsCellEditorManager_DeactivatingControl(object sender, CellEditorEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null)
                return;

            button.Click -= ReutersNewsButton_Click;
        }
        
        /// <summary>
        /// Same row lookup as the tick chart click, passing the parent instrument to
        /// CommonCommands.ShowReutersNews.
        /// </summary>
        private void ReutersNewsButton_Click(object sender, EventArgs e)
        {
            Point location = gridBasketControl.PointToClient(Control.MousePosition);
            VisualGridElement cell = gridBasketControl.GetVisualGridElementAtPoint(location);
            var dataCell = cell as DataCell;

            if (dataCell != null)
            {
                var element = dataCell.ParentRow as StockElement;
                if (element != null && element.Instrument != null)
                {
                    CommonCommands.ShowReutersNews(SORLookup.SymbolObjectToParentInstrument(element.Instrument));
                }
            }
        }
        
        /// <summary>
        /// Picks the enabled or disabled image for a TickChart or ReutersNews cell; any other field
        /// gives null.
        /// </summary>
        private static Bitmap GetCellImage(Cell cell, bool enabled)
        {
            string field = cell.FieldName;

            switch (field)
            {
                case "TickChart":
                    return enabled ? Resources.TickChartButton : Resources.TickChartDisabled;
                case "ReutersNews":
                    if (enabled)
                    {
                        return CommonResources.Reuters_Button;
                    }
                    return CommonResources.Reuters_Button_Disabled;
            }
            return null;
        }

        /// <summary>
        /// Styles the active launch button per row: enabled comes from the row's CanLaunchTickChart
        /// or CanLaunchReutersNews, the image from GetCellImage. A cell of another field, or a row
        /// that is not a StockElement, ends up disabled.
        /// </summary>
        private void ButtonCellEditorManager_SettingControlAppearance(object sender, CellEditorEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null)
                return;


            bool enabled = false;
            var element = e.Cell.ParentRow as StockElement;

            if (e.Cell.FieldName == "TickChart")
            {
                enabled = element != null && element.CanLaunchTickChart();
            }
            else if (e.Cell.FieldName == "ReutersNews")
            {
                enabled = element != null && element.CanLaunchReutersNews();
            }

            Bitmap image = GetCellImage(e.Cell, enabled);
            
            button.Enabled = enabled;

            // All three states share one image, so the button looks the same normal, hovered and
            // pressed.
            button.Normal = button.Highlit = button.Depressed = image;

        }

        /// <summary>
        /// Viewer counterpart of the editor handler above, applied when cells are painted without
        /// an active editor.
        /// </summary>
        private void ButtonCellViewerManager_SettingControlAppearance(object sender, CellViewerEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null)
                return;
            bool enabled = false;
            var element = e.Cell.ParentRow as StockElement;

            if (e.Cell.FieldName == "TickChart")
            {
                enabled = element != null && element.CanLaunchTickChart();
            }
            else if (e.Cell.FieldName == "ReutersNews")
            {
                enabled = element != null && element.CanLaunchReutersNews();
            }

            Bitmap image = GetCellImage(e.Cell, enabled);
            
            button.Enabled = enabled;

            button.Normal = button.Highlit = button.Depressed = image;

        }

        /// <summary>
        /// Adjusts PriceLevel on the same row from the order type chosen in the editor, comparing
        /// against translated words as the editor items were added.
        /// </summary>
        private void OrderTypeColumnEditor_GettingControlValue(object sender, GettingEditorControlValueEventArgs e)
        {
            if (e.CellValue == null)
                return;

            // Editor events can arrive off the UI thread, so the handler re-posts itself to the UI
            // thread before touching cells.
            if (InvokeRequired)
            {
                BeginInvoke(new TwoParamsDelegate<object, GettingEditorControlValueEventArgs>(OrderTypeColumnEditor_GettingControlValue), new object[] { sender, e });
            }
            else
            {
                var orderTypeStr = e.CellValue.ToString();
                // PriceLevel is read as a nullable double; an empty cell has no value, so the
                // Limit branch then leaves the price alone.
                var priceStr = (double?)e.Cell.ParentRow.Cells["PriceLevel"].Value;

                // A Limit order carrying a price of 0 has its price cleared so a real price has to
                // be entered. A Market order is given a price of 0.
                if (orderTypeStr == _translator.GetWord("Limit") && priceStr.HasValue && priceStr.Value == 0)
                {
                    e.Cell.ParentRow.Cells["PriceLevel"].Value = null;
                }
                else if (orderTypeStr == _translator.GetWord("Market"))
                {
                    e.Cell.ParentRow.Cells["PriceLevel"].Value = 0.0;
                }
            }
        }

        /// <summary>
        /// Reads the typed quantity as it leaves the editor and sets Side from its sign; assigning
        /// e.CellValue replaces the value taken from the editor.
        /// </summary>
        private void QuantityColumnEditor_GettingControlValue(object sender, GettingEditorControlValueEventArgs e)
        {
            if (e.CellValue == null)
                return;

            long val;
            if (!long.TryParse(e.CellValue.ToString(), out val))
                val = 0;

            // For example, typing 300 on a row with no side gives BUY in the buy colour, while
            // typing 300 when SELL is already chosen keeps SELL.
            if (val > 0)
            {
                if (e.Cell.ParentRow.Cells["Side"].Value == null)
                {
                    e.Cell.ParentRow.Cells["Side"].Value = Resources.BUY;
                    e.Cell.ParentRow.Cells["Side"].BackColor = L2TradeColours.Buy;
                }
            }
            else if (val < 0)
            {
                // A negative quantity is read as a sell. For example, -300 becomes 300 with the
                // side set to SELL. A positive quantity sets BUY only when no side is chosen yet.
                // Zero or non-numeric input leaves the side unchanged.
                e.CellValue = -val;
                e.Cell.ParentRow.Cells["Side"].Value = Resources.SELL;
                e.Cell.ParentRow.Cells["Side"].BackColor = L2TradeColours.Sell;
            }
        }

        /// <summary>
        /// Attaches the send action to the shared editor button for as long as it is active.
        /// </summary>
        private void TradeButtonsCellEditor_ActivatingControl(object sender, CellEditorEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null)
                return;

            button.Click += TradeButton_Click;
        }

        private void TradeButtonsCellEditor_DeactivatingControl(object sender, CellEditorEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null)
                return;

            button.Click -= TradeButton_Click;
        }

        private void TradeButton_Click(object sender, EventArgs e)
        {
            // Button controls are shared by every row, so the clicked row is found from the mouse
            // position.
            Point location = gridBasketControl.PointToClient(Control.MousePosition);
            VisualGridElement cell = gridBasketControl.GetVisualGridElementAtPoint(location);
            var dataCell = cell as DataCell;
            bool allOTC = true;

            if (dataCell != null)
            {
                // A one-row array keeps the same loop and ExecuteTrade call as a multi-row send.
                CellRow[] rows = { dataCell.ParentRow };
                foreach (var row in rows)
                {
                    var element = row as StockElement;
                    if (element != null && element.L2OrderFix != null && !InstrumentDefinitionClass.IsTest(element.Instrument))
                    {
                        // The row counts as OTC unless it has an order and its instrument is not a
                        // test instrument by IsTest.
                        allOTC = false;
                        break;
                    }
                }

                // The row is sent when the session is MiFID II compliant, or when the row counts
                // as OTC.
                if (_mainSession.IsMifid2Compliant || allOTC)
                    ExecuteTrade(rows);
            }
        }
        /// <summary>
        /// Runs each time a trade button cell is painted, so TradeCreated re-evaluates
        /// ValidTradeCreated on every repaint of the column.
        /// </summary>
        private void TradeButtonsCellViewer_SettingControlAppearance(object sender, CellViewerEventArgs e)
        {

            SetButtonsState(e.Control, e.Cell);
            var button = e.Control as GraphicsButton;

            if (button != null)
            {
                TradeCreated(button);
            }
        }

        /// <summary>
        /// The editor path sets state only and never raises ValidTradeCreated.
        /// </summary>
        private void TradeButtonsCellEditor_SettingControlAppearance(object sender, CellEditorEventArgs e)
        {
            SetButtonsState(e.Control, e.Cell);
        }

        /// <summary>
        /// Shared by viewer and editor painting. IsTradeValid is asked only for tradable rows,
        /// since it rebuilds the row's order each time.
        /// </summary>
        private void SetButtonsState(Control control, Cell cell)
        {
            var tradeButton = control as GraphicsButton;
            if (tradeButton == null)
                return;

            var element = cell.ParentRow as StockElement;
            bool enabled = false;
            bool tradeValid = false;

            if (element != null)
            {
                enabled = IsTradable(element);

                if(enabled)
                    tradeValid = IsTradeValid(cell.ParentRow);
            }

            // The send button is enabled only for a tradable row whose trade validates. A row that
            // is not tradable also shows the UNAVAILABLE label.
            tradeButton.Enabled = enabled && tradeValid;
            tradeButton.Icon = tradeButton.Enabled == true ? Resources.iconSend : null;
            tradeButton.LabelText = enabled ? Resources.SEND : Resources.UNAVAILABLE;
        }

        /// <summary>
        /// _validOrder latches on the first enabled trade button and raises ValidTradeCreated(true)
        /// once. The false event is raised only when a disabled button is painted and no row in the
        /// grid validates. _validOrder is reset only through ValidOrder.
        /// </summary>
        private void TradeCreated(GraphicsButton button)
        {
            // For example, the first enabled button painted raises true and latches, and later
            // enabled buttons raise nothing; each repaint of a disabled button while no row
            // validates raises false again.
            bool enabled = button.Enabled;
            if (!_validOrder && enabled)
            {
                _validOrder = true;
                FireValidTradeCreated(true);
            }
            else
            {
                if (!enabled && !ValidTradesInGrid())
                {
                    FireValidTradeCreated(false);
                }
            }
        }

        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe between test
        /// and call cannot leave a null to invoke.
        /// </summary>
        private void FireValidTradeCreated(bool valid)
        {
            var validTradeHandler = ValidTradeCreated;
            if (validTradeHandler != null)
            {
                validTradeHandler(valid);
            }
        }

        /// <summary>
        /// Scans rows that already carry an order and stops at the first one that validates. Unlike
        /// IsTradeValid it does not rebuild orders, so each order is judged as last built.
        /// </summary>
        private bool ValidTradesInGrid()
        {
            var valid = false;
            IEnumerable dataRows = gridBasketControl.DataRows;

            foreach (DataRow dataRow in dataRows)
            {
                var element = dataRow as StockElement;
                if (element != null && element.L2OrderFix != null && element.ValidateTrade())
                {
                    valid = true;
                    break;
                }
            }
            return valid;
        }

        /// <summary>
        /// A row fails if quantity, order type, valid, account or side is missing, if its trade
        /// does not validate, or if its instrument is not tradable; a row that is not a
        /// StockElement fails too.
        /// </summary>
        private static bool IsTradeValid(CellRow row)
        {
            var element = row as StockElement;
            if (element != null)
            {
                // The order is rebuilt from the current cell values before ValidateTrade, so
                // validation never sees stale order data.
                element.BuildDMAOrder();

                if (row.Cells["Quantity"].Value == null ||
                    row.Cells["OrderType"].Value == null ||
                    row.Cells["Valid"].Value == null ||
                    row.Cells["Account"].Value == null ||
                    row.Cells["Side"].Value == null ||
                    !element.ValidateTrade() ||
                    !IsTradable(element))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Side must equal the BUY or SELL resource string exactly; any other text fails.
            string side = row.Cells["Side"].Value.ToString();
            if (side != Resources.BUY && side != Resources.SELL)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends every selected row through ExecuteTrade, which keeps only rows whose order
        /// validates.
        /// </summary>
        public void ExecuteSelectedTrades()
        {
            ExecuteTrade(gridBasketControl.SelectedRows);
        }

        /// <summary>
        /// Sends every row in the grid the same way.
        /// </summary>
        public void ExecuteAllTrades()
        {
            ExecuteTrade(gridBasketControl.DataRows);
        }
             
        /// <summary>
        /// Collects the L2OrderFix of each row whose trade validates and shows them together in one
        /// FormTradeControl dialog. Calls from other threads are re-posted to the UI thread, and an
        /// exception while opening or running the dialog is logged, not rethrown.
        /// </summary>
        private void ExecuteTrade(IEnumerable rowList)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new SingleParamDelegate<IEnumerable>(ExecuteTrade), new object[] { rowList });
            }
            else
            {
                // Without trading permission no dialog is opened at all, even for valid rows.
                if (!TradingEnabled)
                {
                    MessageBox.Show(this, _translator.GetWord("WLP_TextNoPermissions "), Resources.MESSAGEBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                var orderList = new List<L2Order_Fix>();

                foreach (DataRow dataRow in rowList)
                {
                    var element = dataRow as StockElement;
                    // Rows with no order, or whose trade fails validation, are skipped without
                    // notice. The dialog opens only if at least one order remains.
                    if (element != null && element.L2OrderFix != null)
                    {
                        if (element.ValidateTrade())
                        {
                            orderList.Add(element.L2OrderFix);
                        }
                    }
                }

                if (orderList.Count > 0)
                {
                    try
                    {
                        // The dialog is modal and disposed on close; it receives the account
                        // manager, the collected orders, the type id, the current font size and
                        // the translator.
                        using (var form = new FormTradeControl(AccountManager, orderList, m_strTypeID, FontSize, _translator))
                        {
                            form.ShowDialog();
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log(LogLevel.Error, "Error opening FormTradeControl!", e);
                    }
                }
            }
        }
        
        /// <summary>
        /// Prepares the menu for the clicked spot. Off the data cells the L2 and launch items are
        /// disabled; on a row the selection's symbols are gathered for the L2 items and each launch
        /// item is enabled only if every selected row allows it.
        /// </summary>
        private void ContextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (DesignMode)
                return;

            Point location = gridBasketControl.PointToClient(Control.MousePosition);
            VisualGridElement cell = gridBasketControl.GetVisualGridElementAtPoint(location);
            var dataCell = cell as DataCell;
            
            // L2 items are enabled only when the menu opened over a data cell.
            m_ContextMenu.EnableOrDisableL2Items(dataCell != null);   

            // Symbols is rebuilt on every opening, so it never carries rows from an earlier click.
            m_ContextMenu.Symbols.Clear();
            bool canLaunchNews = false;
            bool launchable = false;
            bool canLaunchTickChart = false;

            if (dataCell != null)
            {
                canLaunchNews = true;
                canLaunchTickChart = true;
                launchable = true;

                // Right-clicking a row outside the selection replaces the selection with that row,
                // so menu actions apply to what was clicked.
                if (!dataCell.ParentRow.IsSelected)
                {
                    gridBasketControl.SelectedRows.Clear();
                    dataCell.ParentRow.IsSelected = true;
                }

                // The trade button cell is not made current, so the editor is not activated on it.
                if (dataCell.AccessibleName != "TradeButtons")
                {
                    gridBasketControl.CurrentCell = dataCell;
                }

                foreach (DataRow dataRow in gridBasketControl.SelectedRows)
                {
                    var stockElement = dataRow as StockElement;
                    if (stockElement != null)
                    {
                        // Each launch item is enabled only if every selected row supports it. A
                        // non-stock row disables all of them.
                        canLaunchNews = canLaunchNews && stockElement.CanLaunchReutersNews();
                        canLaunchTickChart = canLaunchTickChart && stockElement.CanLaunchTickChart();
                        launchable = launchable && (stockElement.Instrument != null);

                        if (stockElement.Instrument != null)
                        {
                            // The row's own Symbol text is preferred; the instrument's symbol is
                            // used when that text is empty.
                            m_ContextMenu.Symbols.Add(string.IsNullOrEmpty(stockElement.Symbol) ? stockElement.Instrument.Symbol : stockElement.Symbol);
                        }
                    }
                    else
                    {
                        canLaunchNews = false;
                        canLaunchTickChart = false;
                        launchable = false;
                    }
                }
            }

            m_ContextMenu.L2ContextMenuItems[L2ContextMenuItemIDs.OpenReutersNews].Enabled = canLaunchNews;
            m_ContextMenu.L2ContextMenuItems[L2ContextMenuItemIDs.OpenNews].Enabled = canLaunchNews;
            m_ContextMenu.L2ContextMenuItems[L2ContextMenuItemIDs.LaunchTickCharts].Enabled = canLaunchTickChart;
            m_ContextMenu.L2ContextMenuItems[L2ContextMenuItemIDs.OpenTriggers].Enabled = launchable;
            m_ContextMenu.L2ContextMenuItems[L2ContextMenuItemIDs.LaunchNewPriceLadder].Enabled = launchable;
            m_ContextMenu.L2ContextMenuItems[L2ContextMenuItemIDs.OpenClassicChart].Enabled = launchable;
            m_ContextMenu.L2ContextMenuItems[L2ContextMenuItemIDs.OpenCPView].Enabled = launchable;
            m_ContextMenu.L2ContextMenuItems[L2ContextMenuItemIDs.LaunchL3Book].Enabled = launchable;

            // Copy and Delete Selection need at least one selected row; Send Selection also needs
            // the trading columns shown.
            bool selectVisible = gridBasketControl.SelectedRows.Count > 0;

            miCopy.Enabled = selectVisible;
            miDeleteSelection.Enabled = selectVisible;
            miSendSelection.Enabled = selectVisible && ShowTradingColumns;

            // Delete Row and Send Row are hidden on every opening, whatever TradingEnabled set.
            miDeleteRow.Visible = miSendRow.Visible = false;
        }

        /// <summary>
        /// Dispatches on the clicked menu item; items not matched here do nothing in this handler.
        /// </summary>
        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (DesignMode)
                return;

            if (e.ClickedItem == miCopy)
            {
                Clipboard.SetDataObject(CreateDataObject());
            }
            else if (e.ClickedItem == miPaste)
            {
                // The menu is hidden before the paste, which can run a while and pumps messages
                // through Application.DoEvents.
                m_ContextMenu.Visible = false;
                buttonPaste_Click(sender, new EventArgs());
            }
            else if (e.ClickedItem == miSelectAll)
            {
                // The insertion row's edit is cancelled first so it is not left open while every
                // row is selected.
                if (insertionRow1.IsBeingEdited)
                {
                    insertionRow1.CancelEdit();
                }

                // cancel any edit in progress and select every row
                foreach (DataRow row in gridBasketControl.DataRows)
                {
                    if (row.IsBeingEdited)
                        row.CancelEdit();

                    row.IsSelected = true;
                }
            }
            else if (e.ClickedItem == miDeleteSelection)
            {
                DeleteSelection();
            }
            else if (e.ClickedItem == miDeleteAll)
            {
                DeleteAllRows();
            }
            else if (e.ClickedItem == miSendSelection)
            {
                // Without IsMifid2Compliant the click does nothing; with it, the menu is hidden
                // before the send dialog opens.
                if (_mainSession.IsMifid2Compliant)
                {
                    m_ContextMenu.Visible = false;
                    ExecuteSelectedTrades();
                }
            }
            else if (e.ClickedItem == miSendAll)
            {
                if (_mainSession.IsMifid2Compliant)
                {
                    m_ContextMenu.Visible = false;
                    ExecuteAllTrades();
                }
            }
        }

        private void miSelectColumns_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The Tag is the Column stored by ConfigureColumnsMenu. ExtendColumn then refits the
            // stock name column to the space the toggle freed or took.
            var col = (Column)e.ClickedItem.Tag;
            col.Visible = !col.Visible;
            ExtendColumn();
            // Clicking an item closes the menu. Reopening it is posted so it runs after the close,
            // letting several columns be toggled in a row.
            BeginInvoke(new SingleParamDelegate<Point>(miSelectColumns_Restart), new object[] { m_ContextMenu.Bounds.Location });
        }

        /// <summary>
        /// Re-shows the context menu at its old location and opens the column chooser again.
        /// </summary>
        private void miSelectColumns_Restart(Point oldLocation)
        {
            m_ContextMenu.Show(oldLocation);
            miSelectColumns.ShowDropDown();
        }

        /// <summary>
        /// Checkmarks are refreshed on each opening, so columns changed by
        /// SetOptionalColumnVisibles or an earlier toggle are shown correctly.
        /// </summary>
        private void miSelectColumns_DropDownOpening(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem menu in miSelectColumns.DropDownItems)
            {
                var col = (Column)menu.Tag;
                menu.Checked = col.Visible;
            }
        }        
        
        private void miFontSize_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            float newFontSize;

            // Font sizes come from the menu items' Tag strings, for example "8.25". A tag that
            // does not parse is ignored.
            if (float.TryParse(e.ClickedItem.Tag.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out newFontSize))
                FontSize = newFontSize;
        }
        
        /// <summary>
        /// Collects one symbol per stock row, the row's Symbol text if present, else its
        /// instrument's symbol, skipping rows with neither, and opens a trigger page named after
        /// this control.
        /// </summary>
        private void OpenTriggerPage(IEnumerable rowCollection)
        {

            var symbols = new List<string>();

            foreach (DataRow dataRow in rowCollection)
            {
                var stockElement = dataRow as StockElement;
                if (stockElement == null)
                    continue;

                if (!string.IsNullOrEmpty(stockElement.Symbol))
                {
                    symbols.Add(stockElement.Symbol);
                }
                else if (stockElement.Instrument != null && !string.IsNullOrEmpty(stockElement.Instrument.Symbol))
                {
                    symbols.Add(stockElement.Instrument.Symbol);
                }
            }

            _launcher.LaunchTriggerPage(symbols.ToArray(), Name);
        }

        /// <summary>
        /// Passes the grid's sorted data rows to OpenTriggerPage; nothing happens before the grid
        /// exists.
        /// </summary>
        public void CreateTriggerPage()
        {
            if (gridBasketControl != null)
            {
                OpenTriggerPage(gridBasketControl.GetSortedDataRows(true));
            }
        }

        /// <summary>
        /// Adds each row that has an instrument to a ticker launcher named after this control,
        /// passing the instrument's Symbol, SymbolSfx and Symbol again, then opens the ticker
        /// window once.
        /// </summary>
        private void OpenTickerControl(IEnumerable rowCollection)
        {
            var _tickerInterface = new TickerLauncher(Name);

            foreach (DataRow dataRow in rowCollection)
            {
                var stockElement = dataRow as StockElement;
                if (stockElement == null || stockElement.Instrument == null)
                    continue;

                _tickerInterface.AddStock(stockElement.Instrument.Symbol, stockElement.Instrument.SymbolSfx, stockElement.Instrument.Symbol);
            }

            _tickerInterface.OpenTickerWindow();
        }

        public void CreateTickerControl()
        {
            OpenTickerControl(gridBasketControl.DataRows);
        }

        private void DeleteSelection()
        {
            if (gridBasketControl.SelectedRows.Count == 0)
                return;

            if (insertionRow1.IsBeingEdited)
                insertionRow1.CancelEdit();

            // Each removal shrinks SelectedRows, so the loop always takes index 0 until the
            // selection is empty.
            while (gridBasketControl.SelectedRows.Count > 0)
            {
                var element = gridBasketControl.SelectedRows[0] as StockElement;
                DeleteDataRow(element);
            }

            // BasketUpdated fires once after all selected rows are gone, not per row; an empty
            // selection returns before it fires.
            FireBasketEvent(BasketUpdated);
        }

        public void DeleteAllRows()
        {
            if (insertionRow1.IsBeingEdited)
            {
                insertionRow1.CancelEdit();
            }

            // Selection is cleared before the rows. Clearing the lookup stops each row's element.
            gridBasketControl.SelectedRows.Clear();
            gridBasketControl.DataRows.Clear();
            DeleteAllLookupElements();
            FireBasketEvent(BasketCleared);
        }

        /// <summary>
        /// Invokes the delegate value passed in, so callers pass the event field at the moment of
        /// firing; null means no subscribers.
        /// </summary>
        private void FireBasketEvent(MethodInvoker handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Cancels any edit on the row, takes it out of the symbol lookup, which stops it, and
        /// removes it from the grid. Exceptions are logged and not rethrown.
        /// </summary>
        private void DeleteDataRow(StockElement element)
        {
            try
            {
                if (element != null)
                {
                    if (element.IsBeingEdited)
                        element.CancelEdit();

                    // The key comes from the row's Symbol; DeleteLookupElement upper-cases it to
                    // match the key used when the row was committed.
                    DeleteLookupElement(element.Symbol, element);
                }
                
                gridBasketControl.DataRows.Remove(element);
            }
            catch (Exception ex)
            {
                CALRIRIX.GeneralFunctionLibrary.Logger.Logger.LogError("WLP: ", ex);
            }
        }

        /// <summary>
        /// Exposes the grid's SortedColumns collection; SetSortedCoumn adds to the same collection.
        /// </summary>
        public SortedColumnList SortedCoumns
        {
            get { return gridBasketControl.SortedColumns; }
        }

        public void SetSortedCoumn(string column, bool ascending)
        {
            gridBasketControl.SortedColumns.Add(column, ascending);
        }

        /// <summary>
        /// Reads and sets the grid font size in points. Setting it raises FontChangedEvent, updates
        /// the trade button label fonts and rescales every column width.
        /// </summary>
        public float FontSize
        {
            get
            {
                return gridBasketControl.Font.SizeInPoints;
            }
            set
            {
                // The old size has to be read before the font is replaced, because the width
                // scaling below depends on it.
                var oldValue = gridBasketControl.Font.SizeInPoints;

                gridBasketControl.Font = new Font(gridBasketControl.Font.FontFamily, value);
                if (FontChangedEvent != null)
                {
                    FontChangedEvent(this, new FontChangedEventArgs(value));
                }

                // The editor template and the viewer control are separate buttons, so both receive
                // the new label font.
                GraphicsButton button = gridBasketControl.Columns["TradeButtons"].CellEditorManager.TemplateControl as GraphicsButton;
                if (button != null)
                    button.LabelFont = gridBasketControl.Font;

                button = gridBasketControl.Columns["TradeButtons"].CellViewerManager.Control as GraphicsButton;
                if (button != null)
                    button.LabelFont = gridBasketControl.Font;
                
                // Column widths grow with the square root of the font ratio, so text that doubles
                // in size does not double every width. For example, going from 8.25 to 16 pt gives
                // sqrt(1.94) ≈ 1.39, so a 70 px column becomes 97 px.
                double scale = Math.Sqrt(value / oldValue);

                foreach (Column column in gridBasketControl.Columns)
                {
                    double newWidth = scale * column.Width;
                    // A fixed-width column (MinWidth equal to MaxWidth, and not -1) has both
                    // bounds moved together. Any other column whose new width would fall below
                    // MinWidth keeps its current width. MaxWidth is raised only when the new width
                    // would exceed it.
                    if (column.MinWidth == column.MaxWidth && column.MinWidth != -1)
                    {
                        // For example, the fixed 50 px Side column at scale 1.39 becomes 69 px,
                        // with both bounds moved to 69.
                        column.MinWidth = column.MaxWidth = (int)(newWidth);
                    }
                    else if (newWidth >= column.MinWidth)
                    {
                        if (newWidth > column.MaxWidth && column.MaxWidth != -1)
                        {
                            column.MaxWidth = (int)(newWidth);
                        }
                    }
                    else
                    {
                        // For example, shrinking from 12 pt to 8.25 pt gives a scale of about
                        // 0.83, so the 200 px stock name column would become about 166 px, below
                        // its MinWidth of 200, and keeps 200.
                        continue;
                    }
                    column.Width = (int)(newWidth);
                }

                // Refreshes the row selector images for the new font size.
                gridBasketControl.UpdateRowSelectorPaneImageList();
            }
        }

        /// <summary>
        /// Shows or hides the send menu items and their separator. It does not show the trading
        /// columns by itself; ShowTradingColumns must be set after it, because that setter reads
        /// TradingEnabled.
        /// </summary>
        public bool TradingEnabled
        {
            get { return m_allowTrading; }
            set
            {
                m_allowTrading = value;
                miSendRow.Visible = value;
                miSendSelection.Visible = value;
                miSendAll.Visible = value;
                toolStripSeparator2.Visible = value;
            }
        }

        public bool ShowTradingColumns
        {
            // The getter reports the Quantity column only, which the setter always changes
            // together with the other trading columns.
            get { return ((GridElement)columnQuantity).Visible; }
            set
            {
                // Trading columns are shown only while trading is enabled, whatever value is
                // requested.
                bool visible = TradingEnabled && value;

                // Layout is suspended while the eight trading columns change visibility, then
                // ExtendColumn refits the stock name column.
                gridBasketControl.SuspendLayout();
                ((GridElement)columnQuantity).Visible = visible;
                ((GridElement)columnPriceLevel).Visible = visible;
                ((GridElement)columnVenue).Visible = visible;
                ((GridElement)columnSide).Visible = visible;
                ((GridElement)columnOrderType).Visible = visible;
                ((GridElement)columnValid).Visible = visible;
                ((GridElement)columnTradeButtons).Visible = visible;
                ((GridElement)columnAccount).Visible = visible;
                gridBasketControl.ResumeLayout();
                ExtendColumn();
                // The send items' enabled state follows the columns; TradingEnabled still decides
                // whether they are visible at all.
                miSendRow.Enabled = visible;
                miSendSelection.Enabled = visible;
                miSendAll.Enabled = visible;
            }
        }

        /// <summary>
        /// Sum of the seven trading column widths, without Venue. With the widths set in
        /// InitializeComponent this is 70 + 70 + 50 + 120 + 120 + 55 + 120 = 605 px.
        /// </summary>
        public int TradingColumnWidth
        {
            get
            {
                var width = 0;
                width += columnQuantity.Width;
                width += columnPriceLevel.Width;
                width += columnSide.Width;
                width += columnOrderType.Width;
                width += columnValid.Width;
                width += columnTradeButtons.Width;
                width += columnAccount.Width;
                return width;
            }
        }

        /// <summary>
        /// Lets the host reset the latch so the next enabled trade button raises
        /// ValidTradeCreated(true) again.
        /// </summary>
        public bool ValidOrder
        {
            get { return _validOrder; }
            set { _validOrder = value; }
        }

        /// <summary>
        /// Sixteen slots, each read from that column's current visibility; the result can be passed
        /// back to SetOptionalColumnVisibles.
        /// </summary>
        public bool[] GetOptionalColumnVisibles()
        {
            // The array is indexed by the Constants values, and each slot holds one optional
            // column's visibility.
            var cols = new bool[16];
            cols[Constants.StockName] = ((GridElement)columnStockName).Visible;
            cols[Constants.BidVol] = ((GridElement)columnBidVol).Visible;
            cols[Constants.Bid] = ((GridElement)columnBid).Visible;
            cols[Constants.Ask] = ((GridElement)columnAsk).Visible;
            cols[Constants.AskVol] = ((GridElement)columnAskVol).Visible;
            cols[Constants.Last] = ((GridElement)columnLast).Visible;
            cols[Constants.Net] = ((GridElement)columnNet).Visible;
            cols[Constants.Change] = ((GridElement)columnChange).Visible;
            cols[Constants.CumVolume] = ((GridElement)columnCumVolume).Visible;
            cols[Constants.ClosePrice] = ((GridElement)columnClosePrice).Visible;
            cols[Constants.OpenPrice] = ((GridElement)columnOpenPrice).Visible;
            cols[Constants.TradeHigh] = ((GridElement)columnTradeHigh).Visible;
            cols[Constants.TradeLow] = ((GridElement)columnTradeLow).Visible;
            cols[Constants.TickChart] = ((GridElement)columnTickChart).Visible;
            cols[Constants.ReutersNews] = ((GridElement)columnReutersNews).Visible;
            cols[Constants.Period] = ((GridElement)columnPeriod).Visible;

            return cols;
        }
        /// <summary>
        /// Applies a visibility array like the one GetOptionalColumnVisibles returns. A null array,
        /// or one shorter than Constants.TickChart, changes nothing. TickChart, ReutersNews and
        /// Period are shown when the array is too short to hold their index, so an array saved with
        /// fewer slots still loads.
        /// </summary>
        public void SetOptionalColumnVisibles(bool[] value)
        {
            if (value != null && value.Length >= Constants.TickChart)
            {
                ((GridElement)columnStockName).Visible = value[Constants.StockName];
                ((GridElement)columnBidVol).Visible = value[Constants.BidVol];
                ((GridElement)columnBid).Visible = value[Constants.Bid];
                ((GridElement)columnAsk).Visible = value[Constants.Ask];
                ((GridElement)columnAskVol).Visible = value[Constants.AskVol];
                ((GridElement)columnLast).Visible = value[Constants.Last];
                ((GridElement)columnNet).Visible = value[Constants.Net];
                ((GridElement)columnChange).Visible = value[Constants.Change];
                ((GridElement)columnCumVolume).Visible = value[Constants.CumVolume];
                ((GridElement)columnClosePrice).Visible = value[Constants.ClosePrice];
                ((GridElement)columnOpenPrice).Visible = value[Constants.OpenPrice];
                ((GridElement)columnTradeHigh).Visible = value[Constants.TradeHigh];
                ((GridElement)columnTradeLow).Visible = value[Constants.TradeLow];
                ((GridElement)columnTickChart).Visible = value.Length <= Constants.TickChart || value[Constants.TickChart];
                ((GridElement)columnReutersNews).Visible = value.Length <= Constants.ReutersNews || value[Constants.ReutersNews];
                ((GridElement)columnPeriod).Visible = value.Length <= Constants.Period || value[Constants.Period];
            }
        }

        #region When we add a new stock

        /// <summary>
        /// End-of-edit hook for every data row. A committed row with a non-empty symbol is
        /// registered under the invariant upper-cased symbol and then validated; a row with no
        /// symbol is not registered.
        /// </summary>
        private void dataRowTemplate1_EndingEdit(object sender, CancelEventArgs e)
        {
            if (sender == null)
                return;

            var element = (StockElement)sender;

            // Rows not yet in the grid (Index -1) are not registered.
            if (element.Index == -1)
                return;

            if (element.Cells["Symbol"].Value != null)
            {
                string newSymbol = element.Cells["Symbol"].Value.ToString();

                if (!String.IsNullOrEmpty(newSymbol))
                {
                    AddLookupElement(newSymbol.ToUpper(CultureInfo.InvariantCulture), element);
                    element.ValidateRow();
                }
            }
        }

        private void dataRowTemplate1_ValidationError(object sender, RowValidationErrorEventArgs e)
        {
            // A validation error keeps the row's edit instead of cancelling it.
            e.CancelEdit = false;
        }

        #endregion

        private void TradeColumn_VisibleIndexChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreEvents)
                return;

            // keep the trading columns in a fixed order
            if (sender != null)
            {
                // The reorder is posted with a null sender, so it runs after the grid has finished
                // its own column move. During the reorder, m_bIgnoreEvents stops the VisibleIndex
                // assignments from each scheduling another pass.
                var delH = new EventHandler(TradeColumn_VisibleIndexChanged);
                var args = new object[] { null, null };
                BeginInvoke(delH, args);
            }
            else
            {
                try
                {
                    m_bIgnoreEvents = true;

                    // Symbol and the trading columns are always put back into this order after any
                    // drag.
                    gridBasketControl.Columns["Symbol"].VisibleIndex = 1;
                    // Venue is not in this list, so it keeps whatever position it is dragged to.
                    gridBasketControl.Columns["Quantity"].VisibleIndex = 2;
                    gridBasketControl.Columns["PriceLevel"].VisibleIndex = 3;
                    gridBasketControl.Columns["OrderType"].VisibleIndex = 4;
                    gridBasketControl.Columns["Valid"].VisibleIndex = 5;
                    gridBasketControl.Columns["Side"].VisibleIndex = 6;
                    gridBasketControl.Columns["Account"].VisibleIndex = 7;
                    gridBasketControl.Columns["TradeButtons"].VisibleIndex = 8;
                }
                finally
                {
                    m_bIgnoreEvents = false;
                }
            }
        }

        /// <summary>
        /// Fills the order from a double-clicked Bid, Ask or Last while trading columns are shown.
        /// Rows that are not tradable, or whose ShouldUpdate is false, are left alone. For example,
        /// double-clicking an Ask of 12.34 sets PriceLevel to 12.34 and Side to BUY.
        /// </summary>
        private void celldataRowTemplate1columnBidAsk_DoubleClick(object sender, EventArgs e)
        {
            if (!TradingEnabled || !ShowTradingColumns)
                return;
            var c = (Cell)sender;

            var element = c.ParentRow as StockElement;
            if (element != null && element.ShouldUpdate)
            {
                if (!IsTradable(element))
                    return;

                double val;
                // A price that does not parse leaves PriceLevel unchanged, but the side is still
                // set.
                if (c.Value != null && double.TryParse(c.Value.ToString(), out val))
                    c.ParentRow.Cells["PriceLevel"].Value = val;

                Cell side = c.ParentRow.Cells["Side"];
                // Double-clicking Bid sets SELL, taking the bid. Ask or Last sets BUY at that
                // price.
                bool sel = c.FieldName == "Bid";

                side.Value = sel ? Resources.SELL : Resources.BUY;
                side.BackColor = sel ? L2TradeColours.Sell : L2TradeColours.Buy;
            }
        }

        /// <summary>
        /// For example, double-clicking a BidVol of 500 with a Bid of 12.30 sets Quantity to 500,
        /// PriceLevel to 12.30 and Side to SELL.
        /// </summary>
        private void celldataRowTemplate1columnVolume_DoubleClick(object sender, EventArgs e)
        {
            if (!TradingEnabled || !ShowTradingColumns)
                return;

            var c = (Cell)sender;

            var element = c.ParentRow as StockElement;
            if (element != null && element.ShouldUpdate)
            {
                if (!IsTradable(element))
                    return;

                long bid;
                // Double-clicking a volume copies it as the quantity, copies the price from the
                // same side of the book, and sets the side to match. BidVol gives SELL, AskVol
                // gives BUY.
                if (c.Value != null && long.TryParse(c.Value.ToString(), out bid))
                    c.ParentRow.Cells["Quantity"].Value = bid;

                double val;
                if (c.ParentRow.Cells[c.FieldName == "BidVol" ? "Bid" : "Ask"].Value != null && double.TryParse(c.ParentRow.Cells[c.FieldName == "BidVol" ? "Bid" : "Ask"].Value.ToString(), out val))
                    c.ParentRow.Cells["PriceLevel"].Value = val;

                Cell side = c.ParentRow.Cells["Side"];
                bool sel = c.FieldName == "BidVol";

                side.Value = sel ? Resources.SELL : Resources.BUY;
                side.BackColor = sel ? L2TradeColours.Sell : L2TradeColours.Buy;
            }
        }

        /// <summary>
        /// Reprices every tradable, updating row that already has a side. For example, with Bid
        /// 10.00 and Ask 10.05 a BUY row gets 10.05 and a SELL row 10.00. Rows with no side, or
        /// whose price cell is empty or does not parse, keep their price.
        /// </summary>
        public void UpdateToTakePrices()
        {
            if (!TradingEnabled || !ShowTradingColumns)
                return;

            foreach (StockElement element in gridBasketControl.DataRows)
            {
                if (element == null || !element.ShouldUpdate || !IsTradable(element))
                    continue;

                if (element.Cells["Side"].Value == null)
                {
                    continue;
                }

                // Take prices cross the spread: a buy is priced at Ask, and anything else is
                // priced at Bid.
                if (element.Cells["Side"].Value.ToString() == Resources.BUY)
                {
                    double val;
                    if (element.Cells["Ask"].Value != null && double.TryParse(element.Cells["Ask"].Value.ToString(), out val))
                        element.Cells["PriceLevel"].Value = val;
                }
                else
                {
                    double val;
                    if (element.Cells["Bid"].Value != null && double.TryParse(element.Cells["Bid"].Value.ToString(), out val))
                        element.Cells["PriceLevel"].Value = Convert.ToDouble(element.Cells["Bid"].Value);
                }
            }
        }
        /// <summary>
        /// Counterpart of UpdateToTakePrices: with Bid 10.00 and Ask 10.05 a BUY row gets 10.00 and
        /// a SELL row 10.05.
        /// </summary>
        public void UpdateToJoinPrices()
        {
            if (!TradingEnabled || !ShowTradingColumns)
                return;

            foreach (DataRow dataRow in gridBasketControl.DataRows)
            {
                // Rows with no side are skipped before the stock and tradability checks.
                if (dataRow.Cells["Side"].Value == null)
                {
                    continue;
                }
                var element = dataRow as StockElement;
                if (element == null || !element.ShouldUpdate || !IsTradable(element))
                {
                    continue;
                }
                // Join prices stay on the row's own side: a buy is priced at Bid, and anything
                // else at Ask.
                if (dataRow.Cells["Side"].Value.ToString() == Resources.BUY)
                {
                    double val;
                    if (dataRow.Cells["Bid"].Value != null && double.TryParse(dataRow.Cells["Bid"].Value.ToString(), out val))
                        dataRow.Cells["PriceLevel"].Value = val;
                }
                else
                {
                    double val;
                    if (dataRow.Cells["Ask"].Value != null && double.TryParse(dataRow.Cells["Ask"].Value.ToString(), out val))
                        dataRow.Cells["PriceLevel"].Value = val;
                }
            }
        }

        /// <summary>
        /// Futures, OTC and RSP instruments are never tradable from this grid, and neither is a row
        /// with no instrument.
        /// </summary>
        public static bool IsTradable(StockElement element)
        {
            // do not allow orders on futures, OTC or RSP instruments

            return element.Instrument != null && (!(element.Instrument is InstrumentDefinitionFuture) && !(element.Instrument is InstrumentDefinitionOTC) && !(element.Instrument is InstrumentDefinitionRSP));
        }

        private void ExtendColumn()
        {
            if (m_bIgnoreEvents)
                return;

            // if the grid is in a user control on a form that is pending close - no attempt should be made to modify the column widths.
            var form = Parent as FormTradeBasket;
            // Column widths are not touched while the owning basket form is closing.
            if (Parent == null || (form != null && form.IsFormClosing))
                return;

            // Changing widths can raise resize and index events that lead back here. The flag
            // blocks that re-entry until the finally block clears it.
            m_bIgnoreEvents = true;
            try
            {

                // The stock name column takes whatever width the other visible columns, the row
                // selector and the splitter leave. For example, a 700 px grid with 450 px of other
                // columns and a 20 px selector gives 230 px. A result under MinWidth (200) is
                // clamped to MinWidth, and a result over MaxWidth raises MaxWidth so the column
                // can fill the space.
                int val = gridBasketControl.DisplayRectangle.Width;

                // Every visible column except the stock name counts, fixed columns included.
                foreach (Column x in gridBasketControl.Columns)
                {
                    if (x != columnStockName && ((GridElement)x).Visible)
                    {
                        val -= x.Width;
                    }
                }

                if (((GridElement)gridBasketControl.RowSelectorPane).Visible)
                {
                    val -= gridBasketControl.RowSelectorPane.Width;
                }
                if (((GridElement)gridBasketControl.FixedColumnSplitter).Visible)
                {
                    val -= gridBasketControl.FixedColumnSplitter.Width;
                }

                if (val < columnStockName.MinWidth)
                {
                    columnStockName.Width = columnStockName.MinWidth;
                }
                else
                {
                    if (val > columnStockName.MaxWidth)
                        columnStockName.MaxWidth = val;

                    columnStockName.Width = val;
                }
            }
            finally
            {
                m_bIgnoreEvents = false;
            }
        }

        /// <summary>
        /// Each resize refits the stock name column.
        /// </summary>
        private void gridBasketControl_Resize(object sender, EventArgs e)
        {
            ExtendColumn();
        }

        /// <summary>
        /// Exceptions from the state change are logged, so a visibility change never throws out of
        /// this handler.
        /// </summary>
        private void BasketGrid_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                ProcessWindowStateChange();
            }
            catch (Exception ex)
            {
                Logger.LogError("WLP: ", ex);
            }
        }

        /// <summary>
        /// Public entry to the pricing suspend and resume logic; it does nothing until the control
        /// sits on a form.
        /// </summary>
        public void ProcessWindowStateChange()
        {
            if (ParentForm == null)
                return;

            ProcessWindowStateChangeDelegate();
        }

        /// <summary>
        /// Resubscribes to pricing when the window is shown again, or starts the unsubscribe timer when it is hidden or minimised
        /// </summary>
        private void ProcessWindowStateChangeDelegate()
        {
            // Hiding or minimising starts the delayed unsubscribe; nothing is stopped at once.
            bool minimised = !Visible || ParentForm.WindowState == FormWindowState.Minimized;

            // When the grid is null but the control is visible and not minimised, neither branch
            // acts.
            if (!Visible || gridBasketControl == null || ParentForm.WindowState == FormWindowState.Minimized)
            {
                if (minimised)
                {
                    _unsubscribeTimer.Enabled = true;
                }
            }
            else
            {
                // Resuming needs the top-level form to be a FormTradeBasket; under any other form
                // no rows are resumed.
                var form = Parent.TopLevelControl as FormTradeBasket;
                // Pricing is resubscribed only after an unsubscribe tick, and not while
                // instruments are being loaded or the form is closing. The flag is cleared before
                // queueing so the resubscribe is queued only once.
                if (!m_loadingInstruments && m_activated && form != null && !form.IsFormClosing)
                {
                    m_activated = false;
                    // Resuming runs on a thread-pool thread, and this method returns without
                    // waiting for it.
                    ThreadPool.QueueUserWorkItem(ThreadPricingSubscribe);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it reads rows by index rather than through the UI
        /// thread.
        /// </summary>
        private void ThreadPricingSubscribe(object notUsed)
        {
            // A control removed from its parent in the meantime resumes nothing.
            if (Parent == null)
                return;

            for (int i = 0; i < gridBasketControl.DataRows.Count; i++)
            {
                var element = gridBasketControl.DataRows[i] as StockElement;
                if (element == null)
                    continue;
                // Passing false resumes pricing, the reverse of the SuspendPricing(true) call in
                // the unsubscribe tick.
                element.SuspendPricing(false);
            }
        }

        /// <summary>
        /// create a DataObject containing data currently highlighted in the grid to use for both drag-drop events and the clipboard copy attempts.
        /// </summary>
        /// <returns>The created data object.</returns>
        private DataObject CreateDataObject()
        {
            var data = new DataObject();
            string strData = string.Empty;

            var vCols = new List<int>();

            try
            {
                // Column indexes are gathered in visible order, so copied text follows the
                // on-screen order; an exception here is logged and whatever was gathered is used.
                for (var i = 0; i < gridBasketControl.Columns.Count; i++)
                {
                    var visibleColumn = gridBasketControl.Columns.GetColumnAtVisibleIndex(i);

                    var iColumnId = visibleColumn.Index;

                    vCols.Add(iColumnId);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("WLP: ", ex);
            }

            // With no columns the data object carries no text at all.
            if (vCols.Count == 0)
                return data;

            bool newRow = true;

            // Selected rows are joined with '\n' and visible cells with '\t'. An empty cell still
            // writes a tab to keep columns aligned, except for TradeButtons.
            foreach (CellRow cellRow in gridBasketControl.SelectedRows)
            {
                if (!newRow)
                    strData += "\n";
                else
                    newRow = false;
                bool col = true;

                foreach (int columnIndex in vCols)
                {
                    var colIndex = columnIndex;
                        
                    var cell = cellRow.Cells[colIndex];
                    if (!((GridElement)cell).Visible)
                        continue;
                    
                    // For example, a row with Symbol ABC, Quantity 100, an empty PriceLevel and
                    // OrderType Limit gives ABC\t100\t\tLimit: the empty price writes one tab and
                    // Limit is preceded by its own separator.
                    if (cell.Value != null && !string.IsNullOrEmpty(cell.Value.ToString()))
                    {
                        if (!col)
                            strData += "\t";
                        else
                            col = false;

                        if (cell.FieldName == "OrderType")
                        {
                            var orderType = cell.Value.ToString();
                            strData += orderType;
                        }
                        else if (cell.FieldName == "Valid")
                        {
                            // Valid is written as a tab when the row has no order type.
                            if (cellRow.Cells["OrderType"].Value == null)
                            {
                                strData += "\t";
                            }
                            else
                            {
                                var validType = cell.Value.ToString();
                                strData += validType;
                            }
                        }
                        else
                        {
                            strData += cell.Value.ToString();
                        }
                    }
                    else
                    {
                        if (cell.FieldName != "TradeButtons")
                            strData += "\t";
                    }
                }
            }
            // The text is offered only in the plain text format.
            data.SetData(DataFormats.Text, strData);

            return data;
        }

        /// <summary>
        /// Copies the selected rows to the clipboard; Ctrl+C and Ctrl+Insert land here too.
        /// </summary>
        private void buttonCopy_Click(object sender, EventArgs e)
        {
            Clipboard.SetDataObject(CreateDataObject());
        }

        /// <summary>
        /// Pastes clipboard text through InsertNewRows; empty or non-text clipboard content adds
        /// nothing.
        /// </summary>
        private void buttonPaste_Click(object sender, EventArgs e)
        {
            var data = Clipboard.GetDataObject().GetData(DataFormats.Text) as string;

            if (!String.IsNullOrEmpty(data))
            {
                InsertNewRows(data);
            }
        }

        /// <summary>
        /// enters a list of symbols in the grid, one per line with optional tab separated order details
        /// </summary>
        /// <param name="data"></param>
        private void InsertNewRows(string data)
        {
            // The wait cursor is restored at the end of the method.
            Cursor = Cursors.WaitCursor;

            if (insertionRow1.IsBeingEdited)
                insertionRow1.CancelEdit();

            // Clipboard text may use CRLF or bare LF. Folding to LF first stops a stray '\r' from
            // being left at the end of each symbol.
            string strStrings = data.Replace("\r\n", "\n");
            string[] lines = strStrings.Split(new[] { '\n' });

            bool bRowAdded = false;

            int ticks = Environment.TickCount;

            // While this flag is set a restore does not resume pricing, and LoadingData reports
            // true.
            m_loadingInstruments = true;

            // Instruments for all pasted lines are fetched in one batch before any row is added.
            // The second batch below does the same for the SOR nodes of those instruments, so the
            // per-row lookups can be served from what was already fetched.
            InstrumentDefinitionService.Instance.PreGetInstrumentsWithALT(new List<string>(lines));

            // One empty dictionary is created per paste and shared, through InstrumentLookup, by
            // every row added in it.
            var SORlookup = new Dictionary<string, InstrumentDefinitionClass>();

            var nodeSymbols = new List<string>();

            foreach (string symbol in lines)
            {
                InstrumentDefinitionClass instrumentDefinition;
                InstrumentDefinitionService.Instance.GetInstrument(symbol, out instrumentDefinition);
                if (instrumentDefinition != null)
                {
                    nodeSymbols.AddRange(SORLookup.Instance.GetNodes(instrumentDefinition.SOR_Value));
                }
            }

            InstrumentDefinitionService.Instance.PreGetInstrumentsWithALT(nodeSymbols);

            // The OTC underlying list is requested for the same pasted lines.
            List<string> otcUnderlyings = InstrumentDefinitionService.Instance.GetOTCUnderlyingList(new List<string>(lines));

            foreach (string str in lines)
            {
                MethodInvoker invoke = null;
                
                DataRow row = null;

                if (gridBasketControl.IsDisposed)
                    return;

                // The 500-row cap is checked before each line is added. Lines after the cap are
                // dropped, and the message is shown once.
                if (gridBasketControl.DataRows.Count >= MAX_ROWS)
                {
                    MessageBox.Show(this, Resources.ERROR_MAX_ROWS, Resources.MESSAGEBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                }

                // Paste can hold hundreds of lines, so the message pump gets a turn at most every
                // 200 ms to keep the window responsive. DoEvents can run other handlers here,
                // which is why the loop checks IsDisposed again on each pass.
                if (ticks + 200 < Environment.TickCount)
                {
                    Application.DoEvents();
                    ticks = Environment.TickCount;
                }
                // Empty lines, such as the one after a trailing newline, are skipped without
                // adding a row.
                if (!String.IsNullOrEmpty(str))
                {
                    string[] values = str.Split(new[] {'\t'});

                    int valueCount = values.GetLength(0);

                    try
                    {
                        if (gridBasketControl.IsDisposed)
                            return;

                        // AddNew builds the row from the row template in edit mode; EndEdit below
                        // commits it.
                        row = gridBasketControl.DataRows.AddNew();

                        // The first tab field is the symbol.
                        row.Cells["Symbol"].Value = values[0];

                        bRowAdded = true;

                        var dataRow = row as StockElement;
                        if (dataRow != null)
                        {
                            dataRow.InstrumentLookup = SORlookup;
                            // BinarySearch gives a correct answer only if the OTC underlying list
                            // is sorted in ascending order with the default string comparer. The
                            // pasted symbol is compared exactly as typed, with no case folding.
                            dataRow.OTCUnderlying = otcUnderlyings.BinarySearch(values[0]) >= 0;
                        }

                        // Tab-separated fields after the symbol map by position: 1 quantity, 2
                        // price, 3 order type, 4 valid, 5 venue, 6 side, 7 account. For example,
                        // "ABC\t100\t12.5\t\t\t\tBUY" sets quantity, price and side and leaves the
                        // empty fields alone.
                        for (int cnt = 1; cnt < valueCount; cnt++)
                        {
                            UpdateCells(values, cnt, row, values[0], dataRow);
                        }
 
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogLevel.Error, "Error inserting new row into grid", ex);
                    }

                    // The row is committed first, so its end-edit handler registers it in the
                    // symbol lookup. Building the order is then queued on the UI thread so it runs
                    // after the commit has settled.
                    if (bRowAdded)
                    {
                        // EndEdit raises the template's EndingEdit handler, which registers the
                        // row under its symbol and validates it.
                        row.EndEdit();
                        if(invoke == null)
                            invoke = new MethodInvoker(() => ((StockElement) row).BuildDMAOrder());  
                        // row is declared inside the loop, so each queued lambda builds the order
                        // for its own row rather than the last one pasted.
                        BeginInvoke(invoke);
                    }
                    // Reset so that a line failing before AddNew does not commit a row.
                    bRowAdded = false;
                }
            }
            m_loadingInstruments = false;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Writes one tab field of a pasted line into its cell; cnt is the field's position in the
        /// line.
        /// </summary>
        private void UpdateCells(string[] cellValues, int cnt, DataRow row, string symbol, StockElement element)
        {
            // Empty fields leave the cell as it was.
            if (string.IsNullOrEmpty(cellValues[cnt]))
                return;

            switch (cnt)
            {
                case 1:
                    // Quantity is stored as the pasted text, since that column holds strings.
                    row.Cells["Quantity"].Value = cellValues[1];
                    break;
                case 2:
                    double priceLevel;
                    // A price that does not parse is stored as 0 rather than left empty.
                    row.Cells["PriceLevel"].Value = (Double.TryParse(cellValues[2], out priceLevel) ? priceLevel : 0);
                    break;
                case 3:
                    InstrumentDefinitionClass instrument;
                    // Without an instrument for the symbol the order type field is ignored.
                    if (InstrumentDefinitionService.Instance.GetInstrument(symbol, out instrument))
                    {
                        DisplayList orderTypes = instrument.Exchange.GetOrderTypes();
                        foreach (DisplayItem<string, string> orderType in orderTypes.Data)
                        {
                            string display = orderType.Display;
                            string pasted = cellValues[3];
                            // A pasted order type is accepted only if it matches, ignoring case, a
                            // display name the instrument's exchange offers. The stored value is
                            // the item's data, not the pasted text.
                            if (display != null && pasted != null && display.ToUpper() == pasted.ToUpper())
                            {
                                row.Cells["OrderType"].Value = orderType.Data;
                            }
                        }
                    }
                    break;
                case 4:
                    // Valid and Venue are stored exactly as pasted, with no check.
                    row.Cells["Valid"].Value = cellValues[4];
                    break;
                case 5:
                    row.Cells["Venue"].Value = cellValues[5];
                    break;
                case 6:
                    // Only BUY or SELL, in any case, is accepted as the side. Any other text
                    // leaves the side empty.
                    if (cellValues[6].ToUpper(CultureInfo.InvariantCulture) == Resources.BUY)
                    {
                        row.Cells["Side"].Value = cellValues[6].ToUpper(CultureInfo.InvariantCulture);
                        row.Cells["Side"].BackColor = L2TradeColours.Buy;
                    }

                    if (cellValues[6].ToUpper() == Resources.SELL)
                    {
                        row.Cells["Side"].Value = cellValues[6].ToUpper();
                        row.Cells["Side"].BackColor = L2TradeColours.Sell;
                    }
                    break;
                case 7:
                    // The account goes to the row's DefaultAccount rather than the cell;
                    // ClearTradingData later copies DefaultAccount into the Account cell.
                    element.DefaultAccount = cellValues[7];
                    break;
            }
        }

        #region Functions and variables for the ability to type a new stock into the grid

        private void InsertionRow_LeavingEdit(object sender, LeavingEditEventArgs e)
        {
            // The insertion row cannot be committed once 500 rows exist.
            if (gridBasketControl.DataRows.Count >= MAX_ROWS)
            {
                MessageBox.Show(this, Resources.ERROR_MAX_ROWS, Resources.MESSAGEBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        #endregion
        
        /// <summary>
        /// Gets a list of stock symbols from the grid
        /// </summary>
        /// <returns>A string array of the stock symbols.</returns>
        public string[] GetStockSymbols()
        {
            var symbols = new string[gridBasketControl.DataRows.Count];

            for (int idx = 0; idx < gridBasketControl.DataRows.Count; idx++)
            {
                DataRow dataRow = gridBasketControl.DataRows[idx];
                // A Symbol cell that is empty or not a string gives null in that slot, so the
                // array length always equals the row count.
                symbols[idx] = dataRow.Cells["Symbol"].Value as string;
            }
            return symbols;
        }

        /// <summary>
        /// Sets a list of stock symbols into the grid
        /// </summary>
        /// <param name="value">A string array of stock symbols to be entered</param>
        public void SetStockSymbols(string[] value)
        {
            // An empty or null list leaves the grid untouched instead of clearing it.
            if (value == null || value.Length == 0)
                return;

            // Clearing first fires BasketCleared and stops every existing row before the new
            // symbols go in.
            DeleteAllRows();
            // Joining with newlines lets InsertNewRows treat each symbol as one pasted line.
            string data = string.Join("\n", value);
            InsertNewRows(data);

            if (!gridBasketControl.IsDisposed)
            {
                ExtendColumn();
            }
        }

        /// <summary>
        /// Adds a list of stock symbols into the grid whil leaving the existing stocks in the grid
        /// </summary>
        /// <param name="stocks">A string array of stock symbols to be entered</param>
        public void AddStocks(string[] stocks)
        {
            if (stocks == null || stocks.Length == 0)
                return;

            string data = string.Join("\n", stocks);
            InsertNewRows(data);
            ExtendColumn();
        }
        
        /// <summary>
        /// Handles the copy, paste and select-all shortcuts first, each of which returns at once,
        /// and only then the Delete and letter keys.
        /// </summary>
        private void gridBasketControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == (Keys.Control | Keys.C) ||
                e.KeyData == (Keys.Control | Keys.Insert))
            {
                buttonCopy_Click(sender, e);
                return;
            }

            if (e.KeyData == (Keys.Control | Keys.V) ||
                e.KeyData == (Keys.Shift | Keys.Insert))
            {
                buttonPaste_Click(sender, e);
                return;
            }

            if (e.KeyData == (Keys.Control | Keys.A))
            {
                foreach (DataRow row in gridBasketControl.DataRows)
                {
                    row.IsSelected = true;
                }
                return;
            }

            //when in quantity, price level or one of the below columns, don't start editor with something other than number or alphabet. otherwise triggers will start when for instance cmd+1 is pressed
            bool QuantityPriceLevelOrderTypeValidSide = gridBasketControl.CurrentColumn.Tag == null;


            // QuantityPriceLevelOrderTypeValidSide is true for the columns SetGridStyle leaves
            // untagged: Checked, Symbol, Venue and the trading columns. Delete there clears the
            // current cell; on a tagged pricing column it deletes the selected rows instead.
            if (e.KeyData == Keys.Delete)
            {
                if (QuantityPriceLevelOrderTypeValidSide)
                {
                    // Account is cleared to an empty string, Valid and the other columns to null,
                    // and Side also loses its buy or sell colour.
                    if(gridBasketControl.CurrentColumn.FieldName == "Valid")
                        gridBasketControl.CurrentCell.Value = null;
                    else if (gridBasketControl.CurrentColumn.FieldName == "Account")
                        gridBasketControl.CurrentCell.Value = string.Empty;
                    else if (gridBasketControl.CurrentColumn.FieldName == "Side")
                    {
                        gridBasketControl.CurrentCell.Value = null;
                        gridBasketControl.CurrentCell.ResetBackColor();
                    }
                    else
                        gridBasketControl.CurrentCell.Value = null;
                }
                else
                {
                    DeleteSelection();
                }
            }
            else
            {
                // Key codes 65–90 are the plain letters A–Z. Typing a letter on a pricing column
                // starts a new symbol in the insertion row.
                if (!QuantityPriceLevelOrderTypeValidSide && (int)e.KeyData >= 65 && (int)e.KeyData <= 90)
                {
                    insertionRow1.Cells["Symbol"].EnterEdit();
                    var txtBox = (WinTextBox)(insertionRow1.Cells["Symbol"].CellEditorControl);
                    // Keys.ToString gives the capital letter, for example B for the b key, so the
                    // typed symbol starts in upper case.
                    txtBox.TextBoxArea.Text = e.KeyData.ToString();
                    
                    //cause the cursor to set position to the end of the inserted text.
                    txtBox.TextBoxArea.SelectionStart = 1;
                }
            }
        }

        /// <summary>
        /// Only text can be dropped, and only as a copy.
        /// </summary>
        private void gridBasketControl_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.Text) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Dropped text is handled like a paste, one symbol per line.
        /// </summary>
        private void gridBasketControl_DragDrop(object sender, DragEventArgs e)
        {
            if (insertionRow1.IsBeingEdited)
                insertionRow1.CancelEdit();

            var str = (string)e.Data.GetData(DataFormats.Text);

            if (!String.IsNullOrEmpty(str))
            {
                InsertNewRows(str);
            }
        }

        /// <summary>
        /// Prevent more items from being dropped into the basket grid
        /// </summary>
        public void DisableDrop()
        {
            try
            {
                gridBasketControl.AllowDrop = false;
                gridBasketControl.DataRowTemplate.Cells["Symbol"].AllowDrop = false;
                gridBasketControl.SideMargin.AllowDrop = false;
            }
            catch (Exception e)
            {
                Logger.LogError("WLP:", e);
            }
        }

        /// <summary>
        /// Adds an element to the lookup. If the key (symbol) does not exist
        /// a new list is created, otherwise the given element is added to the existing list.
        /// </summary>
        /// <param name="symbol">The symbol as key</param>
        /// <param name="element">The data row to be added to the lookup.</param>
        private void AddLookupElement(string symbol, StockElement element)
        {
            if (m_elementLookup == null)
                return;

            lock (m_elementLookup)
            {
                List<StockElement> elementList = null;
                if (!m_elementLookup.TryGetValue(symbol, out elementList))
                {
                    elementList = new List<StockElement>();
                    m_elementLookup.Add(symbol, elementList);
                }

                if (elementList != null)
                {
                    elementList.Add(element);
                }
            }
        }

        /// <summary>
        /// Stops every registered row and then empties the lookup, all under its lock.
        /// </summary>
        private void DeleteAllLookupElements()
        {
            if (m_elementLookup == null)
                return;

            lock (m_elementLookup)
            {
                foreach (KeyValuePair<string, List<StockElement>> kvp in m_elementLookup)
                {
                    foreach (StockElement element in kvp.Value)
                    {
                        element.Stop();
                    }
                }
                m_elementLookup.Clear();
            }
        }

        /// <summary>
        /// Deletes an element from the lookup. 
        /// </summary>
        /// <param name="symbol">The symbol as key</param>
        /// <param name="element">The data row to be deleted from the lookup.</param>
        private void DeleteLookupElement(string symbol, StockElement element)
        {
            if (m_elementLookup == null || symbol == null)
                return;

            lock (m_elementLookup)
            {
                string key = symbol.ToUpper(CultureInfo.InvariantCulture);
                List<StockElement> elementList;
                if (m_elementLookup.TryGetValue(key, out elementList))
                {
                    elementList.Remove(element);
                    // Stop is called only when the key was found.
                    element.Stop();
                    // The key is dropped once its last row is gone, so the lookup never holds
                    // empty lists.
                    if (elementList.Count == 0)
                        m_elementLookup.Remove(key);
                }
            }
        }

        /// <summary>
        /// Clears the trading data for all the valid rows in the grid
        /// </summary>
        public void ClearTradingData()
        {
            foreach (StockElement element in gridBasketControl.DataRows)
            {
                if (element.ValidStock)
                {
                    element.Cells["Quantity"].Value = null;
                    element.Cells["PriceLevel"].Value = null;
                    element.Cells["Side"].Value = null;
                    element.Cells["Side"].ResetBackColor();
                    element.Cells["OrderType"].Value = element.DefaultOrderType;
                    element.Cells["Valid"].Value = element.DefaultValidUntil;
                    element.Cells["Account"].Value = element.DefaultAccount;
                    element.Cells["TradeButtons"].Value = null;
                    element.Cells["TradeButtons"].CellEditorDisplayConditions = CellEditorDisplayConditions.ForcedReadOnly;
                    element.Cells["TradeButtons"].Invalidate();
                }
            }
        }

        #region launching quote control on colum double click

        /// <summary>
        /// Double-clicking the stock name opens an L2 screen for the instrument's display symbol;
        /// rows without an instrument do nothing.
        /// </summary>
        private void StockNameColDoubleClick(object sender, EventArgs e)
        {
            var cell = sender as Cell;
            if (cell != null)
            {
                var parentRow = cell.ParentRow as DataRow;

                var stockElement = parentRow as StockElement;
                if (stockElement != null && stockElement.Instrument != null)
                {
                    _launcher.LaunchL2Screen(InstrumentDefinitionClass.GetDisplaySymbolFromInstrument(stockElement.Instrument));
                }
            }
        }

        #endregion

        /// <summary>
        /// Highlights the current cell of an untagged column by drawing its text in the back
        /// colour, after restoring the previously highlighted cell. Side cells are neither
        /// highlighted nor remembered.
        /// </summary>
        private void gridBasketControl_CurrentCellChanged(object sender, EventArgs e)
        {

            if (m_LastSelectedCell != null)
            {
                m_LastSelectedCell.ForeColor = L2ScreenColours.L2ForeColor;
                m_LastSelectedCell = null;
            }

            if (gridBasketControl.CurrentColumn.Tag == null)
            {

                if (gridBasketControl.CurrentCell != null && gridBasketControl.CurrentColumn.FieldName == "Side")
                {
                    gridBasketControl.CurrentCell.ForeColor = L2ScreenColours.L2ForeColor;
                }
                else
                {

                    m_LastSelectedCell = gridBasketControl.CurrentCell;

                    if (m_LastSelectedCell != null)
                    {
                        m_LastSelectedCell.ForeColor = L2ScreenColours.L2BackColor;
                    }
                }
            }

            // BasketUpdated fires on every current-cell change and the trading columns are
            // resized; exceptions from either are logged.
            try
            {
                FireBasketEvent(BasketUpdated);
                SizeColumns();
            }
            catch (Exception ex)
            {
                Logger.LogError("WLP: ", ex);
            }
        }

        /// <summary>
        /// Replaces titles and menu texts by translation key. The Valid, Venue, Account,
        /// TradeButtons, Period, TickChart and ReutersNews titles are not set here.
        /// </summary>
        private void PerformTranslations()
        {
            columnChecked.Title = _translator.GetWord("WLP_ColumnChecked");
            columnSymbolData.Title = _translator.GetWord("WLP_ColumnSymbolData");
            columnQuantity.Title = _translator.GetWord("WLP_ColumnQuantity");
            columnPriceLevel.Title = _translator.GetWord("WLP_ColumnPriceLevel");
            columnOrderType.Title = _translator.GetWord("WLP_ColumnOrderType");
            columnSide.Title = _translator.GetWord("WLP_ColumnSide");
            columnStockName.Title = _translator.GetWord("WLP_ColumnStockName");
            columnBidVol.Title = _translator.GetWord("WLP_ColumnBidVol");
            columnBid.Title = _translator.GetWord("WLP_ColumnBid");
            columnAsk.Title = _translator.GetWord("WLP_ColumnAsk");
            columnAskVol.Title = _translator.GetWord("WLP_ColumnAskVol");
            columnLast.Title = _translator.GetWord("WLP_ColumnLast");
            columnNet.Title = _translator.GetWord("WLP_ColumnNet");
            columnChange.Title = _translator.GetWord("WLP_ColumnChange");
            columnCumVolume.Title = _translator.GetWord("WLP_ColumnCumVolume");
            columnClosePrice.Title = _translator.GetWord("WLP_ColumnClosePrice");
            columnOpenPrice.Title = _translator.GetWord("WLP_ColumnOpenPrice");
            columnTradeHigh.Title = _translator.GetWord("WLP_ColumnTradeHigh");
            columnTradeLow.Title = _translator.GetWord("WLP_ColumnTradeLow");

            miCopy.Text = _translator.GetWord("WLP_miCopy");
            miPaste.Text = _translator.GetWord("WLP_miPaste");
            miSelectAll.Text = _translator.GetWord("WLP_miSelectAll");
            miDeleteRow.Text = _translator.GetWord("WLP_miDeleteRow");
            miDeleteSelection.Text = _translator.GetWord("WLP_miDeleteSelection");
            miDeleteAll.Text = _translator.GetWord("WLP_miDeleteAll");
            miSendRow.Text = _translator.GetWord("WLP_miSendRow");
            miSendSelection.Text = _translator.GetWord("WLP_miSendSelection");
            miSendAll.Text = _translator.GetWord("WLP_miSendAll");
            miFontSize.Text = _translator.GetWord("WLP_miFontSize");
            miFontSizeLargest.Text = _translator.GetWord("WLP_miFontSizeLargest");
            miFontSizeLarge.Text = _translator.GetWord("WLP_miFontSizeLarge");
            miFontSizeMedium.Text = _translator.GetWord("WLP_miFontSizeMedium");
            miFontSizeNormal.Text = _translator.GetWord("WLP_miFontSizeNormal");
        }

        /// <summary>
        /// Builds 26 columns with their titles, widths and default visibility, the row template
        /// with one cell per column plus its double-click and edit handlers, a hidden group-by row,
        /// the header row, the insertion footer and the context menu. The template is constructed
        /// with m_highlightTimer, _instrumentHandler, _priceHandler and OnInstrumentChanged, so
        /// Init creates those first. In the insertion row only Symbol can become current, and the
        /// Account cell is read-only unless UserManager.IsIGUser.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            gridBasketControl = new L2GridControl();
            columnChecked = new Xceed.Grid.Column();
            columnSymbolData = new Xceed.Grid.Column();
            columnVenue = new Xceed.Grid.Column();
            columnQuantity = new Xceed.Grid.Column();
            columnPriceLevel = new Xceed.Grid.Column();
            columnOrderType = new Xceed.Grid.Column();
            columnValid = new Xceed.Grid.Column();
            columnSide = new Xceed.Grid.Column();
            columnTradeButtons = new Xceed.Grid.Column();
            columnStockName = new Xceed.Grid.Column();
            columnPeriod = new Xceed.Grid.Column();
            columnBidVol = new Xceed.Grid.Column();
            columnBid = new Xceed.Grid.Column();
            columnAsk = new Xceed.Grid.Column();
            columnAskVol = new Xceed.Grid.Column();
            columnLast = new Xceed.Grid.Column();
            columnNet = new Xceed.Grid.Column();
            columnChange = new Xceed.Grid.Column();
            columnCumVolume = new Xceed.Grid.Column();
            columnOpenPrice = new Xceed.Grid.Column();
            columnClosePrice = new Xceed.Grid.Column();
            columnTradeHigh = new Xceed.Grid.Column();
            columnTradeLow = new Xceed.Grid.Column();
            columnTickChart = new Xceed.Grid.Column();
            columnReutersNews = new Xceed.Grid.Column();
            columnAccount = new Xceed.Grid.Column();
            m_ContextMenu = new L2ContextMenu(components);
            miCopy = new System.Windows.Forms.ToolStripMenuItem();
            miPaste = new System.Windows.Forms.ToolStripMenuItem();
            miSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            miDeleteRow = new System.Windows.Forms.ToolStripMenuItem();
            miDeleteSelection = new System.Windows.Forms.ToolStripMenuItem();
            miDeleteAll = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            miSendRow = new System.Windows.Forms.ToolStripMenuItem();
            miSendSelection = new System.Windows.Forms.ToolStripMenuItem();
            miSendAll = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            miFontSize = new System.Windows.Forms.ToolStripMenuItem();
            miFontSizeLargest = new System.Windows.Forms.ToolStripMenuItem();
            miFontSizeLarge = new System.Windows.Forms.ToolStripMenuItem();
            miFontSizeMedium = new System.Windows.Forms.ToolStripMenuItem();
            miFontSizeNormal = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            miSelectColumns = new System.Windows.Forms.ToolStripMenuItem();
            dataRowTemplate1 = new StockElement(m_highlightTimer,_instrumentHandler,_priceHandler,OnInstrumentChanged);
            celldataRowTemplate1column121 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column1 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column4 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column5 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column6 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column15 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column3 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column14 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column2 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column7 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column8 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column9 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column10 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column11 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column12 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column13 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column25 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column26 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column27 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column28 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column29 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column40 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column41 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column42 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column43 = new Xceed.Grid.DataCell();
            celldataRowTemplate1column44 = new Xceed.Grid.DataCell();
            groupByRow1 = new Xceed.Grid.GroupByRow();
            columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            colMgrChecked = new L2ColumnManagerCell();
            colMgrSymbolData = new L2ColumnManagerCell();
            colMgrQuantity = new L2ColumnManagerCell();
            colMgrPriceLevel = new L2ColumnManagerCell();
            colMgrOrderType = new L2ColumnManagerCell();
            colMgrValid = new L2ColumnManagerCell();
            colMgrSide = new L2ColumnManagerCell();
            colMgrTradeButtons = new L2ColumnManagerCell();
            colMgrStockName = new L2ColumnManagerCell();
            colMgrPeriod = new L2ColumnManagerCell();
            colMgrBidVol = new L2ColumnManagerCell();
            colMgrBid = new L2ColumnManagerCell();
            colMgrAsk = new L2ColumnManagerCell();
            colMgrAskVol = new L2ColumnManagerCell();
            colMgrLast = new L2ColumnManagerCell();
            colMgrNet = new L2ColumnManagerCell();
            colMgrChange = new L2ColumnManagerCell();
            colMgrCumVol = new L2ColumnManagerCell();
            colMgrOpenPrice = new L2ColumnManagerCell();
            colMgrClosePrice = new L2ColumnManagerCell();
            colMgrTradeHigh = new L2ColumnManagerCell();
            colMgrTradeLow = new L2ColumnManagerCell();
            colMgrTickChart = new L2ColumnManagerCell();
            colMgrReutersNews = new L2ColumnManagerCell();
            colMgrAccount = new L2ColumnManagerCell();
            colMgrVenue = new L2ColumnManagerCell();
            insertionRow1 = new Xceed.Grid.InsertionRow();
            cellinsertionRow1column121 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column1 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column4 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column5 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column6 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column15 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column3 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column14 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column2 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column7 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column8 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column9 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column10 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column11 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column12 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column13 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column25 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column26 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column27 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column28 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column29 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column40 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column41 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column42 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column43 = new Xceed.Grid.InsertionCell();
            cellinsertionRow1column44 = new Xceed.Grid.InsertionCell();
            ((System.ComponentModel.ISupportInitialize)(gridBasketControl)).BeginInit();
            m_ContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(columnManagerRow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(insertionRow1)).BeginInit();
            SuspendLayout();
            // 
            // gridBasketControl
            // 
            this.gridBasketControl.AllowCellNavigation = true;
            this.gridBasketControl.BackColor = System.Drawing.Color.Black;
            this.gridBasketControl.BackgroundImageStyle = Xceed.Grid.ImageStyle.Stretched;
            this.gridBasketControl.Columns.Add(this.columnChecked);
            this.gridBasketControl.Columns.Add(this.columnSymbolData);
            this.gridBasketControl.Columns.Add(this.columnVenue);
            this.gridBasketControl.Columns.Add(this.columnQuantity);
            this.gridBasketControl.Columns.Add(this.columnPriceLevel);
            this.gridBasketControl.Columns.Add(this.columnOrderType);
            this.gridBasketControl.Columns.Add(this.columnValid);
            this.gridBasketControl.Columns.Add(this.columnSide);
            this.gridBasketControl.Columns.Add(this.columnTradeButtons);
            this.gridBasketControl.Columns.Add(this.columnStockName);
            this.gridBasketControl.Columns.Add(this.columnPeriod);
            this.gridBasketControl.Columns.Add(this.columnBidVol);
            this.gridBasketControl.Columns.Add(this.columnBid);
            this.gridBasketControl.Columns.Add(this.columnAsk);
            this.gridBasketControl.Columns.Add(this.columnAskVol);
            this.gridBasketControl.Columns.Add(this.columnLast);
            this.gridBasketControl.Columns.Add(this.columnNet);
            this.gridBasketControl.Columns.Add(this.columnChange);
            this.gridBasketControl.Columns.Add(this.columnCumVolume);
            this.gridBasketControl.Columns.Add(this.columnOpenPrice);
            this.gridBasketControl.Columns.Add(this.columnClosePrice);
            this.gridBasketControl.Columns.Add(this.columnTradeHigh);
            this.gridBasketControl.Columns.Add(this.columnTradeLow);
            this.gridBasketControl.Columns.Add(this.columnTickChart);
            this.gridBasketControl.Columns.Add(this.columnReutersNews);
            this.gridBasketControl.Columns.Add(this.columnAccount);
            this.gridBasketControl.ContextMenuStrip = this.m_ContextMenu;
            this.gridBasketControl.DataRowTemplate = this.dataRowTemplate1;
            this.gridBasketControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridBasketControl.FixedColumnSplitter.AllowRepositioning = false;
            this.gridBasketControl.FixedColumnSplitter.BackColor = System.Drawing.Color.Black;
            this.gridBasketControl.FixedHeaderRows.Add(this.groupByRow1);
            this.gridBasketControl.FixedHeaderRows.Add(this.columnManagerRow1);
            this.gridBasketControl.FooterRows.Add(this.insertionRow1);
            this.gridBasketControl.ForeColor = System.Drawing.Color.White;
            this.gridBasketControl.Location = new System.Drawing.Point(0, 0);
            this.gridBasketControl.Name = "gridBasketControl";
            this.gridBasketControl.RowSelectorPane.AllowRowResize = false;
            this.gridBasketControl.ShowFocusRectangle = false;
            this.gridBasketControl.SideMargin.AllowDrop = true;
            this.gridBasketControl.SingleClickEdit = true;
            this.gridBasketControl.Size = new System.Drawing.Size(700, 423);
            this.gridBasketControl.TabIndex = 3;
            this.gridBasketControl.UIStyle = Xceed.UI.UIStyle.Standard;
            this.gridBasketControl.Resize += new System.EventHandler(this.gridBasketControl_Resize);
            this.gridBasketControl.DragOver += new System.Windows.Forms.DragEventHandler(this.gridBasketControl_DragOver);
            this.gridBasketControl.CurrentCellChanged += new System.EventHandler(this.gridBasketControl_CurrentCellChanged);
            this.gridBasketControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridBasketControl_KeyDown);
            this.gridBasketControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridBasketControl_DragDrop);
            // 
            // columnChecked
            // 
            this.columnChecked.Fixed = true;
            this.columnChecked.MaxWidth = 25;
            this.columnChecked.MinWidth = 25;
            this.columnChecked.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnChecked.Title = "Chk";
            this.columnChecked.Visible = false;
            this.columnChecked.VisibleIndex = 0;
            this.columnChecked.Width = 25;
            this.columnChecked.Initialize("Checked", typeof(bool));
            // 
            // columnSymbolData
            // 
            this.columnSymbolData.CellEditorDisplayConditions = Xceed.Grid.CellEditorDisplayConditions.KeyDown | Xceed.Grid.CellEditorDisplayConditions.ControlAsyncKeyStateDown;
            this.columnSymbolData.Fixed = true;
            this.columnSymbolData.MaxWidth = 300;
            this.columnSymbolData.MinWidth = 10;
            this.columnSymbolData.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnSymbolData.Title = "Symbol";
            this.columnSymbolData.VisibleIndex = 1;
            this.columnSymbolData.Width = 65;
            this.columnSymbolData.Initialize("Symbol", typeof(string));
            // 
            // columnQuantity
            // 
            this.columnQuantity.Fixed = true;
            this.columnQuantity.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnQuantity.MaxWidth = 85;
            this.columnQuantity.MinWidth = 30;
            this.columnQuantity.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnQuantity.Title = "Quantity";
            this.columnQuantity.VisibleIndex = 2;
            this.columnQuantity.Width = 70;
            this.columnQuantity.Initialize("Quantity", typeof(string));
            // 
            // columnPriceLevel
            // 
            this.columnPriceLevel.Fixed = true;
            this.columnPriceLevel.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnPriceLevel.MaxWidth = 85;
            this.columnPriceLevel.MinWidth = 30;
            this.columnPriceLevel.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnPriceLevel.Title = "Price Level";
            this.columnPriceLevel.VisibleIndex = 3;
            this.columnPriceLevel.Width = 70;
            this.columnPriceLevel.Initialize("PriceLevel", typeof(double));
            // 
            // columnOrderType
            // 
            this.columnOrderType.Fixed = true;
            this.columnOrderType.MaxWidth = 250;
            this.columnOrderType.MinWidth = 120;
            this.columnOrderType.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnOrderType.Title = "Type";
            this.columnOrderType.VisibleIndex = 4;
            this.columnOrderType.Width = 120;
            this.columnOrderType.Initialize("OrderType", typeof(string));
            // 
            // columnValid
            // 
            this.columnValid.Fixed = true;
            this.columnValid.MaxWidth = 200;
            this.columnValid.MinWidth = 120;
            this.columnValid.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnValid.VisibleIndex = 5;
            this.columnValid.Width = 120;
            this.columnValid.Initialize("Valid", typeof(string));
            // 
            // columnVenue
            // 
            this.columnVenue.Fixed = true;
            this.columnVenue.MaxWidth = 60;
            this.columnVenue.MinWidth = 60;
            this.columnVenue.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnVenue.Title = "Venue";
            this.columnVenue.VisibleIndex = 6;
            this.columnVenue.Width = 60;
            this.columnVenue.Initialize("Venue", typeof(string));
            // 
            // columnSide
            // 
            this.columnSide.Fixed = true;
            this.columnSide.MaxWidth = 50;
            this.columnSide.MinWidth = 50;
            this.columnSide.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnSide.Title = "Side";
            this.columnSide.VisibleIndex = 7;
            this.columnSide.Width = 50;
            this.columnSide.Initialize("Side", typeof(string));
            // 
            // columnAccount
            // 
            this.columnAccount.Fixed = true;
            this.columnAccount.MaxWidth = 200;
            this.columnAccount.MinWidth = 120;
            this.columnAccount.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnAccount.Title = "Account";
            this.columnAccount.VisibleIndex = 8;
            this.columnAccount.Width = 120;
            this.columnAccount.Initialize("Account", typeof(string));
            // 
            // columnTradeButtons
            // 
            this.columnTradeButtons.CanBeSorted = true;
            this.columnTradeButtons.Fixed = true;
            this.columnTradeButtons.MaxWidth = 55;
            this.columnTradeButtons.MinWidth = 55;
            this.columnTradeButtons.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnTradeButtons.Title = "";
            this.columnTradeButtons.VisibleIndex = 9;
            this.columnTradeButtons.Width = 55;
            this.columnTradeButtons.Initialize("TradeButtons", typeof(string));
            // 
            // columnStockName
            // 
            this.columnStockName.MinWidth = 200;
            this.columnStockName.ReadOnly = true;
            this.columnStockName.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnStockName.Title = "Stock Name";
            this.columnStockName.VisibleIndex = 10;
            this.columnStockName.Width = 200;
            this.columnStockName.Initialize("StockName", typeof(string));
            // 
            // columnPeriod
            // 
            this.columnPeriod.MinWidth = 120;
            this.columnPeriod.ReadOnly = true;
            this.columnPeriod.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnPeriod.Title = "Period";
            this.columnPeriod.VisibleIndex = 11;
            this.columnPeriod.Width = 120;
            this.columnPeriod.Initialize("Period", typeof(string));
            // 
            // columnBidVol
            // 
            this.columnBidVol.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnBidVol.ReadOnly = true;
            this.columnBidVol.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnBidVol.Title = "Bid Vol";
            this.columnBidVol.VisibleIndex = 12;
            this.columnBidVol.Width = 75;
            this.columnBidVol.Initialize("BidVol", typeof(double));
            this.columnBidVol.Visible = false;
            // 
            // columnBid
            // 
            this.columnBid.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnBid.ReadOnly = true;
            this.columnBid.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnBid.Title = "Bid";
            this.columnBid.VisibleIndex = 13;
            this.columnBid.Width = 70;
            this.columnBid.Initialize("Bid", typeof(double));
            // 
            // columnAsk
            // 
            this.columnAsk.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnAsk.ReadOnly = true;
            this.columnAsk.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnAsk.Title = "Ask";
            this.columnAsk.VisibleIndex = 14;
            this.columnAsk.Width = 70;
            this.columnAsk.Initialize("Ask", typeof(double));
            // 
            // columnAskVol
            // 
            this.columnAskVol.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnAskVol.ReadOnly = true;
            this.columnAskVol.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnAskVol.Title = "Ask Vol";
            this.columnAskVol.VisibleIndex = 15;
            this.columnAskVol.Width = 75;
            this.columnAskVol.Initialize("AskVol", typeof(double));
            this.columnAskVol.Visible = false;
            // 
            // columnLast
            // 
            this.columnLast.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnLast.ReadOnly = true;
            this.columnLast.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnLast.Title = "Last";
            this.columnLast.Visible = false;
            this.columnLast.VisibleIndex = 16;
            this.columnLast.Width = 70;
            this.columnLast.Initialize("Last", typeof(double));
            // 
            // columnNet
            // 
            this.columnNet.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnNet.ReadOnly = true;
            this.columnNet.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnNet.Title = "Net";
            this.columnNet.Visible = false;
            this.columnNet.VisibleIndex = 17;
            this.columnNet.Width = 65;
            this.columnNet.Initialize("Net", typeof(double));
            // 
            // columnChange
            // 
            this.columnChange.BackColor = System.Drawing.Color.Black;
            this.columnChange.CanBeGrouped = false;
            this.columnChange.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnChange.ReadOnly = true;
            this.columnChange.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnChange.Title = "%Chg";
            this.columnChange.Visible = false;
            this.columnChange.VisibleIndex = 18;
            this.columnChange.Width = 50;
            this.columnChange.Initialize("Change", typeof(double));
            // 
            // columnCumVolume
            // 
            this.columnCumVolume.BackColor = System.Drawing.Color.Black;
            this.columnCumVolume.CanBeGrouped = false;
            this.columnCumVolume.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnCumVolume.ReadOnly = true;
            this.columnCumVolume.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnCumVolume.Title = "Cum Vol";
            this.columnCumVolume.Visible = false;
            this.columnCumVolume.VisibleIndex = 19;
            this.columnCumVolume.Width = 75;
            this.columnCumVolume.Initialize("CumVol", typeof(double));
            // 
            // columnClosePrice
            // 
            this.columnClosePrice.BackColor = System.Drawing.Color.Black;
            this.columnClosePrice.CanBeGrouped = false;
            this.columnClosePrice.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnClosePrice.ReadOnly = true;
            this.columnClosePrice.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnClosePrice.Title = "Close Price";
            this.columnClosePrice.Visible = false;
            this.columnClosePrice.VisibleIndex = 20;
            this.columnClosePrice.Width = 70;
            this.columnClosePrice.Initialize("ClosePrice", typeof(double));
            // 
            // columnOpenPrice
            // 
            this.columnOpenPrice.BackColor = System.Drawing.Color.Black;
            this.columnOpenPrice.CanBeGrouped = false;
            this.columnOpenPrice.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnOpenPrice.ReadOnly = true;
            this.columnOpenPrice.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnOpenPrice.Title = "Open Price";
            this.columnOpenPrice.Visible = false;
            this.columnOpenPrice.VisibleIndex = 21;
            this.columnOpenPrice.Width = 70;
            this.columnOpenPrice.Initialize("OpenPrice", typeof(double));
            // 
            // columnTradeHigh
            // 
            this.columnTradeHigh.BackColor = System.Drawing.Color.Black;
            this.columnTradeHigh.CanBeGrouped = false;
            this.columnTradeHigh.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnTradeHigh.ReadOnly = true;
            this.columnTradeHigh.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnTradeHigh.Title = "Trade High";
            this.columnTradeHigh.Visible = false;
            this.columnTradeHigh.VisibleIndex = 22;
            this.columnTradeHigh.Width = 70;
            this.columnTradeHigh.Initialize("TradeHigh", typeof(double));
            // 
            // columnTradeLow
            // 
            this.columnTradeLow.BackColor = System.Drawing.Color.Black;
            this.columnTradeLow.CanBeGrouped = false;
            this.columnTradeLow.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            this.columnTradeLow.ReadOnly = true;
            this.columnTradeLow.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnTradeLow.Title = "Trade Low";
            this.columnTradeLow.Visible = false;
            this.columnTradeLow.VisibleIndex = 23;
            this.columnTradeLow.Width = 70;
            this.columnTradeLow.Initialize("TradeLow", typeof(double));
            // 
            // columnTickChart
            // 
            this.columnTickChart.BackColor = System.Drawing.Color.Transparent;
            this.columnTickChart.CanBeGrouped = false;
            this.columnTickChart.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
            this.columnTickChart.VerticalAlignment = Xceed.Grid.VerticalAlignment.Top;
            this.columnTickChart.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnTickChart.Title = "";
            this.columnTickChart.VisibleIndex = 24;
            this.columnTickChart.Width = 16;
            this.columnTickChart.Initialize("TickChart", typeof(string));
            // 
            // columnReutersNews
            // 
            this.columnReutersNews.BackColor = System.Drawing.Color.Transparent;
            this.columnReutersNews.CanBeGrouped = false;
            this.columnReutersNews.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
            this.columnReutersNews.VerticalAlignment = Xceed.Grid.VerticalAlignment.Top;
            this.columnReutersNews.SortDirection = Xceed.Grid.SortDirection.None;
            this.columnReutersNews.Title = "";
            this.columnReutersNews.VisibleIndex = 24;
            this.columnReutersNews.Width = 16;
            this.columnReutersNews.Initialize("ReutersNews", typeof(string));
            // 
            // m_ContextMenu
            // 
            this.m_ContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miCopy,
            this.miPaste,
            this.miSelectAll,
            this.toolStripSeparator1,
            this.miDeleteRow,
            this.miDeleteSelection,
            this.miDeleteAll,
            this.toolStripSeparator2,
            this.miSendRow,
            this.miSendSelection,
            this.miSendAll,
            this.toolStripSeparator3});
            this.m_ContextMenu.AddL2Items();
            this.m_ContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator4,
            this.miFontSize,
            this.miSelectColumns});
            this.m_ContextMenu.Name = "m_ContextMenu";
            this.m_ContextMenu.Size = new System.Drawing.Size(155, 402);
            this.m_ContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
            this.m_ContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
            // 
            // miCopy
            // 
            this.miCopy.Name = "miCopy";
            this.miCopy.Size = new System.Drawing.Size(154, 22);
            this.miCopy.Text = "&Copy";
            // 
            // miPaste
            // 
            this.miPaste.Name = "miPaste";
            this.miPaste.Size = new System.Drawing.Size(154, 22);
            this.miPaste.Text = "&Paste";
            // 
            // miSelectAll
            // 
            this.miSelectAll.Name = "miSelectAll";
            this.miSelectAll.Size = new System.Drawing.Size(154, 22);
            this.miSelectAll.Text = "Select &All";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(151, 6);
            // 
            // miDeleteRow
            // 
            this.miDeleteRow.Image = CALRIRIX.WatchlistPro.Properties.Resources.iconDeleteOne;
            this.miDeleteRow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.miDeleteRow.ImageTransparentColor = System.Drawing.Color.White;
            this.miDeleteRow.Name = "miDeleteRow";
            this.miDeleteRow.Size = new System.Drawing.Size(154, 22);
            this.miDeleteRow.Text = "Delete &Row";
            this.miDeleteRow.Visible = false;
            // 
            // miDeleteSelection
            // 
            this.miDeleteSelection.Image = CALRIRIX.WatchlistPro.Properties.Resources.iconDeleteSelection;
            this.miDeleteSelection.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.miDeleteSelection.ImageTransparentColor = System.Drawing.Color.White;
            this.miDeleteSelection.Name = "miDeleteSelection";
            this.miDeleteSelection.Size = new System.Drawing.Size(154, 22);
            this.miDeleteSelection.Text = "&Delete Selection";
            // 
            // miDeleteAll
            // 
            this.miDeleteAll.Image = CALRIRIX.WatchlistPro.Properties.Resources.iconDeleteAll;
            this.miDeleteAll.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.miDeleteAll.ImageTransparentColor = System.Drawing.Color.White;
            this.miDeleteAll.Name = "miDeleteAll";
            this.miDeleteAll.Size = new System.Drawing.Size(154, 22);
            this.miDeleteAll.Text = "D&elete All";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(151, 6);
            // 
            // miSendRow
            // 
            this.miSendRow.Image = CALRIRIX.WatchlistPro.Properties.Resources.iconSendOne;
            this.miSendRow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.miSendRow.ImageTransparentColor = System.Drawing.Color.White;
            this.miSendRow.Name = "miSendRow";
            this.miSendRow.Size = new System.Drawing.Size(154, 22);
            this.miSendRow.Text = "Se&nd Row";
            this.miSendRow.Visible = false;
            // 
            // miSendSelection
            // 
            this.miSendSelection.Image = CALRIRIX.WatchlistPro.Properties.Resources.iconSendSelection;
            this.miSendSelection.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.miSendSelection.ImageTransparentColor = System.Drawing.Color.White;
            this.miSendSelection.Name = "miSendSelection";
            this.miSendSelection.Size = new System.Drawing.Size(154, 22);
            this.miSendSelection.Text = "Send Selec&tion";
            // 
            // miSendAll
            // 
            this.miSendAll.Image = CALRIRIX.WatchlistPro.Properties.Resources.iconSendAll;
            this.miSendAll.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.miSendAll.ImageTransparentColor = System.Drawing.Color.White;
            this.miSendAll.Name = "miSendAll";
            this.miSendAll.Size = new System.Drawing.Size(154, 22);
            this.miSendAll.Text = "&Send All";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(151, 6);
            // 
            // miFontSize
            // 
            this.miFontSize.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miFontSizeLargest,
            this.miFontSizeLarge,
            this.miFontSizeMedium,
            this.miFontSizeNormal});
            this.miFontSize.Name = "miFontSize";
            this.miFontSize.Size = new System.Drawing.Size(154, 22);
            this.miFontSize.Text = "&Font size";
            this.miFontSize.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.miFontSize_DropDownItemClicked);
            // 
            // miFontSizeLargest
            // 
            this.miFontSizeLargest.Name = "miFontSizeLargest";
            this.miFontSizeLargest.Size = new System.Drawing.Size(110, 22);
            this.miFontSizeLargest.Tag = "16";
            this.miFontSizeLargest.Text = "L&argest";
            // 
            // miFontSizeLarge
            // 
            this.miFontSizeLarge.Name = "miFontSizeLarge";
            this.miFontSizeLarge.Size = new System.Drawing.Size(110, 22);
            this.miFontSizeLarge.Tag = "12";
            this.miFontSizeLarge.Text = "&Large";
            // 
            // miFontSizeMedium
            // 
            this.miFontSizeMedium.Name = "miFontSizeMedium";
            this.miFontSizeMedium.Size = new System.Drawing.Size(110, 22);
            this.miFontSizeMedium.Tag = "10";
            this.miFontSizeMedium.Text = "&Medium";
            // 
            // miFontSizeNormal
            // 
            this.miFontSizeNormal.Name = "miFontSizeNormal";
            this.miFontSizeNormal.Size = new System.Drawing.Size(110, 22);
            this.miFontSizeNormal.Tag = "8.25";
            this.miFontSizeNormal.Text = "&Normal";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(151, 6);
            // 
            // dataRowTemplate1
            // 
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column121);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column1);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column4);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column5);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column6);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column15);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column3);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column14);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column2);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column44);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column7);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column8);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column9);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column10);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column11);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column12);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column13);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column25);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column26);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column27);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column28);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column29);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column40);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column41);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column42);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column43);
            this.dataRowTemplate1.RowSelector.BackColor = System.Drawing.SystemColors.Control;
            this.dataRowTemplate1.RowSelector.EditImageIndex = -1;
            dataRowTemplate1.EndingEdit += dataRowTemplate1_EndingEdit;
            dataRowTemplate1.ValidationError += dataRowTemplate1_ValidationError;

            dataRowTemplate1.Symbol = null;
            // 
            // celldataRowTemplate1column121
            // 
            this.celldataRowTemplate1column121.CanBeCurrent = false;
            this.celldataRowTemplate1column121.Initialize("Checked");
            // 
            // celldataRowTemplate1column1
            // 
            this.celldataRowTemplate1column1.ForeColor = System.Drawing.Color.White;
            this.celldataRowTemplate1column1.Initialize("Symbol");
            // 
            // celldataRowTemplate1column4
            // 
            this.celldataRowTemplate1column4.ForeColor = System.Drawing.Color.White;
            this.celldataRowTemplate1column4.Initialize("Quantity");
            // 
            // celldataRowTemplate1column5
            // 
            this.celldataRowTemplate1column5.ForeColor = System.Drawing.Color.White;
            this.celldataRowTemplate1column5.Initialize("PriceLevel");
            // 
            // celldataRowTemplate1column6
            // 
            this.celldataRowTemplate1column6.ForeColor = System.Drawing.Color.White;
            this.celldataRowTemplate1column6.Initialize("OrderType");
            // 
            // celldataRowTemplate1column15
            // 
            this.celldataRowTemplate1column15.ForeColor = System.Drawing.Color.White;
            this.celldataRowTemplate1column15.Initialize("Valid");
            // 
            // celldataRowTemplate1column3
            // 
            this.celldataRowTemplate1column3.ForeColor = System.Drawing.Color.White;
            this.celldataRowTemplate1column3.Initialize("Side");
            // 
            // celldataRowTemplate1column14
            // 
            this.celldataRowTemplate1column14.Initialize("TradeButtons");
            // 
            // celldataRowTemplate1column2
            // 
            this.celldataRowTemplate1column2.DoubleClick += new System.EventHandler(this.StockNameColDoubleClick);
            this.celldataRowTemplate1column2.Initialize("StockName");
            // 
            // celldataRowTemplate1column7
            // 
            this.celldataRowTemplate1column7.DoubleClick += new System.EventHandler(this.celldataRowTemplate1columnVolume_DoubleClick);
            this.celldataRowTemplate1column7.Initialize("BidVol");
            // 
            // celldataRowTemplate1column8
            // 
            this.celldataRowTemplate1column8.DoubleClick += new System.EventHandler(this.celldataRowTemplate1columnBidAsk_DoubleClick);
            this.celldataRowTemplate1column8.Initialize("Bid");
            // 
            // celldataRowTemplate1column9
            // 
            this.celldataRowTemplate1column9.DoubleClick += new System.EventHandler(this.celldataRowTemplate1columnBidAsk_DoubleClick);
            this.celldataRowTemplate1column9.Initialize("Ask");
            // 
            // celldataRowTemplate1column10
            // 
            this.celldataRowTemplate1column10.DoubleClick += new System.EventHandler(this.celldataRowTemplate1columnVolume_DoubleClick);
            this.celldataRowTemplate1column10.Initialize("AskVol");
            // 
            // celldataRowTemplate1column11
            // 
            this.celldataRowTemplate1column11.DoubleClick += new System.EventHandler(this.celldataRowTemplate1columnBidAsk_DoubleClick);
            this.celldataRowTemplate1column11.Initialize("Last");
            // 
            // celldataRowTemplate1column12
            // 
            this.celldataRowTemplate1column12.Initialize("Net");
            // 
            // celldataRowTemplate1column13
            // 
            this.celldataRowTemplate1column13.Initialize("Change");
            // 
            // celldataRowTemplate1column25
            // 
            this.celldataRowTemplate1column25.Initialize("CumVol");
            // 
            // celldataRowTemplate1column26
            // 
            this.celldataRowTemplate1column26.Initialize("ClosePrice");
            // 
            // celldataRowTemplate1column27
            // 
            this.celldataRowTemplate1column27.Initialize("OpenPrice");
            // 
            // celldataRowTemplate1column28
            // 
            this.celldataRowTemplate1column28.Initialize("TradeHigh");
            // 
            // celldataRowTemplate1column29
            // 
            this.celldataRowTemplate1column29.Initialize("TradeLow");
            // 
            // celldataRowTemplate1column40
            // 
            this.celldataRowTemplate1column40.Initialize("TickChart");
            // 
            // celldataRowTemplate1column41
            // 
            this.celldataRowTemplate1column41.Initialize("ReutersNews");
            // 
            // celldataRowTemplate1column42
            // 
            this.celldataRowTemplate1column42.ForeColor = System.Drawing.Color.White;
            this.celldataRowTemplate1column42.Initialize("Account");
            // 
            // celldataRowTemplate1column43
            // 
            this.celldataRowTemplate1column43.ForeColor = System.Drawing.Color.White;
            this.celldataRowTemplate1column43.Initialize("Venue");
            // 
            // celldataRowTemplate1column44
            // 
            this.celldataRowTemplate1column44.Initialize("Period");
            // 
            // groupByRow1
            // 
            this.groupByRow1.Visible = false;
            // 
            // columnManagerRow1
            // 
            this.columnManagerRow1.BackColor = System.Drawing.Color.White;
            this.columnManagerRow1.Cells.Add(this.colMgrChecked);
            this.columnManagerRow1.Cells.Add(this.colMgrSymbolData);
            this.columnManagerRow1.Cells.Add(this.colMgrVenue);
            this.columnManagerRow1.Cells.Add(this.colMgrQuantity);
            this.columnManagerRow1.Cells.Add(this.colMgrPriceLevel);
            this.columnManagerRow1.Cells.Add(this.colMgrOrderType);
            this.columnManagerRow1.Cells.Add(this.colMgrValid);
            this.columnManagerRow1.Cells.Add(this.colMgrSide);
            this.columnManagerRow1.Cells.Add(this.colMgrTradeButtons);
            this.columnManagerRow1.Cells.Add(this.colMgrStockName);
            this.columnManagerRow1.Cells.Add(this.colMgrPeriod);
            this.columnManagerRow1.Cells.Add(this.colMgrBidVol);
            this.columnManagerRow1.Cells.Add(this.colMgrBid);
            this.columnManagerRow1.Cells.Add(this.colMgrAsk);
            this.columnManagerRow1.Cells.Add(this.colMgrAskVol);
            this.columnManagerRow1.Cells.Add(this.colMgrLast);
            this.columnManagerRow1.Cells.Add(this.colMgrNet);
            this.columnManagerRow1.Cells.Add(this.colMgrChange);
            this.columnManagerRow1.Cells.Add(this.colMgrCumVol);
            this.columnManagerRow1.Cells.Add(this.colMgrClosePrice);
            this.columnManagerRow1.Cells.Add(this.colMgrOpenPrice);
            this.columnManagerRow1.Cells.Add(this.colMgrTradeHigh);
            this.columnManagerRow1.Cells.Add(this.colMgrTradeLow);
            this.columnManagerRow1.Cells.Add(this.colMgrTickChart);
            this.columnManagerRow1.Cells.Add(this.colMgrReutersNews);
            this.columnManagerRow1.Cells.Add(this.colMgrAccount);
            this.columnManagerRow1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnManagerRow1.ForeColor = System.Drawing.Color.Black;
            this.columnManagerRow1.VisibleWhenCollapsed = false;
            // 
            // colMgrChecked
            // 
            this.colMgrChecked.Initialize("Checked");
            // 
            // colMgrSymbolData
            // 
            this.colMgrSymbolData.Initialize("Symbol");
            // 
            // colMgrVenue
            // 
            this.colMgrVenue.Initialize("Venue");
            // 
            // colMgrQuantity
            // 
            this.colMgrQuantity.Initialize("Quantity");
            // 
            // colMgrPriceLevel
            // 
            this.colMgrPriceLevel.Initialize("PriceLevel");
            // 
            // colMgrOrderType
            // 
            this.colMgrOrderType.Initialize("OrderType");
            // 
            // colMgrValid
            // 
            this.colMgrValid.Initialize("Valid");
            // 
            // colMgrSide
            // 
            this.colMgrSide.Initialize("Side");
            // 
            // colMgrTradeButtons
            // 
            this.colMgrTradeButtons.Initialize("TradeButtons");
            // 
            // colMgrStockName
            // 
            this.colMgrStockName.Initialize("StockName");
            // 
            // colMgrPeriod
            // 
            this.colMgrPeriod.Initialize("Period");
            // 
            // colMgrBidVol
            // 
            this.colMgrBidVol.Initialize("BidVol");
            // 
            // colMgrBid
            // 
            this.colMgrBid.Initialize("Bid");
            // 
            // colMgrAsk
            // 
            this.colMgrAsk.Initialize("Ask");
            // 
            // colMgrAskVol
            // 
            this.colMgrAskVol.Initialize("AskVol");
            // 
            // colMgrLast
            // 
            this.colMgrLast.Initialize("Last");
            // 
            // colMgrNet
            // 
            this.colMgrNet.Initialize("Net");
            // 
            // colMgrChange
            // 
            this.colMgrChange.Initialize("Change");
            // 
            // colMgrCumVol
            // 
            this.colMgrCumVol.Initialize("CumVol");
            // 
            // colMgrClosePrice
            // 
            this.colMgrClosePrice.Initialize("ClosePrice");
            // 
            // colMgrOpenPrice
            // 
            this.colMgrOpenPrice.Initialize("OpenPrice");
            // 
            // colMgrTradeHigh
            // 
            this.colMgrTradeHigh.Initialize("TradeHigh");
            // 
            // colMgrTradeLow
            // 
            this.colMgrTradeLow.Initialize("TradeLow");
            // 
            // colMgrTickChart
            // 
            this.colMgrTickChart.Initialize("TickChart");
            // 
            // colMgrReutersNews
            // 
            this.colMgrReutersNews.Initialize("ReutersNews");
            // 
            // colMgrAccount
            // 
            this.colMgrAccount.Initialize("Account");
            // 
            // insertionRow1
            // 
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column121);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column1);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column4);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column5);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column6);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column15);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column3);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column14);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column2);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column44);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column7);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column8);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column9);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column10);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column11);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column12);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column13);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column25);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column26);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column27);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column28);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column29);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column40);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column41);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column42);
            this.insertionRow1.Cells.Add(this.cellinsertionRow1column43);
            // 
            // cellinsertionRow1column121
            // 
            this.cellinsertionRow1column121.CanBeCurrent = false;
            this.cellinsertionRow1column121.Initialize("Checked");
            // 
            // cellinsertionRow1column1
            // 
            this.cellinsertionRow1column1.BackColor = System.Drawing.Color.White;
            this.cellinsertionRow1column1.ForeColor = System.Drawing.Color.Black;
            this.cellinsertionRow1column1.Initialize("Symbol");
            // 
            // cellinsertionRow1column4
            // 
            this.cellinsertionRow1column4.CanBeCurrent = false;
            this.cellinsertionRow1column4.ReadOnly = true;
            this.cellinsertionRow1column4.Initialize("Quantity");
            // 
            // cellinsertionRow1column5
            // 
            this.cellinsertionRow1column5.CanBeCurrent = false;
            this.cellinsertionRow1column5.ReadOnly = true;
            this.cellinsertionRow1column5.Initialize("PriceLevel");
            // 
            // cellinsertionRow1column6
            // 
            this.cellinsertionRow1column6.CanBeCurrent = false;
            this.cellinsertionRow1column6.ReadOnly = true;
            this.cellinsertionRow1column6.Initialize("OrderType");
            // 
            // cellinsertionRow1column15
            // 
            this.cellinsertionRow1column15.CanBeCurrent = false;
            this.cellinsertionRow1column15.ReadOnly = true;
            this.cellinsertionRow1column15.Initialize("Valid");
            // 
            // cellinsertionRow1column3
            // 
            this.cellinsertionRow1column3.CanBeCurrent = false;
            this.cellinsertionRow1column3.ReadOnly = true;
            this.cellinsertionRow1column3.Initialize("Side");
            // 
            // cellinsertionRow1column14
            // 
            this.cellinsertionRow1column14.CanBeCurrent = false;
            this.cellinsertionRow1column14.ReadOnly = true;
            this.cellinsertionRow1column14.Visible = false;
            this.cellinsertionRow1column14.Initialize("TradeButtons");
            // 
            // cellinsertionRow1column2
            // 
            this.cellinsertionRow1column2.CanBeCurrent = false;
            this.cellinsertionRow1column2.Initialize("StockName");
            // 
            // cellinsertionRow1column7
            // 
            this.cellinsertionRow1column7.CanBeCurrent = false;
            this.cellinsertionRow1column7.Visible = false;
            this.cellinsertionRow1column7.Initialize("BidVol");
            // 
            // cellinsertionRow1column8
            // 
            this.cellinsertionRow1column8.CanBeCurrent = false;
            this.cellinsertionRow1column8.Visible = false;
            this.cellinsertionRow1column8.Initialize("Bid");
            // 
            // cellinsertionRow1column9
            // 
            this.cellinsertionRow1column9.CanBeCurrent = false;
            this.cellinsertionRow1column9.Visible = false;
            this.cellinsertionRow1column9.Initialize("Ask");
            // 
            // cellinsertionRow1column10
            // 
            this.cellinsertionRow1column10.CanBeCurrent = false;
            this.cellinsertionRow1column10.Visible = false;
            this.cellinsertionRow1column10.Initialize("AskVol");
            // 
            // cellinsertionRow1column11
            // 
            this.cellinsertionRow1column11.CanBeCurrent = false;
            this.cellinsertionRow1column11.Visible = false;
            this.cellinsertionRow1column11.Initialize("Last");
            // 
            // cellinsertionRow1column12
            // 
            this.cellinsertionRow1column12.CanBeCurrent = false;
            this.cellinsertionRow1column12.Visible = false;
            this.cellinsertionRow1column12.Initialize("Net");
            // 
            // cellinsertionRow1column13
            // 
            this.cellinsertionRow1column13.CanBeCurrent = false;
            this.cellinsertionRow1column13.ReadOnly = true;
            this.cellinsertionRow1column13.Visible = false;
            this.cellinsertionRow1column13.Initialize("Change");
            // 
            // cellinsertionRow1column25
            // 
            this.cellinsertionRow1column25.CanBeCurrent = false;
            this.cellinsertionRow1column25.ReadOnly = true;
            this.cellinsertionRow1column25.Visible = false;
            this.cellinsertionRow1column25.Initialize("CumVol");
            // 
            // cellinsertionRow1column26
            // 
            this.cellinsertionRow1column26.CanBeCurrent = false;
            this.cellinsertionRow1column26.ReadOnly = true;
            this.cellinsertionRow1column26.Visible = false;
            this.cellinsertionRow1column26.Initialize("ClosePrice");
            // 
            // cellinsertionRow1column27
            // 
            this.cellinsertionRow1column27.CanBeCurrent = false;
            this.cellinsertionRow1column27.ReadOnly = true;
            this.cellinsertionRow1column27.Visible = false;
            this.cellinsertionRow1column27.Initialize("OpenPrice");
            // 
            // cellinsertionRow1column28
            // 
            this.cellinsertionRow1column28.CanBeCurrent = false;
            this.cellinsertionRow1column28.ReadOnly = true;
            this.cellinsertionRow1column28.Visible = false;
            this.cellinsertionRow1column28.Initialize("TradeHigh");
            // 
            // cellinsertionRow1column29
            // 
            this.cellinsertionRow1column29.CanBeCurrent = false;
            this.cellinsertionRow1column29.ReadOnly = true;
            this.cellinsertionRow1column29.Visible = false;
            this.cellinsertionRow1column29.Initialize("TradeLow");
            // 
            // cellinsertionRow1column40
            // 
            this.cellinsertionRow1column40.CanBeCurrent = false;
            this.cellinsertionRow1column40.ReadOnly = true;
            this.cellinsertionRow1column40.Visible = false;
            this.cellinsertionRow1column40.Initialize("TickChart");
            // 
            // cellinsertionRow1column41
            // 
            this.cellinsertionRow1column41.CanBeCurrent = false;
            this.cellinsertionRow1column41.ReadOnly = true;
            this.cellinsertionRow1column41.Visible = false;
            this.cellinsertionRow1column41.Initialize("ReutersNews");
            // 
            // cellinsertionRow1column42
            // 
            this.cellinsertionRow1column42.CanBeCurrent = false;
            this.cellinsertionRow1column42.ReadOnly = !UserManager.IsIGUser;
            this.cellinsertionRow1column42.Initialize("Account");
            // 
            // cellinsertionRow1column43
            // 
            this.cellinsertionRow1column43.CanBeCurrent = false;
            this.cellinsertionRow1column43.ReadOnly = true;
            this.cellinsertionRow1column43.Initialize("Venue");
            // 
            // cellinsertionRow1column44
            // 
            this.cellinsertionRow1column44.CanBeCurrent = false;
            this.cellinsertionRow1column44.ReadOnly = true;
            this.cellinsertionRow1column44.Initialize("Period");
            // 
            // BasketGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.gridBasketControl);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "BasketGrid";
            this.Size = new System.Drawing.Size(700, 423);
            this.VisibleChanged += new System.EventHandler(this.BasketGrid_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(gridBasketControl)).EndInit();
            m_ContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(columnManagerRow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(insertionRow1)).EndInit();
            ResumeLayout(false);

        }

        /// <summary>
        /// The flag is true when a valid trade has appeared and false when none remain, as
        /// TradeCreated decides.
        /// </summary>
        public delegate void ValidTradeCreatedDlg(bool enabled);

        /// <summary>
        /// Number of committed data rows; the insertion row is not counted.
        /// </summary>
        internal int RowCount
        {
            get { return gridBasketControl.DataRows.Count; }
        }
        #endregion

        /// <summary>
        /// Null when Init created no services; Dispose also sets it to null.
        /// </summary>
        internal AccountManager AccountManager
        {
            get { return _accountManager; }
        }

        /// <summary>
        /// True while InsertNewRows runs, including during the DoEvents calls inside it, so code
        /// reached from that message pumping can see it set.
        /// </summary>
        internal bool LoadingData
        {
            get { return m_loadingInstruments; }
        }

        /// <summary>
        /// Links a grid column to its pricing field, and decides whether a value of zero is shown
        /// or left blank.
        /// </summary>
        public class BasketColumnDetails
        {
            /// <summary>
            /// Pricing field shown by the tagged column.
            /// </summary>
            private readonly Pricing.Fields m_pricingField;
            /// <summary>
            /// Whether a parsed zero is displayed; when false, a zero leaves the cell empty.
            /// </summary>
            private readonly bool m_acceptZero;

            public BasketColumnDetails(Pricing.Fields pricingField, bool acceptZero)
            {
                m_pricingField = pricingField;
                m_acceptZero = acceptZero;
            }

            public Pricing.Fields PricingField
            {
                get { return m_pricingField; }
            }

            public bool AcceptZero
            {
                get { return m_acceptZero; }
            }

            /// <summary>
            /// Chooses the conversion by the column's data type: long and double columns parse the
            /// text, anything else stores it unchanged, as with the string columns StockName and
            /// Period.
            /// </summary>
            public void DisplayCellValue(Cell cell, string value)
            {
                Column column = cell.ParentColumn;

                if (column.DataType == typeof(long))
                {
                    SetCellValueInt64(cell, value);
                }
                else if (column.DataType == typeof(double))
                {
                    SetCellValueDouble(cell, value);

                }
                else
                {
                    cell.Value = value;
                }
            }

            /// <summary>
            /// Parsing uses the current culture. For example, "0" on the Bid column, which rejects
            /// zero, empties the cell, while on Net it shows 0; text that does not parse empties
            /// the cell either way.
            /// </summary>
            private void SetCellValueDouble(Cell cell, string value)
            {
                double dblVal;

                if (Double.TryParse(value, out dblVal))
                {
                    // Zero is shown only for columns that accept it; elsewhere it, or any value
                    // that does not parse, leaves the cell empty.
                    if (m_acceptZero || Math.Abs(dblVal - 0) > Double.Epsilon)
                    {
                        cell.Value = dblVal;
                    }
                    else
                    {
                        cell.Value = null;
                    }
                }
                else
                    cell.Value = null;
            }

            /// <summary>
            /// Same rule for long columns: "0" is kept only when zero is accepted, and non-numeric
            /// text clears the cell.
            /// </summary>
            private void SetCellValueInt64(Cell cell, string value)
            {
                long i64Val;

                if (long.TryParse(value, out i64Val))
                {
                    if (m_acceptZero || i64Val != 0)
                    {
                        cell.Value = i64Val;
                    }
                    else
                    {
                        cell.Value = null;
                    }
                }
                else
                    cell.Value = null;
            }
        }
    }
}
