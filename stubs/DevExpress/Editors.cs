// Stand-in for the DevExpress editors (XtraEditors.Repository, XtraEditors.ViewInfo): the in-cell
// editors a grid cell can be given, written from the callers in part 011. Cells are never edited;
// an editor only decides what a cell paints besides its text (a button edit's context image).
using System.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem
    {
        public string Name { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class RepositoryItemTextEdit : RepositoryItem { }

    /// <summary>Paints ContextImage at the left of the cell, before the text.</summary>
    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public Image ContextImage { get; set; }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo
    {
        internal BaseEditViewInfo(RepositoryItem item, Rectangle bounds) { Item = item; Bounds = bounds; }
        public RepositoryItem Item { get; }
        /// <summary>The cell's bounds in grid coordinates.</summary>
        public Rectangle Bounds { get; }
    }

    public class ButtonEditViewInfo : BaseEditViewInfo
    {
        internal ButtonEditViewInfo(RepositoryItemButtonEdit item, Rectangle bounds) : base(item, bounds)
        {
            var image = item.ContextImage;
            if (image != null) ContextImageBounds = new Rectangle(2, (bounds.Height - image.Height) / 2, image.Width, image.Height);
        }

        /// <summary>Where the context image is painted, relative to the cell's top-left corner.</summary>
        public Rectangle ContextImageBounds { get; }
    }
}
