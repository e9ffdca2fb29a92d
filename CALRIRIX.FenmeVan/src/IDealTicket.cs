/*
 * Contract for a deal ticket: an order and account that can be read or replaced, a read-only
 * instrument, and order status and section controls that can be attached. AspectTo returns a Size
 * for a given width.
 */
using System;
using System.Drawing;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.CommonControls;

namespace CALRIRIX.FenmeVan
{
    public interface IDealTicket
    {
        L2Order_Fix Order
        {
            get;
            set;
        }

        InstrumentDefinitionClass Instrument
        {
            get;
        }

        IAllocationIdentifier Account
        {
            get;
            set;
        }

        Size AspectTo(Int32 width);

        OrderReportControl OrderStatus
        {
            get;
            set;
        }

        SectionControl SectionControl
        {
            get;
            set;
        }
    }
}
