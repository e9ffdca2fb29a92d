/*
 * Builds a 110 by 30 black panel showing the stretched load image resource at its left and a bold
 * white "Loading..." label to its right, all laid out in code when the constructor runs
 * InitializeComponent.
 */
using System.Windows.Forms;
using CALRIRIX.Ticker.Properties;

namespace CALRIRIX.Ticker.Internal.Controls
{
    public class LoadingCtrl : UserControl
    {
        #region Data Members

        PictureBox _img;
        Label _lbl;
        private System.ComponentModel.IContainer components = null;

        #endregion Data Members

        #region Constructors

        public LoadingCtrl()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Initializers

        private void InitializeComponent()
        {
            this._img = new System.Windows.Forms.PictureBox();
            this._lbl = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._img)).BeginInit();
            this.SuspendLayout();
            // 
            // _img
            // 
            this._img.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._img.Image = Resources.load;
            this._img.Location = new System.Drawing.Point(0, 0);
            this._img.Margin = new System.Windows.Forms.Padding(0);
            this._img.Name = "_img";
            this._img.Size = new System.Drawing.Size(30, 30);
            this._img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._img.TabIndex = 0;
            this._img.TabStop = false;
            // 
            // _lbl
            // 
            this._lbl.AutoSize = true;
            this._lbl.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lbl.ForeColor = System.Drawing.Color.White;
            this._lbl.Location = new System.Drawing.Point(38, 7);
            this._lbl.Name = "_lbl";
            this._lbl.Size = new System.Drawing.Size(72, 16);
            this._lbl.TabIndex = 1;
            this._lbl.Text = "Loading...";
            // 
            // LoadingCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this._lbl);
            this.Controls.Add(this._img);
            this.Name = "LoadingCtrl";
            this.Size = new System.Drawing.Size(110, 30);
            ((System.ComponentModel.ISupportInitialize)(this._img)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Initializers

        #region Functions

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when disposing is true and a container exists; the
            // base class always runs afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Functions
    }
}
