/*
 * Shows one order's audit trail in a read-only, single-selection grid bound to the Audit table of
 * its own AuditDataSet. load_data starts a request through the DataLoader, which fills that table.
 * The loader's Error and EndOfData events are passed to the control's thread with BeginInvoke
 * before they touch the UI. At end of data the technical-source column is shown or hidden,
 * listeners hear when that changes, and the current row is reported again through
 * GridSelectionChanged.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Audit.Internal.Business;
using CALRIRIX.Audit.Internal.Data;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.Audit.Internal.Controls
{
    /// <summary>
    /// The audit grid: a row per event of the order, loaded through the DataLoader. An error or
    /// "no data" is shown in place of the rows. The technical source column is shown while the
    /// loaded rows carry a technical source.
    /// </summary>
    public class GridCtrl : UserControl
    {
        public delegate void ShowTechnicalSourceColumn(bool show);
        public delegate void GridSelectionChangedDelegate(AuditDataSet.AuditRow row);

        public event EventHandler RowDoubleClicked;
        public event ShowTechnicalSourceColumn TechnicalSourceColumnVisibilityChanged;
        public event GridSelectionChangedDelegate GridSelectionChanged;

        private readonly AuditDataSet _dataset = new AuditDataSet();
        private readonly DataLoader _loader;
        private readonly DataGridView _grid = new DataGridView();
        private readonly Label _message = new Label();
        private readonly DataGridViewColumn _technicalColumn;

        public GridCtrl(Translator translator)
        {
            _grid.Dock = DockStyle.Fill;
            // Columns come only from AddColumn and are bound by name to the table's columns; the
            // table's date column is never shown.
            _grid.AutoGenerateColumns = false;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = _grid.AllowUserToDeleteRows = _grid.RowHeadersVisible = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.MultiSelect = false;
            _grid.BackgroundColor = Color.Black;
            _grid.DefaultCellStyle.BackColor = Color.Black;
            _grid.DefaultCellStyle.ForeColor = Color.White;
            AddColumn("action", translator.GetWord("AUDIT_ACTION"), 90);
            AddColumn("status", translator.GetWord("AUDIT_STATUS"), 90);
            AddColumn("date_string", translator.GetWord("AUDIT_DATE"), 130);
            AddColumn("msg1", translator.GetWord("AUDIT_DETAILS1"), 150);
            AddColumn("msg2", translator.GetWord("AUDIT_DETAILS2"), 200);
            _technicalColumn = AddColumn("technical_source", translator.GetWord("AUDIT_TECHSOURCE"), 200);
            _technicalColumn.Visible = false;
            _grid.DataSource = _dataset.Audit;
            _grid.SelectionChanged += (s, e) => OnSelectionChanged();
            // RowIndex is -1 for the header row, which raises nothing.
            _grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && RowDoubleClicked != null) RowDoubleClicked(this, EventArgs.Empty); };

            _message.Dock = DockStyle.Top;
            _message.ForeColor = Color.OrangeRed;
            _message.Visible = false;
            Controls.Add(_grid);
            Controls.Add(_message);

            _loader = new DataLoader(_dataset, this, translator);
            _loader.Error += OnError;
            _loader.EndOfData += OnEndOfData;
        }

        public AuditDataSet DataSet
        {
            get { return _dataset; }
        }

        /// <summary>Asks the server for the audit trail of the order; the rows arrive as they come.
        /// Without an order id the grid stays empty.</summary>
        public void load_data(string clientOrderId)
        {
            ShowMessage(null);
            // Any earlier error text is hidden before a new load; without an order the rows are
            // removed and no request is sent.
            if (string.IsNullOrEmpty(clientOrderId))
                _dataset.Audit.Clear();
            else
                _loader.send_request(clientOrderId);
        }

        private DataGridViewColumn AddColumn(string name, string header, int width)
        {
            // Name and DataPropertyName both carry the table's column name, which is what binds
            // each cell to the row's field.
            var column = new DataGridViewTextBoxColumn { DataPropertyName = name, Name = name, HeaderText = header, Width = width };
            _grid.Columns.Add(column);
            return column;
        }

        private void OnSelectionChanged()
        {
            // Only rows bound to a DataRowView are reported; with no current row nothing is
            // raised.
            var view = _grid.CurrentRow == null ? null : _grid.CurrentRow.DataBoundItem as DataRowView;
            if (view != null && GridSelectionChanged != null)
                GridSelectionChanged((AuditDataSet.AuditRow)view.Row);
        }

        private void OnError(string error)
        {
            // BeginInvoke queues the call on the control's thread and returns without waiting, so
            // the loader may raise its events from any thread.
            BeginInvoke((MethodInvoker)(() => ShowMessage(error)));
        }

        private void OnEndOfData()
        {
            BeginInvoke((MethodInvoker)delegate
            {
                bool technical = false;
                // One non-empty technical_source among the loaded rows is enough to show the
                // column; an empty table hides it.
                foreach (AuditDataSet.AuditRow row in _dataset.Audit.Rows)
                    technical |= row.technical_source != string.Empty;
                // The event fires only when the visibility changes, not on every load.
                if (technical != _technicalColumn.Visible)
                {
                    _technicalColumn.Visible = technical;
                    if (TechnicalSourceColumnVisibilityChanged != null)
                        TechnicalSourceColumnVisibilityChanged(technical);
                }
                // The current row is reported again so listeners see the row that is selected in
                // the new data.
                OnSelectionChanged();
            });
        }

        private void ShowMessage(string text)
        {
            _message.Text = text ?? string.Empty;
            // A null text hides the bar; an empty string keeps it visible but blank.
            _message.Visible = text != null;
        }

        protected override void Dispose(bool disposing)
        {
            // The loader is released only on an explicit dispose, not from the finalizer.
            if (disposing)
                _loader.Dispose();
            base.Dispose(disposing);
        }
    }
}
