using System;

namespace ChameleonGui
{
    static class Program
    {
        /// <summary>
        /// Runs the Chameleon main window; GuiStart starts it again when it closes asking for a
        /// restart, and then runs what it left to execute on exit.
        /// </summary>
        [STAThread]
        static void Main()
        {
            BaseGui.GuiStart.Run(() => new ChameleonGuiForm());
        }
    }
}
