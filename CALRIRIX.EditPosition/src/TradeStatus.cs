using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.EditPosition
{
	/// <summary>
	/// The ticket's status line (processing, accepted, rejected ...), coloured by the status. It may be set
	/// from any thread. With the timer on, the text is cleared after TimeoutPeriod milliseconds.
	/// </summary>
	public class TradeStatus : Label
	{
		private readonly Timer _timer = new Timer();

		public TradeStatus()
		{
			AutoEllipsis = true;
			_timer.Tick += (s, e) => { _timer.Stop(); Text = string.Empty; };
		}

		public int TimeoutPeriod
		{
			get { return _timer.Interval; }
			set { _timer.Interval = value; }
		}

		public bool TimerEnabled { get; set; }

		public void SetStatus(HostControl.ETradeStatus status, string message)
		{
			if (InvokeRequired)
			{
				BeginInvoke((MethodInvoker)(() => SetStatus(status, message)));
				return;
			}
			switch (status)
			{
				case HostControl.ETradeStatus.EStatus_Accepted:
					ForeColor = Color.LimeGreen;
					break;
				case HostControl.ETradeStatus.EStatus_Rejected:
				case HostControl.ETradeStatus.EStatus_PartialReject:
					ForeColor = Color.Red;
					break;
				case HostControl.ETradeStatus.EStatus_AcceptedWithRejects:
					ForeColor = Color.Orange;
					break;
				default:
					ForeColor = Color.White;
					break;
			}
			Text = message;
			_timer.Stop();
			if (TimerEnabled && !string.IsNullOrEmpty(message)) _timer.Start();
		}
	}
}
