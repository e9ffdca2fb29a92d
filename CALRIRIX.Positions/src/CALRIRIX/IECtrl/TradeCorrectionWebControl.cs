/*
 * Hosts a Chromium browser in a snappable form that shows the page configured for the
 * "TradeCorrection" request type in the IE control configuration file. The constructor initializes
 * CEF once per process and calls ReadConfig to get the URL, title and size. It then builds the
 * browser with an empty address, and the real URL is loaded only after the browser reports that it
 * is initialized. Browser events are logged. The FormClosing handler wired in InitializeComponent
 * closes and disposes the browser and detaches the handlers the constructor attached. If no
 * configuration entry matches, the form closes itself right after loading.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using CefSharp;
using CefSharp.WinForms;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.InstrumentDatabase;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.Interfaces;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.IECtrl
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public partial class TradeCorrectionWebControl : SnapableForm
    {
        private static readonly Logger _logger = new Logger(typeof(TradeCorrectionWebControl));
        private const string RequestType = "TradeCorrection";
        private readonly IConfigFileLocator _configFileLocator;
        private ChromiumWebBrowser chromiumBrowser;

        /// <summary>
        /// Filled by ReadConfig from the first matching configuration entry; they stay null if no
        /// entry matches or reading fails before a match.
        /// </summary>
        private string _fixedSize;
        private string _height;
        private string _url;
        private string _width;
        private string _windowTitle;
        /// <summary>
        /// Set when the browser first reports it is initialized, so the configured URL is loaded a
        /// single time.
        /// </summary>
        private bool isBrowserInitialized = false;

        public TradeCorrectionWebControl()
        {
            // CEF can be initialized only once per process, so later instances reuse the existing
            // setup and skip these settings.
            if (!CefSharp.Cef.IsInitialized)
            {
                // Initialize Cef Sharp
                CefSharpSettings.ShutdownOnExit = true;
                // Browser subprocesses are shut down when the application exits, and they quit on
                // their own if this parent process goes away.
                CefSharpSettings.SubprocessExitIfParentProcessClosed = true;

                var settings = new CefSharp.WinForms.CefSettings();

                try
                {
                    // GetFullPath resolves these relative paths against the current working
                    // directory, so the Cef folder must sit under it when the first instance is
                    // built; a failure is logged and ends construction.
                    settings.BrowserSubprocessPath = System.IO.Path.GetFullPath(@"Cef\CefSharp.BrowserSubprocess.exe");
                    settings.CachePath = System.IO.Path.GetFullPath(@"Cef\Cache");
                }
                catch (Exception ex)
                {
                    Logger.LogCritical("Error getting full CEF path " + ex.Message);
                    throw ex;
                }

                // These switches turn off GPU rendering, vsync and compositing, so pages are drawn
                // in software.
                settings.CefCommandLineArgs.Add("disable-gpu", "1");
                settings.CefCommandLineArgs.Add("disable-gpu-vsync", "1");
                settings.CefCommandLineArgs.Add("disable-gpu-compositing", "1");
                CefSharp.Cef.Initialize(settings);
            }

            _configFileLocator = new ConfigFileLocator();

            // ReadConfig must run before the title, width, height and fixed-size flag are applied
            // below, because they all come from it.
            ReadConfig();

            this.InitializeComponent();
            // The browser starts with an empty address;
            // ChromiumBrowser_IsBrowserInitializedChanged loads the configured URL once the
            // underlying browser exists.
            this.chromiumBrowser = new ChromiumWebBrowser(string.Empty);

            this.chromiumBrowser.AllowDrop = false;
            this.chromiumBrowser.Dock = System.Windows.Forms.DockStyle.Fill;

            this.Controls.Add(this.chromiumBrowser);

            // Listen to all changes of loading state
            chromiumBrowser.LoadingStateChanged += ChromiumBrowser_LoadingStateChanged;
            // Listen to frame load changes
            chromiumBrowser.FrameLoadEnd += ChromiumBrowser_FrameLoadEnd;
            // Listen to console messages from the browser
            chromiumBrowser.IsBrowserInitializedChanged += ChromiumBrowser_IsBrowserInitializedChanged;
            chromiumBrowser.ConsoleMessage += ChromiumBrowser_ConsoleMessage;
            chromiumBrowser.StatusMessage += ChromiumBrowser_StatusMessage;

            Load += TradeCorrectionWebControl_Load;

            // 
            // chromiumBrowser
            // 
            this.chromiumBrowser.Location = new System.Drawing.Point(0, 52);
            this.chromiumBrowser.Margin = new System.Windows.Forms.Padding(4);
            this.chromiumBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.chromiumBrowser.Name = "Chromium";
            this.chromiumBrowser.Size = new System.Drawing.Size(800, 600);
            this.chromiumBrowser.TabIndex = 0;

            Text = _windowTitle;

            // Convert.ToInt32 turns a null value from an unmatched configuration into 0, but a
            // matched entry without WIDTH or HEIGHT leaves an empty string, which throws
            // FormatException here. For example, WIDTH 800 and HEIGHT 600 size the form to 800 by
            // 600.
            Width = Convert.ToInt32(_width);
            Height = Convert.ToInt32(_height);

            // Only the exact value "1" in FIXED gives a Fixed3D border; any other value leaves the
            // border unchanged.
            if (_fixedSize == "1")
            {
                FormBorderStyle = FormBorderStyle.Fixed3D;
            }
        }

        /// <summary>
        ///     Open the form in the foreground.
        /// </summary>
        /// <param name="sender">control responsible for sending the event.</param>
        /// <param name="e">event arguments.</param>
        private void TradeCorrectionWebControl_Load(object sender, EventArgs e)
        {
            BringToFront();
        }

        private void ChromiumBrowser_StatusMessage(object sender, StatusMessageEventArgs e)
        {
            Logger.LogInfo("TradeCorrectionWebControl StatusMessage: " + e.Value);
        }

        private void ChromiumBrowser_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
            Logger.LogInfo("TradeCorrectionWebControl ConsoleMessage: " + e.Message);
        }

        private void ChromiumBrowser_IsBrowserInitializedChanged(object sender, EventArgs e)
        {
            // The event can fire more than once; the flag makes only the first change to
            // initialized load the URL.
            if (chromiumBrowser.IsBrowserInitialized && !isBrowserInitialized)
            {
                isBrowserInitialized = chromiumBrowser.IsBrowserInitialized;
                chromiumBrowser.Load(_url);
            }
        }

        private void ChromiumBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            Logger.LogInfo($"TradeCorrectionWebControl FrameLoadEnd {e.HttpStatusCode}");
        }

        private void CloseForm()
        {
            // Can be called from any thread: off the UI thread it re-enters itself through Invoke,
            // which waits for the UI thread to run it.
            if (InvokeRequired)
            {
                Invoke(new Action(() => CloseForm()));
                return;
            }

            Close();
        }

        private void GoBack(IBrowser browser)
        {
            // Marshals to the UI thread the same way as CloseForm, and navigates back only when
            // the browser has history to return to.
            if (InvokeRequired)
            {
                Invoke(new Action(() => GoBack(browser)));
                return;
            }

            if (browser.CanGoBack)
            {
                browser.GoBack();
            }
        }

        private void ChromiumBrowser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
            }
        }
        
        /// <summary>
        /// Reads the environment-specific IE control configuration and copies the settings of the
        /// first root child entry whose TYPE is "TradeCorrection" and whose URL is non-empty into
        /// the fields above.
        /// </summary>
        private void ReadConfig()
        {
            string filePath = _configFileLocator.GetIEControlConfigPath(InstrumentDatabase.Instance.Environment);

            XmlTextReader xmlReader = new XmlTextReader(filePath);
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            xmlReader.XmlResolver = null;

            try
            {
                //Create a new XML document
                XmlDocument xmlDocument = new XmlDocument();

                //Load the XML file
                xmlDocument.Load(xmlReader);

                XmlNode root = xmlDocument.DocumentElement;

                // Each child of the root is one entry. Its values are reset for each entry, so
                // nothing carries over from an earlier entry that did not match.
                foreach (XmlNode node in root.ChildNodes)
                {
                    string nameNode = string.Empty;
                    string typeNode = string.Empty;
                    string urlNode = string.Empty;

                    string fixSize = string.Empty;

                    string width = string.Empty;
                    string height = string.Empty;

                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (child.Name.Equals("URL"))
                        {
                            // An element with no content has no FirstChild, so this throws, and
                            // the exception ends the whole read in the catch below.
                            urlNode = child.FirstChild.Value;
                        }

                        if (child.Name.Equals("NAME"))
                        {
                            nameNode = child.FirstChild.Value;
                        }

                        if (child.Name.Equals("TYPE"))
                        {
                            typeNode = child.FirstChild.Value;
                        }

                        // SIZE holds FIXED, WIDTH and HEIGHT as nested elements; other names
                        // inside it are ignored.
                        if (child.Name.Equals("SIZE"))
                        {
                            foreach (XmlNode sizeChild in child.ChildNodes)
                            {
                                if (sizeChild.Name.Equals("FIXED"))
                                {
                                    fixSize = sizeChild.FirstChild.Value;
                                }
                                else if (sizeChild.Name.Equals("WIDTH"))
                                {
                                    width = sizeChild.FirstChild.Value;
                                }
                                else if (sizeChild.Name.Equals("HEIGHT"))
                                {
                                    height = sizeChild.FirstChild.Value;
                                }
                            }
                        }
                    }

                    // Entry order matters: the first match wins, and later entries of the same
                    // type are never read.
                    if (typeNode == RequestType && urlNode != string.Empty)
                    {
                        _windowTitle = nameNode;
                        _url = urlNode;
                        _fixedSize = fixSize;
                        _width = width;
                        _height = height;
                        break;
                    }
                }

                // A null URL means no entry matched. The close is attached to Load and then posted
                // with BeginInvoke, so it runs after the Load handlers finish rather than during
                // construction.
                if (_url == null)
                {
                    var message = $"No entry type found in configuration file matching the request: {RequestType}";
                    _logger.Error(message);
                    Load += (sender, e) => BeginInvoke(new Action(Close));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so construction continues with the fields as
                // they are.
                _logger.Error("Error reading IEControl configuration file\n{0}", ex);
            }
            finally
            {
                // The reader is closed whether or not reading succeeded.
                xmlReader.Close();
            }
        }

        private void OnIEFormFormClosing(object sender, FormClosingEventArgs e)
        {
            // The browser is set to null at the end, so a second closing pass does nothing.
            if (chromiumBrowser != null)
            {
                // CloseBrowser(true) forces the close without waiting for the page's unload
                // handlers.
                chromiumBrowser.GetBrowser().CloseBrowser(true);

                chromiumBrowser.LoadingStateChanged -= ChromiumBrowser_LoadingStateChanged;
                chromiumBrowser.FrameLoadEnd -= ChromiumBrowser_FrameLoadEnd;
                chromiumBrowser.IsBrowserInitializedChanged -= ChromiumBrowser_IsBrowserInitializedChanged;
                chromiumBrowser.ConsoleMessage -= ChromiumBrowser_ConsoleMessage;
                chromiumBrowser.StatusMessage -= ChromiumBrowser_StatusMessage;

                Load -= TradeCorrectionWebControl_Load;

                chromiumBrowser.Dispose();
                chromiumBrowser = null;
            }
        }
    }
}
