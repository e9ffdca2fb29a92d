/*
 * Wraps a position keeper entry in an open-position row object, accepting only
 * OpenPositionDefinition entries.
 */
using System;

using CALRIRIX.Business;
using CALRIRIX.Business.Positions.Repository;
using CALRIRIX.Business.Positions.XMLBinding;

namespace CALRIRIX.Positions
{
    public class PosScreenOpenPositionAdapterFactory : IPositionAdapterFactory<OpenPositionRowObject>
    {
        #region IPositionAdapterFactory Members

        public OpenPositionRowObject GetAdapter(PosKeeperEntry entry)
        {
            var defn = entry as OpenPositionDefinition;
            // A null entry or any other entry type fails here with a general Exception.
            if (defn == null)
                throw new Exception("PosScreenOpenPositionAdapterFactory invalid adapted type");

            return new OpenPositionRowObject(defn);
        }
        #endregion
    }
}
