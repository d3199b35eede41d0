/*
 * Drives a HID device as a line-based serial port. Open probes three product IDs under one vendor
 * ID, picks the prompt for whichever answers, and starts a one-second heartbeat. Transaction and
 * WriteLine pack a command into a 65-byte report, attach usb_OnDataRecieved_String for the
 * duration, send it, and spin for up to four seconds until the handler marks the final packet. The
 * handler builds the reply text in rec_data and the raw bytes in replyQueue, which ReadByte
 * drains. Sends, Open and Close all run under one static Mutex, and arrival or removal events
 * toggle isOpen and are forwarded to subscribers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using DraveLia;


namespace CommsLibrary
{
    public class USBCom : ISerial
    {
        /// <summary>
        /// The HID port wrapper whose events are wired in the constructor and whose SpecifiedDevice
        /// decides whether a send is attempted.
        /// </summary>
        private UsbHidPort usb = new UsbHidPort();

        /// <summary>
        /// Decoded reply text: it is reset by a single or first packet and extended by middle and
        /// last packets, then copied into the caller's reply.
        /// </summary>
        private string rec_data = new string(new char[0]);
        /// <summary>
        /// Raw reply bytes in arrival order. Transaction never clears it; only WriteLine does, so
        /// bytes from successive transactions pile up until ReadByte drains them.
        /// </summary>
        private Queue<byte> replyQueue = new Queue<byte>();

        /// <summary>
        /// Empty until Open finds a device, then set to the prompt that matches the product ID that
        /// answered.
        /// </summary>
        private string PromptText = "";
        int baudRate = 480000000;

        /// <summary>
        /// lastReply moves only when a reply arrives; lastQuery moves at the start of every send
        /// and gates the heartbeat.
        /// </summary>
        DateTime LastReply = DateTime.Now;
        DateTime LastQuery = DateTime.Now;

        public event EventHandler SpecifiedDeviceArrived;
        public event EventHandler DeviceArrived;
        public event EventHandler SpecifiedDeviceRemoved;
        public event EventHandler DeviceRemoved;

        public string promptText { get { return PromptText; } }
        public bool connected { get { return Connected; } }

        /// <summary>
        /// Created by each successful Open and disposed by Close or the finalizer; its callback
        /// runs on a thread-pool thread.
        /// </summary>
        System.Threading.Timer heartbeatTimer;

        public bool IsOpen { get { return isOpen; } }

        public string PortName
        {
            get { return "USB"; }
            set { }
        }

        string ipAddress;

        public string IPAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }

        public int ReadTimeout
        {
            get { return -1; }
            set { }
        }

        public DateTime lastReply
        {
            get { return LastReply; }
            set { LastReply = value; }
        }

        public DateTime lastQuery
        {
            get { return LastQuery; }
            set { LastQuery = value; }
        }

        /// <summary>
        /// Subscribes to every port event except OnDataRecieved, which is attached only while a
        /// send waits for its reply.
        /// </summary>
        public USBCom()
        {
            usb.OnDataSend += new EventHandler(usb_OnDataSend);
            usb.OnDeviceRemoved += new EventHandler(usb_OnDeviceRemoved);
            usb.OnSpecifiedDeviceArrived += new EventHandler(usb_OnSpecifiedDeviceArrived);
            usb.OnDeviceArrived += new EventHandler(usb_OnDeviceArrived);
            usb.OnSpecifiedDeviceRemoved += new EventHandler(usb_OnSpecifiedDeviceRemoved);
        }

        /// <summary>
        /// Removing a freshly created delegate still detaches the handler, because delegate
        /// equality compares target and method rather than instance.
        /// </summary>
        ~USBCom()
        {
            usb.OnDataSend -= new EventHandler(usb_OnDataSend);
            usb.OnDeviceRemoved -= new EventHandler(usb_OnDeviceRemoved);
            usb.OnSpecifiedDeviceArrived -= new EventHandler(usb_OnSpecifiedDeviceArrived);
            usb.OnDeviceArrived -= new EventHandler(usb_OnDeviceArrived);
            usb.OnSpecifiedDeviceRemoved -= new EventHandler(usb_OnSpecifiedDeviceRemoved);

            if(heartbeatTimer != null)
            {
                heartbeatTimer.Dispose();
            }
        }

        /// <summary>
        /// Connected means a device answered Open, and it gates every send; isOpen follows arrival
        /// and removal events and, together with Connected, gates the heartbeat.
        /// </summary>
        bool Connected = false;
        bool isOpen = false;

        /// <summary>
        /// Does nothing if the mutex cannot be taken within MutexTimeout or if already connected.
        /// Product IDs 200, 201 and 202 are tried in that order, stopping at the first that leaves
        /// SpecifiedDevice set; e.g. if only 201 responds, the second prompt string is chosen.
        /// </summary>
        public void Open()
        {
            if(GetMutex())
            {
                if (!Connected)
                {
                    try
                    {
                        usb.ProductId = 200;
                        usb.VendorId = 0xD4D;
                        // Any exception from the probe is swallowed; success is judged only by
                        // whether SpecifiedDevice is non-null afterwards.
                        usb.CheckDevicePresent();
                    }
                    catch (Exception)
                    {
                        Connected = false;
                    }

                    if (usb.SpecifiedDevice != null)
                    {
                        Connected = true;
                        isOpen = true;
                        PromptText = "Chameleon>";
                    }
                    else
                    {
                        try
                        {
                            usb.ProductId = 201;
                            usb.VendorId = 0xD4D;
                            usb.CheckDevicePresent();
                        }
                        catch (Exception)
                        {
                            Connected = false;
                        }

                        if (usb.SpecifiedDevice != null)
                        {
                            Connected = true;
                            isOpen = true;
                            PromptText = "Talisker>";
                        }
                        else
                        {
                            try
                            {
                                usb.ProductId = 202;
                                usb.VendorId = 0xD4D;
                                usb.CheckDevicePresent();
                            }
                            catch (Exception)
                            {
                                Connected = false;
                            }

                            if (usb.SpecifiedDevice != null)
                            {
                                Connected = true;
                                isOpen = true;
                                PromptText = "Grouse>";
                            }
                        }
                    }


                    // Start Heartbeat
                    if (isOpen && Connected)
                    {
                        // The first tick comes after one second, then one every second; a second
                        // Open while connected skips this whole block, so no further timer is
                        // made.
                        TimerCallback tcb = SendHeartbeat;
                        heartbeatTimer = new System.Threading.Timer(tcb, null, 1000, 1000);
                    }
                }

                // Released on the thread that acquired it, as a Mutex requires.
                ReleaseMutex();
            }
        }

        /// <summary>
        /// Stops the heartbeat, but clears Connected only when the port has no device; with the
        /// device still present Connected stays true and Transaction keeps sending.
        /// </summary>
        public void Close()
        {
            if (GetMutex())
            {
                if (usb.SpecifiedDevice == null)
                {
                    Connected = false;
                }

                if (heartbeatTimer != null)
                {
                    heartbeatTimer.Dispose();
                }

                ReleaseMutex();
            }
        }

        /// <summary>
        /// Polls only when nothing has been sent for at least a second, so normal traffic
        /// suppresses it. TryEnter makes an overlapping tick skip rather than queue behind a slow
        /// four-second wait. The result is only logged; any state change on failure comes from
        /// Transaction itself.
        /// </summary>
        private void SendHeartbeat(Object stateInfo)
        {
            // If we're connected, ping PHOTOLAS to see if we got disconnected suddenly
            if (IsOpen && Connected)
            {
                if ((DateTime.Now - lastQuery).TotalSeconds >= 1 && Monitor.TryEnter(locker))
                {
                    try
                    {
                    float num;
                    GetParam("?UPTIME", out num);
                    System.Console.WriteLine("USB heartbeat: " + num.ToString());
                    }
                    finally
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }

        bool gotReply = false;
        int packetCounter = 0;

        /// <summary>
        /// Classifies each report by bits 0x80 and 0x40 of byte 1 and treats byte 2 as the index of
        /// the last payload byte, so the payload is bytes 3 through data[2] inclusive. Only the
        /// single and last cases set gotReply, which ends the sender's wait. Reports must reach
        /// index 64, since partial packets are read up to there.
        /// </summary>
        private void usb_OnDataRecieved_String(object sender, DataRecievedEventArgs args)
        {
            // Set up our data/recieve queue and return it to the thread that is waiting for the reply.
            // This structure is repsonsible for handling the problem of variable length response packets.

            bool multiPacket = ((args.data[1] & 0x80) == 0x80);
            bool background = ((args.data[1] & 0x40) == 0x40);
            int i;

            // Simple Single packet reply or background transmission
            if (multiPacket == false && background == false)
            {
                rec_data = "";
                rec_data = StringStripper(args.data);

                // Example: data[2] = 10 queues bytes 3 to 10, which is eight bytes; a data[2]
                // below 3 queues nothing.
                for(i = 3; i <= args.data[2]; ++i)
                {
                    replyQueue.Enqueue(args.data[i]);
                }

                gotReply = true;
                return;
            }
            
            // First packet of a multi string
            if (multiPacket == true && background == true)
            {
                rec_data = "";
                packetCounter = args.data[2];

                // Writing 64 into byte 2 makes StringStripper and the loop below take the whole
                // payload, bytes 3 to 64; this also changes the caller's array.
                args.data[2] = 64; // this is a big hack. We basically just want back
                // everything up to the backslash.
                
                rec_data = StringStripper(args.data);

                for (i = 3; i <= 64; ++i)
                {
                    replyQueue.Enqueue(args.data[i]);
                }

                gotReply = false;
                return;
            }

            // Middle packet of a multi string
            if (multiPacket == false && background == true)
            {
                packetCounter--;

                int clipped = packetCounter;

                // calculate last packet length
                int lastPacketLength = args.data[2];

                args.data[2] = 64; // this is a big hack. We basically just want back
                // everything up to the backslash.

                rec_data += StringStripper(args.data);

                for (i = 3; i <= 64; ++i)
                {
                    replyQueue.Enqueue(args.data[i]);
                }

                gotReply = false;
                return;
            }

            // Last packet of a multi string
            if (multiPacket == true && background == false)
            {
                // Appends to the text from earlier packets; without a preceding first packet it
                // extends whatever rec_data held from the previous reply.
                rec_data += StringStripper(args.data);

                for (i = 3; i <= args.data[2]; ++i)
                {
                    replyQueue.Enqueue(args.data[i]);
                }

                gotReply = true;
                return;
            }
        }

        /// <summary>
        /// Pass-through to the port; the caller supplies a window handle here and forwards its
        /// window messages through ParseMessages.
        /// </summary>
        public void RegisterHandle(IntPtr Handle)
        {
            usb.RegisterHandle(Handle);
        }

        public void ParseMessages(ref Message m)
        {
            usb.ParseMessages(ref m);
        }

        private void usb_OnDataSend(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Arrival and removal change only isOpen, not Connected, so a removal stops heartbeats but
        /// sends are still attempted until SpecifiedDevice is found null.
        /// </summary>
        private void usb_OnDeviceArrived(object sender, EventArgs e)
        {
            isOpen = true;

            if (DeviceArrived != null)
            {
                DeviceArrived(sender, e);
            }
        }

        private void usb_OnDeviceRemoved(object sender, EventArgs e)
        {
            isOpen = false;

            if (DeviceRemoved != null)
            {
                DeviceRemoved(sender, e);
            }
        }

        private void usb_OnSpecifiedDeviceRemoved(object sender, EventArgs e)
        {
            isOpen = false;

            if (SpecifiedDeviceRemoved != null)
            {
                SpecifiedDeviceRemoved(sender, e);
            }
        }

        private void usb_OnSpecifiedDeviceArrived(object sender, EventArgs e)
        {
            isOpen = true;

            if (SpecifiedDeviceArrived != null)
            {
                SpecifiedDeviceArrived(sender, e);
            }
        }

        public bool SendCommand(string command)
        {
            string reply;
            return Transaction(command, out reply);
        }

        /// <summary>
        /// Returns false at once with an empty reply when not connected. Otherwise it sends and
        /// waits; after the wait, reply receives rec_data whether or not a reply came.
        /// </summary>
        public bool Transaction(string command, out string reply)
        {
            bool Success = true;
            DateTime now = DateTime.Now;
            reply = "";

            gotReply = false;

            if (!connected)
            {
                return false;
            }

            if (GetMutex())
            {
                try
                {
                lastQuery = DateTime.Now;

                command.Trim();

                byte[] sendPackage = new byte[65];
                // The carriage return counts toward the length byte: "?UPTIME" becomes 8
                // characters, byte 2 becomes 11, and the characters fill bytes 3 to 10.
                command += '\r';
                // Assemble the non-data USB Packet
                sendPackage[0] = 0x00;
                sendPackage[1] = 0x00;
                sendPackage[2] = (byte)(command.Length + 0x03);

                // Do the copy
                for (int count = 3; count < command.Length + 0x03; count++)
                {
                    // A command must stay within 61 characters before the carriage return so that
                    // its last byte lands at index 64 at most, and each character must be at most
                    // 255 or Convert.ToByte throws.
                    sendPackage[count] = Convert.ToByte(command[count - 3]);
                }

                if (Success == true)
                {
                    // Register the data/recieve callback
                    if (usb.SpecifiedDevice != null) {
                        // Attached only for this wait, so reports that arrive outside a send are
                        // not processed by this class.
                        usb.OnDataRecieved += new DataRecievedEventHandler(usb_OnDataRecieved_String);

                        // Send the command
                        usb.SpecifiedDevice.SendData(sendPackage);

                        TimeSpan howLong = DateTime.Now - now;

                        // Busy-waits until the receive handler sets gotReply or four seconds pass;
                        // the mutex stays held the whole time, so other senders block for up to
                        // MutexTimeout.
                        while (gotReply == false && howLong.TotalSeconds < 4)
                        {
                            howLong = DateTime.Now - now;
                        }

                        if (gotReply == true)
                        {
                            lastReply = DateTime.Now;
                        }

                        // Deregister the data/recieve callback so it doesn't interfere with anything else
                        usb.OnDataRecieved -= new DataRecievedEventHandler(usb_OnDataRecieved_String);

                        // The result reflects only whether the final packet arrived within the
                        // four seconds.
                        Success = gotReply; // if anything bad happens and we didnt actually get a reply
                        gotReply = false;
                    }
                    else
                    {
                        // A missing device marks the connection closed, so later sends fail fast
                        // at the connected check.
                        Connected = false;
                        isOpen = false;
                        Success = false;
                    }
                }

                }
                finally
                {
                    ReleaseMutex();
                }

                // Return the data
                reply = rec_data;
            }
            return Success;
        }

        public bool Transaction(string command, Stream stream, out string reply)
        {
            return Transaction(command, out reply);
        }

        /// <summary>
        /// Also fails on an empty reply, unlike the numeric overloads.
        /// </summary>
        public bool GetParam(string query, out string param)
        {
            if (Transaction(query, out param) && param != "") return true;
            return false;
        }

        /// <summary>
        /// The parse result is ignored: a reply such as "abc" leaves param at 0 while the call
        /// still returns true. A failed transaction also forces 0.
        /// </summary>
        public bool GetParam(string query, out int param)
        {
            string buffer;
            bool ok = Transaction(query, out buffer);
            Int32.TryParse(buffer, out param);
            if (!ok) param = 0;
            return ok;
        }

        /// <summary>
        /// Uses the current culture's decimal and group separators, so the same reply text can read
        /// differently under other regional settings; a failed parse or transaction leaves 0.
        /// </summary>
        public bool GetParam(string query, out float param)
        {
            string buffer;
            bool ok = Transaction(query, out buffer);
            float.TryParse(buffer, out param);
            if (!ok) param = 0;
            return ok;
        }

        /// <summary>
        /// Sends like Transaction but reports nothing back. It first refills replyQueue with the
        /// trimmed command's own bytes, so ReadByte yields that echo before any reply bytes, and it
        /// does so even when not connected.
        /// </summary>
        public void WriteLine(string command)
        {
            command = command.Trim();

            gotReply = false;
            replyQueue.Clear();

            // for when simulated
            foreach (char c in command)
            {
                // The cast keeps only the low eight bits of each character.
                replyQueue.Enqueue((byte)c);
            }

            DateTime now = DateTime.Now;

            if (!connected)
            {
                return;
            }

            if (GetMutex())
            {
                try
                {
                lastQuery = DateTime.Now;

                command.Trim();

                byte[] sendPackage = new byte[65];
                command += '\r';
                // Assemble the non-data USB Packet
                sendPackage[0] = 0x00;
                sendPackage[1] = 0x00;
                sendPackage[2] = (byte)(command.Length + 0x03);

                // Do the copy
                for (int count = 3; count < command.Length + 0x03; count++)
                {
                    sendPackage[count] = Convert.ToByte(command[count - 3]);
                }

                // Register the data/recieve callback
                if (usb.SpecifiedDevice != null)
                {
                    usb.OnDataRecieved += new DataRecievedEventHandler(usb_OnDataRecieved_String);

                    // Send the command
                    usb.SpecifiedDevice.SendData(sendPackage);

                    TimeSpan howLong = DateTime.Now - now;

                    while (gotReply == false && howLong.TotalSeconds < 4)
                    {
                        howLong = DateTime.Now - now;
                    }

                    if (gotReply == true)
                    {
                        lastReply = DateTime.Now;
                    }

                    // Deregister the data/recieve callback so it doesn't interfere with anything else
                    usb.OnDataRecieved -= new DataRecievedEventHandler(usb_OnDataRecieved_String);
                    gotReply = false;
                }
                else
                {
                    Connected = false;
                    isOpen = false;
                }

                }
                finally
                {
                    ReleaseMutex();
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
        /// An empty queue also yields 0, the same value as a received zero byte.
        /// </summary>
        public int ReadByte()
        {
            if (replyQueue.Count > 0)
            {
                return replyQueue.Dequeue();
            }

            return 0;
        }

        public int Read(byte[] buffer, int offset, int size)
        {
            return 0;
        }

        /*
         * Helper function to take a wholePacket array from
         * the HID (USB) and chop off the front and back parts
         * leaving what we really want, the data in the middle with
         * no weird terminating characters at the end (backlash, escape, \r)
         */
        private string StringStripper(byte[] wholePacket)
        {
            // ASCII decoding gives one character per byte, with bytes above 127 becoming '?', so
            // string indices match byte indices. Example: wholePacket[2] = 10 keeps characters 3
            // to 10; Remove throws ArgumentOutOfRangeException if that index plus one exceeds the
            // packet length.
            string myString = System.Text.Encoding.ASCII.GetString(wholePacket);
            myString = myString.Remove(wholePacket[2] + 1, myString.Length - (wholePacket[2] + 1));
            myString = myString.Remove(0, 3);

            return myString;
        }

        /* Mutex Functions */
        private static Mutex mutex = new Mutex();
        /// <summary>
        /// Taken only by SendHeartbeat, through TryEnter, and separate from the mutex that
        /// serialises sends.
        /// </summary>
        private static Object locker = new Object();
        
        /// <summary>
        /// Sends "command=value", with the value text produced by SerialParam.Format using format.
        /// </summary>
        public bool SetParam(string command, float value, string format, out string reply)
        {
            return Transaction(command + "=" + SerialParam.Format(value, format), out reply);
        }

        /// <summary>
        /// Milliseconds that GetMutex waits; DefaultMutexTimeout returns the same initial 10000.
        /// </summary>
        public int MutexTimeout { get; set; } = 10000;
        public int DefaultMutexTimeout { get { return 10000; } }

        /// <summary>
        /// The mutex is static and unnamed, so it serialises every instance in this process; it is
        /// reentrant on the owning thread, so nested calls from that thread do not block. Returns
        /// false on timeout.
        /// </summary>
        public bool GetMutex()
        {
            return mutex.WaitOne(MutexTimeout);
        }

        /// <summary>
        /// Must run on the thread that called GetMutex, otherwise Mutex.ReleaseMutex throws
        /// ApplicationException.
        /// </summary>
        public void ReleaseMutex()
        {
            mutex.ReleaseMutex();
        }
    }
}
