namespace CALRIRIX.IECtrl
{
    partial class IEPopup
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IEPopup));
            this.axWebBrowserPopup = new AxSHDocVw.AxWebBrowser();
            this.webBrowserPopup = new System.Windows.Forms.WebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.axWebBrowserPopup)).BeginInit();
            this.SuspendLayout();
            // 
            // axWebBrowserPopup
            // 
            this.axWebBrowserPopup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axWebBrowserPopup.Enabled = true;
            this.axWebBrowserPopup.Location = new System.Drawing.Point(0, 0);
            this.axWebBrowserPopup.MinimumSize = new System.Drawing.Size(150, 100);
            this.axWebBrowserPopup.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowserPopup.OcxState")));
            this.axWebBrowserPopup.Size = new System.Drawing.Size(1042, 574);
            this.axWebBrowserPopup.TabIndex = 0;
            this.axWebBrowserPopup.NavigateComplete2 += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(this.axWebBrowserPopup_NavigateComplete2);
            // 
            // webBrowserPopup
            // 
            this.webBrowserPopup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowserPopup.Location = new System.Drawing.Point(0, 0);
            this.webBrowserPopup.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserPopup.Name = "webBrowserPopup";
            this.webBrowserPopup.Size = new System.Drawing.Size(1042, 574);
            this.webBrowserPopup.TabIndex = 1;
            this.webBrowserPopup.Url = new System.Uri("", System.UriKind.Relative);
            this.webBrowserPopup.Visible = false;
            this.webBrowserPopup.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowserPopup_Navigating);
            // 
            // IEPopup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(1042, 574);
            this.Controls.Add(this.webBrowserPopup);
            this.Controls.Add(this.axWebBrowserPopup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.Name = "IEPopup";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Popup";
            ((System.ComponentModel.ISupportInitialize)(this.axWebBrowserPopup)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private AxSHDocVw.AxWebBrowser axWebBrowserPopup;
        private System.Windows.Forms.WebBrowser webBrowserPopup;


    }
}
