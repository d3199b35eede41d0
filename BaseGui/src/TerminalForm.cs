/*
 * Terminal child window filled by a TerminalControl, which the constructor attaches to the data
 * logger's serial link.
 */
using System.Drawing;
using System.Windows.Forms;
using CommsLibrary;
using DraveLia;

namespace BaseGui
{
	/// <summary>
	/// A command terminal to the connected device.
	/// </summary>
	public class TerminalForm : GuiChildForm
	{
		public TerminalControl textBox;

		public TerminalForm(BaseGuiForm baseGuiForm) : base(baseGuiForm)
		{
			textBox = new TerminalControl { Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
			Controls.Add(textBox);
			ClientSize = new Size(520, 300);
			Text = "Terminal";
			Connect(baseGuiForm.dataLogger.iSerial);
		}

		/// <summary>
		/// Only forwards to the control, so an open terminal can be pointed at another ISerial.
		/// </summary>
		public void Connect(ISerial iSerial)
		{
			textBox.Connect(iSerial);
		}
	}
}
