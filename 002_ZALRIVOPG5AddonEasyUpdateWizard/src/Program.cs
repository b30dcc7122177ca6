using System;
using System.Windows.Forms;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Command-line arguments go to the main form, and the application ends when that form
            // closes.
            Application.Run(new mainFrm(args));
        }
    }
}
