using System;
using CALRIRIX.Business;
using CALRIRIX.Business.Pricing.L1;
using CALRIRIX.Business.Pricing.Common.Interfaces;
using System.Collections.Generic;

namespace CALRIRIX.EditPosition
{


	/// <summary>
	/// Places and tracks a batch of orders for one edit and reports one overall status for the
	/// batch.
	/// </summary>
	public interface IMultipleOrderHandler
	{

		List<L2OrderStatus> OrderStatusList { get; }

		event L2SummaryOrderStatusDelegate SummaryOrderStatusChanged;

		HostControl.ETradeStatus SummaryStatus { get; }
		string Comment { set; }
		int RejectedOrderCount { get; }
		string OrderStatusDescription { get; }

		/// <summary>
		/// Returns a bool so the caller can tell whether the order was accepted into the batch.
		/// </summary>
		bool AddOrder(PositionDefinition pos, L2Order order);
		void HandlePriceUpdates(IPriceUpdateL1[] prices);
		/// <summary>
		/// Passing no order id places every order in the batch.
		/// </summary>
		void PlaceOrders(String orderId = null);
		void PlaceThrottledOrders();	// When a number of orders must be placed sequentially, this method will place those orders one at a time, 
										// trying to place the next as each previous order is confirmed.
										// This is a workaround for order throttling.
		void ClearAllOrders();
		void OrderStatusChanged(L2OrderStatus currentOrder);
		void order_OnBusinessEvent(GeneralFunctionLibrary.Fix.FixMessage msg);
		int NumberOfOrders { get; }
		List<string> IGUSPositions { get; set; }
	}

	/// <summary>
	/// Raised for an individual order's status change, unlike the summary delegate below which
	/// reports the batch.
	/// </summary>
	public delegate void L2OrderStatusDelegate(L2OrderStatus me);

	/// <summary>
	/// Delegate so user controls (such as OrderStatusPanel) can expose an event that announces when the whole batch has been fulfilled
	/// </summary>
	public delegate void L2SummaryOrderStatusDelegate(HostControl.ETradeStatus status, L2OrderStatus order);
}
