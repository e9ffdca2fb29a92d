using System;
using System.IO;

namespace CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem
{
  /// <summary>
  /// Knows the logged-in account, whose settings live in .\Config\&lt;account&gt;\, and keeps a copy of
  /// each settings file in the user's config store (StoreDirectory\&lt;account&gt;\) so that they follow the
  /// user to a fresh installation: the Set...Config calls upload a file after it was saved,
  /// RestoreUserConfig brings back the files that are missing locally.
  /// </summary>
  public class RemoteConfigService
  {
    private static readonly RemoteConfigService s_instance = new RemoteConfigService();

    public static RemoteConfigService Instance
    {
      get { return s_instance; }
    }

    /// <summary>Folder of the config store; one sub folder per account.</summary>
    public string StoreDirectory { get; set; }

    private RemoteConfigService()
    {
      StoreDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        "CALRIRIX", "ConfigStore");
    }

    /// <summary>The operating system's user name.</summary>
    public string GetUserAccount()
    {
      return Environment.UserName;
    }

    /// <summary>The local folder of the account's settings (created when missing).</summary>
    public string LocalDirectory
    {
      get
      {
        string dir = Path.Combine("Config", GetUserAccount());
        Directory.CreateDirectory(dir);
        return dir;
      }
    }

    public void SetMainUIConfig() { Upload("MainUILayout.cfg"); }
    public void SetPositionsConfig() { Upload("Positions.cfg"); }
    public void SetTradebookHistoryConfig() { Upload("TradeBookHistoryLayout.xml"); }
    public void SetWatchListProConfig() { Upload("TradeBasket.xml"); }
    public void SetTickerConfig() { Upload("ticker.data"); }

    private string AccountStore
    {
      get { return Path.Combine(StoreDirectory, GetUserAccount()); }
    }

    private void Upload(string fileName)
    {
      try
      {
        string local = Path.Combine("Config", GetUserAccount(), fileName);
        if (!File.Exists(local))
          return;
        Directory.CreateDirectory(AccountStore);
        File.Copy(local, Path.Combine(AccountStore, fileName), true);
      }
      catch (Exception e)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "Error storing config file " + fileName, e);
      }
    }

    /// <summary>Copies the stored files that are missing from the local folder back into it.</summary>
    public void RestoreUserConfig()
    {
      try
      {
        if (!Directory.Exists(AccountStore))
          return;
        foreach (string stored in Directory.GetFiles(AccountStore))
        {
          string local = Path.Combine(LocalDirectory, Path.GetFileName(stored));
          if (!File.Exists(local))
            File.Copy(stored, local);
        }
      }
      catch (Exception e)
      {
        Logger.Logger.Log(Logger.LogLevel.Error, "Error restoring config files", e);
      }
    }
  }
}
