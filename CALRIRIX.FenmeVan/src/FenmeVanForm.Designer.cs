using CALRIRIX.CommonControls;
namespace CALRIRIX.FenmeVan
{
    partial class FenmeVanForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FenmeVanForm));
            this._control = new CALRIRIX.FenmeVan.FenmeVanControl();
            this.SuspendLayout();
            // 
            // _control
            // 
            this._control.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._control.BackColor = System.Drawing.Color.Black;
            this._control.Location = new System.Drawing.Point(0, 0);
            this._control.Margin = new System.Windows.Forms.Padding(0);
            this._control.Name = "_control";
            this._control.Size = new System.Drawing.Size(263, 187);
            this._control.TabIndex = 0;
            // 
            // FenmeVanForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(264, 460);
            this.Controls.Add(this._control);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FenmeVanForm";
            this.Text = "FenmeVanForm";
            this.TopMost = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FenmeVanForm_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
