/*
 * Keeps a launcher toolbar button's icon and caption in step with its settings. The constructor
 * and both property setters call Apply. Apply rescales the image to the chosen set's square size
 * and picks whether the caption is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.MainUI
{
    /// <summary>A launcher toolbar button for a component, drawn with the chosen icon set.</summary>
    public class L2ToolStripButton : ToolStripButton
    {
        public enum IconSets
        {
            Large = 0,
            Small = 1
        }

        private IconSets m_IconSet = IconSets.Large;
        private bool m_ShowText;

        public L2ToolStripButton(string componentName, string caption, Image image)
            : base(caption, image)
        {
            ComponentName = componentName;
            Name = componentName;
            ToolTipText = caption;
            ImageScaling = ToolStripItemImageScaling.None;
            TextImageRelation = TextImageRelation.ImageAboveText;
            // Runs after the base constructor has set the image, so the starting icon is already
            // scaled to the Large set.
            Apply();
        }

        public string ComponentName { get; private set; }

        public IconSets IconSet
        {
            get { return m_IconSet; }
            set { m_IconSet = value; Apply(); }
        }

        public bool ShowText
        {
            get { return m_ShowText; }
            set { m_ShowText = value; Apply(); }
        }

        /// <summary>Side of the icons in pixels for each set.</summary>
        public static int IconSize(IconSets iconSet)
        {
            // Any value other than Large, even a cast number outside the enum, gives 16.
            return iconSet == IconSets.Large ? 32 : 16;
        }

        private void Apply()
        {
            int size = IconSize(m_IconSet);
            // Only the width is compared. Each rescale starts from the current image, so switching
            // to Small and back to Large enlarges the 16 px copy.
            if (Image != null && Image.Width != size)
                Image = new Bitmap(Image, size, size);
            // Without an icon to show, the caption is the button.
            DisplayStyle = m_ShowText || Image == null ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
        }
    }
}
