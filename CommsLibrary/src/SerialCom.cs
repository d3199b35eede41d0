/*
 * Extends SerialPort with a command and reply protocol. Transaction writes a command, waits out
 * minTimeBetweenQueries, strips the echoed command from the reply and retries up to three times;
 * the GetParam overloads parse that reply into numbers or text. Every transaction, Open and Close
 * holds a static mutex, so all SerialCom objects in the process take turns on their ports. Once
 * UseChecksums selects a checksum mode, Transaction hands off to TransactionWithChecksums, which
 * frames each command with a sequence character and CRC8, acknowledges notification lines and
 * raises notificationEvent after releasing the mutex. OPOSerialPort is a separate subclass that
 * reads its device's identity on Open and then uses plain line reads and writes.
 */
#region Using directives

using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Collections.Generic;

#endregion

/// <summary>
/// SerialCom provides low level communication with commands to
/// the laser system through Serial Port.
/// </summary>
namespace CommsLibrary
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class SerialCom : SerialPort
    {
        #region Checksum
        /// <summary>
        /// Checksum modes from Version up carry versioned data (per-parameter scan periods are
        /// not used there).
        /// </summary>
        public enum ChecksumTypes { Version = (int)CheckSum.Crc16 }
        /// <summary>
        /// Only the UseChecksums setter changes this, and only after the device has accepted the
        /// switch.
        /// </summary>
        private CheckSum _useChecksums = CheckSum.None;
        public CheckSum UseChecksums
        {
            get { return _useChecksums; }
            // A switch is tried only when the value differs. The EP command goes out framed under
            // the current mode, and the mode changes only when that transaction succeeds and its
            // reply holds no Error, so a refused switch leaves both sides as they were. Values
            // other than the three handled ones are ignored.
            set
            {
                if (_useChecksums != value)
                {
                    if (value == CheckSum.DigitSequence)
                    {
                        string reply;
                        if (Transaction("EP=1", out reply) && reply.IndexOf("Error") < 0)
                        {
                            // crc8 is created before the mode changes, so every path that sees a
                            // checksum mode finds it set. The E=0 that follows is already sent
                            // framed.
                            if (crc8 == null) crc8 = new CRC8();
                            _useChecksums = value;
                            SendCommand("E=0");
                        }
                    }
                    else if (value == CheckSum.DigitOrLetterSequence)
                    {
                        string reply;
                        if (Transaction("EP=2", out reply) && reply.IndexOf("Error") < 0)
                        {
                            if (crc8 == null) crc8 = new CRC8();
                            _useChecksums = value;
                            SendCommand("E=0");
                        }
                    }
                    else if (value == CheckSum.None)
                    {
                        // EP=0 goes out while the old checksum mode is still set, so it is framed
                        // the way the device expects. Only then is the mode dropped, so that E=1
                        // is sent plain.
                        // On a closed port there is nothing to tell, so only the local mode is
                        // reset; the next Open starts plain.
                        string reply;
                        if (!IsOpen)
                            _useChecksums = value;
                        else if (Transaction("EP=0", out reply) && reply.IndexOf("Error") < 0)
                        {
                            _useChecksums = value;
                            SendCommand("E=1");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Created lazily by the setter and kept after checksums are turned off again.
        /// </summary>
        private CRC8 crc8;
        #endregion

        #region Notifications
        /// <summary>
        /// Raised after the transaction has released the port mutex, once with every collected
        /// item, in arrival order.
        /// </summary>
        public event NotificationDelegate notificationEvent;

        /// <summary>
        /// Counts TransactionWithChecksums calls in progress; CheckNotifications polls only while
        /// this is zero.
        /// </summary>
        private int inTransactionWithChecksums = 0;
        #endregion

        #region Constructors

        #region Properties
        /// <summary>
        /// Minimum milliseconds between the last written line and the next transaction's write; 0
        /// disables the wait.
        /// </summary>
        public int minTimeBetweenQueries;

        /// <summary>
        /// SerialCom's private WriteLine stamps this on each line written, and the transactions
        /// read it to space their writes.
        /// </summary>
        public DateTime lastQuery
        {
            set { _lastQuery = value; }
            get { return _lastQuery; }
        }
        private DateTime _lastQuery = DateTime.Now;
        /// <summary>
        /// Stamped when Transaction accepts a reply and, in checksum mode, after each group of
        /// lines read.
        /// </summary>
        public DateTime lastReply
        {
            set { _lastReply = value; }
            get { return _lastReply; }
        }
        private DateTime _lastReply = DateTime.Now;

        /// <summary>
        /// expectEcho makes Transaction require and strip the command's echo. delayBetweenBytes
        /// paces writes per character, in milliseconds. sendTwoNewlines and readTwoNewlines make
        /// Transaction take a later line as the reply.
        /// </summary>
        public bool expectEcho = true;
        public int delayBetweenBytes = 0;
        public bool sendTwoNewlines = false;
        public bool readTwoNewlines = false;

        #endregion

        /// <summary>
        /// Sets CR LF line ends and 2000 ms read and write timeouts; every other setting keeps
        /// SerialPort's default.
        /// </summary>
        public SerialCom(string portName)
        {
            PortName = portName;
            NewLine = "\r\n";
            ReadTimeout = 2000;
            WriteTimeout = 2000;
        }
        public SerialCom(string portName, int baudRate)
            : this(portName)
        {
            BaudRate = baudRate;
        }

        #endregion

        #region Open Close
        /// <summary>
        /// Static, so one mutex serializes every SerialCom and subclass object in the process. A
        /// Mutex is owned by a thread and can be re-entered by it, which is what lets Close hold it
        /// while the UseChecksums setter runs a transaction that takes it again.
        /// </summary>
        static System.Threading.Mutex mutex = new System.Threading.Mutex();

        /// <summary>
        /// Milliseconds GetMutex waits for the port; callers needing long exclusive use raise it
        /// above DefaultMutexTimeout and set it back afterwards.
        /// </summary>
        public int MutexTimeout { get; set; } = 10000;
        public int DefaultMutexTimeout { get { return 10000; } }

        /// <summary>
        /// Waits up to MutexTimeout ms. On false the caller skips its work and leaves the port
        /// untouched. Each true result must be matched by one ReleaseMutex on the same thread.
        /// </summary>
        public bool GetMutex()
        {
            return mutex.WaitOne(MutexTimeout);
        }

        public void ReleaseMutex()
        {
            mutex.ReleaseMutex();
        }

        /// <summary>
        /// Open errors are swallowed and a mutex timeout skips the open entirely, so callers check
        /// IsOpen afterwards.
        /// </summary>
        public new void Open()
        {
            if (GetMutex())
            {
                try
                {
                    base.Open();
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (ArgumentException)
                {
                }
                finally
                {
                    ReleaseMutex();
                }
            }
        }

        public new void Close()
        {
            if (GetMutex())
            {
                // Turning checksums off first sends EP=0 and E=1 while the port is still open;
                // that transaction re-enters the mutex already held here.
                UseChecksums = CheckSum.None;
                try
                {
                    base.Close();
                }
                catch (IOException)
                {
                }
                ReleaseMutex();
            }
        }

        /// <summary>
        /// What has arrived so far, or "" at once when nothing has: Mono's SerialPort waits for
        /// the read timeout and throws when nothing is pending.
        /// </summary>
        public new string ReadExisting()
        {
            return BytesToRead > 0 ? base.ReadExisting() : "";
        }

        /// <summary>
        /// Changing the rate of an open port closes it, sets the rate, pauses 200 ms and reopens it
        /// through SerialPort directly, without the mutex or the error handling in SerialCom.Open.
        /// </summary>
        public new int BaudRate
        {
            get
            {
                return base.BaudRate;
            }
            set
            {
                if (IsOpen)
                {
                    base.Close();
                    base.BaudRate = value;
                    System.Threading.Thread.Sleep(200);
                    base.Open();
                }
                else
                {
                    base.BaudRate = value;
                }
            }
        }

        public new int ReadBufferSize
        {
            get
            {
                return base.ReadBufferSize;
            }
            set
            {
                // Same close, set and reopen pattern as BaudRate, without the pause.
                if (IsOpen)
                {
                    base.Close();
                    base.ReadBufferSize = value;
                    base.Open();
                }
                else
                {
                    base.ReadBufferSize = value;
                }
            }
        }

        #endregion

        #region Input/Output

        /// <summary>
        /// With delayBetweenBytes above zero each character is written alone and followed by that
        /// pause, so a 6-character line at 10 ms takes at least 60 ms.
        /// </summary>
        private void Write(string text)
        {
            if (delayBetweenBytes == 0)
            {
                base.Write(text);
            }
            else
            {
                foreach (char c in text)
                {
                    base.Write(c.ToString());
                    System.Threading.Thread.Sleep(delayBetweenBytes);
                }
            }
        }

        /// <summary>
        /// Does nothing on a closed port. It stamps lastQuery for the spacing in the transactions,
        /// and in paced mode the NewLine characters are paced too.
        /// </summary>
        private void WriteLine(string text)
        {
            if (IsOpen)
            {
                _lastQuery = DateTime.Now;
                if (delayBetweenBytes == 0)
                {
                    base.WriteLine(text);
                }
                else
                {
                    Write(text + NewLine);
                }
            }
        }

        #endregion Input/Output

        #region Get Parameters

        /// <summary>
        /// Success is the transaction's result; the reply text is dropped.
        /// </summary>
        public bool SendCommand(string command)
        {
            string junk;
            return Transaction(command, out junk);
        }

        /// <summary>
        /// Sends "command=value", the value written by SerialParam.Format.
        /// </summary>
        public bool SetParam(string command, float value, string format, out string reply)
        {
            return Transaction(command + "=" + SerialParam.Format(value, format), out reply);
        }

        /// <summary>
        /// param stays 0 when the transaction fails or the reply is empty; otherwise
        /// MyFloat.TryParse decides both the value and the result.
        /// </summary>
        public bool GetParam(string query, out float param)
        {
            param = 0F;
            string reply;
            bool success = Transaction(query, out reply);
            if (success)
            {
                try
                {
                    if (reply != "")
                    {
                        // Uses regional numeric data type
                        success = MyFloat.TryParse(reply, out param);
                    }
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

        /// <summary>
        /// Needs at least two comma-separated fields and ignores any beyond them. Parsing uses the
        /// invariant culture, so a reply of 1.5,2.25 gives 1.5 and 2.25. If only the second field
        /// fails to parse, param1 keeps its value while the result is false.
        /// </summary>
        public bool GetParam(string query, out float param1, out float param2)
        {
            param1 = 0F;
            param2 = 0F;
            string reply;
            bool success = Transaction(query, out reply);
            if (success)
            {
                try
                {
                    if (reply != "")
                    {
                        // Uses explicit numeric data types
                        string[] data = reply.Split(',');
                        // make sure there are two
                        if (data.GetUpperBound(0) >= 1)
                        {
                            param1 = float.Parse(data[0], System.Globalization.CultureInfo.InvariantCulture);
                            param2 = float.Parse(data[1], System.Globalization.CultureInfo.InvariantCulture);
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

        /// <summary>
        /// A reply of exactly 0 short-cuts to zero. A 0x-prefixed reply is read as hex, e.g. 0x1F
        /// gives 31; Convert.ToInt32 with base 16 reads eight digits as two's complement, so
        /// 0xFFFFFFFF gives -1. Any other non-empty reply goes to MyInt32.TryParse, and an empty
        /// one fails.
        /// </summary>
        public bool GetParam(string query, out int param)
        {
            string reply;
            int iParam = 0;
            bool success = Transaction(query, out reply);
            if (success)
            {
                try
                {
                    if (reply == "0")
                    {
                        iParam = 0;
                        success = true;
                    }
                    else
                    {
                        if (reply.StartsWith("0x"))
                        {
                            try
                            {
                                iParam = Convert.ToInt32(reply.Substring(2).Trim(), 16);
                                success = true;
                            }
                            catch (Exception)
                            {
                                success = false;
                            }
                        }
                        else
                        {
                            if (reply != "")
                            {
                                // Uses regional numeric data type
                                success = MyInt32.TryParse(reply, out iParam);
                            }
                            else
                                success = false;
                        }
                    }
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
            param = iParam;
            return success;
        }

        /// <summary>
        /// param holds the raw reply even on failure; an empty reply counts as failure.
        /// </summary>
        public bool GetParam(string query, out string param)
        {
            if (Transaction(query, out param) && param != "")
                return true;
            return false;
        }

        #endregion

        #region Conversations and transactions
        public virtual bool Transaction(string command, out string reply)
        {
            return Transaction(command, null, out reply);
        }

        public delegate void OnErrorDelegate(string text);
        /// <summary>
        /// Raised with the port name and the message when an I/O or access error ends a
        /// transaction.
        /// </summary>
        public event OnErrorDelegate onError;

        /// <summary>
        /// Sequence number the next new-data notification is expected to carry; callers advance
        /// it as they consume data.
        /// </summary>
        public int expectedNewDataSequence;

        private int transactionCount, failedTransactionCount;
        /// <summary>
        /// Failed transactions out of all transactions since the port object was made, e.g.
        /// "2/150 (1.33%)".
        /// </summary>
        public string ErrorRate()
        {
            // With no transactions yet the rate is 0, giving 0/0 (0.00%) rather than a division by
            // zero.
            double percent = transactionCount == 0 ? 0 : 100.0 * failedTransactionCount / transactionCount;
            return failedTransactionCount + "/" + transactionCount + " (" + percent.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "%)";
        }
        /// <summary>
        /// Returns its argument, so each exit from Transaction can count itself in one expression;
        /// checksum transactions are counted here too.
        /// </summary>
        private bool CountTransaction(bool success)
        {
            transactionCount++;
            if (!success) failedTransactionCount++;
            return success;
        }

        /// <summary>
        /// Returns false without trying when the port is closed or the mutex is not free within
        /// MutexTimeout, and that still counts as a failed transaction. Otherwise up to three tries
        /// run under the mutex. A try succeeds only when the reply starts with the echoed command,
        /// or on any line read when expectEcho is off. With a stream, reply bytes are copied to it
        /// and the reply text is emptied before any trailing data is appended.
        /// </summary>
        public virtual bool Transaction(string command, Stream stream, out string reply)
        {
            if (UseChecksums != CheckSum.None)
                return CountTransaction(TransactionWithChecksums(command, out reply));

            int tryN = 0;
            bool success = false;
            reply = "";
            // attempt several times to get a response from the laser
            if (IsOpen)
            {
                if (GetMutex())
                {
                    while (!success && tryN < 3)
                    {
                        tryN++;

                        // Waits out the rest of minTimeBetweenQueries since the last write: at 100
                        // ms with a write 30 ms ago it sleeps 70 ms. A negative gap, from a clock
                        // set back, skips the wait.
                        TimeSpan delta = DateTime.Now - lastQuery;
                        int ms = (int)delta.TotalMilliseconds;
                        if (ms < minTimeBetweenQueries && ms >= 0)
                        {
                            System.Threading.Thread.Sleep(minTimeBetweenQueries - ms);
                        }
                        if (IsOpen)
                        {
                            try
                            {
                                // Discards stale input so the next line read belongs to this
                                // command.
                                ReadExisting();
                                WriteLine(command);
                                if (stream == null)
                                {
                                    reply = ReadLine();
                                }
                                else
                                {
                                    reply = ReadLine(command, stream);
                                }
                                if (expectEcho)
                                {
                                    // A reply that does not start with the command fails this try
                                    // and the loop retries. With command ?C and reply ?C 25.0, the
                                    // stripped reply is 25.0.
                                    if (reply.StartsWith(command))
                                    {
                                        reply = reply.Remove(0, command.Length);
                                        reply = reply.Trim(' ');
                                        _lastReply = DateTime.Now;
                                        // sendTwoNewlines sends a blank line and takes its answer
                                        // as the reply; readTwoNewlines, after that or alone,
                                        // takes the next line.
                                        if (sendTwoNewlines)
                                        {
                                            WriteLine("");
                                            reply = ReadLine();
                                        }
                                        if (readTwoNewlines)
                                        {
                                            reply = ReadLine();
                                        }
                                        if (UseChecksums != CheckSum.None)
                                        {
                                            if (crc8.VerifyChecksum(reply))
                                            {
                                                reply = reply.Substring(0, reply.Length - 2);
                                                success = true;
                                            }
                                        }
                                        else
                                            success = true;
                                        if (stream != null)
                                            reply = ""; // no error information
                                        // Collects trailing data. The first ReadExisting runs at
                                        // once and later ones run 100 ms apart, until one returns
                                        // nothing. The first extra chunk is joined with CR LF,
                                        // restoring the line end that ReadLine removed.
                                        string moreData = "";
                                        bool first = true;
                                        // Read any extra data lines and fix up the newline
                                        do
                                        {
                                            if (!first) System.Threading.Thread.Sleep(100);
                                            moreData = this.ReadExisting();
                                            if (moreData != "")
                                            {
                                                if (first)
                                                {
                                                    reply += "\r\n";
                                                    first = false;
                                                }
                                                reply += moreData;
                                            }
                                        }
                                        while (moreData != "");
                                    }
                                }
                                else
                                {
                                    // Without echo checking, any line read counts as the reply.
                                    success = true;
                                    _lastReply = DateTime.Now;
                                    if (stream != null)
                                        reply = ""; // no error information

                                }
                            }
                            catch (TimeoutException)
                            {
                            }
                            catch (OverflowException)
                            {
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                            }
                            catch (UnauthorizedAccessException ex)
                            {
                                // Access and I/O errors end all tries and raise onError; timeout,
                                // overflow and range errors end only this try.
                                tryN = 3;       // Bad flow control
                                if (onError != null) onError(PortName + ": " + ex.Message);
                            }
                            catch (IOException ex)
                            {
                                tryN = 3;       // No point in retrying
                                if (onError != null) onError(PortName + ": " + ex.Message);
                            }
                        }
                    }
                    ReleaseMutex();
                }
            }
            return CountTransaction(success);
        }

        /// <summary>
        /// Sends command, ':', a sequence character and a CRC8 checksum, then reads framed lines
        /// until one is an acknowledgement carrying the same sequence character. It reads up to
        /// 1000 lines per try over three tries, with a fresh sequence character each try.
        /// Notification and telegram lines met on the way are collected for notificationEvent, and
        /// notifications are acknowledged. A closed port or a missed mutex returns false without
        /// writing. crc8 must already exist, which the UseChecksums setter ensures.
        /// </summary>
        public virtual bool TransactionWithChecksums(string command, out string reply)
        {
            int tryN = 0;
            int readN = 0;
            bool success = false;
            reply = "";
            string commandSeq;
            List<NotificationDetails> notifications = null;
            inTransactionWithChecksums++;
            // attempt several times to get a response from the laser
            if (IsOpen)
            {
                if (GetMutex())
                {
                    while (!success && tryN < 3)
                    {
                        // Advances the sequence character. Digit mode runs 0 to 9 and wraps to 0.
                        // Digit-or-letter mode runs 0-9, A-Z and a-z and then wraps to 0, because
                        // :, [ and { follow 9, Z and z in ASCII; e.g. after 9 that mode sends A.
                        sequenceNumber++;
                        if (sequenceNumber == ':')
                        {
                            if (UseChecksums == CheckSum.DigitOrLetterSequence)
                            {
                                sequenceNumber = 'A';
                            }
                            else
                            {
                                sequenceNumber = '0';
                            }
                        }
                        else if (sequenceNumber == '[')
                        {
                            sequenceNumber = 'a';
                        }
                        else if (sequenceNumber == '{')
                        {
                            sequenceNumber = '0';
                        }
                        commandSeq = command + ':';
                        commandSeq += sequenceNumber;
                        commandSeq = crc8.AddChecksum(commandSeq);
                        TimeSpan delta = DateTime.Now - lastQuery;
                        int ms = (int)delta.TotalMilliseconds;
                        if (ms < minTimeBetweenQueries && ms >= 0)
                        {
                            System.Threading.Thread.Sleep(minTimeBetweenQueries - ms);
                        }
                        if (IsOpen)
                        {
                            try
                            {
                                WriteLine(commandSeq);
                                readN = 0;
                                do
                                {
                                    // Gathers lines until one looks framed: at least five
                                    // characters, with ':' fourth from the end and a letter or
                                    // digit third from the end. Several lines are joined with CR
                                    // LF into one reply.
                                    StringBuilder sb = new StringBuilder();
                                    int n = 0;
                                    do
                                    {
                                        reply = ReadLine();
                                        if (n > 0)
                                            sb.Append("\r\n");
                                        sb.Append(reply);
                                        n++;
                                    } while (reply.Length <= 4 ||
                                             reply[reply.Length - 4] != ':' ||
                                             !Char.IsLetterOrDigit(reply[reply.Length - 3]));

                                    if (n > 1)
                                        reply = sb.ToString();

                                    _lastReply = DateTime.Now;

                                    // Remove command echo from reply
                                    if (reply.StartsWith(commandSeq))
                                    {
                                        reply = reply.Remove(0, commandSeq.Length);
                                        reply = reply.Trim(' ');
                                    }
                                    // A reply that still begins with a space before !K loses that
                                    // space.
                                    if (reply.StartsWith(" !K"))
                                    {
                                        reply = reply.Substring(1);
                                    }
                                    // In a framed reply the last four characters are ':', the
                                    // sender's sequence character and two more. All four are
                                    // stripped once the checksum holds.
                                    if (reply.Length > 4 &&
                                        reply[reply.Length - 4] == ':' &&
                                        Char.IsLetterOrDigit(reply[reply.Length - 3]))
                                    {
                                        char sn = reply[reply.Length - 3];
                                        if (crc8.VerifyChecksum(reply))
                                        {
                                            reply = reply.Substring(0, reply.Length - 4);
                                            // A notification is acknowledged at once with !K and
                                            // its own sequence character, not ours. Three
                                            // characters, !N and the one before it, are removed,
                                            // and the line is kept only when notificationEvent has
                                            // a subscriber.
                                            if (reply.EndsWith("!N"))       // it's a notification message
                                            {
                                                string response = "!K:";
                                                response += sn;
                                                response = crc8.AddChecksum(response);
                                                WriteLine(response);
                                                reply = reply.Substring(0, reply.Length - 3);
                                                if (notificationEvent != null)
                                                {
                                                    if (notifications == null)
                                                    {
                                                        notifications = new List<NotificationDetails>();
                                                    }
                                                    NotificationDetails nd = new NotificationDetails('N', reply);
                                                    notifications.Add(nd);
                                                }
                                            }
                                            else if (reply.EndsWith("!T"))     // it's a telegram
                                            {
                                                // Telegrams get no acknowledgement but are trimmed
                                                // and collected the same way as notifications.
                                                reply = reply.Substring(0, reply.Length - 3);
                                                if (notificationEvent != null)
                                                {
                                                    if (notifications == null)
                                                    {
                                                        notifications = new List<NotificationDetails>();
                                                    }
                                                    NotificationDetails nd = new NotificationDetails('T', reply);
                                                    notifications.Add(nd);
                                                }
                                            }
                                            else if (sn == sequenceNumber)        // it's a response
                                            {
                                                if (reply == "!I")          // resend incomplete commands
                                                {
                                                    WriteLine(commandSeq);
                                                }
                                                else if (reply.EndsWith(":!K"))     // acknowledgement
                                                {
                                                    reply = reply.Substring(0, reply.Length - 3);
                                                    success = true;
                                                }
                                                else if (reply.EndsWith("!K"))     // acknowledgement
                                                {
                                                    reply = reply.Substring(0, reply.Length - 2);
                                                    success = true;
                                                }
                                            }
                                            else
                                            {
                                                // A valid frame carrying another sequence character
                                                // is skipped and reading goes on.
                                                success = false;
                                            }
                                        }
                                        else
                                        {
                                            // A bad checksum or an unframed line is answered with
                                            // a framed !R carrying the current sequence character,
                                            // and reading continues.
                                            string response = "!R:";
                                            response += sequenceNumber;
                                            response = crc8.AddChecksum(response);
                                            WriteLine(response);
                                        }
                                    }
                                    else
                                    {
                                        string response = "!R:";
                                        response += sequenceNumber;
                                        response = crc8.AddChecksum(response);
                                        WriteLine(response);
                                    }
                                    readN++;
                                } while (!success && readN < 1000);
                            }
                            catch (TimeoutException)
                            {
                            }
                            catch (OverflowException)
                            {
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                            }
                            catch (UnauthorizedAccessException)
                            {
                                tryN = 3;       // Bad flow control
                            }
                            catch (IOException)
                            {
                                tryN = 3;       // No point in retrying
                            }
                        }
                        // Counted after the try, so a try cut short by a timeout still uses one of
                        // the three. Access and I/O errors set tryN to 3 first, which ends the
                        // loop without raising onError.
                        tryN++;
                    }

                    if (!success)   // the lasers command interpreter is listening for checksums, but we got no response
                    {
                        // Failsafe: turn off checksums and echoing so that something can be sent to the laser
                        System.Threading.Thread.Sleep(100);
                        WriteLine("E=0");
                        System.Threading.Thread.Sleep(100);
                        WriteLine("PROMPT=0");
                        System.Threading.Thread.Sleep(100);
                        // The same two commands are then sent framed with the last sequence
                        // character; no replies are read during any of these writes.
                        commandSeq = "E=0";
                        commandSeq += ':';
                        commandSeq += sequenceNumber;
                        commandSeq = crc8.AddChecksum(commandSeq);
                        WriteLine(commandSeq);
                        System.Threading.Thread.Sleep(100);
                        commandSeq = "PROMPT=0";
                        commandSeq += ':';
                        commandSeq += sequenceNumber;
                        commandSeq = crc8.AddChecksum(commandSeq);
                        WriteLine(commandSeq);
                        System.Threading.Thread.Sleep(100);
                        // The EP command that matches the local mode goes out last, plain, so the
                        // device gets the same checksum mode that UseChecksums still reports.
                        if (UseChecksums == CheckSum.DigitOrLetterSequence)
                        {
                            WriteLine("EP=2");
                        }
                        else            // CheckSum.DigitSequence
                        {
                            WriteLine("EP=1");
                        }
                    }

                    ReleaseMutex();
                }
            }
            if (notifications != null && notificationEvent != null)
            {
                notificationEvent(notifications);
            }
            // Returning to zero, when no other checksum transaction is running, lets
            // CheckNotifications poll again.
            inTransactionWithChecksums--;
            return success;
        }

        /// <summary>
        /// Polls for unsolicited lines. In checksum mode, with no checksum transaction running and
        /// input pending, it runs a ?C transaction whose read loop acknowledges pending
        /// notifications and raises notificationEvent; the ?C reply is discarded.
        /// </summary>
        public void CheckNotifications()
        {
            if (UseChecksums != CheckSum.None &&
                inTransactionWithChecksums == 0 &&
                BytesToRead > 0)
            {
                string reply;
                TransactionWithChecksums("?C", out reply);
            }
        }
        /// <summary>
        /// Per-object sequence character; the first frame after construction uses 1.
        /// </summary>
        private char sequenceNumber = '0';

        // Read line from port, ignore or process echo
        private string ReadLine(string command, Stream stream)
        {
            // Reads one character at a time. A leading run that matches command goes into the
            // returned text but not the stream, and the rest of the line goes to both. The first
            // character that differs from command ends the matching. The loop stops at the line
            // end or once ReadTimeout ms have passed in total.
            StringBuilder sb = new StringBuilder();
            char ch;
            char lastch = '\0';
            bool found = false;
            DateTime start = DateTime.Now;
            TimeSpan delta;
            bool checkEcho = expectEcho;
            int commandIndex = 0;
            do
            {
                // If this thows an exception then the transaction will terminate
                ch = (char)ReadChar();
                if (checkEcho)
                {
                    if (ch == command[commandIndex])
                    {
                        commandIndex++;
                        sb.Append(ch);
                        if (commandIndex == command.Length)
                            checkEcho = false;
                    }
                    else
                        checkEcho = false;
                }
                else if (ch == this.NewLine[0])
                {
                    // A one-character NewLine ends the line directly. With CR LF, a CR is held
                    // back: a later CR writes the held one out, and an LF ends the line once any
                    // CR has been seen, while an LF before any CR is dropped.
                    if (NewLine.Length == 1)
                    {
                        found = true;
                    }
                    else
                    {
                        if (lastch != '\0')
                        {
                            sb.Append(lastch);
                            stream.WriteByte((byte)lastch);
                        }
                    }
                    lastch = ch;
                }
                else if (NewLine.Length > 1 && ch == this.NewLine[1])
                {
                    if (lastch == this.NewLine[0])
                    {
                        found = true;
                    }
                }
                else if (ch == ' ' && (sb.Length == 0 || (expectEcho && sb.Length == command.Length)))
                {
                    // ignore this space
                }
                else
                {
                    // Spaces at the start of the line and the one right after a full echo are
                    // skipped. Every other character goes to both the stream and the returned
                    // text.
                    stream.WriteByte((byte)ch);
                    sb.Append(ch);
                }
                delta = DateTime.Now - start;
            } while (!found && delta.TotalMilliseconds < ReadTimeout);
            return sb.ToString();
        }

        #endregion Conversations and transactions
    }

    /// <summary>
    /// Talks to a device using LF line ends, 8 data bits, no parity, one stop bit and no handshake.
    /// Open asks the device for its identity, and connected shows whether a non-empty answer came
    /// back. Reads and writes use SerialPort's line methods under lock(this), not the static mutex
    /// or the transaction path.
    /// </summary>
    public class OPOSerialPort : SerialCom, ISerial
    {
        private bool _connected;
        private string _promptText = "";
        public string promptText { get { return _promptText; } }
        public bool connected { get { return _connected; } }
        /// <summary>
        /// Identity read on Open; empty when the port did not open or the query failed.
        /// </summary>
        public string id = string.Empty;
        public string IPAddress { get { return ""; } set { } }

        public OPOSerialPort(string portName)
            : base(portName)
        {
            WriteTimeout = 2000;
            ReadTimeout = 2000;
            DataBits = 8;
            Parity = Parity.None;
            StopBits = StopBits.One;
            Handshake = Handshake.None;
            NewLine = "\n";
        }

        /// <summary>
        /// base.Open takes the mutex and swallows open errors. The *IDN? identification query must
        /// be answered within ReadTimeout (2000 ms). Any exception closes the port and clears id,
        /// and connected ends up true only for a non-empty answer.
        /// </summary>
        new public void Open()
        {
            _connected = false;
            base.Open();
            if (IsOpen)
            {
                try
                {
                    WriteToOPO("*IDN?");
                    id = ReadFromOPO();
                }
                catch (Exception)
                {
                    _connected = false;
                    id = string.Empty;
                    Close();
                }
                if (id != string.Empty)
                    _connected = true;
                else
                    _connected = false;

            }
        }

        new public void Close()
        {
            _connected = false;
            base.Close();
        }

        public void WriteByte(char ch)
        {
            char[] buf = new char[1];
            buf[0] = ch;
            base.Write(buf, 0, 1);
        }

        /// <summary>
        /// WriteLine here is SerialPort's, because SerialCom's is private, so there is no pacing
        /// and lastQuery is not updated. lock(this) keeps lines written from different threads from
        /// interleaving.
        /// </summary>
        public void WriteToOPO(string str)
        {
            lock (this)
            {
                WriteLine(str);
            }
        }

        /// <summary>
        /// Blocks until a line ends with LF or ReadTimeout throws. It takes the same lock as
        /// WriteToOPO, so a read and a write never overlap.
        /// </summary>
        public string ReadFromOPO()
        {
            string rec;
            lock (this)
            {
                rec = base.ReadLine();
            }
            return rec;
        }

        #region Methods for ISerial

        /// <summary>
        /// These ISerial members forward directly to SerialPort's own members.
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
