/*
 * A WinForms user control for a dictionary search screen. The left column holds a search entry
 * box, a filter list and two section headers, and the right side is a scrolling panel of results.
 * SetController hooks the view to the controller's model. Each model update retitles the sections,
 * swaps the context menu, passes the selected filters to the results control and renders the
 * results. Filter changes go back through the controller, the font size follows the menu, and
 * Dispose unhooks every handler.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Business.Dictionary.Interfaces;
using CALRIRIX.Business.Dictionary.Interfaces.Controllers;
using CALRIRIX.Business.Dictionary.Interfaces.Views;
using CALRIRIX.Business.InstrumentProviderService;
using CALRIRIX.CommonControls;
using CALRIRIX.Business.Dictionary.DataModel;

namespace CALRIRIX.DictionaryViewer.Views
{
    public sealed class SearchView : UserControl, ISearchView
    {
        /// <summary>
        /// Set by LocalDispose so that model updates arriving during or after teardown, including
        /// ones already queued through BeginInvoke, are ignored.
        /// </summary>
        private bool _disposing;

        private IDictionaryMenu _menu;
        private ISearchController _controller;

        private PanelWithBorder panelWithBorder1;
        private SectionControl sectionControl1;
        private SectionControl sectionControl2;
        private SearchFilterControl searchFilterControl1;
        private SearchEntryControl searchEntryControl1;
        private PanelWithBorder panelWithBorder2;
        private SearchResultsControl searchResultsControl1;
        private PanelWithBorder panelWithBorder3;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public SearchView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before Load fires, because OnLoad uses _controller without a null check.
        /// The update event is subscribed only if Model is already set at this point.
        /// </summary>
        public void SetController(ISearchController controller)
        {
            _controller = controller;

            if (_controller.Model != null)
            {
                _controller.Model.ModelUpdatedEvent += OnModelUpdatedEvent;
            }
        }

        public IDictionaryMenu Menu
        {
            get { return _menu; }
            set
            {
                // Assigning the same menu again does nothing, so the font is not reapplied. The
                // old menu's handler is removed first so a replaced menu stops driving the font
                // size.
                if (_menu != value)
                {
                    if (_menu != null)
                    {
                        _menu.FontSizeChanged -= OnMenuOnFontSizeChanged;
                    }

                    _menu = value;
                    _menu.FontSizeChanged += OnMenuOnFontSizeChanged;
                    SetFontSize(_menu.FontSize);
                }
            }
        }

        private void OnModelUpdatedEvent(object sender, SearchModelEventArgs e)
        {
            if (_disposing)
                return;

            // When the update arrives off the UI thread, the handler posts itself back through
            // BeginInvoke and returns. The second pass then runs on the UI thread and checks
            // _disposing again.
            if (InvokeRequired)
            {
                MethodInvoker invoker = () =>
                {
                    OnModelUpdatedEvent(sender, e);
                };

                BeginInvoke(invoker);
                return;
            }

            SearchModel searchModel = e.Model;
            if (searchModel == null)
                return;

            sectionControl1.Title = searchModel.SearchBoxTitle;

            sectionControl2.Title = searchModel.SearchOptionsTitle;

            // Uses the Menu setter rather than the field so the font subscription moves to the new
            // menu and its font size is applied.
            this.Menu = searchModel.ContextMenu;

            // Filters are pushed before rendering so the results below are drawn against the
            // current selection.
            foreach (var pair in searchModel.SelectedFilters)
            {
                searchResultsControl1.OnSearchFilterChanged(pair.Key, pair.Value);
            }

            DisplaySearchResults(searchModel.SearchResults);
        }

        /// <summary>
        /// Attached to searchFilterControl1.SearchFilterChanged in InitializeComponent and detached
        /// in LocalDispose.
        /// </summary>
        private void OnSearchFilterChanged(string value, bool selected)
        {
            _controller.UpdateActiveFilters(value, selected);
        }

        private void DisplaySearchResults(System.Collections.Generic.List<CALRIRIX.Business.Instruments.SymbolSearchResultElement> res)
        {
            searchResultsControl1.RenderNow(res);
        }

        private void OnLoad(object sender, System.EventArgs e)
        {
            _controller.OnViewLoad();
        }

        private void OnMenuOnFontSizeChanged(object sender, System.EventArgs e)
        {
            SetFontSize(Menu.FontSize);
        }

        private void SetFontSize(float fontSize)
        {
            // For example, a menu FontSize of 10 gives Arial at 10 points, which is shared by both
            // headers and the results layout.
            Font = new Font("Arial", fontSize);
            sectionControl1.Font = Font;
            sectionControl2.Font = Font;
            searchResultsControl1.RenderFlowLayoutSections(Font);
        }

        /// <summary>
        /// Clicking empty space in the results panel moves keyboard focus to the results control.
        /// </summary>
        private void OnPanelWithBorder2Click(object sender, System.EventArgs e)
        {
            searchResultsControl1.Focus();
        }

        private void LocalDispose()
        {
            _disposing = true;

            if (Menu != null)
            {
                Menu.FontSizeChanged -= OnMenuOnFontSizeChanged;
            }

            if (_controller != null && _controller.Model != null)
            {
                _controller.Model.ModelUpdatedEvent -= OnModelUpdatedEvent;
            }

            if (searchFilterControl1 != null)
            {
                searchFilterControl1.SearchFilterChanged -= OnSearchFilterChanged;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Runs before the child controls are disposed, so no event can reach a half-disposed
            // view.
            LocalDispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);


            // Runs on every Dispose call, whatever the value of disposing.
            SearchService.Instance.RemoveSearchClient("Dictionary");
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelWithBorder1 = new CALRIRIX.CommonControls.PanelWithBorder();
            this.searchEntryControl1 = new CALRIRIX.DictionaryViewer.Views.SearchEntryControl();
            this.searchFilterControl1 = new CALRIRIX.DictionaryViewer.Views.SearchFilterControl();
            this.sectionControl2 = new CALRIRIX.CommonControls.SectionControl();
            this.sectionControl1 = new CALRIRIX.CommonControls.SectionControl();
            this.panelWithBorder2 = new CALRIRIX.CommonControls.PanelWithBorder();
            this.searchResultsControl1 = new CALRIRIX.DictionaryViewer.Views.SearchResultsControl();
            this.panelWithBorder3 = new CALRIRIX.CommonControls.PanelWithBorder();
            this.panelWithBorder1.SuspendLayout();
            this.panelWithBorder2.SuspendLayout();
            this.panelWithBorder3.SuspendLayout();
            this.SuspendLayout();
            // 
            // searchEntryControl1
            // 
            this.searchEntryControl1.BackColor = System.Drawing.Color.Black;
            this.searchEntryControl1.Location = new System.Drawing.Point(3, 23);
            this.searchEntryControl1.Name = "searchEntryControl1";
            this.searchEntryControl1.Size = new System.Drawing.Size(265, 52);
            this.searchEntryControl1.TabIndex = 0;
            // 
            // panelWithBorder1
            // 
            this.panelWithBorder1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panelWithBorder1.BackColor = System.Drawing.Color.Black;
            this.panelWithBorder1.BorderColor = System.Drawing.Color.Gray;
            this.panelWithBorder1.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Right;
            this.panelWithBorder1.BorderThickness = ((uint)(1u));
            this.panelWithBorder1.Controls.Add(this.searchEntryControl1);
            this.panelWithBorder1.Controls.Add(this.searchFilterControl1);
            this.panelWithBorder1.Controls.Add(this.sectionControl2);
            this.panelWithBorder1.Controls.Add(this.sectionControl1);
            this.panelWithBorder1.GradientBackground = false;
            this.panelWithBorder1.Location = new System.Drawing.Point(1, 0);
            this.panelWithBorder1.Margin = new System.Windows.Forms.Padding(0);
            this.panelWithBorder1.Name = "panelWithBorder1";
            this.panelWithBorder1.Size = new System.Drawing.Size(270, 437);
            this.panelWithBorder1.TabIndex = 1;
            // 
            // searchFilterControl1
            // 
            this.searchFilterControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.searchFilterControl1.AutoScroll = true;
            this.searchFilterControl1.BackColor = System.Drawing.Color.Black;
            this.searchFilterControl1.ForeColor = System.Drawing.Color.White;
            this.searchFilterControl1.Location = new System.Drawing.Point(1, 101);
            this.searchFilterControl1.Name = "searchFilterControl1";
            this.searchFilterControl1.Size = new System.Drawing.Size(264, 333);
            this.searchFilterControl1.SearchFilterChanged += new CALRIRIX.DictionaryViewer.Views.SearchFilterControl.SearchFilterChangedDel(this.OnSearchFilterChanged);
            this.searchFilterControl1.TabIndex = 2;
            // 
            // sectionControl2
            // 
            this.sectionControl2.BackColor = System.Drawing.Color.Black;
            this.sectionControl2.BorderColor = System.Drawing.Color.Gray;
            this.sectionControl2.BordersToPaint = CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Right | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom;
            this.sectionControl2.BorderThickness = ((uint)(1u));
            this.sectionControl2.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.sectionControl2.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.sectionControl2.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.sectionControl2.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.sectionControl2.ExpansionAllowed = true;
            this.sectionControl2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sectionControl2.ForeColor = System.Drawing.Color.White;
            this.sectionControl2.HighlightEnabled = true;
            this.sectionControl2.Location = new System.Drawing.Point(0, 78);
            this.sectionControl2.Margin = new System.Windows.Forms.Padding(0);
            this.sectionControl2.Name = "sectionControl2";
            this.sectionControl2.ResetButtonVisible = false;
            this.sectionControl2.ShowArrow = false;
            this.sectionControl2.Size = new System.Drawing.Size(270, 20);
            this.sectionControl2.SpecificBordersToPaint = CALRIRIX.CommonControls.BaseControl.EBordersSpecific.TopMiddle | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.BottomMiddle | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left;
            this.sectionControl2.TabIndex = 3;
            this.sectionControl2.Title = "Search Options";
            this.sectionControl2.TitleCenter = "";
            this.sectionControl2.TitleCenterColor = System.Drawing.Color.White;
            this.sectionControl2.TitleColour = System.Drawing.Color.White;
            this.sectionControl2.TitleFont = new System.Drawing.Font("Arial", 8.75F, System.Drawing.FontStyle.Bold);
            this.sectionControl2.TitleImage = null;
            this.sectionControl2.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.None;
            // 
            // sectionControl1
            // 
            this.sectionControl1.BackColor = System.Drawing.Color.Black;
            this.sectionControl1.BorderColor = System.Drawing.Color.Gray;
            this.sectionControl1.BordersToPaint = CALRIRIX.CommonControls.BaseControl.EBorders.Left | CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Right | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom;
            this.sectionControl1.BorderThickness = ((uint)(1u));
            this.sectionControl1.ColourOfBottomHalf = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.sectionControl1.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.sectionControl1.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.sectionControl1.ExpandState = CALRIRIX.CommonControls.SectionControl.State.Expanded;
            this.sectionControl1.ExpansionAllowed = true;
            this.sectionControl1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sectionControl1.ForeColor = System.Drawing.Color.White;
            this.sectionControl1.HighlightEnabled = true;
            this.sectionControl1.Location = new System.Drawing.Point(0, 0);
            this.sectionControl1.Margin = new System.Windows.Forms.Padding(0);
            this.sectionControl1.Name = "sectionControl1";
            this.sectionControl1.ResetButtonVisible = false;
            this.sectionControl1.ShowArrow = false;
            this.sectionControl1.Size = new System.Drawing.Size(270, 20);
            this.sectionControl1.SpecificBordersToPaint = CALRIRIX.CommonControls.BaseControl.EBordersSpecific.TopMiddle | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.BottomMiddle | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left;
            this.sectionControl1.TabIndex = 4;
            this.sectionControl1.Title = "Search";
            this.sectionControl1.TitleCenter = "";
            this.sectionControl1.TitleCenterColor = System.Drawing.Color.White;
            this.sectionControl1.TitleColour = System.Drawing.Color.White;
            this.sectionControl1.TitleFont = new System.Drawing.Font("Arial", 8.75F, System.Drawing.FontStyle.Bold);
            this.sectionControl1.TitleImage = null;
            this.sectionControl1.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.None;
            // 
            // panelWithBorder2
            // 
            this.panelWithBorder2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelWithBorder2.AutoScroll = true;
            this.panelWithBorder2.BackColor = System.Drawing.Color.Black;
            this.panelWithBorder2.BorderColor = System.Drawing.Color.Gray;
            this.panelWithBorder2.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Left | CALRIRIX.CommonControls.PanelWithBorder.EBorders.Right;
            this.panelWithBorder2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelWithBorder2.BorderThickness = ((uint)(0u));
            this.panelWithBorder2.GradientBackground = false;
            this.panelWithBorder2.Click += new System.EventHandler(this.OnPanelWithBorder2Click);
            this.panelWithBorder2.Controls.Add(this.searchResultsControl1);
            this.panelWithBorder2.Location = new System.Drawing.Point(0, 0);
            this.panelWithBorder2.Margin = new System.Windows.Forms.Padding(10);
            this.panelWithBorder2.Name = "panelWithBorder2";
            this.panelWithBorder2.Size = new System.Drawing.Size(595, 437);
            this.panelWithBorder2.TabIndex = 6;
            // 
            // searchResultsControl1
            // 
            this.searchResultsControl1.AutoScroll = true;
            this.searchResultsControl1.Dock = System.Windows.Forms.DockStyle.None;
            this.searchResultsControl1.BackColor = System.Drawing.Color.Black;
            this.searchResultsControl1.MinimumSize = new System.Drawing.Size(900, 20);
            this.searchResultsControl1.Name = "searchResultsControl1";
            this.searchResultsControl1.TabIndex = 7;
            // 
            // panelWithBorder3
            // 
            this.panelWithBorder3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelWithBorder3.AutoScroll = false;
            this.panelWithBorder3.BackColor = System.Drawing.Color.Black;
            this.panelWithBorder3.BorderColor = System.Drawing.Color.Gray;
            this.panelWithBorder3.BordersToPaint = CALRIRIX.CommonControls.PanelWithBorder.EBorders.Right;
            this.panelWithBorder3.BorderThickness = ((uint)(1u));
            this.panelWithBorder3.Controls.Add(this.panelWithBorder2);
            this.panelWithBorder3.GradientBackground = false;
            this.panelWithBorder3.Location = new System.Drawing.Point(274, 0);
            this.panelWithBorder3.Margin = new System.Windows.Forms.Padding(0);
            this.panelWithBorder3.Name = "panelWithBorder3";
            this.panelWithBorder3.Size = new System.Drawing.Size(595, 437);
            this.panelWithBorder3.TabIndex = 8;
            // 
            // SearchView
            // 
            this.AutoScroll = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.panelWithBorder3);
            this.Controls.Add(this.panelWithBorder1);
            this.ActiveControl = this.searchEntryControl1;
            this.Load += new System.EventHandler(this.OnLoad);
            this.Name = "SearchControl";
            this.Size = new System.Drawing.Size(869, 437);
            this.panelWithBorder1.ResumeLayout(false);
            this.panelWithBorder2.ResumeLayout(false);
            this.panelWithBorder3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
