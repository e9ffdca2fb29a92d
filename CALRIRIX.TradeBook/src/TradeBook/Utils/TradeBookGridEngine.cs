/*
 * Grouping engine that swaps in trade-book groups, records and header and footer elements, and
 * makes changed order rows blink. Creating the table control sets up a repository of blinking
 * elements and subscribes to record-change and current-cell events. An added or changed record is
 * only redrawn when its row's inv_Ticks_Changed flag is set; otherwise it is registered as
 * blinking, either itself or through a collapsed group above it. The repository's timer drops
 * entries whose blink interval has passed and repaints the table, and GetBlinkState reports
 * whether an element is still blinking.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using CALRIRIX.Business.TradeBook;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class TradeBookGridEngine : GridEngine
    {
        /// <summary>
        /// Stays -1 until a cell has been activated; holds the row to repaint when the current cell
        /// moves.
        /// </summary>
        private int _currentCellRowIndex = -1;
        private BlinkingElementsRepository _blinkingGroupsRepository;

        public override GridTableControl CreateTableControl(GridTableModel model)
        {
            // Must exist before any record change arrives, because BlinkElement and GetBlinkState
            // both go through it.
            _blinkingGroupsRepository = new BlinkingElementsRepository(this);
            GridTableControl tableControl = new TradeBookGridTableControl(model);

            GroupingControl.SourceListRecordChanged += GroupingControl_SourceListRecordChanged;

            // remember last active rownuber
            GroupingControl.TableControlCurrentCellActivated += GroupingControl_TableControlCurrentCellActivated;

            return tableControl;
        }

        private void GroupingControl_TableControlCurrentCellActivated(object sender, GridTableControlEventArgs e)
        {
            // The previously current row is redrawn in its non-current state; the first activation
            // has nothing to repaint.
            if (_currentCellRowIndex != -1)
                e.TableControl.InvalidateRange(GridRangeInfo.Row(_currentCellRowIndex));
            _currentCellRowIndex = e.TableControl.CurrentCell.RowIndex;
        }

        public override Group CreateGroup(Section parent)
        {
            return new TradeBookGridGroup(parent);
        }

        public override Record CreateRecord(Table parentTable)
        {
            return new TradeBookRecord(parentTable);
        }

        public override ColumnHeaderRow CreateColumnHeaderRow(ColumnHeaderSection parent)
        {
            return new TradeBookColumnHeaderRow(parent);
        }

        public override ColumnHeaderSection CreateColumnHeaderSection(Group parent)
        {
            return new TradeBookColumnHeaderSection(parent);
        }

        public override GroupFooterSection CreateGroupFooterSection(Group parent)
        {
            return new TradeBookGroupFooterSection(parent);
        }

        private void GroupingControl_SourceListRecordChanged(object sender, RecordChangedEventArgs e)
        {
            switch (e.Action)
            {
                case RecordChangedType.Add:
                case RecordChangedType.Changed:
                    {
                        // Only records whose source list descriptor has an empty name are handled;
                        // all others are ignored.
                        if (!string.IsNullOrEmpty(((SourceListDescriptor) e.Record.ParentTableDescriptor).Name)) break;

                        var o = (TradeBookDataSet.OrdersRow) ((DataRowView) e.Record.GetData()).Row;

                        // A set inv_Ticks_Changed flag only repaints the record; otherwise the
                        // record, or a collapsed group above it, starts blinking.
                        if (o.inv_Ticks_Changed)
                            InvalidatePriceFields(e.Record);
                        else
                            BlinkElement(e.Record);
                        break;
                    }
            }
        }

        private void InvalidatePriceFields(Element element)
        {
            // Skipped whenever any column is grouped, so tick-only changes repaint only in the
            // flat view.
            if (GroupingControl.TableDescriptor.GroupedColumns.Count != 0) return;
            GroupingControl.TableControl.InvalidateElement(element);
        }

        public void BlinkElement(Element element)
        {
            // A record in a collapsed group is hidden, so the outermost collapsed blinking group
            // above it blinks instead. Example: a record in collapsed group B inside collapsed
            // group A marks A; if A is expanded, B is marked.
            if (!element.ParentGroup.IsExpanded)
            {
                if (element.ParentGroup is TradeBookGridGroup g)
                {
                    Group current = g;
                    while (current.ParentGroup != null &&
                           current.ParentGroup is IBlinkingTradeBookElement &&
                           !current.ParentGroup.IsExpanded)
                    {
                        current = current.ParentGroup;
                    }
                    _blinkingGroupsRepository.AddElement(current);
                    GroupingControl.TableControl.InvalidateElement(current);
                }
            }
            else
            {
                // In an expanded group only TradeBookRecord instances are marked; other element
                // types are ignored.
                if (element is TradeBookRecord t)
                {
                    _blinkingGroupsRepository.AddElement(t);
                    GroupingControl.TableControl.InvalidateElement(t);
                }
            }
        }

        public bool GetBlinkState(IBlinkingTradeBookElement blinkElement)
        {
            return _blinkingGroupsRepository.GetBlinkState(blinkElement);
        }

        /// <summary>
        /// Keeps each blinking element with its expiry time under a lock and polls them on a
        /// Windows Forms timer every 300 ms; an element is blinking exactly while it has an entry.
        /// </summary>
        private sealed class BlinkingElementsRepository
        {
            private readonly GridGroupingControl _grid;
            private readonly Dictionary<Element, ElementExpiryDate> _blinkingElements = new Dictionary<Element, ElementExpiryDate>();
            private readonly Timer _expirationTimer;
            private readonly object _syncRoot = new object();

            public BlinkingElementsRepository(TradeBookGridEngine engine)
            {
                _grid = engine.GroupingControl;
                _expirationTimer = new Timer();
                _expirationTimer.Tick += expirationTimer_Tick;
                // Expiry is checked only on each tick, so an element may keep blinking up to about
                // 300 ms past its expiry.
                _expirationTimer.Interval = 300;
                _expirationTimer.Start();
            }

            public void AddElement(Element element)
            {
                lock (_syncRoot)
                {
                    // Assigning through the indexer replaces an existing entry, so a repeated
                    // change restarts the element's blink window instead of adding a duplicate.
                    _blinkingElements[element] = new ElementExpiryDate(element,
                        DateTime.UtcNow.AddMilliseconds(TradeBookOptions.BlinkInterval));
                }
            }

            private void expirationTimer_Tick(object sender, EventArgs e)
            {
                // Once the grid is disposed, ticks do nothing.
                if (!_grid.IsDisposed)
                    ProcessBlinkQueue();
            }

            private void ProcessBlinkQueue()
            {
                DateTime currentTime = DateTime.UtcNow;
                var expiredElements = new List<Element>();

                lock (_syncRoot)
                {
                    // Expired elements are collected first and removed in a second pass, because
                    // the dictionary cannot be modified while its values are being enumerated.
                    foreach (ElementExpiryDate elementTime in _blinkingElements.Values)
                        if (currentTime > elementTime.ExpiryDate)
                            expiredElements.Add(elementTime.Element);

                    foreach (Element element in expiredElements)
                        _blinkingElements.Remove(element);
                }

                bool shouldInvalidate = false;
                // The whole table is repainted once, and only if at least one expired element is
                // not disposed.
                foreach (Element element in expiredElements)
                {
                    if (!element.IsDisposed)
                    {
                        shouldInvalidate = true;
                        break;
                    }
                }

                if (shouldInvalidate)
                {
                    _grid.TableControl.Invalidate();
                }
            }


            public bool GetBlinkState(IBlinkingTradeBookElement blinkElement)
            {
                lock (_syncRoot)
                {
                    // The argument must be an Element; TradeBookGridGroup and TradeBookRecord both
                    // are.
                    return _blinkingElements.ContainsKey((Element)blinkElement);
                }
            }

            private struct ElementExpiryDate
            {
                private readonly Element _element;
                private readonly DateTime _expiryDate;

                public ElementExpiryDate(Element element, DateTime expiryDate)
                {
                    _element = element;
                    _expiryDate = expiryDate;
                }

                public Element Element
                {
                    get { return _element; }
                }

                public DateTime ExpiryDate
                {
                    get { return _expiryDate; }
                }
            }
        }
    }
}
