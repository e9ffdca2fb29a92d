/*
 * Hosts instrument grids in WinForms panels built on a Syncfusion grouping grid.
 * RESTGridHostControl shows one bound list of ETDsRowObject rows. PopulateRows works out each
 * row's exchange permission and sets a shared flag that the cell-style, hover and column logic all
 * read while the grid paints. DetailsControl keeps one InstrumentGrid per upper-cased category
 * name and shows only the active one. Selecting another grid hides and empties the old one and
 * queues the new one to show. Symbol tree nodes are loaded by choosing the grid from the node's
 * root category and passing it the leaf entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.CommonControls;
using CALRIRIX.DictionaryViewer.Grids;
using CALRIRIX.DictionaryViewer.Utils;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.DictionaryViewer.Views
{
    /// <summary>
    /// Immutable bundle of a symbol, its exchange, a path and its instrument definition; each value
    /// is set once in the constructor and exposed read-only.
    /// </summary>
    internal class InstrumentForPathResponse
    {
        public InstrumentForPathResponse(string symbol, string exchange, string path, InstrumentDefinitionClass def)
        {
            Symbol = symbol;
            Exchange = exchange;
            Path = path;
            Def = def;
        }

        public string Symbol { get; }
        public string Exchange { get; }
        public string Path { get; }
        public InstrumentDefinitionClass Def { get; }
    }

    public class RESTGridHostControl : PanelWithBorder
    {
        /// <summary>
        /// The grid's data source; PopulateRows replaces its contents, so the grid reflects each
        /// change to this list.
        /// </summary>
        private readonly BindingList<ETDsRowObject> _boundList;
        private ToolTip _tooltip = new ToolTip();
        /// <summary>
        /// True when at least one row in the current list lacks exchange permission. It is
        /// recomputed on every PopulateRows and drives the grey row colouring, the IsPermissioned
        /// column's visibility and the subscribe tooltip.
        /// </summary>
        private bool IsExchangePublicButNotPermissioned { get; set; }

        private GridGroupingControl theGrid;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The grid must exist before InitializeGrid configures it and before the list is bound, so
        /// InitializeComponent runs first. The parent argument is not used in this constructor.
        /// </summary>
        public RESTGridHostControl(Control parent)
        {
            InitializeComponent();
            // The menu is created and owned here, so Dispose releases it with the control.
            var rightClickMenu = new EquitiesMenu();
            rightClickMenu.Initialize();
            ContextMenuStrip = rightClickMenu;
            if (ContextMenuStrip != null)
            {
                ContextMenuStrip.Opening += OnMenuOpening;
            }
            
            InitializeGrid();
            
            _boundList = new BindingList<ETDsRowObject>();
            theGrid.DataSource = _boundList;
        }

        /// <summary>
        /// Cancels the menu unless the grid's table has focus and a record is selected. Otherwise
        /// it makes the first selected symbol the only entry in the menu's Symbols list, even when
        /// several rows are selected.
        /// </summary>
        private void OnMenuOpening(object sender, CancelEventArgs e)
        {
            if (theGrid.TableControl == null || !theGrid.TableControl.Focused || theGrid.Table.SelectedRecords.Count == 0)
            {
                e.Cancel = true;
                return;
            }
            var ssymbol = theGrid.Table.SelectedRecords[0].Record.GetValue("Symbol").ToString();

            // record the selection in the is list of symbols on which the user has right clicked
            (ContextMenuStrip as EquitiesMenu).Symbols.Clear();
            (ContextMenuStrip as EquitiesMenu).Symbols.Add(ssymbol);
        }


        /// <summary>
        /// Replaces all rows in one batch. BeginUpdate and EndUpdate(true) wrap the clear and the
        /// adds so the grid is not redrawn for each added row. The flag is reset before the loop so
        /// it only reflects this list. For example, rows whose permissions come out true, false,
        /// true leave the flag true; an empty list leaves it false.
        /// </summary>
        public void PopulateRows(List<ETDsRowObject> gridRows)
        {
            theGrid.BeginUpdate();
            this._boundList.Clear();
            IsExchangePublicButNotPermissioned = false;
            IExchangeDefinitionService defService = ExchangeDefinitionService.Instance(false);
            foreach (var row in gridRows)
            {
                IExchangeDefinition exchange = defService.GetExchange(row.Exchange);
                // The permission is stored on the row itself, so later painting and hover handlers
                // read it without asking the exchange service again.
                row.HasExchangePermission = HasExchangePermission(exchange);

                // the flag records whether any instrument is on a public but non permissioned exchange
                IsExchangePublicButNotPermissioned |= !row.HasExchangePermission;
                _boundList.Add(row);
            }
            theGrid.EndUpdate(true);
        }

        /// <summary>
        /// An exchange in the public hierarchy is always permitted. Otherwise it needs visible
        /// instruments plus at least one of Tradable, PermissionLevel1 or PermissionLevel2. For
        /// example, PublicHierarchy false, VisibleInstruments true and only PermissionLevel2 true
        /// gives true; VisibleInstruments false gives false whatever the other three are.
        /// </summary>
        private bool HasExchangePermission(IExchangeDefinition exchange)
        {
            bool permission = exchange.PublicHierarchy ||
                (exchange.VisibleInstruments &&
                 (exchange.Tradable || exchange.PermissionLevel1 ||
                  exchange.PermissionLevel2));
            return permission;
        }

        /// <summary>
        /// Configures columns, look, behaviour, event handlers and default sort once. It is called
        /// from the constructor before the data source is set.
        /// </summary>
        private void InitializeGrid()
        {
            // Automatic column and relation generation is switched off, so only the columns
            // declared below appear, not every public property of ETDsRowObject.
            theGrid.TableDescriptor.ForceEmptyColumns = false;
            theGrid.TableDescriptor.ForceEmptyRelations = false;
            theGrid.TableDescriptor.ForceEmptyVisibleColumns = false;
            theGrid.AutoPopulateRelations = false;
            theGrid.Table.Engine.AutoPopulateRelations = false;
            theGrid.Table.Engine.AllowResolveBindingSource = false;
            theGrid.ShowNestedPropertiesFields = false;
            theGrid.BindToCurrencyManager = true;

            theGrid.Appearance.AlternateRecordFieldCell.Interior = new BrushInfo(Color.FromArgb(254, 249, 206));
            theGrid.TableOptions.AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.Multiple;

            GridColumnDescriptor symbolColumnDescriptor = new GridColumnDescriptor();
            symbolColumnDescriptor.AllowDropDownCell = false;
            symbolColumnDescriptor.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            symbolColumnDescriptor.MappingName = "Symbol";
            symbolColumnDescriptor.Name = "Symbol";
            symbolColumnDescriptor.Width = 100;

            GridColumnDescriptor nameColumnDescriptor = new GridColumnDescriptor();
            nameColumnDescriptor.AllowDropDownCell = false;
            nameColumnDescriptor.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            nameColumnDescriptor.MappingName = "Name";
            nameColumnDescriptor.Name = "Name";
            nameColumnDescriptor.Width = 200;

            GridColumnDescriptor isinColumnDescriptor = new GridColumnDescriptor();
            isinColumnDescriptor.AllowDropDownCell = false;
            isinColumnDescriptor.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            isinColumnDescriptor.MappingName = "ISIN";
            isinColumnDescriptor.Name = "ISIN";
            isinColumnDescriptor.Width = 120;

            GridColumnDescriptor currencyColumnDescriptor = new GridColumnDescriptor();
            currencyColumnDescriptor.AllowDropDownCell = false;
            currencyColumnDescriptor.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            currencyColumnDescriptor.MappingName = "Currency";
            currencyColumnDescriptor.Name = "Currency";
            currencyColumnDescriptor.Width = 110;

            // This column has no MappingName, so it shows no data of its own. Its cells are filled
            // with an icon in Grid_QueryCellStyleInfo, and that handler finds the column by the
            // name "IsPermissioned", so the two names must stay the same.
            GridColumnDescriptor permissionColumnDescriptor = new GridColumnDescriptor();
            permissionColumnDescriptor.AllowDropDownCell = false;
            permissionColumnDescriptor.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            permissionColumnDescriptor.Name = "IsPermissioned";
            permissionColumnDescriptor.HeaderText = "";
            permissionColumnDescriptor.Width = 20;

            GridColumnDescriptor expiryColumnDescriptor = new GridColumnDescriptor();
            expiryColumnDescriptor.AllowDropDownCell = false;
            expiryColumnDescriptor.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            expiryColumnDescriptor.MappingName = "ExpiryDate";
            expiryColumnDescriptor.Name = "ExpiryDate";
            expiryColumnDescriptor.Width = 100;

            theGrid.TableDescriptor.Columns.AddRange(new GridColumnDescriptor[]
                {
                    symbolColumnDescriptor, 
                    permissionColumnDescriptor,
                    nameColumnDescriptor,
                    isinColumnDescriptor,
                    currencyColumnDescriptor,
                    expiryColumnDescriptor
                });

            // The order here sets the display order, with IsPermissioned second. The style handler
            // puts it back at index 1 to keep this position.
            theGrid.TableDescriptor.VisibleColumns.AddRange(new GridVisibleColumnDescriptor[]
            {
                new GridVisibleColumnDescriptor("Symbol"),
                new GridVisibleColumnDescriptor("IsPermissioned"),
                new GridVisibleColumnDescriptor("Name"),
                new GridVisibleColumnDescriptor("ISIN"),
                new GridVisibleColumnDescriptor("Currency"),
                new GridVisibleColumnDescriptor("ExpiryDate"),
            });


            theGrid.BackColor = System.Drawing.Color.Black;
            theGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            theGrid.TableOptions.RecordRowHeight = 17;
            theGrid.TableOptions.GridVisualStyles = Syncfusion.Windows.Forms.GridVisualStyles.Office2007Blue;
            theGrid.ThemesEnabled = false;
            theGrid.TableOptions.GridLineBorder = new GridBorder(GridBorderStyle.Custom, Color.Gray, GridBorderWeight.Medium);
            // Every cell is static, so values display but cannot be edited in place; the Allow
            // flags below also block adding and removing records.
            theGrid.TableDescriptor.Appearance.AnyCell.CellType = GridCellTypeName.Static;


            theGrid.TopLevelGroupOptions.ShowCaption = false;
            theGrid.TableDescriptor.AllowEdit = false;
            theGrid.TableDescriptor.AllowNew = false;
            theGrid.TableDescriptor.AllowRemove = false;

            theGrid.TableDescriptor.TopLevelGroupOptions.ShowCaption = false;

            theGrid.TableDescriptor.Appearance.AlternateRecordFieldCell.Interior = new BrushInfo(Color.FromArgb(254, 249, 206));
            theGrid.TableDescriptor.Appearance.AnyRecordFieldCell.TextColor = Color.Black;
            theGrid.TableDescriptor.Appearance.AnyRecordFieldCell.Interior = new BrushInfo(Color.White);
            
            theGrid.TableDescriptor.Appearance.AnyHeaderCell.BackColor = Color.FromArgb(61, 61, 61);
            theGrid.TableDescriptor.Appearance.AnyHeaderCell.TextColor = Color.White;
            theGrid.TableDescriptor.Appearance.AnyHeaderCell.CellAppearance = GridCellAppearance.Flat;
            theGrid.TableDescriptor.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Center;
            theGrid.TableDescriptor.Appearance.AnyHeaderCell.HorizontalAlignment = GridHorizontalAlignment.Left;

            theGrid.TableDescriptor.Appearance.AnyHeaderCell.Font.Bold = true;
            theGrid.TableDescriptor.Appearance.AnyCell.Font.Facename = "Arial";
            theGrid.TableDescriptor.Appearance.AnyCell.Font.Size = (float)8.25;
            theGrid.TableDescriptor.Appearance.AnyCell.CellAppearance = Syncfusion.Windows.Forms.Grid.GridCellAppearance.Flat;
            theGrid.TableDescriptor.TableOptions.ShowRowHeader = false;

            theGrid.Appearance.AnyHeaderCell.BackColor = Color.White;
            theGrid.Appearance.AnyHeaderCell.TextColor = Color.White;
            theGrid.Appearance.AnyHeaderCell.CellAppearance = GridCellAppearance.Flat;

            theGrid.Appearance.AnyHeaderCell.Borders.Left = new GridBorder(GridBorderStyle.Custom, Color.Gray, GridBorderWeight.Thin);
            theGrid.Appearance.AnyHeaderCell.Borders.Right = new GridBorder(GridBorderStyle.Custom, Color.Gray, GridBorderWeight.Thin);
            theGrid.Appearance.AnyHeaderCell.Borders.Bottom = new GridBorder(GridBorderStyle.Custom, Color.Gray, GridBorderWeight.Thin);

            theGrid.Appearance.AnyCell.HorizontalAlignment = GridHorizontalAlignment.Center;
            theGrid.Appearance.AnyHeaderCell.HorizontalAlignment = GridHorizontalAlignment.Left;

            theGrid.Appearance.AnyHeaderCell.Font.Bold = true;
            theGrid.Appearance.AnyCell.Font.Facename = "Arial";
            theGrid.Appearance.AnyCell.Font.Size = (float)8.25;
            theGrid.TopLevelGroupOptions.ShowCaption = false;
            theGrid.TableOptions.ShowRowHeader = false;
            theGrid.TableOptions.ListBoxSelectionColorOptions = GridListBoxSelectionColorOptions.OnlyWhenGridNotFocused;
            theGrid.TableOptions.ListBoxSelectionCurrentCellOptions = GridListBoxSelectionCurrentCellOptions.HideCurrentCell;
            theGrid.TableOptions.ListBoxSelectionOutlineBorder = new GridBorder();
            theGrid.TableOptions.ListBoxSelectionRecursive = true;

            theGrid.Appearance.AnyCell.CellAppearance = GridCellAppearance.Flat;
            theGrid.TableDescriptor.Appearance.AnyHeaderCell.AutoSize = true;
            theGrid.TableOptions.ListBoxSelectionMode = SelectionMode.MultiExtended;
            // These handlers run for every cell the grid paints or hovers over and for each
            // double-click, and they rely on _boundList and the permission flag that PopulateRows
            // sets.
            theGrid.QueryCellStyleInfo += Grid_QueryCellStyleInfo;
            theGrid.TableControlCellMouseHoverEnter += Grid_TableControlCellMouseHoverEnter;
            theGrid.TableControlCellDoubleClick += TheGrid_TableControlCellDoubleClick;

            // Rows are kept in ascending expiry order with a custom date comparer instead of the
            // order in which PopulateRows added them.
            var expiryDateSort = new Syncfusion.Grouping.SortColumnDescriptor("ExpiryDate", ListSortDirection.Ascending);
            expiryDateSort.Comparer = new DateTimeSortComparer(true);
            theGrid.TableDescriptor.SortedColumns.Add(expiryDateSort);


        }

        /// <summary>
        /// Double-clicking opens the L2 screen for the first selected record's symbol. Nothing
        /// happens with no selection or with a null or empty symbol.
        /// </summary>
        private void TheGrid_TableControlCellDoubleClick(object sender, GridTableControlCellClickEventArgs e)
        {
            if (theGrid.Table.SelectedRecords.Count == 0)
                return;
            var ssymbol = theGrid.Table.SelectedRecords[0].Record.GetValue("Symbol")?.ToString();
            if (!string.IsNullOrEmpty(ssymbol))
                CommonCommands.ShowL2Screen(ssymbol);
        }

        /// <summary>
        /// Row height follows the font with 9 pixels of padding, truncated to an integer. For
        /// example, 8.25 gives 17, the height InitializeGrid sets, and 12 gives 21.
        /// </summary>
        public void SetFontSize(float fontSize)
        {
            theGrid.TableDescriptor.Appearance.AnyCell.Font.Size = fontSize;
            theGrid.Appearance.AnyCell.Font.Size = fontSize;
            theGrid.TableOptions.RecordRowHeight = (int)(fontSize + 9);
        }

        /// <summary>
        /// Maps a display row index to its bound row object. Headers, captions and other non-record
        /// elements give null, and the callers treat null as permissioned.
        /// </summary>
        private ETDsRowObject RowAt(int rowIndex)
        {
            return (theGrid.Table.DisplayElements[rowIndex] as GridRecordRow)?.GetData() as ETDsRowObject;
        }

        private void Grid_TableControlCellMouseHoverEnter(object sender, GridTableControlCellMouseEventArgs e)
        {
            // The tooltip only appears while the flag is set, on column index 2, over a row known
            // to lack permission. The ?? true makes non-record rows fall through to the else
            // branch, which deactivates it.
            if (IsExchangePublicButNotPermissioned && e.Inner.ColIndex == 2 && !(RowAt(e.Inner.RowIndex)?.HasExchangePermission ?? true))
            {
                // show tooltip to request subscription
                _tooltip.SetToolTip(theGrid.TableControl, "To view market data on this market please subscribe");
                _tooltip.Active = true;
            }
            else
                _tooltip.Active = false;
        }

        /// <summary>
        /// Called for each cell as it is drawn, so these style and column changes follow the data
        /// on every repaint instead of being set once.
        /// </summary>
        private void Grid_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            // When the flag is set, cells of rows without permission are greyed, and the IsPermissioned column is
            // put back at index 1, right after Symbol, if it has been hidden.
            if (IsExchangePublicButNotPermissioned)
            {
                if (!(RowAt(e.TableCellIdentity.RowIndex)?.HasExchangePermission ?? true))
                    e.Style.BackColor = Color.DarkGray;
                if (!theGrid.TableDescriptor.VisibleColumns.Contains("IsPermissioned"))
                {
                    // Re-inserting at index 1 puts the column back between Symbol and Name. The
                    // Contains check stops it being added twice.
                    theGrid.TableDescriptor.VisibleColumns.Insert(1, new GridVisibleColumnDescriptor("IsPermissioned"));
                }
            }

            // The raw DisplayElements entry is needed here, instead of RowAt, to tell header rows
            // from record rows.
            GridRecordRow record = theGrid.Table.DisplayElements[e.TableCellIdentity.RowIndex] as GridRecordRow;
            if (e.TableCellIdentity.Column != null && e.TableCellIdentity.Column.Name != null && 
                e.TableCellIdentity.Column.Name == "IsPermissioned" && record != null && !record.IsColumnHeader())
            {
                // A row without permission shows the centred icon in a disabled static cell. A
                // permissioned row has its image cleared, and the whole IsPermissioned column is
                // hidden when no row lacks permission.
                if (!(record.GetData() as ETDsRowObject).HasExchangePermission)
                {
                    e.Style.Enabled = false;
                    e.Style.CellType = "Static";
                    e.Style.BackgroundImageMode = GridBackgroundImageMode.Center;
                    e.Style.BackgroundImage = Properties.Resources.Not_Permissioned_Icon;
                }
                else
                {
                    // The column is only removed when the flag is clear, meaning every row is
                    // permissioned. Once hidden, its cells are no longer queried, and the column
                    // comes back through the insert above after a PopulateRows that sets the flag.
                    e.Style.BackgroundImage = null;
                    if (!IsExchangePublicButNotPermissioned && theGrid.TableDescriptor.VisibleColumns.Contains("IsPermissioned"))
                        theGrid.TableDescriptor.VisibleColumns.Remove("IsPermissioned");
                }
            }

        }

        #region Dispose



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The menu this control created goes with it, not to the finalizer.
                if (ContextMenuStrip != null)
                {
                    ContextMenuStrip.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion




        /// <summary>
        /// Creates the grid, docks it to fill this panel and adds it as the only child. The
        /// BeginInit, EndInit and Suspend, Resume pairs group the property changes. InitializeGrid
        /// later applies most of the look and behaviour.
        /// </summary>
        private void InitializeComponent()
        {
            theGrid = (GridGroupingControl)(new GridGroupingControl());
            ((System.ComponentModel.ISupportInitialize)(this.theGrid)).BeginInit();
            this.SuspendLayout();
            // Grid
            this.theGrid.AutoSize = false;
            this.theGrid.BackColor = System.Drawing.SystemColors.Window;
            this.theGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.theGrid.Location = new System.Drawing.Point(0, 0);
            this.theGrid.Name = "theGrid";
            this.theGrid.Size = new System.Drawing.Size(150, 150);
            this.theGrid.TableDescriptor.AllowEdit = false;
            this.theGrid.TabIndex = 1;
            this.theGrid.TableDescriptor.TableOptions.AllowSelection = GridSelectionFlags.None;
            this.theGrid.Text = "OpenPositions";

            this.theGrid.VersionInfo = "6.102.0.34";
            // 
            // DetailsControl
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "DetailsControl";
            this.AutoScroll = false;
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Controls.Add(this.theGrid);
            ((System.ComponentModel.ISupportInitialize)(this.theGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }


    /// <summary>
    /// Switches between InstrumentGrid controls of different kinds, keyed by upper-cased category
    /// name. Only the grid named by _activeGridName is visible and holds instruments.
    /// </summary>
    public class DetailsControl : PanelWithBorder
    {
        private bool _disposed;
        /// <summary>
        /// Upper-cased key of the visible grid, or empty when none is active. The dictionary
        /// lookups rely on this casing.
        /// </summary>
        private string _activeGridName;

        private readonly ILogger _logger;
        private readonly Dictionary<string, InstrumentGrid> _gridDictionary;

        private System.ComponentModel.IContainer components = null;

        public DetailsControl(Control parent)
        {
            InitializeComponent();
            // Reuses the parent's context menu instead of creating one, so the parent must not be
            // null.
            this.ContextMenuStrip = parent.ContextMenuStrip;
            _activeGridName = string.Empty;
            _gridDictionary = new Dictionary<string, InstrumentGrid>();
            _logger = new Logger(typeof(DetailsControl));
        }

        public string ActiveGridName
        {
            get
            {
                return _activeGridName;
            }
        }

        /// <summary>
        /// Creates and registers a grid for a category if none exists under the upper-cased name,
        /// so "fx" and "FX" share one entry. A null or empty name and a name already present do
        /// nothing. "OTC" creates no grid and stores nothing; any unmatched name gets an
        /// EquitiesGrid.
        /// </summary>
        public void AddGridControl(string name, bool select)
        {
            if (string.IsNullOrEmpty(name)) return;

            lock (_gridDictionary)
            {
                var key = name.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

                if (!_gridDictionary.ContainsKey(key))
                {
                    try
                    {
                        InstrumentGrid newControl = null;
                        // Names that share a case, such as "FX DIRECT" and "FX", still get
                        // separate grids because each has its own key.
                        switch (key)
                        {
                            case "OTHER CFDS":
                            case "OTC CFDS":
                                newControl = new OTCGrid(this);
                                break;
                            case "OTC":
                                break;
                            case "FUTURES":
                                newControl = new FuturesGrid(this);
                                break;
                            case "FX DIRECT":
                            case "FX":
                                newControl = new FXGrid(this);
                                break;
                            case "HS":
                                newControl = new HSGrid(this);
                                break;
                            case "BETS":
                            case "BETTING":
                                newControl = new SpreadsGrid(this);
                                break;
                            default:
                                newControl = new EquitiesGrid(this);
                                break;
                        }


                        if (newControl != null)
                        {
                            newControl.Dock = DockStyle.Fill;
                            // New grids take the panel's current font size, so a grid added after
                            // SetFont still matches the others.
                            newControl.SetFontSize(this.Font.Size);
                            _gridDictionary.Add(key, newControl);
                            if (select)
                            {
                                SelectGrid(key);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(string.Format("Failed to create InstrumentGrid type: {0}, reason: {1}", name, ex));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the grid for the name, upper-casing it first. Selecting a different name hides
        /// and clears the current grid and marks none active, then activates the new grid if one
        /// exists. For example, with "FX" active, asking for "futures" hides and clears FX; if
        /// FUTURES exists it becomes active, otherwise the result is null and no grid is active.
        /// Selecting the active name just returns its grid.
        /// </summary>
        public InstrumentGrid SelectGrid(string gridSelection)
        {
            gridSelection = gridSelection.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

            InstrumentGrid selection;
            if (_activeGridName != gridSelection)
            {
                if (!string.IsNullOrEmpty(_activeGridName))
                {
                    InstrumentGrid activeGrid;
                    if (_gridDictionary.TryGetValue(_activeGridName, out activeGrid))
                    {
                        activeGrid.Visible = false;
                        // We clear any instruments from the Grid, when we are inactive. That way
                        // if we have a lot of instruments and Grid is inactive, we do not need to iterate
                        // whole data set again and again.
                       
                        activeGrid.ClearInstruments();
                        _activeGridName = string.Empty;
                    }
                }

                if (_gridDictionary.TryGetValue(gridSelection, out selection))
                {
                    // Showing the grid is queued with BeginInvoke, so the returned grid can still
                    // be hidden when this method returns. BeginInvoke needs the panel's window
                    // handle to exist.
                    BeginInvoke(new GeneralFunctionLibrary.Delegates.SingleParamDelegate<InstrumentGrid>(ActivateGrid), selection);
                    _activeGridName = gridSelection;
                }
            }
            else
            {
                _gridDictionary.TryGetValue(_activeGridName, out selection);
            }
            return selection;

        }

        /// <summary>
        /// Makes the grid visible and raises it above the hidden grids that share this panel.
        /// </summary>
        private void ActivateGrid(InstrumentGrid grid)
        {
            grid.Visible = true;
            grid.BringToFront();
        }

        /// <summary>
        /// Stores the font, so grids created later pick up its size, and passes the size to every
        /// existing grid.
        /// </summary>
        public void SetFont(Font font)
        {
            Font = font;
            foreach (var igrid in _gridDictionary)
            { igrid.Value.SetFontSize(font.Size); }
        }

        /// <summary>
        /// With no active grid the lookup uses the empty key, finds nothing, and no instruments
        /// load.
        /// </summary>
        public void LoadDefaultInstruments()
        {
            InstrumentGrid activeRest;
            if (_gridDictionary.TryGetValue( _activeGridName, out activeRest))
            {
                activeRest.LoadDefaultInstruments();
            }
        }

        /// <summary>
        /// Loads a tree node into the grid for its root category, activating that grid if needed. A
        /// leaf loads alone. A branch on a grid with DisplayDepth 0 loads its direct children when
        /// the first child is a leaf. In every other case, including a branch with no children, the
        /// repository collects the node's descendants.
        /// </summary>
        public void LoadInstrumentFromNode(SymbolEntry node)
        {
            if (node == null) return;

            // The grid is chosen by the node's root category. A category with no grid loads
            // nothing.
            var grid = SelectGrid(node.ParentRoot);
            if (grid == null) return;
            var childList = new List<SymbolEntry>();
            if (node.IsLeaf)
            {
                childList.Add(node);
            }
            else if (grid.DisplayDepth == 0 && node.Children != null && node.Children.Count > 0)
            {
                // Only the first child is checked, so a branch is taken as holding leaves when its
                // first child is one.
                if (node.Children[0].IsLeaf)
                {
                    childList.AddRange(node.Children);
                }
                else
                {
                    SymbolEntryRepository.GetChildrenRecursively(node, ref childList);
                }
            }
            else
            {
                SymbolEntryRepository.GetChildrenRecursively(node, ref childList);
            }

            grid.LoadNodesInGrid(childList);
        }

        #region Dispose

        /// <summary>
        /// Disposes each stored grid and then empties the dictionary.
        /// </summary>
        private void DisposeGrids()
        {
            if (_gridDictionary == null) return;

            foreach (var control in _gridDictionary.Values)
            {
                control.Dispose();
            }
            _gridDictionary.Clear();
        }

        /// <summary>
        /// The _disposed flag makes this run once, even if Dispose is called again.
        /// </summary>
        private void LocalDispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                _gridDictionary.Clear();
                DisposeGrids();
            }
        }


        /// <summary>
        /// LocalDispose runs whatever the disposing flag is; components is released only on an
        /// explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            LocalDispose();
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion


        /// <summary>
        /// Sets only the panel's own look; grids are added later through AddGridControl.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // DetailsControl
            //
            this.BackColor = System.Drawing.Color.Black;
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "DetailsControl";
            this.AutoScroll = false;
            this.Margin = new System.Windows.Forms.Padding(1);
            this.ResumeLayout(false);
        }
    }

}
