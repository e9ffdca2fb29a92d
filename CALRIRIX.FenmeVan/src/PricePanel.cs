/*
 * Level-1 price strip for one instrument: name, mid price, net change on day, a direction
 * triangle, and an open or closed status image. Setting Instrument moves the PriceHandlerL1
 * interest from the old symbol to the new one. It stores the returned snapshot and renders it.
 * Price callbacks keep only the latest update and mark it unrendered, then marshal UpdateLevel1 to
 * the UI thread. _latestUpdate and m_bValid are shared across threads and always touched under
 * _Level1PadLock. Dispose releases the pricing handler once, through Clearup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.CommonControls;
using CALRIRIX.FenmeVan.Properties;
using CALRIRIX.Business.Pricing.Common;

namespace CALRIRIX.FenmeVan
{
    public class PricePanel : UserControl
    {
        /// <summary>
        /// Created in the constructor with _Level1PriceUpdates as its callback, and disposed once,
        /// through Clearup.
        /// </summary>
        private PriceHandlerL1 _PricingL1 = null;
        private PriceUpdateL1 _latestUpdate;
        private InstrumentDefinitionClass _instrument;

        private CALRIRIX.CommonControls.PriceLabel CurrentPrice;
        private CALRIRIX.CommonControls.PriceLabel NetChange;
        private CALRIRIX.CommonControls.DirectionTriangle Direction;
        private System.Windows.Forms.Label Definition;
        private System.Windows.Forms.PictureBox Status;

        /// <summary>
        /// False while _latestUpdate has not been drawn. A newer update sets it back to false, so
        /// queued renders after the first one do nothing.
        /// </summary>
        private bool m_bValid = false;
        private object _Level1PadLock = new object();

        private bool disposed = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PricePanel()
            : base()
        {
            this.InitializeComponent();

            // Make a new pricing handler
            this._PricingL1 = new PriceHandlerL1(this._Level1PriceUpdates);
        }


    #region L1 Updates

        /// <summary>
        /// Expects a non-empty batch. Only the last element is kept, since only the newest update
        /// is ever drawn.
        /// </summary>
        private void _Level1PriceUpdates(List<PriceUpdateL1> Updates)
        {
            lock (this._Level1PadLock)
            {
                this._latestUpdate = Updates[Updates.Count-1];
                this.m_bValid = false;
            }
            // Off the UI thread, BeginInvoke queues the render so the callback thread does not
            // wait for painting.
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new MethodInvoker(this.UpdateLevel1));
            }
            else
            {
                this.UpdateLevel1();
            }

        }

        /// <summary>
        /// Example: three callbacks arrive before the UI thread runs. The first queued call draws
        /// the newest update and sets m_bValid, and the other two skip. Holding the lock while
        /// rendering stops a callback from swapping _latestUpdate mid-draw.
        /// </summary>
        private void UpdateLevel1()
        {
            lock (this._Level1PadLock)
            {
                if (this.m_bValid == false)
                {
                    RenderLevel1(_latestUpdate);
                    this.m_bValid = true;
                }
            }
        }

        /// <summary>
        /// A null update resets the display to zero prices and the closed image. This is the path
        /// used when the instrument is cleared.
        /// </summary>
        private void RenderLevel1(PriceUpdateL1 Update)
        {
            if (Update != null)
            {
                this.CurrentPrice.Price = Update.L1.MidPrice;
                this.NetChange.Price = Update.L1.LastPriceNetChangeOnDay;

                // A NaN mid price feeds 0 to the triangle, because casting double.NaN to decimal
                // throws OverflowException.
                if (double.IsNaN(Update.L1.MidPrice))
                    this.Direction.NextValue = 0m;
                else
                    this.Direction.NextValue = (decimal)Update.L1.MidPrice;

                // Every status other than Open shows the closed image.
                if (Update.L1.MarketStatus == MarketStatus.Open)
                    this.Status.Image = CALRIRIX.FenmeVan.Properties.Resources.MarketOpen;
                else
                    this.Status.Image = CALRIRIX.FenmeVan.Properties.Resources.MarketClosed;
            }
            else
            {
                this.CurrentPrice.Price = 0;
                this.NetChange.Price = 0;
                this.Direction.NextValue = 0.0m;
                this.Direction.PreviousValueReset = 0.0m;
                this.Status.Image = CALRIRIX.FenmeVan.Properties.Resources.MarketClosed;
            }
        }
        #endregion


        /// <summary>
        /// The disposed flag makes this run once, so the pricing handler is disposed at most once.
        /// </summary>
        protected void Clearup(Boolean disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
                this._PricingL1.Dispose();
            }
        }

        #region Property Set Accessor Methods

        /// <summary>
        /// Write-only. The order matters: release the old symbol, store the new instrument, then
        /// fetch a snapshot and render it.
        /// </summary>
        public InstrumentDefinitionClass Instrument
        {
            set
            {
                this.CurrentPrice.Instrument = value;
                this.NetChange.Instrument = value;

                if (value != null)
                    this.Definition.Text = value.Name;
                else
                    this.Definition.Text = "";

                if (this._instrument != null)
                {
                    this._PricingL1.RemoveInterest(this._instrument.Symbol);
                    this._instrument = null;
                }

                this._instrument = value;

                if (this._instrument != null)
                {
                    lock (this._Level1PadLock)
                    {
                        // The returned snapshot is shown at once, so the panel does not wait for
                        // the first callback. If it is null, RenderLevel1 shows the empty display.
                        this._latestUpdate = this._PricingL1.AddInterest(_instrument.Symbol, _instrument.SymbolSfx);
                        this.m_bValid = false;
                    }

                    // BeginInvoke needs a created handle. Before the handle exists, the render
                    // runs on the calling thread.
                    if (this.IsHandleCreated == true && this.InvokeRequired == true)
                    {
                        this.BeginInvoke(new MethodInvoker(this.UpdateLevel1));
                    }
                    else
                    {
                        this.UpdateLevel1();
                    }
                }
                else
                {
                    // Clearing the instrument renders directly, without an InvokeRequired check,
                    // so this path runs on the calling thread.
                    lock (this._Level1PadLock)
                    {
                        this._latestUpdate = null;
                        this.m_bValid = false;
                    }
                    this.UpdateLevel1();
                }
            }
        }
        #endregion

        #region Region over-ride

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Clear up the pricing
            this.Clearup(false);

            base.Dispose(disposing);
        }
        #endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.CurrentPrice = new CALRIRIX.CommonControls.PriceLabel();
            this.NetChange = new CALRIRIX.CommonControls.PriceLabel();
            this.Direction = new CALRIRIX.CommonControls.DirectionTriangle();
            this.Definition = new System.Windows.Forms.Label();
            this.Status = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.Status)).BeginInit();
            this.SuspendLayout();
            // 
            // CurrentPrice
            // 
            this.CurrentPrice.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.CurrentPrice.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
            this.CurrentPrice.ForeColor = System.Drawing.Color.Gray;
            this.CurrentPrice.Instrument = null;
            this.CurrentPrice.Location = new System.Drawing.Point(147, 2);
            this.CurrentPrice.Name = "CurrentPrice";
            this.CurrentPrice.Price = double.NaN;
            this.CurrentPrice.ShowPlus = false;
            this.CurrentPrice.Size = new System.Drawing.Size(45, 20);
            this.CurrentPrice.StartPrice = double.NaN;
            this.CurrentPrice.TabIndex = 0;
            this.CurrentPrice.Text = "-";
            this.CurrentPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // NetChange
            // 
            this.NetChange.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.NetChange.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
            this.NetChange.ForeColor = System.Drawing.Color.Gray;
            this.NetChange.Instrument = null;
            this.NetChange.Location = new System.Drawing.Point(210, 2);
            this.NetChange.Name = "NetChange";
            this.NetChange.Price = double.NaN;
            this.NetChange.ShowPlus = false;
            this.NetChange.Size = new System.Drawing.Size(45, 20);
            this.NetChange.StartPrice = 0D;
            this.NetChange.TabIndex = 1;
            this.NetChange.Text = "-";
            this.NetChange.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Direction
            // 
            this.Direction.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Direction.BackColor = System.Drawing.Color.Black;
            this.Direction.Location = new System.Drawing.Point(194, 4);
            this.Direction.MaximumSize = new System.Drawing.Size(16, 16);
            this.Direction.MinimumSize = new System.Drawing.Size(16, 16);
            this.Direction.Name = "Direction";
            this.Direction.Size = new System.Drawing.Size(16, 16);
            this.Direction.TabIndex = 2;
            this.Direction.TimeFadeOut = ((uint)(500u));
            this.Direction.TimeHighlighted = ((uint)(300u));
            // 
            // Definition
            // 
            this.Definition.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Definition.ForeColor = System.Drawing.Color.White;
            this.Definition.Location = new System.Drawing.Point(25, 1);
            this.Definition.Name = "Definition";
            this.Definition.Size = new System.Drawing.Size(116, 23);
            this.Definition.TabIndex = 3;
            // 
            // Status
            // 
            this.Status.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Status.BackColor = System.Drawing.Color.Transparent;
            this.Status.Image = global::CALRIRIX.FenmeVan.Properties.Resources.MarketClosed;
            this.Status.Location = new System.Drawing.Point(3, 4);
            this.Status.Name = "Status";
            this.Status.Size = new System.Drawing.Size(16, 16);
            this.Status.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.Status.TabIndex = 4;
            this.Status.TabStop = false;
            // 
            // PricePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.Status);
            this.Controls.Add(this.Definition);
            this.Controls.Add(this.Direction);
            this.Controls.Add(this.NetChange);
            this.Controls.Add(this.CurrentPrice);
            this.Name = "PricePanel";
            this.Size = new System.Drawing.Size(255, 24);
            ((System.ComponentModel.ISupportInitialize)(this.Status)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

    
    }
}
