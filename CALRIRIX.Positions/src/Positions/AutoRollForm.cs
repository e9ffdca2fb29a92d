/*
 * Lists the given positions in a read-only grid, each wrapped in an AutoRollRow. Two buttons call
 * PositionsController.SetAutoRoll with true or false for every listed position, then close the
 * form.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.Business.AccountManagement;
using CALRIRIX.Business.Positions;
using CALRIRIX.Positions;

namespace Positions
{
    /// <summary>Sets the selected positions to roll over at their expiry, or not.</summary>
    public class AutoRollForm : Form
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        private readonly List<AutoRollRow> _rows;

        public AutoRollForm(List<PositionRowObject> rows, IAccountDetails accountDetails)
        {
            // The rows are wrapped once here. Later changes to the caller's list are not shown and
            // not acted on.
            _rows = rows.Select(r => new AutoRollRow(r)).ToList();
            Text = "Auto Roll";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Size = new Size(460, 220);
            _grid.DataSource = _rows;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            // The panel flows right to left, so the first button added, Auto Roll Off, sits at the
            // right edge, with Auto Roll On to its left.
            buttons.Controls.Add(Button("Auto Roll Off", false));
            buttons.Controls.Add(Button("Auto Roll On", true));
            Controls.Add(_grid);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Each button's click handler captures its own autoRoll value.
        /// </summary>
        private Button Button(string text, bool autoRoll)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) =>
            {
                // Every row in the form is set, not only those selected in the grid.
                foreach (var row in _rows)
                    PositionsController.Instance.SetAutoRoll(row.Position, autoRoll);
                Close();
            };
            return button;
        }
    }
}
