using System;
using System.Drawing;

namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
  /// <summary>A screen that the launcher creates by component name (see L2Application).</summary>
  public interface IL2DotNetLauncherPlugin
  {
    /// <summary>Raised when the user closes the window; the launcher then closes it for good.</summary>
    event EventHandler PluginClosed;
    string UniqueID { get; set; }
    PluginParameters PluginParam { set; }
    Point Location { get; }
    /// <summary>What the window shows; with the component name it finds an open window again.</summary>
    string DataID { get; }
    bool RestoreLocationAfterShutdown { get; }
    bool RestoreSizeAfterShutdown { get; }
    /// <summary>Whether the launcher may place a new window of this kind itself.</summary>
    bool RepositionAllowed { get; }
  }

  /// <summary>A plug-in launched for an object (an order, an instrument, a symbol ...).</summary>
  public interface IL2DotNetLauncherPlugin2 : IL2DotNetLauncherPlugin
  {
    PluginParameters CreatePluginParams(object obj, string additionalParameters);
    /// <summary>What the plug-in needs to be opened again at the next start (passed to CreatePluginParams).</summary>
    string PersistantObjectData { get; }
    void UpdateParams(object obj);
  }

  /// <summary>A plug-in told when the application shuts down, with named toolbar layouts.</summary>
  public interface IL2DotNetLauncherPlugin3 : IL2DotNetLauncherPlugin
  {
    void OnApplicationShutdown();
    void SaveToolbarLayout(string layoutName);
    void LoadToolbarLayout(string layoutName);
  }

  /// <summary>A plug-in that saves its own layout when the application shuts down.</summary>
  public interface IL2DotNetLauncherPlugin4 : IL2DotNetLauncherPlugin
  {
    void SaveLayout();
  }

  /// <summary>A plug-in whose options live in the local config repository.</summary>
  public interface IL2PluginConfig
  {
    IL2LocalConfigRepositoryPluginHandle ConfigurationOptions { get; }
  }

  /// <summary>A control that takes new parameters while open.</summary>
  public interface IUpdateParams
  {
    PluginParameters UpdateParams { set; }
  }

  public delegate void PluginConfigChangeEventDelegate(string configOptionName, string configOptionValue);

  /// <summary>A plug-in's handle on the local config repository.</summary>
  public interface IL2LocalConfigRepositoryPluginHandle
  {
    /// <summary>Registers an option: its value is the stored one, else the default; onChange hears of changes.</summary>
    void AddConfigOption(string name, string defaultValue, PluginConfigChangeEventDelegate onChange);
    /// <summary>Hears of changes to an option that the launcher or another plug-in owns.</summary>
    void SubscribeToGlobalConfigOption(string name, PluginConfigChangeEventDelegate onChange);
    string GetOption(string name);
    /// <summary>Stores the new value and tells the other open plug-ins that use the option.</summary>
    void InformLauncherOfConfigChange(string name, string value);
  }

  /// <summary>The launcher's commands that plug-ins call (L2Application.Commands).</summary>
  public interface IL2ApplicationCommands
  {
    void Action(string command, object parameter);
  }
}
