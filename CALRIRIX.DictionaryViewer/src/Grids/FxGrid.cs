/*
 * Lays out the columns of an FX price grid on top of the generic pricing base class for
 * FXRowObject rows. The constructor only fixes the control width. InitializeGrid runs the base
 * setup first and then describes five columns. Each column is bound to an FXRowObject property by
 * MappingName and named by a translated header. The columns are added to the table descriptor,
 * then looked up again by those same translated names to fix their order on screen, and the shared
 * base styles are applied last. The class has no row handling of its own; what it defines is how
 * the rows are shown.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Instruments;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.DictionaryViewer.Grids
{
    /// <summary>
    /// Shows FX bid and ask prices with their volumes, using FXRowObject rows from the pricing base
    /// class.
    /// </summary>
    public class FXGrid : InstrumentPricingGrid<FXRowObject>
    {
        /// <summary>
        /// This is set before the base constructor runs, so it can be used by InitializeGrid if the
        /// base constructor calls it.
        /// </summary>
        private readonly ITranslator _translator = CALRIRIX.GeneralFunctionLibrary.Translator.Translator.Instance;

        /// <summary>
        /// Returns -1, the same value EquitiesGrid and IGMTFGrid return. Nothing in this class
        /// reads it.
        /// </summary>
        public override int DisplayDepth
        {
            get { return -1; }
        }

        /// <summary>
        /// The parent control goes straight to the base class, and the only work done here is
        /// setting the width.
        /// </summary>
        public FXGrid(Control parentCtrl)
            : base(parentCtrl)
        {
            // Equals the sum of the column widths: 300 + 70 + 70 + 90 + 90 = 620.
            Width = 620;
        }

        /// <summary>
        /// The base version runs first so its setup of Grid is in place before these columns are
        /// described. SetBaseGridStyles is called only after all five columns and their visible
        /// order exist.
        /// </summary>
        protected override void InitializeGrid()
        {
            base.InitializeGrid();

            // Every column here turns off drop-down cells in the same way, so a new column should
            // copy this initializer.
            var columnEpic = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            // Epic is the only left aligned column. Bid, Ask and both volume columns are right
            // aligned.
            columnEpic.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            columnEpic.MappingName = "Epic";
            // The translated word is both the header text and the key the visible-column list
            // uses. If the translator returns the same word for two keys, two columns end up
            // sharing one name.
            columnEpic.Name = _translator.GetWord("Dictionary_GridEpic");
            // Epic takes 300 of the 620 pixels, almost half the width.
            columnEpic.Width = 300;

            var columnBid = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnBid.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            columnBid.MappingName = "Bid";
            columnBid.Name = _translator.GetWord("Dictionary_GridBid");
            columnBid.Width = 70;

            var columnAsk = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnAsk.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            columnAsk.MappingName = "Ask";
            columnAsk.Name = _translator.GetWord("Dictionary_GridAsk");
            columnAsk.Width = 70;

            // The volume columns are 90 wide here, while HSGrid uses 70 for the same columns.
            var columnBidVol = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnBidVol.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            // BidVol and AskVol must match properties on FXRowObject.
            columnBidVol.MappingName = "BidVol";
            columnBidVol.Name = _translator.GetWord("Dictionary_GridBidVol");
            columnBidVol.Width = 90;

            var columnAskVol = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnAskVol.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            columnAskVol.MappingName = "AskVol";
            columnAskVol.Name = _translator.GetWord("Dictionary_GridAskVol");
            columnAskVol.Width = 90;

            // All five descriptors are registered in the same order that the visible-column list
            // below puts them on screen.
            Grid.TableDescriptor.Columns.AddRange(new[]
                                                      {
                                                          columnEpic,
                                                          columnBid,
                                                          columnAsk,
                                                          columnBidVol,
                                                          columnAskVol
                                                      }
                );

            // Sets the column order. Each entry must translate to exactly the Name set on its
            // column.
            Grid.TableDescriptor.VisibleColumns.AddRange(new[]
                                                             {
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridEpic")),
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridBid")),
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridAsk")),
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridBidVol")),
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridAskVol"))
                                                             }
                );

            // Runs after the columns are registered and ordered, as the final step of
            // InitializeGrid.
            SetBaseGridStyles(Grid);
        }
    }
}
