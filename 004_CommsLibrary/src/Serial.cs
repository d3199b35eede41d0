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
}
