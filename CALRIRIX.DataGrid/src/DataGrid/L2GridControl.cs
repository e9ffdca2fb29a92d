/*
 * Grid control with a dark house style. SetGridStyle applies a style sheet, row selector images
 * and the ImageText viewer mapping between one BeginInit and EndInit. The constructor builds a
 * BUY/SELL combo editor whose drop-down rows and edited cells take the trade colours. The FontSize
 * setter rescales the font and column widths, then rebuilds the selector images.
 */
using System;
using CALRIRIX.VisualStyle.PreDefinedColours;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Editors;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;
using Xceed.UI;

namespace CALRIRIX.DataGrid
{
  public class L2GridControl: GridControl
  {
    #region members
    /// <summary>
    /// Row style 0 takes the buy colour and row style 1 the sell colour, matching the order of the
    /// BUY and SELL items.
    /// </summary>
    private readonly StyleSheet m_styleSheetBuySell = new StyleSheet();
    private readonly ComboBoxEditor m_comboBuySell = new ComboBoxEditor();
    #endregion members

    #region constructors
    public L2GridControl()
    {
      //sets the style for this comboBoxEditor
      m_styleSheetBuySell.DataRows.Add(new VisualGridElementStyle());
      m_styleSheetBuySell.DataRows[0].ForeColor = L2ScreenColours.L2ForeColor;
      m_styleSheetBuySell.DataRows[0].BackColor = L2TradeColours.Buy;

      m_styleSheetBuySell.DataRows.Add(new VisualGridElementStyle());
      m_styleSheetBuySell.DataRows[1].ForeColor = L2ScreenColours.L2ForeColor;
      m_styleSheetBuySell.DataRows[1].BackColor = L2TradeColours.Sell;

      m_comboBuySell.Columns.Add(new ColumnInfo("Side", typeof(string)));
      m_comboBuySell.Items.Add("BUY");
      m_comboBuySell.Items.Add("SELL");
      m_comboBuySell.TemplateControl.DropDownControl.ScrollBars = GridScrollBars.ForcedVertical;
      m_comboBuySell.TemplateControl.DropDownControl.ApplyStyleSheet(m_styleSheetBuySell);
      ((CellEditorManager) m_comboBuySell).GettingControlValue += SideComboEditor_GettingControlValue;
    }
    #endregion constructors

    #region overrides
    /// <summary>
    /// All changes sit between BeginInit and EndInit, so the grid takes them as one batch.
    /// </summary>
    public virtual void SetGridStyle()
    {
      BeginInit();

      //sets the grid background
      var defaultStyleSheet = new StyleSheet();
      defaultStyleSheet.Grid.BorderStyle = BorderStyle;
      defaultStyleSheet.Grid.BackColor = L2ScreenColours.L2BackColor;
      defaultStyleSheet.Grid.ForeColor = L2ScreenColours.L2ForeColor;
      defaultStyleSheet.Grid.Font = new Font("Arial", 8.25F);
      defaultStyleSheet.Grid.SelectionBackColor = L2ScreenColours.L2GridSelectionBackColor;
      defaultStyleSheet.Grid.SelectionForeColor = L2ScreenColours.L2GridSelectionForeColor;
      defaultStyleSheet.Grid.InactiveSelectionBackColor = L2ScreenColours.L2GridInactiveSelBackColor;
      defaultStyleSheet.Grid.InactiveSelectionForeColor = L2ScreenColours.L2GridInactiveSelForeColor;
      defaultStyleSheet.Grid.GridLineColor = Color.Gray;

      //sets the grid headings
      defaultStyleSheet.ColumnManagerRow.BackColor = L2ScreenColours.L2BackColor;
      defaultStyleSheet.ColumnManagerRow.ForeColor = L2ScreenColours.L2ForeColor;
      defaultStyleSheet.RowSelectorPane.BackColor = defaultStyleSheet.ColumnManagerRow.BackColor;
      defaultStyleSheet.RowSelectorPane.ForeColor = defaultStyleSheet.ColumnManagerRow.ForeColor;
      defaultStyleSheet.ColumnManagerRow.Font = new Font(defaultStyleSheet.Grid.Font, FontStyle.Bold);

      //sets the style for the data rows
      defaultStyleSheet.DataRows.Add(new VisualGridElementStyle());
      // Data rows use black text, since their backgrounds are the light cream and white row
      // colours.
      defaultStyleSheet.DataRows[0].ForeColor = L2ScreenColours.L2BackColor;
      defaultStyleSheet.DataRows[0].BackColor = L2ScreenColours.L2GridRowBackGround1;

      defaultStyleSheet.DataRows.Add(new VisualGridElementStyle());
      defaultStyleSheet.DataRows[1].ForeColor = L2ScreenColours.L2BackColor;
      defaultStyleSheet.DataRows[1].BackColor = L2ScreenColours.L2GridRowBackGround2;

      ApplyStyleSheet(defaultStyleSheet);

      SingleClickEdit = true;

      //define the grid background for blending colours when dealing with locked cells
      GradientMap.GradientMode = GradientMode.Horizontal;
      GradientMap.GradientStops.Add(new GradientStop(0, Color.Black));
      GradientMap.GradientStops.Add(new GradientStop(1, Color.FromArgb(61, 61, 61)));

      //updates the image list
      UpdateRowSelectorPaneImageList();

      //the settings
      RowSelectorPane.CurrentImageIndex = 0;
      // These indices, with 0 for current above, point into the list built by
      // UpdateRowSelectorPaneImageList: 1 default, 2 edit and insert, 3 selected, 4 error;
      // reordering its Add calls shifts every image.
      RowSelectorPane.DefaultImageIndex = 1;
      RowSelectorPane.EditImageIndex = 2;
      RowSelectorPane.SelectedImageIndex = 3;
      RowSelectorPane.InsertImageIndex = 2;
      RowSelectorPane.ErrorImageIndex = 4;
      RowSelectorPane.BackColor = L2ScreenColours.L2BackColor;
      RowSelectorPane.OverrideUIStyle = true;

      // Cells holding an ImageText get their icon and text through this viewer's query handlers.
      CellViewerManagerMapping.Add(typeof(ImageText), new L2IconCellViewerManager());

      EndInit();
    }
    #endregion overrides

    #region methods
    /// <summary>
    /// Replaces the image list on each call; with a footer row, the image size is set to the pane
    /// width by the first footer row's height before the images are added.
    /// </summary>
    public void UpdateRowSelectorPaneImageList()
    {
      //images in the rowHeader
      RowSelectorPane.ImageList = new ImageList();
      if (FooterRows.Count > 0)
        RowSelectorPane.ImageList.ImageSize = new Size(RowSelectorPane.Width, FooterRows[0].Height);
      RowSelectorPane.ImageList.Images.Add(L2GridResource.RowCurrent);
      RowSelectorPane.ImageList.Images.Add(L2GridResource.RowDefault);
      RowSelectorPane.ImageList.Images.Add(L2GridResource.RowEdit);
      RowSelectorPane.ImageList.Images.Add(L2GridResource.RowSelected);
      RowSelectorPane.ImageList.Images.Add(L2GridResource.RowError);
    }

    /// <summary>
    /// BUY and SELL colour the cell with the matching trade colour, any other text resets its
    /// background, and a null value leaves the colour unchanged.
    /// </summary>
    public void SideComboEditor_GettingControlValue(object sender, GettingEditorControlValueEventArgs e)
    {
      if (e.CellValue != null)
      {
        switch (e.CellValue.ToString())
        {
          case "BUY": e.Cell.BackColor = L2TradeColours.Buy; break;
          case "SELL": e.Cell.BackColor = L2TradeColours.Sell; break;
          default: e.Cell.ResetBackColor(); break;
        }
      }
    }
    #endregion methods

    #region properties
    //changes the fonts in the grid and scales the column widths to match
    public float FontSize
    {
      set
      {
        //sets the grid font
        var originalFontSize = Font.SizeInPoints;
        Font = new Font(Font.FontFamily, value);

        // Widths follow the square root of the font ratio, so columns grow more slowly than the
        // font: 8.25 to 12 points gives about 1.206, and a 100-pixel column becomes 120.
        var scale = Math.Sqrt( value / originalFontSize);

        // Update columns to reflect new font size
        foreach (Column displayColumn in Columns)
        {
          // Adjust the width by the same scale as that of the font.
          var newWidth = (int)(scale *  displayColumn.Width); 
          
          // If width is set to fixed size or if calculated is outside limits, then adjust it
          if (displayColumn.MinWidth == displayColumn.MaxWidth && displayColumn.MinWidth != -1)
          {
            // A fixed-width column has both limits moved to the new width so the assignment below
            // is not clamped.
            displayColumn.MinWidth = displayColumn.MaxWidth = newWidth ;
          }
          else
          {
            if (newWidth < displayColumn.MinWidth)
            {
              // A column that would shrink below its minimum keeps its width and limits.
              continue; // don't adjust this column; decrease in size is set by minWidth
            }
            // In this branch the maximum is only raised, never lowered.
            if (newWidth > displayColumn.MaxWidth && displayColumn.MaxWidth != -1)
              displayColumn.MaxWidth = newWidth;
          }
          displayColumn.Width = newWidth ;
        }
        UpdateRowSelectorPaneImageList();
      }
    }

    public StyleSheet BuySellStyleSheet { get { return m_styleSheetBuySell; } }

    public ComboBoxEditor BuySellComboBoxEditor { get { return m_comboBuySell; } }
    #endregion properties
  }
}
