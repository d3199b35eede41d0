using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MinimalisticTelnet
{
    /// <summary>
    /// A minimal telnet client: one TCP connection, user/password login at the "...:" prompts,
    /// lines written with CR LF, and Read returning whatever text has arrived. Option negotiation
    /// is answered by refusing everything except suppress-go-ahead.
    /// </summary>
    public class TelnetConnection
    {
        const byte IAC = 255, DONT = 254, DO = 253, WONT = 252, WILL = 251, SB = 250, SE = 240;
        const byte SGA = 3;

        readonly TcpClient tcpSocket;

        /// <summary>How long Read waits for the first data and then for each further burst, in ms.</summary>
        int TimeOutMs = 100;

        public TelnetConnection(string hostname, int port)
        {
            tcpSocket = new TcpClient(hostname, port);
        }

        /// <summary>
        /// Answers the login and password prompts (text ending in ':') and returns all the text
        /// read. Throws if a prompt does not come within loginTimeOutMs.
        /// </summary>
        public string Login(string username, string password, int loginTimeOutMs)
        {
            int oldTimeOutMs = TimeOutMs;
            TimeOutMs = loginTimeOutMs;
            try
            {
                string s = Read();
                if (!s.TrimEnd().EndsWith(":"))
                    throw new Exception("Failed to connect : no login prompt");
                WriteLine(username);

                string prompt = Read();
                if (!prompt.TrimEnd().EndsWith(":"))
                    throw new Exception("Failed to connect : no password prompt");
                s += prompt;
                WriteLine(password);

                return s + Read();
            }
            finally
            {
                TimeOutMs = oldTimeOutMs;
            }
        }

        public void WriteLine(string cmd)
        {
            Write(cmd + "\r\n");
        }

        void Write(string cmd)
        {
            if (!tcpSocket.Connected)
                return;
            byte[] buf = Encoding.ASCII.GetBytes(cmd);
            tcpSocket.GetStream().Write(buf, 0, buf.Length);
        }

        /// <summary>The text received until no more arrives within TimeOutMs; empty if none.</summary>
        public string Read()
        {
            if (!tcpSocket.Connected)
                return null;
            StringBuilder sb = new StringBuilder();
            do
            {
                Thread.Sleep(TimeOutMs);
                ParseTelnet(sb);
            } while (tcpSocket.Available > 0);
            return sb.ToString();
        }

        void ParseTelnet(StringBuilder sb)
        {
            NetworkStream stream = tcpSocket.GetStream();
            while (tcpSocket.Available > 0)
            {
                int input = stream.ReadByte();
                if (input != IAC)
                {
                    if (input >= 0)
                        sb.Append((char)input);
                    continue;
                }
                int verb = stream.ReadByte();
                switch (verb)
                {
                    case -1:
                        return;
                    case IAC:
                        sb.Append((char)IAC);   // an escaped 0xFF data byte
                        break;
                    case DO:
                    case DONT:
                    case WILL:
                    case WONT:
                        int option = stream.ReadByte();
                        if (option == -1)
                            return;
                        byte reply;
                        if (option == SGA)
                            reply = verb == DO ? WILL : verb == WILL ? DO : verb == DONT ? WONT : DONT;
                        else
                            reply = verb == DO || verb == DONT ? WONT : DONT;
                        stream.Write(new byte[] { IAC, reply, (byte)option }, 0, 3);
                        break;
                    case SB:
                        // Sub-negotiations are skipped up to IAC SE.
                        int previous = 0, b;
                        while ((b = stream.ReadByte()) != -1 && !(previous == IAC && b == SE))
                            previous = b;
                        break;
                    default:
                        break;  // other commands (NOP, GA, ...) carry nothing
                }
            }
        }
    }
}
