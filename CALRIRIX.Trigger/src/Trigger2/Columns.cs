/*
 * Two column types that size themselves from the font mode. Setting FontMode stores the mode in
 * the inherited _fontMode field, then sets Width from a fixed per-mode table, so Width grows as
 * the font grows.
 */
using CALRIRIX.CommonControls;

namespace CALRIRIX.Trigger.Trigger2
{
	class NameColumn : Column
	{
		public override FontDetails.EFontModes FontMode
		{
			get
			{
				return this._fontMode;
			}
			set
			{
				// The switch reads the stored field, so the store must come first.
				this._fontMode = value;

				switch(this._fontMode)
				{
					case FontDetails.EFontModes.Normal:
						this.Width = 160;
						break;
					
					case FontDetails.EFontModes.Medium:
						this.Width = 180;
						break;

					case FontDetails.EFontModes.Large:
						this.Width = 200;
						break;
			
					case FontDetails.EFontModes.Largest:
						this.Width = 240;
						break;

					// Any unlisted mode gets the Normal width of 160.
					default:
						this.Width = 160;
						break;
				}
			}
		}
	}

	class PriceColumn : Column
	{
		public override FontDetails.EFontModes FontMode
		{
			get
			{
				return this._fontMode;
			}
			set
			{
				this._fontMode = value;

				switch(this._fontMode)
				{
					case FontDetails.EFontModes.Normal:
						this.Width = 65;
						break;

					case FontDetails.EFontModes.Medium:
						this.Width = 95;
						break;

					case FontDetails.EFontModes.Large:
						this.Width = 105;
						break;

					case FontDetails.EFontModes.Largest:
						this.Width = 120;
						break;

					// An unlisted mode gets 50, narrower than Normal's 65.
					default:
						this.Width = 50;
						break;
				}		
			}
		}
	}
}
