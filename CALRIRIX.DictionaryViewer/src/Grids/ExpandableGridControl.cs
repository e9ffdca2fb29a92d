/*
 * Shows one collapsible section that holds an instrument grid and sizes itself from the grid's row
 * count and font. Setting GridType builds the matching grid subclass, passing this control to it,
 * and docks it in the bordered panel. RenderNow and the expansion handler then compute the height.
 * Expanding or collapsing also asks the nearest enclosing SearchResultsControl to lay its sections
 * out again. GridType must be set to a type other than Standard before RenderNow runs or the
 * section is toggled, because both read _instrumentGrid without a null check.
 */
using System.Windows.Forms;
using CALRIRIX.Business.Dictionary.Interfaces;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;
using CALRIRIX.DictionaryViewer.Views;

namespace CALRIRIX.DictionaryViewer.Grids
{
    public class ExpandableGridControl : UserControl, IControlTreeNode
    {
        public ExpandableGridControl()
        {
            InitializeComponent();
        }

        public Control LogicalParent
        {
            get { return _logicalParent; }
            set { _logicalParent = value; }
        }

        public InstrumentGrid InstrumentGrid
        {
            get { return _instrumentGrid; }
        }

        public string SectionTitle
        {
            get { return _title; }
            set { _title = value; }
        }

        public EGridType GridType
        {
            get { return _gridType; }
            set
            {
                // The new type is stored first, so OnLoad's title fallback sees it even when
                // Standard returns early. Any previous grid is removed from the panel and disposed
                // before its replacement is built.
                _gridType = value;

                if (_instrumentGrid != null)
                {
                    panelWithBorder1.Controls.Remove(_instrumentGrid);
                    _instrumentGrid.Dispose();
                }

                switch (_gridType)
                {
                    case EGridType.Equity:
                        _instrumentGrid = new EquitiesGrid(this);
                        break;

                    case EGridType.Future:
                        _instrumentGrid = new FuturesGrid(this);
                        break;

                    case EGridType.Fx:
                        _instrumentGrid = new FXGrid(this);
                        break;

                    case EGridType.Otc:
                        _instrumentGrid = new OTCGrid(this);
                        break;

                    case EGridType.Mtf:
                        _instrumentGrid = new IGMTFGrid(this);
                        break;

                    case EGridType.Standard:
                        // Standard is the designer's placeholder until the owner sets the real
                        // type: no grid yet (the owner checks InstrumentGrid for null).
                        _instrumentGrid = null;
                        return;

                    default:
                        throw new System.NotSupportedException(_gridType.ToString());
                }

                _instrumentGrid.Visible = true;

                panelWithBorder1.Controls.Add(_instrumentGrid);

                // The panel is docked left, so matching the grid's width keeps the border tight
                // around the grid.
                panelWithBorder1.Width = _instrumentGrid.Width;
            }
        }

        public void RenderNow(int availableWidth, int availableHeight)
        {
            sectionControl1.Font = _instrumentGrid.Font;

            // Expanded, the height is the instrument count plus four rows. For example, 10
            // instruments in an 8.25pt font give 14 rows of (int)17.25 = 17 pixels, which is 238.
            // Collapsed, it is one row.
            int numRows = sectionControl1.ExpandState == SectionControl.State.Expanded
                            ? _instrumentGrid.NumInstruments + 4
                            : 1;
            int nPixelsPerRow = (int) (_instrumentGrid.Font.Size + 9);

            // int.MaxValue means the caller imposes no width, so MinimumSize and Width are left as
            // they are.
            if (availableWidth < int.MaxValue)
            {
                // MinimumSize is set before Height, so its height of sectionControl1.Height acts
                // as a floor if availableHeight is smaller.
                MinimumSize = new System.Drawing.Size(availableWidth, sectionControl1.Height);
            }
            Height = System.Math.Min(numRows*nPixelsPerRow, availableHeight);
            if (availableWidth < int.MaxValue)
            {
                Width = availableWidth;
            }
        }

        public void HighLightSectionControl(bool toBeOrNotToBe)
        {
            // Only true applies the orange colours. Passing false changes nothing, so the colours
            // the control already has stay.
            if (toBeOrNotToBe)
            {
                sectionControl1.ColourOfBottomHalf = System.Drawing.Color.FromArgb(200, 100, 2);
                sectionControl1.ColourOfTopHalfTopGradient = System.Drawing.Color.FromArgb(204, 95, 34);
                sectionControl1.ColourOfTopHalfBottomGradient = System.Drawing.Color.FromArgb(214, 115, 44);
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // The title is resolved once, at load. With no SectionTitle set, the enum name of the
            // grid type is shown.
            sectionControl1.Title = string.IsNullOrEmpty(_title) ? _gridType.ToString() : _title;
        }

        /// <summary>
        /// Wired to sectionControl1.ExpansionChanged in InitializeComponent.
        /// </summary>
        private void OnExpansionChanged(object sender, SectionClickedEventArgs e)
        {
            SectionControl.State expansionState = sectionControl1.ExpandState;

            SearchResultsControl topLevel = GetTopLevelParent(this);

            switch (expansionState)
            {
                case SectionControl.State.Collapsed:
                	// Collapsing shrinks the control to the header height and hides the grid panel
                	// before the enclosing view relays out.
                	Height = sectionControl1.Height;
                    panelWithBorder1.Hide();
                    if (topLevel != null)
                    {
                        topLevel.RenderFlowLayoutSections(Font);
                    }
                    
					break;

                case SectionControl.State.Expanded:
					// Uses the same row formula as RenderNow, but without the availableHeight cap.
					int numRows = _instrumentGrid.NumInstruments + 4;
					int nPixelsPerRow = (int)(_instrumentGrid.Font.Size + 9);
                    Height = numRows * nPixelsPerRow;
                    panelWithBorder1.Show();
                    if (topLevel != null)
                    {
                        topLevel.RenderFlowLayoutSections(Font);
                    }
                	break;

                default:
                    throw new System.NotSupportedException(expansionState.ToString());
            }

        }

        /// <summary>
        /// Recursively walks the Parent chain, not LogicalParent, and returns the nearest
        /// SearchResultsControl. It returns null once the chain ends, for example before the
        /// control is parented, and callers then skip the relayout.
        /// </summary>
        private static SearchResultsControl GetTopLevelParent(Control control)
        {
            if (control == null)
            {
                return null;
            }

            if (control is SearchResultsControl)
            {
                return control as SearchResultsControl;
            }

            return GetTopLevelParent(control.Parent);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.sectionControl1 = new CALRIRIX.CommonControls.SectionControl();
            this.panelWithBorder1 = new CALRIRIX.CommonControls.PanelWithBorder();
            this.SuspendLayout();
            //
            // sectionControl1
            //
            this.sectionControl1.BackColor = System.Drawing.Color.Black;
            this.sectionControl1.BorderColor = System.Drawing.Color.Gray;
            this.sectionControl1.BordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBorders)((((CALRIRIX.CommonControls.BaseControl.EBorders.Top | CALRIRIX.CommonControls.BaseControl.EBorders.Bottom)
                        | CALRIRIX.CommonControls.BaseControl.EBorders.Left)
                        | CALRIRIX.CommonControls.BaseControl.EBorders.Right)));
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
            this.sectionControl1.ShowArrow = true;
            this.sectionControl1.AutoSize = false;
            this.sectionControl1.Size = new System.Drawing.Size(900, 20);
            this.sectionControl1.SpecificBordersToPaint = ((CALRIRIX.CommonControls.BaseControl.EBordersSpecific)((((CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Top | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Bottom)
                        | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Left)
                        | CALRIRIX.CommonControls.BaseControl.EBordersSpecific.Right)));
            this.sectionControl1.TabIndex = 1;
            this.sectionControl1.Title = "";
            this.sectionControl1.TitleCenter = "";
            this.sectionControl1.TitleCenterColor = System.Drawing.Color.White;
            this.sectionControl1.TitleColour = System.Drawing.Color.White;
            this.sectionControl1.TitleFont = new System.Drawing.Font("Arial", 8.75F, System.Drawing.FontStyle.Bold);
            this.sectionControl1.TitleImage = null;
            this.sectionControl1.TitleImagePlacement = CALRIRIX.CommonControls.SectionControl.ETitleImagePlacement.LeftOfText;
            this.sectionControl1.ExpansionChanged += new CALRIRIX.CommonControls.SectionClickedDelegate(this.OnExpansionChanged);
            //
            // panelWithBorder1
            //
            this.panelWithBorder1.BackColor = System.Drawing.Color.Black;
            this.panelWithBorder1.BorderColor = System.Drawing.Color.Gray;
            this.panelWithBorder1.BordersToPaint = ((CALRIRIX.CommonControls.PanelWithBorder.EBorders)((CALRIRIX.CommonControls.PanelWithBorder.EBorders.Left | CALRIRIX.CommonControls.PanelWithBorder.EBorders.Bottom)));
            this.panelWithBorder1.BorderThickness = ((uint)(0u));
            this.panelWithBorder1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelWithBorder1.GradientBackground = false;
            this.panelWithBorder1.Name = "panelWithBorder1";
            this.panelWithBorder1.TabIndex = 2;
            //
            // ExpandableGridControl
            //
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.sectionControl1);
            this.Controls.Add(this.panelWithBorder1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
            this.MinimumSize = new System.Drawing.Size(0, 20);
            this.Name = "ExpandableGridControl";
            this.ResumeLayout(false);

        }

        #endregion

        private EGridType _gridType;
        /// <summary>
        /// Empty by default, which makes OnLoad fall back to the grid type's name.
        /// </summary>
        private string _title = string.Empty;
        private Control _logicalParent;
        /// <summary>
        /// Null until GridType is set to a type other than Standard, and set back to null by
        /// Standard.
        /// </summary>
        private InstrumentGrid _instrumentGrid;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private SectionControl sectionControl1;
        private PanelWithBorder panelWithBorder1;
    }
}
