// Stand-in for Xceed Grid for WinForms (Xceed.Grid.Editors and Xceed.Editors), written from the project's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xceed.Editors;

namespace Xceed.Grid.Editors
{
  public class GettingEditorControlValueEventArgs : EventArgs
  {
    public GettingEditorControlValueEventArgs(Cell cell, object cellValue)
    {
      Cell = cell;
      CellValue = cellValue;
    }

    public Cell Cell { get; private set; }

    /// <summary>The value read from the editor; it becomes the cell's value.</summary>
    public object CellValue { get; set; }
  }

  /// <summary>Edits a cell by placing its template control over it; GettingControlValue is raised when the value is read back.</summary>
  public class CellEditorEventArgs : EventArgs
  {
    public CellEditorEventArgs(Control control, Cell cell)
    {
      Control = control;
      Cell = cell;
    }

    public Control Control { get; private set; }
    public Cell Cell { get; private set; }
  }

  public class CellEditorManager
  {
    private readonly string m_propertyName = "Text";
    private readonly bool m_handleActivationClick;
    private Cell m_cell;

    public CellEditorManager(Control templateControl)
    {
      TemplateControl = templateControl;
    }

    /// <summary>An editor showing the cell value in the control's property; with handleActivationClick
    /// the click that activates it clicks the control.</summary>
    public CellEditorManager(Control templateControl, string propertyName, bool inPlace, bool handleActivationClick)
      : this(templateControl)
    {
      m_propertyName = propertyName;
      m_handleActivationClick = handleActivationClick;
      var textBox = templateControl as Xceed.Editors.WinTextBox;
      if (textBox != null)
        textBox.TextBoxArea.KeyDown += (s, e) =>
        {
          if (e.KeyCode == Keys.Enter)
            Commit();
          else if (e.KeyCode == Keys.Escape)
            m_cell?.LeaveEdit(false);
        };
    }

    public Control TemplateControl { get; private set; }

    public event EventHandler<GettingEditorControlValueEventArgs> GettingControlValue;
    public event EventHandler<CellEditorEventArgs> SettingControlAppearance;
    public event EventHandler<CellEditorEventArgs> ActivatingControl;
    public event EventHandler<CellEditorEventArgs> DeactivatingControl;

    private PropertyInfo Property
    {
      get { return TemplateControl.GetType().GetProperty(m_propertyName); }
    }

    protected virtual object GetControlValue()
    {
      return Property.GetValue(TemplateControl, null);
    }

    protected virtual void SetControlValue(object value)
    {
      Property.SetValue(TemplateControl, Property.PropertyType == typeof(string) ? Convert.ToString(value) : value, null);
    }

    internal void Activate(Cell cell, Rectangle bounds)
    {
      SetControlValue(cell.Value);
      m_cell = cell;
      TemplateControl.Bounds = bounds;
      SettingControlAppearance?.Invoke(this, new CellEditorEventArgs(TemplateControl, cell));
      ActivatingControl?.Invoke(this, new CellEditorEventArgs(TemplateControl, cell));
      cell.GridControl.Controls.Add(TemplateControl);
      TemplateControl.BringToFront();
      TemplateControl.Focus();
      if (m_handleActivationClick && TemplateControl is IButtonControl && TemplateControl.Enabled)
        ((IButtonControl)TemplateControl).PerformClick();
    }

    internal void Deactivate(Cell cell, bool commit)
    {
      m_cell = null;
      DeactivatingControl?.Invoke(this, new CellEditorEventArgs(TemplateControl, cell));
      if (commit)
      {
        var e = new GettingEditorControlValueEventArgs(cell, GetControlValue());
        GettingControlValue?.Invoke(this, e);
        cell.Value = e.CellValue;
      }
      cell.GridControl?.Controls.Remove(TemplateControl);
    }

    /// <summary>Ends the edit in progress, keeping the editor's value.</summary>
    protected void Commit()
    {
      m_cell?.LeaveEdit(true);
    }
  }

  /// <summary>A list that tells its owner of each added item.</summary>
  public class EditorItemList<T> : Collection<T>
  {
    private readonly Action<T> m_added;

    internal EditorItemList(Action<T> added)
    {
      m_added = added;
    }

    protected override void InsertItem(int index, T item)
    {
      base.InsertItem(index, item);
      m_added(item);
    }
  }

  /// <summary>Edits with a WinComboBox whose drop-down grid has the editor's columns and one row per item; choosing a row commits.</summary>
  /// <summary>The items of a bound list or DataSet table: each item's value member and its text by a
  /// format naming fields as %Field%.</summary>
  internal class BoundItems
  {
    private readonly object m_dataSource;
    private readonly string m_dataMember;
    private readonly string m_valueMember;
    private readonly string m_format;

    public BoundItems(object dataSource, string dataMember, string valueMember, string format)
    {
      m_dataSource = dataSource;
      m_dataMember = dataMember;
      m_valueMember = valueMember;
      m_format = format;
    }

    public IEnumerable<KeyValuePair<object, string>> Items
    {
      get
      {
        var dataSet = m_dataSource as DataSet;
        IEnumerable items = dataSet != null ? (dataSet.Tables.Contains(m_dataMember) ? (IEnumerable)dataSet.Tables[m_dataMember].Rows : new object[0]) : (IEnumerable)m_dataSource;
        foreach (var item in items)
          yield return new KeyValuePair<object, string>(Field(item, m_valueMember), Regex.Replace(m_format, "%(\\w+)%", m => Convert.ToString(Field(item, m.Groups[1].Value))));
      }
    }

    private static object Field(object item, string name)
    {
      var row = item as System.Data.DataRow;
      if (row != null)
        return row.Table.Columns.Contains(name) ? row[name] : null;
      return item.GetType().GetProperty(name)?.GetValue(item, null);
    }

    public string TextOf(object value)
    {
      foreach (var item in Items)
        if (Equals(Convert.ToString(item.Key), Convert.ToString(value)))
          return item.Value;
      return Convert.ToString(value);
    }
  }

  public class ComboBoxEditor : CellEditorManager
  {
    private readonly BoundItems m_boundItems;

    public ComboBoxEditor()
      : base(new WinComboBox())
    {
      var grid = TemplateControl.DropDownControl;
      Columns = new EditorItemList<ColumnInfo>(c => grid.Columns.Add(new Column(c.Name, c.DataType)));
      Items = new EditorItemList<object>(item =>
      {
        if (grid.Columns.Count == 0)
          grid.Columns.Add(new Column("Item", typeof(string)));
        var row = grid.DataRows.AddNew();
        var values = item as object[] ?? new[] { (item as ComboBoxItem)?.Text ?? item };
        for (var i = 0; i < values.Length && i < row.Cells.Count; i++)
          row.Cells[i].Value = values[i];
      });
      TemplateControl.ValueChanged += (s, e) => Commit();
    }

    /// <summary>An editor listing the items of a DataSet table (dataMember) or a list, showing each by
    /// format and giving its valueMember as the cell value.</summary>
    public ComboBoxEditor(object dataSource, string dataMember, string valueMember, string format)
      : this()
    {
      m_boundItems = new BoundItems(dataSource, dataMember, valueMember, format);
      Columns.Add(new ColumnInfo("Display", typeof(string)));
      SettingControlAppearance += (s, e) =>
      {
        TemplateControl.DropDownControl.DataRows.Clear();
        TemplateControl.m_values = new List<object>();
        foreach (var item in m_boundItems.Items)
        {
          TemplateControl.m_values.Add(item.Key);
          TemplateControl.DropDownControl.DataRows.AddNew().Cells[0].Value = item.Value;
        }
      };
    }

    public new WinComboBox TemplateControl
    {
      get { return (WinComboBox) base.TemplateControl; }
    }

    public EditorItemList<ColumnInfo> Columns { get; private set; }
    public EditorItemList<object> Items { get; private set; }

    protected override object GetControlValue()
    {
      return TemplateControl.Value;
    }

    protected override void SetControlValue(object value)
    {
      TemplateControl.Value = value;
    }
  }
}

namespace Xceed.Editors
{
  using Xceed.Grid;

  public enum ColumnSortDirection { Ascending, Descending }

  public class ComboBoxItem
  {
    public ComboBoxItem(string text)
    {
      Text = text;
    }

    public string Text { get; private set; }

    public override string ToString()
    {
      return Text;
    }
  }

  /// <summary>A text box editor: TextBoxArea is the box typed into.</summary>
  public class WinTextBox : Control
  {
    public WinTextBox()
    {
      TextBoxArea = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };
      Controls.Add(TextBoxArea);
    }

    public TextBox TextBoxArea { get; private set; }

    public override string Text
    {
      get { return TextBoxArea.Text; }
      set { TextBoxArea.Text = value; }
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      TextBoxArea.Focus();
    }
  }

  public class ColumnInfo
  {
    public ColumnInfo(string name, Type dataType)
    {
      Name = name;
      DataType = dataType;
    }

    /// <summary>
    /// The width and sortDirection arguments are dropped in this stub, so the drop-down column is
    /// sized and ordered as with the two-argument constructor, whereas Xceed's ColumnInfo keeps
    /// both for that column.
    /// </summary>
    public ColumnInfo(string name, Type dataType, int width, ColumnSortDirection sortDirection)
      : this(name, dataType)
    {
    }

    public string Name { get; private set; }
    public Type DataType { get; private set; }
  }

  /// <summary>A combo box whose drop-down is a grid; clicking a row takes its first cell as the value.</summary>
  public class WinComboBox : Control
  {
    private readonly ToolStripDropDown m_dropDown = new ToolStripDropDown { Padding = Padding.Empty };
    private readonly ToolStripControlHost m_host;
    private object m_value;
    /// <summary>The values of the drop-down rows of a bound editor (else a row's first cell is its value).</summary>
    internal List<object> m_values;

    public WinComboBox()
    {
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      DropDownControl = new GridControl { ScrollBars = GridScrollBars.Automatic };
      DropDownControl.RowSelectorPane.Visible = false;
      DropDownControl.MouseUp += (s, e) =>
      {
        var row = DropDownControl.CurrentRow as DataRow;
        if (row == null)
          return;
        m_dropDown.Close();
        Value = m_values != null ? m_values[row.Index] : row.Cells[0].Value;
        SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
      };
      m_host = new ToolStripControlHost(DropDownControl) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty };
      m_dropDown.Items.Add(m_host);
    }

    public GridControl DropDownControl { get; private set; }

    /// <summary>Empty: as wide as the combo box and as high as the rows.</summary>
    public Size DropDownSize { get; set; }
    /// <summary>
    /// This stub stores the flag but never reads it, and its combo box has no text area to type
    /// into, whereas in Xceed's WinComboBox it lets typed text that matches no item stand as the
    /// value.
    /// </summary>
    public bool AllowFreeText { get; set; }

    public DataRowList Items
    {
      get { return DropDownControl.DataRows; }
    }

    public object SelectedValue
    {
      get { return m_value; }
    }

    public event EventHandler ValueChanged;
    public event EventHandler SelectedIndexChanged;

    public object Value
    {
      get { return m_value; }
      set
      {
        m_value = value;
        Text = Convert.ToString(value);
        Invalidate();
        ValueChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public void DropDown()
    {
      m_host.Size = DropDownSize.IsEmpty
        ? new Size(Width, DropDownControl.DataRows.Sum(r => r.Height) + 2)
        : DropDownSize;
      DropDownControl.CurrentCell = null;
      m_dropDown.Show(this, new Point(0, Height));
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      DropDown();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      e.Graphics.Clear(BackColor);
      var arrowLeft = Width - Height;
      TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(2, 0, Math.Max(0, arrowLeft - 2), Height), ForeColor,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
      var mid = new Point(arrowLeft + Height / 2, Height / 2);
      using (var brush = new SolidBrush(ForeColor))
        e.Graphics.FillPolygon(brush, new[] { new Point(mid.X - 3, mid.Y - 2), new Point(mid.X + 4, mid.Y - 2), new Point(mid.X, mid.Y + 2) });
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        m_dropDown.Dispose();
      base.Dispose(disposing);
    }
  }
}

namespace Xceed.Editors
{
  /// <summary>The text area of an Xceed editor: a plain text box.</summary>
  public class TextBoxArea : System.Windows.Forms.TextBox
  {
  }
}
