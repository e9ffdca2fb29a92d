namespace CALRIRIX.Positions
{
	/// <summary>
	/// Implemented by controls whose filter form can be shown and hidden.
	/// </summary>
	public interface IFilterControl					// POSITION_SCREEN: Filtering/Filters.
	{
		void FilterFormHiding(bool acceptChanges);	// POSITION_SCREEN: Filtering/Filters.
		void FilterFormDisplaying();				// POSITION_SCREEN: Filtering/Filters.
		void FilterFormDisplayed();                 // POSITION_SCREEN: Filtering/Filters.

		// Get Only Properties to see if things have changed.
		bool Filtered { get; }						// POSITION_SCREEN: Filtering/Filters.
		/// <summary>
		/// Read after the form hides to decide whether the view needs refreshing.
		/// </summary>
		bool SelectionChanged { get; }				// POSITION_SCREEN: Filtering/Filters.

	}
}
