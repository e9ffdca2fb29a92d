/*
 * Describes the columns of a pricing grid for HSRowObject rows: an epic, bid and ask prices, their
 * volumes and a time. The constructor passes the parent control to the base class and does not
 * touch Width. InitializeGrid calls the base setup and builds six column descriptors. Each
 * descriptor has a header Name that is the same literal as its MappingName. The descriptors are
 * registered with the table, then listed again by those literal names to fix their order on
 * screen, and the shared base styles are applied last. No translator is used, so headers read the
 * same whatever the language.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Instruments;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.DictionaryViewer.Grids
{
    /// <summary>
    /// Unlike the other pricing grids, the headers here are untranslated literals that match the
    /// mapping names.
    /// </summary>
    internal class HSGrid : InstrumentPricingGrid<HSRowObject>
    {
        /// <summary>
        /// No Width is set. The columns add up to 300 + 5 × 70 = 650.
        /// </summary>
        public HSGrid(Control parentCtrl)
            : base(parentCtrl)
        {
        }

        /// <summary>
        /// Keeps the same order of steps as the other pricing grids: base setup, column
        /// descriptors, visible order, then styles. Columns must exist before the visible list can
        /// refer to them by name.
        /// </summary>
        protected override void InitializeGrid()
        {
            base.InitializeGrid();

            // Each descriptor turns off drop-down cells in the same way.
            var columnEpic = new GridColumnDescriptor
                                 {
                                     AllowDropDownCell = false
                                 };
            columnEpic.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            // Must match a property on HSRowObject. Because the same text is also the Name and the
            // visible-column key, renaming the property means changing three strings.
            columnEpic.MappingName = "Epic";
            // The visible column list below finds this column by the literal "Epic", so renaming
            // it means changing both.
            columnEpic.Name = "Epic";
            columnEpic.Width = 300;

            var columnBid = new GridColumnDescriptor
                                {
                                    AllowDropDownCell = false
                                };
            columnBid.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            // Bid, Ask, both volume columns and Time are right aligned. Only Epic is left aligned.
            columnBid.MappingName = "Bid";
            columnBid.Name = "Bid";
            columnBid.Width = 70;

            var columnAsk = new GridColumnDescriptor
                                {
                                    AllowDropDownCell = false
                                };
            columnAsk.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            columnAsk.MappingName = "Ask";
            columnAsk.Name = "Ask";
            columnAsk.Width = 70;

            var columnBidVol = new GridColumnDescriptor
                                   {
                                       AllowDropDownCell = false
                                   };
            columnBidVol.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            columnBidVol.MappingName = "BidVol";
            columnBidVol.Name = "BidVol";
            // The volume columns are 70 wide, narrower than the 90 that FXGrid gives its volume
            // columns.
            columnBidVol.Width = 70;

            var columnAskVol = new GridColumnDescriptor
                                   {
                                       AllowDropDownCell = false
                                   };
            columnAskVol.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            columnAskVol.MappingName = "AskVol";
            columnAskVol.Name = "AskVol";
            columnAskVol.Width = 70;

            var columnTime = new GridColumnDescriptor
                                 {
                                     AllowDropDownCell = false
                                 };
            // Time is right aligned here, while FuturesGrid left aligns it.
            columnTime.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            columnTime.MappingName = "Time";
            columnTime.Name = "Time";
            // Time is the sixth and last column and brings the total to 650.
            columnTime.Width = 70;

            // The six descriptors are registered in the same order as the visible list below.
            Grid.TableDescriptor.Columns.AddRange(new[]
                                                      {
                                                          columnEpic,
                                                          columnBid,
                                                          columnAsk,
                                                          columnBidVol,
                                                          columnAskVol,
                                                          columnTime
                                                      }
                );

            // Sets the column order by column Name. Each literal must match a Name above exactly.
            Grid.TableDescriptor.VisibleColumns.AddRange(new[]
                                                             {
                                                                 new GridVisibleColumnDescriptor("Epic"),
                                                                 new GridVisibleColumnDescriptor("Bid"),
                                                                 new GridVisibleColumnDescriptor("Ask"),
                                                                 new GridVisibleColumnDescriptor("BidVol"),
                                                                 new GridVisibleColumnDescriptor("AskVol"),
                                                                 new GridVisibleColumnDescriptor("Time")
                                                             }
                );
            // Applied once every column and its visible order are in place.
            SetBaseGridStyles(Grid);
        }
    }
}
