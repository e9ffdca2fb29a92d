using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.WatchlistPro
{
    /// <summary>
    /// The window around a basket's order list (TradeControl): the orders to confirm and send, then
    /// their status as it comes back.
    /// </summary>
    public class FormTradeControl : SnapableForm
    {
        public FormTradeControl(AccountManager accountManager, List<L2Order_Fix> orders, string uniqueId, float fontSize, Translator translator)
        {
            var tradeControl = new TradeControl(translator) { Dock = DockStyle.Fill };
            tradeControl.Initialize(uniqueId);
            tradeControl.AccountManager = accountManager;
            tradeControl.FontSize = fontSize;
            Text = Properties.Resources.MESSAGEBOX_TITLE;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = tradeControl.Size;
            Controls.Add(tradeControl);
            orders.ForEach(order => tradeControl.AddOrder(order));
            tradeControl.SizeControlToContent();
        }
    }
}
