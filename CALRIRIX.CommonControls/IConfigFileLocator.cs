/*
 * Gives the IE control's configuration file path for an environment.
 */
namespace CALRIRIX.CommonControls
{
  public interface IConfigFileLocator
  {
    string GetIEControlConfigPath(string environment);
  }
}
