/*
 * Declares a parameterless, void delegate type for resetting filters.
 */
namespace Positions.Filtering
{
	public delegate void ResetFilterDelegate();
}
