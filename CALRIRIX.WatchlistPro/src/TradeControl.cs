/*
 * A Windows Forms control that shows a basket of orders in a grid and lets the user send, cancel
 * or remove them. Rows come in through AddOrder. The send loops then pass each eligible row to
 * SendTrade, which places the order, records the row in a dictionary keyed by order id and
 * subscribes to that order's update event. Incoming updates look the row up again, refresh its
 * status and recompute the bottom button states. Each order state is reduced to NotSubmitted,
 * Active or Inactive; that summary drives the action button in every row, the context menu items
 * and the Send All and Cancel All buttons. The constructor builds and styles the grid, but the
 * context menu and translated texts exist only after Initialize has run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.OrderManager.Orders;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.CommonControls;
using CALRIRIX.DataGrid;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.VisualStyle.PreDefinedColours;
using CALRIRIX.WatchlistPro.Properties;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;

namespace CALRIRIX.WatchlistPro
{
    public class TradeControl : UserControl
    {
        /// <summary>
        /// Read only by PerformTranslations. It is stored after the grid is built, so translations
        /// have to wait for Initialize.
        /// </summary>
        readonly Translator _translator;

        /// <summary>
        /// Re-entrancy guard for ExtendColumn. Setting column widths can resize the grid, and the
        /// grid's Resize handler calls ExtendColumn again.
        /// </summary>
        bool m_bIgnoreEvents;
        /// <summary>
        /// Makes the body of Dispose run only once. It is set only when disposing is true.
        /// </summary>
        bool m_disposed;
        /// <summary>
        /// Shared stop flag. The cancel and remove actions set it; SendAll and SendSelected clear
        /// it on entry and check it before each row, so a cancel that runs during a send loop stops
        /// the rows that remain.
        /// </summary>
        bool m_abortSend;

        /// <summary>
        /// Its only effect here is Initialized, which is true once this holds a non-null value.
        /// </summary>
        string m_uniqueId;

        /// <summary>
        /// Maps an order id to its grid row. Entries are added only when an order is sent or
        /// cancelled through this control, and both helpers touch it while holding a Monitor lock
        /// on this instance.
        /// </summary>
        readonly Dictionary<string, OrderDataRow> m_orderDictionary = new Dictionary<string, OrderDataRow>();

        readonly ContextMenuStrip m_ContextMenu = new ContextMenuStrip();
        readonly ToolStripMenuItem miSendSelected = new ToolStripMenuItem();
        readonly ToolStripMenuItem miSendAll = new ToolStripMenuItem();
        readonly ToolStripMenuItem miDeleteSelected = new ToolStripMenuItem();
        readonly ToolStripMenuItem miDeleteAll = new ToolStripMenuItem();
        readonly ToolStripMenuItem miFontSize = new ToolStripMenuItem();
        readonly ToolStripMenuItem miFontSizeLargest = new ToolStripMenuItem();
        readonly ToolStripMenuItem miFontSizeLarge = new ToolStripMenuItem();
        readonly ToolStripMenuItem miFontSizeMedium = new ToolStripMenuItem();
        readonly ToolStripMenuItem miFontSizeNormal = new ToolStripMenuItem();
        readonly ToolStripSeparator miToolStripSeparator1 = new ToolStripSeparator();
        readonly ToolStripSeparator miToolStripSeparator2 = new ToolStripSeparator();

        /// <summary>
        /// The three action button labels. They are null until PerformTranslations fills them, and
        /// the appearance handlers read them for every painted action cell.
        /// </summary>
        string _txtRemoveOrder;
        string _txtCancelOrder;
        string _txtUnavailable;

        AccountManager _accountManager;

        L2GridControl tradeGridControl;
        /// <summary>
        /// Template for the grid's data rows. Its OrderData is null; rows added through AddOrder
        /// get their order from AssignOrder.
        /// </summary>
        OrderDataRow dataRowTemplate1;
        GroupByRow groupByRow1;
        ColumnManagerRow columnManagerRow1;
        Panel panelControls;
        Column columnSymbol;
        DataCell celldataRowTemplate1column1;
        Column columnQuantity;
        DataCell celldataRowTemplate1column11;
        Column columnPrice;
        DataCell celldataRowTemplate1column12;
        Column columnValid;
        DataCell celldataRowTemplate1column13;
        Column columnAccount;
        Column columnVenue;
        DataCell celldataRowTemplate1column131;
        Column columnSide;
        DataCell celldataRowTemplate1column14;
        DataCell celldataRowTemplate1column15;
        Column columnOrderID;
        DataCell celldataRowTemplate1column16;
        Column columnStatus;
        DataCell celldataRowTemplate1column17;
        Column columnDetails;
        DataCell celldataRowTemplate1column18;
        Column columnAction;
        DataCell celldataRowTemplate1column19;
        DataCell celldataRowTemplate1column20;
        DataCell celldataRowTemplate1column21;
        /// <summary>
        /// Enabled by UpdateButtonStates only while at least one row is Active. The designer starts
        /// it disabled.
        /// </summary>
        GraphicsButton CancelBasketButton;
        GraphicsButton buttonClose;
        /// <summary>
        /// Enabled by UpdateButtonStates only while at least one row is NotSubmitted. The designer
        /// leaves it enabled until the first update.
        /// </summary>
        GraphicsButton buttonSend;
        Column columnType;
        DataCell celldataRowTemplate1column110;
        L2ColumnManagerCell cellcolumnManagerRow1column1;
        L2ColumnManagerCell cellcolumnManagerRow1column11;
        L2ColumnManagerCell cellcolumnManagerRow1column12;
        L2ColumnManagerCell cellcolumnManagerRow1column13;
        L2ColumnManagerCell cellcolumnManagerRow1column131;
        L2ColumnManagerCell cellcolumnManagerRow1column14;
        L2ColumnManagerCell cellcolumnManagerRow1column16;
        L2ColumnManagerCell cellcolumnManagerRow1column17;
        L2ColumnManagerCell cellcolumnManagerRow1column18;
        L2ColumnManagerCell cellcolumnManagerRow1column19;
        L2ColumnManagerCell cellcolumnManagerRow1column20;
        L2ColumnManagerCell cellcolumnManagerRow1column21;
        L2ColumnManagerCell cellcolumnManagerRow1column110;

        /// <summary>
        /// Container disposed in Dispose.
        /// </summary>
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first, because SetGridStyle and ExtendColumn both use the
        /// columns it creates. The context menu and translations are deferred to Initialize.
        /// </summary>
        public TradeControl(Translator translator)
        {
            InitializeComponent();

            SetGridStyle();

            ExtendColumn();

            _translator = translator;
        }

        /// <summary>
        /// Must be called once after construction. Before it runs, the grid has no context menu and
        /// the action button labels are null.
        /// </summary>
        public void Initialize(string uniqueId)
        {
            m_uniqueId = uniqueId;

            CreateContextMenu();

            PerformTranslations();
        }

        /// <summary>
        /// All changes are wrapped in BeginInit/EndInit and Suspend/ResumeLayout so the grid
        /// applies them in one batch rather than relaying out after each property.
        /// </summary>
        void SetGridStyle()
        {
            tradeGridControl.BeginInit();

            SuspendLayout();

            tradeGridControl.SetGridStyle();

            tradeGridControl.ForeColor = VisualStyle.PreDefinedColours.L2ScreenColours.L2ForeColor;
            tradeGridControl.AllowDrop = false;

            // Columns are looked up by the names passed to Column.Initialize in
            // InitializeComponent. Renaming a column there breaks every string lookup in this
            // file.
            tradeGridControl.Columns["columnValid"].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
            tradeGridControl.Columns["columnQuantity"].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;
            tradeGridControl.Columns["columnPrice"].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Right;

            //set default values (because there is no Designer for cells)
            var cancelButtonControl = new GraphicsButton
                                      {
                                          LabelColor = VisualStyle.PreDefinedColours.L2ScreenColours.L2ForeColor,
                                          LabelText = Resources.CANCEL_ORDER,
                                          MinimumSize = new Size(0, 0),
                                          Normal = Resources.TradeButton,
                                          Highlit = Resources.TradeButton,
                                          Depressed = Resources.TradeButton,
                                          Icon = Resources.iconCancelOrder,
                                          DrawFocusRectangle = false
                                      };

            // A second button instance serves as the viewer that paints every action cell not
            // being edited. The first serves as the live editor for the cell under interaction.
            var removeButtonControl = new GraphicsButton
                                      {
                                          LabelColor = VisualStyle.PreDefinedColours.L2ScreenColours.L2ForeColor,
                                          LabelText = Resources.CANCEL_ORDER,
                                          MinimumSize = new Size(0, 0),
                                          Normal = Resources.TradeButton,
                                          Highlit = Resources.TradeButton,
                                          Depressed = Resources.TradeButton,
                                          Icon = Resources.iconCancelOrder,
                                          DrawFocusRectangle = false
                                      };

            // One viewer manager is shared by every column; columnAction replaces it just below
            // with its button viewer.
            var valueListManager = new L2CellViewerManager();

            foreach (Column col in tradeGridControl.Columns)
            {
                col.CellViewerManager = valueListManager;
            }
            
            // columnAction is the only column made editable. Without this, its editor button would
            // never activate and clicks would not reach ActionButton_Click.
            tradeGridControl.Columns["columnAction"].ReadOnly = false;
            // The editor button is bound to the cell through its Tag property.
            tradeGridControl.Columns["columnAction"].CellEditorManager = new CellEditorManager
                                                                         (
                                                                             cancelButtonControl,
                                                                             "Tag",
                                                                             true,
                                                                             true
                                                                         );

            tradeGridControl.Columns["columnAction"].CellViewerManager = new CellViewerManager
                                                                         (
                                                                             removeButtonControl,
                                                                             "Tag"
                                                                         );

            // The viewer and the editor get the same appearance logic, so a row's painted button
            // matches the live one. The Activating and Deactivating handlers attach and detach the
            // click handler.
            tradeGridControl.Columns["columnAction"].CellViewerManager.SettingControlAppearance += ActionButtonsCellViewer_SettingControlAppearance;
            tradeGridControl.Columns["columnAction"].CellEditorManager.SettingControlAppearance += ActionButtonsCellEditor_SettingControlAppearance;
            tradeGridControl.Columns["columnAction"].CellEditorManager.ActivatingControl += ActionButtonsCellEditor_ActivatingControl;
            tradeGridControl.Columns["columnAction"].CellEditorManager.DeactivatingControl += ActionButtonsCellEditor_DeactivatingControl;

            tradeGridControl.Columns["columnAction"].BackColor = VisualStyle.PreDefinedColours.L2ScreenColours.L2BackColor;

            tradeGridControl.Columns["columnOrderID"].Tag = true;
            tradeGridControl.Columns["columnStatus"].Tag = true;
            tradeGridControl.Columns["columnDetails"].Tag = true;

            //hide row selector/resize area
            tradeGridControl.RowSelectorPane.AllowRowResize = false;

            // Resumed in reverse order of the suspend calls made above.
            ResumeLayout();

            tradeGridControl.EndInit();
        }

        /// <summary>
        /// True after Initialize has received a non-null id. Initialize(null) leaves it false.
        /// </summary>
        public bool Initialized { get { return (m_uniqueId != null); } }

        public AccountManager AccountManager
        {
            get
            {
                return _accountManager;
            }

            set
            {
                _accountManager = value;
            }
        }

        /// <summary>
        /// Builds the menu items, hooks the menu events, and attaches the menu to the grid as the
        /// last step. It is called from Initialize.
        /// </summary>
        void CreateContextMenu()
        {
            // Top-level entries in display order. The font size entries are added under miFontSize
            // further down.
            m_ContextMenu.Items.AddRange
            (
                new ToolStripItem[]
                {
                    miDeleteSelected,
                    miToolStripSeparator1,
                    miSendSelected,
                    miSendAll,
                    miToolStripSeparator2,
                    miFontSize
                }
            );

            // 
            // contextMenu
            // 
            m_ContextMenu.Name = "m_ContextMenu";
            m_ContextMenu.Size = new Size(155, 402);
            m_ContextMenu.Opening += ContextMenu_Opening;
            m_ContextMenu.ItemClicked += ContextMenu_ItemClicked;
            // 
            // miSendSelected
            // 
            miSendSelected.Image = Resources.iconSendSelection;
            miSendSelected.ImageScaling = ToolStripItemImageScaling.None;
            miSendSelected.ImageTransparentColor = Color.White;
            miSendSelected.Name = "miSendSelected";
            miSendSelected.Size = new Size(154, 22);
            miSendSelected.Text = "&Send Selection";
            // 
            // miSendAll
            // 
            miSendAll.Image = Resources.iconSendAll;
            miSendAll.ImageScaling = ToolStripItemImageScaling.None;
            miSendAll.ImageTransparentColor = Color.White;
            miSendAll.Name = "miSendAll";
            miSendAll.Size = new Size(154, 22);
            miSendAll.Text = "Send &All";
            // 
            // miDeleteAll
            // 
            miDeleteAll.Image = Resources.iconDeleteSelection;
            miDeleteAll.ImageScaling = ToolStripItemImageScaling.None;
            miDeleteAll.ImageTransparentColor = Color.White;
            miDeleteAll.Name = "miDeleteAll";
            miDeleteAll.Size = new Size(154, 22);
            miDeleteAll.Text = "&Delete All";
            // 
            // miDeleteSelected
            // 
            miDeleteSelected.Image = Resources.iconDeleteSelection;
            miDeleteSelected.ImageScaling = ToolStripItemImageScaling.None;
            miDeleteSelected.ImageTransparentColor = Color.White;
            miDeleteSelected.Name = "miDeleteSelected";
            miDeleteSelected.Size = new Size(154, 22);
            miDeleteSelected.Text = "&Remove/Cancel Selection";
            // 
            // miToolStripSeparator1
            // 
            miToolStripSeparator1.Name = "miToolStripSeparator1";
            miToolStripSeparator1.Size = new Size(151, 6);
            // 
            // miToolStripSeparator2
            // 
            miToolStripSeparator2.Name = "miToolStripSeparator2";
            miToolStripSeparator2.Size = new Size(151, 6);
            // 
            // miFontSize
            // 
            miFontSize.Name = "miFontSize";
            miFontSize.Size = new Size(154, 22);
            miFontSize.Text = "Dele&te Selected";
            // 
            // miFontSizeLargest
            // 
            miFontSizeLargest.Name = "miFontSizeLargest";
            miFontSizeLargest.Size = new Size(110, 22);
            // Each font size entry carries its point size as invariant-culture text in Tag, which
            // miFontSize_DropDownItemClicked parses; for example, "8.25" becomes 8.25f.
            miFontSizeLargest.Tag = "16";
            miFontSizeLargest.Text = "L&argest";
            // 
            // miFontSizeLarge
            // 
            miFontSizeLarge.Name = "miFontSizeLarge";
            miFontSizeLarge.Size = new Size(110, 22);
            miFontSizeLarge.Tag = "12";
            miFontSizeLarge.Text = "&Large";
            // 
            // miFontSizeMedium
            // 
            miFontSizeMedium.Name = "miFontSizeMedium";
            miFontSizeMedium.Size = new Size(110, 22);
            miFontSizeMedium.Tag = "10";
            miFontSizeMedium.Text = "&Medium";
            // 
            // miFontSizeNormal
            // 
            miFontSizeNormal.Name = "miFontSizeNormal";
            miFontSizeNormal.Size = new Size(110, 22);
            miFontSizeNormal.Tag = "8.25";
            miFontSizeNormal.Text = "&Normal";

            miFontSize.DropDownItems.AddRange
            (
                new ToolStripItem[]
                {
                    miFontSizeLargest,
                    miFontSizeLarge,
                    miFontSizeMedium,
                    miFontSizeNormal
                }
            );

            miFontSize.Name = "miFontSize";
            miFontSize.Size = new Size(154, 22);
            miFontSize.Text = "&Font size";
            // Clicks on the size entries arrive here, not at the menu's ItemClicked, because they
            // belong to miFontSize's drop-down.
            miFontSize.DropDownItemClicked += miFontSize_DropDownItemClicked;

            tradeGridControl.ContextMenuStrip = m_ContextMenu;
        }

        /// <summary>
        /// Right-clicking a row that is not selected makes it the only selected row, so the menu
        /// acts on the row under the mouse. Right-clicking inside an existing selection keeps the
        /// whole selection.
        /// </summary>
        void ContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DesignMode) return;

            //get coodinates
            var p = tradeGridControl.PointToClient(MousePosition);
            var elem = tradeGridControl.GetVisualGridElementAtPoint(p);

            var cell = elem as DataCell;

            if (cell != null)
            {
                if (!cell.ParentRow.IsSelected)
                {
                    tradeGridControl.SelectedRows.Clear();
                    cell.ParentRow.IsSelected = true;
                }
                // A cell whose AccessibleName is "ActionButtons" is not made current. Every other
                // cell under the mouse becomes the current cell.
                if (cell.AccessibleName != "ActionButtons")
                {
                    tradeGridControl.CurrentCell = cell;
                }
            }

            // Menu items are enabled from the selection as it stands after the adjustment above.
            miDeleteSelected.Enabled = CanCancelSelection();
            miSendSelected.Enabled = CanSendSelection();
        }

        /// <summary>
        /// The menu is hidden before the action runs, so it does not stay open while orders are
        /// processed. Clicks on the font size parent, or any other item, fall through to the
        /// return.
        /// </summary>
        void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (DesignMode) return;

            if (e.ClickedItem == miDeleteSelected)
            {
                m_ContextMenu.Visible = false;
                CancelSelected();
            }
            else if (e.ClickedItem == miSendSelected)
            {
                m_ContextMenu.Visible = false;
                SendSelected();
            }
            else if (e.ClickedItem == miSendAll)
            {
                m_ContextMenu.Visible = false;
                SendAll();
            }
            else
                return;
        }

        /// <summary>
        /// Parses the clicked entry's Tag as a float in the invariant culture; for example, "12"
        /// gives 12f. A Tag that cannot be parsed leaves the font unchanged.
        /// </summary>
        void miFontSize_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            float f;

            if (float.TryParse(e.ClickedItem.Tag.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                FontSize = f;
        }

        /// <summary>
        /// Reads and sets the grid font in points. Setting it also rescales the column widths and
        /// the action button labels.
        /// </summary>
        public float FontSize
        {
            get
            {
                return tradeGridControl.Font.SizeInPoints;
            }
            set
            {
                // The old size must be captured before the font is replaced, because the scale
                // factor compares the two sizes.
                var oldSize = tradeGridControl.Font.SizeInPoints;

                tradeGridControl.Font = new Font(tradeGridControl.Font.FontFamily, value);

                // Both the editor template and the viewer button get the grid's new font, so the
                // action column's labels follow the size change.
                var actionButtonEditrolControl = tradeGridControl.Columns["columnAction"].CellEditorManager.TemplateControl as GraphicsButton;
                if (actionButtonEditrolControl != null)
                    actionButtonEditrolControl.LabelFont = tradeGridControl.Font;
                var actionButtonViewerControl = tradeGridControl.Columns["columnAction"].CellViewerManager.Control as GraphicsButton;
                if (actionButtonViewerControl != null)
                    actionButtonViewerControl.LabelFont = tradeGridControl.Font;

                // Widths scale with the square root of the size ratio, so they grow more slowly
                // than the text. Going from 8.25 to 16 gives a ratio of about 1.94 and a scale of
                // about 1.39, so a 70-pixel column becomes 97 pixels.
                double scale = Math.Sqrt(value / oldSize);

                double newWidth;

                foreach (Column col in tradeGridControl.Columns)
                {
                    newWidth = scale * col.Width;

                    // A column whose MinWidth and MaxWidth are equal, and not -1, has both bounds
                    // moved together, so it keeps a fixed width at the new size.
                    if (col.MinWidth == col.MaxWidth && col.MinWidth != -1)

                    {
                        col.MinWidth = col.MaxWidth = (int)newWidth;
                    }
                    else
                    {
                        // A width that would fall below the minimum leaves the column as it is.
                        // For example, shrinking from 8.25 to 16's inverse scale of about 0.72
                        // turns columnVenue's 50 into 36, below its minimum of 50, so it stays at
                        // 50.
                        if (newWidth < col.MinWidth)
                        {
                            continue;
                        }
                        else if (newWidth > col.MaxWidth && col.MaxWidth != -1)
                        {
                            // The maximum is raised first so that assigning the larger width is
                            // not limited by the old bound. A MaxWidth of -1 is left alone.
                            col.MaxWidth = (int)newWidth;
                        }
                    }

                    col.Width = (int)newWidth;
                }

                // The grid rebuilds its row selector images after the font change.
                tradeGridControl.UpdateRowSelectorPaneImageList();
            }
        }

        /// <summary>
        /// Unsubscribes from the update event of every order in the dictionary, so those orders no
        /// longer hold delegates into this control once it is disposed. Components are disposed
        /// after that.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed) return;

            if (disposing)
            {
                foreach (var row in m_orderDictionary.Values)
                {
                    if (row.OrderData != null)
                        row.OrderData.BaseOrderUpdateEvent -= order_BaseOrderUpdateEvent;
                }

                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }

                m_disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The Delete key removes only rows that were never submitted; it never cancels an active
        /// order.
        /// </summary>
        void TradeControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete) RemoveSelected();
        }

        // ---
        void OnSendAll(object sender, EventArgs e)
        {
            SendAll();
        }

        // ---
        void OnCancelAll(object sender, EventArgs e)
        {
            // Setting the flag stops a SendAll or SendSelected loop before its next row.
            m_abortSend = true;

            StatusSummary orderSummaryStatus;

            // Only Active rows are cancelled. NotSubmitted rows stay in the grid, unlike
            // CancelSelected.
            foreach (OrderDataRow row in tradeGridControl.DataRows)
            {
                orderSummaryStatus = GetSummaryStatus(row.OrderData.GetStatusFromOrder()); 

                //cancel all active orders
                if (orderSummaryStatus == StatusSummary.Active)
                {
                    SendTradeCancel(row);
                }
            }

            UpdateButtonStates();
        }

        // ---
        void OnExit(object sender, EventArgs e)
        {
            // Close is posted with BeginInvoke, so the form closes after this click handler has
            // returned rather than while it is still running.
            BeginInvoke(new MethodInvoker(ParentForm.Close));
        }

        // --------------
        // Send functions
        // --------------

        // ---
        void CancelSelected()
        {
            // Stops any send loop in progress before the selected rows are handled.
            m_abortSend = true;

            StatusSummary orderSummaryStatus;

            // The selection is copied first because RemoveRow changes SelectedRows, and changing
            // it while enumerating it directly would break the loop. Each Row is cast to
            // OrderDataRow.
            foreach (OrderDataRow row in new List<Row>(tradeGridControl.SelectedRows))
            {
                // Active rows get a cancel request, NotSubmitted rows are removed outright, and
                // Inactive rows are skipped.
                orderSummaryStatus = GetSummaryStatus(row.OrderData.GetStatusFromOrder()); 

                //cancel active orders & remove non-submitted ones
                if (orderSummaryStatus == StatusSummary.Active)
                {
                    SendTradeCancel(row);
                }
                else
                    if (orderSummaryStatus == StatusSummary.NotSubmitted)
                    {
                        RemoveRow(row);
                    }
            }
        }

        // ---
        void RemoveSelected()
        {
            m_abortSend = true;

            StatusSummary orderSummaryStatus;

            // Copied to a list for the same reason as in CancelSelected: removal alters the
            // selection while it is being walked.
            foreach (OrderDataRow row in new List<Row>(tradeGridControl.SelectedRows))
            {
                orderSummaryStatus = GetSummaryStatus(row.OrderData.GetStatusFromOrder()); 

                //remove non-submitted only (handled separately)
                if (orderSummaryStatus == StatusSummary.NotSubmitted)
                    RemoveRow(row);
            }
        }

        // ---
        bool CanCancelSelection()
        {
            // Returns true at the first selected row that is Active or NotSubmitted. An empty
            // selection, or one with only Inactive rows, gives false.
            StatusSummary orderSummaryStatus;

            foreach (OrderDataRow row in tradeGridControl.SelectedRows)
            {
                orderSummaryStatus = GetSummaryStatus(row.OrderData.GetStatusFromOrder()); 

                if (orderSummaryStatus == StatusSummary.Active || orderSummaryStatus == StatusSummary.NotSubmitted)
                {
                    return true;
                }
            }

            return false;
        }

        // ---
        bool CanSendSelection()
        {
            // Returns true at the first selected NotSubmitted row; otherwise false.
            StatusSummary orderSummaryStatus;

            foreach (OrderDataRow row in tradeGridControl.SelectedRows)
            {
                orderSummaryStatus = GetSummaryStatus(row.OrderData.GetStatusFromOrder()); 

                if (orderSummaryStatus == StatusSummary.NotSubmitted) return true;
            }

            return false;
        }

        // ---
        void SendAll()
        {
            // Cleared before the loop, so an abort from an earlier cancel does not block this
            // send. Any cancel during the loop sets it again.
            m_abortSend = false;

            foreach (OrderDataRow row in tradeGridControl.DataRows)
            {
                if (m_abortSend)
                    return;
                
                // Sends only rows whose OrderStatus text is "0" and whose SendOrder flag is set.
                if (row.OrderStatus == "0" && row.SendOrder)
                    SendTrade(row);
            }
        }

        // ---
        void SendSelected()
        {
            // Works like SendAll but over the current selection only, and tests only the
            // OrderStatus text, not SendOrder.
            m_abortSend = false;

            foreach (OrderDataRow row in tradeGridControl.SelectedRows)
            {
                if (m_abortSend)
                    return;

                if (row.OrderStatus == "0")
                    SendTrade(row);
            }
        }

        // ---
        void tradeGridControl_Resize(object sender, EventArgs e)
        {
            // Keeps the Details column filling the remaining width whenever the grid changes size.
            ExtendColumn();
        }

        /// <summary>
        /// Grows or shrinks the parent so the grid shows every row, without extending past the
        /// bottom of the screen's working area. For example, with a parent of 296, a grid display
        /// height of 250 (leaving 46 for other elements), 5 rows of 18 pixels, a working area of
        /// 1040 and a parent Top of 100, the height becomes min(940, 136) = 136. The control must
        /// have a parent.
        /// </summary>
        public void SizeControlToContent()
        {
            this.SuspendLayout();
            int heightOtherElems = Parent.Height - tradeGridControl.DisplayRectangle.Height;
            int numRows = tradeGridControl.DataRows.Count;
            int dataRowHeight = tradeGridControl.DataRowTemplate.Height;

            Parent.Height = Math.Min(Screen.GetWorkingArea(DisplayRectangle).Height - Parent.Top, heightOtherElems + dataRowHeight * numRows);
            this.ResumeLayout();
        }

        /// <summary>
        /// Applies the column's fitted width only if it fits within MaxWidth; otherwise the width
        /// is unchanged. With columnValid's maximum of 150, a fitted width of 120 is applied and
        /// 180 is ignored.
        /// </summary>
        public static void SetColumnWidth(Column col)
        {
            if (col.GetFittedWidth() <= col.MaxWidth)
                col.Width = col.GetFittedWidth();
        }

        void ExtendColumn()
        {
            // Returns at once on a nested call caused by its own width changes.
            if (m_bIgnoreEvents)
                return;

            m_bIgnoreEvents = true;

            try
            {
                // Valid and Type are fitted to their content first, because the width left over
                // for Details depends on them.
                SetColumnWidth(columnValid);
                SetColumnWidth(columnType);

                // Starts from the parent's display width less 4. With a 733-pixel parent and the
                // designer widths of the other visible columns summing to 695, this leaves 34
                // before the row selector and splitter are subtracted.
                int newWidth = tradeGridControl.Parent.DisplayRectangle.Width - 4;

                foreach (Column col in tradeGridControl.Columns)
                {
                    if (col != columnDetails && col.Visible)
                    {
                        newWidth -= col.Width;
                    }
                }

                if (tradeGridControl.RowSelectorPane.Visible)
                {
                    newWidth -= tradeGridControl.RowSelectorPane.Width;
                }

                if (tradeGridControl.FixedColumnSplitter.Visible)
                {
                    newWidth -= tradeGridControl.FixedColumnSplitter.Width;
                }

                // Details is never narrower than its MinWidth. When space runs short, the columns
                // overflow the grid instead.
                if (newWidth < columnDetails.MinWidth)
                {
                    columnDetails.Width = columnDetails.MinWidth;
                }
                else
                {
                    columnDetails.Width = newWidth;
                }
            }
            finally
            {
                // Cleared in finally so that an exception while sizing does not leave ExtendColumn
                // permanently disabled.
                m_bIgnoreEvents = false;
            }
        }

        /// <summary>
        /// adds an L2Order_Fix to the Grid tradeControl
        /// </summary>
        /// <param name="order">L2Order_Fix order obj</param>
        public bool AddOrder(L2Order_Fix order)
        {
            try
            {
                // A new data row is created and filled from the order. EndEdit commits it into the
                // grid.
                OrderDataRow row = tradeGridControl.DataRows.AddNew() as OrderDataRow;

                if (row != null)
                {
                    // The row is not put in the dictionary here; update tracking starts only when
                    // the row is sent or cancelled.
                    row.AssignOrder(order);
                    row.EndEdit();
                }

                // Valid and Type are refitted because the new row may hold longer text.
                SetColumnWidth(columnValid);
                SetColumnWidth(columnType);

                // Returns true whenever no exception was thrown, including when the new row is not
                // an OrderDataRow. Any exception is logged and gives false.
                return true; // a row has been created
            }
            catch (Exception ex)
            {
                Logger.LogError("Error adding row to grid", ex);
            }

            return false; // no row has been created
        }

        /// <summary>
        /// Runs for each painted action cell. NotSubmitted rows with SendOrder show an enabled
        /// remove button, and NotSubmitted rows without it show a disabled unavailable button.
        /// Active rows show an enabled cancel button, and all other states show a disabled
        /// unavailable button.
        /// </summary>
        void ActionButtonsCellViewer_SettingControlAppearance(object sender, CellViewerEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null) return;

            var dataRow = e.Cell.ParentRow as OrderDataRow;

            switch (GetSummaryStatus(dataRow.OrderData.GetStatusFromOrder()))
            {
                case StatusSummary.NotSubmitted:
                    if (dataRow.SendOrder)
                    {
                        button.Enabled = true;
                        button.Icon = Resources.iconDelete;
                        button.LabelText = _txtRemoveOrder;
                    }
                    else
                    {
                        button.Enabled = false;
                        button.Icon = null;
                        button.LabelText = _txtUnavailable;
                    }
                    break;
                case StatusSummary.Active:
                    button.Enabled = true;
                    button.Icon = Resources.iconCancelOrder;
                    button.LabelText = _txtCancelOrder;
                    break;
                default:
                    button.Enabled = false;
                    button.Icon = null;
                    button.LabelText = _txtUnavailable;
                    break;
            }
        }

        /// <summary>
        /// The same mapping as the viewer handler, applied to the live editor button, so the button
        /// the user clicks looks and behaves like the painted one.
        /// </summary>
        void ActionButtonsCellEditor_SettingControlAppearance(object sender, CellEditorEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null) return;

            var dataRow = e.Cell.ParentRow as OrderDataRow;

            switch (GetSummaryStatus(dataRow.OrderData.GetStatusFromOrder()))
            {
                case StatusSummary.NotSubmitted:
                    if (dataRow.SendOrder)
                    {
                        button.Enabled = true;
                        button.Icon = Resources.iconDelete;
                        button.LabelText = _txtRemoveOrder;
                    }
                    else
                    {
                        button.Enabled = false;
                        button.Icon = null;
                        button.LabelText = _txtUnavailable;
                    }
                    break;
                case StatusSummary.Active:
                    button.Enabled = true;
                    button.Icon = Resources.iconCancelOrder;
                    button.LabelText = _txtCancelOrder;
                    break;
                default:
                    button.Enabled = false;
                    button.Icon = null;
                    button.LabelText = _txtUnavailable;
                    break;
            }
        }

        void ActionButtonsCellEditor_ActivatingControl(object sender, CellEditorEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null) return;

            // Row selection is switched off while the button is live, so clicking it does not
            // change the selected rows. It is restored on deactivation.
            tradeGridControl.SelectionMode = SelectionMode.None;
            // Attached on activation and removed on deactivation. Because one template control
            // serves every row, this keeps exactly one Click handler on it.
            button.Click += ActionButton_Click;
        }

        void ActionButtonsCellEditor_DeactivatingControl(object sender, CellEditorEventArgs e)
        {
            var button = e.Control as GraphicsButton;
            if (button == null) return;

            button.Click -= ActionButton_Click;
            // Returns the grid to multi-row extended selection after the button is released.
            tradeGridControl.SelectionMode = SelectionMode.MultiExtended;
        }

        /// <summary>
        /// The target row is found from the mouse position, not from the sender, because one editor
        /// button is shared by all rows. NotSubmitted rows are removed, Active rows get a cancel
        /// request, and other states do nothing.
        /// </summary>
        void ActionButton_Click(object sender, EventArgs e)
        {
            //get coodinates
            Point p = tradeGridControl.PointToClient(MousePosition);
            var elem = tradeGridControl.GetVisualGridElementAtPoint(p);
            var cell = elem as DataCell;

            if (cell == null) return;

            var dataRow = cell.ParentRow as OrderDataRow;
            if (dataRow == null) return;

            switch (GetSummaryStatus(dataRow.OrderData.GetStatusFromOrder()))
            {
                case StatusSummary.NotSubmitted:
                    RemoveRow(dataRow);
                    break;
                case StatusSummary.Active:
                    SendTradeCancel(dataRow);
                    break;
            }
        }
    
        /// <summary>
        /// RemoveRow takes the row out of the grid.
        /// </summary>
        static void RemoveRow(OrderDataRow row)
        {
            // Takes the row out of the grid.
            row.Remove();
        }

        /// <summary>
        /// Three-way grouping of order states that decides which actions each row allows.
        /// </summary>
        enum StatusSummary
        {
            NotSubmitted,
            Active,
            Inactive
        }

        /// <summary>
        /// OrderQueued maps to NotSubmitted. OrderSent, OrderAcknowledged and OrderPendingCancel
        /// map to Active. Every other state maps to Inactive.
        /// </summary>
        static StatusSummary GetSummaryStatus(EOrderState status)
        {
            StatusSummary ret;

            switch (status)
            {
                case EOrderState.OrderQueued:
                    ret = StatusSummary.NotSubmitted;
                    break;
                case EOrderState.OrderSent:
                case EOrderState.OrderAcknowledged:
                case EOrderState.OrderPendingCancel:
                    ret = StatusSummary.Active;
                    break;
                default:
                    ret = StatusSummary.Inactive;
                    break;
            }

            return ret;
        }

        void SendTrade(OrderDataRow orderRow)
        {
            L2Order_Fix order = orderRow.OrderData;

            // The order type literal is set to "*" before placing.
            order.Type.OrderTypeLiteral = "*";

            // The order is placed with a null order id argument.
            order.PlaceOrderWithOptionalOrderId(null);

            // The row is registered under the OrderID it reports after placing. That key has to
            // match the DealID seen in later updates, or those updates will not find the row.
            AddOrderToDictionary(orderRow.OrderID, orderRow);
            orderRow.ShowOrderStatus();

            UpdateButtonStates();
        }

        void SendTradeCancel(OrderDataRow orderRow)
        {
            // These three states are exactly the Active summary, so only active orders receive a
            // delete request.
            if (orderRow.OrderData.GetStatusFromOrder() == EOrderState.OrderSent ||
                orderRow.OrderData.GetStatusFromOrder() == EOrderState.OrderAcknowledged ||
                orderRow.OrderData.GetStatusFromOrder() == EOrderState.OrderPendingCancel)
            {
                orderRow.OrderData.DeleteOrder();

                // The row is registered in case it is not already tracked; if the id is present,
                // this does nothing, so the row never subscribes twice.
                AddOrderToDictionary(orderRow.OrderID, orderRow);
                orderRow.ShowOrderStatus();
            }

            // Runs even when no cancel was sent, so the buttons always reflect the current rows.
            UpdateButtonStates();
        }

        void UpdateButtonStates()
        {
            //if there is atleast one order active in the list then this button is enabled.
            //if all orders are canceled or rejected then button is gray'd out
            bool hasActive = false;
            //if there is atleast one order inactive in the list then this button is enabled.
            //if all orders are sent (or atleast one order is active) then button is gray'd out
            bool hasInActive = false;

            StatusSummary orderSummaryStatus;

            // Scans every row and stops early once both an Active and a NotSubmitted row have been
            // found.
            foreach (OrderDataRow row in tradeGridControl.DataRows)
            {
                orderSummaryStatus = GetSummaryStatus(row.OrderData.GetStatusFromOrder());

                if (orderSummaryStatus == StatusSummary.Active)
                    hasActive = true;
                else
                    if (orderSummaryStatus == StatusSummary.NotSubmitted)
                        hasInActive = true;

                if (hasActive && hasInActive)
                {
                    break;
                }
            }
            // The button changes are posted with BeginInvoke, so they run later on the thread that
            // owns the control's handle; the handle must already exist.
            BeginInvoke(new MethodInvoker(
                        () =>
                        {
                            CancelBasketButton.Enabled = hasActive;
                            buttonSend.Enabled = hasInActive;
                        }));
        }

        void AddOrderToDictionary(string orderID, OrderDataRow orderRow)
        {
            // lockTaken is set only if Monitor.Enter succeeds, so the finally releases the lock
            // only when it was actually acquired.
            bool lockTaken = false;
            Dictionary<string, OrderDataRow> dic = m_orderDictionary;

            try
            {
                Monitor.Enter(dic, ref lockTaken);
                // Duplicate ids are ignored, so each tracked row is stored and subscribed once. A
                // null id makes ContainsKey throw, and the finally still releases the lock.
                if (!m_orderDictionary.ContainsKey(orderID))
                {
                    m_orderDictionary.Add(orderID, orderRow);
                    //new order added, subscribe to its update event
                    orderRow.OrderData.BaseOrderUpdateEvent += order_BaseOrderUpdateEvent;
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(dic);
            }
        }

        void order_BaseOrderUpdateEvent(L2Order param)
        {
            //update signaled on some field on some order in the order dump. Update UI
            if (param.BaseOrder == null)
                return;

            if (!(param.BaseOrder is BaseOrder))
                return;

            var bo = (BaseOrder)param.BaseOrder;

            OrderDataRow orderRow;

            // The row is looked up by the update's DealID, so only orders sent or cancelled from
            // this control refresh a row.
            if (FindOrderInDictionary(bo.DealID, out orderRow))
            {
                orderRow.ShowOrderStatus();
                UpdateButtonStates();
            }
        }

        /// <summary>
        /// Returns false when the id is not present, leaving orderRow null; the early return still
        /// runs the finally and releases the lock.
        /// </summary>
        bool FindOrderInDictionary(string orderId, out OrderDataRow orderRow)
        {
            bool lockTaken = false;

            Dictionary<string, OrderDataRow> dic = m_orderDictionary;

            try
            {
                Monitor.Enter(dic, ref lockTaken);
                if (!m_orderDictionary.TryGetValue(orderId, out orderRow))
                    return false;
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(dic);
            }

            return true;
        }
        
        /// <summary>
        /// Replaces the designer's column titles, button labels and menu texts with the
        /// translator's words.
        /// </summary>
        void PerformTranslations()
        {
            columnSymbol.Title = _translator.GetWord("Symbol");
            columnQuantity.Title = _translator.GetWord("WLP_ColumnQuantity");
            columnPrice.Title = _translator.GetWord("WLP_ColumnPriceLevel");
            columnValid.Title = _translator.GetWord("WLP_Valid");
            columnSide.Title = _translator.GetWord("WLP_Side");
            columnOrderID.Title = _translator.GetWord("Order ID");
            columnStatus.Title = _translator.GetWord("Status");
            columnDetails.Title = _translator.GetWord("Details");
            columnType.Title = _translator.GetWord("Type");
            CancelBasketButton.LabelText = _translator.GetWord("WLP_CancelAll");
            buttonClose.LabelText = _translator.GetWord("MenuItem_Exit");
            buttonSend.LabelText = _translator.GetWord("WLP_SendAll");
            miSendSelected.Text = _translator.GetWord("WLP_miSendSelected");
            miSendAll.Text = _translator.GetWord("WLP_miSendAll");
            miDeleteAll.Text = _translator.GetWord("WLP_miDeleteAll");
            miDeleteSelected.Text = _translator.GetWord("WLP_miDeleteSelected");
            miFontSizeLargest.Text = _translator.GetWord("WLP_miFontSizeLargest");
            miFontSizeLarge.Text = _translator.GetWord("WLP_miFontSizeLarge");
            miFontSizeMedium.Text = _translator.GetWord("WLP_miFontSizeMedium");
            miFontSizeNormal.Text = _translator.GetWord("WLP_miFontSizeNormal");
            miFontSize.Text = _translator.GetWord("WLP_miFontSize");

            // The three action labels fall back to the built-in resource strings when the
            // translator returns null for their keys.
            _txtRemoveOrder = _translator.GetWord("WLP_btnREMOVE_ORDER") ?? Resources.REMOVE_ORDER;
            _txtCancelOrder = _translator.GetWord("WLP_btnCANCEL_ORDER") ?? Resources.CANCEL_ORDER;
            _txtUnavailable = _translator.GetWord("WLP_btnUNAVAILABLE") ?? Resources.UNAVAILABLE;
        }

        /// <summary>
        /// Builds the columns, row template, header rows and bottom buttons. The names passed to
        /// Initialize are the keys that SetGridStyle, FontSize and the template cells use to find
        /// each column. The grid, row template and header row are built between BeginInit and
        /// EndInit, so their settings take effect together.
        /// </summary>
        void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(TradeControl));
            tradeGridControl = new L2GridControl();
            columnSymbol = new Column();
            columnQuantity = new Column();
            columnPrice = new Column();
            columnValid = new Column();
            columnAccount = new Column();
            columnVenue = new Column();
            columnSide = new Column();
            columnOrderID = new Column();
            columnStatus = new Column();
            columnDetails = new Column();
            columnAction = new Column();
            columnType = new Column();
            dataRowTemplate1 = new OrderDataRow();
            celldataRowTemplate1column1 = new DataCell();
            celldataRowTemplate1column11 = new DataCell();
            celldataRowTemplate1column12 = new DataCell();
            celldataRowTemplate1column13 = new DataCell();
            celldataRowTemplate1column131 = new DataCell();
            celldataRowTemplate1column14 = new DataCell();
            celldataRowTemplate1column16 = new DataCell();
            celldataRowTemplate1column17 = new DataCell();
            celldataRowTemplate1column18 = new DataCell();
            celldataRowTemplate1column19 = new DataCell();
            celldataRowTemplate1column20 = new DataCell();
            celldataRowTemplate1column21 = new DataCell();
            celldataRowTemplate1column110 = new DataCell();
            groupByRow1 = new GroupByRow();
            columnManagerRow1 = new ColumnManagerRow();
            cellcolumnManagerRow1column1 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column11 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column12 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column13 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column131 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column14 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column16 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column17 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column18 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column19 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column20 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column21 = new L2ColumnManagerCell();
            cellcolumnManagerRow1column110 = new L2ColumnManagerCell();
            celldataRowTemplate1column15 = new DataCell();
            panelControls = new Panel();
            CancelBasketButton = new GraphicsButton();
            buttonClose = new GraphicsButton();
            buttonSend = new GraphicsButton();
            ((System.ComponentModel.ISupportInitialize)tradeGridControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dataRowTemplate1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)columnManagerRow1).BeginInit();
            panelControls.SuspendLayout();
            SuspendLayout();
            // 
            // tradeGridControl
            // 
            tradeGridControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tradeGridControl.BackColor = Color.Black;
            tradeGridControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tradeGridControl.Columns.Add(columnSymbol);
            tradeGridControl.Columns.Add(columnVenue);
            tradeGridControl.Columns.Add(columnQuantity);
            tradeGridControl.Columns.Add(columnPrice);
            tradeGridControl.Columns.Add(columnValid);
            tradeGridControl.Columns.Add(columnSide);
            tradeGridControl.Columns.Add(columnAccount);
            tradeGridControl.Columns.Add(columnOrderID);
            tradeGridControl.Columns.Add(columnStatus);
            tradeGridControl.Columns.Add(columnDetails);
            tradeGridControl.Columns.Add(columnAction);
            tradeGridControl.Columns.Add(columnType);
            tradeGridControl.DataRowTemplate = dataRowTemplate1;
            tradeGridControl.FixedColumnSplitter.AllowRepositioning = false;
            tradeGridControl.FixedColumnSplitter.BackColor = Color.Black;
            tradeGridControl.FixedColumnSplitter.ForeColor = Color.Gray;
            tradeGridControl.FixedColumnSplitter.ReadOnly = true;
            tradeGridControl.FixedHeaderRows.Add(groupByRow1);
            tradeGridControl.FixedHeaderRows.Add(columnManagerRow1);
            tradeGridControl.ForeColor = Color.White;
            tradeGridControl.Location = new Point(1, 1);
            tradeGridControl.Name = "tradeGridControl";
            tradeGridControl.Size = new Size(731, 254);
            tradeGridControl.TabIndex = 0;
            tradeGridControl.Resize += tradeGridControl_Resize;
            tradeGridControl.KeyDown += TradeControl_KeyDown;
            // 
            // columnSymbol
            // 
            columnSymbol.Fixed = true;
            columnSymbol.MaxWidth = 300;
            columnSymbol.MinWidth = 10;
            columnSymbol.SortDirection = SortDirection.None;
            columnSymbol.Title = "Symbol";
            columnSymbol.VisibleIndex = 0;
            columnSymbol.Width = 65;
            columnSymbol.Initialize("columnSymbol", typeof(string));
            // 
            // columnVenue
            // 
            columnVenue.Fixed = true;
            columnVenue.MaxWidth = 80;
            columnVenue.MinWidth = 50;
            columnVenue.ReadOnly = true;
            columnVenue.SortDirection = SortDirection.None;
            columnVenue.Title = "Venue";
            columnVenue.VisibleIndex = 1;
            columnVenue.Width = 50;
            columnVenue.Initialize("columnVenue", typeof(string));
            // 
            // columnQuantity
            // 
            columnQuantity.Fixed = true;
            columnQuantity.MaxWidth = 85;
            columnQuantity.MinWidth = 30;
            columnQuantity.ReadOnly = true;
            columnQuantity.SortDirection = SortDirection.None;
            columnQuantity.Title = "Quantity";
            columnQuantity.VisibleIndex = 2;
            columnQuantity.Width = 70;
            columnQuantity.Initialize("columnQuantity", typeof(string));
            // 
            // columnPrice
            // 
            columnPrice.Fixed = true;
            columnPrice.MaxWidth = 85;
            columnPrice.MinWidth = 30;
            columnPrice.ReadOnly = true;
            columnPrice.SortDirection = SortDirection.None;
            columnPrice.Title = "Price Level";
            columnPrice.VisibleIndex = 3;
            columnPrice.Width = 70;
            columnPrice.Initialize("columnPrice", typeof(double));
            // 
            // columnValid
            // 
            columnValid.Fixed = true;
            columnValid.MaxWidth = 150;
            columnValid.MinWidth = 50;
            columnValid.ReadOnly = true;
            columnValid.SortDirection = SortDirection.None;
            columnValid.Title = "Valid";
            columnValid.VisibleIndex = 4;
            columnValid.Width = 50;
            columnValid.Initialize("columnValid", typeof(string));
            // 
            // columnAccount
            // 
            columnAccount.Fixed = true;
            columnAccount.MaxWidth = 80;
            columnAccount.MinWidth = 50;
            columnAccount.ReadOnly = true;
            columnAccount.SortDirection = SortDirection.None;
            columnAccount.Title = "Account";
            columnAccount.VisibleIndex = 6;
            columnAccount.Width = 50;
            columnAccount.Initialize("columnAccount", typeof(string));
            // 
            // columnSide
            // 
            columnSide.Fixed = true;
            columnSide.MaxWidth = 65;
            columnSide.MinWidth = 45;
            columnSide.ReadOnly = true;
            columnSide.SortDirection = SortDirection.None;
            columnSide.Title = "Side";
            columnSide.VerticalAlignment = VerticalAlignment.Center;
            columnSide.VisibleIndex = 5;
            columnSide.Width = 45;
            columnSide.Initialize("columnSide", typeof(string));
            // 
            // columnOrderID
            // 
            columnOrderID.ReadOnly = true;
            columnOrderID.SortDirection = SortDirection.None;
            columnOrderID.Title = "Order ID";
            columnOrderID.VisibleIndex = 7;
            columnOrderID.Width = 70;
            columnOrderID.Initialize("columnOrderID", typeof(string));
            // 
            // columnStatus
            // 
            columnStatus.ReadOnly = true;
            columnStatus.SortDirection = SortDirection.None;
            columnStatus.Title = "Status";
            columnStatus.VerticalAlignment = VerticalAlignment.Center;
            columnStatus.VisibleIndex = 8;
            columnStatus.Width = 95;
            columnStatus.Initialize("columnStatus", typeof(string));
            // 
            // columnDetails
            // 
            columnDetails.ReadOnly = true;
            columnDetails.SortDirection = SortDirection.None;
            columnDetails.Title = "Details";
            columnDetails.VisibleIndex = 9;
            columnDetails.Width = 50;
            columnDetails.Initialize("columnDetails", typeof(string));
            // 
            // columnAction
            // 
            columnAction.Fixed = true;
            columnAction.MaxWidth = 90;
            columnAction.MinWidth = 70;
            columnAction.SortDirection = SortDirection.None;
            columnAction.Title = "";
            columnAction.VisibleIndex = 6;
            columnAction.Width = 70;
            columnAction.Initialize("columnAction", typeof(string));
            // 
            // columnType
            // 
            columnType.Fixed = true;
            columnType.MaxWidth = 150;
            columnType.MinWidth = 60;
            columnType.ReadOnly = true;
            columnType.SortDirection = SortDirection.None;
            columnType.Title = "Type";
            columnType.VisibleIndex = 3;
            columnType.Width = 60;
            columnType.Initialize("columnType", typeof(string));
            // 
            // dataRowTemplate1
            // 
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column1);
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column11);
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column12);
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column13);
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column14);
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column16);
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column17);
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column18);
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column19);
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column20);
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column21);
            dataRowTemplate1.Cells.Add(celldataRowTemplate1column110);
            dataRowTemplate1.ForeColor = Color.Black;
            dataRowTemplate1.OrderData = null;
            dataRowTemplate1.ReadOnly = true;
            celldataRowTemplate1column1.ForeColor = Color.White;
            celldataRowTemplate1column1.Initialize("columnSymbol");
            celldataRowTemplate1column11.ForeColor = Color.White;
            celldataRowTemplate1column11.Initialize("columnQuantity");
            celldataRowTemplate1column12.ForeColor = Color.White;
            celldataRowTemplate1column12.Initialize("columnPrice");
            celldataRowTemplate1column13.ForeColor = Color.White;
            celldataRowTemplate1column13.Initialize("columnValid");
            celldataRowTemplate1column14.ForeColor = Color.White;
            celldataRowTemplate1column14.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
            celldataRowTemplate1column14.Initialize("columnSide");
            celldataRowTemplate1column16.Initialize("columnOrderID");
            celldataRowTemplate1column17.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
            celldataRowTemplate1column17.Initialize("columnStatus");
            celldataRowTemplate1column18.Initialize("columnDetails");
            celldataRowTemplate1column19.Initialize("columnAction");
            celldataRowTemplate1column110.ForeColor = SystemColors.Window;
            celldataRowTemplate1column110.Initialize("columnType");
            celldataRowTemplate1column20.ForeColor = SystemColors.Window;
            celldataRowTemplate1column20.Initialize("columnAccount");
            celldataRowTemplate1column21.ForeColor = SystemColors.Window;
            celldataRowTemplate1column21.Initialize("columnVenue");
            // 
            // groupByRow1
            // 
            groupByRow1.Visible = false;
            // 
            // columnManagerRow1
            // 
            columnManagerRow1.BackColor = Color.Black;
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column1);
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column11);
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column12);
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column13);
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column14);
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column16);
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column17);
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column18);
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column19);
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column20);
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column21);
            columnManagerRow1.Cells.Add(cellcolumnManagerRow1column110);
            columnManagerRow1.ForeColor = Color.Black;
            cellcolumnManagerRow1column1.Initialize("columnSymbol");
            cellcolumnManagerRow1column11.Initialize("columnQuantity");
            cellcolumnManagerRow1column12.Initialize("columnPrice");
            cellcolumnManagerRow1column13.Initialize("columnValid");
            cellcolumnManagerRow1column14.Initialize("columnSide");
            cellcolumnManagerRow1column16.Initialize("columnOrderID");
            cellcolumnManagerRow1column17.Initialize("columnStatus");
            cellcolumnManagerRow1column18.Initialize("columnDetails");
            cellcolumnManagerRow1column19.Initialize("columnAction");
            cellcolumnManagerRow1column20.Initialize("columnAccount");
            cellcolumnManagerRow1column21.Initialize("columnVenue");
            cellcolumnManagerRow1column110.Initialize("columnType");
            // 
            // panelControls
            // 
            panelControls.BackColor = Color.Black;
            panelControls.Controls.Add(CancelBasketButton);
            panelControls.Controls.Add(buttonClose);
            panelControls.Controls.Add(buttonSend);
            panelControls.Dock = DockStyle.Bottom;
            panelControls.Location = new Point(0, 256);
            panelControls.Name = "panelControls";
            panelControls.Size = new Size(733, 40);
            panelControls.TabIndex = 1;
            // 
            // CancelBasketButton
            // 
            CancelBasketButton.AllowKeyboard = true;
            CancelBasketButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            CancelBasketButton.Depressed = Resources.CancelButton_Down;
            CancelBasketButton.DialogResult = DialogResult.None;
            CancelBasketButton.DrawDropDownArrow = false;
            CancelBasketButton.DrawFocusRectangle = true;
            CancelBasketButton.Enabled = false;
            CancelBasketButton.Highlit = Resources.CancelButtonUp_Lit;
            CancelBasketButton.Icon = (Icon)resources.GetObject("CancelBasketButton.Icon");
            CancelBasketButton.LabelColor = Color.White;
            CancelBasketButton.LabelFont = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            CancelBasketButton.LabelText = "Cancel All";
            CancelBasketButton.Location = new Point(519, 9);
            CancelBasketButton.MinimumSize = new Size(63, 22);
            CancelBasketButton.Name = "CancelBasketButton";
            CancelBasketButton.Normal = Resources.CancelButtonUp_Unlit;
            CancelBasketButton.Size = new Size(98, 22);
            CancelBasketButton.TabIndex = 9;
            CancelBasketButton.Click += OnCancelAll;
            // 
            // buttonClose
            // 
            buttonClose.AllowKeyboard = true;
            buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonClose.Depressed = Resources.CancelButton_Down;
            buttonClose.DialogResult = DialogResult.None;
            buttonClose.DrawDropDownArrow = false;
            buttonClose.DrawFocusRectangle = true;
            buttonClose.Highlit = Resources.CancelButtonUp_Lit;
            buttonClose.Icon = (Icon)resources.GetObject("buttonClose.Icon");
            buttonClose.LabelColor = Color.White;
            buttonClose.LabelFont = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            buttonClose.LabelText = "Exit";
            buttonClose.Location = new Point(623, 9);
            buttonClose.MinimumSize = new Size(63, 22);
            buttonClose.Name = "buttonClose";
            buttonClose.Normal = Resources.CancelButtonUp_Unlit;
            buttonClose.Size = new Size(98, 22);
            buttonClose.TabIndex = 8;
            buttonClose.Click += OnExit;
            // 
            // buttonSend
            // 
            buttonSend.AllowKeyboard = true;
            buttonSend.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonSend.Depressed = Resources.CancelButton_Down;
            buttonSend.DialogResult = DialogResult.None;
            buttonSend.DrawDropDownArrow = false;
            buttonSend.DrawFocusRectangle = true;
            buttonSend.Highlit = Resources.CancelButtonUp_Lit;
            buttonSend.Icon = (Icon)resources.GetObject("buttonSend.Icon");
            buttonSend.LabelColor = Color.White;
            buttonSend.LabelFont = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            buttonSend.LabelText = "Send All";
            buttonSend.Location = new Point(423, 9);
            buttonSend.MinimumSize = new Size(59, 22);
            buttonSend.Name = "buttonSend";
            buttonSend.Normal = Resources.CancelButtonUp_Unlit;
            buttonSend.Size = new Size(90, 22);
            buttonSend.TabIndex = 7;
            buttonSend.Click += OnSendAll;
            // 
            // TradeControl
            // 
            AutoScaleDimensions = new SizeF(6F, 14F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            Controls.Add(panelControls);
            Controls.Add(tradeGridControl);
            Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "TradeControl";
            Size = new Size(733, 296);
            ((System.ComponentModel.ISupportInitialize)tradeGridControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)dataRowTemplate1).EndInit();
            ((System.ComponentModel.ISupportInitialize)columnManagerRow1).EndInit();
            panelControls.ResumeLayout(false);
            panelControls.PerformLayout();
            ResumeLayout(false);
        }
    }
}
