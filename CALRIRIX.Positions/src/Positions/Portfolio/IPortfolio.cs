/*
 * Describes a portfolio tied to an allocation identifier, exposing its account, position state and
 * currency settings.
 */
using Positions.Adapters;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;

namespace Positions.Portfolio
{
	public interface IPortfolio
	{
		void AddAllocationIdentifier(IAllocationIdentifier allocater);
		void SetAllocationIdentifier(IAllocationIdentifier theAllocId, bool accountChangeFromRefresh);
		void ClearNow();
		void Dispose();

		IAllocationIdentifier AllocationIdentifier { get; }

		string Account { get; }

		bool HasPositions { get; }
		bool HasPortfolio { get; }

		DisplayCurrencyModes DisplayCurrency { get; set; }
		Currency OutputCurrency { get; }
		/// <summary>
		/// This is a plain EventHandler, so handlers must read OutputCurrency themselves to get the
		/// new value.
		/// </summary>
		event System.EventHandler OutputCurrencyEvent;
	}
}
