// Stand-in for the Syncfusion grid grouping library: table descriptor, columns, sorting and options.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace Syncfusion.Grouping
{
    public class SortColumnDescriptor
    {
        public SortColumnDescriptor(string name, ListSortDirection direction)
        {
            Name = name;
            SortDirection = direction;
        }
        public string Name { get; }
        public ListSortDirection SortDirection { get; set; }
        /// <summary>Compares two cell values; null compares them as IComparable.</summary>
        public IComparer Comparer { get; set; }
    }

    public class SortColumnDescriptorCollection : List<SortColumnDescriptor>
    {
        internal event EventHandler Changed;
        public new void Add(SortColumnDescriptor sort) { base.Add(sort); Changed?.Invoke(this, EventArgs.Empty); }
        public new void Clear() { base.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class TableEngine
    {
        public bool AutoPopulateRelations { get; set; }
        public bool AllowResolveBindingSource { get; set; }
    }
}

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public enum GridListBoxSelectionColorOptions { None, OnlyWhenGridNotFocused }
    public enum GridListBoxSelectionCurrentCellOptions { None, HideCurrentCell }
    public enum GridTableCellType { CaptionCell, ColumnHeaderCell, RecordFieldCell, AlternateRecordFieldCell }

    public class GridAppearance
    {
        public GridStyleInfo AnyCell { get; } = new GridStyleInfo();
        public GridStyleInfo AnyHeaderCell { get; } = new GridStyleInfo();
        public GridStyleInfo AnyRecordFieldCell { get; } = new GridStyleInfo();
        public GridStyleInfo AlternateRecordFieldCell { get; } = new GridStyleInfo();
    }

    public class GridColumnDescriptor
    {
        public bool AllowDropDownCell { get; set; }
        public GridAppearance Appearance { get; } = new GridAppearance();
        public string HeaderText { get; set; }
        public string MappingName { get; set; }
        public string Name { get; set; }
        public int Width { get; set; } = 80;
    }

    public class GridVisibleColumnDescriptor
    {
        public GridVisibleColumnDescriptor(string name) { Name = name; }
        public string Name { get; }
    }

    public class GridColumnDescriptorCollection : List<GridColumnDescriptor>
    {
        public GridColumnDescriptor this[string name] => Find(c => c.Name == name);
    }

    public class GridVisibleColumnDescriptorCollection : List<GridVisibleColumnDescriptor>
    {
        public bool Contains(string name) => FindIndex(c => c.Name == name) >= 0;
        public void Remove(string name) { var i = FindIndex(c => c.Name == name); if (i >= 0) RemoveAt(i); }
    }

    public class GridTopLevelGroupOptions
    {
        public bool ShowCaption { get; set; } = true;
    }

    public class GridTableOptions
    {
        public GridSelectionFlags AllowSelection { get; set; } = GridSelectionFlags.Row;
        public int RecordRowHeight { get; set; } = 17;
        public Syncfusion.Windows.Forms.GridVisualStyles GridVisualStyles { get; set; }
        public GridBorder GridLineBorder { get; set; }
        public bool ShowRowHeader { get; set; }
        public GridListBoxSelectionColorOptions ListBoxSelectionColorOptions { get; set; }
        public GridListBoxSelectionCurrentCellOptions ListBoxSelectionCurrentCellOptions { get; set; }
        public GridBorder ListBoxSelectionOutlineBorder { get; set; }
        public bool ListBoxSelectionRecursive { get; set; }
        public SelectionMode ListBoxSelectionMode { get; set; } = SelectionMode.One;
    }

    public class GridTableDescriptor
    {
        public bool ForceEmptyColumns { get; set; }
        public bool ForceEmptyRelations { get; set; }
        public bool ForceEmptyVisibleColumns { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowNew { get; set; }
        public bool AllowRemove { get; set; }
        public GridColumnDescriptorCollection Columns { get; } = new GridColumnDescriptorCollection();
        public GridVisibleColumnDescriptorCollection VisibleColumns { get; } = new GridVisibleColumnDescriptorCollection();
        public Syncfusion.Grouping.SortColumnDescriptorCollection SortedColumns { get; } = new Syncfusion.Grouping.SortColumnDescriptorCollection();
        public GridAppearance Appearance { get; } = new GridAppearance();
        public GridTopLevelGroupOptions TopLevelGroupOptions { get; } = new GridTopLevelGroupOptions();
        public GridTableOptions TableOptions { get; } = new GridTableOptions();
    }
}
