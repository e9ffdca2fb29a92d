/*
 * A Windows Forms control that shows instrument-type filter check boxes for dictionary searches,
 * and supplies the predicate the search service uses on each result. On load it registers
 * AdvancedFilter with the search service, ticks the fixed designer boxes and starts a background
 * worker that reads account and service flags. When the worker finishes, its result is applied on
 * the UI thread: one check box is built per OTC instrument type, and only the fixed boxes the data
 * supports are shown. Every box change goes through AddRemoveDefs, which keeps the two lists
 * AdvancedFilter reads in step with the ticks. Changes are also stored by tag and raised through
 * SearchFilterChanged, and newly added instrument types queue another worker run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Instruments;
using CALRIRIX.Business.InstrumentProviderService;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.DictionaryViewer.Views
{
    /// <summary>
    ///   Control for filtering based on instrument type
    /// </summary>
    public partial class SearchFilterControl : UserControl
    {
        /// <summary>
        /// value is a box tag such as "EQUITIES" or "OTC_label", and selected is that box's Checked
        /// state.
        /// </summary>
        public delegate void SearchFilterChangedDel(string value, bool selected);

        public event SearchFilterChangedDel SearchFilterChanged;

        private readonly Pen _pen;
        /// <summary>
        /// Holds the six designer boxes, added by SetUpControls, followed by the per-type OTC
        /// boxes; UpdateUserInterface, GetActiveFilters and LocalDispose all walk it in that order.
        /// </summary>
        private readonly List<CheckBox> _checkBoxes;
        /// <summary>
        /// Labels of the ticked per-type OTC boxes; while it is empty, AdvancedFilter does not
        /// narrow OTC instruments by type.
        /// </summary>
        private readonly List<string> _otcNameList;
        private readonly ILogger _logger;
        private readonly ITranslator _translator;
        private readonly ISearchService _searchService;
        /// <summary>
        /// Type names currently let through by AdvancedFilter ("Equity", "FX", "Future", "IGMTF",
        /// "OTC"); AddRemoveDefs adds each name at most once.
        /// </summary>
        private readonly List<string> _instrumentDefinitionList;
        private readonly BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Maps each per-type tag ("OTC_" plus label) back to its label, so AddRemoveDefs can
        /// update _otcNameList from a tag.
        /// </summary>
        private readonly Dictionary<string, string> _otcNamesMap;
        /// <summary>
        /// Maps a fixed box tag to the type names it controls; CFD_OTC and BETTING_OTC have no
        /// entry and are handled by the "OTC" branch of AddRemoveDefs.
        /// </summary>
        private readonly Dictionary<string, string[]> _instDefsMap;
        /// <summary>
        /// Last state per tag; only OnCheckedChanged writes it, and UpdateUserInterface and
        /// FireCurrentSearchFilterStates replay it.
        /// </summary>
        private readonly Dictionary<string, bool> _checkBoxStatii;
        private readonly IUserManager _userManager;
        /// <summary>
        /// Set when new instrument types arrive during a run; RunWorkerCompleted consumes it, so
        /// several arrivals during one run collapse into a single extra run.
        /// </summary>
        private bool _refreshPending;
        /// <summary>
        /// True when a bet-input user was found at construction; it makes SetUpControls leave every
        /// fixed box unticked.
        /// </summary>
        private bool _betInputDefaults;
        public SearchFilterControl()
            : this(SearchService.Instance,
                   Translator.Instance,
                   new Logger(typeof(SearchFilterControl)),
                   UserManager.Instance)
        {
        }

        internal SearchFilterControl(ISearchService searchService,
                                     ITranslator translator,
                                     ILogger logger,
                                     IUserManager userManager)
        {
            // Must run first, because InitGlobalConfig below writes to the designer check boxes.
            InitializeComponent();
            _searchService = searchService;
            _translator = translator;
            _logger = logger;
            _userManager = userManager;
            _instrumentDefinitionList = new List<string>();
            _otcNameList = new List<string>();
            _instDefsMap = new Dictionary<string, string[]>();
            _otcNamesMap = new Dictionary<string, string>();
            _checkBoxes = new List<CheckBox>();
            _pen = new Pen(Color.LightGray);
            _backgroundWorker = new BackgroundWorker();
            // The handlers are attached here, but the worker is started only in OnLoad or
            // OnNewInstrumentAdded.
            _backgroundWorker.DoWork += DoWork;
            _backgroundWorker.RunWorkerCompleted += RunWorkerCompleted;
            _checkBoxStatii = new Dictionary<string, bool>();

            InitGlobalConfig();
        }

        /// <summary>
        ///   When i/p from BackgroundWorker is complete
        /// </summary>
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This lock is shared with OnNewInstrumentAdded, so a pending flag set there is not
            // lost between the check and the restart. BackgroundWorker clears IsBusy before
            // raising this event, so a pending refresh starts a new run here, and the result of
            // the finished run is still applied below.
            lock (_backgroundWorker)
            {
                if (_refreshPending && !_backgroundWorker.IsBusy)
                {
                    _refreshPending = false;
                    _backgroundWorker.RunWorkerAsync();
                }
            }

            // A null result means DoWork caught and logged an exception; the UI is left as it was.
            if (e.Result == null) return;

            // Both steps touch controls, so they are posted to the UI thread when needed.
            // Rebuilding first lets UpdateUserInterface restore stored states on the new OTC boxes
            // too.
            if (InvokeRequired)
            {
                var datathreadhandler = new MethodInvoker(() =>
                {
                    SetUpUserInterfaceBasedOnAccountSettings(e.Result as SearchResult);
                    UpdateUserInterface();
                });
                BeginInvoke(datathreadhandler);
            }
            else
            {
                SetUpUserInterfaceBasedOnAccountSettings(e.Result as SearchResult);
                UpdateUserInterface();
            }
        }

        /// <summary>
        /// Called once from OnLoad; a second call would throw, because Dictionary.Add rejects keys
        /// that already exist.
        /// </summary>
        private void SetUpControls()
        {
            //we just need a link-up
            //so we know what needs to be turned on/off when things change
            _instDefsMap.Add(SearchFilterType.EQUITIES, new[] { "Equity" });
            _instDefsMap.Add(SearchFilterType.FX, new[] { "FX" });
            _instDefsMap.Add(SearchFilterType.FUTURES, new[] { "Future" });
            _instDefsMap.Add(SearchFilterType.IGMTF, new[] { "IGMTF" });

            // Only the designer boxes are here at this point. Each is ticked (unless InitGlobalConfig
            // left a bet-input user's unticked) and announced before CheckedChanged is wired, so this
            // does not reach AddRemoveDefs; the definition lists are filled later in
            // SetUpUserInterfaceBasedOnAccountSettings.
            foreach (CheckBox checkBox in flowLayoutPanelDMA.Controls)
            {
                checkBox.Checked = !_betInputDefaults;
                _checkBoxes.Add(checkBox);
                OnSearchFilterChanged(checkBox.Tag.ToString(), checkBox.Checked);
            }
        }

        /// <summary>
        /// Runs on the worker thread, so it only reads the user manager and search service and
        /// hands a SearchResult back through e.Result; no control is touched here.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var betUserEnabled = _userManager.IsBetInputUser;

                var containsFuture = _searchService.ContainsFutures;
                var containsEquity = _searchService.ContainsEquities;
                var containsFX = _searchService.ContainsFX;
                var containsOTC = _searchService.ContainsOTC;
                var containsIGMTF = _searchService.ContainsIGMTF;

                var instrumentTypes = new List<string>();
                // Types are fetched only when OTC is present; otherwise the result carries an
                // empty list and no per-type boxes are built.
                if (containsOTC)
                {
                    instrumentTypes = _searchService.InstrumentTypes;
                }

                e.Result = new SearchResult(betUserEnabled,
                                            containsFuture,
                                            containsEquity,
                                            containsFX,
                                            containsOTC,
                                            containsIGMTF,
                                            instrumentTypes);
            }
            catch (Exception ex)
            {
                // A null result tells RunWorkerCompleted to skip the UI update.
                e.Result = null;
                _logger.Error(ex);
            }
        }

        /// <summary>
        ///   Configures the filters with what they've been set too previously
        /// </summary>
        public void InitialiseSearchFilter(string param)
        {
            // A null or empty param leaves the stored states untouched.
            if (string.IsNullOrEmpty(param)) return;

            // With the stored states cleared, UpdateUserInterface finds no stored value and leaves
            // every box as it is.
            _checkBoxStatii.Clear();

            //go update the UI
            UpdateUserInterface();
        }

        /// <summary>
        ///   When a search needs re-filtering
        /// </summary>
        public void FireCurrentSearchFilterStates()
        {
            // Only tags toggled since the last reset are raised, since only OnCheckedChanged fills
            // _checkBoxStatii; boxes never touched raise nothing.
            foreach (var kvp in _checkBoxStatii)
            {
                OnSearchFilterChanged(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        ///   Used to determine whether or not an instrument should be filtered out
        /// </summary>
        public bool AdvancedFilter(SymbolSearchResultElement instr)
        {
            // Returns true only when one of the instrument's kinds is in _instrumentDefinitionList
            // and, for OTC instruments, the per-type check passes; null gives false.
            if (instr == null)
                return false;

            // The names built here must equal the strings in _instDefsMap and the "OTC" entry, or
            // the intersection below cannot match them.
            var test = new List<string>();

            if (instr.IsOTC)
                test.Add(InstrumentTypes.OTC.ToString());

            if (instr.IsIGMTF)
                test.Add(InstrumentTypes.IGMTF.ToString());

            if (instr.IsEquity)
                test.Add(InstrumentTypes.Equity.ToString());

            if (instr.IsFuture)
                test.Add(InstrumentTypes.Future.ToString());

            if (instr.IsForex)
                test.Add(InstrumentTypes.FX.ToString());


            // Nothing is allowed until the first worker result fills the list, so every instrument
            // gives false before then. An instrument flagged both OTC and Equity passes this step
            // if either name is allowed.
            if (!_instrumentDefinitionList.Intersect(test).Any()) return false;

            var retVal = true;
            // Per-type narrowing applies to every OTC instrument, even one let through by another
            // kind. Example: with "OTC" allowed and _otcNameList {"Indices"}, an OTC instrument of
            // type "Shares" gives false, one of type "Indices" gives true, and one with no type
            // gives true.
            if (instr.IsOTC && _otcNameList.Count > 0)
            {
                //is checked? then is it specifically the type we're looking for?
                if (!string.IsNullOrEmpty(instr.InstrumentType))
                {
                    retVal = _otcNameList.Contains(instr.InstrumentType);
                }
            }

            return retVal;
        }

        public string GetActiveFilters()
        {
            var sb = new StringBuilder();

            foreach (var box in _checkBoxes)
            {
                // Each box gives a "Tag:State:" pair, for example "EQUITIES:True:FX:False:", with
                // a trailing colon.
                sb.Append(string.Format("{0}:{1}:", box.Tag, box.Checked));
            }

            return sb.ToString();
        }

        /// <summary>
        ///   Standard OnLoad, simply sets up what needs to be set up on load
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            // The event is subscribed before the first run, so types added meanwhile queue a
            // refresh.
            _searchService.NewInstrumentTypeAdded += OnNewInstrumentAdded;
            _backgroundWorker.RunWorkerAsync();

            // Registers AdvancedFilter as the predicate for the "Dictionary" client.
            _searchService.UpdateFilterForClient("Dictionary", AdvancedFilter);
            SetUpControls();

            DoTranslations();
        }

        private void InitGlobalConfig()
        {
            // With no entry assembly, the designer defaults are kept.
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly == null) return;

            if (!_userManager.IsBetInputUser) return;

            // The flag is needed because SetUpControls later sets every fixed box's Checked from
            // it.
            _betInputDefaults = true;
            equitiesCheckBox.Checked = false;
            fxCheckBox.Checked = false;
            CFDCheckBox.Checked = false;
            futuresCheckBox.Checked = false;
            bettingCheckBox.Checked = false;
            igmtfCheckBox.Checked = false;
        }

        /// <summary>
        /// Only boxes with a stored state change. Once handlers are wired, setting Checked raises
        /// CheckedChanged, which reruns AddRemoveDefs and SearchFilterChanged.
        /// </summary>
        private void UpdateUserInterface()
        {
            foreach (var box in _checkBoxes)
            {
                if (_checkBoxStatii.ContainsKey(box.Tag.ToString()))
                {
                    box.Checked = _checkBoxStatii[box.Tag.ToString()];

                    if (box.Tag.ToString().StartsWith("otc_", StringComparison.OrdinalIgnoreCase))
                    {
                        // The fixed boxes come before the OTC boxes in _checkBoxes, so the CFD and
                        // betting states are applied before this test reads them.
                        box.Enabled = CFDCheckBox.Checked || (bettingCheckBox.Visible && bettingCheckBox.Checked);
                    }
                }
            }
        }

        private void OnSearchFilterChanged(string type, bool filterState)
        {
            // Copied to a local, so a handler removed on another thread between the check and the
            // call cannot cause a call on null.
            var handler = SearchFilterChanged;

            if (handler != null)
            {
                handler(type, filterState);
            }
        }

        /// <summary>
        /// Per-type boxes start unticked, so a new type narrows nothing until the user ticks it.
        /// </summary>
        private CheckBox CreateCheckBox(string label)
        {
            //new it up
            var checkBox = new CheckBox
                               {
                                   BackColor = Color.Transparent,
                                   Checked = false,
                                   CheckState = CheckState.Unchecked,
                                   Text = label,
                                   Tag = string.Format("OTC_{0}", label),
                                   Size = new Size(200, 16),
                                   UseVisualStyleBackColor = false
                               };

            //chuck it in the dict as well (for posterity)
            if (!_otcNamesMap.ContainsKey(checkBox.Tag.ToString()))
            {
                // A repeated label keeps its first entry; tag and text match either way.
                _otcNamesMap.Add(checkBox.Tag.ToString(), checkBox.Text);
            }

            return checkBox;
        }

        private void SetUpUserInterfaceBasedOnAccountSettings(SearchResult result)
        {
            //now, add any otc's
            var oldOtcBoxes = panelOTC.Controls.OfType<CheckBox>().ToList();
            // Clear also removes pictureBackground, so after the first result panelOTC holds only
            // check boxes, which the CheckBox loops in AddRemoveDefs rely on.
            panelOTC.Controls.Clear();
            foreach (var oldBox in oldOtcBoxes)
            {
                // Old per-type boxes are unhooked, dropped and disposed, so each result rebuilds
                // them unticked; UpdateUserInterface then restores any stored states.
                oldBox.CheckedChanged -= OnCheckedChanged;
                _checkBoxes.Remove(oldBox);
                oldBox.Dispose();
            }

            // Betting follows the user flag; the other boxes follow what the service reports.
            bettingCheckBox.Visible = result.IsBetInputUser;
            futuresCheckBox.Visible = result.ContainsFutures;
            equitiesCheckBox.Visible = result.ContainsEquities;
            fxCheckBox.Visible = result.ContainsFX;
            CFDCheckBox.Visible = result.ContainsOTC;
            igmtfCheckBox.Visible = result.ContainsIGMTF;

            if (result.ContainsOTC && result.InstrumentTypes != null && result.InstrumentTypes.Count > 0)
            {
                OTCLabel.Visible = true;
                searchIcon.Visible = true;

                foreach (var metatype in result.InstrumentTypes)
                {
                    var checkBox = CreateCheckBox(metatype);
                    panelOTC.Controls.Add(checkBox);
                    _checkBoxes.Add(checkBox);
                }
            }

            //onchanged
            foreach (var checkBox in _checkBoxes)
            {
                // Removing before adding keeps one subscription on the fixed boxes, which pass
                // through here on every result.
                checkBox.CheckedChanged -= OnCheckedChanged;
                checkBox.CheckedChanged += OnCheckedChanged;
                // Replays each box's state into the lists; the fixed boxes come first, so "OTC" is
                // settled before the new per-type boxes are enabled or disabled.
                AddRemoveDefs((string)checkBox.Tag, checkBox.Checked);
            }
        }

        private void AddRemoveDefs(string checkBoxTag, bool Checked)
        {
            // Case-sensitive, so it catches CFD_OTC, BETTING_OTC and every "OTC_" per-type tag.
            if (checkBoxTag.Contains("OTC"))
            {
                // Example: ticking CFD while "OTC" is absent adds it and enables the per-type
                // boxes. Unticking CFD while betting is unticked finds no ticked OTC box, so "OTC"
                // is removed and the per-type boxes are disabled.
                if (Checked && !_instrumentDefinitionList.Contains("OTC") &&
                    (checkBoxTag != (string)bettingCheckBox.Tag || _userManager.IsBetInputUser))
                {
                    _instrumentDefinitionList.Add("OTC");
                    foreach (CheckBox otcBox in panelOTC.Controls)
                    {
                        otcBox.Enabled = true;
                    }
                }
                else
                {
                    //disable the OTC's (no point filtering by OTC if all OTC are filtered out)
                    var otcChecked = false;
                    // "OTC" stays in the definition list while any ticked top-level box has "OTC"
                    // in its tag, whether CFD or betting for a bet user.
                    foreach (CheckBox otherBox in flowLayoutPanelDMA.Controls)
                    {
                        if (otherBox.Tag.ToString().Contains("OTC") && otherBox.Checked &&
                            (otherBox != bettingCheckBox || _userManager.IsBetInputUser))
                        {
                            otcChecked = true;
                        }
                    }

                    if (!otcChecked)
                    {
                        _instrumentDefinitionList.Remove("OTC");
                        foreach (CheckBox otcBox in panelOTC.Controls)
                        {
                            otcBox.Enabled = false;
                        }
                    }
                }
            }

            // The case-insensitive prefix matches only per-type tags. CFD_OTC and BETTING_OTC fall
            // to the else branch and return there, since they have no _instDefsMap entry.
            if (checkBoxTag.StartsWith("otc_", StringComparison.OrdinalIgnoreCase))
            {
                if (_otcNamesMap.ContainsKey(checkBoxTag))
                {
                    if (Checked)
                    {
                        //scrap the tag
                        _otcNameList.Add(_otcNamesMap[checkBoxTag]);
                    }
                    else
                    {
                        // Removes one occurrence of the label.
                        _otcNameList.Remove(_otcNamesMap[checkBoxTag]);
                    }
                }
            }
            else
            {
                if (!_instDefsMap.ContainsKey(checkBoxTag))
                {
                    return;
                }

                var test = _instDefsMap[checkBoxTag];
                foreach (var instrumentDef in test)
                {
                    if (Checked)
                    {
                        if (!_instrumentDefinitionList.Contains(instrumentDef))
                        {
                            _instrumentDefinitionList.Add(instrumentDef);
                        }
                    }
                    else
                    {
                        _instrumentDefinitionList.Remove(instrumentDef);
                    }
                }
            }
        }

        /// <summary>
        ///   Set up translations
        /// </summary>
        private void DoTranslations()
        {
            equitiesCheckBox.Text = _translator.GetWord("DictionaryTypes_Equities");
            futuresCheckBox.Text = _translator.GetWord("DictionaryTypes_Futures");
            fxCheckBox.Text = _translator.GetWord("DictionaryTypes_FX");
            CFDCheckBox.Text = _translator.GetWord("DictionaryTypes_CFD");
            // The ETP box keeps its designer text.
            bettingCheckBox.Text = _translator.GetWord("DictionaryTypes_Betting");
        }

        private void OnNewInstrumentAdded(object sender, EventArgs e)
        {
            // A second RunWorkerAsync while the worker is busy would throw, so a busy worker only
            // records the request.
            lock (_backgroundWorker)
            {
                if (_backgroundWorker.IsBusy)
                {
                    _refreshPending = true;
                    return;
                }
                _backgroundWorker.RunWorkerAsync();
            }
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            // Every box shares this handler; the sender's tag decides what changes.
            var checkBox = sender as CheckBox;
            if (checkBox == null) return;

            // The lists are updated before the event is raised, so a subscriber that re-filters
            // sees the new state.
            AddRemoveDefs(checkBox.Tag.ToString(), checkBox.Checked);

            var val = checkBox.Tag.ToString();
            _checkBoxStatii[val] = checkBox.Checked;
            OnSearchFilterChanged(val, checkBox.Checked);
        }

        private void LocalDispose()
        {
            // The default constructor passes the shared SearchService.Instance, whose handler list
            // would otherwise keep referring to this control.
            if (_searchService != null)
            {
                _searchService.NewInstrumentTypeAdded -= OnNewInstrumentAdded;
            }

            foreach (var checkBox in _checkBoxes)
            {
                checkBox.CheckedChanged -= OnCheckedChanged;
            }

            if (_backgroundWorker != null)
            {
                _backgroundWorker.DoWork -= DoWork;
                _backgroundWorker.RunWorkerCompleted -= RunWorkerCompleted;
                // The handlers are detached before Dispose, so a later completion does not reach
                // this control.
                _backgroundWorker.Dispose();
            }
        }

        #region Dispose Methods

        /// <summary>
        ///   Catch all for disposing
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // LocalDispose runs whenever disposing, whether or not the designer container exists.
            if (disposing)
            {
                LocalDispose();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
