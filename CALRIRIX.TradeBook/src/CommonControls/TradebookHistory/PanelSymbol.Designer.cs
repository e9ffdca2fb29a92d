namespace CALRIRIX.CommonControls.TradebookHistory
{
    partial class PanelSymbol
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            listBoxCurrentSelections = new System.Windows.Forms.ListBox();
            label2 = new System.Windows.Forms.Label();
            listBoxRecentID = new System.Windows.Forms.ListBox();
            label1 = new System.Windows.Forms.Label();
            textBoxClientID = new System.Windows.Forms.TextBox();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            removeItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            removeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            buttonClear = new System.Windows.Forms.Button();
            buttonRemove = new System.Windows.Forms.Button();
            label3 = new System.Windows.Forms.Label();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // listBoxCurrentSelections
            // 
            listBoxCurrentSelections.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            listBoxCurrentSelections.FormattingEnabled = true;
            listBoxCurrentSelections.ItemHeight = 16;
            listBoxCurrentSelections.Location = new System.Drawing.Point(16, 76);
            listBoxCurrentSelections.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            listBoxCurrentSelections.Name = "listBoxCurrentSelections";
            listBoxCurrentSelections.Size = new System.Drawing.Size(167, 100);
            listBoxCurrentSelections.TabIndex = 9;
            listBoxCurrentSelections.SelectedIndexChanged += listBoxCurrentSelections_SelectedIndexChanged;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            label2.ForeColor = System.Drawing.SystemColors.Control;
            label2.Location = new System.Drawing.Point(13, 57);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(125, 16);
            label2.TabIndex = 8;
            label2.Text = "Current Selections";
            // 
            // listBoxRecentID
            // 
            listBoxRecentID.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            listBoxRecentID.FormattingEnabled = true;
            listBoxRecentID.ItemHeight = 16;
            listBoxRecentID.Location = new System.Drawing.Point(15, 236);
            listBoxRecentID.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            listBoxRecentID.Name = "listBoxRecentID";
            listBoxRecentID.Size = new System.Drawing.Size(167, 100);
            listBoxRecentID.TabIndex = 7;
            listBoxRecentID.SelectedIndexChanged += listBoxRecentID_SelectedIndexChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            label1.ForeColor = System.Drawing.SystemColors.Control;
            label1.Location = new System.Drawing.Point(13, 218);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(53, 16);
            label1.TabIndex = 6;
            label1.Text = "Recent";
            // 
            // textBoxClientID
            // 
            textBoxClientID.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            textBoxClientID.Location = new System.Drawing.Point(16, 31);
            textBoxClientID.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            textBoxClientID.Name = "textBoxClientID";
            textBoxClientID.Size = new System.Drawing.Size(167, 22);
            textBoxClientID.TabIndex = 5;
            textBoxClientID.KeyPress += textBoxClientID_KeyPress;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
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
            // buttonClear
            // 
            buttonClear.AutoSize = true;
            buttonClear.BackColor = System.Drawing.Color.FromArgb(47, 47, 53);
            buttonClear.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(104, 104, 120);
            buttonClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonClear.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            buttonClear.ForeColor = System.Drawing.Color.White;
            buttonClear.Location = new System.Drawing.Point(104, 180);
            buttonClear.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            buttonClear.Name = "buttonClear";
            buttonClear.Size = new System.Drawing.Size(77, 32);
            buttonClear.TabIndex = 20;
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
            buttonRemove.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            buttonRemove.ForeColor = System.Drawing.Color.White;
            buttonRemove.Location = new System.Drawing.Point(16, 180);
            buttonRemove.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            buttonRemove.Name = "buttonRemove";
            buttonRemove.Size = new System.Drawing.Size(85, 32);
            buttonRemove.TabIndex = 19;
            buttonRemove.Text = "Remove";
            buttonRemove.UseVisualStyleBackColor = false;
            buttonRemove.Click += buttonRemove_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            label3.ForeColor = System.Drawing.SystemColors.Control;
            label3.Location = new System.Drawing.Point(13, 11);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(87, 16);
            label3.TabIndex = 21;
            label3.Text = "Add Symbol:";
            // 
            // PanelSymbol
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(47, 47, 53);
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            ContextMenuStrip = contextMenuStrip1;
            Controls.Add(label3);
            Controls.Add(buttonClear);
            Controls.Add(buttonRemove);
            Controls.Add(listBoxCurrentSelections);
            Controls.Add(label2);
            Controls.Add(listBoxRecentID);
            Controls.Add(label1);
            Controls.Add(textBoxClientID);
            Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            Name = "PanelSymbol";
            Size = new System.Drawing.Size(200, 352);
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox listBoxCurrentSelections;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox listBoxRecentID;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxClientID;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem removeItemToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeAllToolStripMenuItem;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Label label3;
    }
}
