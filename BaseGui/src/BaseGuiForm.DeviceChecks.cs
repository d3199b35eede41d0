/*
 * Runs device checks and start-up setup for the main form: a firmware version gate, a periodic
 * datasheet sync that uploads the newest local datasheet over FTP when the laser's copy differs, a
 * MAC address check that reconciles the laser, the local database and a web service, parsing of
 * the session list, buffering of laser event notifications, and loading of registry settings and
 * window placement on form load. The device checks talk to the laser through dataLogger.iSerial
 * and are gated on dataLogger.accessLevel and, for the datasheet and MAC checks, on the intranet
 * connection. CheckMacAddress and OnMacAddressResponse share checkMacAddressState and
 * macCheckForm. A query leaves the state at WaitingForReply, and it returns to Idle when a
 * response arrives or after 30 seconds with no reply.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using System.IO;
namespace BaseGui
{
    public partial class BaseGuiForm : GuiChildForm, _BaseGuiForm
    {
        /// <summary>
        /// Decides whether to set commandPending from the firmware version fields. A version of
        /// 0.0, or a release build (beta 0) with major above 1 or minor of at least 4, sets it
        /// straight away. Otherwise it is set only at access level 5 or above, and a warning may be
        /// shown. For example, 1.3 at access level 3 leaves commandPending unchanged.
        /// </summary>
        private void CheckOsImageVersion()
        {
            // Treats a 0.0 version as no version read yet and lets commands go ahead.
            if ((osImageMajor == 0) && (osImageMinor == 0))
            {
                commandPending = true;
                return;
            }
            // The minor test does not depend on major, so 1.4 and 2.0 both pass when beta is 0,
            // while 1.3 beta 0 falls through.
            if (((osImageMajor > 1) || (osImageMinor >= 4)) && (osImageBeta == 0))
            {
                commandPending = true;
                return;
            }
            if ((int)dataLogger.accessLevel >= 5)
            {
                commandPending = true;
                // For example, 1.3 at access level 5 sets commandPending and shows this warning,
                // then returns before the beta check.
                if ((osImageMajor == 1) && (osImageMinor < 4))
                {
                    MessageBox.Show(this, "Version " + osImageMajor.ToString() + "." + osImageMinor.ToString() + " firmware does not support this version of BaseGui.", "Version Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Traced case by case: 2.0 beta 3 has minor 0, below 1, so the warning shows; 2.1
                // beta 3 passes both tests and shows nothing.
                if ((osImageBeta > 0) && ((osImageMajor < 2) || (osImageMinor < 1)))
                    MessageBox.Show(this, "Version " + osImageMajor.ToString() + "." + osImageMinor.ToString() + " beta " + osImageBeta.ToString() + " firmware is not supported.", "Version Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Keeps the laser's uploaded datasheet in step with the newest local file for this serial
        /// number. It runs only on the intranet, at access level 5 or above, with a datasheet path
        /// set, over an EP connection, and at most once every 4 hours as measured from
        /// lastDatasheetCheck.
        /// </summary>
        private void SyncDatasheet()
        {
            if (DataLogger.connectedToIntranet)
            {
                if ((int)dataLogger.accessLevel >= 5)
                {
                    if (datasheetPath.Length > 0)
                    {
                        if ((dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP) || (dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP))
                        {
                            TimeSpan ts = DateTime.Now - lastDatasheetCheck;
                            if (ts.TotalHours >= 4)
                            {
                                dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.DEBUG, "AutoUploadDatasheet: Check for new datasheet uploaded.");
                                // Get checksum and filename from laser.
                                string datasheetFilename = "";
                                string checksumLaser = "";
                                bool supported = false;
                                string queryResponse;
                                // The reply must be longer than 10 characters and must not start
                                // with "unsupported" for the check to go on. Any failed read skips
                                // the comparison.
                                if (dataLogger.iSerial.GetParam("UploadedDatasheet1", out queryResponse) && (queryResponse.Length > 10) && !queryResponse.ToLower().StartsWith("unsupported"))
                                {
                                    // The reply holds an 8-character checksum, then one separator
                                    // character, then the filename. For example, "1A2B3C4D
                                    // sheet.pdf" gives checksum "1A2B3C4D" and filename
                                    // "sheet.pdf". A reply ending in a space leaves both empty, so
                                    // any local file counts as different and is uploaded.
                                    if (!queryResponse.EndsWith(" "))
                                    {
                                        checksumLaser = queryResponse.Substring(0, 8);
                                        datasheetFilename = queryResponse.Substring(9);
                                    }
                                    supported = true;
                                }
                                if (supported)
                                {
                                    dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.DEBUG, "AutoUploadDatasheet: UploadedDatasheet1 supported.");
                                    try
                                    {
                                        // Searches the serial-number folder and all its subfolders
                                        // for files that match the prefix, serial number and
                                        // suffix. A missing folder throws
                                        // DirectoryNotFoundException, which the catch below
                                        // ignores.
                                        string[] foundDatasheets = Directory.GetFiles(datasheetPath + @"\" + datasheetFolderPrefix + dataLogger.serialNumber, datasheetPrefix + dataLogger.serialNumber + datasheetSuffix + @"*", SearchOption.AllDirectories);
                                        string datasheetChosenToCompare = "";
                                        // When there are several matches, the one with the latest
                                        // last-write time wins. The 1900 starting value makes sure
                                        // any real file beats it.
                                        if (foundDatasheets.Length > 1)
                                        {
                                            DateTime dtPick = new DateTime(1900, 1, 1);

                                            foreach (string datasheet in foundDatasheets)
                                            {
                                                DateTime dt = File.GetLastWriteTime(datasheet);
                                                if (dt > dtPick)
                                                {
                                                    dtPick = dt;
                                                    datasheetChosenToCompare = datasheet;
                                                }
                                            }
                                        }
                                        else
                                            if (foundDatasheets.Length == 1)
                                                datasheetChosenToCompare = foundDatasheets[0];
                                        dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.DEBUG, "AutoUploadDatasheet: datasheets found.");
                                        // No matching local file means there is nothing to compare
                                        // or upload.
                                        if (datasheetChosenToCompare.Length > 0)
                                        {
                                            string datasheetFilenameToCompare = Path.GetFileName(datasheetChosenToCompare);
                                            // Formatted as 8 upper-case hex digits so it can be
                                            // compared as a string with the laser's checksum. The
                                            // comparison is case-sensitive.
                                            string checksumPCStr = (new CommsLibrary.CRC32()).ChecksumFromFile(datasheetChosenToCompare).ToString("X8");

                                            // Uploads if either the filename or the checksum
                                            // differs from what the laser reports.
                                            if ((datasheetFilenameToCompare != datasheetFilename) || (checksumPCStr != checksumLaser))
                                            {
                                                dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.DEBUG, "AutoUploadDatasheet: UploadedDatasheet1 filename is different.");
                                                DraveLia.FtpForm form = new DraveLia.FtpForm(null);
                                                form.mode = DraveLia.FtpForm.Mode.KNOWN_FILES;
                                                form.direction = DraveLia.FtpForm.Direction.SEND;
                                                form.retries = 5;
                                                form.userName = "<ftp-user>";
                                                form.password = "<ftp-password>";
                                                form.server = dataLogger.ipPort.IPAddress;
                                                form.localFilename = datasheetFilenameToCompare;
                                                form.localFolder = Path.GetDirectoryName(datasheetChosenToCompare);
                                                form.serverFilename = datasheetFilenameToCompare;
                                                form.serverFolder = @"/usr/laser/firmware";
                                                if (form.UploadFile() == DialogResult.OK)
                                                {
                                                    dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.DEBUG, "AutoUploadDatasheet: Datasheet uploaded.");
                                                    // Asks the laser to check the upload against the PC
                                                    // checksum. Only an empty reply counts as accepted.
                                                    // A failed transaction or any other reply leads to
                                                    // the uploaded file being deleted.
                                                    if (dataLogger.iSerial.Transaction(string.Format("ForceUploadCheck({0})", checksumPCStr), out queryResponse) && (queryResponse == ""))
                                                    {
                                                        // Refreshes the datasheet button only when it is
                                                        // currently disabled, so a newly accepted datasheet
                                                        // can become available.
                                                        if (!laserDatasheetButton.Enabled)
                                                            UpdateLaserDatasheetButton();
                                                    }
                                                    else
                                                        // Remove bad file.
                                                        form.DeleteFile();
                                                }
                                            }
                                        }
                                    }
                                    catch (DirectoryNotFoundException)
                                    {
                                    }
                                    catch (IOException)
                                    {
                                    }
                                    catch (UnauthorizedAccessException)
                                    {
                                    }
                                }
                                dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.DEBUG, "AutoUploadDatasheet: Exiting while loop.");
                                // Updated on every pass through the 4-hour gate, including
                                // unsupported replies, missing files and failed uploads, so the
                                // next try waits another 4 hours.
                                lastDatasheetCheck = DateTime.Now;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Allows a firmware upgrade only when the extra-options parameter can be read and equals
        /// 0. A failed read also returns false.
        /// </summary>
        protected virtual bool OkToUpgradeFirmware()
        {
            int extrasEnabled;
            return (dataLogger.iSerial.GetParam(ExtraOptionsParam, out extrasEnabled) && ((extrasEnabled) == 0));
        }
        /// <summary>
        /// A two-state machine. In Idle it reads the MAC number and address from the laser and
        /// compares them with the database record for this system. It then either pushes the
        /// database address to the laser or sends a web-service query and moves to WaitingForReply.
        /// In WaitingForReply it waits up to 30 seconds and then closes the query form.
        /// </summary>
        private void CheckMacAddress()
        {
            if (checkMacAddressState == CheckMacAddressState.Idle)
            {
                string macNumbersStr, macALStr;
                if (DataLogger.connectedToIntranet)
                {
                    // Needs access level 4 or above. Below that, or off the intranet, nothing
                    // changes and the state stays Idle.
                    if ((int)dataLogger.accessLevel >= 4)
                    {
                        // The MAC number must parse as a non-zero integer. Otherwise the check
                        // stops and the state stays Idle.
                        if (dataLogger.iSerial.GetParam("MacNumber", out macNumbersStr) && (!macNumbersStr.ToLower().Contains("unsupported")) && Int32.TryParse(macNumbersStr, out int laserMacNumbers) && laserMacNumbers != 0)
                        {
                            if (dataLogger.iSerial.GetParam("MacAddress", out macALStr) && (!macALStr.ToLower().Contains("unsupported")))
                            {
                                // A laser address starting with "00-00" ends the check with no
                                // comparison.
                                if (!macALStr.StartsWith("00-00"))
                                {
                                    // Retrieve values from db.
                                    dataLogger.sqlCe.GetMacAddress(dataLogger.systemID, out int dbMacNumbers, out string dbMacAL);
                                    // Nothing needs doing when both the number (compared as text)
                                    // and the address already match the database.
                                    if ((macNumbersStr != dbMacNumbers.ToString()) || (macALStr != dbMacAL))
                                    {
                                        // When the numbers match but the database address starts
                                        // with "00-00", that database address is sent to the laser
                                        // and no web query is made.
                                        if ((macNumbersStr == dbMacNumbers.ToString()) &&
                                            (dbMacAL.StartsWith("00-00")))
                                        {
                                            dataLogger.iSerial.SendCommand("MacAddress:" + dbMacAL);
                                            checkMacAddressState = CheckMacAddressState.Idle;
                                        }
                                        else
                                        {
                                            // Get valid Mac Number & AL.
                                            if (macCheckForm == null)
                                            {
                                                macCheckForm = new WebServiceForm(this.Font);
                                                macCheckForm.showFormOnError = false;
                                                macCheckForm.useSelberia = true;
                                                macCheckForm.WindowState = FormWindowState.Minimized;
                                                macCheckForm.ResponseEvent += OnMacAddressResponse;
                                                macCheckForm.Show();
                                            }
                                            macCheckForm.SendQuery("getSingleMacAddress", "numbers=" + macNumbersStr);
                                            checkMacAddressState = CheckMacAddressState.WaitingForReply;
                                        }
                                    }
                                    else
                                        checkMacAddressState = CheckMacAddressState.Idle;
                                }
                                else
                                    checkMacAddressState = CheckMacAddressState.Idle;
                            }
                            else
                                checkMacAddressState = CheckMacAddressState.Idle;
                        }
                        else
                            checkMacAddressState = CheckMacAddressState.Idle;
                    }
                }
            }
            else
            {
                switch (checkMacAddressState)
                {
                    case CheckMacAddressState.WaitingForReply:
                        if (macCheckForm != null)
                        {
                            // A reply older than 30 seconds is a timeout. Closing the form and
                            // clearing macCheckForm makes the next Idle pass create a fresh form.
                            if ((DateTime.Now - macCheckForm.querySent).TotalSeconds <= 30)
                            {
                                return;
                            }
                            macCheckForm.Close();
                            macCheckForm = null;
                            checkMacAddressState = CheckMacAddressState.Idle;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Accepts only a valid two-row reply whose first column holds "numbers" then "al". The
        /// returned number must still equal the laser's current MacNumber, which guards against a
        /// reply for a different laser. On a match it writes the address to the laser and stores
        /// both values in the database.
        /// </summary>
        private void OnMacAddressResponse(WebServiceForm.Response response)
        {
            if (response != null)
            {
                if (response.valid && (response.rows == 2))
                {
                    if (response.data[0, 0] == "numbers")
                    {
                        if (response.data[1, 0] == "al")
                        {
                            if (dataLogger.iSerial.GetParam("MacNumber", out string macNumbersStr))
                            {
                                if (response.data[0, 1] == macNumbersStr)
                                {
                                    if (Int32.TryParse(macNumbersStr, out int num))
                                    {
                                        string macAL = response.data[1, 1];
                                        // The transaction reply is not checked, so the database is
                                        // updated even if the laser rejects the address.
                                        dataLogger.iSerial.Transaction("MacAddress:" + macAL, out string queryResponseStr);
                                        dataLogger.sqlCe.SetMacAddress(dataLogger.systemID, num, macAL);
                                    }
                                }
                            }
                        }
                    }
                }
                // Any non-null response, valid or not, closes the query form and returns the
                // machine to Idle. A null response leaves it waiting until the 30-second timeout.
                if (macCheckForm != null)
                {
                    macCheckForm.Close();
                    macCheckForm = null;
                    checkMacAddressState = CheckMacAddressState.Idle;
                }
            }
        }
        private void NoOpMessage(string s)
        {
        }
        /// <summary>
        /// Parses the Sessions reply into Session objects and reports the highest access level
        /// among them. It returns false if any parameter read fails or any row names an unknown
        /// access level. The access level name table is filled once and kept for later calls.
        /// </summary>
        public bool ParseSessionsQuery(out string reply, out List<Session> sessions, out int highestAccessLevel, out string highestAccessLevelName)
        {
            bool ok = true;
            sessions = new List<Session>();
            highestAccessLevel = -1;
            highestAccessLevelName = "";
            // The name table is built while holding the serial mutex. If the mutex is not
            // obtained, the table stays empty, every session row then fails the lookup, and the
            // result is false.
            if (dataLogger.iSerial.GetMutex())
            {
                if (accessLevelNames.Count == 0)
                {
                    if (ok &= dataLogger.iSerial.GetParam("AccessLevels", out int levels))
                    {
                        int i;
                        string name = "";
                        // Reads AccessLevel0 up to AccessLevel<levels> inclusive. It stops early
                        // after a name containing "unsupported", but that name has already been
                        // added to the table.
                        for (i = 0; ok && (i <= levels) && (!name.Contains("unsupported")); i++)
                        {
                            ok &= dataLogger.iSerial.GetParam("AccessLevel" + i.ToString(), out name);
                            accessLevelNames.Add(name, i);
                        }
                        // "disabled" takes the next index after the last read level. For example,
                        // levels = 2 reads indices 0 to 2, the loop ends with i = 3, and
                        // "disabled" maps to 3.
                        if (accessLevelNames.Count > 0)
                        {
                            accessLevelNames.Add("disabled", i);
                        }
                    }
                }
                dataLogger.iSerial.ReleaseMutex();
            }
            ok &= dataLogger.iSerial.GetParam("Sessions", out reply);
            if (ok && (reply != ""))
            {
                string[] columns = new String[1] { "\r\n" };
                char[] sep = new char[1] { ' ' };
                // The first CRLF-separated line is the column heading. Empty lines are dropped, so
                // a leading or trailing CRLF does not create rows.
                string[] results = reply.Split(columns, StringSplitOptions.RemoveEmptyEntries);
                string[] fieldsHeading = results[0].Split(sep, StringSplitOptions.RemoveEmptyEntries);
                // Default columns are source 0, access 1 and time 2, with no controlling column.
                // The heading tests move them. For example, the heading "Source Controlling Active
                // Alive" gives access 2, controlling 1 and time 3.
                int accessField = 1, controllingField = -1, activeField = 2;
                if ((fieldsHeading.GetLength(0) >= 3) && (fieldsHeading[2] == "Active"))
                    accessField = 2;
                if ((fieldsHeading.GetLength(0) >= 2) && (fieldsHeading[1] == "Controlling"))
                    controllingField = 1;
                if ((fieldsHeading.GetLength(0) >= 4) && (fieldsHeading[3] == "Alive"))
                    activeField = 3;
                for (int result = 1; result < results.GetLength(0); result++)
                {
                    string[] fields = results[result].Split(sep, StringSplitOptions.RemoveEmptyEntries);
                    // Rows with fewer than two fields are skipped.
                    if (fields.GetLength(0) >= 2)
                    {
                        Session s = new Session();
                        // A leading ">" marks the session of this connection and is stripped from
                        // the source.
                        if (fields[0].StartsWith(">"))
                        {
                            s.current = true;
                            s.source = fields[0].Substring(1);
                        }
                        else
                            s.source = fields[0];
                        if (accessLevelNames.ContainsKey(fields[accessField]))
                        {
                            s.access = accessLevelNames[fields[accessField]];
                            if (s.access > highestAccessLevel)
                            {
                                highestAccessLevel = s.access;
                                highestAccessLevelName = fields[accessField];
                            }
                        }
                        else
                        {
                            // The row is still added, with the default access value, but the
                            // overall result becomes false.
                            ok = false;
                        }
                        if (controllingField >= 0)
                            s.controlling = fields[controllingField] == "yes";
                        // An unparsable time leaves s.active at its default value.
                        DateTime.TryParse(fields[activeField], out s.active);
                        sessions.Add(s);
                    }
                }
            }
            // Strips one leading and one trailing CRLF from the raw reply that is passed back to
            // the caller.
            if (reply.StartsWith("\r\n"))
                reply = reply.Substring(2);
            if (reply.EndsWith("\r\n"))
                reply = reply.Substring(0, reply.Length - 2);
            return ok;
        }
        private void FormatLogLine(CommsLibrary.NotificationDetails.Level fault, string msg)
        {
        }
        /// <summary>
        /// Adds only 'T' notifications to laserEventLog, keyed by send time, while holding a lock
        /// on the log.
        /// </summary>
        private void AddLaserEvents(List<CommsLibrary.NotificationDetails> notifications)
        {
            foreach (CommsLibrary.NotificationDetails notification in notifications)
            {
                switch (notification.type)
                {
                    case 'T':
                        Monitor.Enter(laserEventLog);
                        try
                        {
                            // Above 10000 entries, one entry is removed for each event added: the
                            // first key in the dictionary's enumeration order.
                            if (laserEventLog.Count > 10000)
                            {
                                foreach (DateTime key in laserEventLog.Keys)
                                {
                                    laserEventLog.Remove(key);
                                    break;
                                }
                            }
                            if (laserEventLog.ContainsKey(notification.sent))
                            {
                                // A time clash with a different text moves the new event forward
                                // one tick at a time until a free slot or a same-text entry is
                                // found. For example, with "A" stored at t, a new "B" at t goes to
                                // t+1 tick, while a new "A" at t stops at once and is dropped as a
                                // duplicate. The notification's sent time is changed in place.
                                while (laserEventLog.ContainsKey(notification.sent) && (laserEventLog[notification.sent].text != notification.text))
                                {
                                    notification.sent = notification.sent.AddTicks(1);
                                }
                                if (!laserEventLog.ContainsKey(notification.sent))
                                    laserEventLog.Add(notification.sent, notification);
                            }
                            else
                                laserEventLog.Add(notification.sent, notification);
                        }
                        finally
                        {
                            Monitor.Exit(laserEventLog);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Sets up the form on load. It reads power meter and window preferences from the registry,
        /// places and sizes the window inside the working area, and starts the refresh timer as the
        /// last step, after settings and layout are in place.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            lockedImage = global::BaseGui.Properties.Resources.locked;
            unlockedImage = global::BaseGui.Properties.Resources.unlocked;
            ClearForm();
            if (Visible && (WindowState != FormWindowState.Minimized))
                autoShowDetails = true;
            else
                autoShowDetails = false;
            dataLogger.SetConnectionEvent();
            DataLogger.SetAccessLevelChangeEvent();
            // Each power meter setting is read from this application's key first, then from two
            // fallback paths. A value found in a fallback path is copied into this application's
            // key, so later loads find it there directly.
            object key = Microsoft.Win32.Registry.GetValue(RegistryKeyPath, "UsePowerMeter", null);
            if (key == null)
            {
                key = Microsoft.Win32.Registry.GetValue(SyneVoRegistryKeyPath, "UsePowerMeter", null);
                if (key == null)
                {
                    key = Microsoft.Win32.Registry.GetValue(MacSelberiaRegistryKeyPath, "UsePowerMeter", null);
                }
                if (key != null)
                {
                    Microsoft.Win32.Registry.SetValue(RegistryKeyPath, "UsePowerMeter", key);
                }
            }
            if (key != null)
            {
                // The DWORD value 1 turns the power meter on. Any other integer turns it off.
                dataLogger.usePowerMeter = ((int)key == 1);
            }
            key = Microsoft.Win32.Registry.GetValue(RegistryKeyPath, "PowerMeterPort", null);
            if (key == null)
            {
                key = Microsoft.Win32.Registry.GetValue(SyneVoRegistryKeyPath, "PowerMeterPort", null);
                if (key == null)
                {
                    key = Microsoft.Win32.Registry.GetValue(MacSelberiaRegistryKeyPath, "PowerMeterPort", null);
                }
                if (key != null)
                {
                    Microsoft.Win32.Registry.SetValue(RegistryKeyPath, "PowerMeterPort", key);
                }
            }
            if (key != null)
            {
                dataLogger.powerMeterPort = (string)key;
            }
            key = Microsoft.Win32.Registry.GetValue(RegistryKeyPath, "PowerMeterType", null);
            if (key == null)
            {
                key = Microsoft.Win32.Registry.GetValue(SyneVoRegistryKeyPath, "PowerMeterType", null);
                if (key == null)
                {
                    key = Microsoft.Win32.Registry.GetValue(MacSelberiaRegistryKeyPath, "PowerMeterType", null);
                }
                if (key != null)
                {
                    Microsoft.Win32.Registry.SetValue(RegistryKeyPath, "PowerMeterType", key);
                }
            }
            if (key != null)
            {
                dataLogger.powerMeterType = (DraveLia.PowerMeter.types)key;
            }
            key = Microsoft.Win32.Registry.GetValue(RegistryKeyPath, "PowerMeterChannel", null);
            if (key == null)
            {
                key = Microsoft.Win32.Registry.GetValue(SyneVoRegistryKeyPath, "PowerMeterChannel", null);
                if (key == null)
                {
                    key = Microsoft.Win32.Registry.GetValue(MacSelberiaRegistryKeyPath, "PowerMeterChannel", null);
                }
                if (key != null)
                {
                    Microsoft.Win32.Registry.SetValue(RegistryKeyPath, "PowerMeterChannel", key);
                }
            }
            if (key != null)
            {
                string s = (string)key;
                // An empty channel string keeps the current channel setting.
                if (s.Length > 0)
                    dataLogger.powerMeterChannel = s;
            }
            key = Microsoft.Win32.Registry.GetValue(RegistryKeyPath, "PowerMeterNewLine", null);
            if (key == null)
            {
                // The fallback paths store this setting under the name PowerMeterLineEnding. It is
                // copied here under PowerMeterNewLine.
                key = Microsoft.Win32.Registry.GetValue(SyneVoRegistryKeyPath, "PowerMeterLineEnding", null);
                if (key == null)
                {
                    key = Microsoft.Win32.Registry.GetValue(MacSelberiaRegistryKeyPath, "PowerMeterLineEnding", null);
                }
                if (key != null)
                {
                    Microsoft.Win32.Registry.SetValue(RegistryKeyPath, "PowerMeterNewLine", key);
                }
            }
            if (key != null)
            {
                dataLogger.powerMeterNewLine = (string)key;
            }
            // The period flag and the time have no fallback and are read only from this
            // application's key.
            key = Microsoft.Win32.Registry.GetValue(RegistryKeyPath, "PowerMeterPeriod", null);
            if (key != null)
            {
                dataLogger.usePowerMeterPeriod = ((int)key == 1);
            }
            key = Microsoft.Win32.Registry.GetValue(RegistryKeyPath, "PowerMeterTime", null);
            if (key != null)
            {
                // Parsed with the current culture, so the decimal separator must match the
                // machine's locale.
                dataLogger.powerMeterPeriod = float.Parse((string)key);
            }
            key = Microsoft.Win32.Registry.GetValue(RegistryKeyPath, "PowerMeterCmd", null);
            if (key == null)
            {
                key = Microsoft.Win32.Registry.GetValue(SyneVoRegistryKeyPath, "PowerMeterCmd", null);
                if (key == null)
                {
                    key = Microsoft.Win32.Registry.GetValue(MacSelberiaRegistryKeyPath, "PowerMeterCmd", null);
                }
                if (key != null)
                {
                    Microsoft.Win32.Registry.SetValue(RegistryKeyPath, "PowerMeterCmd", key);
                }
            }
            if (key != null)
            {
                dataLogger.powerMeterNewLine = (string)key;
            }
            key = Microsoft.Win32.Registry.GetValue(RegistryKeyPath, "TopMost", null);
            if (key != null)
            {
                this.TopMost = (int)key == 1;
            }
            key = Microsoft.Win32.Registry.GetValue(RegistryKeyPath, "FormatCode", null);
            if (key != null)
            {
                alwaysOnTopPreference = ((int)key == 1);
            }
            // Moves the form to the top-left corner of the working area of the screen it is on,
            // before the saved layout and the clamping below are applied.
            Rectangle wa = Screen.GetWorkingArea(new Point(this.Left, this.Top));
            Left = wa.Left;
            Top = wa.Top;
            // Here borderOffset is the horizontal distance from the working area's left edge to
            // the client origin, less one. It is measured only for a form that is not an MDI child
            // and only when the OS version test passes. It is used below so the frame can sit
            // partly off-screen.
            if ((Environment.OSVersion.Version.Major > 6) || (Environment.OSVersion.Version.Minor >= 2))
            {
                if (MdiParent == null)
                    borderOffset = this.PointToScreen(Point.Empty).X - Screen.FromPoint(Location).WorkingArea.Left - 1;
            }
            if (!DesignMode)
            {
                if (!dataLogger.sqlCe.IsOpen)
                    ApplyStartupSettings();
                int laserWidthBefore = this.Width;
                // Only a top-level form that is set to restore its size loads the saved layout.
                // The working area is then looked up again at the restored position.
                if ((parentGuiForm == null) && (restoreFormSizeOnStartup))
                {
                    LoadLayoutWithMode(LayoutMode.none);
                    wa = Screen.GetWorkingArea(new Point(this.Left + borderOffset, this.Top));
                }
                // A form that runs past the bottom of the working area is moved to its top and
                // shrunk to the working area's height, but never below MinimumSize. For example,
                // with a 1040-pixel working area and a 1200-pixel form, the height becomes 1040.
                if ((this.Top + this.Height) > (wa.Top + wa.Height))
                {
                    Top = wa.Top;
                    if (wa.Height < this.MinimumSize.Height)
                        Height = this.MinimumSize.Height;
                    else
                        Height = wa.Height;
                }
                if ((Left + borderOffset) < wa.Left)
                    Left = wa.Left;
                // Moving the form left by borderOffset is tried first, and it is narrowed only if
                // it still does not fit. For example, with a working area from 0 to 1920,
                // borderOffset 7 and width 1910: 0 + 1910 + 14 = 1924 is too wide, so Left becomes
                // -7, and -7 + 1910 + 14 = 1917 fits, so the width is kept.
                if ((Left + this.Width + borderOffset * 2) > (wa.Left + wa.Width))
                {
                    Left = wa.Left - borderOffset;
                    if ((Left + this.Width + borderOffset * 2) > (wa.Left + wa.Width))
                    {
                        if (wa.Width < this.MinimumSize.Width)
                            Width = this.MinimumSize.Width;
                        else
                            Width = wa.Width;
                    }

                }
                // Records how much the layout and clamping changed the width, with a positive
                // value when the form grew.
                widthChangeWhenOpening = this.Width - laserWidthBefore;
            }
            if (dataLogger.connectionMode == DataLogger.ConnectionModes.Disconnected)
            {
                connectionText1.Text = "Standalone";
            }
            refreshTimer.Enabled = true;
        }
    }
}
