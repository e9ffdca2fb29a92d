using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace L2AutoTradeCommn
{
  /// <summary>
  /// The wire format of the link: one text line per message, the message's class name and then a
  /// Name=Value field per public settable property (ClientID stays on its side), separated by tabs;
  /// backslash, tab and line breaks in values are escaped (\\, \t, \n, \r). Numbers use the invariant culture.
  /// </summary>
  public static class DatacontractTranslator
  {
    public static string ToPortableMessage(IPortableRepresentable message)
    {
      var line = new StringBuilder(message.GetType().Name);
      foreach (var field in Fields(message))
        line.Append('\t').Append(field.Key).Append('=').Append(Escape(field.Value));
      return line.ToString();
    }

    /// <summary>The message of a line; null for an unknown message class.</summary>
    public static IPortableRepresentable FromPortableMessage(string line)
    {
      string[] parts = line.Split('\t');
      Type type = typeof(DatacontractTranslator).Assembly.GetType(typeof(IPortableRepresentable).Namespace + "." + parts[0]);
      if (type == null || type.IsAbstract || !typeof(IPortableRepresentable).IsAssignableFrom(type))
        return null;
      var message = (IPortableRepresentable)Activator.CreateInstance(type);
      foreach (string part in parts.Skip(1))
      {
        int eq = part.IndexOf('=');
        PropertyInfo property = eq > 0 ? Property(type, part.Substring(0, eq)) : null;
        if (property != null)
          property.SetValue(message, Convert.ChangeType(Unescape(part.Substring(eq + 1)), property.PropertyType, CultureInfo.InvariantCulture));
      }
      return message;
    }

    internal static IEnumerable<KeyValuePair<string, string>> Fields(IPortableRepresentable message)
    {
      return from p in message.GetType().GetProperties()
             where p.CanWrite && p.GetSetMethod() != null && p.Name != "ClientID"
             let value = p.GetValue(message)
             where value != null
             select new KeyValuePair<string, string>(p.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
    }

    private static PropertyInfo Property(Type type, string name)
    {
      PropertyInfo property = type.GetProperty(name);
      return property != null && property.GetSetMethod() != null && name != "ClientID" ? property : null;
    }

    private static string Escape(string value)
    {
      return value.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
    }

    private static string Unescape(string value)
    {
      var text = new StringBuilder(value.Length);
      for (int i = 0; i < value.Length; i++)
      {
        char c = value[i];
        if (c == '\\' && i + 1 < value.Length)
        {
          c = value[++i];
          c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
        }
        text.Append(c);
      }
      return text.ToString();
    }
  }
}
