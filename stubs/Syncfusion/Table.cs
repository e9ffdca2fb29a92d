// Stand-in for the Syncfusion grouping engine: the table of records and its display elements.
using System.Collections.Generic;
using System.ComponentModel;

namespace Syncfusion.Grouping
{
    /// <summary>A displayed row of the table.</summary>
    public class Element
    {
        public virtual Record GetRecord() => null;
        public virtual object GetData() => GetRecord()?.GetData();
    }

    public class Record
    {
        private readonly object _data;
        private readonly Table _table;

        internal Record(Table table, object data) { _table = table; _data = data; }

        public object GetData() => _data;

        /// <summary>The value of a field, by column name or by the bound property's name.</summary>
        public object GetValue(string name) => _table.GetFieldValue(_data, name);
    }

    public class SelectedRecord
    {
        internal SelectedRecord(Record record) { Record = record; }
        public Record Record { get; }
    }

    public class SelectedRecordsCollection : List<SelectedRecord> { }

    public class Table
    {
        internal readonly List<Element> Elements = new List<Element>();
        internal PropertyDescriptorCollection Properties;
        internal System.Func<string, string> MapName = n => n;

        public TableEngine Engine { get; } = new TableEngine();

        /// <summary>Index 0 is the caption row, 1 the column header, records follow from 2.</summary>
        public IList<Element> DisplayElements => Elements;

        public SelectedRecordsCollection SelectedRecords { get; } = new SelectedRecordsCollection();

        internal object GetFieldValue(object data, string name)
        {
            if (data == null || Properties == null) return null;
            var property = Properties[MapName(name)] ?? Properties[name];
            return property?.GetValue(data);
        }
    }
}
