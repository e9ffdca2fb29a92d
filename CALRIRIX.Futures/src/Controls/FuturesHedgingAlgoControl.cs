/*
 * A WinForms control that gathers a trade direction, a size, an urgency, a breach percentage and
 * an account for a futures hedging algo. Every input change calls SetModelState, which writes all
 * current values into the FuturesAlgoModel and asks the model to verify them. It then colours the
 * invalid fields and turns the Proceed button on or off. Proceed hands the order to the model's
 * Submit. The Model setter must run before the control loads, because Load and Reset both
 * dereference the model.
 */
using System.ComponentModel;

namespace CALRIRIX.Futures.Controls
{
    using CALRIRIX.CommonControls.Algos.AlgoDirectionSelector;
    using CALRIRIX.GeneralFunctionLibrary;
    using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
    using CALRIRIX.Futures.Business;
    using DevExpress.XtraEditors;
    using System.Drawing;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using CALRIRIX.CommonControls.Properties;
    using CALRIRIX.Business.AccountManagement;

    public class FuturesHedgingAlgoControl : UserControl
    {
        #region Designer DevExpress Controls

        private CommonControls.GraphicsButton proceedButton;
        private ComboBox comboBoxUrgency;
        private LabelControl labelUrgency;
        private DirectionSelectorSimple algorithmicDirectionSelectorView1;
        private NumericUpDown numericUpDownVolume;
        private LabelControl labelControlVolume;

        #endregion
        private CommonControls.DealTicket.OrderAccountSelector orderAccountSelector;
        private NumericUpDown numericUpDownBreach;
        private LabelControl labelControl1;
        /// <summary>
        /// Stays null until the internal Model setter runs. SetModelState, Reset and the Proceed
        /// click all use it without a null check.
        /// </summary>
        private FuturesAlgoModel _model = null; // default is null
        private System.ComponentModel.IContainer components = null;

        public FuturesHedgingAlgoControl()
        {
            InitializeComponent();
        }

        private void proceedButton_Click(object sender, EventArgs e)
        {
            // Reached only while the button is enabled. SetModelState enables it only when volume,
            // urgency and price pass verification and the direction is Buy or Sell.
            Model.Submit();
        }

        public FuturesAlgoModel Model
        {
            get
            {
                return _model;
            }
            internal set
            {
                this._model = value;
                // Reads the urgency list from the new model, so a null value throws here.
                // Rebinding replaces the combo items with that list.
                this.comboBoxUrgency.DataSource = this._model.BindingListUrgencyLevels;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Skips the custom background when there is no managed entry assembly or the client
            // area has zero width or height. In those cases neither RenderBackground nor base
            // painting runs.
            if (System.Reflection.Assembly.GetEntryAssembly() == null)
                return;
            if (this.ClientRectangle.Width == 0 || this.ClientRectangle.Height == 0)
                return;

            GeneralFunctionLibrary.GraphicsManager.Instance.RenderBackground(e.Graphics, this.ClientRectangle, Color.Black, Color.FromArgb(61, 61, 61), 0f, true);
            base.OnPaint(e);
        }

        private void FuturesHedgingAlgoControl_Load(object sender, EventArgs e)
        {
            // These handlers are attached only on Load, so the values set in InitializeComponent
            // (such as Direction = None) never call SetModelState while the model may still be
            // unset.
            this.numericUpDownVolume.ValueChanged += numericUpDownVolume_ValueChanged;
            this.numericUpDownBreach.ValueChanged += numericUpDownBreach_ValueChanged;
            this.algorithmicDirectionSelectorView1.ValueChanged += algorithmicDirectionSelectorView1_OnValueChanged;
            this.comboBoxUrgency.TextChanged += comboBoxUrgency_OnTextChanged;
            // Replaces the designer's location (318, 160) and size (83, 24) for the account
            // selector with (309, 130) and (84, 24).
            this.orderAccountSelector.Location = new Point(309, 130);
            this.orderAccountSelector.Size = new Size(84, 24);
            // Runs the first validation pass, so the field colours and the button match the
            // starting values before any user edit.
            SetModelState();
        }

        private void comboBoxUrgency_OnTextChanged(object sender, EventArgs e)
        {
            SetModelState();
        }

        void numericUpDownVolume_ValueChanged(object sender, EventArgs e)
        {
            SetModelState();
        }

        void numericUpDownBreach_ValueChanged(object sender, EventArgs e)
        {
            SetModelState();
        }

        void algorithmicDirectionSelectorView1_OnValueChanged()
        {
            SetModelState();
        }

        private void SetModelState()
        {
            // Breach reaches the model as a string. The account is cast with "as", so it arrives
            // as null when nothing is selected or the item is not an IAllocationIdentifier.
            _model.SetState(this.algorithmicDirectionSelectorView1.Direction, this.numericUpDownVolume.Value, this.comboBoxUrgency.Text, Convert.ToString(numericUpDownBreach.Value), this.orderAccountSelector.SelectedItem as IAllocationIdentifier);
            FuturesAlgoVerifyResults isValid = this._model.VerifyState();
            if (!isValid.Volume)
            {
                this.numericUpDownVolume.BackColor = Color.LightCoral;       
            }
            else
            {
                this.numericUpDownVolume.BackColor = Color.White;          
            }
            if (!isValid.Urgency)
            {
                this.comboBoxUrgency.BackColor = Color.LightCoral;
            }
            else
            {
                this.comboBoxUrgency.BackColor = Color.White;                
            }
            // Price only gates the button and has no field of its own to colour. For example, if
            // volume is valid but urgency is not, the combo turns coral and the button greys out.
            if (isValid.Price && isValid.Volume && isValid.Urgency )
            {
                // When all checks pass, Buy gives a blue enabled button, Sell a red one and None a
                // grey disabled one. Any other direction value leaves the button as the previous
                // call set it.
                if (this.algorithmicDirectionSelectorView1.Direction == TradeDirection.Buy)
                {
                    this.proceedButton.Depressed = this.proceedButton.Highlit = this.proceedButton.Normal = CommonControls.Properties.Resources.InstBlueButton;
                    this.proceedButton.Enabled = true;
                }
                if (this.algorithmicDirectionSelectorView1.Direction == TradeDirection.Sell)
                {
                    this.proceedButton.Depressed = this.proceedButton.Highlit = this.proceedButton.Normal = CommonControls.Properties.Resources.InstRedButton;
                    this.proceedButton.Enabled = true;
                }
                if (this.algorithmicDirectionSelectorView1.Direction == TradeDirection.None)
                {
                    this.proceedButton.Depressed = this.proceedButton.Highlit = this.proceedButton.Normal = CommonControls.Properties.Resources.InstGreyButton;
                    this.proceedButton.Enabled = false;
                }
                this.proceedButton.Refresh();
            }
            else
            {
                this.proceedButton.Depressed = this.proceedButton.Highlit = this.proceedButton.Normal = CommonControls.Properties.Resources.InstGreyButton;
                this.proceedButton.Enabled = false;
                this.proceedButton.Refresh();
            }
        }

        public void Reset()
        {
            algorithmicDirectionSelectorView1.Direction = TradeDirection.None;
            numericUpDownVolume.Value = 0;
            // Index 0 requires a non-empty urgency list. Setting Text raises TextChanged, so
            // SetModelState runs here and also after several of the neighbouring assignments.
            this.comboBoxUrgency.Text = this._model.BindingListUrgencyLevels[0];
            orderAccountSelector.SetSelection("Master");
            numericUpDownBreach.Value = 0;
            this.proceedButton.Depressed = this.proceedButton.Highlit = this.proceedButton.Normal = CommonControls.Properties.Resources.InstGreyButton;
            this.proceedButton.Enabled = false;
            this.proceedButton.Refresh();
            // The last pass sees every value after reset, including the account selection, so the
            // colours and the button reflect the final state and not a partial one.
            SetModelState();
        }

        private void OrderAccountSelectorSelectedIndexChanged(object sender, System.EventArgs e)
        {
            SetModelState();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose. Finalizer calls
            // skip it, and the base class still runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FuturesHedgingAlgoControl));
            this.comboBoxUrgency = new System.Windows.Forms.ComboBox();
            this.labelUrgency = new DevExpress.XtraEditors.LabelControl();
            this.numericUpDownVolume = new System.Windows.Forms.NumericUpDown();
            this.labelControlVolume = new DevExpress.XtraEditors.LabelControl();
            this.algorithmicDirectionSelectorView1 = new CALRIRIX.CommonControls.Algos.AlgoDirectionSelector.DirectionSelectorSimple();
            this.proceedButton = new CALRIRIX.CommonControls.GraphicsButton();
            this.orderAccountSelector = new CALRIRIX.CommonControls.DealTicket.OrderAccountSelector();
            this.numericUpDownBreach = new System.Windows.Forms.NumericUpDown();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVolume)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBreach)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxUrgency
            // 
            this.comboBoxUrgency.FormattingEnabled = true;
            this.comboBoxUrgency.Location = new System.Drawing.Point(186, 73);
            this.comboBoxUrgency.Name = "comboBoxUrgency";
            this.comboBoxUrgency.Size = new System.Drawing.Size(120, 24);
            this.comboBoxUrgency.TabIndex = 2;
            // 
            // labelUrgency
            // 
            this.labelUrgency.Appearance.ForeColor = System.Drawing.Color.White;
            this.labelUrgency.Appearance.Options.UseForeColor = true;
            this.labelUrgency.Location = new System.Drawing.Point(134, 76);
            this.labelUrgency.Name = "labelUrgency";
            this.labelUrgency.Size = new System.Drawing.Size(46, 16);
            this.labelUrgency.TabIndex = 3;
            this.labelUrgency.Text = "Urgency";
            // 
            // numericUpDownVolume
            // 
            this.numericUpDownVolume.Location = new System.Drawing.Point(187, 41);
            this.numericUpDownVolume.Name = "numericUpDownVolume";
            this.numericUpDownVolume.Size = new System.Drawing.Size(120, 22);
            this.numericUpDownVolume.TabIndex = 6;
            // 
            // labelControlVolume
            // 
            this.labelControlVolume.Appearance.ForeColor = System.Drawing.Color.White;
            this.labelControlVolume.Appearance.Options.UseForeColor = true;
            this.labelControlVolume.Location = new System.Drawing.Point(152, 43);
            this.labelControlVolume.Name = "labelControlVolume";
            this.labelControlVolume.Size = new System.Drawing.Size(24, 16);
            this.labelControlVolume.TabIndex = 8;
            this.labelControlVolume.Text = "Size";
            // 
            // algorithmicDirectionSelectorView1
            // 
            this.algorithmicDirectionSelectorView1.BackColor = System.Drawing.Color.Transparent;
            this.algorithmicDirectionSelectorView1.Direction = CALRIRIX.GeneralFunctionLibrary.EnumTypes.TradeDirection.None;
            this.algorithmicDirectionSelectorView1.ForeColor = System.Drawing.Color.White;
            this.algorithmicDirectionSelectorView1.Location = new System.Drawing.Point(55, 40);
            this.algorithmicDirectionSelectorView1.Name = "algorithmicDirectionSelectorView1";
            this.algorithmicDirectionSelectorView1.Size = new System.Drawing.Size(59, 107);
            this.algorithmicDirectionSelectorView1.TabIndex = 4;
            // 
            // proceedButton
            // 
            this.proceedButton.AllowKeyboard = true;
            this.proceedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.proceedButton.Depressed = ((System.Drawing.Image)(resources.GetObject("proceedButton.Depressed")));
            this.proceedButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.proceedButton.Disabled = ((System.Drawing.Image)(resources.GetObject("proceedButton.Disabled")));
            this.proceedButton.DrawDropDownArrow = false;
            this.proceedButton.DrawFocusRectangle = false;
            this.proceedButton.Enabled = false;
            this.proceedButton.Highlit = ((System.Drawing.Image)(resources.GetObject("proceedButton.Highlit")));
            this.proceedButton.Icon = null;
            this.proceedButton.LabelColor = System.Drawing.Color.White;
            this.proceedButton.LabelFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.proceedButton.LabelText = "Proceed";
            this.proceedButton.Location = new System.Drawing.Point(318, 186);
            this.proceedButton.Name = "proceedButton";
            this.proceedButton.Normal = ((System.Drawing.Image)(resources.GetObject("proceedButton.Normal")));
            this.proceedButton.Size = new System.Drawing.Size(73, 23);
            this.proceedButton.TabIndex = 1;
            this.proceedButton.Click += new System.EventHandler(this.proceedButton_Click);
            // 
            // orderAccountSelector
            // 
            this.orderAccountSelector.AccountFundingRestrictionsMode = false;
            this.orderAccountSelector.AlwaysValid = false;
            this.orderAccountSelector.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.orderAccountSelector.BackColorWhenValid = System.Drawing.SystemColors.Window;
            this.orderAccountSelector.DropDownWidth = 190;
            this.orderAccountSelector.EnableAutoComplete = false;
            this.orderAccountSelector.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.orderAccountSelector.FormattingEnabled = true;
            this.orderAccountSelector.IGUserOverride = false;
            this.orderAccountSelector.IsAccountCompatible = true;
            this.orderAccountSelector.IsBetInput = false;
            this.orderAccountSelector.IsDefaultAccountSelector = false;
            this.orderAccountSelector.Location = new System.Drawing.Point(318, 160);
            this.orderAccountSelector.Name = "orderAccountSelector";
            this.orderAccountSelector.OnlySelectSubAccounts = false;
            this.orderAccountSelector.ShowAccounts = true;
            this.orderAccountSelector.ShowProfiles = true;
            this.orderAccountSelector.Size = new System.Drawing.Size(83, 24);
            this.orderAccountSelector.TabIndex = 10;
            this.orderAccountSelector.Visible = true;
            this.orderAccountSelector.SelectedIndexChanged += new System.EventHandler(this.OrderAccountSelectorSelectedIndexChanged);
            // 
            // numericUpDownBreach
            // 
            this.numericUpDownBreach.Location = new System.Drawing.Point(187, 106);
            this.numericUpDownBreach.Name = "numericUpDownBreach";
            this.numericUpDownBreach.Size = new System.Drawing.Size(120, 22);
            this.numericUpDownBreach.TabIndex = 11;
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.White;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            this.labelControl1.Location = new System.Drawing.Point(126, 107);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(55, 16);
            this.labelControl1.TabIndex = 12;
            this.labelControl1.Text = "Breach %";
            // 
            // FuturesHedgingAlgoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.numericUpDownBreach);
            this.Controls.Add(this.labelControlVolume);
            this.Controls.Add(this.numericUpDownVolume);
            this.Controls.Add(this.algorithmicDirectionSelectorView1);
            this.Controls.Add(this.labelUrgency);
            this.Controls.Add(this.comboBoxUrgency);
            this.Controls.Add(this.proceedButton);
            this.Controls.Add(this.orderAccountSelector);
            this.Name = "FuturesHedgingAlgoControl";
            this.Size = new System.Drawing.Size(408, 194);
            this.Load += new System.EventHandler(this.FuturesHedgingAlgoControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVolume)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBreach)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
