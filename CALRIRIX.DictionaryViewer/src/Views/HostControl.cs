/*
 * Builds the dictionary window from one DictionaryMenu shared by both controllers, views and this
 * control, then docks the views on two tabs and restores the saved layout. RestoreLayout reads
 * StockControlSettings into _settings and pushes values into the controllers' models, the menu and
 * the tab selection; OnLoad then applies the saved window geometry. SaveLayout reads the same
 * places back and stores them, so the two must stay in step.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.Business.Dictionary;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;

namespace CALRIRIX.DictionaryViewer.Views
{
    /// <summary>
    /// The dictionary window's content: the Browse and Search views on two tabs, their controllers
    /// sharing one context menu, and the layout saved and restored through StockControlSettings.
    /// </summary>
    public class HostControl : UserControl
    {
        private const string BrowseTabName = "Browse";
        private const string SearchTabName = "Search";

        private readonly DictionaryMenu _menu;
        private readonly BrowseController _browseController;
        private readonly SearchController _searchController;
        private readonly CALRIRIX.CommonControls.TabControl _tabs;
        private readonly BrowseView _browseView;
        private readonly SearchView _searchView;
        private StockControlSettings _settings;

        public HostControl()
        {
            _menu = new DictionaryMenu();
            _menu.Initialize();
            ContextMenuStrip = _menu;
            // The menu is created and initialized first because both controllers are handed it.
            _browseController = new BrowseController(_menu);
            _searchController = new SearchController(_menu);

            _browseView = new BrowseView { Name = "browseView", ContextMenuStrip = _menu };
            _browseView.SetController(_browseController);
            _searchView = new SearchView { Name = "searchView", ContextMenuStrip = _menu };
            _searchView.SetController(_searchController);

            _tabs = new CALRIRIX.CommonControls.TabControl
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Black,
                ForeColor = Color.White,
                BorderColor = Color.Gray,
                Name = "hostTabs"
            };
            Controls.Add(_tabs);
            _tabs.Tabs.Add(BrowseTabName, _browseView, true, -1);
            _tabs.Tabs.Add(SearchTabName, _searchView, false, -1);
            // Runs after the tabs are added, since it selects a tab by its saved name; it also
            // sets _settings, which OnLoad reads.
            RestoreLayout();
        }

        /// <summary>The window's saved place and size.</summary>
        protected override void OnLoad(EventArgs e)
        {
            var form = FindForm();
            // An empty saved size means no geometry was stored, so the form keeps its default
            // start.
            if (_settings.HasLoaded && form != null && !_settings.WindowSize.IsEmpty)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Location = _settings.WindowLocation;
                form.Size = _settings.WindowSize;
                form.WindowState = _settings.WindowState;
            }
            base.OnLoad(e);
        }

        /// <summary>Restores the saved layout before the views load (they load before this control).</summary>
        private void RestoreLayout()
        {
            _settings = StockControlSettings.Load() ?? StockControlSettings.CreateDefault();
            if (!_settings.HasLoaded) return;
            if (!string.IsNullOrEmpty(_settings.SelectedTabName))
            {
                // SelectedTabName carries the browse model's selected exchange, not a tab name.
                _browseController.Model.SelectedExchange = _settings.SelectedTabName;
            }
            foreach (var filter in ParseFilters(_settings.SelectedFilters))
            {
                _searchController.Model.SelectedFilters[filter.Item1] = filter.Item2;
            }
            _menu.FontSize = _settings.FontSize;
            // A null saved name becomes empty; when the lookup finds no tab it gives null and the
            // current tab stays selected.
            var tab = _tabs.Tabs[_settings.SelectedOuterTabName ?? string.Empty];
            if (tab != null)
            {
                tab.Select();
            }
        }

        public void SaveLayout()
        {
            // Defaults are used if no settings were loaded.
            var settings = _settings ?? StockControlSettings.CreateDefault();
            settings.SelectedTabName = _browseController.Model.SelectedExchange;
            var selected = _tabs.Tabs[_tabs.SelectedTabIndex];
            settings.SelectedOuterTabName = selected != null ? selected.Name : BrowseTabName;
            // For example, filters {A: true, B: false} become "A:True:B:False:", which
            // ParseFilters reads back.
            settings.SelectedFilters = string.Concat(_searchController.Model.SelectedFilters.Select(f => f.Key + ":" + f.Value + ":"));
            settings.FontSize = _menu.FontSize;
            var form = FindForm();
            if (form != null)
            {
                settings.WindowState = form.WindowState;
                // When maximized or minimized, RestoreBounds holds the normal-state bounds, so the
                // window reopens at a usable place and size.
                settings.WindowLocation = form.WindowState == FormWindowState.Normal ? form.Location : form.RestoreBounds.Location;
                settings.WindowSize = form.WindowState == FormWindowState.Normal ? form.Size : form.RestoreBounds.Size;
            }
            // The account's config folder is created when missing, so the file can be written.
            var unused = RemoteConfigService.Instance.LocalDirectory;
            StockControlSettings.Save(settings);
        }

        /// <summary>"key:True:key:False:" as SearchFilterControl.GetActiveFilters writes it.</summary>
        private static System.Collections.Generic.IEnumerable<Tuple<string, bool>> ParseFilters(string filters)
        {
            // For "A:True:B:x:C" the parts are A, True, B, x, C: (A, True) is yielded, (B, x) is
            // skipped as x is not a bool, and the unpaired C is dropped.
            var parts = (filters ?? string.Empty).Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i + 1 < parts.Length; i += 2)
            {
                bool value;
                if (bool.TryParse(parts[i + 1], out value))
                {
                    yield return Tuple.Create(parts[i], value);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only on explicit disposal: both controllers are unloaded, then the menu they
                // share is disposed.
                _browseController.Unload();
                _searchController.Unload();
                _menu.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
