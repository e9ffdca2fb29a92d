using System;
using System.IO;

namespace CALRIRIX.GeneralFunctionLibrary.Interfaces
{
  public interface IConfigFileLocator
  {
    string GetIEControlConfigPath(string environment);
  }
}

namespace CALRIRIX.GeneralFunctionLibrary
{
  /// <summary>Finds the configuration files that ship beside the program.</summary>
  public class ConfigFileLocator : Interfaces.IConfigFileLocator
  {
    /// <summary>The web pages the program opens (IEControl_&lt;environment&gt;.xml).</summary>
    public string GetIEControlConfigPath(string environment)
    {
      return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IEControl_" + environment + ".xml");
    }
  }
}
