/*
 * Holds an algorithmic order until it is sent: SetStrategy and SetUrgency set the strategy and
 * urgency, and plain setters set the rest. AlgorithmicOrderService.SendOrder rejects the order if
 * Strategy, SelectedIdentifier or Instrument is null, and sends Urgency by name and BreachPercent
 * as given.
 */
using System;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.Algos.Enumerations;
using CALRIRIX.Business.Algos.Market;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.Business.Algos.AlgoOrders.NeutralAlgos
{
  /// <summary>An order worked by the neutral-urgency strategy: its size in slices at the urgency chosen,
  /// allowed to breach the market volume by BreachPercent.</summary>
  public class NeutralUrgencyOrder
  {
    public AlgorithmicStrategy Strategy { get; private set; }
    public BreachUrgencyValueType Urgency { get; private set; }
    public string BreachPercent { get; private set; }
    public InstrumentDefinitionClass Instrument { get; set; }
    public TradeDirection Direction { get; set; }
    public decimal Size { get; set; }
    public IAllocationIdentifier SelectedIdentifier { get; set; }
    public AlgorithmicOrderType OrderType { get; set; }

    public void SetStrategy(AlgorithmicStrategy strategy)
    {
      Strategy = strategy;
    }

    public void SetUrgency(BreachUrgencyValueType urgency, string breachPercent)
    {
      Urgency = urgency;
      BreachPercent = breachPercent;
    }

    public static BreachUrgencyValueType ConvertStringToAlgoUrgency(string urgency)
    {
      BreachUrgencyValueType value;
      // Names match ignoring case, so "high" gives High, and a number such as "2" gives Medium.
      // Null, or text that names no member, gives NotSet.
      return Enum.TryParse(urgency, true, out value) ? value : BreachUrgencyValueType.NotSet;
    }
  }
}
