/*
 * Provides the base WinForms control behind the position and working-order grids, built on a
 * Syncfusion grouping grid. Grid returns null here, so the members that touch the grid work only
 * once a subclass overrides it. Grid events come in through the protected handlers: selection
 * queries, clipboard and Excel or text export, left-click routing to close a position, edit
 * stop/limit or show a margin amount, hover highlighting, and per-cell and group-summary styling.
 * The layout (font size, row height, column widths and visible column order) is saved to XML and
 * read back through Serialise and Deserialize. _columnWidths holds widths scaled back to the base
 * font size, and the font-size ratios are taken against that base. InitTableDimensions captures
 * the base size and must run before any font or layout method. Calls from other threads are
 * marshalled onto the UI thread with BeginInvoke before the grid is touched.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Xml;
using Syncfusion.Grouping;
using Syncfusion.GridExcelConverter;
using Syncfusion.Styles;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.XlsIO;
using CALRIRIX.TradeBook.Utils;
using CALRIRIX.GeneralFunctionLibrary.Display;
using CALRIRIX.GeneralFunctionLibrary.DateTimeFunctions;
using CALRIRIX.GeneralFunctionLibrary.LogManager;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Color;
using CALRIRIX.CommonControls.ThemeFactory;
using CALRIRIX.Business;
using CALRIRIX.Business.Rest.Utils;
using CALRIRIX.Business.Pricing.L0;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.BetInputAccountService;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.Pricing.Common;
using Positions;
using Positions.AggregationFunctors;
using Positions.Filtering;
using Positions.Adapters;
using Positions.SplitGroupings;
using Positions.PositionRightClick;
using Pricing = CALRIRIX.Business.Pricing.Common;
using Positions.Database;
using CALRIRIX.Business.Rest;

namespace CALRIRIX.Positions
{
	public class PositionsControlBase : UserControl, IPositionControl
	{

		/// <summary>
		/// These strings are both the grid column names and the switch labels used in rendering and
		/// click routing, so renaming a column means changing them here as well.
		/// </summary>
		protected const string STOP_TEXT_WORKING_ORDERS = "Stop Dist.";
        protected const string LIMIT_TEXT_WORKING_ORDERS = "Limit Dist.";
        protected const string STOP_TEXT_OPEN_POSITIONS = "Stop Lvl.";
        protected const string LIMIT_TEXT_OPEN_POSITIONS = "Limit Lvl.";
        /// <summary>
        /// Shown in place of a price or level when the row's ShowPricesFromPermissions is false.
        /// </summary>
        protected const string INVALID_PNL_TEXT = "Unavailable";

		/// <summary>
		/// RenderColumn paints a row with the flash background while its Age is below this value.
		/// </summary>
		public static readonly int FLASHAGE = 1000;
		/// <summary>
		/// Owned by this control: Dispose clears the grid background image before disposing this
		/// bitmap.
		/// </summary>
		protected Bitmap _bm;
		private PriceUpdateL1 _latestPrices;
		/// <summary>
		/// Read once in the constructor; when true, Deserialize removes the AccountName column.
		/// </summary>
		private bool _singleAccountModeFeature = false;

        /// <summary>
        /// Volatile guard so that repeated Dispose calls return at once after the first has
        /// finished.
        /// </summary>
        private volatile bool _disposed;

		/// <summary>
		/// Written as the "Grouping" node by Serialise; Deserialize reads that node and ignores it.
		/// </summary>
		const Level N_LEVEL=Level.Full;
		/// <summary>
		/// Compared with group category text in ColourGroupings to choose the buy or sell caption
		/// colour.
		/// </summary>
		private const string BUY_TEXT = "Buy";

		protected readonly string DEAL_STATE_IDX_CALL = "1";
		protected readonly string DEAL_STATE_IDX_CLOSED = "0";
		protected readonly string DEAL_STATE_IDX_CLOSED_EDITS = "3";
		protected readonly string DEAL_STATE_IDX_OPEN = "2";

		public event FilterStatsChanged OnFilterStatsChanged;

		private DisplayCurrencyModes _displayCurrencyMode;

		/// <summary>
		/// Source of every colour accessor in the Colours region; it is created once per control
		/// with the default theme type.
		/// </summary>
		internal readonly ITheme _theme;

		protected bool IsDepositColumnSupported
		{
			get
			{
				return UserManager.IsIGUser;
			}
		}

		public DisplayCurrencyModes GetDisplayCurrency()
		{ 
			return _displayCurrencyMode; 
		}

		public virtual void SetDisplayCurrency(DisplayCurrencyModes value) 
		{ 
			_displayCurrencyMode = value; 
		}

		protected PriceUpdateL1 LatestPrices
		{
			get
			{
				return _latestPrices;
			}
		}

		/// <summary>
		/// Base value is null; each method that uses Grid assumes a subclass has overridden this.
		/// </summary>
		public virtual GridGroupingControl Grid
		{
			get { return null; }
		}

		/// <summary>
		/// Stay zero until InitTableDimensions copies the grid's default font size and record row
		/// height into them. SetFontSize, Deserialize and StoreColumnWidths all compute ratios
		/// against _dfontSize, so InitTableDimensions must run before them.
		/// </summary>
		private int _defaultrowheight=0;
        private float _dfontSize=0;

		/// <summary>
		/// Backing delegates for the two custom events below; only the SetFontSize* helpers raise
		/// them, after the grid has been resized.
		/// </summary>
		TwoParamsDelegate<float, int> _fontSizeUpdate;
		StringDelegate _fontSizeUpdateMenuItems;

		public event TwoParamsDelegate<float, int> FontSizeUpdate
		{
			add {	_fontSizeUpdate += value;	}
			remove { _fontSizeUpdate -= value; }
		}

		public event StringDelegate FontSizeUpdateMenuItems
		{
			add {	_fontSizeUpdateMenuItems += value;	}
			remove { _fontSizeUpdateMenuItems -= value; }
		}

		/// <summary>
		/// True between AggregateEnter and AggregateFull; it stops AggregateEnter from adding the
		/// grouped columns a second time.
		/// </summary>
		private bool _aggregated = false;

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            // Only the first call does work; _disposed is set after base.Dispose, so a second call
            // returns here.
            if (_disposed)
                return;

            if (disposing)
            {
                if (marginAmountForm != null)
                {
                    marginAmountForm.Close();
                    marginAmountForm = null;
                }

                if (Grid != null && Grid.TableControl != null)
                {
                    // Cleared before _bm is disposed below, so the grid keeps no reference to the
                    // bitmap if _bm is its background image.
                    Grid.TableControl.BackgroundImage = null;
                }

                _latestPrices = null;
                if (_bm != null)
                {
                    _bm.Dispose();
                    _bm = null;
                }
            }
            base.Dispose(disposing);
            this._disposed = true;
        }


		/// <summary>
		/// Adds the control to the given container, so it is disposed along with that container.
		/// The single-account feature flag is read only here, so a later change to the feature does
		/// not reach an existing control.
		/// </summary>
		protected PositionsControlBase(IContainer container)
		{
			container.Add(this);

			if (UserManager.HasFeature("SingleAccountMode"))
			{
				_singleAccountModeFeature = true;
			}

			_theme = new ThemeFactory().GetTheme(ThemeType.Default);
		}

		public virtual void SampleModel()
		{
		}

		/// <summary>
		/// Does nothing before the window handle exists. Off the UI thread it re-posts itself with
		/// BeginInvoke and returns at once; on the UI thread it raises OnFilterStatsChanged if
		/// anything is subscribed.
		/// </summary>
		protected void UpdateFilterStats(FilterSetStats stats)
		{
			if (IsHandleCreated)
			{
				if (InvokeRequired)
				{
					BeginInvoke(new Action<FilterSetStats>(UpdateFilterStats), stats);
				}
				else
				{
					if (OnFilterStatsChanged != null)
					{
						OnFilterStatsChanged(stats);
					}
				}
			}
		}

		public event MethodInvoker PositionUpdateEvent;

		/// <summary>
		/// Relays a position update from an underlying object to PositionUpdateEvent subscribers;
		/// nothing happens when none are attached.
		/// </summary>
		protected void Position_PositionUpdatedEvent(object sender, EventArgs e)
		{
			if (PositionUpdateEvent != null)
			{
				PositionUpdateEvent();
			}
		}

		/// <summary>
		/// Returns the data of the first selected record, or null when nothing is selected or that
		/// data is not a PositionRowObject. bMulti reports more than one selection, but only the
		/// first row is returned.
		/// </summary>
		protected PositionRowObject GetCurrentRow(out bool bMulti)
		{
			PositionRowObject row=null;
			Record rec=null;
			bMulti=false;

            if (Grid.Table.SelectedRecords.Count > 1)
            {
                bMulti = true;
                rec = Grid.Table.SelectedRecords[0].Record;
            }
            else if (Grid.Table.SelectedRecords.Count > 0)
            {
                rec = Grid.Table.SelectedRecords[0].Record;
            }
            
            if (rec != null)
			{
                row = rec.GetData() as PositionRowObject;
			}

			return row;
		}
		
		/// <summary>
		/// Same as the three-argument overload without the working-order checks.
		/// </summary>
		protected List<PositionRowObject> GetSelectedRows(out bool sameInstrumentSideOTTIF, out bool sameInstrument)
		{
			return GetSelectedRows(out sameInstrumentSideOTTIF, false, out sameInstrument);
		}

		/// <summary>
		/// Collects the selected rows, dropping duplicates by DealID, and reports whether all of
		/// them match the first row. sameInstrument compares Symbol. sameInstrumentSideOTTIF also
		/// compares direction and StopType and, with checkOTTIF, OrderType and Period of working
		/// orders. Returns null when nothing is selected and the caption fallback below finds no
		/// match.
		/// </summary>
		protected List<PositionRowObject> GetSelectedRows(out bool sameInstrumentSideOTTIF, bool checkOTTIF, out bool sameInstrument)
		{
			List<PositionRowObject> rows = null;
			// Both flags start true, so a single selected row, or none, reports them as true.
			sameInstrument = true;
			sameInstrumentSideOTTIF = true;

			PositionRowObject firstRow = null;

            if (Grid.Table.SelectedRecords.Count > 0)
			{
				rows = new List<PositionRowObject>();
                // Select skips records whose data is not a PositionRowObject, and Distinct keeps
                // only the first row for each DealID. Example: selected records with deal IDs A,
                // B, A yield the rows A and B, in that order.
                foreach (PositionRowObject row in Distinct<PositionRowObject, string>(
                    Select<SelectedRecord, PositionRowObject>(Grid.Table.SelectedRecords, selectedRecord => selectedRecord.Record.GetData() as PositionRowObject),
                    positionRowObject => positionRowObject.DealID))
				{
					if (firstRow == null)
					{
						firstRow = row;
					}
					else
					{
						// Each row is compared with the first row only, and &= keeps a flag false
						// once any row differs.
						sameInstrument &= (firstRow.Symbol == row.Symbol);
                        sameInstrumentSideOTTIF &= firstRow.bDirection == row.bDirection && firstRow.Symbol == row.Symbol && firstRow.StopType == row.StopType;

						if (checkOTTIF)
						{
							// The extra OrderType and Period comparison applies only when both
							// rows are WorkingOrderRowObject; any other pair is judged on the
							// fields above alone.
							WorkingOrderRowObject firstRowWO = firstRow as WorkingOrderRowObject;
							WorkingOrderRowObject rowWO = row as WorkingOrderRowObject;
							if (firstRowWO != null && rowWO != null)
							{
								sameInstrumentSideOTTIF &= firstRowWO.OrderType == rowWO.OrderType && firstRowWO.Period == rowWO.Period;

								if (firstRowWO.StopType == "G" || rowWO.StopType == "G")
								{
									sameInstrumentSideOTTIF &= firstRowWO.StopType == rowWO.StopType;
								}
							}
						}
					}

					rows.Add(row);
				}

			}
            else if (_groupingType == EGroupingType.Summary && CALRIRIX.Business.AccountManagement.AccountDetails.IsIGUSAccountInstance(_accountDetails))
            {
                // Reached only when nothing is selected, the grouping is Summary and the account
                // passes IsIGUSAccountInstance. The current caption row's text is then matched
                // against each source row's DisplayName.
                GridCaptionRow captionRow = Grid.Table.CurrentElement as GridCaptionRow;

                if (captionRow != null)
                {
                    string captionInfo = captionRow.Info;
                    if (captionInfo != null)
                    {
                        // foreach casts every source-list item to OpenPositionRowObject, so the
                        // list must hold only that type.
                        foreach (OpenPositionRowObject objRow in Grid.Table.SourceList)
                        {
                            //String looks like this: {DisplayName = <name> - <account>}

                            int tmpStartLocation = captionInfo.IndexOf("DisplayName =");

                            // The marker must not start the string. Everything after "DisplayName
                            // =" and one further character, to the end less any closing brace, is
                            // compared without case.
                            // Example: "x DisplayName = ABC" starts at 2 and yields Substring(16,
                            // 3) = "ABC". The first matching row is returned alone.
                            if (tmpStartLocation > 0)
                            {
                                if ((captionInfo.Length - tmpStartLocation - ("DisplayName =").Length - 1) > 0)
                                {

                                    string tmpDisplayName = captionInfo.Substring(tmpStartLocation + ("DisplayName =").Length + 1,
                                        captionInfo.Length - tmpStartLocation - ("DisplayName =").Length - 1).TrimEnd('}');

                                    if (objRow.DisplayName != null && tmpDisplayName != null && tmpDisplayName.Equals(objRow.DisplayName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        rows = new List<PositionRowObject>();
                                        rows.Add(objRow);
                                        return rows;
                                    }
                                }
                            }

                        }
                    }
                }
            }


			// Callers must handle null here: nothing is selected and either the caption path did
			// not apply or no DisplayName matched.
			return rows;
		}

		/// <summary>
		/// Private delegate types used by the Select and Distinct helpers below.
		/// </summary>
		private delegate TResult Selector<TSource, TResult>(TSource source);

		private delegate TKey KeySelector<TSource, TKey>(TSource source);

		/// <summary>
		/// Lazily maps the items of a non-generic sequence. Items that are not TSource are skipped,
		/// and so are null results, so the output can be shorter than the input.
		/// </summary>
		private static IEnumerable<TResult> Select<TSource, TResult>(IEnumerable source, Selector<TSource, TResult> selector)
			where TSource : class
			where TResult : class
		{
			foreach (object item in source)
			{
				TSource sourceItem = item as TSource;
				if (sourceItem == null)
					continue;

				TResult result = selector(sourceItem);
				if (result != null)
				{
					yield return result;
				}
			}
		}

		/// <summary>
		/// Lazily yields the first item for each key and skips later ones, with keys compared by
		/// the default equality comparer. The dictionary's ContainsKey throws ArgumentNullException
		/// on a null key, so every key must be non-null.
		/// </summary>
		private static IEnumerable<TSource> Distinct<TSource, TKey>(IEnumerable<TSource> source, KeySelector<TSource, TKey> keySelector)
		{
			Dictionary<TKey, TSource> seen = new Dictionary<TKey, TSource>();
			foreach (TSource item in source)
			{
				TKey key = keySelector(item);
				if (seen.ContainsKey(key))
					continue;

				seen.Add(key, item);
				yield return item;
			}
		}

		/// <summary>
		/// Asks the user for a target file, and the chosen extension decides the format: .xls goes
		/// through the Excel converter and .txt becomes tab-delimited text. Cancel does nothing.
		/// Any exception is logged and not rethrown, so a failed export leaves no message for the
		/// user.
		/// </summary>
		protected void OnExcelExport()
		{
            try
            {
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.DefaultExt="xls";
                saveFileDialog1.Filter = "Excel files (*.xls)|*.xls|Tab Delimited Text files (*.txt)|*.txt";
                saveFileDialog1.FilterIndex = 1;
                saveFileDialog1.RestoreDirectory = true;
                saveFileDialog1.Title="Export to...";
                saveFileDialog1.AddExtension=true;

                if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
                {
                    // EndsWith here is case-sensitive, so a name ending in another case matches
                    // neither branch and nothing is written.
                    if (saveFileDialog1.FileName.EndsWith(".xls"))
                    {
                        using (TradeBookExcelConverter excelConv = new TradeBookExcelConverter())
                        {
                            excelConv.HeaderBackColor = Color.LightGray;
                            excelConv.GroupingGridToExcel(this.Grid, saveFileDialog1.FileName, ConverterOptions.Default);
                        }
                    }
                    else if (saveFileDialog1.FileName.EndsWith(".txt"))
                    {
                        // Sets the separator on the shared TextDataExchange before copying, so
                        // later text copies from this grid model use tabs as well.
                        Grid.TableModel.TextDataExchange.ExportTabDelim = "\t";

                        GridRangeInfoList gril = new GridRangeInfoList();
                        // A single range from cell (1,1) to the model's row and column counts, so
                        // the whole table model is copied.
                        gril.Add(GridRangeInfo.Cells(1, 1, Grid.TableModel.RowCount, Grid.TableModel.ColCount));
                        string s;
                        int numCopied, columnMarkersAdded;
                        // The file is written only when the copy into the string buffer succeeds;
                        // on failure nothing is written and nothing is reported.
                        if (Grid.TableModel.TextDataExchange.CopyTextToBuffer(out s, gril, out numCopied, out columnMarkersAdded))
                            System.IO.File.WriteAllText(saveFileDialog1.FileName, s);
                    }
                }
            }
            catch (Exception excep)
            {
                Logger.Log(LogLevel.ERROR, "Error Exporting Open Positions Table", excep);
            }
		}

		/// <summary>
		/// Builds tab-separated text for the clipboard: one header line of visible column header
		/// texts, then one line per selected record. Subclasses append extra fields through
		/// AppendHiddenHeaders and AppendHiddenColumns, and those must add matching fields to the
		/// header and to each row.
		/// </summary>
		protected void CopyRecords(GridGroupingControl grid)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < grid.TableDescriptor.VisibleColumns.Count; i++)
			{
				if (i != 0)
				{
					sb.Append('\t');
				}
				sb.Append(grid.TableDescriptor.Columns[grid.TableDescriptor.VisibleColumns[i].Name].HeaderText);
			}
			AppendHiddenHeaders(ref sb);
			sb.Append(Environment.NewLine);

			// Walking every record and testing membership puts the copied lines in grid order, not
			// in the order they were selected.
			foreach (Record r in grid.Table.Records)
			{
                if (grid.Table.SelectedRecords.FindRecord(r) > -1)
				{
					for (int i = 0; i < grid.TableDescriptor.VisibleColumns.Count; i++)
					{
						GridVisibleColumnDescriptor vcd = grid.TableDescriptor.VisibleColumns[i];
						GridColumnDescriptor cd = grid.TableDescriptor.Columns[vcd.Name];

						if (i != 0)
						{
							sb.Append('\t');
						}
						// Values come from the column's MappingName; a null value appends nothing
						// and leaves an empty field between tabs.
						sb.Append(r.GetValue(cd.MappingName));
					}
					AppendHiddenColumns(r, ref sb);
					sb.Append(Environment.NewLine);
				}
            }
			// Passing true asks for the data to stay on the clipboard after the application exits.
			Clipboard.SetDataObject(new DataObject(sb.ToString()), true);
		}

		/// <summary>
		/// Hooks for subclasses; the base adds nothing, so the copied text has only the visible
		/// columns.
		/// </summary>
		protected virtual void AppendHiddenHeaders(ref StringBuilder sb)
		{}

		protected virtual void AppendHiddenColumns(Record r, ref StringBuilder sb)
		{}

		/// <summary>
		/// Returns true only when the right mouse button is down over a record field cell, plain or
		/// alternate, whose record is already selected. It returns false for any other button, for
		/// points outside a cell and for unselected records.
		/// </summary>
		protected bool DoNotChangeSelection(GridGroupingControl grid)
		{
			if (Control.MouseButtons == MouseButtons.Right)
			{
				int rowIndex, colIndex;
				Point clientPoint = grid.PointToClient(Control.MousePosition);
				if (grid.TableControl.PointToRowCol(clientPoint, out rowIndex, out colIndex))
				{
					GridTableCellStyleInfo style = grid.TableControl.Model[rowIndex, colIndex];
					return (style.TableCellIdentity.TableCellType == GridTableCellType.RecordFieldCell ||
							style.TableCellIdentity.TableCellType == GridTableCellType.AlternateRecordFieldCell) &&
						style.TableCellIdentity.DisplayElement.ParentRecord != null &&
						style.TableCellIdentity.DisplayElement.ParentRecord.IsSelected();
				}
			}
			return false;
		}

		/// <summary>
		/// Only spaces are replaced, so "Stop Lvl." is written as "Stop_Lvl."; other characters
		/// pass through unchanged.
		/// </summary>
		private static string ToXMLSafeName(string strKey)
		{
			if (strKey.Contains(" "))
			{
				strKey = strKey.Replace(' ', '_');
			}

			return strKey;
		}

		/// <summary>
		/// Every underscore becomes a space, so a column whose real name holds an underscore does
		/// not survive a save and load: "A_B" comes back as "A B".
		/// </summary>
		private static string FromXMLSafeName(string strKey)
		{
			if (strKey.Contains("_"))
			{
				strKey=strKey.Replace('_', ' ');
			}

			return strKey;
		}

		private readonly Pricing.Fields[] _fields = {Pricing.Fields.FIELD_ASK, 
                                               Pricing.Fields.FIELD_BID,
                                               Pricing.Fields.FIELD_LOW_PRICE,
                                               Pricing.Fields.FIELD_HIGH_PRICE};

		/// <summary>
		/// Holds the row whose stop/limit edit waits on an asynchronous account lookup. It is set
		/// just before GetDetailsForAccount and read by AccountRequesterResultFound, so a second
		/// click before the callback replaces it.
		/// </summary>
		private PositionRowObject _editStopLimitsRow = null;

		/// <summary>
		/// Column name to width, scaled back to the base font size _dfontSize. StoreColumnWidths
		/// rebuilds it, ReadDefaultColumnWidths overwrites existing entries, and SetFontSize and
		/// Deserialize multiply it by the new font-size ratio.
		/// </summary>
		private readonly Dictionary<string, int> _columnWidths = new Dictionary<string, int>();

		/// <summary>
		/// Repaints only what a property change affects. An empty name repaints the whole record
		/// and marks summaries dirty. "FlashRow" repaints the record and any collapsed parent
		/// caption. Properties that feed summaries repaint the field, mark summaries dirty and
		/// repaint a collapsed parent. Any other name repaints just that field.
		/// </summary>
		private void OnInvalidateProperty(PositionRowObject row, string propertyName)
		{
			Record r = row.InsertRow;
            // InsertRow is set only in GridSourceListRecordChanged, so changes for a row not yet
            // added to the grid are dropped.
            if (r == null)
                return;
			if (propertyName == "")
			{
				Grid.TableControl.InvalidateElement(r);
				Grid.Table.SummariesDirty=true;
			}
			else if (propertyName == "FlashRow")
			{
				Grid.TableControl.InvalidateElement(r);
				GridGroup rowParentGroup = r.ParentGroup as GridGroup;
				if (rowParentGroup != null)
				{
					GridGroup parentGroup = rowParentGroup.ParentGroup as GridGroup;
					// When the grandparent group is collapsed, its caption is repainted. Otherwise
					// the parent's caption is repainted only if the parent is collapsed. With both
					// expanded, only the record itself was repainted.
					if (parentGroup != null && !parentGroup.IsExpanded)
					{
						Grid.TableControl.InvalidateElement(parentGroup);
					}
				    else if (!rowParentGroup.IsExpanded)
                    {
                            Grid.TableControl.InvalidateElement(rowParentGroup);
                    }
				}
			}
			else if (propertyName == "DisplayName" || propertyName == "Size" || propertyName == "CurrentPrice" || propertyName== "DisplayDailyProfitLoss" || propertyName=="DisplayProfitLoss" || propertyName == "Opening")
			{
                // A change to one of these columns can change group summary values, so
                // SummariesDirty forces them to be recomputed.
                Grid.TableControl.InvalidateRecordField(r, propertyName);
				Grid.Table.SummariesDirty = true;
				GridGroup rowParentGroup = r.ParentGroup as GridGroup;
				if (rowParentGroup != null)
				{
					GridGroup parentGroup = rowParentGroup.ParentGroup as GridGroup;
					if (parentGroup != null && !parentGroup.IsExpanded)
					{
						Grid.TableControl.InvalidateElement(parentGroup);
					}
					else if (!rowParentGroup.IsExpanded)
					{
						Grid.TableControl.InvalidateElement(rowParentGroup);
					}
				}
			}
            else
            {
                Grid.TableControl.InvalidateRecordField(r, propertyName);
            }
		}

		/// <summary>
		/// Entry point that can be called from any thread: off the UI thread the update is posted
		/// with BeginInvoke and runs later. Exceptions raised here, by a direct call or by
		/// BeginInvoke itself, are logged and swallowed. Exceptions raised later by a posted call
		/// are not caught here.
		/// </summary>
		public void InvalidateProperty(PositionRowObject row, string propertyName)
		{
			try
			{
				if (InvokeRequired)
				{
					BeginInvoke(new TwoParamsDelegate<PositionRowObject, string>(OnInvalidateProperty), row, propertyName);
				}
				else
				{
					OnInvalidateProperty(row, propertyName);
				}
			}
			catch(Exception excep)
			{
				Logger.Log(LogLevel.ERROR, "Error Updating property", excep);
			}
		}


		/// <summary>
		/// On every added record the row object gets a link to its grid Record, which
		/// OnInvalidateProperty needs, and then regenerates its values. The source list must hold
		/// PositionRowObject items, because r is used without a null check.
		/// </summary>
		protected void GridSourceListRecordChanged(object sender, RecordChangedEventArgs e)
		{
			if (e.Action == RecordChangedType.RecordAdded)
			{
				Record row = e.Record;
                PositionRowObject r = row.GetData() as PositionRowObject;

                r.InsertRow = row;

				r.Regenerate();
			}
		}

		/// <summary>
		/// Used before painting a highlight background: white text becomes black, and any other
		/// text colour is left as it is.
		/// </summary>
		protected void SetTextColorForLockedRow(GridTableCellStyleInfoEventArgs e)
		{
			if (e.Style.TextColor == Color.White)
			{
				e.Style.TextColor = Color.Black;
			}
		}

		/// <summary>
		/// Starts as an empty AccountDetails instance rather than null, so callers can read it
		/// before an account is assigned.
		/// </summary>
		private  IAccountDetails _accountDetails = new AccountDetails();

		public IAccountDetails AccountDetails
		{
			get { return _accountDetails; }
			set { _accountDetails = value; }
		}

		/// <summary>
		/// False for a null account and for one flagged IsEmptyAccount; subclasses may override it.
		/// </summary>
		public virtual bool IsValidAccount 
		{
            get { return AccountDetails != null && !AccountDetails.IsEmptyAccount; }
		}

		/// <summary>
		/// Chooses the symbol in this order: the position's non-empty Symbol, then the instrument's
		/// AltInstrument symbol, then the row's own Symbol.
		/// </summary>
		protected object GetInstrumentSymbol(PositionRowObject row)
		{
			if (row.Position != null && !string.IsNullOrEmpty(row.Position.Symbol))
			{
				return row.Position.Symbol;
			}

			return (row.Instrument == null || row.Instrument.AltInstrument == null) ? row.Symbol : row.Instrument.AltInstrument.Symbol;
		}

		protected virtual int BoundListCount
		{
			get { return 0; }
		}

        /// <summary>
        /// Set through SetGroupingType and read by GetSelectedRows (Summary fallback) and
        /// CheckGroupingLayout (Month layout).
        /// </summary>
        protected EGroupingType _groupingType = EGroupingType.None;

		#region XML save functions

		/// <summary>
		/// Returns null when the node has no attributes, and otherwise reads the attribute named
		/// "Value". A null passed on to TryParse just makes the parse fail.
		/// </summary>
		private string ReadValueAttribute(XmlNode node)
		{
			if (node.Attributes.Count>0)
			{
				return node.Attributes["Value"].Value;
			}

			return null;
		}
		

		/// <summary>
		/// Applies a saved layout. Font size and row height are applied together and only if both
		/// parse, and saved widths are scaled by the ratio of the new size to _dfontSize.
		/// ReadDefaultColumnWidths only updates columns already in _columnWidths, so
		/// InitTableDimensions must have filled it first. Child nodes are handled in document
		/// order, and unknown node names are ignored.
		/// </summary>
		public void Deserialize(XmlNode node)
		{
			Grid.SuspendLayout();
			
			float fontsize = _dfontSize;
			int rowheight = _defaultrowheight;
			bool bfontsize = false;
			bool browheight = false;

			foreach (XmlNode child in node.ChildNodes)
			{
				switch (child.Name)
				{
					case "RowHeight":
						// A failed parse sets rowheight to 0, but browheight stays false, so that
						// value is never applied.
						if (int.TryParse(ReadValueAttribute(child), out rowheight))
						{
							browheight=true;
						}
						break;
					case "FontSize":
						if (float.TryParse(ReadValueAttribute(child), out fontsize))
						{
							bfontsize=true;
						}
						break;
					case "Grouping":
						break;
					case "Columns":
						ReadDefaultColumnWidths(child);
						break;
					case "VisibleColumns":
						SetVisibleColumns(child);
						break;
				}
			}

			if (bfontsize && browheight)
			{
				Grid.Appearance.AnyCell.Font.Size = fontsize;
				Grid.Appearance.AnyHeaderCell.Font.Size = fontsize;
				Grid.TableOptions.RecordRowHeight = rowheight;
				Grid.TableOptions.CaptionRowHeight = rowheight;
				Grid.TableOptions.ColumnHeaderRowHeight = rowheight;

				// Example: _dfontSize 10 and a saved FontSize of 12 give a ratio of 1.2, so a
				// stored width of 100 becomes Ceiling(120.0) = 120.
				float ratio = fontsize/_dfontSize;

				foreach (KeyValuePair<string, int> pair in _columnWidths)
				{
					int newwidth = (int)Math.Ceiling(pair.Value * ratio);
					Grid.TableDescriptor.Columns[pair.Key].Width = newwidth;
				}

			}

			// After the layout is restored, the AccountName column is taken out for users with the
			// IGUser flag or when the single-account feature is on, even if the saved layout
			// listed it.
			if (((UserManager)AccountManager.Instance).IGUser || _singleAccountModeFeature)
			{
				GridVisibleColumnDescriptor vcd = Grid.TableDescriptor.VisibleColumns["AccountName"];
				Grid.TableDescriptor.VisibleColumns.Remove(vcd);
			}

			// ResumeLayout(false) re-enables layout without forcing an immediate layout pass.
			Grid.ResumeLayout(false);
		}

		/// <summary>
		/// Reorders the visible columns to match the saved child elements. Each known name is moved
		/// to the next position in turn, and unknown names are skipped without using a position.
		/// Columns that are not listed keep their relative order after the listed ones. Example:
		/// saved Market, Size over visible Size, Account, Market gives Market, Size, Account.
		/// </summary>
		private void SetVisibleColumns(XmlNode node)
		{
			int columnIndex=0;

			bool bAccOk = false;
			bool bDateOk = false;
			bool bAccountNameOk = false;

			foreach (XmlNode child in node.ChildNodes)
			{
				GridVisibleColumnDescriptor vcd = Grid.TableDescriptor.VisibleColumns[FromXMLSafeName(child.Name)];
				if (vcd != null)
				{
					// These checks use the raw element name before decoding; it equals the column
					// name because these names contain no spaces.
					if (child.Name=="Account")
						bAccOk=true;
					if (child.Name=="Date")
						bDateOk=true;
					if (child.Name=="AccountName")
						bAccountNameOk=true;

					Grid.TableDescriptor.VisibleColumns.Remove(vcd);
					// Inserts at columnIndex when that index is inside the list; otherwise the
					// column is appended, which is the same place when the index equals the count.
					if (Grid.TableDescriptor.VisibleColumns.Count > columnIndex)
					{
						Grid.TableDescriptor.VisibleColumns.Insert(columnIndex, vcd);
					}
					else
					{
						Grid.TableDescriptor.VisibleColumns.Add(vcd);										
					}
					columnIndex++;
				}
			}
			
			// Ensure that the account is in the correct position
			if (!bAccOk)
			{
				GridVisibleColumnDescriptor vcd = Grid.TableDescriptor.VisibleColumns[FromXMLSafeName("Account")];
				if (vcd != null)
				{
					Grid.TableDescriptor.VisibleColumns.Remove(vcd);
					Grid.TableDescriptor.VisibleColumns.Insert(2, vcd);
				}
			}
			
			if (!bAccountNameOk)
			{
				GridVisibleColumnDescriptor vcd = Grid.TableDescriptor.VisibleColumns[FromXMLSafeName("AccountName")];
				if (vcd != null)
				{
					Grid.TableDescriptor.VisibleColumns.Remove(vcd);
					Grid.TableDescriptor.VisibleColumns.Insert(3, vcd);
				}
			}
			
			if (!bDateOk)
			{
				GridVisibleColumnDescriptor vcd = Grid.TableDescriptor.VisibleColumns[FromXMLSafeName("Date")];
				if (vcd != null)
				{
					Grid.TableDescriptor.VisibleColumns.Remove(vcd);
					Grid.TableDescriptor.VisibleColumns.Insert(5, vcd);
				}
			}
			
		}

		/// <summary>
		/// Updates only widths for columns already present in _columnWidths, and unparseable values
		/// are ignored. The values are expected at the base font scale, as WriteDefaultColumnWidths
		/// writes them.
		/// </summary>
		private void ReadDefaultColumnWidths(XmlNode node)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				string tag = FromXMLSafeName(child.Name);
				if (_columnWidths.ContainsKey(tag))
				{
					int iwidth=0;
					if (int.TryParse(ReadValueAttribute(child), out iwidth))
					{
						_columnWidths[tag]=iwidth;
					}
				}
			}
		}

		/// <summary>
		/// Returns to the base size captured by InitTableDimensions, then raises FontSizeUpdate
		/// with the same values and FontSizeUpdateMenuItems with "Normal" so listeners can follow.
		/// </summary>
		protected void SetFontSizeNormal()
		{
            SetFontSize(_dfontSize, _defaultrowheight);
			if (_fontSizeUpdate != null)
			{
				_fontSizeUpdate(_dfontSize, _defaultrowheight);
			}

			if(_fontSizeUpdateMenuItems != null)
			{
				_fontSizeUpdateMenuItems("Normal");
			}
		}

		/// <summary>
		/// Fixed preset: font size 12 with row height 20; listeners get the same pair and the label
		/// "Medium".
		/// </summary>
		protected void SetFontSizeMedium()
		{
			int iRowHeght = 20;

			SetFontSize(12, iRowHeght);
			if (_fontSizeUpdate != null)
			{
				_fontSizeUpdate(12, iRowHeght);
			}
			if (_fontSizeUpdateMenuItems != null)
			{
				_fontSizeUpdateMenuItems("Medium");
			}
		}

		/// <summary>
		/// Fixed preset: font size 14 with row height 24, reported as "Large".
		/// </summary>
		protected void SetFontSizeLarge()
		{
			int iRowHeght = 24;

			SetFontSize(14, iRowHeght);
			if (_fontSizeUpdate != null)
			{
				_fontSizeUpdate(14, iRowHeght);
			}
			if (_fontSizeUpdateMenuItems != null)
			{
				_fontSizeUpdateMenuItems("Large");
			}
		}

		/// <summary>
		/// Fixed preset: font size 17 with row height 28, reported as "Largest".
		/// </summary>
		protected void SetFontSizeLargest()
		{
			float fSize = 17;
			int iRowHeight = 28;

			SetFontSize(fSize, iRowHeight);

			if (_fontSizeUpdate != null)
			{
				_fontSizeUpdate(fSize, iRowHeight);
			}
			if (_fontSizeUpdateMenuItems != null)
			{
				_fontSizeUpdateMenuItems("Largest");
			}
		}





		/// <summary>
		/// StoreColumnWidths must run first, while the old font is still set, to scale the current
		/// widths back to base size; then the new size and heights are applied and the widths
		/// scaled up. Example: base 10, current 12 and width 120 store Floor(120 × 10/12) = 100,
		/// and a new size of 14 makes it Ceiling(100 × 1.4) = 140.
		/// </summary>
		public void SetFontSize(float Size, int rowHeight)
		{
			StoreColumnWidths();

			Grid.SuspendLayout();
			Grid.Appearance.AnyCell.Font.Size = Size;
			Grid.Appearance.AnyHeaderCell.Font.Size = Size;
			Grid.TableOptions.CaptionRowHeight = rowHeight;
			Grid.TableOptions.ColumnHeaderRowHeight = rowHeight;
			// Only this method sets the preview row height; Deserialize and InitTableDimensions
			// leave it unchanged.
			Grid.TableOptions.RecordPreviewRowHeight = rowHeight;
			Grid.TableOptions.RecordRowHeight = rowHeight;

			float ratio = Size/_dfontSize;

			foreach (KeyValuePair<string, int> pair in _columnWidths)
			{
				int newwidth = (int)Math.Ceiling(pair.Value * ratio);
				Grid.TableDescriptor.Columns[pair.Key].Width = newwidth;
			}
			
			Grid.ResumeLayout();
		}

		/// <summary>
		/// Captures the descriptor's record-field font size and record row height as the base for
		/// all later scaling. It then stores widths against the grid's current appearance font and
		/// sets the appearance fonts and row heights to those base values. It must be called before
		/// SetFontSize, Deserialize or Serialise.
		/// </summary>
		protected void InitTableDimensions()
		{
            _dfontSize = Grid.TableDescriptor.Appearance.AnyRecordFieldCell.Font.Size;
			_defaultrowheight = Grid.TableDescriptor.TableOptions.RecordRowHeight;

			StoreColumnWidths();

			Grid.SuspendLayout();
			Grid.Appearance.AnyCell.Font.Size = _dfontSize;
			Grid.Appearance.AnyHeaderCell.Font.Size = _dfontSize;

			Grid.TableOptions.RecordRowHeight = _defaultrowheight;
			Grid.TableOptions.CaptionRowHeight = _defaultrowheight;
			Grid.TableOptions.ColumnHeaderRowHeight = _defaultrowheight;
			Grid.ResumeLayout();
		}

		/// <summary>
		/// Rebuilds _columnWidths from the live columns, scaled back to base size by _dfontSize /
		/// current font size and rounded down. Example: base 10, current 14 and width 140 give
		/// Floor(100.0) = 100. Columns with an empty or null name are skipped.
		/// </summary>
		private void StoreColumnWidths()
		{

			_columnWidths.Clear();
			float ratio = _dfontSize / Grid.Appearance.AnyCell.Font.Size;

			foreach (GridColumnDescriptor cd in Grid.TableDescriptor.Columns)
			{
				if (cd.Name != null && cd.Name.Length > 0)
				{
					_columnWidths.Add(cd.Name, (Int32)(Math.Floor(cd.Width * ratio)));
				}
			}
		}

		/// <summary>
		/// Appends &lt;strNode Value="strValue"/&gt; to Parent. XmlDocument.CreateElement throws
		/// XmlException for a name that is not a valid XML name, and ToXMLSafeName only replaces
		/// spaces.
		/// </summary>
		private void AddNodeWithValue(XmlDocument doc, XmlNode Parent, string strNode, string strValue)
		{
			XmlAttribute valAttrib = doc.CreateAttribute("Value");
			valAttrib.Value=strValue;
			XmlElement variable = doc.CreateElement(strNode);
			variable.Attributes.Append(valAttrib);
			Parent.AppendChild(variable);
		}

		/// <summary>
		/// Writes the layout that Deserialize reads back: row height, font size, the constant
		/// grouping level, base-scale column widths and the visible column order. The font size is
		/// written with float.ToString, which uses the current culture, and Deserialize parses it
		/// the same way.
		/// </summary>
		public void Serialise(XmlDocument doc, XmlNode node)
		{
			int rowheight = Grid.TableOptions.RecordRowHeight;
			float fontsize = Grid.Appearance.AnyCell.Font.Size;

			AddNodeWithValue(doc, node, "RowHeight", rowheight.ToString());
			AddNodeWithValue(doc, node, "FontSize", fontsize.ToString());
            AddNodeWithValue(doc, node, "Grouping", N_LEVEL.ToString());

			WriteDefaultColumnWidths(doc, node);
			WriteVisibleColumns(doc, node);
		}

		private void WriteDefaultColumnWidths(XmlDocument doc, XmlNode node)
		{
			XmlElement marker = doc.CreateElement("Columns");
			node.AppendChild(marker);

			// Re-reads the live widths first, so the saved values are scaled back to base size and
			// are not the widths at the current font size.
			StoreColumnWidths();
			
			foreach (KeyValuePair<string, int> pair in _columnWidths)
			{
				string tag = ToXMLSafeName(pair.Key);
				AddNodeWithValue(doc, marker, tag, pair.Value.ToString());
			}
		}


		/// <summary>
		/// Writes one empty element per visible column, in display order, and it is this order that
		/// SetVisibleColumns restores. The container is left out when there are no visible columns.
		/// </summary>
		private void WriteVisibleColumns(XmlDocument doc, XmlNode node)
		{
			XmlElement marker = doc.CreateElement("VisibleColumns");
			bool bNotEmpty = false;

			foreach (GridVisibleColumnDescriptor vcd in Grid.TableDescriptor.VisibleColumns)
			{
				XmlElement variable = doc.CreateElement(ToXMLSafeName(vcd.Name));
				marker.AppendChild(variable);
				bNotEmpty = true;
			}

			if (bNotEmpty)
				node.AppendChild(marker);

		}
		#endregion

		#region Grouping Control

        /// <summary>
        /// Undoes AggregateEnter by clearing every grouped column, including any grouping that
        /// existed before AggregateEnter was called.
        /// </summary>
        public void AggregateFull()
        {
            if (_aggregated)
            {
                Grid.TableDescriptor.GroupedColumns.Clear();
                _aggregated = false;
            }
        }

        /// <summary>
        /// Adds each given column as an ascending grouping, in the given order, and collapses only
        /// the top-level groups. The current record and selection are cleared first, so no
        /// selection carries over into the regrouped view. A second call before AggregateFull does
        /// nothing.
        /// </summary>
        public void AggregateEnter(IEnumerable<string> groupedColumns)
        {
            if (_aggregated == true)
                return;

            Grid.Table.CurrentRecord=null;
            Grid.Table.SelectedRecords.Clear();

            foreach (string colName in groupedColumns)
            {
                Grid.TableDescriptor.GroupedColumns.Add(colName, System.ComponentModel.ListSortDirection.Ascending);
            }
            foreach (Group topGroup in Grid.Table.TopLevelGroup.Groups)
            {
                topGroup.IsExpanded = false;
            }

             _aggregated = true;
        }

		/// <summary>
		/// Collapses each group tree from the bottom up: inner groups first, then their parent, as
		/// CollapseGroups shows.
		/// </summary>
		public void CollapseAll()
		{
			foreach (Group topGroup in Grid.Table.TopLevelGroup.Groups)
			{
				CollapseGroups(topGroup);
			}
		}

		/// <summary>
		/// Expands every group at every depth, with child groups handled before their parent.
		/// </summary>
		public void ExpandAll()
		{
			foreach (Group topGroup in Grid.Table.TopLevelGroup.Groups)
			{
				ExpandGroups(topGroup);
			}
		}

		private void CollapseGroups(Group topGroup)
		{
			foreach(Group innerGroup in topGroup.Groups)
			{
				CollapseGroups(innerGroup);
			}
			topGroup.IsExpanded = false;
		}

		private void ExpandGroups(Group topGroup)
		{
			foreach (Group innerGroup in topGroup.Groups)
			{
				ExpandGroups(innerGroup);
			}
			topGroup.IsExpanded = true;
		}

		/// <summary>
		/// Any grouping type can be passed, despite the parameter name; the layout is checked again
		/// at once.
		/// </summary>
		public void SetGroupingType(EGroupingType byMonth)
		{
			_groupingType = byMonth;
			CheckGroupingLayout();
		}

		/// <summary>
		/// Only for Month grouping: each top-level group is expanded and its first subgroup
		/// collapsed when that subgroup has non-empty category text. Other grouping types leave the
		/// expand state unchanged.
		/// </summary>
		protected void CheckGroupingLayout()
		{
			if (_groupingType == EGroupingType.Month)
			{
				foreach (Group topGroup in Grid.Table.TopLevelGroup.Groups)
				{
					topGroup.IsExpanded = true;
					if ( topGroup.Groups.Count>0 &&
						topGroup.Groups[0].Category!=null &&
                        topGroup.Groups[0].Category.ToString().Length>0)
					{
						topGroup.Groups[0].IsExpanded = false;
					}
				}
			}
		}

		#endregion


		/// <summary>
		/// Hooks that subclasses override to act on close and stop/limit edit requests; the base
		/// does nothing.
		/// </summary>
		protected virtual void OnClosePositionEvent(List<PositionDefinition> pos, bool showPricesFromPermissions)
		{
		}

		protected virtual void OnEditStopLimitEvent(PositionDefinition pos, IAccountDetails accDetails, bool showPricesFromPermissions, List<string> iGUSPositionIds)
		{
		}
        
		/// <summary>
		/// Handles a left click when at most one record is selected. Clicks on locked positions,
		/// positions with DisableCloseEditForIGFX, and open positions on a physical account are
		/// ignored. Otherwise the column picks the action: the Market image closes the position,
		/// the stop/limit columns (or the Market image while Amending) start a stop/limit edit, and
		/// Deposit shows the margin form.
		/// </summary>
		protected void OnTableControlCellClick(object sender, GridTableControlCellClickEventArgs e)
		{
			if (e.Inner.MouseEventArgs.Button == MouseButtons.Left && Grid.Table.SelectedRecords.Count <= 1)
			{
				int fieldIndex=Grid.TableDescriptor.ColIndexToField(e.Inner.ColIndex);
				GridVisibleColumnDescriptor cd=Grid.TableDescriptor.VisibleColumns[fieldIndex];

				if (cd!=null)
				{
					Record r=Grid.Table.DisplayElements[e.Inner.RowIndex].ParentRecord;

                    if (r != null)
					{
                        // A direct cast, so record data of any other type throws
                        // InvalidCastException here.
                        PositionRowObject objRow = (PositionRowObject)r.GetData();

                        if (objRow != null)
                        {
                            PositionDefinition pos = objRow.Position;

                            if (pos != null && !pos.IsPositionLocked && !pos.DisableCloseEditForIGFX && !CheckPhysicalAccount(pos))
                            {
                                // close position
                                if ((e.Inner.IsOverImage && cd.Name == "Market" && objRow.MarketStatus == MarketStatus.Open) || UserManager.IsBetInputUser && e.Inner.IsOverImage && cd.Name == "Market")
                                {
                                    // The close branch needs the Market image and an Open market,
                                    // except that bet-input users may click the image in any
                                    // market status. Accounts that pass IsIGUSAccountInstance
                                    // never raise the close event from here.
                                    if (CALRIRIX.Business.AccountManagement.AccountDetails.IsIGUSAccountInstance(_accountDetails))
                                        return;

                                    List<PositionDefinition> posList = new List<PositionDefinition>();
                                    posList.Add(pos);
                                    OnClosePositionEvent(posList, objRow.ShowPricesFromPermissions);
                                }
                                else if (!StopLimitDisabled(objRow) && ((e.Inner.IsOverImage && cd.Name == "Market" && objRow.MarketStatus == MarketStatus.Amending) || (cd.Name == STOP_TEXT_OPEN_POSITIONS || cd.Name == LIMIT_TEXT_OPEN_POSITIONS || cd.Name == STOP_TEXT_WORKING_ORDERS || cd.Name == LIMIT_TEXT_WORKING_ORDERS)))
                                {
                                    // Bet-input users with a valid account edit at once with the
                                    // current AccountDetails. Everyone else waits for the account
                                    // lookup, and the edit then runs later in
                                    // AccountRequesterResultFound.
                                    if (UserManager.IsBetInputUser && IsValidAccount)
                                    {
                                        DoStopsLimitsWithAccount(objRow, AccountDetails, null);
                                    }
                                    else 
                                    {
                                        // Stored before the request is made, so the callback can
                                        // find the row even if the lookup completes right away.
                                        _editStopLimitsRow = objRow;
                                        AccountRequester.Instance.GetDetailsForAccount(pos.Account,
                                            AccountRequesterResultFound, AccountRequesterResultNotFound);
                                    }
                                }
                                else if (cd.Name == "Deposit" && objRow.IsMargined)
                                {
                                    GetMarginAmount(objRow.Account, objRow.DealID, objRow.Instrument.Symbol, _accountDetails.Currency);                                    
                                }
                            }
                        }
                    }
				}
			}
		}

        /// <summary>
        /// At most one margin form is kept open: each new request closes the previous one, and
        /// Dispose closes the last.
        /// </summary>
        PositionMarginAmount marginAmountForm = null;
        
        /// <summary>
        /// Converts the server currency code to an ISO code for the form and falls back to "GBP"
        /// when none is given. The CurrencyModel's list is filled on demand when it starts empty.
        /// The form is shown modeless, owned by this control and centred on screen.
        /// </summary>
        private void GetMarginAmount(string account, string dealID, string symbol, string currency)
        {
            var localCurrency = "GBP";

            if (string.IsNullOrEmpty(currency))
            {
                localCurrency = "GBP";
            }
            else
            { 
                var ccy = new CALRIRIX.Business.Rest.Utils.CurrencyModel();

                if (ccy.Currencies.Count == 0)
                {
                    ccy.AddCurrencies();
                }
                                                      
                ccy = ccy.ServerCurrencyToNormal(currency);
                localCurrency = ccy.ISOCode.ToString();
            }
            
            if (marginAmountForm != null)
            {

                marginAmountForm.Close();
                marginAmountForm = null;
            }

            marginAmountForm = new PositionMarginAmount(account, dealID, symbol, localCurrency);
            marginAmountForm.StartPosition = FormStartPosition.CenterScreen;
            marginAmountForm.Show(this);
        }

		/// <summary>
		/// Runs when the account lookup succeeds, using whatever row _editStopLimitsRow holds at
		/// that moment. No IGUS position IDs are passed on this path.
		/// </summary>
		private void AccountRequesterResultFound(AccountDetails accDetails)
		{
			DoStopsLimitsWithAccount(_editStopLimitsRow, accDetails, null);
		}

        /// <summary>
        /// On a failed lookup the account is only logged, and no edit starts.
        /// </summary>
        private void AccountRequesterResultNotFound(string account)
        {
            Logger.LogError(String.Format("Could not obtain details for account: {0}", account));
        }

		/// <summary>
		/// Sends the row's position and the row's price-permission flag to the OnEditStopLimitEvent
		/// hook.
		/// </summary>
		private void DoStopsLimitsWithAccount(PositionRowObject posRow, IAccountDetails accDetails, List<string> iGUSPositionIds)
		{
			OnEditStopLimitEvent(posRow.Position, accDetails, posRow.ShowPricesFromPermissions, iGUSPositionIds);
		}

		/// <summary>
		/// True only for an OpenPositionDefinition while the current account is a physical account;
		/// other position types and null or non-physical accounts give false.
		/// </summary>
		public bool CheckPhysicalAccount(PositionDefinition positionDefinition) 
		{
            bool bRet = false;
			OpenPositionDefinition oPos = positionDefinition as OpenPositionDefinition;

			if (oPos !=null && AccountDetails!=null && AccountDetails.IsPhysicalAccount)
			{
                bRet = true;
			}

            return bRet;
		}

		/// <summary>
		/// Background used for locked rows in RenderColumn.
		/// </summary>
		protected Color _crLockedRow = Color.DarkGray;
		protected Color _crFlashRowText = Color.Black;
		protected Color _crProfitHighlight = Color.PaleGreen;
		/// <summary>
		/// Background of the hovered stop or limit cell in RenderColumnStopPositions and
		/// RenderColumnLimitPositions.
		/// </summary>
		protected Color _crStopLossHighlight = ColourBlender.MixColours(Color.PaleGreen, Color.White, 100);

		#region Highlight Cell

		/// <summary>
		/// Hover state shared by HighlightCell, ClearHighlight and the renderers. _LstProperty is
		/// the mapping name of the highlighted column and is null once cleared. _LstRectangle is
		/// the DisplayName cell whose left strip was hit. _lastCol and _lastRecord identify the
		/// highlighted cell.
		/// </summary>
		String _LstProperty = "";
		private Rectangle _LstRectangle = new Rectangle(0, 0, 0, 0);
		private GridColumnDescriptor _lastCol = null;
		private Record _lastRecord = null;

		/// <summary>
		/// Tracks the hovered cell. On a StopPrice or LimitPrice column any other highlight is
		/// cleared and the new cell highlighted and repainted. On DisplayName only the leftmost 16
		/// pixels of the cell count, which changes the Market icon drawn for that record. Other
		/// columns change nothing here.
		/// </summary>
		protected void HighlightCell(GridTableControlCellMouseEventArgs e)
		{
			int fieldIndex=e.TableControl.TableDescriptor.ColIndexToField(e.Inner.ColIndex);
			GridVisibleColumnDescriptor cd=e.TableControl.TableDescriptor.VisibleColumns[fieldIndex];
            String cdMapping = null;
            GridColumnDescriptor columnDesc = null;

            if (cd != null)
            {
                columnDesc = e.TableControl.TableDescriptor.Columns[cd.Name];
                cdMapping = (columnDesc != null) ? columnDesc.MappingName : null;
            }

			PositionRowObject oLstRow = null;

			// ParentRecord is null for display rows that are not records, such as captions; the
			// branches below then return without setting a new highlight.
			Record r= e.TableControl.Table.DisplayElements[e.Inner.RowIndex].ParentRecord;
            if (r != null)
			{
                oLstRow = (PositionRowObject)r.GetData();
            }
			
            if ("LimitPrice" == cdMapping || "StopPrice" == cdMapping)
            {
                // Comparing record and column clears the previous highlight only when the pointer
                // moves to another cell, so moving inside one cell does not cause a repaint each
                // time.
                if ((_lastRecord != r || _lastCol != columnDesc))
				{					
					ClearHighlight(e);
				}

                if (oLstRow == null)
                    return;

                if (StopLimitDisabled(oLstRow))
                    return;

                _LstProperty = cdMapping;
                _lastRecord = r;
                _lastCol = columnDesc;
                e.TableControl.InvalidateRecordColumn(_lastRecord, _lastCol);
            }
            else if ("DisplayName" == cdMapping)
            {
                // While the pointer stays inside the strip already stored, nothing changes and
                // nothing is repainted.
                if (!HitTestSubRect(_LstRectangle, e.Inner.MouseEventArgs.Location))
                {					
					if ((_lastRecord != r || _lastCol != columnDesc))
					{						
						ClearHighlight(e);
					}

                    if (oLstRow == null)
                        return;

                    if (StopLimitDisabled(oLstRow))
                        return;

                    // Reads the cell's bounds from its renderer, so the hit test uses the actual
                    // on-screen cell and not the mouse event's cell.
                    Rectangle cellRectangle = e.TableControl.GetCellRenderer(e.Inner.RowIndex, e.Inner.ColIndex).GetCellBoundsCoreInt(e.Inner.RowIndex, e.Inner.ColIndex, true);

                    if (HitTestSubRect(cellRectangle, e.Inner.MouseEventArgs.Location))
                    {
                        _LstRectangle = cellRectangle;

                        _LstProperty = cdMapping;
                        _lastRecord = r;
                        _lastCol = columnDesc;
                        e.TableControl.InvalidateRecordColumn(_lastRecord, _lastCol);
                    }
                }
            }
		}

		/// <summary>
		/// Tests only the leftmost 16-pixel strip, with the same height as the rectangle. Example:
		/// a cell at X=200 tests X 200 to 215. The empty starting rectangle has zero height, so it
		/// never matches.
		/// </summary>
		private bool HitTestSubRect(Rectangle cellRectangle, Point pt)
		{
			cellRectangle.Width = 16;

			if (cellRectangle.Contains(pt))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Drops the current highlight and repaints the old cell. The field starts as "" rather
		/// than null, so the first call still goes on, and only the three known mapping names cause
		/// a repaint. The DisplayName strip is reset in every case, so the next hover test starts
		/// over.
		/// </summary>
		protected void ClearHighlight(GridTableControlCellMouseEventArgs e)
		{
			if (_LstProperty == null)
				return;

			string lastString = _LstProperty;
            _LstProperty = null;
			
			_LstRectangle = new Rectangle(0, 0, 0, 0);

			switch (lastString)
            {
                case "DisplayName":
                    if (_lastRecord != null)
                    {
                        e.TableControl.InvalidateRecordColumn(_lastRecord, _lastCol);
                        _lastRecord = null;
                        _lastCol = null;
                    }
                    break;
                case "StopPrice":
				case "LimitPrice":
					if (_lastRecord != null)
					{
						e.TableControl.InvalidateRecordColumn(_lastRecord, _lastCol);
						_lastRecord = null;
						_lastCol = null;
					}					
					break;
			}
		}

		protected bool StopLimitDisabled(PositionRowObject row)
		{
			if (UserManager.IsBetInputUser)
				return false;

			return false;
		}
		#endregion

        #region Delete Working Orders
        protected bool DeleteWorkingOrderDisabled(PositionRowObject row)
        {
            if (UserManager.IsBetInputUser)
                return false;

            return false;
        }
		#endregion

        #region Colours

		/// <summary>
		/// The colour accessors read the theme on each call, so a change to the theme object shows
		/// at the next repaint.
		/// </summary>
		protected Color size_SellColor
		{
			get
			{
				return _theme.Sell;
			}
		}

		protected Color size_BuyColor
		{
			get
			{
				return _theme.Buy;
			}
		}

		protected Color size_ZeroColor
		{
			get
			{
				return _theme.Zero;
			}
		}

		protected Color _ProfitText
		{
			get
			{
				return _theme.Sell;
			}
		}

		protected Color _SizeText
		{
			get
			{
				return _theme.RowText;
			}
		}

		protected Color _crFlashRow
		{
			get
			{
				return _theme.STATUS_COLOR_NEW;
			}
		}

		/// <summary>
		/// Colours by sign: positive gets the buy colour, negative the sell colour and zero the
		/// zero colour.
		/// </summary>
		protected Color ColourSize(decimal val)
		{
			if (val>0)
			{
				return size_BuyColor;
			}
			else if (val<0)
			{
				return size_SellColor;
			}
			
			return size_ZeroColor;
		}

		/// <summary>
		/// Styles one record cell by column name, then applies the row-wide state. Data that is not
		/// a PositionRowObject throws at the direct cast, and a null row gets no styling.
		/// </summary>
		protected virtual void RenderColumn(GridTableCellStyleInfoEventArgs e)
		{
			string name=e.TableCellIdentity.Column.Name;
			Record rec = e.Style.TableCellIdentity.DisplayElement.GetRecord();

            PositionRowObject row = (PositionRowObject)rec.GetData();

            if (row != null)
            {
                switch (name)
                {
                    case "Size":
                        RenderColumnSize(e, row);
                        break;
                    case "Deposit":
                        RenderColumnDeposit(e, row);
                        break;
                    case "Opening":
                        RenderColumnOpening(e, row);
                        break;
                    case "CurrentPrice":
                        RenderColumnCurrentPrice(e, row);
                        break;
                    case "Market":
                        RenderColumnMarket(e, rec, row);
                        break;
                    case STOP_TEXT_WORKING_ORDERS:
                    case STOP_TEXT_OPEN_POSITIONS:
                        RenderColumnStopPositions(e, name, rec, row);
                        break;
                    case "TypeName":
                        RenderColumnTypeName(e, row);
                        break;
                    case LIMIT_TEXT_WORKING_ORDERS:
                    case LIMIT_TEXT_OPEN_POSITIONS:
                        RenderColumnLimitPositions(e, name, rec, row);
                        break;
                }

                // Runs after the column-specific styling so it overrides it: a locked row replaces
                // backgrounds such as Size's sign colour and shows StopLimitStatus as the tooltip.
                // Otherwise a new row (Age below FLASHAGE) gets the flash background.
                if (row.Position != null && row.Position.IsPositionLocked)
                {
                    e.Style.BackColor = _crLockedRow;
                    e.Style.TextColor = _SizeText;
                    string cellTip = row.Position.StopLimitStatus;
                    if (!String.IsNullOrEmpty(cellTip))
                        e.Style.CellTipText = row.Position.StopLimitStatus;
                }
                else
                {
                    if (row.Age < FLASHAGE)
                    {
                        e.Style.BackColor = _crFlashRow;
                    }
                }
            }
		}

        /// <summary>
        /// A limit of 0 shows blank, and a row without price permission shows INVALID_PNL_TEXT.
        /// Otherwise the instrument supplies the number format, and with no instrument the grid's
        /// default format stays. The hovered cell also gets the highlight background.
        /// </summary>
        private void RenderColumnLimitPositions(GridTableCellStyleInfoEventArgs e, string columnName, Record record, PositionRowObject row)
        {
            if (row.LimitPrice == 0)
            {
                e.Style.CellValueType = typeof(string);
                e.Style.Text = string.Empty;
            }
            else if (!row.ShowPricesFromPermissions)
            {
                e.Style.CellValueType = typeof(string);
                e.Style.Text = INVALID_PNL_TEXT;
            }
            else if (row.Instrument != null)
            {
                e.Style.Format = row.Instrument.PriceFormatSpecifier((double)row.LimitPrice, 10);
            }

            // _lastCol is set only by HighlightCell, so this matches just the cell currently under
            // a StopPrice or LimitPrice hover.
            if (_lastCol != null && _lastCol.Name == columnName && record == _lastRecord)
            {
                SetTextColorForLockedRow(e);
                e.Style.BackColor = _crStopLossHighlight;
            }
        }

        /// <summary>
        /// Only rows whose StopType is "T", and that have price permission, show the trailing stop
        /// increment next to the type. Example: increment 5 with no instrument gives "T (5)". Every
        /// other row keeps the grid's text.
        /// </summary>
        private static void RenderColumnTypeName(GridTableCellStyleInfoEventArgs e, PositionRowObject row)
        {
            if (row.StopType == "T")
            {
                if (row.ShowPricesFromPermissions)
                {
                    string tds;
                    if (row.Instrument != null)
                    {
                        tds = row.Instrument.FormatPriceAsStringNoScaling(row.TrailingStopIncrement, false);
                    }
                    else
                    {
                        tds = row.TrailingStopIncrement.ToString("0.####");
                    }
                    string txt = string.Format("{0} ({1})", row.StopType, tds);
                    e.Style.Text = txt;
                }
            }
        }

        /// <summary>
        /// Swaps the check-box image to follow the item's Checked state; the sender must be a
        /// ToolStripMenuItem.
        /// </summary>
        protected void MenuItemCheckedChanged(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            tsmi.Image = tsmi.Checked ? CALRIRIX.CommonControls.Properties.Resources.Check_Box_Selected : CALRIRIX.CommonControls.Properties.Resources.Check_Box;
        }

        /// <summary>
        /// Same rules as the limit renderer for a zero stop and missing permission. A "T" row shows
        /// the stop level followed by its trailing distance as text. Example: stop 1.2345 and
        /// distance 0.001 with no instrument give "1.2345 (0.001)".
        /// </summary>
        private void RenderColumnStopPositions(GridTableCellStyleInfoEventArgs e, string columnName, Record record, PositionRowObject row)
        {
            if (row.StopPrice == 0)
            {
                e.Style.CellValueType = typeof(string);
                e.Style.Text = string.Empty;
            }
            else if (!row.ShowPricesFromPermissions)
            {
                e.Style.CellValueType = typeof(string);
                e.Style.Text = INVALID_PNL_TEXT;
            }
            else if (row.StopType == "T")
            {
                string stopVal;
                string trailingStopDistanceVal;
                if (row.Instrument != null)
                {
                    stopVal = row.Instrument.FormatPriceAsStringNoScaling((double)row.StopPrice, false);
                    trailingStopDistanceVal = row.Instrument.FormatPriceAsStringNoScaling(row.TrailingStopDistance, false);
                }
                else
                {
                    stopVal = row.StopPrice.ToString("0.####");
                    trailingStopDistanceVal = row.TrailingStopDistance.ToString("0.####");
                }
                string txt = string.Format("{0} ({1})", stopVal, trailingStopDistanceVal);
                e.Style.CellValueType = typeof(string);
                e.Style.Text = txt;
            }
            else
            {
                if (row.Instrument != null)
                {
                    e.Style.Format = row.Instrument.PriceFormatSpecifier((double)row.StopPrice, 10);
                }
            }

            if (_lastCol != null && _lastCol.Name == columnName && record == _lastRecord)
            {
                SetTextColorForLockedRow(e);
                e.Style.BackColor = _crStopLossHighlight;
            }
        }


        /// <summary>
        /// Chooses the Market column icon and tooltip from the market status, and unknown statuses
        /// look the same as Closed. For Open, Amending and OpenForAuction a different image index
        /// is used while this record's DisplayName strip is hovered.
        /// </summary>
        private void RenderColumnMarket(GridTableCellStyleInfoEventArgs e, Record record, PositionRowObject row)
        {
            switch (row.MarketStatus)
            {
                case MarketStatus.Closed:
                    e.Style.ImageIndex = 0;
                    e.Style.CellTipText = "Market Closed";
                    break;

                case MarketStatus.Amending:
                    if (_LstProperty == "DisplayName" && _lastRecord == record)
                    {
                        e.Style.ImageIndex = 5;
                    }
                    else
                    {
                        e.Style.ImageIndex = 3;
                    }                
                    e.Style.CellTipText = "Market is open for Orders and Edits only";
                    break;
                
                case MarketStatus.OpenForPhoneDealing:
                    e.Style.ImageIndex = 1;
                    e.Style.CellTipText = "Market open for phone dealing only";
                    break;
                case MarketStatus.Open:
                    if (_LstProperty == "DisplayName" && _lastRecord == record)
                    {
                        e.Style.ImageIndex = 4;
                    }
                    else
                    {
                        e.Style.ImageIndex = 2;
                    }                
                    e.Style.CellTipText = "Market Open";
                    break;
                case MarketStatus.OpenForAuction:
                    if (_LstProperty == "DisplayName" && _lastRecord == record)
                    {
                        e.Style.ImageIndex = 5;
                    }
                    else
                    {
                        e.Style.ImageIndex = 3;
                    }
                    e.Style.CellTipText = "Market is open for auction";
                    break;
                case MarketStatus.AuctionNoEdits:
                    e.Style.ImageIndex = 3;
                    e.Style.CellTipText = "Auction No Edits";
                    break;
                 case MarketStatus.Suspended:
                    e.Style.ImageIndex = 0;
                    e.Style.CellTipText = "Suspended";
                    break;

                default:
                    e.Style.ImageIndex = 0;
                    e.Style.CellTipText = "Market Closed";
                    break;
            }
        }

        /// <summary>
        /// Blanks the cell when CurrentPrice equals decimal.MaxValue or the row lacks price
        /// permission; otherwise only the number format is set.
        /// </summary>
        private static void RenderColumnCurrentPrice(GridTableCellStyleInfoEventArgs e, PositionRowObject row)
        {
            if (row.CurrentPrice == decimal.MaxValue || !row.ShowPricesFromPermissions)
            {
                e.Style.Text = "";
            }
            else
            {
                if (row.Instrument != null)
                {
                    e.Style.Format = row.Instrument.PriceFormatSpecifier((double)row.CurrentPrice, 10);
                }
            }
        }

        /// <summary>
        /// Blanks the cell when the row holds PositionRowObject.NoPrice or lacks price permission;
        /// otherwise the instrument's format is applied.
        /// </summary>
        private static void RenderColumnOpening(GridTableCellStyleInfoEventArgs e, PositionRowObject row)
        {
            if (row != null && (row.OpenPrice == PositionRowObject.NoPrice || !row.ShowPricesFromPermissions))
            {
                e.Style.Text = string.Empty;
            }
            else
            {
                if (row != null && row.Instrument != null)
                {
                    e.Style.Format = row.Instrument.PriceFormatSpecifier((double)row.OpenPrice, 10);
                }
            }
        }

        /// <summary>
        /// Positive sizes get an explicit plus sign and all sizes show up to eight decimals.
        /// Example: 1500 shows as "+1,500" and -2.5 as "-2.5". The background follows the sign of
        /// the size.
        /// </summary>
        protected virtual void RenderColumnSize(GridTableCellStyleInfoEventArgs e, PositionRowObject row)
        {
            Color col = ColourSize(row.Size);
            if (row.Size > 0)
            {
                e.Style.Format = "+#,0.########";
            }
            else
            {
                e.Style.Format = "#,0.########";
            }
            e.Style.TextColor = _SizeText;
            e.Style.BackColor = col;
        }

        /// <summary>
        /// Margined rows show underlined "Margined", which OnTableControlCellClick treats as the
        /// link to the margin form. Otherwise the cell is blank without permission or when its
        /// value is decimal.MaxValue. A Default or BaseCurrency display mode wraps the format in
        /// that currency's prefix and postfix.
        /// </summary>
        private void RenderColumnDeposit(GridTableCellStyleInfoEventArgs e, PositionRowObject row)
        {
            if (row == null) return;

            if (row.IsMargined)
            {
                e.Style.CellValueType = typeof(string);
                e.Style.Text = "Margined";
                e.Style.Font.Underline = true;
            }
            else if (!row.ShowPricesFromPermissions)
            {
                e.Style.Text = "";
            }
            else if ((decimal)e.Style.CellValue == decimal.MaxValue)
            {
                e.Style.Text = "";
            }
            else
            {
                string format = "#,0.00";
                Currency c = null;

                if (GetDisplayCurrency() == DisplayCurrencyModes.Default) c = row.OrderCurrency;
                else if (GetDisplayCurrency() == DisplayCurrencyModes.BaseCurrency) c = row.BaseCurrency;

                if (c != null)
                {
                    e.Style.Format = c.Prefix + format + c.Postfix;
                }
            }
        }

        /// <summary>
        /// Summary cells get aggregated text only while their group is collapsed. An expanded
        /// group's summary row is blanked with the alternating background, since its records are
        /// visible. The result is true on every path.
        /// </summary>
        protected virtual bool RenderSummaryColumn(GridTableCellStyleInfoEventArgs e, bool bFlashing)
        {
            e.Style.CellTipText = string.Empty;
            if (!e.TableCellIdentity.DisplayElement.ParentGroup.IsExpanded)
            {
                switch (e.TableCellIdentity.SummaryColumn.Name)
                {
                    case LIMIT_TEXT_WORKING_ORDERS:
                    case LIMIT_TEXT_OPEN_POSITIONS:
                        RenderSummaryColStopsOrLimitCols(e, false);
                        break;
                    case STOP_TEXT_WORKING_ORDERS:
                    case STOP_TEXT_OPEN_POSITIONS:
                        RenderSummaryColStopsOrLimitCols(e, true);
                        break;
                    case "Size":
                        RenderSummaryColSize(e);
                        break;
                    case "CurrentPrice":
                        RenderSummaryColCurrentPrice(e);
                        break;
                    case "Opening":
                        RenderSummaryColOpening(e);
                        break;
                    case "Deposit":
                        RenderSummaryColDeposit(e);
                        break;
                    default:
                        e.Style.Text = string.Empty;
                        e.Style.BackColor = _theme.RowBackAlternating;
                        e.Style.Text = "";
                        break;
                }
            }
            else
            {
                e.Style.Text = string.Empty;
                e.Style.BackColor = _theme.RowBackAlternating;
            }
            return true;
        }



        /// <summary>
        /// Feeds each record of the group to the functor and returns as soon as Operate returns
        /// true, skipping that group's child groups but not its siblings. level is shared by
        /// reference across the whole walk, so it counts the groups entered, not their depth; once
        /// it reaches 256, no further child groups are visited.
        /// </summary>
        public static void AggregrationTreeRecurse(Group group, ref IAggregationFunctor functor, ref int level)
        {
            foreach (Record childRecord in group.Records)
            {
                if (functor.Operate(childRecord))
                    return;
            }

            level++;
            if (level < 256)
            {
                foreach (Group childGroup in group.Groups)
                {
                    AggregrationTreeRecurse(childGroup, ref functor, ref level);
                }
            }
        }

        /// <summary>
        /// Treats the summary text as a total and shows it divided by the group's volume.
        /// DisplayName and Period groups show blank when FindTradeDirectionFunctor reports "Both";
        /// otherwise they divide by the first subgroup's volume. Account groups divide by the
        /// summed Size of their records, and BS groups by their own volume. Other groupings show
        /// "-", and text that does not parse shows blank.
        /// </summary>
        private void RenderSummaryColOpening(GridTableCellStyleInfoEventArgs e)
        {
            decimal firstNum;

            // The summary text is parsed with en-GB number rules, independent of the current
            // culture.
            if (decimal.TryParse(e.Style.Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat, out firstNum))
            {
                switch (e.TableCellIdentity.GroupedColumn.Name)
                {
                    case "DisplayName":
                    case "Period":
                        GridGroup g = e.TableCellIdentity.DisplayElement.ParentGroup;
                        int p = 0;
                        FindTradeDirectionFunctor ftdf = new FindTradeDirectionFunctor();
                        IAggregationFunctor i = ftdf;
                        AggregrationTreeRecurse(g, ref i, ref p);
                        if (ftdf.Direction != "Both")
                        {
                            GridGroup theSideGroup = e.TableCellIdentity.DisplayElement.ParentGroup.Groups[0];
                            RenderSumOfOpenPricesForGroup(e, theSideGroup, firstNum);
                        }
                        else
                            e.Style.Text = string.Empty;
                        break;
                    case "Account":
                        RenderSummaryColumnForAccountGroupLevel(e, ref firstNum);
                        break;
                    case "BS":
                        GridGroup theSideGroup1 = e.TableCellIdentity.DisplayElement.ParentGroup;
                        RenderSumOfOpenPricesForGroup(e, theSideGroup1, firstNum);
                        break;
                    default:
                        e.Style.Text = "-";
                        break;
                }
            }
            else
            {
                e.Style.Text = "";
            }
        }

        /// <summary>
        /// One fixed text value is blanked. Any other parsable text is formatted with the
        /// average-price decimals of the first record's instrument, or "0.00" if there is none.
        /// </summary>
        private static void RenderSummaryColCurrentPrice(GridTableCellStyleInfoEventArgs e)
        {
            if (e.Style.Text == "-9999.99")
            {
                e.Style.Text = "";
            }
            else
            {
                double firstNum;
                if (Double.TryParse(e.Style.Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat, out firstNum))
                {
                    string priceFormatSpecifier = "0.00";
                    Record record = e.Style.TableCellIdentity.DisplayElement.ParentGroup.FlattenedFilteredRecords[0];
                    if (record != null)
                    {
                        PositionRowObject positionRowObject = record.GetData() as PositionRowObject;
                        if (positionRowObject != null && positionRowObject.Instrument != null)
                            priceFormatSpecifier = positionRowObject.Instrument.PriceFormatSpecifier(0, InstrumentDefinition.AveragePriceDecimals);
                    }
                    e.Style.Text = firstNum.ToString(priceFormatSpecifier, System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);
                }
                else
                {
                    e.Style.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// DepositAggregationFunctor walks the group. A margined result shows "Margined" and an
        /// invalid one shows blank. Otherwise the Deposit or BaseCurrencyDeposit total is formatted
        /// per the display mode with the currency's prefix and postfix. When the total is 0 or
        /// decimal.MaxValue, or no currency applies, the grid's own summary text is kept.
        /// </summary>
        private void RenderSummaryColDeposit(GridTableCellStyleInfoEventArgs e)
        {
            GridGroup g = e.TableCellIdentity.DisplayElement.ParentGroup;
            DepositAggregationFunctor daf = new DepositAggregationFunctor();
            IAggregationFunctor i = daf;
            int p = 0;
            AggregrationTreeRecurse(g, ref i, ref p);

            if (daf.IsMargined)
            {
                e.Style.Text = "Margined";
            }
            else if (!daf.IsValid)
            {
                e.Style.Text = "";
            }
            else
            {
                string format = "#,0.00";
                Currency c = null;
                if (daf.FirstRow != null)
                {
                    decimal numResult = decimal.MaxValue;

                    if (GetDisplayCurrency() == DisplayCurrencyModes.Default)
                    {
                        c = daf.FirstRow.OrderCurrency;
                        numResult = daf.Deposit;
                    }
                    else if (GetDisplayCurrency() == DisplayCurrencyModes.BaseCurrency)
                    {
                        c = daf.FirstRow.BaseCurrency;
                        numResult = daf.BaseCurrencyDeposit;
                    }

                    if (c != null && numResult != 0 && numResult != decimal.MaxValue)
                    {
                        e.Style.Text = c.Prefix + numResult.ToString(format) + c.Postfix;
                    }
                }
            }
        }

        /// <summary>
        /// Reformats the summed size like a row's Size cell, sign colour included. Example: summary
        /// text "2500" becomes "+2,500" on the buy colour. Text that does not parse shows blank.
        /// </summary>
        private void RenderSummaryColSize(GridTableCellStyleInfoEventArgs e)
        {
            string formatString = "#,0.########";
            decimal firstNum;

            if (decimal.TryParse(e.Style.Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat, out firstNum))
            {
                if (firstNum > 0)
                {
                    formatString = "+#,0.########";
                }
                e.Style.BackColor = ColourSize(firstNum);
                e.Style.Text = firstNum.ToString(formatString, System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);
                e.Style.TextColor = _SizeText;
            }
            else
            {
                e.Style.Text = string.Empty;
            }
        }

        /// <summary>
        /// Shows the common stop or limit level of a group's rows. Any row without price permission
        /// shows INVALID_PNL_TEXT, differing levels show "-", a shared zero shows blank, and a
        /// shared level is rounded to two decimals (1.2345 gives "1.23"). The break only leaves the
        /// inner loop, but bInvalid stays set, so the outcome is the same.
        /// </summary>
        private static void RenderSummaryColStopsOrLimitCols(GridTableCellStyleInfoEventArgs e, bool stops)
        {
            switch (e.TableCellIdentity.GroupedColumn.Name)
            {
                case "DisplayName":
                    // DisplayName groups are handled only when they have exactly one subgroup;
                    // then the records two levels below are scanned. With more subgroups the cell
                    // is blank.
                    if (e.TableCellIdentity.DisplayElement.ParentGroup.Groups.Count == 1)
                    {
                        Group g = e.TableCellIdentity.DisplayElement.ParentGroup.Groups[0];
                        decimal val = 0; bool valValid = false; bool differentValues = false; bool bInvalid = false;
                        foreach (Group groupRow in g.Groups)
                        {
                            foreach (Record record in groupRow.Records)
                            {
                                PositionRowObject row = record.GetData() as PositionRowObject;
                                if (row != null)
                                {
                                    if (!row.ShowPricesFromPermissions)
                                    {
                                        bInvalid = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (!valValid)
                                        {
                                            val = stops ? row.StopPrice : row.LimitPrice;
                                            valValid = true;
                                        }
                                        else
                                        {
                                            if ((stops ? row.StopPrice : row.LimitPrice) != val)
                                            {
                                                differentValues = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (bInvalid)
                        {
                            e.Style.Text = INVALID_PNL_TEXT;
                        }
                        else if (differentValues)
                        {
                            e.Style.Text = "-";
                        }
                        else
                        {
                            if (val == 0)
                            {
                                e.Style.Text = "";
                            }
                            else
                            {
                                e.Style.Text = val.ToString("#0.##", System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);
                            }
                        }
                    }
                    else
                    {
                        e.Style.Text = string.Empty;
                    }
                    break;
                case "BS":
                    {
                        decimal val = 0; bool valValid = false; bool differentValues = false; bool bInvalid = false;
                        // BS groups scan the records of each direct subgroup.
                        foreach (Group groupRow in e.TableCellIdentity.DisplayElement.ParentGroup.Groups)
                        {
                            foreach (Record record in groupRow.Records)
                            {
                                PositionRowObject row = record.GetData() as PositionRowObject;
                                if (row != null)
                                {
                                    if (!row.ShowPricesFromPermissions)
                                    {
                                        bInvalid = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (!valValid)
                                        {
                                            val = stops ? row.StopPrice : row.LimitPrice;
                                            valValid = true;
                                        }
                                        else
                                        {
                                            if ((stops ? row.StopPrice : row.LimitPrice) != val)
                                            {
                                                differentValues = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (bInvalid)
                        {
                            e.Style.Text = INVALID_PNL_TEXT;
                        }
                        else if (differentValues)
                        {
                            e.Style.Text = "-";
                        }
                        else
                        {
                            if (val == 0)
                            {
                                e.Style.Text = string.Empty;
                            }
                            else
                            {
                                e.Style.Text = val.ToString("#0.##", System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);
                            }
                        }
                        break;
                    }
                case "Account":
                    {
                        decimal val = 0; bool valValid = false; bool differentValues = false; bool bInvalid = false;
                        // Account groups scan their own direct records.
                        foreach (Record record in e.TableCellIdentity.DisplayElement.ParentGroup.Records)
                        {
                            PositionRowObject row = record.GetData() as PositionRowObject;
                            if (row != null)
                            {
                                if (!row.ShowPricesFromPermissions)
                                {
                                    bInvalid = true;
                                    break;
                                }
                                else
                                {
                                    if (!valValid)
                                    {
                                        val = stops ? row.StopPrice : row.LimitPrice;
                                        valValid = true;
                                    }
                                    else
                                    {
                                        if ((stops ? row.StopPrice : row.LimitPrice) != val)
                                        {
                                            differentValues = true;
                                        }
                                    }
                                }
                            }
                        }

                        if (bInvalid)
                        {
                            e.Style.Text = INVALID_PNL_TEXT;
                        }
                        else if (differentValues)
                        {
                            e.Style.Text = "-";
                        }
                        else
                        {
                            if (val == 0)
                            {
                                e.Style.Text = string.Empty;
                            }
                            else
                            {
                                e.Style.Text = val.ToString("#0.##", System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);
                            }
                        }
                        break;
                    }
                default:
                    e.Style.Text = string.Empty;
                    break;
            }
        }
        /// <summary>
        /// Average price for a group: the given total divided by the volume that
        /// VolumeAggregationFunctor sums over the group. Example: 3000 over a volume of 2 gives
        /// 1500, formatted with the instrument's average-price decimals. A zero volume shows "-".
        /// </summary>
        private static void RenderSumOfOpenPricesForGroup(GridTableCellStyleInfoEventArgs e, Group theSideGroup, decimal theNum)
        {
            decimal sumVol = 0;
            InstrumentDefinition instr = null;
            VolumeAggregationFunctor vaf = new VolumeAggregationFunctor();
            IAggregationFunctor i = vaf;
            int p = 0;
            AggregrationTreeRecurse(theSideGroup, ref i, ref p);
            sumVol = vaf.Volume;
            instr = vaf.Instrument;

            if (sumVol != 0)
            {
                decimal theResult = theNum / sumVol;
                string priceFormatSpecifier = "0.00";
                if (instr != null)
                    priceFormatSpecifier = instr.PriceFormatSpecifier((double)theResult, InstrumentDefinition.AveragePriceDecimals);

                e.Style.Text = theResult.ToString(priceFormatSpecifier, System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);
            }
            else
            {
                e.Style.Text = "-";
            }
        }

        /// <summary>
        /// Divides the summary total by the summed Size of the group's direct records and writes
        /// the average back through d. Example: 250 over sizes 2 and 3 gives 50. Sizes that cancel,
        /// such as 2 and -2, sum to 0 and show "-".
        /// </summary>
        private static void RenderSummaryColumnForAccountGroupLevel(GridTableCellStyleInfoEventArgs e, ref decimal d)
        {
            decimal sumSize = 0;
            string formatSpecifier = "0.00";
            InstrumentDefinition instr = null;
            foreach (Record record in e.TableCellIdentity.DisplayElement.ParentGroup.Records)
            {
                PositionRowObject row = record.GetData() as PositionRowObject;
                if (row != null)
                {
                    if (instr == null)
                        instr = row.Instrument;
                    sumSize += row.Size;
                }
            }

            if (sumSize == 0)
            {
                e.Style.Text = "-";
            }
            else
            {
                d = d / sumSize;

                if (instr != null)
                    formatSpecifier = instr.PriceFormatSpecifier((double)d, InstrumentDefinition.AveragePriceDecimals);

                e.Style.Text = d.ToString(formatSpecifier, System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);
            }
        }


        /// <summary>
        /// Colours group-related cells. It returns false at once for cells with no grouped column.
        /// In indent, preview, records and top-level areas, BS groups get the row text colour, and
        /// DisplayName groups get alternating shading by group position. Caption rows get black
        /// text, BS captions get buy or sell backgrounds, and Account or Period indent cells get
        /// the alternating background.
        /// </summary>
        protected virtual bool ColourGroupings(GridTableCellStyleInfoEventArgs e)
        {
            if (e.TableCellIdentity.GroupedColumn == null)
                return false;

            int flashingCount = 0;
            Record childRec;

            if (IsIndentCell(e.TableCellIdentity.TableCellType) || e.TableCellIdentity.TableCellType == GridTableCellType.RecordPreviewArea || e.TableCellIdentity.TableCellType == GridTableCellType.RecordsArea ||
                e.TableCellIdentity.TableCellType == GridTableCellType.TopLevelGroupArea)
            {
                if (e.TableCellIdentity.GroupedColumn.Name == "BS" && e.TableCellIdentity.DisplayElement.ParentGroup.FilteredRecords.Count > 0)
                {
                    if (!e.TableCellIdentity.DisplayElement.ParentGroup.IsExpanded)
                        foreach (Record rec in e.Style.TableCellIdentity.DisplayElement.ParentGroup.FlattenedFilteredRecords)
                        {
                            childRec = rec;
                        }
                    e.Style.TextColor = _SizeText;

                    if (flashingCount > 0)
                    {
                        e.Style.BackColor = _crFlashRow;
                    }
                }
                else if (e.TableCellIdentity.GroupedColumn.Name == "DisplayName")
                {
                    if (!e.TableCellIdentity.DisplayElement.ParentGroup.IsExpanded)
                        foreach (Record rec in e.Style.TableCellIdentity.DisplayElement.ParentGroup.FlattenedFilteredRecords)
                        {
                            childRec = rec;
                        }

                    if (flashingCount > 0)
                    {
                        if (e.TableCellIdentity.SummaryColumn == null || e.TableCellIdentity.SummaryColumn.Name != "Size")
                            e.Style.BackColor = _crFlashRow;
                    }
                    else
                    {
                        // Prefers the parent group's category, so every subgroup of one instrument
                        // takes the same shade; the group's own category is used only when the
                        // parent has none.
                        object catO = null;
                        if (e.TableCellIdentity.DisplayElement.ParentGroup.ParentGroup != null)
                        {
                            catO = e.TableCellIdentity.DisplayElement.ParentGroup.ParentGroup.Category;
                        }
                        if (catO == null)
                        {
                            catO = e.TableCellIdentity.DisplayElement.ParentGroup.Category;
                        }

                        // Groups at even positions (0, 2, 4 and so on) get the alternating
                        // background on non-indent cells, while odd positions keep the default.
                        if (e.TableCellIdentity.DisplayElement.ParentChildTable.Groups.FindGroup(catO) % 2 == 0)
                        {
                            if (!IsIndentCell(e.TableCellIdentity.TableCellType))
                            {
                                e.Style.BackColor = _theme.RowBackAlternating;
                            }
                        }
                    }
                }
            }
            else if (e.TableCellIdentity.TableCellType == GridTableCellType.CaptionRow)
            {
                e.Style.TextColor = Color.Black;

            }

            if (e.TableCellIdentity.GroupedColumn.Name == "BS")
            {
                GridCaptionRow summaryRow = e.TableCellIdentity.DisplayElement as GridCaptionRow;
                if (summaryRow != null)
                {
                    CaptionSection caption = summaryRow.GetCaptionSection();

                    // Checks the caption's own category first, then its parent's, so captions
                    // nested under a "Buy" group also take the buy colour; everything else gets
                    // the sell colour.
                    if ((caption.ParentGroup.Category).ToString() == BUY_TEXT)
                    {
                        e.Style.BackColor = size_BuyColor;
                    }
                    else if ((caption.ParentGroup.ParentGroup.Category).ToString() == BUY_TEXT)
                    {
                        e.Style.BackColor = size_BuyColor;
                    }
                    else
                    {
                        e.Style.BackColor = size_SellColor;
                    }
                }
            }
            else if (e.TableCellIdentity.GroupedColumn.Name ==  "Account" || e.TableCellIdentity.GroupedColumn.Name == "Period")
            {
                if (IsIndentCell(e.TableCellIdentity.TableCellType))
                {
                    e.Style.BackColor = _theme.RowBackAlternating;
                }
            }

            return (flashingCount > 0);
        }

        /// <summary>
        /// True for the four indent or drop-area cell types that the colouring treats as margins
        /// and not as data cells.
        /// </summary>
        private bool IsIndentCell(GridTableCellType cellType)
        {
            return cellType == GridTableCellType.GridRecordRowIndentCell ||
                        cellType == GridTableCellType.GridCaptionRowIndentCell ||
                        cellType == GridTableCellType.GridGroupDropAreaStyleCell ||
                        cellType == GridTableCellType.GridRecordRowPreviewIndentCell;
        }

        /// <summary>
        /// Returns its argument unchanged: only bet-input users may amend a locked row.
        /// </summary>
        public static bool CanAmendLockedRow(bool isBetInputUser)
        {
            return isBetInputUser;
        }

        /// <summary>
        /// Grouping levels; only Full is used here, written by Serialise.
        /// </summary>
        public enum Level
        {
            Full = 0,
            Market = 1,
            Direction = 2
        }

        /// <summary>
        /// Grouping modes set through SetGroupingType; Month and Summary change behaviour in the
        /// shown code.
        /// </summary>
        public enum EGroupingType
        {
            None,
            Month,
            Asset,
            Summary,
            IGUSWorkingOrders
        }
        #endregion
	}
}
