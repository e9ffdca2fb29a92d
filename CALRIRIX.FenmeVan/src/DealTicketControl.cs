using System.Windows.Forms;

namespace CALRIRIX.FenmeVan
{
    /// <summary>
    /// Base of the deal tickets: NewOrderRequest is raised once the ticket has sent its order,
    /// ResetRequest (on the order's thread) once its order can no longer be amended.
    /// </summary>
    public class DealTicketControl : UserControl
    {
        public event MethodInvoker NewOrderRequest;
        public event MethodInvoker ResetRequest;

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

        protected void OnResetRequest()
        {
            ResetRequest?.Invoke();
        }
    }
}
