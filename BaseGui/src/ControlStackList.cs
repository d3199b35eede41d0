using System.Collections.Generic;
using System.Windows.Forms;

namespace BaseGui
{
	/// <summary>
	/// Controls stacked in one place of the main window. firstUpdate asks for their text to be
	/// filled again on the next update.
	/// </summary>
	public class ControlStackList : List<Control>
	{
		public bool firstUpdate = true;
	}
}
