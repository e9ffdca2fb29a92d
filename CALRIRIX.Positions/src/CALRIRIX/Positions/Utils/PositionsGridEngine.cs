using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.Positions.Utils
{
    /// <summary>
    /// Supplies the grouping grid with PositionsGridEngine, whose overrides build record rows,
    /// caption rows and column header rows as the Grouping row types. Each override passes its
    /// parent section straight to the new row.
    /// </summary>
    public class PositionsGridEngineFactory : GridEngineFactoryBase
    {
        /// <summary>
        /// Create a GroupingEngine
        /// </summary>
        public override GridEngine CreateEngine()
        {
            return new PositionsGridEngine();
        }
    }

    public class PositionsGridEngine : GridEngine
    {
        public override RecordRow CreateRecordRow(RecordRowsPart parent)
        {
            return new GroupingRecordRow(parent);
        }

        public override CaptionRow CreateCaptionRow(CaptionSection parent)
        {
            return new GroupingCaptionRow(parent);
        }

        public override ColumnHeaderRow CreateColumnHeaderRow(ColumnHeaderSection parent)
        {
            return new GroupingColumnHeaderRow(parent);
        }
    }
}
