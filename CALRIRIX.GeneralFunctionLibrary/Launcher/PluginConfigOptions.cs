using System;
using System.Collections.Generic;
using CALRIRIX.GeneralFunctionLibrary.LocalConfig;

namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
  /// <summary>
  /// A plug-in's options in the local config repository (LocalConfigAccess). A change told to the
  /// launcher is stored and passed on to every other open plug-in that registered or subscribed to the
  /// option; the launcher hands the values (stored, or a registered option's default) to a plug-in's
  /// callbacks when it opens it.
  /// </summary>
  public class PluginConfigOptions : IL2LocalConfigRepositoryPluginHandle
  {
    private static readonly List<WeakReference> s_handles = new List<WeakReference>();

    private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();
    private readonly Dictionary<string, PluginConfigChangeEventDelegate> m_callbacks =
      new Dictionary<string, PluginConfigChangeEventDelegate>();
    private readonly List<string> m_stored = new List<string>();

    public PluginConfigOptions()
    {
      lock (s_handles)
      {
        s_handles.RemoveAll(h => !h.IsAlive);
        s_handles.Add(new WeakReference(this));
      }
    }

    public void AddConfigOption(string name, string defaultValue, PluginConfigChangeEventDelegate onChange)
    {
      string stored = LocalConfigAccess.GetValue(name);
      m_stored.Add(name);
      m_values[name] = stored ?? defaultValue;
      Subscribe(name, onChange);
    }

    public void SubscribeToGlobalConfigOption(string name, PluginConfigChangeEventDelegate onChange)
    {
      string stored = LocalConfigAccess.GetValue(name);
      if (stored != null)
      {
        m_stored.Add(name);
        m_values[name] = stored;
      }
      Subscribe(name, onChange);
    }

    private void Subscribe(string name, PluginConfigChangeEventDelegate onChange)
    {
      PluginConfigChangeEventDelegate existing;
      m_callbacks.TryGetValue(name, out existing);
      m_callbacks[name] = existing + onChange;
    }

    public string GetOption(string name)
    {
      string value;
      return m_values.TryGetValue(name, out value) ? value : null;
    }

    public void InformLauncherOfConfigChange(string name, string value)
    {
      m_values[name] = value;
      LocalConfigAccess.SetValue(name, value);
      List<PluginConfigOptions> others = new List<PluginConfigOptions>();
      lock (s_handles)
      {
        foreach (WeakReference handle in s_handles)
        {
          PluginConfigOptions other = handle.Target as PluginConfigOptions;
          if (other != null && other != this && other.m_callbacks.ContainsKey(name))
            others.Add(other);
        }
      }
      foreach (PluginConfigOptions other in others)
        other.Change(name, value);
    }

    private void Change(string name, string value)
    {
      m_values[name] = value;
      PluginConfigChangeEventDelegate callback;
      if (m_callbacks.TryGetValue(name, out callback) && callback != null)
      {
        try
        {
          callback(name, value);
        }
        catch (Exception e)
        {
          Logger.Logger.Log(Logger.LogLevel.Error, "Error applying option " + name, e);
        }
      }
    }

    /// <summary>Called by the launcher once the plug-in is open: hands each registered option's value (stored
    /// or default) and each stored subscribed value to its callback.</summary>
    public void ApplyStoredOptions()
    {
      foreach (string name in m_stored.ToArray())
        Change(name, m_values[name]);
    }
  }
}
