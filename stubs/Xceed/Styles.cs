// Stand-in for Xceed Grid for WinForms (style sheets, paint arguments, Xceed.UI helpers), written from the project's calls.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.Grid
{
  /// <summary>Colours and font of a grid element; empty colours and a null font leave the element's own.</summary>
  public class VisualGridElementStyle
  {
    public Color BackColor { get; set; } = Color.Empty;
    public Color ForeColor { get; set; } = Color.Empty;
    public Font Font { get; set; }

    // Read only from the style sheet's Grid style.
    public BorderStyle? BorderStyle { get; set; }
    public Color SelectionBackColor { get; set; } = Color.Empty;
    public Color SelectionForeColor { get; set; } = Color.Empty;
    public Color InactiveSelectionBackColor { get; set; } = Color.Empty;
    public Color InactiveSelectionForeColor { get; set; } = Color.Empty;
    public Color GridLineColor { get; set; } = Color.Empty;
  }

  /// <summary>A set of styles that GridControl.ApplyStyleSheet copies onto a grid; data row styles alternate.</summary>
  public class StyleSheet
  {
    public VisualGridElementStyle Grid { get; } = new VisualGridElementStyle();
    public VisualGridElementStyle ColumnManagerRow { get; } = new VisualGridElementStyle();
    public VisualGridElementStyle RowSelectorPane { get; } = new VisualGridElementStyle();
    public List<VisualGridElementStyle> DataRows { get; } = new List<VisualGridElementStyle>();
  }

  /// <summary>Paint arguments of one cell: the graphics origin is the cell's top left corner.</summary>
  public class GridPaintEventArgs
  {
    public GridPaintEventArgs(Graphics graphics, Rectangle bounds, VisualGridElementStyle displayVisualStyle)
    {
      Graphics = graphics;
      ClientRectangle = DisplayRectangle = bounds;
      DisplayVisualStyle = displayVisualStyle;
    }

    public Graphics Graphics { get; private set; }
    public Rectangle ClientRectangle { get; private set; }
    public Rectangle DisplayRectangle { get; private set; }
    public VisualGridElementStyle DisplayVisualStyle { get; private set; }
  }
}

namespace Xceed.UI
{
  public struct Margins
  {
    public Margins(int all)
    {
      Left = Top = Right = Bottom = all;
    }

    public int Left { get; set; }
    public int Top { get; set; }
    public int Right { get; set; }
    public int Bottom { get; set; }
  }

  public enum GradientMode { Horizontal }

  public enum UIStyle { Standard }

  public class GradientStop
  {
    public GradientStop(double position, Color color)
    {
      Position = position;
      Color = color;
    }

    public double Position { get; private set; }
    public Color Color { get; private set; }
  }

  /// <summary>Colour stops the grid keeps for blending over locked cells.</summary>
  public class GradientMap
  {
    public GradientMode GradientMode { get; set; }
    public List<GradientStop> GradientStops { get; } = new List<GradientStop>();
  }
}
