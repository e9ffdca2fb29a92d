// Stand-in for CefSharp: the arguments of the browser events the project handles.
using System;

namespace CefSharp
{
  /// <summary>
  /// CefSharp's own arguments also carry CanGoBack, CanGoForward and CanReload; these carry only
  /// the browser and the loading flag.
  /// </summary>
  public class LoadingStateChangedEventArgs : EventArgs
  {
    public LoadingStateChangedEventArgs(IBrowser browser, bool isLoading)
    {
      Browser = browser;
      IsLoading = isLoading;
    }

    public IBrowser Browser { get; }
    public bool IsLoading { get; }
  }

  public class FrameLoadEndEventArgs : EventArgs
  {
    public FrameLoadEndEventArgs(IBrowser browser, string url, int httpStatusCode)
    {
      Browser = browser;
      Url = url;
      HttpStatusCode = httpStatusCode;
    }

    public IBrowser Browser { get; }
    public string Url { get; }
    public int HttpStatusCode { get; }
  }

  public class IsBrowserInitializedChangedEventArgs : EventArgs
  {
    public IsBrowserInitializedChangedEventArgs(bool isBrowserInitialized)
    {
      IsBrowserInitialized = isBrowserInitialized;
    }

    public bool IsBrowserInitialized { get; }
  }

  public class ConsoleMessageEventArgs : EventArgs
  {
    public ConsoleMessageEventArgs(string message)
    {
      Message = message;
    }

    public string Message { get; }
  }

  public class StatusMessageEventArgs : EventArgs
  {
    public StatusMessageEventArgs(string value)
    {
      Value = value;
    }

    public string Value { get; }
  }
}
