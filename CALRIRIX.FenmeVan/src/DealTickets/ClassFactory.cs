using CALRIRIX.Business;
using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.FenmeVan.DealTickets
{
    /// <summary>
    /// Makes the deal ticket of the L2 window: the amend ticket of an order, or a new-order ticket for
    /// an instrument; nothing for anything else (no instrument).
    /// </summary>
    public static class ClassFactory
    {
        public static object CreateInstance(object orderOrInstrument)
        {
            BaseOrder order = orderOrInstrument as BaseOrder;
            if (order != null)
            {
                return new DealTicket((L2Order_Fix)L2OrderManager.Instance.NewOrder(order));
            }
            InstrumentDefinitionClass instrument = orderOrInstrument as InstrumentDefinitionClass;
            if (instrument != null)
            {
                return new DealTicket((L2Order_Fix)L2OrderManager.Instance.NewOrder(instrument));
            }
            return null;
        }
    }
}
