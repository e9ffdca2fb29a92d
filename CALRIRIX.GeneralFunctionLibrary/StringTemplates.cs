using System;
using System.Media;

namespace CALRIRIX.GeneralFunctionLibrary
{
  /// <summary>Expands the environment variables (%NAME%) of a path or text.</summary>
  public static class StringTemplates
  {
    public static void Replace(ref string text)
    {
      text = Environment.ExpandEnvironmentVariables(text);
    }
  }

  public static class DialogUtils
  {
    /// <summary>Plays a .wav file; a file that cannot be played is logged.</summary>
    public static void PlaySound(string file)
    {
      try
      {
        using (var player = new SoundPlayer(file))
          player.Play();
      }
      catch (Exception ex)
      {
        Logger.Logger.LogError("Cannot play sound " + file, ex);
      }
    }

    public static void PlaySound(SystemSound sound)
    {
      sound.Play();
    }
  }
}
