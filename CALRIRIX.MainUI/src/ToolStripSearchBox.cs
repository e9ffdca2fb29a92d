/*
 * Turns a toolstrip text box into a search box with a grey bold hint label, holding the translated
 * "Toolbar_Search" word, laid over the input. Entering or focusing the box hides the hint, and
 * leaving it or losing focus shows the hint again only while the box is empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Translator;

namespace CALRIRIX.MainUI
{
	public class ToolStripSearchBox: ToolStripTextBox
	{
		private Label _searchText = new Label();
		private IContainer components = null;

		public ToolStripSearchBox()
		{
			InitializeComponent();
			_searchText.Parent = TextBox;
			// The word is looked up once here, so the hint keeps this text for the life of the
			// control.
			_searchText.Text = Translator.Instance.GetWord("Toolbar_Search");
			_searchText.Font = new System.Drawing.Font("Tahoma", (float)8.25, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			_searchText.TextAlign = ContentAlignment.TopLeft;
			_searchText.ForeColor = System.Drawing.Color.LightGray;
			_searchText.BackColor = System.Drawing.Color.Transparent;

			// Bounds the entire textbox to cover
			_searchText.Bounds = TextBox.Bounds;
			_searchText.Left -= 2;
			_searchText.Top += 2;
			_searchText.Enabled = false;
			_searchText.BringToFront();

			TextBox.Leave += (new System.EventHandler(this.TextBox_Leave));
			TextBox.Enter += (new System.EventHandler(this.TextBox_Enter));

			this.LostFocus += new EventHandler(ToolStripSearchBox_LostFocus);
			this.GotFocus += new EventHandler(ToolStripSearchBox_GotFocus);
		}

		/// <summary>
		/// Both this handler and TextBox_Enter hide the hint, so whichever fires clears it.
		/// </summary>
		void ToolStripSearchBox_GotFocus(object sender, EventArgs e)
		{
			_searchText.Visible = false;
		}

		void TextBox_Enter(object sender, EventArgs e)
		{
			_searchText.Visible = false;
		}

		private void ToolStripSearchBox_LostFocus(object sender, EventArgs e)
		{
			MakeVisible();
		}

		private void TextBox_Leave(object sender, EventArgs e)
		{
			MakeVisible();
		}

		private void MakeVisible()
		{
			// A null or empty text shows the hint; any typed text keeps it hidden.
			_searchText.Visible = string.IsNullOrEmpty(TextBox.Text);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
