/*
 * Sets the working folder, visual styles and the user's configuration, then runs the main window
 * until it closes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;

[assembly: InternalsVisibleTo("CALRIRIX.Tests")]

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
            // Restores the user's settings before MainForm is built, and so before the window
            // loads its layout.
            RemoteConfigService.Instance.RestoreUserConfig();
            Application.Run(new MainForm());
        }
    }
}
