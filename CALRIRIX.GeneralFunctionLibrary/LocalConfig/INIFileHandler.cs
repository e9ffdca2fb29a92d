/*
 * Parses INI text once, in the constructor, into a map from section name to that section's
 * key/value map, and GetValue looks values up there. Section and key lookups ignore case, and the
 * reader is disposed after parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CALRIRIX.GeneralFunctionLibrary.LocalConfig
{
  /// <summary>Reads an INI file ([section] lines, key=value lines); the reader is read once and closed.</summary>
  public class INIFileHandler
  {
    private readonly Dictionary<string, Dictionary<string, string>> m_sections =
      new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

    public INIFileHandler(TextReader reader)
    {
      using (reader)
      {
        Dictionary<string, string> section = null;
        string line;
        while ((line = reader.ReadLine()) != null)
        {
          line = line.Trim();
          if (line.StartsWith("[") && line.EndsWith("]"))
          {
            string name = line.Substring(1, line.Length - 2).Trim();
            // A repeated section header reuses the existing map, so its keys merge with the
            // earlier block; a later duplicate key overwrites the earlier value.
            if (!m_sections.TryGetValue(name, out section))
              m_sections[name] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
          }
          else if (section != null && line.IndexOf('=') > 0 && !line.StartsWith(";"))
          {
            // Only the first '=' splits the line, so "a=b=c" gives key "a" and value "b=c". Lines
            // before any header, lines starting with ';' and lines starting with '=' are skipped.
            int eq = line.IndexOf('=');
            section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
          }
        }
      }
    }

    /// <summary>The value of the key in the section, or "" when there is none.</summary>
    public string GetValue(string section, string key)
    {
      Dictionary<string, string> values;
      string value;
      if (m_sections.TryGetValue(section, out values) && values.TryGetValue(key, out value))
        return value;
      return "";
    }
  }
}
