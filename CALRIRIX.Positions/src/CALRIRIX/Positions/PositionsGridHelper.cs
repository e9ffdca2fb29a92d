/*
 * Applies one fixed look and set of options to a Syncfusion grouping grid, with its colours taken
 * from the supplied theme. A single static method sets cell colours and borders, row heights,
 * grouping captions and summaries, and options that turn off editing, adding and removing of
 * records. It then adds a record filter so that only records whose Visible field is above zero are
 * listed. The method keeps no state of its own, but each call adds one more filter to the grid's
 * table descriptor.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Globalization;

using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Windows.Forms.Grid ;
using Syncfusion.Grouping;
using CALRIRIX.CommonControls.ThemeFactory;

namespace CALRIRIX.Positions
{
    /// <summary>
    /// Holds only the static styling method and has no fields or instance state.
    /// </summary>
    class PositionsGridHelper 
    {
        /// <summary>
        /// Expects a non-null theme, since only the grid is checked. After the two guards pass, a
        /// null theme throws when its first colour is read, and the grid is left partly styled.
        /// </summary>
        public static void Appearance(GridGroupingControl theGrid, ITheme theme) 
        { 
            // A null grid, or a grid with no Appearance object, makes the method return with
            // nothing changed and no exception.
            if (theGrid == null) return;
            if (theGrid.Appearance == null) return;
            theGrid.Appearance.AlternateRecordFieldCell.Interior = new BrushInfo(theme.RowBackAlternating);
            theGrid.Appearance.AnyCell.Borders.Bottom = new GridBorder(GridBorderStyle.Solid);
            theGrid.Appearance.AnyCell.Borders.Left = new GridBorder(GridBorderStyle.Standard, Color.Black, GridBorderWeight.Thin);
            theGrid.Appearance.AnyCell.Borders.Right = new GridBorder(GridBorderStyle.Solid);
            theGrid.Appearance.AnyCell.Borders.Top = new GridBorder(GridBorderStyle.Standard,Color.Black,GridBorderWeight.Thin);
            theGrid.Appearance.AnyCell.Interior = new BrushInfo(Color.Transparent);
            // Header cells go back to their default cell type before they are styled, so any
            // earlier cell type on AnyHeaderCell does not carry over to the bold, left-aligned,
            // theme-coloured headers.
            theGrid.Appearance.AnyHeaderCell.ResetCellType();
            theGrid.Appearance.AnyHeaderCell.Font.Bold = true;
            theGrid.Appearance.AnyHeaderCell.TextColor = theme.RowText;
            theGrid.Appearance.AnyHeaderCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            theGrid.Appearance.AnyHeaderCell.Interior = new BrushInfo(theme.HeaderBack);
            theGrid.Appearance.AnyHeaderCell.Themed = false;
            theGrid.Appearance.AnyHeaderCell.ShowButtons = GridShowButtons.Show;
            theGrid.Appearance.AnyIndentCell.Borders.Left = new GridBorder(GridBorderStyle.Solid);
            theGrid.Appearance.AnyIndentCell.Borders.Top = new GridBorder(GridBorderStyle.Solid);
            theGrid.Appearance.AnyRecordFieldCell.AutoSize = true;
            // Record cells show static text, and AllowEdit is also turned off further down.
            // CultureInfo("") is the invariant culture, so values format the same whatever the
            // machine's locale.
            theGrid.Appearance.AnyRecordFieldCell.CellType = "Static";
            theGrid.Appearance.AnyRecordFieldCell.Clickable = true;
            theGrid.Appearance.AnyRecordFieldCell.CultureInfo = new CultureInfo("");
            theGrid.Appearance.AnyRecordFieldCell.DropDownStyle = GridDropDownStyle.Exclusive;
            theGrid.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Center;
            theGrid.Appearance.AnyRecordFieldCell.Interior = new BrushInfo(theme.RowBack);
            theGrid.Appearance.AnyRecordFieldCell.TextColor = theme.RowText;
            // Summary cells and group captions share the alternating background, so a group's
            // caption and its summary row look alike.
            theGrid.Appearance.AnySummaryCell.Interior = new BrushInfo(theme.RowBackAlternating);
            theGrid.Appearance.GroupCaptionCell.CellType = "Static";
            theGrid.Appearance.GroupCaptionCell.Font.Bold = true;
            theGrid.Appearance.GroupCaptionCell.TextColor = theme.RowTextAlternating;  
            theGrid.Appearance.GroupCaptionCell.Interior = new BrushInfo(theme.RowBackAlternating);
            // These four uniform margins of 2 are replaced further down by a GridMarginsInfo with
            // 3 and 2 values, and only the later values stay on the grid.
            theGrid.Appearance.GroupCaptionPlusMinusCell.BorderMargins.Bottom = 2;
            theGrid.Appearance.GroupCaptionPlusMinusCell.BorderMargins.Left = 2;
            theGrid.Appearance.GroupCaptionPlusMinusCell.BorderMargins.Right = 2;
            theGrid.Appearance.GroupCaptionPlusMinusCell.BorderMargins.Top = 2;
            theGrid.Appearance.GroupCaptionPlusMinusCell.TextColor = theme.RowTextAlternating;
            theGrid.Appearance.GroupCaptionPlusMinusCell.Interior = new BrushInfo(theme.RowBackAlternating);
            // Sets the caption text colour again, to the same theme value assigned above.
            theGrid.Appearance.GroupCaptionCell.TextColor = theme.RowTextAlternating;     
            theGrid.Appearance.GroupCaptionSummaryCell.Enabled = false;
            theGrid.Appearance.GroupCaptionSummaryCell.Interior = new BrushInfo(theme.RowBackAlternating);
            theGrid.Appearance.TopLeftHeaderCell.Clickable = false;
            theGrid.Appearance.TopLeftHeaderCell.FloatCell = false;
            theGrid.Appearance.TopLeftHeaderCell.FloodCell = false;
            theGrid.Appearance.TopLeftHeaderCell.Interior = new BrushInfo(theme.RowBack);
            // Black is set on the control, on its table control and, further down, on the table
            // style.
            theGrid.BackColor = Color.Black;
            theGrid.TableControl.BackColor = Color.Black;
            theGrid.BorderStyle = BorderStyle.Fixed3D;
            // Two caption formats are set: this one on the grid's ChildGroupOptions, and a shorter
            // "{Category}" on the TableDescriptor's ChildGroupOptions below.
            theGrid.ChildGroupOptions.CaptionText = "{CategoryCaption}: {Category} ";
            theGrid.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            theGrid.ForeColor = theme.RowText;
            theGrid.InsertRemoveBehaviorWithEndEdit = GridListChangedInsertRemoveBehavior.ScrollWithImmediateUpdate;
            theGrid.ShowRelationFields = ShowRelationFields.Hide;
            // Editing, adding and removing records are all turned off, which keeps the grid
            // read-only together with the static cell type.
            theGrid.TableDescriptor.AllowEdit = false;
            theGrid.TableDescriptor.AllowNew = false;
            theGrid.TableDescriptor.AllowRemove = false;
            // Group captions carry the "Sum" summary row's cells, while separate summary rows
            // under each group are hidden.
            theGrid.TableDescriptor.ChildGroupOptions.CaptionSummaryRow = "Sum";
            theGrid.TableDescriptor.ChildGroupOptions.CaptionText = "{Category}";
            theGrid.TableDescriptor.ChildGroupOptions.ShowCaptionSummaryCells = true;
            theGrid.TableDescriptor.ChildGroupOptions.ShowSummaries = false;
            theGrid.TableDescriptor.ForceEmptyRelations = false;
            theGrid.TableOptions.RecordRowHeight = 17;
            theGrid.TableOptions.AllowSelection = GridSelectionFlags.None;
            theGrid.TableOptions.CaptionRowHeight = 16;
            theGrid.TableOptions.ColumnHeaderRowHeight = 17;
            theGrid.TableOptions.DefaultColumnWidth = 100;
            theGrid.TableOptions.IndentWidth = 16;
            theGrid.TableOptions.ListBoxSelectionColorOptions = GridListBoxSelectionColorOptions.RowIndicators;
            theGrid.TableOptions.ListBoxSelectionCurrentCellOptions = GridListBoxSelectionCurrentCellOptions.ToggleCheckMark;
            theGrid.TableOptions.ListBoxSelectionMode = SelectionMode.MultiExtended;
            theGrid.TableOptions.ListBoxSelectionOutlineBorder = new GridBorder();
            theGrid.TableOptions.ListBoxSelectionRecursive = true;
            theGrid.TableOptions.ShowRowHeader = false;
            theGrid.TableOptions.ShowTableIndent = false;
            theGrid.TableOptions.ShowRecordPlusMinus = true;
            theGrid.ThemesEnabled = false;
            theGrid.TopLevelGroupOptions.CaptionText = "";
            theGrid.TopLevelGroupOptions.ShowCaption = false;
            // The grid does not redraw everything when the list changes, does not bind to the
            // currency manager and does not cache record values, so displayed values are read from
            // the records.
            theGrid.UseDefaultsForFasterDrawing = true;
            theGrid.InvalidateAllWhenListChanged = false;
            theGrid.UpdateDisplayFrequency = 0;
            theGrid.BindToCurrencyManager = false;
            theGrid.CacheRecordValues = false;
            theGrid.TableModel.TableStyle.BackColor = Color.Black;
            theGrid.Appearance.GroupCaptionPlusMinusCell.Borders.All = new GridBorder(GridBorderStyle.Solid);
            theGrid.Appearance.GroupIndentCell.Borders.All = new GridBorder(GridBorderStyle.Solid);
            theGrid.Appearance.GroupIndentICell.Borders.All = new GridBorder(GridBorderStyle.Solid);
            theGrid.Appearance.GroupIndentLCell.Borders.All = new GridBorder(GridBorderStyle.Solid);
            theGrid.Appearance.GroupIndentTCell.Borders.All = new GridBorder(GridBorderStyle.Solid);
            // Replaces the uniform margin of 2 set earlier. These 3 and 2 values are the ones the
            // plus-minus cell keeps.
            theGrid.Appearance.GroupCaptionPlusMinusCell.BorderMargins= new GridMarginsInfo(3, 2, 3, 2);
            theGrid.Appearance.GroupCaptionPlusMinusCell.Trimming = StringTrimming.None;
            theGrid.Appearance.GroupCaptionPlusMinusCell.WrapText = false;

            // Colour assignments repeated after the border and margin changes. These are the final
            // values for the plus-minus cell.
            theGrid.Appearance.GroupCaptionPlusMinusCell.BackColor = theme.RowBackAlternating;
            theGrid.Appearance.GroupCaptionPlusMinusCell.TextColor = theme.RowTextAlternating;


            // Borders.All made the top border solid just above. Here it goes back to NotSet, while
            // the right border is set solid explicitly.
            theGrid.Appearance.GroupCaptionPlusMinusCell.Borders.Top = new GridBorder(GridBorderStyle.NotSet);
            theGrid.Appearance.GroupCaptionPlusMinusCell.Borders.Right = new GridBorder(GridBorderStyle.Solid);

            // The expression keeps only records whose Visible field is greater than zero, so a
            // Visible of 0 or a negative value hides the record. Each call adds a new descriptor,
            // so running this method twice on one grid leaves two identical filters.
            RecordFilterDescriptor visFilter = new RecordFilterDescriptor("[Visible] > 0");
            // Add the filter to the table descriptor
            theGrid.TableDescriptor.RecordFilters.Add(visFilter);

        }
    }
}
