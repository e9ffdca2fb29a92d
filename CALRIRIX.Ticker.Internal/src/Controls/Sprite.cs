/*
 * Draws one stock as a 135x30 tile: a 16-pixel direction arrow at the left, the symbol along the
 * top, and the price and net change below it. Stock events set per-region redraw flags and raise
 * Updated; the owner then calls RepaintSprite, which repaints only the flagged regions unless
 * forced. After a net change the arrow stays for 800 ms. During that time PaintTriangle keeps a
 * thread-pool loop raising Updated every 100 ms, so repaints continue until the arrow can be
 * erased.
 */
namespace CALRIRIX.Ticker.Internal.Controls;

using System;
using System.Drawing;
using System.Threading;

using CALRIRIX.Ticker.Internal.Business;

public class Sprite
{
    #region Constants/Statics
    public static readonly int Width = 135;
    public static readonly int Height = 30;

    private static readonly Bitmap BitmapUp = global::CALRIRIX.CommonControls.DirectionTriangle.BITMAP_UP;
    private static readonly Bitmap BitmapDown = global::CALRIRIX.CommonControls.DirectionTriangle.BITMAP_DOWN;

    private static readonly SolidBrush BrushRed = new(Color.Red);
    private static readonly SolidBrush BrushBlue = new(Color.CornflowerBlue);
    private static readonly SolidBrush BrushGreen = new(Color.LimeGreen);
    private static readonly SolidBrush BrushWhite = new(Color.White);
    private static readonly SolidBrush BrushBackground = new(Color.Black);

    private static readonly Font FontSymbol = new("Arial", 8.25f, FontStyle.Bold);

    // width 59
    private static readonly Font FontPrice = new("Arial", 10.0f, FontStyle.Bold);

    // width 50
    private static readonly Font FontNetChange = new("Arial", 9.0f, FontStyle.Bold);


    // symbol sits above the price and net change displays.
    private static readonly Rectangle RectSymbol = new(new Point(16, 0), new Size(119, 13));

    // positioning the price display, right below the symbol
    private static readonly Rectangle RectPrice = new(new Point(16, 13), new Size(59, 13));

    /// <summary>
    /// Starts at x 82, leaving a gap after the price box (x 16 to 75), and sits one pixel lower
    /// than the price.
    /// </summary>
    private static readonly Rectangle RectNetChange = new(new Point(16 + 66, 14), new Size(50, 13));


    /// <summary>
    /// Covers the whole tile and is used when only the black background is painted.
    /// </summary>
    private static readonly Rectangle RectThis = new(new Point(0, 0), new Size(Sprite.Width, Sprite.Height));
    private static readonly Point PointDirectionTriangle = new Point(0, 0);
    #endregion

    #region Fields

    /// <summary>
    /// The arrow's lifetime is measured from the stock's NetChangeTime.
    /// </summary>
    private const int TriangleTotalTime = 800; // milliseconds

    /// <summary>
    /// All flags start true so that the first paint draws the whole tile.
    /// </summary>
    private bool _redrawRequiredSymbol = true;
    private bool _redrawRequiredPrice = true;
    private bool _redrawRequiredNetChange = true;
    private bool _redrawRequiredTriangle = true;

    /// <summary>
    /// True while a repaint loop is queued or running; reads and clears take lock(this).
    /// </summary>
    private bool _updateLoopStarted;

    private Stock? _stock;

    /// <summary>
    /// fill with black background.
    /// </summary>
    private bool _backgroundOnly;
    #endregion

    #region Events

    public event EventHandler? Updated;

    private void FireUpdated()
    {
        Updated?.Invoke(this, null!);
    }

    private void FireUpdatedThreadpool(object? state)
    {
        while (_updateLoopStarted)
        {
            bool stop = false;

            // Example: for a net change at time t, passes up to t+800 ms only fire Updated. The
            // first check after t+800 clears the flag and fires one last Updated, so the next
            // paint erases the arrow.
            if ((DateTime.Now - _stock!.NetChangeTime).TotalMilliseconds > TriangleTotalTime)
            {
                lock (this)
                {
                    _updateLoopStarted = false;
                }
                stop = true;

            }

            FireUpdated();

            if (stop)
                return;

            Thread.Sleep(100); //Refresh 10 times a second
        }
    }

    /// <summary>
    /// Repaint only is not currently waiting to repaint.    
    /// </summary>
    private void RequestRepaint()
    {
        bool started;
        lock (this)
        {
            // A running loop already keeps raising Updated, so a second loop is not queued.
            started = _updateLoopStarted;
        }

        if (started)
            return;

        _updateLoopStarted = true;

        // The loop runs on a pool thread, so Updated is raised there rather than on the caller's
        // thread.
        ThreadPool.QueueUserWorkItem(FireUpdatedThreadpool);
    }

    private void StopUpdateLoop()
    {
        lock (this)
        {
            _updateLoopStarted = false;
        }
    }
    #endregion

    #region Properties


    public Stock Stock
    {
        get
        {
            return _stock!;
        }
        set
        {
            // Detaching from the previous stock stops its updates from marking this sprite dirty.
            if (_stock != null)
            {
                _stock.CurrentPriceUpdated -= StockCurrentPriceUpdated;
                _stock.NetChangeUpdated -= StockNetChangeUpdated;
            }

            _stock = value;

            // Ends any arrow loop left over from the previous stock.
            StopUpdateLoop();

            // value must not be null, because subscribing dereferences it.
            _stock.CurrentPriceUpdated += StockCurrentPriceUpdated;
            _stock.NetChangeUpdated += StockNetChangeUpdated;

            // Every region is redrawn because all the text now belongs to the new stock.
            _redrawRequiredSymbol = true;
            _redrawRequiredPrice = true;
            _redrawRequiredNetChange = true;
            _redrawRequiredTriangle = true;
        }
    }

    private void StockCurrentPriceUpdated(object sender, EventArgs e)
    {
        // Updated is raised synchronously on whichever thread raised the stock's event.
        _redrawRequiredPrice = true;

        FireUpdated();
    }

    private void StockNetChangeUpdated(object sender, EventArgs e)
    {
        _redrawRequiredNetChange = true;
        _redrawRequiredPrice = true; //coloring
        _redrawRequiredTriangle = true;

        FireUpdated();
    }

    private Brush GetBrushForText()
    {
        switch (Math.Sign(_stock!.NetChange))
        {
            case 1:
                return BrushBlue; // text is blue when positive
            case -1:
                return BrushRed; // red if negative
            case 0:
                return BrushGreen; // green if zero
            default:
                return BrushWhite;
        }
    }

    private string CurrentPriceAsString
    {
        get
        {
            // Shows two to six decimals: 1.5 becomes "1.50" and 1.2345678 becomes "1.234568".
            return _stock!.CurrentPrice.ToString("##########0.00####");
        }
    }

    private string NetChangeAsString
    {
        get
        {
            // Positive values get a plus sign, so 1.234 shows "+1.23" and -0.5 shows "-0.50".
            // Zero, and a value that rounds to zero such as 0.001, uses the third section and
            // shows "0.0".
            return _stock!.NetChange.ToString("+##########0.00;-##########0.00;0.0");
        }
    }

    #endregion

    /// <summary>
    /// The arrow flag stays true while an arrow is shown, so this keeps returning true for those
    /// 800 ms.
    /// </summary>
    public bool IsRepaintSpriteRequired()
    {
        return _redrawRequiredSymbol || _redrawRequiredPrice || _redrawRequiredNetChange || _redrawRequiredTriangle;
    }

    public void RepaintSprite(Graphics? g, Point offset, bool forceRepaint)
    {
        if (_stock == null)
            return;

        // Exceptions from drawing, including those from a null g, are swallowed; any remaining
        // regions stay flagged for a later call.
        try
        {
            // The flags are left untouched here, so the next normal paint still draws whatever was
            // pending.
            if (_backgroundOnly)
            {
                Rectangle thisRectangle = RectThis;
                thisRectangle.Offset(offset);
                g!.FillRectangle(BrushBackground, thisRectangle);
                return;
            }

            if (_redrawRequiredSymbol || forceRepaint)
            {
                Rectangle rSymbol = RectSymbol;
                rSymbol.Offset(offset);
                g!.FillRectangle(BrushBackground, rSymbol);

                g.DrawString(_stock.DisplayName, FontSymbol, BrushWhite, rSymbol.Location);
                _redrawRequiredSymbol = false;
            }
            // One brush serves both the price and the net change, so both take the color of the
            // net change's sign.
            Brush textBrush = GetBrushForText();

            if (_redrawRequiredPrice || forceRepaint)
            {
                Rectangle rPrice = RectPrice;
                rPrice.Offset(offset);

                g!.FillRectangle(BrushBackground, rPrice);
                g.DrawString(CurrentPriceAsString, FontPrice, textBrush, rPrice.Location);
                _redrawRequiredPrice = false;
            }

            if (_redrawRequiredNetChange || forceRepaint)
            {
                Rectangle rNetChange = RectNetChange;
                rNetChange.Offset(offset);

                g!.FillRectangle(BrushBackground, rNetChange);
                g.DrawString(NetChangeAsString, FontNetChange, textBrush, rNetChange.Location);
                _redrawRequiredNetChange = false;
            }

            if (_redrawRequiredTriangle || forceRepaint)
            {
                Point p = PointDirectionTriangle;
                p.Offset(offset);
                PaintTriangle(g, p);
            }
        }
        catch (Exception)
        { }
    }

    private void PaintTriangle(Graphics? g, Point offset)
    {
        // Past 800 ms the arrow area is cleared and its flag dropped, which ends the repaint
        // cycle.
        if ((DateTime.Now - _stock!.NetChangeTime).TotalMilliseconds > TriangleTotalTime)
        {
            g!.FillRectangle(BrushBackground, offset.X, offset.Y, 16, 16);
            _redrawRequiredTriangle = false;
        }
        else
        {
            switch (_stock.NetChangeDirection)
            {
                case Stock.ENetChange.UP:
                    g!.DrawImage(BitmapUp, offset.X, offset.Y, 16, 16);
                    break;

                case Stock.ENetChange.DOWN:
                    g!.DrawImage(BitmapDown, offset.X, offset.Y, 16, 16);
                    break;

                case Stock.ENetChange.NONE:
                    g!.FillRectangle(BrushBackground, offset.X, offset.Y, 16, 16);
                    break;
            }

            // Keeps the arrow flagged so every repaint during the 800 ms redraws it, and makes
            // sure a loop is raising Updated.
            _redrawRequiredTriangle = true;
            RequestRepaint();
        }
    }

    /// <summary>
    /// Write-only. When true, RepaintSprite only blacks out the tile.
    /// </summary>
    public bool DisplayBlackBackground
    {
        set
        {
            _backgroundOnly = value;
        }
    }
}
