/*
 * Writes timestamped log lines to one shared file. The static Log helpers write lines without a
 * source name, while Logger instances prefix each line with the short name of the type they were
 * created for. Every call goes through Write, which drops messages below the static Level, formats
 * the line, and appends it under a static lock, falling back to standard error on an IOException.
 * Level and LogFile are public static fields, so changing either one affects every logger at once.
 */
using System;
using System.IO;

namespace CALRIRIX.GeneralFunctionLibrary.Logger
{
  /// <summary>
  /// Declaration order is the severity order, because Write compares levels numerically; with the
  /// default INFO level, only DEBUG messages are dropped.
  /// </summary>
  public enum LogLevel { DEBUG, INFO, MINOR, WARNING, MAJOR, Error, CRITICAL }

  public interface ILogger
  {
    void Debug(string format, params object[] args);
    void Info(string format, params object[] args);
    void Warn(string message, Exception ex = null);
    void Error(string format, params object[] args);
    void Error(Exception ex);
    bool IsDebugEnabled();
  }

  /// <summary>
  /// The program's log: static calls for the whole program, instances named after the type that logs.
  /// Lines go to CALRIRIX.log in the user's config folder (or the file LogFile names).
  /// </summary>
  public class Logger : ILogger
  {
    private static readonly object s_lock = new object();
    private readonly string m_name;

    public static string LogFile = Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CALRIRIX", "CALRIRIX.log");

    public static LogLevel Level = LogLevel.INFO;

    public Logger(Type type)
    {
      m_name = type.Name;
    }

    public static void Log(LogLevel level, string message, Exception ex = null)
    {
      Write(level, null, message, ex);
    }

    public static void LogDebug(string message, Exception ex = null) { Log(LogLevel.DEBUG, message, ex); }
    public static void LogInfo(string message, Exception ex = null) { Log(LogLevel.INFO, message, ex); }
    public static void LogError(string message, Exception ex = null) { Log(LogLevel.Error, message, ex); }
    public static void LogCritical(string message, Exception ex = null) { Log(LogLevel.CRITICAL, message, ex); }

    public void Debug(string format, params object[] args) { Write(LogLevel.DEBUG, m_name, Format(format, args), null); }
    public void Info(string format, params object[] args) { Write(LogLevel.INFO, m_name, Format(format, args), null); }
    public void Warn(string message, Exception ex = null) { Write(LogLevel.WARNING, m_name, message, ex); }
    public void Warn(string format, params object[] args) { Write(LogLevel.WARNING, m_name, Format(format, args), null); }
    public void Error(string format, params object[] args) { Write(LogLevel.Error, m_name, Format(format, args), null); }
    public void Error(Exception ex) { Write(LogLevel.Error, m_name, ex.Message, ex); }
    /// <summary>
    /// True only when Level is DEBUG, the lowest value.
    /// </summary>
    public static bool IsDebugEnabled() { return Level <= LogLevel.DEBUG; }
    bool ILogger.IsDebugEnabled() { return IsDebugEnabled(); }

    private static string Format(string format, object[] args)
    {
      // Without args the text is used as it is, so braces in a plain message do not make
      // string.Format throw.
      return args == null || args.Length == 0 ? format : string.Format(format, args);
    }

    private static void Write(LogLevel level, string name, string message, Exception ex)
    {
      if (level < Level)
        return;
      // Example: an instance for a type named Foo logging Info("x") gives "<timestamp> INFO Foo:
      // x"; an exception adds a new line holding its ToString output.
      string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}{3}{4}", DateTime.Now, level,
        name == null ? "" : name + ": ", message, ex == null ? "" : Environment.NewLine + ex);
      lock (s_lock)
      {
        try
        {
          Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
          File.AppendAllText(LogFile, line + Environment.NewLine);
        }
        catch (IOException)
        {
          Console.Error.WriteLine(line);
        }
      }
    }
  }
}
