/*
 * Shows web content in a sizable tool window through an ActiveX browser that fills it, exposed to
 * callers as WebBrowserX; the docked WinForms browser stays hidden.
 */
using System.Windows.Forms;

namespace CALRIRIX.IECtrl
{
    public partial class IEPopup : Form
    {
        public IEPopup(string windowTitle)
        {
            InitializeComponent();

            // Set after InitializeComponent, which would otherwise overwrite it with the designer
            // title.
            this.Text = windowTitle;
        }

        private void webBrowserPopup_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
        }

        public AxSHDocVw.AxWebBrowser WebBrowserX
        {
            get
            {
                return axWebBrowserPopup;
            }
        }

        /// <summary>
        /// When a page finishes navigating, the parent container re-runs layout; a top-level form
        /// has no parent, so nothing happens.
        /// </summary>
        private void axWebBrowserPopup_NavigateComplete2(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
        {
            if (this.Parent != null)
            {
                this.Parent.PerformLayout();
            }
        }
    }
}
