// Stand-in for the broker's servers: the console program. Ports come from the command line
// (--port name=N, e.g. --port fix=9401 --port http=9402) or App.config (port.NAME); 0 = any free port.
// Each listener prints "LISTENING name port" on start, then "READY". Commands on stdin: "drop" closes
// every client connection, "quit" (or the end of stdin) stops the server.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;

namespace MarketServer
{
  public static class Program
  {
    public static int Main(string[] args)
    {
      var ports = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
      foreach (string key in ConfigurationManager.AppSettings.AllKeys)
        if (key.StartsWith("port.", StringComparison.Ordinal))
          ports[key.Substring(5)] = int.Parse(ConfigurationManager.AppSettings[key], CultureInfo.InvariantCulture);
      string dataFile = ConfigurationManager.AppSettings["dataFile"] ?? "marketdata.xml";
      int tick = int.Parse(ConfigurationManager.AppSettings["tickMilliseconds"] ?? "250", CultureInfo.InvariantCulture);

      for (int i = 0; i < args.Length; i++)
      {
        string value = i + 1 < args.Length ? args[i + 1] : null;
        switch (args[i])
        {
          case "--port":
            string[] kv = value.Split('=');
            ports[kv[0]] = int.Parse(kv[1], CultureInfo.InvariantCulture);
            i++;
            break;
          case "--data": dataFile = value; i++; break;
          case "--tick-ms": tick = int.Parse(value, CultureInfo.InvariantCulture); i++; break;
          default:
            Console.Error.WriteLine("usage: MarketServer.exe [--port fix=N] [--port http=N] [--data file.xml] [--tick-ms N]");
            return 2;
        }
      }
      if (!Path.IsPathRooted(dataFile))
        dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataFile);

      var server = new Server(MarketData.Load(dataFile), ports, tick);
      server.Start();

      // the end of stdin (the starter went away) stops the server like "quit"
      string line;
      while ((line = Console.In.ReadLine()) != null)
      {
        line = line.Trim();
        if (line == "quit")
          break;
        if (line == "drop")
          server.DropAll();
      }
      server.Stop();
      return 0;
    }
  }
}
