namespace CALRIRIX.DictionaryViewer.Views
{
    partial class SearchFilterControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.OTCLabel = new System.Windows.Forms.Label();
            this.flowLayoutPanelDMA = new System.Windows.Forms.FlowLayoutPanel();
            this.equitiesCheckBox = new System.Windows.Forms.CheckBox();
            this.fxCheckBox = new System.Windows.Forms.CheckBox();
            this.CFDCheckBox = new System.Windows.Forms.CheckBox();
            this.futuresCheckBox = new System.Windows.Forms.CheckBox();
            this.bettingCheckBox = new System.Windows.Forms.CheckBox();
            this.igmtfCheckBox = new System.Windows.Forms.CheckBox();
            this.pictureBackground = new System.Windows.Forms.PictureBox();
            this.searchIcon = new System.Windows.Forms.PictureBox();
            this.panelOTC = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanelDMA.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBackground)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchIcon)).BeginInit();
            this.panelOTC.SuspendLayout();
            this.SuspendLayout();
            // 
            // OTCLabel
            // 
            this.OTCLabel.BackColor = System.Drawing.Color.Transparent;
            this.OTCLabel.ForeColor = System.Drawing.Color.LightGray;
            this.OTCLabel.Location = new System.Drawing.Point(33, 83);
            this.OTCLabel.Name = "OTCLabel";
            this.OTCLabel.Size = new System.Drawing.Size(181, 13);
            this.OTCLabel.TabIndex = 15;
            this.OTCLabel.Text = "OTCs advanced filter:";
            this.OTCLabel.Visible = false;
            // 
            // flowLayoutPanelDMA
            // 
            this.flowLayoutPanelDMA.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanelDMA.Controls.Add(this.equitiesCheckBox);
            this.flowLayoutPanelDMA.Controls.Add(this.fxCheckBox);
            this.flowLayoutPanelDMA.Controls.Add(this.CFDCheckBox);
            this.flowLayoutPanelDMA.Controls.Add(this.futuresCheckBox);
            this.flowLayoutPanelDMA.Controls.Add(this.bettingCheckBox);
            this.flowLayoutPanelDMA.Controls.Add(this.igmtfCheckBox);
            this.flowLayoutPanelDMA.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanelDMA.Location = new System.Drawing.Point(10, 4);
            this.flowLayoutPanelDMA.Name = "flowLayoutPanelDMA";
            this.flowLayoutPanelDMA.Size = new System.Drawing.Size(204, 69);
            this.flowLayoutPanelDMA.TabIndex = 22;
            // 
            // equitiesCheckBox
            // 
            this.equitiesCheckBox.AutoSize = true;
            this.equitiesCheckBox.Location = new System.Drawing.Point(3, 3);
            this.equitiesCheckBox.Name = "equitiesCheckBox";
            this.equitiesCheckBox.Size = new System.Drawing.Size(109, 17);
            this.equitiesCheckBox.TabIndex = 10;
            this.equitiesCheckBox.Tag = "EQUITIES";
            this.equitiesCheckBox.Text = "EQUITIES (DMA)";
            this.equitiesCheckBox.UseVisualStyleBackColor = true;
            this.equitiesCheckBox.Visible = false;
            // 
            // fxCheckBox
            // 
            this.fxCheckBox.AutoSize = true;
            this.fxCheckBox.Location = new System.Drawing.Point(3, 26);
            this.fxCheckBox.Name = "fxCheckBox";
            this.fxCheckBox.Size = new System.Drawing.Size(72, 17);
            this.fxCheckBox.TabIndex = 11;
            this.fxCheckBox.Tag = "FX";
            this.fxCheckBox.Text = "FX (DMA)";
            this.fxCheckBox.UseVisualStyleBackColor = true;
            this.fxCheckBox.Visible = false;
            // 
            // CFDCheckBox
            // 
            this.CFDCheckBox.AutoSize = true;
            this.CFDCheckBox.Location = new System.Drawing.Point(3, 49);
            this.CFDCheckBox.Name = "CFDCheckBox";
            this.CFDCheckBox.Size = new System.Drawing.Size(77, 17);
            this.CFDCheckBox.TabIndex = 12;
            this.CFDCheckBox.Tag = "CFD_OTC";
            this.CFDCheckBox.Text = "CFD OTCs";
            this.CFDCheckBox.UseVisualStyleBackColor = true;
            this.CFDCheckBox.Visible = false;
            // 
            // futuresCheckBox
            // 
            this.futuresCheckBox.AutoSize = true;
            this.futuresCheckBox.Location = new System.Drawing.Point(118, 3);
            this.futuresCheckBox.Name = "futuresCheckBox";
            this.futuresCheckBox.Size = new System.Drawing.Size(110, 17);
            this.futuresCheckBox.TabIndex = 13;
            this.futuresCheckBox.Tag = "FUTURES";
            this.futuresCheckBox.Text = "FUTURES (DMA)";
            this.futuresCheckBox.UseVisualStyleBackColor = true;
            this.futuresCheckBox.Visible = false;
            // 
            // bettingCheckBox
            // 
            this.bettingCheckBox.AutoSize = true;
            this.bettingCheckBox.Location = new System.Drawing.Point(118, 26);
            this.bettingCheckBox.Name = "bettingCheckBox";
            this.bettingCheckBox.Size = new System.Drawing.Size(89, 17);
            this.bettingCheckBox.TabIndex = 14;
            this.bettingCheckBox.Tag = "BETTING_OTC";
            this.bettingCheckBox.Text = "Betting OTCs";
            this.bettingCheckBox.UseVisualStyleBackColor = true;
            this.bettingCheckBox.Visible = false;
            // 
            // igmtfCheckBox
            // 
            this.igmtfCheckBox.AutoSize = true;
            this.igmtfCheckBox.Location = new System.Drawing.Point(118, 49);
            this.igmtfCheckBox.Name = "igmtfCheckBox";
            this.igmtfCheckBox.Size = new System.Drawing.Size(48, 17);
            this.igmtfCheckBox.TabIndex = 15;
            this.igmtfCheckBox.Tag = "IGMTF";
            this.igmtfCheckBox.Text = "ETP";
            this.igmtfCheckBox.UseVisualStyleBackColor = true;
            this.igmtfCheckBox.Visible = false;
            // 
            // pictureBackground
            // 
            this.pictureBackground.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBackground.ErrorImage = null;
            this.pictureBackground.Image = global::CALRIRIX.DictionaryViewer.Properties.Resources.loading;
            this.pictureBackground.InitialImage = null;
            this.pictureBackground.Location = new System.Drawing.Point(8, 3);
            this.pictureBackground.Name = "pictureBackground";
            this.pictureBackground.Size = new System.Drawing.Size(236, 117);
            this.pictureBackground.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBackground.TabIndex = 1;
            this.pictureBackground.TabStop = false;
            // 
            // searchIcon
            // 
            this.searchIcon.ErrorImage = null;
            this.searchIcon.Image = global::CALRIRIX.DictionaryViewer.Properties.Resources.SearchIconUnlit;
            this.searchIcon.InitialImage = null;
            this.searchIcon.Location = new System.Drawing.Point(12, 81);
            this.searchIcon.Name = "searchIcon";
            this.searchIcon.Size = new System.Drawing.Size(18, 18);
            this.searchIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.searchIcon.TabIndex = 23;
            this.searchIcon.TabStop = false;
            this.searchIcon.Visible = false;
            // 
            // panelOTC
            // 
            this.panelOTC.Controls.Add(this.pictureBackground);
            this.panelOTC.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.panelOTC.Location = new System.Drawing.Point(4, 109);
            this.panelOTC.Name = "panelOTC";
            this.panelOTC.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.panelOTC.Size = new System.Drawing.Size(210, 315);
            this.panelOTC.TabIndex = 22;
            // 
            // SearchFilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.panelOTC);
            this.Controls.Add(this.flowLayoutPanelDMA);
            this.Controls.Add(this.searchIcon);
            this.Controls.Add(this.OTCLabel);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "SearchFilterControl";
            this.Size = new System.Drawing.Size(226, 436);
            this.Load += new System.EventHandler(this.OnLoad);
            this.flowLayoutPanelDMA.ResumeLayout(false);
            this.flowLayoutPanelDMA.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBackground)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchIcon)).EndInit();
            this.panelOTC.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBackground;
        private System.Windows.Forms.PictureBox searchIcon;
        private System.Windows.Forms.Label OTCLabel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelDMA;
        private System.Windows.Forms.CheckBox equitiesCheckBox;
        private System.Windows.Forms.CheckBox CFDCheckBox;
        private System.Windows.Forms.CheckBox futuresCheckBox;
        private System.Windows.Forms.CheckBox bettingCheckBox;
        private System.Windows.Forms.FlowLayoutPanel panelOTC;
        private System.Windows.Forms.CheckBox fxCheckBox;
        private System.Windows.Forms.CheckBox igmtfCheckBox;
    }
}
