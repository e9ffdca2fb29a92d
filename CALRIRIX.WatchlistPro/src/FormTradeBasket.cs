/*
 * Shows a plugin window with several stock baskets, one BasketGrid per tab, restored from
 * TradeBasketSettings at load and saved again on close or application shutdown. Two collections
 * keep per-tab state alongside the tab control. m_PendingStockLists holds one symbol array per tab
 * position for grids not yet filled. m_PendingIndexBaskets maps each requested index key to the
 * tab position waiting for its symbols. Index symbols arrive through IndicesManager callbacks and
 * are loaded at once into the visible grid, or held until SetupGrid runs on selection; the footer
 * buttons always act on the selected tab's grid.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.Rest.Session;
using CALRIRIX.CommonControls;
using CALRIRIX.CommonControls.EventArguments;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.ComponentInterfaces;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.WatchlistPro.Properties;
using Xceed.Grid;
using ToolTip = System.Windows.Forms.ToolTip;

namespace CALRIRIX.WatchlistPro
{
    /// <summary>
    /// Also implements the watchlist container members; these can be called from any thread and use
    /// Invoke to reach the UI thread before they read or change tabs.
    /// </summary>
    public class FormTradeBasket : SnapableForm, IL2DotNetLauncherPlugin3, IL2DotNetLauncherPlugin, IL2PluginConfig, IWatchlistContainer
    {
        /// <summary>
        /// Set by PerformTranslations, passed to every BasketGrid created later, and set to null in
        /// SaveAndCloseWatchlist, so a grid created after that point receives null.
        /// </summary>
        private Translator _translator;
        /// <summary>
        /// The show and hide texts are swapped onto the toggle button by
        /// SetShowHideTradingButtonState whenever m_bShowTrading changes.
        /// </summary>
        private string _txtShowTrading;
        private string _txtHideTrading;
        private string _txtDeleteAll;
        private string _txtBlankBasket;

        /// <summary>
        /// Shown only while the pointer is over Send All and the session is not MiFID II compliant;
        /// hidden again on MouseLeave.
        /// </summary>
        private readonly ToolTip _mifidIIToolTip;
        private readonly MainSessionView _mainSession;

        /// <summary>
        /// Loaded once in the constructor and never replaced. Its FontSize is updated by grid font
        /// changes and then applied to each grid in SetupGrid, and its window bounds are the
        /// fallback when the form is not in the normal state at save time.
        /// </summary>
        private readonly TradeBasketSettings m_Settings;
        /// <summary>
        /// Records whether the previous resize saw the window minimised, so tabControl1_Resize can
        /// tell when it leaves that state.
        /// </summary>
        private bool m_IsMinimised;
        /// <summary>
        /// One entry per tab, in tab order; null or an empty array means no stored symbols for that
        /// tab. Every add or remove of a tab must add or remove the matching entry.
        /// </summary>
        private readonly List<string[]> m_PendingStockLists;
        /// <summary>
        /// Key is an index key that has been requested, value is the position of the tab waiting
        /// for it; a key is present only until its symbols arrive or its tab is removed.
        /// </summary>
        private readonly Dictionary<string, int> m_PendingIndexBaskets;

        private CALRIRIX.CommonControls.TabControl tabControl1;
        private GraphicsButton buttonSendAll;
        private GraphicsButton buttonClearAll;
        private GraphicsButton buttonDeleteAll;
        private GraphicsButton buttonShowTrading;
        private GraphicsButton buttonJoin;
        private GraphicsButton buttonTake;

        /// <summary>
        /// Also serves as a disposed flag: Dispose sets it to null and IndicesManager_IndexReceived
        /// stops when it is null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #region Event Definitions
        /// <summary>
        /// Raised once from SaveAndCloseWatchlist and then cleared, so subscribers are notified at
        /// most once.
        /// </summary>
        public event EventHandler PluginClosed;
        #endregion


        #region constructor

        /// <summary>
        /// Order matters: the controls must exist before the menu items and button handlers are
        /// attached, and m_bShowTrading and the translated texts must be set before InitButtons
        /// reads them.
        /// </summary>
        public FormTradeBasket()
        {
            
            Licenser.LicenseKey = "XXXXX-XXXXX-XXXXX-XXXX";
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Both context-menu items act on whichever tab is selected when the menu item is
            // clicked.
            ToolStripMenuItem option = new ToolStripMenuItem(Resources.CREATE_TRIGGER_TAB_OPTION, Resources.TriggerPage, tabControl1_CreateTriggerPage);
            option.ImageScaling = ToolStripItemImageScaling.None;
            option.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            tabControl1.CustomMenuOptions.Add(option);

            option = new ToolStripMenuItem(Resources.CREATE_TICKER_TAB_OPTION, Resources.TickerControl, tabControl1_CreateTicker);
            option.ImageScaling = ToolStripItemImageScaling.None;
            option.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            tabControl1.CustomMenuOptions.Add(option);

            // Missing settings and settings with no baskets both fall back to the defaults, so
            // m_Settings is never null after this.
            m_Settings = TradeBasketSettings.Load();
            if (m_Settings == null || m_Settings.TradeBaskets.Count == 0)
            {
                m_Settings = TradeBasketSettings.CreateDefault();
            }

            // Created empty here and filled in Form1_Load, which adds one entry per restored tab.
            m_PendingStockLists = new List<string[]>();
            m_PendingIndexBaskets = new Dictionary<string, int>();

            // The GraphicsButton controls report clicks through GBClick, so each handler is
            // attached here rather than in the designer code.
            buttonClearAll.GBClick += buttonClearAll_ButtonClicked;
            buttonSendAll.GBClick += buttonSendAll_ButtonClicked;
            buttonDeleteAll.GBClick += buttonDeleteAll_ButtonClicked;
            buttonShowTrading.GBClick += buttonShowTrading_ButtonClicked;
            buttonJoin.GBClick += buttonJoin_ButtonClicked;
            buttonTake.GBClick += buttonTake_ButtonClicked;

            // Saved sizes below the form minimum are ignored and the designer size is kept.
            if (m_Settings.WindowSize != System.Drawing.Size.Empty)
            {
                // A zero dimension does not reject the size on its own. With a minimum of 300 x
                // 300, a saved size of 200 x 400 is ignored because the width is non-zero and
                // below 300, and 0 x 250 is ignored because of the height.
                if (m_Settings.WindowSize.Width != 0 && m_Settings.WindowSize.Width < MinimumSize.Width ||
                    m_Settings.WindowSize.Height != 0 && m_Settings.WindowSize.Height < MinimumSize.Height)
                {
                    // Too small
                }
                else
                {
                    Size = m_Settings.WindowSize;
                }
            }
            // Must be set before InitButtons, which sets button visibility from this flag.
            m_bShowTrading = m_Settings.ShowTradingControls;

			// FormClosed runs the save; the separate Closing handler wired in InitializeComponent
			// only disables drops and marks the form as closing.
			FormClosed += FormTradeBasket_FormClosed;

            // PerformTranslations fills _txtShowTrading and _txtHideTrading, which InitButtons
            // reads through SetShowHideTradingButtonState.
            PerformTranslations();
            InitButtons();

            // The session is read on every Send All hover and click to check MiFID II compliance.
            _mainSession = MainSessionView.Instance;
            _mifidIIToolTip = new ToolTip();
            buttonSendAll.MouseEnter += buttonSendAll_MouseEnter;
            buttonSendAll.MouseLeave += buttonSendAll_MouseLeave;
        }

        /// <summary>
        /// Hides the tooltip and turns it off, so the MiFID II message does not stay up after the
        /// pointer leaves.
        /// </summary>
        private void buttonSendAll_MouseLeave(object sender, EventArgs e)
        {
            _mifidIIToolTip.RemoveAll();
            _mifidIIToolTip.Active = false;
        }

        /// <summary>
        /// Compliant sessions get no tooltip; for others the message explains why Send All does
        /// nothing.
        /// </summary>
        private void buttonSendAll_MouseEnter(object sender, EventArgs e)
        {
            if (!_mainSession.IsMifid2Compliant)
            {
                _mifidIIToolTip.Active = true;
                _mifidIIToolTip.Show(MainSessionView.MifidIIErrorMessage, buttonSendAll, buttonSendAll.PointToClient(new System.Drawing.Point(0, 0)));
            }
        }

        #endregion constructor


        #region form events

        /// <summary>
        /// Restores the window state, builds one grid per saved basket, hooks the tab events,
        /// selects the saved tab and sets up the new-tab menu from the indices.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Negative coordinates are not restored; the default location is kept.
            if (m_Settings.WindowLocation.X >= 0 && m_Settings.WindowLocation.Y >= 0)
            {
                Location = m_Settings.WindowLocation;
            }

            // Restored after the location, so a saved minimised or maximised state applies to a
            // form already placed at its saved position.
            WindowState = m_Settings.WindowState;

            foreach (TradeBasket tradeBasket in m_Settings.TradeBaskets)
            {
                // Every grid receives the same m_UniqueID and the shared translator.
                var basketGrid = new BasketGrid(m_UniqueID, _translator);

                basketGrid.FontChangedEvent += basketGrid_FontChangedEvent;
                basketGrid.TradingEnabled = true;
                // Each basket restores its own column visibility; font size comes from the single
                // shared setting.
                basketGrid.SetOptionalColumnVisibles(tradeBasket.OptionalColumnVisibles);
                basketGrid.FontSize = m_Settings.FontSize;
                basketGrid.Dock = DockStyle.Fill;
                basketGrid.BasketCleared += BasketGridBasketCleared;
                basketGrid.BasketUpdated += BasketGridBasketUpdated;
                basketGrid.ValidTradeCreated += GridValidTradeCreated;
                basketGrid.NewStockAdded += BasketGridNewStockAdded;

                if (!string.IsNullOrEmpty(tradeBasket.OptionalSortColumn))
                {
                    // The bool order was written by AddBasket, where true means ascending.
                    basketGrid.SetSortedCoumn(tradeBasket.OptionalSortColumn, tradeBasket.OptionalSortOrder);
                }

                // m_PendingStockLists must stay in step with tab positions: one entry is added per
                // tab, before the tab itself, so index N of the list belongs to tab N.
                m_PendingStockLists.Add(tradeBasket.Symbols);
                // The tab name is read back from the tab rather than from tradeBasket.Name, so the
                // grid keeps the name the tab actually uses.
                int index = tabControl1.Tabs.Add(tradeBasket.Name, basketGrid, true, -1);
                basketGrid.Name = tabControl1.Tabs[index].Name;

            }

            // Tab events are hooked only after the saved baskets are added, so restoring them does
            // not run the add/request logic in tabControl1_TabAdding.
            tabControl1.TabAdding += tabControl1_TabAdding;
            tabControl1.TabRemoving += tabControl1_TabRemoving;
            tabControl1.TabRenaming += tabControl1_TabRenaming;
            tabControl1.SelectionChanged += tabControl1_SelectionChanged;

            BringToFront();

            // SelectionChanged only fires when the index actually changes, so when the saved index
            // equals the current one (or is out of range) the grid is set up here by hand. The
            // index is clamped to the last tab, e.g. 7 with 3 tabs becomes 2.
            if (tabControl1.SelectedTabIndex == m_Settings.ActiveTabIndex || m_Settings.ActiveTabIndex >= tabControl1.Tabs.Count)
            {
                // Force grid set-up
                m_Settings.ActiveTabIndex = Math.Min(tabControl1.Tabs.Count - 1, m_Settings.ActiveTabIndex);
                // Disabled here because SetupGrid re-enables it only if the grid already has rows.
                buttonDeleteAll.Enabled = false;
                SetupGrid(m_Settings.ActiveTabIndex);
            }

            // Setting this after the handlers are attached lets SelectionChanged call SetupGrid
            // for any other saved index.
            tabControl1.SelectedTabIndex = m_Settings.ActiveTabIndex;

            // Indices may already have arrived before the form loaded; otherwise wait for the
            // one-off download event.
            if (IndicesManager.IndicesDownloadedEventRaised)
            {
                // Either path leads to AddTabOptions, which fills the new-tab menu with one option
                // per downloaded index.
                AddTabOptions();
            }
            else
            {
                IndicesManager.IndicesDownloaded += IndicesManager_IndicesDownloaded;
            }
        }

        /// <summary>
        /// The event does not say which grid was cleared, so the selected tab's position is used.
        /// </summary>
        private void BasketGridBasketCleared()
        {
            // The Count check keeps an empty list from being indexed.
            if (m_PendingStockLists != null && m_PendingStockLists.Count > 0)
            {
                // The pending list is indexed by tab position, so an emptied basket must drop its
                // stored symbols or SetupGrid would reload them on the next selection.
                m_PendingStockLists[tabControl1.SelectedTab.Index] = new string[0];
            }
        }
        /// <summary>
        /// Any basket change re-enables Join and Take; CheckGridforOrderEntered turns them off
        /// again on each tab selection.
        /// </summary>
        private void BasketGridBasketUpdated()
        {
            buttonJoin.Enabled = true;
            buttonTake.Enabled = true;

            if (m_PendingStockLists != null && m_PendingStockLists.Count > 0)
            {
                var index = tabControl1.SelectedTab.Index;
                // Replaced immediately by the grid's current symbols; the per-tab entry now
                // mirrors the grid so a save or tab switch sees the same list.
                m_PendingStockLists[index] = new string[0];
                // The same selected position is used for the list and the grid, so the entry and
                // the grid refer to the same tab.
                var grid = (BasketGrid)tabControl1.Tabs[index].Control;
                m_PendingStockLists[index] = grid.GetStockSymbols();
            }

        }
        private void IndicesManager_IndicesDownloaded()
        {
            // Unsubscribes first so the handler runs once even if the event is raised again.
            IndicesManager.IndicesDownloaded -= IndicesManager_IndicesDownloaded;

            AddTabOptions();
        }

        /// <summary>
        /// Rebuilds the new-tab menu from the downloaded indices while holding
        /// IndicesManager.SyncRoot so the dictionary is not changed during enumeration. Failures
        /// are logged and leave the menu as far as it got.
        /// </summary>
        void AddTabOptions()
        {
            lock (IndicesManager.SyncRoot)
            {
                try
                {
                    if (tabControl1 != null && tabControl1.NewTabOptions != null)
                    {
                        // Cleared first so calling this again rebuilds the menu instead of adding
                        // duplicate options.
                        tabControl1.NewTabOptions.Clear();

                        foreach (string key in IndicesManager.Indices.Keys)
                        {
                            IndicesManager.StockIndex index = IndicesManager.Indices[key];

                            NewTabOption option = new NewTabOption();
                            option.Key = key;
                            option.Title = index.Name;
                            // The group sort index is stored as text, so options are grouped by
                            // that number.
                            option.Group = index.GroupSortIndex.ToString();
                            option.Image = index.Image;
                            tabControl1.NewTabOptions.Add(option);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError("Error adding tab options", e);
                }
            }
        }

        /// <summary>
        /// Delegates to SaveAndCloseWatchlist, which shutdown also calls.
        /// </summary>
        private void FormTradeBasket_FormClosed(object sender, FormClosedEventArgs e)
        {
            SaveAndCloseWatchlist(sender, e);

        }

        /// <summary>
        /// Runs both on form close and on application shutdown; removing the FormClosed handler
        /// first keeps the save from running twice.
        /// </summary>
        private void SaveAndCloseWatchlist(object sender, EventArgs e)
        {
            FormClosed -= FormTradeBasket_FormClosed;

            if (tabControl1 != null)
            {
                // The tab events are detached before saving, so tab changes during teardown no
                // longer add to, remove from or reload the pending lists.
                tabControl1.TabAdding -= tabControl1_TabAdding;
                tabControl1.TabRemoving -= tabControl1_TabRemoving;
                tabControl1.TabRenaming -= tabControl1_TabRenaming;
                tabControl1.SelectionChanged -= tabControl1_SelectionChanged;
            }

            // Saved before the pending lists are cleared, because SaveWatchlist reads them for
            // tabs whose grids were never filled.
            SaveWatchlist();

            // Both collections are emptied only after SaveWatchlist has read them.
            if (m_PendingStockLists != null) m_PendingStockLists.Clear();
            if (m_PendingIndexBaskets != null) m_PendingIndexBaskets.Clear();

            if (PluginClosed != null)
            {
                // Each subscriber is called asynchronously so a slow handler cannot hold up
                // closing; the delegate is passed as the async state.
                foreach (EventHandler del in PluginClosed.GetInvocationList())
                {
                    del.BeginInvoke(sender, e, null, del);
                }
            }

            // Later callbacks find no translator and no PluginClosed subscribers.
            _translator = null;
            PluginClosed = null;
        }

        #endregion form events



        #region multi tab events

        /// <summary>
        /// Forwards the new index so SetupGrid can read that tab's pending symbols.
        /// </summary>
        void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            SetupGrid(e.NewIndex);

        }

        // The main grid for the page
        void SetupGrid(int index)
        {
            try
            {
                var basketGrid = (BasketGrid)tabControl1.SelectedTab.Control;
                // Applied on each selection, so a trading toggle or font change made on another
                // tab also reaches this grid.
                basketGrid.ShowTradingColumns = m_bShowTrading;
                basketGrid.FontSize = m_Settings.FontSize;

                var symbols = m_PendingStockLists[index];
                // A grid that already has rows is never reloaded. For example, an empty grid with
                // 40 pending symbols gets all 40; after BasketGridBasketCleared stores an empty
                // array, nothing is reloaded.
                if (basketGrid.RowCount == 0 && symbols != null && symbols.Length > 0)
                {
                    // The grid is shown before the stocks are added.
                    basketGrid.Show();
                    basketGrid.AddStocks(symbols);
                }
                // These handlers are added again on every selection, so a grid selected several
                // times has them attached more than once.
                basketGrid.ValidTradeCreated += GridValidTradeCreated;
                basketGrid.NewStockAdded += BasketGridNewStockAdded;

                // Updates Send, Clear, Join and Take from this grid's stored ValidOrder, then
                // Delete All from its row count.
                CheckGridforOrderEntered(basketGrid);
                SetDeleteAllStatus(basketGrid);
            }
            catch (Exception e)
            {
                Logger.LogError("Error with grid set up", e);
            }
        }


        /// <summary>
        /// Delete All is enabled only for a grid with at least one row; a null grid leaves it
        /// disabled.
        /// </summary>
        private void SetDeleteAllStatus(BasketGrid grid)
        {
            buttonDeleteAll.Enabled = false;

            if (grid != null && grid.RowCount > 0)
            {
                buttonDeleteAll.Enabled = true;
            }

        }


        /// <summary>
        /// Uses the selected tab because the event carries no grid reference.
        /// </summary>
        void BasketGridNewStockAdded()
        {
            var grid = (BasketGrid)tabControl1.SelectedTab.Control;
            if (grid != null)
            {
                SetDeleteAllStatus(grid);
            }
        }



        /// <summary>
        /// Send All and Clear Trades change together, and the value is stored on the grid so
        /// CheckGridforOrderEntered restores it when the tab is selected again.
        /// </summary>
        private void GridValidTradeCreated(bool enabled)
        {
            buttonSendAll.Enabled = enabled;
            buttonClearAll.Enabled = enabled;

            var grid = (BasketGrid)tabControl1.SelectedTab.Control;
            grid.ValidOrder = enabled;
        }

        /// <summary>
        /// Join and Take are always disabled here and only re-enabled by BasketGridBasketUpdated.
        /// </summary>
        private void CheckGridforOrderEntered(BasketGrid grid)
        {
            //make the join and take buttons false straight up.
            buttonJoin.Enabled = false;
            buttonTake.Enabled = false;

            if (!grid.ValidOrder)
            {
                buttonSendAll.Enabled = false;
                buttonClearAll.Enabled = false;
            }
            else
            {
                buttonSendAll.Enabled = true;
                buttonClearAll.Enabled = true;
            }

        }



        /// <summary>
        /// Callback passed to IndicesManager.RequestIndex; it delivers the symbols of one requested
        /// index to the tab that asked for it.
        /// </summary>
        void IndicesManager_IndexReceived(string indexKey)
        {
            // components is nulled in Dispose, so a callback arriving after the form is disposed
            // is ignored.
            if (components == null) return;

            // Index data arrives on another thread; the call is marshalled to the UI thread before
            // touching controls.
            if (InvokeRequired)
            {
                // BeginInvoke returns immediately, and the queued call re-enters this method on
                // the UI thread, where InvokeRequired is false.
                BeginInvoke(new StringDelegate(IndicesManager_IndexReceived), new object[] { indexKey });
                return;
            }

            if (!m_PendingIndexBaskets.ContainsKey(indexKey))
            {
                Logger.Log(LogLevel.WARNING, "Unrequested index received by basket");
                return; // Separate basket has requested this index
            }

            // The stored position is kept current by tabControl1_TabRemoving, so it still names
            // the requesting tab after earlier tabs have been closed.
            int basketIndex = m_PendingIndexBaskets[indexKey];

            // Only the visible tab is filled at once; other tabs keep the symbols pending until
            // selected.
            if (tabControl1.SelectedTabIndex == basketIndex)
            {
                BasketGrid grid = (BasketGrid)tabControl1.SelectedTab.Control;
                // The visible grid is filled directly, without going through the pending list.
                grid.SetStockSymbols(IndicesManager.Indices[indexKey].StockSymbols);
            }
            else
            {
                // Will populate symbols when the tab is selected
                m_PendingStockLists[basketIndex] = IndicesManager.Indices[indexKey].StockSymbols;

            }

            // Removing the key allows the same index to be requested again later.
            m_PendingIndexBaskets.Remove(indexKey);
        }

        /// <summary>
        /// Every new tab gets a fresh grid wired like the restored ones. A "blank" key gives an
        /// empty basket with a unique name; a key already requested refuses the tab; any other key
        /// is requested from IndicesManager.
        /// </summary>
        void tabControl1_TabAdding(object sender, TabAddingEventArgs e)
        {

            var grid = new BasketGrid(m_UniqueID, _translator);
            grid.FontChangedEvent += basketGrid_FontChangedEvent;
            grid.BasketCleared += BasketGridBasketCleared;
            grid.BasketUpdated += BasketGridBasketUpdated;
            grid.ValidTradeCreated += GridValidTradeCreated;
            grid.NewStockAdded += BasketGridNewStockAdded;
            grid.Dock = DockStyle.Fill;
            grid.TradingEnabled = true;
            grid.ShowTradingColumns = m_bShowTrading;
            grid.Name = e.Name;

            // Keeps the pending list aligned with the tab about to be added; null means no stored
            // symbols.
            m_PendingStockLists.Add(null);

            // Giving the event a control is what lets the tab control create the tab; clearing it
            // later refuses the tab.
            e.Control = grid;

            CheckGridforOrderEntered(grid);
            SetDeleteAllStatus(grid);

            // "blank" is the key of the blank-tab menu item; all other keys are index keys from
            // AddTabOptions.
            string txtKey = e.Key.ToString();
            if (txtKey == "blank")
            {
                // Produces a name not used by any existing tab, starting from the blank-basket
                // title.
                e.Name = tabControl1.Tabs.GenerateUniqueName(Resources.BLANK_BASKET_TITLE);
                grid.Name = e.Name;
                return;
            }
            // Returning a null control refuses the new tab while a request for the same index is
            // still open.
            if (m_PendingIndexBaskets.ContainsKey(txtKey))
            {
                e.Control = null; // Already requesting that list, don't let the user request it again
                return;
            }

            // Tabs.Count is used as the position the new tab will take, since the tab is not yet
            // in the collection.
            m_PendingIndexBaskets.Add(txtKey, tabControl1.Tabs.Count);
            // The reply comes back through IndicesManager_IndexReceived, which may run on another
            // thread.
            IndicesManager.RequestIndex(txtKey, IndicesManager_IndexReceived);
        }

        /// <summary>
        /// Only the stored setting changes here; other grids pick up the new size when SetupGrid
        /// runs on their selection.
        /// </summary>
        void basketGrid_FontChangedEvent(object sender, EventArgs e)
        {
            FontChangedEventArgs args = e as FontChangedEventArgs;
            if (args != null)
            {
                m_Settings.FontSize = args.FontSize;
            }
        }

        /// <summary>
        /// Removes the matching pending entry so later positions still line up with their tabs.
        /// </summary>
        void tabControl1_TabRemoving(object sender, TabRemovingEventArgs e)
        {
            // Out-of-range positions are ignored, so neither collection changes for them.
            if (m_PendingStockLists != null && e.TabIndex >= 0 && e.TabIndex < m_PendingStockLists.Count)
            {
                m_PendingStockLists.RemoveAt(e.TabIndex);
                foreach (string key in new List<string>(m_PendingIndexBaskets.Keys))
                {
                    if (m_PendingIndexBaskets[key] == e.TabIndex) m_PendingIndexBaskets.Remove(key);
                    else if (m_PendingIndexBaskets[key] > e.TabIndex) m_PendingIndexBaskets[key]--;
                }
            }
        }

        void tabControl1_TabRenaming(object sender, TabRenamingEventArgs e)
        {
            // Keeps the grid name equal to the tab name, which is what AddToWatchlist and the
            // Watchlists property look tabs up by.
            var grid = (BasketGrid)tabControl1.Tabs[e.TabIndex].Control;
            grid.Name = e.NewName;
        }

        #endregion multi tab events

        #region Tab context menu events

        /// <summary>
        /// Forwards to the selected grid, which creates the page itself.
        /// </summary>
        void tabControl1_CreateTriggerPage(object sender, EventArgs e)
        {
            var grid = (BasketGrid) tabControl1.SelectedTab.Control;
            grid.CreateTriggerPage();
        }

        void tabControl1_CreateTicker(object sender, EventArgs e)
        {
            var grid = (BasketGrid) tabControl1.SelectedTab.Control;
            grid.CreateTickerControl();
        }

        #endregion Tab context menu events

        #region Save

        /// <summary>
        /// Called on closing so grids stop accepting drops while the form goes away.
        /// </summary>
        private void disableDrop() {
            for (int index = 0; index < tabControl1.Tabs.Count; ++index)
                {
                var grid = tabControl1.Tabs[index].Control as BasketGrid;
                if(grid != null)
                    grid.DisableDrop();
                }
        }

        /// <summary>
        /// Set on Closing and never reset; read through IsFormClosing.
        /// </summary>
        bool _mClosing;

        private void FormTradeBasket_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _mClosing = true;
            disableDrop();
        }

        /// <summary>
        /// Builds fresh settings rather than editing m_Settings. A tab with neither grid rows nor
        /// stored symbols is not saved at all. A grid still loading data falls back to its stored
        /// symbols.
        /// </summary>
        private void SaveWatchlist()
        {
            TradeBasketSettings newSettings = new TradeBasketSettings();

            // Reads m_PendingStockLists by tab position, so the list must still match the tabs
            // when this runs.
            for (int index = 0; index < tabControl1.Tabs.Count; ++index)
            {
                var basketGrid = (BasketGrid) tabControl1.Tabs[index].Control;
                var tradeBasket = new TradeBasket {Name = tabControl1.Tabs[index].Name};

                // Rows are read only from grids that have finished loading; otherwise the pending
                // symbols are used.
                if (basketGrid.RowCount > 0 && !basketGrid.LoadingData)
                {
                    tradeBasket.Symbols = basketGrid.GetStockSymbols();
                    AddBasket(tradeBasket, basketGrid, newSettings);
                }
                else if (m_PendingStockLists[index] != null && m_PendingStockLists[index].Length > 0)
                {
                    tradeBasket.Symbols = m_PendingStockLists[index];
                    AddBasket(tradeBasket, basketGrid, newSettings);
                }
            }

            // If tabs were skipped because they were empty, the saved index can point past the
            // saved baskets; Form1_Load clamps it on the next start.
            newSettings.ActiveTabIndex = tabControl1.SelectedTabIndex;
            newSettings.ShowTradingControls = m_bShowTrading;
            // Font size is taken from the selected tab's grid.
            newSettings.FontSize = ((BasketGrid)tabControl1.SelectedTab.Control).FontSize;

            // Fills in the window bounds and state before the settings are written.
            SetWindowProperties(newSettings);
            // The settings are saved locally first, then the remote configuration service is told
            // to update.
            TradeBasketSettings.Save(newSettings);
            RemoteConfigService.Instance.SetWatchListProConfig();
        }

        /// <summary>
        /// Size and location are only read when the window is normal; minimised or maximised bounds
        /// would not restore correctly, so the previously loaded values are kept.
        /// </summary>
        private void SetWindowProperties(TradeBasketSettings newSettings)
        {
            if (newSettings == null) return;

            if (WindowState == FormWindowState.Normal)
            {
                newSettings.WindowLocation = Location;
                newSettings.WindowSize = Size;
            }
            else
            {
                newSettings.WindowLocation = m_Settings.WindowLocation;
                newSettings.WindowSize = m_Settings.WindowSize;
            }
            // The state is always saved, even when the bounds come from the old settings.
            newSettings.WindowState = WindowState;
        }

        /// <summary>
        /// Copies the grid's visible columns and its first sorted column onto the basket, then adds
        /// it. Any null argument makes this a no-op.
        /// </summary>
        private static void AddBasket(TradeBasket basket, BasketGrid basketGrid, TradeBasketSettings newSettings)
        {
            if (basket == null || basketGrid == null || newSettings == null) return;

            basket.OptionalColumnVisibles = basketGrid.GetOptionalColumnVisibles();
            SortedColumnList sortedColumnList = basketGrid.SortedCoumns;
            if (sortedColumnList != null && sortedColumnList.Count > 0 &&
                sortedColumnList[0].SortDirection != SortDirection.None)
            {
                basket.OptionalSortColumn = sortedColumnList[0].FieldName;
                // Stored as a bool: true means ascending, false descending.
                basket.OptionalSortOrder = sortedColumnList[0].SortDirection == SortDirection.Ascending;
            }

            if (newSettings.TradeBaskets != null) newSettings.TradeBaskets.Add(basket);
        }

        #endregion Save

        #region Button handling

        /// <summary>
        /// Sets the four trading buttons to match m_bShowTrading and labels the toggle button to
        /// match.
        /// </summary>
        private void InitButtons()
        {
            buttonClearAll.Visible = m_bShowTrading;
            buttonSendAll.Visible = m_bShowTrading;
            buttonJoin.Visible = m_bShowTrading;
            buttonTake.Visible = m_bShowTrading;

            SetShowHideTradingButtonState();

        }

        /// <summary>
        /// Flips the shared trading flag, applies it to the selected grid at once, and resizes the
        /// window; other grids get the flag when SetupGrid runs.
        /// </summary>
        private void buttonShowTrading_ButtonClicked(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(buttonShowTrading_ButtonClicked), new[] { sender, e });
                return;
            }
            BasketGrid basketGrid = (BasketGrid)tabControl1.SelectedTab.Control;

            // The flag is flipped only after the grid has been taken from the selected tab.
            m_bShowTrading = !m_bShowTrading;

            basketGrid.ShowTradingColumns = m_bShowTrading;

            buttonClearAll.Visible = m_bShowTrading;
            buttonSendAll.Visible = m_bShowTrading;
            buttonJoin.Visible = m_bShowTrading;
            buttonTake.Visible = m_bShowTrading;

            // The window grows or shrinks by the trading column width so the other columns keep
            // their size.
            if (m_bShowTrading)
                Width += basketGrid.TradingColumnWidth;
            else
                Width -= basketGrid.TradingColumnWidth;

            SetShowHideTradingButtonState();

        }

        /// <summary>
        /// When trading is shown the button offers to hide it, and the other way round.
        /// </summary>
        private void SetShowHideTradingButtonState()
        {
            if (m_bShowTrading)
            {
                buttonShowTrading.LabelText = _txtHideTrading;
                buttonShowTrading.Icon = Resources.iconHideTrading;
            }
            else
            {
                buttonShowTrading.LabelText = _txtShowTrading;
                buttonShowTrading.Icon = Resources.iconShowTrading;
            }

        }

        /// <summary>
        /// Clears the selected grid's trading data, then disables Send All and Clear Trades and
        /// marks the grid's order as not valid.
        /// </summary>
        private void buttonClearAll_ButtonClicked(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(buttonClearAll_ButtonClicked), new[] { sender, e });
                return;
            }

            var basketGrid = (BasketGrid) tabControl1.SelectedTab.Control;
            basketGrid.ClearTradingData();

            GridValidTradeCreated(false);
        }

        /// <summary>
        /// Nothing happens unless the session meets MiFID II; the tooltip on hover explains why.
        /// </summary>
        private void buttonSendAll_ButtonClicked(object sender, EventArgs e)
        {
            if (_mainSession.IsMifid2Compliant)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new EventHandler(buttonSendAll_ButtonClicked), new[] { sender, e });
                    return;
                }

                var basketGrid = (BasketGrid)tabControl1.SelectedTab.Control;
                basketGrid.ExecuteAllTrades();
            }
        }

        /// <summary>
        /// Asks for confirmation first; only Yes deletes the rows and disables every button that
        /// depends on them.
        /// </summary>
        private void buttonDeleteAll_ButtonClicked(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(buttonDeleteAll_ButtonClicked), new[] { sender, e });
                return;
            }
            var result = MessageBox.Show(this, _txtDeleteAll, Resources.MESSAGEBOX_TITLE,
                                             MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (result == DialogResult.Yes)
            {
                var basketGrid = (BasketGrid)tabControl1.SelectedTab.Control;
                basketGrid.DeleteAllRows();
                GridValidTradeCreated(false);
                buttonJoin.Enabled = false;
                buttonTake.Enabled = false;
                buttonDeleteAll.Enabled = false;
            }
        }

        /// <summary>
        /// Moves the selected grid's trade prices to its join prices.
        /// </summary>
        private void buttonJoin_ButtonClicked(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(buttonJoin_ButtonClicked), new[] { sender, e });
                return;
            }

            var basketGrid = (BasketGrid)tabControl1.SelectedTab.Control;
            basketGrid.UpdateToJoinPrices();
        }


        /// <summary>
        /// Moves the selected grid's trade prices to its take prices.
        /// </summary>
        private void buttonTake_ButtonClicked(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(buttonTake_ButtonClicked), new[] { sender, e });
                return;
            }

            var basketGrid = (BasketGrid)tabControl1.SelectedTab.Control;
            basketGrid.UpdateToTakePrices();
        }


        /// <summary>
        /// Runs while minimised and on the first resize after leaving it, so each grid sees both
        /// sides of the state change.
        /// </summary>
        private void tabControl1_Resize(object sender, EventArgs e)
        {
            if (m_IsMinimised || WindowState == FormWindowState.Minimized)
            {
                m_IsMinimised = (WindowState == FormWindowState.Minimized);

                for (int i = 0; i < tabControl1.Tabs.Count; ++i)
                {
                    var basketGrid = (BasketGrid) tabControl1.Tabs[i].Control;
                    basketGrid.ProcessWindowStateChange();
                }

            }

        }

        #endregion Button handling

        #region IWatchlistContainer Members


        /// <summary>
        /// Returns the tab names in tab order, matching the names AddToWatchlist accepts.
        /// </summary>
        public string[] Watchlists
        {
            get
            {
                // Called from another thread, the getter reads itself again on the UI thread
                // through reflection.
                if (InvokeRequired)
                {
                    // The property getter is wrapped in a delegate so Invoke can run it on the UI
                    // thread and return the string array.
                    PropertyInfo info = GetType().GetProperty("Watchlists");
                    ReturnTwoParamsDelegate<object, object[], object> del = info.GetValue;
                    object result = Invoke(del, new object[] { this, null });
                    return result as string[];
                }

                string[] names = new string[tabControl1.Tabs.Count];
                for (int i = 0; i < names.Length; ++i)
                {
                    names[i] = tabControl1.Tabs[i].Name;
                }
                return names;
            }
        }

        /// <summary>
        /// Lets AddToWatchlist marshal itself to the UI thread with Invoke.
        /// </summary>
        public delegate bool AddToWatchlistDelegate(string watchlistName, string[] symbols, bool create);

        /// <summary>
        /// Adds symbols to the named tab. When the tab is missing it is created only if create is
        /// true; otherwise false is returned.
        /// </summary>
        public bool AddToWatchlist(string watchlistName, string[] symbols, bool create)
        {
            if (InvokeRequired)
            {
                object result = Invoke(new AddToWatchlistDelegate(AddToWatchlist), new object[] { watchlistName, symbols, create });
                return (bool)result;
            }

            // The lookup is by tab name.
            Tab tab = tabControl1.Tabs[watchlistName];
            if (tab == null && create == false)
                return false;
            
            BasketGrid grid;
            if (tab == null)
            {
                // This tab does not exist and the caller is ok with creating it
                grid = new BasketGrid(m_UniqueID, _translator);
                grid.FontChangedEvent += basketGrid_FontChangedEvent;
                grid.Dock = DockStyle.Fill;
                grid.TradingEnabled = true;
                grid.ShowTradingColumns = m_bShowTrading;
                // Pending entry added before the tab so positions stay aligned.
                m_PendingStockLists.Add(null);
                // The pending entry added just before keeps the list aligned with the new tab's
                // position.
                int index = tabControl1.Tabs.Add(watchlistName, grid, true, true);
                // Name is changed inside Add if blank title is already used by another tab
                grid.Name = tabControl1.Tabs[index].Name;

                grid.BasketCleared += BasketGridBasketCleared;
                grid.BasketUpdated += BasketGridBasketUpdated;
                grid.ValidTradeCreated += GridValidTradeCreated;
                grid.NewStockAdded += BasketGridNewStockAdded;

            }
            else
            {
                // This tab is already open
                grid = tab.Control as BasketGrid;
            }

            // A tab whose control is not a BasketGrid makes the call return false without adding
            // anything.
            if (grid == null)
                return false;

            grid.AddStocks(symbols);
            return true;
        }

        #endregion IWatchlistContainer Members

        #region IL2DotNetLauncherPlugin Members

        /// <summary>
        /// The same save-and-close path as a normal close; since it detaches the FormClosed
        /// handler, the save does not run again if the form closes afterwards.
        /// </summary>
        void IL2DotNetLauncherPlugin3.OnApplicationShutdown()
        {
            SaveAndCloseWatchlist(this, new EventArgs());
        }

        void IL2DotNetLauncherPlugin3.SaveToolbarLayout(string layoutName)
        {

        }

        void IL2DotNetLauncherPlugin3.LoadToolbarLayout(string layoutName)
        {

        }



        public string DataID
        {
            get { return ""; }
        }

        readonly IL2LocalConfigRepositoryPluginHandle _pluginConfigOptions = new PluginConfigOptions();
        uint m_level1Throttle = 200;
        uint m_level2Throttle = 200;
        
        /// <summary>
        /// Set from PluginParam; the form itself never reads either throttle value.
        /// </summary>
        public uint Level1Throttle
        {
            get { return m_level1Throttle; }
            set { m_level1Throttle = value; }
        }
        public uint Level2Throttle
        {
            get { return m_level2Throttle; }
            set { m_level2Throttle = value; }
        }

        /// <summary>
        /// Copies only the two throttle values; the rest of the parameters are not kept.
        /// </summary>
        public PluginParameters PluginParam
        {
            set
            {
                this.Level1Throttle = value.Level1Throttle;
                this.Level2Throttle = value.Level2Throttle;
            }
		}
		
		/// <summary>
		/// Returns the single PluginConfigOptions instance created with the form.
		/// </summary>
		public IL2LocalConfigRepositoryPluginHandle ConfigurationOptions
		{
			get{ return _pluginConfigOptions; }
        }

        #endregion

        #region IWindow Members

        /// <summary>
        /// The launcher is told to restore location and size, but not to reposition the window.
        /// </summary>
        public bool RestoreLocationAfterShutdown
        {
            get { return true; }
        }

        public bool RestoreSizeAfterShutdown
        {
            get { return true; }
        }

        public bool RepositionAllowed
        {
            get { return false; }
        }

        /// <summary>
        /// Becomes true when Closing fires and stays true.
        /// </summary>
        public bool IsFormClosing
        {
            get { return _mClosing; }
        }

        /// <summary>
        /// Passed to every BasketGrid; unlike UniqueID it cannot be reassigned.
        /// </summary>
        private readonly string m_UniqueID = "C5ED7614-C319-48b6-90DE-03443B94436F";
        /// <summary>
        /// Starts with the same value as m_UniqueID, but the UniqueID setter changes only this
        /// field.
        /// </summary>
        private string m_WindowID = "C5ED7614-C319-48b6-90DE-03443B94436F";
        public string UniqueID
        {
            get { return m_WindowID; }
            set { m_WindowID = value; }
        }

        /// <summary>
        /// Explicit implementation that returns the form's own location.
        /// </summary>
        System.Drawing.Point IL2DotNetLauncherPlugin.Location
        {
            get { return base.Location; }
        }

        #endregion IWindow Members

        /// <summary>
        /// Labels are set straight from the translator, while the four stored texts fall back to
        /// resources when the translator gives null.
        /// </summary>
        private void PerformTranslations()
        {
            _translator = Translator.Instance;

            buttonClearAll.LabelText = _translator.GetWord("WLP_ClearTrades");
            buttonSendAll.LabelText = _translator.GetWord("WLP_SendAll");
            tabControl1.BackgroundLabelText = _translator.GetWord("WLP_Loading");
            buttonDeleteAll.LabelText = _translator.GetWord("WLP_ClearStocks");
            // This label is replaced by SetShowHideTradingButtonState in InitButtons, which
            // chooses between the show and hide texts.
            buttonShowTrading.LabelText = _translator.GetWord("WLP_ShowTrading");
            // Falls back to built-in text when the translator has no entry.
            _txtShowTrading = _translator.GetWord("WLP_ShowTrading") ?? Resources.SHOW_TRADING;
            _txtHideTrading = _translator.GetWord("WLP_HideTrading") ?? Resources.HIDE_TRADING;
            buttonJoin.LabelText = _translator.GetWord("WLP_Join");
            buttonTake.LabelText = _translator.GetWord("WLP_Take");
            Text = _translator.GetWord("WLP_TitleMain");
            _txtDeleteAll = _translator.GetWord("WLP_DeleteAll") ?? Resources.ASK_DELETE_ALL;
            _txtBlankBasket = _translator.GetWord("WLP_BlankBasketTitle") ?? Resources.BLANK_BASKET_TITLE;

        }

        /// <summary>
        /// Shared trading-columns flag used by the buttons, SetupGrid, every new grid and the saved
        /// settings.
        /// </summary>
        private bool m_bShowTrading;

        #region Windows Form Designer generated code

        /// <summary>
        /// Setting components to null is what IndicesManager_IndexReceived checks to ignore
        /// callbacks after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, with no tab selected and at most 15 tabs, and wires Load, Closing
        /// and the tab control's Resize event; the tab events are hooked later in Form1_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTradeBasket));
            this.buttonClearAll = new GraphicsButton();
            this.buttonSendAll = new GraphicsButton();
            this.tabControl1 = new CALRIRIX.CommonControls.TabControl();
            this.buttonDeleteAll = new GraphicsButton();
            this.buttonShowTrading = new GraphicsButton();
            this.buttonJoin = new GraphicsButton();
            this.buttonTake = new GraphicsButton();
            this.SuspendLayout();
            // 
            // buttonClearAll
            // 
            this.buttonClearAll.AllowKeyboard = true;
            this.buttonClearAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonClearAll.Depressed = Resources.CancelButton_Down;
            this.buttonClearAll.DialogResult = DialogResult.None;
            this.buttonClearAll.DrawDropDownArrow = false;
            this.buttonClearAll.DrawFocusRectangle = true;
            this.buttonClearAll.Highlit = Resources.CancelButtonUp_Lit;
            this.buttonClearAll.Icon = (System.Drawing.Icon)resources.GetObject("buttonClearAll.Icon");
            this.buttonClearAll.LabelColor = System.Drawing.Color.White;
            this.buttonClearAll.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonClearAll.LabelText = "Clear Trades";
            this.buttonClearAll.Location = new System.Drawing.Point(257, 290);
            this.buttonClearAll.MinimumSize = new System.Drawing.Size(63, 22);
            this.buttonClearAll.Name = "buttonClearAll";
            this.buttonClearAll.Normal = Resources.CancelButtonUp_Unlit;
            this.buttonClearAll.Size = new System.Drawing.Size(104, 22);
            this.buttonClearAll.TabIndex = 4;
            // 
            // buttonSendAll
            // 
            this.buttonSendAll.AllowKeyboard = true;
            this.buttonSendAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonSendAll.Depressed = Resources.CancelButton_Down;
            this.buttonSendAll.DialogResult = DialogResult.None;
            this.buttonSendAll.DrawDropDownArrow = false;
            this.buttonSendAll.DrawFocusRectangle = true;
            this.buttonSendAll.Highlit = Resources.CancelButtonUp_Lit;
            this.buttonSendAll.Icon = (System.Drawing.Icon)resources.GetObject("buttonSendAll.Icon");
            this.buttonSendAll.LabelColor = System.Drawing.Color.White;
            this.buttonSendAll.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSendAll.LabelText = "Send All";
            this.buttonSendAll.Location = new System.Drawing.Point(370, 290);
            this.buttonSendAll.MinimumSize = new System.Drawing.Size(63, 22);
            this.buttonSendAll.Name = "buttonSendAll";
            this.buttonSendAll.Normal = Resources.CancelButtonUp_Unlit;
            this.buttonSendAll.Size = new System.Drawing.Size(72, 22);
            this.buttonSendAll.TabIndex = 5;
            // 
            // tabControl1
            // 
            this.tabControl1.AllowScrollForTabContent = true;
            this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl1.BackColor = System.Drawing.Color.Black;
            this.tabControl1.BackgroundLabelText = "Loading...";
            this.tabControl1.BlankTabName = Resources.BLANK_BASKET_TITLE;
            this.tabControl1.BorderColor = System.Drawing.Color.FromArgb(130, 130, 130);
            this.tabControl1.BordersToPaint = BaseControl.EBorders.All;
            this.tabControl1.BorderThickness = 1u;
            this.tabControl1.DefaultTabName = null;
            this.tabControl1.DraggingDelay = TimeSpan.Parse("00:00:01.5000000");
            this.tabControl1.EnableBlankTabItem = true;
            this.tabControl1.EnableContextMenu = true;
            this.tabControl1.EnableTabRemoval = true;
            this.tabControl1.EnableTabRenaming = true;
            this.tabControl1.ForeColor = System.Drawing.Color.White;
            this.tabControl1.Location = new System.Drawing.Point(2, 2);
            this.tabControl1.Margin = new Padding(0);
            this.tabControl1.MaxTabs = 15;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedTabIndex = -1;
            this.tabControl1.Size = new System.Drawing.Size(738, 280);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.Resize += new EventHandler(this.tabControl1_Resize);
            // 
            // buttonDeleteAll
            // 
            this.buttonDeleteAll.AllowKeyboard = true;
            this.buttonDeleteAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonDeleteAll.Depressed = Resources.CancelButton_Down;
            this.buttonDeleteAll.DialogResult = DialogResult.None;
            this.buttonDeleteAll.DrawDropDownArrow = false;
            this.buttonDeleteAll.DrawFocusRectangle = true;
            this.buttonDeleteAll.Highlit = Resources.CancelButtonUp_Lit;
            this.buttonDeleteAll.Icon = (System.Drawing.Icon)resources.GetObject("buttonDeleteAll.Icon");
            this.buttonDeleteAll.LabelColor = System.Drawing.Color.White;
            this.buttonDeleteAll.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDeleteAll.LabelText = "Clear Stocks";
            this.buttonDeleteAll.Location = new System.Drawing.Point(5, 290);
            this.buttonDeleteAll.MinimumSize = new System.Drawing.Size(63, 22);
            this.buttonDeleteAll.Name = "buttonDeleteAll";
            this.buttonDeleteAll.Normal = Resources.CancelButtonUp_Unlit;
            this.buttonDeleteAll.Size = new System.Drawing.Size(104, 22);
            this.buttonDeleteAll.TabIndex = 1;
            // 
            // buttonShowTrading
            // 
            this.buttonShowTrading.AllowKeyboard = true;
            this.buttonShowTrading.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonShowTrading.Depressed = Resources.CancelButton_Down;
            this.buttonShowTrading.DialogResult = DialogResult.None;
            this.buttonShowTrading.DrawDropDownArrow = false;
            this.buttonShowTrading.DrawFocusRectangle = true;
            this.buttonShowTrading.Highlit = Resources.CancelButtonUp_Lit;
            this.buttonShowTrading.Icon = (System.Drawing.Icon)resources.GetObject("buttonShowTrading.Icon");
            this.buttonShowTrading.LabelColor = System.Drawing.Color.White;
            this.buttonShowTrading.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonShowTrading.LabelText = "Show Trading";
            this.buttonShowTrading.Location = new System.Drawing.Point(628, 290);
            this.buttonShowTrading.MinimumSize = new System.Drawing.Size(63, 22);
            this.buttonShowTrading.Name = "buttonShowTrading";
            this.buttonShowTrading.Normal = Resources.CancelButtonUp_Unlit;
            this.buttonShowTrading.Size = new System.Drawing.Size(112, 22);
            this.buttonShowTrading.TabIndex = 6;
            // 
            // buttonJoin
            // 
            this.buttonJoin.AllowKeyboard = true;
            this.buttonJoin.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonJoin.Depressed = Resources.CancelButton_Down;
            this.buttonJoin.DialogResult = DialogResult.None;
            this.buttonJoin.DrawDropDownArrow = false;
            this.buttonJoin.DrawFocusRectangle = true;
            this.buttonJoin.Highlit = Resources.CancelButtonUp_Lit;
            this.buttonJoin.Icon = null;
            this.buttonJoin.LabelColor = System.Drawing.Color.White;
            this.buttonJoin.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonJoin.LabelText = "Join";
            this.buttonJoin.Location = new System.Drawing.Point(118, 290);
            this.buttonJoin.MinimumSize = new System.Drawing.Size(59, 22);
            this.buttonJoin.Name = "buttonJoin";
            this.buttonJoin.Normal = Resources.CancelButtonUp_Unlit;
            this.buttonJoin.Size = new System.Drawing.Size(59, 22);
            this.buttonJoin.TabIndex = 2;
            // 
            // buttonTake
            // 
            this.buttonTake.AllowKeyboard = true;
            this.buttonTake.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonTake.Depressed = Resources.CancelButton_Down;
            this.buttonTake.DialogResult = DialogResult.None;
            this.buttonTake.DrawDropDownArrow = false;
            this.buttonTake.DrawFocusRectangle = true;
            this.buttonTake.Highlit = Resources.CancelButtonUp_Lit;
            this.buttonTake.Icon = null;
            this.buttonTake.LabelColor = System.Drawing.Color.White;
            this.buttonTake.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonTake.LabelText = "Take";
            this.buttonTake.Location = new System.Drawing.Point(188, 290);
            this.buttonTake.MinimumSize = new System.Drawing.Size(59, 22);
            this.buttonTake.Name = "buttonTake";
            this.buttonTake.Normal = Resources.CancelButtonUp_Unlit;
            this.buttonTake.Size = new System.Drawing.Size(59, 22);
            this.buttonTake.TabIndex = 3;
            // 
            // FormTradeBasket
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(742, 319);
            this.Controls.Add(this.buttonTake);
            this.Controls.Add(this.buttonJoin);
            this.Controls.Add(this.buttonShowTrading);
            this.Controls.Add(this.buttonDeleteAll);
            this.Controls.Add(this.buttonClearAll);
            this.Controls.Add(this.buttonSendAll);
            this.Controls.Add(this.tabControl1);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MinimumSize = new System.Drawing.Size(300, 300);
            this.Name = "FormTradeBasket";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "Watchlist Pro";
            this.Load += new EventHandler(this.Form1_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormTradeBasket_Closing);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
