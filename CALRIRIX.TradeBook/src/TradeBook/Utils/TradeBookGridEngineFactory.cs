/*
 * Supplies TradeBookGridEngine instances to the grid, and reports through IsDefault that it is not
 * the default factory.
 */
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace CALRIRIX.TradeBook.Utils
{
    public sealed class TradeBookGridEngineFactory : GridEngineFactoryBase
    {
        public override bool IsDefault
        {
            get
            {
                return false;
            }
        }

        public override GridEngine CreateEngine()
        {
            return new TradeBookGridEngine();
        }
    }
}
