/*
 * Turns on visual styles and GDI+ text rendering before any window exists, then runs the main
 * window's message loop until that window closes.
 */
#region

using System;
using System.Windows.Forms;

#endregion

namespace IPviaEmail
{
    internal static class Program
    {
        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }
    }
}
