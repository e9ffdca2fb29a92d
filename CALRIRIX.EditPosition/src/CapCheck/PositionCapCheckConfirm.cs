/*
 * Shows the result of a CAP check for positions being edited and reports whether the user chose
 * Proceed or Back. SetCapCheckData queues its work onto the UI thread with BeginInvoke. That work
 * picks a status icon, sets the status text and colour, and rebuilds the owner-drawn detail list.
 * The detail rows come from the first position, except the size, which is summed over all
 * positions. The detail list is drawn by ListDealDetailsDrawItem: bold labels, with each value
 * offset by the widths of the columns before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.CommonControls;
using CALRIRIX.CommonControls.DealTicket;
using CALRIRIX.EditPosition.Properties;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using DoubleBufferedListView = CALRIRIX.CommonControls.DoubleBufferedListView;
using GraphicsButton = CALRIRIX.CommonControls.GraphicsButton;
using PanelWithBorder = CALRIRIX.CommonControls.PanelWithBorder;

namespace CALRIRIX.EditPosition.CapCheck
{
    public partial class PositionCapCheckConfirm : UserControl
    {
        /// <summary>
        /// The flag is true when Proceed was clicked and false when Back was clicked.
        /// </summary>
        public delegate void OnProceedOrCancelButtonClickedDel(bool ouiOrNon);

        private readonly Translator _translator = Translator.Instance;
        public event OnProceedOrCancelButtonClickedDel OnProceedOrCancelButtonClicked;
        public PositionCapCheckConfirm()
        {
            InitializeComponent();
            // BeginInvoke needs a window handle, so the handle is requested here, before any
            // caller can reach SetCapCheckData.
            CreateControl();
        }

        /// <summary>
        /// Returns at once; the UI update runs later on the control's thread. positions needs at
        /// least one entry. result must not be null, because its Status is read for the icon before
        /// SetStatusDescription's null check.
        /// </summary>
        public void SetCapCheckData(IList<IL2Position> positions, ICapCheckResult result)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                pictureCapIcon.Image = GetImageForCapState(result.Status);
                SetStatusDescription(result);
                SetDetails(positions);
            }));
        }

        private static string QuantitySign(bool positionSide, PositionType positionType)
        {
            // The mapping flips for Linear positions: Side true gives "-" for Linear and "+" for
            // any other type; Side false gives the reverse.
            return positionType == PositionType.Linear ? (positionSide ? "-" : "+") : (positionSide ? "+" : "-");
        }

        private void SetDetails(IList<IL2Position> positions)
        {
            IL2Position position = positions[0];
            
            ListViewItem item = new ListViewItem();

            // Clearing first makes a repeated call replace the rows instead of appending to them.
            listDealDetails.Items.Clear();
            item = new ListViewItem(_translator.GetWord("Account") + ":");
            listDealDetails.Items.Add(item);
            item.SubItems.Add(position.Account);

            string sizeAs;
            var instrumentOtc = position.Instrument as InstrumentDefinitionOTC;

            // Example: two positions with VolToUse 5 and 3 give 8; a Linear position with Side
            // true then shows "-8 Shares".
            decimal totalSize = new decimal(0);
            foreach (IL2Position ilpos in positions)
            {
                totalSize += ilpos.VolToUse;
            }

            // Betting instruments show no unit. Otherwise the unit is "Contracts" only for
            // contract OTC instruments; every other instrument, non-OTC included, gets "Shares".
            if (instrumentOtc != null && instrumentOtc.IsBetting)
            {
                sizeAs = string.Format("{0}{1}", QuantitySign(position.Side, position.PositionType), totalSize);
            }
            else
            {
                sizeAs = string.Format("{0}{1} {2}", QuantitySign(position.Side, position.PositionType), totalSize,
                                           instrumentOtc != null && instrumentOtc.IsContract
                                           ? _translator.GetWord("Contracts")
                                           : _translator.GetWord("Shares"));
            }
            item = new ListViewItem(_translator.GetWord("SizeDirection") + ":");
            item.SubItems.Add(sizeAs);
            listDealDetails.Items.Add(item);

            item = new ListViewItem(_translator.GetWord("Market") + ":");
            // A non-empty SOR_Value takes precedence over the display symbol.
            item.SubItems.Add(string.IsNullOrEmpty(position.Instrument.SOR_Value)
                              ? position.Instrument.DisplaySymbol
                              : position.Instrument.SOR_Value);
            listDealDetails.Items.Add(item);

            if (instrumentOtc != null && !string.IsNullOrEmpty(instrumentOtc.PeriodPrompt))
            {
                item = new ListViewItem(_translator.GetWord("Prompt") + ":");
                item.SubItems.Add(instrumentOtc.PeriodPrompt);
                listDealDetails.Items.Add(item);
            }

            //Add price level
            double priceLevelValue;
            // A failed parse leaves 0, so an empty or unparsable price is skipped just like zero
            // or a negative value. Parsing uses the current culture.
            double.TryParse(position.Price, out priceLevelValue);
            if (priceLevelValue > 0)
            {
                var olp = position as L2AmendOpenPosition;
                string ko = null;
                if (olp != null && olp.Position != null)
                    ko = olp.Position.Knockout;
                // ProcessPrice reads the instrument's IsKnockout. Only an
                // L2AmendOpenPosition supplies a knockout value, and stop and
                // limit pass none.
                ProcessPrice(priceLevelValue, "Price", item, string.Empty, listDealDetails, position.Instrument, ko);
            }

            //Add stop
            double stopValue;
            double.TryParse(position.StopLevel, out stopValue);
            if (stopValue > 0)
            {
                string stopType;
                // Trailing takes precedence over guaranteed. "(T)" is chosen only when a trailing
                // step is also present; otherwise the guaranteed flag decides between "(G)" and
                // "(NG)".
                if (position.TrailingStop && !string.IsNullOrEmpty(position.TrailingStep))
                {
                    stopType = "(T)";
                }
                else
                {
                    stopType = position.GuaranteedStop ? "(G)" : "(NG)";
                }
                ProcessPrice(stopValue, "Stoplevel", item, stopType, listDealDetails, position.Instrument);
                // The step row is added directly under the stop row it belongs to.
                if (position.TrailingStop && !string.IsNullOrEmpty(position.TrailingStep))
                {
                    item = new ListViewItem("Step:");
                    item.SubItems.Add(position.TrailingStep.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    listDealDetails.Items.Add(item);
                }
            }

            //Add limit
            double limitValue;
            double.TryParse(position.LimitLevel, out limitValue);
            if (limitValue > 0)
            {
                ProcessPrice(limitValue, "Limitlevel", item, string.Empty, listDealDetails, position.Instrument);
            }
        }

        /// <summary>
        /// Adds one label/value row. The item argument is only reused as a local, so the caller's
        /// variable still refers to its earlier row. Example: 1.234567 rounds to 1.23457 before any
        /// knockout adjustment and instrument formatting. stopType follows a space, so an empty one
        /// leaves a trailing space.
        /// </summary>
        private void ProcessPrice(double val, string labelText, ListViewItem item, string stopType, ListView listView, InstrumentDefinitionClass otc, string ko = null)
        {
            val = Math.Round(val, 5);

            if (otc.IsKnockout)
                val = (double)OpenPositionDefinition.GetKOFormattedPrice(otc, ko, (decimal)val);

            item = new ListViewItem(_translator.GetWord(labelText) + ":");
            item.SubItems.Add(otc.FormatPriceAsString(val) + " " + stopType);
            listView.Items.Add(item);
        }

        /// <summary>
        /// Draws text only, with no background or selection highlight. Column 0 starts at
        /// Bounds.Left and each later value moves right by the preceding column's width: with
        /// widths 100 and 145, the value is drawn 100 pixels in.
        /// </summary>
        private void ListDealDetailsDrawItem(object sender, DrawListViewItemEventArgs e)
        {
            int left = e.Bounds.Left;
            Brush b = new SolidBrush(listDealDetails.ForeColor);

            for (int i = 0; i < e.Item.SubItems.Count; i++)
            {
                Font f = listDealDetails.Font;
                if (i == 0)
                {
                    f = new Font(listDealDetails.Font, FontStyle.Bold);
                }
                else
                {
                    left += listDealDetails.Columns[i - 1].Width;
                }

                e.Graphics.DrawString(e.Item.SubItems[i].Text, f, b, left, e.Bounds.Top);
            }
        }

        /// <summary>
        /// The indexes follow the image list keys: 0 is the tick, 1 the cross, 2 the loading image.
        /// Every status other than Success and Running, including Timeout, gets the cross.
        /// </summary>
        private Image GetImageForCapState(CapStatus capStatus)
        {
            switch (capStatus)
            {
                case CapStatus.Success:
                    return imageListCapIcons.Images[0];
                case CapStatus.Running:
                    return imageListCapIcons.Images[2];
                default:
                    return imageListCapIcons.Images[1];
            }
        }

        private void SetStatusDescription(ICapCheckResult result)
        {
            // A null result or an Unknown status leaves the label's current text and colour
            // unchanged.
            if (result == null || result.Status == CapStatus.Unknown)
                return;

            switch (result.Status)
            {
                case CapStatus.Success:
                    _capCheckStatus.Text = _translator.GetWord("DealConfirm_CAPCheckPassed");
                    _capCheckStatus.ForeColor = Color.White;
                    break;
                case CapStatus.Running:
                // Timeout shares the yellow waiting text with Running.
                case CapStatus.Timeout:
                    _capCheckStatus.Text = _translator.GetWord("DealConfirm_CAPCheckWaiting");
                    _capCheckStatus.ForeColor = Color.Yellow;
                    break;
                default:
                    SetError(result);
                    break;
            }
        }

        private void SetError(ICapCheckResult result)
        {

            // The status text lists the failures when there are any, and otherwise falls back to
            // the generic failure word.
            if (result.FailureDescriptionList.Count > 0)
            {
                _capCheckStatus.Text = CapCheckHelper.TransformFailListInToString(result.FailureDescriptionList);
            }
            else
            {
                _capCheckStatus.Text = _translator.GetWord("DealConfirm_CAPCheckFailed");
            }

            // The tooltip is set from the failure list even when that list is empty.
            toolTipFailList.SetToolTip(_capCheckStatus,
                                       CapCheckHelper.TransformFailListInToToolTipString(result.FailureDescriptionList));
            _capCheckStatus.ForeColor = Color.Red;
        }

        private void _btnProceed_Click(object sender, EventArgs e)
        {
            // With no subscriber the click does nothing.
            if (OnProceedOrCancelButtonClicked != null)
            {
                OnProceedOrCancelButtonClicked(true);
            }
        }

        private void _btnBack_Click(object sender, EventArgs e)
        {
            if (OnProceedOrCancelButtonClicked != null)
            {
                OnProceedOrCancelButtonClicked(false);
            }
        }
    }
}
