namespace Positions.Adapters
{
	/// <summary>
	/// Chooses which currency row objects use for sizes.
	/// </summary>
	public enum DisplayCurrencyModes
	{
		Default,			// The designated currency that the Row Object would usually display.
		BaseCurrency		// User wants the Financial Row Objects to display sizes in terms of the user's base currency.
	}
}
