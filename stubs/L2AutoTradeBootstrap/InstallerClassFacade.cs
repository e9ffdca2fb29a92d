// Stand-in for the installer of the Auto Trade Excel add-in (L2AutoTradeBootstrap), written from the
// calls of part 003: there is no Excel here to install into, so installing writes a marker file (holding
// the add-in version) in the user's config folder, and the add-in counts as installed while it is there.
using System.IO;
using CALRIRIX.GeneralFunctionLibrary.LocalConfig;

namespace L2AutoTradeBootstrap
{
  public class InstallerClassFacade
  {
    public const string Version = "1.1";

    public enum InstallationStatus
    {
      Installed,
      NotInstalled,
      UpdateAvailable
    }

    private static string MarkerFile
    {
      get { return Path.Combine(LocalConfigAccess.ConfigDir, "L2AutoTradeAddIn.installed"); }
    }

    public InstallationStatus GetInstallationStatus()
    {
      if (!File.Exists(MarkerFile))
        return InstallationStatus.NotInstalled;
      return File.ReadAllText(MarkerFile).Trim() == Version ? InstallationStatus.Installed : InstallationStatus.UpdateAvailable;
    }

    public bool StartInstallation()
    {
      File.WriteAllText(MarkerFile, Version);
      return true;
    }

    public bool StartUpdate()
    {
      return StartInstallation();
    }
  }
}
