/*
 * Exposes fields of a FIX order confirmation message as read-only string properties. Each property
 * looks up one FixTag through the shared GetValue helper on every access, so nothing is parsed or
 * cached up front.
 */
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.WatchlistPro
{
    public class OrderDetails
    {
        /// <summary>
        /// The only state; every property reads from this message, which the constructor stores as
        /// given.
        /// </summary>
        private readonly FixMessage m_confirmMessage;

        public OrderDetails(FixMessage confirmFIXMessage)
        {
            m_confirmMessage = confirmFIXMessage;
        }

        public string TransactionTime
        {
            get { return GetValue(FixTag.TransactTime);}
        }

        public string Period
        {
            get { return GetValue(FixTag.Period); }
        }

        public string Price
        {
            get { return GetValue(FixTag.Price); } 
        }

        public string Level
        {
            // Reads the same tag as Price, so Level and Price always return the same value.
            get { return GetValue(FixTag.Price); } 
        }

        public string Currency
        {
            get { return GetValue(FixTag.Currency);}
        }

        public string StopLevel
        {
            get { return GetValue(FixTag.StopLevel);}
        }

        public string LimitLevel
        {
            get { return GetValue(FixTag.LimitLevel); } 
        }
  
        public string OrderReference
        {
            get { return GetValue(FixTag.OrderReference);}
        }

        public string OrderStatus
        {
            get { return GetValue(FixTag.OrderStatus); }
        }

        public string OrderRejectReason
        {
            get { return GetValue(FixTag.RejectReason); }
        }

        private string GetValue(FixTag key)
        {
            // The bool result of TryGet is discarded, so a missing tag yields whatever TryGet
            // assigns to value rather than an error.
            m_confirmMessage.TryGet(key, out string value);
            return value;
        }

        public string CumQty => GetValue(FixTag.CumQty);

        public string ClOrdID => GetValue(FixTag.ClOrdID);
    }
}
