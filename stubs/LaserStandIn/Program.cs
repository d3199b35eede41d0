// LaserStandIn: a plain stand-in for a laser (or, with --meter, a serial power meter) so that the
// program's own transports have something to talk to. It is not the real device and knows none of
// its hidden strings; it only keeps the parameters it is given and answers queries from them.
//
// Usage:  mono LaserStandIn.exe PORT [--meter] [--pty PATH] [--file FILE] [--seconds N]
//                               [--no-stdin] [--quiet] [NAME=value ...]
//   PORT        TCP port on 127.0.0.1 (Ethernet/XmlPort clients connect here).
//   --pty PATH  also run "socat pty,link=PATH,raw,echo=0 tcp:127.0.0.1:PORT" so serial code can
//               open PATH as a port (restarted if socat exits). Mono's SerialPort can only open
//               a pty with stubs/PtyModemLines/ptymodem.so preloaded (LD_PRELOAD) in the program.
//   --meter     answer serial power-meter queries (CR line end, no echo) instead of laser ones.
//   --file      start values (default laser.txt, or meter.txt with --meter, beside the exe).
//   Stops on stdin EOF or "q" (unless --no-stdin), after --seconds N, or on Ctrl-C.
//
// Laser line protocol (as SerialCom / LaserSerialPort / XmlPort parse it):
//   command line ends in CR (LF ignored). Reply = [echo of the line + " "] value "\r\n",
//   echo while E=1; while PROMPT=1 the prompt text and a space follow (no newline).
//   ?NAME, ?NAME:n, RQST:NAME, NAME? and bare NAME are queries; NAME=value / NAME:n=value set.
//   EP=1 / EP=2 switch to CRC8 frames "cmd:S" + CC; replies "value:!K:S" + CC or "!K:S" + CC.
//   A name never set is answered with the @error text (default "BAD COMMAND").
//   A line starting "<?xml" is an XmlPort request and gets a <TR> reply on one line.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using CommsLibrary;

namespace LaserStandIn
{
	/// <summary>Parameter values shared by all clients; some of them drift over time.</summary>
	class Store
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly HashSet<string> drifting = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		readonly DateTime start = DateTime.Now;
		readonly Random random = new Random();
		public string Prompt = "Laser>";
		public string Error = "BAD COMMAND";

		/// <summary>Takes one "NAME=value" line from the file or the command line.</summary>
		public void Load(string line)
		{
			line = line.Trim();
			int eq = line.IndexOf('=');
			if (line == "" || line.StartsWith("#") || eq <= 0) return;
			string name = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
			if (name.Equals("@prompt", StringComparison.OrdinalIgnoreCase)) Prompt = value;
			else if (name.Equals("@error", StringComparison.OrdinalIgnoreCase)) Error = value;
			else if (value.EndsWith("~"))
			{
				Set(name, value.TrimEnd('~').Trim());
				lock (this) drifting.Add(name);
			}
			else Set(name, value.Replace("\\n", "\r\n"));
		}

		public void Set(string name, string value)
		{
			lock (this) values[name] = value;
		}

		public bool TryGet(string name, out string value)
		{
			lock (this)
			{
				if (!values.TryGetValue(name, out value)) return false;
				double v;
				if (drifting.Contains(name) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
				{
					// Same number of decimals as the stored value; about 2% slow swing plus a little noise.
					int dot = value.IndexOf('.');
					int decimals = dot < 0 ? 0 : value.Length - dot - 1;
					double amp = Math.Abs(v) * 0.02;
					if (amp == 0) amp = Math.Pow(10, -decimals);
					double t = (DateTime.Now - start).TotalSeconds;
					v += amp * Math.Sin(t * 2 * Math.PI / 30 + name.Length) + amp * 0.2 * (random.NextDouble() - 0.5);
					value = v.ToString("F" + decimals, CultureInfo.InvariantCulture);
				}
				return true;
			}
		}

		public string Get(string name)
		{
			string v;
			return TryGet(name, out v) ? v : "";
		}
	}

	/// <summary>One connected client (a TCP socket, or socat relaying the pty).</summary>
	class Session
	{
		readonly Stream stream;
		readonly Store store;
		readonly bool meter, quiet;
		readonly string who;
		readonly CRC8 crc = new CRC8();
		bool echo, prompt;
		int checksums;      // 0 plain, 1 or 2 CRC8 frames (EP=1 / EP=2)
		string lastFramed;  // repeated when the host sends !R

		public Session(Stream stream, Store store, bool meter, bool quiet, string who)
		{
			this.stream = stream; this.store = store; this.meter = meter; this.quiet = quiet; this.who = who;
			echo = store.Get("E") != "0";
			prompt = store.Get("PROMPT") == "1";
			int.TryParse(store.Get("EP"), out checksums);
		}

		public void Run()
		{
			var line = new StringBuilder();
			int b;
			try
			{
				while ((b = stream.ReadByte()) >= 0)
				{
					if (b == '\r')
					{
						if (!Handle(line.ToString())) break;
						line.Length = 0;
					}
					else if (b >= 0x20 && b < 0x7f) line.Append((char)b);   // LF and other control bytes are ignored
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			Log("disconnected");
		}

		void Log(string text)
		{
			if (!quiet) Console.WriteLine("[" + who + "] " + text);
		}

		void Send(string text)
		{
			Log("<< " + text.Replace("\r", "\\r").Replace("\n", "\\n"));
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
			stream.Flush();
		}

		/// <summary>Answers one received line; false ends the session.</summary>
		bool Handle(string line)
		{
			Log(">> " + line);
			if (meter)
			{
				Send(Meter(line.Trim()) + "\r");
				return true;
			}
			if (line.TrimStart().StartsWith("<?xml"))
			{
				Send(Xml(line));
				return true;
			}
			if (checksums != 0)
			{
				Framed(line);
				return true;
			}
			if (line.Trim().Equals("EXIT", StringComparison.OrdinalIgnoreCase)) return false;
			bool echoed = echo;   // echo is decided before the command runs (E=0 is still echoed)
			string value = Execute(line);
			string reply = echoed ? (value == "" ? line : line + " " + value) : value;
			Send(reply + "\r\n" + (prompt ? store.Prompt + " " : ""));
			return true;
		}

		/// <summary>CRC8 mode: "cmd:S" + two hex digits in, "value:!K:S" / "!K:S" + two hex digits out.</summary>
		void Framed(string line)
		{
			int n = line.Length;
			if (n < 5 || line[n - 4] != ':')
			{
				Send("Error: Checksums are enabled, send EP=0:0A6\r\n");
				return;
			}
			if (!crc.VerifyChecksum(line))
			{
				Log("bad checksum, ignored");
				return;
			}
			string body = line.Substring(0, n - 4);
			char seq = line[n - 3];
			if (body == "!K") return;                       // host acknowledging a notification
			if (body == "!R")
			{
				if (lastFramed != null) Send(lastFramed);
				return;
			}
			bool echoed = echo;
			string value = Execute(body);
			string framed = crc.AddChecksum((value == "" ? "!K" : value + ":!K") + ":" + seq);
			lastFramed = (echoed ? line + " " : "") + framed + "\r\n";
			Send(lastFramed);
		}

		/// <summary>Runs one command and returns its value ("" for a set or a blank line).</summary>
		string Execute(string cmd)
		{
			string c = cmd.Trim();
			if (c == "") return "";
			if (c.StartsWith("?")) return Query(c.Substring(1));
			if (c.StartsWith("RQST:", StringComparison.OrdinalIgnoreCase)) return Query(c.Substring(5));
			int eq = c.IndexOf('=');
			if (eq > 0)
			{
				string name = c.Substring(0, eq).Trim(), value = c.Substring(eq + 1).Trim();
				store.Set(name, value);
				switch (name.ToUpperInvariant())
				{
					case "E": echo = value != "0"; break;
					case "PROMPT": prompt = value == "1"; break;
					case "EP": int.TryParse(value, out checksums); break;
				}
				return "";
			}
			if (c.EndsWith("?")) return Query(c.Substring(0, c.Length - 1));
			return Query(c);
		}

		string Query(string name)
		{
			string value;
			return store.TryGet(name.Trim(), out value) ? value : store.Error;
		}

		/// <summary>XmlPort request &lt;T&gt;&lt;ID&gt;n&lt;/ID&gt;&lt;P&gt;&lt;Q&gt;cmd&lt;/Q&gt;&lt;/P&gt;...&lt;/T&gt; to a one-line &lt;TR&gt; reply.</summary>
		string Xml(string line)
		{
			var doc = new XmlDocument();
			try { doc.LoadXml(line.Trim()); }
			catch (XmlException) { return "\r\n"; }
			var sb = new StringBuilder("<?xml version=\"1.0\"?><TR><ID>");
			sb.Append(Esc(doc.SelectSingleNode("/T/ID")?.InnerText ?? "0")).Append("</ID>");
			foreach (XmlNode q in doc.SelectNodes("/T/P/Q"))
			{
				sb.Append("<P><Q>").Append(Esc(q.InnerText)).Append("</Q><R>");
				sb.Append(Esc(Execute(q.InnerText))).Append("</R></P>");
			}
			return sb.Append("</TR>\r\n").ToString();
		}

		/// <summary>
		/// Only &amp; and &lt; are escaped: XmlPort.ReadLine ends a line at ';' unless it follows 'p',
		/// so "&amp;amp;" survives but "&amp;gt;" or "&amp;quot;" would be cut apart.
		/// </summary>
		static string Esc(string text)
		{
			return text.Replace("&", "&amp;").Replace("<", "&lt;");
		}

		/// <summary>Power-meter set commands (lower case, up to the value) and the name each one keeps.</summary>
		static readonly string[,] meterSets =
		{
			{ ":wavelength ", "WAVELENGTH" }, { "wv ", "WAVELENGTH" }, { "pm:lambda ", "WAVELENGTH" },
			{ "conf:wav:wav ", "WAVELENGTH" }, { "*pwc", "WAVELENGTH" }, { "pm:chan ", "CHANNEL" },
			{ "conf:gain:comp ", "GAINCOMP" }, { "conf:gain:fact ", "GAINFACTOR" },
		};

		/// <summary>
		/// Serial power-meter queries of DraveLia.PowerMeter: FieldMaster, LabMaster (with a channel
		/// letter), LabMax, PowerMax, ThorLabs, Newport2936C and Integra. Anything else gets "".
		/// </summary>
		string Meter(string q)
		{
			string k = q.ToLowerInvariant();
			string p = store.Get("POWER"), x = store.Get("X"), y = store.Get("Y");
			switch (k.StartsWith("dt? ") || k.StartsWith("pw? ") || k.StartsWith("po? ") ? k.Substring(0, 3) : k)
			{
				case "*ind?": case "*idn?": case "*ind": case "*ver": return store.Get("ID");
				case "dt?": case "syst:inf:prob:mod?": case "syst:inf:snum?": case ":head:info?": case "pm:detsn?":
					return store.Get("HEAD");
				case "pw?": case ":power?": case "pm:p?": case "*cvu": return p;
				case "po?": case "pos": return x + "," + y;
				case "fetc:next?": return p + "," + x + "," + y;            // LabMax: power,x,y
				case "read?": return p + "," + x + "," + y + ",0,0";       // PowerMax: 5 fields carry the position
				case "wv?": case "pm:lambda?": case "*gwl": return store.Get("WAVELENGTH");
				case "conf:gain:comp?": return store.Get("GAINCOMP");
				case "conf:gain:fact?": return store.Get("GAINFACTOR");
			}
			for (int i = 0; i < meterSets.GetLength(0); i++)
				if (k.StartsWith(meterSets[i, 0]))
					store.Set(meterSets[i, 1], q.Substring(meterSets[i, 0].Length).Trim());
			return "";
		}
	}

	static class Program
	{
		static volatile bool stopping;

		static int Main(string[] args)
		{
			int port = 0, seconds = 0;
			bool meter = false, useStdin = true, quiet = false;
			string pty = null, file = null;
			var extra = new List<string>();
			for (int i = 0; i < args.Length; i++)
			{
				string a = args[i];
				if (a == "--meter") meter = true;
				else if (a == "--quiet") quiet = true;
				else if (a == "--no-stdin") useStdin = false;
				else if (a == "--pty" && i + 1 < args.Length) pty = args[++i];
				else if (a == "--file" && i + 1 < args.Length) file = args[++i];
				else if (a == "--seconds" && i + 1 < args.Length) int.TryParse(args[++i], out seconds);
				else if (a.Contains("=")) extra.Add(a);
				else if (port == 0 && int.TryParse(a, out port)) { }
				else { port = 0; break; }
			}
			if (port <= 0 || port > 65535)
			{
				Console.Error.WriteLine("usage: LaserStandIn.exe PORT [--meter] [--pty PATH] [--file FILE] [--seconds N] [--no-stdin] [--quiet] [NAME=value ...]");
				return 2;
			}

			var store = new Store();
			if (file == null)
				file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, meter ? "meter.txt" : "laser.txt");
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file)) store.Load(line);
			else
				Console.Error.WriteLine("no start file " + file + "; starting empty");
			foreach (string a in extra) store.Load(a);

			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine((meter ? "power meter" : "laser") + " stand-in on 127.0.0.1:" + port + (pty != null ? " and " + pty : ""));
			int clients = 0;
			var accept = new Thread(() =>
			{
				while (!stopping)
				{
					TcpClient client;
					try { client = listener.AcceptTcpClient(); }
					catch (SocketException) { break; }
					catch (ObjectDisposedException) { break; }
					string who = "client " + Interlocked.Increment(ref clients);
					if (!quiet) Console.WriteLine("[" + who + "] connected");
					var session = new Session(client.GetStream(), store, meter, quiet, who);
					new Thread(() => { session.Run(); client.Close(); }) { IsBackground = true }.Start();
				}
			}) { IsBackground = true };
			accept.Start();

			Process socat = null;
			if (pty != null)
			{
				new Thread(() =>
				{
					while (!stopping)
					{
						try
						{
							socat = Process.Start(new ProcessStartInfo("socat",
								"pty,link=" + pty + ",raw,echo=0 tcp:127.0.0.1:" + port) { UseShellExecute = false });
							socat.WaitForExit();
						}
						catch (Exception e) { if (!stopping) Console.Error.WriteLine("socat: " + e.Message); }
						Thread.Sleep(1000);
					}
				}) { IsBackground = true }.Start();
			}

			Console.CancelKeyPress += (s, e) => { stopping = true; e.Cancel = true; };
			DateTime end = seconds > 0 ? DateTime.Now.AddSeconds(seconds) : DateTime.MaxValue;
			if (useStdin)
				new Thread(() =>
				{
					string l;
					while ((l = Console.In.ReadLine()) != null && l.Trim() != "q") { }
					stopping = true;
				}) { IsBackground = true }.Start();
			while (!stopping && DateTime.Now < end) Thread.Sleep(200);

			stopping = true;
			listener.Stop();
			try { if (socat != null && !socat.HasExited) socat.Kill(); } catch (Exception) { }
			Console.WriteLine("stand-in stopped");
			return 0;
		}
	}
}
