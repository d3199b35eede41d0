using System;

namespace WelcomeGui
{
	static class Program
	{
		/// <summary>
		/// Windows Forms requires a single-threaded apartment on the main thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Same start path as the power meter program, but with the welcome form.
			BaseGui.GuiStart.Run(() => new BaseGui.WelcomeForm());
		}
	}
}
