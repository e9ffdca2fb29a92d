using System;

namespace CALRIRIX.EditPosition
{
	/// <summary>
	/// Detail panel that can be traded; the host enables its Proceed and Cancel buttons through
	/// these events.
	/// </summary>
	interface ITradable
	{
		/// <summary>
		/// WHen trading a position, validate form values before trading, to ensure that no errors occur while preparing orders
		/// </summary>
		bool ValidateForm();
		void TradeStatusChanged(HostControl.ETradeStatus status);
		event EventHandler<EnableControlEventArgs> EnableProceedButtonRequest;
		event HostControl.EnableWindowDelegate EnableCancelButtonEvent;
		String OrderId { get; }
	}
}
