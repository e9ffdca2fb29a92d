using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace CALRIRIX.Business
{
  /// <summary>
  /// Host, user and ports of the broker's servers, read from Servers.xml (shipped with the launcher,
  /// next to the program). Set SettingsPath to read another file (tests point it at their own server).
  /// </summary>
  public static class ServerSettings
  {
    public const string FileName = "Servers.xml";
    public const string DefaultServerName = "fix";

    private static readonly object s_lock = new object();
    private static string s_path;
    private static string s_host;
    private static string s_user;
    private static Dictionary<string, int> s_ports;

    public static string SettingsPath
    {
      get { return s_path ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName); }
      set
      {
        lock (s_lock)
        {
          s_path = value;
          s_ports = null;
        }
      }
    }

    public static string Host { get { Load(); return s_host; } }

    /// <summary>The user the program logs on as.</summary>
    public static string UserName { get { Load(); return s_user; } }

    /// <summary>The port of a named server; names the file does not list use the "fix" server.</summary>
    public static int GetPort(string serverName)
    {
      Load();
      int port;
      if (serverName != null && s_ports.TryGetValue(serverName, out port))
        return port;
      if (s_ports.TryGetValue(DefaultServerName, out port))
        return port;
      throw new InvalidOperationException("No port for server '" + serverName + "' in " + SettingsPath);
    }

    private static void Load()
    {
      lock (s_lock)
      {
        if (s_ports != null)
          return;
        var root = XDocument.Load(SettingsPath).Root;
        s_host = (string)root.Attribute("host") ?? "localhost";
        s_user = (string)root.Attribute("user") ?? Environment.UserName;
        var ports = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        foreach (var server in root.Elements("Server"))
          ports[(string)server.Attribute("name")] = int.Parse((string)server.Attribute("port"), CultureInfo.InvariantCulture);
        s_ports = ports;
      }
    }
  }
}
