/*
 * Builds a WinForms control that collects a delete comment for one or more positions and reports
 * the outcome of deleting them. The constructor hands the control to an initializer. AddPosition
 * copies the current comment onto each position, keeps the position under a lock and requests its
 * account details asynchronously. AccountFound stamps the site type and website id onto every
 * position of the replying account. Edits to the comment are checked for length and raise
 * EnableProceedButtonRequest. TradeStatusChanged runs on the UI thread and switches between the
 * comment entry and the CloseConfirm result panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.BetInputAccountService;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.EditPosition
{
    public class DeletePosition : UserControl,
        IMultiTradable, ITradable
    {

        #region Public Delegates

        public delegate void FieldChangedDelegate(string newValue);

        #endregion

        #region Public Events

        /// <summary>
        /// The event is raised every time the user control wants the
        /// parent to enable/disable the proceed button (process button)
        /// </summary>
        public event EventHandler<EnableControlEventArgs> EnableProceedButtonRequest;
        /// <summary>
        /// Raised only with false, from the accepted and partial-reject branches of
        /// TradeStatusChanged, so the user cannot cancel once orders have been accepted.
        /// </summary>
        public event HostControl.EnableWindowDelegate EnableCancelButtonEvent;

        #endregion

        #region Private Fields

        /// <summary>
        /// Each AddPosition overwrites this with the added position's scale factor, so the last
        /// position added wins.
        /// </summary>
        private decimal _scaleFactor;
        /// <summary>
        /// Holds the status most recently applied by TradeStatusChanged on the UI thread.
        /// </summary>
        private HostControl.ETradeStatus _processState = HostControl.ETradeStatus.EStatus_None;
        /// <summary>
        /// Every read and write goes through _deletePositionsLock, both when AddPosition appends
        /// and when AccountFound walks the list.
        /// </summary>
        private readonly List<L2DeletePosition> _deletePositions = new List<L2DeletePosition>();
        private readonly object _deletePositionsLock = new Object();
        private readonly IDeletePositionInitializer _initializer;

        // The dynamically generated components of this control:
        private PictureBox _pictureBoxLoading;
        private Label _lblInProgress;
        private CloseConfirm _closeConfirm;
        private TextBox textBox_reason;
        private Label label_deleteComment;
        private Label warningLabel;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Public Methods

        public DeletePosition(IDeletePositionInitializer initializer)
        {
            _initializer = initializer;
            // _closeConfirm is used on the next line, so Initialize must leave the child controls
            // built or the constructor throws.
            _initializer.Initialize(this);
            _closeConfirm.DisplayLevelField = false;
        }

        public bool Multiple
        {
            set
            {
                // Only true is passed on, so a false value leaves CloseConfirm's setting unchanged
                // and this property can never clear it.
                if(value)
                {
                    _closeConfirm.Multiple = true;
                }
            }
        }

        public FixMessage OrderAcceptMessage
        {
            set
            {
                _closeConfirm.OrderAcceptMessage = value;
            }
        }

        /// <summary>
        /// Gets or sets the scalefactor for this instance.
        /// </summary>
        public decimal ScaleFactor
        {
            get
            {
                return _scaleFactor;
            }
            set
            {
                _scaleFactor = value;
            }
        }

        private void LookupAccountDetails(string account)
        {
            // The reply arrives later through AccountFound or AccountNotFound, so AddPosition
            // returns before the position's site details are filled in.
            AccountRequester.Instance.GetDetailsForAccount(account, AccountFound, AccountNotFound);
        }

        /// <summary>
        /// Matches on the account string. Several positions on one account are all updated. A reply
        /// for an account with no position in the list changes nothing.
        /// </summary>
        private void AccountFound(AccountDetails account)
        {
            lock (_deletePositionsLock)
            {
                // Each reply writes its site details onto the positions of the replying account.
                foreach (L2DeletePosition deletePosition in _deletePositions)
                {
                    if (deletePosition.Account != account.Account) continue;
                    deletePosition.AccountType = account.SiteType;
                    deletePosition.WebSiteId = account.WebSiteID;
                }
            }
        }

        /// <summary>
        /// Only logs, so positions for this account keep whatever AccountType and WebSiteId they
        /// already had.
        /// </summary>
        private void AccountNotFound(string account)
        {
            Logger.LogError("Could not obtain details for account: " + account + " in delete positions, unable to delete!");
        }

        /// <summary>
        /// Adds L2DeletePosition to internal list.
        /// </summary>
        public void AddPosition(L2DeletePosition deletePosition)
        {
            if (deletePosition != null)
            {
                _closeConfirm.MarketName = deletePosition.Name;
                // The chained assignment gives CloseConfirm and the field the same converted
                // value. Market name and scale factor therefore reflect the last position added.
                _closeConfirm.ScaleFactor = _scaleFactor = (decimal)deletePosition.ScaleFactor;
                // Copies the comment as it stands now. Later edits in the text box do not reach
                // positions that were already added.
                deletePosition.Reason = Reason;
                lock (_deletePositionsLock)
                {
                    _deletePositions.Add(deletePosition);
                }
                // Called after the position is in the list, so even an immediate reply finds it
                // there.
                LookupAccountDetails(deletePosition.Account);
            }
        }



        private void InitConfirm()
        {
            // Only the first call moves, sizes and shows the panel. Later accepted orders are just
            // added to the already visible panel.
            if (!_closeConfirm.Visible)
            {
                _closeConfirm.Location = Location;
                _closeConfirm.Width = Width;
                _closeConfirm.Visible = true;
                _closeConfirm.BringToFront();
                SetControlSize();
                PerformLayout();
            }
        }

        private void SetControlSize()
        {
            if(_closeConfirm.Visible)
            {
                // Shrinks or grows this control to the panel's height so the host makes room for
                // the result.
                Height = _closeConfirm.Height;
            }
        }


        #region Other Methods

        /// <summary>
        /// Validity rests only on the comment length rule in ValidateReason.
        /// </summary>
        public bool ValidateForm()
        {
            bool result = ValidateReason();
            return result;
        }

        /// <summary>
        /// Enables the process button on the parent form.
        /// </summary>
        /// <param name="enable">True to enable, false to disable</param>
        private void EnableProceedButton(bool enable)
        {
            if (EnableProceedButtonRequest != null)
            {
                EnableProceedButtonRequest(this, new EnableControlEventArgs(enable));
            }
        }

        private void EnableCancelButton(bool enable)
        {
            if (EnableCancelButtonEvent != null)
            {
                this.EnableCancelButtonEvent(enable);
            }
        }


        #endregion

        public void TradeStatusChanged(HostControl.ETradeStatus state) { }

        public void TradeStatusChanged(HostControl.ETradeStatus status, L2OrderStatus order, string summaryDescription)
        {
            // Re-queues the same call on the UI thread and returns without waiting, because the
            // child controls may only be touched there.
            if (InvokeRequired)
            {
                BeginInvoke(
                    new HostControl.ProcessMultiStateDelegate(TradeStatusChanged),
                    new object[] { status, order, summaryDescription });
            }
            else
            {
                _processState = status;

                switch (_processState)
                {
                    // None and Processing both restore the comment entry and hide the result
                    // panel.
                    case HostControl.ETradeStatus.EStatus_None:
                        _pictureBoxLoading.Visible = false;
                        _lblInProgress.Visible = false;
                        _closeConfirm.Visible = false;
                        textBox_reason.Visible = true;
                        label_deleteComment.Visible = true;
                        break;
                    case HostControl.ETradeStatus.EStatus_Processing:
                        _pictureBoxLoading.Visible = false;
                        _lblInProgress.Visible = false;
                        _closeConfirm.Visible = false;
                        textBox_reason.Visible = true;
                        label_deleteComment.Visible = true;
                        break;
                    // The comment box is left as it is here. The order is added and the result
                    // panel shown on top, with Cancel disabled.
                    case HostControl.ETradeStatus.EStatus_Accepted:
                    case HostControl.ETradeStatus.EStatus_PartialReject:
                        _pictureBoxLoading.Visible = false;
                        _lblInProgress.Visible = false;
                        EnableCancelButton(false);
                        _closeConfirm.AddItem(order);
                        InitConfirm();
                        break;
                    case HostControl.ETradeStatus.EStatus_Rejected:
                        textBox_reason.Visible = true;
                        label_deleteComment.Visible = true;
                        _pictureBoxLoading.Visible = false;
                        _lblInProgress.Visible = false;
                        // The panel is hidden first and the rejected order is still recorded. The
                        // panel is shown again only when Multiple is set, so several outcomes can
                        // be listed together.
                        _closeConfirm.Visible = false;

                        _closeConfirm.AddItem(order);
                        if (_closeConfirm.Multiple) //Although currently this is for multiple deletes from the deal ticket, we are doing multiple deletes from the blotter too so make this work in both scenarios.
                            InitConfirm();
                        break;
                }
                // Set for every status, including ones no case above handles.
                _closeConfirm.StatusDescription = summaryDescription;
            }

        }

        private void TextBoxReasonTextChanged(object sender, EventArgs e)
        {
            bool result = ValidateReason();
            EnableProceedButton(result);
        }

        private bool ValidateReason()
        {
            bool valid = false;
            string totalString = PutLinesOfReasonTextBoxTogether();
            // Accepts 1 to 50 characters after joining the lines. For example, lines "abc" and
            // "de" give "abcde" (5, valid), an empty box gives 0 (invalid) and 51 characters are
            // rejected.
            if (totalString.Length > 0 && totalString.Length < 51)
            {
                valid = true;
            }
            return valid;
        }

        /// <summary>
        /// Concatenates the lines with no separator, so line breaks are not counted: "a", "b"
        /// becomes "ab" of length 2.
        /// </summary>
        private string PutLinesOfReasonTextBoxTogether()
        {
            string value = string.Empty;
            foreach (string line in textBox_reason.Lines)
            {
                value += line;
            }
            return value;
        }

        /// <summary>
        /// Recomputed from the text box on every read rather than cached.
        /// </summary>
        public string Reason
        {
            get
            {
                return PutLinesOfReasonTextBoxTogether();
            }
        }


        /// <summary>
        /// Always null for this control.
        /// </summary>
        public string OrderId
        {
            get
            {
                return null;
            }
        }

        #endregion 

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from the finalizer
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places all child controls and wires TextChanged to the reason check. The
        /// result panel and the progress picture and label start hidden. It is public so code
        /// outside the class, such as the initializer, can build the controls before the
        /// constructor uses _closeConfirm.
        /// </summary>
        public void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeletePosition));
            this._pictureBoxLoading = new System.Windows.Forms.PictureBox();
            this._lblInProgress = new System.Windows.Forms.Label();
            this.textBox_reason = new System.Windows.Forms.TextBox();
            this.label_deleteComment = new System.Windows.Forms.Label();
            this._closeConfirm = new CloseConfirm();
            this.warningLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // _pictureBoxLoading
            // 
            this._pictureBoxLoading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pictureBoxLoading.BackColor = System.Drawing.Color.Transparent;
            this._pictureBoxLoading.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._pictureBoxLoading.Image = ((System.Drawing.Image)(resources.GetObject("_pictureBoxLoading.Image")));
            this._pictureBoxLoading.Location = new System.Drawing.Point(101, 44);
            this._pictureBoxLoading.Name = "_pictureBoxLoading";
            this._pictureBoxLoading.Size = new System.Drawing.Size(36, 36);
            this._pictureBoxLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._pictureBoxLoading.TabIndex = 7;
            this._pictureBoxLoading.TabStop = false;
            this._pictureBoxLoading.Visible = false;
            // 
            // _lblInProgress
            // 
            this._lblInProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lblInProgress.AutoSize = true;
            this._lblInProgress.BackColor = System.Drawing.Color.Transparent;
            this._lblInProgress.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblInProgress.Location = new System.Drawing.Point(146, 59);
            this._lblInProgress.Name = "_lblInProgress";
            this._lblInProgress.Size = new System.Drawing.Size(72, 14);
            this._lblInProgress.TabIndex = 8;
            this._lblInProgress.Text = "In progress";
            this._lblInProgress.Visible = false;
            // 
            // textBox_reason
            // 
            this.textBox_reason.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_reason.Location = new System.Drawing.Point(3, 43);
            this.textBox_reason.Multiline = true;
            this.textBox_reason.Name = "textBox_reason";
            this.textBox_reason.Size = new System.Drawing.Size(280, 40);
            this.textBox_reason.TabIndex = 10;
            this.textBox_reason.TextChanged += new System.EventHandler(this.TextBoxReasonTextChanged);
            // 
            // label_deleteComment
            // 
            this.label_deleteComment.AutoSize = true;
            this.label_deleteComment.Location = new System.Drawing.Point(3, 27);
            this.label_deleteComment.Name = "label_deleteComment";
            this.label_deleteComment.Size = new System.Drawing.Size(88, 13);
            this.label_deleteComment.TabIndex = 11;
            this.label_deleteComment.Text = "Delete Comment:";
            // 
            // _closeConfirm
            // 
            this._closeConfirm.Location = new System.Drawing.Point(84, 76);
            this._closeConfirm.MarketName = null;
            this._closeConfirm.Multiple = false;
            this._closeConfirm.Name = "_closeConfirm";
            this._closeConfirm.ScaleFactor = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this._closeConfirm.Size = new System.Drawing.Size(280, 108);
            this._closeConfirm.StatusDescription = "";
            this._closeConfirm.TabIndex = 9;
            this._closeConfirm.Visible = false;
            // 
            // warningLabel
            // 
            this.warningLabel.AutoSize = true;
            this.warningLabel.ForeColor = System.Drawing.Color.Red;
            this.warningLabel.Location = new System.Drawing.Point(3, 86);
            this.warningLabel.Name = "warningLabel";
            this.warningLabel.Size = new System.Drawing.Size(280, 13);
            this.warningLabel.TabIndex = 12;
            this.warningLabel.Text = "WARNING, client will see this comment on their statement";
            //
            // DeletePosition
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.warningLabel);
            this.Controls.Add(this.label_deleteComment);
            this.Controls.Add(this._closeConfirm);
            this.Controls.Add(this._lblInProgress);
            this.Controls.Add(this._pictureBoxLoading);
            this.Controls.Add(this.textBox_reason);
            this.ForeColor = System.Drawing.Color.White;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DeletePosition";
            this.Size = new System.Drawing.Size(286, 111);
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxLoading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
