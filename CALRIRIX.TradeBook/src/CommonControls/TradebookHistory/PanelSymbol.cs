/*
 * Collects a list of symbols, typed into the text box and committed with Enter or picked from the
 * Recent list, and exposes it through Symbols, with IsSet true while that list has entries.
 * Recents are read once in the constructor from the config option TradebookHistoryRecentSymbol as
 * a semicolon-separated string. They are written back only by SaveRecents, which the host must
 * call. Remove, Clear, the context menu and Reset change only the current selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary;

namespace CALRIRIX.CommonControls.TradebookHistory
{
    public partial class PanelSymbol : UserControl
    {
        /// <summary>
        /// Recents in newest-first order; it is not trimmed, so it can grow past the ten entries
        /// that SaveRecents shows and stores.
        /// </summary>
        readonly List<string> _recentList = new List<string>();

        public PanelSymbol()
        {
            InitializeComponent();
            string recentStr = CentralConfigOptionRepository.Instance.GetOption("TradebookHistoryRecentSymbol");
            if (!string.IsNullOrEmpty(recentStr))
            {
                string[] strings = recentStr.Split(new char[] { ';' });
                foreach (string s in strings)
                {
                    // Skips empty pieces, such as the one after the trailing ';' that SaveRecents
                    // writes: "D;C;" splits to D, C and "".
                    if (string.IsNullOrEmpty(s))
                    {
                        continue;
                    }
                    listBoxRecentID.Items.Add(s);
                    _recentList.Add(s);
                }
            }
        }

        public bool IsSet { get; private set; }

        public List<string> Symbols
        {
            get
            {
                // A new list is built on each read, so callers can change it without touching the
                // list box.
                List<string> list = new List<string>();

                foreach (Object symbol in listBoxCurrentSelections.Items)
                    list.Add((string)symbol);

                return list;
            }
        }

        private void textBoxClientID_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                // Marking Enter handled stops the TextBox from processing it. Text already in the
                // selections is added again, because nothing checks for duplicates.
                e.Handled = true;
                if (!string.IsNullOrEmpty(textBoxClientID.Text))
                {
                    listBoxCurrentSelections.Items.Add(textBoxClientID.Text);
                    IsSet = true;
                }
                textBoxClientID.Text = string.Empty;
            }
        }

        private void listBoxCurrentSelections_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The Remove Item menu entry starts disabled and is enabled only while a row is
            // selected.
            if (listBoxCurrentSelections.SelectedIndex == -1)
                removeItemToolStripMenuItem.Enabled = false;
            else
                removeItemToolStripMenuItem.Enabled = true;
        }

        private void listBoxRecentID_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each change of the recent selection adds one copy of that item; a cleared selection
            // gives null and adds nothing.
            if (listBoxRecentID.SelectedItem == null)
                return;
            listBoxCurrentSelections.Items.Add(listBoxRecentID.SelectedItem);
            IsSet = true;
        }

        public void SaveRecents()
        {
            // With no current selections, the stored recents are left untouched.
            if (listBoxCurrentSelections.Items.Count == 0)
                return;

            string recentStr = string.Empty;
            // Moves each current item to the front, so the last one ends up first. For example,
            // recents [A,B,C] with selections [C,D] become [C,A,B] and then [D,C,A,B], stored as
            // "D;C;A;B;".
            foreach (string item in listBoxCurrentSelections.Items)
            {
                _recentList.Remove(item);
                _recentList.Insert(0, item);
            }

            listBoxRecentID.Items.Clear();
            // Only the first ten recents are listed and saved.
            int count = Math.Min(10, _recentList.Count);
            for (int i = 0; i < count; i++)
            {
                recentStr += _recentList[i] + ";";
                listBoxRecentID.Items.Add(_recentList[i]);
            }
            CentralConfigOptionRepository.Instance.AddOption("TradebookHistoryRecentSymbol", recentStr);
        }

        private void removeItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listBoxCurrentSelections.SelectedIndex == -1)
                return;
            listBoxCurrentSelections.Items.RemoveAt(listBoxCurrentSelections.SelectedIndex);
            if (listBoxCurrentSelections.Items.Count == 0)
                IsSet = false;
        }

        private void removeAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            listBoxCurrentSelections.Items.Clear();
            IsSet = false;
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
        /// Empties the current selections but keeps the recents.
        /// </summary>
        public void Reset()
        {
            listBoxCurrentSelections.Items.Clear();
            IsSet = false;
        }
    }
}
