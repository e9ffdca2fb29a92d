/*
 * Keeps one side of an order-book depth as a sorted list of rows of type T, where each row groups
 * PriceDepthItems that compare equal, plus a lookup from OrderId to the row holding it.
 * UpdateItems applies batches of delete, update and insert actions through InsertItem and
 * MergeCells, which keep equal neighbouring rows joined, then raises SortUpdatedEvent. Setting
 * Side builds a trade pad chosen by T that rows receive when they are created, and row flash and
 * split events are hooked on creation and unhooked on removal. Tick ages flash state and
 * re-applies items of rows that raised a split event since the last tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.FenmeVan.DataSource;

namespace CALRIRIX.FenmeVan
{
    /// <summary>
    /// T is created with new() for every new row, and CreateTradePad branches on which concrete
    /// type T is.
    /// </summary>
    public class SortedDepth<T> : IDepthList where T : IDepthItem, new()
    {
        /// <summary>
        /// Rows ordered by each row's CompareTo against an item; also the lock object taken by
        /// UpdateItems, both GetList overloads, Clear, Tick and RebuildBrokenItems.
        /// </summary>
        private List<IDepthItem> _list = new List<IDepthItem>();
        /// <summary>
        /// InsertItem ignores an OrderId already present here, so an entry must be removed before
        /// its item can be placed again.
        /// </summary>
        private Dictionary<string, IDepthItem> _lookup = new Dictionary<string, IDepthItem>();
        private CALRIRIX.Business.TradeBook.DataModel.Direction _side;
        /// <summary>
        /// Handed to each row as it is created; stays null when T is none of the types
        /// CreateTradePad checks.
        /// </summary>
        private CALRIRIX.Business.TradeBook.TradePadHandler _TradePad = null;

        /// <summary>
        /// Used as a set (key equals value) of flash properties that have asked to be aged on each
        /// Tick.
        /// </summary>
        private Dictionary<GridRowFlashProperty, GridRowFlashProperty> _FlashItems = new Dictionary<GridRowFlashProperty, GridRowFlashProperty>();
        /// <summary>
        /// Used as a set of split rows whose items are re-applied on the next Tick.
        /// </summary>
        private Dictionary<AggregateSplitItem, AggregateSplitItem> _BrokenItems = new Dictionary<AggregateSplitItem, AggregateSplitItem>();

        public event System.EventHandler SortUpdatedEvent;

        public SortedDepth()
        {

        }

        public CALRIRIX.Business.TradeBook.DataModel.Direction Side
        {
            set
            {
                // _side is stored first because CreateTradePad builds the new pad from it.
                _side = value;
                CreateTradePad();
            }
        }

        public List<IDepthItem> GetList()
        {
            lock (_list)
            {
                List<IDepthItem> result = new List<IDepthItem>();
                foreach (IDepthItem item in _list)
                {
                    // The result is built from Clone() results under the lock, so callers never
                    // enumerate _list itself.
                    result.Add(item.Clone() as IDepthItem);
                }
                return result;
            }
        }

        /// <summary>
        /// Positions start through count-1 are returned, with count used as an end position and not
        /// a length.
        /// </summary>
        public List<PriceDepthItem> GetList(int start, int count)
        {
            List<PriceDepthItem> result = new List<PriceDepthItem>();
            lock (_list)
            {
                // Example: start 2, count 5 with ten rows gives the items of rows 2, 3 and 4; a
                // negative start gives an empty list.
                int index = start;
                if (index >= 0)
                {
                    while (index < count && index < _list.Count)
                    {
                        result.AddRange(_list[index].Items);
                        index++;
                    }
                }
            }
            return result;
        }

        public bool UpdateItems(List<PriceDepthItemUpdate> update)
        {
            bool result = false;
            lock (_list)
            {
                foreach (PriceDepthItemUpdate item in update)
                {
                    if (item.Action == PriceDepthItemUpdateAction.Delete)
                    {
                        IDepthItem originalDepthItem = null;
                        // Ids missing from _lookup are skipped and do not set result.
                        if (_lookup.TryGetValue(item.Item.OrderId, out originalDepthItem))
                        {
                            _lookup.Remove(item.Item.OrderId);
                            // When Delete returns true the whole row leaves the list; otherwise it
                            // stays in place with its other items.
                            if (originalDepthItem.Delete(item.Item))
                            {
                                DeregisterTradePadUpdate(originalDepthItem);
                                DeregisterFlashEvents(originalDepthItem);
                                // The position is taken before Remove so MergeCells can compare
                                // the two rows that become neighbours across the gap.
                                int originalPosition = FindItemIndex(originalDepthItem);
                                _list.Remove(originalDepthItem);
                                MergeCells(originalPosition);
                            }
                            result = true;
                        }
                    }
                    else if (item.Action == PriceDepthItemUpdateAction.Update)
                    {
                        IDepthItem originalDepthItem = null;
                        if (_lookup.TryGetValue(item.Item.OrderId, out originalDepthItem))
                        {
                            // Null means the item stayed in its row; a list holds items that left
                            // the row and must be placed again.
                            List<PriceDepthItem> removedItems = originalDepthItem.Update(item.Item);
                            if (removedItems != null)
                            {
                                int originalPosition = FindItemIndex(originalDepthItem);
                                // A row left with no entries is dropped exactly as in the delete
                                // path.
                                if (originalDepthItem.Entries == 0)
                                {
                                    DeregisterTradePadUpdate(originalDepthItem);
                                    DeregisterFlashEvents(originalDepthItem);
                                    _list.Remove(originalDepthItem);
                                    MergeCells(originalPosition);
                                }
                                foreach (PriceDepthItem removedItem in removedItems)
                                {
                                    _lookup.Remove(removedItem.OrderId);  // updated id may not match intitial insert
                                    // Reinsertion scans from the old position; FindItemIndex gives
                                    // 0 for rows without MultiItemSupport, so those rescan from
                                    // the top.
                                    InsertItem(removedItem, originalPosition);
                                }
                            }
                            result = true;
                        }
                        else
                        {
                            // An update for an unknown id is handled as an insert.
                            InsertItem(item.Item, 0);
                            result = true;
                        }
                    }
                    else if (item.Action == PriceDepthItemUpdateAction.Insert)
                    {
                        // InsertItem ignores ids already known, yet result is still set, so the
                        // event fires anyway.
                        InsertItem(item.Item, 0);
                        result = true;
                    }
                }
            }
            if (result)
            {
                // The event is raised after the lock is released.
                FireUpdateEvent();
            }
            return result;
        }

        /// <summary>
        /// Rejoins the rows on each side of a removed row when they now compare equal. Example:
        /// removing row 1 of three shifts row 2 to index 1; if row 0 equals its first item, that
        /// row is removed and its items go back from index 0 into row 0. Index 0 or past the end
        /// does nothing.
        /// </summary>
        private void MergeCells(int index)
        {
            List<PriceDepthItem> mergedItem = null;
            int previousIndex = index - 1;
            if (previousIndex > -1 && index < _list.Count)
            {
                IDepthItem previousItem = _list[previousIndex];
                IDepthItem nextItem = _list[index];
                // Only the first item of the later row is compared, on the basis that items
                // sharing a row compare equal.
                if (previousItem.CompareTo(nextItem.Items[0]) == 0)
                {
                    DeregisterTradePadUpdate(nextItem);
                    DeregisterFlashEvents(nextItem);
                    _list.Remove(nextItem);
                    mergedItem = nextItem.Items;
                }
            }
            if (mergedItem != null)
            {
                foreach (PriceDepthItem item in mergedItem)
                {
                    _lookup.Remove(item.OrderId);   // updated id may not match intitial insert
                    // Starting at previousIndex lets InsertItem find the previous row as the equal
                    // row just before its stop point and add the items there.
                    InsertItem(item, previousIndex);
                }
            } 
            
        }

        /// <summary>
        /// Returns the row's position, or 0 if it is not in the list or its rows do not support
        /// several items.
        /// </summary>
        private int FindItemIndex(IDepthItem oldItem)
        {
            if (oldItem.MultiItemSupport == false)
            {
                return 0;
            }
            int index = 0;
            while (index < _list.Count)
            {
                if (_list[index] == oldItem)
                {
                    break;
                }
                index++;
            }
            return index < _list.Count ? index : 0;
        }

        /// <summary>
        /// Scans forward from index to the first row that compares greater than the item,
        /// remembering the last row that compares equal. The item joins that equal row only if it
        /// sits directly before the stop point; otherwise a new row is created at the stop point.
        /// </summary>
        protected void InsertItem(PriceDepthItem item, int index)
        {
            if (_lookup.ContainsKey(item.OrderId)) return;

            int matchfoundbesteffort = -1;
            while (index < _list.Count)
            {
                // A positive result means this row sorts after the item, so the item belongs
                // before it.
                int result = _list[index].CompareTo(item);

                // best effort
                if (result == 0)
                    matchfoundbesteffort = index;

                if (result > 0)
                {
                    break;
                }
                index++;
            }

            // Example: rows comparing -1, 0, 1 stop at index 2 with the match at 1, so the item
            // joins row 1; a match at 0 with a stop at 2 instead creates a new row.
            if (matchfoundbesteffort > -1 && index - matchfoundbesteffort == 1)
            {
                // Insert may push items out of the row; they are placed again from the stop point
                // onward.
                List<PriceDepthItem> removedItems = _list[matchfoundbesteffort].Insert(item);
                if (removedItems != null)
                {
                    _lookup.Add(item.OrderId, _list[matchfoundbesteffort]);
                    foreach (PriceDepthItem removedItem in removedItems)
                    {
                        _lookup.Remove(removedItem.OrderId);    // updated id may not match intitial insert
                        InsertItem(removedItem, index);
                    }
                }
                else
                {
                    _lookup.Add(item.OrderId, _list[matchfoundbesteffort]);
                }
            }
            else
            {
                IDepthItem depthItem;
                // Inserts before the stopping row, or appends when the scan reached the end.
                if (index < _list.Count)
                {
                    {
                        // Events are hooked before the first Insert so the row is wired up before
                        // it holds data.
                        depthItem = new T() as IDepthItem;
                        RegisterTradePadEvents(depthItem);
                        RegisterFlashEvents(depthItem);
                        depthItem.Insert(item);
                        _list.Insert(index, depthItem);
                        _lookup.Add(item.OrderId, depthItem);
                    }
                }
                else
                {
                    {
                        depthItem = new T() as IDepthItem;
                        RegisterTradePadEvents(depthItem);
                        RegisterFlashEvents(depthItem);
                        depthItem.Insert(item);
                        _list.Add(depthItem);
                        _lookup.Add(item.OrderId, depthItem);
                    }
                }
            }
        }

        public void Clear()
        {
            lock (_list)
            {
                _list.Clear();
                _lookup.Clear();
            }
            FireUpdateEvent();
        }

        private void FireUpdateEvent()
        {
            // Copying the delegate means an unsubscribe between the null check and the call cannot
            // make the call fail.
            System.EventHandler tempHandler = SortUpdatedEvent;
            if (tempHandler != null)
            {
                tempHandler(this, null);
            }
        }

        public void Tick()
        {
            lock (_list)
            {
                FlashObjects();
            }
            // Runs outside the _list lock because it takes that lock itself and then calls
            // UpdateItems, which takes it again.
            RebuildBrokenItems();
        }

        // flash support

        private void SortedDepth_RegisterFlashUpdatesEvent(GridRowFlashProperty param)
        {
            // A property that signals repeatedly is held only once.
            if (_FlashItems.ContainsKey(param) == false)
            {
                _FlashItems.Add(param, param);
            }
        }

        public void RegisterFlashEvents(IDepthItem item)
        {
            if (item is IGridRowFlashEnabled)
            {
                GridRowFlashProperty flashProperties = (item as IGridRowFlashEnabled).FlashProperties;
                if (flashProperties != null)
                {
                    flashProperties.RegisterFlashUpdatesEvent += new SingleParamDelegate<GridRowFlashProperty>(SortedDepth_RegisterFlashUpdatesEvent);
                }
            }
        }

        public void DeregisterFlashEvents(IDepthItem item)
        {
            if (item is IGridRowFlashEnabled)
            {
                GridRowFlashProperty flashProperties = (item as IGridRowFlashEnabled).FlashProperties;
                if (flashProperties != null)
                {
                    // Removing a fresh delegate works because delegate equality compares target
                    // and method.
                    flashProperties.RegisterFlashUpdatesEvent -= new SingleParamDelegate<GridRowFlashProperty>(SortedDepth_RegisterFlashUpdatesEvent);
                }
            }
        }

        public void FlashObjects()
        {
            // Iterates a copy so entries can be removed during the loop.
            List<GridRowFlashProperty> copy = new List<GridRowFlashProperty>(_FlashItems.Values);

            foreach (GridRowFlashProperty item in copy)
            {
                // False means the property has finished flashing and no longer needs aging.
                if (item.ReduceFlashState() == false)
                {
                    _FlashItems.Remove(item);
                }
            }
        }

        public string Symbol
        {
            get
            {
                if (_TradePad != null)
                {
                    return _TradePad.Symbol;
                }
                // With no trade pad the getter gives string.Empty and the setter does nothing.
                return string.Empty;
            }

            set
            {
                if (_TradePad != null)
                {
                    _TradePad.Symbol = value;
                }
            }
        }

        /// <summary>
        /// Disposes any existing pad before replacing it; only rows created afterwards get the new
        /// pad through RegisterTradePadEvents.
        /// </summary>
        public void CreateTradePad()
        {
            if (_TradePad != null)
            {
                _TradePad.Dispose();
                _TradePad = null;
            }
            if (typeof(T) == typeof(SetsDepthItem) || typeof(T) == typeof(SetsAggregateDepthItem))
            {
                _TradePad = new CALRIRIX.Business.TradeBook.SetsTradePad(_side);
            }
            else if (typeof(T) == typeof(AggregateDepthItem))
            {
                _TradePad = new CALRIRIX.Business.TradeBook.DMATradePad(_side);
            }
        }

        /// <summary>
        /// Rows that are AggregateSplitItems also get their split event routed to
        /// SortedDepth_SplitEvent.
        /// </summary>
        public void RegisterTradePadEvents(IDepthItem item)
        {
            if (_TradePad != null)
            {
                item.AddTradePad(_TradePad);
            }
            if (item is AggregateSplitItem)
            {
                (item as AggregateSplitItem).SplitEvent += new SingleParamDelegate<AggregateSplitItem>(SortedDepth_SplitEvent);
            }

        }

        public void DeregisterTradePadUpdate(IDepthItem item)
        {
            // Also drops the row from the pending split set, so a removed row is not rebuilt on
            // the next Tick.
            item.RemoveTradePad();
            if (item is AggregateSplitItem)
            {
                _BrokenItems.Remove(item as AggregateSplitItem);
                (item as AggregateSplitItem).SplitEvent -= new SingleParamDelegate<AggregateSplitItem>(SortedDepth_SplitEvent);
            }
        }

        private void SortedDepth_SplitEvent(AggregateSplitItem param)
        {
            lock (_BrokenItems)
            {
                if (_BrokenItems.ContainsKey(param) == false)
                {
                    // Repeated splits of one row before a Tick are queued once.
                    _BrokenItems.Add(param, param);
                }
            }
        }

        private void RebuildBrokenItems()
        {
            List<PriceDepthItemUpdate> temp = new List<PriceDepthItemUpdate>();
            // Locks are taken in the order _list then _BrokenItems.
            lock (_list)
            lock (_BrokenItems)
            {
                foreach (AggregateSplitItem item in _BrokenItems.Values)
                {
                    List<PriceDepthItem> items = item.GetListOfSplitItems();
                    foreach (PriceDepthItem insertitem in items)
                    {
                        // Only split items whose ids are still in _lookup are re-applied, as
                        // updates.
                        if (_lookup.ContainsKey(insertitem.OrderId))
                        {
                            temp.Add(new PriceDepthItemUpdate(insertitem, PriceDepthItemUpdateAction.Update));
                        }
                    }
                }
                _BrokenItems.Clear();
            }
            if (temp.Count > 0)
            {
                // The update path moves items that left a row to new positions, and the event
                // fires once for the whole batch.
                UpdateItems(temp);
            }
        }
    }
}
