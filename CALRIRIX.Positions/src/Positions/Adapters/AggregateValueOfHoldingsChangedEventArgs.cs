using System;

namespace Positions.Adapters
{

    /// <summary>
    ///   Event handler for changing the aggregate value of the holdings.
    /// </summary>
    public class AggregateValueOfHoldingsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and never changed, so a handler always sees the value the
        /// event was raised with.
        /// </summary>
        private readonly double _aggregateValueOfHoldings;

        /// <summary>
        ///   Creates a new event parameter for the change of the value of the holdings.
        /// </summary>
        /// <param name="aggregateValueOfHoldings"> Value of the holdings. </param>
        public AggregateValueOfHoldingsChangedEventArgs(double aggregateValueOfHoldings)
        {
            // The value is stored as given; no range or sign check is made here.
            _aggregateValueOfHoldings = aggregateValueOfHoldings;
        }

        /// <summary>
        ///   The new value of the holdings.
        /// </summary>
        public double AggregateValueOfHoldings
        {
            get
            {
                return _aggregateValueOfHoldings;
            }
        }
    }
}
