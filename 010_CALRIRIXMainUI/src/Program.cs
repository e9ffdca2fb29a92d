using System;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;

namespace CALRIRIX.MainUI
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // The settings paths (.\Config\<account>\...) are relative to the program's folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            RemoteConfigService.Instance.RestoreUserConfig();
            Application.Run(new MainForm());
        }
    }
}
