/*
 * Hosts the dictionary browser: a left pane of exchange tabs holding hierarchy trees, and a right
 * pane that shows instrument rows for the current selection. Tabs come from two sources.
 * Controller events build L2TreeControl tabs from SymbolEntry data, while REST hierarchy replies
 * build plain TreeView tabs that load each level on expand and fill a per-exchange
 * RESTGridHostControl from projection replies. Replies and service events arrive off the UI thread
 * and are re-posted with BeginInvoke before they touch controls. _latestRequest ties a branch
 * selection to its projection reply, so stale replies are dropped and instrument updates
 * re-request only the visible branch. SetController must run before the control loads, since
 * OnLoad subscribes to the controller and starts the REST requests.
 */
using CALRIRIX.Business;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Dictionary.Interfaces;
using CALRIRIX.Business.Dictionary.Interfaces.Controllers;
using CALRIRIX.Business.Dictionary.Interfaces.Views;
using CALRIRIX.Business.InstrumentDefinition;
using CALRIRIX.Business.Permissions;
using CALRIRIX.Business.Rest.GetHierarchy;
using CALRIRIX.Business.Rest.GetHierarchy.Interface;
using CALRIRIX.Business.Rest.GetHierarchyProjection;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.Protobuf.Models;
using CALRIRIX.DictionaryViewer.Properties;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CALRIRIX.DictionaryViewer.Views
{
    // NOTE: We cannot use System.Windows.Forms.FlowLayout as it will not create the Grid view nicely anchored and will
    //       cause unpredictable differences between machine screen sizes

    /// <summary>
    /// Primary User Control for the Dictionary Viewer Plugin
    /// </summary>
    public sealed class BrowseView : UserControl, IBrowseView
    {
        #region Private Fields

        // REST implementation
        private RESTUtils _restUtils = new RESTUtils();
        Queue<SymbolEntry> expiredSymbols = new Queue<SymbolEntry>();
        /// <summary>
        /// Display name that must appear among the permissioned exchanges, compared ignoring case
        /// in CheckPermissionExists, before the ETD tab and its grid are created.
        /// </summary>
        private readonly string MTF_PermissionKey = "IG MTF";
        /// <summary>
        /// Compared ignoring case against each top-level key of the REST hierarchy reply.
        /// </summary>
        private readonly string ETD_TabKey = "ETDs";                        // NOTE: this is the hardcoded name in the data provider .. the other tab names can change!!
        /// <summary>
        /// Sent as the limit with every projection request, both from branch selection and from the
        /// instrument update handlers.
        /// </summary>
        private readonly int GET_HierarchyProjection_Limit = 1000;          // NOTE: this is the number of rows returned in projections
        /// <summary>
        /// A dictionary of REST TreeView controls, with each key being the exchange
        /// </summary>
        private Dictionary<string, TreeView> _restTreeViewsDictionary = new Dictionary<string, TreeView>();
        /// <summary>
        /// A dictionary of REST grid host controls, with each key being the exchange
        /// </summary>
        private Dictionary<string, RESTGridHostControl> _restGridHostDictionary = new Dictionary<string, RESTGridHostControl>();
        /// <summary>
        /// Holds exchange#path of the branch whose projection was last requested.
        /// PopulateGridFromProjection drops replies for any other path, and the update handlers
        /// re-request it when an update's path agrees with it. Selecting a leaf empties it, so
        /// pending branch replies are ignored.
        /// </summary>
        private string _latestRequest = string.Empty;

        /// <summary>
        /// Raised first in LocalDispose; the controller-event handlers and their queued UI work
        /// check it and return, so they do not act on a control being torn down.
        /// </summary>
        private bool _disposing;

        /// <summary>
        /// Primary Context Menu
        /// </summary>
        private IDictionaryMenu _menu;

        /// <summary>
        /// Name of the selected exchange tab
        /// </summary>
        private string _selectedTabName;

        private readonly ILogger _logger;
        /// <summary>
        /// Set through SetController. OnLoad, the node and tab selection handlers and the bulk
        /// update handler all dereference it.
        /// </summary>
        private IBrowseController _controller;
        /// <summary>
        /// Keys of controller-built tabs, kept through AddSorted; a key's position here is the
        /// index its tab is inserted at.
        /// </summary>
        private readonly TabList _tabOrder;
        private IUserManager _userManager;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Panel1 holds the hierarchy tabs; Panel2 holds detailsControl with every REST grid host
        /// docked over it, and z-order decides which one shows.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer;
        private CALRIRIX.CommonControls.TabControl tabControlTree;
        private CALRIRIX.CommonControls.PanelWithBorder hierarchyPanel;
        private CALRIRIX.CommonControls.SectionControl hierarchyTitle;
        private CALRIRIX.CommonControls.SectionControl detailsTitle;
        private DetailsControl detailsControl;
        private System.Windows.Forms.TableLayoutPanel hierarchyLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel detailsLayoutPanel;

        #endregion

        #region Life Cycle

        /// <summary>
        /// Constructor that initializes the logger and hierarchy panel
        /// </summary>
        /// <param name="logger"></param>
        internal BrowseView(ILogger logger, IUserManager userManager)
        {
            // Builds the layout and wires Load and the tab control's SelectionChanged before the
            // injected services are stored.
            InitializeComponent();
            _logger = logger;
            _tabOrder = new TabList();
            _userManager = userManager;
        }

        /// <summary>
        /// Public parameterless constructor for Runtime Initialization
        /// </summary>
        public BrowseView()
            : this(new Logger(typeof(BrowseView)), UserManager.Instance)
        {
        }

        #endregion

        /// <summary>
        /// Stores the controller only; its events are subscribed in OnLoad, so this has to be
        /// called before the control is loaded.
        /// </summary>
        public void SetController(IBrowseController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// Applies a controller bulk update to the matching exchange tab. Only tabs whose control
        /// is an L2TreeControl are updated; REST TreeView tabs and unknown exchanges are ignored.
        /// </summary>
        private void OnSymbolEntryBulkUpdateEvent(object sender, SymbolEntryUpdateEventArgs e)
        {
            if (_disposing)
                return;

            // Tabs are found by name, so e.Exchange must equal the Path the exchange tab was
            // created with; null means no such tab.
            var tab = tabControlTree.Tabs[e.Exchange];

            if (tab == null) return;

            var tc = tab.Control as L2TreeControl;

            if (tc != null)
                if (!_disposing)
                {
                    // The tree is updated on the UI thread. BeginInvoke does not wait for it. The rebuild
                    // raises no selection, so the tab keeps its rebuilt node (none when its branch went),
                    // loaded again now when the tab is shown, otherwise when it is selected.
                    MethodInvoker method = delegate
                    {
                        tc.ActionNodeUpdate(e.Update);
                        // Writes the rebuilt tree's current selection back into the model, or null
                        // when nothing is selected or the node's Tag is not a SymbolEntry, so the
                        // model follows the rebuilt tree rather than a node that may have gone.
                        _controller.Model.SetSelectedNode(e.Exchange, tc.SelectedNode?.Tag as SymbolEntry);
                        if (tabControlTree.SelectedTab == tab)
                            _controller.SetSelectedExchange(e.Exchange);
                    };
                    this.BeginInvoke(method, null);
                }
        }
        /// <summary>
        /// Removes expired instruments from one tab. The tab is chosen from the first update only:
        /// its ParentRoot when set, otherwise its Path, and the whole batch goes to that tab. A
        /// first entry with an empty ParentRoot and Path "X" sends every update to tab "X". An
        /// empty batch or unknown key does nothing.
        /// </summary>
        private void _controller_InstrumentsExpiredEvent(object sender, SymbolEntryMassUpdateEventArgs e)
        {
            if(e.Updates.Count>0)
            {
                var entry = e.Updates[0];
                var key = string.IsNullOrEmpty(entry.ParentRoot) ? entry.Path : entry.ParentRoot;
                var tab = tabControlTree.Tabs[key];
                if (tab != null)
                {
                    var tc = tab.Control as L2TreeControl;
                    tc.DeleteNodes(e.Updates);
                }
            }
        }

        /// <summary>
        /// Decides whether a newly reported exchange gets a tab. Entries without Children are
        /// skipped. Betting or Bets, in any case, go through only for bet input users, and OTC
        /// never does. Everything else goes to InitializeHierarchyTree on the UI thread.
        /// </summary>
        private void OnExchangeAddedEvent(object sender, SymbolEntryUpdateEventArgs e)
        {
            var exchange = e.Update;
            
            if (exchange == null || exchange.Children == null)
                return;

            _logger.Debug("HierarchyMessage BrowseModel::OnExchangeAddedEvent - {0}", !string.IsNullOrEmpty(exchange.DisplayName) ? exchange.DisplayName : "No Name");

            // Only For BET Users do we allow the Betting tab to be displayed.
            if (!_userManager.IsBetInputUser && (exchange.DisplayName.Equals("Betting", StringComparison.CurrentCultureIgnoreCase) || exchange.DisplayName.Equals("Bets", StringComparison.CurrentCultureIgnoreCase)))
            {
                _logger.Debug("HierarchyMessage BrowseModel::OnExchangeAddedEvent - NOT BET INPUT - Don't Add Betting Tab");
            }
            // Things like OTC seem to be hybrid exchanges which we don't want to show or cannot show in this plugin (date format?)
            else if (exchange.DisplayName.Equals("OTC", StringComparison.CurrentCultureIgnoreCase))
            {
                _logger.Debug("HierarchyMessage BrowseModel::OnExchangeAddedEvent - Don't Add OTC Tab");
            }
            else
            {
                // The handler can be called off the UI thread; tab creation touches controls, so
                // it is posted to the UI thread and runs after this handler returns.
                if (InvokeRequired)
                {
                    MethodInvoker method = delegate { InitializeHierarchyTree(exchange); };
                    BeginInvoke(method, null);
                }
                else
                {
                    InitializeHierarchyTree(exchange);
                }
            }
        }

        /// <summary>
        /// Adds an L2TreeControl tab for an exchange unless a tab with its Path already exists. The
        /// tab is placed by its position in _tabOrder, a matching grid is registered in
        /// detailsControl, and node selection is hooked.
        /// </summary>
        private void InitializeHierarchyTree(SymbolEntry item)
        {
            if (_disposing)
            {
                return;
            }

            // The existence check and the add run under one lock on tabControlTree, so both happen
            // as one step for any other code that takes the same lock.
            lock (tabControlTree)
            {
                var key = item.Path;
                var tab = tabControlTree.Tabs[key];

                if (tab == null)
                {
                    // A key is recorded once; a second report of the same exchange finds it
                    // already there.
                    if (!_tabOrder.Contains(key))
                    {
                        _tabOrder.AddSorted(key);
                    }

                    // In the selection rule below, && binds before ||: the tab is selected when no
                    // tab name is remembered and its index is 0 or lower, or when its key equals
                    // _selectedTabName. With _selectedTabName empty and newIndex 0 it is selected;
                    // with _selectedTabName "B", only key "B" is, whatever its index.
                    var newIndex = _tabOrder.IndexOf(key);

                    // select the first tab
                    var selectTab = String.IsNullOrEmpty(_selectedTabName) && newIndex <= 0 ||
                                    key.Equals(_selectedTabName);

                    /* Exchange symbol does not necessarily contain Children at initiation */
                    if (item.Children != null)
                    {
                        // Only entries with Children get a tree. Without them only the key is
                        // recorded in _tabOrder, and a later report with Children can still add
                        // the tab because the name is still free.
                        var newTreeControl = new L2TreeControl(item, item.Path, this);
                        newTreeControl.Font = tabControlTree.Font;

                        // A failure while adding the tab, its grid or the default load is logged
                        // and not rethrown.
                        try
                        {
                            tabControlTree.Tabs.Add(item.Path, newTreeControl, selectTab, newIndex);
                            tabControlTree.DoTabStuff();
                            // detailsControl keeps a grid under the same key, made active when the
                            // tab is selected, and only the selected tab triggers the default
                            // instrument load.
                            detailsControl.AddGridControl(item.Path, selectTab);
                            if (selectTab)
                            {
                                detailsControl.LoadDefaultInstruments();
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("Error adding new exchange tab ", ex);
                        }

                        // Unhooked in LocalDispose, which finds each tree through the tab list.
                        newTreeControl.AfterSelect += OnSelectedNodeChanged;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the Context Menu
        /// </summary>
        public IDictionaryMenu Menu
        {
            get
            {
                return _menu;
            }
            // Assigning the same instance does nothing. A different one has the old menu's handler
            // removed first, so a menu is not hooked twice, and the new menu's font size is
            // applied at once.
            set
            {
                // Only hook a new one for non null changes < delete them all when we are disposed
                if (_menu != value)
                {
                    if (_menu != null)
                    {
                        _menu.FontSizeChanged -= OnMenuOnFontSizeChanged;
                    }

                    _menu = value;
                    _menu.FontSizeChanged += OnMenuOnFontSizeChanged;
                    OnMenuOnFontSizeChanged(null,EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Forwards a controller tree's selection; the node's Tag is passed as a SymbolEntry, or as
        /// null when it holds anything else. REST trees do not use this handler.
        /// </summary>
        private void OnSelectedNodeChanged(object sender, TreeViewEventArgs e)
        {
            _controller.SetSelectedNode(e.Node.Tag as SymbolEntry);
        }

        /// <summary>
        /// Tab names double as keys. A REST tab has a grid host, which is brought in front of
        /// detailsControl. For any other tab, all hosts are sent back so detailsControl shows, and
        /// only then is the controller told of the new exchange.
        /// </summary>
        private void OnSelectedExchangeChanged(object sender, CALRIRIX.CommonControls.SelectionChangedEventArgs e)
        {
            string key = tabControlTree.Tabs[e.NewIndex].Name;
            RESTGridHostControl grid = null;

            if (_restGridHostDictionary.TryGetValue(key, out grid))
            {
                grid.BringToFront();
            }
            else
            {
                foreach (var kvp in _restGridHostDictionary)
                {
                    kvp.Value.SendToBack();
                }
                _controller.SetSelectedExchange(key);
            }
        }

        /// <summary>
        /// Reads Menu, so it runs only once a menu is set; the Menu setter calls it right after
        /// hooking.
        /// </summary>
        private void OnMenuOnFontSizeChanged(object sender, EventArgs e)
        {
            SetFontSize(Menu.FontSize);
        }

        #region View Initialization

        /// <summary>
        /// Handlers are attached before OnViewLoad so anything the controller raises during that
        /// call reaches this view. REST tab creation starts afterwards, and Menu must already be
        /// set for the Opening hook.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            if (_controller.Model != null)
            {
                _controller.Model.ModelUpdatedEvent += OnModelUpdatedEvent;
            }
            _controller.ExchangeAddedEvent += OnExchangeAddedEvent;
            _controller.SymbolEntryBulkUpdateEvent += OnSymbolEntryBulkUpdateEvent;
            _controller.InstrumentsExpiredEvent += _controller_InstrumentsExpiredEvent;
            _controller.OnViewLoad();

            // Instantiate REST controls and trees
            CreateRESTControls();

            Menu.Opening += OnContextMenuOpening;
        }

        #endregion
        #region REST Methods

        /// <summary>
        /// Requests the top of the hierarchy with an empty path; the reply's top-level keys become
        /// REST tabs in CreateRESTControlsCallback.
        /// </summary>
        private void CreateRESTControls()
        {
            IRestHierarchy restRequest = DMARestHierarchy.Instance.FactoryMethod();

            restRequest.GetHierarchy("", 1, _userManager.IsBetInputUser, CreateRESTControlsCallback);
        }

        /// <summary>
        /// Reposts itself onto the UI thread, then turns each top-level key of the reply into a
        /// REST tab with its grid host, the ETD key only when the MTF permission exists. A missing
        /// or empty tree leaves the view without REST tabs and without instrument update handlers.
        /// </summary>
        private void CreateRESTControlsCallback(HierarchyResponse response)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker method = delegate { CreateRESTControlsCallback(response); };
                this.BeginInvoke(method);
                return;
            }

            HierarchyTree hierarchyTree = response.Tree;

            if (hierarchyTree == null) return;
            if (hierarchyTree.Tree == null) return;
            if (hierarchyTree.Tree.Fields == null) return;
            if (hierarchyTree.Tree.Fields.Count == 0) return;

            // AddRESTTab and CreateRESTGridForExchange both skip keys they already hold, so a
            // repeated key adds nothing new.
            foreach (string key in hierarchyTree.Tree.Fields.Keys)
            {
                // NOTE: ETD is hardcoded in the provider as name of this tab - other tabs names are dynamic and can change
                if (string.Compare(key, ETD_TabKey, true) == 0)
                {
                    // ETD tab has additional permission entitlement check
                    if (CheckPermissionExists(MTF_PermissionKey))
                    {
                        AddRESTTab(key);
                        CreateRESTGridForExchange(key);
                    }
                }
                else
                {
                    AddRESTTab(key);
                    CreateRESTGridForExchange(key);
                }
            }
            // Instrument update handlers are attached only once a usable reply has arrived;
            // LocalDispose detaches them when any REST tree exists.
            InstrumentDefinitionService.Instance.InstrumentUpdateEventAdded += Instance_InstrumentUpdateEventAdded;
            InstrumentDefinitionService.Instance.InstrumentUpdateEventRemoved += Instance_InstrumentUpdateEventRemoved;
            InstrumentDefinitionService.Instance.InstrumentUpdateEventModified += Instance_InstrumentUpdateEventModified;
        }

        /// <summary>
        /// True when any permissioned exchange has a display name equal to the given text ignoring
        /// case, so "ig mtf" matches "IG MTF". Entries with a null value or name are skipped.
        /// </summary>
        private bool CheckPermissionExists(string permission)
        {
            ExchangeDefinitionCollection permissionedExchanges = ExchangeDefinitionService.Instance(false).GetPermissionedExchanges();

            return permissionedExchanges.Any(p => p.Value != null && p.Value.DisplayName != null && string.Compare(p.Value.DisplayName, permission, true) == 0);
        }

        /// <summary>
        /// Handles a changed instrument. The trees get the removal handling and then the addition
        /// handling, and the grid is re-requested when either the old or the new path agrees with
        /// the visible branch.
        /// </summary>
        private void Instance_InstrumentUpdateEventModified(object sender, InstrumentUpdate e)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker method = delegate { Instance_InstrumentUpdateEventModified(sender, e); };
                this.BeginInvoke(method);
                return;
            }

            // Any exception in this handler is caught and ends it, so a failed update does not
            // reach the service raising the event.
            try
            {
                RESTUtils.HandleInstrumentUpdateEventRemoved(e, _restTreeViewsDictionary);
                RESTUtils.HandleInstrumentUpdateEventAdded(e, _restTreeViewsDictionary);

                // Grid requires refresh on Modified event only if it's visible in the grid
                var currentGridPath = RESTUtils.SplitStringWithString(_latestRequest, "#");
                // Paths are split on '#' so they can be compared level by level with the visible
                // branch.
                var oldUpdatePath = RESTUtils.SplitStringWithString(e.OldHierarchyPath, "#");
                var newUpdatePath = RESTUtils.SplitStringWithString(e.HierarchyPath, "#");

                // NOTE: the old path may change in multiple places - as a result this may not always be the first item. Therefore to be safe, we will check every item in the old path, to see if it correlates to the current grid. If any levels match, we will refresh the grid on modified.

                // NOTE: we have to do a for loop as the number of dictionaries in the old path is not fixed.
                if (ComparePath(currentGridPath, oldUpdatePath) || ComparePath(currentGridPath, newUpdatePath))
                {
                    // The reply runs through PopulateGridFromProjection, which drops it if another
                    // branch was selected in the meantime.
                    IRestHierarchyProjection restRequest = DMARestHierarchyProjection.Instance.FactoryMethod();
                    restRequest.GetHierarchy(_latestRequest, GET_HierarchyProjection_Limit, PopulateGridFromProjection);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Compares only the levels both lists have: true when every shared level is equal, false
        /// at the first difference. ["ETDs","Futures"] against ["ETDs","Futures","Z"] is true, with
        /// two levels checked; against ["ETDs","Options"] it is false at index 1. If either list is
        /// empty, no level is checked and the result is true.
        /// </summary>
        private static bool ComparePath(List<string> currentGridPath, List<string> oldUpdatePath)
        {
            bool sameGridPath = true;
            for (int i = 0; i < Math.Min(currentGridPath.Count, oldUpdatePath.Count); i++)
            {
                if (currentGridPath[i] != oldUpdatePath[i])
                {
                    sameGridPath = false;
                    break;
                }
            }

            return sameGridPath;
        }

        /// <summary>
        /// A removal can only affect the visible branch through the instrument's old path, so only
        /// that path is compared.
        /// </summary>
        private void Instance_InstrumentUpdateEventRemoved(object sender, InstrumentUpdate e)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker method = delegate { Instance_InstrumentUpdateEventRemoved(sender, e); };
                this.BeginInvoke(method);
                return;
            }

            try
            {
                RESTUtils.HandleInstrumentUpdateEventRemoved(e, _restTreeViewsDictionary);

                // Grid requires refresh on Remove event only if it's visible in the grid
                var currentGridPath = RESTUtils.SplitStringWithString(_latestRequest, "#");
                var oldUpdatePath = RESTUtils.SplitStringWithString(e.OldHierarchyPath, "#");
                if (ComparePath(currentGridPath, oldUpdatePath))
                {
                    IRestHierarchyProjection restRequest = DMARestHierarchyProjection.Instance.FactoryMethod();
                    restRequest.GetHierarchy(_latestRequest, GET_HierarchyProjection_Limit, PopulateGridFromProjection);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// An addition is checked against the new path only.
        /// </summary>
        private void Instance_InstrumentUpdateEventAdded(object sender, InstrumentUpdate e)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker method = delegate { Instance_InstrumentUpdateEventAdded(sender, e); };
                this.BeginInvoke(method);
                return;
            }

            try
            {
                RESTUtils.HandleInstrumentUpdateEventAdded(e, _restTreeViewsDictionary);

                // Grid requires refresh on Add event only if it's visible in the grid
                var currentGridPath = RESTUtils.SplitStringWithString(_latestRequest, "#");
                var newUpdatePath = RESTUtils.SplitStringWithString(e.HierarchyPath, "#");
                if (ComparePath(currentGridPath, newUpdatePath))
                {
                    IRestHierarchyProjection restRequest = DMARestHierarchyProjection.Instance.FactoryMethod();
                    restRequest.GetHierarchy(_latestRequest, GET_HierarchyProjection_Limit, PopulateGridFromProjection);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates the grid host for one exchange, at most one per key. It is docked to fill Panel2
        /// behind detailsControl until its tab is selected.
        /// </summary>
        private void CreateRESTGridForExchange(string exchange)
        {
            // Added additional logic which would prevent adding of another Grid holder when the same exchange is used
            if (_restGridHostDictionary.ContainsKey(exchange)) return;

            var newRestGridHostControl = new RESTGridHostControl(this);
            _restGridHostDictionary.Add(exchange, newRestGridHostControl);

            newRestGridHostControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            newRestGridHostControl.AutoSize = true;
            newRestGridHostControl.BackColor = Color.Silver;
            newRestGridHostControl.BackgroundImageLayout = ImageLayout.None;
            newRestGridHostControl.BorderColor = Color.Gray;
            newRestGridHostControl.BordersToPaint = CommonControls.PanelWithBorder.EBorders.None;
            newRestGridHostControl.BorderThickness = 1;
            newRestGridHostControl.Dock = DockStyle.Fill;
            newRestGridHostControl.ForeColor = Color.LightGray;
            newRestGridHostControl.GradientBackground = false;
            newRestGridHostControl.Location = new Point(0, 20);
            newRestGridHostControl.Name = "_restGridHostControl";
            newRestGridHostControl.TabIndex = 50;

            // New hosts start at the back; OnSelectedExchangeChanged raises one when its REST tab
            // is chosen.
            newRestGridHostControl.SendToBack();
            splitContainer.Panel2.Controls.Add(newRestGridHostControl);
        }

        /// <summary>
        /// Creates the REST tree tab for one exchange, once per key, and requests its first level.
        /// </summary>
        private void AddRESTTab(string exchange)
        {
            // NOTE: need to prevent adding of the tab disabled - due to various circumstances this method is called multiple times

            if (_restTreeViewsDictionary.ContainsKey(exchange)) return;

            var restTree = new TreeView();

            _restTreeViewsDictionary.Add(exchange, restTree);
            // Tag carries the exchange name for the expand and select handlers. It is set before
            // InitETD because that method builds the control Name from it.
            restTree.Tag = exchange;

            InitETD(restTree);

            // Add to the control
            tabControlTree.Tabs.Add(exchange, restTree, false, -1);
            tabControlTree.DoTabStuff();

            // The tab is added unselected. Its content then comes from this root request, answered
            // in PopulateETDRoot with the exchange name as the reply path.
            IRestHierarchy restRequest = DMARestHierarchy.Instance.FactoryMethod();
            restRequest.GetHierarchy(exchange, 1, _userManager.IsBetInputUser, PopulateETDRoot);
        }

        /// <summary>
        /// Fills a REST tree's first level. The reply field named by the path, which is the
        /// exchange, holds one entry per top-level node; each gets its key as Text and Name and is
        /// filled below by IterateTree.
        /// </summary>
        private void PopulateETDRoot(HierarchyResponse response)
        {
            HierarchyTree hierarchyTree = response.Tree;
            string path = response.Path;

            // Validation happens before marshalling to the UI thread. A reply with no fields for
            // the requested exchange is dropped; so is one for an exchange without a grid host,
            // checked on the UI thread, where the host is added after the request is sent.
            if (hierarchyTree == null) return;
            if (hierarchyTree.Tree == null) return;
            if (hierarchyTree.Tree.Fields == null) return;
            if (string.IsNullOrEmpty(path)) return;
            if (!hierarchyTree.Tree.Fields.ContainsKey(path)) return; // Problem with the server maybe
            if (hierarchyTree.Tree.Fields[path].StructValue == null) return;
            if (hierarchyTree.Tree.Fields[path].StructValue.Fields == null) return;

            if (this.InvokeRequired)
            {
                MethodInvoker method = delegate { PopulateETDRoot(response); };
                this.BeginInvoke(method);
                return;
            }

            if (!_restGridHostDictionary.ContainsKey(path)) return;

            // BeginUpdate holds repainting while nodes are added. EndUpdate sits in finally so the
            // tree repaints even when a node fails, and nodes added before the failure stay.
            _restTreeViewsDictionary[path].BeginUpdate();
            
            try
            {
                /* Iteratively add the levels to the treeview root,  with special logic to handle the last path element*/                
                foreach (KeyValuePair<string, Google.Protobuf.WellKnownTypes.Value> structValue in hierarchyTree.Tree.Fields[path].StructValue.Fields)
                {
                    string keyText = structValue.Key;
                    var treeNode = new TreeNode(keyText);

                    treeNode.Name = keyText;
                    RESTUtils.IterateTree(structValue.Value.StructValue, treeNode, 0);

                    _restTreeViewsDictionary[path].Nodes.Add(treeNode);
                }
            }
            catch { }
            finally
            {
                _restTreeViewsDictionary[path].EndUpdate();
            }
        }

        /// <summary>
        /// Loads a level on first expand. A first child reading "Loading..." marks an unloaded
        /// level; any other first child means the level is already filled, so no request is sent.
        /// The request path is the exchange, then '#', then the node path converted from the tree's
        /// separator.
        /// </summary>
        private void RestTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            var restTree = sender as TreeView;
            var exchange = restTree.Tag as string;                        

            if (e.Node.FirstNode.Text == "Loading...")
            {
                string path = e.Node.FullPath;

                // NOTE: we cannot use the same delimiter as windows as this is used to delimit children in the hierarchical content - as a result we need to provide a delimiter as defined in the sequence provider
                path = _restUtils.ConvertToAPIPath(path, restTree.PathSeparator);

                IRestHierarchy restRequest = DMARestHierarchy.Instance.FactoryMethod();
                restRequest.GetHierarchy(exchange + "#" + path, 1, _userManager.IsBetInputUser, PopulateRESTTreeLevel);
            }
        }

        /// <summary>
        /// Marshals to the UI thread, then finds the target tree from the reply's own path.
        /// </summary>
        private void PopulateRESTTreeLevel(HierarchyResponse response)
        {
            // NOTE: we get the path from the response rather than tree obj because we need to find the original tree on which the call was made, and
            //       due to the async, the expansion of the tree will have moved on by the time the call gets back.

            // NOTE: this way we ensure our branches stay intact

            if (this.InvokeRequired)
            {
                MethodInvoker method = delegate { PopulateRESTTreeLevel(response); };
                this.BeginInvoke(method);
                return;
            }

            // The reply path is split on '#': the first segment picks the tree and the rest are
            // the levels to fill, so "A#B#C" gives tree "A" and levels B and C.
            string[] parts = response.Path.Split('#');

            var partsList = new List<string>(parts);

            // Remove the first element from the list which designates the exchange (all other children are primary levels).
            string exchange = partsList[0];
            partsList.RemoveAt(0);

            TreeView restTree;
            // A reply for an exchange without a tree is dropped.
            if (!_restTreeViewsDictionary.TryGetValue(exchange, out restTree)) return;

            RESTUtils.PopulateTreeViewFromHierarchyResponse(response.Tree, restTree, partsList, exchange);
        }

        /// <summary>
        /// Applies the REST tree look, hooks lazy expansion and selection, and gives the tree its
        /// folder and leaf images.
        /// </summary>
        private void InitETD(TreeView restTree)
        {
            restTree.Font = new Font("Arial", 8.25f);
            restTree.BackColor = Color.Black;
            restTree.BorderStyle = BorderStyle.None;
            restTree.Dock = DockStyle.Fill;
            restTree.ForeColor = Color.White;
            restTree.HideSelection = false;
            restTree.LineColor = Color.LightGray;
            restTree.Location = new Point(0, 0);
            restTree.Name = "restTreeView" + restTree.Tag?.ToString();
            restTree.ShowLines = false;
            restTree.TabIndex = 0;
            restTree.Scrollable = true;
            restTree.ShowNodeToolTips = true;
            restTree.ImeMode = ImeMode.Off;
            restTree.DrawMode = TreeViewDrawMode.Normal;

            // This replaces the Arial font set above, so a new tree matches the tab control's
            // current font size.
            restTree.Font = tabControlTree.Font;

            restTree.BeforeExpand += RestTree_BeforeExpand;
            restTree.AfterSelect += RestTree_AfterSelect;

            restTree.ImageList = new ImageList();
            restTree.ImageList.Images.Add(Resources.Closed_Folder_yellow);
            restTree.ImageList.Images.Add(Resources.Open_Folder_yellow);
            restTree.ImageList.Images.Add(Resources.Leaf);
            restTree.ImageList.Images.Add(Resources.LeafActive);
            // Index 0 (closed folder) is the default image and 1 (open folder) the selected one;
            // the leaf images sit at 2 and 3.
            restTree.ImageIndex = 0;
            restTree.SelectedImageIndex = 1;
            // All REST trees share the context menu; the cast yields null if Menu is not a
            // ContextMenuStrip.
            restTree.ContextMenuStrip = Menu as ContextMenuStrip;
        }

        /// <summary>
        /// A selected node whose Tag is a non-empty string is a leaf carrying its symbol and is
        /// looked up directly. Any other node is a branch, and its whole projection is requested
        /// for the grid.
        /// </summary>
        private void RestTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            var restTree = sender as TreeView;
            var exchange = restTree.Tag as string;

            string symbol = restTree.SelectedNode.Tag as string;

            if (!string.IsNullOrEmpty(symbol))
            {
                // Leaf - run project query
                GetInstrumentForLeafNode(symbol, restTree, exchange);
            }
            else
            {
                string path = e.Node.FullPath;
                path = _restUtils.ConvertToAPIPath(path, restTree.PathSeparator);
 
                IRestHierarchyProjection restRequest = DMARestHierarchyProjection.Instance.FactoryMethod();
                // _latestRequest is set before the request goes out, so the reply's Path matches
                // it. A later selection overwrites it, and this reply is then dropped.
                _latestRequest = exchange + "#" + path;
                restRequest.GetHierarchy(_latestRequest, GET_HierarchyProjection_Limit, PopulateGridFromProjection);
            }
        }

        /// <summary>
        /// Emptying _latestRequest makes any pending branch reply fail the match in
        /// PopulateGridFromProjection, so it cannot overwrite the leaf row.
        /// </summary>
        private void GetInstrumentForLeafNode(string symbol, TreeView treeView, string exchange)
        {
            // IMPORTANT: We are not going to add a loading screen for the details grid
            _latestRequest = string.Empty;
            GetInstrumentForTreePath(symbol, exchange, treeView.SelectedNode.FullPath, PopulateGridWithLeafNode);
        }

        /// <summary>
        /// Looks up the definition on a thread-pool task and hands the result, with symbol,
        /// exchange and path, to the callback on that task's thread, so callers must marshal to the
        /// UI thread themselves. A null callback means no lookup.
        /// </summary>
        private void GetInstrumentForTreePath(string symbol, string exchange, string path, System.Action<InstrumentForPathResponse> getInstrumentCallback)
        {
            if (getInstrumentCallback == null)
                return;

            Task.Run(() =>
            {
                InstrumentDefinitionService.Instance.GetInstrument(symbol, out var def);

                InstrumentForPathResponse ipr = new InstrumentForPathResponse(symbol, exchange, path, def);

                getInstrumentCallback.Invoke(ipr);
            });
        }

        /// <summary>
        /// Shows one row for a selected leaf. The name comes from the tree's selected node at the
        /// time the reply is handled. Exchange, currency and ISIN are filled only when a definition
        /// was found, and the other columns stay empty.
        /// </summary>
        private void PopulateGridWithLeafNode(InstrumentForPathResponse response)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker method = delegate { PopulateGridWithLeafNode(response); };
                this.BeginInvoke(method);
                return;
            }

            RESTGridHostControl restGridHostControl;

            // The exchange picks both the grid host and the tree; without either, the result is
            // dropped.
            if (!_restGridHostDictionary.TryGetValue(response.Exchange, out restGridHostControl)) return;

            TreeView tv;
            if (!_restTreeViewsDictionary.TryGetValue(response.Exchange, out tv)) return;


            var item = new ETDsRowObject(response.Symbol, tv.SelectedNode.Text, string.Empty, string.Empty, string.Empty, string.Empty);

            if (response.Def != null)
            {
                item.Exchange = response.Def.Exchange?.ExchangeID;
                item.Currency = response.Def.BaseCurrency;
                item.ISIN = response.Def.DisplayIsin;
            }

            restGridHostControl.PopulateRows(new List<ETDsRowObject> { item });
        }

        /// <summary>
        /// Reformats an expiry from yyyy-MM-dd to dd-MMM-yyyy, taking the month abbreviation from
        /// the current culture since ToString is given no culture. Null, empty or differently
        /// shaped input yields an empty string.
        /// </summary>
        private string ParseDate(string inputDate)
        {
            var result = string.Empty;

            if (!string.IsNullOrEmpty(inputDate))
            {
                DateTime dateTime;
                if (DateTime.TryParseExact(inputDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                {
                    result = dateTime.ToString("dd-MMM-yyyy");
                }
            }
            return result;
        }

        /// <summary>
        /// Fills a REST grid from a projection reply. Invalid replies are dropped before
        /// marshalling and stale ones after; the rest become rows sorted by name in the grid of the
        /// exchange named by the path's first segment.
        /// </summary>
        private void PopulateGridFromProjection(HierarchyProjectionResponse projectionResponse)
        {
            if (projectionResponse is null) return;
            if (string.IsNullOrEmpty(projectionResponse.Path)) return;
            if (projectionResponse.Tree is null) return;

            if (this.InvokeRequired)
            {
                MethodInvoker method = delegate { PopulateGridFromProjection(projectionResponse); };
                this.BeginInvoke(method);
                return;
            }

            // NOTE: this boolean check is in response to a bug whereby the rest tree would show items from more than one REST tree at a particular point in time.
            if (projectionResponse.Path != _latestRequest) return;

            var hierarchyProjections = projectionResponse.Tree;

            // create the key for the restHost
            string path = projectionResponse.Path;
            // Paths sent from RestTree_AfterSelect are exchange + '#' + path, so "ETDs#Futures"
            // gives key "ETDs".
            int index = path.IndexOf("#");
            string key = path.Substring(0, index);

            var rows = new List<ETDsRowObject>();

            if (hierarchyProjections is not null)
            {
                if (hierarchyProjections.Items != null)
                {
                    foreach (CALRIRIX.Protobuf.Models.HierarchyProjection projection in hierarchyProjections.Items)
                    {
                        // Only items carrying an ETDs projection become rows; others are skipped.
                        if (projection.EtdsProjection is not null)
                        {
                            CALRIRIX.Protobuf.Models.ETDsProjection originalProjection = projection.EtdsProjection;
                            // Expiry passes through ParseDate, so a date it cannot read shows as
                            // blank.
                            ETDsRowObject item = new ETDsRowObject(originalProjection.InstrumentIdentifier.Value, originalProjection.Name, originalProjection.Isin, originalProjection.Currency, originalProjection.Exchange, ParseDate(originalProjection.ExpiryDate));
                            rows.Add(item);
                        }
                    }
                }
            }

            RESTGridHostControl restGridHostControl;
            if (_restGridHostDictionary.TryGetValue(key, out restGridHostControl))
            {
                // OrderBy is stable, so rows with equal names keep the order the server sent.
                restGridHostControl.PopulateRows(rows.OrderBy(gr => gr.Name).ToList());
            }
        }
        #endregion REST Methods
        #region Private Methods

        /// <summary>
        /// Builds a regular Arial font of the given size and applies it to the tab control, each
        /// tab's tree of either kind, the details pane and both section titles.
        /// </summary>
        private void SetFontSize(float fontSize)
        {
            var font = new Font("Arial", fontSize);

            tabControlTree.Font = font;

            for (var i = 0; i < tabControlTree.Tabs.Count; i++)
            {
                tabControlTree.Tabs[i].Control.Font = font;
            }

            detailsControl.SetFont(font);

            hierarchyTitle.Font = font;
            detailsTitle.Font = font;
        }

        /// <summary>
        /// Syncs the view to the model on the UI thread: titles, menu, remembered exchange, the
        /// selected details grid and tab, then the details content.
        /// </summary>
        private void OnModelUpdatedEvent(object sender, BrowseModelEventArgs e)
        {
            if (_disposing) return;

            if (this.InvokeRequired)
            {
                MethodInvoker method = delegate { OnModelUpdatedEvent(sender, e); };
                this.BeginInvoke(method);
                return;
            }

            var model = e.Model;

            if (model == null) return;

            // Set the section title labels.
            hierarchyTitle.Title = model.BrowseSectionTitle;
            detailsTitle.Title = model.SearchSectionTitle;

            // Goes through the Menu setter, so a new menu gets the font handler and its current
            // font size.
            Menu = model.ContextMenu;

            /* Get Selected Node Symbol Info for Details Control - Node Filter is the faster choice */
            SymbolEntry selectedNodeSymbolEntry = null;
            if (!string.IsNullOrEmpty(model.SelectedExchange))
            {
                selectedNodeSymbolEntry = model.GetSelectedNode(model.SelectedExchange);
                // _selectedTabName keeps its last value when the model has no selected exchange,
                // so the sync below still uses the previous tab.
                _selectedTabName = model.SelectedExchange;
            }

                /* We need to update the tab selection for REST implementation */
            if (!string.IsNullOrEmpty(_selectedTabName) && !string.Equals(detailsControl.ActiveGridName, _selectedTabName))
            {
                // Runs only when the active details grid differs, so a repeated model update does
                // not reselect the tab.
                detailsControl.SelectGrid(_selectedTabName);

                var tab = tabControlTree.Tabs[_selectedTabName];

                if (tab != null)
                {
                    tab.Select();
                }
            }

            // A selected node loads its own instruments; otherwise the default set is shown.
            if (selectedNodeSymbolEntry != null)
            {
                detailsControl.LoadInstrumentFromNode(selectedNodeSymbolEntry);
            }
            else
            {
                detailsControl.LoadDefaultInstruments();
            }
        }

        #region Disposing

        // Message that supports dispose calls either in dispose or elsewhere 
        private void LocalDispose()
        {
            // The flag is raised first so work already queued with BeginInvoke finds it and
            // returns.
            _disposing = true;

            // REST-based Instrument update subscription
            if (_restTreeViewsDictionary.Count > 0)
            {
                // The instrument update handlers are attached only in CreateRESTControlsCallback,
                // which also creates the REST trees, so they are removed when REST trees exist.
                InstrumentDefinitionService.Instance.InstrumentUpdateEventAdded -= Instance_InstrumentUpdateEventAdded;
                InstrumentDefinitionService.Instance.InstrumentUpdateEventRemoved -= Instance_InstrumentUpdateEventRemoved;
                InstrumentDefinitionService.Instance.InstrumentUpdateEventModified -= Instance_InstrumentUpdateEventModified;
            }


            if (_controller != null)
            {
                if (_controller.Model != null)
                {
                    _controller.Model.ModelUpdatedEvent -= OnModelUpdatedEvent;
                }
                _controller.ExchangeAddedEvent -= OnExchangeAddedEvent;
                _controller.SymbolEntryBulkUpdateEvent -= OnSymbolEntryBulkUpdateEvent;
            }

            // Only controller tabs had OnSelectedNodeChanged attached; REST TreeViews fail the
            // cast and are passed over.
            for (var i = 0; i < tabControlTree.Tabs.Count; i++)
            {
                var treeControl = tabControlTree.Tabs[i].Control as L2TreeControl;
                if (treeControl != null)
                {
                    treeControl.AfterSelect -= OnSelectedNodeChanged;
                }
            }

            // The menu's font handler is removed here; its Opening handler is left in place.
            if (Menu != null)
            {
                Menu.FontSizeChanged -= OnMenuOnFontSizeChanged;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // LocalDispose runs before the designer components and the base control are disposed,
            // for both values of disposing.
            LocalDispose();

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a vertical split. Panel1 holds hierarchyPanel, whose one-column table stacks
        /// the Hierarchy title over the exchange tab control; Panel2 holds detailsControl, with
        /// REST grid hosts added later. Panel1 is the fixed panel at 270 pixels. The tab control
        /// allows at most 10 tabs, has removal, renaming and its own context menu turned off, and
        /// drives OnSelectedExchangeChanged through SelectionChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.tabControlTree = new CALRIRIX.CommonControls.TabControl();
            this.hierarchyPanel = new CALRIRIX.CommonControls.PanelWithBorder();
            this.hierarchyTitle = new CALRIRIX.CommonControls.SectionControl();
            this.detailsTitle = new CALRIRIX.CommonControls.SectionControl();
            this.detailsControl = new DetailsControl(this);
            this.hierarchyLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.detailsLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.splitContainer.SuspendLayout();
            this.hierarchyPanel.SuspendLayout();
            this.detailsLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.BackColor = System.Drawing.Color.DimGray;
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Size = new System.Drawing.Size(1200, 437);
            this.splitContainer.Panel1MinSize = 0;
            this.splitContainer.Panel2MinSize = 0;
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.SplitterDistance = 270;
            this.splitContainer.IsSplitterFixed = false;
            this.splitContainer.SplitterIncrement = 1;
            this.splitContainer.SplitterWidth = 5;
            this.splitContainer.Panel1.Controls.Add(this.hierarchyPanel);
            this.splitContainer.Panel2.Controls.Add(this.detailsControl);
            // 
            // detailsControl
            // 
            this.detailsControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.detailsControl.AutoSize = true;
            this.detailsControl.BackColor = System.Drawing.Color.Black;
            this.detailsControl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.detailsControl.BorderColor = System.Drawing.Color.Gray;
            this.detailsControl.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.None;
            this.detailsControl.BorderThickness = 1;
            this.detailsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailsControl.ForeColor = System.Drawing.Color.LightGray;
            this.detailsControl.GradientBackground = false;
            this.detailsControl.Location = new System.Drawing.Point(0, 20);
            this.detailsControl.Name = "detailsControl";
            this.detailsControl.TabIndex = 38;
            // 
            // tabControlTree
            // 
            this.tabControlTree.AllowScrollForTabContent = true;
            this.tabControlTree.AutoSize = true;
            this.tabControlTree.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tabControlTree.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.tabControlTree.BackColor = System.Drawing.Color.Black;
            this.tabControlTree.BackgroundLabelText = "Loading...";
            this.tabControlTree.BlankTabName = "&Blank Tab";
            this.tabControlTree.BorderColor = System.Drawing.Color.Gray;
            this.tabControlTree.BordersToPaint = CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Right | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom;
            this.tabControlTree.BorderThickness = 1;
            this.tabControlTree.DefaultTabName = null;
            this.tabControlTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlTree.DraggingDelay = System.TimeSpan.Parse("00:00:01.5000000");
            this.tabControlTree.EnableAutoResize = false;
            this.tabControlTree.EnableBlankTabItem = true;
            this.tabControlTree.EnableContextMenu = false;
            this.tabControlTree.EnableTabRemoval = false;
            this.tabControlTree.EnableTabRenaming = false;
            this.tabControlTree.ForeColor = System.Drawing.Color.White;
            this.tabControlTree.Location = new System.Drawing.Point(0, 0);
            this.tabControlTree.Margin = new System.Windows.Forms.Padding(0);
            this.tabControlTree.MaxTabs = 10;
            this.tabControlTree.Name = "tabControlTree";
            this.tabControlTree.PanelVisible = true;
            this.tabControlTree.ReadOnly = false;
            this.tabControlTree.SelectedTabIndex = -1;
            this.tabControlTree.SelectionChanged += OnSelectedExchangeChanged;
            this.tabControlTree.SpecificBordersToPaint = CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Top | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Bottom;
            this.tabControlTree.TabIndex = 13;

            // 
            // hierarchyLayoutPanel
            // 
            this.hierarchyLayoutPanel.ColumnCount = 1;
            this.hierarchyLayoutPanel.RowCount = 2;
            this.hierarchyLayoutPanel.Controls.Add(this.hierarchyTitle, 0, 0);
            this.hierarchyLayoutPanel.Controls.Add(this.tabControlTree, 0, 1);
            this.hierarchyLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // hierarchyPanel
            // 
            this.hierarchyPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.hierarchyPanel.BackColor = System.Drawing.Color.Black;
            this.hierarchyPanel.BorderColor = System.Drawing.Color.Gray;
            this.hierarchyPanel.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Right;
            this.hierarchyPanel.BorderThickness = 1;
            this.hierarchyPanel.Controls.Add(this.hierarchyLayoutPanel);
            this.hierarchyPanel.GradientBackground = false;
            this.hierarchyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hierarchyPanel.Location = new System.Drawing.Point(0, 0);
            this.hierarchyPanel.Margin = new System.Windows.Forms.Padding(0);
            this.hierarchyPanel.Name = "hierarchyPanel";
            this.hierarchyPanel.Size = new System.Drawing.Size(270, 437);
            this.hierarchyPanel.TabIndex = 14;
            // 
            // hierarchyTitle
            // 
            this.hierarchyTitle.BackColor = System.Drawing.Color.Black;
            this.hierarchyTitle.BorderColor = System.Drawing.Color.Gray;
            this.hierarchyTitle.BordersToPaint = CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Right | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom;
            this.hierarchyTitle.BorderThickness = 1;
            this.hierarchyTitle.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.hierarchyTitle.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.hierarchyTitle.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.hierarchyTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.hierarchyTitle.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.hierarchyTitle.ExpansionAllowed = true;
            this.hierarchyTitle.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.hierarchyTitle.ForeColor = System.Drawing.Color.White;
            this.hierarchyTitle.HighlightEnabled = true;
            this.hierarchyTitle.Location = new System.Drawing.Point(0, 0);
            this.hierarchyTitle.Margin = new System.Windows.Forms.Padding(0);
            this.hierarchyTitle.Name = "hierarchyTitle";
            this.hierarchyTitle.ResetButtonVisible = false;
            this.hierarchyTitle.ShowArrow = false;
            this.hierarchyTitle.Size = new System.Drawing.Size(270, 20);
            this.hierarchyTitle.SpecificBordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBordersSpecific)((CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Bottom)));
            this.hierarchyTitle.TabIndex = 0;
            this.hierarchyTitle.Title = "Hierarchy";
            this.hierarchyTitle.TitleCenter = "";
            this.hierarchyTitle.TitleCenterColor = System.Drawing.Color.White;
            this.hierarchyTitle.TitleColour = System.Drawing.Color.White;
            this.hierarchyTitle.TitleFont = new System.Drawing.Font("Arial", 8.75F, System.Drawing.FontStyle.Bold);
            this.hierarchyTitle.TitleImage = null;
            this.hierarchyTitle.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.NoImage;
            // 
            // detailsTitle
            // 
            this.detailsTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.detailsTitle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.detailsTitle.BackColor = System.Drawing.Color.Black;
            this.detailsTitle.BorderColor = System.Drawing.Color.Gray;
            this.detailsTitle.BordersToPaint = CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom;
            this.detailsTitle.BorderThickness = 1;
            this.detailsTitle.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.detailsTitle.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.detailsTitle.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.detailsTitle.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.detailsTitle.ExpansionAllowed = true;
            this.detailsTitle.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.detailsTitle.ForeColor = System.Drawing.Color.White;
            this.detailsTitle.HighlightEnabled = true;
            this.detailsTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.detailsTitle.Location = new System.Drawing.Point(0, 0);
            this.detailsTitle.Margin = new System.Windows.Forms.Padding(0);
            this.detailsTitle.Name = "detailsTitle";
            this.detailsTitle.ResetButtonVisible = false;
            this.detailsTitle.ShowArrow = false;
            this.detailsTitle.SpecificBordersToPaint = CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Top | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Bottom;
            this.detailsTitle.TabIndex = 0;
            this.detailsTitle.Title = "Details";
            this.detailsTitle.TitleCenter = "";
            this.detailsTitle.TitleCenterColor = System.Drawing.Color.White;
            this.detailsTitle.TitleColour = System.Drawing.Color.White;
            this.detailsTitle.TitleFont = new System.Drawing.Font("Arial", 8.75F, System.Drawing.FontStyle.Bold);
            this.detailsTitle.TitleImage = null;
            this.detailsTitle.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.NoImage;
            // 
            // BrowseView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.splitContainer);
            this.Name = "BrowseView";
            this.Load += new System.EventHandler(this.OnLoad);
            this.splitContainer.ResumeLayout(false);
            this.hierarchyPanel.ResumeLayout(false);
            this.detailsLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        #endregion
        /// <summary>
        /// Right click menu options opening. Disabling the Menu Copy option when we select an expiry level
        /// which is not an instrument.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Acts only when the focused control inside the tab area is a TreeView; otherwise the
            // menu is left as it was.
            var tabControl = this.tabControlTree.ActiveControl as TreeView;
            if (tabControl == null)
                return;

            var selectedNode = tabControl.SelectedNode;

            var menu = sender as DictionaryMenu;
            if (menu != null)
            {
                // Symbols is cleared on each opening, so it holds at most the one symbol of the
                // current REST leaf.
                menu.Symbols.Clear();
                if (selectedNode != null && selectedNode.Tag != null)
                {
                    // Temporary cast
                    string restEntry = selectedNode.Tag as string;

                    if (!string.IsNullOrEmpty(restEntry))
                    {
                        // L2 items are enabled only for a node whose Tag is a non-empty string,
                        // which is how REST leaves carry their symbol; branches and controller
                        // nodes disable them.
                        menu.EnableOrDisableL2Items(true);
                        menu.Symbols.Add(restEntry);
                    }
                    else
                        menu.EnableOrDisableL2Items(false);
                }
                else
                    menu.EnableOrDisableL2Items(false);


                // Copy is enabled for any selected node, and select-all is always disabled.
                menu.MenuCopy.Enabled = selectedNode != null ;
                menu.MenuSelectAll.Enabled = false;
            }
        }
        #endregion
    }
}
