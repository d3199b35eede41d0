/*
 * Opens a serial link to a laser controller by trying one baud rate after another until the device
 * answers a known query. Open reads the device's reply to decide between a semicolon-terminated
 * protocol and a CR/LF one. It records the prompt text, turns echo and prompt off, and sets the
 * flags that later reads depend on. Close undoes the echo and prompt changes. Transaction resends
 * them after failures. Each of these steps runs only while GetMutex is held.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace CommsLibrary
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class LaserSerialPort : SerialCom, ISerial
	{
		private bool _connected;
		/// <summary>
		/// Open sets this to true when it starts. The loop stops as soon as it is false, and the
		/// connect-or-close step after the loop is then skipped.
		/// </summary>
		public bool attemptConnection = true;
		/// <summary>
		/// Open gives up after this many tries (each at the next baud rate).
		/// </summary>
		public int maxConnectionAttempts = 0x10;
		private string _promptText = "";
		/// <summary>
		/// Holds the baud rate of the last successful Open, and 0 otherwise. Close sends "B=" with
		/// this value only when BaudRate differs from it.
		/// </summary>
		private int originalBaudrate;
		
		public string promptText {get{return _promptText;}}
		public bool connected {get{return _connected;}}
		public string IPAddress {get{return "";} set{}}
	
		public LaserSerialPort(string portName) :
			base(portName)
		{
		}
		
		/// <summary>
		/// Starts at construction time, so Transaction's recovery writes cannot fire within 10
		/// seconds of creating the port.
		/// </summary>
		private System.DateTime lastEchoTime = System.DateTime.Now;
		
		public void Open()
		{
			if(GetMutex())
			{
				int originalBaud = BaudRate;
				int iter = 0;
				bool success = false;
				_connected = false;
				originalBaudrate = 0;
				attemptConnection = true;
				UseChecksums = CheckSum.None;
	
				// Each attempt reopens the port at the current rate. A rate missing from the
				// switch below stays the same on every attempt.
				while(!success && attemptConnection && (iter++ < maxConnectionAttempts))	// try all baudrates
				{
					BaudRate = originalBaud;
					base.Close();
					base.Open();
					if(IsOpen)
					{
						// Any exception while probing leaves success false, so the attempt counts
						// as failed and the next rate is tried.
						try
						{
							ReadExisting();
							delayBetweenBytes = 50;
							WriteLine("");
							Thread.Sleep(200);
							string line = ReadExisting();
							// IndexOf > 0 means a match at position 0 does not count.
							if((BaudRate == 9600) && (line.IndexOf("Paladin>") > 0))
							{
								Write(">=0\r");
								Thread.Sleep(100);
								line = ReadExisting();
								Write(">=0\r");
								Thread.Sleep(100);
								line = ReadExisting();
							}
							// A ';' in the reply selects the semicolon protocol. ?KTALL replies
							// are split on '|', and GetUpperBound(0) >= 4 requires at least five
							// fields before field 4 is tested.
							if((BaudRate == 9600) && (line.IndexOf(";") >= 0))
							{
								ReadTimeout = 10000;
								NewLine = ";";
								WriteLine("");
								line = ReadLine();
								WriteLine("");
								line = ReadLine();
								WriteLine("?KTALL");
								line = ReadLine();
								string[] rsp = line.Split('|');
								if(rsp.GetUpperBound(0) >= 4)
								{
									if(rsp[4].StartsWith("Javelin"))
									{
										_promptText = "Javelin>";
										success = true;
									}
									else if(rsp[4].StartsWith("Paladin"))
									{
										_promptText = "Paladin>";
										success = true;
									}
									if(success)
									{
										readTwoNewlines = true;
										ReadTimeout = 10000;
										minTimeBetweenQueries = 50;
										delayBetweenBytes = 0;
										expectEcho = false;
									}
								}
								else
								{
									line = ReadExisting();
								}
							}
							else
							{
								WriteLine("");
								Thread.Sleep(200);
								line = ReadExisting();
							}
							// Falls back to the CR/LF protocol at any rate, and also at 9600 when
							// the semicolon probe found no known name.
							if(!success)
							{
								delayBetweenBytes = 0;
								NewLine = "\r\n";
								WriteLine("");
								Thread.Sleep(100);
								line = ReadExisting();
								// A blank line answered with two CR/LFs sets readTwoNewlines.
								// Later steps then call ReadLine a second time after each command
								// to consume the extra line ending.
								if(line.StartsWith("\r\n\r\n"))
								{
									readTwoNewlines = true;
								}
								else
								{
									readTwoNewlines = false;
								}
								sendTwoNewlines = false;
	
								Thread.Sleep(100);
								ReadExisting();
								WriteLine("");
								Thread.Sleep(100);
								ReadExisting();
								WriteLine("");
								line = ReadLine();
								Thread.Sleep(100);
								ReadExisting();
								WriteLine("PROMPT=1");
								Thread.Sleep(100);
								line = ReadLine();
								// If the reply reports checksums, the "EP=0" text found in that
								// reply is sent back. If it is absent or at position 0, a fixed
								// command is sent instead.
								if(UseChecksums==CheckSum.None && line.IndexOf("Checksums are enabled")>=0)
								{
									int epIndex = line.IndexOf("EP=0");
									if(epIndex>0)
									{
										WriteLine(line.Substring(epIndex));
									}
									else
									{
										WriteLine("EP=0:0A6");
									}
									line = ReadLine();
									line = ReadExisting();
									
									WriteLine("PROMPT=1");
									line = ReadLine();
								}
								if(readTwoNewlines)	line = ReadLine();
								WriteLine("E=1");				// turn off echo
								Thread.Sleep(100);
								line = ReadLine();
								if(readTwoNewlines)	line = ReadLine();
								WriteLine("");
								Thread.Sleep(100);
								_promptText = ReadLine();
								if(readTwoNewlines)	line = ReadLine();
								Thread.Sleep(100);
								_promptText = _promptText.TrimEnd();
								// An empty prompt is read again with ReadExisting after sending
								// the LAGOPUS and Prompt commands, and the same commands are then
								// reversed.
								if(_promptText == "")
								{
									SendCommand("LAGOPUS=1");
									SendCommand("Prompt=1");
									WriteLine("");
									Thread.Sleep(100);
									_promptText = ReadExisting();
									_promptText = _promptText.Trim();
									SendCommand("Prompt=0");
									SendCommand("LAGOPUS=0");
								}
							
								WriteLine("PROMPT=0");
								Thread.Sleep(100);
								line = ReadLine();
								if(readTwoNewlines)	line = ReadLine();
								WriteLine("");	// send a <cr> after turning off the prompt
								Thread.Sleep(100);
								line = ReadLine();
								if(readTwoNewlines)	line = ReadLine();
	
								string strParam;
								float param;
								// The prompt text chooses which query confirms the link.
								// GetParam's result becomes success.
								if(_promptText == "HARMONICS>")
								{
									success = GetParam("?SWVER", out strParam);
								}
								else if(_promptText == "Ptarmigan>")
								{
									WriteLine("");
									Thread.Sleep(100);
									line = ReadExisting();
									if((line != "\r\n") && (line != " \r\n"))
									{
										SendCommand("LAGOPUS=1");
										SendCommand("Prompt=0");
										SendCommand("LAGOPUS=0");
									}
									success = GetParam("?IDL1I", out param);
								}
								else if(_promptText == "PIRANHASD>" || _promptText == "DAYTONASD>" || _promptText == "PIRANHAHD>" || _promptText == "DAYTONAHD>" || _promptText == "PIRANHAFB1>" || _promptText == "DAYTONAFB1>" || _promptText == "PIRANHAFB2>" || _promptText == "DAYTONAFB2>")
								{
									success = GetParam("?SV", out strParam);
								}
								else if(_promptText == "GROUSE>")
								{
									success = GetParam("?SV", out strParam);
								}
								else if(_promptText == "Paladin>")
								{
									success = GetParam("?KTALL", out strParam);
								}
								else
								{
									success = GetParam("?C", out param);
								}
								// A failed check is retried with "?C" after setting
								// sendTwoNewlines.
								if(!success)
								{
									sendTwoNewlines = true;
									success = GetParam("?C", out param);
								}
							}
						}
						catch(Exception)
						{
						}
					}
					if(!success)
					{
						try{ base.Close();}catch(IOException){}
	
						// Steps through the baud cycle. Starting at 9600, the 16 attempts try
						// 9600, 19200, 38400, 57600, 115200, 1200, 2400 and 4800, then repeat that
						// cycle once.
						switch(originalBaud)
						{
							case 1200: originalBaud = 2400; break;
							case 2400: originalBaud = 4800; break;
							case 4800: originalBaud = 9600; break;
							case 9600: originalBaud = 19200; break;
							case 19200: originalBaud = 38400; break;
							case 38400: originalBaud = 57600; break;
							case 57600: originalBaud = 115200; break;
							case 115200: originalBaud = 1200; break;
						}
					}
				}
				if(attemptConnection)
				{
					if(success)
					{
						_connected = true;
						originalBaudrate = BaudRate;
					}
					else
					{
						_connected = false;
						base.Close();
					}
				}
				ReleaseMutex();
			}
		}

		/// <summary>
		/// Restores echo, prompt and baud only when connected, not in semicolon mode, and holding
		/// the mutex. It always clears _connected and closes the port.
		/// </summary>
		public void Close()
		{
			// turn off echo and reset prompt
			if(connected && (NewLine != ";") && GetMutex())
			{
				try
				{
					UseChecksums = CheckSum.None;
					WriteLine("E=1");
					ReadLine();
					WriteLine("PROMPT=1");
					if(originalBaudrate != BaudRate)
					{
						WriteLine("B=" + originalBaudrate.ToString());
						BaudRate = originalBaudrate;
					}
				}
				catch(Exception)
				{
				}
				ReleaseMutex();
			}
			_connected = false;
			base.Close();
		}
		
		/// <summary>
		/// After a failed transaction, resends E=1 and PROMPT=0 at most once every 10 seconds. For
		/// failures 3 s apart, once one resend fires, the following failures skip it until 10 s
		/// have passed.
		/// </summary>
		public override bool Transaction(string command, Stream stream, out string reply)
		{
			bool success = base.Transaction(command, stream, out reply);
			if(!success)
			{
				TimeSpan ts = System.DateTime.Now - lastEchoTime;
				if(IsOpen && (ts.TotalSeconds > 10))
				{
					try
					{
						lastEchoTime = System.DateTime.Now;
						WriteLine("E=1");
						Thread.Sleep(100);
						WriteLine("PROMPT=0");
						Thread.Sleep(100);
					}
					catch(Exception)
					{
					}
				}
			}
			return success;
		}
		
		public override bool Transaction(string command, out string reply)
		{
			return Transaction(command, null, out reply);
		}
		
		/// <summary>
		/// Sends one character through the char-array Write overload.
		/// </summary>
		public void WriteByte(char ch)
		{
			char[] data = {ch};
			base.Write(data, 0, 1);
		}

		#region ISerial Members

		bool ISerial.IsOpen {get{return this.IsOpen;}}

		string ISerial.PortName
		{
			get{return this.PortName;}
			set{this.PortName = value;}
		}

		int ISerial.ReadTimeout
		{
			get{return this.ReadTimeout;}
			set{this.ReadTimeout = value;}
		}

		void ISerial.WriteLine(string text) {this.WriteLine(text);}
		/// <summary>
		/// Calls base.ReadLine directly, so any ReadLine defined in this class is bypassed.
		/// </summary>
		string ISerial.ReadLine() {return base.ReadLine();}

		int ISerial.ReadByte() {return this.ReadByte();}
		int ISerial.Read(byte[] buffer, int offset, int size) {return this.Read(buffer, offset, size);}

		#endregion
	}
}
