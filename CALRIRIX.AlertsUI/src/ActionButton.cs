/*
 * A 24×24 button that flips between grey and orange backgrounds on each click and draws a centred
 * icon over them: full colour when toggled on, a greyscale copy when off. The greyscale copy is
 * built whenever Image is set, using a colour matrix prepared once in the constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using CALRIRIX.AlertsUI.Properties;

namespace CALRIRIX.AlertsUI
{
	internal class ActionButton : CommonControls.GraphicsButton
	{
		#region Fields (4) 

		private Bitmap _image = null;
		private Bitmap _greyImage = null;
		private readonly ImageAttributes _greyImageAttr;
		private bool _toggle;

		#endregion Fields 

		#region Constructors (1) 

		public ActionButton()
		{
			Size = new Size(24, 24);
			Depressed = Resources.Grey_Pressed;
			Highlit = Resources.Grey_Lit;
			Normal = Resources.Grey_Normal;

			// Each output channel gets 0.3·R + 0.59·G + 0.11·B, so pure red becomes grey 0.3 in
			// all three channels.
			var matrix = new ColorMatrix(new[]
				{
					new[] { 0.3f, 0.3f, 0.3f, 0, 0},
					new[] {0.59f, 0.59f, 0.59f, 0, 0},
					new[] {0.11f, 0.11f, 0.11f, 0, 0},
					new float[] {0, 0, 0, 1, 0, 0},
					new float[] {0, 0, 0, 0, 1, 0},
					new float[] {0, 0, 0, 0, 0, 1}
				});

			_greyImageAttr = new ImageAttributes();
			_greyImageAttr.SetColorMatrix(matrix);

		}

		#endregion Constructors 

		#region Info Slots (2) 

		public Bitmap Image
		{
			get { return _image; }
			set
			{
				_image = value;

				if(_image == null)
					return;

				// The previous grey copy is disposed before it is replaced, so repeated sets do
				// not pile up bitmaps.
				if(_greyImage != null)
					_greyImage.Dispose();

				_greyImage = new Bitmap(_image.Width, _image.Height);
				using (Graphics g = Graphics.FromImage(_greyImage))
					g.DrawImage(_image,
												new Rectangle(0, 0, _image.Width, _image.Height),
												0, 0, _image.Width, _image.Height,
												GraphicsUnit.Pixel,
												_greyImageAttr);
			}
		}

		public bool Toggle
		{
			get { return _toggle; }
			set
			{
				_toggle = value;
				// All three state bitmaps are swapped together; Invalidate forces a repaint with
				// the new set.
				Depressed = !_toggle ? Resources.Grey_Pressed : Resources.Orange_Pressed;
				Highlit = !_toggle ? Resources.Grey_Lit : Resources.Orange_Lit;
				Normal = !_toggle ? Resources.Grey_Normal : Resources.Orange_Normal;
				Invalidate();
			}
		}

		#endregion Info Slots 

		#region Methods (2) 

		// Protected Methods (2) 

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);

			// Flipping after base.OnClick means Click handlers still see the state from before the
			// flip.
			Toggle = !_toggle;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Off draws the greyscale copy; on draws the original.
			Image image = _toggle ? _image : _greyImage;
			if(image != null)
				e.Graphics.DrawImage(image,
				                     new RectangleF(new PointF((Width - image.Width)/2f, (Height - image.Height)/2f),
				                                    new SizeF(image.Width, image.Height)));
		}

		#endregion Methods 
	}
}
