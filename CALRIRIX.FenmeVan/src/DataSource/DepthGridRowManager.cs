/*
 * Keeps a grid's depth rows in step with the level-2 book of one instrument. OnDepth runs on the
 * pricing callback and writes the updates for the current symbol into the bid and ask lists under
 * _padlock. OnTick, on each FlashTimer beat, ticks both lists, takes snapshots of them and matches
 * the rows to those snapshots. Setting Definition moves the pricing interest to the new symbol and
 * empties both lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid.Grouping;
using CALRIRIX.Business;
using CALRIRIX.Business.Pricing.Level2;
using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.FenmeVan.DataSource
{
    /// <summary>
    /// Keeps the book of the instrument in Definition: the level-2 updates go into a bid and an ask
    /// TList (on the pricing thread); on each flash timer beat the lists are ticked and row i of the
    /// grid is given bid level i and ask level i.
    /// </summary>
    public class DepthGridRowManager<TRow, TList> : IDepthGridRowManager
        where TRow : IDepthGridRowObject, new()
        where TList : IDepthList, new()
    {
        private readonly BindingList<TRow> _rows = new BindingList<TRow>();
        private readonly PriceHandlerL2 _pricing;
        private readonly FlashTimer _timer = new FlashTimer();
        private readonly object _padlock = new object();
        private readonly TList _bid = new TList(), _ask = new TList();
        /// <summary>
        /// Snapshots from the last tick, so GetAskRows and GetBidRows index the same levels the
        /// rows show rather than the live lists.
        /// </summary>
        private List<IDepthItem> _shownBids = new List<IDepthItem>(), _shownAsks = new List<IDepthItem>();
        private GridGroupingControl _grid;
        private InstrumentDefinitionClass _definition;
        /// <summary>
        /// Whether any row was still flashing at the previous tick.
        /// </summary>
        private bool _flashing;

        public DepthGridRowManager(Control owner)
        {
            // The bids are the side a seller trades against, the asks the side a buyer does.
            _bid.Side = Direction.Sell;
            _ask.Side = Direction.Buy;
            _pricing = new PriceHandlerL2(OnDepth);
            _timer.Tick += OnTick;
        }

        public GridGroupingControl Grid
        {
            get { return _grid; }
            set
            {
                _grid = value;
                if (_grid != null)
                    _grid.DataSource = _rows;
            }
        }

        public InstrumentDefinitionClass Definition
        {
            get { return _definition; }
            set
            {
                // The lists are cleared and the symbol is swapped under the lock, so a later
                // OnDepth for the old symbol fails its symbol check and is dropped.
                if (_definition != null)
                    _pricing.RemoveInterest(_definition.Symbol);
                lock (_padlock)
                {
                    _definition = value;
                    _bid.Clear();
                    _ask.Clear();
                    _bid.Symbol = _ask.Symbol = value == null ? null : value.Symbol;
                }
                if (value != null)
                    _pricing.AddInterest(value.Symbol);
            }
        }

        /// <summary>The entries of the rows shown at levels start to start + last (MarketDepthGrid passes the clicked level).</summary>
        public List<PriceDepthItem> GetAskRows(Int32 start, Int32 count)
        {
            // count works as the last offset, so Take gets count + 1 levels: start 2 with count 0
            // gives level 2 only, and start 0 with count 2 gives levels 0 to 2. The levels' Items
            // are flattened into one list.
            return _shownAsks.Skip(start).Take(count + 1).SelectMany(item => item.Items).ToList();
        }

        public List<PriceDepthItem> GetBidRows(Int32 start, Int32 count)
        {
            return _shownBids.Skip(start).Take(count + 1).SelectMany(item => item.Items).ToList();
        }

        private void OnDepth(string symbol, List<PriceDepthItemUpdate> updates)
        {
            lock (_padlock)
            {
                // Updates with no definition set, or for another symbol (compared ignoring case),
                // are dropped.
                if (_definition == null || !string.Equals(symbol, _definition.Symbol, StringComparison.OrdinalIgnoreCase))
                    return;
                // Sell updates go to the bid list and Buy updates to the ask list, matching the
                // sides set in the constructor.
                List<PriceDepthItemUpdate> bids = updates.Where(u => u.Item.Side == Direction.Sell).ToList();
                if (bids.Count > 0) _bid.UpdateItems(bids);
                List<PriceDepthItemUpdate> asks = updates.Where(u => u.Item.Side == Direction.Buy).ToList();
                if (asks.Count > 0) _ask.UpdateItems(asks);
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            _bid.Tick();
            _ask.Tick();
            List<IDepthItem> bids = _shownBids = _bid.GetList(), asks = _shownAsks = _ask.GetList();
            // The longer side sets the row count: 5 bids and 3 asks give 5 rows, and rows 3 and 4
            // get a null ask.
            int count = Math.Max(bids.Count, asks.Count);
            // A change in row count already counts as a change.
            bool changed = count != _rows.Count, flashing = false;
            // Notifications are held back while rows are matched, so the grid gets one reset
            // instead of one event per row.
            _rows.RaiseListChangedEvents = false;
            for (int i = 0; i < count; i++)
            {
                IDepthItem bid = i < bids.Count ? bids[i] : null, ask = i < asks.Count ? asks[i] : null;
                if (i < _rows.Count)
                {
                    // Each UpdateDepth call reports whether it changed the row.
                    changed |= _rows[i].Bid_UpdateDepth(i, bid);
                    changed |= _rows[i].Ask_UpdateDepth(i, ask);
                }
                else
                {
                    TRow row = new TRow();
                    row.Init(i, bid, ask);
                    _rows.Add(row);
                }
            }
            // Rows past the deeper side are trimmed from the end.
            while (_rows.Count > count)
                _rows.RemoveAt(_rows.Count - 1);
            // ReduceFlashState is called on every flash-enabled row, and flashing is true if any
            // row reports that it is still flashing.
            foreach (IGridRowFlashEnabled row in _rows.OfType<IGridRowFlashEnabled>())
                flashing |= row.FlashProperties.ReduceFlashState();
            _rows.RaiseListChangedEvents = true;
            // A flash that just ended needs one more paint to take its colour off.
            if (changed)
                _rows.ResetBindings();
            else if ((flashing || _flashing) && _grid != null)
                _grid.TableControl.Invalidate();
            _flashing = flashing;
        }

        public void Dispose()
        {
            _timer.Dispose();
            _pricing.Dispose();
        }
    }
}
