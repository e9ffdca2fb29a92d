/*
 * Edits one price alert in a fixed dialog. The launcher sets UpdateParams, which either leaves the
 * form blank for a new alert or finds the alert by its ID in AlertsManager and copies its values
 * into the controls. OK checks the trigger value and the symbol, builds a fresh Alert from the
 * controls, and either puts it in the edited alert's place in AlertsManager.Alerts or appends it.
 * The remembered _alert is the only state the setter and OK share; it decides whether the ID is
 * kept and whether the list entry is replaced.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CALRIRIX.Business.Alerts;
using CALRIRIX.GeneralFunctionLibrary.Launcher;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.AlertsUI
{
    /// <summary>
    /// The alert editor, the launcher's ALERT_EDITNEW component: a new alert for empty parameters, the
    /// alert of &lt;ID&gt;n&lt;/ID&gt; otherwise. OK adds the alert to AlertsManager or updates it there.
    /// </summary>
    public class AlertEditForm : Form, IUpdateParams
    {
        /// <summary>
        /// Shown in the condition box in this order; the selected index is cast to and from
        /// AlertCondition, so the enum's values must follow the same order.
        /// </summary>
        private static readonly string[] ConditionTexts = { ">", ">=", "<", "<=" };

        private readonly Translator _translator = Translator.Instance;
        private readonly TextBox _symbol = new TextBox();
        private readonly ComboBox _field = new ComboBox();
        private readonly ComboBox _condition = new ComboBox();
        private readonly TextBox _value = new TextBox();
        private readonly TextBox _comment = new TextBox();
        private readonly Button _ok = new Button();
        private readonly Button _cancel = new Button();
        /// <summary>
        /// The alert being edited, or null for a new one; set only by UpdateParams.
        /// </summary>
        private Alert _alert;

        public AlertEditForm()
        {
            Text = _translator.GetWord("Alerts_NewAlert");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(280, 190);

            _field.DropDownStyle = _condition.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (AlertField field in Enum.GetValues(typeof(AlertField)))
                _field.Items.Add(field);
            // Both lists start on their first entry, so OK always finds a selection to cast.
            _field.SelectedIndex = 0;
            _condition.Items.AddRange(ConditionTexts);
            _condition.SelectedIndex = 0;

            // Row numbers fix the order from top to bottom; AddRow places each row 28 pixels below
            // the previous one.
            AddRow(0, "Alerts_Symbol", _symbol);
            AddRow(1, "Alerts_Field", _field);
            AddRow(2, "Alerts_Cond", _condition);
            AddRow(3, "Alerts_Value", _value);
            AddRow(4, "Alerts_Comments", _comment);

            _ok.Text = _translator.GetWord("Alerts_OK");
            _ok.Location = new Point(110, 155);
            _ok.Click += OkClick;
            _cancel.Text = _translator.GetWord("Alerts_Cancel");
            _cancel.Location = new Point(195, 155);
            _cancel.DialogResult = DialogResult.Cancel;
            // Setting DialogResult ends only a modal dialog; the handler also closes the form when
            // it is shown modelessly.
            _cancel.Click += (sender, e) => Close();
            Controls.Add(_ok);
            Controls.Add(_cancel);
            AcceptButton = _ok;
            CancelButton = _cancel;
        }

        private void AddRow(int row, string key, Control control)
        {
            // The label sits 3 pixels below its control so its text lines up with the control's
            // text; for row 4 the control is at y 122 and the label at y 125.
            Controls.Add(new Label { Text = _translator.GetWord(key), Location = new Point(10, 13 + row * 28), AutoSize = true });
            control.Location = new Point(90, 10 + row * 28);
            control.Width = 180;
            Controls.Add(control);
        }

        /// <summary>The launcher's parameters: empty for a new alert, &lt;ID&gt;n&lt;/ID&gt; to edit alert n.</summary>
        public PluginParameters UpdateParams
        {
            set
            {
                // Cleared first, so parameters without a valid ID, or with an ID AlertsManager
                // does not find, put the form back into new-alert mode and OK will add rather than
                // replace; the controls keep whatever they showed.
                _alert = null;
                // Whitespace around the digits is allowed, so "<ID> 42 </ID>" gives 42; null
                // parameters are matched as an empty string and fail.
                var match = Regex.Match(value?.Parameters ?? "", @"<ID>\s*(\d+)\s*</ID>");
                if (!match.Success)
                    return;
                _alert = AlertsManager.Instance.FindAlert(int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture));
                if (_alert == null)
                    return;
                Text = _translator.GetWord("Alerts_EditAlert");
                _symbol.Text = _alert.Symbol;
                _field.SelectedItem = _alert.Field;
                _condition.SelectedIndex = (int)_alert.Condition;
                // Written in the current culture because OkClick parses it back with the same
                // culture.
                _value.Text = _alert.TriggerValue.ToString(CultureInfo.CurrentCulture);
                _comment.Text = _alert.Comment;
            }
        }

        private void OkClick(object sender, EventArgs e)
        {
            double value;
            // The value is checked first; an empty or unparsable text stops here and nothing is
            // changed.
            if (_value.Text.Trim().Length == 0 || !double.TryParse(_value.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                MessageBox.Show(this, _translator.GetWord("Alerts_EnterValue"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            var manager = AlertsManager.Instance;
            string symbol = _symbol.Text.Trim();
            // An empty symbol skips the lookup and is reported like an unknown one.
            var instrument = symbol.Length == 0 ? null : manager.FindInstrument(symbol);
            if (instrument == null)
            {
                MessageBox.Show(this, _translator.GetWord("Alerts_UnknownSymbol"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // A new object even when editing, so the stored alert is replaced rather than changed
            // in place; the symbol comes from the instrument, not from the typed text.
            var alert = new Alert
            {
                ID = _alert != null ? _alert.ID : manager.NextID(),
                Symbol = instrument.Symbol,
                Field = (AlertField)_field.SelectedItem,
                Condition = (AlertCondition)_condition.SelectedIndex,
                TriggerValue = value,
                Comment = _comment.Text,
                InstrumentDefinition = instrument
            };

            // If the edited alert has left the list since the form was filled, IndexOf gives -1
            // and the new object is appended with the old ID.
            int index = _alert == null ? -1 : manager.Alerts.IndexOf(_alert);
            if (index >= 0)
                manager.Alerts[index] = alert;
            else
                manager.Alerts.Add(alert);
            Close();
        }
    }
}
