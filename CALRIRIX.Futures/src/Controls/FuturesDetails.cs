/*
 * Shows an instrument's last few trades and its session figures (close, open, trade high, trade
 * low, cumulative volume) in one fixed-size panel. Callers push values through write-only setters
 * and AddTrade, which store display strings and raise a shared repaint flag. A 50 ms timer on the
 * UI thread checks that flag and calls Refresh, so bursts of updates give at most one repaint per
 * tick. The panel's Paint handler then draws everything at fixed pixel positions, taking label
 * text translated once at construction. The trade queue is locked on itself, and the flags are
 * locked on the control.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.Futures.Controls
{
    public class FuturesDetails : UserControl
    {
        /// <summary>
        /// One trade held as the display strings given to AddTrade. It has only getters, so a
        /// queued trade never changes after it is added.
        /// </summary>
        public struct Trade
        {
            private string m_price;
            private string m_vol;
            private string m_time;
            private string m_ID;

            public string Time  { get { return m_time;  } }
            public string Vol   { get { return m_vol;   } }
            public string Price { get { return m_price; } }
            public string ID { get { return m_ID; } }

            public Trade(string ID, string price, string vol, string time)
            {
                m_ID = ID;
                m_price = price;
                m_vol = vol;
                m_time = time;
            }
        }

        /// <summary>
        /// Brushes are created once per control and reused by every paint; Dispose releases them.
        /// </summary>
        private Brush labelBrush  = new System.Drawing.SolidBrush(FuturesStyles.Colours.Label);
        private Brush tradesBrush = new System.Drawing.SolidBrush(FuturesStyles.Colours.Trades);

        /// <summary>
        /// Holds at most five trades, oldest at index 0 and newest last. Every read or write is
        /// made under a lock on the list itself.
        /// </summary>
        private ArrayList m_tradeQ = new ArrayList(5);

        string m_tradePrice = "";
        string m_tradeVol   = "";
        string m_cumVol     = "";
        string m_open       = "";
        string m_close      = "";
        string m_tradeHi    = "";
        string m_tradeLo    = "";
        /// <summary>
        /// The values of the last trade AddTrade accepted. They fill any blank field of the next
        /// trade.
        /// </summary>
        private string prevprice = "";
        private string prevvol = "";
        private string prevtime = "";
        /// <summary>
        /// Label strings filled by PerformTranslations before the timer starts. Painting and trade
        /// summaries read them.
        /// </summary>
        private string _lastText;
        private string _atText;
        private string _closeText;
        private string _openText;
        private string _tradeHighText;
        private string _tradeLowText;
        private string _cumVolText;
        private string _lastTrade;
        
        /// <summary>
        /// Dirty flag. Setters and AddTrade set it, and the timer clears it after repainting.
        /// </summary>
        bool m_outstandingPaintRequest = false;
        private Timer m_paintTimer = new Timer();

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent creates the panel and hooks its Paint handler. Translation runs next
        /// so the labels exist before the timer's first possible Refresh.
        /// </summary>
        public FuturesDetails(Translator translator)
        {
            InitializeComponent();
            PerformTranslations(translator);

            // Set up my timer and start it
            m_paintTimer.Interval = 50;
            m_paintTimer.Tick += new EventHandler(m_paintTimer_Tick);
            m_paintTimer.Start();
        }

        public void ClearData()
        {
            // The chained assignment sends "-" through every setter, and CumVol keeps "-" as is.
            // Invalidate asks for a repaint straight away; the flags those setters raise also lead
            // to a Refresh on the next tick.
            TradeHi = TradeLo = TradePrice = TradeVol = CumVol = Open = Close = "-";

            lock (m_tradeQ)
            {
                m_tradeQ.Clear();
            }
            Invalidate();
        }

        /// <summary>
        /// This and the setters below it store the string verbatim and flag a repaint; none of them
        /// has a getter.
        /// </summary>
        public string TradePrice
        {
            set
            {
                m_tradePrice = value;
                OutstandingPaintRequest = true;
            }
        }

        public string TradeVol
        {
            set
            {
                m_tradeVol = value;
                OutstandingPaintRequest = true;
            }
        }

        /// <summary>
        /// Formats numeric input with thousands separators, e.g. "1234567" becomes "1,234,567".
        /// Null, empty, "-", zero or negative values show "-". Text Convert.ToInt32 rejects, or a
        /// number outside int range, is caught and shown raw. The finally block flags a repaint on
        /// every path.
        /// </summary>
        public string CumVol
        {
            set
            {
                try
                {
                    if (value == "-"|| value == null || value == "")
                        m_cumVol = "-";
                    else
                    {
                        int cumVol = Convert.ToInt32(value);
                        m_cumVol = cumVol > 0 ? string.Format("{0:0,0}", cumVol) : "-";
                    }
                }
                catch
                {
                    m_cumVol = value;
                }
                finally
                {
                    OutstandingPaintRequest = true;
                }
            }
        }

        public string Open
        {
            set
            {
                m_open = value;
                OutstandingPaintRequest = true;
            }
        }

        public string Close
        {
            set
            {
                m_close = value;
                OutstandingPaintRequest = true;
            }
        }

        public string TradeHi
        {
            set
            {
                m_tradeHi = value;
                OutstandingPaintRequest = true;
            }
        }

        public string TradeLo
        {
            set
            {
                m_tradeLo = value;
                OutstandingPaintRequest = true;
            }
        }

        /// <summary>
        /// Gets one summary line built as translated "Last", then ": price (vol)", then translated
        /// "at" and the time.
        /// </summary>
        public event SingleParamDelegate<string> FireTradeSummary;


        /// <summary>
        /// A non-empty price without a decimal point gets ".0" appended, e.g. "101" becomes
        /// "101.0". This runs before the blank-fill, so a blank price takes the stored previous
        /// price unchanged. Blank volume or time also inherit the previous trade's values.
        /// </summary>
        public void AddTrade(string ID, string price, string vol, string time)
        {
            if (!price.Contains(".") && price.Length > 0) price += ".0";

            if (price.Length == 0)
                price = prevprice;

            if (vol.Length == 0)
                vol = prevvol;

            if(time.Length == 0)
                time = prevtime;

            // The duplicate check and the insert happen under one lock, so a paint or another
            // caller never sees the queue half-updated.
            lock (m_tradeQ)
            {
                foreach (Trade t in m_tradeQ)
                {
                    // A trade whose ID is already queued is dropped here. The previous values,
                    // repaint flag and summary event are then left untouched.
                    if (t.ID == ID) return;
                }

                // The queue is kept at five: the oldest trade is removed before the new one is
                // appended.
                if (m_tradeQ.Count == 5)
                {
                    m_tradeQ.RemoveAt(0);
                }

                m_tradeQ.Add(new Trade(ID, price, vol, time));       
            }

            OutstandingPaintRequest = true;
            // The previous values are updated only after a trade has been accepted, so a duplicate
            // never changes them.
            prevtime = time;
            prevprice = price;
            prevvol = vol;
            if (PublishingTradeSummary)
            {
                FireTradeSummary(_lastText + ": " + price + " (" + vol + ") " + _atText + " " + time);
            }
        }

        bool m_publishingTradeSummary = false;

        /// <summary>
        /// Turning publishing on fires a summary of the newest queued trade at once, so a new
        /// listener starts with the current state. Turning it off only clears the flag. The setter
        /// locks the control first and then the queue.
        /// </summary>
        public bool PublishingTradeSummary
        {
            get { lock (this) { return m_publishingTradeSummary; } }
            set
            {
                lock (this)
                {
                    if (value == true)
                    {
                        lock (m_tradeQ)
                        {
                            if (m_tradeQ.Count > 0)
                            {
                                FireTradeSummary(_lastText + ": " +
                                ((Trade)m_tradeQ[m_tradeQ.Count - 1]).Price + " (" +
                                ((Trade)m_tradeQ[m_tradeQ.Count - 1]).Vol + ") " +
                                _atText + " " +
                                ((Trade)m_tradeQ[m_tradeQ.Count - 1]).Time);
                            }
                        }
                    }

                    m_publishingTradeSummary = value;
                }
            }
        }

        /// <summary>
        /// Locked on the control because setters may run on any calling thread while the timer
        /// reads the flag on the UI thread.
        /// </summary>
        private bool OutstandingPaintRequest
        {
            get { lock (this) { return m_outstandingPaintRequest; } }
            set { lock (this) { m_outstandingPaintRequest = value; } }
        }

        /// <summary>
        /// Refresh paints synchronously, so the flag is cleared only after the repaint that used
        /// the current values.
        /// </summary>
        private void m_paintTimer_Tick(object sender, System.EventArgs e)
        {
            if (!OutstandingPaintRequest)
                return;

            Refresh();
            OutstandingPaintRequest = false;
        }

        /// <summary>
        /// Draws a vertical divider at mid-width and a bottom border. The left half gets the
        /// last-trades title, the newest trade's time and the queued trades. The right half gets
        /// the label and value pairs.
        /// </summary>
        private void panelWithBorderMiniDetails_Paint(object sender, PaintEventArgs e)
        {
            Pen borderPen = new Pen(Color.Gray, 1);

            // Draw a vertical line splitting the console in half
            e.Graphics.DrawLine(borderPen,
                                new Point(Size.Width / 2, -1),
                                new Point(Size.Width / 2, Height));

            // Draw a horizontal line along the bottom of the panel
            e.Graphics.DrawLine(borderPen,
                                new Point(0, panelWithBorderMiniDetails.Height - 1),
                                new Point(Size.Width, panelWithBorderMiniDetails.Height - 1));

            int rowspacing = 4;
            int xpos3  = 42;
            int xpos4  = 67;
            int yspacing = 13;

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.TextContrast = 0;

            // Last Trades
            e.Graphics.DrawString(_lastTrade,
                                    FuturesStyles.Fonts.TitleInstrumentNameFont,
                                    labelBrush,
                                    new Point(xpos3, rowspacing));
            // The queue stays locked while drawing so AddTrade cannot change it mid-loop.
            lock (m_tradeQ)
            {
                if (m_tradeQ.Count > 0)
                {
                    e.Graphics.DrawString(((Trade)m_tradeQ[m_tradeQ.Count-1]).Time,
                                            FuturesStyles.Fonts.DetailsTradeTime,
                                            labelBrush,
                                            new Point(xpos3+100,rowspacing));
                    // Iterates from the newest trade to the oldest, so the latest sits on top.
                    // Rows start at y 17 (4 + 13) and step down 13 px each, so five trades cover y
                    // 17 to 69. Prices are drawn at x 67 and volumes at x 147.
                    for (int i = m_tradeQ.Count - 1; i >= 0; --i)
                    {
                        e.Graphics.DrawString(((Trade)m_tradeQ[i]).Price,
                                                FuturesStyles.Fonts.DetailsTrade,
                                                tradesBrush,
                                                new Point(xpos4,rowspacing + yspacing));
                        e.Graphics.DrawString(((Trade)m_tradeQ[i]).Vol,
                                                FuturesStyles.Fonts.DetailsTrade,
                                                tradesBrush,
                                                new Point(xpos4 + 80,rowspacing + yspacing));

                        rowspacing += yspacing;
                    }
                }
            }

            // The right column restarts at y 7. Close is drawn at 7 and Open at 23, then each
            // later row adds 16: High at 39, Low at 55, cumulative volume at 71. All values are
            // drawn at x 322, while the label x offsets differ slightly per row.
            int fieldWidth = 16;
            rowspacing = 7;

            // Close
            e.Graphics.DrawString(_closeText,
                                    FuturesStyles.Fonts.TitleInstrumentNameFont,
                                    labelBrush,
                                    new Point(xpos3 + 220, rowspacing));
            e.Graphics.DrawString(m_close,
                                    FuturesStyles.Fonts.TitleDataFont,
                                    labelBrush,
                                    new Point(xpos3 + 280, rowspacing));

            // Open
            e.Graphics.DrawString(_openText,
                                    FuturesStyles.Fonts.TitleInstrumentNameFont,
                                    labelBrush,
                                    new Point(xpos3 + 220, rowspacing + fieldWidth));
            e.Graphics.DrawString(m_open,
                                    FuturesStyles.Fonts.TitleDataFont,
                                    labelBrush,
                                    new Point(xpos3 + 280, rowspacing + fieldWidth));

            rowspacing += fieldWidth;

            // Trade High
            e.Graphics.DrawString(_tradeHighText,
                                    FuturesStyles.Fonts.TitleInstrumentNameFont,
                                    labelBrush,
                                    new Point(xpos3 + 193, rowspacing + fieldWidth));
            e.Graphics.DrawString(m_tradeHi,
                                    FuturesStyles.Fonts.TitleDataFont,
                                    labelBrush,
                                    new Point(xpos3 + 280, rowspacing + fieldWidth));

            rowspacing += fieldWidth;

            // Trade Low
            e.Graphics.DrawString(_tradeLowText,
                                    FuturesStyles.Fonts.TitleInstrumentNameFont,
                                    labelBrush,
                                    new Point(xpos3 + 194, rowspacing + fieldWidth));
            e.Graphics.DrawString(m_tradeLo,
                                    FuturesStyles.Fonts.TitleDataFont,
                                    labelBrush,
                                    new Point(xpos3 + 280, rowspacing + fieldWidth));

            rowspacing += fieldWidth;

            // Cumul Volume
            e.Graphics.DrawString(_cumVolText,
                                    FuturesStyles.Fonts.TitleInstrumentNameFont,
                                    labelBrush,
                                    new Point(xpos3 + 201, rowspacing + fieldWidth));
            e.Graphics.DrawString(m_cumVol,
                                    FuturesStyles.Fonts.TitleDataFont,
                                    labelBrush,
                                    new Point(xpos3 + 280, rowspacing + fieldWidth));

            // Cleanup
            borderPen.Dispose();
        }

        /// <summary>
        /// Resolves every label key once. Only the constructor calls this, so the texts stay fixed
        /// for the control's lifetime.
        /// </summary>
        private void PerformTranslations(Translator translator)
        {
            _lastText = translator.GetWord("Last");
            _atText = translator.GetWord("Futures_Details_at");
            _closeText = translator.GetWord("Close");
            _openText = translator.GetWord("Open");
            _tradeHighText = translator.GetWord("Futures_Details_TradeHigh");
            _tradeLowText = translator.GetWord("Futures_Details_TradeLow");
            _cumVolText = translator.GetWord("Futures_Details_CumVol");
            _lastTrade = translator.GetWord("Futures_LastTrade");
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The brushes are released whether or not disposing is true, before the designer
            // components are disposed.
            if (labelBrush != null)
                labelBrush.Dispose();

            if (tradesBrush != null)
                tradesBrush.Dispose();

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelWithBorderMiniDetails = new CALRIRIX.CommonControls.PanelWithBorder();
            this.SuspendLayout();
            // 
            // panelWithBorderMiniDetails
            // 
            this.panelWithBorderMiniDetails.BackColor = System.Drawing.Color.Black;
            this.panelWithBorderMiniDetails.BorderColor = System.Drawing.Color.Gray;
            this.panelWithBorderMiniDetails.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Top;
            this.panelWithBorderMiniDetails.BorderThickness = 1;
            this.panelWithBorderMiniDetails.GradientBackground = false;
            this.panelWithBorderMiniDetails.Location = new System.Drawing.Point(0, 0);
            this.panelWithBorderMiniDetails.Margin = new System.Windows.Forms.Padding(0);
            this.panelWithBorderMiniDetails.Name = "panelWithBorderMiniDetails";
            this.panelWithBorderMiniDetails.Size = new System.Drawing.Size(410, 111);
            this.panelWithBorderMiniDetails.TabIndex = 2;
            this.panelWithBorderMiniDetails.Paint += new System.Windows.Forms.PaintEventHandler(this.panelWithBorderMiniDetails_Paint);
            // 
            // FuturesDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panelWithBorderMiniDetails);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.Name = "FuturesDetails";
            this.Size = new System.Drawing.Size(410, 111);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The panel that fills the control and whose Paint event draws all of its content.
        /// </summary>
        private PanelWithBorder panelWithBorderMiniDetails;
    }
}
