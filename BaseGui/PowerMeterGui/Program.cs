using System;

namespace PowerMeterGui
{
	static class Program
	{
		/// <summary>
		/// Windows Forms requires a single-threaded apartment on the main thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// The form is passed as a factory, and GuiStart builds it.
			BaseGui.GuiStart.Run(() => new BaseGui.PowerMeterGuiForm());
		}
	}
}
