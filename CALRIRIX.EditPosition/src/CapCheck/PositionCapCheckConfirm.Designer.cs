namespace CALRIRIX.EditPosition.CapCheck
{
    partial class PositionCapCheckConfirm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionCapCheckConfirm));
            this.imageListCapIcons = new System.Windows.Forms.ImageList(this.components);
            this.toolTipFailList = new System.Windows.Forms.ToolTip(this.components);
            this.panelDealConfirm = new CALRIRIX.CommonControls.PanelWithBorder();
            this._btnProceed = new CALRIRIX.CommonControls.GraphicsButton();
            this._btnBack = new CALRIRIX.CommonControls.GraphicsButton();
            this._capCheckStatus = new System.Windows.Forms.Label();
            this.pictureCapIcon = new System.Windows.Forms.PictureBox();
            this.listDealDetails = new CALRIRIX.CommonControls.DoubleBufferedListView();
            this.columnNames = new System.Windows.Forms.ColumnHeader();
            this.columnValues = new System.Windows.Forms.ColumnHeader();
            this.panelDealConfirm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCapIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // imageListCapIcons
            // 
            this.imageListCapIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCapIcons.ImageStream")));
            this.imageListCapIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCapIcons.Images.SetKeyName(0, "TickIcon.png");
            this.imageListCapIcons.Images.SetKeyName(1, "CrossIcon.png");
            this.imageListCapIcons.Images.SetKeyName(2, "Loading.gif");
            // 
            // panelDealConfirm
            // 
            this.panelDealConfirm.BackColor = System.Drawing.Color.Black;
            this.panelDealConfirm.BorderColor = System.Drawing.Color.Gray;
            this.panelDealConfirm.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.All;
            this.panelDealConfirm.BorderThickness = ((uint)(1u));
            this.panelDealConfirm.Controls.Add(this._btnProceed);
            this.panelDealConfirm.Controls.Add(this._btnBack);
            this.panelDealConfirm.Controls.Add(this._capCheckStatus);
            this.panelDealConfirm.Controls.Add(this.pictureCapIcon);
            this.panelDealConfirm.Controls.Add(this.listDealDetails);
            this.panelDealConfirm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDealConfirm.GradientBackground = false;
            this.panelDealConfirm.Location = new System.Drawing.Point(0, 0);
            this.panelDealConfirm.Margin = new System.Windows.Forms.Padding(0);
            this.panelDealConfirm.Name = "panelDealConfirm";
            this.panelDealConfirm.Size = new System.Drawing.Size(454, 167);
            this.panelDealConfirm.TabIndex = 4;
            // 
            // _btnProceed
            // 
            this._btnProceed.AllowKeyboard = true;
            this._btnProceed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnProceed.Depressed = global::CALRIRIX.EditPosition.Properties.Resources.Procee_ButtonGrey_Down;
            this._btnProceed.DialogResult = System.Windows.Forms.DialogResult.None;
            this._btnProceed.Disabled = null;
            this._btnProceed.DrawDropDownArrow = false;
            this._btnProceed.DrawFocusRectangle = false;
            this._btnProceed.Highlit = global::CALRIRIX.EditPosition.Properties.Resources.Procee_ButtonGreyUp_Lit;
            this._btnProceed.Icon = null;
            this._btnProceed.LabelColor = System.Drawing.Color.White;
            this._btnProceed.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._btnProceed.LabelText = "Proceed";
            this._btnProceed.Location = new System.Drawing.Point(372, 138);
            this._btnProceed.Margin = new System.Windows.Forms.Padding(4);
            this._btnProceed.Name = "_btnProceed";
            this._btnProceed.Normal = global::CALRIRIX.EditPosition.Properties.Resources.Procee_ButtonGreyUp_UnLit;
            this._btnProceed.Size = new System.Drawing.Size(75, 22);
            this._btnProceed.TabIndex = 14;
            this._btnProceed.Click += new System.EventHandler(this._btnProceed_Click);
            // 
            // _btnBack
            // 
            this._btnBack.AllowKeyboard = true;
            this._btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnBack.BackColor = System.Drawing.Color.Transparent;
            this._btnBack.Depressed = global::CALRIRIX.EditPosition.Properties.Resources.CancelButton_Down;
            this._btnBack.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnBack.Disabled = null;
            this._btnBack.DrawDropDownArrow = false;
            this._btnBack.DrawFocusRectangle = false;
            this._btnBack.ForeColor = System.Drawing.Color.White;
            this._btnBack.Highlit = global::CALRIRIX.EditPosition.Properties.Resources.CancelButtonUp_Lit;
            this._btnBack.Icon = null;
            this._btnBack.LabelColor = System.Drawing.Color.White;
            this._btnBack.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._btnBack.LabelText = "Back";
            this._btnBack.Location = new System.Drawing.Point(289, 138);
            this._btnBack.Margin = new System.Windows.Forms.Padding(4);
            this._btnBack.Name = "_btnBack";
            this._btnBack.Normal = global::CALRIRIX.EditPosition.Properties.Resources.CancelButtonUp_Unlit;
            this._btnBack.Size = new System.Drawing.Size(75, 22);
            this._btnBack.TabIndex = 2;
            this._btnBack.Click += new System.EventHandler(this._btnBack_Click);
            // 
            // _capCheckStatus
            // 
            this._capCheckStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._capCheckStatus.AutoEllipsis = true;
            this._capCheckStatus.AutoSize = true;
            this._capCheckStatus.BackColor = System.Drawing.Color.Black;
            this._capCheckStatus.Cursor = System.Windows.Forms.Cursors.Hand;
            this._capCheckStatus.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._capCheckStatus.ForeColor = System.Drawing.Color.White;
            this._capCheckStatus.Location = new System.Drawing.Point(72, 73);
            this._capCheckStatus.Margin = new System.Windows.Forms.Padding(4);
            this._capCheckStatus.MaximumSize = new System.Drawing.Size(500, 80);
            this._capCheckStatus.Name = "_capCheckStatus";
            this._capCheckStatus.Size = new System.Drawing.Size(84, 16);
            this._capCheckStatus.TabIndex = 5;
            this._capCheckStatus.Text = "CAP Check";
            this._capCheckStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureCapIcon
            // 
            this.pictureCapIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureCapIcon.BackColor = System.Drawing.Color.Transparent;
            this.pictureCapIcon.Location = new System.Drawing.Point(0, 68);
            this.pictureCapIcon.Margin = new System.Windows.Forms.Padding(4);
            this.pictureCapIcon.Name = "pictureCapIcon";
            this.pictureCapIcon.Size = new System.Drawing.Size(64, 59);
            this.pictureCapIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureCapIcon.TabIndex = 0;
            this.pictureCapIcon.TabStop = false;
            // 
            // listDealDetails
            // 
            this.listDealDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listDealDetails.AutoArrange = false;
            this.listDealDetails.BackColor = System.Drawing.Color.Black;
            this.listDealDetails.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listDealDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnNames,
            this.columnValues});
            this.listDealDetails.ForeColor = System.Drawing.Color.White;
            this.listDealDetails.FullRowSelect = true;
            this.listDealDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listDealDetails.HideSelection = false;
            this.listDealDetails.LabelWrap = false;
            this.listDealDetails.Location = new System.Drawing.Point(19, 7);
            this.listDealDetails.Margin = new System.Windows.Forms.Padding(4);
            this.listDealDetails.MultiSelect = false;
            this.listDealDetails.Name = "listDealDetails";
            this.listDealDetails.OwnerDraw = true;
            this.listDealDetails.ShowGroups = false;
            this.listDealDetails.Size = new System.Drawing.Size(420, 60);
            this.listDealDetails.TabIndex = 10;
            this.listDealDetails.UseCompatibleStateImageBehavior = false;
            this.listDealDetails.View = System.Windows.Forms.View.Details;
            this.listDealDetails.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.ListDealDetailsDrawItem);
            // 
            // columnNames
            // 
            this.columnNames.Width = 100;
            // 
            // columnValues
            // 
            this.columnValues.Width = 145;
            // 
            // PositionCapCheckConfirm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelDealConfirm);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PositionCapCheckConfirm";
            this.Size = new System.Drawing.Size(454, 167);
            this.panelDealConfirm.ResumeLayout(false);
            this.panelDealConfirm.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCapIcon)).EndInit();
            this.ResumeLayout(false);
        }

        private CALRIRIX.CommonControls.PanelWithBorder panelDealConfirm;
        private System.Windows.Forms.ImageList imageListCapIcons;
        private System.Windows.Forms.ToolTip toolTipFailList;
        private CALRIRIX.CommonControls.DoubleBufferedListView listDealDetails;
        private System.Windows.Forms.ColumnHeader columnNames;
        private System.Windows.Forms.ColumnHeader columnValues;
        private CALRIRIX.CommonControls.GraphicsButton _btnBack;
        private System.Windows.Forms.PictureBox pictureCapIcon;
        private System.Windows.Forms.Label _capCheckStatus;
        private CALRIRIX.CommonControls.GraphicsButton _btnProceed;
    }
}
