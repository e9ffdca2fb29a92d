using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.EditPosition.Controls
{
	/// <summary>
	/// A list whose items (IconListBoxItem) are drawn with an image of the ImageList before their text;
	/// with ToolTips on, the item under the mouse is shown as a tool tip.
	/// </summary>
	public class IconListBox : ListBox
	{
		private readonly ToolTip _toolTip = new ToolTip();
		private int _toolTipIndex = -1;

		public IconListBox()
		{
			DrawMode = DrawMode.OwnerDrawFixed;
		}

		public ImageList ImageList { get; set; }

		public bool ToolTips { get; set; }

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0 || e.Index >= Items.Count) return;
			var item = Items[e.Index] as IconListBoxItem;
			int x = e.Bounds.Left;
			if (item != null && ImageList != null && item.ImageIndex >= 0 && item.ImageIndex < ImageList.Images.Count)
			{
				ImageList.Draw(e.Graphics, x, e.Bounds.Top, item.ImageIndex);
				x += ImageList.ImageSize.Width + 2;
			}
			TextRenderer.DrawText(e.Graphics, Items[e.Index].ToString(), e.Font, new Rectangle(x, e.Bounds.Top, e.Bounds.Right - x, e.Bounds.Height), e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			e.DrawFocusRectangle();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int index = ToolTips ? IndexFromPoint(e.Location) : -1;
			if (index == _toolTipIndex) return;
			_toolTipIndex = index;
			_toolTip.SetToolTip(this, index >= 0 ? Items[index].ToString() : null);
		}
	}

	public class IconListBoxItem
	{
		public IconListBoxItem(string text, int imageIndex, string tag = null)
		{
			Text = text;
			ImageIndex = imageIndex;
			Tag = tag;
		}

		public string Text { get; }
		public int ImageIndex { get; }
		/// <summary>What the item stands for (a deal id); the text when none is given.</summary>
		public string Tag { get; }

		public override string ToString()
		{
			return Text;
		}
	}
}
