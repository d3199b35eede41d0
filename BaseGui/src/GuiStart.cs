using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace BaseGui
{
	/// <summary>
	/// What each program's Main does: runs its main window, starts a new one while the closed window
	/// asks for a restart, then runs what it left in executeOnExit (e.g. a downloaded installer).
	/// </summary>
	public static class GuiStart
	{
		public static void Run(Func<BaseGuiForm> newForm)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			BaseGuiForm form;
			do
			{
				form = newForm();
				Application.Run(form);
			}
			while (form.restartGui);
			if (form.executeOnExit != "")
				Process.Start(form.executeOnExit);
		}
	}
}
