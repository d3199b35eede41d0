using System;
using System.Runtime.InteropServices;

namespace BaseGui
{
	/// <summary>
	/// The main window's COM interface: the remote capabilities of BaseGuiForm for an outside client.
	/// </summary>
	[ComVisible(true)]
	public interface _BaseGuiForm
	{
		/// <summary>
		/// The member order sets the COM interface slots that clients bind to. Add new members at
		/// the end and do not reorder existing ones.
		/// </summary>
		bool SendCommand(string command);
		bool Transaction(string command, out string reply);
		int GetIntParam(string query);
		bool GetParam(string query, out int param);
		bool GetParam(string query, out double param);
		bool GetParam(string query, out string param);
		bool Connect();
		bool Connected { get; }
		DateTime ViewDataFrom { get; set; }
		DateTime ViewDataTo { get; set; }
		void Show();
		void Hide();
		void Minimize();
		void Restore();
		bool Confirmations { get; set; }
		bool HideInsteadOfClose { get; set; }
		bool IsVisible { get; set; }
		int ConnectionTimeout { get; set; }
		bool IsDisposed { get; }
		bool TopMost { get; set; }
		bool ControlBox { get; set; }
	}
}
