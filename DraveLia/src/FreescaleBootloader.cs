using System;
using System.Windows.Forms;
using System.IO;
using Fieldmax2DLLServerNET;
using CommsLibrary;

namespace DraveLia
{
    /// <summary>
    /// Sends an S-record file over the serial link line by line and checks the flow-control
    /// replies. statusEvent and progressEvent are raised without null checks, so both need a
    /// handler before DownloadFile is called.
    /// </summary>
    public class FreescaleBootloader
    {
        public delegate void StatusDelegate(string status);
        public event StatusDelegate statusEvent;

        public delegate void ProgressDelegate(int progress, int total);
        public event ProgressDelegate progressEvent;


        /// <summary>
        /// Must be set before CountSrecords or DownloadFile, because the file is opened by path at
        /// each step.
        /// </summary>
        public string filename = "";

        public int totalSrecords = 0;

        /// <summary>
        /// Seconds to keep polling the application after RUN. The poll runs about once per second.
        /// </summary>
        public int softwareStartTimeout = 30;

        public bool useMutex = true;
        private Form parent;

        private ISerial iSerial;

        // Checksum for file line '03'
        private uint fileCheckSum;

        private bool extendedMode;

        /// <summary>
        /// When set, the non-extended path sleeps 10 ms after each byte read while waiting for XON.
        /// </summary>
        public bool xOnDelay;


        // Constants
        private const int XON = 17;
        private const int XOFF = 19;


        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="_parent">The parent form.  The process will block the parent</param>
        /// <param name="_iSerial">The serial port object</param>
        public FreescaleBootloader(
            Form _parent,
            ISerial _iSerial)
        {
            parent = _parent;
            iSerial = _iSerial;
        }


        /// <summary>
        /// Count the number of Srecords in the specified file
        /// </summary>
        /// <returns></returns>
        public bool CountSrecords()
        {

            bool ret = true;
            totalSrecords = 0;
            try
            {
                StreamReader sr = new StreamReader(filename);

                string line = sr.ReadLine();
                // Reset here because ValidateSrecord adds every S3 record into it. Without the
                // reset, a second call would double the total.
                this.fileCheckSum = 0;
                // Counting stops at the first bad line. Every earlier line was good, so good lines
                // + 1 is the file line number shown in the message.
                while (ret && (line != null))
                {
                    if (ValidateSrecord(line))
                    {
                        totalSrecords++;
                    }
                    else
                    {
                        // Only error if we are not at the end of the file
                        if (line.Length == 0 || line[0] != -1)
                        {
                            ret = false;

                            // Give line numbers based on 1, not zero
                            string errorMessage = "There is a problem on line " + (totalSrecords + 1).ToString() + " of the file: \r\n" + filename;
                            MessageBox.Show(parent, errorMessage, "Bootloader", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    line = sr.ReadLine();
                }

                sr.Close();
                sr.Dispose();
            }
            catch (FileNotFoundException)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // both handlers must stay ahead of the IOException one.
                MessageBox.Show(parent, "File not found:\r\n" + filename, "Bootloader", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ret = false;
            }
            catch (DirectoryNotFoundException)
            {
                MessageBox.Show(parent, "Folder not found:\r\n" + filename, "Bootloader", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ret = false;
            }
            catch (IOException)
            {
                MessageBox.Show(parent, "Could not open file", "Bootloader", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ret = false;
            }

            return ret;

        }


        /// <summary>
        /// Verify an S-Record is properly formed
        /// </summary>
        /// <param name="sRecord"></param>
        /// <returns></returns>
        private bool ValidateSrecord(string sRecord)
        {


            // Layout: 'S', type digit, byte count (2 hex), address (8 hex), data, checksum (2
            // hex). Only S0, S3 and S7 are accepted, and every type is read with a 4-byte address.
            bool goodRecord = true;
            byte ChecksumCalc;
            UInt32 ChecksumCalc2;
            UInt32 ChecksumFile;
            UInt32 dataLength;
            // Every block is read into these 80 bytes. The dataLength <= 80 test below keeps the
            // data read inside them.
            byte[] recordBytes = new byte[80];

            // S? for ? equal 0, 3, 7
            if (sRecord.Length >= 2 &&
                sRecord[0] == 'S' &&
                (sRecord[1] == '0' ||
                sRecord[1] == '3' ||
                sRecord[1] == '7'))
            {

                // The running sum covers the count, address and data bytes and wraps modulo 256 in
                // a byte. Example: a count of 0x15 (21) leaves 16 data bytes after 4 address bytes
                // and 1 checksum byte. A count below 5 goes negative, wraps as UInt32 and fails
                // the <= 80 test.
                ChecksumCalc = 0;

                // Get data length (Data <length>)
                goodRecord &= ConvertBlock(sRecord.Substring(2), recordBytes, ref ChecksumCalc, 1, false);

                // Data length is only useful data count (address, data, checksum)
                dataLength = (UInt32)(recordBytes[0] - 5);


                // Verify dataLength is valid, and only do the rest if it is.
                if (dataLength <= 80)
                {
                    // Get address  (Data <Address>)
                    goodRecord &= ConvertBlock(sRecord.Substring(4), recordBytes, ref ChecksumCalc, 4, true);
                    // The address is read reversed: "12345678" leaves 0x78 in recordBytes[0] and
                    // 0x12 in recordBytes[3]. The data read next overwrites these bytes.
                    byte address1 = recordBytes[0];
                    byte address2 = recordBytes[1];
                    byte address3 = recordBytes[2];
                    byte address4 = recordBytes[3];

                    // Get the data
                    goodRecord &= ConvertBlock(sRecord.Substring(12), recordBytes, ref ChecksumCalc, (uint)dataLength, false);
                    // Copied before the file's checksum byte is read, because ConvertBlock adds
                    // that byte into ChecksumCalc as well.
                    ChecksumCalc2 = (UInt32)ChecksumCalc;

                    // Calculate the total file checksum for all data lines
                    if (goodRecord)
                    {
                        if (sRecord[1] == '3')
                        {
                            // S3 data is summed as 16-bit little-endian words: bytes 34 12 add
                            // 0x1234. Words equal to 0xFFFF are skipped. The total wraps at 32
                            // bits and is later compared with the board's CHK reply.
                            for (UInt32 count = 0; count < dataLength; count += 2)
                            {
                                UInt32 data = (UInt32)(recordBytes[count] + (recordBytes[count + 1] << 8));

                                if (data != 0xFFFF)
                                {
                                    fileCheckSum += data;
                                }
                            }
                        }
                    }


                    // Get the checksum from the file
                    goodRecord &= ConvertBlock(sRecord.Substring(12 + (int)dataLength * 2), recordBytes, ref ChecksumCalc, 1, false);
                    // The checksum text starts after 12 characters plus two per data byte.
                    ChecksumFile = (UInt32)recordBytes[0];

                    // Checksum is inverted
                    ChecksumCalc2 = (UInt32)((0xFF) - (ChecksumCalc2 & 0xFF));

                    // Verify checksum
                    if (ChecksumFile != ChecksumCalc2)
                    {
                        // Example: a running sum whose low byte is 0x3A expects 0xC5 in the file.
                        goodRecord = false;
                    }



                }
                else
                {
                    // Not a valid data len
                    goodRecord = false;
                }

            }
            else
            {
                // Not begining with an S
                goodRecord = false;
            }


            return goodRecord;

        }

        /// <summary>
        /// Convert and ASCII byte array from the Srecord into binary array 
        /// </summary>
        /// <param name="text"></param>
        /// <param name="Bytes"></param>
        /// <returns></returns>
        private bool ConvertBlock(string text, byte[] Bytes, ref byte sRecordChecksum, UInt32 dataLength, bool reverse)
        {

            bool ret = true;
            UInt32 count = 0;
            UInt32 index = 0;
            byte current;

            if (reverse)
            {
                // Reversed blocks fill from the last index down, so big-endian text lands least
                // significant byte first. With dataLength 0 the wrapped start index is never used.
                count = dataLength - 1;
            }
            else
            {
                count = 0;
            }

            // Stops at the first pair that is not hex. Each pair read is added into the caller's
            // running checksum.
            while ((dataLength != 0) && ret)
            {
                ret = AsciiToHex(text.Substring((int)index, 2), out current);
                sRecordChecksum += current;

                Bytes[count] = current;

                if (reverse)
                {
                    count--;
                }
                else
                {
                    count++;
                }

                index += 2;
                dataLength--;
            }

            return ret;

        }


        /// <summary>
        /// Convert string to hex value
        /// </summary>
        /// <param name="text"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool AsciiToHex(string text, out byte data)
        {
            bool goodData = true;

            try
            {
                // Non-hex text throws FormatException, which becomes false with data 0.
                data = Convert.ToByte(text, 16);
            }
            catch (Exception)
            {
                data = 0;
                goodData = false;
            }

            return goodData;
        }


        /// <summary>
        /// Updates the software on the board with the file specified when instantiated.
        /// </summary>
        /// <returns>True if software successfully updated</returns>
        public bool DownloadFile()
        {
            // Defaults: wait for the application to start, and no delay between records.
            return DownloadFile(true, 0);
        }


        /// <summary>
        /// Updates the software on the board with the file specified when instantiated.
        /// </summary>
        /// <param name="waitForStart">Wait to see if the software started</param>
        /// <returns>True if software successfully updated</returns>
        public bool DownloadFile(bool waitForStart)
        {
            return DownloadFile(waitForStart, 0);
        }


        /// <summary>
        /// Updates the software on the board with the file specified when instantiated.
        /// </summary>
        /// <param name="waitForStart">Wait to see if the software started</param>
        /// <param name="sRecordDelay">Delay in milliseconds to sleep between sending each line</param>
        /// <returns>True if software successfully updated</returns>
        public bool DownloadFile(bool waitForStart, int sRecordDelay)
        {

            int readChar;

            int previousBaud = iSerial.BaudRate;


            int progress = 0;

            DateTime startTime = DateTime.Now;

            TimeSpan elapsedTime;
            bool goodLoad = true;


            string currentLine;

            string readManifest = "";
            StreamReader sr = null;

            // Reset on each call. The handshake below decides whether the loader runs in extended
            // mode.
            this.extendedMode = false;

            // Calculates the checksum for file record 03
            goodLoad = this.CountSrecords();

            // The whole file is validated and its checksum computed before anything is sent, so a
            // bad file never reaches the board. The mutex is still requested when that check
            // fails, and it is released at the end only if it was obtained.
            bool gotMutex = false;
            if (useMutex)
            {
                gotMutex = iSerial.GetMutex();
                if (!gotMutex)
                {
                    goodLoad = false;
                    statusEvent("Failed to get mutex");
                }
            }

            // Valid file, download
            if (goodLoad)
            {

                sr = new StreamReader(filename);

                // First line is DA so send it without waiting for confirmation
                currentLine = sr.ReadLine();
                // The first record is sent without reading a reply, followed by a 1 s pause.
                SendSrecord(currentLine, false);
                progress++;
                progressEvent(progress, this.totalSrecords);
                // Wait for download to process
                System.Threading.Thread.Sleep(1000);


                // Second line error out until we get a response, then start the loader
                currentLine = sr.ReadLine();
                progress++;
                progressEvent(progress, this.totalSrecords);
                // A failed reply to the second record leads into the loader handshake below.
                goodLoad = SendSrecord(currentLine, true);


                // Make sure we are talking to bootloader
                int trykChkCount = 0;
                // Post-increment against 2 allows three handshake attempts, with counts 0, 1 and
                // 2.
                while (!goodLoad && trykChkCount++ <= 2)
                {
                    goodLoad = true;

                    // Restored because an earlier attempt may have left the port at 115200.
                    if (iSerial.BaudRate != previousBaud)
                    {
                        iSerial.BaudRate = previousBaud;
                    }


                    // Clear any serial data pending reads
                    try
                    {
                        // This loop ends only through a TimeoutException from ReadByte, discarding
                        // whatever was buffered. Any other exception propagates.
                        while (true)
                        {
                            iSerial.ReadByte();
                        }
                    }
                    catch (TimeoutException)
                    {
                    }



                    // Lets make sure we are talking to bootloader
                    try
                    {
                        statusEvent("Starting bootloader");

                        // Send an empty CR to makesure board does understand the CommProtocol Comand
                        iSerial.WriteLine("");

                        // Read up to the point the board reports
                        readManifest = iSerial.ReadLine();
                        // Each reply line is read to keep replies in step with commands, but its
                        // text is not checked.
                        iSerial.WriteLine("?C");

                        // Read up to the point the board reports
                        readManifest = iSerial.ReadLine();

                        System.Threading.Thread.Sleep(100);

                        // Set an environment variable
                        iSerial.WriteLine("BOOT=LOADER");

                        // The switch comes after BOOT=LOADER, so the loader's later output is read
                        // at 115200.
                        if (previousBaud != 115200)
                        {
                            iSerial.BaudRate = 115200;
                        }


                        // Exact match, including the leading space. The loop ends only on this
                        // text or a timeout. A timeout leaves extendedMode false, and the
                        // old-loader path is used.
                        while (readManifest != " Send EX=1 to enter extended mode")
                        {
                            readManifest = iSerial.ReadLine();

                            // Leading NUL characters are stripped before comparing.
                            readManifest = readManifest.TrimStart(new char[] { (char)0 });
                        }

                        if (readManifest == " Send EX=1 to enter extended mode")
                        {
                            this.extendedMode = true;
                        }

                    }
                    catch (TimeoutException)
                    {
                    }

                    if (extendedMode)
                    {
                        // Give the loader time to prepare
                        System.Threading.Thread.Sleep(500);

                        // Enter extendement mode
                        iSerial.WriteLine("EX=1");

                        // Look for confirmation
                        try
                        {
                            // Waits for the exact confirmation text. A timeout leaves readManifest
                            // unmatched, and goodLoad becomes false below.
                            while (readManifest != " Entered Extended Mode")
                            {
                                readManifest = iSerial.ReadLine();
                            }
                        }
                        catch (TimeoutException)
                        {
                        }


                        if (readManifest == " Entered Extended Mode")
                        {
                            statusEvent("Bootloader entered extended mode");
                        }
                        else
                        {
                            statusEvent("Bootloader failed to enter extended mode");
                            goodLoad = false;
                        }
                    }


                    // either in extended mode or old bootloder, start over
                    if (goodLoad)
                    {
                        // Restart from the beginning of the file
                        sr.Close();
                        sr.Dispose();

                        // Progress restarts, and the first two records are sent again so the
                        // loader receives the file from its start.
                        sr = new StreamReader(filename);
                        progress = 0;



                        // First line is DA so send it without waiting for confirmation
                        currentLine = sr.ReadLine();
                        SendSrecord(currentLine, false);
                        progress++;
                        progressEvent(progress, this.totalSrecords);
                        // Wait for download to process
                        System.Threading.Thread.Sleep(1000);


                        // Second line error out until we get a response, then start the loader
                        currentLine = sr.ReadLine();
                        progress++;
                        progressEvent(progress, this.totalSrecords);
                        // If this still fails on the third attempt, the loop ends with goodLoad
                        // false.
                        goodLoad = SendSrecord(currentLine, true);
                    }

                }



            }

            // Everything looks ok
            if (goodLoad)
            {
                // Get the next line
                currentLine = sr.ReadLine();
                // goodLoad being true here means sr was opened above.
                while (goodLoad && (currentLine != null))
                {
                    progress++;

                    // Progress is reported only every 10 records, so the count shown can lag by up
                    // to 9.
                    if ((progress % 10) == 0)
                    {
                        progressEvent(progress, this.totalSrecords);
                    }

                    // Send a line of the file and confirm the response
                    goodLoad = SendSrecord(currentLine, true);

                    // Get the next line
                    currentLine = sr.ReadLine();

                    // Sleep between srecords for xon/xoff testing
                    if (sRecordDelay != 0)
                    {
                        // The delay is skipped in extended mode, where SendSrecord already waits
                        // for the loader's own replies.
                        if (!this.extendedMode)
                        {
                            System.Threading.Thread.Sleep(sRecordDelay);
                        }
                    }
                }



                sr.Close();
                sr.Dispose();

            }


            // Got through all the saved data, now jump to start of code
            if (goodLoad)
            {

                // Old bootloader doesn't support extended mode, so just run back to the
                // start of application software, there is no checksum to verify either
                if (!this.extendedMode)
                {
                    // Send the RUN command
                    iSerial.WriteLine("RUN");
                }
                else
                {
                    // Validate checksum
                    statusEvent("Validating checksum");
                    System.Threading.Thread.Sleep(100);
                    // CHK asks the board for its flash checksum, which is compared with
                    // fileCheckSum from CountSrecords.
                    iSerial.WriteLine("CHK");

                    readManifest = "";
                    try
                    {
                        // Reads until a line contains "0x". A timeout keeps the last line read.
                        while ((readManifest.Length < 2) || (readManifest.Contains("0x") == false))
                        {
                            readManifest = iSerial.ReadLine();
                        }
                    }
                    catch (TimeoutException)
                    {
                    }


                    if (readManifest.Contains("0x") == true)
                    {
                        UInt32 boardCheckSum = 0;
                        // Parsing starts at "0x", and Convert.ToUInt32 with base 16 accepts that
                        // prefix: "0x0001A2F4" gives 107252. Trailing text after the digits makes
                        // it throw.
                        readManifest = readManifest.Substring(readManifest.IndexOf("0x"));

                        try
                        {
                            boardCheckSum = Convert.ToUInt32(readManifest, 16);
                        }
                        catch (Exception)
                        {
                            statusEvent("Failed to read the checksum from the board");
                            goodLoad = false;
                        }

                        if (boardCheckSum == this.fileCheckSum)
                        {
                            iSerial.WriteLine("RUN");
                        }
                        else
                        {
                            statusEvent("The flash memory checksum does not match the file checksum");
                            goodLoad = false;
                        }

                    }
                    else
                    {
                        statusEvent("Failed to read the file checksum");
                        goodLoad = false;
                    }

                }

                // Wait for application software to start
                System.Threading.Thread.Sleep(2000);


                // Clear any serial data pending reads
                try
                {
                    // Runs whether or not the checksum matched, because this block was entered
                    // before the check.
                    while (true)
                    {
                        readChar = iSerial.ReadByte();
                    }
                }
                catch (TimeoutException)
                {
                }
            }

            // Restored before the start check, so E=1 and ?SV go out at the caller's original
            // rate.
            if (iSerial.BaudRate != previousBaud)
            {
                iSerial.BaudRate = previousBaud;
            }

            if (goodLoad && waitForStart)
            {
                statusEvent("Waiting for software to start");
                startTime = DateTime.Now;

                // Now wait for the software to load, it will out put output the first few
                // lines of the manifest after about 10 seconds
                string result = "";
                // Polls once per second until a reply contains "SV" or softwareStartTimeout
                // seconds pass. It always runs at least once, and result keeps its last value
                // across a timeout.
                do
                {
                    try
                    {
                        System.Threading.Thread.Sleep(1000);
                        iSerial.WriteLine("E=1");
                        result = iSerial.ReadLine();
                        iSerial.WriteLine("?SV");
                        result = iSerial.ReadLine();
                    }
                    catch (TimeoutException)
                    {
                    }

                    elapsedTime = DateTime.Now - startTime;

                } while (!result.Contains("SV") &&
                    (elapsedTime.TotalSeconds < softwareStartTimeout));

                if (result.Contains("SV"))
                {
                    statusEvent("Success!");
                }
                else
                {
                    statusEvent("The software failed to start");
                    goodLoad = false;
                }

            }


            // Released only if it was taken. Every path through this method reaches here.
            if (gotMutex)
            {
                iSerial.ReleaseMutex();
            }

            return goodLoad;

        }


        /// <summary>
        /// Sends an srecord
        /// </summary>
        /// <param name="sRecord">Single line of 'S" format from #s27 file</param>
        /// <param name="waitForXon">Waits for the character to be sent indicating the host
        /// read the S-Record successfully</param>
        /// <returns></returns>
        private bool SendSrecord(string sRecord, bool waitForXon)
        {

            // True means XON arrived. S7 records, and any call with waitForXon false, are written,
            // followed by a 1 s pause, and reported as sent without reading a reply. When
            // waitForXon is true, sRecord needs at least two characters.
            bool goodSendSrecord = false;
            bool goodRecord = true;
            bool period = false;
            bool xPeriod = false;
            char readByte = (char)0;
            int break_count = 0;
            int attempts;
            string debug = "";

            // Only look for the '.' character that returns after erasing a sector 
            // if erasing only one sector.  If it waits for multiple sectors to erase
            // in one srecord then it might time out
            if (!waitForXon || (sRecord[1] == '7'))
            {
                // Don't wait for response (We don't expect one for these srecords)
                iSerial.WriteLine(sRecord);

                // Pause to give time to process
                System.Threading.Thread.Sleep(1000);
                goodSendSrecord = true;
            }
            else
            {


                // regular bootloader will only reply with XON
                if (!this.extendedMode)
                {
                    iSerial.WriteLine(sRecord);

                    // Reads until XON, skipping other bytes. Any read exception ends the loop with
                    // false.
                    while (goodRecord && !goodSendSrecord)
                    {
                        goodRecord = false;
                        try
                        {
                            readByte = (char)iSerial.ReadByte();
                            goodRecord = true;

                            if (this.xOnDelay)
                                System.Threading.Thread.Sleep(10);
                        }
                        catch (Exception)
                        {
                        }

                        // Stop receiving any more data
                        if (goodRecord && readByte == XON)
                        {
                            goodSendSrecord = true;
                        }

                        debug += readByte;
                        break_count++;

                    }
                }

                // extended bootloader will reply with either an XON or
                // a '.', or just an 'x'
                else
                {
                    attempts = 0;
                    // Up to 5 sends. xPeriod is set by '.', and period by 'x'. Resending stops
                    // only once '.' is seen, so XON followed by 'x' ends the read loop but sends
                    // the record again.
                    while (attempts++ < 5 && !xPeriod)
                    {
                        iSerial.WriteLine(sRecord);

                        goodSendSrecord = false;
                        xPeriod = false;
                        period = false;

                        // The read loop ends on a failed read, on XON plus '.', or on XON plus
                        // 'x', in either order.
                        while (goodRecord && ((!goodSendSrecord || !xPeriod) && (!goodSendSrecord || !period)))
                        {
                            goodRecord = false;
                            try
                            {
                                readByte = (char)iSerial.ReadByte();
                                goodRecord = true;
                            }
                            catch (Exception)
                            {
                            }

                            // Stop receiving any more data
                            if (goodRecord)
                            {
                                if (readByte == '.')
                                {
                                    xPeriod = true;
                                }
                                if (readByte == 'x')
                                {
                                    period = true;
                                }
                                if (readByte == XON)
                                {
                                    goodSendSrecord = true;
                                }
                                debug += readByte;
                                break_count++;
                            }

                        }
                    }
                }
            }

            // Reflects only whether XON arrived on the last send.
            return goodSendSrecord;

        }


    }

}
