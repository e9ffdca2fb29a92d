using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.FenmeVan
{
    /// <summary>
    /// The L2 window opened on an existing order: its deal ticket amends that order.
    /// </summary>
    public class EditFenmeVanPluginParameters : FenmeVanPluginParameters
    {
        public EditFenmeVanPluginParameters(BaseOrder order, string additionalParameters)
            : base(order.Symbol, additionalParameters)
        {
            Order = order;
        }

        public BaseOrder Order { get; private set; }
    }
}
