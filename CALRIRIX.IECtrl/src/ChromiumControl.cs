/*
 * Hosts a CefSharp Chromium browser inside a snappable launcher form and shows web pages chosen
 * from an XML configuration file by request type. The launcher calls CreatePluginParams or
 * UpdateParams with either persisted text or an object array. SetPersistantBlah records the XML
 * request plus a mode suffix, and BuildRequestDictionary turns the XML's child elements into
 * bracketed tokens and sets the request type. When the browser reports it is initialised, InitForm
 * reads the matching configuration entry to set title, size and position. NavigateToURL then
 * substitutes tokens through the delegate dictionary and either loads the URL or, for tick charts,
 * sends scripts into the page. FrameLoadEnd reacts to HTTP status codes, and form closing tears
 * down the browser and handlers.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CALRIRIX.Business.Rest.Session;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Interfaces;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.CommonControls;
using CALRIRIX.Business;
using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.GeneralFunctionLibrary.InstrumentDatabase;
using CefSharp;
using CefSharp.WinForms;
using CALRIRIX.IECtrl.Properties;
using InstrumentDefinition = CALRIRIX.Business.InstrumentDefinitionClass;

namespace CALRIRIX.IECtrl
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public partial class ChromiumControl : SnapableForm, IL2PluginConfig, IL2DotNetLauncherPlugin2, IL2DotNetLauncherPlugin, IL2AttachedIEControl
    {
        // FIELDS

        private enum EModes
        {
            /// <summary>
            /// The mode's name is appended to the persisted data ("Attached:" plus a symbol, or
            /// "Free") and parsed back out in CreatePluginParams, so renaming a member changes the
            /// stored format.
            /// </summary>
            Attached = 0,
            Free
        }

        /// <summary>
        /// Each delegate is evaluated afresh on every ReplaceTokens call, so time-stamped or
        /// session values are read at substitution time rather than cached.
        /// </summary>
        private delegate string TokenReplacementDelegate();

        /// <summary>
        /// Prefix of DataID, which BuildRequestDictionary builds as prefix + request type + symbol.
        /// </summary>
        private const string FAMILY = "IEContainer";
        private static readonly Logger _logger = new Logger(typeof(ChromiumControl));
        /// <summary>
        /// Maps placeholders such as "[SYMBOL]" to their producers. It is empty until InitForm
        /// calls GenerateDelegateDictionary, and until then ReplaceTokens leaves text unchanged.
        /// </summary>
        private readonly Dictionary<string, TokenReplacementDelegate> _delegateDictionary = new Dictionary<string, TokenReplacementDelegate>();
        /// <summary>
        /// Keys are the XML element names wrapped in brackets, e.g. element SYMBOL becomes
        /// "[SYMBOL]". The instrument search also overwrites "[SYMBOL]" and "[GROUP]" here.
        /// </summary>
        private Dictionary<string, string> _parameterDictionary = new Dictionary<string, string>();
        private Business.AccountManager _acc;
        private readonly IL2LocalConfigRepositoryPluginHandle _pluginConfigOptions = new PluginConfigOptions();
        /// <summary>
        /// _rawUrl is the configured template with placeholders, _url is the same template after
        /// substitution, and _requestType is the TYPE element of the request XML used to pick the
        /// configuration entry.
        /// </summary>
        private string _dataID = "", _rawUrl = "", _requestType = "", _url = "", _windowID = "", _windowTitle = "";
        private InstrumentDefinition_Handler _instrumentHandler;
        /// <summary>
        /// Set only by the object-array startup path; Point.Empty (and Size.Empty below) means "not
        /// given", and InitForm skips positioning in that case.
        /// </summary>
        private Point _locationToAppearAt = Point.Empty;
        private EModes _modes = EModes.Free;
        /// <summary>
        /// The XML request followed by the mode suffix; this is what the launcher stores and hands
        /// back to CreatePluginParams on restore.
        /// </summary>
        private string _persistantObjectData;
        private string _uniqueId;
        private bool _closeOnNavigate;
        /// <summary>
        /// Raw strings from the SIZE element of the matched configuration entry; empty when absent.
        /// InitForm converts width and height with Convert.ToInt32.
        /// </summary>
        private string _fixedSize;
        private string _height;
        private Size _sizeToAppearAs = Size.Empty;
        private bool _trackCursor;
        private string _width;
        /// <summary>
        /// Holds the XML request text without the mode suffix; BuildRequestDictionary parses it and
        /// the IsNews/IsTickChart checks search it.
        /// </summary>
        private string _persistantUrl;
        private readonly IConfigFileLocator _configFileLocator;
        private ChromiumWebBrowser chromiumBrowser;
        private EventHandler PluginClosedEvent;
        /// <summary>
        /// Guards NavigateToURL, which refuses to run before the browser exists, and makes the
        /// initialisation handler act only once.
        /// </summary>
        private bool isBrowserInitialized = false;
        /// <summary>
        /// The tick-chart login script is sent only on the first navigation; later navigations send
        /// only theme and symbol.
        /// </summary>
        private bool initialTokenSet = false;
        private ChartTheme Theme { get; set; }

        /// <summary>
        /// Cef may be initialised only once per process, hence the IsInitialized check: a second
        /// control reuses the existing runtime and its settings. The browser is created with no
        /// address so nothing loads until the initialised event triggers InitForm.
        /// </summary>
        public ChromiumControl()
        {
            Theme = ChartTheme.Dark;

            if (!Cef.IsInitialized)
            {
                // Ask CefSharp to shut down its runtime when the process exits and to end browser
                // subprocesses if this parent process goes away.
                CefSharpSettings.ShutdownOnExit = true;
                CefSharpSettings.SubprocessExitIfParentProcessClosed = true;

                CefSettings settings = new CefSettings();
                // Subprocess and cache paths are relative, so they resolve against the process's
                // current directory.
                settings.BrowserSubprocessPath = @"Cef\CefSharp.BrowserSubprocess.exe";
                settings.CachePath = @"Cef\Cache";
                // These switches turn off GPU use, vsync and GPU compositing, so pages render in
                // software.
                settings.CefCommandLineArgs.Add("disable-gpu", "1");
                settings.CefCommandLineArgs.Add("disable-gpu-vsync", "1");
                settings.CefCommandLineArgs.Add("disable-gpu-compositing", "1");

                // The dependency check is skipped, so missing CEF files surface later rather than
                // here.
                Cef.Initialize(settings, performDependencyCheck: false, browserProcessHandler: null);
            }


            InitializeComponent();
            // InitializeComponent must run first because the designer creates panelSearch; the
            // browser is added after it and docked to fill the remaining space.
            chromiumBrowser = new ChromiumWebBrowser(null);
            chromiumBrowser.AllowDrop = false;
            chromiumBrowser.Dock = DockStyle.Fill;
            Controls.Add(chromiumBrowser);

            chromiumBrowser.LoadingStateChanged += ChromiumBrowser_LoadingStateChanged;
            chromiumBrowser.FrameLoadEnd += ChromiumBrowser_FrameLoadEnd;
            chromiumBrowser.IsBrowserInitializedChanged += ChromiumBrowser_IsBrowserInitializedChanged;
            chromiumBrowser.ConsoleMessage += ChromiumBrowser_ConsoleMessage;
            chromiumBrowser.StatusMessage += ChromiumBrowser_StatusMessage;


            // With Dock set to Fill, the layout engine overrides this location and size, so they
            // have little visible effect.
            chromiumBrowser.Location = new System.Drawing.Point(0, 52);
            chromiumBrowser.Margin = new System.Windows.Forms.Padding(4);
            chromiumBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            chromiumBrowser.Name = "Chromium";
            chromiumBrowser.Size = new System.Drawing.Size(800, 600);
            chromiumBrowser.TabIndex = 0;

            _configFileLocator = new ConfigFileLocator();
            _instrumentHandler = new InstrumentDefinition_Handler();
            // Instrument updates from the handler refresh the instrument label once NavigateToURL
            // has registered the symbol.
            _instrumentHandler.InstrumentUpdateEvent += InstrumentUpdateEventHandler;
            HandleCreated += OnIEFormHandleCreated;
        }

        /// <summary>
        /// Picks a dark or light theme name from Theme, which ReadConfig sets from a central
        /// option, and sends it to the page as a script call.
        /// </summary>
        private void ApplyTheme()
        {
            string tickChartTheme = string.Empty;
            if (Theme == ChartTheme.Dark)
            {
                tickChartTheme = "IG.NativeInterop.toWeb('app/theme', 'nwtpDark');";
            }
            else
            {
                tickChartTheme = "IG.NativeInterop.toWeb('app/theme', 'nwtpLight');";
            }

            chromiumBrowser.ExecuteScriptAsync(tickChartTheme);
            _logger.Info($"IEControl - ChromiumChart changing theme {tickChartTheme}");
        }
        private void ChromiumBrowser_StatusMessage(object sender, StatusMessageEventArgs e)
        {
        }


        private void ChromiumBrowser_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
        }

        /// <summary>
        /// This event may arrive off the UI thread, so InitForm is marshalled with Invoke. The flag
        /// is set before the work so a repeated notification does nothing. Tick charts load the raw
        /// template directly because their tokens are passed later by script; other types go
        /// through NavigateToURL, which substitutes tokens into the URL.
        /// </summary>
        private void ChromiumBrowser_IsBrowserInitializedChanged(object sender, IsBrowserInitializedChangedEventArgs e)
        {
            if (e.IsBrowserInitialized && !isBrowserInitialized)
            {
                isBrowserInitialized = e.IsBrowserInitialized;
                if (InvokeRequired)
                {
                    Invoke(new Action(() => InitForm()));
                }
                else
                {
                    InitForm();
                }

                if (_requestType == "TickChart")
                {
                    chromiumBrowser.Load(_rawUrl);
                }
                else
                { 
                    NavigateToURL();
                }
            }
        }

        /// <summary>
        /// Fires once per finished frame, so a page with subframes raises it several times; the URL
        /// comparison below limits the 200 case to the configured page.
        /// </summary>
        private void ChromiumBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e) 
        {
            switch (e.HttpStatusCode)
            {
                // 302 and 404 both close the window.
                case 302:
                case 404:
                    //redirect occurred or page not found
                    CloseForm();
                    break;

                case 200:
                    // Configured entries with CLOSEONNAVIGATE set to TRUE close the window on
                    // their first successful load.
                    if (_closeOnNavigate)
                    {
                        if (InvokeRequired)
                        {
                            Invoke(new Action(() => CloseForm()));
                        }
                        else
                        {
                            CloseForm();
                        }
                    }
                    else
                    {
                        // Continues only when the finished frame is the raw template and either
                        // the request is a tick chart or the substituted URL differs from the
                        // template. For a tick chart this means that after the raw chart page
                        // loads, NavigateToURL injects the login, theme and symbol scripts.
                        if (e.Url != _rawUrl || (_requestType != "TickChart" && _url == _rawUrl))
                        {
                            return;
                        }

                        // Help pages are left as loaded, with no second navigation.
                        if (_requestType == "Help")
                        {
                            return;
                        }

                        if (InvokeRequired)
                        {
                            Invoke(new Action(() => NavigateToURL()));
                        }
                        else
                        {
                            NavigateToURL();
                        }
                    }
                    break;

                case 500:
                    // A server error steps back in history when there is a previous page;
                    // otherwise nothing happens.
                    GoBack(e.Browser);
                    break;
            }
        }

        /// <summary>
        /// Marshals the close onto the UI thread when needed, so it can be called from browser
        /// callbacks.
        /// </summary>
        private void CloseForm()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => CloseForm()));
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Marshals to the UI thread, then navigates back only if the browser has history to return
        /// to.
        /// </summary>
        private void GoBack(IBrowser browser)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => GoBack(browser)));
            }
            else
            {
                if (browser.CanGoBack)
                {
                    browser.GoBack();
                }
            }
        }

        private void ChromiumBrowser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
            }
        }

        /// <summary>
        /// The setter decides which search-panel controls show, so callers must set _persistantUrl
        /// (through SetPersistantBlah) before assigning Mode. Attached mode shows the panel, linked
        /// icon and label only for plain news, at height 52, and prefixes the title with "Linked ".
        /// Free mode shows the panel, search button and search box only for tick charts, at height
        /// 29.
        /// </summary>
        private EModes Mode
        {
            get { return _modes; }
            set
            {
                _modes = value;
                bool showName = IsNews;
                bool isTickChart = IsTickChart;
                chromiumBrowser.BringToFront();

                if (value == EModes.Attached) // Attached
                {
                    panelSearch.Visible = showName;
                    buttonSearch.Visible = false;
                    buttonLinked.Visible = showName;
                    lblInstrument.Visible = showName;
                    instrumentSearch.Visible = false;
                    Text = "Linked " + _windowTitle;

                    if (showName)
                    {
                        panelSearch.Height = 52;
                    }
                }
                else
                {
                    panelSearch.Visible = isTickChart;
                    buttonSearch.Visible = isTickChart;
                    instrumentSearch.Visible = isTickChart;
                    instrumentSearch.IconVisible = false;
                    lblInstrument.Visible = false;
                    buttonLinked.Visible = false;

                    Text = _windowTitle;

                    if (isTickChart)
                    {
                        panelSearch.Height = 29;
                    }
                }
            }
        }

        /// <summary>
        /// IsNews excludes the fundamental variant because that marker text contains the plain news
        /// marker, so a bare Contains test would match both.
        /// </summary>
        private bool IsNews => _persistantUrl != null && _persistantUrl.Contains("ReutersNews") && IsNewsFundamenental == false;
        private bool IsNewsFundamenental => _persistantUrl != null && _persistantUrl.Contains("ReutersNewsFundamental");
        private bool IsTickChart => _persistantUrl != null && _persistantUrl.Contains("TickChart");

        #region IL2DotNetLauncherPlugin Implementation

        string IL2DotNetLauncherPlugin.UniqueID
        {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }

        public string PersistantObjectData
        {
            get { return _persistantObjectData; }
        }

        /// <summary>
        /// A string argument is persisted data. If "&lt;/DOC&gt;Attached:" appears, the XML is
        /// everything before the last "Attached:" and the symbol is the second piece of a split on
        /// ':'. For "&lt;DOC&gt;…&lt;/DOC&gt;Attached:ABC" that gives "ABC" as long as the XML
        /// holds no colon. An object array carries [0] XML, [1] symbol, [2] Point and [4] Size, and
        /// is applied only when the XML differs from the current one. A null argument throws.
        /// </summary>
        public PluginParameters CreatePluginParams(object obj, string additionalParameters)
        {
            if (obj != null)
            {
                if (obj is string)
                {
                    string ieContainerInfo = obj as string;
                    string attachedTag = EModes.Attached + ":";

                    if (ieContainerInfo.Contains("</DOC>" + attachedTag))
                    {
                        string[] ieContainerInfos = ieContainerInfo.Split(':');
                        SetPersistantBlah(ieContainerInfo.Substring(0, ieContainerInfo.LastIndexOf(attachedTag)), EModes.Attached, ieContainerInfos[1]);
                        Mode = EModes.Attached;
                    }
                    else
                    {
                        string freeTag = EModes.Free.ToString();
                        // The "Free" suffix is stripped only when it directly follows "</DOC>";
                        // otherwise the whole string is taken as XML.
                        SetPersistantBlah(ieContainerInfo.Contains("</DOC>" + freeTag) ? ieContainerInfo.Substring(0, ieContainerInfo.LastIndexOf(freeTag)) : ieContainerInfo, EModes.Free, null);
                        Mode = EModes.Free;
                    }

                    BuildRequestDictionary();
                }
                else if (obj is object[])
                {
                    string url = (obj as object[])[0] as string;
                    if (_persistantUrl != url)
                    {
                        SetPersistantBlah(url, EModes.Attached, (obj as object[])[1] as string);
                        _locationToAppearAt = (Point)(obj as object[])[2];
                        _sizeToAppearAs = (Size)(obj as object[])[4];
                        Mode = EModes.Attached;
                        BuildRequestDictionary();
                    }
                }
            }
            else throw new Exception("Could not create IEForm: unknown startup parameter");

            return new PluginParameters(additionalParameters);
        }

        /// <summary>
        /// A string argument switches to Free mode without navigating. An object array with new XML
        /// also reloads the page. In both paths DataID is read before BuildRequestDictionary
        /// recomputes it, so the launcher is told which existing entry to update with the new
        /// persisted data.
        /// </summary>
        public void UpdateParams(object obj)
        {
            if (obj != null)
            {
                string dataIdName;
                if (obj is string)
                {
                    SetPersistantBlah(obj as string, EModes.Free, null);
                    dataIdName = DataID;
                    L2Application.UpdateComponentLaunchDetails("IE_CTRL", dataIdName, _persistantObjectData);
                    BuildRequestDictionary();
                    Mode = EModes.Free;
                }
                else if (obj is object[])
                {
                    string url = (obj as object[])[0] as string;
                    if (_persistantUrl != url)
                    {
                        // Clearing drops tokens from the previous request, so elements missing
                        // from the new XML do not keep their old values.
                        _parameterDictionary.Clear();
                        dataIdName = DataID;
                        SetPersistantBlah(url, EModes.Attached, (obj as object[])[1] as string);
                        L2Application.UpdateComponentLaunchDetails("IE_CTRL", dataIdName, _persistantObjectData);
                        BuildRequestDictionary();
                        NavigateToURL();
                    }
                    // Attached mode is re-applied even when the XML is unchanged.
                    Mode = EModes.Attached;
                }
            }
            else throw new Exception("Could not create IEForm: unknown startup parameter");
        }

        /// <summary>
        /// Builds the persisted form that CreatePluginParams parses: for XML
        /// "&lt;DOC&gt;…&lt;/DOC&gt;", Attached and symbol "ABC" it gives
        /// "&lt;DOC&gt;…&lt;/DOC&gt;Attached:ABC". Free mode, or a null symbol, just appends the
        /// mode name.
        /// </summary>
        private void SetPersistantBlah(string url, EModes mode, string symbol)
        {
            if (mode == EModes.Attached && symbol != null) _persistantObjectData = url + mode + ":" + symbol;
            else _persistantObjectData = url + mode;

            _persistantUrl = url;
        }

        public bool RestoreScreenLocationAfterShutdown => true;
        public string UniqueID
        {
            get { return _windowID; }
            set { _windowID = value; }
        }
        /// <summary>
        /// Throttle levels are always 0, and the setters ignore assigned values.
        /// </summary>
        public uint Level1Throttle { get { return 0; } set { } }
        public uint Level2Throttle { get { return 0; } set { } }

        #endregion

        #region Private Methods

        /// <summary>
        /// Indexer assignment overwrites existing keys, so calling this again does not throw on
        /// duplicates.
        /// </summary>
        private void GenerateDelegateDictionary()
        {
            _delegateDictionary["[TOKEN]"] = ReplaceToken;
            _delegateDictionary["[NEWS_TOKEN]"] = ReplaceNewsToken;
            _delegateDictionary["[SYMBOL]"] = ReplaceSymbolToken;
            _delegateDictionary["[GROUP]"] = ReplaceGroupToken;
            _delegateDictionary["[PERIOD]"] = ReplacePeriodToken;
            _delegateDictionary["[LOCALE]"] = ReplaceLocaleToken;
            _delegateDictionary["[AREA]"] = ReplaceAreaToken;
            _delegateDictionary["[xSecurityToken]"] = ReplacexSecurityToken;
            _delegateDictionary["[CST]"] = ReplaceCST;
            _delegateDictionary["[ACCOUNT]"] = ReplaceAccountId;
            _delegateDictionary["[SITE]"] = ReplaceSiteId;
        }

        /// <summary>
        /// The older token-manager lookup runs first and its result is discarded; the value
        /// returned comes from the main session view. A missing token logs an error and returns
        /// null.
        /// </summary>
        private string ReplacexSecurityToken()
        {
            // old
            OldReplacexSecurityToken();

            // new
            var xSecurityToken = MainSessionView.Instance.XST;
            if (xSecurityToken == null)
            {
                Logger.LogError("xSecurityToken not found");
                return null;
            }

            return (string)xSecurityToken.Value;
        }

        private string ReplaceCST()
        {
            // old
            OldReplaceCST();

            // new
            var cstToken = MainSessionView.Instance.CST;
            if (cstToken == null)
            {
                Logger.LogError("CST not found");
                return null;
            }

            return (string)cstToken.Value;
        }

        /// <summary>
        /// Looks up the security token through the dealer token manager by header name; returns
        /// null and logs when it is absent.
        /// </summary>
        private string OldReplacexSecurityToken()
        {
            var ssoToken = IG.L2.FrontEnd.DealingRest.TokenManagement.L2DealerTokenManager.GetSecurityToken(IG.L2.FrontEnd.DealingRest.TokenManagement.AccountSecurityToken.HeaderName);
            if (ssoToken == null)
            {
                Logger.LogError("xSecurityToken not found");
                return null;
            }

            return (string)ssoToken.Parameter.Value;
        }

        private string OldReplaceCST()
        {
            var cstToken = IG.L2.FrontEnd.DealingRest.TokenManagement.L2DealerTokenManager.GetSecurityToken(IG.L2.FrontEnd.DealingRest.TokenManagement.ClientSecurityToken.HeaderName);
            if (cstToken == null)
            {
                Logger.LogError("CST not found");
                return null;
            }

            return (string)cstToken.Parameter.Value;
        }

        /// <summary>
        /// The account id comes from a static on UserManager, not from _acc.
        /// </summary>
        private string ReplaceAccountId()
        {
            return UserManager.AccountStatic;
        }

        /// <summary>
        /// The site id is a constant.
        /// </summary>
        private string ReplaceSiteId()
        {
            return "igm";
        }

        /// <summary>
        /// The five start-up token helpers below read values from the request XML through
        /// ReplaceStartupToken.
        /// </summary>
        private string ReplaceSymbolToken()
        {
            return ReplaceStartupToken("[SYMBOL]");
        }

        private string ReplaceGroupToken()
        {
            return ReplaceStartupToken("[GROUP]");
        }

        private string ReplacePeriodToken()
        {
            return ReplaceStartupToken("[PERIOD]");
        }

        private string ReplaceLocaleToken()
        {
            return ReplaceStartupToken("[LOCALE]");
        }

        private string ReplaceAreaToken()
        {
            return ReplaceStartupToken("[AREA]");
        }

        /// <summary>
        /// Appends a UTC timestamp to the account and RSA-encrypts the result as hex, so the value
        /// changes every second. Without an account manager it returns an empty string, which
        /// removes the placeholder.
        /// </summary>
        private string ReplaceToken()
        {
            if (_acc != null)
            {
                string account = _acc.Account;
                GetRTRAccount(ref account);
                return RsaEncrypt(account);
            }

            return "";
        }

        /// <summary>
        /// Same timestamped account as ReplaceToken, but encrypted with AesEncrypt.
        /// </summary>
        private string ReplaceNewsToken()
        {
            if (_acc != null)
            {
                string account = _acc.Account;
                GetRTRAccount(ref account);
                return AesEncrypt(account);
            }

            return "";
        }

        /// <summary>
        /// A missing key logs a warning and returns null through the out parameter's default. For
        /// example, with no SYMBOL element the chart script becomes "…('chart/instrument', '')",
        /// which NavigateToURL swaps for the blank-chart prompt.
        /// </summary>
        private string ReplaceStartupToken(string token)
        {
            bool result = _parameterDictionary.TryGetValue(token, out string value);
            if (result == false)
            {
                _logger.Warn("Startup token '{0}' not found", token);
            }

            return value;
        }

        /// <summary>
        /// Each registered delegate runs on every call, even when its placeholder is absent from
        /// the input, so token lookups and encryption always happen. StringBuilder.Replace with a
        /// null replacement deletes the placeholder.
        /// </summary>
        private string ReplaceTokens(string inputUrl)
        {
            StringBuilder finalUrl = new StringBuilder(inputUrl);
            foreach (string token in _delegateDictionary.Keys)
            {
                finalUrl = finalUrl.Replace(token, _delegateDictionary[token]());
            }

            return finalUrl.ToString();
        }

        /// <summary>
        /// Scans the environment's config file, where each root child is one entry with URL, NAME,
        /// TYPE, CLOSEONNAVIGATE, TRACKCURSOR and SIZE (FIXED, WIDTH, HEIGHT). The first entry
        /// whose TYPE equals _requestType and whose URL is non-empty is copied into fields and
        /// returns true. No match logs and closes the form. Any exception, such as an empty element
        /// whose FirstChild is null, is logged and also closes the form. Either way the result is
        /// false.
        /// </summary>
        private bool ReadConfig()
        {
            bool readFailed = false;

            string iecontrolConfigPath = _configFileLocator.GetIEControlConfigPath(InstrumentDatabase.Instance.Environment);
            XmlTextReader xmlReader = new XmlTextReader(iecontrolConfigPath);
            // With no resolver, external entities and DTDs referenced by the file are not fetched.
            xmlReader.XmlResolver = null;

            try
            {
                XmlDocument configDoc = new XmlDocument();
                configDoc.Load(xmlReader);
                XmlNode documentRoot = configDoc.DocumentElement;
                foreach (XmlNode childNode in documentRoot.ChildNodes)
                {
                    string name = string.Empty;
                    string type = string.Empty;
                    string url = string.Empty;
                    string fixedn = string.Empty;
                    string width = string.Empty;
                    string height = string.Empty;
                    bool closeOnNavigate = false;
                    bool trackCursor = false;

                    foreach (XmlNode childNode2 in childNode.ChildNodes)
                    {
                        if (childNode2.Name.Equals("URL"))
                        {
                            url = childNode2.FirstChild.Value;
                        }
                        else if (childNode2.Name.Equals("NAME"))
                        {
                            name = childNode2.FirstChild.Value;
                        }
                        else if (childNode2.Name.Equals("TYPE"))
                        {
                            type = childNode2.FirstChild.Value;
                        }
                        else if (childNode2.Name.Equals("CLOSEONNAVIGATE"))
                        {
                            // Only the exact text "TRUE" enables a flag; "true" or "1" leave it
                            // false.
                            closeOnNavigate = childNode2.FirstChild.Value == "TRUE";
                        }
                        else if (childNode2.Name.Equals("TRACKCURSOR"))
                        {
                            trackCursor = childNode2.FirstChild.Value == "TRUE";
                        }
                        else if (childNode2.Name.Equals("SIZE"))
                        {
                            foreach (XmlNode childNode3 in childNode2.ChildNodes)
                            {
                                if (childNode3.Name.Equals("FIXED"))
                                {
                                    fixedn = childNode3.FirstChild.Value;
                                }
                                else if (childNode3.Name.Equals("WIDTH"))
                                {
                                    width = childNode3.FirstChild.Value;
                                }
                                else if (childNode3.Name.Equals("HEIGHT"))
                                {
                                    height = childNode3.FirstChild.Value;
                                }
                            }
                        }
                    }

                    if (type == _requestType && url != string.Empty)
                    {
                        // The configured name "Tick Chart" is shown as "L2 Chart"; other names are
                        // used unchanged.
                        _windowTitle = name == "Tick Chart" ? "L2 Chart" : name;

                        bool useLightTheme = false;
                        // A missing or unparsable option leaves useLightTheme false, so the dark
                        // theme is used.
                        bool.TryParse(CentralConfigOptionRepository.Instance.GetOption("GENERAL_TICKCHART_USE_LIGHT_THEME"), out useLightTheme);
                        if (useLightTheme)
                        {
                            Theme = ChartTheme.Light;
                        }
                        else
                        {
                            Theme = ChartTheme.Dark;
                        }

                        _rawUrl = url;
                        _fixedSize = fixedn;
                        _width = width;
                        _height = height;
                        _closeOnNavigate = closeOnNavigate;
                        _trackCursor = trackCursor;
                        return true;
                    }
                }

                string errorMsg = "No entry type found in configuration file matching the request: " + _requestType;
                _logger.Error(errorMsg);
                Close();
            }
            catch (Exception ex)
            {
                _logger.Error("Error reading IEControl configuration file\n{0}", ex);
                readFailed = true;
            }
            finally
            {
                // The reader is closed before Close() runs on failure.
                xmlReader.Close();
            }

            if (readFailed) Close();

            return false;
        }

        /// <summary>
        /// Parses _persistantUrl as XML and stores each root child's text under "[NAME]", with an
        /// empty string for an empty element. TYPE also sets _requestType. For TYPE "TickChart" and
        /// SYMBOL "ABC", DataID becomes "IEContainerTickChartABC". This must run before InitForm,
        /// because ReadConfig matches on _requestType. A parse failure logs and closes the form.
        /// </summary>
        private void BuildRequestDictionary()
        {
            try
            {
                XmlDocument configDoc = new XmlDocument();
                configDoc.LoadXml(_persistantUrl);
                XmlNode documentRoot = configDoc.DocumentElement;
                foreach (XmlNode childNode in documentRoot.ChildNodes)
                {
                    if (_parameterDictionary.TryGetValue(childNode.Name, out string value) == false)
                    {
                        if (childNode.Name == "TYPE")
                        {
                            _requestType = childNode.FirstChild.Value;
                        }

                        string nodeName = string.Format("[{0}]", childNode.Name);
                        _parameterDictionary[nodeName] = childNode.FirstChild == null ? string.Empty : childNode.FirstChild.Value;
                    }
                }

                _dataID = FAMILY + _requestType + ReplaceSymbolToken();
            }
            catch (Exception ex)
            {
                _logger.Error("Error reading IEControl Parameters\n{0}", ex);
                Close();
            }
        }

        #endregion

        /// <summary>
        /// The search box's icon is hidden once the window handle exists.
        /// </summary>
        private void OnIEFormHandleCreated(object sender, EventArgs e)
        {
            instrumentSearch.IconVisible = false;
        }

        /// <summary>
        /// Shows the instrument's name only when its symbol matches the current [SYMBOL] token,
        /// ignoring case; otherwise the label is cleared. This stops updates for other instruments
        /// from changing the label.
        /// </summary>
        private void DisplayInstrumentName(InstrumentDefinition instrument)
        {
            string symbol = ReplaceSymbolToken();
            if (string.IsNullOrEmpty(symbol) == false && instrument != null && instrument.Symbol.ToUpper() == symbol.ToUpper())
            {
                lblInstrument.Text = instrument.Name;
                instrumentSearch.Instrument = instrument;
            }
            else
            {
                lblInstrument.ResetText();
            }
        }

        /// <summary>
        /// Updates that are not InstrumentDefinitionUpdate give a null instrument and are ignored.
        /// </summary>
        private void InstrumentUpdateEventHandler(IUpdate update)
        {
            InstrumentDefinition instrument = (update as InstrumentDefinitionUpdate)?.Instrument;
            if (instrument != null)
            {
                DisplayInstrumentName(instrument);
            }
        }

        /// <summary>
        /// ReadConfig must succeed first; on failure the form is already closing and nothing else
        /// runs. Token delegates are registered here, so substitution works only after this point.
        /// InitForm runs once, from the browser-initialised handler, so the search event below is
        /// subscribed once.
        /// </summary>
        private void InitForm()
        {
            if (ReadConfig() == false) return;

            chromiumBrowser.Dock = DockStyle.Fill;

            GenerateDelegateDictionary();
            if (_acc == null)
            {
                _acc = AccountManager.Instance;
            }

            Text = (Mode == EModes.Attached) ? "Linked " + _windowTitle : _windowTitle;

            // Convert.ToInt32 throws on non-numeric config text, and the exception propagates out
            // of InitForm.
            if (_width != string.Empty)
            {
                Width = Convert.ToInt32(_width);
            }

            if (_height != string.Empty)
            {
                Height = Convert.ToInt32(_height);
            }

            // FIXED equal to "1" gives a fixed 3D border, so the user cannot resize the window.
            if (_fixedSize == "1")
            {
                FormBorderStyle = FormBorderStyle.Fixed3D;
            }
 
            chromiumBrowser.Name = _requestType;
            if (_modes != EModes.Attached)
            {
                TopMost = true;
            }

            TopMost = false;

            instrumentSearch.OnInstrumentChanged += _instrumentSearch_OnInstrumentChanged;

            // Places the window 5 pixels below the cursor. With a 1920-wide work area and Width
            // 400: cursor X 100 gives 100-200<0, so the left edge is at the cursor. Cursor X 1800
            // gives 1800+200>1920, so X becomes 1520, flush right. Cursor X 800 gives X 600,
            // centred on the cursor.
            if (_trackCursor)
            {
                Point positionToBeAt = new Point(MousePosition.X, MousePosition.Y);
                positionToBeAt.Y += 5;
                if (positionToBeAt.X - Width / 2 < 0)
                {
                    Location = positionToBeAt;
                }
                else
                {
                    if (positionToBeAt.X + Width / 2 > Screen.PrimaryScreen.WorkingArea.Width)
                    {
                        positionToBeAt.X = Screen.PrimaryScreen.WorkingArea.Width - Width;
                    }
                    else
                    {
                        positionToBeAt.X -= Width / 2;
                    }

                    Location = positionToBeAt;
                }
            }
            else if (_locationToAppearAt != Point.Empty)
            {
                // offset to the left by our width
                Location = _locationToAppearAt.X - Width < 0 ? new Point(_locationToAppearAt.X + 418, _locationToAppearAt.Y) : new Point(_locationToAppearAt.X - Width, _locationToAppearAt.Y);
            }

            if (_sizeToAppearAs != Size.Empty)
            {
                // just the height for chart show/hide
                Height = _sizeToAppearAs.Height;
            }

            // The group-based title set next overrides the translated title for tick charts that
            // have a group.
            PerformTranslations();

            SetTickChartWindowTitleWithSymbolInfo();
        }

        /// <summary>
        /// Titles the window "L2 Chart - &lt;group&gt;" only when TYPE is TickChart and GROUP is
        /// non-empty; otherwise the current title stays.
        /// </summary>
        private void SetTickChartWindowTitleWithSymbolInfo()
        {
            if (_parameterDictionary == null) return;

            if (_parameterDictionary.TryGetValue("[TYPE]", out string type))
            {
                if (type == "TickChart")
                {
                    if (_parameterDictionary.TryGetValue("[GROUP]", out string symbolGroupName))
                    {
                        if (!string.IsNullOrEmpty(symbolGroupName))
                        {
                            Text = $"L2 Chart - {symbolGroupName}";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds _url from the template on each call, so earlier substitutions never leak into
        /// later ones. MyAccount requests load nothing here. Tick charts get scripts instead of a
        /// page load, and other types load the substituted URL. Afterwards the handler is reset to
        /// the single current symbol so instrument updates refer to it. Any failure shows a message
        /// box and is logged.
        /// </summary>
        private void NavigateToURL()
        {
            if (isBrowserInitialized == false)
            {
                _logger.Info("IEControl - Unable to navigate when chromium not initialised");
                return;
            }

            try
            {
                _url = _rawUrl;
                _logger.Info("IEControl - Navigating to: {0}", _rawUrl);

                _url = ReplaceTokens(_url);
                _logger.Debug("IEControl - Tokens replaced in target for request type: {0}", _requestType);

                chromiumBrowser.Name = _requestType;
                if (_requestType == "MyAccount")
                {
                }
                else if (_requestType == "TickChart")
                {
                    ApplyTheme();

                    // Login data is sent once per control; later calls, such as from the
                    // instrument search, only change theme and symbol.
                    if (initialTokenSet == false) // set it once, but allow different symbols to be set as required
                    {
                        string login = "IG.NativeInterop.toWeb('app/user', { accountId: '[ACCOUNT]', cstToken: '[CST]', ssoToken: '[xSecurityToken]', webSiteId: '[SITE]', locale: '[LOCALE]'});";
                        login = ReplaceTokens(login);
                        chromiumBrowser.ExecuteScriptAsync(login);
                        initialTokenSet = true;
                    }

                    string symbol = ReplaceTokens("IG.NativeInterop.toWeb('chart/instrument', '[SYMBOL]');");
                    // An exact string match: an empty or missing [SYMBOL] yields this text, which
                    // is replaced by the blank-chart prompt.
                    if (symbol == "IG.NativeInterop.toWeb('chart/instrument', '');")
                    {
                        symbol = "IG.NativeInterop.toWeb('chart/blankChartPrompt', '')";
                    }

                    chromiumBrowser.ExecuteScriptAsync(symbol);
                    _logger.Info($"IEControl - ChromiumChart showing {symbol}");
                }
                else
                {
                    chromiumBrowser.Load(_url);
                }

                _instrumentHandler.ClearInstruments();

                string instrument = ReplaceSymbolToken();
                if (string.IsNullOrEmpty(instrument) == false)
                {
                    var newInstrument = _instrumentHandler.AddInstrument(instrument);
                    if (newInstrument != null)
                    {
                        DisplayInstrumentName(newInstrument);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("There was a problem loading the webpage");
                _logger.Error("Error navigating to URL\n{0}", ex);
            }
        }

        /// <summary>
        /// Non-OTC instruments also send an "L2History" command to the application. The new symbol
        /// and name are then written into the token dictionary, so the NavigateToURL call that
        /// follows sends the new symbol to the chart.
        /// </summary>
        private void _instrumentSearch_OnInstrumentChanged(InstrumentDefinition instrument)
        {
            // Change Symbol 
            if (!(instrument is InstrumentDefinitionOTC))
            {
                IL2ApplicationCommands mCommands = L2Application.Commands;
                if (mCommands != null) mCommands.Action("L2History", instrument);
            }

            string symbol = GetAltSymbol(instrument);
            _parameterDictionary["[SYMBOL]"] = symbol;
            _parameterDictionary["[GROUP]"] = instrument.Name;

            Text = "L2 Chart - " + instrument.Name;

            NavigateToURL();
        }

        /// <summary>
        /// Prefers the alternative instrument's symbol and falls back to the instrument's own
        /// symbol when there is no alternative or its symbol is empty.
        /// </summary>
        private string GetAltSymbol(InstrumentDefinition instrument)
        {
            string symbol = instrument.AltInstrument != null ? instrument.AltInstrument.Symbol : instrument.Symbol;

            if (string.IsNullOrEmpty(symbol))
            {
                symbol = instrument.Symbol;
            }

            return symbol;
        }

        /// <summary>
        /// Encrypts the ASCII bytes with 128-bit Rijndael in ECB mode with PKCS7 padding and
        /// returns uppercase hex, two characters per byte. Padding rounds up to the next 16-byte
        /// block, so a 20-character input gives 32 bytes and 64 hex characters. An exception is
        /// logged and the result is an empty string.
        /// </summary>
        private string AesEncrypt(string strData)
        {
            string result = "";
            try
            {
                byte[] key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                byte[] iv = new byte[16];

                RijndaelManaged cipher = new RijndaelManaged();
                cipher.KeySize = 128;
                cipher.BlockSize = 128;
                cipher.Mode = CipherMode.ECB;
                cipher.Padding = PaddingMode.PKCS7;
                cipher.GenerateIV();
                cipher.Key = key;
                cipher.IV = iv;
                ICryptoTransform transform = cipher.CreateEncryptor();

                byte[] buffer = Encoding.ASCII.GetBytes(strData);
                byte[] hashedArray = transform.TransformFinalBlock(buffer, 0, buffer.Length);
                for (int i = 0; i < hashedArray.Length; i++)
                {
                    string t = hashedArray[i].ToString("X2");
                    result += t;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error AesEncrypting value in IEControl\n{0}", ex);
            }

            return result;
        }

        /// <summary>
        /// Loads a public key from XML and applies PKCS#1 v1.5 key-exchange formatting to the ASCII
        /// message, returning uppercase hex. PKCS#1 v1.5 limits the message to the key's byte size
        /// minus 11; a longer one throws, which is logged, and an empty string is returned.
        /// </summary>
        private static string RsaEncrypt(string message)
        {
            string result = "";
            try
            {
                RSA rsa = RSA.Create();
                rsa.FromXmlString("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?><RSAKeyValue><Modulus>nf14N5IrYlMU/i8MzvcPY6A2NJ+MR8FYf+6U7EgOAifTOwsYjnbhIH6kyGpffg/mn7KgzBHe/OuCQtBGidPybM7x4/PMe7Ys063vM1StNxAzW8HF6IEfqk/vMkB9EDa4gIYzkcCa25IX18Fvjdd/P1Z5ZkAWyG6dgcoE4jcTP10=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
                RSAPKCS1KeyExchangeFormatter keyFormatter = new RSAPKCS1KeyExchangeFormatter(rsa);
                byte[] dataToEncrypt = Encoding.ASCII.GetBytes(message);
                byte[] hashedArray = keyFormatter.CreateKeyExchange(dataToEncrypt);
                for (int i = 0; i < hashedArray.Length; i++)
                {
                    string t = hashedArray[i].ToString("X2");
                    result += t;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error RsaEncrypting value in IEControl\n{0}", ex);
            }

            return result;
        }

        /// <summary>
        /// For example, account "A1" becomes "A1" followed by the 14-digit UTC stamp from
        /// GetCurTime.
        /// </summary>
        private void GetRTRAccount(ref string account)
        {
            account = account + GetCurTime(true);
        }

        /// <summary>
        /// Each field is zero-padded: two digits of day, two of month, four of year, then 24-hour
        /// hours, minutes and seconds, 14 digits in all.
        /// </summary>
        private static string GetCurTime(bool bUTC)
        {
            DateTime time = bUTC ? DateTime.UtcNow : DateTime.Now;

            // Format for mid-office: ddmmyyyyHHmmss
            return string.Format("{0:dd}{0:MM}{0:yyyy}{0:HH}{0:mm}{0:ss}", time);
        }

        /// <summary>
        /// When anything is subscribed to PluginClosed, the close is cancelled and each handler is
        /// started asynchronously with BeginInvoke, leaving the closing decision to the
        /// subscribers. The teardown below runs whether or not the close was cancelled.
        /// </summary>
        private void OnIEFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (PluginClosedEvent != null)
            {
                e.Cancel = true;
                foreach (EventHandler handler in PluginClosedEvent.GetInvocationList())
                {
                    handler.BeginInvoke(sender, e, null, handler);
                }
            }

            if (_instrumentHandler != null)
            {
                _instrumentHandler.InstrumentUpdateEvent -= InstrumentUpdateEventHandler;
                _instrumentHandler.Dispose();
                _instrumentHandler = null;
            }

            if (chromiumBrowser != null)
            {
                // Shuts everything down so we aren't left with any cef subprocesses still running - leading to issues with launcher not closing down cleanly
                chromiumBrowser.GetBrowser().CloseBrowser(true);

                // Handlers are detached before disposal so late browser events cannot reach this
                // form.
                chromiumBrowser.LoadingStateChanged -= ChromiumBrowser_LoadingStateChanged;
                chromiumBrowser.FrameLoadEnd -= ChromiumBrowser_FrameLoadEnd;
                chromiumBrowser.IsBrowserInitializedChanged -= ChromiumBrowser_IsBrowserInitializedChanged;
                chromiumBrowser.ConsoleMessage -= ChromiumBrowser_ConsoleMessage;
                chromiumBrowser.StatusMessage -= ChromiumBrowser_StatusMessage;
                chromiumBrowser.Dispose();
                chromiumBrowser = null;
            }

            if (_acc != null)
            {
                _acc.Dispose();
                _acc = null;
            }

            HandleCreated -= OnIEFormHandleCreated;
        }

        #region IL2DotNetLauncherPlugin Implementation

        /// <summary>
        /// Empty until BuildRequestDictionary has run.
        /// </summary>
        public string DataID
        {
            get
            {
                return _dataID;
            }
        }

        /// <summary>
        /// Assigned values are ignored.
        /// </summary>
        public PluginParameters PluginParam { set { } }

        public bool RepositionAllowed => true;
        public bool RestoreLocationAfterShutdown => true;
        public bool RestoreSizeAfterShutdown => true;

        /// <summary>
        /// Handlers are stored in PluginClosedEvent so the closing handler can check for
        /// subscribers and walk their invocation list.
        /// </summary>
        public event EventHandler PluginClosed
        {
            add
            {
                PluginClosedEvent += value;
            }
            remove
            {
                PluginClosedEvent -= value;
            }
        }

        public IL2LocalConfigRepositoryPluginHandle ConfigurationOptions
        {
            get
            {
                return _pluginConfigOptions;
            }
        }

        #endregion IL2DotNetLauncherPlugin Implementation

        /// <summary>
        /// Tick charts get a fixed title, and the two news variants get translated titles; any
        /// other request type keeps the title set earlier in InitForm.
        /// </summary>
        private void PerformTranslations()
        {
            if (IsTickChart)
            {
                Text = "L2 Chart";
            }
            else if (IsNews)
            {
                Text = Translator.Instance.GetWord("IEControl_ReutersNews");
            }
            else if (IsNewsFundamenental)
            {
                Text = Translator.Instance.GetWord("IEControl_ReutersNewsFundamental");
            }
        }
    }
}
