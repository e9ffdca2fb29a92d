using CALRIRIX.GeneralFunctionLibrary.Launcher;

namespace CALRIRIX.FenmeVan
{
    /// <summary>
    /// The L2 window's parameters: the symbol it shows, with the launcher's additional parameters.
    /// </summary>
    public class FenmeVanPluginParameters : PluginParameters
    {
        public FenmeVanPluginParameters(string symbol, string additionalParameters)
            : base(additionalParameters)
        {
            Symbol = symbol;
        }

        public string Symbol { get; private set; }
    }
}
