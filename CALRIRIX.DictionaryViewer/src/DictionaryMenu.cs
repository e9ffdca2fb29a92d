/*
 * Builds a right-click menu that appends Copy, Select All and a Font Size submenu after the
 * CALRIRIX items, and turns clicks on them into the class's own Copy, SelectAll and
 * FontSizeChanged events. The constructor only creates the items. Initialize must run before the
 * menu is shown, because it places the items in Items and attaches the click handlers. The current
 * size lives in _fontSize, which both the FontSize setter and the submenu handler update; each
 * raises FontSizeChanged only when the value actually changes. Dispose detaches the handlers and
 * disposes the items before calling the base class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALRIRIX.CommonControls;
using CALRIRIX.Business.Dictionary.Interfaces;
using CALRIRIX.GeneralFunctionLibrary.Logger;

namespace CALRIRIX.DictionaryViewer
{
    public class DictionaryMenu : L2ContextMenu, IDictionaryMenu, IDisposable
    {
        private readonly ToolStripMenuItem _menuCopy;
        private readonly ToolStripMenuItem _menuFontSize;
        private readonly ToolStripMenuItem _menuFontSizeLarge;
        private readonly ToolStripMenuItem _menuFontSizeLargest;
        private readonly ToolStripMenuItem _menuFontSizeMedium;
        private readonly ToolStripMenuItem _menuFontSizeNormal;
        private readonly ToolStripMenuItem _menuSelectAll;
        private readonly ToolStripSeparator _menuSeparator1;
        private readonly ToolStripSeparator _menuSeparator2;
        private static readonly ILogger Logger = new Logger(typeof(DictionaryMenu));

        public event EventHandler FontSizeChanged;
        public event EventHandler SelectAll;
        public event EventHandler Copy;

        /// <summary>
        /// Starts at 8.25, the same value as the Normal item's Tag, so picking Normal before any
        /// other size raises no event.
        /// </summary>
        private float _fontSize = 8.25f;

        public DictionaryMenu()
        {
            _menuCopy = new ToolStripMenuItem("Copy");
            _menuSelectAll = new ToolStripMenuItem("Select All");
            _menuSeparator1 = new ToolStripSeparator();
            _menuSeparator2 = new ToolStripSeparator();
            _menuFontSize = new ToolStripMenuItem("Font Size");
            _menuFontSizeLargest = new ToolStripMenuItem("Largest");
            // Each size item carries its point size as a string Tag, which OnDropDownItemClicked
            // parses. To add a size, give a new item a Tag and include it in the AddRange below.
            _menuFontSizeLargest.Tag = "16";
            _menuFontSizeLarge = new ToolStripMenuItem("Large");
            _menuFontSizeLarge.Tag = "12";
            _menuFontSizeMedium = new ToolStripMenuItem("Medium");
            _menuFontSizeMedium.Tag = "10";
            _menuFontSizeNormal = new ToolStripMenuItem("Normal");
            _menuFontSizeNormal.Tag = "8.25";
            _menuFontSize.DropDownItems.AddRange(new ToolStripItem[]
            {
                _menuFontSizeLargest, _menuFontSizeLarge, _menuFontSizeMedium, _menuFontSizeNormal
            });
        }

        public ToolStripMenuItem MenuFontSize
        {
            get { return _menuFontSize; }
        }

        public ToolStripMenuItem MenuCopy
        {
            get { return _menuCopy; }
        }

        public ToolStripMenuItem MenuSelectAll
        {
            get { return _menuSelectAll; }
        }

        public float FontSize
        {
            get { return _fontSize; }
            set
            {
                // The float difference widens to double and is compared with Double.Epsilon, so
                // any nonzero change counts. For example, 8.25 to 10 differs by 1.75 and fires
                // FontSizeChanged, while setting 8.25 again differs by 0 and fires nothing.
                if (Math.Abs(_fontSize - value) > Double.Epsilon)
                {
                    _fontSize = value;
                    // Copying the delegate to a local first means a handler removed between the
                    // null check and the call cannot cause a null invocation.
                    EventHandler handler = FontSizeChanged;
                    if (handler != null) handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Call this once before the menu is shown; a second call would add the items again and
        /// attach each handler a second time.
        /// </summary>
        public void Initialize()
        {
            SuspendLayout();
            // The CALRIRIX items come first, so the items added here always follow them.
            AddL2Items();
            Items.AddRange(new ToolStripItem[]
            {
                _menuSeparator1, _menuCopy, _menuSelectAll, _menuSeparator2, _menuFontSize
            });

            // The size items sit in the submenu, not in Items, so the loop below would not reach
            // them and they need their own pass.
            foreach (ToolStripMenuItem item in _menuFontSize.DropDownItems)
            {
                item.ImageScaling = ToolStripItemImageScaling.None;
            }

            foreach (ToolStripItem itm in Items)
            {
                // Separators are skipped; only menu items have their image scaling switched off.
                if (itm is ToolStripMenuItem)
                {
                    itm.ImageScaling = ToolStripItemImageScaling.None;
                }
            }

            MenuFontSize.DropDownItemClicked += OnDropDownItemClicked;
            MenuCopy.Click += OnMenuCopyClick;
            MenuSelectAll.Click += OnMenuSelectAllClick;
            ResumeLayout();
        }

        private void OnMenuSelectAllClick(object sender, EventArgs e)
        {
            EventHandler handler = SelectAll;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private void OnMenuCopyClick(object sender, EventArgs e)
        {
            EventHandler handler = Copy;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private void OnDropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                // Parsing with the invariant culture reads "8.25" with a dot as the decimal
                // separator whatever the user's locale. A missing or unparsable Tag throws, lands
                // in the catch, and leaves the size unchanged.
                var value = float.Parse(e.ClickedItem.Tag.ToString(),
                                         System.Globalization.CultureInfo.InvariantCulture);

                // Uses the same change test as the FontSize setter, applied to the field directly.
                if (Math.Abs(_fontSize - value) > Double.Epsilon)
                {
                    _fontSize = value;
                    if (FontSizeChanged != null)
                        FontSizeChanged(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("OnDropDownItemClicked", ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Each handler is removed before its item is disposed, and the base class disposes the
            // menu itself last.
            if (MenuFontSize != null)
            {
                MenuFontSize.DropDownItemClicked -= OnDropDownItemClicked;
                MenuFontSize.Dispose();
            }

            if (MenuCopy != null)
            {
                MenuCopy.Click -= OnMenuCopyClick;
                MenuCopy.Dispose();
            }

            if (MenuSelectAll != null)
            {
                MenuSelectAll.Click -= OnMenuSelectAllClick;
                MenuSelectAll.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Exposes the inherited Opening event through IDictionaryMenu, so callers holding only the
        /// interface can cancel the menu before it opens.
        /// </summary>
        event System.ComponentModel.CancelEventHandler IDictionaryMenu.Opening
        {
            add { Opening += value; }
            remove { Opening -= value; }
        }
    }
}
