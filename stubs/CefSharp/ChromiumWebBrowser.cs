// Stand-in for CefSharp.WinForms.ChromiumWebBrowser: a plain control that renders nothing. It requests
// each address over HTTP (redirects not followed), shows the address, the HTTP status, the page's title
// and its text without markup, and the scripts it was asked to run (kept in Scripts, not run), keeps the
// history for GoBack, and raises the load events with the real HTTP status on the control's thread.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace CefSharp
{
  public interface IBrowser
  {
    bool CanGoBack { get; }
    void GoBack();
    void CloseBrowser(bool forceClose);
  }

  public static class WebBrowserExtensions
  {
    public static void ExecuteScriptAsync(this WinForms.ChromiumWebBrowser browser, string script)
    {
      browser.Execute(script);
    }
  }
}

namespace CefSharp.WinForms
{
  public class ChromiumWebBrowser : Control, IBrowser
  {
    private readonly List<string> m_history = new List<string>();
    private readonly List<string> m_scripts = new List<string>();
    private int m_historyIndex = -1;
    private int m_loadId;
    private string m_status = "", m_title = "", m_text = "";

    public ChromiumWebBrowser(string address)
    {
      Address = address;
      BackColor = Color.White;
      ForeColor = Color.Black;
      SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
    }

    public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
    public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
    public event EventHandler<IsBrowserInitializedChangedEventArgs> IsBrowserInitializedChanged;
    public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
    public event EventHandler<StatusMessageEventArgs> StatusMessage;

    public string Address { get; private set; }
    public bool IsBrowserInitialized { get; private set; }
    /// <summary>The status of the last page loaded (0 when the server could not be reached).</summary>
    public int HttpStatusCode { get; private set; }
    public string Title => m_title;
    public string PageText => m_text;

    /// <summary>The scripts the browser was asked to run, in order.</summary>
    public IList<string> Scripts
    {
      get { lock (m_scripts) return m_scripts.ToArray(); }
    }

    public IBrowser GetBrowser()
    {
      return this;
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      // the browser exists once the control's window does; its address, if any, is loaded then
      BeginInvoke((MethodInvoker)(() =>
      {
        if (IsBrowserInitialized)
          return;
        IsBrowserInitialized = true;
        IsBrowserInitializedChanged?.Invoke(this, new IsBrowserInitializedChangedEventArgs(true));
        if (!string.IsNullOrEmpty(Address) && m_history.Count == 0)
          Load(Address);
      }));
    }

    public void Load(string url)
    {
      lock (m_history)
      {
        m_history.RemoveRange(m_historyIndex + 1, m_history.Count - m_historyIndex - 1);
        m_history.Add(url);
        m_historyIndex = m_history.Count - 1;
      }
      Fetch(url);
    }

    public bool CanGoBack
    {
      get { lock (m_history) return m_historyIndex > 0; }
    }

    public void GoBack()
    {
      string url;
      lock (m_history)
      {
        if (m_historyIndex <= 0)
          return;
        url = m_history[--m_historyIndex];
      }
      Fetch(url);
    }

    public void CloseBrowser(bool forceClose)
    {
      Interlocked.Increment(ref m_loadId);
    }

    internal void Execute(string script)
    {
      lock (m_scripts)
        m_scripts.Add(script);
      Show(() => Invalidate());
    }

    private void Fetch(string url)
    {
      int id = Interlocked.Increment(ref m_loadId);
      Address = url;
      m_status = "Loading";
      Show(() => Invalidate());
      LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(this, true));
      StatusMessage?.Invoke(this, new StatusMessageEventArgs(url));
      ThreadPool.QueueUserWorkItem(state =>
      {
        int status;
        string description, body = "";
        try
        {
          var request = (HttpWebRequest)WebRequest.Create(url);
          request.AllowAutoRedirect = false;
          HttpWebResponse response;
          try
          {
            response = (HttpWebResponse)request.GetResponse();
          }
          catch (WebException ex) when (ex.Response is HttpWebResponse)
          {
            response = (HttpWebResponse)ex.Response;
          }
          using (response)
          using (var reader = new StreamReader(response.GetResponseStream()))
          {
            status = (int)response.StatusCode;
            description = response.StatusDescription;
            body = reader.ReadToEnd();
          }
        }
        catch (Exception ex)
        {
          status = 0;
          description = ex.Message;
        }
        Show(() =>
        {
          if (id != m_loadId)
            return;
          HttpStatusCode = status;
          m_status = status + " " + description;
          Match title = Regex.Match(body, "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
          m_title = WebUtility.HtmlDecode(title.Groups[1].Value.Trim());
          string text = Regex.Replace(Regex.Replace(body, "<title>.*?</title>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline), "<[^>]*>", " ");
          m_text = WebUtility.HtmlDecode(Regex.Replace(text, @"\s+", " ").Trim());
          Invalidate();
          FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(this, url, status));
          LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(this, false));
        });
      });
    }

    /// <summary>Runs the action on the control's thread once it has a window, else at once (not once disposed).</summary>
    private void Show(Action action)
    {
      if (IsDisposed || Disposing)
        return;
      if (!IsHandleCreated)
        action();
      else
        try
        {
          BeginInvoke(action);
        }
        catch (InvalidOperationException)
        {
          // the window went away meanwhile
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      string text = Address + "\n" + m_status + "\n\n" + m_title + "\n\n" + m_text;
      foreach (string script in Scripts)
        text += "\n> " + script;
      TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
    }
  }
}
