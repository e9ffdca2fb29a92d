using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
  /// <summary>A line of Components.xml: a screen the launcher can create.</summary>
  public class ComponentInfo
  {
    public string Name;
    public string Caption;
    /// <summary>Assembly name (without .dll) found beside the launcher.</summary>
    public string Assembly;
    public string Type;
    /// <summary>Command (IL2ApplicationCommands.Action) that opens this screen for an object, or null.</summary>
    public string Action;
    /// <summary>Whether the launcher's toolbar has a button for it.</summary>
    public bool Toolbar;
  }

  /// <summary>What it takes to open a window again at the next start.</summary>
  public class LaunchDetails
  {
    public string ComponentName;
    public string UniqueID;
    public string Parameters;
    public string PersistantObjectData;
    public Point? Location;
    public Size? Size;
  }

  /// <summary>
  /// The launcher's registry: component name -> plug-in type, read from Components.xml beside the
  /// program. Creates, shows, finds and closes the plug-in windows, and keeps their launch details so
  /// that they are opened again at the next start.
  /// </summary>
  public static class L2Application
  {
    private class OpenComponent
    {
      public ComponentInfo Info;
      public object Instance;
      public Form Window;
      public string Parameters;
      public string PersistantObjectData;
      public string UniqueID;
      public EventHandler ClosedHandler;

      public IL2DotNetLauncherPlugin Plugin
      {
        get { return Instance as IL2DotNetLauncherPlugin; }
      }
    }

    private static readonly List<OpenComponent> s_open = new List<OpenComponent>();
    private static List<ComponentInfo> s_components;

    public static string ComponentsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Components.xml");

    /// <summary>Set by the launcher; null when no launcher runs.</summary>
    public static IL2ApplicationCommands Commands { get; set; }

    /// <summary>Where a new window goes when it allows the launcher to place it (RepositionAllowed).</summary>
    public static Point? NewWindowLocation { get; set; }

    public static IList<ComponentInfo> Components
    {
      get
      {
        if (s_components == null)
          s_components = ReadComponents(ComponentsFile);
        return s_components.AsReadOnly();
      }
    }

    /// <summary>Reads the components file again (after ComponentsFile changed).</summary>
    public static void ReloadComponents()
    {
      s_components = null;
    }

    private static List<ComponentInfo> ReadComponents(string file)
    {
      List<ComponentInfo> components = new List<ComponentInfo>();
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.Load(file);
        foreach (XmlElement element in doc.SelectNodes("/Components/Component"))
        {
          components.Add(new ComponentInfo
          {
            Name = element.GetAttribute("Name"),
            Caption = element.HasAttribute("Caption") ? element.GetAttribute("Caption") : element.GetAttribute("Name"),
            Assembly = element.GetAttribute("Assembly"),
            Type = element.GetAttribute("Type"),
            Action = element.HasAttribute("Action") ? element.GetAttribute("Action") : null,
            Toolbar = element.GetAttribute("Toolbar") != "false"
          });
        }
      }
      catch (Exception e)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "Error reading components from " + file, e);
      }
      return components;
    }

    public static ComponentInfo FindComponent(string name)
    {
      foreach (ComponentInfo info in Components)
        if (string.Equals(info.Name, name, StringComparison.OrdinalIgnoreCase))
          return info;
      return null;
    }

    /// <summary>The plug-ins now open, oldest first.</summary>
    public static IList<object> OpenComponents
    {
      get { return s_open.ConvertAll(o => o.Instance).AsReadOnly(); }
    }

    /// <summary>
    /// Creates the component registered under the name, hands it its parameters and shows it.
    /// Returns the plug-in, or null (logged) when the name is unknown or its type cannot be created.
    /// </summary>
    public static object CreateComponent(string componentName, string xmlArgs)
    {
      ComponentInfo info = FindComponent(componentName);
      if (info == null)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "CreateComponent: unknown component '" + componentName + "'");
        return null;
      }
      OpenComponent open = s_open.Find(o => o.Info == info && o.Plugin == null && o.Instance is IUpdateParams);
      if (open != null)
      {
        ((IUpdateParams)open.Instance).UpdateParams = new PluginParameters(xmlArgs);
        open.Window.Activate();
        return open.Instance;
      }
      return Launch(info, xmlArgs, null, null);
    }

    /// <summary>
    /// Opens the component registered for the command with the object. An open window of it that
    /// takes updates (IL2DotNetLauncherPlugin2) is given the object instead. False when no component
    /// is registered for the command.
    /// </summary>
    public static bool LaunchForAction(string action, object obj)
    {
      foreach (ComponentInfo info in Components)
      {
        if (!string.Equals(info.Action, action, StringComparison.OrdinalIgnoreCase))
          continue;
        OpenComponent open = s_open.Find(o => o.Info == info && o.Instance is IL2DotNetLauncherPlugin2);
        if (open != null)
        {
          ((IL2DotNetLauncherPlugin2)open.Instance).UpdateParams(obj);
          open.Window.Activate();
          return true;
        }
        return Launch(info, "", obj, null) != null;
      }
      return false;
    }

    /// <summary>Brings the open window of the component that shows the data to the front.</summary>
    public static bool SetFocusToExistingComponent(string componentName, string dataId)
    {
      OpenComponent open = FindOpen(componentName, dataId);
      if (open == null)
        return false;
      if (open.Window.WindowState == FormWindowState.Minimized)
        open.Window.WindowState = FormWindowState.Normal;
      open.Window.Activate();
      return true;
    }

    /// <summary>A plug-in reports what it must be opened with at the next start.</summary>
    public static void UpdateComponentLaunchDetails(string componentName, string dataId, string persistantObjectData)
    {
      OpenComponent open = FindOpen(componentName, dataId);
      if (open == null)
        open = s_open.FindLast(o => string.Equals(o.Info.Name, componentName, StringComparison.OrdinalIgnoreCase));
      if (open == null)
      {
        Logger.Logger.Log(Logger.LogLevel.WARNING, "UpdateComponentLaunchDetails: no open component '" + componentName + "'");
        return;
      }
      open.PersistantObjectData = persistantObjectData;
    }

    private static OpenComponent FindOpen(string componentName, string dataId)
    {
      return s_open.Find(o => string.Equals(o.Info.Name, componentName, StringComparison.OrdinalIgnoreCase)
                              && o.Plugin != null && o.Plugin.DataID == dataId);
    }

    private static object Launch(ComponentInfo info, string xmlArgs, object obj, LaunchDetails details)
    {
      object instance;
      try
      {
        Type type = System.Reflection.Assembly.Load(info.Assembly).GetType(info.Type, true);
        // A control made with the translator (its only constructor) gets the program's.
        instance = type.GetConstructor(new[] { typeof(Translator.Translator) }) != null && type.GetConstructor(Type.EmptyTypes) == null
          ? Activator.CreateInstance(type, Translator.Translator.Instance) : Activator.CreateInstance(type);
      }
      catch (Exception e)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "Cannot create component '" + info.Name + "' (" + info.Type + ", " + info.Assembly + ")", e);
        return null;
      }

      OpenComponent open = new OpenComponent { Info = info, Instance = instance, Parameters = xmlArgs ?? "" };
      open.Window = instance as Form ?? HostControl(info, instance as Control);
      if (open.Window == null)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "Component '" + info.Name + "' is not a window or control");
        return null;
      }

      IL2DotNetLauncherPlugin plugin = open.Plugin;
      if (plugin != null)
      {
        open.UniqueID = details != null && !string.IsNullOrEmpty(details.UniqueID) ? details.UniqueID : Guid.NewGuid().ToString();
        plugin.UniqueID = open.UniqueID;
        IL2DotNetLauncherPlugin2 plugin2 = plugin as IL2DotNetLauncherPlugin2;
        object launchObject = obj;
        if (launchObject == null && details != null && !string.IsNullOrEmpty(details.PersistantObjectData))
          launchObject = details.PersistantObjectData;
        // a screen opened by name for a symbol (<Symbol> in the arguments) is given that symbol
        if (launchObject == null)
          launchObject = new PluginParameters(open.Parameters).GetValue("Symbol");
        if (plugin2 != null && launchObject != null)
        {
          plugin.PluginParam = plugin2.CreatePluginParams(launchObject, open.Parameters);
          open.PersistantObjectData = plugin2.PersistantObjectData;
        }
        else
          plugin.PluginParam = new PluginParameters(open.Parameters);
        open.ClosedHandler = (sender, e) => open.Window.BeginInvoke((MethodInvoker)(() => Close(open)));
        plugin.PluginClosed += open.ClosedHandler;
      }
      else if (open.Window != instance)
        HandOnToControl(open);
      else if (instance is IUpdateParams)
        ((IUpdateParams)instance).UpdateParams = new PluginParameters(open.Parameters);

      if (details != null)
      {
        if (details.Location.HasValue && (plugin == null || plugin.RestoreLocationAfterShutdown))
        {
          open.Window.StartPosition = FormStartPosition.Manual;
          open.Window.Location = details.Location.Value;
        }
        if (details.Size.HasValue && (plugin == null || plugin.RestoreSizeAfterShutdown))
          open.Window.Size = details.Size.Value;
      }
      else if (NewWindowLocation.HasValue && (plugin == null || plugin.RepositionAllowed))
      {
        open.Window.StartPosition = FormStartPosition.Manual;
        open.Window.Location = NewWindowLocation.Value;
      }

      open.Window.FormClosed += (sender, e) => s_open.Remove(open);
      s_open.Add(open);
      open.Window.Show();

      IL2PluginConfig config = instance as IL2PluginConfig;
      PluginConfigOptions options = config == null ? null : config.ConfigurationOptions as PluginConfigOptions;
      if (options != null)
        options.ApplyStoredOptions();
      return instance;
    }

    /// <summary>A component that is a control, not a window, is shown in a window of its own.</summary>
    private static Form HostControl(ComponentInfo info, Control control)
    {
      if (control == null)
        return null;
      Form host = new Form { Text = info.Caption, ClientSize = control.Size };
      control.Dock = DockStyle.Fill;
      host.Controls.Add(control);
      return host;
    }

    /// <summary>A control shown in a window is given its parameters (PluginParam) before it loads, and its
    /// Close event closes the window.</summary>
    private static void HandOnToControl(OpenComponent open)
    {
      PropertyInfo param = open.Instance.GetType().GetProperty("PluginParam", typeof(PluginParameters));
      if (param != null)
        param.SetValue(open.Instance, new PluginParameters(open.Parameters));
      EventInfo close = open.Instance.GetType().GetEvent("Close", BindingFlags.Instance | BindingFlags.Public);
      if (close != null && close.EventHandlerType == typeof(EventHandler))
        close.AddEventHandler(open.Instance, (EventHandler)((sender, e) => open.Window.BeginInvoke((MethodInvoker)(() => Close(open)))));
    }

    private static void Close(OpenComponent open)
    {
      if (open.Plugin != null && open.ClosedHandler != null)
        open.Plugin.PluginClosed -= open.ClosedHandler;
      open.ClosedHandler = null;
      if (!open.Window.IsDisposed)
        open.Window.Close();
      s_open.Remove(open);
    }

    /// <summary>The launch details of every open window.</summary>
    public static List<LaunchDetails> GetLaunchDetails()
    {
      List<LaunchDetails> result = new List<LaunchDetails>();
      foreach (OpenComponent open in s_open)
      {
        IL2DotNetLauncherPlugin plugin = open.Plugin;
        IL2DotNetLauncherPlugin2 plugin2 = plugin as IL2DotNetLauncherPlugin2;
        Rectangle bounds = open.Window.WindowState == FormWindowState.Normal ? open.Window.Bounds : open.Window.RestoreBounds;
        LaunchDetails details = new LaunchDetails
        {
          ComponentName = open.Info.Name,
          UniqueID = open.UniqueID,
          Parameters = open.Parameters,
          PersistantObjectData = plugin2 != null && !string.IsNullOrEmpty(plugin2.PersistantObjectData)
            ? plugin2.PersistantObjectData : open.PersistantObjectData
        };
        if (plugin == null || plugin.RestoreLocationAfterShutdown)
          details.Location = bounds.Location;
        if (plugin == null || plugin.RestoreSizeAfterShutdown)
          details.Size = bounds.Size;
        result.Add(details);
      }
      return result;
    }

    /// <summary>Writes the launch details of the open windows to the file.</summary>
    public static void SaveLaunchDetails(string file)
    {
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<OpenComponents/>");
        foreach (LaunchDetails details in GetLaunchDetails())
        {
          XmlElement element = doc.CreateElement("Component");
          element.SetAttribute("Name", details.ComponentName);
          element.SetAttribute("UniqueID", details.UniqueID ?? "");
          element.SetAttribute("Parameters", details.Parameters ?? "");
          element.SetAttribute("Data", details.PersistantObjectData ?? "");
          if (details.Location.HasValue)
            element.SetAttribute("Location", details.Location.Value.X + "," + details.Location.Value.Y);
          if (details.Size.HasValue)
            element.SetAttribute("Size", details.Size.Value.Width + "," + details.Size.Value.Height);
          doc.DocumentElement.AppendChild(element);
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
        doc.Save(file);
      }
      catch (Exception e)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "Error saving open components to " + file, e);
      }
    }

    /// <summary>Opens again the windows saved in the file by SaveLaunchDetails.</summary>
    public static void RestoreComponents(string file)
    {
      if (!File.Exists(file))
        return;
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.Load(file);
        foreach (XmlElement element in doc.SelectNodes("/OpenComponents/Component"))
        {
          ComponentInfo info = FindComponent(element.GetAttribute("Name"));
          if (info == null)
          {
            Logger.Logger.Log(Logger.LogLevel.WARNING, "Not restoring unknown component '" + element.GetAttribute("Name") + "'");
            continue;
          }
          int[] location = ReadPair(element.GetAttribute("Location"));
          int[] size = ReadPair(element.GetAttribute("Size"));
          Launch(info, element.GetAttribute("Parameters"), null, new LaunchDetails
          {
            ComponentName = info.Name,
            UniqueID = element.GetAttribute("UniqueID"),
            PersistantObjectData = element.GetAttribute("Data"),
            Location = location == null ? (Point?)null : new Point(location[0], location[1]),
            Size = size == null ? (Size?)null : new Size(size[0], size[1])
          });
        }
      }
      catch (Exception e)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "Error restoring open components from " + file, e);
      }
    }

    private static int[] ReadPair(string text)
    {
      string[] parts = text.Split(',');
      int a, b;
      if (parts.Length == 2 && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out a)
          && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out b))
        return new[] { a, b };
      return null;
    }

    /// <summary>
    /// At application shutdown: tells the plug-ins (OnApplicationShutdown, SaveLayout) and closes them.
    /// Save the launch details first.
    /// </summary>
    public static void ShutdownComponents()
    {
      foreach (OpenComponent open in s_open.ToArray())
      {
        try
        {
          IL2DotNetLauncherPlugin3 plugin3 = open.Instance as IL2DotNetLauncherPlugin3;
          if (plugin3 != null)
            plugin3.OnApplicationShutdown();
          IL2DotNetLauncherPlugin4 plugin4 = open.Instance as IL2DotNetLauncherPlugin4;
          if (plugin4 != null)
            plugin4.SaveLayout();
        }
        catch (Exception e)
        {
          Logger.Logger.Log(Logger.LogLevel.Error, "Error shutting down component '" + open.Info.Name + "'", e);
        }
        Close(open);
      }
    }
  }
}
