/*
 * Checks the styled grid control by building a small grid in code, applying its style, and then
 * reading back either its properties or the pixels of a bitmap it paints into. NewGrid gives each
 * test the same layout: columns ColumnWidth pixels wide under one fixed header row of
 * L2ColumnManagerCell cells. Because of that, a pixel position follows from CellsLeft, the header
 * height and the row height. Other tests cover font rescaling of column widths, the buy/sell combo
 * editor's cell colours, the period and width format providers, and ImageText cell images.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.DataGrid;
using CALRIRIX.VisualStyle.PreDefinedColours;
using Xceed.Grid;
using Xunit;

namespace CALRIRIX.Tests
{
  public class DataGridTests
  {
    /// <summary>
    /// Width of every column NewGrid makes, so pixel probes are offsets of it; for example, the
    /// middle of the second column is CellsLeft + 60 + 30.
    /// </summary>
    private const int ColumnWidth = 60;

    /// <summary>The grid as a form holds it, painted into a bitmap as the screen would show it.</summary>
    private class PaintedGrid : L2GridControl
    {
      /// <summary>
      /// Calls the protected OnPaint with a Graphics over a bitmap of the control's full size, so
      /// the grid paints without being shown on a form; the caller disposes the returned bitmap.
      /// </summary>
      public Bitmap Render()
      {
        var bitmap = new Bitmap(Width, Height);
        using (var g = Graphics.FromImage(bitmap))
          OnPaint(new PaintEventArgs(g, ClientRectangle));
        return bitmap;
      }
    }

    /// <summary>
    /// Builds an unbound 400x200 grid with one string column per field name, in the order given. It
    /// adds one fixed header row whose cell for each field is an L2ColumnManagerCell initialised
    /// with that name; tests add the data rows afterwards.
    /// </summary>
    private static PaintedGrid NewGrid(params string[] fields)
    {
      var grid = new PaintedGrid { Size = new Size(400, 200) };
      var header = new ColumnManagerRow();
      foreach (var field in fields)
      {
        grid.Columns.Add(new Column(field, typeof(string)) { Width = ColumnWidth });
        var headerCell = new L2ColumnManagerCell();
        headerCell.Initialize(field);
        header.Cells.Add(headerCell);
      }
      grid.FixedHeaderRows.Add(header);
      return grid;
    }

    /// <summary>Left edge of the first column: after the row selector pane and the fixed column splitter.</summary>
    private static int CellsLeft(GridControl grid)
    {
      return grid.RowSelectorPane.Width + (grid.FixedColumnSplitter.Visible ? grid.FixedColumnSplitter.Width : 0);
    }

    private static void AssertColour(Color expected, Color actual)
    {
      // Compares ARGB values rather than Color values, because Color equality also compares
      // whether a colour is named, and pixels read from a bitmap never are.
      Assert.Equal(expected.ToArgb(), actual.ToArgb());
    }

    [Fact]
    public void SetGridStyle_GivesTheGridTheScreenColours()
    {
      var grid = NewGrid("Symbol", "Side");
      var first = grid.DataRows.AddNew();
      var second = grid.DataRows.AddNew();

      // Called after both rows exist, and the asserts expect the first row to get background 1 and
      // the second background 2.
      grid.SetGridStyle();

      Assert.Equal(L2ScreenColours.L2BackColor, grid.BackColor);
      Assert.Equal(L2ScreenColours.L2ForeColor, grid.ForeColor);
      Assert.Equal(L2ScreenColours.L2GridSelectionBackColor, grid.SelectionBackColor);
      Assert.Equal(L2ScreenColours.L2GridInactiveSelBackColor, grid.InactiveSelectionBackColor);
      Assert.Equal(L2ScreenColours.L2GridRowBackGround1, first.BackColor);
      Assert.Equal(L2ScreenColours.L2GridRowBackGround2, second.BackColor);
      // A data row's fore colour is expected to be the screen back colour, not the grid's fore
      // colour.
      Assert.Equal(L2ScreenColours.L2BackColor, first.ForeColor);
      var header = grid.FixedHeaderRows[0];
      Assert.Equal(L2ScreenColours.L2BackColor, header.BackColor);
      Assert.Equal(L2ScreenColours.L2ForeColor, header.ForeColor);
      Assert.True(header.Font.Bold);
      Assert.Equal(L2ScreenColours.L2BackColor, grid.RowSelectorPane.BackColor);
      // current, default, edit, selected and error images, read from the part's resources
      Assert.Equal(5, grid.RowSelectorPane.ImageList.Images.Count);
    }

    [Fact]
    public void StyledGrid_PaintsRowShadingSelectionCurrentCellAndSortArrow()
    {
      var grid = NewGrid("Symbol", "Side");
      var rows = new[] { grid.DataRows.AddNew(), grid.DataRows.AddNew(), grid.DataRows.AddNew() };
      grid.SetGridStyle();
      // as the watch list grids do: every column paints through the shading viewer
      var viewer = new L2CellViewerManager();
      foreach (Column column in grid.Columns)
        column.CellViewerManager = viewer;
      // Sorting on Side, the last column, makes the header draw the arrow probed near its right
      // edge below.
      grid.Columns["Side"].SortDirection = SortDirection.Ascending;
      rows[1].IsSelected = true;
      // The current cell is the Side cell of the third row, so its left border lies on the
      // boundary at left + ColumnWidth.
      grid.CurrentCell = rows[2].Cells["Side"];

      var header = grid.FixedHeaderRows[0];
      var left = CellsLeft(grid);
      // Rows start under the header and all have the first row's height, so row i starts at header
      // height plus i row heights.
      Func<int, int> rowTop = i => header.Height + i * rows[0].Height;
      using (var bitmap = grid.Render())
      {
        var middle = rows[0].Height / 2;
        // unselected rows: dark grey over the first row colour; a selected row shows the selection colour
        AssertColour(L2ScreenColours.L2DarkGrey, bitmap.GetPixel(left + ColumnWidth / 2, rowTop(0) + middle));
        AssertColour(L2ScreenColours.L2GridInactiveSelBackColor, bitmap.GetPixel(left + ColumnWidth / 2, rowTop(1) + middle));
        // the current cell gets an orange border
        AssertColour(L2ScreenColours.L2Orange, bitmap.GetPixel(left + ColumnWidth, rowTop(2) + middle));
        // The middle of the current cell keeps the unselected shading; only its edge is orange.
        AssertColour(L2ScreenColours.L2DarkGrey, bitmap.GetPixel(left + ColumnWidth + ColumnWidth / 2, rowTop(2) + middle));
        // ascending sort: a triangle pointing up near the right edge of the header
        var size = header.Font.SizeInPoints;
        // The arrow is expected in a box one font size wide whose left side is 1.5 sizes in from
        // the header's right edge, and x is the box's centre; with left 20 and a 10pt font: 20 +
        // 120 - 15 + 5 = 130.
        var x = left + 2 * ColumnWidth - size * 1.5F + size / 2;
        var y = (header.Height - size) / 2;
        // An upward triangle fills the bottom centre of its box but not the top left corner, so
        // the second probe, a third of a size left of centre near the top, sees the header back
        // colour.
        AssertColour(Color.WhiteSmoke, bitmap.GetPixel((int) x, (int) (y + size * 0.8F)));
        AssertColour(L2ScreenColours.L2BackColor, bitmap.GetPixel((int) (x - size * 0.35F), (int) (y + size * 0.15F)));
      }
    }

    [Fact]
    public void FontSize_RescalesColumnWidthsWithinMinAndMaxWidth()
    {
      var grid = NewGrid("Free", "Fixed", "Min", "Max");
      // Starts from a known 8pt font, so the ratio to 32pt is exactly 4.
      grid.Font = new Font("Arial", 8F);
      grid.Columns["Free"].Width = 100;
      var fixedWidth = grid.Columns["Fixed"];
      fixedWidth.MinWidth = fixedWidth.MaxWidth = 50;
      fixedWidth.Width = 50;
      grid.Columns["Min"].Width = 40;
      grid.Columns["Min"].MinWidth = 35;
      grid.Columns["Max"].Width = 80;
      grid.Columns["Max"].MaxWidth = 90;

      grid.FontSize = 32F; // four times the size: widths times two

      // The width factor is the square root of the font size ratio: 32 / 8 = 4 gives 2, and later
      // 2 / 32 = 1/16 gives 1/4.
      Assert.Equal(32F, grid.Font.SizeInPoints);
      Assert.Equal(200, grid.Columns["Free"].Width);
      Assert.Equal(100, fixedWidth.Width);
      Assert.Equal(100, fixedWidth.MinWidth);
      Assert.Equal(100, fixedWidth.MaxWidth);
      Assert.Equal(80, grid.Columns["Min"].Width);
      Assert.Equal(160, grid.Columns["Max"].Width);
      Assert.Equal(160, grid.Columns["Max"].MaxWidth);

      grid.FontSize = 2F; // a sixteenth: widths divided by four, but never below MinWidth

      // Free goes 200 / 4 = 50 and Max goes 160 / 4 = 40.
      Assert.Equal(50, grid.Columns["Free"].Width);
      Assert.Equal(25, fixedWidth.Width);
      Assert.Equal(80, grid.Columns["Min"].Width);
      Assert.Equal(40, grid.Columns["Max"].Width);
    }

    [Fact]
    public void BuySellComboEditor_ColoursTheEditedCellBySide()
    {
      var grid = NewGrid("Side");
      var editor = grid.BuySellComboBoxEditor;
      grid.Columns["Side"].CellEditorManager = editor;
      var row = grid.DataRows.AddNew();
      grid.SetGridStyle();
      // Once the grid is styled, the editor's drop-down is expected to hold BUY then SELL, each
      // row coloured with its trade colour.
      var dropDownRows = editor.TemplateControl.DropDownControl.DataRows;
      Assert.Equal("BUY", dropDownRows[0].Cells[0].Value);
      Assert.Equal(L2TradeColours.Buy, dropDownRows[0].BackColor);
      Assert.Equal("SELL", dropDownRows[1].Cells[0].Value);
      Assert.Equal(L2TradeColours.Sell, dropDownRows[1].BackColor);

      var cell = row.Cells["Side"];
      // Each change is made in a fresh edit through the editor's template control, and the cell's
      // value and back colour are then read directly.
      cell.EnterEdit();
      editor.TemplateControl.Value = "SELL";
      Assert.Equal("SELL", cell.Value);
      Assert.Equal(L2TradeColours.Sell, cell.BackColor);

      cell.EnterEdit();
      editor.TemplateControl.Value = null; // no value: the colour stays
      Assert.Equal(L2TradeColours.Sell, cell.BackColor);

      cell.EnterEdit();
      editor.TemplateControl.Value = "BUY";
      Assert.Equal(L2TradeColours.Buy, cell.BackColor);

      cell.EnterEdit();
      editor.TemplateControl.Value = "HOLD"; // other text: back to the row's colour
      Assert.Equal(row.BackColor, cell.BackColor);
    }

    [Fact]
    public void PeriodFormatProvider_ShowsPeriodsByDisplayMode()
    {
      // Formats the period through a provider built for the given display mode: 'Undated' shows
      // '-' in mode 0, mode 0 otherwise shows the text as it is, modes 3 and 9 shorten Z24Dec to
      // Dec, and mode 5 shows '-'.
      Func<int, string, string> format = (mode, period) => string.Format(new L2PeriodFormatProvider(mode), "{0}", period);
      Assert.Equal("-", format(0, "Undated"));
      Assert.Equal("Z24Dec", format(0, "Z24Dec"));
      Assert.Equal("Dec", format(3, "Z24Dec"));
      Assert.Equal("Dec", format(9, "Z24Dec"));
      Assert.Equal("-", format(5, "Z24Dec"));
    }

    [Fact]
    public void WidthFormatProvider_CutsLabelsToWidth()
    {
      // A provider of width 2 cuts longer text to its first two characters and passes text of that
      // length unchanged.
      Assert.Equal("CL", string.Format(new L2WidthFormatProvider(2), "{0}", "CLOSE"));
      Assert.Equal("1m", string.Format(new L2WidthFormatProvider(2), "{0}", "1m"));
    }

    [Fact]
    public void ImageText_ShowsTheImageOfItsIndexOrTheErrorImage()
    {
      // This grid has no header row, so its first data row starts at the top of the bitmap, which
      // the pixel probe below relies on.
      var grid = new PaintedGrid { Size = new Size(300, 100) };
      grid.Columns.Add(new Column("Status", typeof(object)) { Width = ColumnWidth });
      grid.SetGridStyle();
      var red = new Bitmap(13, 13);
      using (var g = Graphics.FromImage(red))
        g.Clear(Color.Red);
      // Registers a list of one image, so index 0 is valid and index 7 is out of range.
      ImageText.SetImageList(new Image[] { red });
      var known = grid.DataRows.AddNew().Cells["Status"];
      known.Value = new ImageText(known, 0, "Live");
      var unknown = grid.DataRows.AddNew().Cells["Status"];
      unknown.Value = new ImageText(unknown, 7, "Lost");

      var images = new Dictionary<GridElement, Image>();
      var texts = new Dictionary<GridElement, string>();
      // The grid's viewer mapped for ImageText values, expected to be set by SetGridStyle; its
      // query events report the image and text it picks for each cell while painting.
      var viewer = grid.CellViewerManagerMapping[typeof(ImageText)];
      viewer.QueryImage += (s, e) => images[e.GridElement] = e.Image;
      viewer.QueryText += (s, e) => texts[e.GridElement] = e.Text;
      using (var bitmap = grid.Render())
      {
        Assert.Same(red, images[known]);
        Assert.Equal("Live", texts[known]);
        // The probe 7 pixels into the first row is expected to land inside the 13-pixel red image.
        AssertColour(Color.Red, bitmap.GetPixel(CellsLeft(grid) + 7, known.ParentRow.Height / 2));
        // out of range: the row error image of the part's resources
        Assert.NotNull(images[unknown]);
        Assert.NotSame(red, images[unknown]);
        Assert.Equal(new Size(16, 16), images[unknown].Size);
      }
    }
  }
}
