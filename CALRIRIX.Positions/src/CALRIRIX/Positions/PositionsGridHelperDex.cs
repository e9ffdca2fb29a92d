/*
 * Styles a DevExpress grid and its view from a theme. It sets a black grid and empty area, an
 * Arial 8.25 font, and row, alternating-row, header and group colours taken from the theme. It
 * hides the group panel and row indicator, makes rows read-only with multi-select, and adds a
 * filter that keeps only rows whose Visible value is above zero.
 */
using System.Drawing;
using CALRIRIX.CommonControls.ThemeFactory;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace CALRIRIX.Positions
{
    /// <summary>
    /// The look of a DevExpress positions grid, as PositionsGridHelper gives the Syncfusion one:
    /// theme colours, read-only rows, and only the rows the filters leave visible.
    /// </summary>
    class PositionsGridHelper
    {
        public static void Appearance(GridControl theGrid, GridView theView, ITheme theme)
        {
            // A null grid or view leaves everything unchanged. The theme itself is read without a
            // check.
            if (theGrid == null || theView == null)
                return;
            theGrid.BackColor = Color.Black;
            theGrid.Font = new Font("Arial", 8.25F, FontStyle.Regular);
            theView.Appearance.Row.BackColor = theme.RowBack;
            theView.Appearance.Row.ForeColor = theme.RowText;
            theView.Appearance.EvenRow.BackColor = theme.RowBackAlternating;
            theView.Appearance.EvenRow.ForeColor = theme.RowText;
            theView.Appearance.HeaderPanel.BackColor = theme.HeaderBack;
            theView.Appearance.HeaderPanel.ForeColor = theme.RowText;
            theView.Appearance.GroupRow.BackColor = theme.RowBackAlternating;
            theView.Appearance.GroupRow.ForeColor = theme.RowText;
            theView.Appearance.Empty.BackColor = Color.Black;
            // Without this option the EvenRow colours set above are not used, and every row takes
            // the plain Row colours.
            theView.OptionsView.EnableAppearanceEvenRow = true;
            theView.OptionsView.ShowGroupPanel = false;
            theView.OptionsView.ShowIndicator = false;
            theView.OptionsBehavior.Editable = false;
            theView.OptionsSelection.MultiSelect = true;
            // FilterSet.ApplyFilters writes 1 or 0 into each row's Visible, so this hides exactly
            // the rows that some filter form rejected.
            theView.ActiveFilterString = "[Visible] > 0";
        }
    }
}
