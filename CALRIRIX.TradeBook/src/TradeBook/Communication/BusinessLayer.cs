/*
 * A thin pass-through that hands audit, amend, delete, trade, access-check, wave-order and logging
 * requests to the shared TradeBook.Instance. Callers in the communication layer deal only with
 * this object. It keeps no state of its own beyond that captured instance, so each call behaves
 * exactly as the matching TradeBook method does.
 */
using CALRIRIX.Business.TradeBook;

namespace CALRIRIX.TradeBook.Communication
{
    public sealed class BusinessLayer
    {
        /// <summary>
        /// Read once, when this object is constructed, so later calls always go to the instance
        /// that existed at that moment.
        /// </summary>
        private readonly CALRIRIX.Business.TradeBook.TradeBook _tradeBook = CALRIRIX.Business.TradeBook.TradeBook.Instance;

        public CALRIRIX.Business.TradeBook.TradeBook TradeBook
        {
            get { return _tradeBook; }
        }

        public void RequestAudit( string clientOrderId )
        {
            _tradeBook.LaunchL2Audit( clientOrderId );
        }

        public void AmendOrder( CALRIRIX.Business.TradeBook.DataModel.BaseOrder order )
        {
            _tradeBook.AmendOrder( order );
        }

        /// <summary>
        /// Only ClientOrderId is forwarded, so the rest of the order plays no part in the delete,
        /// but order itself must not be null.
        /// </summary>
        public void DeleteOrder( CALRIRIX.Business.TradeBook.DataModel.BaseOrder order )
        {
            _tradeBook.DeleteOrder( order.ClientOrderId );
        }

        public void RequestTrades( string clientOrderId )
        {
            _tradeBook.RequestTrades( clientOrderId );
        }

        public bool CanLaunchNewsFund( string symbol )
        {
            return _tradeBook.CanLaunchNewsFund( symbol );
        }

        public bool IsInstrumentAccessAllowedL1( string symbol )
        {
            return _tradeBook.IsInstrumentAccessAllowedL1( symbol );
        }

        public bool IsInstrumentAccessAllowedL2( string symbol )
        {
            return _tradeBook.IsInstrumentAccessAllowedL2( symbol );
        }

        public void SendWaveOrder( CALRIRIX.Business.TradeBook.DataModel.BaseOrder order )
        {
            _tradeBook.SendWaveOrder( order );
        }

        public void EnableLogging( bool enable )
        {
            _tradeBook.EnableLogging( enable );
        }
    }
}
