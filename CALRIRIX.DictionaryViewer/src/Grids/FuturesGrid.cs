/*
 * Shows futures prices in a seven-column grid whose row handling comes from the generic pricing
 * base for FuturesRowObject; this class only sets the width and the column layout. InitializeGrid
 * first runs the base setup and then declares each column with a row property to bind and a
 * translated title. It then makes all the columns visible by those titles and finally applies the
 * shared grid styles. Price columns are right-aligned, while the instrument and time columns are
 * left-aligned.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Instruments;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.DictionaryViewer.Grids
{
    internal class FuturesGrid : InstrumentPricingGrid<FuturesRowObject>
    {
        /// <summary>
        /// Field initializers run before the base constructor, so the translator is already
        /// assigned if the base constructor reaches the overridden InitializeGrid.
        /// </summary>
        private ITranslator _translator = CALRIRIX.GeneralFunctionLibrary.Translator.Translator.Instance;

        public FuturesGrid(Control parentCtrl)
            : base(parentCtrl)
        {
            // 720 matches the column widths: 300 for the instrument column plus six columns of 70.
            Width = 720;
        }

        protected override void InitializeGrid()
        {
            // Base setup runs before the columns here are added.
            base.InitializeGrid();

            var columnEpic = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnEpic.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            // MappingName binds to the FuturesRowObject property of that name. The translated Name
            // is also the key that VisibleColumns uses below.
            columnEpic.MappingName = "Epic";
            columnEpic.Name = _translator.GetWord("Dictionary_GridEpic");
            // This is the widest column, giving the instrument identifier most of the 720-pixel
            // width.
            columnEpic.Width = 300;

            var columnBid = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            // The numeric price columns (Bid, Ask, Net, High, Low) are right-aligned so their
            // digits line up. Epic and Time stay left-aligned.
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

            var columnNet = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnNet.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            columnNet.MappingName = "Net";
            columnNet.Name = _translator.GetWord("Dictionary_GridNet");
            columnNet.Width = 70;

            var columnHigh = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnHigh.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            columnHigh.MappingName = "High";
            columnHigh.Name = _translator.GetWord("Dictionary_GridHigh");
            columnHigh.Width = 70;

            var columnLow = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnLow.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right;
            columnLow.MappingName = "Low";
            columnLow.Name = _translator.GetWord("Dictionary_GridLow");
            columnLow.Width = 70;

            var columnTime = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnTime.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            // Time has the same 70-pixel width as the price columns but keeps left alignment.
            columnTime.MappingName = "Time";
            columnTime.Name = _translator.GetWord("Dictionary_GridTime");
            columnTime.Width = 70;

            // Registering the descriptors defines the columns but does not show them. The
            // VisibleColumns call below decides which columns appear and in what order.
            Grid.TableDescriptor.Columns.AddRange(new[]
                                                      {
                                                          columnEpic,
                                                          columnBid,
                                                          columnAsk,
                                                          columnNet,
                                                          columnHigh,
                                                          columnLow,
                                                          columnTime
                                                      }
                );

            // Each entry re-translates the same key used for a column's Name above, and the
            // strings must be identical or the matching column is not shown. The order here is the
            // on-screen left-to-right order.
            Grid.TableDescriptor.VisibleColumns.AddRange(new[]
                                                             {
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridEpic")),
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridBid")),
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridAsk")),
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridNet")),
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridHigh")),
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridLow")),
                                                                 new GridVisibleColumnDescriptor(
                                                                     _translator.GetWord("Dictionary_GridTime"))
                                                             }
                );

            // Shared styling is applied last, after every column exists.
            SetBaseGridStyles(Grid);
        }
    }
}
