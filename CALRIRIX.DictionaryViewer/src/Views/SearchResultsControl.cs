/*
 * Holds one result grid per instrument kind. Each section's Tag is compared with a filter string.
 * RenderNow empties every section, routes each result to the section whose Tag equals
 * FilterOf(result), then lays the sections out. OnSearchFilterChanged only records the tick state,
 * which takes effect at the next RenderFlowLayoutSections call.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.Business.Instruments;
using CALRIRIX.DictionaryViewer.Grids;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.DictionaryViewer.Views
{
    /// <summary>
    /// The search results: one section per kind of instrument, stacked from the top, showing only
    /// the kinds that have results and whose filter is ticked.
    /// </summary>
    public class SearchResultsControl : UserControl
    {
        private readonly List<SearchResultsGridControl> _sections = new List<SearchResultsGridControl>();
        /// <summary>
        /// A filter with no entry counts as ticked; only an explicit false hides its section.
        /// </summary>
        private readonly Dictionary<string, bool> _filters = new Dictionary<string, bool>();

        public SearchResultsControl()
        {
            // The order of these calls is the top-to-bottom order of the shown sections.
            AddSection(EGridType.Equity, "EQUITIES", "Equities");
            AddSection(EGridType.Future, "FUTURES", "Futures");
            AddSection(EGridType.Fx, "FX", "FX");
            AddSection(EGridType.Otc, "CFD_OTC", "CFDs");
            AddSection(EGridType.Mtf, "IGMTF", "IG MTF");
        }

        private void AddSection(EGridType gridType, string filter, string title)
        {
            var section = new SearchResultsGridControl(gridType, filter, title, this) { Visible = false };
            _sections.Add(section);
            Controls.Add(section);
        }

        /// <summary>A filter check box changed; its section is hidden while it is unticked.</summary>
        public void OnSearchFilterChanged(string filter, bool selected)
        {
            _filters[filter] = selected;
        }

        public void RenderNow(List<SymbolSearchResultElement> results)
        {
            foreach (var section in _sections)
            {
                section.ResetGrid();
            }
            // Null results are treated as an empty list, so every section is left empty and
            // hidden.
            foreach (var instrument in results ?? new List<SymbolSearchResultElement>())
            {
                // A result whose filter matches no section's Tag is dropped by the ?. call.
                var section = _sections.FirstOrDefault(s => (string)s.Tag == FilterOf(instrument));
                section?.AddInstrument(instrument);
            }
            RenderFlowLayoutSections(Font);
        }

        /// <summary>Lays the shown sections out one below the other.</summary>
        public void RenderFlowLayoutSections(Font font)
        {
            int top = 0;
            foreach (var section in _sections)
            {
                // A filter that is missing from _filters makes TryGetValue false, so the section
                // is not filtered.
                bool filtered = _filters.TryGetValue((string)section.Tag, out var selected) && !selected;
                section.Visible = section.HasInstruments && !filtered;
                if (!section.Visible) continue;
                section.SetFontSize(font);
                section.Location = new Point(0, top);
                section.ShowResults(System.Math.Max(Width, MinimumSize.Width), int.MaxValue);
                // Sections are spaced 4 px apart. Heights 100 and 60 give tops 0 and 104 and a
                // final top of 168.
                top += section.Height + 4;
            }
            // The control's height is the stacked height, but never less than MinimumSize.Height.
            Height = System.Math.Max(top, MinimumSize.Height);
        }

        private static string FilterOf(SymbolSearchResultElement instrument)
        {
            // The checks run in order, so an instrument flagged both future and forex goes to
            // FUTURES. An instrument with no flag set falls through to EQUITIES.
            if (instrument.IsFuture) return "FUTURES";
            if (instrument.IsForex) return "FX";
            if (instrument.IsOTC) return "CFD_OTC";
            if (instrument.IsIGMTF) return "IGMTF";
            return "EQUITIES";
        }
    }
}
