/*
 * A user control that shows one section of symbol search results by wrapping an expandable
 * instrument grid in a bordered panel. The constructor sets the section title and grid type and
 * keeps the type string in Tag. Callers then add instruments and call ShowResults, which takes off
 * the surrounding whitespace before the grid renders. Every method that touches the instrument
 * grid skips the call when it is null.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using CALRIRIX.Business.Instruments;
using CALRIRIX.Business.Dictionary.Interfaces;
using CALRIRIX.CommonControls;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.DictionaryViewer.Grids
{
	public class SearchResultsGridControl : UserControl, IControlTreeNode	
	{
		Control _logicalParent = null;

		/// <summary>
		/// Hides the inherited Height and reports the inner grid's height instead.
		/// </summary>
		public int Height { get { return expandableGridControl1.Height; } }

		/// <summary>
		/// False when no instrument grid exists, as well as when it holds no instruments.
		/// </summary>
		public bool HasInstruments{get{
			bool returnVal = false;
			if (expandableGridControl1.InstrumentGrid != null){
				returnVal = expandableGridControl1.InstrumentGrid.NumInstruments > 0;
			}
			return returnVal;
		}}

		public enum OTCDisplayName
		{
			Unknown,
			Binary,
			Commodities,
			Currencies,
			Equities,
			Shares,
			Indices,
			Options
		}
        CALRIRIX.CommonControls.PanelWithBorder panelWithBorder1;
        ExpandableGridControl expandableGridControl1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		public SearchResultsGridControl(EGridType gridType, string type, string title, Control logicalParent)
		{
			InitializeComponent();

			_logicalParent = logicalParent;

			this.expandableGridControl1.HighLightSectionControl(true);
			this.expandableGridControl1.SectionTitle = title;
			this.expandableGridControl1.GridType = gridType;
			this.Tag = type;
		}

		public void ShowResults(int availableWidth, int availableHeight)
		{
			// Padding values add side by side, so this sums every layer between this control's
			// edge and the grid; with 2 pixels each side of the panel and no other whitespace,
			// Horizontal is 4 and a width of 500 becomes 496.
			Padding whitespaceAll = this.Padding + this.panelWithBorder1.Padding + this.panelWithBorder1.Margin + this.expandableGridControl1.Margin;
			availableWidth -= whitespaceAll.Horizontal;
			availableHeight -= whitespaceAll.Vertical;
			expandableGridControl1.RenderNow(availableWidth, availableHeight);
		}

		public void AddInstrument(SymbolSearchResultElement instrument)
		{
			if (expandableGridControl1.InstrumentGrid != null){
				expandableGridControl1.InstrumentGrid.SubscribeToDictionary(instrument, false);
			}
		}

		public void ResetGrid()
		{
			if (expandableGridControl1.InstrumentGrid != null){
				expandableGridControl1.InstrumentGrid.ClearInstruments();
			}
		}

		public void SetFontSize(Font font)
		{
			// Sets this control's font but hands only the size on to the grid.
			Font = font;
			if (expandableGridControl1.InstrumentGrid != null){
				expandableGridControl1.InstrumentGrid.SetFontSize(font.Size);
			}
		}


		#region IControlTreeNode Members

		public Control LogicalParent {
			get {
				return _logicalParent;
			}
			set {
				_logicalParent = value;
			}
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor
		/// </summary>
		private void InitializeComponent()
		{
			this.panelWithBorder1 = new CALRIRIX.CommonControls.PanelWithBorder();
			this.expandableGridControl1 = new ExpandableGridControl();
			this.panelWithBorder1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelWithBorder1
			// 
			this.panelWithBorder1.AutoSize = true;
			this.panelWithBorder1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelWithBorder1.BackColor = System.Drawing.Color.Black;
			this.panelWithBorder1.BorderColor = System.Drawing.Color.Gray;
			this.panelWithBorder1.BordersToPaint = ((CALRIRIX.CommonControls.PanelWithBorder.EBorders)((CALRIRIX.CommonControls.PanelWithBorder.EBorders.Bottom | CALRIRIX.CommonControls.PanelWithBorder.EBorders.Left)));
			this.panelWithBorder1.BorderThickness = ((uint)(0u));
			this.panelWithBorder1.Controls.Add(this.expandableGridControl1);
			this.panelWithBorder1.GradientBackground = false;
			this.panelWithBorder1.Location = new System.Drawing.Point(0, 0);
			this.panelWithBorder1.Margin = new System.Windows.Forms.Padding(0);
			this.panelWithBorder1.Name = "panelWithBorder1";
			this.panelWithBorder1.TabIndex = 2;
			// 
			// expandableGridControl1
			// 
			this.expandableGridControl1.GridType = CALRIRIX.GeneralFunctionLibrary.EnumTypes.EGridType.Standard;
			this.expandableGridControl1.Location = new System.Drawing.Point(0, 0);
			this.expandableGridControl1.LogicalParent = this;
			this.expandableGridControl1.MinimumSize = new System.Drawing.Size(0, 20);
			this.expandableGridControl1.Name = "expandableGridControl1";
			this.expandableGridControl1.SectionTitle = "";
			this.expandableGridControl1.TabIndex = 3;
			// 
			// SearchResultsGridControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.panelWithBorder1);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "SearchResultsGridControl";
			this.panelWithBorder1.ResumeLayout(false);
			this.panelWithBorder1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
