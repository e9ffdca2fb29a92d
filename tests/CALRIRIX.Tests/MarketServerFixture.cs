using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using CALRIRIX.Business;
using Xunit;

namespace CALRIRIX.Tests
{
  /// <summary>
  /// Starts the MarketServer stand-in on free loopback ports and points CALRIRIX.Business at it
  /// (a Servers.xml of its own, set as ServerSettings.SettingsPath). Share it with
  /// [Collection(MarketServerCollection.Name)] on a test class.
  /// </summary>
  public class MarketServerFixture : IDisposable
  {
    public const string UserName = "tester";

    private readonly Process m_process;
    /// <summary>
    /// Ports are keyed by the listener name the server prints, matched case-insensitively, so
    /// Port("FIX") and Port("fix") find the same entry; a name printed twice keeps its last port.
    /// </summary>
    private readonly Dictionary<string, int> m_ports = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

    public MarketServerFixture()
    {
      string exe = FindServer();
      // Port 0 lets the system choose free ports, which the server then reports on its output;
      // redirected input carries the drop and quit commands.
      var info = new ProcessStartInfo("mono", "\"" + exe + "\" --port fix=0 --port http=0 --tick-ms 100")
      {
        UseShellExecute = false,
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
        WorkingDirectory = Path.GetDirectoryName(exe)
      };
      m_process = Process.Start(info);
      string line;
      // Lines not of the form "LISTENING <name> <port>" are skipped; e.g. "LISTENING fix 40123"
      // stores fix → 40123. A null line means the output ended before READY.
      while ((line = m_process.StandardOutput.ReadLine()) != null && line != "READY")
      {
        string[] parts = line.Split(' ');
        if (parts.Length == 3 && parts[0] == "LISTENING")
          m_ports[parts[1]] = int.Parse(parts[2]);
      }
      if (line == null)
        throw new InvalidOperationException("MarketServer did not start");

      // The process id in the file name keeps the files of separate runs apart.
      SettingsPath = Path.Combine(Path.GetTempPath(), "CALRIRIX.Tests.Servers." + m_process.Id + ".xml");
      var servers = new XElement("Servers", new XAttribute("host", "127.0.0.1"), new XAttribute("user", UserName));
      foreach (var port in m_ports)
        servers.Add(new XElement("Server", new XAttribute("name", port.Key), new XAttribute("port", port.Value)));
      new XDocument(servers).Save(SettingsPath);
      // Connections opened under earlier settings are closed before the new settings path is set.
      ServerConnection.CloseAll();
      ServerSettings.SettingsPath = SettingsPath;
    }

    public string SettingsPath { get; }

    /// <summary>The port of a listener of the server ("fix", "http", ...).</summary>
    public int Port(string name)
    {
      return m_ports[name];
    }

    /// <summary>Has the server close every client connection, as a broken link would.</summary>
    public void DropConnections()
    {
      m_process.StandardInput.WriteLine("drop");
      m_process.StandardInput.Flush();
    }

    public void Dispose()
    {
      try
      {
        m_process.StandardInput.WriteLine("quit");
        m_process.StandardInput.Flush();
        // Waits up to 3 seconds for the process to exit, then kills it; any exception is swallowed
        // so the connection close and the file delete below still run.
        if (!m_process.WaitForExit(3000))
          m_process.Kill();
      }
      catch (Exception)
      {
      }
      ServerConnection.CloseAll();
      File.Delete(SettingsPath);
    }

    private static string FindServer()
    {
      var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
      // Walks up from the test binaries' folder through each parent; at the root Parent is null,
      // the loop ends and the search fails.
      for (; dir != null; dir = dir.Parent)
      {
        string exe = Path.Combine(dir.FullName, "stubs", "MarketServer", "bin", "Debug", "MarketServer.exe");
        if (File.Exists(exe))
          return exe;
      }
      throw new FileNotFoundException("MarketServer.exe not built");
    }
  }

  [CollectionDefinition(Name)]
  public class MarketServerCollection : ICollectionFixture<MarketServerFixture>
  {
    public const string Name = "MarketServer";
  }
}
