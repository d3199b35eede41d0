/*
 * Starts the program by handing GuiStart.Run a factory for its main form.
 */
using System;

namespace PtarmiganGui
{
    static class Program
    {
        [STAThread]
        static void Main() { BaseGui.GuiStart.Run(() => new PtarmiganGuiForm()); }
    }
}
