/*
 * Drives a Hayes-style modem on a serial port and, once a call is up, talks to the far device
 * through the SerialCom transaction methods. Open hangs up any leftover call, resets the modem
 * with AT commands, enters Idle and, when autoDial is set with a number, dials at once.
 * Modem_PinChanged runs on SerialPort's event thread and finishes both dialing and answering:
 * carrier changes move the shared state field to Connected or back to Idle, and Dial's polling
 * loop waits on that field. OnConnection reports true on entering Connected and false on falling
 * back to Idle.
 */
#region Using directives

using System;
using System.IO.Ports;
using System.Threading;

#endregion

namespace CommsLibrary
{
    /// <summary>
    /// Summary description for Modem
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Modem : SerialCom, ISerial
    {
        /// <summary>
        /// When set, a ring while Idle is answered with ATA from Modem_PinChanged.
        /// </summary>
        public bool autoAnswer = false;
        /// <summary>
        /// Open calls Dial only when this is set and phoneNumber is not empty.
        /// </summary>
        public bool autoDial = false;
        public string phoneNumber = "";

        public delegate void ConnectionDelegate(bool connected);
        public event ConnectionDelegate OnConnection;
        public string promptText { get { return _promptText; } }
        /// <summary>
        /// True only in the Connected state, which Modem_PinChanged enters when carrier rises while
        /// answering or dialing.
        /// </summary>
        public bool connected { get { return state == State.Connected; } }

        /// <summary>
        /// Always empty; any value set is discarded.
        /// </summary>
        public string IPAddress { get { return ""; } set { } }


        /// <summary>
        /// Filled by ConnectToLaser from the line read after a blank command, with trailing
        /// whitespace removed.
        /// </summary>
        private string _promptText = "";

        /// <summary>
        /// BaudRate goes through SerialCom's setter, which reopens the port only if it is already
        /// open, so here it is a plain assignment. The PinChanged handler holds the answer and
        /// connect logic, so it is attached before the port can be opened.
        /// </summary>
        public Modem(string portName) : base(portName)
        {
            PortName = portName;
            NewLine = "\r\n";
            ReadTimeout = 2000;
            WriteTimeout =2000;
            BaudRate = 19200;
            PinChanged += new SerialPinChangedEventHandler(Modem_PinChanged);
        }
        public Modem(string portName, int baudRate) : this(portName)
        {
            BaudRate = baudRate;
        }

        /// <summary>
        /// Hides SerialCom.Open. base.Open takes the port mutex and swallows open errors, so IsOpen
        /// is the only sign of success.
        /// </summary>
        public void Open()
        {
            Handshake = Handshake.None;
            base.Open();
            if (IsOpen)
            {
                string reply;
                int tryCount = 0;
                // Each round drops DTR and sends the +++ escape and ATH to hang up, and the rounds
                // repeat while carrier is still held. tryCount is tested before it is incremented,
                // so the loop gives up after six rounds (tryCount 0 to 5).
                while (true)
                {
                    DtrEnable = false;
                    Thread.Sleep(500);
                    Write("+++");
                    Thread.Sleep(500);
                    Write("ATH\r");
                    Thread.Sleep(500);
                    if (!CDHolding)
                        break;
                    if (tryCount++ >= 5)
                        break;
                };
                // Raising DTR and draining what the hang-up rounds produced leaves the input empty
                // before the first command whose reply is read.
                DtrEnable = true;
                Thread.Sleep(500);
                reply = ReadExisting();
                try
                {
                    Write("ATI0\r");
                    // Reads lines until one is exactly OK. A modem that never answers ends this
                    // with a TimeoutException from ReadLine (after ReadTimeout, 2000 ms by
                    // default), which is handled below.
                    do
                    {
                        reply = ReadLine();
                    }
                    while (reply != "OK");
                    // ATE0 turns command echo off; the two lines read after it are discarded.
                    Write("ATE0\r");
                    reply = ReadLine();
                    reply = ReadLine();
                    state = State.Idle;
                    Handshake = Handshake.RequestToSend;   // Use hardware handshaking once we open
                    if (autoDial && phoneNumber != "")
                    {
                        Dial();
                    }
                }
                catch (TimeoutException)
                {
                    // A read timeout anywhere in the reset leaves the modem NotReady and closes
                    // the port, so connected stays false.
                    state = State.NotReady;
                    base.Close();
                }
            }
        }

        /// <summary>
        /// Runs on the thread that called Open and blocks it. After ATD it polls once a second, for
        /// up to 60 seconds, until Modem_PinChanged moves state away from Dialing on a carrier
        /// change.
        /// </summary>
        private void Dial()
        {
            DateTime startTime = DateTime.Now;
            bool success = false;
            state = State.Dialing;
            Write("ATD" + phoneNumber + "\r");
            TimeSpan delta;
            do
            {
                Thread.Sleep(1000);
                delta = DateTime.Now - startTime;
            }
            while (state == State.Dialing && delta.TotalSeconds < 60);
            if (state == State.Connected)
            {
                string reply;
                int tryCount = 0;
                // Two lines are read and only the second is checked for a CONNECT result; anything
                // else skips the device handshake.
                reply = ReadLine();
                reply = ReadLine();
                if (reply.StartsWith("CONNECT"))
                {
                    // Up to five handshake attempts, stopping at the first that succeeds.
                    do
                    {
                        success = ConnectToLaser();
                        tryCount++;
                    }
                    while (!success && tryCount < 5);
                }
            }
            // On any failure a carriage return is sent and state returns to Idle, even if carrier
            // is still up.
            if (!success)
            {
                Write("\r");
                state = State.Idle;
            }
        }

        /// <summary>
        /// Probes the device over the call. It turns prompts and echo on to capture the prompt
        /// line, turns prompts off again, and then sends ?C through GetParam, whose numeric reply
        /// tests the link. WriteLine and ReadLine here are SerialPort's own, because SerialCom's
        /// WriteLine is private. Only GetParam goes through the transaction path, and it uses the
        /// delayBetweenBytes and readTwoNewlines values set here.
        /// </summary>
        private bool ConnectToLaser()
        {
            bool success = false;
            try
            {
                // Load up buffers with a couple of commands
                delayBetweenBytes = 0;
                NewLine = "\r\n";
                readTwoNewlines = false;
                WriteLine("");
                Thread.Sleep(1000);     // Wait for response
                ReadExisting();
                WriteLine("PROMPT=1");
                ReadLine();
                WriteLine("E=1");
                ReadLine();
                WriteLine("");
                _promptText = ReadLine();
                _promptText = _promptText.TrimEnd();
                WriteLine("PROMPT=0");
                ReadLine();
                WriteLine("");
                ReadLine();
                float temp;
                success = GetParam("?C", out temp);
                // A captured line ending in PROMPT=1 is that command's echo rather than the
                // prompt, so the attempt counts as failed.
                if (promptText.EndsWith("PROMPT=1"))
                {
                    success = false;
                }
            }
            catch (Exception except)
            {
                // Any exception, including a read timeout, is printed and the attempt returns
                // false, which lets Dial retry.
                Console.WriteLine(except.ToString());
            }
            return success;
        }

        /// <summary>
        /// Hides SerialCom.Close. State goes to NotReady and DTR drops first; SerialCom.Close then
        /// takes the mutex, turns checksums off and closes the port.
        /// </summary>
        public new void Close()
        {
            state = State.NotReady;
            DtrEnable = false;
            base.Close();
        }

        /// <summary>
        /// Sends one character through SerialPort.Write(char[], int, int), bypassing SerialCom's
        /// byte pacing and the mutex.
        /// </summary>
        public void WriteByte(char ch)
        {
            char[] buf = new char[1];
            buf[0] = ch;
            base.Write(buf, 0, 1);
        }

        /// <summary>
        /// Time of the last ATA. The 1900 start value lies far in the past for any first
        /// comparison.
        /// </summary>
        private DateTime answerTime = new DateTime(1900, 1, 1);

        /// <summary>
        /// Runs on SerialPort's event thread, concurrently with Open or Dial. It is the only code
        /// that moves state to Answering or Connected.
        /// </summary>
        private void Modem_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            if (e.EventType == SerialPinChange.Ring && autoAnswer)
            {
                // A ring while Answering is ignored unless the last ATA is more than 10 seconds
                // old; then state falls back to Idle so the next ring answers again. Rings in any
                // other state do nothing.
                if (state == State.Idle)
                {
                    Write("ATA\r");
                    answerTime = DateTime.Now;
                    state = State.Answering;
                }
                else
                {
                    if (state == State.Answering)
                    {
                        if ((DateTime.Now - answerTime).TotalSeconds > 10)
                            state = State.Idle;
                    }
                }
            }
            else
            {
                // Only carrier changes matter here. A ring with autoAnswer off also reaches this
                // branch and is ignored.
                if (e.EventType == SerialPinChange.CDChanged)
                {
                    // Carrier rising while answering completes an incoming call: the greeting goes
                    // out, pending input is dropped and subscribers get true.
                    if (CDHolding && state == State.Answering)
                    {
                        state = State.Connected;
                        WriteLine("Welcome to the Fabrikam Datalogger Modem Server");
                        WriteLine("");
                        ReadExisting();
                        if (OnConnection != null)
                            OnConnection(true);
                    }
                    else
                        if (CDHolding && state == State.Dialing)
                        {
                            // Carrier rising while dialing ends Dial's polling loop, which then
                            // reads the CONNECT line.
                            state = State.Connected;
                            if (OnConnection != null)
                                OnConnection(true);
                        }
                        else
                        {
                            // Every other carrier change, a drop or a rise in another state,
                            // returns to Idle, discards input and reports false. A closed port is
                            // reopened through this class's Open, which resets the modem again.
                            state = State.Idle;
                            ReadExisting();
                            if (OnConnection != null)
                                OnConnection(false);
                            if (!IsOpen)
                                Open();
                        }
                }
            }
        }

        /// <summary>
        /// NotReady until Open finishes the reset, and again after Close or a reset timeout. Both
        /// the caller's thread and the event thread read and write this field.
        /// </summary>
        private enum State { NotReady, Idle, Answering, Dialing, Connected }; private State state = State.NotReady;


        #region Methods for ISerial

        /// <summary>
        /// These ISerial members forward to SerialPort's own members, so they bypass the port mutex
        /// and checksum framing.
        /// </summary>
        bool ISerial.IsOpen { get { return IsOpen; } }

        string ISerial.PortName { get { return PortName; } set { PortName = value; } }

        int ISerial.ReadTimeout { get { return ReadTimeout; } set { ReadTimeout = value; } }

        void ISerial.WriteLine(string toWrite)
        {
            WriteLine(toWrite);
        }

        string ISerial.ReadLine()
        {
            return ReadLine();
        }

        int ISerial.ReadByte()
        {
            return ReadByte();
        }

        int ISerial.Read(byte[] arBuf, int start, int read)
        {
            return Read(arBuf, start, read);
        }

        #endregion
    }
}
