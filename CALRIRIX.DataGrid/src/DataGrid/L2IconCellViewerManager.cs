/*
 * Viewer for ImageText values: it answers the grid's image and text queries from the cell's
 * ImageText and paints through the shading and current-cell border of L2CellViewerManager.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using CALRIRIX.GeneralFunctionLibrary;
using Xceed.Grid;
using Xceed.Grid.Viewers;
using Xceed.UI;

namespace CALRIRIX.DataGrid
{
  public class L2IconCellViewerManager: L2CellViewerManager
  {
    public L2IconCellViewerManager()
    {
      //Style the cell viewer to show image left justified with text.
      ImageArea = ImageArea.LeftOfText;
      // Images are drawn left of the text in a 13x13 box with a one-pixel margin.
      ImageAlignment = ViewerImageAlignment.MiddleCenter;

      //Set other display properties.
      ImageSize = new Size(13, 13);
      ImagePadding = new Margins(1);
      PreserveImageAspectRatio = true;

      QueryImage += QueryImageHandler;
      QueryText += QueryTextHandler;
    }

    public void QueryImageHandler(object sender, QueryViewerImageEventArgs e)
    {
      // A cell whose value is not an ImageText leaves the event's image and text as the grid
      // supplied them.
      var cell = e.GridElement as DataCell;
      if (cell != null)
      {
        var imageText = cell.Value as ImageText;
        if (imageText != null && imageText.Image != null)
          e.Image = imageText.Image;
      }
    }

    public void QueryTextHandler(object sender, QueryViewerTextEventArgs e)
    {
      var cell = e.GridElement as DataCell;
      if (cell != null)
      {
        var imageText = cell.Value as ImageText;
        if (imageText != null)
          e.Text = imageText.Text;
      }
    }
  }
}
