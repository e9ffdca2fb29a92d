/*
 * Relays notifications from the hosting screen to its subscribers: each On method raises its
 * matching event, wrapping the given value in an EventArgs<T> payload. HostControlPresenter
 * subscribes to all five events in its constructor. Calling these methods is how a host feeds
 * positions, the screen mode and the proceed action into it.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.Business;

namespace CALRIRIX.EditPosition
{
    public class HostControlInteractor
    {
        public event EventHandler<System.EventArgs<PositionDefinition>> PositionChanged;
        /// <summary>
        /// Raising with no subscribers does nothing. A null position is passed through unchanged,
        /// and the presenter turns it into an empty position array.
        /// </summary>
        public void OnPositionChanged(PositionDefinition position)
        {
            if (PositionChanged != null)
            {
                PositionChanged(this, new System.EventArgs<PositionDefinition>(position));
            }
        }

        public event EventHandler<System.EventArgs<List<PositionDefinition>>> PositionsToCloseChanged;
        public void OnPositionsToCloseChanged(List<PositionDefinition> positions)
        {
            if (PositionsToCloseChanged != null)
            {
                PositionsToCloseChanged(this, new System.EventArgs<List<PositionDefinition>>(positions));
            }
        }
        
        public event EventHandler<System.EventArgs<List<OpenPositionDefinition>>> PositionListChanged;
        public void OnPositionListChanged(List<OpenPositionDefinition> positions)
        {
            if (PositionListChanged != null)
            {
                PositionListChanged(this, new System.EventArgs<List<OpenPositionDefinition>>(positions));
            }
        }

        public event EventHandler<System.EventArgs<HostControl.EScreenMode>> ScreenModeChanged;
        public void OnScreenModeChanged(HostControl.EScreenMode screenMode)
        {
            if (ScreenModeChanged != null)
            {
                ScreenModeChanged(this, new System.EventArgs<HostControl.EScreenMode>(screenMode));
            }
        }
        
        public event EventHandler PlaceOrder;
        public void OnPlaceOrder()
        {
            if (PlaceOrder != null)
            {
                PlaceOrder(this, EventArgs.Empty);
            }
        }
    }
}
