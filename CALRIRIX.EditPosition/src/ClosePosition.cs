/*
 * A Windows Forms control that closes one or more trading positions. Positions come in through
 * AddPosition, which looks up their accounts, grows the volume limit, shows bid and ask on the
 * price bar and subscribes to each position's price events. BidChanged and AskChanged re-post
 * themselves onto the UI thread and change the displayed prices only while no order is pending or
 * after a rejection. TradeStatusChanged switches between the price bar, a loading view and a
 * confirmation panel that gathers order results. ValidateForm copies the current bid, ask and
 * price back into every held position. The position list is shared with account callbacks and
 * guarded by closePositionsLock, and _scaleFactor governs every conversion between raw prices and
 * displayed text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.AccountManagement.Accounts;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using L2Translator = CALRIRIX.GeneralFunctionLibrary.Translator.Translator;
using L2Logger = CALRIRIX.GeneralFunctionLibrary.Logger;
using L2UserManager = CALRIRIX.Business.UserManager;
using L2BasePanel = CALRIRIX.CommonControls.BaseControl;

namespace CALRIRIX.EditPosition
{
public class ClosePosition : UserControl, IMultiTradable, ITradable
{
    /// <summary>
    /// valid is never set false in this method, so the positions are always updated and true is
    /// always returned.
    /// </summary>
    public bool ValidateForm()
    {
        var valid = true;
        if (valid) UpdatePosition();
        return valid;
    }

    /// <summary>
    /// Holds closePositionsLock so AddPosition and AccountFound cannot change the list mid-loop,
    /// and skips null entries. Price depends on the mode: bet-input users get the up-scaled
    /// selector value, others get the last parsed label price.
    /// </summary>
    private void UpdatePosition()
    {
        lock (closePositionsLock)
        {
            foreach (CALRIRIX.Business.L2ClosePosition position in ClosePositions)
            {
                if (position != null)
                {
                    position.BidPx = Bid;
                    position.AskPx = Ask;
                    position.Price = Price;
                }
            }
        }
    }

    /// <summary>
    /// Raises EnableProceedButtonRequest with this control as sender; when nothing is subscribed,
    /// nothing happens.
    /// </summary>
    private void EnableProceedButton(bool enable)
    {
        if (EnableProceedButtonRequest != null)
            EnableProceedButtonRequest(this, new EnableControlEventArgs(enable));
    }

    /// <summary>
    /// Passes the flag to the delegate without a sender; when nothing is subscribed, nothing
    /// happens.
    /// </summary>
    private void EnableCancelButton(bool enable)
    {
        if (EnableCancelButtonEvent != null) EnableCancelButtonEvent(enable);
    }

    /// <summary>
    /// Checks the text as it is typed, before the box commits a Value. With Maximum 8, "9" parses
    /// but exceeds the limit, "-1" is not above zero, and "abc" fails to parse, so all three leave
    /// proceeding disabled.
    /// </summary>
    private void OnNumericUpDownVolTextChanged(object sender, EventArgs e)
    {
        var text = numericUpDownVol.Text;

        // An empty box or a plain "0" disables proceeding without parsing.
        if (string.IsNullOrEmpty(text) || text.Trim() == "0")
        {
            EnableProceedButton(false);
            return;
        }
        decimal volume;

        if (decimal.TryParse(text, out volume))
        {
            if (volume > 0)
            {
                // Typed text above the current maximum keeps the proceed button disabled.
                if (volume <= numericUpDownVol.Maximum)
                {
                    EnableProceedButton(true);
                    return;
                }
            }
        }
        EnableProceedButton(false);
    }
        
    private void OnNumericUpDownVolValueChanged(object sender, EventArgs e)
    {
        decimal volume = numericUpDownVol.Value;
        var volumeGreaterThanZero = volume > 0;
        EnableProceedButton(volumeGreaterThanZero);
        // Reads the scale byte of the decimal's flags word (bits 16–23) so the box shows as many
        // decimals as the value carries; e.g. 2.50m has scale 2, so two places are shown.
        int decimalPlaces = (decimal.GetBits(numericUpDownVol.Value)[3] >> 16) & 0x000000FF;
        numericUpDownVol.DecimalPlaces = decimalPlaces;
        
        // With several positions the single volume box is disabled and no position's volume is set
        // from it.
        if (!_closeConfirm.Multiple)
        {
            // Only the first position is set, and this assumes at least one has been added, since
            // indexing an empty list throws.
            ClosePositions[0].VolToUse = numericUpDownVol.Value;
        }
    }

    public void BidChanged(string newValue)
    {
        // Price updates may arrive on other threads; BeginInvoke reposts the call on the UI thread
        // without waiting.
        if (InvokeRequired)// This is required when called from a non-UI thread
        {
            BeginInvoke(new FieldChangedDelegate(BidChanged), new object[] { newValue });
        }
        else
        {
            // Prices only update while no order is in flight or after a rejection, so the figures
            // shown do not move during processing or after acceptance.
            if (ProcessState == HostControl.ETradeStatus.EStatus_None || ProcessState == HostControl.ETradeStatus.EStatus_Rejected)
            {
                // Unlike AskChanged, the bid is stored even before any position has been added.
                Bid = newValue;

                if (ClosePositions.Count > 0)
                {
                    // On a sell-side position the closing price follows the bid, but a bet-input
                    // user's own price is overwritten only while it is still "0.0".
                    if (ClosePositions[0].Side && (Price == "0.0" || !L2UserManager.IsBetInputUser))
                    {
                        // The Price setter scales this value down and, for users who are not
                        // bet-input users, also rewrites the price label.
                        Price = newValue;
                    }
                }
            }
        }
    }

    public void AskChanged(string newValue)
    {
        if (InvokeRequired)// This is required when called from a non-UI thread
        {
            BeginInvoke(new FieldChangedDelegate(AskChanged), new object[] { newValue });
        }
        else
        {
            if (ProcessState == HostControl.ETradeStatus.EStatus_None || ProcessState == HostControl.ETradeStatus.EStatus_Rejected)
            {
                if (ClosePositions.Count > 0)
                {
                    // The ask is stored only once a position exists.
                    Ask = newValue;
                    // Mirror of the bid case: a buy-side position closes at the ask, with the same
                    // rule for bet-input users.
                    if (!ClosePositions[0].Side && (Price == "0.0" || !L2UserManager.IsBetInputUser))
                    {
                        Price = newValue;
                    }
                }
            }
        }
    }

    // Used to delegate enabling of continue button
    public event EventHandler<EnableControlEventArgs> EnableProceedButtonRequest;
    public event HostControl.EnableWindowDelegate EnableCancelButtonEvent;
    /// <summary>
    /// Factor handed to Scaling for every conversion between raw prices and displayed text; each
    /// AddPosition call overwrites it, so the last position added decides it.
    /// </summary>
    private decimal _scaleFactor;
    /// <summary>
    /// Supplies bet-input mode and the price selector value that the Price property reads and
    /// writes.
    /// </summary>
    private IClosePositionInitializer _initializer;
    /// <summary>
    /// Created in the constructor and disposed in Dispose; used only for the asynchronous account
    /// lookup in CumVolume.
    /// </summary>
    private readonly IAccountDetailsService _accountDetailsService;
    /// <summary>
    /// Last parsed price. For bet-input users it holds the down-scaled value, knockout-formatted
    /// where that applies; for other users it holds the raw parsed value.
    /// </summary>
    private decimal price;

    public ClosePosition(IClosePositionInitializer initializer)
    {
        _accountDetailsService = new CALRIRIX.Business.AccountManagement.Accounts.AccountDetailsService();
        // Stored before Initialize runs, so any member the initializer reaches that reads
        // _initializer finds it set.
        _initializer = initializer;
        _initializer.Initialize(this);
    }

    /// <summary>
    /// CumVolume repeats the same right-alignment whenever it changes the label text.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base .OnLoad(e);
        // The volume label is right-aligned against the volume box, since its width follows its
        // text.
        _lblVolume.Left = numericUpDownVol.Left - _lblVolume.Width;

        PerformTranslations();
    }

    /// <summary>
    /// Replaces the designer's placeholder texts with translated words.
    /// </summary>
    private void PerformTranslations()
    {
        _lblInProgress.Text = translator.GetWord("ClosePosition_InProgress");
        _lblCloseAt.Text = translator.GetWord("at");
    }

    /// <summary>
    /// Written only by the three-argument TradeStatusChanged and read through ProcessState by the
    /// price handlers.
    /// </summary>
    HostControl.ETradeStatus _processState = HostControl.ETradeStatus.EStatus_None;
    L2Translator translator = L2Translator.Instance;

    /// <summary>
    /// Status changes that carry no order are ignored.
    /// </summary>
    public void TradeStatusChanged(HostControl.ETradeStatus state)
    {
    }

    /// <summary>
    /// After re-posting itself to the UI thread, it records the status and shows one view: the
    /// price bar for none or rejected, the spinner with the in-progress label for processing, or
    /// the confirmation for accepted and partly rejected orders.
    /// </summary>
    public void TradeStatusChanged(HostControl.ETradeStatus status, L2OrderStatus order, string summaryDescription)
    {
        if (InvokeRequired)// This is required when called from a non-UI thread
        {
            BeginInvoke(new HostControl.ProcessMultiStateDelegate(TradeStatusChanged), new object[] { status, order, summaryDescription });
        }
        else
        {
            _processState = status;
            switch (status)
            {
                case HostControl.ETradeStatus.EStatus_None:
                    _PriceBar.Visible = true;
                    _pictureBoxLoading.Visible = false;
                    _lblInProgress.Visible = false;
                    _closeConfirm.Visible = false;
                    break;
                case HostControl.ETradeStatus.EStatus_Processing:
                    _PriceBar.Visible = false;
                    _pictureBoxLoading.Visible = true;
                    _lblInProgress.Visible = true;
                    _closeConfirm.Visible = false;
                    break;
                case HostControl.ETradeStatus.EStatus_Accepted:
                case HostControl.ETradeStatus.EStatus_PartialReject:
                    _PriceBar.Visible = false;
                    _pictureBoxLoading.Visible = false;
                    _lblInProgress.Visible = false;
                    // Accepted and partly rejected orders are added to the confirmation, which is
                    // shown at once.
                    _closeConfirm.AddItem(order);
                    InitConfirm();
                    // _processState is set before the switch so the price handlers see the new
                    // state at once.
                    break;
                case HostControl.ETradeStatus.EStatus_Rejected:
                    _PriceBar.Visible = true;
                    _pictureBoxLoading.Visible = false;
                    _lblInProgress.Visible = false;
                    _closeConfirm.Visible = false;
                    // The rejected order is recorded in the confirmation even when the panel stays
                    // hidden.
                    _closeConfirm.AddItem(order);
                    // A rejection keeps the price bar showing; the confirmation is only brought up
                    // when several positions are being closed.
                    if (_closeConfirm.Multiple) InitConfirm();
                    break;
            }
            // The summary is stored for every status, including ones not handled above.
            _closeConfirm.StatusDescription = summaryDescription;
        }
    }

    /// <summary>
    /// Builds the child controls and wires the volume box's ValueChanged and TextChanged handlers;
    /// every member that touches a child control needs this to have run first. The volume maximum
    /// starts at zero here, and AddPosition grows it.
    /// </summary>
    public void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ClosePosition));
        this._lblVolume = new Label();
        this._lblPrice = new Label();
        this._lblDesc = new Label();
        this._pictureBoxLoading = new PictureBox();
        this._lblInProgress = new Label();
        this._lblCloseAt = new Label();
        this.numericUpDownVol = new NumericUpDown();
        this._closeConfirm = new CloseConfirm();
        this._btnDirectionBuy = new CALRIRIX.CommonControls.GraphicsButton();
        this._btnDirectionSell = new CALRIRIX.CommonControls.GraphicsButton();
        this._PriceBar = new L2PriceBar();
        this._priceSelector = new L2UpDown();
        ((ISupportInitialize)(this._pictureBoxLoading)).BeginInit();
        ((ISupportInitialize)(this.numericUpDownVol)).BeginInit();
        this.SuspendLayout();
        // _lblVolume
        this._lblVolume.AutoSize = true;
        this._lblVolume.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this._lblVolume.Location = new Point(106, 47);
        this._lblVolume.Name = "_lblVolume";
        this._lblVolume.Size = new Size(58, 14);
        this._lblVolume.TabIndex = 2;
        this._lblVolume.Text = "_lblVolume";
        this._lblVolume.TextAlign = ContentAlignment.MiddleRight;
        // _lblPrice
        this._lblPrice.AutoSize = true;
        this._lblPrice.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this._lblPrice.Location = new Point(146, 71);
        this._lblPrice.Name = "_lblPrice";
        this._lblPrice.Size = new Size(47, 14);
        this._lblPrice.TabIndex = 3;
        this._lblPrice.Text = "_lblPrice";
        // _lblDesc
        this._lblDesc.AutoSize = true;
        this._lblDesc.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this._lblDesc.Location = new Point(146, 90);
        this._lblDesc.Name = "_lblDesc";
        this._lblDesc.Size = new Size(53, 14);
        this._lblDesc.TabIndex = 4;
        this._lblDesc.Text = "_lblDesc";
        // _pictureBoxLoading
        this._pictureBoxLoading.BackColor = Color.Transparent;
        this._pictureBoxLoading.BackgroundImageLayout = ImageLayout.None;
        this._pictureBoxLoading.Image = ((Image)(resources.GetObject("_pictureBoxLoading.Image")));
        this._pictureBoxLoading.Location = new Point(101, 1);
        this._pictureBoxLoading.Name = "_pictureBoxLoading";
        this._pictureBoxLoading.Size = new Size(36, 36);
        this._pictureBoxLoading.SizeMode = PictureBoxSizeMode.StretchImage;
        this._pictureBoxLoading.TabIndex = 7;
        this._pictureBoxLoading.TabStop = false;
        this._pictureBoxLoading.Visible = false;
        // _lblInProgress
        this._lblInProgress.AutoSize = true;
        this._lblInProgress.BackColor = Color.Transparent;
        this._lblInProgress.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this._lblInProgress.Location = new Point(146, 16);
        this._lblInProgress.Name = "_lblInProgress";
        this._lblInProgress.Size = new Size(72, 14);
        this._lblInProgress.TabIndex = 8;
        this._lblInProgress.Text = "In progress";
        this._lblInProgress.Visible = false;
        // _lblCloseAt
        this._lblCloseAt.AutoSize = true;
        this._lblCloseAt.Location = new Point(146, 68);
        this._lblCloseAt.Name = "_lblCloseAt";
        this._lblCloseAt.Size = new Size(16, 13);
        this._lblCloseAt.TabIndex = 11;
        this._lblCloseAt.Text = "at";
        this._lblCloseAt.Visible = false;
        // numericUpDownVol
        this.numericUpDownVol.Location = new Point(165, 45);
        this.numericUpDownVol.Maximum = new decimal(new int[] {
            0,
            0,
            0,
            0});
        this.numericUpDownVol.Name = "numericUpDownVol";
        this.numericUpDownVol.Size = new Size(74, 20);
        this.numericUpDownVol.TabIndex = 13;
        this.numericUpDownVol.TextAlign = HorizontalAlignment.Right;
        this.numericUpDownVol.ValueChanged += new EventHandler(OnNumericUpDownVolValueChanged);
        this.numericUpDownVol.TextChanged += new EventHandler(OnNumericUpDownVolTextChanged);
        // _closeConfirm
        this._closeConfirm.Location = new Point(257, 90);
        this._closeConfirm.MarketName = null;
        this._closeConfirm.Multiple = false;
        this._closeConfirm.Name = "_closeConfirm";
        this._closeConfirm.ScaleFactor = new decimal(new int[] {
            10,
            0,
            0,
            65536});
        this._closeConfirm.Size = new Size(280, 108);
        this._closeConfirm.StatusDescription = "";
        this._closeConfirm.TabIndex = 9;
        this._closeConfirm.Visible = false;

        // _btnDirectionBuy
        this._btnDirectionBuy.AllowKeyboard = true;
        this._btnDirectionBuy.Depressed = ((Image)(resources.GetObject("_btnDirectionBuy.Depressed")));
        this._btnDirectionBuy.DialogResult = DialogResult.None;
        this._btnDirectionBuy.Disabled = null;
        this._btnDirectionBuy.DrawDropDownArrow = false;
        this._btnDirectionBuy.DrawFocusRectangle = false;
        this._btnDirectionBuy.Highlit = ((Image)(resources.GetObject("_btnDirectionBuy.Highlit")));
        this._btnDirectionBuy.Icon = null;
        this._btnDirectionBuy.LabelColor = Color.Black;
        this._btnDirectionBuy.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this._btnDirectionBuy.LabelText = "";
        this._btnDirectionBuy.Location = new Point(10, 54);
        this._btnDirectionBuy.Name = "_btnDirectionBuy";
        this._btnDirectionBuy.Normal = ((Image)(resources.GetObject("_btnDirectionBuy.Normal")));
        this._btnDirectionBuy.Size = new Size(103, 41);
        this._btnDirectionBuy.TabIndex = 5;
        this._btnDirectionBuy.Visible = false;
        // _btnDirectionSell
        this._btnDirectionSell.AllowKeyboard = true;
        this._btnDirectionSell.Depressed = ((Image)(resources.GetObject("_btnDirectionSell.Depressed")));
        this._btnDirectionSell.DialogResult = DialogResult.None;
        this._btnDirectionSell.Disabled = null;
        this._btnDirectionSell.DrawDropDownArrow = false;
        this._btnDirectionSell.DrawFocusRectangle = false;
        this._btnDirectionSell.Highlit = ((Image)(resources.GetObject("_btnDirectionSell.Highlit")));
        this._btnDirectionSell.Icon = null;
        this._btnDirectionSell.LabelColor = Color.Black;
        this._btnDirectionSell.LabelFont = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this._btnDirectionSell.LabelText = "";
        this._btnDirectionSell.Location = new Point(10, 54);
        this._btnDirectionSell.Name = "_btnDirectionSell";
        this._btnDirectionSell.Normal = ((Image)(resources.GetObject("_btnDirectionSell.Normal")));
        this._btnDirectionSell.Size = new Size(103, 41);
        this._btnDirectionSell.TabIndex = 1;
        this._btnDirectionSell.Visible = false;
        // _PriceBar
        this._PriceBar.BackColor = Color.Transparent;
        this._PriceBar.BarColour = Color.Transparent;
        this._PriceBar.BorderColor = Color.Gray;
        this._PriceBar.BordersToPaint = ((L2BasePanel.EBorders)(((((L2BasePanel.EBorders.Top | L2BasePanel.EBorders.Right)
                    | L2BasePanel.EBorders.Bottom)
                    | L2BasePanel.EBorders.Left))));
        this._PriceBar.BorderThickness = ((uint)(1u));
        this._PriceBar.BuyHighlighEnabled = false;
        this._PriceBar.BuyHighlightedPermanently = false;
        this._PriceBar.BuyInactive = true;
        this._PriceBar.BuyQty = "5";
        this._PriceBar.BuySellTextVisible = false;
        this._PriceBar.BuyText = "6.12345";
        this._PriceBar.DrawOneClickBorder = true;
        this._PriceBar.ForeColor = Color.White;
        this._PriceBar.FXDenominator = 0;
        this._PriceBar.FXMode = false;
        this._PriceBar.HighLightColour = System.Drawing.Color.Empty;
        this._PriceBar.InactiveBackgroundColor = Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
        this._PriceBar.InactiveTextColor = Color.Gray;
        this._PriceBar.IndexOfFirstLargeCharBuySide = 4;
        this._PriceBar.IndexOfFirstLargeCharSellSide = 4;
        this._PriceBar.LabelColour = Color.White;
        this._PriceBar.Location = new Point(0, 0);
        this._PriceBar.Margin = new Padding(0);
        this._PriceBar.Name = "_PriceBar";
        this._PriceBar.QtyPosition = L2PriceBar.QtyPos.Top;
        this._PriceBar.SellHighlighEnabled = false;
        this._PriceBar.SellHighlightedPermanently = true;
        this._PriceBar.SellInactive = false;
        this._PriceBar.SellQty = "5";
        this._PriceBar.SellText = "6.12345";
        this._PriceBar.ShowOneClickDealingTooltip = false;
        this._PriceBar.ShowVolume = false;
        this._PriceBar.Size = new Size(280, 38);
        this._PriceBar.SpecificBordersToPaint = ((L2BasePanel.EBordersSpecific)(((((L2BasePanel.EBordersSpecific.Top | L2BasePanel.EBordersSpecific.Right)
                        | L2BasePanel.EBordersSpecific.Bottom)
                        | L2BasePanel.EBordersSpecific.Left))));
        this._PriceBar.TabIndex = 0;
        this._PriceBar.TickDenominator = 0;
        // _priceSelector
        this._priceSelector.AutoSize = true;
        this._priceSelector.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this._priceSelector.BackColor = Color.White;
        this._priceSelector.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            65536});

        this._priceSelector.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this._priceSelector.InError = false;
        this._priceSelector.Location = new Point(165, 68);
        this._priceSelector.Margin = new Padding(0);
        this._priceSelector.MaxValue = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
        this._priceSelector.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
        this._priceSelector.Name = "_priceSelector";
        this._priceSelector.Size = new Size(74, 21);
        this._priceSelector.SpinIncrement = new decimal(new int[] {
            10,
            0,
            0,
            65536});
        this._priceSelector.TabIndex = 12;
        this._priceSelector.Value = new decimal(new int[] {
            0,
            0,
            0,
            65536});
        // ClosePosition
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.BackColor = Color.Black;
        this.Controls.Add(this._closeConfirm);
        this.Controls.Add(this._lblInProgress);
        this.Controls.Add(this._btnDirectionBuy);
        this.Controls.Add(this._lblDesc);
        this.Controls.Add(this._lblPrice);
        this.Controls.Add(this._lblVolume);
        this.Controls.Add(this._btnDirectionSell);
        this.Controls.Add(this._PriceBar);
        this.Controls.Add(this._pictureBoxLoading);
        this.Controls.Add(this._priceSelector);
        this.Controls.Add(this._lblCloseAt);
        this.Controls.Add(this.numericUpDownVol);
        this.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.ForeColor = Color.White;
        this.Margin = new Padding(0);
        this.Name = "ClosePosition";
        this.Size = new Size(280, 111);
        ((ISupportInitialize)(this._pictureBoxLoading)).EndInit();
        ((ISupportInitialize)(this.numericUpDownVol)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    /// <summary>
    /// Only true has any effect: it marks the confirmation as multiple and locks the volume box.
    /// Setting false leaves both unchanged.
    /// </summary>
    public bool Multiple
    {
        set
        {
            if (value)
            {
                _closeConfirm.Multiple = true;
                numericUpDownVol.Enabled = false;
            }

        }
    }

    /// <summary>
    /// Forwarded straight to the confirmation panel; this control keeps no copy.
    /// </summary>
    public FixMessage OrderAcceptMessage
    {
        set
        {
            _closeConfirm.OrderAcceptMessage = value;
        }
    }

    /// <summary>
    /// AddPosition overwrites this for each position added.
    /// </summary>
    public decimal ScaleFactor
    {
        get { return _scaleFactor; }
        set { _scaleFactor = value; }
    }

    /// <summary>
    /// Callback for AccountRequester. Under the lock it copies the site type and website id to
    /// every held position whose account matches, so several positions on one account are all
    /// updated.
    /// </summary>
    private void AccountFound(CALRIRIX.Business.AccountManagement.AccountDetails account)
    {
              lock (closePositionsLock)
            {
                foreach (CALRIRIX.Business.L2ClosePosition position in ClosePositions)
                {
                    if (position.Account != account.Account) continue;
                    position.AccountType = account.SiteType;
                    position.WebSiteId = account.WebSiteID;
                }
            }
        }

    /// <summary>
    /// Only logs; the positions keep whatever account type and website id they already had.
    /// </summary>
    private void AccountNotFound(string account)
    {
        L2Logger.Logger.LogError("Could not obtain details for account: " + account + " in close positions, unable to close!");
    }

    /// <summary>
    /// Called once per added position, so several positions on the same account issue several
    /// requests.
    /// </summary>
    private void LookupAccountDetails(string account)
    {
        CALRIRIX.Business.BetInputAccountService.AccountRequester.Instance.GetDetailsForAccount(account, AccountFound, AccountNotFound);
    }

    public void AddPosition(CALRIRIX.Business.L2ClosePosition _closePosition)
    {
        // The account is looked up before the null check, so a null position throws here rather
        // than being skipped.
        LookupAccountDetails(_closePosition.Account);
        if (_closePosition != null)
        {
            lock (closePositionsLock)
            {
                // The same position is never added twice, but the maximum and volume below still
                // grow on each call.
                if (!ClosePositions.Contains(_closePosition)) ClosePositions.Add(_closePosition);
                // _instrument follows the most recently added position and is read by the Price
                // setter's knockout check.
                _instrument = _closePosition.Instrument;
            }
            // A null position cannot reach here, so the scale factor always comes from the
            // position.
            _scaleFactor = _closePosition != null ? (decimal)_closePosition.ScaleFactor : 1.0m;
            decimal volume;
            // Quantity is read with invariant culture. Text that does not parse leaves volume at
            // 0, so the maximum does not grow.
            decimal.TryParse(_closePosition.Quantity, NumberStyles.Number, CultureInfo.InvariantCulture, out volume);
            volume = Math.Abs(volume);
            // The close size may not exceed the combined absolute quantity of all added positions;
            // e.g. positions of -3 and 5 give a maximum of 8.
            numericUpDownVol.Maximum += volume;

            // Maximum is raised first because NumericUpDown rejects a Value above its Maximum. For
            // example, a value of 3 and a position of -2 give "5", which CumVolume writes back
            // into the box.
            CumVolume = (numericUpDownVol.Value + volume).ToString(CultureInfo.InvariantCulture);

            Description = translator.GetWord("ClosePosition_ToClose");
            // Bid, ask and side are overwritten by each added position, so the display reflects
            // the last one.
            Bid = _closePosition.BidPx;
            Ask = _closePosition.AskPx;
            Side = _closePosition.Side;
            // Bet-input users get the price selector and the "at" label; everyone else gets the
            // plain price label.
            _priceSelector.Visible = _lblCloseAt.Visible = L2UserManager.IsBetInputUser;
            _priceSelector.SpinIncrement = _scaleFactor;
            _lblPrice.Visible = !L2UserManager.IsBetInputUser;

            // A position with Side true closes at the bid and one with Side false closes at the
            // ask, matching the rule in BidChanged and AskChanged.
            Price = _closePosition.Side ? _closePosition.BidPx : _closePosition.AskPx;

            // Every added position feeds the same handlers, so a price change from any of them
            // updates the shared display.
            _closePosition.OnBidChanged += BidChanged;
            _closePosition.OnAskChanged += AskChanged;

            _closeConfirm.MarketName = _closePosition.Name;
            _closeConfirm.ScaleFactor = _scaleFactor;

            // The one-argument overload has an empty body, so this call changes no display state.
            TradeStatusChanged(HostControl.ETradeStatus.EStatus_None);
        }
    }

    delegate void EnableWindowDelegate(bool show);
    /// <summary>
    /// Signature used by BidChanged and AskChanged when they re-post themselves through
    /// BeginInvoke.
    /// </summary>
    public delegate void FieldChangedDelegate(string newValue);
    HostControl.ETradeStatus ProcessState
    {
        get { return _processState; }
    }

    /// <summary>
    /// Set-only, and ignored until a position exists. Writing the volume box raises ValueChanged
    /// when the value differs, which resets decimal places and the proceed button; the label text
    /// is then chosen from the instrument kind.
    /// </summary>
    public string CumVolume
    {
        set
        {
            if (ClosePositions.Count > 0)
            {
                double val;

                // Parsed with en-GB number rules so the text is read the same whatever the
                // machine's culture; unparseable text becomes zero.
                if(!double.TryParse(value, NumberStyles.Any, CultureInfo.GetCultureInfo("en-GB").NumberFormat, out val))
                {
                    val = 0.0;
                }

                // The parsed double is turned back into text and parsed as a decimal, both with
                // the current culture, so the two steps agree.
                numericUpDownVol.Value = decimal.Parse(val.ToString());
                var instrumentDefinitionOtc = ClosePositions[0].Instrument as InstrumentDefinitionOTC;
                // Instruments that are not OTC definitions get the untranslated "Size" label and
                // skip the rest.
                if (instrumentDefinitionOtc == null)
                {
                    _lblVolume.Text = "Size";
                    _lblVolume.Left = numericUpDownVol.Left - _lblVolume.Width;
                    return;
                }
                
                if (instrumentDefinitionOtc.IsBetting && instrumentDefinitionOtc.IsCFD)
                {
                    // This might be a bet which has been placed with CFD rules
                    var account = ClosePositions[0].Account;
                    // The label for a betting instrument with CFD rules depends on the account
                    // type, so it is set after an asynchronous lookup; the callback marshals every
                    // control change back to the UI thread with Invoke.
                    _accountDetailsService.BeginAccountLookup(account, asyncResult =>
                    {
                        try
                        {
                            // EndAccountLookup can throw IdentifierNotFoundException, which is
                            // caught below; other exceptions are not handled here.
                            var accountDetails = _accountDetailsService.EndAccountLookup(asyncResult);
                            // The account type decides the label in this order: betting, then CFD
                            // shares, then other CFD, and "Size" for anything else.
                            if (accountDetails.IsBettingAccount)
                            {
                                Invoke(new MethodInvoker(() => _lblVolume.Text = L2Translator.Instance.GetWord("Size_amt_pt")));
                            }
                            else if (accountDetails.IsCFDAccount && instrumentDefinitionOtc.IsShare)
                            {
                                Invoke(new MethodInvoker(() => _lblVolume.Text = L2Translator.Instance.GetWord("Shares")));
                            }
                            else if (accountDetails.IsCFDAccount)
                            {
                                Invoke(new MethodInvoker(() => _lblVolume.Text = L2Translator.Instance.GetWord("Contracts")));
                            }
                            else
                            {
                                Invoke(new MethodInvoker(() => _lblVolume.Text = "Size"));
                            }
                            // Realigned after the text changes, because the label's width follows
                            // its text.
                            Invoke(new MethodInvoker(() => _lblVolume.Left = numericUpDownVol.Left - _lblVolume.Width));
                        }
                        catch (IdentifierNotFoundException ex)
                        {
                            Invoke(new MethodInvoker(() => _lblVolume.Text = "Size"));
                            Invoke(new MethodInvoker(() => _lblVolume.Left = numericUpDownVol.Left - _lblVolume.Width));
                            L2Logger.Logger.LogError("Failed to update volume text.", ex);
                        }

                    },
                                                                 null);
                }
                else if (instrumentDefinitionOtc.IsCFD && instrumentDefinitionOtc.IsShare)
                {
                    _lblVolume.Text = L2Translator.Instance.GetWord("Shares");
                }
                else if (instrumentDefinitionOtc.IsBetting)
                {
                    _lblVolume.Text = L2Translator.Instance.GetWord("Size_amt_pt");
                }
                else if (instrumentDefinitionOtc.IsCFD)
                {
                    _lblVolume.Text = L2Translator.Instance.GetWord("Contracts");
                }
                else
                {
                    _lblVolume.Text = "Size";
                }
                // Realigned because the AutoSize label's width changes with its text.
                _lblVolume.Left = numericUpDownVol.Left - _lblVolume.Width;
            }
        }
    }

    public string Price
    {
        get
        {
            // For bet-input users the price comes from the selector and is scaled back up; a zero
            // selector value is returned unscaled as its plain string.
            return _initializer.IsBetInputUser ? 
                (_initializer.PriceSelectorValue == 0 ? _initializer.PriceSelectorValue.ToString() : Scaling.UpScaleStringPrice(_initializer.PriceSelectorValue.ToString(), _scaleFactor))
                : price.ToString();
        }
        set
        {
            if (_initializer.IsBetInputUser)
            {
                decimal d;
                if (decimal.TryParse(value, out d))
                {
                    // The first parse only checks that the incoming text is numeric; the value
                    // actually kept is the down-scaled one from this second parse.
                    decimal.TryParse(Scaling.DownScaleStringPrice(value, _scaleFactor), out d);

                    // The knockout formatting is applied only when the instrument is a knockout
                    // and the first close position has an open position with a non-blank knockout
                    // value; otherwise the down-scaled price is used as it is.
                    if (_instrument != null && _instrument.IsKnockout && ClosePositions != null && ClosePositions[0] != null && ClosePositions[0].OpenPosition != null && !string.IsNullOrWhiteSpace(ClosePositions[0].OpenPosition.Knockout))
                        d = OpenPositionDefinition.GetKOFormattedPrice(_instrument, ClosePositions[0].OpenPosition.Knockout, d);

                    _initializer.PriceSelectorValue = d;
                    price = d;
                }
            }
            else
            {
                // The displayed text is the down-scaled value, but the stored price is parsed from
                // the raw value.
                var displayValue = Scaling.DownScaleStringPrice(value, _scaleFactor);
                // The label is updated only when the raw value parses; on failure price is left as
                // zero by TryParse and the label keeps its previous text.
                if (decimal.TryParse(value, out price))
                {
                    _lblPrice.Text = "at " + displayValue;
                }
            }
        }
    }

    /// <summary>
    /// Reads and writes the description label directly.
    /// </summary>
    public string Description
    {
        get { return _lblDesc.Text; }
        set { _lblDesc.Text = value; }
    }

    /// <summary>
    /// The bid lives only as the sell text on the price bar: the setter scales the raw price down
    /// for display and the getter scales it back up.
    /// </summary>
    public string Bid
    {
        get { return Scaling.UpScaleStringPrice(_PriceBar.SellText, _scaleFactor); }
        set { _PriceBar.SellText = Scaling.DownScaleStringPrice(value, _scaleFactor); }
    }

    /// <summary>
    /// The ask is stored the same way as the bid, on the buy half of the price bar.
    /// </summary>
    public string Ask
    {
        get { return Scaling.UpScaleStringPrice(_PriceBar.BuyText, _scaleFactor); }
        set { _PriceBar.BuyText = Scaling.DownScaleStringPrice(value, _scaleFactor); }
    }

    public bool Side
    {
        set
        {
            // true marks a sell-side position: the sell half of the price bar stays highlighted
            // and the buy half is made inactive, and the reverse for false.
            _btnDirectionSell.Visible = value;
            _PriceBar.SellHighlightedPermanently = value;
            _PriceBar.SellInactive = !value;
            _btnDirectionBuy.Visible = !value;
            _PriceBar.BuyHighlightedPermanently = !value;
            _PriceBar.BuyInactive = value;
        }
    }

    /// <summary>
    /// The setter replaces the list without taking closePositionsLock and takes _instrument from
    /// the first element.
    /// </summary>
    public List<CALRIRIX.Business.L2ClosePosition> ClosePositions
    {
        get { return closePositions; }
        set
        {
            closePositions = value;
            if (value != null)
            {
                // Assumes a non-null list has at least one element; an empty list throws here.
                _instrument = value[0].Instrument;
            }
        }
    }

    /// <summary>
    /// Always returns null.
    /// </summary>
    public string OrderId
    {
        get { return null; }
    }

    /// <summary>
    /// Guards the position list in UpdatePosition, AccountFound and AddPosition.
    /// </summary>
    private object closePositionsLock = new object();
    /// <summary>
    /// Starts empty, so the price handlers and CumVolume do nothing until a position is added.
    /// </summary>
    private List<CALRIRIX.Business.L2ClosePosition> closePositions = new List<CALRIRIX.Business.L2ClosePosition>();

    /// <summary>
    /// Null until a position is added or a list is assigned; while it is null, the Price setter
    /// skips knockout formatting.
    /// </summary>
    private CALRIRIX.Business.InstrumentDefinitionClass _instrument = null;

    /// <summary>
    /// Called for accepted and partly rejected orders, and for rejections when several positions
    /// are being closed. The panel takes this control's location and width, and the control then
    /// resizes to the panel's height.
    /// </summary>
    private void InitConfirm()
    {
        // The confirmation is positioned and sized once; later calls while it is visible change
        // nothing.
        if (!_closeConfirm.Visible)
        {
            _closeConfirm.Location = this.Location;
            _closeConfirm.Width = this.Width;

            _closeConfirm.Visible = true;
            _closeConfirm.BringToFront();
            SetControlSize();
            PerformLayout();
        }
    }

    /// <summary>
    /// A hidden confirmation leaves the height alone, and nothing here shrinks it back.
    /// </summary>
    private void SetControlSize()
    {
        if (_closeConfirm.Visible)
        {
            // When the confirmation is shown the control takes its height.
            Height = _closeConfirm.Height;
        }
    }

    /// <summary>
    /// Disposed in Dispose when set.
    /// </summary>
    private IContainer components = null;

    /// <summary>
    /// Its sell and buy texts are the only store for the bid and ask.
    /// </summary>
    public L2PriceBar _PriceBar;
    private CALRIRIX.CommonControls.GraphicsButton _btnDirectionSell;
    private Label _lblVolume;
    public Label _lblPrice;
    private Label _lblDesc;
    private CALRIRIX.CommonControls.GraphicsButton _btnDirectionBuy;
    private PictureBox _pictureBoxLoading;
    private Label _lblInProgress;
    /// <summary>
    /// Collects order results and status text and covers the control once InitConfirm shows it.
    /// </summary>
    private CloseConfirm _closeConfirm;
    private Label _lblCloseAt;
    /// <summary>
    /// Visible only to bet-input users; SpinIncrement follows the scale factor.
    /// </summary>
    public L2UpDown _priceSelector;
    /// <summary>
    /// Its maximum is the sum of the added positions' absolute quantities.
    /// </summary>
    private NumericUpDown numericUpDownVol;

    /// <summary>
    /// Disposes the designer container and the account details service before the base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
                components.Dispose();
            // The account service created in the constructor is owned and disposed by this
            // control.
            if (_accountDetailsService != null) ((IDisposable)_accountDetailsService).Dispose();
        }
        base.Dispose(disposing);
    }
}
}
