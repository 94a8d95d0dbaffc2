using System;
using System.Windows.Forms;

namespace ABCC40_GSD
{
    static class Program
    {
        /// <summary>
        /// FormMain reads the command line itself: a module's IP address as the first argument.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
