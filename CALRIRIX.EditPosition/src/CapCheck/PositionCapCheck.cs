/*
 * Shows a cap-check result for a set of positions in a borderless, draggable form: a "Summary"
 * header, a summary control and a confirm control. Create sets the owner and positions, and OnLoad
 * then builds a presenter from those positions. SetCapCheckData passes the data to the confirm
 * control, takes the currency from the shared account coordinator and fills the summary. A proceed
 * or cancel click in the confirm control is passed on as OnDealAcceptedOrDeclined. A left press on
 * the header drags the window.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.CommonControls;
using CALRIRIX.CommonControls.DealTicket;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.OrderManager;
using CALRIRIX.Business.AccountManagement.Coordination;
using IL2AccountIdentifier = CALRIRIX.Business.AccountManagement.Coordination.IAbstractIdentifier<CALRIRIX.Business.AccountManagement.IAccountDetails>;

#endregion

namespace CALRIRIX.EditPosition.CapCheck {
    public class PositionCapCheck : SnapableForm, IPositionCapCheckView {
        #region Private Members

        /// <summary>
        /// Win32 non-client left-button-down message; paired with HTCAPTION it makes Windows treat
        /// the press as a click on a title bar.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HTCAPTION = 0x2;

        /// <summary>
        /// A process-wide singleton read on every SetCapCheckData call, so the currency follows
        /// whichever account is current at that moment.
        /// </summary>
        private readonly IBetInputCoordinator _identityCoordinator = BetInputIdentityCoordinator.Instance;
        /// <summary>
        /// Created at field initialisation rather than in InitializeComponent because OnLoad adds
        /// the presenter to it later.
        /// </summary>
        private System.ComponentModel.IContainer components = new Container();

        private PositionCapCheckPresenter _presenter;

        /// <summary>
        /// Set only through Create and read once in OnLoad; null means no presenter is built.
        /// </summary>
        private IList<IL2Position> _positions;

        private DealConfirmCapCheckSummaryControl dealConfirmCapCheckSummaryControl1;
        private SectionControl sectionSummary;
        private PositionCapCheckConfirm positionCapCheckConfirm;

        #endregion
        #region Constructors

        private PositionCapCheck() {
            InitializeComponent();
        }

        #endregion
        #region Private Properties

        private IList<IL2Position> Positions {
            get { return _positions; }
            set { _positions = value; }
        }

        #endregion

        #region IPositionCapCheckView Members

        /// <summary>
        /// The bool argument is true for proceed and false for cancel.
        /// </summary>
        public event EventHandler<EventArgs<bool>> OnDealAcceptedOrDeclined;

        /// <summary>
        /// The confirm control gets the raw positions and result first; the summary is filled only
        /// after the currency step.
        /// </summary>
        public void SetCapCheckData(IList<IL2Position> positions, ICapCheckResult result) {
            positionCapCheckConfirm.SetCapCheckData(positions, result);

            // The account currency is set only when both the identifier and its details exist;
            // otherwise the summary keeps whatever currency it already had.
            IL2AccountIdentifier identifier = _identityCoordinator.AccountIdentifier;
            if(identifier != null) {
                IAccountDetails details = identifier.Details;
                if(details != null) {
                    dealConfirmCapCheckSummaryControl1.AccountCurrency = details.Currency;                   
                }
            }

            // Runs after the currency assignment so the summary shows amounts in the account's
            // currency.
            dealConfirmCapCheckSummaryControl1.PopulateAccountDetails(result, false);

        }

        #endregion
        #region Protected Members

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // The presenter is created only when positions were passed to Create; without them
            // this view never gets a presenter.
            if(Positions != null) {
                _presenter = new PositionCapCheckPresenter(this, Positions);
                // Adding the presenter to components means Dispose also disposes it.
                components.Add(_presenter);
            }
        }

        #endregion

        #region Public Statics

        /// <summary>
        /// The constructor is private, so this is the only way to build the view; owner and
        /// positions must be set before the form loads.
        /// </summary>
        public static IPositionCapCheckView Create(Form owner, IList<IL2Position> positions) {
            // The object initializer runs after the private constructor has built the controls, so
            // Positions is in place before OnLoad reads it.
            return new PositionCapCheck { Owner = owner, Positions = positions };
        }

        #endregion
        #region Private Members

        private void OnProceedOrCancelButtonClicked(bool yesOrNo) {

            // Nothing is raised when there are no subscribers; the flag is true for proceed and
            // false for cancel.
            if(OnDealAcceptedOrDeclined != null) {
                OnDealAcceptedOrDeclined(this, new EventArgs<bool>(yesOrNo));
            }
        }

        /// <summary>
        /// Releases mouse capture first so the caption-click message below can start a native
        /// window drag; with capture held, the drag would not follow the mouse.
        /// </summary>
        private void SendMouseLocation() {
            Capture = false;
            // The lParam packs screen coordinates as X in the low 16 bits and Y in the high 16,
            // e.g. (300, 200) gives 300 + 200 * 65536 = 13107500.
            Message msg = Message.Create(Handle, WM_NCLBUTTONDOWN, (IntPtr)HTCAPTION, (IntPtr)(MousePosition.X + (MousePosition.Y << 16)));
            // The message goes to StickyWndProc directly instead of being posted, so the drag
            // starts inside this mouse-down handler.
            StickyWndProc(ref msg);
        }

        private void OnSectionSummaryMouseDown(object sender, MouseEventArgs e) {
            // Only the left button starts a drag; other buttons fall through with no effect.
            if(e.Button == MouseButtons.Left) {
                SendMouseLocation();
            }
        }

        #endregion

        protected override void Dispose(bool disposing) {
            // Managed parts are released only on an explicit Dispose; disposing components also
            // disposes the presenter when OnLoad created one.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            dealConfirmCapCheckSummaryControl1 = new DealConfirmCapCheckSummaryControl();
			this.sectionSummary = new SectionControl();
			this.positionCapCheckConfirm = new PositionCapCheckConfirm();
			this.SuspendLayout();
			// 
			// dealConfirmCapCheckSummaryControl1
			// 
			this.dealConfirmCapCheckSummaryControl1.AutoSize = true;
			this.dealConfirmCapCheckSummaryControl1.Dock = DockStyle.Top;
			this.dealConfirmCapCheckSummaryControl1.Location = new System.Drawing.Point( 2, 22 );
			this.dealConfirmCapCheckSummaryControl1.Margin = new Padding( 0 );
			this.dealConfirmCapCheckSummaryControl1.Name = "dealConfirmCapCheckSummaryControl1";
			this.dealConfirmCapCheckSummaryControl1.Size = new System.Drawing.Size( 401, 351 );
			this.dealConfirmCapCheckSummaryControl1.TabIndex = 5;
			// 
			// sectionSummary
			// 
			this.sectionSummary.BackColor = System.Drawing.Color.Black;
			this.sectionSummary.BorderColor = System.Drawing.Color.Gray;
			this.sectionSummary.BordersToPaint = ( (CALRIRIX.CommonControls.BaseControl.EBorders)( ( ( ( CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Right ) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Top ) 
            | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom ) ) );
			this.sectionSummary.BorderThickness = ( (uint)( 1u ) );
			this.sectionSummary.ColourOfBottomHalf = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 34 ) ) ) ), ( (int)( ( (byte)( 34 ) ) ) ), ( (int)( ( (byte)( 34 ) ) ) ) );
			this.sectionSummary.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 78 ) ) ) ), ( (int)( ( (byte)( 78 ) ) ) ), ( (int)( ( (byte)( 78 ) ) ) ) );
			this.sectionSummary.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 34 ) ) ) ), ( (int)( ( (byte)( 34 ) ) ) ), ( (int)( ( (byte)( 34 ) ) ) ) );
			this.sectionSummary.Dock = DockStyle.Top;
			this.sectionSummary.ExpandState = ( (CALRIRIX.CommonControls.SectionControl.State)( -1 ) );
			this.sectionSummary.ExpansionAllowed = true;
			this.sectionSummary.Font = new System.Drawing.Font( "Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.sectionSummary.ForeColor = System.Drawing.Color.White;
			this.sectionSummary.HighlightEnabled = false;
			this.sectionSummary.Location = new System.Drawing.Point( 2, 2 );
			this.sectionSummary.Margin = new Padding( 1 );
			this.sectionSummary.Name = "sectionSummary";
			this.sectionSummary.Padding = new Padding( 1 );
			this.sectionSummary.ResetButtonVisible = false;
			this.sectionSummary.ShowArrow = false;
			this.sectionSummary.Size = new System.Drawing.Size( 401, 20 );
			this.sectionSummary.SpecificBordersToPaint = ( (CALRIRIX.CommonControls.BaseControl.EBordersSpecific)( ( ( ( CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right ) 
            | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Top ) 
            | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Bottom ) ) );
			this.sectionSummary.TabIndex = 4;
			this.sectionSummary.Title = "Summary";
			this.sectionSummary.TitleCenter = "";
			this.sectionSummary.TitleCenterColor = System.Drawing.Color.White;
			this.sectionSummary.TitleColour = System.Drawing.Color.White;
			this.sectionSummary.TitleFont = new System.Drawing.Font( "Arial", 8.75F, System.Drawing.FontStyle.Bold );
			this.sectionSummary.TitleImage = null;
			this.sectionSummary.TitleImagePlacement = ( (CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement)( 0 ) );
			this.sectionSummary.MouseDown += new MouseEventHandler( this.OnSectionSummaryMouseDown );
			// 
			// positionCapCheckConfirm
			// 
			this.positionCapCheckConfirm.Dock = DockStyle.Top;
			this.positionCapCheckConfirm.Location = new System.Drawing.Point( 2, 373 );
			this.positionCapCheckConfirm.Margin = new Padding( 0 );
			this.positionCapCheckConfirm.Name = "positionCapCheckConfirm";
			this.positionCapCheckConfirm.Size = new System.Drawing.Size( 401, 231 );
			this.positionCapCheckConfirm.TabIndex = 6;
			this.positionCapCheckConfirm.OnProceedOrCancelButtonClicked += new PositionCapCheckConfirm.OnProceedOrCancelButtonClickedDel( this.OnProceedOrCancelButtonClicked );
			// 
			// PositionCapCheck
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 14F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size( 405, 562 );
			this.ControlBox = false;
			this.Controls.Add( this.positionCapCheckConfirm );
			this.Controls.Add( this.dealConfirmCapCheckSummaryControl1 );
			this.Controls.Add( this.sectionSummary );
			this.Font = new System.Drawing.Font( "Arial", 8.25F );
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PositionCapCheck";
			this.Padding = new Padding( 2 );
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout( false );
			this.PerformLayout();

        }
        #endregion

        #region IPositionCapCheckView Members

        /// <summary>
        /// Only a setter is exposed, so code holding the interface can place the form but not read
        /// its position.
        /// </summary>
        Point IPositionCapCheckView.Location {
            set { this.Location = value; }
        }

        int IPositionCapCheckView.Width {
            get { return this.Width; }
            set { this.Width = value; }
        }

        int IPositionCapCheckView.Height {
            get { return this.Height; }
            set { this.Height = value; }
        }

        /// <summary>
        /// These explicit members forward to the Form's own Show and Hide, so callers that only
        /// hold the interface can still show and hide the form.
        /// </summary>
        void IPositionCapCheckView.Show() {
            this.Show();
        }

        void IPositionCapCheckView.Hide() {
            this.Hide();
        }

        #endregion
    }
}
