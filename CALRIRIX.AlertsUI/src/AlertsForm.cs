/*
 * Shows every alert held by the shared AlertsManager in a grid and keeps that grid in step with
 * the manager and with each alert. Load subscribes to the manager's add and remove events and
 * fills the grid; alerts whose instrument is not yet known go to a retry list that a two-second
 * timer polls. Each row is linked to its alert through _alertToRowMap and the row's Tag, and the
 * form subscribes to that alert's price, trigger and reset events until the row is removed or the
 * form is disposed. Handlers raised on other threads are re-raised on the UI thread before they
 * touch the grid. Triggered rows carry an ErrorDescription, which a half-second timer uses to
 * flash them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.Alerts;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.CommonControls;
using CALRIRIX.DataGrid;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Extension;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using Xceed.Grid;

namespace CALRIRIX.AlertsUI
{
    public partial class AlertsForm : SnapableForm, IL2DotNetLauncherPlugin, IL2PluginConfig
    {
        private readonly Translator _translator = Translator.Instance;
        private readonly IL2LocalConfigRepositoryPluginHandle _plugin_config_options = new PluginConfigOptions();

        /// <summary>
        /// Maps each alert shown to its grid row. It is created in Load, so every handler that
        /// reads it depends on Load having run first; an alert missing from the map has no row and
        /// its events are ignored.
        /// </summary>
        private Dictionary<Alert, DataRow> _alertToRowMap;
        private AlertsManager _alertsManager;
        private string _windowID = "C5ED7614-C319-48b6-90DE-03443B94436F";

        /// <summary>
        /// Alerts whose InstrumentDefinition was null at Load. The refresh timer retries them and
        /// moves each one into the grid once its instrument is found or retries run out.
        /// </summary>
        private List<Alert> _alertsWithNoInstrument = new List<Alert>();
        private System.Windows.Forms.Timer _instrumentRefreshTimer = new System.Windows.Forms.Timer();
        private int _numRetries = 0;
        /// <summary>
        /// With these two values the refresh timer gives up on the 20th tick, about 40 seconds
        /// after Load, having tried to load instruments on ticks 1 to 19.
        /// </summary>
        private readonly int TimesToRetry = 20;
        private readonly int RetryInterval = 2000;
        /// <summary>
        /// Flips on every highlight tick, so flashing rows alternate between red and their default
        /// colours.
        /// </summary>
        private bool _highlightState;

        public AlertsForm()
        {
            // The en-GB culture is set on the current thread here and again in Load and the alert
            // handlers, so numbers are formatted the same on whichever thread runs each step.
            var initial_culture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentCulture = initial_culture;
            Thread.CurrentThread.CurrentUICulture = initial_culture;

            //License the Xceed grid control for run time use
            Xceed.Grid.Licenser.LicenseKey = "XXXXX-XXXXX-XXXXX-XXXX";

            // Runs after the grid licence key is assigned, since InitializeComponent creates the
            // grid control.
            InitializeComponent();
        }

        private void AlertsForm_Load(object sender, EventArgs e)
        {
            var initial_culture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentCulture = initial_culture;
            Thread.CurrentThread.CurrentUICulture = initial_culture;
            
            // The separator and the shared items are appended after the designer's Edit, Delete
            // and Reset items, so those three stay at the top of the menu.
            _contextMenu.Items.Add("-");
            _contextMenu.AddL2Items();
            SetGridStyle();
            _highlightTimer.Start();

            // The map must exist before the loop below, because AlertsManager_AlertInstrumented
            // reads it for each alert.
            _alertToRowMap = new Dictionary<Alert, DataRow>();

            _alertsManager = AlertsManager.Instance;
            _alertsManager.AlertInstrumented += AlertsManager_AlertInstrumented;
            _alertsManager.RemovingAlert += AlertsManager_RemovingAlert;

            // Alerts already in the manager are added to the grid directly by calling the same
            // handler the manager's event uses; alerts with no instrument are queued for the retry
            // timer.
            foreach (Alert alert in _alertsManager.Alerts)
            {
                if (alert.InstrumentDefinition != null)
                {
                    AlertsManager_AlertInstrumented(this, new EventArgs<Alert>(alert));
                }
                else
                {
                    _alertsWithNoInstrument.Add(alert);
                    Logger.LogInfo($"Cannot find symbol {alert.Symbol} for alert. Retrying...");
                }
            }

            // The retry timer is wired and started only when at least one alert lacks an
            // instrument.
            if (_alertsWithNoInstrument.Count > 0)
            {
                _instrumentRefreshTimer.Tick += _instrumentRefreshTimer_Tick;
                _instrumentRefreshTimer.Interval = RetryInterval;
                _instrumentRefreshTimer.Start();
            }
            // Translation runs last and overwrites the designer's English captions and column
            // titles.
            PerformTranslations();
        }

        private void PerformTranslations()
        {
            Text = _translator.GetWord("Alerts_Alerts");
            buttonAdd.LabelText = _translator.GetWord("Alerts_Add");
            buttonEdit.LabelText = _translator.GetWord("Alerts_Edit");
            buttonDelete.LabelText = _translator.GetWord("Alerts_Delete");
            buttonClose.LabelText = _translator.GetWord("Alerts_close");
            colComments.Title = _translator.GetWord("Alerts_Comments");
            colCondition.Title = _translator.GetWord("Alerts_Cond");
            colSymbol.Title = _translator.GetWord("Alerts_Symbol");
            colName.Title = _translator.GetWord("Alerts_Name");
            colLastTrade.Title = _translator.GetWord("Alerts_LastTrade");
            colField.Title = _translator.GetWord("Alerts_Field");
            colValue.Title = _translator.GetWord("Alerts_Value");
            miEdit.Text = _translator.GetWord("Alerts_Edit");
            miDelete.Text = _translator.GetWord("Alerts_Delete");
            miReset.Text = _translator.GetWord("Alerts_Reset");
        }

        private void _instrumentRefreshTimer_Tick(Object sender, EventArgs e)
        {
            // A null manager means the form has been disposed, so the timer stops without touching
            // any alert.
            if (_alertsManager == null)
            {
                Logger.LogInfo("Ending alert instrument refresh timer");
                _instrumentRefreshTimer.Stop();
                _instrumentRefreshTimer.Dispose();
            }
            else
            {
                // The counter grows before the check, so a tick that reaches TimesToRetry ends the
                // retries without making another load attempt.
                _numRetries++;

                // On give-up, each remaining alert is marked disabled and still added to the grid,
                // where it shows as a grey row with placeholder values.
                if (_alertsWithNoInstrument.Count == 0 || _numRetries == TimesToRetry)
                {
                    Logger.LogInfo("Ending alert instrument refresh timer ");
                    _instrumentRefreshTimer.Stop();
                    _instrumentRefreshTimer.Dispose();

                    _alertsWithNoInstrument.ForEach(x => {
                        Logger.LogInfo("Alerts could not load symbol, will appear as disabled: " + x.Symbol);
                        x.IsDisabled = true;
                        AlertsManager_AlertInstrumented(this, new EventArgs<Alert>(x));
                    });
                    _alertsWithNoInstrument.Clear();

                }
                else
                {
                    _alertsWithNoInstrument.ForEach(x => Logger.LogInfo("Alerts instrument refresh timer for " + x.Symbol));
                    // Asks the manager to load the missing instruments in one batch; the lookup
                    // below then reads each symbol back one at a time.
                    _alertsManager?.LoadInstrumentToCache(_alertsWithNoInstrument);

                    var alertsToRemove = new List<Alert>();
                    foreach (var alert in _alertsWithNoInstrument)
                    {
                        if (alert.InstrumentDefinition == null)
                        {
                            var instrument = _alertsManager.GetInstrument(alert.Symbol);
                            if (instrument != null)
                                alert.InstrumentDefinition = instrument;
                        }

                        if (alert.InstrumentDefinition != null)
                        {
                            Logger.LogInfo("Alerts found instrument from refresh timer for " + alert.InstrumentDefinition.Symbol);
                            AlertsManager_AlertInstrumented(this, new EventArgs<Alert>(alert));
                            alertsToRemove.Add(alert);
                        }
                    }

                    // Found alerts are removed only after the loop, because removing items from a
                    // list while enumerating it with foreach throws.
                    alertsToRemove.ForEach(x => _alertsWithNoInstrument.Remove(x));
                }
            }
        }

        private void SetGridStyle()
        {
            gridAlerts.BeginInit();
            gridAlerts.SetGridStyle();
            // Sorts rows by the first column, which is Symbol.
            gridAlerts.SortedColumns.Add(gridAlerts.Columns[0]);
            foreach (Column column in gridAlerts.Columns)
            {
                column.Tag = false;
            }
            gridAlerts.Columns["LastTrade"].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            gridAlerts.Columns["Value"].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            gridAlerts.EndInit();
            // Runs after EndInit so the width sums read the column settings just applied.
            ExtendColumn();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_alertsManager != null)
                {
                    _alertsManager.AlertInstrumented -= AlertsManager_AlertInstrumented;
                    _alertsManager.RemovingAlert -= AlertsManager_RemovingAlert;
                }
            }

            // This cleanup runs whether or not disposing is true: it detaches from every alert
            // still shown and clears the map.
            if (_alertToRowMap != null)
            {
                foreach (Alert alert in _alertToRowMap.Keys)
                {
                    UnsubscribeAlertEvents(alert);
                }
                _alertToRowMap.Clear();
            }
            // Clearing the manager reference makes a later refresh timer tick stop itself instead
            // of using the manager.
            _alertsManager = null;
            base.Dispose(disposing);
        }

        #region IL2DotNetLauncherPlugin Members
        public string DataID
        {
            get
            {
                // A new GUID is built on every read, so two reads of DataID never return the same
                // value.
                return Guid.NewGuid().ToString();
            }
        }

        public PluginParameters PluginParam
        {
            // The value assigned is discarded.
            set { }
        }

        public event EventHandler PluginClosed;

        Point IL2DotNetLauncherPlugin.Location => base.Location;

        public bool RestoreLocationAfterShutdown => true;

        public bool RestoreSizeAfterShutdown => true;

        public bool RepositionAllowed => false;
        #endregion

        #region IL2PluginConfig Members

        /// <summary>
        /// Gets or sets the unique ID that the object should use to identify its configuration settings.
        /// </summary>
        public string UniqueID
        {
            // Returns the fixed GUID set on the field unless a caller has assigned another ID.
            get
            {
                return _windowID;
            }
            set
            {
                _windowID = value;
            }
        }

        /// <summary>
        /// Gets an object that is used to load/save configuration information for the class
        /// using the CALRIRIX Local Configuration Repository.
        /// </summary>
        public IL2LocalConfigRepositoryPluginHandle ConfigurationOptions
        {
            get
            {
                return _plugin_config_options;
            }
        }

        #endregion

        #region Alert Event Handlers
        private void AlertsManager_AlertInstrumented(object sender, EventArgs<Alert> e)
        {
            var alert = e.Value;

            // The duplicate check runs before the thread check, so a duplicate raised on a worker
            // thread is logged there and never marshalled.
            if (_alertToRowMap.ContainsKey(alert))
            {
                Logger.Log(LogLevel.Error,
                    "AlertsManager_AlertInstrumented - Attempted to add duplicate alert: " + alert.Symbol + " " +
                    alert.Comment);
                return;
            }

            // Off the UI thread the same handler is re-raised on the UI thread and this call
            // returns, so the grid is only changed on the UI thread.
            if (InvokeRequired)
            {
                EventHelper.FireEventOnUI(AlertsManager_AlertInstrumented, this, alert);
                return;
            }

            var initial_culture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentCulture = initial_culture;
            Thread.CurrentThread.CurrentUICulture = initial_culture;

            DataRow row = null;

            try
            {
                row = gridAlerts.DataRows.AddNew();

                // A disabled alert has no instrument to read, so its row is grey with "UNKNOWN" as
                // the name and zero for both prices; its Condition cell and format are left unset.
                if (alert.IsDisabled)
                {
                    row.BackColor = SystemColors.ControlDark;
                    row.Cells["Symbol"].Value = alert.Symbol;
                    row.Cells["Name"].Value = "UNKNOWN";
                    row.Cells["Field"].Value = alert.Field.ToString();
                    row.Cells["Value"].Value = 0d;
                    row.Cells["LastTrade"].Value = 0d;
                    row.Cells["Comments"].Value = alert.Comment;
                }
                else 
                {
                    var instrumentOTC = alert.InstrumentDefinition as InstrumentDefinitionOTC;
                    // The scale factor comes from the instrument when it is an OTC definition and
                    // from the alert's price data otherwise; for example, a trigger of 1.2345 with
                    // a factor of 100 shows as 123.45.
                    var otcScaleFactor = instrumentOTC?.ScaleFactor ?? alert.Prices.ScaleFactor;
                    row.Cells["Symbol"].Value = alert.InstrumentDefinition.DisplaySymbol;
                    row.Cells["Name"].Value = alert.InstrumentDefinition.ShortName;
                    row.Cells["Field"].Value = alert.Field.ToString();
                    row.Cells["Value"].Value = alert.TriggerValue.ToDecimal() * otcScaleFactor;
                    row.Cells["LastTrade"].Value = alert.FieldValue.ToDecimal() * otcScaleFactor;
                    row.Cells["Comments"].Value = alert.Comment;

                    // Both price cells share one format, built from the current field value by the
                    // instrument's PriceFormatSpecifier with 10 passed as its second argument.
                    row.Cells["Value"].FormatSpecifier = row.Cells["LastTrade"].FormatSpecifier =
                        alert.InstrumentDefinition.PriceFormatSpecifier(alert.FieldValue, 10);

                    // A condition outside these four cases leaves the Condition cell empty.
                    switch (alert.Condition)
                    {
                        case AlertCondition.LargerThan:
                            row.Cells["Condition"].Value = ">";
                            break;
                        case AlertCondition.LargerThanOrEqual:
                            row.Cells["Condition"].Value = ">=";
                            break;
                        case AlertCondition.SmallerThan:
                            row.Cells["Condition"].Value = "<";
                            break;
                        case AlertCondition.SmallerThanOrEqual:
                            row.Cells["Condition"].Value = "<=";
                            break;
                    }

                    // A non-empty ErrorDescription is what HighlightTimer_Tick uses to flash the
                    // row, so an alert already triggered at load starts flashing at once.
                    if (alert.Trigger)
                        row.ErrorDescription = _translator.GetWord("Alerts_Triggered");
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, "Error loading alert details into UI", ex);
                // On failure the new row is cancelled and the method returns before the map entry
                // and event subscriptions, so the alert has no row and no handlers.
                row?.CancelEdit();
                return;
            }

            // The row is committed, tagged and mapped before the alert's events are subscribed, so
            // every handler below can find it in the map.
            row.EndEdit();
            row.Tag = alert;
            _alertToRowMap.Add(alert, row);

            alert.PricesUpdated += Alert_PricesUpdated;
            alert.Triggered += Alert_Triggered;
            alert.Reset += Alert_Reset;
        }

        private void Alert_PricesUpdated(object sender, EventArgs<Alert> e)
        {
            var alert = e.Value;

            if (InvokeRequired)
            {
                EventHelper.FireEventOnUI(Alert_PricesUpdated, this, alert);
                return;
            }

            var initial_culture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentCulture = initial_culture;
            Thread.CurrentThread.CurrentUICulture = initial_culture;

            // Price updates for alerts with no row, such as removed or failed ones, are dropped.
            if (_alertToRowMap.ContainsKey(alert))
            {
                var instrumentOTC = alert.InstrumentDefinition as InstrumentDefinitionOTC;
                var otcScaleFactor = instrumentOTC?.ScaleFactor ?? alert.Prices.ScaleFactor;

                // The same scale factor as when the row was built is applied to both price cells.
                _alertToRowMap[alert].Cells["LastTrade"].Value = alert.FieldValue.ToDecimal() * otcScaleFactor;
                _alertToRowMap[alert].Cells["Value"].Value = alert.TriggerValue.ToDecimal() * otcScaleFactor;
            }
        }

        private void AlertsManager_RemovingAlert(Alert alert, CancelEventArgs e)
        {
            // A removal already cancelled by another subscriber leaves the row in place.
            if (e.Cancel)
                return;

            if(InvokeRequired)
            {
                // Unlike the other handlers, this one queues itself on the UI thread with
                // BeginInvoke and returns at once, so the grid row is removed on a later pass of
                // the message loop.
                BeginInvoke(new TwoParamsDelegate<Alert, CancelEventArgs>(AlertsManager_RemovingAlert), alert, e);
                return;
            }

            DataRow row;
            if (_alertToRowMap.TryGetValue(alert, out row))
            {
                // The row, the map entry and the alert subscriptions are removed together, so no
                // handler later updates a row that is gone.
                row.Remove();
                _alertToRowMap.Remove(alert);

                UnsubscribeAlertEvents(alert);
            }
        }

        private void UnsubscribeAlertEvents(Alert alert)
        {
            if (alert != null)
            {
                alert.PricesUpdated -= Alert_PricesUpdated;
                alert.Triggered -= Alert_Triggered;
                alert.Reset -= Alert_Reset;
            }
        }
        #endregion

        #region UI Event Handlers
        private void AlertsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When a host is subscribed to PluginClosed the close is cancelled and each host
            // handler is started asynchronously, with the handler as the state object; the manager
            // is left untouched in that case.
            if (PluginClosed != null)
            {
                e.Cancel = true;
                foreach (EventHandler handler in PluginClosed.GetInvocationList())
                {
                    handler.BeginInvoke(sender, e, null, handler);
                }
            }
            else if (_alertsManager != null)
            {
                // With no host subscribed, the form detaches from the manager and saves it before
                // closing.
                _alertsManager.AlertInstrumented -= AlertsManager_AlertInstrumented;
                _alertsManager.RemovingAlert -= AlertsManager_RemovingAlert;
                _alertsManager.Save();
            }
        }

        private void CellRow_DoubleClick(object sender, EventArgs e)
        {
            var cell = sender as DataCell;
            if (cell == null)
                return;

            EditAlert(cell.ParentRow);
        }

        private void EditAlert(Row row)
        {
            var alert = row.Tag as Alert;
            if (alert == null)
                return;

            // Only alerts still held in the manager's list are opened; a row whose alert has left
            // the list does nothing.
            var index = _alertsManager.Alerts.IndexOf(alert);
            if (index < 0)
                return;

            // Opens the editor component and passes the alert's ID wrapped in an ID element.
            L2Application.CreateComponent("ALERT_EDITNEW", "<ID>" + alert.ID + "</ID>");
        }

        private void _contextMenu_Opening(object sender, CancelEventArgs e)
        {
            // Every item starts disabled so that opening the menu over empty space or a header
            // leaves nothing enabled.
            miReset.Enabled = miDelete.Enabled = miEdit.Enabled = false;
            _contextMenu.EnableOrDisableL2Items(false);

            var clientPosition = gridAlerts.PointToClient(MousePosition);
            var element = gridAlerts.GetVisualGridElementAtPoint(clientPosition);
            var cell = element as DataCell;
            if (cell == null)
                return;

            // Right-clicking a row outside the selection replaces the selection with that row, so
            // Delete and Reset act on the row under the mouse.
            if (!cell.ParentRow.IsSelected)
            {
                gridAlerts.SelectedRows.Clear();
                cell.ParentRow.IsSelected = true;
            }

            // Symbols is cleared before the check below, so an untagged row or an alert with no
            // instrument gives the shared items no symbol.
            _contextMenu.Symbols.Clear();

            var alertInfo = cell.ParentRow.Tag as Alert;
            if (alertInfo == null)
                return;

            if (alertInfo.InstrumentDefinition != null)
            {
                _contextMenu.Symbols.Add(alertInfo.InstrumentDefinition.Symbol);
            }

            miReset.Enabled = miDelete.Enabled = miEdit.Enabled = true;
            _contextMenu.EnableOrDisableL2Items(true);
        }

        /// <summary>
        /// Handles the ItemClicked event of the context menu
        /// </summary>
        private void _contextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The cell is found at the menu's top-left corner in grid coordinates, which lies over
            // the clicked row when the menu opened at the click point.
            var clientPosition = gridAlerts.PointToClient(_contextMenu.Bounds.Location);
            var element = gridAlerts.GetVisualGridElementAtPoint(clientPosition);
            var cell = element as DataCell;
            if (cell == null)
                return;

            // Each action is queued with BeginInvoke, so it runs after this handler returns; Edit
            // uses the row under the menu while Delete and Reset use the whole selection.
            if (e.ClickedItem == miEdit)
                BeginInvoke(new SingleParamDelegate<CellRow>(EditAlert), cell.ParentRow);
            else if (e.ClickedItem == miDelete)
                BeginInvoke(new MethodInvoker(DeleteSelectedAlerts));
            else if (e.ClickedItem == miReset)
                BeginInvoke(new MethodInvoker(ResetSelectedAlerts));
        }

        private void ResetSelectedAlerts()
        {
            foreach (DataRow row in gridAlerts.SelectedRows)
            {
                var alert = row.Tag as Alert;
                // Setting Trigger to false on each selected alert is expected to raise its Reset
                // event, whose handler stops the row flashing.
                if (alert != null)
                    alert.Trigger = false;
            }
        }

        private void DeleteSelectedAlerts()
        {
            // Nothing is deleted unless the user answers Yes.
            var button_clicked = MessageBox.Show(_translator.GetWord("Alerts_DeleteWarning"), "CALRIRIX Dealer", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (button_clicked != DialogResult.Yes)
                return;

            // The selection is copied first, then each tagged alert is removed from the manager,
            // which raises RemovingAlert and deletes its row. Untagged or kept rows are skipped.
            foreach (var row in new List<Row>(gridAlerts.SelectedRows))
            {
                var alert = row.Tag as Alert;
                if (alert != null)
                    _alertsManager.Alerts.Remove(alert);
            }
        }

        /// <summary>
        /// Marks the alert's row so the highlight timer starts flashing it; alerts with no row are
        /// ignored.
        /// </summary>
        private void Alert_Triggered(object sender, EventArgs<Alert> e)
        {
            var alert = e.Value;
            if (InvokeRequired)
            {
                EventHelper.FireEventOnUI(Alert_Triggered, this, alert);
                return;
            }

            DataRow row;
            if (!_alertToRowMap.TryGetValue(alert, out row))
                return;

            row.ErrorDescription = _translator.GetWord("Alerts_Triggered");
        }

        private void Alert_Reset(object sender, EventArgs<Alert> e)
        {
            var alert = e.Value;
            if (InvokeRequired)
            {
                EventHelper.FireEventOnUI(Alert_Reset, this, alert);
                return;
            }

            DataRow row;
            if (!_alertToRowMap.TryGetValue(alert, out row))
                return;

            // Clearing ErrorDescription takes the row out of the flashing set, and the colour
            // resets undo a red phase that may be showing.
            row.ResetErrorDescription();
            row.ResetBackColor();
            row.ResetForeColor();
        }

        private void HighlightTimer_Tick(object sender, EventArgs e)
        {
            foreach (DataRow row in gridAlerts.DataRows)
            {
                // Only rows with a non-empty ErrorDescription flash; at the 500 ms interval each
                // one spends half a second red and half a second in default colours.
                if (row.ErrorDescription.Length == 0)
                    continue;

                if (_highlightState)
                {
                    row.BackColor = Color.Red;
                    row.ForeColor = Color.White;
                }
                else
                {
                    row.ResetBackColor();
                    row.ResetForeColor();
                }
            }
            
            // The state flips once per tick, after all rows are updated, so every flashing row
            // changes colour together.
            _highlightState = !_highlightState;
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            if (gridAlerts.SelectedRows.Count > 0)
            {
                // Only the first selected row is opened, even when several are selected.
                EditAlert((Row)gridAlerts.SelectedRows[0]);
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // Opens the same editor component as Edit but with an empty parameter, which gives it
            // no alert ID.
            L2Application.CreateComponent("ALERT_EDITNEW", "");
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedAlerts();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void gridAlerts_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                DeleteSelectedAlerts();
        }
        #endregion

        private void panelAlerts_Resize(object sender, EventArgs e)
        {
            ExtendColumn();
        }

        private void ExtendColumn()
        {
            // Comments takes whatever width the other visible columns leave. Example: a display
            // width of 595 gives 591, and with a Symbol width of 60 the other columns (60, 150,
            // 70, 73, 37, 70) leave 131.
            var rightWidth = panelAlerts.DisplayRectangle.Width - 4; // 1-left, 1-right border gap + 1; 1-column gap 

            foreach (Column col in gridAlerts.Columns)
            {
                // Hidden columns are skipped, so hiding a column widens Comments by that column's
                // width.
                if (col != colComments && col.Visible)
                {
                    rightWidth -= col.Width;
                }
            }

            if (gridAlerts.RowSelectorPane.Visible)
            {
                rightWidth -= gridAlerts.RowSelectorPane.Width;
            }

            if (gridAlerts.FixedColumnSplitter.Visible)
            {
                rightWidth -= gridAlerts.FixedColumnSplitter.Width;
            }

            // Comments never gets narrower than its 30-pixel MinWidth, so a narrow panel makes the
            // grid wider than the panel instead.
            colComments.Width = rightWidth < colComments.MinWidth ? colComments.MinWidth : rightWidth;
        }
    }
}
