/*
 * Contract for the position editor's host view. Mostly write-only properties fill the summary
 * panel, title and proceed button, and its methods report trade status and set up cap checks and
 * delete reasons.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CALRIRIX.Business;


namespace CALRIRIX.EditPosition
{
	public interface IHostControlView
	{
		bool IsDetailsControlMultiple { set; }

		void SetTradeStatus(HostControl.ETradeStatus status, string message);

		string SummaryPanelInstrument { set; }

		string SummaryPanelPeriod { set; }

		string SummaryPanelPositionSize { set; }

		string SummaryPanelOpenedAt { set; }

		string SummaryPanelPositionType { set; }

		string Symbol { get; set; }

		string Title { set; }

		EditPositionForm EditPositionForm { get; }

		Control DetailsControl { get; }

		bool EnabledProceedBtn { set; }

		void SetUpCapCheck(IList<IL2Position> positions);

		void SetDeleteReason(DeletePosition deletePositionCtrl);

		/// <summary>
		/// Unlike SetTradeStatus, passes the order's status instead of a message.
		/// </summary>
		void TradeStatusProcessing(HostControl.ETradeStatus status, L2OrderStatus order);
	}
}
