namespace CALRIRIX.TradeBook.Controls.Filters
{
    /// <summary>
    /// Provides an interface to FilterControl to be used in Grid.
    /// </summary>
    public interface IFilterControl
    {
        /// <summary>
        /// Initiates the activities when the filter control is hidden.
        /// </summary>
        /// <param name="acceptChanges">Determines whether to accept the changes made to filter policy.</param>
        void FilterFormHiding(bool acceptChanges);

        /// <summary>
        /// Initiates the activities when the filter control is being made visible.
        /// </summary>
        void FilterFormDisplaying();

        /// <summary>
        /// Initiates the activities when the filter control has been made visible.
        /// </summary>
        void FilterFormDisplayed();

        /// <summary>
        /// Gets a flag determining whether this filter control has any filters applied.
        /// </summary>
        bool Filtered { get; }

        /// <summary>
        /// Gets a flag determining whether the selection in this filter control has been changed since last time.
        /// </summary>
        bool SelectionChanged { get; }
    }
}
