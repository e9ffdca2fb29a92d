using System;
using System.IO;
using System.Xml.Serialization;

namespace CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem
{
  /// <summary>
  /// Keeps one settings object (Storage) in an XML file. Save with "B" keeps the previous file as
  /// file.bak, which Load reads when the file itself is missing or unreadable.
  /// </summary>
  public class XmlConfigurationService<T> where T : class, new()
  {
    private static readonly XmlSerializer s_serializer = new XmlSerializer(typeof(T));

    public T Storage { get; private set; } = new T();

    public void Save(string path, string options)
    {
      path = LocalPath(path);
      try
      {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        if (options == "B" && File.Exists(path))
          File.Copy(path, path + ".bak", true);
        using (StreamWriter writer = new StreamWriter(path))
          s_serializer.Serialize(writer, Storage);
      }
      catch (Exception e)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "Error saving " + path, e);
      }
    }

    /// <summary>Without a readable file the storage starts with its defaults.</summary>
    public void Load(string path)
    {
      path = LocalPath(path);
      Storage = Read(path) ?? Read(path + ".bak") ?? new T();
    }

    private static T Read(string path)
    {
      if (!File.Exists(path))
        return null;
      try
      {
        using (StreamReader reader = new StreamReader(path))
          return (T)s_serializer.Deserialize(reader);
      }
      catch (Exception e)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "Error reading " + path, e);
        return null;
      }
    }

    /// <summary>The callers write Windows paths (.\Config\...); the separator of this system is used.</summary>
    private static string LocalPath(string path)
    {
      return path.Replace('\\', Path.DirectorySeparatorChar);
    }
  }
}
