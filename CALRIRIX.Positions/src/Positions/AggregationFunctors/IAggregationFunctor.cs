/*
 * Declares a per-record Operate step over Syncfusion grouping records, plus Reset.
 */
using Syncfusion.Grouping;

namespace Positions.AggregationFunctors
{
	public interface IAggregationFunctor
	{
		bool Operate(Record record);
		void Reset();
	}
}
