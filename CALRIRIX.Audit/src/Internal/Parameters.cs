using CALRIRIX.GeneralFunctionLibrary.Launcher;

namespace CALRIRIX.Audit.Internal
{
    /// <summary>
    /// What the audit is opened with: the launcher's arguments "&lt;ClientOrderID&gt;id&lt;/ClientOrderID&gt;".
    /// </summary>
    public class Parameters
    {
        public Parameters(PluginParameters parameters)
        {
            ClientOrderID = parameters?.GetValue("ClientOrderID") ?? string.Empty;
        }

        public string ClientOrderID { get; private set; }
    }
}
