// Stand-in for Xceed Grid for WinForms (Xceed.Grid.Viewers), written from the project's calls.
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Xceed.Grid.Editors;
using Xceed.UI;

namespace Xceed.Grid.Viewers
{
  public enum ImageArea { LeftOfText }

  public enum ViewerImageAlignment { MiddleCenter }

  public class QueryViewerImageEventArgs : EventArgs
  {
    public QueryViewerImageEventArgs(GridElement gridElement, Image image)
    {
      GridElement = gridElement;
      Image = image;
    }

    public GridElement GridElement { get; private set; }
    public Image Image { get; set; }
  }

  public class QueryViewerTextEventArgs : EventArgs
  {
    public QueryViewerTextEventArgs(GridElement gridElement, string text)
    {
      GridElement = gridElement;
      Text = text;
    }

    public GridElement GridElement { get; private set; }
    public string Text { get; set; }
  }

  /// <summary>
  /// Paints a cell's value: the text (QueryText may replace it) and an optional image (from QueryImage)
  /// placed by ImageArea, ImageAlignment, ImageSize and ImagePadding.
  /// </summary>
  public class CellViewerEventArgs : EventArgs
  {
    public CellViewerEventArgs(Control control, Cell cell)
    {
      Control = control;
      Cell = cell;
    }

    public Control Control { get; private set; }
    public Cell Cell { get; private set; }
  }

  public class CellViewerManager
  {
    private static readonly MethodInfo s_onPaint = typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance);
    private readonly string m_propertyName;

    public CellViewerManager()
    {
    }

    /// <summary>A viewer painting the control, given the cell value in its property, in each cell.</summary>
    public CellViewerManager(Control control, string propertyName)
    {
      Control = control;
      m_propertyName = propertyName;
    }

    public Control Control { get; private set; }

    public event EventHandler<CellViewerEventArgs> SettingControlAppearance;
    public event EventHandler<QueryViewerImageEventArgs> QueryImage;
    public event EventHandler<QueryViewerTextEventArgs> QueryText;

    public ImageArea ImageArea { get; set; }
    public ViewerImageAlignment ImageAlignment { get; set; }
    /// <summary>Empty: the image's own size.</summary>
    public Size ImageSize { get; set; }
    public Margins ImagePadding { get; set; }
    public bool PreserveImageAspectRatio { get; set; }

    internal void Paint(Cell cell, GridPaintEventArgs e)
    {
      var handled = false;
      PaintCellForeground(cell, e, ref handled);
    }

    protected virtual string GetText(Cell cell)
    {
      var formattable = cell.Value as IFormattable;
      if (formattable != null && !string.IsNullOrEmpty(cell.FormatSpecifier))
        return formattable.ToString(cell.FormatSpecifier, CultureInfo.CurrentCulture);
      return Convert.ToString(cell.Value);
    }

    protected internal virtual void PaintCellForeground(Cell cell, GridPaintEventArgs e, ref bool handled)
    {
      if (handled)
        return;
      if (Control != null)
      {
        Control.GetType().GetProperty(m_propertyName)?.SetValue(Control, cell.Value, null);
        SettingControlAppearance?.Invoke(this, new CellViewerEventArgs(Control, cell));
        Control.Bounds = e.DisplayRectangle;
        s_onPaint.Invoke(Control, new object[] { new PaintEventArgs(e.Graphics, e.DisplayRectangle) });
        handled = true;
        return;
      }
      var textArgs = new QueryViewerTextEventArgs(cell, GetText(cell));
      QueryText?.Invoke(this, textArgs);
      var imageArgs = new QueryViewerImageEventArgs(cell, null);
      QueryImage?.Invoke(this, imageArgs);

      var textArea = e.DisplayRectangle;
      var image = imageArgs.Image;
      if (image != null)
      {
        // ImageArea and ImageAlignment are never read here: the image always goes left of the
        // text, centred vertically, whereas Xceed places it by both properties.
        var size = ImageSize.IsEmpty ? image.Size : ImageSize;
        if (PreserveImageAspectRatio)
        {
          var scale = Math.Min(size.Width / (float) image.Width, size.Height / (float) image.Height);
          size = new Size((int) (image.Width * scale), (int) (image.Height * scale));
        }
        // LeftOfText: a column as wide as the padded image at the left; the text takes the rest.
        var areaWidth = size.Width + ImagePadding.Left + ImagePadding.Right;
        var inner = new Rectangle(textArea.X + ImagePadding.Left, textArea.Y + ImagePadding.Top,
                                  size.Width, textArea.Height - ImagePadding.Top - ImagePadding.Bottom);
        e.Graphics.DrawImage(image, inner.X, inner.Y + (inner.Height - size.Height) / 2, size.Width, size.Height);
        textArea = new Rectangle(textArea.X + areaWidth, textArea.Y, Math.Max(0, textArea.Width - areaWidth), textArea.Height);
      }

      var alignment = cell.ParentColumn?.HorizontalAlignment == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Near;
      using (var brush = new SolidBrush(e.DisplayVisualStyle.ForeColor))
      using (var format = new StringFormat(StringFormatFlags.NoWrap) { Alignment = alignment, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
        e.Graphics.DrawString(textArgs.Text ?? string.Empty, e.DisplayVisualStyle.Font, brush, textArea, format);
      handled = true;
    }
  }

  /// <summary>Text viewer with an edit mask.</summary>
  /// <summary>Shows the text of the cell value's item in a bound list or DataSet table.</summary>
  public class ComboBoxViewer : CellViewerManager
  {
    private readonly BoundItems m_boundItems;

    public ComboBoxViewer()
    {
    }

    public ComboBoxViewer(object dataSource, string dataMember, string valueMember, string format)
    {
      m_boundItems = new BoundItems(dataSource, dataMember, valueMember, format);
    }

    protected override string GetText(Cell cell)
    {
      return m_boundItems != null ? m_boundItems.TextOf(cell.Value) : base.GetText(cell);
    }
  }

  public class TextViewer : CellViewerManager
  {
    public TextViewer(string mask)
    {
      // The mask is only kept; this stub paints the plain text, whereas the Xceed TextViewer shows
      // the value through the mask.
      Mask = mask;
    }

    public string Mask { get; private set; }
  }
}
