/*
 * Shows equity search results in a five-column grid whose data source is a BindingList of row
 * objects. InitializeGrid declares the columns. Each column is bound to a row property and titled
 * with a translated word, and the same titles are used to make the columns visible. AddInstruments
 * sorts the incoming results and passes each one to InstrumentAdded. InstrumentAdded moves to the
 * UI thread when needed and appends one row, and the grid follows the list's changes. ResetGrid
 * and disposal both empty the shared list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Instruments;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.DictionaryViewer.Grids
{
    public class EquitiesGrid : InstrumentGrid
    {
        private bool _disposed;
        /// <summary>
        /// This list holds every displayed row. It is the DataSource set in the constructor, so
        /// adding to it or clearing it is all the grid needs.
        /// </summary>
        private readonly BindingList<EquitiesRowObject> _boundList;

        public override int DisplayDepth
        {
            get { return -1; }
        }

        public EquitiesGrid(Control parentCtrl)
            : base(parentCtrl)
        {
            _boundList = new BindingList<EquitiesRowObject>();
            Grid.DataSource = _boundList;
            // 640 is the sum of the five column widths set in InitializeGrid: 100 + 200 + 120 +
            // 110 + 110.
            Width = 640;
        }

        protected override void InitializeGrid()
        {
            base.InitializeGrid();

            var columnEpic = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnEpic.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            // MappingName must match a property of EquitiesRowObject. Name is the display title,
            // which VisibleColumns later uses to find this column.
            columnEpic.MappingName = "Symbol";
            columnEpic.Name = Translator.GetWord("Dictionary_BrowseColumnSymbol");
            columnEpic.Width = 100;

            var columnName = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnName.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            columnName.MappingName = "Name";
            columnName.Name = Translator.GetWord("Dictionary_BrowseColumnName");
            columnName.Width = 200;

            var columnIsin = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnIsin.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            columnIsin.MappingName = "ISIN";
            columnIsin.Name = Translator.GetWord("Dictionary_BrowseColumnISIN");
            columnIsin.Width = 120;

            var columnCurrency = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnCurrency.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            columnCurrency.MappingName = "Currency";
            columnCurrency.Name = Translator.GetWord("Dictionary_BrowseColumnCurrency");
            columnCurrency.Width = 110;

            var columnExpireDate = new GridColumnDescriptor
            {
                AllowDropDownCell = false
            };
            columnExpireDate.Appearance.AnyRecordFieldCell.HorizontalAlignment =
                Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            columnExpireDate.MappingName = "ExpireDate";
            columnExpireDate.Name = Translator.GetWord("Dictionary_BrowseExpireDate");
            columnExpireDate.Width = 110;

            Grid.TableDescriptor.Columns.AddRange(new[]
                {
                    columnEpic,
                    columnName,
                    columnIsin,
                    columnCurrency,
                    columnExpireDate
                }
            );

            // Visible columns are looked up by descriptor Name. Each key here must repeat the key
            // used for the matching column above, or that column stays hidden.
            Grid.TableDescriptor.VisibleColumns.AddRange(new[]
                {
                    new GridVisibleColumnDescriptor(Translator.GetWord("Dictionary_BrowseColumnSymbol")),
                    new GridVisibleColumnDescriptor(Translator.GetWord("Dictionary_BrowseColumnName")),
                    new GridVisibleColumnDescriptor(Translator.GetWord("Dictionary_BrowseColumnISIN")),
                    new GridVisibleColumnDescriptor(Translator.GetWord("Dictionary_BrowseColumnCurrency")),
                    new GridVisibleColumnDescriptor(Translator.GetWord("Dictionary_BrowseExpireDate"))
                }
            );

            SetBaseGridStyles(Grid);
        }

        protected override void ResetGrid()
        {
            _boundList.Clear();
        }

        protected override void AddInstruments(List<SymbolSearchResultElement> listOfViewableInstruments)
        {
            // Sorts the caller's list in place, so the caller also sees the new order. Rows are
            // then appended in comparer order.
            listOfViewableInstruments.Sort(new SymbolSearchResultElement.SymbolSearchResultElementComparer());

            foreach (var element in listOfViewableInstruments)
            {
                InstrumentAdded(element);
            }
        }

        protected override void InstrumentAdded(SymbolSearchResultElement definition)
        {
            // When called off the UI thread, the call is queued to the control's thread with
            // BeginInvoke and this method returns at once. The row is therefore added later, not
            // before this method returns.
            if (InvokeRequired)
            {
                BeginInvoke(new SingleParamDelegate<SymbolSearchResultElement>(InstrumentAdded),
                    new object[] {definition});
                return;
            }

            var row = new EquitiesRowObject(
                definition.Symbol, 
                definition.Name, 
                definition.DisplayIsin,
                definition.CurrencyISOCode, 
                definition.ExpiryDate
            );

            // Adding to the bound list raises its change event, and that is how the new row
            // reaches the grid.
            _boundList.Add(row);
        }

        private void LocalDispose()
        {
            // This guard makes the clear run only once, even if Dispose is called repeatedly.
            if (_disposed)
                return;

            _disposed = true;

            _boundList.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            // Runs on both the disposing and the finalizer paths. The components cleanup below
            // runs only when disposing is true.
            LocalDispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EquitiesGrid
            // 
            this.AutoScroll = true;
            this.Name = "EquitiesGrid";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
