/*
 * Builds a list of channel entries, typed and added with Enter or chosen from the Recent box, and
 * hands it to the host through Types. IsSet follows whether any entries are present. The
 * constructor loads the recent list from the option TradebookHistoryRecentTypes, split on ';'.
 * SaveRecents reorders that list, caps what is kept in view and in storage at ten, and writes it
 * back under the same key. Every removal path and Reset touch only the current selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary;

namespace CALRIRIX.CommonControls.TradebookHistory
{
    public partial class PanelType : UserControl
    {
        public bool IsSet
        {
            get;
            private set;
        }
        /// <summary>
        /// Holds every recent entry, newest first, including any beyond the ten that are displayed
        /// and saved.
        /// </summary>
        readonly List<string> _recentList = new List<string>();

        public PanelType()
        {
            InitializeComponent();
            string recentStr = CentralConfigOptionRepository.Instance.GetOption("TradebookHistoryRecentTypes");
            if (!string.IsNullOrEmpty(recentStr))
            {
                string[] strings = recentStr.Split(new char[] { ';' });
                foreach (string s in strings)
                {
                    // The stored string ends with ';', so the last piece of the split is empty;
                    // empty pieces are dropped here.
                    if (string.IsNullOrEmpty(s))
                    {
                        continue;
                    }
                    listBoxRecentID.Items.Add(s);
                    _recentList.Add(s);
                }
            }
        }

        public List<string> Types
        {
            get
            {
                // Each read returns a fresh copy of the selections.
                List<string> list = new List<string>();

                foreach (Object symbol in listBoxCurrentSelections.Items)
                    list.Add((string)symbol);

                return list;
            }
        }

        private void textBoxType_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                // Handling Enter keeps the text box from processing it. The box is cleared
                // afterwards whether or not anything was added, and repeated text is added as a
                // duplicate.
                e.Handled = true;
                if (!string.IsNullOrEmpty(textBoxType.Text))
                {
                    listBoxCurrentSelections.Items.Add(textBoxType.Text);
                    IsSet = true;
                }
                textBoxType.Text = string.Empty;
            }
        }

        private void listBoxCurrentSelections_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Removing a single item from the menu needs a selected row, so the entry is enabled
            // only then.
            if (listBoxCurrentSelections.SelectedIndex == -1)
                removeItemToolStripMenuItem.Enabled = false;
            else
                removeItemToolStripMenuItem.Enabled = true;
        }

        private void listBoxRecentID_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A cleared selection gives null. Any other change adds the chosen recent to the
            // selections.
            if (listBoxRecentID.SelectedItem == null)
                return;
            listBoxCurrentSelections.Items.Add(listBoxRecentID.SelectedItem);
            IsSet = true;
        }

        public void SaveRecents()
        {
            // Nothing to promote, so neither the recent list nor the config option changes.
            if (listBoxCurrentSelections.Items.Count == 0)
                return;

            string recentStr = string.Empty;
            // Each item is removed and reinserted at index 0. With recents [X,Y] and selections
            // [Y,Z], the list becomes [Y,X] and then [Z,Y,X].
            foreach (string item in listBoxCurrentSelections.Items)
            {
                _recentList.Remove(item);
                _recentList.Insert(0, item);
            }

            listBoxRecentID.Items.Clear();
            // The cap of ten holds even when _recentList is longer; the string gets a ';' after
            // every entry, e.g. "Z;Y;X;".
            int count = Math.Min(10, _recentList.Count);
            for (int i = 0; i < count; i++)
            {
                recentStr += _recentList[i] + ";";
                listBoxRecentID.Items.Add(_recentList[i]);
            }
            CentralConfigOptionRepository.Instance.AddOption("TradebookHistoryRecentTypes", recentStr);
        }

        private void removeItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listBoxCurrentSelections.SelectedIndex == -1)
                return;
            // IsSet drops to false only when this removal empties the list.
            listBoxCurrentSelections.Items.RemoveAt(listBoxCurrentSelections.SelectedIndex);
            if (listBoxCurrentSelections.Items.Count == 0)
                IsSet = false;
        }

        private void removeAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            listBoxCurrentSelections.Items.Clear();
            IsSet = false;
        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            if (listBoxCurrentSelections.SelectedIndex == -1)
                return;
            listBoxCurrentSelections.Items.RemoveAt(listBoxCurrentSelections.SelectedIndex);
            if (listBoxCurrentSelections.Items.Count == 0)
                IsSet = false;
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            listBoxCurrentSelections.Items.Clear();
            IsSet = false;
        }

        /// <summary>
        /// Leaves the recent list as it is.
        /// </summary>
        public void Reset()
        {
            listBoxCurrentSelections.Items.Clear();
            IsSet = false;
        }
    }
}
