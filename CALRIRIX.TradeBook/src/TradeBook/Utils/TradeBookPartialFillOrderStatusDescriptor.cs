using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.TradeBook.Utils
{
    /// <summary>
    /// What a partial-fill status cell draws from: the order (filled and total size) and whether
    /// it is a parked parent.
    /// </summary>
    public sealed class TradeBookPartialFillOrderStatusDescriptor
    {
        public TradeBookPartialFillOrderStatusDescriptor(BaseOrder order, bool isParkedParent)
        {
            Order = order;
            IsParkedParent = isParkedParent;
        }

        public BaseOrder Order { get; private set; }

        public bool IsParkedParent { get; private set; }
    }
}
