using System.Collections;
using System.Collections.Generic;
using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business
{
  /// <summary>An instrument's definition has arrived (Instrument), or the server does not know the
  /// symbol (Deleted, Instrument null, Text the server's reason). It enumerates the fields it brings:
  /// Symbol for a definition.</summary>
  public class InstrumentDefinitionUpdate : IUpdate, IEnumerable<FixTag>
  {
    public InstrumentDefinitionUpdate(string symbol, InstrumentDefinitionClass instrument, string text)
    {
      Symbol = symbol;
      Instrument = instrument;
      Text = text;
    }

    public string Symbol { get; private set; }
    public InstrumentDefinitionClass Instrument { get; private set; }
    public bool Deleted => Instrument == null;
    public string Text { get; private set; }

    public UpdateType TypeID()
    {
      return UpdateType.InstrumentDefinitionUpdate;
    }

    /// <summary>Takes a later update of the same symbol in place of this one; false for another symbol.</summary>
    public bool Merge(IUpdate update)
    {
      var other = update as InstrumentDefinitionUpdate;
      if (other == null || other.Symbol != Symbol)
        return false;
      Instrument = other.Instrument;
      Text = other.Text;
      return true;
    }

    public IEnumerator<FixTag> GetEnumerator()
    {
      if (Instrument != null)
        yield return FixTag.Symbol;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
