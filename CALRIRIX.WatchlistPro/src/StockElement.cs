/*
 * Represents one watchlist grid row bound to a single instrument, from the typed symbol through
 * live prices to a built order. ValidateRow resolves the Symbol cell to an instrument definition.
 * Assigning Instrument then drops the old subscription, clears the cells, raises
 * InstrumentChanged, subscribes through the price handler and rebuilds the venue, order type,
 * time-in-force and account editors. Price updates arrive through the PriceUpdate setter under a
 * lock and are marked dirty, and DisplayPrices() later paints the newest one and drives the
 * highlighter. Venues come from the SOR lookup, and picking a venue swaps Instrument for that
 * venue's instrument. BuildDMAOrder reads the editable cells into an order that ValidOrder and
 * ValidateTrade then check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes.Futures;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.OrderManager.OrderTypes;
using CALRIRIX.Business.Pricing;
using CALRIRIX.Business.Pricing.Common;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.SORLookupService;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.VisualStyle.PreDefinedColours;
using CALRIRIX.WatchlistPro.Properties;
using CALRIRIX.WatchlistPro.Types;
using Xceed.Editors;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;

namespace CALRIRIX.WatchlistPro
{
    /// <summary>
    /// The grid clones rows through CreateInstance, so every clone shares the template's timer,
    /// handlers and InstrumentChanged subscribers.
    /// </summary>
    public class StockElement : Xceed.Grid.DataRow
    {
        /// <summary>
        /// Guards _priceUpdate and _dirty, because the PriceUpdate setter and DisplayPrices() may
        /// run on different threads.
        /// </summary>
        private readonly object _priceLock = new object();

        /// <summary>
        /// Raised with the new instrument, the old one (or null), this row, and a flag: true
        /// registers the row for the symbol's prices, false unregisters it.
        /// </summary>
        public event InstrumentChangedNotifier InstrumentChanged;
        /// <summary>
        /// Previous value seen by GetNetDirection. It starts as NaN, so the first value never
        /// reports a direction.
        /// </summary>
        private double _lastNetChange = double.NaN;
        /// <summary>
        /// Reference level that GetMidDirection compares the mid against. DisplayPrices sets it
        /// just before each comparison.
        /// </summary>
        private double _lastMidChange = double.NaN;

        /// <summary>
        /// Optional symbol-to-instrument map that ValidateRow tries before asking the instrument
        /// definition service.
        /// </summary>
        private Dictionary<string, InstrumentDefinitionClass> _instrumentLookup;
        private Timer _timer;
        private InstrumentDefinitionClass _instrument;
        private PriceUpdateL1 _priceUpdate;
        /// <summary>
        /// True when a PriceUpdate has been assigned but not yet painted. DisplayPrices() clears
        /// it, so each update is painted at most once.
        /// </summary>
        private bool _dirty = false;
        private readonly InstrumentDefinition_Handler _instrumentHandler;
        private readonly PriceHandlerL1 _priceHandler;
        private Highlighter _highlighter;
        /// <summary>
        /// Starts as Invalid. Changes go through the Status setter so the error text and row
        /// locking follow.
        /// </summary>
        private StockStatus _status = StockStatus.Invalid;
        /// <summary>
        /// Translated display names of order types that never enter the order type table. It relies
        /// on the static _translator, which is initialised before any instance field.
        /// </summary>
        private readonly List<string> _bannedOrderTypes = new List<string>(new[] { _translator.GetWord("Stop"), _translator.GetWord("Stop Limit"), _translator.GetWord("Stop Market") });
        /// <summary>
        /// Translated display names of time-in-force values that are left out of every TIF table.
        /// </summary>
        private readonly List<string> _bannedTiFs = new List<string>(new[] { _translator.GetWord("Date"), _translator.GetWord("Good till Date") });
        /// <summary>
        /// "N/A" means no default venue is known yet. Only while it holds can a venue whose
        /// exchange short name is "Hybrid" become the default.
        /// </summary>
        private string _defaultVenue = "N/A";
        private string _defaultOrderType = string.Empty;
        private string _defaultValidUntil = string.Empty;
        private string _defaultAccount = string.Empty;
        private static readonly Translator _translator = Translator.Instance;
        /// <summary>
        /// Upper-cased text last resolved by ValidateRow, which compares against it to detect a
        /// changed symbol. ShowStockName later overwrites it with the SOR value or the symbol.
        /// </summary>
        private string _symbol = null;
        /// <summary>
        /// Whether the first update after subscribing has set the price cell colours. It is reset
        /// on every subscribe or unsubscribe.
        /// </summary>
        private bool _snapshotDisplayed = false;
        /// <summary>
        /// Holds a single table "OT" with Key (display name) and Value (order type code) columns,
        /// which backs the order type combo.
        /// </summary>
        private DataSet OTs = new DataSet();
        /// <summary>
        /// Holds one table per order type, named by that order type's code, with Order, TIF and
        /// Value columns. It backs the Valid combo.
        /// </summary>
        private DataSet TIFs = new DataSet();
        /// <summary>
        /// Venues offered for the instrument, bound live to the venue combo. Changes are made under
        /// _venueLock.
        /// </summary>
        private readonly BindingList<WLPVenue> _venues = new BindingList<WLPVenue>();
        private readonly object _venueLock = new object();
        /// <summary>
        /// Order produced by the last successful BuildDMAOrder. It is null before the first build
        /// and after any build that stopped early.
        /// </summary>
        private L2Order_Fix _l2OrderFix = null;
        /// <summary>
        /// Cached tick chart availability. Null means not yet computed, and each instrument change
        /// recomputes it.
        /// </summary>
        private bool? _tickChartAvailable;
        /// <summary>
        /// Set by ChangeVenue while it swaps Instrument. The setter then subscribes
        /// unconditionally, and GetVenues skips re-registering listeners.
        /// </summary>
        bool _venueChangeInProgress = false;

        #region Constructors

        /// <summary>
        /// Clone constructor used by CreateInstance. With no entry assembly it returns at once and
        /// leaves handlers, timer and highlighter unset.
        /// </summary>
        protected StockElement(StockElement template): base(template)
        {
            if (Assembly.GetEntryAssembly() == null) return;
            // The clone gets its own Highlighter on the shared timer only when the template has
            // one.
            if (template._timer != null)
            {
                _timer = template._timer;
                _highlighter = new Highlighter(this, _timer);
            }

            _instrumentHandler = template._instrumentHandler;
            _priceHandler = template._priceHandler;
            // Copies the template's subscriber list, so clones report instrument changes to the
            // same listeners.
            InstrumentChanged += template.InstrumentChanged;
        }

        // method to add order types to our list of order types
        void AddOrderTypeTable(string OT)
        {
            TIFs.Tables.Add(new DataTable(OT));
            TIFs.Tables[OT].Columns.Add(new DataColumn("Order"));
            TIFs.Tables[OT].Columns[0].AllowDBNull = false;
            TIFs.Tables[OT].Columns[0].Unique = false;
            TIFs.Tables[OT].Columns.Add(new DataColumn("TIF"));
            TIFs.Tables[OT].Columns[1].AllowDBNull = false;
            TIFs.Tables[OT].Columns.Add(new DataColumn("Value"));
            TIFs.Tables[OT].Columns[2].AllowDBNull = false;
        }

        /// <summary>
        /// Builds a row with no handlers or timer, using only the base row selector.
        /// </summary>
        public StockElement(RowSelector rowSelector) : base(rowSelector) { }

        /// <summary>
        /// Main constructor. Unlike the clone constructor it creates no Highlighter; assigning the
        /// Timer property does that.
        /// </summary>
        public StockElement(Timer timer, InstrumentDefinition_Handler instrumentHandler, PriceHandlerL1 priceHandler, InstrumentChangedNotifier instrumentDelegate)
        {
            if (Assembly.GetEntryAssembly() == null) return;
            if (timer != null)
            {
                _timer = timer;
            }

            _instrumentHandler = instrumentHandler;
            _priceHandler = priceHandler;
            InstrumentChanged += instrumentDelegate;
        }

        // Stop the data feed
        public void Stop()
        {
            if (Instrument != null)
            {
                RemoveInterest();
                ResetVenues();
                // Assigns the field directly, because the Instrument setter ignores null.
                _instrument = null;
            }

            if (_highlighter != null) _highlighter.KillHighlighter();
            _snapshotDisplayed = false;
            _highlighter = null;
            _timer = null;
            _symbol = null;
        }
        #endregion

        #region DataRow overrides

        /// <summary>
        /// Grid cloning hook. It returns a copy sharing this row's timer, handlers and subscribers.
        /// </summary>
        protected override Row CreateInstance()
        {
            return new StockElement(this);
        }

        #endregion

        #region Private propterties
        private PriceHandlerL1 PriceHandler
        {
            get { return _priceHandler; }
        }
        #endregion

        #region public propterties
        /// <summary>
        /// A non-null value creates a new Highlighter bound to that timer, and null is ignored. The
        /// _timer field is not changed here.
        /// </summary>
        public Timer Timer
        {
            set
            {
                if (value != null)
                {
                    _highlighter = new Highlighter(this, value);
                }
            }
        }

        /// <summary>
        /// The setter only stores the update and marks it dirty. Painting waits for
        /// DisplayPrices(), which skips a null update.
        /// </summary>
        public PriceUpdateL1 PriceUpdate
        {
            get { return _priceUpdate; }
            set
            {
                lock (_priceLock)
                {
                    _priceUpdate = value;
                    
                    _dirty = true;
                }
            }
        }

        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        public InstrumentDefinitionClass Instrument
        {
            get { return _instrument; }
            set
            {
                // Re-assigning the same instrument or null does nothing, so unsubscribing without
                // a replacement goes through Stop or SuspendPricing.
                if (_instrument == value ||
                    value == null) return;

                // These calls must come before the assignment, because RemoveInterest unregisters
                // the old _instrument. ClearPrices blanks the cells synchronously on the grid
                // thread.
                RemoveInterest();
                ClearPrices();
                var oldInstrument = _instrument;

                // Venues survive a switch between instruments sharing one SOR value, as when a
                // venue is picked. Otherwise the list is emptied for the new instrument.
                if (Instrument != null && Instrument.SOR_Value != value.SOR_Value) ResetVenues();
                _instrument = value;
                Invalidate();
                // ResetOrderTypes leaves OTs without its "OT" table, so InitialiseOTs must follow
                // before UpdateOrderTypesForInstrument adds rows.
                ResetOrderTypes();
                InitialiseOTs();

                if (_instrument != null)
                {
                    _snapshotDisplayed = false;
                    
                    if (InstrumentChanged != null)
                    {
                        InstrumentChanged(_instrument, oldInstrument, this, true); // Register this stock element row with the view filter generator
                    }

                    // Subscription is held back only when a Hybrid venue still awaits selection.
                    // Example: no default venue yet, this instrument is not itself on Hybrid, and
                    // a Hybrid alternative exists, so there is no subscription here. GetVenues
                    // then picks Hybrid through ChangeVenue, which re-enters this setter with
                    // _venueChangeInProgress set and subscribes to the Hybrid instrument.
                    bool isIpeHybridInstrument = DoesThisInstrumentHaveAHybridAlternative(Instrument.SOR_Value);

                    // Subscribe now unless another hybrid venue will be selected, in which case the venue change subscribes
                    if (_venueChangeInProgress || !isIpeHybridInstrument ||
                        string.Compare(_instrument.Exchange.GetProperty("ShortName"), "Hybrid", StringComparison.OrdinalIgnoreCase) == 0)
                        PriceHandler.AddInterest(_instrument.Symbol, _instrument.SymbolSfx);

                    // Rebuilds order types, venues, name cells, account editor and tick chart flag
                    // in that order after the subscribe decision.
                    UpdateOrderTypesForInstrument();
                    GetVenues();
                    ShowStockName();
                    InitialiseAccountCombo();
                    _tickChartAvailable = GetTickChartAvailStatus();
                }
            }
        }

        private void ResetVenues()
        {
            _venues.Clear();
        }

        /// <summary>
        /// Determine whether the specified instrument has a hybrid alternative
        /// </summary>
        private bool DoesThisInstrumentHaveAHybridAlternative(string inst)
        {
            List<string> nodeList = SORLookup.Instance.GetNodes(inst);
            if (nodeList.Count == 0) return false;

            foreach (string venue in nodeList)
            {
                string display = venue;
                InstrumentDefinitionClass vidInst;
                if (InstrumentDefinitionService.Instance.GetInstrument(venue, out vidInst))
                {
                    display = vidInst.Exchange.GetProperty("ShortName") ?? venue;
                    
                    if (string.Compare(display, "Hybrid", StringComparison.OrdinalIgnoreCase) == 0 
                        && _defaultVenue == "N/A") // or default venue is not yet known
                    {
                        return true;
                    }
                }
            }

            return false;     
        }

        /// <summary>
        /// Throws away all of the old order types
        /// </summary>
        private void ResetOrderTypes()
        {
            TIFs.Dispose();
            OTs.Dispose();
            TIFs = new DataSet();
            OTs = new DataSet();
        }

        /// <summary>
        /// Get all the order types that are supported for this instrument
        /// </summary>
        private void UpdateOrderTypesForInstrument()
        {
            try
            {
                DisplayList ds = Instrument.Exchange.GetOrderTypes();
                //interate through instrument's order types
                foreach (DisplayItem<string, string> item in ds.Data)
                {
                    AddOT(item.Display, item.Data);

                    DisplayList tifs = Instrument.Exchange.TimeInForce(item.Data);
                    foreach (DisplayItem<string, string> tif in tifs.Data)
                    {
                        AddTIF(item.Data, tif.Display, tif.Data);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError("Error setting order types in WLP: "+e.Message+ " for instrument: "+Instrument.Symbol);
            }
          }

        /// <summary>
        /// On a normal instrument change it registers for primary venue changes and venue removals,
        /// then fills the venue list. Reached through ChangeVenue, both are already in place, so
        /// only the flag is cleared.
        /// </summary>
        private void GetVenues()
        {
            if (!_venueChangeInProgress) // no need to reset these events if we've already done this
            {
                // we must listen for changes on the primary venue so that we can update this stock if it changes
                SORLookup.Instance.ListenToChangesOnPrimaryVenue
                   (Instrument.SOR_Value, PrimaryVenueUpdate);

                AddLookups(
                   SORLookup.Instance.GetNodes(Instrument.SOR_Value));

                SORLookup.Instance.ListenToChangesOnVenue
                  (Instrument.SOR_Value, VenueRemoved);
            }
            _venueChangeInProgress = false;

        }
        /// <summary>
        /// Snippet for when the primary venue of an instrument changes
        /// </summary>
        /// <param name="venues">List of New Venues</param>
        private void PrimaryVenueUpdate(List<string> venues)
        {
            TryPostGUIUpdate(() => AddLookups(venues), true);
        }

        /// <summary>
        /// Remove the specified venue from the venue combo (the venue will have been deleted from the Authority)
        /// </summary>
        /// <param name="name"></param>
        private void VenueRemoved(string name)
        {
            try
            {
                WLPVenue toRemove = new WLPVenue(name, name, null);

                lock (_venueLock)
                {
                    if (VenueReceived(toRemove))
                    {
                        WLPVenue existing = null;
                        foreach (WLPVenue ven in _venues)
                        {
                            if (string.Compare(ven.Display, toRemove.Display, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                existing = ven;
                                break;
                            }
                        }

                        if (existing != null) _venues.Remove(existing);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("WLP: unable to remove venue from venue list: " + name + ", error: " + ex.Message);
            }
        }

        /// <summary>
        /// An empty list makes the venue cell unfocusable. Otherwise each name that resolves to an
        /// instrument becomes a venue shown by its exchange short name, unless that display is
        /// already listed; unresolved names are skipped. Example: nodes X and Y where Y's exchange
        /// short name is "Hybrid" and no default exists, so the default becomes "Hybrid", both
        /// venues are added, and ChangeVenue("Hybrid") switches Instrument to Y's instrument.
        /// </summary>
        private void AddLookups(List<string> symbols)
        {
            if (symbols.Count == 0) //no data
            {
                Cells["Venue"].CanBeCurrent = false;
            }
            else
            {
                Cells["Venue"].CanBeCurrent = true;
                foreach (string ven in symbols)
                {
                    string display = ven;
                    InstrumentDefinitionClass vidInst;
                    if (InstrumentDefinitionService.Instance.GetInstrument(ven, out vidInst))
                    {
                        display = vidInst.Exchange.GetProperty("ShortName") ?? ven;
                        if (string.Compare(display, "Hybrid", StringComparison.OrdinalIgnoreCase) == 0
                            && _defaultVenue == "N/A") Cells["Venue"].Value = _defaultVenue = display; // set hybrid as the default venue if present and no others are prociding data

                        WLPVenue newVenue = new WLPVenue(display, display, vidInst);
                        
                        if (!VenueReceived(newVenue))
                        {
                            lock (_venueLock)
                            {
                                // WLPVenue does not override Equals, so Contains only guards
                                // against the same object. The display-name check is VenueReceived
                                // above.
                                if (!_venues.Contains(newVenue)) _venues.Add(newVenue);
                                // Raised once per newly added venue while _venueLock is held.
                                // StockElement_OnVenueAdded may switch the instrument from inside
                                // this lock.
                                if (OnVenueAdded != null) OnVenueAdded(display);
                            }
                        }
                    }
                }

                // Runs every time the list is rebuilt while the default is Hybrid, including after
                // primary venue updates.
                if (string.Compare(_defaultVenue, "Hybrid", StringComparison.OrdinalIgnoreCase) == 0)

                    ChangeVenue(_defaultVenue); // default to the hybrid venue if present
            }
        }

        /// <summary>
        /// Case-insensitive display-name match against the current venues, taken under _venueLock.
        /// </summary>
        private bool VenueReceived(WLPVenue v)
        {
            lock (_venueLock)
            {
                foreach (WLPVenue ven in _venues)
                {
                    if (string.Compare(ven.Display, v.Display, StringComparison.OrdinalIgnoreCase) == 0) return true;
                }
            }

            return false;
        }

        #region Combo box stuff
        /// <summary>
        /// Replaces OTs with a fresh set holding one "OT" table. Key is the display name, Value the
        /// order type code; both are required and may repeat.
        /// </summary>
        private void InitialiseOTs()
        {
            OTs = new DataSet();
            OTs.Tables.Add(new DataTable("OT"));
            OTs.Tables["OT"].Columns.Add(new DataColumn("Key"));
            OTs.Tables["OT"].Columns[0].AllowDBNull = false;
            OTs.Tables["OT"].Columns[0].Unique = false;
            OTs.Tables["OT"].Columns.Add(new DataColumn("Value"));
            OTs.Tables["OT"].Columns[1].AllowDBNull = false;
            OTs.Tables["OT"].Columns[1].Unique = false;
        }
        #endregion
        #endregion

       
        #region Subscription/Snapshot Managment

        // if shouldStop is true, then stop the data feed
        // else if the feed has been stopped we promptly reinstate it
        public void SuspendPricing(bool shouldStop)
        {
            if (shouldStop)
            {
                RemoveInterest();
                ClearPrices();
            }
            else if (_instrument != null && PriceUpdate == null)
            {
                _snapshotDisplayed = false;
                if (InstrumentChanged != null)
                {
                    InstrumentChanged(_instrument, null, this, true); // Register this stock element row with the view filter generator
                }
                PriceHandler.AddInterest(_instrument.Symbol,_instrument.SymbolSfx);
            }
        }

        /// <summary>
        /// Unregisters from the view filter, which unsubscribes the symbol with its last row. Any exception is
        /// swallowed, so a failure here leaves PriceUpdate and the snapshot flag unchanged.
        /// </summary>
        private void RemoveInterest()
        {
            // Does nothing without an instrument or price handler.
            if (_instrument != null && PriceHandler != null)
            {
                try
                {
                    if (InstrumentChanged != null)
                    {
                        InstrumentChanged(_instrument, null, this, false); // Unregister this stock element row from the view filter generator
                    }
                    // Clearing PriceUpdate marks the row dirty, but DisplayPrices() ignores a null
                    // update, so the cells keep their last values until ClearPrices runs.
                    PriceUpdate = null;
                    _snapshotDisplayed = false;
                }
                catch (Exception)
                {

                }
            }
        }
        #endregion

        #region Validity checking
        /// <summary>
        /// Returns false only when the Symbol cell is empty. A symbol that cannot be found still
        /// returns true, and Status records the result. Example: the cell reads "vod" and Symbol
        /// holds "VOD", so nothing is looked up and only the cell text is normalised.
        /// </summary>
        public bool ValidateRow() // This is really bad. We should be using the GridControl.ValidateCell delegate to stop cell changes before it happens.
        {
            if (Cells["Symbol"].Value == null) return false;
            string symbol = Cells["Symbol"].Value.ToString();
            if (string.IsNullOrEmpty(symbol)) return false;
            string _stock;
            _stock = symbol.ToUpper();
            _defaultVenue = "N/A";  // need to reset this if the symbol has changed so that the new symbols default venue can be found if present


            if (Symbol == null || Symbol.ToUpper() != _stock)
            {
                Symbol = _stock;

                InstrumentDefinitionClass instr = null;
                // The cache is tried with the text as typed, not upper-cased. The instrument
                // service is asked only when the cache has no entry.
                if (InstrumentLookup != null)
                {
                    InstrumentLookup.TryGetValue(symbol, out instr);
                }

                if (instr == null)
                {
                    InstrumentDefinitionService.Instance.GetInstrument(symbol, out instr);
                }

                if (instr != null)
                {
                    // Assigning Instrument triggers the unsubscribe, subscribe and editor rebuild
                    // in its setter.
                    Instrument = instr;
                    // The OTC underlying check runs until OTCUnderlying is first assigned. It sets
                    // true only when the first returned entry equals the upper-cased symbol.
                    if (!_OTCUnderlyingSet)
                    {
                        List<string> sl = new List<string>();
                        sl.Add(_stock);
                        List<string> OTCUnderlyingList = InstrumentDefinitionService.Instance.GetOTCUnderlyingList(sl);
                        if (OTCUnderlyingList.Count > 0)
                        {
                                if (OTCUnderlyingList[0].ToUpper() == _stock) OTCUnderlying = true;
                        }
                    }
                }

                // Status reads the Instrument property after the attempt. A row that already had
                // an instrument keeps reporting DictionaryLookupSuccess when a new symbol is not
                // found.
                Status = Instrument == null ? StockStatus.StockNotFound : StockStatus.DictionaryLookupSuccess;
                if (Instrument == null)
                {
                    Logger.LogError("WLP: (val row)unable to find instrument definition for " + _stock);
                }
            }
            else // Update Cell
            {
                // Same symbol as before: the cell is rewritten to the instrument's display symbol
                // when its text differs.
                string sym = InstrumentDefinitionClass.GetDisplaySymbolFromInstrument(Instrument);

                if (Instrument != null &&
                    sym != symbol)
                {
                    Cells["Symbol"].Value = sym; 
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Computes the status on first use and caches it until the next instrument change.
        /// </summary>
        public bool CanLaunchTickChart()
        {
            if (!_tickChartAvailable.HasValue)
            {
                _tickChartAvailable = GetTickChartAvailStatus();
            }

            return _tickChartAvailable.Value;
        }

        /// <summary>
        /// Resolves the instrument to its parent. It returns true when that parent, or its
        /// alternative instrument, is of type MULTIUSE, and false when no parent is found.
        /// </summary>
        private bool GetTickChartAvailStatus()
        {
            InstrumentDefinitionClass instr = SORLookup.SymbolObjectToParentInstrument
                (Instrument);
            if (instr == null) return false;

            if (instr.Type == InstrumentDefinitionType.MULTIUSE)
                return true;

            if (instr.AltInstrument == null)
                return false;

            if (instr.AltInstrument.Type == InstrumentDefinitionType.MULTIUSE)
                return true;

            return false;
        }

        /// <summary>
        /// True only when the parent instrument resolves and is of type EQUITY.
        /// </summary>
        public bool CanLaunchReutersNews()
        {
            InstrumentDefinitionClass instr = SORLookup.SymbolObjectToParentInstrument
                (Instrument);

            return instr != null && instr.Type == InstrumentDefinitionType.EQUITY;
        }

        /// <summary>
        /// Runs m on the grid control's thread and drops it when the row is not attached or the
        /// control has no handle. Async uses BeginInvoke. Otherwise Invoke blocks until m has run,
        /// and it runs directly when already on that thread.
        /// </summary>
        void TryPostGUIUpdate(MethodInvoker m, bool async)
        {
            if (ParentGrid == null ||
                ParentGrid.GridControl == null ||
                ParentGrid.GridControl.IsHandleCreated == false) return;

            if (async) ParentGrid.GridControl.BeginInvoke(m);
            else ParentGrid.GridControl.Invoke(m);
        }

       

        #region Network Methods
        /// <summary>
        /// Blanks every price cell except Period. It is posted synchronously, so the cells are
        /// empty before the Instrument setter switches instrument.
        /// </summary>
        private void ClearPrices()
        {
            TryPostGUIUpdate(delegate
                                {
                                    try
                                    {
                                        DisplayCellValue(Cells["BidVol"], string.Empty);
                                        DisplayCellValue(Cells["AskVol"], string.Empty);
                                        DisplayCellValue(Cells["Bid"], string.Empty);
                                        DisplayCellValue(Cells["Ask"], string.Empty);
                                        DisplayCellValue(Cells["Last"], string.Empty);
                                        DisplayCellValue(Cells["Change"], string.Empty);
                                        DisplayCellValue(Cells["CumVol"], string.Empty);
                                        DisplayCellValue(Cells["ClosePrice"], string.Empty);
                                        DisplayCellValue(Cells["OpenPrice"], string.Empty);
                                        DisplayCellValue(Cells["TradeHigh"], string.Empty);
                                        DisplayCellValue(Cells["TradeLow"], string.Empty);
                                        DisplayCellValue(Cells["Net"], string.Empty);
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.LogCritical("WLP threw exception in ClearPrices: " + e.Message);
                                    }
                                }, false);
        }


        /// <summary>
        /// Takes the pending update under the lock only when it is dirty, then paints outside the
        /// lock. Repeated calls without a new update paint nothing.
        /// </summary>
        public void DisplayPrices()
        {
            PriceUpdateL1 dirtyUpdate = null;
            lock (_priceLock)
            {
                if (_dirty)
                {
                    dirtyUpdate = _priceUpdate;
                    _dirty = false;
                }
            }

            if (dirtyUpdate != null)
            {
                DisplayPrices(dirtyUpdate);
            }
        }

        /// <summary>
        /// Paints only updates whose subscription reports TrafficOK. The first update after
        /// subscribing sets the price colours by the sign of the day's net change: positive gives
        /// Buy, negative gives Sell, and zero or NaN gives Neutral because NaN comparisons are
        /// false.
        /// </summary>
        internal void DisplayPrices(PriceUpdateL1 update)
        {
            if (update != null &&
                update.SubscriptionDetails != null &&
                update.SubscriptionDetails.Status == SubscriptionStatus.TrafficOK)
            {
                if (!SnapshotDisplayed)
                {
                    _snapshotDisplayed = true;

                    var priceData = update.L1;
                    if (priceData != null)
                    {
                        // set cell colour on received data
                        Color color = priceData.LastPriceNetChangeOnDay > 0 ? L2TradeColours.Buy :
                                      priceData.LastPriceNetChangeOnDay < 0 ? L2TradeColours.Sell :
                                                                              L2TradeColours.Neutral;

                        Cells["Bid"].ForeColor = color;
                        Cells["Ask"].ForeColor = color;
                        Cells["Net"].ForeColor = color;
                        Cells["Last"].ForeColor = color;
                        Cells["Change"].ForeColor = color;
                    }
                }

                try
                {
                    // Any failure in this block, such as a missing column, is logged and leaves
                    // the remaining cells unpainted.
                    DisplayCellValue(Cells["Period"], update.L1.Period);
                    DisplayCellValue(Cells["BidVol"], update.L1.BestBidVolume.ToString());
                    DisplayCellValue(Cells["AskVol"], update.L1.BestAskVolume.ToString());
                    DisplayCellValue(Cells["Bid"], Instrument.FormatPriceAsString(update.L1.BestBid));

                    // A cell's format specifier is fixed once from the first price. Bid and Ask
                    // wait for a non-NaN price, while the other price cells take the first value
                    // whatever it is.
                    if (!double.IsNaN(update.L1.BestBid) && string.IsNullOrEmpty(Cells["Bid"].FormatSpecifier))
                        Cells["Bid"].FormatSpecifier = Instrument.PriceFormatSpecifier(update.L1.BestBid);

                    DisplayCellValue(Cells["Ask"], Instrument.FormatPriceAsString(update.L1.BestAsk));

                    if (!double.IsNaN(update.L1.BestAsk) && string.IsNullOrEmpty(Cells["Ask"].FormatSpecifier))
                        Cells["Ask"].FormatSpecifier = Instrument.PriceFormatSpecifier(update.L1.BestAsk);

                    // The Last column shows the mid price.
                    DisplayCellValue(Cells["Last"], Instrument.FormatPriceAsString(update.L1.MidPrice));

                    if (string.IsNullOrEmpty(Cells["Last"].FormatSpecifier))
                        Cells["Last"].FormatSpecifier = Instrument.PriceFormatSpecifier(update.L1.MidPrice);

                    // Shows the percentage change with two decimals, for example 1.234 shows as
                    // "1.23". NaN shows as blank.
                    DisplayCellValue(Cells["Change"], double.IsNaN(update.L1.PercentageNetChange)?"":update.L1.PercentageNetChange.ToString("0.00"));
                    DisplayCellValue(Cells["CumVol"], update.L1.TotalTradeVolume.ToString());
                    DisplayCellValue(Cells["ClosePrice"], Instrument.FormatPriceAsString(update.L1.ClosingPrice));

                    if (string.IsNullOrEmpty(Cells["ClosePrice"].FormatSpecifier))
                        Cells["ClosePrice"].FormatSpecifier = Instrument.PriceFormatSpecifier(update.L1.ClosingPrice);

                    DisplayCellValue(Cells["OpenPrice"], Instrument.FormatPriceAsString(update.L1.OpeningPrice));

                    if (string.IsNullOrEmpty(Cells["OpenPrice"].FormatSpecifier))
                        Cells["OpenPrice"].FormatSpecifier = Instrument.PriceFormatSpecifier(update.L1.OpeningPrice);

                    // LSE instruments use the SETS trade high and low; other instruments use the
                    // plain trade high and low.
                    DisplayCellValue(Cells["TradeHigh"], Instrument.FormatPriceAsString(Instrument is InstrumentDefinitionLSE ? update.L1.SETSTradeHigh : update.L1.TradeHigh));

                    if (string.IsNullOrEmpty(Cells["TradeHigh"].FormatSpecifier))
                        Cells["TradeHigh"].FormatSpecifier = Instrument.PriceFormatSpecifier(Instrument is InstrumentDefinitionLSE ? update.L1.SETSTradeHigh : update.L1.TradeHigh);

                    DisplayCellValue(Cells["TradeLow"], Instrument.FormatPriceAsString(Instrument is InstrumentDefinitionLSE ? update.L1.SETSTradeLow : update.L1.TradeLow));

                    if (string.IsNullOrEmpty(Cells["TradeLow"].FormatSpecifier))
                        Cells["TradeLow"].FormatSpecifier = Instrument.PriceFormatSpecifier(Instrument is InstrumentDefinitionLSE ? update.L1.SETSTradeLow : update.L1.TradeLow);

                    // This call stores the net change every time. Highlighting happens only when
                    // the net change moved since the previous update.
                    TickDirection lastDir = GetNetDirection(update.L1.LastPriceNetChangeOnDay);

                    if (lastDir != TickDirection.DirectionStill)
                    {
                        // The reference is the closing price when positive, otherwise mid minus
                        // net change. Example: close 0, mid 101.5 and net 1.5 give a reference of
                        // 100, so the mid direction is Up.
                        _lastMidChange = update.L1.ClosingPrice > 0.0 ? update.L1.ClosingPrice : update.L1.MidPrice - update.L1.LastPriceNetChangeOnDay;
                        TickDirection netDir =
                            GetMidDirection(update.L1.MidPrice);

                        // The first argument is the mid against its reference; the second is the
                        // tick move of the net change.
                        Highlight(netDir, lastDir);
                    }

                    DisplayCellValue(Cells["Net"], Instrument.FormatPriceAsString(update.L1.LastPriceNetChangeOnDay));
                }
                catch (Exception e)
                {
                    Logger.LogCritical("WLP threw exception in DisplayPrices: " + e.Message);
                }
            }
        }
        #endregion


        #region Private methods
        /// <summary>
        /// The setter is private, so status changes come from ValidateRow, SetSnapshotResponse and
        /// StockDictionaryTimeout, and each one refreshes the row display.
        /// </summary>
        public StockStatus Status
        {
            get { return _status; }

            private set
            {
                _status = value;
                SetStockDescStatus();
            }
        }

        /// <summary>
        /// WaitingForDictionary leaves the error text as it is. WaitingForTradeResponse locks the
        /// row and greys it, and TradeResponseReceived unlocks it and restores the colour. The
        /// other states change only the text.
        /// </summary>
        public void SetStockDescStatus()
        {
            var translator = Translator.Instance;
            switch (_status)
            {
                case StockStatus.Invalid:
                    ErrorDescription = "";
                    break;

                case StockStatus.WaitingForDictionary:
                    break;

                case StockStatus.DictionaryTimeout:
                    ErrorDescription = translator.GetWord("WLP_StockLookupTimedOut");
                    break;

                case StockStatus.StockNotFound:
                    ErrorDescription = translator.GetWord("WLP_StockNotExist");
                    break;

                case StockStatus.DictionaryLookupSuccess:
                    ErrorDescription = "";
                    break;

                case StockStatus.WaitingForSnapshot:
                    ErrorDescription = "";
                    break;

                case StockStatus.SubscribedToPrices:
                    ErrorDescription = "";
                    break;

                case StockStatus.WaitingForTradeResponse:
                    ErrorDescription = translator.GetWord("WLP_WaitingForResponse");
                    ReadOnly = true;
                    BackColor = Color.LightGray;
                    break;

                case StockStatus.TradeResponseReceived:
                    ErrorDescription = "";
                    ReadOnly = false;
                    ResetBackColor();
                    break;
            }
        }

        /// <summary>
        /// Compares against the previous value, then stores the new one. Example: 0.5 then 0.3
        /// gives Down. A NaN on either side gives Still, and a stored NaN also makes the next call
        /// Still.
        /// </summary>
        public TickDirection GetNetDirection(double newTrade)
        {
            TickDirection value = TickDirection.DirectionStill;
            if (!double.IsNaN(_lastNetChange) && !double.IsNaN(newTrade) && _lastNetChange != newTrade)
            {
                value = _lastNetChange > newTrade ? TickDirection.DirectionDown : TickDirection.DirectionUp;
            }

            _lastNetChange = newTrade;
            return value;
        }

        /// <summary>
        /// This the direction of mid rather than of the net difference from closing
        /// </summary>
        /// <param name="newTrade"></param>
        /// <returns></returns>
        public TickDirection GetMidDirection(double newTrade)
        {
            TickDirection value = TickDirection.DirectionStill;
            if (!double.IsNaN(_lastMidChange) && !double.IsNaN(newTrade) && _lastMidChange != newTrade)
            {
                value = _lastMidChange > newTrade ? TickDirection.DirectionDown : TickDirection.DirectionUp;
            }

            return value;
        }

        public bool ValidStock
        {
            get
            {
                return Instrument != null;
            }
        }

        /// <summary>
        /// A trade needs an instrument, an order that passes ValidOrder, and a held update whose
        /// subscription reports TrafficOK.
        /// </summary>
        public bool ValidateTrade()
        {
            return  ValidStock &&
                    Instrument != null &&
                    ValidOrder &&
                    _priceUpdate != null &&
                    _priceUpdate.SubscriptionDetails.Status == SubscriptionStatus.TrafficOK;
        }

        /// <summary>
        /// Needs a valid order from BuildDMAOrder. Tranch order types also need the quantity
        /// written as "qty\tranch" with 0 &lt;= tranch &lt;= qty: "1000\100" passes, "100\1000"
        /// fails. Tranch and limit types also need a price level.
        /// </summary>
        public bool ValidOrder
        {
            get
            {
                if (_l2OrderFix == null || _l2OrderFix.IsValid == false) return false;

                if (_l2OrderFix.Type is IOrderType_TranchQty)
                {
                    string[] qtyDetails = ParseQuantityDetails(Cells["Quantity"].Value.ToString());

                    if (qtyDetails.Length != 2) return false;

                    long qty;

                    if (!long.TryParse(qtyDetails[0], out qty)) return false;

                    double tranch;

                    if (!double.TryParse(qtyDetails[1], out tranch)) return false;

                    if (qty < 0 || tranch < 0 || qty < tranch) return false;
                }

                if (Cells["PriceLevel"].Value == null)
                {
                    if (_l2OrderFix.Type is IOrderType_TranchQty ||
                        _l2OrderFix.Type is IOrderType_LimitPrice)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Price updates are wanted only for a resolved instrument that is not waiting on a trade
        /// response.
        /// </summary>
        public bool ShouldUpdate
        {
            get { return ValidStock && Status != StockStatus.WaitingForTradeResponse; }
            
        }

        /// <summary>
        /// Posted asynchronously to the grid thread. Futures, OTC and RSP instruments get their
        /// order cells cleared and locked. Other instruments get those cells unlocked and their
        /// combos rebuilt, with the account filled when empty.
        /// </summary>
        private void ShowStockName()
        {
            if (Instrument == null) return;

            TryPostGUIUpdate(delegate
                                {
                                    try
                                    {
                                        #region Handle Stock Name

                                        string value = InstrumentDefinitionClass.GetDisplaySymbolFromInstrument(Instrument);
                                        if (Cells["Symbol"].Value.ToString() != value)
                                        {
                                            Cells["Symbol"].Value = value;
                                        }

                                        if (!string.IsNullOrEmpty(Instrument.Name)) Cells["StockName"].Value = Instrument.Name;

                                        #endregion

                                        if (!IsTradable())
                                        {
                                            Cells["Quantity"].Value = null;
                                            Cells["Quantity"].ReadOnly = true;
                                            Cells["PriceLevel"].Value = null;
                                            Cells["PriceLevel"].ReadOnly = true;
                                            Cells["OrderType"].Value = null;
                                            Cells["OrderType"].ReadOnly = true;
                                            Cells["Valid"].Value = null;
                                            Cells["Valid"].ReadOnly = true;
                                            Cells["Side"].Value = null;
                                            Cells["Side"].ReadOnly = true;
                                        }
                                        else
                                        {
                                            Cells["Quantity"].ReadOnly = false;
                                            Cells["PriceLevel"].ReadOnly = false;
                                            Cells["OrderType"].ReadOnly = false;
                                            Cells["Valid"].ReadOnly = false;
                                            Cells["Side"].ReadOnly = false;
                                            InitOrderTypeComboBox();
                                            InitTimeInForceComboBox(OrderType);

                                            if (Cells["Account"].Value == null)
                                                Cells["Account"].Value = DefaultAccount;

                                            if (Cells["Venue"].Value == null)
                                            {
                                                InitVenuComboBox();
                                            }
                                            else
                                            {
                                                // Rebuilding the venue combo resets the cell to
                                                // DefaultVenue, so an existing selection is saved
                                                // and put back.
                                                var tempVenue = Cells["Venue"].Value;
                                                InitVenuComboBox();
                                                Cells["Venue"].Value = tempVenue;
                                            }
                                        }

                                        // After this, ValidateRow compares the next typed symbol
                                        // against the SOR value when one exists.
                                        _symbol = Instrument.SOR_Value != string.Empty ? Instrument.SOR_Value : Instrument.Symbol;
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.LogError("Error in ShowStockName: " + e.Message);
                                    }
                                }, true);
        }

        /// <summary>
        /// Only tradable instruments get the account editor, and it is built asynchronously on the
        /// grid thread.
        /// </summary>
        private void InitialiseAccountCombo()
        {
            if (IsTradable())
            {
                MethodInvoker _method = () =>
                                            {
                                                try
                                                {
                                                    Cells["Account"].CellEditorManager = SubAccounts.Instance.GetComboBox(_instrument, Cells);
                                                    Cells["Account"].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
                                                }
                                                catch (Exception e)
                                                {
                                                    Logger.LogError(string.Format("Error in InitialiseAccountCombo for isntrument: {0}{1}", _instrument.Symbol, e.Message));
                                                }
                                            };

                TryPostGUIUpdate(_method, true);
            }
        }

        /// <summary>
        /// Editor and viewer both bind to the live venue list: "Value" is the selected value and
        /// Display is the shown text. The selection handler is attached only while the editor is
        /// active, and the cell is reset to DefaultVenue.
        /// </summary>
        private void InitVenuComboBox()
        {
            var venueEditor = new ComboBoxEditor(GetVenueSource(), string.Empty, "Value", "%Display%");
            SetComboBoxViewerStyles(ref venueEditor);
            venueEditor.SettingControlAppearance += VenueCellEditorManager_SettingControlAppearance;
            venueEditor.DeactivatingControl += VenueCellEditorManager_DeactivatingControl;
            venueEditor.ActivatingControl += VenueCellEditorManager_ActivatingControl;

            Cells["Venue"].CellEditorManager = venueEditor;
            var viewer = new WLPComboBoxViewer(GetVenueSource(), string.Empty, "Value", "%Display%");           
            Cells["Venue"].CellViewerManager = viewer;
            Cells["Venue"].Value = DefaultVenue;
        }

        /// <summary>
        /// Binds the Valid combo to the TIF table named by selectedOrderType. The cell is reset to
        /// DefaultValidUntil.
        /// </summary>
        private void InitTimeInForceComboBox(string selectedOrderType)
        {
            var tifEditor = new ComboBoxEditor(TIFDataSource, selectedOrderType, "Value", "%TIF%");
            SetComboBoxViewerStyles(ref tifEditor);
            tifEditor.SettingControlAppearance += ValidCellEditorManager_SettingControlAppearance;
            Cells["Valid"].CellEditorManager = tifEditor;
            var viewer = new WLPComboBoxViewer(TIFDataSource, selectedOrderType, "Value", "%TIF%");
            Cells["Valid"].CellViewerManager = viewer;
            Cells["Valid"].Value = DefaultValidUntil;
        }

        /// <summary>
        /// Binds the OrderType combo to the "OT" table, showing Key and storing Value. The cell is
        /// filled with DefaultOrderType only when empty, so a chosen type survives rebuilding.
        /// </summary>
        private void InitOrderTypeComboBox()
        {
            var orderTypesEditor = new ComboBoxEditor(OTs, "OT", "Value", "%Key%");
            SetComboBoxViewerStyles(ref orderTypesEditor);
            orderTypesEditor.SettingControlAppearance += OrderTypeCellEditorManager_SettingControlAppearance;
            orderTypesEditor.DeactivatingControl += OrderTypeCellEditor_DeactivatingControl;
            orderTypesEditor.ActivatingControl += OrderTypeCellEditor_ActivatingControl;
            Cells["OrderType"].CellEditorManager = orderTypesEditor;
            var viewer = new WLPComboBoxViewer(OTs, "OT", "Value", "%Key%");
            Cells["OrderType"].CellViewerManager = viewer;

            var cellValue = Cells["OrderType"].Value as string;

            if (string.IsNullOrEmpty(cellValue))
            {
                Cells["OrderType"].Value = DefaultOrderType;
            }
        }

        /// <summary>
        /// Selection changes are watched only while the combo is active. The matching detach below
        /// stops handlers piling up across activations.
        /// </summary>
        void OrderTypeCellEditor_ActivatingControl(object sender, CellEditorEventArgs e)
        {
            WinComboBox orderTypesCombo = e.Control as WinComboBox;
            if (orderTypesCombo != null) orderTypesCombo.SelectedIndexChanged += orderTypeCombo_SelecedIndexChanged;
        }

        void OrderTypeCellEditor_DeactivatingControl(object sender, CellEditorEventArgs e)
        {
            WinComboBox orderTypesCombo = e.Control as WinComboBox;
            if (orderTypesCombo != null) orderTypesCombo.SelectedIndexChanged -= orderTypeCombo_SelecedIndexChanged;
        }

        /// <summary>
        /// Width follows the column; height is the font height times the item count plus two.
        /// Example: a 13 px font with 5 items gives 91 px. The size is assigned only when it
        /// changes.
        /// </summary>
        private void SetDropDownSize(WinComboBox combo, string col)
        {
            if (combo != null)
            {
                var size = new Size(Cells[col].ParentColumn.Width, Cells[col].GridControl.Font.Height * (combo.Items.Count + 2));
                if (size != combo.DropDownSize) combo.DropDownSize = size;
            }
        }

        void OrderTypeCellEditorManager_SettingControlAppearance(object sender, CellEditorEventArgs e)
        {
            var orderTypesCombo = e.Control as WinComboBox;
            SetDropDownSize(orderTypesCombo, "OrderType");
        }

        void ValidCellEditorManager_SettingControlAppearance(object sender, CellEditorEventArgs e)
        {
            var oValidCombo = e.Control as WinComboBox;
            SetDropDownSize(oValidCombo, "Valid");
        }

        void VenueCellEditorManager_SettingControlAppearance(object sender, CellEditorEventArgs e)
        {   
            var oVenueCombo = e.Control as WinComboBox;
            SetDropDownSize(oVenueCombo, "Venue");
        }

        void VenueCellEditorManager_DeactivatingControl(object sender, CellEditorEventArgs e)
        {
            var venueCombo = e.Control as WinComboBox;
            if (venueCombo != null) venueCombo.SelectedIndexChanged -= venuecombo_SelectedIndexChanged;
        }

        void VenueCellEditorManager_ActivatingControl(object sender, CellEditorEventArgs e)
        {
            var venueCombo = e.Control as WinComboBox;
            if (venueCombo != null) venueCombo.SelectedIndexChanged += venuecombo_SelectedIndexChanged;
        }

        private static void SetComboBoxViewerStyles(ref ComboBoxEditor editor)
        {
            editor.TemplateControl.DropDownControl.ForeColor = L2ScreenColours.L2ForeColor;
            editor.TemplateControl.DropDownControl.BackColor = L2ScreenColours.L2BackColor;
            editor.TemplateControl.DropDownControl.ScrollBars = GridScrollBars.Vertical;
        }

        /// <summary>
        /// Switches Instrument to the chosen venue's instrument, then rebuilds both tables and
        /// rebinds both combos. Tables are cleared first because AddTIF appends rows without
        /// checking for duplicates.
        /// </summary>
        private void venuecombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            if (sender is WinComboBox)
            {
                string venue = ((sender as WinComboBox).SelectedValue).ToString();
                ChangeVenue(venue);
                // The selected value is the venue's Value, which AddLookups sets equal to its
                // display name.
                OTs.Tables["OT"].Rows.Clear();
                TIFs.Tables.Clear();
                UpdateOrderTypesForInstrument();
                InitOrderTypeComboBox();
                InitTimeInForceComboBox(OrderType);
                
            }
        }

        /// <summary>
        /// Rebinds the Valid combo to the TIF table of the newly chosen order type code.
        /// </summary>
        private void orderTypeCombo_SelecedIndexChanged(object sender, EventArgs e)
        {
            if (sender is WinComboBox)
            {
                string ot = ((sender as WinComboBox).SelectedValue).ToString();
                InitTimeInForceComboBox(ot);
            }
        }

        /// <summary>
        /// Futures, OTC and RSP instruments are view-only; any other instrument type is tradable,
        /// and no instrument is not.
        /// </summary>
        private bool IsTradable()
        {
            if (Instrument != null)
            {
                return !(Instrument is InstrumentDefinitionFuture ||
                         Instrument is InstrumentDefinitionOTC ||
                         Instrument is InstrumentDefinitionRSP);
            }
            return false;
        }
        #endregion

        #region Methods to handle basket column viewers.
        /// <summary>
        /// Cells not placed in a column are skipped. A column tagged with basket details formats
        /// the value itself; otherwise the text is stored directly. Errors are logged at minor
        /// level.
        /// </summary>
        static void DisplayCellValue(Cell cell, string value)
        {
            if (cell.ParentColumn == null) 
            {
            }
            else
            {
                try
                {
                    if (cell.ParentColumn.Tag != null)
                    {
                        var info = cell.ParentColumn.Tag as BasketGrid.BasketColumnDetails;
                        if (info != null)
                        {
                            info.DisplayCellValue(cell, value);
                        }
                        else
                        {
                            cell.Value = value;
                        }
                    }
                    else
                    {
                        cell.Value = value;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevel.MINOR, "Error in WLP.DisplayCellValue: ", ex);
                }
            }
        }
        #endregion

        #region Methods to manage the Names panel.
        public bool SnapshotColumn(Column col)
        {
            return true;
        }
        #endregion

        #region Highlighting methods
        /// <summary>
        /// Returns true /once/ i.e. the first time it is called after the status is set to WaitingForSnapshot
        /// </summary>
        /// <returns></returns>
        public bool SetSnapshotResponse()
        {
            StockStatus old = Status;
            Status = StockStatus.SubscribedToPrices;

            return old == StockStatus.WaitingForSnapshot;
        }

        public void StockDictionaryTimeout()
        {
            Status = StockStatus.DictionaryTimeout;
        }

        /// <summary>
        /// Does nothing when no highlighter exists, which is the case until a timer is supplied and
        /// after Stop.
        /// </summary>
        public void Highlight(TickDirection netDirection, TickDirection tickDirection)
        {
            if (_highlighter != null) _highlighter.Start(netDirection, tickDirection);
        }

        public void KillHighlight()
        {
            if (_highlighter != null) _highlighter.Stop();
        }

        #endregion
        #region Private Properties

        public bool SnapshotDisplayed
        {
            get { return _snapshotDisplayed; }
        }

        /// <summary>
        /// Raised by AddLookups for each new venue. DefaultVenue subscribes to it while the venue
        /// list is still empty.
        /// </summary>
        private event SingleParamDelegate<string> OnVenueAdded;

        #region CALRIRIX accesors
        public L2Order_Fix L2OrderFix
        {
            get { return _l2OrderFix; }
        }

        /// <summary>
        /// Initialise the default venue
        /// If this is unavailable when the stockelement is initialised as is the usual case, then this method 
        /// will subscribe to add venue events and find it itself
        /// </summary>
        public string DefaultVenue
        {
            
            get { return _defaultVenue; }
            set { _defaultVenue = value;
                if (_venues.Count == 0) OnVenueAdded += new SingleParamDelegate<string>(StockElement_OnVenueAdded);
            }

        }

        /// <summary>
        /// Compares with the default venue current at the time the event fires, and unsubscribes
        /// one handler once matched.
        /// </summary>
        private void StockElement_OnVenueAdded(string param)
        {
            if (string.Compare(param, _defaultVenue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                ChangeVenue(param); // will be selected anyway as it's the first one, but may as well be sure
                OnVenueAdded -= StockElement_OnVenueAdded;
            }
        }

        /// <summary>
        /// Returns the key for the order type
        /// </summary>
        public string DefaultOrderType
        {
            get
            {
                if (string.IsNullOrEmpty(_defaultOrderType))
                {
                    if (OTs.Tables["OT"]!=null && OTs.Tables["OT"].Rows != null && OTs.Tables["OT"].Rows.Count > 0)
                        return OTs.Tables["OT"].Rows[0]["Value"].ToString();
                    else return "0";
                }
                else return _defaultOrderType;
            }
            set { _defaultOrderType = value; }
        }

        /// <summary>
        /// This function will locate the specified (string) order type in the selected instrument's order type list
        /// and will return the corresponding integer order type. 
        /// In the event it cannot be found it will return "0" (the passed value in this case could be "MKT" for example)
        /// </summary>
        /// <param name="orderTypeName"></param>
        /// <returns></returns>
        private string GetOrderTypeFromName(string orderTypeName)
        {
            string filter = string.Format("Key = '{0}'", orderTypeName);
            var ots = OTs.Tables["OT"].Select(filter);

            if (ots.Length != 1) return "0";
            return ots[0]["Value"].ToString();
        }
        /// <summary>
        /// This function will locate the specified (string) TIF type in the selected instrument's TIF list
        /// and will return the corresponding integer TIF. 
        /// In the event it cannot be found it will return an empty string (the passed value in this case could be "GTC" for example)
        /// </summary>
        /// <param name="tifName"></param>
        /// <returns></returns>
        private string GetTifFromName(string tifName, string orderType)
        {
            try
            {
                if (string.IsNullOrEmpty(orderType)) return string.Empty;

                string filter = string.Format("TIF = '{0}'", tifName);
                var ots = TIFs.Tables[orderType].Select(filter);

                if (ots.Length != 1) return string.Empty;
                return ots[0]["Value"].ToString();
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Returns the index of the selected TIF. Defaults to "0" if it cannot be determined
        /// </summary>
        public string DefaultValidUntil
        {
            get
            {
                if (string.IsNullOrEmpty(_defaultValidUntil))
                {
                    if (TIFs.Tables[DefaultOrderType]!=null && TIFs.Tables[DefaultOrderType].Rows != null && TIFs.Tables[DefaultOrderType].Rows.Count > 0)
                        return TIFs.Tables[DefaultOrderType].Rows[0]["Value"].ToString();
                    else return "0";
                }
                else return _defaultValidUntil;
            }
            set { _defaultValidUntil = value; }
        }

        /// <summary>
        /// Initialises the trader's default account to use for this stock
        /// </summary>
        public string DefaultAccount
        {
            get { return _defaultAccount; }
            set
            {
                if (value != null)
                    value = value.ToUpper();

                bool isIGUser;
                using (var um = new UserManager())
                    isIGUser = um.IGUser;

                if (isIGUser)
                {
                    if (AccountManager.Instance.MasterAccount.Account == value || value=="MASTER")
                        _defaultAccount = "MASTER";
                    else
                    {
                        if (AccountManager.Instance.HasAccount(value))
                        {
                            AccountDefinition ad = AccountManager.Instance.GetAccount(value);
                            _defaultAccount = value + " - " + ad.AccountID;
                        }
                        else
                            _defaultAccount = value;

                    }
                }
                else
                {
                    if (AccountManager.Instance.HasAccount(value))
                    {
                        AccountDefinition ad = AccountManager.Instance.GetAccount(value);
                        _defaultAccount = value + " - " + ad.AccountID;
                    }
                }

            }
        }

        /// <summary>
        /// Value is "2" for sell and "1" otherwise
        /// </summary>
        public string Side
        {
            get
            {
                if (Cells["Side"].Value != null && ((Cells["Side"].Value.ToString() == Resources.SELL)))
                {
                    return "2";
                }
                else
                    return "1";
            }
        }

        /// <summary>
        /// The selected order type code, or "-1" when no order type is chosen.
        /// </summary>
        public string OrderType
        {
            get
            {
                if (Cells["OrderType"].Value != null)
                {
                    return Cells["OrderType"].Value.ToString();
                }
                return "-1";
            }
        }

        /// <summary>
        /// Reads the formatted text in the cells: a sell takes the bid, anything else the ask. It
        /// returns an empty string when that cell is empty.
        /// </summary>
        public string CurrentTradePrice
        {
            get
            {
                string side = Side;
                string price = "";
                if (side == "2")
                {
                    //sell                       
                    if (Cells["Bid"].Value != null)
                    {
                        price = Cells["Bid"].Value.ToString();
                    }
                }
                else
                {
                    //buy
                    if (Cells["Ask"].Value != null)
                    {
                        price = Cells["Ask"].Value.ToString();
                    }
                }
                return price;
            }
        }

        /// <summary>
        /// A sell takes the bid volume and anything else the ask volume. It returns an empty string
        /// when that cell is empty.
        /// </summary>
        public string CurrentTradeVolume
        {
            get
            {
                string side = Side;
                string volume = "";
                if (side == "2")
                {
                    //sell
                    if (Cells["BidVol"].Value != null)
                    {
                        volume = Cells["BidVol"].Value.ToString();
                    }
                }
                else
                {
                    //buy
                    if (Cells["AskVol"].Value != null)
                    {
                        volume = Cells["AskVol"].Value.ToString();
                    }
                }
                return volume;
            }
        }

        public int MyIndex
        {
            get { return Index; }
        }
        /// <summary>
        /// Both the order type and the TIF must pass their banned-name checks. The order type's
        /// table is created on its first accepted TIF.
        /// </summary>
        private void AddTIF(string OT, string TIF, string Value)
        {
            // if this order type is monitored by us
            if (InterestedInOT(OT) && InterestedInTIF(TIF))
            {
                if (TIFs.Tables[OT] == null) AddOrderTypeTable(OT);
                TIFs.Tables[OT].Rows.Add(new object[] { OT, TIF, Value });
            }
        }

        /// <summary>
        /// Skipped when the code already maps to exactly one display name. GetDisplayValueOfOT
        /// returns empty for zero or several matches.
        /// </summary>
        private void AddOT(string OT, string Value)
        {
            if ((string.IsNullOrEmpty(GetDisplayValueOfOT(OT))) && // dont add any more if we already have this OT
                 InterestedInOT(OT))
                OTs.Tables["OT"].Rows.Add(new object[] { OT, Value });
        }
        public DataSet TIFDataSource
        {
            get { return TIFs; }
        }

        public Dictionary<string, InstrumentDefinitionClass> InstrumentLookup
        {
            get { return _instrumentLookup; }
            set { _instrumentLookup = value; }
        }
        #endregion

        /// <summary>
        /// This function takes an order type and a TIF type and returns whether that TIF type is supported for the given order
        /// </summary>
        /// <param name="OT"></param>
        /// <param name="TIF"></param>
        /// <returns></returns>
        public bool IsTIFValidForOrder(string OT, string TIF)
        {
            try
            {
                string filter = string.Format("TIF = '{0}'", TIF);
                System.Data.DataRow[] TIFrows = TIFs.Tables[OT].Select(filter);
                return TIFrows.Length == 1;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps an order type code to its display name, or returns empty unless exactly one row
        /// matches.
        /// </summary>
        public string GetDisplayValueOfOT(string Value)
        {
            string filter = string.Format("Value = '{0}'", Value);
            System.Data.DataRow[] ots = OTs.Tables["OT"].Select(filter);

            if (ots.Length != 1) return string.Empty;
            return ots[0]["Key"].ToString();
        }

        /// <summary>
        /// Maps a TIF code to its display name within one order type's table. A missing table is
        /// not caught here.
        /// </summary>
        public string GetDisplayValueOfTIF(string Value, string OT)
        {
            string filter = string.Format("Value = '{0}'", Value);
            System.Data.DataRow[] ots = TIFs.Tables[OT].Select(filter);

            if (ots.Length != 1) return string.Empty;
            return ots[0]["TIF"].ToString();
        }

        private bool InterestedInTIF(string TIF)
        {
            return !_bannedTiFs.Contains(TIF);
        }

        private bool InterestedInOT(string OT)
        {
            // This find will return false if the string is found in the _banned... list
            return !_bannedOrderTypes.Contains(OT);
        }

        /// <summary>
        /// "5000\500" splits to two parts, and callers treat a length of two as tranched. Input
        /// without a backslash returns a ten-slot array with only the first slot set, so callers
        /// treat it as a plain quantity.
        /// </summary>
        private string[] ParseQuantityDetails(string value)
        {
            // try and split up the qty into lotsize and tranch if possible 
            string[] parsedValue = new string[10];
            if (value.Contains("\\"))
                parsedValue = value.Split('\\');
            else
            {
                // user did not enter tranched, set quantities separately 
                parsedValue[0] = value;
            }
            return parsedValue;
        }
        #region New instrument multiple venue support
        /// <summary>
        /// One entry in the venue combo: Display is shown, Value is selected, and Instrument is
        /// what ChangeVenue switches to. Equality is by reference.
        /// </summary>
        public class WLPVenue
        {
            #region constructor
            public WLPVenue(string display, string value, InstrumentDefinitionClass instrument)
            {
                _display = display;
                _val = value;
                _instrument = instrument;
            }
            #endregion

            #region public params

            private InstrumentDefinitionClass _instrument;
            public InstrumentDefinitionClass Instrument
            {
                get { return _instrument; }
                set { _instrument = value; }
            }

            private string _display = string.Empty;
            public string Display
            {
                get { return _display; }
                set { _display = value; }
            }
            private string _val = string.Empty;
            public string Value
            {
                get { return _val; }
                set { _val = value; }
            }
            #endregion
        }


        /// <summary>
        /// Returns the live list itself, so bound combos see venues added or removed later.
        /// </summary>
        public BindingList<WLPVenue> GetVenueSource()
        {
            return _venues;
        }

        /// <summary>
        /// The match is case-insensitive on display name, and the first match wins. The flag is
        /// cleared before returning, whether or not the instrument changed.
        /// </summary>
        public void ChangeVenue(string venue)
        {
            _venueChangeInProgress = true;
            foreach (WLPVenue ven in _venues)
            {
                if (string.Compare(ven.Display, venue, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    Instrument = ven.Instrument;
                    _venueChangeInProgress = false;
                    return;
                }
            }
            _venueChangeInProgress = false;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Clears the previous order, then returns early at the first missing or unparsable input,
        /// leaving _l2OrderFix null. Only a fully built order is stored, and exceptions are logged.
        /// </summary>
        public void BuildDMAOrder()
        {
            try
            {
                _l2OrderFix = null;
                var order = L2OrderManager.GetInstance(false).NewOrder(Instrument) as L2Order_Fix;
                if (order == null) return;
                if (Cells["Side"].Value == null || 
                    Cells["Account"].Value == null || 
                    string.IsNullOrEmpty(Cells["Account"].Value.ToString())) return;

                // When venues exist, a selected venue that is still in the list is required.
                if (_venues.Count > 0)
                {
                    if (Cells["Venue"].Value == null) return;
                    if(!VenueReceived(new WLPVenue(Cells["Venue"].Value.ToString(), Cells["Venue"].Value.ToString(), null))) return;
                }
                    
                order.Instrument = Instrument;
                // Any Side text other than "buy" (case-insensitive) makes a sell.
                order.Side = new OrderSide((string.Compare(Cells["Side"].Value.ToString(), "buy", StringComparison.OrdinalIgnoreCase) == 0) ? CALRIRIX.GeneralFunctionLibrary.EnumTypes.TradeDirection.Buy : CALRIRIX.GeneralFunctionLibrary.EnumTypes.TradeDirection.Sell);
                order.MarketPrices = PriceUpdate;

                if (Cells["OrderType"].Value == null || Cells["Valid"].Value == null) return;

                string sOrderType = Cells["OrderType"].Value.ToString();

                // The cell normally holds an order type code. If the factory rejects it, the text
                // is treated as a display name and mapped to its code, which GetTifFromName also
                // needs as the table name.
                order.Type = ClassFactory.CreateInstance(sOrderType, order.Instrument) as OrderType;

                if (order.Type == null)
                {
                    // if null we need to grab the correct key from the instrument manager. Hard-coding this is bad.
                    sOrderType = GetOrderTypeFromName(sOrderType);
                    order.Type = ClassFactory.CreateInstance(sOrderType, order.Instrument) as OrderType;

                    if (order.Type == null) return;
                }


                double lmtPrice;

                // A limit price is set only for limit-capable types with a parsable price level.
                // Otherwise it is left unset without failing.
                if (order.Type is IOrderType_LimitPrice && Cells["PriceLevel"].Value != null &&
                    double.TryParse(Cells["PriceLevel"].Value.ToString(), out lmtPrice))
                    (order.Type as IOrderType_LimitPrice).LimitPrice = lmtPrice;

                string sTIF = Cells["Valid"].Value.ToString();

                // The Valid cell may hold a TIF code or a TIF display name. A name is resolved
                // within the selected order type's table.
                TimeInForce tif = Business.OrderManager.TimeInForces.ClassFactory.CreateInstance(sTIF) as TimeInForce;

                if (tif == null)
                {
                    // if null we need to grab the correct key from the instrument manager. Hard-coding this is bad.
                    sTIF = GetTifFromName(sTIF, sOrderType);
                    tif = Business.OrderManager.TimeInForces.ClassFactory.CreateInstance(sTIF) as TimeInForce;

                    if (tif == null) return;
                }

                order.Type.TimeInForce = tif;

                // Quantity
                if (Cells["Quantity"].Value == null) return;

                string[] qtyDetails = ParseQuantityDetails(Cells["Quantity"].Value.ToString());

                // Example: "5000" gives a quantity of 5000. "5000\500" sets the tranch to 500 and
                // the quantity to 5000, but only for tranch order types.
                if (qtyDetails.Length != 2)
                {
                    long qty;

                    if (!long.TryParse(qtyDetails[0], out qty)) return;

                    order.Quantity = qty;
                }
                else
                {
                    if (!(order.Type is IOrderType_TranchQty)) return;

                    long qty;

                    if (!long.TryParse(qtyDetails[0], out qty)) return;

                    double tranch;

                    if (!double.TryParse(qtyDetails[1], out tranch)) return;

                    // Only negative values are rejected here; the rule that tranch must not exceed
                    // qty is checked in ValidOrder.
                    if (qty < 0 || tranch < 0) return;

                    (order.Type as IOrderType_TranchQty).TranchSize = tranch;

                    order.Quantity = qty;
                }

                string acct = Cells["Account"].Value.ToString().ToUpper();

                // Strips the account ID suffix added by DefaultAccount. Example: "ABC - 42"
                // becomes "ABC".
                if (acct.Contains(" - ")) acct = acct.Substring(0, acct.IndexOf(" - "));

                if (acct == "MASTER" || acct == AccountManager.Instance.MasterAccount.Account) order.AccountProfile = AccountManager.Instance.MasterAccount;
                else order.AccountProfile = new AccountDefinition(acct);

                // Smart order routing is requested only for equity instruments.
                order.SOR = (Instrument is InstrumentDefinitionEquity);

                _l2OrderFix = order;
               
            }
            catch (Exception e)
            {
                Logger.LogError("WLP: ", e);
            }
        }
        private bool _OTCUnderlying = false;
        /// <summary>
        /// Assigning any value marks the flag as set, so ValidateRow stops querying the OTC
        /// underlying list for this row.
        /// </summary>
        public bool OTCUnderlying
        {
            get { return _OTCUnderlying; }
            set
            {
                _OTCUnderlying = value;
                _OTCUnderlyingSet = true;
            }
        }
        bool _OTCUnderlyingSet = false;
        #endregion
        #endregion
    }
}
