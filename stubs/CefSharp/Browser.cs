// Stand-in for CefSharp, written from the callers in part 011: a plain control that records the
// address it is asked to load and raises the browser's events; it renders nothing.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static bool Initialize(WinForms.CefSettings settings)
        {
            IsInitialized = true;
            return true;
        }
    }

    public static class CefSharpSettings
    {
        public static bool ShutdownOnExit { get; set; }
        public static bool SubprocessExitIfParentProcessClosed { get; set; }
    }

    public interface IBrowser
    {
        bool CanGoBack { get; }
        void GoBack();
        void CloseBrowser(bool forceClose);
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(bool isLoading) { IsLoading = isLoading; }
        public bool IsLoading { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(int httpStatusCode) { HttpStatusCode = httpStatusCode; }
        public int HttpStatusCode { get; }
    }

    public class ConsoleMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class StatusMessageEventArgs : EventArgs
    {
        public string Value { get; set; }
    }
}

namespace CefSharp.WinForms
{
    public class CefSettings
    {
        public string BrowserSubprocessPath { get; set; }
        public string CachePath { get; set; }
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    public class ChromiumWebBrowser : Control, IBrowser
    {
        private readonly List<string> _history = new List<string>();

        public ChromiumWebBrowser(string address)
        {
            Address = address;
        }

        public string Address { get; private set; }
        public bool IsBrowserInitialized { get; private set; }
        public bool CanGoBack => _history.Count > 1;

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler IsBrowserInitializedChanged;
        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
        public event EventHandler<StatusMessageEventArgs> StatusMessage;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            IsBrowserInitialized = true;
            IsBrowserInitializedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Records the address and raises the load events (nothing is fetched).</summary>
        public void Load(string address)
        {
            Address = address;
            _history.Add(address);
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(true));
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(200));
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false));
        }

        public IBrowser GetBrowser() => this;

        public void GoBack()
        {
            _history.RemoveAt(_history.Count - 1);
            Load(_history[_history.Count - 1]);
            _history.RemoveAt(_history.Count - 1);
        }

        public void CloseBrowser(bool forceClose)
        {
            IsBrowserInitialized = false;
        }
    }
}
