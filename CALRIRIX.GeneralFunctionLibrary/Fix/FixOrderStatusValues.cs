/*
 * Turns an OrdStatus code taken from a message into text that a screen can show.
 */
namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
  /// <summary>The names of the FIX 4.2 OrdStatus (39) values.</summary>
  public static class FixOrderStatusValues
  {
    public static string GetName(string code)
    {
      switch (code)
      {
        case "0": return "New";
        case "1": return "Partially filled";
        case "2": return "Filled";
        case "3": return "Done for day";
        case "4": return "Canceled";
        case "5": return "Replaced";
        case "6": return "Pending Cancel";
        case "7": return "Stopped";
        case "8": return "Rejected";
        case "9": return "Suspended";
        case "A": return "Pending New";
        case "B": return "Calculated";
        case "C": return "Expired";
        case "D": return "Accepted for bidding";
        case "E": return "Pending Replace";
        // Unknown codes, and lowercase letters, come back unchanged, so callers always have
        // something to display; null stays null.
        default: return code;
      }
    }
  }
}
