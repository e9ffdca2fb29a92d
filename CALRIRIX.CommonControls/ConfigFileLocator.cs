using System;
using System.IO;
using System.Security;
using CALRIRIX.Business.Rest;
using CALRIRIX.GeneralFunctionLibrary.LocalConfig;

namespace CALRIRIX.CommonControls
{
  /// <summary>
  /// Finds the settings files that ship with the launcher. The web page settings (IEControl.xml, or
  /// IEControl.&lt;environment&gt;.xml for another environment) give their URLs under [SERVER], the
  /// broker's web server (the "http" server of Servers.xml); the path given is a copy with it filled in,
  /// in the account's config folder.
  /// </summary>
  public class ConfigFileLocator : IConfigFileLocator
  {
    public string GetIEControlConfigPath(string environment)
    {
      string name = string.IsNullOrEmpty(environment) ? "IEControl.xml" : "IEControl." + environment + ".xml";
      string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
      if (!File.Exists(shipped))
        return shipped;
      string path = Path.Combine(LocalConfigAccess.ConfigDir, name);
      File.WriteAllText(path, File.ReadAllText(shipped).Replace("[SERVER]", SecurityElement.Escape(RestClient.BaseUrl)));
      return path;
    }
  }
}
