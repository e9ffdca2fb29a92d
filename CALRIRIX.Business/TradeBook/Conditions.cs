/*
 * Builds DataView RowFilter expressions for the trade book's Orders table from filter objects
 * whose ToSQL renders their own clause. OR and AND conditions nest other conditions and join their
 * clauses recursively. List conditions compare one column with a picked value, and text conditions
 * search for typed text with LIKE. Date conditions bound a date column by whole days. An empty OR
 * or AND renders 1=1, so it filters nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.Business.TradeBook
{
  /// <summary>How a list filter value is compared: Is, Equal and Inclusive match the value, And
  /// matches any non-empty value, NoCondition matches every row.</summary>
  public enum SelectionType
  {
    Is,
    And,
    Equal,
    Inclusive,
    NoCondition
  }

  /// <summary>A filter on the trade book's Orders table, written as a DataView.RowFilter expression.</summary>
  public abstract class ConditionBase
  {
    /// <summary>
    /// Set by each subclass constructor: list and text conditions keep the user's value, and date
    /// conditions keep the day in invariant short date form.
    /// </summary>
    public string Value { get; protected set; }

    /// <summary>
    /// Composite conditions embed this result inside their own, so it must be a complete expression
    /// that can stand on its own.
    /// </summary>
    public abstract string ToSQL();

    protected static string Quote(string value)
    {
      // Doubles each single quote so the text stays one literal, so it's becomes 'it''s'; null
      // becomes ''.
      return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
    }

    protected static string Date(DateTime date)
    {
      // RowFilter reads dates between # as month/day/year; the invariant culture keeps the slashes
      // whatever the user's culture.
      return "#" + date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#";
    }
  }

  public class ORCondition : ConditionBase
  {
    public List<ConditionBase> Conditions { get; } = new List<ConditionBase>();

    public override string ToSQL()
    {
      return Join(Conditions, " OR ");
    }

    internal static string Join(List<ConditionBase> conditions, string op)
    {
      // With no conditions the result is 1=1, which matches every row. Otherwise the parentheses
      // keep the group whole inside an outer AND; two symbols give ([v_Symbol]='A' OR
      // [v_Symbol]='B').
      return conditions.Count == 0 ? "1=1" : "(" + string.Join(op, conditions.Select(c => c.ToSQL())) + ")";
    }
  }

  public class ANDCondition : ConditionBase
  {
    public List<ConditionBase> Conditions { get; } = new List<ConditionBase>();

    public override string ToSQL()
    {
      // Shares the OR join, so an empty AND also renders 1=1.
      return ORCondition.Join(Conditions, " AND ");
    }
  }

  /// <summary>A value picked from a column's list of values.</summary>
  public abstract class ConditionForListBase : ConditionBase
  {
    /// <summary>
    /// The column name, supplied by each subclass and put between brackets unchanged.
    /// </summary>
    private readonly string m_column;

    protected ConditionForListBase(string column, SelectionType selectionType, string value)
    {
      m_column = column;
      SelectionType = selectionType;
      Value = value;
    }

    public SelectionType SelectionType { get; }

    /// <summary>The value as the column holds it.</summary>
    protected virtual string ColumnValue => Value;

    public override string ToSQL()
    {
      if (SelectionType == SelectionType.NoCondition)
        return "1=1";
      // ISNULL turns a DBNull cell into '', so both null and empty cells fail this test.
      if (SelectionType == SelectionType.And)
        return "ISNULL([" + m_column + "],'')<>''";
      // Is, Equal and Inclusive all reach this line and give the same exact comparison.
      return "[" + m_column + "]=" + Quote(ColumnValue);
    }
  }

  /// <summary>A typed text found anywhere in the column's text.</summary>
  public abstract class ConditionForRegExpBase : ConditionBase
  {
    private readonly string m_column;

    protected ConditionForRegExpBase(string column, string value)
    {
      m_column = column;
      Value = value;
    }

    public override string ToSQL()
    {
      // The LIKE wildcards * and % and the opening bracket are put between brackets so they match
      // literally; the typed text 5% becomes '*5[%]*'.
      string text = (Value ?? string.Empty).Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
      return "[" + m_column + "] LIKE " + Quote("*" + text + "*");
    }
  }

  public class ClientCondition : ConditionForListBase
  {
    public ClientCondition(SelectionType selectionType, string value) : base("v_Client", selectionType, value) { }
  }

  public class SymbolCondition : ConditionForListBase
  {
    public SymbolCondition(SelectionType selectionType, string value) : base("v_Symbol", selectionType, value) { }
  }

  public class AccountCondition : ConditionForListBase
  {
    public AccountCondition(SelectionType selectionType, string value) : base("v_Account", selectionType, value) { }
  }

  public class IsinCondition : ConditionForListBase
  {
    public IsinCondition(SelectionType selectionType, string value) : base("v_Isin", selectionType, value) { }
  }

  public class ExpiryCondition : ConditionForListBase
  {
    public ExpiryCondition(SelectionType selectionType, string value) : base("v_Expiry_date_time", selectionType, value) { }
  }

  public class TypeCondition : ConditionForListBase
  {
    public TypeCondition(SelectionType selectionType, string value) : base("v_Type", selectionType, value) { }
  }

  public class ChannelCondition : ConditionForListBase
  {
    public ChannelCondition(SelectionType selectionType, string value) : base("v_Channel", selectionType, value) { }
  }

  /// <summary>A status by its translated name (the column holds translated names).</summary>
  public class StatusCondition : ConditionForListBase
  {
    public StatusCondition(SelectionType selectionType, string value) : base("v_Status", selectionType, value) { }
  }

  /// <summary>An exchange (the column inv_Filter_symbol_sfx holds the order's exchange).</summary>
  public class ExchangeCondition : ConditionForListBase
  {
    public ExchangeCondition(SelectionType selectionType, string value) : base("inv_Filter_symbol_sfx", selectionType, value) { }
  }

  /// <summary>A side by its translated word; the column holds BUY or SELL.</summary>
  public class DirectionCondition : ConditionForListBase
  {
    public DirectionCondition(SelectionType selectionType, string value) : base("v_Buy_Sell", selectionType, value) { }

    /// <summary>
    /// Maps the translated word back to the stored BUY or SELL. A value that matches neither
    /// translation is compared unchanged.
    /// </summary>
    protected override string ColumnValue => Value == Translator.Instance.GetWord("BUY") ? "BUY" : Value == Translator.Instance.GetWord("SELL") ? "SELL" : Value;
  }

  public class CurrencyCondition : ConditionForListBase
  {
    public CurrencyCondition(SelectionType selectionType, string value) : base("v_Currency", selectionType, value) { }
  }

  public class AccountSiteTypeCondition : ConditionForListBase
  {
    public AccountSiteTypeCondition(SelectionType selectionType, string value) : base("v_Account_site_type", selectionType, value) { }
  }

  public class InstrumentExpiryDateCondition : ConditionForListBase
  {
    public InstrumentExpiryDateCondition(SelectionType selectionType, string value) : base("v_Instrument_expire_date", selectionType, value) { }
  }

  /// <summary>A band of the distance from the touch: Touch Price, 0-1%, 1-2%, 2-3%, 3-4%, > 4% or N/A.</summary>
  public class TickDeltaCondition : ConditionForListBase
  {
    public TickDeltaCondition(SelectionType selectionType, string value) : base("inv_Ticks_delta", selectionType, value) { }

    public override string ToSQL()
    {
      // These two selection types ignore the band and keep the base behaviour.
      if (SelectionType == SelectionType.NoCondition || SelectionType == SelectionType.And)
        return base.ToSQL();
      switch (Value)
      {
        case "Touch Price": return "[inv_Ticks_delta]=0";
        case "> 4%": return "[inv_Ticks_delta]>4";
        case "N/A": return "[inv_Ticks_delta] IS NULL";
      }
      // Every other band is read from its first character as the lower bound: 1-2% gives
      // ([inv_Ticks_delta]>1 AND [inv_Ticks_delta]<=2). The 0-1% band starts above 0, so touching
      // orders stay in the Touch Price band. This rule needs the band text to start with a single
      // digit.
      int from = Value[0] - '0';
      return "([inv_Ticks_delta]>" + from + " AND [inv_Ticks_delta]<=" + (from + 1) + ")";
    }
  }

  public class OrderRefCondition : ConditionForRegExpBase
  {
    public OrderRefCondition(string value) : base("v_Order_ref", value) { }
  }

  public class OrderIDCondition : ConditionForRegExpBase
  {
    public OrderIDCondition(string value) : base("v_Order_id", value) { }
  }

  public class SizeCondition : ConditionForRegExpBase
  {
    public SizeCondition(string value) : base("v_Size", value) { }
  }

  public class SizeFilledCondition : ConditionForRegExpBase
  {
    public SizeFilledCondition(string value) : base("v_Size_filled", value) { }
  }

  public class SizeLeftCondition : ConditionForRegExpBase
  {
    public SizeLeftCondition(string value) : base("v_Size_left", value) { }
  }

  public class PriceCondition : ConditionForRegExpBase
  {
    public PriceCondition(string value) : base("v_Price", value) { }
  }

  public class AveragePriceCondition : ConditionForRegExpBase
  {
    public AveragePriceCondition(string value) : base("v_Average_price", value) { }
  }

  public class StopPriceCondition : ConditionForRegExpBase
  {
    public StopPriceCondition(string value) : base("v_Stop_price", value) { }
  }

  /// <summary>Orders placed up to the end of the day (the live grid shows what is still working).</summary>
  public class OrderDateCondition : ConditionBase
  {
    private readonly DateTime m_date;

    public OrderDateCondition(DateTime date)
    {
      // Dropping the time makes the bounds fall on midnight.
      m_date = date.Date;
      Value = m_date.ToString("d", CultureInfo.InvariantCulture);
    }

    public override string ToSQL()
    {
      // Strictly before the next midnight, so orders placed at any time on the day or on any
      // earlier day pass.
      return "[v_Order_date]<" + Date(m_date.AddDays(1));
    }
  }

  /// <summary>Orders last updated on the day (the completed grid shows one day).</summary>
  public class LastUpdateCondition : ConditionBase
  {
    private readonly DateTime m_date;

    public LastUpdateCondition(DateTime date)
    {
      m_date = date.Date;
      Value = m_date.ToString("d", CultureInfo.InvariantCulture);
    }

    public override string ToSQL()
    {
      // The half-open range from midnight to the next midnight covers every time of the day once,
      // and no time of the next day.
      return "([v_Last_update]>=" + Date(m_date) + " AND [v_Last_update]<" + Date(m_date.AddDays(1)) + ")";
    }
  }
}
