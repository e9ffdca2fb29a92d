using System;
using CALRIRIX.Business.Positions.Repository;
using CALRIRIX.Business.Positions.XMLBinding;
using CALRIRIX.Business;

namespace CALRIRIX.Positions
{
	// POSITION_SCREEN: Working Order Screen Defns.

	/// <summary>
	/// PosScreenWorkingOrderAdapterFactory. Making sure all definitions fed to the PosScreenWorkingOrders screen are working orders.
	/// </summary>
	public class PosScreenWorkingOrderAdapterFactory : IPositionAdapterFactory<WorkingOrderRowObject>
	{
		#region Implementation of IPositionAdapterFactory

		/// <summary>
		/// Validate entry is a working order definition and wrap inside a WorkingOrderRowObject
		/// </summary>
		/// <param name="entry"></param>
		/// <returns></returns>
		public WorkingOrderRowObject GetAdapter(PosKeeperEntry entry)
		{
			// The cast yields null both for a null entry and for any non-working-order entry, so
			// both cases throw here rather than producing a row that would fail later.
			var definition = entry as WorkingOrderDefinition;
			if (definition == null) throw new Exception("PosScreenWorkingOrderAdapterFactory invalid adapted type");
			return new WorkingOrderRowObject(definition);
		}

		#endregion
	}
}
