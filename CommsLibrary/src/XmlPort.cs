/*
 * Talks to a device over a TCP socket by sending each request as one XML line and reading XML
 * replies until one carries the same transaction ID. Open connects and reads the device prompt.
 * XmlTransaction is the core exchange, and the Transaction, GetParam, SetParam and SendCommand
 * methods all pass through it. Reads go ReadXml, then ReadLine, then ReadByte, which polls the
 * stream. A single static mutex serializes Open, Close and every transaction across all instances.
 * Read, write and timeout errors close the connection, so later calls see it as disconnected.
 */
using System;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using System.IO;
using System.Globalization;

namespace CommsLibrary
{ 
	public class XmlPort : ISerial
	{
		public string hostname = "";
		private string _promptText = "";
		private bool _connected = false;
		private string _IPAddress = "";
		private DateTime lastEchoTime = DateTime.Now;
		/// <summary>
		/// Increased once per XmlTransaction so that each reply can be matched to its request.
		/// </summary>
		private int transactionID = 0;
		/// <summary>
		/// Holds -1 when no usable reply has been seen; ProcessXml sets it from the ID element of
		/// each TR reply.
		/// </summary>
		private int xmlTransactionResponseID = -1;
		private string xmlTransactionResponse = "";
		private string receiveBuffer = "";
		/// <summary>
		/// Static, so all XmlPort instances share one lock. Mutex is owned per thread and can be
		/// re-entered, so Close reached from Write or ReadLine inside a transaction does not block.
		/// </summary>
		private static Mutex mutex = new Mutex();
		private int readTimeout = 5000;
		public int port = 23;
		private DateTime _lastQuery = DateTime.Now;
		private DateTime _lastReply = DateTime.Now;

		private TcpClient tcpClient;
		public NetworkStream stream;

		public int ReadTimeout
		{
			get { return readTimeout; }
			set { readTimeout = value; }
		}
		public string promptText
		{
			get
			{
				return _promptText;
			}
		}
		public bool connected
		{
			get
			{
				return _connected;
			}
		}
		public string IPAddress
		{
			get
			{
				return _IPAddress;
			}
			set { _IPAddress = value; }
		}

		public bool DataAvailable
		{
			// The connected check comes first, so the stream is never touched before Open
			// succeeds.
			get { return (connected && stream.DataAvailable); }
		}
		#region Connection
		public bool SetParam(string command, float value, string format, out string reply)
		{
			// The value is formatted by SerialParam.Format and sent as "command=value"; the
			// device's reply goes back through reply.
			return Transaction(command + "=" + SerialParam.Format(value, format), out reply);
		}

		public int MutexTimeout { get; set; } = 10000;
		public int DefaultMutexTimeout { get { return 10000; } }

		public bool GetMutex()
		{
			// Returns false after MutexTimeout milliseconds, and callers then skip their work
			// entirely.
			return mutex.WaitOne(MutexTimeout);
		}

		public void ReleaseMutex()
		{
			mutex.ReleaseMutex();
		}

		public virtual void Open()
		{
			if (!connected && GetMutex())
			{
				try
				{
					// A non-empty hostname takes precedence over IPAddress.
					if (hostname != "")
						tcpClient = new TcpClient(hostname, port);
					else
						tcpClient = new TcpClient(IPAddress, port);
					stream = tcpClient.GetStream();
					stream.WriteTimeout = readTimeout;
					_connected = true;
					// Turns the prompt on and sends an empty line, so that the echoed prompt can
					// be captured as promptText. If the reply already starts with "PROMPT>", one
					// more empty line is sent and read.
					WriteLine("PROMPT=1");
					string reply = ReadLine();
					WriteLine("");
					reply = ReadLine(); // Read the echo of the return received above.
					if (reply.StartsWith("PROMPT>")) // Catch Z100
					{
						WriteLine("");
						reply = ReadLine(); // Read the echo of the return received above.
					}
					_promptText = reply.Trim();
					// Echo and prompt are switched off again, so later replies are plain lines.
					WriteLine("E=0");
					WriteLine("PROMPT=0");
				}
				catch { }
				ReleaseMutex();
			}
		}

		#endregion

		public virtual void ProcessXml(string xml)
		{
			bool xmlResponse = false;
			xml = xml.TrimStart();
			// Only text starting with an XML declaration whose root element is TR and whose first
			// child is ID is kept as a candidate transaction response.
			if (xml.StartsWith("<?xml"))
			{
				try
				{
					StringReader stringReader = new StringReader(xml);
					XmlReader reader = XmlReader.Create(stringReader);
					if ((reader.Read()) && (reader.NodeType == XmlNodeType.XmlDeclaration) && (reader.Name == "xml") && (reader.Read())
						&& (reader.NodeType == XmlNodeType.Element) && (reader.Name == "TR") && (reader.Read())
						&& (reader.NodeType == XmlNodeType.Element) && (reader.Name == "ID"))
					{
						xmlTransactionResponse = xml;
						xmlTransactionResponseID = reader.ReadElementContentAsInt();
						xmlResponse = true;
					}
					reader.Close();
					stringReader.Close();
					stringReader.Dispose();
				}
				catch (XmlException)
				{
				}
			}
		}

		/// <summary>
		/// Text is sent as UTF-8. An IOException closes the port, which makes later reads and
		/// writes no-ops.
		/// </summary>
		private void Write(string text)
		{
			if (connected)
			{
				try
				{
					UTF8Encoding encoder = new UTF8Encoding();
					byte[] b = encoder.GetBytes(text);
					stream.Write(b, 0, b.Length);
				}
				catch (System.IO.IOException)
				{
					Close();
				}
			}
		}

		public void WriteLine(string text)
		{
			Write(text + "\r\n");
		}

		public void WriteByte(char ch)
		{
			Write(ch.ToString());
		}

		public string ReadLine()
		{
			StringBuilder textReply = new StringBuilder();
			char ch = '\0'; //The backslash  '\0'  character is used to define the NULL value. 
			char lastChar = '\0';
			try
			{
				if (connected)
				{
					do
					{
						lastChar = ch;
						ch = (char)ReadByte();
						// A ';' ends the line and is dropped, unless it follows a 'p', in which
						// case it is kept and reading continues. For example, "A;" gives "A",
						// while "p;" stays in the text. CRLF also ends the line and is kept.
						if (lastChar == 'p' || ch != ';')
							textReply.Append(ch);
						if (((lastChar == '\r') && (ch == '\n')) || ((lastChar != 'p') && (ch == ';')))
							break;
					} while (ch != '\0');
				}
				if (ch != '\0') 
					_lastReply = DateTime.Now;
			}
			catch (TimeoutException)
			{
				Close();
			}
			catch (System.IO.IOException)
			{
				Close();
			}
			catch (InvalidOperationException)
			{
				Close();
			}
			return textReply.ToString();
		}

		public int ReadByte()
		{
			DateTime startTime = DateTime.Now;

			TimeSpan ts = DateTime.Now - startTime;

			if (connected)
			{
				// Polls every 10 ms until data arrives or readTimeout milliseconds pass. With the
				// default of 5000, that is roughly 500 checks before a TimeoutException.
				while (!stream.DataAvailable && ts.TotalMilliseconds < readTimeout)
				{
					Thread.Sleep(10);
					ts = DateTime.Now - startTime;
				}
				if (stream.DataAvailable)
					return stream.ReadByte();
				else
					throw new TimeoutException("Timeout in XmlPort.ReadByte()");
			}
			return 0;
		}
		public int Read(byte[] buffer, int offset, int size)
		{
			return stream.Read(buffer, offset, size);
		}

		public int BaudRate
		{
			get
			{
				return 0;
			}
			set
			{

			}
		}

		public bool IsOpen
		{
			get
			{
				return _connected;
			}
		}

		public string PortName
		{
			get
			{
				if (tcpClient != null)
					return tcpClient.ToString();
				return "";
			}
			set
			{

			}
		}

		public virtual void Close()
		{
			if (GetMutex())
			{
				if (connected)
				{
					// EXIT is sent only when the port is marked connected and the socket is still
					// up. The stream and client are then closed whatever their state.
					if (tcpClient.Connected)
						WriteLine("EXIT");
				}
				_connected = false;
				if (tcpClient != null)
				{
					stream.Close();
					stream.Dispose();
					tcpClient.Close();
				}
				ReleaseMutex();
			}
		}

		public DateTime lastQuery
		{
			get { return _lastQuery; }
			set { _lastQuery = value; }
		}

		public DateTime lastReply
		{
			get { return _lastReply; }
			set { _lastReply = value; }
		}

		#region Send/Receive

		public bool SendCommand(string command)
		{
			string reply;
			return Transaction(command, out reply);
		}

		public bool GetParam(string query, out float param)
		{
			param = 0;
			string text;
			bool success = Transaction(query, out text);
			if (success)
			{
				try
				{
					if (text != "")
						success = Single.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out param);
					else
						success = false;
				}
				catch (OverflowException)
				{
					success = false;
				}
				catch (ArgumentNullException)
				{
					success = false;
				}
			}
			return success;
		}

		public bool GetParam(string query, out float param1, out float param2)
		{
			param1 = 0;
			param2 = 0;
			string text;
			bool success = Transaction(query, out text);
			if (success)
			{
				try
				{
					if (text != "")
					{
						string[] sVals = text.Split(',');
						// At least two comma-separated parts are needed, and any extra parts are
						// ignored; for example, "1.5,2,9" gives 1.5 and 2.
						if (sVals.GetUpperBound(0) >= 1)
						{
							param1 = Single.Parse(sVals[0], CultureInfo.InvariantCulture);
							param2 = Single.Parse(sVals[1], CultureInfo.InvariantCulture);
						}
						else
							success = false;
					}
					else
						success = false;
				}
				catch (FormatException)
				{
					success = false;
				}
				catch (OverflowException)
				{
					success = false;
				}
				catch (ArgumentNullException)
				{
					success = false;
				}
			}
			return success;
		}

		public bool GetParam(string query, out int param)
		{
			param = 0;
			string text;
			bool success = Transaction(query, out text);
			if (success)
			{
				try
				{
					// Any fractional part is cut off before parsing, so "12.7" gives 12.
					if (text == "0")
					{
						param = 0;
						success = true;
					}
					else if (text != "")
					{
						// Might return a float, e.g. GX=.68
						int decimalPointIndex = text.IndexOf('.');
						if (decimalPointIndex >= 0)
							text = text.Substring(0, decimalPointIndex);
						success = Int32.TryParse(text, out param);
					}
					else
						success = false;
				}
				catch (FormatException)
				{
					success = false;
				}
				catch (OverflowException)
				{
					success = false;
				}
				catch (ArgumentNullException)
				{
					success = false;
				}
			}
			return success;
		}

		public bool GetParam(string query, out string param)
		{
			if (Transaction(query, out param))
				return true;
			return false;
		}

		/// <summary>
		/// Send command and receive the reply for it.
		/// </summary>
		/// <param name="command">Command to send.</param>
		/// <param name="reply">Reply received.</param>
		/// <returns>True if successful.</returns>
		public virtual bool Transaction(string command, out string reply)
		{
			bool success;
			DateTime startTime = DateTime.Now;
			string[] replies;
			success = XmlTransaction(new string[1] { command }, out replies);
			// A reply slot that was never filled comes back as an empty string, never null.
			if (replies[0] != null)
				reply = replies[0];
			else
				reply = "";
			DateTime endTime = DateTime.Now;
			TimeSpan ts = endTime - startTime;
			int ms = ts.Milliseconds;
			return success;
		}

		public bool Transaction(string command, Stream stream, out string reply)
		{
			return Transaction(command, out reply);
		}

		public bool XmlTransaction(string[] queries, out string[] replies)
		{
			bool success = false;
			// Each query becomes one P/Q element in the request, and each slot in replies is
			// filled in query order.
			int numQueries = queries.GetUpperBound(0) + 1;
			int iReply = 0;
			replies = new string[numQueries];
			if (connected)
			{
				if (GetMutex())
				{
					try
					{
					StringBuilder text = new StringBuilder();
					// The declaration is written by hand because the writer omits its own. The
					// request is sent as one line, such as <?xml
					// version="1.0"?><T><ID>3</ID><P><Q>X</Q></P></T>.
					text.Append("<?xml version=\"1.0\"?>");
					XmlWriterSettings writerSettings = new XmlWriterSettings();
					writerSettings.OmitXmlDeclaration = true;
					XmlWriter writer = XmlWriter.Create(text, writerSettings);
					writer.WriteStartDocument();
					writer.WriteStartElement("T");
					transactionID++;
					writer.WriteElementString("ID", transactionID.ToString());
					for (int i = 0; i < numQueries; i++)
					{
						writer.WriteStartElement("P");
						writer.WriteElementString("Q", queries[i]);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					writer.WriteEndDocument();
					writer.Close();

					_lastQuery = DateTime.Now;

					WriteLine(text.ToString());
					try
					{
						do
						{
							receiveBuffer = ReadXml();
							_lastReply = DateTime.Now;
							ProcessXml(receiveBuffer);
						} while ((xmlTransactionResponseID != transactionID) && (receiveBuffer != "" && receiveBuffer != "\0"));
					}
					catch (TimeoutException)
					{
						xmlTransactionResponseID = -1;
					}

					if (xmlTransactionResponseID == transactionID)
					{
						try
						{
						StringReader stringReader = new StringReader(xmlTransactionResponse);
						XmlReader tReader = XmlReader.Create(stringReader);
						if ((tReader.Read()) && (tReader.NodeType == XmlNodeType.XmlDeclaration) && (tReader.Name == "xml") && (tReader.Read())
							&& (tReader.NodeType == XmlNodeType.Element) && (tReader.Name == "TR") && (tReader.Read()))
						{
							// Elements other than P, including the ID, are passed over. Each P
							// whose Q text equals the expected query takes its R content as the
							// reply.
							while (tReader.Read() && (iReply < numQueries))
							{
								if ((tReader.NodeType == XmlNodeType.Element) && (tReader.Name == "P") && (tReader.Read())
									&& (tReader.NodeType == XmlNodeType.Element) && (tReader.Name == "Q") && (tReader.Read()))
								{
									if ((tReader.NodeType == XmlNodeType.Text) && (tReader.ReadContentAsString() == queries[iReply]) && (tReader.Read()))
									{
										if ((tReader.NodeType == XmlNodeType.Element) && (tReader.Name == "R"))
										{
											replies[iReply++] = tReader.ReadElementContentAsString();
										}
									}
									else
									{
										replies[iReply] = "";
										iReply++;
									}
								}
							}
						}
						tReader.Close();
						stringReader.Close();
						stringReader.Dispose();
						}
						catch (XmlException)
						{
						}

						// The transaction succeeds only if every query received a slot.
						if (iReply == numQueries)
							success = true;
					}
					}
					finally
					{
						ReleaseMutex();
					}
				}
			}

			return success;
		}

		/// <summary>
		/// Read a complete Xml reply.
		/// </summary>
		/// <returns>Xml string or empty.</returns>
		public string ReadXml()
		{
			string text;
			StringBuilder buffer;
			text = ReadLine();
			buffer = new StringBuilder(text);

			if (buffer.ToString().StartsWith("<?xml"))
			{
				// The letter after the second '<' (the first letter of the root element name) is
				// taken as the end marker. With "<?xml version=\"1.0\"?><TR>", lines are appended
				// until "</T" appears.
				int elementIndex = buffer.ToString().IndexOf('<', 1);
				if (elementIndex > 0 && elementIndex < (buffer.Length - 1))
				{
					elementIndex++;
					while (connected && text != "\0" && buffer.ToString().IndexOf(@"</" + buffer.ToString()[elementIndex]) == -1)
					{
						text = ReadLine();
						buffer.Append(text);
					}
				}
			}

			// Text that does not start with "<?xml" is returned after one line, unchanged.
			return buffer.ToString();
		}
		#endregion

	}
}
