using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.Xml;
using CommsLibrary;

namespace BaseGui
{
	/// <summary>
	/// Command prompt with optional character echo and:
	/// <br/>prompt
	/// <br/>termination of commands
	/// <br/>syntax checking
	/// <br/>error messages
	/// <br/>optional parallel streaming output
	/// <br/>optional checksums
	/// </summary>
	public class CommandPrompt
	{
		public delegate void CloseDelegate(CommandPrompt session);

		public enum Streaming
		{
			Parallel = 0,
			Serial = 1,
		}

		protected System.IO.Stream stream;
		public String promptText = "PatientCare:";
		public Streaming streaming = Streaming.Parallel;
		public bool semicolonLineEnd = false;
		private Thread listenThread;
		public bool listenThreadRunning = false;
		public bool telnetSession = false;
		public TcpClient tcpClient;
		public String name = "";

		private int maxLength = 5000;

		private CloseDelegate onClose;

		protected bool runListenThread = true;

		public DateTime listenThreadTime = DateTime.Now;

		private String password = "";

		public String TelnetPassword
		{
			set { password = value; }
		}

		public event CloseDelegate closeEvent
		{
			add { onClose += value; }
			remove { onClose -= value; }
		}

		public bool echo = true;
		public bool prompt = true;
		protected NotificationDetails.Level debugLevel = NotificationDetails.Level.None;

		public DateTime lastQueryTime = DateTime.Now;

		private CheckSum useChecksums = CheckSum.None;

		private CRC8 crc8 = new CRC8();
		// The last notification sent
		private string prefix = "";
		// The letter used to prefix each notification
		private char prefixChar = '0';
		// The letter used to prefix each row of the debug text
		private char debugCharPrefix = '0';
		// The last reply sent, returned again on RESEND
		private string lastReply = "";

		public CheckSum UseChecksums
		{
			get { return useChecksums; }
			set
			{
				// Switching checksums off turns echo and prompt back on, so a human session
				// becomes usable again.
				if (useChecksums != value)
				{
					if (value == CheckSum.None)
					{
						echo = true;
						prompt = true;
					}
					useChecksums = value;
				}
			}
		}

		public CommandPrompt()
		{
		}

		public void Open()
		{
			if (tcpClient != null)
				Open(tcpClient.GetStream());
		}

		public virtual void Open(System.IO.Stream stream)
		{
			if (!listenThreadRunning)
			{
				this.stream = stream;
				runListenThread = true;
				listenThread = new Thread(listenProc);
				listenThread.Name = "Command prompt";
				listenThread.Priority = ThreadPriority.AboveNormal;
				listenThread.Start();
			}
			// Set even when the thread is already running, so a second Open call only keeps the
			// flag true.
			listenThreadRunning = true;
		}

		public void Close()
		{
			Close(false);
		}

		public void Close(bool waitUntilClosed)
		{
			if (listenThreadRunning)
			{
				String CR_LF = "\r\n";
				Write("Closing..."+CR_LF);
			}
			runListenThread = false;
			stream.Close();
			if( telnetSession && tcpClient != null) tcpClient.Close();
			if (waitUntilClosed)
			{
				int t = 0;
				while (listenThreadRunning)
				{
					// Fifty waits of 100 ms each, so this returns after about five seconds even if
					// the thread is still running.
					if (t++ >= 50) break; // wait no more than 5s
					Thread.Sleep(100);
				}
			}
		}

		/// <summary>
		/// Listens for incoming commands and dispatches them to the relevant method to respond to them.
		/// </summary>
		private void listenProc()
		{
			byte[] b = new byte[1];
			char c;
			bool checkSumWaiting = false;
			StringBuilder command = new StringBuilder();
			String CR_LF = "\r\n";
			if (telnetSession)
			{
				// If telnet, print the header message
				Write("Patient monitor management command prompt"+CR_LF+"Version 1.0 Copyright Contoso Health 2006"+CR_LF);
				if (password != "")
				{
					checkPassword();
				}
			}
			if (runListenThread)
			{
				int wait = 0;
				// Waits up to one second, in ten 100 ms steps, for a prompt text to be assigned
				// before the first prompt is shown.
				while (promptText == "" && wait++ < 10)
				{
					Thread.Sleep(100);
				}
				if (prompt && promptText != "")
				{
					Write(CR_LF + promptText);
				}
			}
			while (runListenThread)
			{
				listenThreadTime = System.DateTime.Now;
				try
				{
					// At end of stream ReadByte returns -1, and the cast turns it into 0xFFFF,
					// which is tested below.
					c = (char)stream.ReadByte();
					if( c != '\n' && c != 0)	// LF or terminator are not echoed  
					{
						if (c == '\r' || (semicolonLineEnd && c == ';'))
						{
							checkSumWaiting = true;
							lastQueryTime = System.DateTime.Now;
						}
						else if (c == (char)8) // backspace character
						{
							if (command.Length > 0)
							{
								command = command.Remove(command.Length - 1, 1);
								if (telnetSession) Write(" \b");
								else Write("\b \b");
							}
							else if (telnetSession) Write("\a");	// ring bell
						}
						else
						{
							// an up or down arrow completes the command
							if ((c == 'A' || c == 'B')
								&& command.Length >= 2
								&& command[command.Length - 1] == '['
								&& command[command.Length - 2] == (char)27)
							{
								command.Append(c);
								checkSumWaiting = true;
							}
							// Terminate loop if the stream has ended with no carriage return
							else if (c == (char)0xFFFF && telnetSession)
							{
								runListenThread = false;
								stream.Close();
								if(tcpClient != null) tcpClient.Close();
							}

							// Only add the character if it will not cause an overflow
							else if (command.Length < maxLength)
							{
								if (c >= ' ' && c <= '~' || c == (char)27)
								{
									command.Append(c);
									if (echo)
									{
										// Escape, a '[' right after escape, and the character
										// after escape-'[' are kept in the buffer but never
										// echoed.
										if (c != (char)27
											&& (c != '[' || command.Length < 2 || command[command.Length - 2] != (char)27)
											&& (command.Length < 3 || command[command.Length - 2] != '[' || command[command.Length - 3] != (char)27))
										{
											// do not display escape, '[' nor 'A' (immediately preceded by '[' and escape)
											if (command.Length > 7 && command.ToString().ToUpper().StartsWith("PASSWORD"))
											{
												if (telnetSession) Write("*");
												else Write("X");
											}
											else
											{
												b[0] = (byte)c;
												stream.Write(b, 0, 1);
											}
												
										}
									}
									else if (telnetSession && command.Length > 7 && command.ToString().ToUpper().StartsWith("PASSWORD"))
										Write("*");	// indicate typing, but not content
								}
							}
						}
					}
					if (checkSumWaiting)
					{
						String reply;
						if (command.Length < maxLength)
						{
							// Dispatch the command to the relevant method
							executeCommand(command.ToString(), out reply);
							command = new StringBuilder();
						}
						else if (useChecksums != CheckSum.None)
						{
							reply = "Command too long. Checksum will not be sent.";
							command = new StringBuilder();
						}
						else
						{
							reply = "Command too long.";
							reply = crc8.AddChecksum(reply);
							command = new StringBuilder();
						}
						if (runListenThread && reply != null)
						{
							Write(reply);
						}
						checkSumWaiting = false;
					}
				}
				catch(System.TimeoutException)
				{
				}
				catch(System.IO.IOException)
				{
					if (telnetSession)
					{
						runListenThread = false;
						stream.Close();
						if (tcpClient != null) tcpClient.Close();
					}
				}
				catch (ObjectDisposedException)
				{
					if (telnetSession)
					{
						runListenThread = false;
						stream.Close();
						if (tcpClient != null) tcpClient.Close();
					}
				}
			}

			// The handlers are called before the stream is closed for the last time.
			if (onClose != null)
				onClose(this);
			stream.Close();

			// make sure we are actually disconnected	
			if( tcpClient != null) tcpClient.Close();	
			listenThreadRunning = false;
		}

		private void checkPassword()
		{
			// The 60 second limit is checked only when a read times out, so it needs the stream to
			// have a read timeout.
			DateTime start = System.DateTime.UtcNow;
			String input = "";

			Write("\r\nPassword:");
			Boolean received = false;
			while (runListenThread & !received)
			{
				try
				{
					char c = (char)stream.ReadByte();
					// ignore LFs and NULLs 
					if (c != '\n' && c != (char)0)
					{
						if (c == '\r' || (semicolonLineEnd && c == ';'))
						{
							// A single wrong entry ends the session; there is no retry.
							if (input == password) received = true;
							else
							{
								Write("\r\nThe password you entered was incorrect.");
								runListenThread = false;
							}
						}
						else if (c == (char)8) // backspace character
						{
							if (input.Length > 0)
							{
								input = input.Remove(input.Length - 1, 1);
								Write(" \b");
							}
							else Write("\a");	// ring bell
						}
						else
						{
							Write("*");
							input += c.ToString();
						}
					}
				}
				catch (System.TimeoutException)
				{
					if ((System.DateTime.UtcNow - start).TotalSeconds >= 60)
					{
						Write("\r\nAre you still there?");
						runListenThread = false;
					}
				}
				catch (System.IO.IOException)
				{
					runListenThread = false;
				}
				catch (ObjectDisposedException)
				{
					runListenThread = false;
				}
			}
			if (!runListenThread)
			{
				stream.Close();
				if (tcpClient != null) tcpClient.Close();
			}
		}

		/// <summary>
		/// Writes text to the output stream
		/// </summary>
		/// <param name="text">
		/// A <see cref="System.String"/>
		/// </param>
		protected void Write(string text)
		{
			// Each char is cut down to its low byte, so characters above 255 do not go out as they
			// were typed.
			byte[] b = new byte[text.Length];
			int i = 0;
			foreach(char c in text)
				b[i++] = (byte)c;
			try
			{
				stream.Write(b, 0, text.Length);
			}
			catch (System.IO.IOException)
			{
				if (telnetSession)
				{
					runListenThread = false;
				}
			}
			catch (ObjectDisposedException)
			{
				if (telnetSession)
				{
					runListenThread = false;
				}
			}
		}

		public void SendNotification(String text)
		{

			if (useChecksums != CheckSum.None)
			{
				// Advances the notification letter. With CRC8 or CRC16 it cycles 0-9, A-Z, a-z and
				// then back to 0; with plain checksums it cycles 0-9 only. For example, '9' + 1
				// gives ':', which becomes 'A' here, or '0' under plain checksums.
				prefixChar++;
				if (prefixChar == ':')	// if at 9, increment to : then convert to A or 0
				{
					if (useChecksums >= CheckSum.CRC8)
						prefixChar = 'A';
					else prefixChar = '0';
				}
				else if (prefixChar == '[')	// if at Z, increment to [ then convert to a
					prefixChar = 'a';
				else if (prefixChar == '{')	// if at z, increment to { then convert to 0
					prefixChar = '0';
				StringBuilder line = new StringBuilder();
				line.Append(text);
				line.Append(":");
				line.Append(prefixChar);
				// The checksum covers the text, the colon and the letter, so a receiver must
				// verify the whole line before the CR+LF.
				line.Append(crc8.CalculateChecksum(line.ToString()));
				line.Append("\r\n");
				String lineToSend = line.ToString();
				this.Write(lineToSend);
				// Kept so that a CHECK carrying this same letter can send this line again.
				prefix = lineToSend;
			}
		}

		public void DebugText(NotificationDetails notificationDetails)
		{
			if (useChecksums != CheckSum.None)
			{
				if (notificationDetails.level <= debugLevel)
				{
					// Debug rows use their own letter sequence, so they do not disturb the
					// notification letter that CHECK compares against.
					debugCharPrefix++;
					if (debugCharPrefix == ':')	// if at 9, increment to : then convert to A or 0
					{
						if (useChecksums >= CheckSum.CRC8)
							debugCharPrefix = 'A';
						else debugCharPrefix = '0';
					}
					else if (debugCharPrefix == '[')	// if at Z, increment to [ then convert to a
						debugCharPrefix = 'a';
					else if (debugCharPrefix == '{')	// if at z, increment to { then convert to 0
						debugCharPrefix = '0';
					StringBuilder line = new StringBuilder();
					// Ticks divided by 10,000,000 gives whole seconds, written as at least eight
					// hex digits. For example, 10,000,000,000 ticks becomes 1000 seconds, sent as
					// 000003E8.
					line.Append((notificationDetails.sent.Ticks / 10000000).ToString("X8"));
					line.Append(',');
					line.Append((int)notificationDetails.level);
					line.Append(',');
					line.Append(notificationDetails.text);
					line.Append(":");
					line.Append(debugCharPrefix);
					line.Append(crc8.CalculateChecksum(line.ToString()));
					line.Append("\r\n");
					String lineToSend = line.ToString();
					this.Write(lineToSend);
				}
			}
		}

		private void executeCommand(String command, out String reply)
		{
			reply = "";
			char key = nextToken(ref command);
			if (key == 'A' || key == 'B')
			{
				arrowKeyCommand(key, ref command, out reply);
				return;
			}

			if (command != "")
			{
				if (useChecksums != CheckSum.None)
				{
					// Handle the checksum and syntax checking
					if (command.Length >= 4 && command[command.Length - 4] == ':' && Char.IsLetterOrDigit(command[command.Length - 3]))
					{
						char check = command[command.Length - 3];
						// Only perform the command if the checksum is valid
						if (crc8.VerifyChecksum(command))
						{
							// The checksum is stripped to obtain the original command to process
							command = command.Substring(0, command.Length - 4);
							if (command == "RESEND")
							{
								// Resends the stored reply exactly as it was, with its original
								// letter and checksum.
								reply = lastReply;
							}
							else if (command.StartsWith("NACK"))
							{
								// A null reply makes the listener write nothing at all, not even a
								// line end or a prompt.
								reply = null;
							}
							else if (command == "CHECK")
							{
								// Resend the last notification if its letter matches
								if (prefixChar == check) reply = prefix;
								else reply = "";
							}
							else
							{
								ProcessCommand(command, CommandPrompt.Streaming.Serial, out reply);
								if (reply == "")
								{
									reply = "OK";
								}
								else
								{
									reply = reply + "\r\n";
								}
								// The return value is appended with a checksum value and sent back
								reply = reply + check;
								reply = crc8.AddChecksum(reply);
								// Only replies from ProcessCommand are stored. RESEND, NACK and
								// CHECK leave the stored reply unchanged.
								lastReply = String.Copy(reply);
							}
						}
						else
						{
							// An invalid checksum means that lost data must be sent
							reply = crc8.AddChecksum("CHECK0:" + check);
						}

					}
					else
					{
						// No checksum was received, so ask for it to be resent. 0 is used to flush the buffer
						reply = "NACK0" + crc8.AddChecksum("NACK:0");
					}
				}
				else
				{
					ProcessCommand(command, streaming, out reply);
				}
			}
			
			// Start the reply on a new line after the echoed command
			if (echo && !semicolonLineEnd && reply != "" && reply != null)
			{
				reply = "\r\n" + reply;
			}

			// A null reply skips both the terminator and the prompt.
			if (reply != null)
			{
				if (semicolonLineEnd)
				{
					// for the 9003... terminate with a ; instead of CR+LF
					if (echo) reply = "\r" + reply;
					reply = reply + ";";
					if (prompt)
					{
						// prompt...
						reply = reply + "\r";
					}
				}
				else reply = reply + "\r\n";

				// Once all commands have been executed, show a prompt
				if (prompt)
				{
					if (runListenThread)
					{
						reply = reply + promptText;
					}
				}
			}
		}

		private String[] getTokens(String e)
		{
			List<string> tokens = new List<string>();
			int i = 0;
			while (i < e.Length)
			{
				// Space, ':', '=' and ',' all separate tokens. A token starting with a quote runs
				// to the next quote, and spaces inside it are kept. For example, "SET a='x y'"
				// gives "SET", "a" and "x y".
				while(i < e.Length && (e[i] == ' ' ||  e[i] == ':' ||  e[i] == '=' ||  e[i] == ','))
				{
					i++;
				}

				// If '\'' starts a token, discard it
				bool quoted;
				if (i < e.Length && e[i] == '\'')
				{
					quoted = true;
					i++;	// move past opening quote character
				}
				else quoted = false;

				int start = i;
				if (quoted)
				{
					// Obtain a 'quoted' value
					while (i < e.Length && e[i] != '\'') i++;
				}
				else
				{
					// Obtain a normal value
					while (i < e.Length && e[i] != ' ' && e[i] != ':' && e[i] != '=' && e[i] != ',') i++;
				}
				tokens.Add(e.Substring(start, i - start));
				// Skips the delimiter or the closing quote. A line ending in two or more
				// separators produces a trailing empty token.
				i++;
			}
			return tokens.ToArray();
		}

		/// <summary>
		/// Removes escape sequences from the command passed
		/// </summary>
		/// <param name="command">the command on which to operate</param>
		/// <returns>the character following the last escape and '[' in the command, or '\0' if there is none</returns>
		private char nextToken(ref String command)
		{
			int place = 0;
			char firstChar = (char)0;
			string tokenAndDelim= "";		// the command with escape sequences removed	
			// Removes every ESC '[' x sequence, as well as an ESC followed by any other character.
			// Only the x of the last such sequence is returned.
			while (place < command.Length)
			{
				char c = command[place];
				if (c == (char)27)
				{
					place++;
					if (command.Length <= place) continue;
					c = command[place];
					if (c != '[') continue;
					place++;
					if (place < command.Length) firstChar = command[place];
					place++;
					continue;
				}
				tokenAndDelim += c;
				place++;
			}
			command = tokenAndDelim;
			return firstChar;
		}

		/// <summary>
		/// To process the command sent by the remote client.
		/// Subclasses override this method to provide custom command handling.
		/// </summary>
		/// <param name="command">The command to be procesed (excluding checksum).</param>
		/// <param name="reply">The reply to be sent (excluding checksum).</param>
		/// <returns>
		/// True if the received command was proper and has been properly processed,
		/// false if not and an error has occurred while processing.
		/// </returns>
		public virtual bool ProcessCommand(string command, Streaming streaming, out String reply)
		{
			if (command != "")
			{
				String[] tokens = getTokens(command);
				// Only the keyword is uppercased. Arguments such as ON and OFF are compared
				// case-sensitively.
				tokens[0] = tokens[0].ToUpper();
				return ProcessCommand(command, tokens, streaming, out reply);
			}
			else
			{
				reply = "";
			}
			return true;
		}

		protected virtual bool ProcessCommand(string command, string[] tokens, Streaming streaming, out String reply)
		{
			reply = "";
			switch (tokens[0])
			{
				case "EXIT":
				case "QUIT":
				{
					if (telnetSession)
					{
						ExitTelnetCommand(tokens, out reply);
						return true;
					}
					reply = "The exit command only works in telnet mode";
					return true;
				}
				case "PROMPT":
				{
					// An upper bound of at least 1 means a value token follows the keyword.
					if (tokens.GetUpperBound(0) >= 1)
					{
						if (tokens[1] == "OFF")
						{
							prompt = false;
							return true;
						}
						if (tokens[1] == "ON")
						{
							prompt = true;
							return true;
						}
						reply = "(Value must be ON or OFF)";
						return false;
					}
					reply = "(Value must be ON or OFF)";
					return true;
				}
				case "STATUS":
				{
					reply = prompt ? "ON" : "OFF";
					return true;
				}
				case "ECHO":
				{
					if (tokens.GetUpperBound(0) >= 1)
					{
						if (tokens[1] == "OFF")
						{
							echo = false;
							return true;
						}
						if (tokens[1] == "ON")
						{
							echo = true;
							return true;
						}
						reply = "(Value must be ON or OFF)";
						return false;
					}
					reply = "(Value must be ON or OFF)";
					return true;
				}
				case "ECHOSTATUS":
				{
					reply = echo ? "ON" : "OFF";
					return true;
				}
				case "CHECKSUM":
				{
					if (tokens.GetUpperBound(0) > 0)
					{
						if (tokens[1] == "ON")
						{
							UseChecksums = CheckSum.Checksum;
							return true;
						}
						if (tokens[1] == "CRC8")
						{
							UseChecksums = CheckSum.CRC8;
							return true;
						}
						if (tokens[1] == "CRC16")
						{
							UseChecksums = CheckSum.CRC16;
							return true;
						}
						if (tokens[1] == "OFF")
						{
							UseChecksums = CheckSum.None;
							return true;
						}
					}
					reply = "(Value must be ON, CRC8, CRC16, or OFF)";
					return false;
				}
				case "CHECKSUMSTATUS":
				{
					if (useChecksums == CheckSum.Checksum)
					{
						reply = "ON";
						return true;
					}
					if (useChecksums == CheckSum.CRC8)
					{
						reply = "CRC8";
						return true;
					}
					if (useChecksums == CheckSum.CRC16)
					{
						reply = "CRC16";
						return true;
					}
					reply = "OFF";
					return true;
				}
				case "DEBUG":
				{
					if (tokens.GetUpperBound(0) > 0)
					{
						int value;
						// Only the values 0 to 6 map to levels; anything else is rejected with the
						// list of valid values.
						if (int.TryParse(tokens[1], out value) && value >= 0 && value <= 6)
						{
							debugLevel = (NotificationDetails.Level)value;
							// Debug rows are written only while checksums are on.
							if (useChecksums == CheckSum.None && debugLevel > NotificationDetails.Level.None)
							{
								reply = "Debug value is not used unless checksums are turned on";
							}
							return true;
						}
					}
					reply = "(Value must be 0 (None), 1 (Events), 2 (Comment), 3 (Commands), 4 (Replies), 5 (Statuses), or 6 (Verbose))";
					return false;
				}
			}

			#region Parsing of an XML command contained in the string `command' 
			// A batch is one line starting with the XML declaration and a root "command" element.
			// Each "id" is copied to the output, and each "subcommand" whose first child is
			// "command" is run on its own, with Serial streaming.
			if (command.StartsWith("<?xml"))
			{
				try
				{
					StringReader sr = new StringReader(command);
					XmlReader xmlReader = XmlReader.Create(sr);

					// Check the XML file is a command.
					if (xmlReader.Read() &&
						xmlReader.NodeType == XmlNodeType.XmlDeclaration &&
						xmlReader.Name == "xml" &&
						xmlReader.Read() &&
						xmlReader.NodeType == XmlNodeType.Element &&
						xmlReader.Name == "command")
					{
						StringBuilder sb = new StringBuilder();
						sb.Append("");
						XmlWriterSettings settings = new XmlWriterSettings();
						settings.OmitXmlDeclaration = true;
						XmlWriter xmlOut = XmlWriter.Create(sb, settings);
						// The reply is one "reply" element without a declaration, holding the ids
						// and one subcommand entry for each command.
						xmlOut.WriteStartDocument();
						xmlOut.WriteStartElement("reply");

						while (xmlReader.Read())
						{
							if (xmlReader.NodeType == XmlNodeType.Element &&
								xmlReader.Name == "id")
							{
								xmlOut.WriteElementString("id", xmlReader.ReadElementString());
							}
							if (xmlReader.NodeType == XmlNodeType.Element &&
								xmlReader.Name == "subcommand" && xmlReader.Read() &&
								xmlReader.NodeType == XmlNodeType.Element &&
								xmlReader.Name == "command")
							{
								string subcommand = xmlReader.ReadElementString();
								string subreply;
								ProcessCommand(subcommand, CommandPrompt.Streaming.Serial, out subreply);
								xmlOut.WriteStartElement("subcommand");
								xmlOut.WriteElementString("command", subcommand);
								for (int i = 0; i < subreply.Length; i++)
								{
									// Any character outside printable ASCII becomes '?'. Replace
									// changes every copy of that character at once, so CR and LF
									// inside replies do not break the single-line reply.
									if (subreply[i]<' ' || subreply[i]>'~')
									{
										subreply = subreply.Replace(subreply[i], '?');
									}
								}
								xmlOut.WriteElementString("reply", subreply);
								xmlOut.WriteEndElement();
							}
						}

						xmlOut.WriteEndElement();
						xmlOut.WriteEndDocument();
						xmlOut.Close();
						reply = sb.ToString();
					}
					xmlReader.Close();
					sr.Close();
					sr.Dispose();
					return true;
				}
				catch (System.Xml.XmlException)
				{
					reply = "XML incorrectly formated";
					return false;
				}
			}
			#endregion

			reply = "The command is not understood";
			return false;
		}

		/// <summary>
		/// processes arguments given to exit telnet command, and closes connection
		/// </summary>
		/// <param name="tokens">the arguments</param>
		/// <param name="reply">the contents of the reply</param>
		protected void ExitTelnetCommand(String[] tokens, out String reply)
		{
			reply = "";
			String message = "Goodbye\r\n";
			Write(message);
			runListenThread = false;
			stream.Close();
			if(tcpClient != null) tcpClient.Close();
		}

		/// <summary>
		/// Handles an up or down arrow key received as a command.
		/// </summary>
		/// <param name="key">'A' for up or 'B' for down</param>
		/// <param name="command">the command with escape sequences removed</param>
		/// <param name="reply">the contents of the reply</param>
		private void arrowKeyCommand(char key, ref String command, out string reply)
		{
			reply = "";
		}
	}
}
