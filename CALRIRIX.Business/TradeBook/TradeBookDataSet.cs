/*
 * Builds the in-memory DataSet behind the trade book grids. The constructor gives two order tables
 * identical columns through AddOrders and two trade tables identical columns through AddTrades,
 * links them with three relations and adds eleven one-column filter tables. Order tables are keyed
 * on ClOrdID and trade tables on t_Execution_id, so Rows.Find locates a row by those ids. The
 * nested typed tables make Orders, ChildOrders and Trades create typed rows, which carry the order
 * object and expose a few columns as properties, and AddFilterValue keeps each filter table to
 * distinct non-empty values.
 */
using System;
using System.Data;
using CALRIRIX.Business.TradeBook.DataModel;

namespace CALRIRIX.Business.TradeBook
{
  /// <summary>
  /// The trade book's orders and trades for the grids: Orders with their Trades (relation
  /// Orders_Trades) and ChildOrders (Orders_ChildOrders, by ParentClOrdID), the child orders with
  /// their ChildTrades (ChildOrders_ChildTrades). Columns v_* are shown, inv_* hold the raw values;
  /// the Filter* tables list the distinct values (column "value") that the column filters offer.
  /// </summary>
  public class TradeBookDataSet : DataSet
  {
    /// <summary>
    /// Name of the only column of every filter table, which is also its primary key, so
    /// AddFilterValue can test for a value with Rows.Find.
    /// </summary>
    public const string ValueColumn = "value";

    /// <summary>
    /// Added as string columns to both order tables; ClOrdID becomes the primary key in AddOrders,
    /// and the v_* values here are stored already formatted for display.
    /// </summary>
    private static readonly string[] s_orderTextColumns =
    {
      "ClOrdID", "v_Client", "v_Isin", "v_Symbol", "v_Security_desc", "v_Account", "v_Account_site_type",
      "v_Order_ref", "v_Order_id", "v_Buy_Sell", "v_Price", "v_Ticks_delta", "v_Size", "v_Size_filled",
      "v_Size_left", "v_Average_price", "v_Stop_price", "v_Status", "v_Type", "v_Channel", "v_Currency",
      "v_Expiry_date_time", "v_Instrument_expire_date", "v_Rejection_reason", "v_Trade_report",
      "inv_Symbol", "inv_Symbol_sfx", "inv_Filter_symbol_sfx", "inv_Status", "inv_Iceberg_public"
    };
    /// <summary>
    /// Raw numbers added as decimal columns beside their formatted v_* text, so these hold the
    /// values for numeric use.
    /// </summary>
    private static readonly string[] s_orderNumberColumns =
    {
      "inv_Size", "inv_Size_filled", "inv_Size_left", "inv_Price", "inv_Average_price", "inv_Stop_price",
      "inv_Ticks_delta", "inv_Symbol_price"
    };
    /// <summary>
    /// String columns of both trade tables; t_Execution_id becomes the key, and ClOrdID is the
    /// child column of the Orders_Trades and ChildOrders_ChildTrades relations.
    /// </summary>
    private static readonly string[] s_tradeTextColumns =
    {
      "ClOrdID", "t_Execution_id", "v_Order_ref", "t_Account", "v_Account_site_type", "t_Hedge_id", "v_Buy_Sell", "v_Price", "v_Size"
    };

    /// <summary>
    /// The order of steps matters: every column a relation names, including ParentClOrdID, must
    /// exist before Relations.Add is called for it.
    /// </summary>
    public TradeBookDataSet()
    {
      DataSetName = "TradeBookDataSet";
      Orders = AddOrders(new OrdersDataTable("Orders"));
      ChildOrders = AddOrders(new ChildOrdersDataTable("ChildOrders"));
      ChildOrders.Columns.Add("ParentClOrdID", typeof(string));
      Trades = AddTrades(new TradesDataTable("Trades"));
      // ChildTrades is a plain DataTable, so its rows are plain DataRow objects and not TradesRow.
      ChildTrades = AddTrades(new DataTable("ChildTrades"));
      // The final false creates no foreign key constraints, so a trade or child order row can be
      // added before its parent row exists, or without one.
      Relations.Add("Orders_Trades", Orders.Columns["ClOrdID"], Trades.Columns["ClOrdID"], false);
      Relations.Add("Orders_ChildOrders", Orders.Columns["ClOrdID"], ChildOrders.Columns["ParentClOrdID"], false);
      Relations.Add("ChildOrders_ChildTrades", ChildOrders.Columns["ClOrdID"], ChildTrades.Columns["ClOrdID"], false);
      FilterClient = AddFilter("FilterClient");
      FilterAccount = AddFilter("FilterAccount");
      FilterSymbol = AddFilter("FilterSymbol");
      FilterExchange = AddFilter("FilterExchange");
      FilterIsin = AddFilter("FilterIsin");
      FilterExpiry = AddFilter("FilterExpiry");
      FilterType = AddFilter("FilterType");
      FilterChannel = AddFilter("FilterChannel");
      FilterCurrency = AddFilter("FilterCurrency");
      FilterAccountSiteType = AddFilter("FilterAccountSiteType");
      FilterExpiryDate = AddFilter("FilterExpiryDate");
    }

    public OrdersDataTable Orders { get; }
    public ChildOrdersDataTable ChildOrders { get; }
    public TradesDataTable Trades { get; }
    public DataTable ChildTrades { get; }
    public DataTable FilterClient { get; }
    public DataTable FilterAccount { get; }
    public DataTable FilterSymbol { get; }
    public DataTable FilterExchange { get; }
    public DataTable FilterIsin { get; }
    public DataTable FilterExpiry { get; }
    public DataTable FilterType { get; }
    public DataTable FilterChannel { get; }
    public DataTable FilterCurrency { get; }
    public DataTable FilterAccountSiteType { get; }
    public DataTable FilterExpiryDate { get; }

    /// <summary>
    /// Generic so the caller gets its typed table back. Because ClOrdID is the primary key, adding
    /// a second row with the same ClOrdID throws a ConstraintException.
    /// </summary>
    private T AddOrders<T>(T table) where T : DataTable
    {
      foreach (string name in s_orderTextColumns)
        table.Columns.Add(name, typeof(string));
      foreach (string name in s_orderNumberColumns)
        table.Columns.Add(name, typeof(decimal));
      table.Columns.Add("v_Order_date", typeof(DateTime));
      table.Columns.Add("v_Last_update", typeof(DateTime));
      table.Columns.Add("inv_Ticks_Changed", typeof(bool));
      table.PrimaryKey = new[] { table.Columns["ClOrdID"] };
      Tables.Add(table);
      return table;
    }

    /// <summary>
    /// Keyed on t_Execution_id, so each execution id can appear at most once per trade table.
    /// </summary>
    private T AddTrades<T>(T table) where T : DataTable
    {
      foreach (string name in s_tradeTextColumns)
        table.Columns.Add(name, typeof(string));
      table.Columns.Add("t_Date", typeof(DateTime));
      table.PrimaryKey = new[] { table.Columns["t_Execution_id"] };
      Tables.Add(table);
      return table;
    }

    private DataTable AddFilter(string name)
    {
      var table = new DataTable(name);
      // Columns.Add returns the new column, which is used directly as the single-column key.
      table.PrimaryKey = new[] { table.Columns.Add(ValueColumn, typeof(string)) };
      Tables.Add(table);
      return table;
    }

    /// <summary>Adds a value to a filter table unless it is empty or listed already.</summary>
    internal static void AddFilterValue(DataTable table, string value)
    {
      // Null and empty values are dropped. Find follows the DataSet's CaseSensitive setting, left
      // at its default of false, so a value that differs from a listed one only in case is not
      // added again.
      if (!string.IsNullOrEmpty(value) && table.Rows.Find(value) == null)
        table.Rows.Add(value);
    }

    /// <summary>A table whose rows are of the typed row class TRow.</summary>
    public abstract class TypedTable<TRow> : DataTable where TRow : DataRow
    {
      /// <summary>
      /// Factory that NewRowFromBuilder calls, so the table creates rows of the subclass TRow.
      /// </summary>
      private readonly Func<DataRowBuilder, TRow> m_create;

      protected TypedTable(string name, Func<DataRowBuilder, TRow> create) : base(name)
      {
        m_create = create;
      }

      /// <summary>
      /// Looks the argument up in the table's primary key and returns null when no row matches; for
      /// the order tables that key is ClOrdID.
      /// </summary>
      public TRow FindByClOrdID(string clOrdId)
      {
        return (TRow)Rows.Find(clOrdId);
      }

      protected override Type GetRowType()
      {
        return typeof(TRow);
      }

      /// <summary>
      /// DataTable calls this whenever it creates a row, which lets callers cast the rows of NewRow
      /// and Rows.Find to TRow or OrderRowBase.
      /// </summary>
      protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
      {
        return m_create(builder);
      }
    }

    public class OrdersDataTable : TypedTable<OrdersRow>
    {
      internal OrdersDataTable(string name) : base(name, b => new OrdersRow(b)) { }
    }

    public class ChildOrdersDataTable : TypedTable<ChildOrdersRow>
    {
      internal ChildOrdersDataTable(string name) : base(name, b => new ChildOrdersRow(b)) { }
    }

    public class TradesDataTable : TypedTable<TradesRow>
    {
      internal TradesDataTable(string name) : base(name, b => new TradesRow(b)) { }
    }

    /// <summary>A row of Orders or ChildOrders, holding the order it shows.</summary>
    public abstract class OrderRowBase : DataRow
    {
      protected OrderRowBase(DataRowBuilder builder) : base(builder) { }

      /// <summary>
      /// Kept on the row object and not in a column, so it is not among the row's values; the
      /// repository's WriteRow sets it each time it writes the row.
      /// </summary>
      public BaseOrder Order { get; internal set; }

      public string v_Size_filled
      {
        // Gives null while the column holds DBNull.
        get { return this["v_Size_filled"] as string; }
        set { this["v_Size_filled"] = value; }
      }

      /// <summary>The ticks delta changed with the last price (the grid flashes it).</summary>
      public bool inv_Ticks_Changed
      {
        // A DBNull value fails the cast to bool? and reads as false.
        get { return this["inv_Ticks_Changed"] as bool? ?? false; }
        set { this["inv_Ticks_Changed"] = value; }
      }
    }

    public class OrdersRow : OrderRowBase
    {
      internal OrdersRow(DataRowBuilder builder) : base(builder) { }
    }

    public class ChildOrdersRow : OrderRowBase
    {
      internal ChildOrdersRow(DataRowBuilder builder) : base(builder) { }
    }

    public class TradesRow : DataRow
    {
      internal TradesRow(DataRowBuilder builder) : base(builder) { }

      public string v_Size => this["v_Size"] as string;

      /// <summary>
      /// Parent through the Orders_Trades relation; null when no Orders row has this trade's
      /// ClOrdID.
      /// </summary>
      public OrdersRow OrdersRow => (OrdersRow)GetParentRow("Orders_Trades");
    }
  }
}
