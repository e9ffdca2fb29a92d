/*
 * Builds a 230×20 header strip with a small "OTC" label and a 16×16 image, both anchored
 * top-right. Both children share the same handlers, so hovering either one turns the label white,
 * leaving turns it silver, and clicking either one raises OTCClicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.Trigger
{
    internal class SectionLogoControl : CALRIRIX.CommonControls.SectionControl
    {
        private System.Windows.Forms.Label labelOTC;
        private System.Windows.Forms.PictureBox pictureOTC;

        /// <summary>
        /// This is raised by clicks on either the label or the picture.
        /// </summary>
        public event EventHandler OTCClicked;

        public SectionLogoControl()
        {
            // This creates both children and wires their handlers, and every other member reads
            // the child fields, so it must run first.
            this.InitializeComponent();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SectionLogoControl));
            this.pictureOTC = new System.Windows.Forms.PictureBox();
            this.labelOTC = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureOTC)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureOTC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureOTC.BackColor = System.Drawing.Color.Transparent;
            this.pictureOTC.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureOTC.Location = new System.Drawing.Point(187, 3);
            this.pictureOTC.Name = "pictureBox1";
            this.pictureOTC.Size = new System.Drawing.Size(16, 16);
            this.pictureOTC.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureOTC.TabIndex = 3;
            this.pictureOTC.TabStop = false;
            this.pictureOTC.MouseLeave += new System.EventHandler(this.OTC_MouseLeave);
            this.pictureOTC.Click += new System.EventHandler(this.OTC_Click);
            this.pictureOTC.MouseEnter += new System.EventHandler(this.OTC_MouseEnter);
            // 
            // labelOTC
            // 
            this.labelOTC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelOTC.AutoSize = true;
            this.labelOTC.BackColor = System.Drawing.Color.Transparent;
            this.labelOTC.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOTC.Location = new System.Drawing.Point(203, 5);
            this.labelOTC.Name = "labelOTC";
            this.labelOTC.Size = new System.Drawing.Size(24, 12);
            this.labelOTC.TabIndex = 4;
            this.labelOTC.Text = "OTC";
            this.labelOTC.MouseLeave += new System.EventHandler(this.OTC_MouseLeave);
            this.labelOTC.Click += new System.EventHandler(this.OTC_Click);
            this.labelOTC.MouseEnter += new System.EventHandler(this.OTC_MouseEnter);
            // 
            // SectionLogoControl
            // 
            this.Size = new System.Drawing.Size(230, 20);
            this.Controls.Add(this.labelOTC);
            this.Controls.Add(this.pictureOTC);
            this.Name = "SectionLogoControl";
            this.Controls.SetChildIndex(this.pictureOTC, 0);
            this.Controls.SetChildIndex(this.labelOTC, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureOTC)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The label and the picture share this handler, so hovering either one brightens the
        /// label.
        /// </summary>
        private void OTC_MouseEnter(object sender, EventArgs e)
        {
            this.labelOTC.ForeColor = System.Drawing.Color.White;
        }

        private void OTC_MouseLeave(object sender, EventArgs e)
        {
            // Silver is the resting colour. The designer sets no ForeColor, so the label keeps its
            // inherited colour until the first hover ends.
            this.labelOTC.ForeColor = System.Drawing.Color.Silver;
        }

        private void OTC_Click(object sender, EventArgs e)
        {
            // With no subscribers a click does nothing. The sender passed on is the label or
            // picture that was clicked, not this control.
            if (this.OTCClicked != null)
            {
                this.OTCClicked(sender, e);
            }
        }

        /// <summary>
        /// The setter always changes both children together, so the getter reads only the label. It
        /// also returns false while this section itself is hidden.
        /// </summary>
        public bool OTCLogoVisible
        {
            get
            {
                return this.labelOTC.Visible;
            }
            set
            {
                this.labelOTC.Visible = value;
                this.pictureOTC.Visible = value;
            }
        }
    }
}
