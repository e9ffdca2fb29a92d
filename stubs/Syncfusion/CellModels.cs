// Stand-in for the Syncfusion grid library: cell models and renderers, and the helpers the renderers call.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Syncfusion.Diagnostics
{
    public static class TraceUtil
    {
        public static void TraceExceptionCatched(Exception ex) => System.Diagnostics.Trace.WriteLine(ex);
    }
}

namespace Syncfusion.Windows.Forms
{
    public static class ExceptionManager
    {
        /// <summary>Whether a handler took the exception; there are none, so the caller rethrows.</summary>
        public static bool RaiseExceptionCatched(object sender, Exception ex) => false;
    }

    public static class ImageUtil
    {
        public static Image ConvertToImage(object value) => value is byte[] bytes ? Image.FromStream(new MemoryStream(bytes)) : null;
    }
}

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridModelProperties
    {
        public bool BlackWhite { get; set; }
    }

    /// <summary>The cells' data side: the registered cell models by cell type name.</summary>
    public class GridModel
    {
        public Dictionary<string, GridCellModelBase> CellModels { get; } = new Dictionary<string, GridCellModelBase>();
        public GridModelProperties Properties { get; } = new GridModelProperties();
    }

    public class GridCellModelBase
    {
        protected GridCellModelBase(GridModel grid) { }
        protected GridCellModelBase(SerializationInfo info, StreamingContext context) { }
        public bool AllowFloating { get; set; }
        public virtual GridCellRendererBase CreateRenderer(GridControlBase control) => new GridStaticCellRenderer(control, this);
        /// <summary>
        /// Returns the style's Text and ignores the row, the column and any format. In Syncfusion
        /// the method gives the formatted text, or the text being edited in the current cell.
        /// </summary>
        public string GetFormattedOrActiveTextAt(int rowIndex, int colIndex, GridStyleInfo style) => style.Text;
    }

    public class GridStaticCellModel : GridCellModelBase
    {
        public GridStaticCellModel(GridModel grid) : base(grid) { }
        protected GridStaticCellModel(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>The control that shows the cells.</summary>
    public abstract class GridControlBase : Control
    {
        public event GridDrawCellDisplayTextEventHandler DrawCellDisplayText;
        public GridModel Model { get; protected set; }
        /// <summary>
        /// In this stub PrintingMode is always false. In Syncfusion it is true while the grid is
        /// being printed.
        /// </summary>
        public bool PrintingMode => false;
        public bool IsRightToLeft() => RightToLeft == RightToLeft.Yes;
        public Control GetGridWindow() => this;
        public void RaiseDrawCellDisplayText(GridDrawCellDisplayTextEventArgs e) => DrawCellDisplayText?.Invoke(this, e);
        /// <summary>The cell's rectangle in the control, empty when it is not shown.</summary>
        internal abstract Rectangle GetCellBounds(int rowIndex, int colIndex);
    }

    public class GridDrawCellDisplayTextEventArgs : EventArgs
    {
        /// <summary>
        /// The stub drops the graphics and style arguments. Syncfusion's event arguments expose
        /// them as Graphics and Style.
        /// </summary>
        public GridDrawCellDisplayTextEventArgs(Graphics graphics, string displayText, Rectangle textRectangle, GridStyleInfo style)
        {
            DisplayText = displayText; TextRectangle = textRectangle;
        }
        public string DisplayText { get; set; }
        public Rectangle TextRectangle { get; set; }
        public bool Cancel { get; set; }
    }

    public delegate void GridDrawCellDisplayTextEventHandler(object sender, GridDrawCellDisplayTextEventArgs e);

    public class GridCellRendererBase
    {
        protected GridCellRendererBase(GridControlBase grid, GridCellModelBase model) { Grid = grid; Model = model; }
        public GridControlBase Grid { get; }
        public GridCellModelBase Model { get; }
        protected string ControlText => string.Empty;

        public Rectangle GetCellClientRectangle(int rowIndex, int colIndex, GridStyleInfo style, bool margins) =>
            margins ? RemoveMargins(Grid.GetCellBounds(rowIndex, colIndex), style) : Grid.GetCellBounds(rowIndex, colIndex);

        protected Rectangle GetCellBoundsCoreInt(int rowIndex, int colIndex, bool margins) => Grid.GetCellBounds(rowIndex, colIndex);
        /// <summary>
        /// In this stub ShouldDrawEditing is always false. In Syncfusion it is true for the current
        /// cell while that cell is being edited.
        /// </summary>
        protected bool ShouldDrawEditing(int rowIndex, int colIndex) => false;

        protected Rectangle RemoveMargins(Rectangle rect, GridStyleInfo style)
        {
            var m = style.BorderMargins;
            return new Rectangle(rect.X + m.Left, rect.Y + m.Top, Math.Max(rect.Width - m.Left - m.Right, 0), Math.Max(rect.Height - m.Top - m.Bottom, 0));
        }

        internal void Draw(Graphics g, Rectangle rect, int rowIndex, int colIndex, GridStyleInfo style) => OnDraw(g, rect, rowIndex, colIndex, style);

        /// <summary>Draws the cell's text in its rectangle.</summary>
        protected virtual void OnDraw(Graphics graphics, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            var color = style.Enabled == false ? Color.DimGray : style.TextColor;
            GridStaticCellRenderer.DrawText(graphics, style.Text, style.GdipFont, RemoveMargins(clientRectangle, style), style, color, false, false);
        }
    }

    public class GridStaticCellRenderer : GridCellRendererBase
    {
        public GridStaticCellRenderer(GridControlBase grid, GridCellModelBase model) : base(grid, model) { }

        public static void DrawImage(Graphics g, ImageList images, int index, Rectangle rect, bool rightToLeft) => g.DrawImage(images.Images[index], rect.Location);

        public static void DrawImage(Graphics g, ImageList images, int index, Rectangle rect, Rectangle clip, bool rightToLeft)
        {
            var state = g.Save();
            g.SetClip(clip);
            g.DrawImage(images.Images[index], rect.Location);
            g.Restore(state);
        }

        public static void DrawText(Graphics g, string text, Font font, Rectangle rect, GridStyleInfo style, Color color, bool inRed, bool rightToLeft)
        {
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix |
                        (style.HorizontalAlignment == GridHorizontalAlignment.Right ? TextFormatFlags.Right
                         : style.HorizontalAlignment == GridHorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
            TextRenderer.DrawText(g, text, font, rect, inRed ? Color.Red : color, flags);
        }
    }

    public static class GridImageUtil
    {
        public static void DrawImage(Image image, Rectangle cellRect, Graphics g, Rectangle clientRect, GridStyleInfo style, bool rightToLeft) =>
            g.DrawImage(image, clientRect.Location);
    }
}
