using CALRIRIX.Business.InstrumentDefinition.InstrumentTypes;
using CALRIRIX.Business.InstrumentStopDistanceRules;

namespace CALRIRIX.CommonControls.DealTicket
{
  public static class StopTypeSelector
  {
    /// <summary>What the stop rules of the instrument are, for the guaranteed stop's information popup.</summary>
    public static string GetStopInfoText(InstrumentDistanceRule rule, InstrumentDefinitionOTC instrument)
    {
      // With no rule known, the popup still gets a sentence, and the instrument alone adds
      // nothing.
      if (rule == null)
        return "The stop distance rules of this market are not known yet.";
      string text = string.Format("A stop must be at least {0} points from the market; a guaranteed stop at least {1}.",
        rule.MinNormalStopDistance, rule.MinGuaranteedStopDistance);
      // The premium sentence is added only when an instrument is given; the rule sentence stands
      // without it.
      if (instrument != null)
        text += string.Format(" A guaranteed stop costs a premium of {0} points.", instrument.LRPremiumFactor);
      return text;
    }
  }
}
