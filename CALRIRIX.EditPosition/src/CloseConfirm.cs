/*
 * A WinForms user control that shows the outcome of closing a position, in one of two modes. For a
 * single order, OrderAcceptMessage stores a FIX message and UpdateDisplay copies its status, ref,
 * price, expiry and quantity into labels, along with MarketName. In multiple mode a panel covering
 * those labels shows a description and a list of rejected orders fed through AddItem. Setters may
 * arrive off the UI thread, so label updates go through Invoke or BeginInvoke, and the Multiple
 * and StatusDescription setters do nothing on screen until the handle exists. OnLoad applies the
 * stored mode, the level-field visibility and the translated captions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.EditPosition.Controls;

namespace CALRIRIX.EditPosition
{
	public class CloseConfirm : UserControl
	{
		private FixMessage _fixMessage = null;
		private string _marketName = null;
		private PanelWithBorder panelCloseConfirm;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureConfirmed;
		private System.Windows.Forms.Label lblRef;
		private System.Windows.Forms.Label lblSize;
		private System.Windows.Forms.Label lblLevel;
		private System.Windows.Forms.Label lblPeriod;
		private System.Windows.Forms.Label lblMarket;
		private System.Windows.Forms.Label _lblStatus;
		private System.Windows.Forms.Label _lblRef;
		private System.Windows.Forms.Label _lblLevel;
		private System.Windows.Forms.Label _lblPeriod;
		private System.Windows.Forms.Label _lblMarket;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label _lblSize;
		private System.Windows.Forms.ToolTip _toolTipMarket;
		private IconListBox listOrderStatus;
		private ImageList imageListStatus;
		private decimal _scaleFactor = 1.0M;
		/// <summary>
		/// Keyed by OrderID so that a rejection reported more than once is listed only once; the
		/// value is the same id. All access is inside the lock in AddItem.
		/// </summary>
		private Dictionary<string, string> _failureList = new Dictionary<string, string>();
		private Translator translator = Translator.Instance;
		#region Constructor
		public CloseConfirm()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();			
		}

		protected override void OnLoad( EventArgs e)
		{
			// base.OnLoad raises Load, so CloseConfirm_Load moves the control onto its parent's
			// position before the settings below are applied.
			base.OnLoad (e);
			listOrderStatus.ImageList = imageListStatus;
			// Multiple may be set before the handle exists, so the stored value is applied here.
			// The panel sits first in z-order and fills the area, so when shown it covers the
			// single-order fields.
			panelBodgeForMultiple.Visible = _multiple;
			_lblLevel.Visible = _displayLevelField;
			lblLevel.Visible = _displayLevelField;
			PerformTranslations();
		}

		/// <summary>
		/// Overwrites the designer's English captions, appending the colon after the translated
		/// word, so a translation must not include its own colon.
		/// </summary>
		private void PerformTranslations()
		{
			lblMarket.Text	=	translator.GetWord("Market")+":";
			lblPeriod.Text	=	translator.GetWord("Period")+":";
			lblLevel.Text	=	translator.GetWord("Level")+":";
			lblSize.Text	=	translator.GetWord("Size")+":";
			lblRef.Text		=	translator.GetWord("Ref")+":";
			lblStatus.Text	=	translator.GetWord("Status")+":";
			label1.Text		=	translator.GetWord("ClosePosition_Confirmed");
		}
		#endregion

		#region Public Properties

		private bool _multiple = false;
		/// <summary>
		/// Lets UpdateDisplay pass itself to Invoke when it is called from a worker thread.
		/// </summary>
		private delegate void OrderAcceptMessageDelegate();
			
		public bool Multiple
		{
			get
			{
				return _multiple;
			}
			set
			{
				_multiple = value;
				if( ! IsHandleCreated )
					return;
				// Marshalled to the UI thread. This only ever shows the panel and never hides it
				// again.
				BeginInvoke((MethodInvoker)delegate() { if(value) panelBodgeForMultiple.Visible = true; });
			}
		}

		public string StatusDescription
		{
			get
			{
				return labelStatusDescription.Text;
			}
			set
			{
				// Before the handle exists the value is not stored, so set this only after the
				// control is created.
				if( ! IsHandleCreated )
					return;
				// BeginInvoke returns before the label changes, so reading StatusDescription
				// straight after setting it can still return the old text.
				BeginInvoke((MethodInvoker)delegate() { labelStatusDescription.Text = value; });
			}
		}

		public void AddItem(L2OrderStatus order)
		{
			// Only rejected orders are listed, once per OrderID. Repeats and other states are
			// ignored.
			lock(_failureList)
			{	
				if (order.OrderState == EOrderState.ORDER_REJECTED && !_failureList.ContainsKey(order.OrderID))
				{
					_failureList.Add(order.OrderID, order.OrderID);
					// Each list line is the account, a colon and a space, then the reject reason.
					string summary = order.Account + ": " + order.RejectReason;
					// Icon index 0 is the only image in imageListStatus.
					listOrderStatus.Items.Add(new IconListBoxItem(summary, 0));
				}
			}
		}
			
			
		/// <summary>
		/// The OrderMessageAccept that will identify the accepted order
		/// </summary>
		public FixMessage OrderAcceptMessage
		{
			// Write-only. UpdateDisplay reads MarketName when it runs, so MarketName must be set
			// before this for the market label to show the new name.
			set
			{
				// Take a copy of the Order Accepted data
				this._fixMessage = value;
			
				// A null message keeps the labels from the previous order.
				if( _fixMessage != null)
				{
					// Perform a display Refresh
					UpdateDisplay();
				}
			}
		}

		public string MarketName
		{
			get
			{
				return _marketName;
			}
			// Only stores the name; the label changes on the next UpdateDisplay.
			set
			{
				_marketName = value;
			}
		}

		/// <summary>
		/// A decimal with the scale, initialized to 1.0M.
		/// </summary>
		public decimal ScaleFactor
		{
			get
			{
				return _scaleFactor;
			}
			set
			{
				_scaleFactor = value;
			}
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Perform the display update
		/// </summary>
		private void UpdateDisplay()
		{
			if( this.InvokeRequired )
			{	
				// Runs itself again on the UI thread and blocks until it finishes.
				this.Invoke( new OrderAcceptMessageDelegate(this.UpdateDisplay) );
			}
			else
			{
				this._lblMarket.Text			= MarketName;
				this._toolTipMarket.SetToolTip( this._lblMarket, MarketName);
				string fieldText			= string.Empty;

				// Unlike Level, the Status, Ref, Period and Size labels take whatever TryGet
				// leaves in fieldText without checking its result.
				if( _fixMessage != null)
				{
					// Status
					_fixMessage.TryGet( FixTag.OrdStatus, out fieldText);
					this._lblStatus.Text	= fieldText;
					
					// Ref
					fieldText				= string.Empty;
					_fixMessage.TryGet( FixTag.Ref, out fieldText);
					this._lblRef.Text		= fieldText;
					fieldText				= string.Empty;

					// Level
					if(_fixMessage.TryGet( FixTag.Price, out fieldText))
					{
						this._lblLevel.Text		= fieldText;
					}
					else
					{
						// Cleared so that a price from an earlier message does not stay on screen.
						this._lblLevel.Text = string.Empty;
					}
					fieldText				= string.Empty;

					// Period
					_fixMessage.TryGet( FixTag.ExpireDate, out fieldText);
					this._lblPeriod.Text	= fieldText;
					fieldText				= string.Empty;

					// Order Qty
					_fixMessage.TryGet( FixTag.OrderQty, out fieldText);
					this._lblSize.Text		= fieldText;
				}
			}
		}
		#endregion

		#region Styling Methods

		private void CloseConfirm_Load(object sender, EventArgs e)
		{
			// Parent must already be set when the control loads.
			Left = Parent.Left;
			Top = Parent.Top;
		}

		#endregion Styling Methods

		private bool _displayLevelField = true;
		/// <summary>
		/// Read only in OnLoad, so changing it after the control has loaded does not show or hide
		/// the level labels.
		/// </summary>
		public bool DisplayLevelField
		{
			get
			{
				return _displayLevelField;
			}
			set
			{
				_displayLevelField = value;
			}
		}

		#region Designer Generated Code
		#region Designer Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components owns _toolTipMarket and imageListStatus, which were created with it as
			// their container.
			if( disposing )
			{
                if(components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// All controls sit in panelCloseConfirm, which fills the 280x111 control. The
		/// multiple-order panel holds labelStatusDescription and listOrderStatus and starts hidden.
		/// The owner-drawn list gets its image list in OnLoad, not here.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloseConfirm));
            this.panelCloseConfirm = new CALRIRIX.CommonControls.PanelWithBorder();
            this._lblSize = new System.Windows.Forms.Label();
            this._lblStatus = new System.Windows.Forms.Label();
            this._lblRef = new System.Windows.Forms.Label();
            this._lblLevel = new System.Windows.Forms.Label();
            this._lblPeriod = new System.Windows.Forms.Label();
            this._lblMarket = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblRef = new System.Windows.Forms.Label();
            this.lblSize = new System.Windows.Forms.Label();
            this.lblLevel = new System.Windows.Forms.Label();
            this.lblPeriod = new System.Windows.Forms.Label();
            this.lblMarket = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureConfirmed = new System.Windows.Forms.PictureBox();
            this._toolTipMarket = new System.Windows.Forms.ToolTip(this.components);
            this.listOrderStatus = new CALRIRIX.EditPosition.Controls.IconListBox();
            this.imageListStatus = new System.Windows.Forms.ImageList(this.components);
            this.panelBodgeForMultiple = new System.Windows.Forms.Panel();
            this.labelStatusDescription = new System.Windows.Forms.Label();
            this.panelCloseConfirm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureConfirmed)).BeginInit();
            this.panelBodgeForMultiple.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCloseConfirm
            // 
            this.panelCloseConfirm.BackColor = System.Drawing.Color.Black;
            this.panelCloseConfirm.BorderColor = System.Drawing.Color.Gray;
            this.panelCloseConfirm.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Bottom;
            this.panelCloseConfirm.BorderThickness = ((uint)(1u));
            this.panelCloseConfirm.Controls.Add(this.panelBodgeForMultiple);
            this.panelCloseConfirm.Controls.Add(this._lblSize);
            this.panelCloseConfirm.Controls.Add(this._lblStatus);
            this.panelCloseConfirm.Controls.Add(this._lblRef);
            this.panelCloseConfirm.Controls.Add(this._lblLevel);
            this.panelCloseConfirm.Controls.Add(this._lblPeriod);
            this.panelCloseConfirm.Controls.Add(this._lblMarket);
            this.panelCloseConfirm.Controls.Add(this.lblStatus);
            this.panelCloseConfirm.Controls.Add(this.lblRef);
            this.panelCloseConfirm.Controls.Add(this.lblSize);
            this.panelCloseConfirm.Controls.Add(this.lblLevel);
            this.panelCloseConfirm.Controls.Add(this.lblPeriod);
            this.panelCloseConfirm.Controls.Add(this.lblMarket);
            this.panelCloseConfirm.Controls.Add(this.label1);
            this.panelCloseConfirm.Controls.Add(this.pictureConfirmed);
            this.panelCloseConfirm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCloseConfirm.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelCloseConfirm.ForeColor = System.Drawing.Color.White;
            this.panelCloseConfirm.GradientBackground = true;
            this.panelCloseConfirm.Location = new System.Drawing.Point(0, 0);
            this.panelCloseConfirm.Margin = new System.Windows.Forms.Padding(0);
            this.panelCloseConfirm.Name = "panelCloseConfirm";
            this.panelCloseConfirm.Size = new System.Drawing.Size(280, 111);
            this.panelCloseConfirm.TabIndex = 0;
            // 
            // _lblSize
            // 
            this._lblSize.AutoEllipsis = true;
            this._lblSize.BackColor = System.Drawing.Color.Transparent;
            this._lblSize.Location = new System.Drawing.Point(155, 55);
            this._lblSize.Name = "_lblSize";
            this._lblSize.Size = new System.Drawing.Size(108, 14);
            this._lblSize.TabIndex = 13;
            // 
            // _lblStatus
            // 
            this._lblStatus.AutoEllipsis = true;
            this._lblStatus.BackColor = System.Drawing.Color.Transparent;
            this._lblStatus.Location = new System.Drawing.Point(154, 84);
            this._lblStatus.Name = "_lblStatus";
            this._lblStatus.Size = new System.Drawing.Size(109, 14);
            this._lblStatus.TabIndex = 12;
            // 
            // _lblRef
            // 
            this._lblRef.AutoEllipsis = true;
            this._lblRef.BackColor = System.Drawing.Color.Transparent;
            this._lblRef.Location = new System.Drawing.Point(155, 69);
            this._lblRef.Name = "_lblRef";
            this._lblRef.Size = new System.Drawing.Size(108, 14);
            this._lblRef.TabIndex = 11;
            // 
            // _lblLevel
            // 
            this._lblLevel.AutoEllipsis = true;
            this._lblLevel.BackColor = System.Drawing.Color.Transparent;
            this._lblLevel.Location = new System.Drawing.Point(155, 39);
            this._lblLevel.Name = "_lblLevel";
            this._lblLevel.Size = new System.Drawing.Size(108, 14);
            this._lblLevel.TabIndex = 10;
            // 
            // _lblPeriod
            // 
            this._lblPeriod.AutoEllipsis = true;
            this._lblPeriod.BackColor = System.Drawing.Color.Transparent;
            this._lblPeriod.Location = new System.Drawing.Point(155, 24);
            this._lblPeriod.Name = "_lblPeriod";
            this._lblPeriod.Size = new System.Drawing.Size(108, 14);
            this._lblPeriod.TabIndex = 9;
            // 
            // _lblMarket
            // 
            this._lblMarket.AutoEllipsis = true;
            this._lblMarket.BackColor = System.Drawing.Color.Transparent;
            this._lblMarket.Location = new System.Drawing.Point(154, 9);
            this._lblMarket.Name = "_lblMarket";
            this._lblMarket.Size = new System.Drawing.Size(109, 14);
            this._lblMarket.TabIndex = 8;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.Location = new System.Drawing.Point(111, 84);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(41, 14);
            this.lblStatus.TabIndex = 7;
            this.lblStatus.Text = "Status:";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblRef
            // 
            this.lblRef.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRef.BackColor = System.Drawing.Color.Transparent;
            this.lblRef.Location = new System.Drawing.Point(125, 69);
            this.lblRef.Name = "lblRef";
            this.lblRef.Size = new System.Drawing.Size(27, 14);
            this.lblRef.TabIndex = 6;
            this.lblRef.Text = "Ref:";
            this.lblRef.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblSize
            // 
            this.lblSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSize.BackColor = System.Drawing.Color.Transparent;
            this.lblSize.Location = new System.Drawing.Point(121, 54);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(31, 14);
            this.lblSize.TabIndex = 5;
            this.lblSize.Text = "Size:";
            this.lblSize.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblLevel
            // 
            this.lblLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLevel.BackColor = System.Drawing.Color.Transparent;
            this.lblLevel.Location = new System.Drawing.Point(116, 39);
            this.lblLevel.Name = "lblLevel";
            this.lblLevel.Size = new System.Drawing.Size(36, 14);
            this.lblLevel.TabIndex = 4;
            this.lblLevel.Text = "Level:";
            this.lblLevel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblPeriod
            // 
            this.lblPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPeriod.BackColor = System.Drawing.Color.Transparent;
            this.lblPeriod.Location = new System.Drawing.Point(112, 24);
            this.lblPeriod.Name = "lblPeriod";
            this.lblPeriod.Size = new System.Drawing.Size(40, 14);
            this.lblPeriod.TabIndex = 3;
            this.lblPeriod.Text = "Period:";
            this.lblPeriod.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblMarket
            // 
            this.lblMarket.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMarket.BackColor = System.Drawing.Color.Transparent;
            this.lblMarket.ForeColor = System.Drawing.Color.White;
            this.lblMarket.Location = new System.Drawing.Point(110, 9);
            this.lblMarket.Name = "lblMarket";
            this.lblMarket.Size = new System.Drawing.Size(42, 14);
            this.lblMarket.TabIndex = 2;
            this.lblMarket.Text = "Market:";
            this.lblMarket.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(28, 75);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 14);
            this.label1.TabIndex = 1;
            this.label1.Text = "Confirmed";
            // 
            // pictureConfirmed
            // 
            this.pictureConfirmed.BackColor = System.Drawing.Color.Transparent;
            this.pictureConfirmed.Image = ((System.Drawing.Image)(resources.GetObject("pictureConfirmed.Image")));
            this.pictureConfirmed.Location = new System.Drawing.Point(31, 17);
            this.pictureConfirmed.Name = "pictureConfirmed";
            this.pictureConfirmed.Size = new System.Drawing.Size(59, 55);
            this.pictureConfirmed.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureConfirmed.TabIndex = 0;
            this.pictureConfirmed.TabStop = false;
            // 
            // listOrderStatus
            // 
            this.listOrderStatus.BackColor = System.Drawing.Color.Black;
            this.listOrderStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listOrderStatus.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listOrderStatus.ForeColor = System.Drawing.Color.White;
            this.listOrderStatus.FormattingEnabled = true;
            this.listOrderStatus.ItemHeight = 14;
            this.listOrderStatus.Location = new System.Drawing.Point(0, 26);
            this.listOrderStatus.Name = "listOrderStatus";
            this.listOrderStatus.Size = new System.Drawing.Size(277, 86);
            this.listOrderStatus.TabIndex = 1;
            this.listOrderStatus.ToolTips = true;
            // 
            // imageListStatus
            // 
            this.imageListStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStatus.ImageStream")));
            this.imageListStatus.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListStatus.Images.SetKeyName(0, "delete.png");
            // 
            // panelBodgeForMultiple
            // 
            this.panelBodgeForMultiple.BackColor = System.Drawing.Color.Black;
            this.panelBodgeForMultiple.Controls.Add(this.labelStatusDescription);
            this.panelBodgeForMultiple.Controls.Add(this.listOrderStatus);
            this.panelBodgeForMultiple.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBodgeForMultiple.Location = new System.Drawing.Point(0, 0);
            this.panelBodgeForMultiple.Name = "panelBodgeForMultiple";
            this.panelBodgeForMultiple.Size = new System.Drawing.Size(280, 111);
            this.panelBodgeForMultiple.TabIndex = 15;
            this.panelBodgeForMultiple.Visible = false;
            // 
            // labelStatusDescription
            // 
            this.labelStatusDescription.AutoSize = true;
            this.labelStatusDescription.BackColor = System.Drawing.Color.Transparent;
            this.labelStatusDescription.Location = new System.Drawing.Point(8, 6);
            this.labelStatusDescription.Name = "labelStatusDescription";
            this.labelStatusDescription.Size = new System.Drawing.Size(0, 14);
            this.labelStatusDescription.TabIndex = 15;
            // 
            // CloseConfirm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelCloseConfirm);
            this.Name = "CloseConfirm";
            this.Size = new System.Drawing.Size(280, 111);
            this.Load += new System.EventHandler(this.CloseConfirm_Load);
            this.panelCloseConfirm.ResumeLayout(false);
            this.panelCloseConfirm.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureConfirmed)).EndInit();
            this.panelBodgeForMultiple.ResumeLayout(false);
            this.panelBodgeForMultiple.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion
		/// <summary>
		/// Its Visible state is set from _multiple in OnLoad and afterwards only by the Multiple
		/// setter.
		/// </summary>
		private System.Windows.Forms.Panel panelBodgeForMultiple;
		private System.Windows.Forms.Label labelStatusDescription;
		private System.ComponentModel.IContainer components = null;
		#endregion
	}
}
