/*
 * Starts the WinForms app. Localizer.Initialize runs before Form1 is created, and a missing locale
 * throws before any window appears.
 */
using System;
using System.Windows.Forms;

namespace AIChatViewer
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Localizer.Initialize();
            Application.Run(new Form1());
        }
    }
}
