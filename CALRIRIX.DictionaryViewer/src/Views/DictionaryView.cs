/*
 * A Windows Forms window, run as a launcher plugin, whose whole client area is taken by a
 * HostControl. On load it sets a translated title and starts the expiry service of the shared
 * InstrumentDefinitionService instance. On closing it stops that service and saves the host
 * control's layout. If anyone subscribes to PluginClosed, it cancels the close and raises each
 * handler asynchronously.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.DictionaryViewer.Views
{
    public class DictionaryView : SnapableForm, IL2DotNetLauncherPlugin4, IL2DotNetLauncherPlugin, IL2PluginConfig
    {
        public event EventHandler PluginClosed;
        #region Fileds & Constructor
        /// <summary>
        /// Starts empty and is read and written only through UniqueID, so it stays empty until that
        /// setter is called.
        /// </summary>
        private string _windowId = string.Empty;
        private readonly ITranslator _translator;
        private readonly IL2LocalConfigRepositoryPluginHandle _pluginConfigOptions;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CALRIRIX.Business.InstrumentDefinitionService instrumentDefinitionService;
        HostControl _hostControl;
        
        public DictionaryView()
        {
            InitializeComponent();
            _translator = CALRIRIX.GeneralFunctionLibrary.Translator.Translator.Instance;
            // This same object is returned by ConfigurationOptions.
            _pluginConfigOptions = new PluginConfigOptions();
        }

        public string DataID
        {
            get { return "DictionaryViewer"; }
        }

        public string UniqueID
        {
            get { return this._windowId; }
            set { this._windowId = value; }
        }

        public PluginParameters PluginParam
        {
            // The setter discards any value it is given.
            set {}
        }
        
        public bool RepositionAllowed
        {
            get { return true; }
        }

        public void SaveLayout()
        {
            // Relies on InitializeComponent, called from the constructor, having created
            // _hostControl.
            _hostControl.SaveLayout();
        }
        #endregion

        #region IL2PluginConfig

        public bool RestoreLocationAfterShutdown
        {
            get { return true; }
        }

        public bool RestoreSizeAfterShutdown
        {
            get { return true; }
        }

        public IL2LocalConfigRepositoryPluginHandle ConfigurationOptions
        {
            get { return _pluginConfigOptions; }
        }
        
        #endregion
        
        private void OnLoad(object sender, System.EventArgs e)
        {
            PerformTranslations();
            instrumentDefinitionService = CALRIRIX.Business.InstrumentDefinitionService.Instance;
            // The service field stays null until Load runs, and the service started here is
            // stopped in OnFormClosing.
            instrumentDefinitionService.StartInstrumentExpiryService();
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // The null check covers a close that happens before Load has assigned the service.
            if(instrumentDefinitionService != null)
                instrumentDefinitionService.StopInstrumentExpiryService();
            instrumentDefinitionService = null;
            _hostControl.SaveLayout();
            if (this.PluginClosed != null)
            {
                // When there are subscribers the form is not closed here.
                e.Cancel = true;
                // BeginInvoke accepts only a delegate with one target, so each handler in the list
                // is started on its own, with the handler itself passed as the async state.
                foreach (EventHandler handler in this.PluginClosed.GetInvocationList())
                {
                    handler.BeginInvoke(sender, e, null, handler);
                }
            }
        }

        #region PerformTranslations
        private void PerformTranslations()
        {
            // Replaces the design-time title "Dictionary" with the translator's text for this key.
            this.Text = _translator.GetWord("Dictionary_Name");
        }
        #endregion
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Child components are disposed only on an explicit dispose, not during finalization.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// Creates the host control docked to fill the form and wires up the Load and FormClosing
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this._hostControl = new CALRIRIX.DictionaryViewer.Views.HostControl();
            this.SuspendLayout();

            // --------------------------------------------------------------
            // CALRIRIX Host Control
            // --------------------------------------------------------------
            this._hostControl.Anchor = 
                System.Windows.Forms.AnchorStyles.Top | 
                System.Windows.Forms.AnchorStyles.Bottom | 
                System.Windows.Forms.AnchorStyles.Left | 
                System.Windows.Forms.AnchorStyles.Right;
            this._hostControl.BackColor = System.Drawing.Color.Black;
            this._hostControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._hostControl.Location = new System.Drawing.Point(0, 0);
            this._hostControl.Name = "hostControl1";
            this._hostControl.TabIndex = 0;
            this._hostControl.MinimumSize = new Size(0, 0);

            // --------------------------------------------------------------
            // L2DictionaryView
            // --------------------------------------------------------------
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this._hostControl);
            this.Load += new System.EventHandler(this.OnLoad);
            this.Size = new System.Drawing.Size(1200, 600);
            this.MinimumSize = new Size(0, 0);
            this.Name = "DictionaryView";
            this.Text = "Dictionary";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Explicit interface member that returns the form's own Location.
        /// </summary>
        Point IL2DotNetLauncherPlugin.Location => base.Location;
    }
}
