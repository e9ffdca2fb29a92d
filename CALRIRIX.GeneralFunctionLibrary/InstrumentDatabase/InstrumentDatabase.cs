namespace CALRIRIX.GeneralFunctionLibrary.InstrumentDatabase
{
  /// <summary>The environment the program's servers belong to (all on loopback here).</summary>
  public class InstrumentDatabase
  {
    public static InstrumentDatabase Instance { get; } = new InstrumentDatabase();

    public string Environment => "Local";
  }
}
