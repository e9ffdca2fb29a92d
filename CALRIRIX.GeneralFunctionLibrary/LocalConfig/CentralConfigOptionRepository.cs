using CALRIRIX.GeneralFunctionLibrary.LocalConfig;

namespace CALRIRIX.GeneralFunctionLibrary
{
  /// <summary>The user's options shared by all screens, kept in the local config repository.</summary>
  public class CentralConfigOptionRepository
  {
    public static readonly CentralConfigOptionRepository Instance = new CentralConfigOptionRepository();

    private CentralConfigOptionRepository()
    {
    }

    /// <summary>The stored value, or null when none is stored.</summary>
    public string GetOption(string name)
    {
      return LocalConfigAccess.GetValue(name);
    }

    public void AddOption(string name, string value)
    {
      LocalConfigAccess.SetValue(name, value);
    }
  }
}
