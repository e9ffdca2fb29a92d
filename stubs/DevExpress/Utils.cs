// Stand-in for DevExpress (Utils, Data): appearances, display formats, summary and sort kinds, the
// summary and selection event arguments, written from the callers in part 011.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum HorzAlignment { Default, Near, Center, Far }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";

        /// <summary>A composite format ("{0:C2}") or a plain one ("d2"); a format that does not fit the value gives its plain text.</summary>
        public static string Format(string format, object value)
        {
            if (value == null) return "";
            if (string.IsNullOrEmpty(format)) return value.ToString();
            try { return format.Contains("{0") ? string.Format(format, value) : value is IFormattable f ? f.ToString(format, null) : value.ToString(); }
            catch (FormatException) { return value.ToString(); }
        }

        public string GetDisplayText(object value) => Format(FormatType == FormatType.None ? null : FormatString, value);
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class AppearanceObject
    {
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public Font Font { get; set; }
        public TextOptions TextOptions { get; private set; } = new TextOptions();
        public AppearanceOptions Options { get; private set; } = new AppearanceOptions();

        public void Assign(AppearanceObject source)
        {
            BackColor = source.BackColor; ForeColor = source.ForeColor; BorderColor = source.BorderColor; Font = source.Font;
            TextOptions = new TextOptions { HAlignment = source.TextOptions.HAlignment };
        }

        /// <summary>This appearance with the empty parts taken from the fallback.</summary>
        internal AppearanceObject Over(AppearanceObject fallback)
        {
            var a = new AppearanceObject();
            a.Assign(fallback);
            if (!BackColor.IsEmpty) a.BackColor = BackColor;
            if (!ForeColor.IsEmpty) a.ForeColor = ForeColor;
            if (!BorderColor.IsEmpty) a.BorderColor = BorderColor;
            if (Font != null) a.Font = Font;
            if (TextOptions.HAlignment != HorzAlignment.Default) a.TextOptions.HAlignment = TextOptions.HAlignment;
            return a;
        }

        public void FillRectangle(GraphicsCache cache, Rectangle bounds)
        {
            if (BackColor.IsEmpty) return;
            using (var b = new SolidBrush(BackColor)) cache.Graphics.FillRectangle(b, bounds);
        }

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine
                | (TextOptions.HAlignment == HorzAlignment.Center ? TextFormatFlags.HorizontalCenter : TextOptions.HAlignment == HorzAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left);
            TextRenderer.DrawText(cache.Graphics, text, Font ?? Control.DefaultFont, Rectangle.Inflate(bounds, -2, 0), ForeColor.IsEmpty ? Color.Black : ForeColor, flags);
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; }
    }

    /// <summary>Draws the default content of a row object (a group row) on request of a custom-draw handler.</summary>
    public class ObjectPainter
    {
        private readonly Action<object> _draw;
        internal ObjectPainter(Action<object> draw) { _draw = draw; }
        internal bool Drawn { get; private set; }
        public void DrawObject(object info) { Drawn = true; _draw(info); }
    }
}

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
    public enum CustomSummaryProcess { Start, Calculate, Finalize }

    /// <summary>Raised per custom summary item and group: Start, then Calculate for each data row of the group, then Finalize; TotalValue is the result.</summary>
    public class CustomSummaryEventArgs : EventArgs
    {
        public object Item { get; internal set; }
        public CustomSummaryProcess SummaryProcess { get; internal set; }
        public object FieldValue { get; internal set; }
        public object TotalValue { get; set; }
        public int RowHandle { get; internal set; }
        public int GroupRowHandle { get; internal set; }
        public int GroupLevel { get; internal set; }
        public object Row { get; internal set; }
        public bool IsGroupSummary => true;
        public bool IsTotalSummary => false;
    }

    public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);

    /// <summary>The grouping state of a group row (the RowKey of its row info).</summary>
    public class GroupRowInfo
    {
        internal GroupRowInfo(int handle, int level, bool expanded) { Handle = handle; Level = level; Expanded = expanded; }
        public int Handle { get; }
        public int Level { get; }
        public bool Expanded { get; }
    }

    /// <summary>Action Add/Remove carry the row in ControllerRow; a bulk change is Refresh.</summary>
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow) { Action = action; ControllerRow = controllerRow; }
        public CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}
