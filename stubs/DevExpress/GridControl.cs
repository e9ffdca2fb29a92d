// Stand-in for the DevExpress GridControl: a Windows Forms control that shows its main view (a
// GridView) over the list in DataSource, with a vertical scroll bar and the find panel's text box;
// it hands painting, mouse and keys to the view. Written from the callers in part 011.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public class GridControl : Control, ISupportInitialize
    {
        /// <summary>
        /// DevExpress gives InvalidRowHandle the value int.MinValue; this stub uses another
        /// negative number, so callers must compare with the constant and not with a literal.
        /// </summary>
        public const int InvalidRowHandle = -999997;
        private object _dataSource;
        private IBindingList _bound;
        private BaseView _mainView;
        internal readonly VScrollBar ScrollBar = new VScrollBar { Dock = DockStyle.Right, Visible = false };
        internal readonly TextBox FindBox = new TextBox { Dock = DockStyle.Top, Visible = false };

        public GridControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Controls.Add(ScrollBar);
            Controls.Add(FindBox);
            ScrollBar.ValueChanged += (s, e) => { if (View != null) View.TopRowIndex = ScrollBar.Value; };
            FindBox.TextChanged += (s, e) => View?.ApplyFindFilter(FindBox.Text);
            RegisterAvailableViewsCore(AvailableViews);
        }

        public InfoCollection AvailableViews { get; } = new InfoCollection();
        public BaseViewCollection ViewCollection { get; } = new BaseViewCollection();

        public BaseView MainView
        {
            get => _mainView ?? (_mainView = CreateDefaultView());
            set
            {
                _mainView = value;
                if (value == null) return;
                if (!ViewCollection.Contains(value)) ViewCollection.Add(value);
                value.GridControl = this;
            }
        }

        private GridView View => MainView as GridView;

        /// <summary>An IList (or IListSource) of row objects; an IBindingList's changes reach the view.</summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                if (_bound != null) _bound.ListChanged -= OnListChanged;
                _dataSource = value;
                _bound = value as IBindingList;
                if (_bound != null) _bound.ListChanged += OnListChanged;
                View?.DataSourceChanged();
            }
        }

        internal IList List => _dataSource is IListSource source ? source.GetList() : _dataSource as IList;

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            View?.RefreshData();
        }

        protected virtual BaseView CreateDefaultView() => CreateView("GridView");

        /// <summary>A new view of the registered kind, or null for a name nobody registered.</summary>
        public BaseView CreateView(string viewName) => AvailableViews[viewName]?.CreateView(this);

        protected virtual void RegisterAvailableViewsCore(InfoCollection collection) => collection.Add(new GridInfoRegistrator());

        public void BeginInit() { }
        public void EndInit() => View?.DataSourceChanged();
        public void BeginUpdate() => View?.BeginUpdate();
        public void EndUpdate() => View?.EndUpdate();
        public void RefreshDataSource() => View?.RefreshData();
        public void ForceInitialize() => View?.RefreshData();
        public void ExportToText(string path) => View?.ExportToText(path);
        public void ExportToXls(string path) => View?.ExportToXls(path);

        internal Rectangle DataArea
        {
            get
            {
                var r = ClientRectangle;
                if (FindBox.Visible) { r.Y += FindBox.Height; r.Height -= FindBox.Height; }
                if (ScrollBar.Visible) r.Width -= ScrollBar.Width;
                return r;
            }
        }

        internal void UpdateScrollBar(int rowCount, int fullyShown)
        {
            bool needed = rowCount > fullyShown;
            if (ScrollBar.Visible != needed) ScrollBar.Visible = needed;
            if (!needed) return;
            ScrollBar.Maximum = rowCount - 1;
            ScrollBar.LargeChange = Math.Max(1, fullyShown);
            ScrollBar.Value = Math.Min(View.TopRowIndex, ScrollBar.Maximum);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            View?.Paint(e.Graphics);
        }

        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); Focus(); View?.OnMouseDown(e); }
        protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); View?.OnMouseMove(e); }
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); View?.OnMouseUp(e); }
        protected override void OnClick(EventArgs e) { base.OnClick(e); View?.RaiseClick(e); }
        protected override void OnDoubleClick(EventArgs e) { base.OnDoubleClick(e); View?.OnDoubleClick(e); }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (View != null) View.TopRowIndex -= Math.Sign(e.Delta) * 3;
        }

        /// <summary>
        /// Only Ctrl+C and Ctrl+A are handled here; unlike the DevExpress grid, the arrow, Page Up,
        /// Page Down, Home and End keys neither move the focused row nor scroll.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Control && e.KeyCode == Keys.C) View?.CopyToClipboard();
            if (e.Control && e.KeyCode == Keys.A) View?.SelectAll();
        }
    }

    public class BaseViewCollection : List<BaseView>
    {
        public void AddRange(BaseView[] views) => base.AddRange(views.Where(v => !Contains(v)));
    }

    /// <summary>A summary of each group's data rows for one field, shown in the group row under Column.</summary>
    public class GridGroupSummaryItem
    {
        public GridGroupSummaryItem() { }

        public GridGroupSummaryItem(SummaryItemType summaryType, string fieldName, GridColumn column, string displayFormat)
        {
            SummaryType = summaryType; FieldName = fieldName; Column = column; DisplayFormat = displayFormat;
        }

        public SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; }
        public GridColumn Column { get; set; }
        public string DisplayFormat { get; set; }
        public object Tag { get; set; }
        public string GetDisplayText(object value) => FormatInfo.Format(DisplayFormat, value);
    }

    public class GridGroupSummaryItemCollection : IEnumerable<GridGroupSummaryItem>
    {
        private readonly List<GridGroupSummaryItem> _items = new List<GridGroupSummaryItem>();
        private readonly GridView _view;
        internal GridGroupSummaryItemCollection(GridView view) { _view = view; }

        public int Count => _items.Count;
        public GridGroupSummaryItem this[int index] => _items[index];
        public GridGroupSummaryItem Add(GridGroupSummaryItem item) { _items.Add(item); _view.RefreshData(); return item; }
        public void Clear() { _items.Clear(); _view.RefreshData(); }
        public IEnumerator<GridGroupSummaryItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace DevExpress.XtraGrid.Registrator
{
    using DevExpress.XtraGrid.Views.Base.ViewInfo;

    /// <summary>Makes the view and the view info of one kind of view, known by ViewName.</summary>
    public class GridInfoRegistrator
    {
        public virtual string ViewName => "GridView";
        public virtual BaseView CreateView(GridControl grid) => new GridView(grid);
        public virtual BaseViewInfo CreateViewInfo(BaseView view) => new GridViewInfo((GridView)view);
    }

    public class InfoCollection
    {
        private readonly List<GridInfoRegistrator> _items = new List<GridInfoRegistrator>();
        public void Add(GridInfoRegistrator registrator) => _items.Add(registrator);
        public GridInfoRegistrator this[string viewName] => _items.LastOrDefault(r => r.ViewName == viewName);
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        private GridControl _grid;

        public string Name { get; set; }
        protected virtual string ViewName => "BaseView";
        internal string RegisteredName => ViewName;

        public GridControl GridControl
        {
            get => _grid;
            set { if (_grid == value) return; _grid = value; OnGridControlChanged(); }
        }

        internal virtual void OnGridControlChanged() { }
        public void BeginInit() { }
        public void EndInit() { }
        /// <summary>Repaints the grid control, from any thread.</summary>
        public void Invalidate()
        {
            var grid = GridControl;
            if (grid == null || !grid.IsHandleCreated) return;
            if (grid.InvokeRequired) grid.BeginInvoke(new MethodInvoker(grid.Invalidate));
            else grid.Invalidate();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    public class BaseViewInfo
    {
        protected BaseViewInfo(BaseView view) { View = view; }
        public BaseView View { get; }
    }
}
