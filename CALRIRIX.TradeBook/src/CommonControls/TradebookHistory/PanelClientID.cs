/*
 * Lets the user pick one or more client IDs. IDs typed into the text box and confirmed with Enter,
 * and clicks on the recent list, both append to a current-selections list, which ClientIDs copies
 * out. The recent IDs come from a central configuration option at construction, and SaveRecents
 * puts the current selections at the front and saves at most ten. The recent list box is sorted,
 * so it shows IDs alphabetically while _recentList keeps recency order. IsSet follows whether any
 * selection remains, and Reset, Clear and Remove All empty the selections but leave the recents.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using CALRIRIX.GeneralFunctionLibrary;

namespace CALRIRIX.CommonControls.TradebookHistory
{
    /// <summary>
    /// Summary description for PanelClientID.
    /// </summary>
    public class PanelClientID : UserControl
    {
        /// <summary>
        /// Recency-ordered IDs, most recent first after SaveRecents; this list, not the sorted list
        /// box, decides which ten IDs are saved.
        /// </summary>
        private readonly List<string> _recentList = new List<string>();

        private TextBox textBoxClientID;
        private Label label1;
        /// <summary>
        /// Sorted in the designer, so its display order differs from _recentList.
        /// </summary>
        private ListBox listBoxRecentID;
        private ListBox listBoxCurrentSelections;
        private Label label2;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem removeItemToolStripMenuItem;
        private ToolStripMenuItem removeAllToolStripMenuItem;
        private Button buttonClear;
        private Button buttonRemove;
        private Label label3;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        public PanelClientID()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Load all the recent entered client ID, which are saved in the future.
            // We need to set the order of the recent ID;
            string options = CentralConfigOptionRepository.Instance.GetOption("TradebookHistoryRecentClientID");
            // An absent or empty option leaves the recents empty.
            if (!string.IsNullOrEmpty(options))
            {
                string[] IDs = options.Split(new char[] { ';' });
                foreach (string ID in IDs)
                {
                    // Skips the empty piece after the trailing ';' that SaveRecents writes, e.g.
                    // the third piece of "X;Y;".
                    if (string.IsNullOrEmpty(ID))
                        continue;

                    // Because the box sorts, this shows the IDs alphabetically, while _recentList
                    // keeps them in the stored order.
                    listBoxRecentID.Items.Add(ID);
                    _recentList.Add(ID);
                }
            }
        }

        // Check if account is set at least once. This is to check input
        public bool IsSet{get; private set;}

        public List<string> ClientIDs
        {
            get
            {
                // A fresh copy on every read; changing it does not touch the list box.
                List<string> IDs = new List<string>();
                foreach (object line in listBoxCurrentSelections.Items)
                    IDs.Add((string)line);

                return IDs;
            }
        }

        private void textBoxClientID_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is Enter; Handled stops the text box from processing the key further.
            if (e.KeyChar == (char)13)
            {
                e.Handled = true;

                // Add the account ID to the list of current selections.
                if (!string.IsNullOrEmpty(textBoxClientID.Text))
                {
                    // Duplicates are allowed here; SaveRecents keeps only one recent entry per ID.
                    listBoxCurrentSelections.Items.Add(textBoxClientID.Text);
                    IsSet = true;
                }

                // Then clear the ID in the text box
                textBoxClientID.Text = string.Empty;
            }
        }

        // Helper function for context menus of current selections
        private void listBoxCurrentSelections_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Enable or disable the remove menu item depending on if list index is valid.
            if (listBoxCurrentSelections.SelectedIndex == (int)-1)
                removeItemToolStripMenuItem.Enabled = false;
            else
                removeItemToolStripMenuItem.Enabled = true;
        }

        // When an item is selected, add that selection to current selections
        private void listBoxRecentID_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Guards against the event firing with no selection, such as when SaveRecents clears
            // this box.
            if (listBoxRecentID.SelectedItem == null)
                return;

            listBoxCurrentSelections.Items.Add(listBoxRecentID.SelectedItem);
            IsSet = true;
        }

        // Call this function to save the recent client ID for future uses.
        public void SaveRecents()
        {
            // If count is zero, that means the user don't select any.
            if (listBoxCurrentSelections.Items.Count == 0)
                return;

            // Update the order list
            // Add the newly added/clicked iteff to the recent list, and place them at the 
            // beginning of the list.
            string selectedItems = string.Empty;
            // Moving each selection to index 0 in turn leaves the last one first: recents X,Y with
            // selections Y,Z give Y,X and then Z,Y,X.
            foreach (string item in listBoxCurrentSelections.Items)
            {
                _recentList.Remove(item);
                _recentList.Insert(0, item);
            }

            // Write those select items to the configuration.
            listBoxRecentID.Items.Clear();
            // At most ten IDs are kept; with Z,Y,X the saved string is "Z;Y;X;", while the sorted
            // box shows X,Y,Z.
            int count = System.Math.Min(10, _recentList.Count);
            for (int i = 0; i < count; i++)
            {
                selectedItems += _recentList[i] + ";";
                listBoxRecentID.Items.Add(_recentList[i]);
            }

            // Uses the key the constructor reads, so the next control created loads this list.
            CentralConfigOptionRepository.Instance.AddOption("TradebookHistoryRecentClientID", selectedItems);
        }

        private void removeItemToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Make sure we need to one valid selection to remove.
            if (listBoxCurrentSelections.SelectedIndex == -1)
                return;

            // Deleting by index removes just the highlighted row even if the same ID appears more
            // than once.
            listBoxCurrentSelections.Items.RemoveAt(listBoxCurrentSelections.SelectedIndex);      

            // Check if the item is the last item and reset
            if (listBoxCurrentSelections.Items.Count == 0)
                IsSet = false;
        }

        private void removeAllToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The recents and the saved option are left unchanged.
            listBoxCurrentSelections.Items.Clear();
            IsSet = false;
        }

        /// <summary>
        /// Same logic as the Remove Item menu handler, run from the button.
        /// </summary>
        private void buttonRemove_Click(object sender, System.EventArgs e)
        {
            // Make sure we need to one valid selection to remove.
            if (listBoxCurrentSelections.SelectedIndex == -1)
                return;

            listBoxCurrentSelections.Items.RemoveAt(listBoxCurrentSelections.SelectedIndex);

            // Check if the item is the last item and reset
            if (listBoxCurrentSelections.Items.Count == 0)
                IsSet = false;
        }

        private void buttonClear_Click(object sender, System.EventArgs e)
        {
            listBoxCurrentSelections.Items.Clear();
            IsSet = false;
        }

        /// <summary>
        /// Lets callers empty the selections from code, with the same effect as the Clear button.
        /// </summary>
        public void Reset()
        {
            listBoxCurrentSelections.Items.Clear();
            IsSet = false;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the context menu, so disposing it frees that menu as
            // well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            textBoxClientID = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            listBoxRecentID = new System.Windows.Forms.ListBox();
            listBoxCurrentSelections = new System.Windows.Forms.ListBox();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            removeItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            removeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            label2 = new System.Windows.Forms.Label();
            buttonClear = new System.Windows.Forms.Button();
            buttonRemove = new System.Windows.Forms.Button();
            label3 = new System.Windows.Forms.Label();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // textBoxClientID
            // 
            textBoxClientID.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            textBoxClientID.Location = new System.Drawing.Point(16, 31);
            textBoxClientID.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            textBoxClientID.Name = "textBoxClientID";
            textBoxClientID.Size = new System.Drawing.Size(167, 22);
            textBoxClientID.TabIndex = 0;
            textBoxClientID.KeyPress += textBoxClientID_KeyPress;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.ForeColor = System.Drawing.SystemColors.Control;
            label1.Location = new System.Drawing.Point(13, 218);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(53, 16);
            label1.TabIndex = 1;
            label1.Text = "Recent";
            // 
            // listBoxRecentID
            // 
            listBoxRecentID.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            listBoxRecentID.FormattingEnabled = true;
            listBoxRecentID.ItemHeight = 16;
            listBoxRecentID.Location = new System.Drawing.Point(15, 236);
            listBoxRecentID.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            listBoxRecentID.Name = "listBoxRecentID";
            listBoxRecentID.Size = new System.Drawing.Size(167, 100);
            listBoxRecentID.Sorted = true;
            listBoxRecentID.TabIndex = 2;
            listBoxRecentID.SelectedIndexChanged += listBoxRecentID_SelectedIndexChanged;
            // 
            // listBoxCurrentSelections
            // 
            listBoxCurrentSelections.ContextMenuStrip = contextMenuStrip1;
            listBoxCurrentSelections.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            listBoxCurrentSelections.FormattingEnabled = true;
            listBoxCurrentSelections.ItemHeight = 16;
            listBoxCurrentSelections.Location = new System.Drawing.Point(16, 76);
            listBoxCurrentSelections.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            listBoxCurrentSelections.Name = "listBoxCurrentSelections";
            listBoxCurrentSelections.Size = new System.Drawing.Size(167, 100);
            listBoxCurrentSelections.TabIndex = 4;
            listBoxCurrentSelections.SelectedIndexChanged += listBoxCurrentSelections_SelectedIndexChanged;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { removeItemToolStripMenuItem, removeAllToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(159, 48);
            // 
            // removeItemToolStripMenuItem
            // 
            removeItemToolStripMenuItem.Enabled = false;
            removeItemToolStripMenuItem.Name = "removeItemToolStripMenuItem";
            removeItemToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            removeItemToolStripMenuItem.Text = "Remove Item";
            removeItemToolStripMenuItem.Click += removeItemToolStripMenuItem_Click;
            // 
            // removeAllToolStripMenuItem
            // 
            removeAllToolStripMenuItem.Name = "removeAllToolStripMenuItem";
            removeAllToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            removeAllToolStripMenuItem.Text = "Remove All";
            removeAllToolStripMenuItem.Click += removeAllToolStripMenuItem_Click;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.ForeColor = System.Drawing.SystemColors.Control;
            label2.Location = new System.Drawing.Point(13, 57);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(125, 16);
            label2.TabIndex = 3;
            label2.Text = "Current Selections";
            // 
            // buttonClear
            // 
            buttonClear.AutoSize = true;
            buttonClear.BackColor = System.Drawing.Color.FromArgb(47, 47, 53);
            buttonClear.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(104, 104, 120);
            buttonClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonClear.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            buttonClear.ForeColor = System.Drawing.Color.White;
            buttonClear.Location = new System.Drawing.Point(104, 180);
            buttonClear.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            buttonClear.Name = "buttonClear";
            buttonClear.Size = new System.Drawing.Size(77, 32);
            buttonClear.TabIndex = 18;
            buttonClear.Text = "Clear";
            buttonClear.UseVisualStyleBackColor = false;
            buttonClear.Click += buttonClear_Click;
            // 
            // buttonRemove
            // 
            buttonRemove.AutoSize = true;
            buttonRemove.BackColor = System.Drawing.Color.FromArgb(47, 47, 53);
            buttonRemove.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(104, 104, 120);
            buttonRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonRemove.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            buttonRemove.ForeColor = System.Drawing.Color.White;
            buttonRemove.Location = new System.Drawing.Point(16, 180);
            buttonRemove.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            buttonRemove.Name = "buttonRemove";
            buttonRemove.Size = new System.Drawing.Size(85, 32);
            buttonRemove.TabIndex = 17;
            buttonRemove.Text = "Remove";
            buttonRemove.UseVisualStyleBackColor = false;
            buttonRemove.Click += buttonRemove_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label3.ForeColor = System.Drawing.SystemColors.Control;
            label3.Location = new System.Drawing.Point(13, 11);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(94, 16);
            label3.TabIndex = 19;
            label3.Text = "Add Client ID:";
            // 
            // PanelClientID
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(47, 47, 53);
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Controls.Add(label3);
            Controls.Add(buttonClear);
            Controls.Add(buttonRemove);
            Controls.Add(listBoxCurrentSelections);
            Controls.Add(label2);
            Controls.Add(listBoxRecentID);
            Controls.Add(label1);
            Controls.Add(textBoxClientID);
            Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            Name = "PanelClientID";
            Size = new System.Drawing.Size(200, 352);
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
