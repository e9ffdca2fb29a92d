using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.MainUI
{
	public class ScrollablePictureBox : PictureBox
	{
		private VScrollBar vScrollBar1;
		private HScrollBar hScrollBar1;
		private IContainer components = null;

		public ScrollablePictureBox()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.vScrollBar1 = new VScrollBar();
			this.hScrollBar1 = new HScrollBar();
			this.SuspendLayout();

			// add it
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.vScrollBar1,
																		  this.hScrollBar1});

			// vScrollBar1
			this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
			this.vScrollBar1.Location = new System.Drawing.Point(422, 0);
			this.vScrollBar1.Size = new System.Drawing.Size(16, 331);
			this.vScrollBar1.Visible = false;
			this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.HandleScroll);

			// hScrollBar1
			this.hScrollBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.hScrollBar1.Location = new System.Drawing.Point(0, 331);
			this.hScrollBar1.Size = new System.Drawing.Size(438, 16);
			this.hScrollBar1.Visible = false;
			this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.HandleScroll);

			// ScrollablePictureBox
			this.Resize += new System.EventHandler(this.Control_Resize);
			this.ResumeLayout(false);
		}

		private void Control_Resize(object sender, EventArgs e)
		{
			// for some reasons the refresh must come last.
			// otherwise the scrollbar may not be fully displayed.
			if (this.Image != null)
			{
				// DisplayScrollBars must run first, because SetScrollBarValues reads each bar's
				// Visible to widen the other bar's range.
				DisplayScrollBars();
				SetScrollBarValues();
				this.Refresh();
			}
		}

		public void DisplayScrollBars()
		{
			// Image must be non-null here; Control_Resize checks this and other callers must too.
			// Each bar shows once the image is larger than the control in its direction.
			if (this.Width >= this.Image.Width)
			{
				this.hScrollBar1.Visible = false;
			}
			else
			{
				this.hScrollBar1.Visible = true;
			}

			if (this.Height >= this.Image.Height)
			{
				this.vScrollBar1.Visible = false;
			}
			else
			{
				vScrollBar1.Visible = true;
			}
		}

		private void HandleScroll(object sender, ScrollEventArgs se)
		{
			using (Graphics g = CreateGraphics())
			{
				// Copies the image region that starts at the scroll offsets onto the area the
				// scrollbars leave uncovered.
				g.DrawImage(this.Image, new Rectangle(0, 0, this.Right - vScrollBar1.Width, this.Bottom - hScrollBar1.Height),
					new Rectangle(hScrollBar1.Value, vScrollBar1.Value, this.Right - vScrollBar1.Width,
					this.Bottom - hScrollBar1.Height), GraphicsUnit.Pixel);
			}
			this.Update();
		}

		public void SetScrollBarValues()
		{
			vScrollBar1.Minimum = 0;
			hScrollBar1.Minimum = 0;

			//Get the width of the image as well as the scroll bars
			if ((this.Image.Size.Width) - this.ClientSize.Width > 0)
			{
				hScrollBar1.Maximum = this.Image.Size.Width - this.ClientSize.Width;
			}

			if (vScrollBar1.Visible == true)
			{
				// A visible vertical bar hides part of the width, so its width is added to the
				// horizontal range.
				hScrollBar1.Maximum += vScrollBar1.Width;
			}

			// Example: a range of 200 gives LargeChange 20 and SmallChange 10, and Maximum then
			// becomes 220.
			hScrollBar1.LargeChange = hScrollBar1.Maximum / 10;
			hScrollBar1.SmallChange = hScrollBar1.Maximum / 20;
			//Adjust the maximum so the scrollbar can reach the end
			hScrollBar1.Maximum += hScrollBar1.LargeChange;

			//Get the Height of the image as well as the scroll bars
			if ((this.Image.Size.Height) - this.ClientSize.Height > 0)
			{
				vScrollBar1.Maximum = this.Image.Size.Height - (this.ClientSize.Height);
			}

			if (hScrollBar1.Visible == true)
			{
				vScrollBar1.Maximum += hScrollBar1.Height;
			}

			vScrollBar1.LargeChange = vScrollBar1.Maximum / 10;
			vScrollBar1.SmallChange = vScrollBar1.Maximum / 20;
			//Adjust the maximum so the scrollbar can reach the end
			vScrollBar1.Maximum += vScrollBar1.LargeChange;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

			}

			base.Dispose(disposing);
		}
	}
}
