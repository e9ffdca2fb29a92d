using System;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.Hedging;
using CALRIRIX.CommonControls;
using CALRIRIX.CommonControls.DealTicket.CommonTickets;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Interfaces;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.Messaging;

namespace CALRIRIX.Futures.Controls
{
    /// <summary>
    /// Hosting form for hedge control
    /// </summary>
    public class FuturesControlHostForm : SnapableForm, IL2DotNetLauncherPlugin2, IL2DynamicUpdateSubscriber, IL2PluginConfig
    {
        private readonly Translator _translator = Translator.Instance;
        #region Data
        private bool _disposed;
        private ExposureHedgeDefinition _exposureHedge;
        private L2Order_Fix _l2OrderFix;
        InstrumentDefinitionClass _cachedInstrument;
        private InstrumentDefinition_Handler _instrumentHandler;
        private System.ComponentModel.IContainer components = null;
        protected FuturesControl futuresControl1;

        #endregion

        #region Constructor and dispose
        /// <summary>
        /// Default form ctor
        /// </summary>
        public FuturesControlHostForm()
        {
            InitializeComponent();
            Shown += FuturesControlHostFormShown;
        }

        #endregion

        #region Properties
        /// <summary>
        /// L2Order property accessor
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private L2Order_Fix L2OrderFix
        {
            get { return _l2OrderFix; }
            set
            {
                // Setting the same order again returns early, so action mode and the control are
                // not pushed twice. Setting null throws, because SetActionMode is called on the
                // new value.
                if (_l2OrderFix == value) return;
                _l2OrderFix = value;
                _l2OrderFix.SetActionMode(true);
                futuresControl1.L2OrderFix = _l2OrderFix;
            }
        }

        /// <summary>
        /// ConfigurationOptions property accessor
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IL2LocalConfigRepositoryPluginHandle ConfigurationOptions
        {
            get { return futuresControl1.ConfigurationOptions; }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Event handler for instrument change event from ClassifiedLock control
        /// </summary>
        /// <param name="instrument">Instrument being handled by lock control</param>
        private void OnInstrumentChanged(InstrumentDefinitionClass instrument)
        {
            // The control has taken the symbol unless another window already shows it.
            if (instrument != null && instrument.Symbol == futuresControl1.Symbol)
                ProcessNewInstrument(instrument);
        }

        /// <summary>
        /// Event handler for Form load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuturesControlHostFormLoad(object sender, EventArgs e)
        {
            // This replays an instrument that arrived before the handle existed, which builds the
            // order and sets the title.
            lock (this)
            {
                if (_cachedInstrument != null)
                {
                    ProcessNewInstrument(_cachedInstrument);
                }
            }
            UpdateTitle();
            // The subscription is made only after the handle exists, so later instrument changes
            // go straight through ProcessNewInstrument and are not cached.
            futuresControl1.SubscribeToInstrumentChange(OnInstrumentChanged);
            futuresControl1.dealTicketControl.ExposureHedge = _exposureHedge;
        }

        /// <summary>
        /// Event handler for Form shown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuturesControlHostFormShown(object sender, EventArgs e)
        {
            // Setting TopMost on and off at once brings the window to the front without leaving it
            // pinned above other windows.
            this.TopMost = true;
            this.TopMost = false;
        }

        /// <summary>
        /// Method to process the new instruments provided by control create params method
        /// or instrument definition update event handler
        /// </summary>
        /// <param name="instrument">Instrument to add</param>
        private void ProcessNewInstrument(InstrumentDefinitionClass instrument)
        {
            // Before the handle exists the instrument is only cached, because UpdateTitle and
            // BeginInvoke need a window handle; form load replays the cached instrument.
            // The definition may arrive on another thread while the handle is made: the check and
            // the cache are kept in step with the replay on load.
            lock (this)
            {
                if (!IsHandleCreated)
                {
                    _cachedInstrument = instrument;
                    return;
                }
            }
            L2OrderFix = L2OrderManager.GetInstance(false).NewOrder(instrument) as L2Order_Fix;
            UpdateTitle();
        }

        /// <summary>
        /// Update the title with the instrument being priced
        /// </summary>
        private void UpdateTitle()
        {
            if (!IsHandleCreated) return;
            if (L2OrderFix != null && L2OrderFix.Instrument != null)
                BeginInvoke(new MethodInvoker(() => Text = L2OrderFix.Instrument.Symbol));
        }


        /// <summary>
        /// Event handler for size changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuturesControlHostFormSizeChanged(object sender, EventArgs e)
        {
            futuresControl1.ResizeDepth();
        }
        #endregion

        #region IDynamicInstruments
        /// <summary>
        /// Passes instrument version change notification to control.
        /// </summary>
        void IL2DynamicUpdateSubscriber.OnInstrumentVersionChanged()
        {
            if (IsHandleCreated)
            {
                // The dialog is given the persisted order key so that it can say which deal or
                // symbol was affected; no message is shown before the handle exists.
                DynamicInstrumentDialog.ShowMessage(this, PersistantObjectData);
            }
        }

        #endregion

        #region IL2DotNetLauncherPlugin2
        /// <summary>
        /// Create parameters method. This handles the various types of object sent to this
        /// control to create it. An instrument definition or an L2OrderFix object can be sent
        /// directly to set the instrument to be priced.
        /// When this control is displayed in the DealTicket tab control it is either
        /// a L2Order_Fix or ExposureHedgeDefinition object which is cast to allow the tab
        /// control to decide which context to display the control in.
        /// </summary>
        /// <param name="obj">Parameter object to determine which object type the plugin is launched with:
        /// an ExposureHedgeDefinition, an L2Order_Fix, an instrument definition or a symbol.</param>
        /// <param name="additionalParameters"></param>
        /// <returns></returns>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PluginParameters CreatePluginParams(object obj, string additionalParameters)
        {
            // Without an entry assembly the plugin returns no parameters and leaves the form
            // unset; this is the case when there is no running host.
            if (Assembly.GetEntryAssembly() == null) return null;
            if (obj != null)
            {
                if (obj is ExposureHedgeDefinition)
                {
                    _exposureHedge = obj as ExposureHedgeDefinition;
                    // The instrument is cached before the order is built so that form load can
                    // rebuild the order and title once the handle exists.
                    _cachedInstrument = _exposureHedge.InstrumentDefinition;
                    L2OrderFix = L2OrderManager.GetInstance(false).NewOrder(_cachedInstrument) as L2Order_Fix;
                }
                else if (obj is L2Order_Fix)
                {
                    L2OrderFix = obj as L2Order_Fix;
                }
                else if (obj is InstrumentDefinitionClass)
                {
                    var instrument = obj as InstrumentDefinitionClass;
                    L2OrderFix = L2OrderManager.GetInstance(false).NewOrder(instrument) as L2Order_Fix;
                }
                else if (obj is string)
                {
                    // Symbol lookup may finish later: if the definition is not yet known, the form
                    // waits for an update event instead of building the order now.
                    TryGetInstrumentDetails(obj as string);
                }
            }
            else throw new Exception("Could not create EquitiesForm: unknown startup parameter");

            return new PluginParameters(additionalParameters);
        }

        /// <summary>
        /// Method to persist the currently stored L2Order.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PersistantObjectData
        {
            get
            {
                // An amend persists the base order's deal ID, and a new order persists its symbol,
                // so a restore reopens the same context. With nothing set, this returns an empty
                // string.
                if (L2OrderFix != null && L2OrderFix.IsAmend && L2OrderFix.BaseOrder != null)
                    return L2OrderFix.BaseOrder.DealID;
                if (L2OrderFix != null)
                    return L2OrderFix.Symbol;
                if (_cachedInstrument != null)
                    return _cachedInstrument.Symbol;
                return string.Empty;
            }
        }

        /// <summary>
        /// Update parameters method; no action is taken.
        /// </summary>
        /// <param name="obj">Parameter object</param>
        public void UpdateParams(object obj)
        {
        }

        /// <summary>
        /// PluginParams property accessor
        /// </summary>
        /// 
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PluginParameters PluginParam
        {
            set { /* do nothing*/ }
        }

        /// <summary>
        /// Unique ID accessor
        /// </summary>
        public string UniqueID { get { return "FuturesControlHostForm"; } set { } }

        /// <summary>
        /// Close form event handler
        /// </summary>
        public event EventHandler PluginClosed;

        /// <summary>
        /// Data identifier accessor
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DataID
        {
            get
            {
                string payload = PersistantObjectData;
                // For example, a new order on symbol "ABC" gives "Futures-" + the translated
                // "Futures_New" + "-ABC". The unknown word is used only when the payload is null,
                // which this property never returns.
                return string.Format("Futures-{0}-{1}", L2OrderFix != null && L2OrderFix.IsAmend ? 
                    _translator.GetWord("Futures_Amend") : _translator.GetWord("Futures_New"),
                    payload ?? _translator.GetWord("Futures_Unkown"));
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RestoreLocationAfterShutdown { get { return true; } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RestoreSizeAfterShutdown { get { return false; } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RepositionAllowed { get { return true; } }

        /// <summary>
        /// Tries to get details of instrument from string sent
        /// </summary>
        /// <param name="symbol"></param>
        private void TryGetInstrumentDetails(string symbol)
        {
            try
            {
                _instrumentHandler = new InstrumentDefinition_Handler(InstrumentDefinitionService.Instance);
                // Subscribed before asking, as the answer may come at once on another thread.
                _instrumentHandler.InstrumentUpdateEvent += InstrumentUpdateEvent;
                // A null result means the definition is not loaded yet; the order is then built
                // from the first update event that carries an instrument.
                var instrument = _instrumentHandler.AddInstrument(symbol);
                if (instrument != null)
                {
                    _instrumentHandler.InstrumentUpdateEvent -= InstrumentUpdateEvent;
                    ProcessNewInstrument(instrument);
                }
            }
            catch (Exception e)
            {
                // Any failure in the lookup is reported in a message box and swallowed, so the
                // plugin still opens without an order.
                MessageBox.Show(string.Format("DealTicketInitialisation error: {0} symbol: {1}", e.Message, symbol));
            }
        }

        /// <summary>
        /// Handler for instrument update event.
        /// </summary>
        /// <param name="update">Instrument definition instrument.</param>
        private void InstrumentUpdateEvent(IUpdate update)
        {
            var def = update as InstrumentDefinitionUpdate;
            if (def != null && def.Instrument != null)
            {
                ProcessNewInstrument(def.Instrument);
            }
        }


        #endregion

        #region Overrides
        /// <summary>
        /// Event handler for form closing event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuturesControlHostFormFormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is handed to the host only when someone subscribes: the close is cancelled
            // and each handler runs asynchronously through BeginInvoke. Without subscribers the
            // form closes as normal.
            if (PluginClosed != null)
            {
                if (futuresControl1 != null)
                {
                    // The child control is disposed before the close is cancelled, so the form
                    // stays open with its control already released.
                    futuresControl1.Dispose();
                }
                e.Cancel = true;
                foreach (EventHandler handler in PluginClosed.GetInvocationList())
                {
                    handler.BeginInvoke(sender, e, null, handler);
                }
            }
        }

        /// <summary>
        /// Processes a keypress.
        /// Processed before child control as overridden so PreProcessMessage is not called in child.
        /// </summary>
        /// <param name="e">KeyPressEventArgs object</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Key presses reach the form first because KeyPreview is set, and they are forwarded
            // here to the control.
            futuresControl1.OnKeyPress(e);
        }

        /// <summary>
        /// Dispose overridden method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region  Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FuturesControlHostForm));
            this.futuresControl1 = new CALRIRIX.Futures.FuturesControl();
            this.SuspendLayout();
            // 
            // futuresControl1
            // 
            this.futuresControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.futuresControl1.AutoSize = true;
            this.futuresControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.futuresControl1.BackColor = System.Drawing.Color.Black;
            this.futuresControl1.InterestedOrders = ((System.Collections.Generic.List<string>)(resources.GetObject("futuresControl1.InterestedOrders")));
            this.futuresControl1.L2Order = null;
            this.futuresControl1.Location = new System.Drawing.Point(-1, -1);
            this.futuresControl1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.futuresControl1.Name = "futuresControl1";
            this.futuresControl1.ParentResizing = false;
            this.futuresControl1.Size = new System.Drawing.Size(416, 660);
            this.futuresControl1.TabIndex = 0;
            this.futuresControl1.TradeSummary = null;
            // 
            // FuturesControlHostForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(414, 646);
            this.Controls.Add(this.futuresControl1);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(422, 780);
            this.MinimumSize = new System.Drawing.Size(422, 522);
            this.Name = "FuturesControlHostForm";
            this.Text = "Futures";
            this.Load += new System.EventHandler(this.FuturesControlHostFormLoad);
            this.SizeChanged += new System.EventHandler(this.FuturesControlHostFormSizeChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FuturesControlHostFormFormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region IL2PluginConfigIFace

        /// <summary>
        /// This is an explicit interface implementation that exposes the form's own Location to the
        /// launcher.
        /// </summary>
        System.Drawing.Point IL2DotNetLauncherPlugin.Location => Location;

        #endregion

    }
}
