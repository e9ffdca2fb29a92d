/*
 * Holds two order tables in a DataSet, filled and read through typed rows and columns.
 * Serialization writes each table as one flat object array of its rows' values, with DateTime
 * turned into its binary long. The deserialization constructor only keeps the SerializationInfo.
 * The rows are rebuilt in OnDeserialization once the whole graph has been read, chunking each
 * array by the table's column count. This depends on both tables' constructors defining the same
 * columns in the same order on both ends.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;

namespace L2AutoTrade
{
  /// <summary>
  /// The orders of the Auto Trade window: ReceivedOrders, every order received from the sheets (pending
  /// until sent, then history), and TrackedOrders, the placed or queried orders whose status is pushed to
  /// the sheets (by OrderRef). Serialized as the rows' values of each table (times as numbers: Mono's
  /// SoapFormatter does not read back a DateTime in an object array).
  /// </summary>
  [Serializable]
  public class AutoTradeDataSet : DataSet, IDeserializationCallback
  {
    /// <summary>
    /// Kept from the deserialization constructor until OnDeserialization reads it.
    /// </summary>
    private SerializationInfo m_loaded;

    public AutoTradeDataSet()
    {
      DataSetName = "AutoTradeDataSet";
      Tables.Add(ReceivedOrders = new ReceivedOrdersDataTable());
      Tables.Add(TrackedOrders = new TrackedOrdersDataTable());
    }

    /// <summary>
    /// Calling this() first creates both empty tables, so OnDeserialization can find them by name
    /// and fill them.
    /// </summary>
    protected AutoTradeDataSet(SerializationInfo info, StreamingContext context) : this()
    {
      m_loaded = info;
    }

    public ReceivedOrdersDataTable ReceivedOrders { get; }
    public TrackedOrdersDataTable TrackedOrders { get; }

    /// <summary>The rows are read once the whole graph is (an array's items are not yet there in the constructor).</summary>
    void IDeserializationCallback.OnDeserialization(object sender)
    {
      foreach (DataTable table in Tables)
      {
        var values = (object[])m_loaded.GetValue(table.TableName, typeof(object[]));
        // The values are row after row, so a table with 7 columns and 14 values gives two rows.
        // DateTime columns get their long turned back with FromBinary.
        for (int i = 0; i < values.Length; i += table.Columns.Count)
          table.Rows.Add(values.Skip(i).Take(table.Columns.Count).Select((v, c) => table.Columns[c].DataType == typeof(DateTime) ? DateTime.FromBinary((long)v) : v).ToArray());
      }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      foreach (DataTable table in Tables)
        info.AddValue(table.TableName, table.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray.Select(v => v is DateTime ? ((DateTime)v).ToBinary() : v)).ToArray());
    }

    /// <summary>
    /// Seventeen columns; their order is the order of AddReceivedOrdersRow's values and of the
    /// serialized array.
    /// </summary>
    public class ReceivedOrdersDataTable : DataTable
    {
      public ReceivedOrdersDataTable() : base("ReceivedOrders")
      {
        SubmittedTimeColumn = Columns.Add("SubmittedTime", typeof(DateTime));
        AccountColumn = Columns.Add("Account", typeof(string));
        SymbolColumn = Columns.Add("Symbol", typeof(string));
        SideColumn = Columns.Add("Side", typeof(string));
        PriceColumn = Columns.Add("Price", typeof(double));
        OrderQtyColumn = Columns.Add("OrderQty", typeof(double));
        // ExpireTime has no column property; it is set only by position.
        Columns.Add("ExpireTime", typeof(DateTime));
        Columns.Add("OrdType", typeof(string));
        StopPxColumn = Columns.Add("StopPx", typeof(double));
        SentToOSColumn = Columns.Add("SentToOS", typeof(bool));
        TooOldColumn = Columns.Add("TooOld", typeof(bool));
        OrdTypeDisplayNameColumn = Columns.Add("OrdTypeDisplayName", typeof(string));
        Columns.Add("TimeInForce", typeof(string));
        // Holds the order object itself.
        Columns.Add("OrderValue", typeof(object));
        ExpireTimeDisplayColumn = Columns.Add("ExpireTimeDisplay", typeof(string));
        SubmittedTimeDisplayColumn = Columns.Add("SubmittedTimeDisplay", typeof(string));
        OrderRefColumn = Columns.Add("OrderRef", typeof(string));
        // Captions give readable headers for the display columns.
        SubmittedTimeDisplayColumn.Caption = "Submitted Time";
        OrderQtyColumn.Caption = "Quantity";
        OrdTypeDisplayNameColumn.Caption = "Order Type";
      }

      public DataColumn SubmittedTimeColumn { get; }
      public DataColumn AccountColumn { get; }
      public DataColumn SymbolColumn { get; }
      public DataColumn SideColumn { get; }
      public DataColumn PriceColumn { get; }
      public DataColumn OrderQtyColumn { get; }
      public DataColumn StopPxColumn { get; }
      public DataColumn SentToOSColumn { get; }
      public DataColumn TooOldColumn { get; }
      public DataColumn OrdTypeDisplayNameColumn { get; }
      public DataColumn ExpireTimeDisplayColumn { get; }
      public DataColumn SubmittedTimeDisplayColumn { get; }
      public DataColumn OrderRefColumn { get; }

      public ReceivedOrdersRow AddReceivedOrdersRow(DateTime submittedTime, string account, string symbol, string side, double price, double orderQty,
        DateTime expireTime, string ordType, double stopPx, bool sentToOS, bool tooOld, string ordTypeDisplayName, string timeInForce, object orderValue,
        string expireTimeDisplay, string submittedTimeDisplay, string orderRef)
      {
        var row = (ReceivedOrdersRow)NewRow();
        row.ItemArray = new[] { submittedTime, account, symbol, side, price, orderQty, expireTime, ordType, stopPx, sentToOS, tooOld, ordTypeDisplayName,
          timeInForce, orderValue, expireTimeDisplay, submittedTimeDisplay, (object)orderRef ?? DBNull.Value };
        Rows.Add(row);
        return row;
      }

      /// <summary>
      /// With NewRowFromBuilder this makes NewRow hand out ReceivedOrdersRow, so the cast in
      /// AddReceivedOrdersRow works.
      /// </summary>
      protected override Type GetRowType()
      {
        return typeof(ReceivedOrdersRow);
      }

      protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
      {
        return new ReceivedOrdersRow(builder);
      }
    }

    public class ReceivedOrdersRow : DataRow
    {
      internal ReceivedOrdersRow(DataRowBuilder builder) : base(builder)
      {
      }

      /// <summary>
      /// Read-only: the submitted time is set only when the row is added.
      /// </summary>
      public DateTime SubmittedTime
      {
        get { return (DateTime)this["SubmittedTime"]; }
      }

      public bool TooOld
      {
        get { return (bool)this["TooOld"]; }
        set { this["TooOld"] = value; }
      }

      public bool SentToOS
      {
        get { return (bool)this["SentToOS"]; }
        set { this["SentToOS"] = value; }
      }

      public object OrderValue
      {
        get { return this["OrderValue"]; }
        set { this["OrderValue"] = value; }
      }
    }

    public class TrackedOrdersDataTable : DataTable
    {
      public TrackedOrdersDataTable() : base("TrackedOrders")
      {
        // The six string columns in this order put OrderRef at index 4, where AddTrackedOrdersRow
        // puts it.
        foreach (string name in new[] { "OrderStatusCode", "OrderSizeFilled", "OrderSizeLeft", "OrderAvgPrice", "OrderRef", "OrderStatusName" })
          Columns.Add(name, typeof(string));
        Columns.Add("CancelIssued", typeof(bool));
        // The primary key lets FindByOrderRef use Rows.Find. It makes OrderRef unique and
        // non-null, so adding a second row with the same ref throws.
        PrimaryKey = new[] { Columns["OrderRef"] };
      }

      public TrackedOrdersRow FindByOrderRef(string orderRef)
      {
        // Returns null when no row has this OrderRef.
        return (TrackedOrdersRow)Rows.Find(orderRef);
      }

      public TrackedOrdersRow AddTrackedOrdersRow(string orderStatusCode, string orderSizeFilled, string orderSizeLeft, string orderAvgPrice,
        string orderRef, string orderStatusName, bool cancelIssued)
      {
        var row = (TrackedOrdersRow)NewRow();
        row.ItemArray = new object[] { orderStatusCode, orderSizeFilled, orderSizeLeft, orderAvgPrice, orderRef, orderStatusName, cancelIssued };
        Rows.Add(row);
        return row;
      }

      protected override Type GetRowType()
      {
        return typeof(TrackedOrdersRow);
      }

      protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
      {
        return new TrackedOrdersRow(builder);
      }
    }

    public class TrackedOrdersRow : DataRow
    {
      internal TrackedOrdersRow(DataRowBuilder builder) : base(builder)
      {
      }

      public string OrderStatusCode
      {
        // "as string" gives null for a DBNull value.
        get { return this["OrderStatusCode"] as string; }
        set { this["OrderStatusCode"] = value; }
      }

      public string OrderStatusName
      {
        get { return this["OrderStatusName"] as string; }
        set { this["OrderStatusName"] = value; }
      }

      public string OrderSizeFilled
      {
        get { return this["OrderSizeFilled"] as string; }
        set { this["OrderSizeFilled"] = value; }
      }

      public string OrderSizeLeft
      {
        get { return this["OrderSizeLeft"] as string; }
        set { this["OrderSizeLeft"] = value; }
      }

      public string OrderAvgPrice
      {
        get { return this["OrderAvgPrice"] as string; }
        set { this["OrderAvgPrice"] = value; }
      }

      public bool CancelIssued
      {
        // Cast directly; the column is filled on every add.
        get { return (bool)this["CancelIssued"]; }
        set { this["CancelIssued"] = value; }
      }
    }
  }
}
