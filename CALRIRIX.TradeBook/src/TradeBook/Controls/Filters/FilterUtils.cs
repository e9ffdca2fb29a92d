using System;
using System.Collections.Generic;
using CALRIRIX.Business.TradeBook;
using CALRIRIX.TradeBook.Properties;
using CALRIRIX.TradeBook.Utils;

namespace CALRIRIX.TradeBook.Controls.Filters
{
    /// <summary>
    /// Some common functions which can be used with filters controls.
    /// These provide helpers for saving and loading filter configurations.
    /// </summary>
    public static class FilterUtils
    {
        /// <summary>
        /// Saves the filter state (name of the filter along with set of added items) in a list.
        /// This is used by filter controls.
        /// </summary>
        /// <param name="filters">The list in which the filter state should be saved. </param>
        /// <param name="filterName">Name of the filter.</param>
        /// <param name="condition">The collection of ConditionBase items to be saved.</param>
        public static void SaveFilterIfChanged(List<GridFilterConfiguration> filters, FilterName filterName, ORCondition condition)
        {
            // An empty ORCondition adds no entry, so a cleared filter is absent from the saved
            // list rather than stored empty.
            if (condition.Conditions.Count > 0)
            {
                filters.Add(SaveListState(filterName, condition));
            }
        }

        /// <summary>
        /// Stores the filter state to <see cref="GridFilterConfiguration"/>.
        /// </summary>
        /// <param name="filterName">Name of the filter.</param>
        /// <param name="condition">The condition whose contents are to be saved.</param>
        /// <returns>The <see cref="GridFilterConfiguration"/> object containing the filter configurations of this filter control.</returns>
        private static GridFilterConfiguration SaveListState(FilterName filterName, ORCondition condition)
        {
            GridFilterConfiguration saveList = new GridFilterConfiguration();
            // The enum name is stored as text; CreateSingleCondition parses it back, so renaming a
            // FilterName member stops older saved configurations from loading that filter.
            saveList.Name = filterName.ToString();

            // Capacity matches the condition count since each condition gives exactly one list
            // item.
            List<FilterListItemConfiguration> items = new List<FilterListItemConfiguration>(condition.Conditions.Count);

            // With a single item, value-based filters always use the Is selection type.
            if (condition.Conditions.Count == 1)
            {
                // These filters build their conditions from the value alone, so a lone condition
                // is saved as Is and reloads one condition per stored value.
                switch (filterName)
                {
                    case FilterName.OrderRef:
                    case FilterName.OrderId:
                    case FilterName.Size:
                    case FilterName.SizeFilled:
                    case FilterName.SizeLeft:
                    case FilterName.Price:
                    case FilterName.AveragePrice:
                    case FilterName.StopPrice:
                        saveList.SelectionType = SelectionType.Is;
                        break;
                    default:
                        // The cast assumes every other filter's conditions derive from
                        // ConditionForListBase; any other condition type throws
                        // InvalidCastException here.
                        saveList.SelectionType = ((ConditionForListBase)condition.Conditions[0]).SelectionType;
                        break;
                }
            }
            else if (condition.Conditions.Count > 1)
                saveList.SelectionType = ((ConditionForListBase)condition.Conditions[0]).SelectionType;
            else
                saveList.SelectionType = SelectionType.Is;


            // Add each filter item to the list.
            foreach (ConditionBase cond in condition.Conditions)
            {
                FilterListItemConfiguration item = new FilterListItemConfiguration();
                // Only the value is kept; per-condition selection types are not saved, and the
                // whole list shares the type taken from the first condition.
                item.Value = cond.Value;
                items.Add(item);
            }

            // Set the list of filter items to the saveList object.
            saveList.ListItems = items.ToArray();

            return saveList;
        }

        /// <summary>
        /// Creates a single instance of <see cref="ConditionBase"/> derived classes based on parameters passed to
        /// this method.
        /// </summary>
        /// <param name="filterName">Name of the filter.</param>
        /// <param name="selectionType">Type of the expression to use for the condition.</param>
        /// <param name="value">Value to be used in the condition.</param>
        public static ConditionBase CreateSingleCondition(string filterName, SelectionType selectionType, string value)
        {
            // Enum.IsDefined is case-sensitive and throws if filterName is null, so only exact
            // member names reach the case-insensitive Parse; any other name returns null.
            if (Enum.IsDefined(typeof(FilterName), filterName))
            {
                FilterName filter = (FilterName)Enum.Parse(typeof(FilterName), filterName, true);
                switch (filter)
                {
                    case FilterName.Client:
                        return new ClientCondition(selectionType, value);
                    case FilterName.Symbol:
                        return new SymbolCondition(selectionType, value);
                    case FilterName.Account:
                        return new AccountCondition(selectionType, value);
                    case FilterName.ISIN:
                        return new IsinCondition(selectionType, value);
                    case FilterName.OrderRef:
                        // Value-based filters take no selection type; the one passed in is not
                        // used for them.
                        return new OrderRefCondition(value);
                    case FilterName.OrderId:
                        return new OrderIDCondition(value);
                    case FilterName.Expiry:
                        return new ExpiryCondition(selectionType, value);
                    case FilterName.Type:
                        return new TypeCondition(selectionType, value);
                    case FilterName.Channel:
                        return new ChannelCondition(selectionType, value);
                    case FilterName.Status:
                        return new StatusCondition(selectionType, value);
                    case FilterName.Exchange:
                        return new ExchangeCondition(selectionType, value);
                    case FilterName.Direction:
                        return new DirectionCondition(selectionType, value);
                    case FilterName.Currency:
                        return new CurrencyCondition(selectionType, value);
                    case FilterName.Size:
                        return new SizeCondition(value);
                    case FilterName.SizeFilled:
                        return new SizeFilledCondition(value);
                    case FilterName.SizeLeft:
                        return new SizeLeftCondition(value);
                    case FilterName.Price:
                        return new PriceCondition(value);
                    case FilterName.TickDelta:
                        return new TickDeltaCondition(selectionType, value);
                    case FilterName.AveragePrice:
                        return new AveragePriceCondition(value);
                    case FilterName.StopPrice:
                        return new StopPriceCondition(value);
                    case FilterName.AccountSiteType:
                        return new AccountSiteTypeCondition(selectionType, value);
                    case FilterName.InstrumentExpireDate:
                        return new InstrumentExpiryDateCondition(selectionType, value);
                }
            }
            // Unknown names and members with no case above return null, which callers skip.
            return null;
        }

        /// <summary>
        /// Loads the list state.
        /// </summary>
        /// <param name="gridColumnFilterConfiguration">The grid column filter configuration.</param>
        public static ORCondition LoadListState(GridFilterConfiguration gridColumnFilterConfiguration)
        {
            ORCondition condition = new ORCondition();

            // Only Is and And are rebuilt; a stored configuration with any other selection type
            // loads as an empty ORCondition.
            if (gridColumnFilterConfiguration.SelectionType == SelectionType.Is)
            {
                foreach (FilterListItemConfiguration item in gridColumnFilterConfiguration.ListItems)
                {
                    ConditionBase cond = CreateSingleCondition(gridColumnFilterConfiguration.Name, SelectionType.Is, item.Value);
                    // Values that give no condition are dropped, so the loaded filter may hold
                    // fewer items than were saved.
                    if (cond != null)
                        condition.Conditions.Add(cond);
                }
            }
            else if (gridColumnFilterConfiguration.SelectionType == SelectionType.And)
            {
                // An And filter is rebuilt as one condition with a null value, so any stored list
                // items are not read here.
                ConditionBase cond = CreateSingleCondition(gridColumnFilterConfiguration.Name, SelectionType.And, null);
                if (cond != null)
                    condition.Conditions.Add(cond);
            }

            // Never null; with nothing rebuilt the returned ORCondition simply has no conditions.
            return condition;
        }
    }
}
