namespace Positions.Filtering
{
    /// <summary>
    /// The filter delegate is used to set the stats of the FilterSet which are used in both the stats display form and the filtering gui.
    /// </summary>
    /// <param name="stats">The stats of the FilterSet.</param>
    public delegate void FilterStatsChanged(FilterSetStats stats);

    // POSITION_SCREEN: Filtering/Filters.
}
