/*
 * Runs a launcher-hosted window that takes orders from spreadsheet clients over a socket, shows
 * them in a pending grid and a history grid, and places them on the platform either by hand or
 * automatically. Socket messages are decoded on the socket thread and handed to a worker queue,
 * which dispatches them by type to add, cancel or query orders. Placement runs on a second queue
 * after throttling. Built FIX orders wait in _createdOrders under their order ID between
 * validation and placement, and placed or queried orders are tracked in the TrackedOrders table,
 * whose status changes are pushed back to the clients. The grids, data and socket are set up only
 * in OnLoad, after the install check, and Dispose stops the queues before it closes the socket.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.LocalConfig;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.Messaging;
using L2AutoTrade;
using L2AutoTradeBootstrap;
using L2AutoTradeCommn;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Direction = CALRIRIX.GeneralFunctionLibrary.EnumTypes.TradeDirection;
using OrderManager = CALRIRIX.Business.OrderManager;

namespace L2AutoTrade
{
    [Guid("833D2DDB-518C-468B-AAFA-9777B3C02EE2")]
    public partial class AutoTradeForm : Form, IL2DotNetLauncherPlugin
    {
        /// <summary>
        /// The four worker queues are created in the constructor and disposed first in Dispose.
        /// Their ProcessItem overrides call back into the form, and the form methods they reach
        /// check InvokeRequired before touching controls.
        /// </summary>
        private readonly AutoTradeForm.ExcelMsgReceivedWrkQ _excelMsgReceivedWrkQ;
        private readonly AutoTradeForm.ParseFileWithOrdersWrkQ _parseFileWithOrdersWrkQ;
        private readonly AutoTradeForm.PlaceOrdersAsyncWrkQ _placedOrdersWrkQ;
        private readonly AutoTradeForm.UIUpdateWrkQ _uiUpdateWrkQ;
        private int _clientCount;
        /// <summary>
        /// Holds the IDs of clients that answered the client-type request with type 0. Its
        /// CountChanged event drives the connection indicator. Every access takes a lock on the
        /// collection itself, because socket events and the message worker both change it.
        /// </summary>
        private readonly AutoTradeForm.ObservableCountCollection<string> _connectedClients = new AutoTradeForm.ObservableCountCollection<string>();
        /// <summary>
        /// Holds ReceivedOrders, which is everything the grids show, and TrackedOrders, which keeps
        /// the status of orders by order ref. It is created or reloaded in InitializeData, so it
        /// stays null until OnLoad has run InitializeGrids.
        /// </summary>
        private AutoTradeDataSet _dataset;
        /// <summary>
        /// Holds 0 or 1. Dispose sets it to 1 atomically, and the socket handlers, the workers and
        /// EnableControls read it to stop work once teardown starts. OnLoad sets it back to 0 after
        /// a successful install check.
        /// </summary>
        private int _disposing;
        /// <summary>
        /// Null while disconnected. Every send goes through ?., so a reply meant for a closed
        /// socket is dropped without error.
        /// </summary>
        private SocketHost _socketHost;
        private TimeSpan _canPlaceTheSameOrderWithinTime;
        /// <summary>
        /// Both views filter the same ReceivedOrders table, so a row moves from the pending grid to
        /// the history grid as soon as its SentToOS becomes true, without being copied.
        /// </summary>
        private DataView _dvHistoryOrders;
        private DataView _dvPendingOrders;
        /// <summary>
        /// Added to and removed from only under _pluginClosedLock, and OnClosing checks and raises
        /// it under the same lock.
        /// </summary>
        private EventHandler _pluginClosedEvt;
        private readonly object _pluginClosedLock = new object();
        /// <summary>
        /// Maps each trade-book order this window has subscribed to onto its order ref, so
        /// OnOrderStatusDynUpdate can find the tracked row. Each entry stands for one
        /// OrderUpdateEvent subscription, which UnregisterDynOrderStatusUpdates removes. Accessed
        /// only under _dynOrderStatusUpdLock.
        /// </summary>
        private readonly Dictionary<BaseOrder, string> _baseOrder2OrderRefMap = new Dictionary<BaseOrder, string>();
        /// <summary>
        /// Holds built FIX orders by OrderValue.ID. AddOrderToDataset and InitializeData fill it,
        /// and TryPlaceOrder reads it on the placement worker, so every access takes a lock on the
        /// dictionary.
        /// </summary>
        private readonly Dictionary<Guid, L2Order_Fix> _createdOrders = new Dictionary<Guid, L2Order_Fix>();
        /// <summary>
        /// Records the unscaled width that SetGridColumnWidths gave each column name.
        /// </summary>
        private readonly Dictionary<string, int> _defaultColumnWidths = new Dictionary<string, int>();
        /// <summary>
        /// Serialises every read and write of TrackedOrders and _baseOrder2OrderRefMap between the
        /// message worker and whatever threads raise order updates.
        /// </summary>
        private readonly object _dynOrderStatusUpdLock = new object();
        private readonly Set<string> _gridCellTexts = new Set<string>();
        /// <summary>
        /// Order refs of trade-book orders that were cancelled here without being tracked. Only the
        /// key matters: it lets a later cancel reply say that a cancel was already sent.
        /// </summary>
        private readonly Dictionary<string, bool> _nonAddinCancelledOrderRefs = new Dictionary<string, bool>();
        /// <summary>
        /// The two sliding windows ThrottleOrder uses. One counts orders placed in the last minute,
        /// and the other spots a repeat of the same order within MinTimeBetweenSameOrders.
        /// </summary>
        private readonly TimeConstrainedOrdersColl _timeWinCol4OrdersPerMin = new TimeConstrainedOrdersColl();
        private readonly TimeConstrainedOrdersColl _timeWinCol4SameOrders = new TimeConstrainedOrdersColl();
        /// <summary>
        /// Temporary PDF copies of the user guide written by the help button. Dispose deletes them.
        /// </summary>
        private readonly LinkedList<string> _tmpDeletableFiles = new LinkedList<string>();
        /// <summary>
        /// True only while CloseAbort runs, so OnClosing skips saving the dataset when the form
        /// closes after a failed install.
        /// </summary>
        private bool _closeAbort;
        /// <summary>
        /// Makes OnClosing run its body only once.
        /// </summary>
        private bool _closing;
        private L2GridGroupingControlEx _gridHistoryOrders;
        private L2GridGroupingControlEx _gridPendingOrders;
        /// <summary>
        /// The viewer showing the user guide. A new copy opens only after it has exited, and
        /// Dispose kills it if it is still running.
        /// </summary>
        private Process _helpProcess;
        /// <summary>
        /// A negative value turns off the per-minute limit; see ThrottleOrder.
        /// </summary>
        private double _maxOrdersPerMinute;
        /// <summary>
        /// Created by SetOptions from the constructor, so it is set from construction on. It is
        /// created again if the user's window was disposed.
        /// </summary>
        private OptionsForm1 _optionsForm;
        /// <summary>
        /// The last committed time-filter value. default(DateTime) means none has been committed
        /// yet, and Escape or leaving the picker restores this value.
        /// </summary>
        private DateTime _timeFilterLastVal;
        private string _uniqueID;
        /// <summary>
        /// Mirrors the options' DeactivateAutoMode as last applied by SetStateOfAutoCheckBox. It
        /// starts true, so auto mode counts as off until the options are read.
        /// </summary>
        private bool _disableAuto = true;

        /// <summary>
        /// Font size of the footer controls built in InitializeComponent.
        /// </summary>
        private const float NORMAL_FONT_SIZE = 8.25f;
        /// <summary>
        /// FIX Side codes kept as text. Only these two can be placed, but GetSideNameText still
        /// gives a name to the other codes shown in the grid.
        /// </summary>
        private const string BUY_SYMBOL = "1";
        private const string SELL_SYMBOL = "2";

        /// <summary>
        /// Name of the stored dataset in the persistency directory, shared by Serialize,
        /// TryDeserializeDataset and CleanupPersistencyFile.
        /// </summary>
        private static readonly string DATASET_PERSISTENCY_ID = typeof(AutoTradeForm).FullName + ".Data.xml";
        private static readonly Logger _logger = new Logger(typeof(AutoTradeForm));

        /// <summary>
        /// Collects order errors. Its MessageReady event sends each error to the client whose ID it
        /// carries.
        /// </summary>
        private readonly ErrorMsgQueue _errorMsgQ = new ErrorMsgQueue("Error while processing CALRIRIX Auto Trade order(s):\n");

        /// <summary>
        /// Shared with OrderValue, so the strict expiry parse and the grid's time display columns
        /// use one format.
        /// </summary>
        private static readonly string DATETIME_FORMAT = OrderValue.DATETIME_FORMAT;
        public readonly string ComponentID = "2E7B2725-58CD-4D06-AF5F-6639842044C6";
        public readonly string ComponentName = "AUTO_TRADE_CLIENT";
        /// <summary>
        /// Background colours of the side cell: buy, sell, and one shared colour for any other
        /// code.
        /// </summary>
        private static readonly Color BUY_SIDE_COLOR = Color.CornflowerBlue;
        private static readonly Color SELL_SIDE_COLOR = Color.Tomato;
        private static readonly Color UNKNOWN_SIDE_COLOR = Color.LightGreen;

        #region IL2DotNetLauncherPlugin Members

        /// <summary>
        /// Handlers are added and removed under _pluginClosedLock, because OnClosing reads the
        /// delegate under the same lock.
        /// </summary>
        event EventHandler IL2DotNetLauncherPlugin.PluginClosed
        {
            add
            {
                lock (_pluginClosedLock) _pluginClosedEvt += value;
            }
            remove
            {
                lock (_pluginClosedLock) _pluginClosedEvt -= value;
            }
        }

        string IL2DotNetLauncherPlugin.UniqueID
        {
            get { return _uniqueID; }
            set { _uniqueID = value; }
        }

        /// <summary>
        /// The launcher can hand over parameters, but this window ignores them.
        /// </summary>
        PluginParameters IL2DotNetLauncherPlugin.PluginParam
        {
            set { }
        }

        Point IL2DotNetLauncherPlugin.Location
        {
            get { return Location; }
        }

        string IL2DotNetLauncherPlugin.DataID
        {
            get { return "L2AutoTradeClient"; }
        }

        /// <summary>
        /// Together these tell the launcher to restore the window's position but not its size after
        /// shutdown, and allow it to move the window.
        /// </summary>
        bool IL2DotNetLauncherPlugin.RestoreLocationAfterShutdown
        {
            get { return true; }
        }

        bool IL2DotNetLauncherPlugin.RestoreSizeAfterShutdown
        {
            get { return false; }
        }

        bool IL2DotNetLauncherPlugin.RepositionAllowed
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Deletes any stored dataset when the type is first used, so state saved by Serialize does
        /// not outlive the process.
        /// </summary>
        static AutoTradeForm()
        {
            CleanupPersistencyFile();
        }

        /// <summary>
        /// Builds the same path as Serialize, so a dataset saved on closing is removed the next
        /// time the type is initialised in a new process.
        /// </summary>
        private static void CleanupPersistencyFile()
        {
            string persPath = Path.Combine(LocalConfigAccess.PersistencyDir, DATASET_PERSISTENCY_ID);
            if (File.Exists(persPath)) File.Delete(persPath);
        }

        /// <summary>
        /// The order of steps matters. SetOptions runs before the queues exist: it creates the
        /// options form and applies the throttle settings and the auto checkbox state. The grids
        /// and the socket are set up later, in OnLoad.
        /// </summary>
        public AutoTradeForm()
        {
            InitializeComponent();

            SetOptions();

            // Each queue keeps a reference to this form and calls its private members.
            _uiUpdateWrkQ = new UIUpdateWrkQ(this);
            _placedOrdersWrkQ = new PlaceOrdersAsyncWrkQ(this);
            _parseFileWithOrdersWrkQ = new ParseFileWithOrdersWrkQ(this);
            _excelMsgReceivedWrkQ = new ExcelMsgReceivedWrkQ(this);

            // Queued order errors are sent back through the socket as soon as the queue reports
            // one ready.
            _errorMsgQ.MessageReady += OnErrorMsgQMessageReady;
            _tooltip.SetToolTip(_connectionStatusTb, "<none>");

            // The help button on the dual grid opens the bundled user guide.
            _dualGrid.HelpButtonClick += OnSectionControlPendingHelpPressed;

            _connectedClients.CountChanged += OnConnectedClientsCountChanged;

            // SecomConnection is a singleton. This subscription is the first thing Dispose
            // removes.
            SecomConnection.Instance.ErrorMessage += OnSecomConnectionErrorMessage;
        }

        /// <summary>
        /// Runs whenever the client collection grows, shrinks or is cleared, on whichever thread
        /// made the change. A count above zero shows connected with the number of clients. Zero
        /// shows disconnected and raises the spreadsheet connection error, which
        /// ShowConnectionErrorMessage limits to one at a time.
        /// </summary>
        private void OnConnectedClientsCountChanged(object sender, EventArgs<int> e)
        {
            if (e.Value > 0)
            {
                SetConnStatusIndicator(ConnectionStatus.CONNECTED, e.Value);
            }
            else
            {
                SetConnStatusIndicator(ConnectionStatus.DISCONNECTED_ALL, null);
                ShowConnectionErrorMessage(Resource.ExcelConnectionErrorText);
            }
        }

        /// <summary>
        /// The error code is not read. Any SECOM error shows disconnected and the SECOM error
        /// dialog.
        /// </summary>
        private void OnSecomConnectionErrorMessage(int errorCode)
        {
            SetConnStatusIndicator(ConnectionStatus.DISCONNECTED_ALL, null);
            ShowConnectionErrorMessage(Resource.SECOMConnectionErrorText);
        }

        /// <summary>
        /// Returns the rows of the records selected in the pending grid. From another thread it
        /// calls itself through Invoke, so the grid is read on the UI thread. An empty view returns
        /// an empty list without looking at the selection.
        /// </summary>
        private List<AutoTradeDataSet.ReceivedOrdersRow> SelectedPendingOrders
        {
            get
            {
                if (InvokeRequired) return (List<AutoTradeDataSet.ReceivedOrdersRow>)Invoke(new AutoTradeForm.Func<List<AutoTradeDataSet.ReceivedOrdersRow>>(() => SelectedPendingOrders));

                var result = new List<AutoTradeDataSet.ReceivedOrdersRow>();

                if (_dvPendingOrders.Count > 0)
                {
                    // Each selected record wraps a DataRowView over the pending view, so its Row
                    // is a ReceivedOrdersRow.
                    foreach (Syncfusion.Grouping.SelectedRecord r in _gridPendingOrders.Table.SelectedRecords)
                    {
                        DataRowView rowView = (DataRowView)r.Record.GetData();
                        AutoTradeDataSet.ReceivedOrdersRow receivedOrderRow = (AutoTradeDataSet.ReceivedOrdersRow)rowView.Row;
                        result.Add(receivedOrderRow);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The setter also sets the same-order window, so the two values always agree.
        /// </summary>
        private TimeSpan MinTimeBetweenSameOrders
        {
            get { return _canPlaceTheSameOrderWithinTime; }
            set
            {
                _canPlaceTheSameOrderWithinTime = value;
                _timeWinCol4SameOrders.TimeWindow = value;
            }
        }

        private double MaxOrdersPerMinute
        {
            get { return _maxOrdersPerMinute; }
            set
            {
                _maxOrdersPerMinute = value;
                // The window is fixed at one minute, and the value itself is only compared against
                // the count.
                _timeWinCol4OrdersPerMin.TimeWindow = TimeSpan.FromMinutes(1);
            }
        }

        /// <summary>
        /// Applies the options' auto-mode state again once the handle exists. _optionsForm is
        /// normally set by then, because the constructor calls SetOptions.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_optionsForm != null) SetStateOfAutoCheckBox();
        }

        /// <summary>
        /// Auto mode can be forced off by the options, but it is never forced on here. When it is
        /// allowed, the checkbox only becomes enabled and keeps its current state.
        /// </summary>
        private void SetStateOfAutoCheckBox()
        {
            // Setting Checked to false raises CheckedChanged, whose handler does nothing while the
            // box is unchecked.
            _disableAuto = _optionsForm.DeactivateAutoMode;
            if (_disableAuto) _autoProcessCb.Checked = !_disableAuto;
            _autoProcessCb.Enabled = !_disableAuto;
        }

        /// <summary>
        /// Raised by ErrorMsgQueue, possibly on another thread. The send is moved to the UI thread
        /// and goes to the client that sent the failing order. Errors from reloaded orders in
        /// InitializeData carry no client ID and pass null.
        /// </summary>
        private void OnErrorMsgQMessageReady(object sender, EventArgs<ErrorMsgQueue.ErrorMsgItem> e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => OnErrorMsgQMessageReady(sender, e)));
            }
            else
            {
                _socketHost?.SendMessage(new OrderErrorMsg(null, "Order sending failed.", e.Value.Message), e.Value.ClientID);
            }
        }

        /// <summary>
        /// Applies the settings again each time the user confirms the options window.
        /// </summary>
        private void OnOptionsFormClickOK(object sender, EventArgs e)
        {
            SetOptions();
        }

        /// <summary>
        /// Called once from InitializeGrids, after both grid fields are assigned, which UpdateBlock
        /// below needs.
        /// </summary>
        private void InitializeData()
        {
            // A stored dataset only exists when the static constructor has not deleted it in this
            // process. Reloaded orders are rebuilt with non-strict date parsing and put back into
            // _createdOrders. Without that, TryPlaceOrder could not find them.
            if (!TryDeserializeDataset(ref _dataset))
            {
                _logger.Info("Stored dataset not found");
            }
            if (_dataset != null)
            {
                // Each stored row's OrderValue is rebuilt into a FIX order. A row that no longer
                // validates stays in the table but gets no entry in _createdOrders, and its error
                // goes to the error queue without a client.
                foreach (AutoTradeDataSet.ReceivedOrdersRow row in _dataset.ReceivedOrders.Rows)
                {
                    OrderValue orderValue = (OrderValue)row.OrderValue;
                    try
                    {
                        string unused;
                        L2Order_Fix order = CreateAndValidateFIXOrder(ref orderValue, false, out unused);
                        lock (_createdOrders)
                        {
                            // Add throws on a repeated ID. That exception is not a
                            // ProcessOrderException, so this catch does not handle it.
                            _createdOrders.Add(orderValue.ID, order);
                        }
                    }
                    catch (ProcessOrderException ex)
                    {
                        _errorMsgQ.Enqueue(new ErrorMsgQueue.ErrorMsgItem(ex.Message, null));
                    }
                }
            }
            // Both grids stop drawing while their data sources and visible columns are replaced.
            using (new UpdateBlock(this))
            {
                if (_dataset == null) _dataset = new AutoTradeDataSet();
                // Each new received row makes UpdateTooOldColumn re-evaluate TooOld against the
                // time filter.
                _dataset.ReceivedOrders.TableNewRow += OnReceivedOrdersTableNewRow;
                AutoTradeDataSet.ReceivedOrdersDataTable receivedTable = _dataset.ReceivedOrders;

                string submittedTime = receivedTable.SubmittedTimeColumn.ColumnName;
                string sentToOs = receivedTable.SentToOSColumn.ColumnName;
                string tooOld = receivedTable.TooOldColumn.ColumnName;

                _dvPendingOrders = new DataView(receivedTable);
                // The filters compare against the string 'false' and 'true'. Pending means neither
                // sent nor older than the time filter. History shows every sent order, whatever
                // its age.
                _dvPendingOrders.RowFilter = String.Format("{0} = 'false' AND {1} = 'false'", sentToOs, tooOld);
                _dvPendingOrders.Sort = string.Format("{0} DESC", submittedTime);        // reverse order!
                _gridPendingOrders.DataSource = _dvPendingOrders;

                _dvHistoryOrders = new DataView(receivedTable);
                _dvHistoryOrders.RowFilter = string.Format("{0} = 'true'", sentToOs);
                _dvHistoryOrders.Sort = string.Format("{0} DESC", submittedTime);
                _gridHistoryOrders.DataSource = _dvHistoryOrders;

                InitializeGridColumnOrderAndVisibility();
            }
        }

        /// <summary>
        /// Stores the base width, then applies it, scaled, to the matching column descriptor of the
        /// given grid. It is called once per grid for the same column, so the stored width is
        /// overwritten with the same value.
        /// </summary>
        private void SetGridColumnWidths(L2GridGroupingControlEx grid, DataColumn column, int width)
        {
            _defaultColumnWidths[column.ColumnName] = width;

            // Widths are tuned for a 1280-pixel-wide screen and only ever scaled up. On a
            // 1920-pixel screen the ratio is 1.5, so 80 becomes 120. Narrower screens keep the
            // base width.
            double widthRatio = Screen.PrimaryScreen.Bounds.Width / 1280.0;

            foreach (GridColumnDescriptor col in grid.TableDescriptor.Columns)
            {
                if (col.Name == column.ColumnName)
                {
                    // Math.Floor comes before the cast. At 1600 pixels the ratio is 1.25, so a
                    // base of 58 gives 72.5 and becomes 72.
                    if (widthRatio > 1) col.Width = (int)Math.Floor(width * widthRatio);
                    else col.Width = width;
                }
            }
        }

        /// <summary>
        /// Runs after InitializeData in InitializeGrids, once _dataset exists and both grids are
        /// bound. It applies the same row heights, alignments and widths to both grids.
        /// </summary>
        private void InitializeGridColumns()
        {
            AutoTradeDataSet.ReceivedOrdersDataTable receivedTable = _dataset.ReceivedOrders;

            var grids = new L2GridGroupingControlEx[] { _gridPendingOrders, _gridHistoryOrders };

            foreach (L2GridGroupingControlEx grid in grids)
            {
                grid.NestedTableGroupOptions.ShowGroupFooter = true;
                grid.TopLevelGroupOptions.ShowCaption = false;
                grid.TableOptions.RecordRowHeight = 16;
                grid.TableOptions.CaptionRowHeight = 16;
                grid.TableOptions.ColumnHeaderRowHeight = 18;

                // In every record cell, side is centred and the expiry and submitted time display
                // columns are right-aligned.
                GridColumnDescriptorCollection columns = grid.TableDescriptor.Columns;
                ((GridStyleInfo)columns[receivedTable.SideColumn.ColumnName].Appearance.AnyRecordFieldCell).HorizontalAlignment = GridHorizontalAlignment.Center;
                ((GridStyleInfo)columns[receivedTable.ExpireTimeDisplayColumn.ColumnName].Appearance.AnyRecordFieldCell).HorizontalAlignment = GridHorizontalAlignment.Right;
                ((GridStyleInfo)columns[receivedTable.SubmittedTimeDisplayColumn.ColumnName].Appearance.AnyRecordFieldCell).HorizontalAlignment = GridHorizontalAlignment.Right;

                // Base widths for a 1280-pixel screen. SetGridColumnWidths scales them up on wider
                // screens.
                SetGridColumnWidths(grid, receivedTable.AccountColumn, 58);
                SetGridColumnWidths(grid, receivedTable.OrderRefColumn, 70);
                SetGridColumnWidths(grid, receivedTable.SymbolColumn, 193);
                SetGridColumnWidths(grid, receivedTable.SideColumn, 38);
                SetGridColumnWidths(grid, receivedTable.PriceColumn, 80);
                SetGridColumnWidths(grid, receivedTable.OrderQtyColumn, 80);
                SetGridColumnWidths(grid, receivedTable.ExpireTimeDisplayColumn, 105);
                SetGridColumnWidths(grid, receivedTable.OrdTypeDisplayNameColumn, 80);
                SetGridColumnWidths(grid, receivedTable.SubmittedTimeDisplayColumn, 111);
                SetGridColumnWidths(grid, receivedTable.StopPxColumn, 64);

            }
        }

        /// <summary>
        /// Replaces each grid's visible columns with the same eight in this order, submitted time
        /// first. Columns that are not listed stay in the table but are hidden.
        /// </summary>
        private void InitializeGridColumnOrderAndVisibility()
        {
            AutoTradeDataSet.ReceivedOrdersDataTable receivedTable = _dataset.ReceivedOrders;
            DataColumn[] columns = new DataColumn[]
                                       {
                                           receivedTable.SubmittedTimeDisplayColumn,
                                           receivedTable.AccountColumn,
                                           receivedTable.SymbolColumn,
                                           receivedTable.SideColumn,
                                           receivedTable.PriceColumn,
                                           receivedTable.OrderQtyColumn,
                                           receivedTable.ExpireTimeDisplayColumn,
                                           receivedTable.OrdTypeDisplayNameColumn,
                                       };

            receivedTable.ExpireTimeDisplayColumn.Caption = "Expiry Time";

            var grids = new L2GridGroupingControlEx[] { _gridPendingOrders, _gridHistoryOrders };

            foreach (L2GridGroupingControlEx grid in grids)
            {
                grid.TableDescriptor.VisibleColumns.Clear();

                for (int i = 0; i < columns.Length; i++)
                {
                    grid.TableDescriptor.VisibleColumns.Add(columns[i].ColumnName);
                }
            }
        }

        /// <summary>
        /// Answers the cell-style queries of both grids through the dual grid. It changes only
        /// record cells in the side column, giving them white text on a side colour and the
        /// localized side name in place of the code.
        /// </summary>
        private void SetIndividualGridCellStyle(L2GridGroupingControlEx grid, GridTableCellStyleInfoEventArgs e)
        {
            GridTableCellType tableCellType = e.TableCellIdentity.TableCellType;

            if (tableCellType == GridTableCellType.RecordFieldCell
                || tableCellType == GridTableCellType.AlternateRecordFieldCell)
            {
                if (e.TableCellIdentity.Column != null)
                {
                    if (e.TableCellIdentity.Column.Name == _dataset.ReceivedOrders.SideColumn.ColumnName)
                    {
                        // A side code whose display text has already been recorded is left
                        // unstyled. _gridCellTexts stores display text such as "BUY", not codes,
                        // so the codes themselves are never added.
                        string cellTextValue = (string)e.Style.CellValue;
                        if (!this._gridCellTexts.Contains(cellTextValue))
                        {
                            Color bgColor = GetSideNameBgColor(cellTextValue);
                            string displayValue = GetSideNameText(cellTextValue);
                            e.Style.TextColor = Color.White;
                            e.Style.BackColor = bgColor;
                            e.Style.Text = displayValue;
                            _gridCellTexts.Add(displayValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on each new row and when Return commits the time filter. From another thread it
        /// calls itself through Invoke, because changing TooOld updates the views bound to the
        /// grids.
        /// </summary>
        private void UpdateTooOldColumn()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.UpdateTooOldColumn));
            }
            else
            {
                // Every row is updated, sent ones included. The history view ignores TooOld, so
                // only the pending view changes. For example, with the filter at yesterday 10:00,
                // a row submitted yesterday at 09:00 leaves the pending grid.
                foreach (AutoTradeDataSet.ReceivedOrdersRow row in _dataset.ReceivedOrders.Rows)
                {
                    // Pending orders submitted before the time filter value are marked TooOld,
                    // which hides them from the pending view.
                    row.TooOld = row.SubmittedTime < this._timeFilter.Value;
                }
            }
        }

        /// <summary>
        /// TableNewRow is raised by NewRow, before the new row joins the table, so the pass covers
        /// only the earlier rows. The new row keeps the TooOld value passed to
        /// AddReceivedOrdersRow.
        /// </summary>
        private void OnReceivedOrdersTableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            UpdateTooOldColumn();
        }

        /// <summary>
        /// Uses BeginInvoke, so a worker thread never waits for the UI. A null icon or empty text
        /// leaves that part as it was, which lets a socket error replace only the text.
        /// </summary>
        private void SetConnStatusIndicatorCore(Bitmap icon, string text)
        {
            if (InvokeRequired)
            {
                MethodInvoker invoker = () => this.SetConnStatusIndicatorCore(icon, text);
                BeginInvoke(invoker);
            }
            else
            {
                if (icon != null)
                {
                    _connectionPicture.Image = icon;
                }
                if (!string.IsNullOrEmpty(text))
                {
                    _connectionStatusTb.Text = text;
                }
            }
        }

        /// <summary>
        /// Guards ShowConnectionErrorMessage so that dialogs do not pile up.
        /// </summary>
        private readonly object _disconnectMessageLock = new object();

        /// <summary>
        /// TryEnter with zero timeout drops a second error message while one is being queued. From
        /// a worker thread the dialog is only posted with BeginInvoke, so the lock is released
        /// before the dialog appears.
        /// </summary>
        private void ShowConnectionErrorMessage(string message)
        {
            // On the UI thread the lock stays held while the modal dialog is open. A call from any
            // other thread during that time returns without showing anything.
            if (Monitor.TryEnter(_disconnectMessageLock, 0))
            {
                try
                {
                    if (InvokeRequired)
                    {
                        MethodInvoker invoker = () => this.ShowConnectionErrorMessage(message);
                        BeginInvoke(invoker);
                    }
                    else
                    {
                        var msgForm = new MessageForm(message, SystemIcons.Error);
                        msgForm.Text = Resource.ConnectionErrorCaption;
                        msgForm.SetForegroundWindow();
                        msgForm.ShowDialog();
                    }
                }
                finally
                {
                    Monitor.Exit(_disconnectMessageLock);
                }
            }
        }

        /// <summary>
        /// Maps a status to an icon and a text. Only CONNECTED uses numClients, and a null count is
        /// shown as a fixed phrase. Any other status leaves the indicator unchanged.
        /// </summary>
        private void SetConnStatusIndicator(ConnectionStatus status, int? numClients)
        {
            switch (status)
            {
                case ConnectionStatus.CONNECTING:
                    SetConnStatusIndicatorCore(Resource.ConnectingIcon, Resource.ConnectingText);
                    break;
                case ConnectionStatus.DISCONNECTED_ALL:
                    SetConnStatusIndicatorCore(Resource.DisconnectedIcon, Resource.DisconnectedText);
                    break;
                case ConnectionStatus.CONNECTED:
                    SetConnStatusIndicatorCore(Resource.ConnectedIcon, string.Format(Resource.ConnectedTextFmt,
                        numClients.HasValue ? numClients.ToString() : "unknown number of"));
                    break;
            }
        }

        /// <summary>
        /// Handles socket status events, which are ignored once disposal has begun. CONNECTING only
        /// updates the indicator. The other statuses change _connectedClients, and its CountChanged
        /// event then sets the indicator.
        /// </summary>
        private void OnConnectionStatusChanged(object sender, ConnectionStatusEventArgs e)
        {
            if (_disposing == 1) return;

            switch (e.Status)
            {
                case ConnectionStatus.CONNECTING:
                    SetConnStatusIndicator(ConnectionStatus.CONNECTING, null);
                    break;
                case ConnectionStatus.CONNECTED:
                    // A new connection is only counted once it answers the client-type request
                    // with type 0.
                    _socketHost?.SendMessage(new RequestClientTypeMsg());
                    break;
                case ConnectionStatus.DISCONNECTED:
                    // Removing an ID that is not in the collection does nothing and raises no
                    // count event.
                    lock (_connectedClients) _connectedClients.Remove(e.ClientID);
                    break;
                case ConnectionStatus.DISCONNECTED_ALL:
                    lock (_connectedClients) _connectedClients.Clear();
                    break;
            }
        }

        /// <summary>
        /// Closes the options window along with this one. The user may already have closed it, in
        /// which case it is disposed and skipped.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (_optionsForm != null && !_optionsForm.IsDisposed)
            {
                _optionsForm.Close();
            }

            base.OnClosed(e);
        }

        /// <summary>
        /// Runs once, guarded by the atomic _disposing flag that the message handlers and workers
        /// check. The worker queues are stopped before the socket is closed and order events are
        /// unsubscribed. base.Dispose is always run on the UI thread.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Interlocked.CompareExchange(ref _disposing, 1, 0) == 1)
            {
                return;
            }
            try
            {
                // Removes the singleton handler added in the constructor.
                SecomConnection.Instance.ErrorMessage -= OnSecomConnectionErrorMessage;

                foreach (IDisposable item in new IDisposable[]
                    {
                        _placedOrdersWrkQ, _excelMsgReceivedWrkQ, _parseFileWithOrdersWrkQ, _uiUpdateWrkQ
                    })
                {
                    item.Dispose();
                }
                DisposeFields();

                // Kills the help PDF viewer if it is still running.
                if (_helpProcess != null && !_helpProcess.HasExited)
                {
                    _helpProcess.Kill();
                    _helpProcess = null;
                }
                // Each temporary help file is deleted on its own. A failure is logged and the
                // remaining files are still tried.
                foreach (string path in _tmpDeletableFiles)
                {
                    if (File.Exists(path))
                    {
                        try
                        {
                            File.Delete(path);
                        }
                        catch (Exception x)
                        {
                            _logger.Error(x);
                        }
                    }
                }
                _tmpDeletableFiles.Clear();

                // Closes the socket and unhooks its events. From another thread this runs through
                // Invoke.
                InitialiseSocket(false);

                // Removes the OrderUpdateEvent handler from every subscribed order, so trade-book
                // events stop calling into this form.
                UnregisterDynOrderStatusUpdates();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            // Component and form disposal run on the UI thread. Invoke blocks a calling thread
            // until they have finished.
            MethodInvoker invoker = () =>
            {
                if (disposing && components != null) components.Dispose();
                base.Dispose(disposing);
            };
            if (InvokeRequired) Invoke(invoker);
            else invoker();
        }

        private void DisposeFields()
        {
            // Reads every instance field of the runtime type, public and private.
            FieldInfo[] fields = this.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            foreach (FieldInfo fi in fields)
            {
                // IsSubclassOf returns false for an interface such as IDisposable, so this test
                // never matches.
                if (fi != null && fi.FieldType.IsSubclassOf(typeof(IDisposable)))
                {
                    var disp = fi.GetValue(this) as IDisposable;
                    if (disp != null)
                    {
                        try
                        {
                            disp.Dispose();
                            fi.SetValue(this, null);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the colour for a side code. Every code other than buy and sell shares one colour.
        /// </summary>
        private Color GetSideNameBgColor(string symbol)
        {
            switch (symbol)
            {
                case BUY_SYMBOL: return BUY_SIDE_COLOR;
                case SELL_SYMBOL: return SELL_SIDE_COLOR;
                default: return UNKNOWN_SIDE_COLOR;
            }
        }

        /// <summary>
        /// Maps each FIX Side code to an English name, looks up a translation, and returns it in
        /// upper case. When no translation exists, the English name is used. Unknown codes show as
        /// "-".
        /// </summary>
        private string GetSideNameText(string symbol)
        {
            string text;
            switch (symbol)
            {
                case "1": text = "Buy"; break;
                case "2": text = "Sell"; break;
                case "3": text = "Buy minus"; break;
                case "4": text = "Sell plus"; break;
                case "5": text = "Sell short"; break;
                case "6": text = "Sell short exempt"; break;
                case "7": text = "Undisclosed"; break;
                case "8": text = "Cross"; break;
                case "9": text = "Cross short"; break;
                case "A": text = "Cross short exempt"; break;
                case "B": text = "As Defined"; break;
                case "C": text = "Opposite"; break;
                case "D": text = "Subscribe"; break;
                case "E": text = "Redeem"; break;
                case "F": text = "Lend"; break;
                case "G": text = "Borrow"; break;
                default: text = "-"; break;
            }
            var loc = Translator.Instance.GetWord(text);
            return string.IsNullOrEmpty(loc) ? text.ToUpper() : loc.ToUpper();
        }

        /// <summary>
        /// Gives the expiry column text: GTC for time-in-force 1, the formatted date for 6, and DAY
        /// for anything else, including a missing value.
        /// </summary>
        private string GetExpireTimeDisplay(DateTime expireTime, string timeInForce)
        {
            switch (timeInForce)
            {
                case "1": return "GTC";
                case "6": return expireTime.ToString(DATETIME_FORMAT);
                default: return "DAY";
            }
        }

        private struct OrderStatus
        {
            public readonly string StatusCode;
            public readonly string StatusName;
            public OrderStatus(string statusCode, string statusName)
            {
                StatusCode = statusCode;
                StatusName = statusName;
            }
        }

        /// <summary>
        /// Validates an incoming order, stores its FIX order and adds a grid row for it. The
        /// message worker calls it, so it moves to the UI thread through Invoke and passes a
        /// ProcessOrderException back to its own caller.
        /// </summary>
        private void AddOrderToDataset(OrderValue order)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new MethodInvoker(() => this.AddOrderToDataset(order)));
                }
                catch (TargetInvocationException x) when (x.InnerException is ProcessOrderException)
                {
                    // Mono's Invoke wraps what the delegate throws; the callers catch the order's own exception
                    throw x.InnerException;
                }
                return;
            }
            try
            {
                // One instant serves as both SubmittedTime and its display text.
                DateTime nowTime = DateTime.Now;
                string orderTypeFullName;
                // Validation rewrites order.ExpireTime, so the row below stores the rewritten
                // value.
                L2Order_Fix fixOrder = CreateAndValidateFIXOrder(ref order, true, out orderTypeFullName);
                lock (_createdOrders)
                {
                    // Throws if an order with the same ID was already received. The exception is
                    // logged and rethrown below.
                    _createdOrders.Add(order.ID, fixOrder);
                }
                DateTime expireTime;
                // ExpireTime holds the end-of-day text written during validation. If it does not
                // parse, expireTime stays DateTime.MinValue and only an error is logged.
                if (!DateTime.TryParse(order.ExpireTime, out expireTime))
                {
                    _logger.Error("Could not parse Expire Time {0}", order.ExpireTime);
                }

                // The row's OrderValue column holds the OrderValue object itself, which
                // GetDatasetItem and the placement paths read back.
                AutoTradeDataSet.ReceivedOrdersRow dest = this._dataset.ReceivedOrders.AddReceivedOrdersRow(
                    nowTime,
                    order.Account,
                    order.Symbol,
                    order.Side,
                    order.Price,
                    order.OrderQty,
                    expireTime,
                    order.OrdType,
                    order.StopPx,
                    false,
                    false,
                    orderTypeFullName,
                    order.TimeInForce,
                    order,
                    GetExpireTimeDisplay(expireTime, order.TimeInForce),
                    nowTime.ToString(DATETIME_FORMAT),
                    null);

                // With auto mode on, the order goes straight to throttling and placement.
                // Otherwise it waits in the pending grid for a manual Process Order.
                if (_autoProcessCb.Checked)
                {
                    var newOrders = new List<AutoTradeDataSet.ReceivedOrdersRow>();
                    newOrders.Add(dest);
                    this.PlaceOrdersAsync(new OrderValue[] { order });
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Cancels by order ref, which works both for orders this window placed (found in
        /// TrackedOrders) and for orders only known to the trade book. Only status "0" or "1" can
        /// be cancelled. For any other status, the reply says whether a cancel was already sent,
        /// taken from the CancelIssued flag or from _nonAddinCancelledOrderRefs.
        /// </summary>
        private void CancelOrder(CancelOrderID cancelOrder)
        {
            string orderRef = cancelOrder.OrderRef;
            AutoTradeDataSet.TrackedOrdersRow trackedOrder;
            string ordStatus;

            // The whole check-and-cancel runs under the lock, so a status update cannot change the
            // tracked row between reading its status and setting CancelIssued.
            lock (_dynOrderStatusUpdLock)
            {
                trackedOrder = _dataset.TrackedOrders.FindByOrderRef(orderRef);
                if (trackedOrder == null)
                {
                    BaseOrder baseOrder = TradeBook.Instance.Repository.GetOrder(orderRef);
                    if (null != baseOrder)
                    {
                        ordStatus = baseOrder.StatusCode;
                    }
                    else
                    {
                        // An unknown order ref gets a reply, and nothing is cancelled.
                        _socketHost?.SendMessage(new CancelOrderResponseMsg(cancelOrder.ActiveCell, "Order ref does not exist"), cancelOrder.ClientID);
                        return;
                    }
                }
                else
                {
                    // A tracked row can hold DBNull for the status. "<null>" then matches none of
                    // the cancellable codes and gives the incompatible-status reply.
                    ordStatus = Convert.IsDBNull(trackedOrder.OrderStatusCode) ? "<null>" : trackedOrder.OrderStatusCode;
                }

                if (ordStatus == "1" || ordStatus == "0")
                {
                    // Sends the cancel to the repository. The reply reports the cancel at once,
                    // without waiting for its outcome.
                    TradeBook.Instance.Repository.CancelOrder(orderRef);

                    if (trackedOrder == null)
                    {
                        _nonAddinCancelledOrderRefs[orderRef] = true;
                    }
                    else
                    {
                        trackedOrder.CancelIssued = true;
                    }

                    _socketHost?.SendMessage(new CancelOrderResponseMsg(cancelOrder.ActiveCell, string.Format("CALRIRIX order '{0}' cancelled.", orderRef)), cancelOrder.ClientID);
                }
                else
                {
                    bool cancelIssuedBeforeToday = trackedOrder != null ? trackedOrder.CancelIssued : _nonAddinCancelledOrderRefs.ContainsKey(orderRef);

                    if (cancelIssuedBeforeToday)
                    {
                        _socketHost?.SendMessage(new CancelOrderResponseMsg(cancelOrder.ActiveCell, string.Format("A cancel request for order {0} has previously been sent", orderRef)), cancelOrder.ClientID);
                    }
                    else
                    {
                        string msg;
                        // Known statuses that cannot be cancelled get their own text. Any other
                        // code is described by the name FixOrderStatusValues gives it.
                        switch (ordStatus)
                        {
                            case "2": msg = string.Format("Order {0} has been Filled.", orderRef); break;
                            case "A": msg = string.Format("Order {0} cannot currently be cancelled as it is Placing in the market. Please try again or refer to the Trade Book.", orderRef); break;
                            case "4": msg = string.Format("Order {0} cannot be cancelled as it has been deleted. Please refer to the Trade Book.", orderRef); break;
                            case "8": msg = string.Format("Order {0} has been rejected. Please refer to the Trade Book.", orderRef); break;
                            default: msg = string.Format("Order {0} has an incompatible status: {1}.", orderRef, FixOrderStatusValues.GetName(ordStatus)); break;
                        }
                        _socketHost?.SendMessage(new CancelOrderResponseMsg(cancelOrder.ActiveCell, msg), cancelOrder.ClientID);
                    }
                }
            }
        }

        /// <summary>
        /// Parses one line as a FIX message and adds its order. It returns false only when the line
        /// cannot be parsed. A parsed order that fails validation still returns true, with the
        /// reason in errorMsg.
        /// </summary>
        private bool TryProcessStringFIXMessage(string message, out string errorMsg)
        {
            errorMsg = null;

            // MessageParser parses the whole line in its constructor and reports the result
            // through ParsingSuccess.
            var msgParser = new MessageParser(message);
            if (msgParser.ParsingSuccess)
            {
                OrderValue order = msgParser.GetOrderValue();
                try
                {
                    AddOrderToDataset(order);
                }
                catch (Exception ex)
                {
                    errorMsg = string.Format("Processing FIX message {0} failed.\n{1}", message, ex.Message);
                }
                return true;
            }

            errorMsg = string.Format("Could not parse the FIX message: {0}", message);
            return false;
        }

        /// <summary>
        /// Counts a client only when it reports type 0. A repeated report is ignored by the
        /// collection.
        /// </summary>
        private void OnRespondClientType(RespondClientTypeMsg msg)
        {
            if (msg.ClientType == 0)
            {
                lock (_connectedClients)
                {
                    _connectedClients.Add(msg.ClientID);
                }
            }
        }

        /// <summary>
        /// Runs on the message worker for each decoded message. The client ID is stamped on the
        /// message first, because replies and error entries read it back from the message. Dispatch
        /// goes by runtime type, and an unknown type is only logged.
        /// </summary>
        private void OnClientMessage(string clientID, IPortableRepresentable dataObj)
        {
            try
            {
                dataObj.ClientID = clientID;
                if (dataObj is RespondClientTypeMsg)
                {
                    RespondClientTypeMsg msg = (RespondClientTypeMsg)dataObj;
                    OnRespondClientType(msg);
                }
                else if (dataObj is OrderValue)
                {
                    OrderValue order = (OrderValue)dataObj;
                    AddOrderToDataset(order);
                }
                else if (dataObj is CancelOrderID)
                {
                    CancelOrderID validate = (CancelOrderID)dataObj;
                    CancelOrder(validate);
                }
                else if (dataObj is OrderStatusMsg)
                {
                    OrderStatusMsg statusInfo = (OrderStatusMsg)dataObj;
                    SendOrderStatusUpdate2Excel(statusInfo);
                }
                else if (dataObj is RequestOrderFilledSizeMsg)
                {
                    RequestOrderFilledSizeMsg filledSizeInfo = (RequestOrderFilledSizeMsg)dataObj;
                    SendOrderFilledSizeToExcel(filledSizeInfo);
                }
                else if (dataObj is RequestOrderSizeLeftMsg)
                {
                    RequestOrderSizeLeftMsg sizeLeftInfo = (RequestOrderSizeLeftMsg)dataObj;
                    SendOrderSizeLeftToExcel(sizeLeftInfo);
                }
                else if (dataObj is RequestOrderAvgPriceMsg)
                {
                    RequestOrderAvgPriceMsg avgPriceInfo = (RequestOrderAvgPriceMsg)dataObj;
                    SendOrderAvgPriceToExcel(avgPriceInfo);
                }
                else
                {
                    _logger.Error("An unknown message received from Excel: {0}", dataObj);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                // Rethrown so the worker's ProcessItem sees it. There a ProcessOrderException is
                // reported to this client, and any other exception leaves the worker.
                throw;
            }
        }

        /// <summary>
        /// For a tracked order, the value comes from the tracked row and is sent as a typed
        /// message. An untracked order gets a text reply built from the trade book, and querying it
        /// does not start tracking it.
        /// </summary>
        private void SendOrderAvgPriceToExcel(RequestOrderAvgPriceMsg order)
        {
            AutoTradeDataSet.TrackedOrdersRow trackedOrder;

            lock (_dynOrderStatusUpdLock)
            {
                trackedOrder = _dataset.TrackedOrders.FindByOrderRef(order.OrderRef);
                if (trackedOrder == null)
                {
                    BaseOrder baseOrder = TradeBook.Instance.Repository.GetOrder(order.OrderRef);
                    if (baseOrder != null)
                    {
                        var orderAvgPrice = baseOrder.AveragePriceAsString;
                        _socketHost?.SendMessage(new GeneralMsg(order.ActiveCell, string.Format("The avg price of order '{0}' is {1}", order.OrderRef, orderAvgPrice)), order.ClientID);
                    }
                    else
                    {
                        _socketHost?.SendMessage(new GeneralMsg(order.ActiveCell, string.Format("The order '{0}' does not exist", order.OrderRef)), order.ClientID);
                    }
                    return;
                }
                
                // The tracked row holds the average price as text, copied from
                // AveragePriceAsString when tracking began or at the last update.
                var orderAvgPriceTicks = trackedOrder.OrderAvgPrice;
                _socketHost?.SendMessage(new OrderAvgPriceMsg(order.ActiveCell, order.OrderRef, orderAvgPriceTicks), order.ClientID);
            }
        }

        /// <summary>
        /// Follows the same pattern as SendOrderAvgPriceToExcel, for the size still open.
        /// </summary>
        private void SendOrderSizeLeftToExcel(RequestOrderSizeLeftMsg order)
        {
            AutoTradeDataSet.TrackedOrdersRow trackedOrder;

            lock (_dynOrderStatusUpdLock)
            {
                trackedOrder = _dataset.TrackedOrders.FindByOrderRef(order.OrderRef);
                if (trackedOrder == null)
                {
                    BaseOrder baseOrder = TradeBook.Instance.Repository.GetOrder(order.OrderRef);
                    if (baseOrder != null)
                    {
                        var orderSizeLeft = baseOrder.SizeLeftAsString;
                        _socketHost?.SendMessage(new GeneralMsg(order.ActiveCell, string.Format("The size left of the order '{0}' is {1}", order.OrderRef, orderSizeLeft)), order.ClientID);
                    }
                    else
                    {
                        _socketHost?.SendMessage(new GeneralMsg(order.ActiveCell, string.Format("The order '{0}' does not exist", order.OrderRef)), order.ClientID);
                    }
                    return;
                }

                var orderSizeLeftTicks = trackedOrder.OrderSizeLeft;
                _socketHost?.SendMessage(new OrderSizeLeftMsg(order.ActiveCell, order.OrderRef, orderSizeLeftTicks), order.ClientID);
            }
        }

        /// <summary>
        /// Follows the same pattern as SendOrderAvgPriceToExcel, for the filled size.
        /// </summary>
        private void SendOrderFilledSizeToExcel(RequestOrderFilledSizeMsg order)
        {
            AutoTradeDataSet.TrackedOrdersRow trackedOrder;

            lock (_dynOrderStatusUpdLock)
            {
                trackedOrder = _dataset.TrackedOrders.FindByOrderRef(order.OrderRef);
                if (trackedOrder == null)
                {
                    BaseOrder baseOrder = TradeBook.Instance.Repository.GetOrder(order.OrderRef);
                    if (baseOrder != null)
                    {
                        var orderSizeFilled = baseOrder.SizeFilledAsString;
                        _socketHost?.SendMessage(new GeneralMsg(order.ActiveCell, string.Format("The filled size of the order '{0}' is {1}", order.OrderRef, orderSizeFilled)), order.ClientID);
                    }
                    else
                    {
                        _socketHost?.SendMessage(new GeneralMsg(order.ActiveCell, string.Format("The order '{0}' does not exist", order.OrderRef)), order.ClientID);
                    }
                    return;
                }

                var orderSizeFilledTicks = trackedOrder.OrderSizeFilled;
                _socketHost?.SendMessage(new OrderSizeFilledMsg(order.ActiveCell, order.OrderRef, orderSizeFilledTicks), order.ClientID);
            }
        }

        /// <summary>
        /// The first status query for an untracked trade-book order starts tracking it and
        /// subscribes to its updates. From then on the answers come from the tracked row, which
        /// OnOrderStatusDynUpdate keeps current. Status messages are sent to every client, not only
        /// to the client that asked.
        /// </summary>
        private void SendOrderStatusUpdate2Excel(OrderStatusMsg order)
        {
            AutoTradeDataSet.TrackedOrdersRow trackedOrder;
            lock (_dynOrderStatusUpdLock)
            {
                trackedOrder = _dataset.TrackedOrders.FindByOrderRef(order.OrderRef);
                if (trackedOrder == null)
                {
                    BaseOrder baseOrder = TradeBook.Instance.Repository.GetOrder(order.OrderRef);
                    if (baseOrder != null)
                    {
                        this._dataset.TrackedOrders.AddTrackedOrdersRow(
                            baseOrder.StatusCode,
                            baseOrder.SizeFilledAsString,
                            baseOrder.SizeLeftAsString,
                            baseOrder.AveragePriceAsString,
                            order.OrderRef,
                            baseOrder.StatusName, false);
                        // Subscribing inside the lock means an update raised on another thread
                        // waits for the lock, then finds both the row and the map entry.
                        _baseOrder2OrderRefMap[baseOrder] = order.OrderRef;
                        baseOrder.OrderUpdateEvent += OnOrderStatusDynUpdate;

                        _logger.Debug("Sending order status update to Excel. OrderRef={0}, Status={1}", order.OrderRef, baseOrder.StatusName);
                        _socketHost?.SendMessage(new DynOrderStatusUpdateMsg(order.OrderRef, baseOrder.StatusCode, baseOrder.StatusName));
                    }
                    else
                    {
                        _logger.Debug("Sending order status update to Excel. OrderRef={0}, Status=<could not be obtained>", order.OrderRef);
                        // An unknown ref is reported with a null status code and name. Nothing is
                        // tracked, so the next query looks it up again.
                        _socketHost?.SendMessage(new DynOrderStatusUpdateMsg(order.OrderRef, null, null));
                    }
                }
                else
                {
                    _logger.Debug("Sending order status update to Excel. OrderRef={0}, Status={1}", order.OrderRef, trackedOrder.OrderStatusCode);
                    _socketHost?.SendMessage(new DynOrderStatusUpdateMsg(order.OrderRef, trackedOrder.OrderStatusCode, trackedOrder.OrderStatusName));
                }
            }
        }

        private void OnExcelMsgReceived(object sender, SocketHost.DataReceivedEventArgs e)
        {
            if (_disposing == 1) return;
            // The message is decoded on the socket thread and handled one at a time on the worker
            // queue.
            IPortableRepresentable dataObj = DatacontractTranslator.FromPortableMessage(e.Data);
            // The socket's WorkerID becomes the client ID that replies go back to.
            _excelMsgReceivedWrkQ.Enqueue(new ExcelDataPacket(e.WorkerID, dataObj));
        }

        /// <summary>
        /// Any process named EXCEL counts as Excel running.
        /// </summary>
        private bool IsExcelRunning()
        {
            Process[] processes = Process.GetProcessesByName("EXCEL");
            return processes.Length > 0;
        }

        /// <summary>
        /// Checks the spreadsheet add-in installation and offers to install or update it. It
        /// returns false only when an install or update was attempted and failed, and the form is
        /// already closed by then. Declining, cancelling, success or an existing installation all
        /// return true, so loading continues.
        /// </summary>
        private bool InstallOrUpdate()
        {
            var installer = new InstallerClassFacade();
            InstallerClassFacade.InstallationStatus status = installer.GetInstallationStatus();

            if (status == InstallerClassFacade.InstallationStatus.Installed) return true;

            DialogResult answer;
            switch (status)
            {
                case InstallerClassFacade.InstallationStatus.NotInstalled:
                    answer = MessageBox.Show(this, Resource.NotInstalledMessage, Resource.InstallCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2);
                    if (answer == DialogResult.No) return true;
                    break;
                case InstallerClassFacade.InstallationStatus.UpdateAvailable:
                    answer = MessageBox.Show(this, "New version of Auto Trade available. Install ?", Resource.InstallCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2);
                    if (answer == DialogResult.No) return true;
                    break;
                default:
                    // A status other than the two offered here is not handled and throws.
                    throw new NotSupportedException(status.ToString());
            }

            // The loop repeats until Excel is closed or the user cancels. Cancelling leaves the
            // form open without installing.
            while (IsExcelRunning())
            {
                answer = MessageBox.Show(this, "Close Excel before proceeding with installation or update.", Resource.InstallCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (answer == DialogResult.Cancel) return true;
            }

            switch (status)
            {
                case InstallerClassFacade.InstallationStatus.UpdateAvailable:
                    if (installer.StartUpdate())
                    {
                        MessageBox.Show(this, "Update successful", Resource.InstallCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return true;
                    }
                    MessageBox.Show(this, "Update failed", Resource.InstallCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // CloseAbort closes the form without saving the dataset.
                    CloseAbort();
                    return false;
                case InstallerClassFacade.InstallationStatus.NotInstalled:
                    if (installer.StartInstallation())
                    {
                        MessageBox.Show(this, "Installation successful", Resource.InstallCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return true;
                    }
                    MessageBox.Show(this, Resource.InstallFailedMessage, Resource.InstallCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    CloseAbort();
                    return false;
                default:
                    throw new NotSupportedException(status.ToString());
            }
        }

        /// <summary>
        /// A failed install or update closes the form and returns before the grids and socket are
        /// set up. _disposing is reset to 0 only after installation succeeds.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!InstallOrUpdate()) return;
            Interlocked.Exchange(ref _disposing, 0);
            InitializeGrids();
        }

        /// <summary>
        /// Pairs a decoded message with the ID of the socket worker it came from, which is where
        /// replies go.
        /// </summary>
        private class ExcelDataPacket
        {
            public readonly string ClientID;
            public readonly IPortableRepresentable Data;
            public ExcelDataPacket(string clientID, IPortableRepresentable data)
            {
                ClientID = clientID;
                Data = data;
            }
        }

        /// <summary>
        /// Worker queue for decoded client messages. Each packet goes through OnClientMessage.
        /// </summary>
        private class ExcelMsgReceivedWrkQ : WorkerQueueWrapper<ExcelDataPacket>
        {
            private readonly AutoTradeForm _parent;

            public ExcelMsgReceivedWrkQ(AutoTradeForm parent)
            {
                if (parent == null) throw new ArgumentNullException("parent");
                _parent = parent;
            }

            /// <summary>
            /// Controls are disabled while a message is processed. A ProcessOrderException is
            /// reported to the sending client in two ways: an error-queue entry with the cell and
            /// formula, and a failure message to the cell.
            /// </summary>
            protected override bool ProcessItem(ExcelDataPacket packet)
            {
                _parent.EnableControls(false);
                try
                {
                    IPortableRepresentable portableMessage = packet.Data;
                    try
                    {
                        _parent.OnClientMessage(packet.ClientID, portableMessage);
                    }
                    catch (ProcessOrderException ex)
                    {
                        // The error entry starts with the cell address without dollar signs and
                        // the message written back as a formula, followed by the exception text.
                        string msg = string.Format("[{0}][{1}]\n{2}\n", CellAddressTranls.ExtractCellNoDollar(portableMessage.ActiveCell), portableMessage.ToFormula(), ex.Message);
                        _parent._errorMsgQ.Enqueue(new ErrorMsgQueue.ErrorMsgItem(msg, packet.ClientID));
                        _parent._socketHost?.SendMessage(new GeneralMsg(portableMessage.ActiveCell, "Order sending failed."), packet.ClientID);
                    }
                }
                finally
                {
                    _parent.EnableControls(true);
                }
                // Returns true even after a failure, so one bad message does not stop the queue.
                return true;
            }
        }

        /// <summary>
        /// Reads a text file of FIX messages, one per line, and adds each order through
        /// TryProcessStringFIXMessage. The controls stay disabled for the whole file.
        /// </summary>
        private class ParseFileWithOrdersWrkQ : WorkerQueueWrapper<string>
        {
            private readonly AutoTradeForm m_parent;

            public ParseFileWithOrdersWrkQ(AutoTradeForm parent)
            {
                if (parent == null) throw new ArgumentNullException("parent");
                m_parent = parent;
            }

            protected override bool ProcessItem(string filePath)
            {
                m_parent.EnableControls(false);
                try
                {
                    using (var reader = new StreamReader(filePath))
                    {
                        string line;
                        // Once the user picks Yes, later parse errors in this file are skipped
                        // without asking. No keeps asking at each error.
                        bool ignoreErrors = false;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Checked between lines so a file stops being parsed once disposal
                            // starts.
                            if (m_parent._disposing == 1) return false;

                            string msg;
                            if (!m_parent.TryProcessStringFIXMessage(line, out msg))
                            {
                                if (!ignoreErrors)
                                {
                                    string text = string.Format("Error parsing the FIX message {0}:\n{1}\nIgnore errors for the remaining messages? Press [Cancel] to interrupt processing.", line, msg);
                                    switch (MessageBox.Show(text, "Error parsing FIX message", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2))
                                    {
                                        case DialogResult.Yes: ignoreErrors = true; break;
                                        case DialogResult.No: ignoreErrors = false; break;
                                        // Cancel stops reading the file. Orders from lines already
                                        // processed stay in the grid.
                                        case DialogResult.Cancel: return false;
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    m_parent.EnableControls(true);
                }
                return true;
            }
        }

        /// <summary>
        /// Worker queue for placement. Each queued OrderValue is looked up in _createdOrders and
        /// placed by TryPlaceOrder.
        /// </summary>
        private class PlaceOrdersAsyncWrkQ : WorkerQueueWrapper<OrderValue>
        {
            private readonly AutoTradeForm m_parent;

            public PlaceOrdersAsyncWrkQ(AutoTradeForm parent)
            {
                if (parent == null) throw new ArgumentNullException("parent");
                m_parent = parent;
            }

            protected override bool ProcessItem(OrderValue order)
            {
                m_parent.EnableControls(false);
                try
                {
                    // An order still queued when disposal starts is not placed.
                    if (m_parent._disposing == 1) return false;

                    string errorMsg;
                    if (!m_parent.TryPlaceOrder(order, out errorMsg))
                    {
                        // Count is the number of orders still queued. With none left, a plain OK
                        // warning is shown. Otherwise the user is asked whether to continue or to
                        // cancel the rest.
                        if (base.Count == 0)
                        {
                            StringBuilder sb = new StringBuilder().AppendLine("The order is invalid and cannot be placed.")
                                .AppendFormat("Reason:\n {0}\n\n", errorMsg);
                            MessageBox.Show(m_parent, sb.ToString(), "Invalid order", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder().AppendLine("An order is invalid and cannot be placed.")
                                .AppendFormat("Reason:\n {0}\n\n", errorMsg)
                                .AppendLine("Ignore error reporting for the remaining orders to be placed (Yes/No)?")
                                .AppendLine("Press Cancel to stop processing.");
                            DialogResult result = MessageBox.Show(m_parent, sb.ToString(), "Invalid order", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                            // Yes and No both go on to the next queued order. Only Cancel returns
                            // false.
                            if (result == DialogResult.Yes)
                            {
                                // Do nothing and continue processing
                            }
                            else if (result == DialogResult.No)
                            {
                            }
                            else if (result == DialogResult.Cancel)
                            {
                                // Cancel processing
                                return false;
                            }
                        }
                    }
                }
                finally
                {
                    m_parent.EnableControls(true);
                }
                // Returning false stops the queue once disposal has started.
                return m_parent._disposing == 0;
            }
        }

        /// <summary>
        /// Disables the settings button, the auto checkbox and the context menu while a worker item
        /// runs, and enables them again afterwards. From a worker thread it waits in Invoke until
        /// the UI thread has applied the change.
        /// </summary>
        private void EnableControls(bool enable)
        {
            MethodInvoker invoker = () => EnableControls(enable);

            // The invoker is built first, but nothing is touched once disposal starts, because the
            // controls may already be gone.
            if (_disposing == 1) return;

            if (this.InvokeRequired)
            {
                Invoke(invoker);
            }
            else
            {
                _autoProcessCb.Enabled = enable;
                m_btSettings.Enabled = enable;
                m_contextMenuStrip.Enabled = enable;
            }
        }

        /// <summary>
        /// Thrown for every validation failure. Its message is what the spreadsheet user is shown.
        /// </summary>
        private class ProcessOrderException : Exception
        {
            public ProcessOrderException(string message) : base(message) { }
        }

        /// <summary>
        /// Returns true when the order must not be placed. In that case auto mode is switched off
        /// and the tripped window is cleared so a later run starts fresh. Both checks apply only
        /// while auto mode is on, and setting the L2_AUTOTRADE_THROTTLE_OFF environment variable
        /// skips all throttling. An order is counted in both windows only once it passes.
        /// </summary>
        private bool ThrottleOrder(OrderValue order, out string reason)
        {
            reason = null;
            if (null == Environment.GetEnvironmentVariable("L2_AUTOTRADE_THROTTLE_OFF"))
            {
                // Same-order throttling relies on TimeConstrainedOrdersColl matching within
                // MinTimeBetweenSameOrders.
                if (_autoProcessCb.Checked && _timeWinCol4SameOrders.Contains(order))
                {
                    DisableAutoProcessOrders();
                    _timeWinCol4SameOrders.Clear();
                    reason = Resource.OrderPlacementThrottleCountPerTimeText;
                    return true;
                }
                // A negative MaxOrdersPerMinute turns off the rate limit. With a limit of 0, every
                // auto order trips it.
                if (_autoProcessCb.Checked && MaxOrdersPerMinute >= 0 && _timeWinCol4OrdersPerMin.Count >= MaxOrdersPerMinute)
                {
                    // For example, with a limit of 5 and five orders already counted in the last
                    // minute, the sixth trips the limit and clears the window.
                    DisableAutoProcessOrders();
                    _timeWinCol4OrdersPerMin.Clear();
                    reason = Resource.OrderPlacementThrottleMaxMinuteText;
                    return true;
                }
                // Both windows record the order only after both checks pass. Orders placed by hand
                // while auto mode is off are recorded too.
                _timeWinCol4SameOrders.Add(order);
                _timeWinCol4OrdersPerMin.Add(order);
            }
            return false;
        }

        /// <summary>
        /// Turns auto mode off through the options, so it stays off until the options change again.
        /// The checkbox is then unchecked and disabled.
        /// </summary>
        private void DisableAutoProcessOrders()
        {
            // _optionsForm is set in the constructor through SetOptions, so it is not null here.
            this._optionsForm.DeactivateAutoMode = true;
            this.SetStateOfAutoCheckBox();
        }

        /// <summary>
        /// Builds a platform FIX order from a spreadsheet order and validates it. Any rule breach
        /// throws ProcessOrderException, whose message goes back to the user. The order value is
        /// passed by ref because ExpireTime is rewritten here: it ends as 23:59:59 on the expiry
        /// day, or on today when the time-in-force has no date. testDateFormat is true for newly
        /// received orders, which need the strict dd/mm/yyyy expiry format. It is false for orders
        /// reloaded from the stored dataset, because their ExpireTime was already rewritten with
        /// DateTime.ToString.
        /// </summary>
        private L2Order_Fix CreateAndValidateFIXOrder(ref OrderValue orderValue, bool testDateFormat, out string ordTypeFullName)
        {
            // The mandatory fields are checked before the instrument lookup, so a missing field is
            // reported ahead of any symbol or permission error.
            if (string.IsNullOrEmpty(orderValue.Account))
            {
                throw new ProcessOrderException("Mandatory argument missing: Account");
            }
            if (string.IsNullOrEmpty(orderValue.Symbol))
            {
                throw new ProcessOrderException("Mandatory argument missing: Symbol");
            }
            if (string.IsNullOrEmpty(orderValue.Side))
            {
                throw new ProcessOrderException("Mandatory argument missing: Side");
            }
            // A quantity of exactly 0 counts as missing. Negative and fractional quantities are
            // rejected further down.
            if (orderValue.OrderQty == 0D)
            {
                throw new ProcessOrderException("Mandatory argument missing: Order Quantity");
            }
            if (string.IsNullOrEmpty(orderValue.OrdType))
            {
                throw new ProcessOrderException("Mandatory argument missing: Order Type");
            }
            if (string.IsNullOrEmpty(orderValue.TimeInForce))
            {
                throw new ProcessOrderException("Mandatory argument missing: Time In Force");
            }
            if (string.IsNullOrEmpty(orderValue.Symbol))
            {
                throw new ProcessOrderException("Symbol is mandatory");
            }

            InstrumentDefinitionClass instrument;

            // A symbol that cannot be resolved is reported as a permissions problem.
            bool resolved = InstrumentDefinitionService.Instance.GetInstrument(orderValue.Symbol, out instrument);

            if (!resolved)
            {
                throw new ProcessOrderException("Please check your exchange permissions for this instrument.");
            }

            // NewOrder may return an order of another type, and anything that is not an
            // L2Order_Fix is refused.
            L2Order_Fix order = L2OrderManager.GetInstance(false).NewOrder(instrument) as L2Order_Fix;

            if (order == null)
            {
                throw new ProcessOrderException("Please check the symbol in your order formula and try again.");
            }

            order.Instrument = instrument;
            order.AutoTradeSOR = true;
            order.Channel = "AddIn";


            /// !-- Step 3: Build Order Object according to Order Type --! ///

            // ORDER TYPES

            if (string.IsNullOrEmpty(orderValue.OrdType))
            {
                throw new ProcessOrderException("Order Type is mandatory.");
            }

            // Early checks of the prices each order type needs: 2 needs Price, 3 needs StopPx, and
            // 4 needs both. Other types pass here and are checked in the type-specific steps
            // below.
            switch (orderValue.OrdType)
            {
                case "2": if (orderValue.Price == 0D) throw new ProcessOrderException("Price is mandatory when using a Limit order."); break;
                case "3": if (orderValue.StopPx == 0D) throw new ProcessOrderException("Stop Price is mandatory when using a Stop Market order."); break;
                case "4": if (orderValue.Price == 0D || orderValue.StopPx == 0D) throw new ProcessOrderException("Price and Stop Price are mandatory when using a Stop Limit order."); break;
            }


            //
            // OrderType IDs to determine the Order Type to build from OrderType Factory:
            //
            // 1. Market
            // 2. Limit
            // 3. Stop (the API does not have a "Stop" order type - use StopMarket)
            // 4. Stop Limit
            //

            OrderManager.OrderType ordType = OrderManager.OrderTypes.ClassFactory.CreateInstance(orderValue.OrdType, instrument) as OrderManager.OrderType;

            // A factory result with ID "7" is refused like an unknown type, so only the listed
            // order types get through.
            if (ordType == null || ordType.ID == "7")
            {
                throw new ProcessOrderException("Please check the order type in your order formula and try again.");
            }

            order.Type = ordType;


            /// !-- Step 4: Populate the Order with Order specific Fields from incoming Order --! ///

            // Account
            if (orderValue.Account == null)
            {
                throw new ProcessOrderException("Account is mandatory");
            }

            // An account the account manager does not know is still used, wrapped in a new
            // AccountDefinition that carries only its name.
            AccountDefinition account = AccountManager.Instance.GetAccount(orderValue.Account) ?? new AccountDefinition(orderValue.Account);
            order.AccountProfile = account;



            // Direction ID
            if( string.IsNullOrEmpty(orderValue.Side) )
            {
                throw new ProcessOrderException("Side (Buy/Sell) is mandatory");
            }
                
            Direction aixDirection;

            // Only codes 1 and 2 map to a direction, and any other side code is refused.
            if (TryGetOrderDirection(orderValue.Side, out aixDirection))
            {
                order.Side = new OrderManager.OrderSide(aixDirection);
            }
            else
            {
                throw new ProcessOrderException("Please check the side in your order formula and try again.");
            }


            // Order Size
            int size;
            // The quantity must be whole. A double such as 10.5 prints as "10.5" and fails
            // int.TryParse, so fractional sizes are rejected. A value of 100 passes.
            if (!int.TryParse(orderValue.OrderQty.ToString(), out size))
            {
                throw new ProcessOrderException("Please check the order quantity in your order formula and try again.");
            }
            // Negative quantities get here after passing the zero check above, so they are
            // rejected here.
            if (orderValue.OrderQty > 0)
            {
                order.Quantity = orderValue.OrderQty;
            }
            else
            {
                throw new ProcessOrderException("Please check the order quantity in your order formula and try again.");
            }


            /// !-- Step 5: Set the Order Time in Force --! ///

            if(string.IsNullOrEmpty(orderValue.TimeInForce))
            {
                throw new ProcessOrderException("Time in Force is mandatory");
            }
            // Time-in-force "6" is the only one that takes an expiry date. It requires one, and
            // every other time-in-force forbids one.
            if (orderValue.TimeInForce == "6" && string.IsNullOrEmpty(orderValue.ExpireTime))
            {
                throw new ProcessOrderException("Expiry date is mandatory for Good Till Date orders.");
            }
            if (orderValue.TimeInForce != "6" && !string.IsNullOrEmpty(orderValue.ExpireTime) && testDateFormat)
            {
                throw new ProcessOrderException("When using the specified Time In Force an Expiry Date is not required. Please check your formula and try again.");
            }

            // The factory gives null for an unknown time-in-force code, which is refused.
            OrderManager.TimeInForce orderTimeInForceInterface = OrderManager.TimeInForces.ClassFactory.CreateInstance(orderValue.TimeInForce) as OrderManager.TimeInForce;

            if (orderTimeInForceInterface == null)
            {
                throw new ProcessOrderException("Please check the time-in-force in your order formula and try again.");
            }

            // Order Expire DateTime
            OrderManager.ITimeInForce_Date timeInForceDate = orderTimeInForceInterface as OrderManager.ITimeInForce_Date;
            // Only a time-in-force that carries a date gets one parsed from ExpireTime.
            if (timeInForceDate != null)
            {
                bool isStrict = testDateFormat;
                // Strict parsing throws for a missing or badly formatted date. Non-strict parsing
                // leaves DateTime.MinValue when it fails.
                DateTime aixExpireTime = ParseTheExpireDT(orderValue, isStrict);
                if (orderTimeInForceInterface is OrderManager.TimeInForce_GTD)
                {
                    // if user formula does not enter an end of day time expire time we will assume end of day
                    aixExpireTime = new DateTime(aixExpireTime.Year, aixExpireTime.Month, aixExpireTime.Day, 23, 59, 59);
                    // ExpireTime is overwritten using DateTime.ToString in the current culture.
                    orderValue.ExpireTime = aixExpireTime.ToString();
                    // For example, an expiry date of today becomes today at 23:59:59 and passes,
                    // while yesterday fails.
                    if (aixExpireTime < DateTime.Now)
                    {
                        throw new ProcessOrderException("Please check that the Expiry time is equal to or greater than today’s date.");
                    }
                    // The upper bound counts from midnight today. Expiring on day 90 at 23:59:59
                    // is later than Today+90 days, so in practice only days up to 89 ahead pass.
                    if (aixExpireTime > DateTime.Today + TimeSpan.FromDays(90))
                    {
                        throw new ProcessOrderException("Please check that the Expiry time is no more than 90 days ahead of today’s date.");
                    }
                }
                else
                {
                    // A dated time-in-force other than GTD keeps the parsed date on the order, but
                    // ExpireTime shows today's end of day.
                    orderValue.ExpireTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59).ToString();
                }
                timeInForceDate.Date = aixExpireTime;
            }
            else
            {
                // if time in force does not have date then assign one anyway. it will not be used.
                orderValue.ExpireTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59).ToString();
            }

            // Side / Time In Force Cross Matching in Factory Method
            order.Type.TimeInForce = orderTimeInForceInterface;


            /// !-- Step 6: Apply Order Type specific Fields --! ///

            // OrderType => Market
            if (orderValue.Price != 0 && (ordType.ID == "1" || ordType.ID == "3"))
            {
                // Types 1 and 3 take no price, so any non-zero Price is refused here, before the
                // limit-price step.
                throw new ProcessOrderException("Price not required for this order type. Please amend the formula accordingly.");
            }

            // Applies to any order type that has a limit price, whatever its ID.
            OrderManager.IOrderType_LimitPrice ordTypeLimit = order.Type as OrderManager.IOrderType_LimitPrice;
            if (ordTypeLimit != null)
            {
                if (orderValue.Price == 0)
                {
                    // A limit-priced type with ID "1" and no price is given a marketable limit.
                    // Buy takes the best ask, sell takes the best bid, and any other direction
                    // takes the mid price.
                    if (ordType.ID == "1")
                    {
                        switch (order.Side.Direction)
                        {
                            case Direction.Buy: ordTypeLimit.LimitPrice = order.MarketPrices.L1.BestAsk; break;
                            case Direction.Sell: ordTypeLimit.LimitPrice = order.MarketPrices.L1.BestBid; break;
                            default: ordTypeLimit.LimitPrice = order.MidPrice; break;
                        }
                    }
                    else
                    {
                        throw new ProcessOrderException("Formula is missing a Price. Enter a Price to use this order type.");
                    }
                }
                else
                {
                    if (orderValue.Price > 0)
                    {
                        ordTypeLimit.LimitPrice = orderValue.Price;
                    }
                    else
                    {
                        throw new ProcessOrderException("Please check the price in your order formula and try again.");
                    }
                }
            }

            // Applies to any order type that has a stop price, and StopPx must then be positive.
            OrderManager.IOrderType_StopPrice ordTypeStop = order.Type as OrderManager.IOrderType_StopPrice;
            if (ordTypeStop != null)
            {
                if (orderValue.StopPx > 0)
                {
                    ordTypeStop.StopPrice = orderValue.StopPx;
                }
                else
                {
                    throw new ProcessOrderException("Please check the stop price in your order formula and try again.");
                }

                // Price is 0 for a stop market order, so the stop/limit ordering check applies
                // only to stop limit orders. For example, a buy with stop 10 and limit 9 is
                // refused.
                if (orderValue.Price > 0) // 0 in case of OrdType = 3 (stop market)
                {
                    switch (aixDirection)
                    {
                        case Direction.Buy: if (orderValue.StopPx >= orderValue.Price) throw new ProcessOrderException("The Stop price must be lower than the Limit price."); break;
                        case Direction.Sell: if (orderValue.StopPx <= orderValue.Price) throw new ProcessOrderException("The Stop price must be higher than the Limit price."); break;
                    }
                }
            }


            /// !-- Step 7: Set Misc items --! ///

            _logger.Info("Created FIX order from {0}", orderValue);
            // Reading FullName can throw for an invalid time-in-force and order-type pairing. The
            // exception is turned into a user-facing message.
            try
            {
                ordTypeFullName = order.Type.FullName;
            }
            catch
            {
                throw new ProcessOrderException("Please check the time-in-force and order type combination in your order formula and try again.");
            }
            return order;
        }

        /// <summary>
        /// Strict mode needs an exact match to OrderValue.DATETIME_FORMAT and throws otherwise.
        /// Non-strict mode accepts any text TryParse understands and returns DateTime.MinValue when
        /// the text fails to parse or is empty.
        /// </summary>
        private static DateTime ParseTheExpireDT(OrderValue orderValue, bool strict)
        {
            DateTime expireTime;
            if (strict)
            {
                if (string.IsNullOrEmpty(orderValue.ExpireTime)
                    || !DateTime.TryParseExact(orderValue.ExpireTime, OrderValue.DATETIME_FORMAT, null,
                        System.Globalization.DateTimeStyles.None, out expireTime))
                {
                    throw new ProcessOrderException("Expiry Time Must Be In The Format dd/mm/yyyy");
                }
            }
            else
            {
                // A null format provider means the current culture, the same one used when
                // ExpireTime was rewritten.
                DateTime.TryParse(orderValue.ExpireTime, null, System.Globalization.DateTimeStyles.None, out expireTime);
            }
            return expireTime;
        }

        /// <summary>
        /// Places an order already built by CreateAndValidateFIXOrder. The order must be in
        /// _createdOrders under its ID, otherwise the dictionary lookup throws. Returns false only
        /// for an invalid order. A rejection by the platform still returns true, because the
        /// spreadsheet has already been told.
        /// </summary>
        private bool TryPlaceOrder(OrderValue orderValue, out string errorMsg)
        {
            errorMsg = null;
            L2Order_Fix order;
            lock (_createdOrders)
            {
                order = _createdOrders[orderValue.ID];
            }

            // IsValid is the FIX order's own check. A failure is reported to the cell and returned
            // to the worker, which shows the reason.
            if (!order.IsValid)
            {
                _socketHost?.SendMessage(new OrderPlacementResultMsg(orderValue.ActiveCell, null, "Order sending failed."), orderValue.ClientID);
                errorMsg = "Invalid order " + order;
                return false;
            }

            string orderRef;
            string msg;
            // orderRef may be set even when placement fails. The rejection text below includes it
            // when present.
            bool result = order.TryPlaceOrder(out orderRef, out msg);

            _logger.Info("Placed order with result: {0}", orderRef);

            // Update OrderRef in the grid after placing. The ExecutionReport message may come prior to this event.
            if (result)
            {
                // The grid row is updated on the UI thread without waiting. Setting SentToOS moves
                // the row from the pending grid to the history grid.
                MethodInvoker setOrderRefInGrid = () =>
                    {
                        orderValue.OrderRef = orderRef;
                        AutoTradeDataSet.ReceivedOrdersRow orderRow = GetDatasetItem(orderValue.ID);
                        orderRow.OrderValue = orderValue;
                        orderRow.SentToOS = true;
                    };
                this.BeginInvoke(setOrderRefInGrid);

                _logger.Info("Sending Order Ref '{0}' to Excel", orderRef);
                // The reply's text is the order ref itself.
                _socketHost?.SendMessage(new OrderPlacementResultMsg(orderValue.ActiveCell, orderRef, string.Format("{0}", orderRef)), orderValue.ClientID);

                BaseOrder baseOrder = order.BaseOrder as BaseOrder;
                if (baseOrder != null)
                {
                    // The tracked row and the map entry are added under the same lock the status
                    // handler takes. An update that fires right after subscribing then always
                    // finds its order ref.
                    lock (_dynOrderStatusUpdLock)
                    {
                        this._dataset.TrackedOrders.AddTrackedOrdersRow(
                            baseOrder.StatusCode,
                            baseOrder.SizeFilledAsString,
                            baseOrder.SizeLeftAsString,
                            baseOrder.AveragePriceAsString,
                            orderRef,
                            baseOrder.StatusName,
                            false); // the "CancelIssued" by default
                        _baseOrder2OrderRefMap[baseOrder] = orderRef;
                    }
                    baseOrder.OrderUpdateEvent += OnOrderStatusDynUpdate;
                }
                _logger.Info("Placed order: {0}", orderValue);
            }
            else
            {
                _logger.Info("Placing of order '{0}' failed with msg: {1}", orderValue, msg);
                // Both rejection replies carry a null ref. They differ only in whether the order
                // ref is named in the text.
                if (string.IsNullOrEmpty(orderRef))
                {
                    _socketHost?.SendMessage(new OrderPlacementResultMsg(orderValue.ActiveCell, null, string.Format("Order {0} rejected, please refer to the CALRIRIX Tradebook for more information.", orderRef)), orderValue.ClientID);
                }
                else
                {
                    _socketHost?.SendMessage(new OrderPlacementResultMsg(orderValue.ActiveCell, null, string.Format("{0} Rejected, please refer to the CALRIRIX Tradebook for more information.", orderRef)), orderValue.ClientID);
                }
            }


            return true;
        }

        /// <summary>
        /// Called from Dispose. It unsubscribes every mapped order, then clears the map, under the
        /// lock the update handler uses.
        /// </summary>
        private void UnregisterDynOrderStatusUpdates()
        {
            lock (_dynOrderStatusUpdLock)
            {
                foreach (BaseOrder baseOrder in _baseOrder2OrderRefMap.Keys)
                {
                    baseOrder.OrderUpdateEvent -= OnOrderStatusDynUpdate;
                }
                _baseOrder2OrderRefMap.Clear();
            }
        }

        /// <summary>
        /// Returns the first received row the filter accepts, or null. From another thread it runs
        /// itself on the UI thread through Invoke.
        /// </summary>
        private AutoTradeDataSet.ReceivedOrdersRow GetDatasetItem(Predicate<AutoTradeDataSet.ReceivedOrdersRow> rowFilter)
        {
            if (this.InvokeRequired) return (AutoTradeDataSet.ReceivedOrdersRow) Invoke(new AutoTradeForm.Func<AutoTradeDataSet.ReceivedOrdersRow>(() => this.GetDatasetItem(rowFilter)));

            foreach (AutoTradeDataSet.ReceivedOrdersRow r in _dataset.ReceivedOrders.Rows)
            {
                if(rowFilter(r)) 
                {
                    return r;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a row by the ID of the OrderValue stored in it.
        /// </summary>
        private AutoTradeDataSet.ReceivedOrdersRow GetDatasetItem(Guid orderId)
        {
            return GetDatasetItem(r => ((OrderValue)r.OrderValue).ID == orderId);
        }

        /// <summary>
        /// Runs on whatever thread raises the order event. The tracked row is updated under the
        /// lock and the message is sent outside it. The map lookup throws KeyNotFoundException if
        /// the order was unsubscribed while the event was in flight, and that exception is logged
        /// and rethrown.
        /// </summary>
        private void OnOrderStatusDynUpdate(OrderManager.IOrder param1, OrderManager.IOrder param2)
        {
            try
            {
                // param1 is cast to BaseOrder, the same object that was used as the map key when
                // subscribing.
                BaseOrder updated = (BaseOrder)param1;
                string orderRef;
                string ordStatusCode;
                string ordStatusName;
                lock (_dynOrderStatusUpdLock)
                {
                    orderRef = _baseOrder2OrderRefMap[updated];
                    AutoTradeDataSet.TrackedOrdersRow row = _dataset.TrackedOrders.FindByOrderRef(orderRef);
                    if (row == null)
                    {
                        throw new KeyNotFoundException(string.Format("Order {0} is not in the table of tracked orders", orderRef));
                    }
                    // Copies the status, sizes and average price to the tracked row, so later
                    // queries are answered from the row.
                    row.OrderStatusCode = ordStatusCode = updated.StatusCode;
                    row.OrderStatusName = ordStatusName = updated.StatusName;
                    row.OrderSizeFilled = updated.SizeFilledAsString;
                    row.OrderSizeLeft = updated.SizeLeftAsString;
                    row.OrderAvgPrice = updated.AveragePriceAsString;
                }
                // Both branches send the same message. Only the non-rejected branch also logs it.
                if (ordStatusCode == "8")
                {
                    _socketHost?.SendMessage(new DynOrderStatusUpdateMsg(orderRef, ordStatusCode, ordStatusName));
                }
                else
                {
                    _logger.Debug("OnOrderStatusDynUpdate Order Ref={0}, Status={1}", orderRef, ordStatusName);
                    _socketHost?.SendMessage(new DynOrderStatusUpdateMsg(orderRef, ordStatusCode, ordStatusName));
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
        }

        #region Implementation of Visual Controls

        private System.ComponentModel.IContainer components = null;
        private ContextMenuStrip m_contextMenuStrip;
        private ToolStripMenuItem m_sendToOSToolStripMenuItem;
        private ToolStripMenuItem m_clearToolStripMenuItem;
        private ExtendedDateTimePicker _timeFilter;
        private TextBox _connectionStatusTb;
        private ToolTip _tooltip;
        private GridButton m_btSettings;
        private CheckBox _autoProcessCb;
        private PictureBox _connectionPicture;
        private GridButton m_btStartExcel;
        private Label labelAutoProcessOrders;
        private ContextMenuStrip m_connContextMenu;
        private ToolStripMenuItem m_connToolStripItemConnect;
        private ToolStripMenuItem m_disconnectToolStripItemDisconnect;
        private Panel m_gridPanel;
        private L2DualGridGroupingControl _dualGrid;

        /// <summary>
        /// Deletes the selected pending rows after the user confirms. From another thread it runs
        /// itself through Invoke.
        /// </summary>
        private void OnClearToolStripMenuItem(object sender, EventArgs e)
        {
            if (InvokeRequired) Invoke(new MethodInvoker(() => OnClearToolStripMenuItem(sender, e)));
            else
            {
                List<AutoTradeDataSet.ReceivedOrdersRow> selectedRows = SelectedPendingOrders;
                if (selectedRows.Count > 0)
                {
                    DialogResult answer = MessageBox.Show("Delete the selected orders ?", "Delete orders", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if (answer == DialogResult.Yes)
                    {
                        foreach (AutoTradeDataSet.ReceivedOrdersRow row in selectedRows)
                        {
                            row.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Leaving the picker without pressing Return puts back the last committed value.
        /// default(DateTime) means there is nothing to restore.
        /// </summary>
        private void OnTimeFilterLeave(object sender, EventArgs e)
        {
            if (_timeFilterLastVal != default(DateTime))
            {
                this._timeFilter.Value = _timeFilterLastVal;
            }
        }

        /// <summary>
        /// Escape restores the committed value. Return commits the current value and re-evaluates
        /// which pending rows are too old.
        /// </summary>
        private void OnTimeFilterKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    if (_timeFilterLastVal != default(DateTime))
                    {
                        this._timeFilter.Value = _timeFilterLastVal;
                    }
                    break;
                case Keys.Return:
                    _timeFilterLastVal = this._timeFilter.Value;
                    UpdateTooOldColumn();
                    break;
            }
        }

        /// <summary>
        /// The picker cannot go past the current time. Entering it also records the value to
        /// restore.
        /// </summary>
        private void On_timeFilter_Enter(object sender, EventArgs e)
        {
            this._timeFilter.MaxDate = DateTime.Now;

            _timeFilterLastVal = this._timeFilter.Value;
        }

        private void On_timeFilter_Validating(object sender, CancelEventArgs e)
        {
            this._timeFilter.MaxDate = DateTime.Now;
        }

        /// <summary>
        /// Writes the whole dataset with SoapFormatter when the form closes. The static constructor
        /// deletes this file in each new process, so only a form created later in the same process
        /// reads it back.
        /// </summary>
        private void Serialize()
        {
            string file = Path.Combine(LocalConfigAccess.PersistencyDir, AutoTradeForm.DATASET_PERSISTENCY_ID);
            var formatter = new SoapFormatter();
            using (Stream destination = new FileStream(file, FileMode.Create))
            {
                formatter.Serialize(destination, this._dataset);
            }
        }

        /// <summary>
        /// Replaces dataset only when the file exists. Otherwise it returns false and leaves
        /// dataset untouched.
        /// </summary>
        private bool TryDeserializeDataset(ref AutoTradeDataSet dataset)
        {
            string file = Path.Combine(LocalConfigAccess.PersistencyDir, AutoTradeForm.DATASET_PERSISTENCY_ID);
            var formatter = new SoapFormatter();

            if (File.Exists(file))
            {
                using (Stream source = new FileStream(file, FileMode.Open))
                {
                    dataset = (AutoTradeDataSet)formatter.Deserialize(source);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the open options window, or a new one if the old one was closed. Its OK button
        /// applies the settings again.
        /// </summary>
        private void OnSettingsButtonClick(object sender, EventArgs e)
        {
            if (_optionsForm == null || _optionsForm.IsDisposed)
            {
                _optionsForm = new OptionsForm1();
                _optionsForm.ClickOK += OnOptionsFormClickOK;
            }
            _optionsForm.Show();
        }

        /// <summary>
        /// Copies the throttle settings from the options window and applies its auto-mode switch.
        /// </summary>
        private void SetOptions()
        {
            if (_optionsForm == null || _optionsForm.IsDisposed)
            {
                _optionsForm = new OptionsForm1();
                _optionsForm.ClickOK += OnOptionsFormClickOK;
            }

            MinTimeBetweenSameOrders = _optionsForm.MinTimeBetweenSameOrders;
            MaxOrdersPerMinute = _optionsForm.MaxOrdersPerMinute;
            SetStateOfAutoCheckBox();
        }

        private void OnAutoProcessCheckedChanged(object sender, EventArgs e)
        {
            // This calls itself on the same thread, not through Invoke. It is only safe because
            // CheckedChanged fires on the UI thread.
            if (InvokeRequired)
            {
                OnAutoProcessCheckedChanged(sender, e);
            }
            else
            {
                // Only turning auto mode on asks anything. With pending orders present, Yes places
                // them all and No unchecks the box again.
                if (_autoProcessCb.Checked)
                {
                    if (_dvPendingOrders.Count > 0)
                    {
                        DialogResult shouldPlaceOrders = MessageBox.Show(this,
                            Resource.AutoOrderPlacingMsg,
                            Resource.AutoOrderPlacingLabel,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button2);

                        if (shouldPlaceOrders == DialogResult.Yes)
                        {
                            // Collects every order in the pending view, whether or not it is
                            // selected in the grid.
                            var newOrders = new List<OrderValue>(_dvPendingOrders.Count);
                            foreach (DataRowView view in _dvPendingOrders)
                            {
                                AutoTradeDataSet.ReceivedOrdersRow row = (AutoTradeDataSet.ReceivedOrdersRow)view.Row;
                                newOrders.Add((OrderValue)row.OrderValue);
                            }
                            this.PlaceOrdersAsync(newOrders);
                        }
                        else if (shouldPlaceOrders == DialogResult.No)
                        {
                            // Unchecking raises CheckedChanged again, which does nothing while the
                            // box is unchecked.
                            _autoProcessCb.Checked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Launches Excel from its shortcut in the common Start Menu and opens the socket for it.
        /// If Excel is already running, only a message is shown.
        /// </summary>
        private void OnBtStartExcelClick(object sender, EventArgs e)
        {
            try
            {
                if (IsExcelRunning())
                {
                    MessageBox.Show(this, "Excel is already running", "Excel", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                var startMenuPath = Path.Combine(StartMenu.Path, @"Programs\Microsoft Office");
                _logger.Debug(string.Format("Office Start Menu Path = {0}", startMenuPath));
                if (Directory.Exists(startMenuPath))
                {
                    var files = Directory.GetFiles(startMenuPath, "*Excel*.lnk");
                    // The shortcut is launched only when exactly one Excel link matches. No match
                    // or several matches both count as not found.
                    if (files.Length == 1)
                    {
                        Process.Start(files[0]);
                        // The socket is started only when Excel is launched from here.
                        InitialiseSocket(true);
                        return;
                    }
                }
                else _logger.Debug("Path {0} does not exist", startMenuPath);
                MessageBox.Show(this, "The Excel program could not be found.", "Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Finds the common Start Menu folder through shell32.
        /// </summary>
        private static class StartMenu
        {
            private const int CSIDL_COMMON_STARTMENU = 0x16;  //file system directory


            [DllImport("shell32.dll", EntryPoint = "SHGetSpecialFolderPath")]
            private static extern bool SHGetSpecialFolderPath(
                IntPtr hwndOwner,
                [Out] System.Text.StringBuilder lpszPath,
                int nFolder,
                bool fCreate);

            public static string Path
            {
                get
                {
                    var path = new System.Text.StringBuilder(260);
                    // 260 characters matches the Windows MAX_PATH buffer that this call requires.
                    try
                    {
                        SHGetSpecialFolderPath(IntPtr.Zero, path, CSIDL_COMMON_STARTMENU, false);
                    }
                    catch (Exception x) when (x is DllNotFoundException || x is EntryPointNotFoundException)
                    {
                        // no shell32 (Mono on Linux): no Start Menu, so the Excel shortcut is not found
                    }
                    var result = path.ToString();
                    return result;
                }
            }
        }

        /// <summary>
        /// With true, it starts listening once and ignores the call while a host exists. With
        /// false, it unhooks and disposes the host. It always runs on the UI thread.
        /// </summary>
        private void InitialiseSocket(bool init)
        {
            if (InvokeRequired) Invoke(new MethodInvoker(() => InitialiseSocket(init)));
            else
            {
                if (init)
                {
                    if (_socketHost == null)
                    {
                        _socketHost = new SocketHost();
                        _socketHost.DataReceived += OnExcelMsgReceived;
                        _socketHost.ConnStatusChanged += OnConnectionStatusChanged;
                        try
                        {
                            _socketHost.StartListening();
                        }
                        catch (System.Net.Sockets.SocketException ex) // the port is taken, e.g. by another Auto Trade window
                        {
                            _logger.Error(ex);
                            // A host that fails to listen is torn down again, and the error text
                            // replaces the status text.
                            InitialiseSocket(false);
                            SetConnStatusIndicatorCore(null, ex.Message);
                        }
                    }
                }
                else
                {
                    if (_socketHost != null)
                    {
                        _socketHost.DataReceived -= OnExcelMsgReceived;
                        _socketHost.ConnStatusChanged -= OnConnectionStatusChanged;
                        _socketHost.Dispose();
                        _socketHost = null;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the footer controls, the two context menus and the grid panel. The time filter is
        /// created hidden and narrow, but its handlers still drive the TooOld filter.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AutoTradeForm));
            this.m_contextMenuStrip = new ContextMenuStrip(this.components);
            this.m_sendToOSToolStripMenuItem = new ToolStripMenuItem();
            this.m_clearToolStripMenuItem = new ToolStripMenuItem();
            this._connectionStatusTb = new TextBox();
            this._tooltip = new ToolTip(this.components);
            this._autoProcessCb = new CheckBox();
            this._connectionPicture = new PictureBox();
            this.m_connContextMenu = new ContextMenuStrip(this.components);
            this.m_connToolStripItemConnect = new ToolStripMenuItem();
            this.m_disconnectToolStripItemDisconnect = new ToolStripMenuItem();
            this.labelAutoProcessOrders = new Label();
            m_gridPanel = new Panel();
            _dualGrid = new L2DualGridGroupingControl();
            this.m_btStartExcel = new GridButton();
            this.m_btSettings = new GridButton();
            this._timeFilter = new ExtendedDateTimePicker();
            this.m_contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._connectionPicture)).BeginInit();
            this.m_connContextMenu.SuspendLayout();
            this.m_gridPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_gridPanel
            // 
            this.m_gridPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.m_gridPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_gridPanel.Controls.Add(this._dualGrid);
            this.m_gridPanel.Location = new Point(3, 2);
            this.m_gridPanel.Margin = new Padding(0);
            this.m_gridPanel.Name = "m_gridPanel";
            this.m_gridPanel.Size = new Size(1006, 582);
            this.m_gridPanel.TabIndex = 15;
            // 
            // _dualGrid
            //
            this._dualGrid.Dock = DockStyle.Fill;
            this._dualGrid.Location = new Point(0, 0);
            this._dualGrid.Name = "_dualGrid";
            this._dualGrid.Size = new Size(1006, 582);
            this._dualGrid.TabIndex = 0;
            // 
            // m_contextMenuStrip
            // 
            this.m_contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.m_sendToOSToolStripMenuItem,
            this.m_clearToolStripMenuItem});
            this.m_contextMenuStrip.Name = "m_contextMenuStrip";
            this.m_contextMenuStrip.Size = new System.Drawing.Size(148, 48);
            // 
            // m_sendToOSToolStripMenuItem
            // 
            this.m_sendToOSToolStripMenuItem.Name = "m_sendToOSToolStripMenuItem";
            this.m_sendToOSToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.m_sendToOSToolStripMenuItem.Text = "Process Order";
            this.m_sendToOSToolStripMenuItem.Click += this.OnProcessOrderContextMenuClick;
            // 
            // m_clearToolStripMenuItem
            // 
            this.m_clearToolStripMenuItem.Name = "m_clearToolStripMenuItem";
            this.m_clearToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.m_clearToolStripMenuItem.Text = "Delete";
            this.m_clearToolStripMenuItem.Click += this.OnClearToolStripMenuItem;
            // 
            // _connectionStatusTb
            // 
            this._connectionStatusTb.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._connectionStatusTb.BackColor = Color.Black;
            this._connectionStatusTb.BorderStyle = BorderStyle.None;
            this._connectionStatusTb.Cursor = Cursors.Default;
            this._connectionStatusTb.Font = new Font("Arial", NORMAL_FONT_SIZE);
            this._connectionStatusTb.ForeColor = Color.White;
            this._connectionStatusTb.Location = new Point(867, 593);
            this._connectionStatusTb.Name = "_connectionStatusTb";
            this._connectionStatusTb.ReadOnly = true;
            this._connectionStatusTb.Size = new Size(120, 13);
            this._connectionStatusTb.TabIndex = 8;
            this._connectionStatusTb.Text = "Disconnected";
            this._connectionStatusTb.TextAlign = HorizontalAlignment.Right;
            this._tooltip.ShowAlways = true;
            // 
            // _autoProcessCb
            // 
            this._autoProcessCb.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this._autoProcessCb.AutoSize = true;
            this._autoProcessCb.Font = new Font("Arial", NORMAL_FONT_SIZE);
            this._autoProcessCb.Location = new Point(167, 595);
            this._autoProcessCb.Name = "_autoProcessCb";
            this._autoProcessCb.Size = new Size(15, 14);
            this._autoProcessCb.TabIndex = 11;
            this._autoProcessCb.UseVisualStyleBackColor = true;
            this._autoProcessCb.CheckedChanged += OnAutoProcessCheckedChanged;
            // 
            // _connectionPicture
            // 
            this._connectionPicture.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._connectionPicture.ContextMenuStrip = this.m_connContextMenu;
            this._connectionPicture.InitialImage = null;
            this._connectionPicture.Location = new Point(993, 593);
            this._connectionPicture.Name = "_connectionPicture";
            this._connectionPicture.Size = new Size(16, 18);
            this._connectionPicture.TabIndex = 12;
            this._connectionPicture.TabStop = false;
            // 
            // m_connContextMenu
            // 
            this.m_connContextMenu.Items.AddRange(new ToolStripItem[] {
            this.m_connToolStripItemConnect,
            this.m_disconnectToolStripItemDisconnect});
            this.m_connContextMenu.Name = "m_connContextMenu";
            this.m_connContextMenu.Size = new Size(134, 48);
            // 
            // m_connToolStripItemConnect
            // 
            this.m_connToolStripItemConnect.Name = "m_connToolStripItemConnect";
            this.m_connToolStripItemConnect.Size = new Size(133, 22);
            this.m_connToolStripItemConnect.Text = "Connect";
            this.m_connToolStripItemConnect.Click += this.OnConnToolStripItemConnectClick;
            // 
            // m_disconnectToolStripItemDisconnect
            // 
            this.m_disconnectToolStripItemDisconnect.Name = "m_disconnectToolStripItemDisconnect";
            this.m_disconnectToolStripItemDisconnect.Size = new Size(133, 22);
            this.m_disconnectToolStripItemDisconnect.Text = "Disconnect";
            this.m_disconnectToolStripItemDisconnect.Click += this.OnConnToolStripItemDisconnectClick;
            // 
            // labelAutoProcessOrders
            // 
            this.labelAutoProcessOrders.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelAutoProcessOrders.AutoSize = true;
            this.labelAutoProcessOrders.Location = new Point(183, 595);
            this.labelAutoProcessOrders.Name = "labelAutoProcessOrders";
            this.labelAutoProcessOrders.Size = new Size(103, 13);
            this.labelAutoProcessOrders.TabIndex = 14;
            this.labelAutoProcessOrders.Text = "Auto-process Orders";
            // 
            // btStartExcel
            // 
            this.m_btStartExcel.AllowKeyboard = true;
            this.m_btStartExcel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.m_btStartExcel.Depressed = ((System.Drawing.Image)(resources.GetObject("m_btStartExcel.Depressed")));
            this.m_btStartExcel.DialogResult = DialogResult.None;
            this.m_btStartExcel.Disabled = null;
            this.m_btStartExcel.DrawDropDownArrow = false;
            this.m_btStartExcel.DrawFocusRectangle = false;
            this.m_btStartExcel.Highlit = ((System.Drawing.Image)(resources.GetObject("m_btStartExcel.Highlit")));
            this.m_btStartExcel.Icon = null;
            this.m_btStartExcel.LabelColor = System.Drawing.Color.White;
            this.m_btStartExcel.LabelFont = new System.Drawing.Font("Arial", NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btStartExcel.LabelText = "Launch Excel";
            this.m_btStartExcel.Location = new System.Drawing.Point(9, 590);
            this.m_btStartExcel.Name = "m_btStartExcel";
            this.m_btStartExcel.Normal = ((System.Drawing.Image)(resources.GetObject("m_btStartExcel.Normal")));
            this.m_btStartExcel.Size = new System.Drawing.Size(78, 21);
            this.m_btStartExcel.TabIndex = 13;
            this.m_btStartExcel.Click += this.OnBtStartExcelClick;
            // 
            // btSettings
            // 
            this.m_btSettings.AllowKeyboard = true;
            this.m_btSettings.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.m_btSettings.Depressed = ((System.Drawing.Image)(resources.GetObject("m_btSettings.Depressed")));
            this.m_btSettings.DialogResult = DialogResult.None;
            this.m_btSettings.Disabled = null;
            this.m_btSettings.DrawDropDownArrow = false;
            this.m_btSettings.DrawFocusRectangle = false;
            this.m_btSettings.Highlit = ((System.Drawing.Image)(resources.GetObject("m_btSettings.Highlit")));
            this.m_btSettings.Icon = null;
            this.m_btSettings.LabelColor = System.Drawing.Color.White;
            this.m_btSettings.LabelFont = new System.Drawing.Font("Arial", NORMAL_FONT_SIZE, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btSettings.LabelText = "Settings";
            this.m_btSettings.Location = new System.Drawing.Point(88, 590);
            this.m_btSettings.Name = "m_btSettings";
            this.m_btSettings.Normal = ((System.Drawing.Image)(resources.GetObject("m_btSettings.Normal")));
            this.m_btSettings.Size = new System.Drawing.Size(73, 21);
            this.m_btSettings.TabIndex = 9;
            this.m_btSettings.Click += this.OnSettingsButtonClick;
            // 
            // _timeFilter
            // 
            this._timeFilter.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this._timeFilter.CustomFormat = "dd/MM/yyyy HH:mm:ss";
            this._timeFilter.Font = new Font("Arial", NORMAL_FONT_SIZE);
            this._timeFilter.Format = DateTimePickerFormat.Custom;
            this._timeFilter.Location = new Point(603, 591);
            this._timeFilter.Name = "_timeFilter";
            this._timeFilter.Size = new Size(31, 20);
            this._timeFilter.TabIndex = 6;
            this._timeFilter.Visible = false;
            this._timeFilter.Enter += On_timeFilter_Enter;
            this._timeFilter.KeyDown += OnTimeFilterKeyDown;
            this._timeFilter.Leave += OnTimeFilterLeave;
            this._timeFilter.Validating += On_timeFilter_Validating;
            // 
            // AutoTradeForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(1011, 618);
            this.Controls.Add(m_gridPanel);
            this.Controls.Add(this.labelAutoProcessOrders);
            this.Controls.Add(this.m_btStartExcel);
            this.Controls.Add(this._autoProcessCb);
            this.Controls.Add(this.m_btSettings);
            this.Controls.Add(this._timeFilter);
            this.Controls.Add(this._connectionStatusTb);
            this.Controls.Add(this._connectionPicture);
            this.ForeColor = Color.White;
            this.Name = "AutoTradeForm";
            this.Text = "CALRIRIX Auto Trade";
            this.m_contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._connectionPicture)).EndInit();
            this.m_connContextMenu.ResumeLayout(false);
            this.m_gridPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region CALRIRIX Order mgmt GUI Event Handlers

        /// <summary>
        /// Places the selected pending orders after the user confirms, through the same throttle
        /// and queue as auto mode.
        /// </summary>
        private void OnProcessOrderContextMenuClick(object sender, EventArgs e)
        {
            if (InvokeRequired) Invoke(new MethodInvoker(() => OnProcessOrderContextMenuClick(sender, e)));
            else
            {
                List<AutoTradeDataSet.ReceivedOrdersRow> selectedRows = SelectedPendingOrders;

                if (selectedRows.Count > 0)
                {
                    DialogResult result = MessageBox.Show(this, Resource.PlaceSelectedOrdersMessage,
                                                          Resource.PlaceSelectedOrderCaption, MessageBoxButtons.YesNo,
                                                          MessageBoxIcon.Information);
                    if (result == DialogResult.Yes)
                    {
                        List<OrderValue> newOrders = new List<OrderValue>(selectedRows.Count);
                        foreach (AutoTradeDataSet.ReceivedOrdersRow r in selectedRows)
                        {
                            newOrders.Add((OrderValue)r.OrderValue);
                        }
                        this.PlaceOrdersAsync(newOrders);
                    }
                }
            }
        }

        /// <summary>
        /// Throttles each order in turn and queues the ones that pass for placement on the worker.
        /// The first throttled order stops the loop, so any orders after it are neither queued nor
        /// reported.
        /// </summary>
        private void PlaceOrdersAsync(IEnumerable<OrderValue> theOrders)
        {
            foreach (OrderValue order in theOrders)
            {
                string errorMessage;
                if (!ThrottleOrder(order, out errorMessage))
                {
                    _placedOrdersWrkQ.Enqueue(order);
                }
                else
                {
                    // ThrottleOrder always sets a reason when it refuses, so the dialog is shown.
                    if (errorMessage != null)
                    {
                        MessageBox.Show(this, errorMessage, Resource.OrderThrottleCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    break; // does not place further orders.
                }
            }
        }

        private void OnConnToolStripItemDisconnectClick(object sender, EventArgs e)
        {
            InitialiseSocket(false);
            // The connected-client list is cleared here at once, because the disconnect status
            // event arrives with a delay.
            lock (_connectedClients) _connectedClients.Clear(); // InitialiseSocket takes a bit to propagate this event.
        }

        private void OnConnToolStripItemConnectClick(object sender, EventArgs e)
        {
            InitialiseSocket(true);
        }

        /// <summary>
        /// Writes the bundled user guide to a new temporary .pdf and opens it with the system's
        /// default program. Nothing happens while an earlier viewer is still open.
        /// </summary>
        private void OnSectionControlPendingHelpPressed(object sender, EventArgs e)
        {
            if (_helpProcess == null || _helpProcess.HasExited)
            {
                string tmpPath = Path.ChangeExtension(Path.GetTempFileName(), "pdf");
                _tmpDeletableFiles.AddLast(tmpPath);
                // Only the newest 10000 temporary help files are kept for deletion on dispose.
                if (_tmpDeletableFiles.Count > 10000) _tmpDeletableFiles.RemoveFirst();
                using (FileStream fileStream = new FileStream(tmpPath, FileMode.Create))
                {
                    var file = Resource.L2_Auto_Trade_User_Guide_V_1_1;
                    fileStream.Write(file, 0, file.Length);
                }
                try
                {
                    _helpProcess = Process.Start(tmpPath);
                }
                catch (Exception x)
                {
                    _logger.Error(x);
                    MessageBox.Show(this, "A PDF reader program is not installed or cannot be used", "External Program Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Called from OnLoad. It assigns the grid fields before InitializeData, whose UpdateBlock
        /// needs them, and binds the data before the columns are styled. The socket opens next,
        /// then the time filter is set to one day back, and auto mode starts off.
        /// </summary>
        private void InitializeGrids()
        {
            //// -- Pending Orders Grid
            _gridPendingOrders = _dualGrid.TopGrid;
            _gridHistoryOrders = _dualGrid.BottomGrid;
            _gridPendingOrders.BeginInit();
            _gridPendingOrders.ContextMenuStrip = this.m_contextMenuStrip;
            _gridPendingOrders.EndInit();

            _dualGrid.QueryCellStyleInfoHandler = this.SetIndividualGridCellStyle;

            _dualGrid.TopGridLabel = Resource.TopGridLabel;
            _dualGrid.BottomGridLabel = Resource.BottomGridLabel;
            InitializeData();
            InitializeGridColumns();

            SetConnStatusIndicator(ConnectionStatus.DISCONNECTED_ALL, null);
            InitialiseSocket(true);

            // Setting the value here does not run UpdateTooOldColumn. Rows reloaded by
            // InitializeData therefore keep their stored TooOld until a new row arrives or Return
            // commits the filter.
            this._timeFilter.Value = DateTime.Now - new TimeSpan(1, 0, 0, 0);
            // Forcing Checked to false means reloaded pending orders are never placed
            // automatically at start.
            this._autoProcessCb.Checked = false;
        }

        #endregion

        #endregion

        /// <summary>
        /// Pairs a delegate with whether it must run on the UI thread, for UIUpdateWrkQ.
        /// </summary>
        private abstract class UIAction
        {
            public readonly bool InvokeOnUI;
            public readonly MethodInvoker Invoker;

            protected UIAction(MethodInvoker invoker, bool invokeOnUI)
            {
                Invoker = invoker;
                InvokeOnUI = invokeOnUI;
            }
        }

        private class UIUpdateWrkQ : WorkerQueueWrapper<UIAction>
        {
            private readonly AutoTradeForm m_parentForm;

            public UIUpdateWrkQ(AutoTradeForm parentForm)
            {
                m_parentForm = parentForm;
            }

            /// <summary>
            /// Runs each action in turn. An action marked for the UI thread goes through Invoke,
            /// which blocks the worker until it completes.
            /// </summary>
            protected override bool ProcessItem(UIAction item)
            {
                if (item.InvokeOnUI)
                {
                    m_parentForm.Invoke(item.Invoker);
                }
                else
                {
                    item.Invoker();
                }
                return true;
            }
        }

        // this contains a call to Close() and must be ran inside of the form thread.
        private void CloseAbort()
        {
            // The flag is reset in finally, so only this one Close skips saving.
            _closeAbort = true;
            try
            {
                this.Close();
            }
            finally
            {
                _closeAbort = false;
            }
        }

        /// <summary>
        /// Runs only once. The dataset is saved unless the close came from CloseAbort. If the
        /// launcher is subscribed to PluginClosed, the close is cancelled and the launcher is
        /// notified asynchronously to handle shutdown.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (_closing) return;

            try
            {
                if (!_closeAbort)
                {
                    Serialize();
                }
                _dualGrid.HelpButtonClick -= OnSectionControlPendingHelpPressed;
                base.OnClosing(e);
                lock (_pluginClosedLock)
                {
                    if (_pluginClosedEvt != null)
                    {
                        e.Cancel = true;
                        _pluginClosedEvt.BeginInvoke(this, EventArgs.Empty, null, null);
                    }
                }
            }
            finally
            {
                _closing = true;
            }
        }

        /// <summary>
        /// A collection that reports its new count after each insert, clear or remove, on the
        /// thread making the change.
        /// </summary>
        private class ObservableCountCollection<T> : Collection<T>
        {
            public event EventHandler<EventArgs<int>> CountChanged;

            private void OnCountChanged(int count)
            {
                EventHandler<EventArgs<int>> ch = CountChanged;
                if (ch != null)
                    ch(this, new EventArgs<int>(count));
            }

            /// <summary>
            /// Duplicates are ignored and raise no count event, so a client that reports its type
            /// twice is counted once.
            /// </summary>
            protected override void InsertItem(int index, T item)
            {
                if (this.Contains(item)) return;
                base.InsertItem(index, item);
                OnCountChanged(this.Count);
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                // Clear raises the event even when the collection was already empty, so the
                // disconnected indicator and the connection dialog can appear again.
                OnCountChanged(this.Count);
            }

            protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
                OnCountChanged(this.Count);
            }
        }

        private delegate void Action();

        /// <summary>
        /// Lets a value-returning call run on the UI thread through Invoke.
        /// </summary>
        private delegate T Func<T>();

        /// <summary>
        /// Suspends drawing and layout of both grids for the lifetime of a using block. Its
        /// constructor needs both grid fields already assigned.
        /// </summary>
        private class UpdateBlock : IDisposable
        {
            private readonly AutoTradeForm x;

            public UpdateBlock(AutoTradeForm x1)
            {
                x = x1;
                // Suspends the history grid first, then the pending grid. Dispose ends the updates
                // in the same order and redraws each grid.
                x._gridHistoryOrders.BeginUpdate();
                x._gridHistoryOrders.SuspendLayout();
                x._gridPendingOrders.BeginUpdate();
                x._gridPendingOrders.SuspendLayout();
            }

            public void Dispose()
            {
                x._gridHistoryOrders.EndUpdate(false);
                x._gridHistoryOrders.ResumeLayout(true);
                x._gridPendingOrders.EndUpdate(false);
                x._gridPendingOrders.ResumeLayout(true);
            }
        }
    }
}
