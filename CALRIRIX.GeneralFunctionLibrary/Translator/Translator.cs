using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace CALRIRIX.GeneralFunctionLibrary.Translator
{
  public interface ITranslator
  {
    string GetWord(string key);
  }

  /// <summary>
  /// The program's words by key, read from Translations.xml beside the program:
  /// &lt;Translations&gt;&lt;Word Key="Toolbar_Search" Text="Search"/&gt;...&lt;/Translations&gt;.
  /// </summary>
  public class Translator : ITranslator
  {
    private static Translator s_instance;
    private static readonly object s_lock = new object();
    private readonly Dictionary<string, string> m_words = new Dictionary<string, string>();

    public static string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Translations.xml");

    public static Translator Instance
    {
      get
      {
        lock (s_lock)
        {
          if (s_instance == null)
            s_instance = new Translator(FilePath);
          return s_instance;
        }
      }
    }

    private Translator(string filePath)
    {
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.Load(filePath);
        foreach (XmlElement word in doc.SelectNodes("/Translations/Word"))
          m_words[word.GetAttribute("Key")] = word.GetAttribute("Text");
      }
      catch (Exception e)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "Error reading translations from " + filePath, e);
      }
    }

    /// <summary>The word for the key; a key without a word is returned as it is (and logged).</summary>
    public string GetWord(string key)
    {
      string word;
      if (key != null && m_words.TryGetValue(key, out word))
        return word;
      Logger.Logger.Log(Logger.LogLevel.DEBUG, "No translation for '" + key + "'");
      return key;
    }

    /// <summary>For text that may or may not be a key: the word when there is one, else the text unchanged.</summary>
    public string GetSafeWord(string text)
    {
      string word;
      if (!string.IsNullOrEmpty(text) && m_words.TryGetValue(text, out word))
        return word;
      return text;
    }
  }
}
