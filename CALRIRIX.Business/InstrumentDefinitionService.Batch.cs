using System.Collections.Generic;
using System.Linq;

namespace CALRIRIX.Business
{
  public partial class InstrumentDefinitionService
  {
    /// <summary>Asks the server for every definition of the list (and their alternatives) at once, so
    /// that the GetInstrument calls that follow find them cached.</summary>
    public void PreGetInstrumentsWithALT(List<string> symbols)
    {
      bool notFound;
      foreach (string symbol in symbols.Where(s => !string.IsNullOrEmpty(s)).Distinct())
        BeginGetInstrument(symbol.Trim(), out notFound);
    }

    /// <summary>The symbols of the list that are OTC instruments (CFDs).</summary>
    public List<string> GetOTCUnderlyingList(List<string> symbols)
    {
      InstrumentDefinitionClass instrument;
      return symbols.Where(s => GetInstrument(s, out instrument) && instrument.IsCFD).ToList();
    }
  }
}
