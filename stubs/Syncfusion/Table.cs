// Stand-in for the Syncfusion grouping engine: the table, its groups, sections, records, display rows and summaries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace Syncfusion.Collections.BinaryTree
{
    public interface ITreeTableSummary { }
}

namespace Syncfusion.Collections
{
    public enum ListPropertyChangedType { Add, Remove, BeforeInsert, BeforeRemove, AfterInsert, AfterRemove, Refresh }

    public class ListPropertyChangedEventArgs : EventArgs
    {
        internal ListPropertyChangedEventArgs(ListPropertyChangedType action, int index, object item) { Action = action; Index = index; Item = item; }
        public ListPropertyChangedType Action { get; }
        public int Index { get; }
        public object Item { get; }
    }

    public delegate void ListPropertyChangedEventHandler(object sender, ListPropertyChangedEventArgs e);
}

namespace Syncfusion.Grouping
{
    using Syncfusion.Collections;
    using Syncfusion.Collections.BinaryTree;

    [Flags]
    public enum EngineOptimizations { None = 0, SortedInsertion = 1, Sorting = 2, VirtualizationCopyOnWrite = 4, All = 7 }
    public enum ShowRelationFields { None }

    internal interface INamedDescriptor { string Name { get; } }

    /// <summary>A list of named descriptors raising Changing (Add/Remove) and Changed (Before/After) around each change.</summary>
    public class DescriptorCollection<T> : System.Collections.ObjectModel.Collection<T> where T : class
    {
        public event ListPropertyChangedEventHandler Changing;
        public event ListPropertyChangedEventHandler Changed;

        internal virtual void OnItem(T item) { }

        protected override void InsertItem(int index, T item)
        {
            OnItem(item);
            Changing?.Invoke(this, new ListPropertyChangedEventArgs(ListPropertyChangedType.Add, index, item));
            Changed?.Invoke(this, new ListPropertyChangedEventArgs(ListPropertyChangedType.BeforeInsert, index, item));
            base.InsertItem(index, item);
            Changed?.Invoke(this, new ListPropertyChangedEventArgs(ListPropertyChangedType.AfterInsert, index, item));
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            Changing?.Invoke(this, new ListPropertyChangedEventArgs(ListPropertyChangedType.Remove, index, item));
            Changed?.Invoke(this, new ListPropertyChangedEventArgs(ListPropertyChangedType.BeforeRemove, index, item));
            base.RemoveItem(index);
            Changed?.Invoke(this, new ListPropertyChangedEventArgs(ListPropertyChangedType.AfterRemove, index, item));
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed?.Invoke(this, new ListPropertyChangedEventArgs(ListPropertyChangedType.Refresh, -1, null));
        }

        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++) if (((INamedDescriptor)this[i]).Name == name) return i;
            return -1;
        }
        public bool Contains(string name) => IndexOf(name) >= 0;
        public void Remove(string name) { var i = IndexOf(name); if (i >= 0) RemoveAt(i); }
        public void AddRange(T[] items) { foreach (var item in items) Add(item); }
        public void Move(int from, int to) { var item = this[from]; RemoveAt(from); Insert(to, item); }
    }

    public class SortColumnDescriptor : INamedDescriptor
    {
        public SortColumnDescriptor(string name) : this(name, ListSortDirection.Ascending) { }
        public SortColumnDescriptor(string name, ListSortDirection direction) { Name = name; SortDirection = direction; }
        public string Name { get; }
        public ListSortDirection SortDirection { get; set; }
        /// <summary>Compares two cell values; null compares them as IComparable.</summary>
        public IComparer Comparer { get; set; }
        /// <summary>Orders the groups of this grouped column; null orders them by their category.</summary>
        public IComparer GroupSortOrderComparer { get; set; }
        public GridTableDescriptor TableDescriptor { get; internal set; }

        /// <summary>Orders the groups by a property of the named summary of each group.</summary>
        public void SetGroupSummarySortOrder(string summaryDescriptorName, string propertyName, ListSortDirection direction) =>
            GroupSortOrderComparer = new GroupSummaryComparer(summaryDescriptorName, propertyName, direction);

        private sealed class GroupSummaryComparer : IComparer
        {
            private readonly string _summary, _property;
            private readonly ListSortDirection _direction;
            public GroupSummaryComparer(string summary, string property, ListSortDirection direction) { _summary = summary; _property = property; _direction = direction; }
            private object Value(object group)
            {
                var g = (Group)group;
                var sd = g.ParentTableDescriptor.SummaryRows.SelectMany(r => r.SummaryColumns).FirstOrDefault(s => s.GetSummaryDescriptorName() == _summary);
                var summary = sd == null ? null : g.GetSummary(sd);
                return summary?.GetType().GetProperty(_property)?.GetValue(summary);
            }
            public int Compare(object x, object y)
            {
                int result = System.Collections.Comparer.Default.Compare(Value(x), Value(y));
                return _direction == ListSortDirection.Descending ? -result : result;
            }
        }
    }

    public class SortColumnDescriptorCollection : DescriptorCollection<SortColumnDescriptor>
    {
        private readonly GridTableDescriptor _owner;
        internal SortColumnDescriptorCollection(GridTableDescriptor owner) { _owner = owner; }
        internal override void OnItem(SortColumnDescriptor item) => item.TableDescriptor = _owner;
    }

    public class SourceListDescriptor
    {
        public string Name { get; set; }
    }

    public enum SummaryType { Custom }

    public delegate ITreeTableSummary CreateSummaryDelegate(SummaryDescriptor sd, Record record);

    public class SummaryDescriptor
    {
        public SummaryDescriptor(string name, SummaryType type, string dataMember) { Name = name; SummaryType = type; DataMember = dataMember; }
        public string Name { get; }
        public SummaryType SummaryType { get; }
        public string DataMember { get; }
        public CreateSummaryDelegate CreateSummaryMethod { get; set; }
        public object GetValue(Record record) => record.GetValue(DataMember);
    }

    /// <summary>A group's summary of one column, built from each record and combined pairwise.</summary>
    public abstract class SummaryBase : ITreeTableSummary
    {
        public abstract SummaryBase Combine(SummaryBase other);
    }

    public class Engine
    {
        public bool AutoPopulateRelations { get; set; }
        public bool AllowResolveBindingSource { get; set; }
    }

    /// <summary>A node of the table: group, section, record or displayed row.</summary>
    public class Element
    {
        protected Element(Element parent) { ParentElement = parent; }
        public Element ParentElement { get; internal set; }
        public Table ParentTable { get; internal set; }
        public GridTableDescriptor ParentTableDescriptor => ParentTable?.TableDescriptor;
        public Engine Engine => ParentTable?.Engine;
        public bool IsDisposed { get; internal set; }
        public Group ParentGroup => Ancestor<Group>();
        public Record ParentRecord => Ancestor<Record>();
        /// <summary>How deep the element's group lies below the table's top-level group.</summary>
        public int GroupLevel { get { int level = 0; for (var g = this as Group ?? ParentGroup; g?.ParentGroup != null; g = g.ParentGroup) level++; return level; } }
        public bool IsRecord() => this is Record;
        public bool IsCaption() => this is GridCaptionRow;
        public virtual Record GetRecord() => ParentRecord;
        public object GetData() => GetRecord()?.GetData();
        /// <summary>The height of the element's row in pixels.</summary>
        public virtual double GetYAmountCount() => 0;
        public void InvalidateCounterBottomUp() => ParentTable?.GroupingControl?.TableControl.Invalidate();

        private T Ancestor<T>() where T : Element
        {
            for (var e = ParentElement; e != null; e = e.ParentElement) if (e is T t) return t;
            return null;
        }
    }

    public class Section : Element
    {
        public Section(Element parent) : base(parent) { }
    }

    public class CaptionSection : Section
    {
        public CaptionSection(Group parent) : base(parent) { Row = new GridCaptionRow(this); }
        internal GridCaptionRow Row { get; }
    }

    /// <summary>The records, or the subgroups, of a group.</summary>
    public class DetailsSection : Section
    {
        public DetailsSection(Group parent) : base(parent) { }
        internal readonly List<Element> Children = new List<Element>();
    }

    public class ColumnHeaderSection : Section
    {
        public ColumnHeaderSection(Group parent) : base(parent) { }
    }

    public class GroupFooterSection : Section
    {
        public GroupFooterSection(Group parent) : base(parent) { }
    }

    public class ColumnHeaderRow : Element
    {
        public ColumnHeaderRow(ColumnHeaderSection parent) : base(parent) { }
        public override Record GetRecord() => null;
        public override double GetYAmountCount() => ParentTable?.GroupingControl?.TableOptions.ColumnHeaderRowHeight ?? 0;
    }

    public class Group : Element
    {
        private bool _expanded;
        internal readonly Dictionary<SummaryDescriptor, SummaryBase> Summaries = new Dictionary<SummaryDescriptor, SummaryBase>();

        public Group(Section parent) : base(parent) { }

        public List<Section> Sections { get; } = new List<Section>();
        /// <summary>The grouped column's name.</summary>
        public string Name { get; internal set; }
        /// <summary>The value shared by the group's records.</summary>
        public object Category { get; internal set; }

        public bool IsExpanded
        {
            get => _expanded;
            set { if (_expanded == value) return; _expanded = value; ParentTable?.GroupingControl?.Rebuild(); }
        }

        /// <summary>Expands without rebuilding, as a new top-level group starts.</summary>
        internal void Expand() => _expanded = true;

        internal DetailsSection Details => Sections.OfType<DetailsSection>().FirstOrDefault();
        internal IEnumerable<Record> Records => Details == null ? Enumerable.Empty<Record>()
            : Details.Children.SelectMany(c => c is Group g ? g.Records : new[] { (Record)c });

        internal void InitializeSections(bool hasRecords, SortColumnDescriptorCollection fields)
        {
            Sections.Clear();
            Summaries.Clear();
            OnInitializeSections(hasRecords, fields);
            foreach (var s in Sections) s.ParentTable = ParentTable;
        }

        protected virtual void OnInitializeSections(bool hasRecords, SortColumnDescriptorCollection fields)
        {
            Sections.Add(ParentTableDescriptor.CreateCaptionSection(this));
            Sections.Add(hasRecords ? ParentTableDescriptor.CreateRecordsDetails(this, fields) : ParentTableDescriptor.CreateGroupsDetails(this, fields));
            Sections.Add(ParentTableDescriptor.CreateSummarySection(this));
        }

        /// <summary>Whether a section shows: the caption always, the rest while expanded.</summary>
        public virtual bool IsChildVisible(Element element) => element is CaptionSection || IsExpanded;

        /// <summary>The combined summary of all records below the group, asking QueryCustomSummary for its method once.</summary>
        internal SummaryBase GetSummary(SummaryDescriptor sd)
        {
            if (Summaries.TryGetValue(sd, out var summary)) return summary;
            if (sd.CreateSummaryMethod == null) ParentTable.GroupingControl.RaiseQueryCustomSummary(sd);
            if (sd.CreateSummaryMethod != null)
                foreach (var record in Records)
                {
                    var one = (SummaryBase)sd.CreateSummaryMethod(sd, record);
                    summary = summary == null ? one : summary.Combine(one);
                }
            return Summaries[sd] = summary;
        }
    }

    public class Record : Element
    {
        private object _data;
        private bool _expanded;

        public Record(Table parentTable) : base(null) { ParentTable = parentTable; }

        internal GridRecordRow Row { get; private set; }
        internal void SetData(object data) { _data = data; Row = Row ?? new GridRecordRow(this) { ParentTable = ParentTable }; }

        public object GetData() => _data;
        public override Record GetRecord() => this;

        /// <summary>The value of a field, by column name or by the bound property's name.</summary>
        public object GetValue(string name) => ParentTable.GetFieldValue(_data, name);

        public bool IsSelected() => ParentTable.SelectedRecords.Any(s => s.Record == this);

        /// <summary>Whether the nested tables of the record's relations show below it.</summary>
        public bool IsExpanded
        {
            get => _expanded;
            set { if (_expanded == value) return; _expanded = value; ParentTable?.GroupingControl?.Rebuild(); }
        }
    }

    public class SelectedRecord
    {
        internal SelectedRecord(Record record) { Record = record; }
        public Record Record { get; }
    }

    public class SelectedRecordsCollection : List<SelectedRecord>
    {
        public void Add(Record record) { Add(new SelectedRecord(record)); }
    }

    public class RecordEventArgs : CancelEventArgs
    {
        internal RecordEventArgs(Record record) { Record = record; }
        public Record Record { get; }
    }

    public delegate void RecordEventHandler(object sender, RecordEventArgs e);

    public enum RecordChangedType { Add, Changed }

    public class RecordChangedEventArgs : EventArgs
    {
        internal RecordChangedEventArgs(RecordChangedType action, Record record) { Action = action; Record = record; }
        public RecordChangedType Action { get; }
        public Record Record { get; }
    }

    public delegate void RecordChangedEventHandler(object sender, RecordChangedEventArgs e);

    public class SelectedRecordsChangedEventArgs : CancelEventArgs
    {
        internal SelectedRecordsChangedEventArgs(Table table) { Table = table; }
        public Table Table { get; }
    }

    public delegate void SelectedRecordsChangedEventHandler(object sender, SelectedRecordsChangedEventArgs e);

    /// <summary>The records of one table descriptor, grouped, filtered and sorted, and the rows they display.</summary>
    public class Table
    {
        internal readonly List<Element> Elements = new List<Element>();
        internal readonly Dictionary<object, Record> Cache = new Dictionary<object, Record>();
        internal PropertyDescriptorCollection Properties;

        internal Table(GridGroupingControl grid, GridTableDescriptor descriptor, Table relationParent)
        {
            GroupingControl = grid;
            TableDescriptor = descriptor;
            RelationParentTable = relationParent;
        }

        internal GridGroupingControl GroupingControl { get; }
        public Engine Engine => GroupingControl.Engine;
        public GridTableDescriptor TableDescriptor { get; }
        public Table RelationParentTable { get; }
        public GridTableModel TableModel { get; internal set; }
        internal ColumnHeaderRow HeaderRow { get; set; }
        public Group TopLevelGroup { get; internal set; }
        public bool AllowThreading { get; set; }

        /// <summary>Index 0 is the caption row, 1 the column header, then group captions, records and nested rows.</summary>
        public IList<Element> DisplayElements => GroupingControl.Table.Elements;

        public SelectedRecordsCollection SelectedRecords { get; } = new SelectedRecordsCollection();

        public void ExpandAllGroups() { GroupingControl.BeginUpdate(); SetExpanded(TopLevelGroup, true); GroupingControl.EndUpdate(true); }
        public void CollapseAllGroups() { GroupingControl.BeginUpdate(); SetExpanded(TopLevelGroup, false); GroupingControl.EndUpdate(true); }

        private void SetExpanded(Group group, bool expanded)
        {
            foreach (var child in group?.Details?.Children.OfType<Group>() ?? Enumerable.Empty<Group>())
            {
                child.IsExpanded = expanded;
                SetExpanded(child, expanded);
            }
        }

        internal object GetFieldValue(object data, string name)
        {
            if (data == null || Properties == null) return null;
            var property = Properties[TableDescriptor.Columns[name]?.MappingName ?? name] ?? Properties[name];
            return property?.GetValue(data);
        }
    }
}
