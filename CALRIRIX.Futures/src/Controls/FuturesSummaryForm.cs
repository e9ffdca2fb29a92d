/*
 * A borderless summary window for a futures order. Callers push values through write-only
 * properties (Direction, Market, OrderType, Qty, Price, Stop, Account), which write into labels
 * and move some of them. The constructor builds the controls and then replaces their designer text
 * with translated words, so later property sets overwrite those words. The strip panel's Paint
 * handler draws a buy or sell arrow, using the direction and position that Direction stored.
 * Proceed raises the deal-entered event and then the closing event, while Cancel raises only
 * closing. A left mouse press on the title bar, the strip or most labels starts a window drag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Futures.Properties;

namespace CALRIRIX.Futures.Controls
{
    public class FuturesSummaryForm : CALRIRIX.CommonControls.SnapableForm
    {
        #region Members

        private CALRIRIX.GeneralFunctionLibrary.Translator.Translator _translator;
        /// <summary>
        /// Singular and plural quantity suffixes such as " Lots at ", built by PerformTranslations;
        /// Qty picks between them.
        /// </summary>
        private string _lotsAt;
        private string _lotAt;
        /// <summary>
        /// Stored by Direction and read by the Paint handler to choose which arrow image to draw.
        /// </summary>
        private GeneralFunctionLibrary.EnumTypes.TradeDirection m_direction;
        private CALRIRIX.CommonControls.SectionControl sectionControl2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblTitleStop;
        private System.Windows.Forms.Label lblOrderTitle;
        private System.Windows.Forms.Label lblMarket;
        private System.Windows.Forms.Label lblOrderType;
        private System.Windows.Forms.Label lblDirection;
        private System.Windows.Forms.Label lblStop;
        private CALRIRIX.CommonControls.GraphicsButton btnCancel;
        private CALRIRIX.CommonControls.GraphicsButton btnProceed;
        private CALRIRIX.CommonControls.PanelWithBorder panelWithBorderYellowStrip;
        private System.Windows.Forms.Label lblBuyOrSell;
        private System.Windows.Forms.Label lblTitleAccount;
        private System.Windows.Forms.Label lblAccount;
        private System.Windows.Forms.Label lblPrice;
        private System.Windows.Forms.Label lblLotstext;
        private System.Windows.Forms.Label lblQty;
        private readonly Bitmap m_buyArrowImageActive = Resources.BuyArrow_Active;
        private readonly Bitmap m_sellArrowImageActive = Resources.SellArrow_Active;
        /// <summary>
        /// Top-left corner of the arrow image on the strip; Direction sets it to (15,30) for buy or
        /// (15,67) for sell.
        /// </summary>
        private Point arrowLocation = new Point(5, 5);
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        public FuturesSummaryForm()
        {
            InitializeComponent();
            DoubleBuffered = true;
            // The translator must be set before PerformTranslations, because every line there
            // calls GetWord.
            _translator = CALRIRIX.GeneralFunctionLibrary.Translator.Translator.Instance;
            PerformTranslations();
        }

        #endregion

        #region Events

        public event MethodInvoker FireFuturesSummaryFormClosing;
        public event MethodInvoker FireFuturesSummaryFormDealEntered;

        #endregion

        #region Public Properties

        /// <summary>
        /// Only Short takes the sell branch; any other value gets buy text, the Up colour and the
        /// plain proceed images. The Paint handler, by contrast, draws the buy arrow only for Long.
        /// </summary>
        public GeneralFunctionLibrary.EnumTypes.TradeDirection Direction
        {
            set
            {
                m_direction = value;
                if (value == GeneralFunctionLibrary.EnumTypes.TradeDirection.Short)
                {
                    lblBuyOrSell.Text = _translator.GetWord("SELL");
                    lblDirection.Text = _translator.GetWord("Futures_Sell");
                    lblBuyOrSell.ForeColor = FuturesStyles.Colours.Down;
                    // 85 - 44 = 41, so the sell word sits above an arrow drawn at y 67, while the
                    // buy word sits at y 85 below an arrow at y 30.
                    lblBuyOrSell.Location = new Point(19, 85 - 44);
                    arrowLocation = new Point(15, 67);
                    btnProceed.Depressed = Resources.ProceedButtonRedUp_down;
                    btnProceed.Highlit = Resources.ProceedButtonRedUp_lit;
                    btnProceed.Normal = Resources.ProceedButtonRedUp_Unlit;
                }
                else
                {
                    lblBuyOrSell.Text = _translator.GetWord("BUY");
                    lblDirection.Text = _translator.GetWord("Futures_Buy");
                    lblBuyOrSell.ForeColor = FuturesStyles.Colours.Up;
                    lblBuyOrSell.Location = new Point(19, 85);
                    arrowLocation = new Point(15, 30);
                    btnProceed.Depressed = Resources.ProceedButton_Down;
                    btnProceed.Highlit = Resources.ProceedButtonUp_Lit;
                    btnProceed.Normal = Resources.ProceedButtonUp_Unlit;
                }
            }
        }

        /// <summary>
        /// Only an exact empty string hides the stop row; null takes the else branch. A later
        /// non-empty value sets the text but does not show the row again or move Account back.
        /// </summary>
        public string Stop
        {
            set
            {
                if (value == "")
                {
                    lblTitleStop.Visible = lblStop.Visible = false;
                    // Moves the account row up to y 69, the row the stop labels used, and lines it
                    // up with the order columns.
                    lblAccount.Location = new Point(lblOrderType.Location.X, 69);
                    lblTitleAccount.Location = new Point(lblOrderTitle.Location.X, 69);
                }
                else
                {
                    lblStop.Text = value;
                }
            }
        }

        public string Market
        {
            set { lblMarket.Text = value; }
        }

        public string OrderType
        {
            set { lblOrderType.Text = value; }
        }

        public string Qty
        {
            set
            {
                lblQty.Text = value;
                lblLotstext.Location = new Point(lblQty.Location.X + lblQty.Size.Width + 2, lblLotstext.Location.Y);
                lblPrice.Location = new Point(lblLotstext.Location.X + lblLotstext.Size.Width + 2, lblPrice.Location.Y);
                lblLotstext.Text = (value == "1") ? _lotAt : _lotsAt;
            }
        }

        public string Price
        {
            set { lblPrice.Text = value; }
        }


        public string Account
        {
            set { lblAccount.Text = value; }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Builds message 0xa1 (WM_NCLBUTTONDOWN) with wParam 2 (HTCAPTION) and passes it to the
        /// base form's StickyWndProc. lParam packs the screen cursor X into the low 16 bits and Y
        /// into the high 16 bits, so (300, 200) becomes 300 + 13107200.
        /// </summary>
        private void SendMouseLocation()
        {
            // Releases mouse capture before the message is handed on.
            Capture = false;
            var m = Message.Create(Handle, 0xa1, (IntPtr) 2, (IntPtr) (Cursor.Position.X + (Cursor.Position.Y << 16)));
            StickyWndProc(ref m);
        }

        private void panelWithBorderYellowStrip_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) SendMouseLocation();
        }

        /// <summary>
        /// Deal-entered is raised before closing. The form never closes itself; closing is left to
        /// handlers of FireFuturesSummaryFormClosing.
        /// </summary>
        private void btnProceed_MouseClick(object sender, MouseEventArgs e)
        {
            if (FireFuturesSummaryFormDealEntered != null) FireFuturesSummaryFormDealEntered();
            if (FireFuturesSummaryFormClosing != null) FireFuturesSummaryFormClosing(); // close the summary window as well
        }

        private void btnCancel_MouseClick(object sender, MouseEventArgs e)
        {
            if (FireFuturesSummaryFormClosing != null) FireFuturesSummaryFormClosing();
        }

        private void label3_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) SendMouseLocation();
        }

        /// <summary>
        /// Draws on the strip panel behind its child labels, at the position chosen by Direction.
        /// </summary>
        private void panelWithBorderYellowStrip_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            if (m_direction == CALRIRIX.GeneralFunctionLibrary.EnumTypes.TradeDirection.Long)
            {
                e.Graphics.DrawImage(m_buyArrowImageActive, arrowLocation);
            }
            else
            {
                e.Graphics.DrawImage(m_sellArrowImageActive, arrowLocation);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces the designer's placeholder text. Market, order type and stop all show one
        /// shared translated placeholder until their setters run.
        /// </summary>
        private void PerformTranslations()
        {
            sectionControl2.Title = _translator.GetWord("Summary");
            label1.Text = _translator.GetWord("Market") + ":";
            label2.Text = _translator.GetWord("OrderType") + ":";
            lblTitleStop.Text = _translator.GetWord("Stop") + ":";
            lblOrderTitle.Text = _translator.GetWord("Order") + ":";
            lblStop.Text = lblOrderType.Text = lblMarket.Text = _translator.GetWord("Futures_LastUpdateTime");
            lblDirection.Text = _translator.GetWord("Futures_Buy");
            btnCancel.LabelText = _translator.GetWord("Cancel");
            btnProceed.LabelText = _translator.GetWord("Proceed");
            // The chained assignment shows the plural suffix at once and keeps it for Qty; both
            // suffixes keep their leading and trailing spaces.
            lblLotstext.Text = _lotsAt = string.Format(" {0} {1} ", _translator.GetWord("Lots"), _translator.GetWord("Futures_Details_at"));
            _lotAt = string.Format(" {0} {1} ", _translator.GetWord("Lot"), _translator.GetWord("Futures_Details_at"));
            lblAccount.Text = _translator.GetWord("Futures_acc");
            lblTitleAccount.Text = _translator.GetWord("Account") + ":";
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The 366x129 strip sits at (1,1) in a 368x131 client area, leaving a 1 px black edge
        /// around it. Proceed starts with green images, which Direction replaces.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CALRIRIX.Futures.Controls.FuturesSummaryForm));
            this.sectionControl2 = new CALRIRIX.CommonControls.SectionControl();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblTitleStop = new System.Windows.Forms.Label();
            this.lblOrderTitle = new System.Windows.Forms.Label();
            this.lblMarket = new System.Windows.Forms.Label();
            this.lblOrderType = new System.Windows.Forms.Label();
            this.lblDirection = new System.Windows.Forms.Label();
            this.lblStop = new System.Windows.Forms.Label();
            this.btnCancel = new CALRIRIX.CommonControls.GraphicsButton();
            this.btnProceed = new CALRIRIX.CommonControls.GraphicsButton();
            this.panelWithBorderYellowStrip = new CALRIRIX.CommonControls.PanelWithBorder();
            this.lblPrice = new System.Windows.Forms.Label();
            this.lblLotstext = new System.Windows.Forms.Label();
            this.lblQty = new System.Windows.Forms.Label();
            this.lblAccount = new System.Windows.Forms.Label();
            this.lblTitleAccount = new System.Windows.Forms.Label();
            this.lblBuyOrSell = new System.Windows.Forms.Label();
            this.panelWithBorderYellowStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // sectionControl2
            // 
            this.sectionControl2.BackColor = System.Drawing.Color.Black;
            this.sectionControl2.BorderColor = System.Drawing.Color.Gray;
            this.sectionControl2.BordersToPaint = CALRIRIX.CommonControls.SectionControl.EBorders.Left | CALRIRIX.CommonControls.SectionControl.EBorders.Top | CALRIRIX.CommonControls.SectionControl.EBorders.Right | CALRIRIX.CommonControls.SectionControl.EBorders.Bottom;
            this.sectionControl2.BorderThickness = 1;
            this.sectionControl2.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(94)))), ((int)(((byte)(94)))), ((int)(((byte)(94)))));
            this.sectionControl2.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(98)))), ((int)(((byte)(98)))), ((int)(((byte)(98)))));
            this.sectionControl2.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(54)))), ((int)(((byte)(54)))));
            this.sectionControl2.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.sectionControl2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sectionControl2.ForeColor = System.Drawing.Color.White;
            this.sectionControl2.HighlightEnabled = false;
            this.sectionControl2.Location = new System.Drawing.Point(0, 0);
            this.sectionControl2.Margin = new System.Windows.Forms.Padding(0);
            this.sectionControl2.Name = "sectionControl2";
            this.sectionControl2.ShowArrow = false;
            this.sectionControl2.Size = new System.Drawing.Size(366, 20);
            this.sectionControl2.TabIndex = 3;
            this.sectionControl2.Title = "Summary";
            this.sectionControl2.TitleCenter = "";
            this.sectionControl2.TitleCenterColor = System.Drawing.Color.White;
            this.sectionControl2.TitleColour = System.Drawing.Color.White;
            this.sectionControl2.TitleFont = new System.Drawing.Font("Arial", 8.75F, System.Drawing.FontStyle.Bold);
            this.sectionControl2.TitleImage = null;
            this.sectionControl2.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.Left;
            this.sectionControl2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label3_MouseDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(90, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 14);
            this.label1.TabIndex = 4;
            this.label1.Text = "Market:";
            this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label3_MouseDown);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(90, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 14);
            this.label2.TabIndex = 5;
            this.label2.Text = "Order Type:";
            this.label2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label3_MouseDown);
            // 
            // lblTitleStop
            // 
            this.lblTitleStop.AutoSize = true;
            this.lblTitleStop.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitleStop.ForeColor = System.Drawing.Color.White;
            this.lblTitleStop.Location = new System.Drawing.Point(90, 69);
            this.lblTitleStop.Name = "lblTitleStop";
            this.lblTitleStop.Size = new System.Drawing.Size(35, 14);
            this.lblTitleStop.TabIndex = 6;
            this.lblTitleStop.Text = "Stop:";
            this.lblTitleStop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label3_MouseDown);
            // 
            // lblOrderTitle
            // 
            this.lblOrderTitle.AutoSize = true;
            this.lblOrderTitle.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOrderTitle.ForeColor = System.Drawing.Color.White;
            this.lblOrderTitle.Location = new System.Drawing.Point(90, 55);
            this.lblOrderTitle.Name = "lblOrderTitle";
            this.lblOrderTitle.Size = new System.Drawing.Size(42, 14);
            this.lblOrderTitle.TabIndex = 8;
            this.lblOrderTitle.Text = "Order:";
            this.lblOrderTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label3_MouseDown);
            // 
            // lblMarket
            // 
            this.lblMarket.AutoSize = true;
            this.lblMarket.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMarket.ForeColor = System.Drawing.Color.White;
            this.lblMarket.Location = new System.Drawing.Point(183, 26);
            this.lblMarket.Name = "lblMarket";
            this.lblMarket.Size = new System.Drawing.Size(25, 14);
            this.lblMarket.TabIndex = 9;
            this.lblMarket.Text = "test";
            this.lblMarket.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label3_MouseDown);
            // 
            // lblOrderType
            // 
            this.lblOrderType.AutoSize = true;
            this.lblOrderType.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOrderType.ForeColor = System.Drawing.Color.White;
            this.lblOrderType.Location = new System.Drawing.Point(183, 41);
            this.lblOrderType.Name = "lblOrderType";
            this.lblOrderType.Size = new System.Drawing.Size(25, 14);
            this.lblOrderType.TabIndex = 10;
            this.lblOrderType.Text = "test";
            this.lblOrderType.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label3_MouseDown);
            // 
            // lblDirection
            // 
            this.lblDirection.AutoSize = true;
            this.lblDirection.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDirection.ForeColor = System.Drawing.Color.White;
            this.lblDirection.Location = new System.Drawing.Point(183, 55);
            this.lblDirection.Name = "lblDirection";
            this.lblDirection.Size = new System.Drawing.Size(26, 14);
            this.lblDirection.TabIndex = 11;
            this.lblDirection.Text = "Buy";
            this.lblDirection.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label3_MouseDown);
            // 
            // lblStop
            // 
            this.lblStop.AutoSize = true;
            this.lblStop.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStop.ForeColor = System.Drawing.Color.White;
            this.lblStop.Location = new System.Drawing.Point(183, 69);
            this.lblStop.Name = "lblStop";
            this.lblStop.Size = new System.Drawing.Size(29, 14);
            this.lblStop.TabIndex = 13;
            this.lblStop.Text = "test";
            this.lblStop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label3_MouseDown);
            // 
            // btnCancel
            // 
            this.btnCancel.AllowKeyboard = true;
            this.btnCancel.Depressed = global::CALRIRIX.Futures.Properties.Resources.CancelButton_Down;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.DrawDropDownArrow = false;
            this.btnCancel.DrawFocusRectangle = true;
            this.btnCancel.Highlit = global::CALRIRIX.Futures.Properties.Resources.CancelButtonUp_Lit;
            this.btnCancel.Icon = null;
            this.btnCancel.LabelColor = System.Drawing.Color.White;
            this.btnCancel.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.LabelText = "Cancel";
            this.btnCancel.Location = new System.Drawing.Point(244, 102);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Normal = global::CALRIRIX.Futures.Properties.Resources.CancelButtonUp_Unlit;
            this.btnCancel.Size = new System.Drawing.Size(48, 21);
            this.btnCancel.TabIndex = 78;
            this.btnCancel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnCancel_MouseClick);
            // 
            // btnProceed
            // 
            this.btnProceed.AllowKeyboard = true;
            this.btnProceed.Depressed = global::CALRIRIX.Futures.Properties.Resources.ProceedButtonGreen_Down;
            this.btnProceed.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnProceed.DrawDropDownArrow = false;
            this.btnProceed.DrawFocusRectangle = true;
            this.btnProceed.Highlit = global::CALRIRIX.Futures.Properties.Resources.ProceedButtonGreen_UpLit;
            this.btnProceed.Icon = null;
            this.btnProceed.LabelColor = System.Drawing.Color.White;
            this.btnProceed.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnProceed.LabelText = "Proceed";
            this.btnProceed.Location = new System.Drawing.Point(298, 102);
            this.btnProceed.Name = "btnProceed";
            this.btnProceed.Normal = global::CALRIRIX.Futures.Properties.Resources.ProceedButtonGreenUp_Unlit;
            this.btnProceed.Size = new System.Drawing.Size(56, 21);
            this.btnProceed.TabIndex = 79;
            this.btnProceed.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnProceed_MouseClick);
            // 
            // panelWithBorderYellowStrip
            // 
            this.panelWithBorderYellowStrip.BackColor = System.Drawing.Color.Transparent;
            this.panelWithBorderYellowStrip.BorderColor = System.Drawing.Color.Gray;
            this.panelWithBorderYellowStrip.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.None;
            this.panelWithBorderYellowStrip.BorderThickness = 1;
            this.panelWithBorderYellowStrip.Controls.Add(this.lblPrice);
            this.panelWithBorderYellowStrip.Controls.Add(this.lblLotstext);
            this.panelWithBorderYellowStrip.Controls.Add(this.lblQty);
            this.panelWithBorderYellowStrip.Controls.Add(this.lblAccount);
            this.panelWithBorderYellowStrip.Controls.Add(this.lblTitleAccount);
            this.panelWithBorderYellowStrip.Controls.Add(this.lblBuyOrSell);
            this.panelWithBorderYellowStrip.Controls.Add(this.btnProceed);
            this.panelWithBorderYellowStrip.Controls.Add(this.btnCancel);
            this.panelWithBorderYellowStrip.Controls.Add(this.lblStop);
            this.panelWithBorderYellowStrip.Controls.Add(this.lblDirection);
            this.panelWithBorderYellowStrip.Controls.Add(this.lblOrderType);
            this.panelWithBorderYellowStrip.Controls.Add(this.lblMarket);
            this.panelWithBorderYellowStrip.Controls.Add(this.lblOrderTitle);
            this.panelWithBorderYellowStrip.Controls.Add(this.lblTitleStop);
            this.panelWithBorderYellowStrip.Controls.Add(this.label2);
            this.panelWithBorderYellowStrip.Controls.Add(this.label1);
            this.panelWithBorderYellowStrip.Controls.Add(this.sectionControl2);
            this.panelWithBorderYellowStrip.GradientBackground = false;
            this.panelWithBorderYellowStrip.Location = new System.Drawing.Point(1, 1);
            this.panelWithBorderYellowStrip.Margin = new System.Windows.Forms.Padding(0);
            this.panelWithBorderYellowStrip.Name = "panelWithBorderYellowStrip";
            this.panelWithBorderYellowStrip.Size = new System.Drawing.Size(366, 129);
            this.panelWithBorderYellowStrip.TabIndex = 8;
            this.panelWithBorderYellowStrip.Paint += new System.Windows.Forms.PaintEventHandler(this.panelWithBorderYellowStrip_Paint);
            this.panelWithBorderYellowStrip.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label3_MouseDown);
            // 
            // lblPrice
            // 
            this.lblPrice.AutoSize = true;
            this.lblPrice.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrice.ForeColor = System.Drawing.Color.White;
            this.lblPrice.Location = new System.Drawing.Point(286, 55);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.Size = new System.Drawing.Size(31, 14);
            this.lblPrice.TabIndex = 85;
            this.lblPrice.Text = "5000";
            // 
            // lblLotstext
            // 
            this.lblLotstext.AutoSize = true;
            this.lblLotstext.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLotstext.ForeColor = System.Drawing.Color.White;
            this.lblLotstext.Location = new System.Drawing.Point(234, 55);
            this.lblLotstext.Name = "lblLotstext";
            this.lblLotstext.Size = new System.Drawing.Size(46, 14);
            this.lblLotstext.TabIndex = 84;
            this.lblLotstext.Text = " Lots at ";
            // 
            // lblQty
            // 
            this.lblQty.AutoSize = true;
            this.lblQty.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblQty.ForeColor = System.Drawing.Color.White;
            this.lblQty.Location = new System.Drawing.Point(215, 55);
            this.lblQty.Name = "lblQty";
            this.lblQty.Size = new System.Drawing.Size(13, 14);
            this.lblQty.TabIndex = 83;
            this.lblQty.Text = "7";
            this.lblQty.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblAccount
            // 
            this.lblAccount.AutoSize = true;
            this.lblAccount.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAccount.ForeColor = System.Drawing.Color.White;
            this.lblAccount.Location = new System.Drawing.Point(187, 83);
            this.lblAccount.Name = "lblAccount";
            this.lblAccount.Size = new System.Drawing.Size(25, 14);
            this.lblAccount.TabIndex = 82;
            this.lblAccount.Text = "acc";
            // 
            // lblTitleAccount
            // 
            this.lblTitleAccount.AutoSize = true;
            this.lblTitleAccount.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitleAccount.ForeColor = System.Drawing.Color.White;
            this.lblTitleAccount.Location = new System.Drawing.Point(90, 83);
            this.lblTitleAccount.Name = "lblTitleAccount";
            this.lblTitleAccount.Size = new System.Drawing.Size(55, 14);
            this.lblTitleAccount.TabIndex = 81;
            this.lblTitleAccount.Text = "Account:";
            // 
            // lblBuyOrSell
            // 
            this.lblBuyOrSell.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBuyOrSell.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.lblBuyOrSell.Location = new System.Drawing.Point(11, 41);
            this.lblBuyOrSell.Name = "lblBuyOrSell";
            this.lblBuyOrSell.Size = new System.Drawing.Size(59, 23);
            this.lblBuyOrSell.TabIndex = 80;
            this.lblBuyOrSell.Text = "BUY";
            this.lblBuyOrSell.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FuturesSummaryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(368, 131);
            this.Controls.Add(this.panelWithBorderYellowStrip);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FuturesSummaryForm";
            this.panelWithBorderYellowStrip.ResumeLayout(false);
            this.panelWithBorderYellowStrip.PerformLayout();
            this.ResumeLayout(false);

        }

    }
}
