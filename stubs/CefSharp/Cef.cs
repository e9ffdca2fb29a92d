// Stand-in for CefSharp: the engine start and stop (at process exit with ShutdownOnExit). There is no
// engine; the settings are only kept.
using System;
using System.Collections.Generic;
using CefSharp.WinForms;

namespace CefSharp
{
  public interface IBrowserProcessHandler
  {
  }

  public static class Cef
  {
    public static bool IsInitialized { get; private set; }

    /// <summary>The settings of the last Initialize.</summary>
    public static CefSettings Settings { get; private set; }

    public static bool Initialize(CefSettings settings, bool performDependencyCheck = true, IBrowserProcessHandler browserProcessHandler = null)
    {
      Settings = settings;
      IsInitialized = true;
      if (CefSharpSettings.ShutdownOnExit)
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => Shutdown();
      return true;
    }

    public static void Shutdown()
    {
      IsInitialized = false;
    }
  }

  public static class CefSharpSettings
  {
    public static bool ShutdownOnExit { get; set; }
    public static bool SubprocessExitIfParentProcessClosed { get; set; }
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
}
