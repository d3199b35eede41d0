using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BaseGui;

namespace SendReceive
{
	/// <summary>
	/// Telnet host: listens on the configured port and hands each connection a command prompt
	/// from NewCommandPrompt, which reads and writes the connection's stream.
	/// </summary>
	public class TelnetServer
	{
		public int port = 23;
		public bool passwordRequired = false;
		public bool localConnectionsOnly = false;
		public string password = "";
		public bool listenThreadRunning = false;

		private TcpListener listener;
		private List<CommandPrompt> sessions = new List<CommandPrompt>();

		/// <summary>
		/// Makes the prompt for one connection; subclasses return their own kind.
		/// </summary>
		public virtual CommandPrompt NewCommandPrompt()
		{
			return new CommandPrompt();
		}

		/// <summary>
		/// Starts listening. False if the port cannot be opened (e.g. in use).
		/// </summary>
		public bool Start()
		{
			if (listener != null)
				return true;
			try
			{
				listener = new TcpListener(localConnectionsOnly ? IPAddress.Loopback : IPAddress.Any, port);
				listener.Start();
			}
			catch (Exception e) when (e is SocketException || e is ArgumentOutOfRangeException)
			{
				listener = null;
				return false;
			}
			listenThreadRunning = true;
			Thread thread = new Thread(ListenProc);
			thread.Name = "Telnet server";
			thread.IsBackground = true;
			thread.Start(listener);
			return true;
		}

		/// <summary>
		/// Stops listening and closes the open sessions; listenThreadRunning drops once the thread ends.
		/// </summary>
		public void Stop()
		{
			TcpListener l = listener;
			listener = null;
			if (l != null)
				l.Stop();
			lock (sessions)
			{
				foreach (CommandPrompt session in sessions)
					session.Close();
				sessions.Clear();
			}
		}

		private void ListenProc(object state)
		{
			TcpListener l = (TcpListener)state;
			try
			{
				while (listener == l)
				{
					TcpClient client = l.AcceptTcpClient();
					CommandPrompt prompt = NewCommandPrompt();
					prompt.tcpClient = client;
					prompt.telnetSession = true;
					prompt.TelnetPassword = passwordRequired ? password : "";
					prompt.closeEvent += OnSessionClose;
					lock (sessions)
						sessions.Add(prompt);
					prompt.Open();
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (InvalidOperationException)	// stopped before Accept was reached
			{
			}
			finally
			{
				// A Start made after Stop has its own listener and thread; leave its flag alone.
				lock (sessions)
				{
					if (listener == l)
						listener = null;
					if (listener == null)
						listenThreadRunning = false;
				}
			}
		}

		private void OnSessionClose(CommandPrompt session)
		{
			lock (sessions)
				sessions.Remove(session);
		}
	}
}
