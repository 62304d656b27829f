using System;
using System.Windows.Forms;

namespace NowhereLib
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles must be enabled before the first form is created, or its controls use
            // the unthemed look.
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
