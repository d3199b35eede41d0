using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace CommsLibrary
{
	internal delegate void DataSendEventHandler(object sender, DataSendEventArgs args);
	internal delegate void DataRecievedEventHandler(object sender, DataRecievedEventArgs args);
	
	/// <summary>
	/// Does basic reading/writing on a serial port
	/// </summary>
	[ComVisible(false)]
	public interface ISerial
	{
		/// <summary>
		/// The model prompt found during Open, with trailing whitespace removed.
		/// </summary>
		string promptText {get;}
		bool connected {get;}
		bool IsOpen {get;} 
		string PortName {get; set;}
		string IPAddress {get; set;}
		int BaudRate {get; set;}
		System.DateTime lastReply {get; set;}
		System.DateTime lastQuery {get; set;}
		int ReadTimeout {get; set;}

		bool SendCommand(string command);
		bool Transaction(string command, out string reply);
		bool Transaction(string command, Stream stream, out string reply);
		bool GetParam(string query, out string param);
		bool GetParam(string query, out int param);	
		bool GetParam(string query, out float param);	
		/// <summary>
		/// Sets a device parameter: "cmd=value", the value written with format (see SerialParam).
		/// </summary>
		bool SetParam(string cmd, float value, string format, out string reply);
		/// <summary>
		/// Milliseconds GetMutex waits for the link; raised above DefaultMutexTimeout while a
		/// caller needs long exclusive use.
		/// </summary>
		int MutexTimeout {get; set;}
		int DefaultMutexTimeout {get;}
		
		void Open();
		void Close();
		void WriteLine(string text);
		string ReadLine();
		int ReadByte();
		void WriteByte(char ch);
		int Read(byte[] buffer, int offset, int size);
		/// <summary>
		/// Callers that talk to the port directly should take this first and release it with
		/// ReleaseMutex afterwards.
		/// </summary>
		bool GetMutex();
		void ReleaseMutex();
	}

	/// <summary>
	/// Writes a parameter value for a "cmd=value" command.
	/// </summary>
	public static class SerialParam
	{
		/// <summary>
		/// SetParam without the reply.
		/// </summary>
		public static bool SetParam(this ISerial port, string cmd, float value, string format)
		{
			string reply;
			return port.SetParam(cmd, value, format, out reply);
		}

		/// <summary>
		/// Invariant culture. No format gives the shortest exact text; a "d" format rounds to a
		/// whole number (2.6 with "d" gives "3"); other .NET formats are applied as given, and one
		/// that yields no digits (a unit name, say) falls back to the plain value.
		/// </summary>
		public static string Format(float value, string format)
		{
			System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
			if (string.IsNullOrEmpty(format))
				return value.ToString(inv);
			if (format[0] == 'd' || format[0] == 'D')
				return ((int)System.Math.Round(value)).ToString(format, inv);
			string text;
			try { text = value.ToString(format, inv); }
			catch (System.FormatException) { text = ""; }
			foreach (char c in text)
				if (char.IsDigit(c)) return text;
			return value.ToString(inv);
		}
	}
}
