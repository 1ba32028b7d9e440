/*
 * Enables visual styles and GDI text rendering before any form exists, then runs VFD_Setup.Form1
 * on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace VfdSetup
{
    static class Program
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new VFD_Setup.Form1());
        }
    }
}
