using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.EditPosition.Controls
{
	/// <summary>
	/// The outcome of amending the stops and limits of several positions: one line per order (accepted or
	/// rejected with the reason) under the counts of the batch.
	/// </summary>
	public class StopsLimitsConfirm : UserControl
	{
		private readonly Label _lblDescription = new Label { Dock = DockStyle.Top, Height = 18 };
		private readonly IconListBox _listOrders = new IconListBox { Dock = DockStyle.Fill, BackColor = Color.Black, ForeColor = Color.White, BorderStyle = BorderStyle.None };
		private readonly HashSet<string> _listed = new HashSet<string>();

		public StopsLimitsConfirm()
		{
			Controls.Add(_listOrders);
			Controls.Add(_lblDescription);
			Controls.Add(new Label { Dock = DockStyle.Top, Height = 18, Text = Translator.Instance.GetWord("ClosePosition_Confirmed") });
			Height = 120;
		}

		public string StatusDescription
		{
			get { return _lblDescription.Text; }
			set { _lblDescription.Text = value; }
		}

		/// <summary>Lists an answered order once.</summary>
		public void AddItem(L2OrderStatus order)
		{
			if (order == null || !_listed.Add(order.OrderID)) return;
			string position = order.Account + " " + order.OrderID + ": ";
			_listOrders.Items.Add(new IconListBoxItem(position + (order.OrderState == EOrderState.ORDER_REJECTED ? order.RejectReason : Translator.Instance.GetWord("ClosePosition_Successful")), -1, order.OrderID));
		}
	}
}
