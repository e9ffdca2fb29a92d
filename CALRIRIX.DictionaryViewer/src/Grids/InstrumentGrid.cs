/*
 * Provides the shared machinery of the dictionary grids. The constructor builds the Syncfusion
 * grid, lets the subclass set up its columns through InitializeGrid, and attaches itself to the
 * parent. Loading runs ResetGrid and then AddInstruments, which passes each instrument to the
 * subclass's InstrumentAdded; subclasses supply both. ClearInstruments and LoadNodesInGrid move
 * themselves onto the UI thread first, while SubscribeToDictionary runs on the caller's thread.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.Dictionary.DataModel;
using CALRIRIX.Business.Instruments;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.DictionaryViewer.Grids
{
    /// <summary>
    /// Base of the dictionary's grids: a grid grouping control filled with instruments, placed in
    /// its parent (hidden until the parent shows it) and sharing the parent's context menu.
    /// </summary>
    public abstract class InstrumentGrid : UserControl
    {
        protected readonly IUserManager _userManager;
        protected readonly IInstrumentDefinitionService _instrumentDefinitionService;

        /// <summary>
        /// Uses the shared UserManager and InstrumentDefinitionService instances; the other
        /// constructor lets them be passed in.
        /// </summary>
        protected InstrumentGrid(Control parentCtrl)
            : this(parentCtrl, UserManager.Instance, InstrumentDefinitionService.Instance)
        {
        }

        protected InstrumentGrid(Control parentCtrl, IUserManager userManager, IInstrumentDefinitionService instrumentDefinitionService)
        {
            _userManager = userManager;
            _instrumentDefinitionService = instrumentDefinitionService;
            // The grid must exist before InitializeGrid runs, because subclasses add their columns
            // to it there.
            Grid = new GridGroupingControl { Dock = DockStyle.Fill, Name = "Grid" };
            Controls.Add(Grid);
            BackColor = Color.Black;
            // This virtual call runs before any derived constructor body, so an override can rely
            // on Grid and Translator but not on fields that a derived constructor sets.
            InitializeGrid();
            Visible = false;
            // The parent's menu is read once here, so a menu the parent is given later is not
            // picked up.
            ContextMenuStrip = parentCtrl.ContextMenuStrip;
            parentCtrl.Controls.Add(this);
        }

        protected GridGroupingControl Grid { get; }

        protected ITranslator Translator
        {
            get { return CALRIRIX.GeneralFunctionLibrary.Translator.Translator.Instance; }
        }

        /// <summary>How deep below a selected node the grid lists instruments: 0 lists a node's
        /// own instruments, -1 every instrument below it.</summary>
        public virtual int DisplayDepth
        {
            get { return 0; }
        }

        public int NumInstruments
        {
            // Zero when the data source is unset or is not an IList.
            get { return (Grid.DataSource as IList)?.Count ?? 0; }
        }

        public void ClearInstruments()
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the call on the UI thread and returns at once, so the grid is
                // cleared after this method has returned.
                BeginInvoke(new MethodInvoker(ClearInstruments));
                return;
            }
            ResetGrid();
        }

        /// <summary>No node is selected: the grid is emptied.</summary>
        public virtual void LoadDefaultInstruments()
        {
            ClearInstruments();
        }

        /// <summary>Shows the instruments of the given hierarchy entries in place of the current ones.</summary>
        public void LoadNodesInGrid(List<SymbolEntry> nodes)
        {
            if (InvokeRequired)
            {
                // Queued like ClearInstruments; the closure holds the same nodes list, so changes
                // made to it before the call runs are seen.
                BeginInvoke(new MethodInvoker(() => LoadNodesInGrid(nodes)));
                return;
            }
            ResetGrid();
            // Entries without an Instrument are skipped, so a list made only of such entries
            // leaves the grid empty.
            AddInstruments(nodes.Where(n => n.Instrument != null).Select(n => n.Instrument).ToList());
        }

        /// <summary>Adds one instrument (a search result), replacing the current ones when asked.</summary>
        public void SubscribeToDictionary(SymbolSearchResultElement instrument, bool replace)
        {
            // There is no thread check here, so both steps run on whatever thread the caller is
            // on.
            if (replace)
            {
                ResetGrid();
            }
            AddInstruments(new List<SymbolSearchResultElement> { instrument });
        }

        public void SetFontSize(float fontSize)
        {
            Font = new Font("Arial", fontSize);
            Grid.TableDescriptor.Appearance.AnyCell.Font.Size = fontSize;
            Grid.Appearance.AnyCell.Font.Size = fontSize;
            // Row height follows the font: 8.25 gives (int)17.25 = 17, the same height
            // SetBaseGridStyles sets.
            Grid.TableOptions.RecordRowHeight = (int)(fontSize + 9);
            Grid.Refresh();
        }

        /// <summary>
        /// Called once, from the constructor; it does nothing here, and subclasses override it to
        /// add their columns and styles.
        /// </summary>
        protected virtual void InitializeGrid()
        {
        }

        protected virtual void AddInstruments(List<SymbolSearchResultElement> listOfViewableInstruments)
        {
            foreach (var instrument in listOfViewableInstruments)
            {
                // Makes one InstrumentAdded call per instrument, in list order; overrides can
                // replace this loop.
                InstrumentAdded(instrument);
            }
        }

        protected abstract void InstrumentAdded(SymbolSearchResultElement definition);

        /// <summary>A listed instrument's definition changed.</summary>
        protected virtual void InstrumentUpdated(InstrumentDefinitionClass definition)
        {
        }

        protected abstract void ResetGrid();

        /// <summary>The dictionary's dark grid look: grey headers, white rows, static cells.</summary>
        protected void SetBaseGridStyles(GridGroupingControl grid)
        {
            grid.BackColor = Color.Black;
            grid.TopLevelGroupOptions.ShowCaption = false;
            grid.TableOptions.ShowRowHeader = false;
            grid.TableOptions.RecordRowHeight = 17;
            grid.TableOptions.AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.Multiple;
            grid.TableOptions.ListBoxSelectionMode = SelectionMode.MultiExtended;
            grid.TableOptions.GridLineBorder = new GridBorder(GridBorderStyle.Custom, Color.Gray, GridBorderWeight.Thin);
            grid.TableDescriptor.AllowEdit = false;
            grid.TableDescriptor.Appearance.AnyCell.CellType = GridCellTypeName.Static;
            grid.TableDescriptor.Appearance.AnyCell.Font.Facename = "Arial";
            grid.TableDescriptor.Appearance.AnyCell.Font.Size = 8.25f;
            grid.TableDescriptor.Appearance.AnyRecordFieldCell.TextColor = Color.Black;
            grid.TableDescriptor.Appearance.AnyRecordFieldCell.Interior = new Syncfusion.Drawing.BrushInfo(Color.White);
            grid.TableDescriptor.Appearance.AlternateRecordFieldCell.Interior = new Syncfusion.Drawing.BrushInfo(Color.FromArgb(254, 249, 206));
            grid.TableDescriptor.Appearance.AnyHeaderCell.BackColor = Color.FromArgb(61, 61, 61);
            grid.TableDescriptor.Appearance.AnyHeaderCell.TextColor = Color.White;
            grid.TableDescriptor.Appearance.AnyHeaderCell.Font.Bold = true;
        }
    }
}
