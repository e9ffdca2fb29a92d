/*
 * Tracks which properties of a grid row are flashing, each with a countdown of remaining ticks.
 * FlashProperty sets a property's countdown to the flash index and raises
 * RegisterFlashUpdatesEvent when the property is newly added. A caller then calls ReduceFlashState
 * repeatedly; each call lowers every countdown and, for properties whose countdown ends, raises
 * FlashCompletePropertyEvent and FlashCompleteEvent. SetFrom copies another instance's countdowns
 * and subscribes to that instance's per-property completion, so a property finishing there is also
 * dropped here.
 */
using System;
using System.Collections.Generic;

using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.FenmeVan.DataSource
{
    public class GridRowFlashProperty
    {
        // Constructor
        public GridRowFlashProperty()
        {
            this._FlashProperties = new Dictionary<string, int>();
        }

        #region Things that must be synchronized...
        protected object SyncRoot
        {
            get
            {
                return this._padlock;
            }
        }
        private object _padlock = new object();

        // 1st param is the GridRowFlashProperty that raised the event.
        // 2nd Param is the name of the property whose flash completed.
        public event TwoParamsDelegate<GridRowFlashProperty, string> FlashCompleteEvent;
        public event SingleParamDelegate<string> FlashCompletePropertyEvent;
        public event SingleParamDelegate<GridRowFlashProperty> RegisterFlashUpdatesEvent;

        // Flashing stuff.
        private Dictionary<string, int> _FlashProperties = null;
        /// <summary>
        /// Number of ReduceFlashState calls a property stays flashing: with 5, the stored value
        /// goes 5, 4, 3, 2, 1 and the entry is removed on the fifth call.
        /// </summary>
        private int _FlashIndex = 5; // initial default
        #endregion

        private void FireStartFlashEvent()
        {
            if (this.RegisterFlashUpdatesEvent != null)
            {
                RegisterFlashUpdatesEvent(this);
            }
        }

        private void FireEvent(System.String strProperty)
        {
            if (this.FlashCompleteEvent != null)
            {
                this.FlashCompleteEvent(this, strProperty);
            }
        }

        #region Get/Set/Flash state
        // Flash a property. Restarts the flash if the property is already flashing.
        public void FlashProperty(string strProperty)
        {
            lock (this.SyncRoot)
            {
                // A restart only resets the countdown and raises no register event, since the
                // entry already exists.
                if (this._FlashProperties.ContainsKey(strProperty))
                    _FlashProperties[strProperty] = _FlashIndex;
                else
                {
                    // The register event fires for each newly added property, even when other
                    // properties of this row are already flashing.
                    this._FlashProperties.Add(strProperty, this._FlashIndex);

                    // Yo, as this row probably isn't flashing at the moment, 
                    // this event will fire so our timer can be added to the flashing queue.
                    FireStartFlashEvent();
                }
            }
        }

        // Check if a property is flashing. 
        public bool FlashState(string strProperty)
        {
            // Any stored entry counts as flashing, whatever its remaining count.
            lock (this.SyncRoot)
            {
                if (this._FlashProperties.ContainsKey(strProperty))
                    return true;
            }
            return false;
        }

        // Decrement all flash states by 1.
        public bool ReduceFlashState()
        {

            List<string> lstFiredProperties = null;

            lock (this.SyncRoot)
            {
                if (this._FlashProperties.Count > 0)
                {
                    lstFiredProperties = new List<string>();
                    // Building a new dictionary avoids changing the one being enumerated; entries
                    // at 1 are left out, all others are carried over one lower.
                    Dictionary<string, int> dicTemp = new Dictionary<string, int>();

                    foreach (KeyValuePair<string, int> kvp in this._FlashProperties)
                    {
                        if (kvp.Value == 1)
                        {
                            lstFiredProperties.Add(kvp.Key);
                        }
                        else
                        {
                            dicTemp.Add(kvp.Key, kvp.Value - 1);
                        }
                    }

                    this._FlashProperties = dicTemp;
                }
            }

            // Events are raised after the lock is released, so handlers, such as a copy's
            // other_FlashCompletePropertyEvent, run without this instance's lock held.
            if (lstFiredProperties != null)
            {
                foreach (string strProperty in lstFiredProperties)
                {
                    if (this.FlashCompletePropertyEvent != null)
                    {
                        this.FlashCompletePropertyEvent(strProperty);
                    }
                    FireEvent(strProperty);
                }
            }

            // True while any property is still flashing, so the caller can keep ticking until this
            // returns false.
            return (this._FlashProperties.Count > 0);
        }

        /// <summary>
        /// Attached by SetFrom: when the source row finishes a property, it is removed here, and
        /// FlashCompleteEvent is raised only if the entry was present.
        /// </summary>
        private void other_FlashCompletePropertyEvent(string param)
        {
            lock (this.SyncRoot)
            {
                if (this._FlashProperties.Remove(param))
                {
                    FireEvent(param);
                }
            }
        }

        #endregion

        internal void SetFrom(GridRowFlashProperty gridRowFlashProperty)
        {
            Dictionary<string, int> dicOtherHash = gridRowFlashProperty._FlashProperties;
            this._FlashIndex = gridRowFlashProperty._FlashIndex;

            // A copy, so later ticks or flashes on either instance leave the other's counts
            // unchanged.
            this._FlashProperties = new Dictionary<string, int>(dicOtherHash);

            gridRowFlashProperty.FlashCompletePropertyEvent += new SingleParamDelegate<string>(other_FlashCompletePropertyEvent);
        }
    }
}
