/*
 * Stores option values as Option elements with Name and Value attributes in LocalConfig.xml, in
 * the account's local config folder. GetValue and SetValue reload the file on every call, so
 * nothing is cached, and both hold one static lock so that reads and writes in this process never
 * overlap. The Persistency and Watchlists folders are created, when missing, each time their paths
 * are read.
 */
using System;
using System.IO;
using System.Xml;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;

namespace CALRIRIX.GeneralFunctionLibrary.LocalConfig
{
  /// <summary>
  /// The local config repository: the account's folders and its option values (name = value) in
  /// .\Config\&lt;account&gt;\LocalConfig.xml.
  /// </summary>
  public static class LocalConfigAccess
  {
    private static readonly object s_lock = new object();

    public static string ConfigDir
    {
      get { return RemoteConfigService.Instance.LocalDirectory; }
    }

    public static string PersistencyDir
    {
      get { return SubDir("Persistency"); }
    }

    public static string WatchlistsDir
    {
      get { return SubDir("Watchlists"); }
    }

    private static string SubDir(string name)
    {
      string dir = Path.Combine(ConfigDir, name);
      Directory.CreateDirectory(dir);
      return dir;
    }

    private static string OptionsFile
    {
      get { return Path.Combine(ConfigDir, "LocalConfig.xml"); }
    }

    /// <summary>The stored value of an option, or null when none is stored.</summary>
    public static string GetValue(string name)
    {
      lock (s_lock)
      {
        XmlElement option = Find(LoadOptions(), name);
        // An Option element without a Value attribute yields "" rather than null.
        return option == null ? null : option.GetAttribute("Value");
      }
    }

    public static void SetValue(string name, string value)
    {
      lock (s_lock)
      {
        try
        {
          XmlDocument doc = LoadOptions();
          XmlElement option = Find(doc, name);
          if (option == null)
          {
            option = doc.CreateElement("Option");
            option.SetAttribute("Name", name);
            doc.DocumentElement.AppendChild(option);
          }
          // Null is stored as "", so a later GetValue returns "" for it, not null.
          option.SetAttribute("Value", value ?? "");
          doc.Save(OptionsFile);
        }
        catch (Exception e)
        {
          // Failures are only logged; the caller gets no sign that the value was not saved.
          Logger.Logger.Log(Logger.LogLevel.Error, "Error storing option " + name, e);
        }
      }
    }

    private static XmlElement Find(XmlDocument doc, string name)
    {
      // The first Option whose Name matches wins; the comparison is ordinal and case-sensitive.
      foreach (XmlElement option in doc.DocumentElement.SelectNodes("Option"))
        if (option.GetAttribute("Name") == name)
          return option;
      return null;
    }

    private static XmlDocument LoadOptions()
    {
      XmlDocument doc = new XmlDocument();
      try
      {
        if (File.Exists(OptionsFile))
        {
          doc.Load(OptionsFile);
          return doc;
        }
      }
      catch (Exception e)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "Error reading " + OptionsFile, e);
      }
      // A missing or unreadable file gives an empty LocalConfig root, so GetValue returns null and
      // SetValue starts a new file.
      doc.LoadXml("<LocalConfig/>");
      return doc;
    }
  }
}
