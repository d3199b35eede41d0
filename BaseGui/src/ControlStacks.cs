using System.Collections.Generic;

namespace BaseGui
{
	/// <summary>
	/// The main window's control stacks by name.
	/// </summary>
	public class ControlStacks : Dictionary<string, ControlStackList>
	{
	}
}
