using System.Windows.Forms;

namespace CALRIRIX.FenmeVan
{
    /// <summary>
    /// Base of the deal tickets: NewOrderRequest is raised once the ticket has sent its order.
    /// </summary>
    public class DealTicketControl : UserControl
    {
        public event MethodInvoker NewOrderRequest;

        /// <summary>
        /// True when the ticket section should open as soon as the ticket is shown.
        /// </summary>
        public virtual bool InitialStateExpanded
        {
            get { return false; }
        }

        protected void OnNewOrderRequest()
        {
            MethodInvoker handler = NewOrderRequest;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
