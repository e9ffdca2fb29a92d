/*
 * Tracks one batch of sent auto-roll deals and shows the outcome. UpdateNumSentMessages registers
 * each deal ID as sent and starts a one-shot timer, AddAcceptMessage and AddRejectMessage mark
 * replies as acknowledged and bump the counters, and the timer tick lists every deal that never
 * got a reply. All of these run on the UI thread, through BeginInvoke or the WinForms Timer, so
 * the status dictionary and the list box are only touched there. The list box context menu and
 * Ctrl+C copy item tags to the clipboard.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;

using CALRIRIX.GeneralFunctionLibrary;
using CALRIRIX.Business;

using Positions;

namespace Positions
{
	/// <summary>
	/// Summary description for AutorollStatusPanel.
	/// </summary>
	public class AutorollStatusPanel : UserControl
	{
		#region Private Variables
		
		/// <summary>
		/// Used both for the timer interval in milliseconds and in the timeout message text.
		/// </summary>
		private readonly int TimeOutIntervalSecs = 10; // the default wait time for Position Rejects/Accepts	
		private Timer _timeoutTimer = new Timer();
		/// <summary>
		/// Only StatusSent marks a deal for the timeout report; the values need only differ.
		/// </summary>
		private readonly int StatusSent = 0;
		private readonly int StatusAcknowledged = 1;

        /// <summary>
        /// Maps deal ID to StatusSent or StatusAcknowledged. A deal already present keeps its
        /// current status when it is sent again.
        /// </summary>
        private Dictionary<string, int> _dealIdsStatusDict = new Dictionary<string, int>(); //<DealID, statusCode>

		private System.Windows.Forms.Panel panelWithBorderStatus;
		private System.Windows.Forms.Label _lblRejected;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label _lblAccepted;
		private System.Windows.Forms.Label label4;
        private CALRIRIX.EditPosition.Controls.IconListBox iconListBoxResults;
		private System.Windows.Forms.ImageList imageListStatus;
		private System.Windows.Forms.Label _lblSent;
		private System.Windows.Forms.Label label2;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuItemtoolStripMenuItemSelectAll;
		private System.ComponentModel.IContainer components;
		
		#endregion Private Variables
	
		/// <summary>
		/// InitializeComponent must run first, because the lines below use controls it creates.
		/// </summary>
		public AutorollStatusPanel()
		{
			InitializeComponent();

			iconListBoxResults.ImageList = imageListStatus;

			// Only direct children are visited, which is the docked panelWithBorderStatus; the
			// labels and list box inside it keep their own colours.
			foreach (Control c in this.Controls)
			{
				// Every child except a DataGridView gets a transparent background so the gradient
				// drawn in OnPaint shows through.
				if (!(c is DataGridView)) c.BackColor = Color.Transparent;
			}

			iconListBoxResults.ContextMenuStrip = contextMenuStrip1;
					
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
		    // Ctrl+C copies the Tag of each selected item, one per line.
		    iconListBoxResults.KeyUp += (sender, ke) =>
		    {
		        // Selected items are cast to IconListBoxItem, so anything else in the list would
		        // throw here.
		        if (sender != iconListBoxResults) return;
		        if (ke.Control && ke.KeyCode == Keys.C)
		        {
		            var sb = new StringBuilder();
		            foreach (var i in iconListBoxResults.SelectedItems)
		            {
		                sb.AppendLine(((CALRIRIX.EditPosition.Controls.IconListBoxItem) i).Tag);
		            }
		            if (sb.Length > 0)
		                Clipboard.SetText(sb.ToString());
		        }
		    }; 
		}
		
        internal void UpdateNumSentMessages(int num, List<PositionRollInstructions> instructions)
        {
            // Work is marshalled to the UI thread with BeginInvoke. Until the handle exists the
            // update is dropped, not queued.
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker) delegate
                {
                    // The dictionary is never cleared, so deals from earlier batches stay tracked.
                    foreach (PositionRollInstructions x in instructions)
                    {
                        // A deal that is already tracked is not reset to StatusSent, so resending
                        // an acknowledged deal does not report it as timed out.
                        if (!_dealIdsStatusDict.ContainsKey(x.dealId))
                            _dealIdsStatusDict.Add(x.dealId, StatusSent);
                    }
                    _timeoutTimer.Interval = TimeOutIntervalSecs * 1000;
                    // Removing the handler before adding it leaves exactly one Tick handler
                    // however many batches arrive, so each timeout lists a deal only once.
                    _timeoutTimer.Tick -= _timeoutTimer_Tick;
                    _timeoutTimer.Tick += _timeoutTimer_Tick;
                    _timeoutTimer.Start();
                    Visible = true;
                    // The sent label is set to the given number, while the accepted and rejected
                    // labels accumulate.
                    _lblSent.Text = num.ToString();
                });
        }

        /// <summary>
        /// The timer stops on its first tick, so it reports once per start. Every deal still at
        /// StatusSent is listed with image 0 and tagged with its deal ID.
        /// </summary>
        private void _timeoutTimer_Tick(object sender, EventArgs e)
        {
            // Stop time out timer
            _timeoutTimer.Stop();

            //Build a list of all deals still showing a 'SENT' status, display them as 'TimedOut'
            foreach (KeyValuePair<string, int> dealIdStatus in _dealIdsStatusDict)
            {
                // Entries are never removed, so a deal still at StatusSent is listed again at
                // every later timeout.
                if (dealIdStatus.Value == StatusSent)
                {
                    iconListBoxResults.Items.Add(new CALRIRIX.EditPosition.Controls.IconListBoxItem(string.Format("No acknowledgment of deal {0} received after {1} seconds.", dealIdStatus.Key, TimeOutIntervalSecs), 0, dealIdStatus.Key));
                }
            }
        }

        /// <summary>
        /// Both accept and reject call this, so a timeout reports only deals that got no reply of
        /// either kind.
        /// </summary>
        private void PositionAcknowledged(PositionDefinition p)
		{
            // Replies for deals not registered by UpdateNumSentMessages still update the counters
            // and the list but are not tracked.
            if (_dealIdsStatusDict.ContainsKey(p.DealID))
            {
                _dealIdsStatusDict[p.DealID] = StatusAcknowledged;
            }
		}
		/// <summary>
		/// Image index 0 is shared with timeout entries, and the deal ID is the item tag that the
		/// copy actions read.
		/// </summary>
		internal void AddRejectMessage(PositionDefinition p)
		{
			if (IsHandleCreated)
				BeginInvoke((MethodInvoker)delegate {
                    PositionAcknowledged(p);
				    // Each rejection adds 1, so two rejections turn "0" into "2".
				    AddValueToLabel(1, _lblRejected);
                    iconListBoxResults.Items.Add(new CALRIRIX.EditPosition.Controls.IconListBoxItem(String.Format("Deal {0} rejected", p.DealID), 0, p.DealID));
				});
		}

		internal void AddAcceptMessage(PositionDefinition p)
		{
			if (IsHandleCreated)
				BeginInvoke((MethodInvoker)delegate
				            		{
                                        PositionAcknowledged(p);
				            			// Image index 1 marks success in the list.
				            			AddValueToLabel(1, _lblAccepted);
                                        // Accepted entries are built without the deal ID argument
                                        // that reject and timeout entries pass.
                                        iconListBoxResults.Items.Add(new CALRIRIX.EditPosition.Controls.IconListBoxItem(String.Format("Deal {0} successful", p.DealID), 1));
				            		});
		}
		
		/// <summary>
		/// Adds to the number shown in the label, so "3" plus 1 gives "4". Text that does not parse
		/// as an int leaves the label unchanged.
		/// </summary>
		private void AddValueToLabel(int value, Label l)
		{
			// Zero is only the out-parameter default; on a failed parse the label is not written.
			int num = 0;
			if (Int32.TryParse(l.Text, out num))
			{
				l.Text = (num + value).ToString();
			}
		}
		
		/// <summary>
		/// Runs on every repaint, not just once.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Background rendering is skipped for an empty client area.
			if (ClientRectangle.Height == 0 || ClientRectangle.Width == 0) return;

			GraphicsManager bm = GraphicsManager.Instance;
			// The gradient runs from black to the given colour over the whole client area before
			// child controls and Paint handlers draw.
			bm.RenderBackground(e.Graphics, ClientRectangle, Color.Black, Color.FromArgb(0x3d, 0x3d, 0x3d), 0f, true);
		 
			// Calling the base last lets Paint handlers draw over the background.
			base.OnPaint (e);
		}

		private void toolStripMenuItemtoolStripMenuItemSelectAll_Click(object sender, EventArgs e)
		{
			// Accepted items are built without a deal ID, so what their tag adds to the copied
			// text depends on IconListBoxItem.
			var sb = new StringBuilder();
			// Copies the Tag of every item in the list, selected or not, one per line.
			foreach (var i in iconListBoxResults.Items)
				sb.AppendLine(((CALRIRIX.EditPosition.Controls.IconListBoxItem)i).Tag);
			if (sb.Length > 0)
				Clipboard.SetText(sb.ToString());
		}
		
		/// <summary>
		/// Disposing components also releases the image list and context menu created with that
		/// container.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			if (disposing)
			{
				// The timer is stopped and disposed only on the disposing path.
				_timeoutTimer.Stop();
				// The timer was created outside components, so it has to be disposed here on its
				// own.
				_timeoutTimer.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// The image list keys put the rejection image at index 0 and the confirmation image at
		/// index 1, matching the indexes used when items are added.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutorollStatusPanel));
            this.panelWithBorderStatus = new System.Windows.Forms.Panel();
            this._lblSent = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._lblRejected = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._lblAccepted = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.iconListBoxResults = new CALRIRIX.EditPosition.Controls.IconListBox();
            this.imageListStatus = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemtoolStripMenuItemSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.panelWithBorderStatus.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelWithBorderStatus
            // 
            this.panelWithBorderStatus.BackColor = System.Drawing.Color.Black;
            this.panelWithBorderStatus.Controls.Add(this._lblSent);
            this.panelWithBorderStatus.Controls.Add(this.label2);
            this.panelWithBorderStatus.Controls.Add(this._lblRejected);
            this.panelWithBorderStatus.Controls.Add(this.label6);
            this.panelWithBorderStatus.Controls.Add(this._lblAccepted);
            this.panelWithBorderStatus.Controls.Add(this.label4);
            this.panelWithBorderStatus.Controls.Add(this.iconListBoxResults);
            this.panelWithBorderStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelWithBorderStatus.Location = new System.Drawing.Point(0, 0);
            this.panelWithBorderStatus.Margin = new System.Windows.Forms.Padding(0);
            this.panelWithBorderStatus.Name = "panelWithBorderStatus";
            this.panelWithBorderStatus.Size = new System.Drawing.Size(609, 150);
            this.panelWithBorderStatus.TabIndex = 46;
            // 
            // _lblSent
            // 
            this._lblSent.AutoSize = true;
            this._lblSent.ForeColor = System.Drawing.Color.White;
            this._lblSent.Location = new System.Drawing.Point(207, 10);
            this._lblSent.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._lblSent.Name = "_lblSent";
            this._lblSent.Size = new System.Drawing.Size(16, 17);
            this._lblSent.TabIndex = 8;
            this._lblSent.Text = "0";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(162, 10);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 17);
            this.label2.TabIndex = 7;
            this.label2.Text = "Sent:";
            // 
            // _lblRejected
            // 
            this._lblRejected.AutoSize = true;
            this._lblRejected.ForeColor = System.Drawing.Color.White;
            this._lblRejected.Location = new System.Drawing.Point(431, 10);
            this._lblRejected.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._lblRejected.Name = "_lblRejected";
            this._lblRejected.Size = new System.Drawing.Size(16, 17);
            this._lblRejected.TabIndex = 6;
            this._lblRejected.Text = "0";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(356, 10);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(68, 17);
            this.label6.TabIndex = 5;
            this.label6.Text = "Rejected:";
            // 
            // _lblAccepted
            // 
            this._lblAccepted.AutoSize = true;
            this._lblAccepted.ForeColor = System.Drawing.Color.White;
            this._lblAccepted.Location = new System.Drawing.Point(319, 10);
            this._lblAccepted.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._lblAccepted.Name = "_lblAccepted";
            this._lblAccepted.Size = new System.Drawing.Size(16, 17);
            this._lblAccepted.TabIndex = 4;
            this._lblAccepted.Text = "0";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(244, 10);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 17);
            this.label4.TabIndex = 3;
            this.label4.Text = "Accepted:";
            // 
            // iconListBoxResults
            // 
            this.iconListBoxResults.BackColor = System.Drawing.Color.Black;
            this.iconListBoxResults.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.iconListBoxResults.ForeColor = System.Drawing.Color.White;
            this.iconListBoxResults.FormattingEnabled = true;
            this.iconListBoxResults.Location = new System.Drawing.Point(0, 37);
            this.iconListBoxResults.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.iconListBoxResults.Name = "iconListBoxResults";
            this.iconListBoxResults.Size = new System.Drawing.Size(605, 95);
            this.iconListBoxResults.TabIndex = 0;
            this.iconListBoxResults.ToolTips = false;
            // 
            // imageListStatus
            // 
            this.imageListStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStatus.ImageStream")));
            this.imageListStatus.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListStatus.Images.SetKeyName(0, "delete.png");
            this.imageListStatus.Images.SetKeyName(1, "icon_confirm.png");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemtoolStripMenuItemSelectAll});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(177, 28);
            // 
            // toolStripMenuItemtoolStripMenuItemSelectAll
            // 
            this.toolStripMenuItemtoolStripMenuItemSelectAll.Name = "toolStripMenuItemtoolStripMenuItemSelectAll";
            this.toolStripMenuItemtoolStripMenuItemSelectAll.Size = new System.Drawing.Size(176, 24);
            this.toolStripMenuItemtoolStripMenuItemSelectAll.Text = "Copy All Errors";
            this.toolStripMenuItemtoolStripMenuItemSelectAll.Click += new System.EventHandler(this.toolStripMenuItemtoolStripMenuItemSelectAll_Click);
            // 
            // AutorollStatusPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelWithBorderStatus);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AutorollStatusPanel";
            this.Size = new System.Drawing.Size(609, 150);
            this.panelWithBorderStatus.ResumeLayout(false);
            this.panelWithBorderStatus.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
