/*
 * Sets the UI thread to British English culture, then runs AlertsForm as the main window, blocking
 * until it closes.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

namespace CALRIRIX.AlertsUI
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Applied before any form exists, so dates and numbers on this thread format
            // day-first, e.g. 31/12/2024.
            CultureInfo _Culture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentCulture = _Culture;
            Thread.CurrentThread.CurrentUICulture = _Culture;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new AlertsForm());
        }
    }
}
