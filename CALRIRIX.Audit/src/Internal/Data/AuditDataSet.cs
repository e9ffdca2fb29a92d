/*
 * Defines a typed DataSet with one table, Audit, whose rows are AuditRow objects with a property
 * per column. The table overrides GetRowType and NewRowFromBuilder, so NewRow, and through it
 * NewAuditRow, creates AuditRow instances that callers such as the grid can cast to.
 */
using System;
using System.Data;

namespace CALRIRIX.Audit.Internal.Data
{
    /// <summary>
    /// The audit trail of one order: a row per event, as the server sends them.
    /// </summary>
    public class AuditDataSet : DataSet
    {
        public AuditDataSet()
        {
            DataSetName = "AuditDataSet";
            // Added to Tables so the table belongs to the set and can be bound through it.
            Audit = new AuditDataTable();
            Tables.Add(Audit);
        }

        public AuditDataTable Audit { get; private set; }

        public class AuditDataTable : DataTable
        {
            public AuditDataTable() : base("Audit")
            {
                // String columns default to an empty string, so a new row that is read before
                // being filled returns "" and does not fail the string cast on DBNull.
                foreach (string name in new[] { "action", "status", "date_string" })
                    Columns.Add(name, typeof(string)).DefaultValue = string.Empty;
                // The date column has no default and stays null until it is set; see the date
                // property.
                Columns.Add("date", typeof(DateTime));
                foreach (string name in new[] { "msg1", "msg2", "technical_source" })
                    Columns.Add(name, typeof(string)).DefaultValue = string.Empty;
            }

            public AuditRow NewAuditRow()
            {
                return (AuditRow)NewRow();
            }

            public void AddAuditRow(AuditRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(AuditRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new AuditRow(builder);
            }
        }

        public class AuditRow : DataRow
        {
            internal AuditRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// These casts throw InvalidCastException if a column has been set to DBNull
            /// explicitly.
            /// </summary>
            public string action { get { return (string)this["action"]; } set { this["action"] = value; } }
            public string status { get { return (string)this["status"]; } set { this["status"] = value; } }
            public string date_string { get { return (string)this["date_string"]; } set { this["date_string"] = value; } }
            public string msg1 { get { return (string)this["msg1"]; } set { this["msg1"] = value; } }
            public string msg2 { get { return (string)this["msg2"]; } set { this["msg2"] = value; } }
            public string technical_source { get { return (string)this["technical_source"]; } set { this["technical_source"] = value; } }

            /// <summary>The parsed date; throws StrongTypingException when the date was not parsed.</summary>
            public DateTime date
            {
                get
                {
                    // Checked first so an unset date gives StrongTypingException with its own
                    // message, not a failed cast.
                    if (IsNull("date"))
                        throw new StrongTypingException("The date of the audit row was not parsed.", null);
                    return (DateTime)this["date"];
                }
                set { this["date"] = value; }
            }
        }
    }
}
