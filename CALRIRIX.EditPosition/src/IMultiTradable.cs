/*
 * Adds to ITradable a status callback with an order and summary text.
 */
using System;

namespace CALRIRIX.EditPosition
{
	interface IMultiTradable : ITradable
	{
		void TradeStatusChanged(HostControl.ETradeStatus status, L2OrderStatus order, String summaryDescription);
	}
}
