/*
 * Carries text commands to a device over a TCP connection behind the ISerial interface, wrapping
 * each command in a binary frame and unwrapping the device's framed reply. Open connects, enables
 * the prompt and reads the prompt text. Transaction throttles, sends through WriteLine, which
 * stamps a fresh sequence number, and then waits in ReadPacket for a reply whose sequence number
 * must match. PacketToByteArray and ByteArrayToPacket convert between SocketPacket objects and a
 * little-endian 8-byte header followed by data. A static Mutex serializes Open, Close and
 * Transaction, and because it is reentrant for its owning thread, Open can call Transaction while
 * still holding it.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace CommsLibrary
{
    public class EtherPort : ISerial
    {
        /// <summary>
        /// Size of every receive buffer and of each reply packet's data array; ReadPacket rejects a
        /// reply whose payload plus trailing byte reaches this size.
        /// </summary>
        private const int maxPayloadLength = 3000;

        /// <summary>
        /// Connected and isopen are always set and cleared together; Transaction checks Connected
        /// before it takes the mutex.
        /// </summary>
        private bool Connected;
        private bool isopen;

        /// <summary>
        /// Holds the prompt read in Open, cut just after its first '&gt;'; it stays empty if that
        /// read fails.
        /// </summary>
        private string PromptText = "";
        public string promptText { get { return PromptText; } }

        public bool connected { get { return Connected; } }

        public bool IsOpen { get { return isopen; } }

        private string portname = "Ethernet";
        public string PortName { get { return portname; } set { } }

        private string ipAddress;
        public string IPAddress { get { return ipAddress; } set { ipAddress = value; } }

        private int baudrate = 115200;
        public int BaudRate { get { return baudrate; } set { } }

        /// <summary>
        /// Static, so one lock is shared by all EtherPort instances in the process rather than one
        /// per connection.
        /// </summary>
        private static Mutex mutex = new Mutex();
        /// <summary>
        /// Updated whenever a reply packet is read; Transaction measures its throttle gap from this
        /// time, not from Lastquery.
        /// </summary>
        private DateTime Lastreply = DateTime.Now;
        public DateTime lastReply { get { return Lastreply; } set { Lastreply = value; } }

        private DateTime Lastquery = DateTime.Now;
        public DateTime lastQuery { get { return Lastquery; } set { Lastquery = value; } }

        private int port = 55000;
        public int Port { get { return port; } set { port = value; } }

        /// <summary>
        /// Transaction sleeps only for the remainder: with the default of 10 and a reply 4 ms ago,
        /// it sleeps 6 ms.
        /// </summary>
        public int minTimeBetweenQueries = 10; // min msec

        /// <summary>
        /// Chooses the payload layout that WriteLine builds; false sends the bare command text.
        /// </summary>
        private bool packetized;
        public bool Packetized { set { packetized = value; } }

        /// <summary>
        /// Copied onto the stream only in Open, so a later change does not reach an open stream;
        /// ReadPacket polls with its own 5-second limit instead.
        /// </summary>
        private int readTimeout = 5000;
        public int ReadTimeout { get { return readTimeout; } set { readTimeout = value; } }

        private TcpClient etherport;
        private NetworkStream stream;
        /// <summary>
        /// In-memory form of one frame: an 8-byte header of little-endian Signature and Length
        /// followed by VersionID, TagType, SeqNum and ChannelID, then Length data bytes.
        /// </summary>
        private class SocketPacket
        {
            public ushort Signature; // 2 bytes
            public ushort Length; // 2 bytes
            public byte VersionID; // 1 byte
            public byte TagType; // 1 byte
            public byte SeqNum;  // 1 byte
            public byte ChannelID; // 1 byte
            public byte[] Data;
            public int x;
            public int y;
            /// <summary>
            /// Builds a packet with the fixed signature, version 1 and a zeroed data buffer of the
            /// given length.
            /// </summary>
            public SocketPacket(ushort length)
            {
                Signature = 0xC7F6;
                Length = length;
                VersionID = 1;
                Data = new byte[length];
                x = y = 0;
            }
            /// <summary>
            /// Leaves Data null, so a packet made this way can't pass through PacketToByteArray or
            /// ByteArrayToPacket as it stands.
            /// </summary>
            public SocketPacket()
            {
                Signature = 0;
                Length = 0;
                VersionID = 0;
            }
        };

        private Queue<byte> replyQueue = new Queue<byte>();
        /// <summary>
        /// One-byte sequence counter: WriteLine bumps it before every send, wrapping from 255 to 0,
        /// and a reply only counts when its SeqNum equals the current value.
        /// </summary>
        private byte GetParamSeqNum = 0;


        // constructor
        public EtherPort()
        {
        }
        public void Open()
        {
            if (GetMutex())
            {
                // The flags are raised before connecting so that the SendCommand call below passes
                // Transaction's connected check; a failed connect, from a null address or a socket
                // error, lowers them again.
                Connected = isopen = true;
                try
                {
                    etherport = new TcpClient(ipAddress, port);
                    stream = etherport.GetStream();
                    stream.ReadTimeout = readTimeout;
                }
                catch (ArgumentNullException)
                {
                    Connected = isopen = false;
                }
                catch (SocketException)
                {
                    Connected = isopen = false;
                }
                if (Connected)
                {
                    // The lock is still held here; Transaction takes it again on the same thread,
                    // which a Mutex allows as long as each wait is matched by a release.
                    SendCommand("PROMPT=1");
                    Thread.Sleep(500);
                    // An empty query sends only a carriage return, and its reply is taken as the
                    // prompt; for a reply of "ABC> x" the Remove call keeps "ABC>", and a reply
                    // with no '>' becomes empty.
                    if (GetParam("", out PromptText) && PromptText != "")
                    {
                        PromptText = PromptText.Remove(PromptText.IndexOf(">") + 1);
                    }
                }
                ReleaseMutex();
            }
        }
        /// <summary>
        /// Releasing the stream and client under the lock keeps Close from cutting off a
        /// Transaction that is in progress.
        /// </summary>
        public void Close()
        {
            if (GetMutex())
            {
                if (etherport != null)
                {
                    stream.Close();
                    etherport.Close();
                }
                Connected = isopen = false;
                ReleaseMutex();
            }
        }

        public bool SendCommand(string command)
        {
            string reply;
            return (Transaction(command, out reply));
        }

        /// <summary>
        /// Returns true only when a reply frame with the matching sequence number arrives within
        /// the read window; reply is then the payload as ASCII with NUL padding trimmed, and
        /// otherwise it stays empty.
        /// </summary>
        public bool Transaction(string command, out string reply)
        {
            bool success = false;
            SocketPacket replyPacket = null;

            reply = "";

            if (!connected)
                return false;

            if (GetMutex())
            {
                //**********************************
                // this delay will EFFECT SCANNING CYCLE
                TimeSpan time = DateTime.Now - lastReply;
                int elapsed = (int)time.TotalMilliseconds;
                if (elapsed < minTimeBetweenQueries)
                {
                    Thread.Sleep(minTimeBetweenQueries - elapsed);
                }

                command.Trim();

                // WriteLine drains any unread bytes before sending, so the frame read next answers
                // this command or is a stray that the sequence check rejects.
                WriteLine(command);
                if (etherport != null && etherport.Connected)
                {
                    try
                    {
                        if (ReadPacket(out replyPacket))
                        {
                            Lastreply = DateTime.Now;
                            if (GetParamSeqNum == replyPacket.SeqNum)
                            {
                                success = true;
                            }
                            else
                            {
                                success = false;
                            }
                        }
                        else
                        {
                            success = false;
                        }
                    }
                    catch (TimeoutException)
                    {
                        success = false;
                    }
                    catch (Exception)
                    {
                        etherport.Close();
                        Connected = isopen = false;
                        success = false;
                    }
                    if (success)
                    {
                        // Data holds maxPayloadLength bytes from ReadPacket, so everything after
                        // the payload is zero, and trimming '\0' leaves only the reply text.
                        string s = Encoding.ASCII.GetString(replyPacket.Data);
                        char[] trims = new char[1];
                        trims[0] = '\0';
                        reply = s.Trim(trims);
                    }
                }
                else
                    success = false;
                ReleaseMutex();
            }
            return success;
        }
        public bool Transaction(string command, Stream stream, out string reply)
        {
            return Transaction(command, out reply);
        }

        /// <summary>
        /// Polls DataAvailable and reads one byte at a time, sleeping 10 ms when nothing is
        /// waiting; a single 5-second deadline from startTime covers both the header and the body.
        /// </summary>
        private bool ReadPacket(out SocketPacket replyPacket)
        {
            byte[] bytePacket = new byte[maxPayloadLength];
            int ct = 0;
            int offset = 0;

            DateTime startTime = DateTime.Now;

            replyPacket = new SocketPacket(maxPayloadLength);

            // wait at most 5 seconds for the 8 byte header
            TimeSpan elapsed = DateTime.Now - startTime;
            while ((ct < 8) && (elapsed.TotalSeconds < 5))
            {
                if (stream.DataAvailable)
                {
                    bytePacket[ct++] = (byte)stream.ReadByte();
                }
                else
                {
                    Thread.Sleep(10);
                }
                elapsed = DateTime.Now - startTime;
            }
            if (ct == 8)
            {
                // header received: payload length is in bytes [2] and [3]
                int totalLen = (bytePacket[2] + (bytePacket[3] << 8));
                totalLen++;
                if (totalLen < maxPayloadLength)
                {
                    ct = 0;
                    while ((ct < totalLen) && (elapsed.TotalSeconds < 5))
                    {
                        //wait for at most 5 seconds
                        if (stream.DataAvailable)
                        {
                            //while collecting and reading data out of the stream
                            bytePacket[8 + ct++] = (byte)stream.ReadByte();
                        }
                        else
                        {
                            Thread.Sleep(10);
                        }
                        elapsed = DateTime.Now - startTime;
                    }
                    if (ct == totalLen)
                    {
                        // offset is always 0 here, so the header is parsed from the start of
                        // bytePacket.
                        if (ByteArrayToPacket(bytePacket, offset, ref replyPacket))
                        {
                            return (true);
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    else
                    {
                        return (false);
                    }
                }
                else
                {
                    return (false);
                }
            }
            return(false);
        }

        public bool GetParam(string query, out string param)
        {
            // Use packets
            if (Transaction(query, out param) && param != "") 
                return true;
            else
                return false;
        }

        /// <summary>
        /// This returns false when the exchange fails or the text does not parse. In that case
        /// param is 0.
        /// </summary>
        public bool GetParam(string query, out int param)
        {
            string s;
            bool ok = GetParam(query, out s);
            // TryParse runs before ok is tested, so param is assigned on every path.
            return int.TryParse(s, out param) && ok;
        }

        /// <summary>
        /// As with the int overload, this returns false when the exchange fails or the text does
        /// not parse. In that case param is 0.
        /// </summary>
        public bool GetParam(string query, out float param)
        {
            string s;
            bool ok = GetParam(query, out s);
            // float.TryParse reads the text using the current culture's number format.
            return float.TryParse(s, out param) && ok;
        }

        // convert SocketPacket to byte[];
        private static byte[] PacketToByteArray(SocketPacket obj)
        {
            // Frame size is 8 header bytes, Length data bytes and one trailing byte left zero
            // here; for Length 5 that is 14 bytes, with data at 8 to 12 and the trailer at 13.
            byte[] byteAry = new byte[obj.Length + 9];

            byteAry[0] = (byte)obj.Signature;
            byteAry[1] = (byte)(obj.Signature >> 8);
            byteAry[2] = (byte)obj.Length;
            byteAry[3] = (byte)(obj.Length >> 8);
            byteAry[4] = obj.VersionID;
            byteAry[5] = obj.TagType;
            byteAry[6] = obj.SeqNum;
            byteAry[7] = obj.ChannelID;

            for (int i = 0; i < obj.Length; i++)
            {
                byteAry[i + 8] = obj.Data[i];
            }
            return byteAry;
        }

        private bool ByteArrayToPacket(byte[] arr, int offset, ref SocketPacket obj)
        {
            int dataLenMax;
            bool success = true;

            // Both 16-bit fields are little-endian: arr[0] = 0xF6 and arr[1] = 0xC7 rebuild the
            // expected 0xC7F6.
            obj.Signature = arr[offset + 1];
            obj.Signature = (ushort)((obj.Signature << 8) + arr[offset]);
            if (obj.Signature != 0xC7F6)
                return false;
            obj.Length = arr[offset + 3];
            obj.Length = (ushort)((obj.Length << 8) + arr[offset + 2]);

            // When the frame would not fit, only the bytes up to the end of the buffer are copied
            // and false is returned, although the header fields are still filled in.
            if ((offset + obj.Length + 9) >= maxPayloadLength)
            {
                dataLenMax = maxPayloadLength - offset - 9;
                success = false;
            }
            else
                dataLenMax = obj.Length;

            obj.VersionID = arr[offset + 4];
            obj.TagType = arr[offset + 5];
            obj.SeqNum = arr[offset + 6];
            obj.ChannelID = arr[offset + 7];

            for (int i = 0; i < dataLenMax; i++)
            {
                obj.Data[i] = arr[i + offset + 8];
            }
            // For TagType 5, the first two data bytes are copied into x and y.
            if (obj.TagType == 5)   // cursor
            {
                obj.x = obj.Data[0];
                obj.y = obj.Data[1];
            }

            return success;
        }

        /// <summary>
        /// Builds one frame per command: the text plus '\r' becomes the payload, the sequence
        /// counter advances, and the frame's last byte is set to 0xFF.
        /// </summary>
        public void WriteLine(string command)
        {
            Lastquery = DateTime.Now;

            command += '\r';
            byte[] bytePacket = new byte[command.Length + 9];
            // Packetized payloads carry a 3-byte prefix: "GET" becomes "GET\r", which is 4
            // characters, so Length is 7 and Data is 0, 0, 7 followed by those four characters.
            SocketPacket sendPacket = new SocketPacket((ushort)(packetized ? command.Length + 3 : command.Length));
            if (packetized)
            {
                sendPacket.Data[0] = 0;
                sendPacket.Data[1] = 0;
                sendPacket.Data[2] = (byte)(command.Length + 3);
                for (int i = 3; i < command.Length + 3; i++)
                {
                    sendPacket.Data[i] = Convert.ToByte(command[i - 3]);
                }
            }
            else
            {
                for (int i = 0; i < command.Length; i++)
                {
                    sendPacket.Data[i] = Convert.ToByte(command[i]);
                }
            }

            GetParamSeqNum++;
            sendPacket.SeqNum = GetParamSeqNum;
            bytePacket = PacketToByteArray(sendPacket);
            bytePacket[bytePacket.Length - 1] = 0xFF;

            if (etherport != null && etherport.Connected)
            {
                try
                {
                    // Unread bytes left from an earlier exchange are discarded so they can't be
                    // taken as this command's reply.
                    while (stream.DataAvailable)
                    {
                        stream.ReadByte();
                    }
                    replyQueue.Clear();
                    stream.Write(bytePacket, 0, bytePacket.Length);

                    // The trimmed command, without its '\r', is queued so that ReadByte hands back
                    // these characters before it reads any reply frame.
                    command = command.Trim();
                    foreach (char c in command)
                    {
                        replyQueue.Enqueue((byte)c);
                    }
                }
                catch (Exception)
                {
                    etherport.Close();
                    Connected = isopen = false;
                }
            }
        }
        public string ReadLine()
        {
            return "";
        }
        public void WriteByte(char x)
        {
        }
        /// <summary>
        /// Serves bytes from replyQueue and reads a frame only when the queue is empty; only a
        /// frame with the current sequence number has its Length data bytes queued. If nothing is
        /// queued after that, including after a connection failure, it throws TimeoutException.
        /// </summary>
        public int ReadByte()
        {
            if (replyQueue.Count == 0)
            {
                SocketPacket replyPacket = null;
                if (etherport != null && etherport.Connected)
                {
                    try
                    {
                        if (ReadPacket(out replyPacket))
                        {
                            Lastreply = DateTime.Now;
                            if (GetParamSeqNum == replyPacket.SeqNum)
                            {
                                int i = 0;
                                while (i < replyPacket.Length)
                                {
                                    replyQueue.Enqueue(replyPacket.Data[i++]);
                                }
                            }
                        }
                    }
                    catch (TimeoutException)
                    {
                    }
                    catch (Exception)
                    {
                        etherport.Close();
                        Connected = isopen = false;
                    }
                }
            }
            if (replyQueue.Count > 0)
            {
                return replyQueue.Dequeue();
            }
            else
            {
                throw new TimeoutException();
            }
        }
        public int Read(byte[] buffer, int offset, int size)
        {
            return 0;
        }

        public bool SetParam(string command, float value, string format, out string reply)
        {
            // The request is sent as the command, '=', and the value as SerialParam.Format renders
            // it with the given format.
            return Transaction(command + "=" + SerialParam.Format(value, format), out reply);
        }

        /// <summary>
        /// Milliseconds that GetMutex waits; DefaultMutexTimeout gives the starting value for
        /// callers that change this and want to restore it.
        /// </summary>
        public int MutexTimeout { get; set; } = 10000;
        public int DefaultMutexTimeout { get { return 10000; } }

        /// <summary>
        /// Returns false when the wait times out; callers then skip their work and must not call
        /// ReleaseMutex.
        /// </summary>
        public bool GetMutex()
        {
            // A caller blocks for up to MutexTimeout while another exchange holds the lock.
            return mutex.WaitOne(MutexTimeout);
        }

        /// <summary>
        /// Must be called by the thread that acquired the mutex, once for each successful GetMutex.
        /// </summary>
        public void ReleaseMutex()
        {
            mutex.ReleaseMutex();
        }
    }
}
