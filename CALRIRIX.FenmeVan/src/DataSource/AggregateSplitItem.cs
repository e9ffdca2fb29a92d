using System.Collections.Generic;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.FenmeVan.DataSource
{
    /// <summary>
    /// Each aggregate price level raises SplitEvent with itself as the argument when it splits.
    /// </summary>
    public abstract class AggregateSplitItem
    {
        #region Events

        public event SingleParamDelegate<AggregateSplitItem> SplitEvent;

        protected void FireSplitNotification()
        {
            // The handler is copied to a local so that a listener unsubscribing between the null
            // check and the call cannot leave a null delegate to invoke.
            SingleParamDelegate<AggregateSplitItem> handler = SplitEvent;
            if (handler != null)
                handler(this);
        }

        #endregion

        #region Abstract Members

        /// <summary>
        /// This method will return a list of split items associated with the current aggregate. If the aggregate does not have split
        /// items, the list will contain one entry only which will represent the aggregate itself
        /// </summary>
        public abstract List<PriceDepthItem> GetListOfSplitItems();

        #endregion

    }
}
