/*
 * Declares an internal contract that returns a list of control interface keys for a filter
 * direction.
 */
namespace CALRIRIX.Trigger.Filtering
{
	using System.Collections.Generic;

	internal interface ITriggerFilter
	{
		List<ControlInterfaceKey> GetCurrentView(
			LeaderBoard.EFilterDirection direction);
	} 
}
