/*
 * Draws a grid cell whose right end holds a fixed resource icon and whose remaining left part is
 * drawn like an ordinary static cell. OnDraw splits the client rectangle with GetIconRectangle,
 * hands the left part to OnDrawDefault, then paints the icon last so it sits on top. OnDrawDefault
 * follows the steps of a default static cell in turn: an optional ImageList image, an optional
 * image decoded from a byte array, and otherwise formatted or error text. The grid's
 * DrawCellDisplayText event can alter or cancel that text.
 */
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class ParentSymbolCellRenderer : GridStaticCellRenderer
    {
        private readonly Image _iconImage;

        public ParentSymbolCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
            // Loaded once when the renderer is built and reused for every cell this renderer
            // draws.
            _iconImage = Properties.Resources.NewWave;
        }

        protected override void OnDraw(Graphics graphics, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            var iconRect = GetIconRectangle(clientRectangle);
            // Example: a cell 100 px wide and 20 px high gets a 20 px icon, leaving 80 px for
            // text; a cell narrower than its height gives all of its width to the icon, so no text
            // is drawn.
            var remainingWidth = clientRectangle.Width - iconRect.Width;
            if (remainingWidth > 0)
            {
                // draw remaining cell client area
                var rect = new Rectangle(clientRectangle.X, clientRectangle.Y, remainingWidth, clientRectangle.Height);
                OnDrawDefault(graphics, rect, rowIndex, colIndex, style);
            }

            // draw the icon
            graphics.DrawImage(_iconImage, iconRect);
        }

        private void OnDrawDefault(Graphics graphics, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            var displayTextInRed = false;
            var displayText = string.Empty;
            if (!clientRectangle.IsEmpty)
            {
                int imageIndex = style.ImageIndex;

                // -1 means no ImageList image; an index past the end of the list is skipped as
                // well.
                if (imageIndex != -1)
                {
                    var imageLst = style.ImageList;
                    if (imageLst != null && imageIndex < imageLst.Images.Count)
                    {
                        // the image part should be aligned to the top and left of the entire
                        // cell rectangle
                        Rectangle rectAlignTopLeft = GetCellBoundsCoreInt(rowIndex, colIndex, true);

                        var rectClip = GetCellBoundsCoreInt(rowIndex, colIndex, false);

                        // An empty clip bound leaves rectClip as it is, so only a real clip region
                        // narrows it.
                        if (graphics.ClipBounds.IsEmpty == false)
                        {
                            rectClip.Intersect(Rectangle.Ceiling(graphics.ClipBounds));
                        }

                        // clip to right and bottom if image rectangle bigger than cell rectangle
                        if (rectClip.Contains(rectAlignTopLeft))
                        {
                            // If the whole image fits inside the clip it is drawn unclipped; if it
                            // is partly visible it is drawn with the clip rectangle; if it lies
                            // fully outside, nothing is drawn.
                            GridStaticCellRenderer.DrawImage(graphics, imageLst, imageIndex, rectAlignTopLeft, Grid.IsRightToLeft());
                        }
                        else if (rectClip.IntersectsWith(rectAlignTopLeft))
                        {
                            GridStaticCellRenderer.DrawImage(graphics, imageLst, imageIndex, rectAlignTopLeft, rectClip, Grid.IsRightToLeft());
                        }
                    }
                }

                // get text rectangle without stuff taken away by the borders and spacing
                var textRectangle = RemoveMargins(clientRectangle, style);

                // text + spacing smaller than cell available space
                if (!textRectangle.IsEmpty)
                {
                    // Records whether a byte-array image was painted; while false, the cell falls
                    // back to text.
                    bool drawn = false;

                    // Tried only when the style opts in and the value is typed as byte[]; a
                    // conversion that returns null also falls through to text.
                    if (style.ImageFromByteArray && (style.CellValueType == typeof(byte[])))
                    {
                        try
                        {
                            Image img = Syncfusion.Windows.Forms.ImageUtil.ConvertToImage(style.CellValue);

                            if (img != null)
                            {
                                Rectangle cellRect = GetCellBoundsCoreInt(rowIndex, colIndex, false);
                                // Right-to-left applies when the style sets it explicitly or
                                // inherits it from a right-to-left grid.
                                bool isRightToLeft = (style.RightToLeft == RightToLeft.Inherit && Grid.IsRightToLeft())
                                            || style.RightToLeft == RightToLeft.Yes;
                                GridImageUtil.DrawImage(img, cellRect, graphics, clientRectangle, style, isRightToLeft);
                                drawn = true;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            System.Console.WriteLine("Image conversion from ByteArray failed. Set GridStyleInfo.ImageFromByteArray = false; to prevent this exception.");
                            Syncfusion.Diagnostics.TraceUtil.TraceExceptionCatched(ex);
                            // If the exception manager does not handle the exception it is
                            // rethrown; otherwise drawn stays false and the text path runs.
                            if (!Syncfusion.Windows.Forms.ExceptionManager.RaiseExceptionCatched(this, ex))
                                throw;
                        }
                    }

                    if (!drawn)
                    {
                        // figure out what display text is and switch text to display text if necessary
                        try
                        {
                            // A cell being edited shows the editor's live text rather than the
                            // stored formatted value.
                            if (ShouldDrawEditing(rowIndex, colIndex))
                                displayText = ControlText;
                            else
                                displayText = Model.GetFormattedOrActiveTextAt(rowIndex, colIndex, style);
                        }
                        catch (System.Exception ex)
                        {
                            Syncfusion.Diagnostics.TraceUtil.TraceExceptionCatched(ex);
                            if (!Syncfusion.Windows.Forms.ExceptionManager.RaiseExceptionCatched(this, ex))
                                throw;

                            // When formatting fails and the exception is handled, the raw style
                            // text is drawn instead, in red.
                            displayText = style.Text;
                            displayTextInRed = true;
                        }


                        // A style error replaces whatever text was found and is also drawn in red.
                        if (style.HasError)
                        {
                            displayText = style.Error;
                            displayTextInRed = true;
                        }

                        if (displayText.Length > 0)
                        {
                            var ea = new GridDrawCellDisplayTextEventArgs(graphics, displayText, textRectangle, style);
                            // Handlers may cancel drawing or replace the text and its rectangle;
                            // both are read back below.
                            Grid.RaiseDrawCellDisplayText(ea);

                            if (!ea.Cancel)
                            {
                                textRectangle = ea.TextRectangle;
                                displayText = ea.DisplayText;

                                Font textFont = style.GdipFont;
                                // In black-and-white print mode the text colour is forced to
                                // black.
                                Color textColor = Grid.PrintingMode && Grid.Model.Properties.BlackWhite ? Color.Black : style.TextColor;

                                bool isRightToLeft = (style.RightToLeft == RightToLeft.Inherit && Grid.IsRightToLeft())
                                    || style.RightToLeft == RightToLeft.Yes;

                                GridStaticCellRenderer.DrawText(graphics, displayText, textFont, textRectangle, style, textColor, displayTextInRed, isRightToLeft);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a square at the right edge whose side is the cell height, inset one pixel from
        /// the top. Example: X=10, Y=5, W=100, H=20 gives (90, 6, 20, 19). When the cell is
        /// narrower than it is tall, the icon starts at X and takes the full width, so W=15, H=20
        /// gives (10, 6, 15, 19).
        /// </summary>
        internal static Rectangle GetIconRectangle(Rectangle cellClientRectangle)
        {
            var cellClientRectangleHeight = cellClientRectangle.Height;
            int heightWithMargins = cellClientRectangleHeight - 1;
            int x, width2;
            if (cellClientRectangle.Width < cellClientRectangleHeight)
            {
                x = cellClientRectangle.X;
                width2 = cellClientRectangle.Width;
            }
            else
            {
                x = cellClientRectangle.X + cellClientRectangle.Width - cellClientRectangleHeight;
                width2 = cellClientRectangleHeight;
            }
            return new Rectangle(x, cellClientRectangle.Y + 1, width2, heightWithMargins);
        }
   }
}
