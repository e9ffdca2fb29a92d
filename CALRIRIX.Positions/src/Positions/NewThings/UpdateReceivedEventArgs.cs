/*
 * Carries one update notification: a list of position rows and a flag marking whether the update
 * is a removal, both fixed at construction.
 */
namespace Positions.NewThings
{
    using System.Collections.Generic;
    
    using CALRIRIX.Positions;
    
    public class UpdateReceivedEventArgs
    {
        #region Private Fields
        private readonly bool _removal;

        private readonly List<PositionRowObject> _positions;
        #endregion Private Fields
        #region Constructors and Destructors
        public UpdateReceivedEventArgs(List<PositionRowObject> positions, bool removal)
        {
            this._removal = removal;
            // The caller's list is stored as given, not copied, so later changes to it show
            // through Positions.
            this._positions = positions;
        }
        #endregion Constructors and Destructors

        #region Properties
        public List<PositionRowObject> Positions
        {
            get
            {
                return this._positions;
            }
        }

        public bool Removal
        {
            get
            {
                return this._removal;
            }
        }
        #endregion Properties
    }
}
