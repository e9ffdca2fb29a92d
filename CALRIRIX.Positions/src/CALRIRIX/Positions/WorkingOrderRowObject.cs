using System;
using CALRIRIX.Business;
using CALRIRIX.Business.Positions.Model;
using Positions.Adapters;

namespace CALRIRIX.Positions
{
	/// <summary>
	/// The Row Object for the WorkingOrder screen, contains all the Columns wrapping/exposing the WorkingOrderDefinition data
	/// </summary>
	public class WorkingOrderRowObject : PositionRowObject
	{
		#region Ctor

		/// <summary>
		/// The constructor accepts any PositionDefinition, so WorkingOrder is null unless the
		/// factory or caller passed a WorkingOrderDefinition.
		/// </summary>
		public WorkingOrderRowObject(PositionDefinition pos) : base(pos) { }

		#endregion

		#region Properties

		/// <summary>
		/// The wrapped WorkingOrderDefinition
		/// </summary>
		protected WorkingOrderDefinition WorkingOrder { get { return Position as WorkingOrderDefinition; } }

		/// <summary>
		/// What ever order date/time, used for the working orders screen
		/// </summary>
		public string Date
		{
			get
			{
				var date = WorkingOrder.Date;
				var time = WorkingOrder.OrderTime;
				if (date.HasValue)
				{
					if (time.HasValue)
					{
						// The date part and the order time are combined before converting to local
						// time, e.g. 05 Mar plus 14:30:00 gives one instant that is converted
						// once.
						var d = date.Value.Date + time.Value;
						d = d.ToLocalTime();
						var dateString = d.ToString("dd MMM yy HH:mm:ss");
						return dateString;
					}
					else
					{
						// Without an order time, only the day is shown after conversion.
						var dateString = date.Value.ToLocalTime().ToString("dd MMM yy");
						return dateString;
					}
				}
				// No date shows a blank cell, even if a time exists.
				return string.Empty;
			}
		}

		/// <summary>
		/// A string representation of the Order-Until Continue Until/Until date, used for the working orders screen
		/// </summary>
		public string GoodUntil													// CT/Working Order Screen
		{
			get
			{
				var gu = WorkingOrder.GoodUntil;
				// An order with no expiry shows a blank cell.
				if (gu == null) return string.Empty;
				if (gu is GoodTillCancelled)
				{
					return GoodTillCancelled.Value;
				}
				if (gu is GoodTillDate)
				{
					return (gu as GoodTillDate).DateTime.ToLocalTime().ToString("dd/MM/yy HH:mm");
				}
				// Any other GoodUntil kind throws, so new kinds must be added here.
				throw new NotSupportedException(gu.ToString());
			}
		}

		/// <summary>
		/// A string representation of the Order-Type, for the working orders screen
		/// </summary>
		public string OrderType													// CT/Working Order Screen
		{
			get
			{
				return WorkingOrder.DisplayOrderType;
			}
		}

		/// <summary>
		/// Returns quantity with a direction of either + or - so can be read/report
		/// </summary>
		public override decimal Size
		{
			get
			{
				// Any direction other than "+" or "-" gives a size of zero, e.g. a quantity of 5
				// with "-" shows -5.
				var qty = WorkingOrder.QuanityDecimal;
				if (WorkingOrder.Direction == "+") return qty;
				if (WorkingOrder.Direction == "-") return -qty;
				return 0;
			}
		}

		public string IGUSParentID
		{
			get { return Position.IGUSParentID; }
		}

		public string IGUSPartOfOTOOrOCO
		{
			get { return Position.IGUSPartOfOTOOrOCO; }
		}

		public string WorkingIndicator
		{
			get { return Position.WorkingIndicator; }
		}
		#endregion
	}
}
