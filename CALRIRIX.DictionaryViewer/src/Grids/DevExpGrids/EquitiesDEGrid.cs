using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraGrid.Columns;
using CALRIRIX.Business.Dictionary;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Instruments;
using CALRIRIX.GeneralFunctionLibrary.Delegates;

namespace CALRIRIX.DictionaryViewer.Grids.DevExpGrids
{
    /// <summary>
    /// Static equity list with symbol, name, ISIN and currency. Unlike the pricing grids, it keeps
    /// its own binding list and has no ticking cells.
    /// </summary>
    public class EquitiesDEGrid : InstrumentDEGrid
    {
        #region Private Variables

        private bool _disposed;
        private readonly BindingList<EquitiesDERowObject> _boundList;
        private System.ComponentModel.IContainer components = null;

        #endregion Private Variables

        #region Construction, Destruction and Disposal

        /// <summary>
        /// Creates a new Equities data entry grid instance.
        /// </summary>
        /// <param name="parentCtrl">The parent of the grid instance.</param>
        public EquitiesDEGrid(Control parentCtrl)
            : base(parentCtrl)
        {
            // The list is bound before InitializeGrid. This way the grid has already generated
            // columns from the row object's properties when the layout looks them up by name.
            _boundList = new BindingList<EquitiesDERowObject>();
            Grid.DataSource = _boundList;

            InitializeGrid();
        }

        #endregion Construction, Destruction and Disposal

        #region Public Properties
        public override int DisplayDepth
        {
            get { return -1; }
        }
        #endregion Public Properties


        #region Private Methods

        /// <summary>
        /// Initializes the grid control and sets up default values.
        /// </summary>
        protected override void InitializeGrid()
        {
            base.InitializeGrid();
            SetBaseGridStyles();


            View.Columns["Symbol"].VisibleIndex = (0);
            View.Columns["Symbol"].Width = (120);

            View.Columns["Name"].VisibleIndex = (1);
            View.Columns["Name"].Width = (240);

            View.Columns["ISIN"].VisibleIndex = (2);
            View.Columns["ISIN"].Width = (120);

            View.Columns["Currency"].VisibleIndex = (3);
            View.Columns["Currency"].Width = (67);

        }

        #endregion Private Methods

        #region Private and Protected Overridden Methods

        /// <summary>
        /// Resets the grid by removing all of the instrument definitions from the binding list.
        /// </summary>
        protected override void ResetGrid()
        {
            _boundList.Clear();
        }

        /// <summary>
        /// Populates the grid with the supplied list of instruments.
        /// </summary>
        /// <param name="listOfViewableInstruments">The list of instruments on which to populate the grid.</param>
        protected override void AddInstruments(List<SymbolSearchResultElement> listOfViewableInstruments)
        {
            // Sorts the caller's list in place, so the caller also sees the new order. Rows are
            // then appended in that order.
            listOfViewableInstruments.Sort(new SymbolSearchResultElement.SymbolSearchResultElementComparer());

            foreach (var listOfViewableInstrument in listOfViewableInstruments)
            {
                InstrumentAdded(listOfViewableInstrument);
            }
        }

        /// <summary>
        /// Adds an instrument to the grid.
        /// </summary>
        /// <param name="definition">The instrument definition to be added.</param>
        protected override void InstrumentAdded(SymbolSearchResultElement definition)
        {
            // Calls made off the UI thread are posted with BeginInvoke and return before the row
            // is added. Posted calls run in order, so a batch from AddInstruments keeps its sorted
            // order.
            if (InvokeRequired)
            {
                BeginInvoke(new SingleParamDelegate<SymbolSearchResultElement>(InstrumentAdded), definition);
            }
            else
            {

                var oRow = new EquitiesDERowObject(definition.Symbol, definition.Name, definition.DisplayIsin, 
                                                    definition.CurrencyISOCode, definition.ExpiryDate);

                _boundList.Add(oRow);

            }
        }

        #endregion Private and Protected Overridden Methods

        #region Disposal

        /// <summary>
        /// Handles the dispoal of the instance's resources.
        /// </summary>
        private void LocalDispose()
        {
            // The flag makes repeated Dispose calls clear the list only once.
            if (!_disposed)
            {
                _disposed = true;

                _boundList.Clear();
            }
        }


        /// <summary>
        /// Disposes of the components used by the object.
        /// </summary>
        /// <param name="disposing">Indicates whether this method call is part of the standard Dispose pattern.</param>
        protected override void Dispose(bool disposing)
        {
            // The list is emptied before base disposal, while the grid is still bound to it.
            LocalDispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Disposal

        #region Designer Code

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EquitiesDEGrid
            // 
            this.AutoScroll = true;
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "EquitiesDEGrid";
            this.ResumeLayout(false);

        }

        #endregion Designer code
    }

}
