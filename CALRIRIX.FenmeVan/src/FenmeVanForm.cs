/*
 * Hosts a FenmeVanControl in a snapable form and exposes it as a launcher plugin. Parameters built
 * from an order, an instrument definition, a symbol string or nothing at all are pushed into the
 * control through PluginParam, which also keeps the symbol when the parameters carry one and
 * copies the control's instrument name into the title. CreatePluginParams starts from
 * caller-supplied extra parameters, while UpdateParams reuses the current parameter string, so
 * parameters must already be set before UpdateParams runs. When PluginClosed has subscribers,
 * closing the form is handed over to them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.Business;
using CALRIRIX.Business.TradeBook.DataModel;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Interfaces;

namespace CALRIRIX.FenmeVan
{
    public partial class FenmeVanForm : SnapableForm, IL2DotNetLauncherPlugin2, IL2PluginConfig, IL2DynamicUpdateSubscriber
    {
        /// <summary>
        /// Backing store for the explicitly implemented UniqueID; nothing else in the form reads
        /// it.
        /// </summary>
        string _uniqueId;
        #region plugin lib overrides
        string IL2DotNetLauncherPlugin.UniqueID { get { return _uniqueId; } set { _uniqueId = value; } }
        Point IL2DotNetLauncherPlugin.Location { get { return Location; } }

        #endregion

        /// <summary>
        /// Symbol from the last FenmeVanPluginParameters applied; it stays null until such
        /// parameters arrive, and it is what the instrument-version dialog receives.
        /// </summary>
        private string _persistantObjectData;
        public FenmeVanForm()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// PluginClosed's custom accessors forward to this private event, and FormClosing checks it
        /// for null to decide whether to cancel the close.
        /// </summary>
        private event EventHandler PluginClosedDelegate;

        public event EventHandler PluginClosed
        {
            add
            {
                PluginClosedDelegate += value;
            }
            remove
            {
                PluginClosedDelegate -= value;
            }
        }

        private FenmeVanControl _control;

        public PluginParameters PluginParam
        {
            get { return _control.PluginParam; }
            // The title is read back from the control after the parameters are applied. Parameters
            // that are not FenmeVanPluginParameters keep the previously stored symbol.
            set
            {
                // The control gets the parameters first so that InstrumentName already reflects
                // them when the title is read.
                _control.PluginParam = value;
                FenmeVanPluginParameters hss = value  as FenmeVanPluginParameters;
                if (hss != null)
                {
                    _persistantObjectData = hss.Symbol;                    
                }
                this.Text = _control.InstrumentName;
            }
        }

        public string PersistantObjectData
        {
            get
            {
                return _persistantObjectData;
            }
        }

        /// <summary>
        /// Each branch assigns through PluginParam so the control, title and stored symbol update,
        /// then returns what the control reports back. A BaseOrder is tested first; anything
        /// unmatched, including null, gets plain PluginParameters.
        /// </summary>
        public PluginParameters CreatePluginParams(object obj, string additionalParameters)
        {
            BaseOrder order = obj as BaseOrder;
            if (order != null)
            {
                PluginParam = new EditFenmeVanPluginParameters(order, additionalParameters);
                return PluginParam;
            }
            InstrumentDefinitionClass fut = obj as InstrumentDefinitionClass;
            if (fut != null)
            {
                PluginParam = new FenmeVanPluginParameters(fut.Symbol, additionalParameters);
                return PluginParam;
            }
            string symbol = obj as string;
            if (symbol != null)
            {
                PluginParam = new FenmeVanPluginParameters(symbol, additionalParameters);
                return PluginParam;
            }
            PluginParam = new PluginParameters(additionalParameters);
            return PluginParam;
        }

        public string DataID
        {
            get
            {
                // For example, symbol "ABC" gives "NadexL2ABC"; without FenmeVan parameters on the
                // control the result is just "NadexL2".
                return _control.FenmeVanPluginParam != null ? "NadexL2" + _control.FenmeVanPluginParam.Symbol : "NadexL2";
            }
        }

        public bool RestoreLocationAfterShutdown
        {
            get { return true; }
        }

        public bool RestoreSizeAfterShutdown
        {
            get { return true; }
        }

        public bool RepositionAllowed
        {
            get { return true; }
        }

        public IL2LocalConfigRepositoryPluginHandle ConfigurationOptions
        {
            get
            {
                // A new options object is built on every read.
                return new PluginConfigOptions();
            }
        }

        /// <summary>
        /// With no subscribers the form closes normally; otherwise the close is cancelled and each
        /// subscriber is started asynchronously with the same sender and arguments, leaving the
        /// actual close to them.
        /// </summary>
        private void FenmeVanForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (PluginClosedDelegate != null)
            {
                e.Cancel = true;
                // Delegate BeginInvoke needs a single-target delegate, so the invocation list is
                // split and each handler is started on its own.
                Delegate[] dels = PluginClosedDelegate.GetInvocationList();

                for (int i = 0; i < dels.Length; i++)
                {
                    ((EventHandler)dels[i]).BeginInvoke(sender, e, null, null);
                }
            }
        }

        /// <summary>
        /// Same type dispatch as CreatePluginParams, but the extra parameters come from the current
        /// PluginParam, which therefore must not be null.
        /// </summary>
        public void UpdateParams(object obj)
        {
            BaseOrder order = obj as BaseOrder;
            if (order != null)
            {
                PluginParam = new EditFenmeVanPluginParameters(order, PluginParam.Parameters);
            }
            else
            {
                InstrumentDefinitionClass fut = obj as InstrumentDefinitionClass;
                if (fut != null)
                {
                    PluginParam = new FenmeVanPluginParameters(fut.Symbol, PluginParam.Parameters);
                }
                else
                {
                    string symbol = obj as string;
                    if (symbol != null)
                    {
                        PluginParam = new FenmeVanPluginParameters(symbol, PluginParam.Parameters);
                    }
                    else PluginParam = new PluginParameters(PluginParam.Parameters);
                }
            }
        }
        
        void IL2DynamicUpdateSubscriber.OnInstrumentVersionChanged()
        {
            // The dialog is only shown once the window handle exists, so a form that has not been
            // created yet shows nothing.
            if (this.IsHandleCreated)
            {
                DynamicInstrumentDialog.ShowMessage(this, PersistantObjectData);
            }
        }
    }
}
