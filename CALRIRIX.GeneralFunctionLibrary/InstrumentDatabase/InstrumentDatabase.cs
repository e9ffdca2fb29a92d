namespace CALRIRIX.GeneralFunctionLibrary.InstrumentDatabase
{
  /// <summary>Where the program's instruments come from: the broker's environment it works in (null for
  /// the default one), which picks the environment's settings files (ConfigFileLocator).</summary>
  public class InstrumentDatabase
  {
    public static readonly InstrumentDatabase Instance = new InstrumentDatabase();

    public string Environment { get; set; }
  }
}
