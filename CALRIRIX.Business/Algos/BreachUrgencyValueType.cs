namespace CALRIRIX.Business.Algos.Enumerations
{
  /// <summary>How fast a neutral-urgency order works its size (the share of the size taken per slice).</summary>
  public enum BreachUrgencyValueType
  {
    NotSet,
    Low,
    Medium,
    High
  }
}
