using System;
using System.Threading.Tasks;
using CALRIRIX.Business.InstrumentStopDistanceRules;

namespace CALRIRIX.Business.InstrumentDistanceRules
{
  /// <summary>The stop distance rules of an instrument for an account: a normal stop at least five ticks
  /// from the market, a guaranteed one at least twenty.</summary>
  public class InstrumentDistanceRuleRequester
  {
    public static InstrumentDistanceRuleRequester Instance { get; } = new InstrumentDistanceRuleRequester();

    /// <summary>Answers on a worker thread once the instrument is known.</summary>
    public void RequestInstrumentDistanceRule(string account, string symbol, Action<InstrumentDistanceRule> callback)
    {
      Task.Run(() =>
      {
        InstrumentDefinitionClass instrument;
        InstrumentDefinitionService.Instance.GetInstrument(symbol, out instrument);
        decimal tick = instrument == null ? 0 : (decimal)(instrument.TickSize * instrument.ScaleFactorFromFeed);
        callback(new InstrumentDistanceRule(symbol, 5 * tick, 20 * tick));
      });
    }
  }
}
