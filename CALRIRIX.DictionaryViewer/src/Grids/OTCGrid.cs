/*
 * Defines the CFD and spread bet grids over OTCRowObject rows. InitializeGrid, called from the
 * base constructor, adds the columns in display order and then applies the base style. SpreadsGrid
 * only turns off the instrument type column and narrows the width to match.
 */
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.DictionaryViewer.Grids
{
    /// <summary>
    /// Shows CFD (OTC) markets with their period, prices and instrument type.
    /// </summary>
    public class OTCGrid : InstrumentPricingGrid<OTCRowObject>
    {
        public OTCGrid(Control parentCtrl)
            : base(parentCtrl)
        {
            // The sum of the column widths: 200 + 120 + 67 + 6 x 70 + 125.
            Width = 932;
        }

        public override int DisplayDepth
        {
            // Set to -1, so selecting a node lists every instrument beneath it, not just the
            // node's own.
            get { return -1; }
        }

        /// <summary>Whether the grid has the instrument type column.</summary>
        protected virtual bool ShowInstrumentType
        {
            get { return true; }
        }

        protected override void InitializeGrid()
        {
            base.InitializeGrid();

            AddColumn("Market", "Dictionary_GridMarket", 200, GridHorizontalAlignment.Left);
            AddColumn("Epic", "Dictionary_GridEpic", 120, GridHorizontalAlignment.Left);
            AddColumn("Period", "Dictionary_GridPeriod", 67, GridHorizontalAlignment.Left);
            AddColumn("Bid", "Dictionary_GridBid", 70, GridHorizontalAlignment.Right);
            AddColumn("Ask", "Dictionary_GridAsk", 70, GridHorizontalAlignment.Right);
            AddColumn("Net", "Dictionary_GridNet", 70, GridHorizontalAlignment.Right);
            AddColumn("High", "Dictionary_GridHigh", 70, GridHorizontalAlignment.Right);
            AddColumn("Low", "Dictionary_GridLow", 70, GridHorizontalAlignment.Right);
            AddColumn("Time", "Dictionary_GridTime", 70, GridHorizontalAlignment.Left);
            // ShowInstrumentType is read while the base constructor is running, so an override
            // must return a value that does not depend on fields set by a derived constructor.
            if (ShowInstrumentType)
            {
                AddColumn("InstrumentType", "Dictionary_GridType", 125, GridHorizontalAlignment.Left);
            }

            SetBaseGridStyles(Grid);
        }

        private void AddColumn(string mappingName, string key, int width, GridHorizontalAlignment alignment)
        {
            var column = new GridColumnDescriptor { AllowDropDownCell = false };
            column.Appearance.AnyRecordFieldCell.HorizontalAlignment = alignment;
            // MappingName names the row property whose value fills the column, such as
            // OTCRowObject.Market or PricingRowObject.Bid.
            column.MappingName = mappingName;
            column.Name = Translator.GetWord(key);
            column.Width = width;
            Grid.TableDescriptor.Columns.Add(column);
            // The visible column refers to the column by its translated Name, not by its
            // MappingName.
            Grid.TableDescriptor.VisibleColumns.Add(new GridVisibleColumnDescriptor(column.Name));
        }
    }

    /// <summary>
    /// Shows spread bets: the CFD columns without the instrument type.
    /// </summary>
    public class SpreadsGrid : OTCGrid
    {
        public SpreadsGrid(Control parentCtrl)
            : base(parentCtrl)
        {
            // This is 932 less the 125 of the instrument type column.
            Width = 807;
        }

        protected override bool ShowInstrumentType
        {
            get { return false; }
        }
    }
}
