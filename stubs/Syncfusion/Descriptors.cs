// Stand-in for the Syncfusion grid grouping library: table descriptors, columns, relations, summaries, options
// and the engine whose factory methods create the table's elements.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Collections;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public enum GridListBoxSelectionColorOptions { None, OnlyWhenGridNotFocused, ShowBackgroundColor, Disabled }
    public enum GridListBoxSelectionCurrentCellOptions { None, HideCurrentCell, Disabled }
    public enum GridColumnsMaxLengthStrategy { DefaultStringLength, MaxValueLength }
    public enum GridListChangedInsertRemoveBehavior { Invalidate, InvalidateAll, ScrollWithImmediateUpdate }
    public enum EngineCounters { All, FilteredRecords }

    public enum GridTableCellType
    {
        EmptyCell, CaptionCell, ColumnHeaderCell, RecordFieldCell, AlternateRecordFieldCell, RecordPlusMinusCell,
        GroupCaptionCell, GroupCaptionPlusMinusCell, GroupCaptionSummaryCell, InnerDisplayElement
    }

    public class GridAppearance
    {
        public GridTableCellStyleInfo AnyCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo AnyHeaderCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo AnyRecordFieldCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo RecordFieldCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo AlternateRecordFieldCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo ColumnHeaderCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo RecordPlusMinusCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo NestedTableRowHeaderCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo RowHeaderCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo TopLeftHeaderCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo GroupCaptionCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo GroupCaptionPlusMinusCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo GroupCaptionSummaryCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo GroupFooterSectionCell { get; } = new GridTableCellStyleInfo();
        public GridTableCellStyleInfo GroupFooterRowHeaderCell { get; } = new GridTableCellStyleInfo();
    }

    public class GridColumnDescriptor : INamedDescriptor
    {
        private int _width = 80;
        public bool AllowDropDownCell { get; set; }
        public GridAppearance Appearance { get; } = new GridAppearance();
        public string HeaderText { get; set; }
        /// <summary>The bound DataColumn, whose Caption is the header when HeaderText is unset.</summary>
        internal System.Data.DataColumn DataColumn { get; set; }
        public string MappingName { get; set; }
        public string Name { get; set; }
        public GridTableDescriptor TableDescriptor { get; internal set; }
        /// <summary>The name of the parent table's column whose width this column takes.</summary>
        public string TrackWidthOfParentColumn { get; set; }
        public bool AllowBlink { get; set; }
        public bool AllowGroupByColumn { get; set; }
        public bool AllowSort { get; set; } = true;
        public bool ReadOnly { get; set; }

        public int Width
        {
            get => TrackWidthOfParentColumn != null && TableDescriptor?.ParentTableDescriptor?.Columns[TrackWidthOfParentColumn] is GridColumnDescriptor parent ? parent.Width : _width;
            set => _width = value;
        }

        /// <summary>The column's position among its table's visible columns.</summary>
        public int GetRelativeColumnIndex() => TableDescriptor?.VisibleColumns.IndexOf(Name) ?? -1;
    }

    public class GridVisibleColumnDescriptor : INamedDescriptor
    {
        public GridVisibleColumnDescriptor(string name) { Name = name; }
        public string Name { get; }
    }

    public class GridColumnDescriptorCollection : Collection<GridColumnDescriptor>
    {
        private readonly GridTableDescriptor _owner;
        internal GridColumnDescriptorCollection(GridTableDescriptor owner) { _owner = owner; }
        public GridColumnDescriptor this[string name] => this.FirstOrDefault(c => c.Name == name);
        public void AddRange(GridColumnDescriptor[] columns) { foreach (var c in columns) Add(c); }
        protected override void InsertItem(int index, GridColumnDescriptor item) { item.TableDescriptor = _owner; base.InsertItem(index, item); }
    }

    public class GridVisibleColumnDescriptorCollection : DescriptorCollection<GridVisibleColumnDescriptor>
    {
        internal GridVisibleColumnDescriptorCollection(GridTableDescriptor owner) { TableDescriptor = owner; }
        public GridTableDescriptor TableDescriptor { get; }
        public void Add(string name) { Add(new GridVisibleColumnDescriptor(name)); }
    }

    public class GridRelationDescriptor
    {
        internal GridRelationDescriptor(string name, GridTableDescriptor child) { Name = name; ChildTableDescriptor = child; }
        public string Name { get; }
        public GridTableDescriptor ChildTableDescriptor { get; }
    }

    public class GridRelationDescriptorCollection : List<GridRelationDescriptor>
    {
        public GridRelationDescriptor this[string name] => Find(r => r.Name == name);
    }

    /// <summary>DataView.RowFilter expressions that a record of the table must all match.</summary>
    public class RecordFilterDescriptorCollection : List<string> { }

    public class GridSummaryColumnDescriptor : SummaryDescriptor
    {
        public GridSummaryColumnDescriptor(string name, SummaryType type, string dataMember, string format) : base(name, type, dataMember) { Format = format; }
        /// <summary>The caption text, with {Property} replaced by that property of the group's summary.</summary>
        public string Format { get; }
        public GridAppearance Appearance { get; } = new GridAppearance();
        internal GridSummaryRowDescriptor Row { get; set; }
        public string GetSummaryDescriptorName() => Row?.Name + "_" + Name;
    }

    public class GridSummaryRowDescriptor
    {
        /// <summary>
        /// The stub drops the title argument. Syncfusion's summary row descriptor keeps it as its
        /// Title.
        /// </summary>
        public GridSummaryRowDescriptor(string name, string title, GridSummaryColumnDescriptor[] columns)
        {
            Name = name; SummaryColumns = columns;
            foreach (var c in columns) c.Row = this;
        }
        public string Name { get; }
        public GridSummaryColumnDescriptor[] SummaryColumns { get; }
    }

    public class GridTopLevelGroupOptions
    {
        public bool ShowCaption { get; set; } = true;
        public bool ShowSummaries { get; set; }
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowStackedHeaders { get; set; }
    }

    public class GridChildGroupOptions
    {
        public bool ShowCaptionSummaryCells { get; set; }
        /// <summary>The name of the summary row whose columns fill the group captions.</summary>
        public string CaptionSummaryRow { get; set; }
        public string CaptionText { get; set; }
        public bool ShowSummaries { get; set; }
        public bool ShowCaption { get; set; } = true;
    }

    public class GridNestedTableGroupOptions
    {
        public bool ShowGroupFooter { get; set; }
    }

    public class GridTableOptions
    {
        public GridSelectionFlags AllowSelection { get; set; } = GridSelectionFlags.Row;
        public int RecordRowHeight { get; set; } = 17;
        private int _captionRowHeight = 17, _columnHeaderRowHeight = 17;
        /// <summary>A negative height (-1) means the default one.</summary>
        public int CaptionRowHeight { get => _captionRowHeight < 0 ? 17 : _captionRowHeight; set => _captionRowHeight = value; }
        public int ColumnHeaderRowHeight { get => _columnHeaderRowHeight < 0 ? 17 : _columnHeaderRowHeight; set => _columnHeaderRowHeight = value; }
        public int RowHeaderWidth { get; set; } = 20;
        public int IndentWidth { get; set; } = 16;
        public Color SelectionBackColor { get; set; }
        public Syncfusion.Windows.Forms.GridVisualStyles GridVisualStyles { get; set; }
        public GridBorder GridLineBorder { get; set; }
        public bool ShowRowHeader { get; set; }
        public bool ShowTableIndent { get; set; }
        public bool ShowTreeLines { get; set; }
        public bool AllowDragColumns { get; set; }
        public bool AllowDropDownCell { get; set; }
        public bool AllowMultiColumnSort { get; set; } = true;
        /// <summary>False: a header click does not sort.</summary>
        public bool AllowSortColumns { get; set; } = true;
        public int DefaultColumnWidth { get; set; }
        public bool DrawTextWithGdiInterop { get; set; }
        public bool ShowRecordPlusMinus { get; set; } = true;
        public GridColumnsMaxLengthStrategy ColumnsMaxLengthStrategy { get; set; }
        public GridListBoxSelectionColorOptions ListBoxSelectionColorOptions { get; set; }
        public GridListBoxSelectionCurrentCellOptions ListBoxSelectionCurrentCellOptions { get; set; }
        public GridBorder ListBoxSelectionOutlineBorder { get; set; }
        public bool ListBoxSelectionRecursive { get; set; }
        public SelectionMode ListBoxSelectionMode { get; set; } = SelectionMode.One;
    }

    public class GridTableDescriptor : SourceListDescriptor
    {
        public GridTableDescriptor()
        {
            Columns = new GridColumnDescriptorCollection(this);
            VisibleColumns = new GridVisibleColumnDescriptorCollection(this);
            SortedColumns = new SortColumnDescriptorCollection(this);
            GroupedColumns = new SortColumnDescriptorCollection(this);
            SortedColumns.Changed += (s, e) => { if (e.Action >= ListPropertyChangedType.AfterInsert) Engine?.GroupingControl?.Rebuild(); };
            GroupedColumns.Changed += (s, e) => { if (e.Action >= ListPropertyChangedType.AfterInsert) Engine?.GroupingControl?.Rebuild(); };
            VisibleColumns.Changed += (s, e) => Engine?.GroupingControl?.TableControl?.Invalidate();
        }

        public bool ForceEmptyColumns { get; set; }
        public bool ForceEmptyRelations { get; set; }
        public bool ForceEmptyVisibleColumns { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowNew { get; set; }
        public bool AllowRemove { get; set; }
        public bool AllowCalculateMaxColumnWidth { get; set; }
        public GridEngine Engine { get; internal set; }
        /// <summary>The descriptor of the table this one is nested in through a relation.</summary>
        internal GridTableDescriptor ParentTableDescriptor { get; set; }
        public GridColumnDescriptorCollection Columns { get; }
        public GridVisibleColumnDescriptorCollection VisibleColumns { get; }
        public SortColumnDescriptorCollection SortedColumns { get; }
        public SortColumnDescriptorCollection GroupedColumns { get; }
        public GridRelationDescriptorCollection Relations { get; } = new GridRelationDescriptorCollection();
        public RecordFilterDescriptorCollection RecordFilters { get; } = new RecordFilterDescriptorCollection();
        public List<GridSummaryRowDescriptor> SummaryRows { get; } = new List<GridSummaryRowDescriptor>();
        public GridAppearance Appearance { get; } = new GridAppearance();
        public GridTopLevelGroupOptions TopLevelGroupOptions { get; } = new GridTopLevelGroupOptions();
        public GridTableOptions TableOptions { get; } = new GridTableOptions();
        public GridChildGroupOptions ChildGroupOptions { get; } = new GridChildGroupOptions();

        /// <summary>The index among the visible columns of the table control's column (after the row header and the indents).</summary>
        public int ColIndexToField(int colIndex) => colIndex - 1 - GroupedColumns.Count - (Relations.Count > 0 ? 1 : 0);

        /// <summary>Makes every column visible, in the order of Columns.</summary>
        public void ResetVisibleColumns()
        {
            VisibleColumns.Clear();
            foreach (var c in Columns) VisibleColumns.Add(new GridVisibleColumnDescriptor(c.Name));
        }

        public CaptionSection CreateCaptionSection(Group parent) => new CaptionSection(parent);
        public DetailsSection CreateRecordsDetails(Group parent, SortColumnDescriptorCollection fields) => new DetailsSection(parent);
        public DetailsSection CreateGroupsDetails(Group parent, SortColumnDescriptorCollection fields) => new DetailsSection(parent);
        public Section CreateSummarySection(Group parent) => new GridSummarySection(parent);
    }

    /// <summary>Creates the grouping control's table control and the elements of its tables.</summary>
    public class GridEngine : Engine
    {
        public GridGroupingControl GroupingControl { get; internal set; }
        public virtual GridTableControl CreateTableControl(GridTableModel model) => new GridTableControl(model);
        public virtual Group CreateGroup(Section parent) => new GridGroup(parent);
        public virtual Record CreateRecord(Table parentTable) => new GridRecord(parentTable);
        public virtual ColumnHeaderRow CreateColumnHeaderRow(ColumnHeaderSection parent) => new GridColumnHeaderRow(parent);
        public virtual ColumnHeaderSection CreateColumnHeaderSection(Group parent) => new GridColumnHeaderSection(parent);
        public virtual GroupFooterSection CreateGroupFooterSection(Group parent) => new GridGroupFooterSection(parent);
    }

    public class GridEngineFactoryBase
    {
        public virtual bool IsDefault => true;
        public virtual GridEngine CreateEngine() => new GridEngine();
    }

    /// <summary>The factory each new grouping control takes its engine from.</summary>
    public static class GridEngineFactory
    {
        public static GridEngineFactoryBase Factory { get; set; } = new GridEngineFactoryBase();
    }

    public interface IGridRowHeight
    {
        bool SupportsRowHeight();
        int RowHeight { get; set; }
        bool HasRowHeight { get; }
    }

    public class GridGroup : Group { public GridGroup(Section parent) : base(parent) { } }
    public class GridRecord : Record { public GridRecord(Table parentTable) : base(parentTable) { } }
    public class GridColumnHeaderSection : ColumnHeaderSection { public GridColumnHeaderSection(Group parent) : base(parent) { } }
    public class GridGroupFooterSection : GroupFooterSection { public GridGroupFooterSection(Group parent) : base(parent) { } }
    public class GridSummarySection : Section { public GridSummarySection(Group parent) : base(parent) { } }
    public class GridColumnHeaderRow : ColumnHeaderRow { public GridColumnHeaderRow(ColumnHeaderSection parent) : base(parent) { } }

    /// <summary>The caption row of a group; row 0 is the top-level group's.</summary>
    public class GridCaptionRow : Element
    {
        internal GridCaptionRow(Element parent) : base(parent) { }
        public override double GetYAmountCount() =>
            ParentGroup?.ParentGroup == null ? 0 : ParentTable?.GroupingControl?.TableOptions.CaptionRowHeight ?? 0;
    }

    public class GridRecordRow : Element
    {
        internal GridRecordRow(Record record) : base(record) { }
        public bool IsColumnHeader() => false;
        public override double GetYAmountCount() => ParentTable?.GroupingControl?.TableOptions.RecordRowHeight ?? 0;
    }

    public class GridTable : Table
    {
        internal GridTable(GridGroupingControl grid, GridTableDescriptor descriptor, Table relationParent) : base(grid, descriptor, relationParent) { }
    }
}
