using System;
using System.Xml;

namespace CALRIRIX.GeneralFunctionLibrary.Launcher
{
  /// <summary>
  /// What a plug-in is launched with: the XML arguments given to L2Application.CreateComponent
  /// (e.g. "&lt;ID&gt;12&lt;/ID&gt;"), and the price update throttles in milliseconds
  /// (&lt;Level1Throttle&gt;, &lt;Level2Throttle&gt; in the arguments, else 200).
  /// </summary>
  public class PluginParameters
  {
    private const uint DefaultThrottle = 200;

    public PluginParameters(string parameters)
    {
      Parameters = parameters ?? string.Empty;
    }

    public string Parameters { get; private set; }

    public uint Level1Throttle
    {
      get { return ReadThrottle("Level1Throttle"); }
    }

    public uint Level2Throttle
    {
      get { return ReadThrottle("Level2Throttle"); }
    }

    private uint ReadThrottle(string name)
    {
      uint value;
      return uint.TryParse(GetValue(name), out value) ? value : DefaultThrottle;
    }

    /// <summary>The text of the first element of that name in the arguments, or null.</summary>
    public string GetValue(string name)
    {
      if (Parameters.IndexOf("<" + name, StringComparison.Ordinal) < 0)
        return null;
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<Args>" + Parameters + "</Args>");
        XmlNode node = doc.DocumentElement.SelectSingleNode("//" + name);
        return node == null ? null : node.InnerText;
      }
      catch (XmlException)
      {
        return null;
      }
    }
  }
}
