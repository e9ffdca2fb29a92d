using System.Windows.Forms;
using CALRIRIX.CommonControls;

namespace CALRIRIX.IECtrl
{
    partial class ChromiumControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChromiumControl));
            this.panelSearch = new PanelWithBorder();
            this.buttonSearch = new GraphicsButton();
            this.lblInstrument = new System.Windows.Forms.Label();
            this.buttonLinked = new GraphicsButton();
            this.instrumentSearch = new InstrumentSearch();
            this.panelSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSearch
            // 
            this.panelSearch.BackColor = System.Drawing.Color.Black;
            this.panelSearch.BorderColor = System.Drawing.Color.Gray;
            this.panelSearch.BordersToPaint = ((PanelWithBorder.EBorders)((PanelWithBorder.EBorders.BottomBorder | PanelWithBorder.EBorders.OutlinedPanel)));
            this.panelSearch.BorderThickness = ((uint)(2u));
            this.panelSearch.Controls.Add(this.buttonSearch);
            this.panelSearch.Controls.Add(this.lblInstrument);
            this.panelSearch.Controls.Add(this.buttonLinked);
            this.panelSearch.Controls.Add(this.instrumentSearch);
            this.panelSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSearch.GradientBackground = true;
            this.panelSearch.Location = new System.Drawing.Point(0, 0);
            this.panelSearch.Margin = new System.Windows.Forms.Padding(0);
            this.panelSearch.Name = "panelSearch";
            this.panelSearch.Size = new System.Drawing.Size(459, 52);
            this.panelSearch.TabIndex = 6;
            // 
            // buttonSearch
            // 
            this.buttonSearch.AllowKeyboard = false;
            this.buttonSearch.Depressed = ((System.Drawing.Image)(resources.GetObject("buttonSearch.Depressed")));
            this.buttonSearch.DialogResult = System.Windows.Forms.DialogResult.None;
            this.buttonSearch.Disabled = ((System.Drawing.Image)(null));
            this.buttonSearch.DrawDropDownArrow = false;
            this.buttonSearch.DrawFocusRectangle = false;
            this.buttonSearch.Highlit = ((System.Drawing.Image)(resources.GetObject("buttonSearch.Highlit")));
            this.buttonSearch.Icon = null;
            this.buttonSearch.LabelColor = System.Drawing.Color.Black;
            this.buttonSearch.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSearch.LabelText = "";
            this.buttonSearch.Location = new System.Drawing.Point(1, 1);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Normal = ((System.Drawing.Image)(resources.GetObject("buttonSearch.Normal")));
            this.buttonSearch.Size = new System.Drawing.Size(26, 26);
            this.buttonSearch.TabIndex = 7;
            this.buttonSearch.Visible = false;
            // 
            // lblInstrument
            // 
            this.lblInstrument.AutoSize = true;
            this.lblInstrument.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInstrument.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(128)))), ((int)(((byte)(64)))));
            this.lblInstrument.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblInstrument.Location = new System.Drawing.Point(29, 17);
            this.lblInstrument.Name = "lblInstrument";
            this.lblInstrument.Size = new System.Drawing.Size(0, 16);
            this.lblInstrument.TabIndex = 6;
            this.lblInstrument.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // buttonLinked
            // 
            this.buttonLinked.AllowKeyboard = false;
            this.buttonLinked.Depressed = global::CALRIRIX.IECtrl.Properties.Resources.LinkedIconLge;
            this.buttonLinked.DialogResult = System.Windows.Forms.DialogResult.None;
            this.buttonLinked.Disabled = ((System.Drawing.Image)(null));
            this.buttonLinked.DrawDropDownArrow = false;
            this.buttonLinked.DrawFocusRectangle = false;
            this.buttonLinked.Highlit = global::CALRIRIX.IECtrl.Properties.Resources.LinkedIconLge;
            this.buttonLinked.Icon = null;
            this.buttonLinked.LabelColor = System.Drawing.Color.Black;
            this.buttonLinked.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLinked.LabelText = "";
            this.buttonLinked.Location = new System.Drawing.Point(3, 15);
            this.buttonLinked.Name = "buttonLinked";
            this.buttonLinked.Normal = global::CALRIRIX.IECtrl.Properties.Resources.LinkedIconLge;
            this.buttonLinked.Size = new System.Drawing.Size(20, 20);
            this.buttonLinked.TabIndex = 5;
            this.buttonLinked.Visible = false;
            // 
            // instrumentSearch
            // 
            this.instrumentSearch.AlwaysShowIcon = false;
            this.instrumentSearch.BackColor = System.Drawing.Color.White;
            this.instrumentSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.instrumentSearch.ForeColor = System.Drawing.Color.Black;
            this.instrumentSearch.HideSymbol = false;
            this.instrumentSearch.IconVisible = false;
            this.instrumentSearch.Location = new System.Drawing.Point(34, 5);
            this.instrumentSearch.Name = "instrumentSearch";
            this.instrumentSearch.Padding = new System.Windows.Forms.Padding(3);
            this.instrumentSearch.SearchFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.instrumentSearch.Size = new System.Drawing.Size(223, 20);
            this.instrumentSearch.TabIndex = 3;
            // 
            // Chromium
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlText;
            this.ClientSize = new System.Drawing.Size(459, 324);
            this.Controls.Add(this.panelSearch);
            this.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.Name = "Chromium";
            this.Text = "Chromium";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnIEFormFormClosing);
            this.panelSearch.ResumeLayout(false);
            this.panelSearch.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Windows Form Designer generated code

        private PanelWithBorder panelSearch;
        private InstrumentSearch instrumentSearch;
        private System.Windows.Forms.Label lblInstrument;
        private GraphicsButton buttonLinked;
        private GraphicsButton buttonSearch;
        #endregion
    }
}
