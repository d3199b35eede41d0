/*
 * Brings the main data-logger window up from settings held in the Windows registry, and takes it
 * down again while saving its window layout. ApplyStartupSettings reads each setting from the
 * current user's key first and falls back to two machine-wide keys. It moves an older database
 * folder to the shared application-data folder, opens the database, and starts the saved
 * connection mode. It then checks the database size, sets up the telnet host and an optional
 * terminal serial port, and loads the About image. On close, child forms are checked, event
 * handlers are detached and background threads are stopped, and SaveLayoutToFile writes every open
 * form's geometry to Reload.cfg.
 */
using CommsLibrary;
using Ionic.Zip;
using DraveLia;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace BaseGui
{
    public partial class BaseGuiForm : GuiChildForm, _BaseGuiForm
    {
        /// <summary>
        /// Runs the startup steps in order: connection mode, program path and database migration,
        /// opening the database, the serial index, connecting, the database size check, telnet, the
        /// terminal port, then the About image. If the database fails to open, the form closes and
        /// every later step is skipped. Most settings follow the same lookup: HKCU, then HKLM
        /// UserSerials, then its Wow6432Node copy. A value found under HKLM is copied into HKCU, so
        /// later runs read it there without the fallback.
        /// </summary>
        private void ApplyStartupSettings()
        {
            // Stays Disconnected when autoConnect is false; the registry is read for the mode only
            // when autoConnect is set.
            DataLogger.ConnectionModes connectionMode = DataLogger.ConnectionModes.Disconnected;

            if (autoConnect)
            {
                // Registry.GetValue takes a full key name, so the root key's name is joined with
                // the subkey path; it returns null when either the key or the value is missing.
                object connectionModeObject = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                    "ConnectionMode", null);
                if (connectionModeObject == null)
                {
                    connectionModeObject = Registry.GetValue(Registry.LocalMachine
                        + @"\Software\DataLogger\UserSerials", "ConnectionMode", null);
                    if (connectionModeObject == null)
                    {
                        connectionModeObject = Registry.GetValue(Registry.LocalMachine
                            + @"\Software\Wow6432Node\DataLogger\UserSerials", "ConnectionMode", null);
                    }
                    if (connectionModeObject != null)
                    {
                        Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger",
                            "ConnectionMode", connectionModeObject);
                    }
                }
                // A stored DWORD unboxes straight to the enum because the cast goes through its
                // int value; with no value anywhere, autoConnect means Online.
                if (connectionModeObject != null)
                {
                    connectionMode = (DataLogger.ConnectionModes)connectionModeObject;
                }
                else
                {
                    connectionMode = DataLogger.ConnectionModes.Online;
                }
            }

            // ProgramPath records where the data folder was last located, and is compared below
            // with the current shared folder.
            object programPathObject = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                "ProgramPath", null);
            if (programPathObject == null)
            {
                programPathObject = Registry.GetValue(Registry.LocalMachine
                    + @"\Software\DataLogger\UserSerials", "ProgramPath", null);
                if (programPathObject == null)
                {
                    programPathObject = Registry.GetValue(Registry.LocalMachine
                        + @"\Software\Wow6432Node\DataLogger\UserSerials", "ProgramPath", null);
                }
                if (programPathObject != null)
                {
                    Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger",
                        "ProgramPath", programPathObject);
                }
            }

            // The data folder is always a fixed subfolder of the common application-data folder,
            // whatever ProgramPath held.
            path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Compression Industries\DataLogger";

            // CreateDirectory does nothing if the folder already exists, so this is safe to call
            // on every start.
            Directory.CreateDirectory(path);
            // When ProgramPath is missing, null differs from path, so the branch is still entered;
            // migration is skipped and only the new path is recorded at the end.
            if ((string)programPathObject != path)
            {
                // A stored path containing invalid path characters is not used for migration,
                // though the new path is still written back afterwards.
                if (programPathObject != null &&
                    ((string)programPathObject).IndexOfAny(Path.GetInvalidPathChars()) < 0)
                {
                    string oldProgramPath = (string)programPathObject;
                    if (File.Exists(oldProgramPath + @"\datalogger.sdf"))
                    {
                        try
                        {
                            // Moving keeps a single copy of the database in the new folder; if the
                            // move throws, for example because access to the old folder is denied,
                            // the copy route below is tried instead.
                            File.Move(oldProgramPath + @"\datalogger.sdf", path + @"\datalogger.sdf");
                        }
                        catch (Exception)
                        {
                            try
                            {
                                // Copy without overwrite throws if a database already exists in
                                // the new folder; that exception, like any other here, is
                                // swallowed by the empty catch.
                                File.Copy(
                                    oldProgramPath + @"\datalogger.sdf",
                                    path + @"\datalogger.sdf");
                                if (MessageBox.Show(this,
                                    "You are no longer using the old 'Program Files (x86)' path.\r\n" +
                                    "We just copied the database to the new default directory,\r\n" +
                                    "However, we could not delete the old one.\r\nClick OK" +
                                    "if you would like us to attempt to delete the old one",
                                    "Information",
                                    MessageBoxButtons.OKCancel,
                                    MessageBoxIcon.Information) == DialogResult.OK)
                                {
                                    // After the user agrees, takeown is run recursively on the old
                                    // folder, answering yes to its prompts, so that the folder can
                                    // later be emptied.
                                    Process process = new Process();
                                    string cmdExe = string.Format(
                                        CultureInfo.InvariantCulture,
                                        @"{0}\cmd.exe",
                                        Environment.SystemDirectory);
                                    string arguments = @" /c takeown /f """ + oldProgramPath + @""" /r /d y";
                                    string parameters = string.Format(
                                        CultureInfo.InvariantCulture, @"/c {0}", arguments);
                                    ProcessStartInfo processStartInfo = new ProcessStartInfo(cmdExe, parameters);
                                    processStartInfo.UseShellExecute = true;
                                    // The runas verb with UseShellExecute asks Windows for
                                    // elevation, so the user sees a UAC prompt; if the user
                                    // declines, Start throws and the empty catch absorbs it.
                                    processStartInfo.Verb = "runas";
                                    process.StartInfo = processStartInfo;
                                    process.Start();

                                    // Waiting means ownership is taken before robocopy runs below.
                                    process.WaitForExit();
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    // This step runs whenever a valid old path exists, whether or not a database
                    // was found in it, and moves what is left into an Old subfolder.
                    try
                    {
                        Directory.CreateDirectory(path + @"\Old");
                        Process process = new Process();
                        string cmdExe = string.Format(
                            CultureInfo.InvariantCulture, @"{0}\cmd.exe",
                            Environment.SystemDirectory);
                        // robocopy /MIR /MOV mirrors the old tree into path\Old and deletes source
                        // files after copying; /NFL and /NDL keep file and folder names out of its
                        // log.
                        string arguments = @" /c robocopy """ + oldProgramPath + @""" """ + path + @"\Old"" /MIR /MOV /NFL /NDL";
                        string parameters = string.Format(
                            CultureInfo.InvariantCulture, @"/c {0}", arguments);
                        ProcessStartInfo processStartInfo = new ProcessStartInfo(cmdExe, parameters);
                        // Without the shell, the process can run with no window and have its
                        // streams redirected.
                        processStartInfo.UseShellExecute = false;
                        processStartInfo.CreateNoWindow = true;
                        processStartInfo.RedirectStandardError = true;
                        processStartInfo.RedirectStandardInput = true;
                        processStartInfo.RedirectStandardOutput = true;
                        process.StartInfo = processStartInfo;
                        process.Start();
                        // Both output streams are read to the end and discarded before the wait;
                        // nothing is written to the redirected input.
                        process.StandardError.ReadToEnd();
                        process.StandardOutput.ReadToEnd();

                        process.WaitForExit();
                    }
                    catch (Exception)
                    {
                    }
                }
                // Recording the new path makes the paths equal on the next start, so the migration
                // runs only once.
                Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger", "ProgramPath", path);
            }

            string filePath = path + @"\datalogger.sdf";
            // Only Offline mode can point at a different database file, and only when the stored
            // OfflineFilePath still exists; otherwise the default datalogger.sdf is used.
            if (connectionMode == DataLogger.ConnectionModes.Offline)
            {
                object offlineFilePathObject = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                                                   "OfflineFilePath",
                                                   null);
                if (offlineFilePathObject != null && File.Exists((string)offlineFilePathObject))
                {
                    filePath = (string)offlineFilePathObject;
                }
            }
            // When the open fails, the form is closed and the method returns, so no connection,
            // telnet host or terminal port is set up.
            if (!dataLogger.sqlCe.Open(filePath))
            {
                Close();
                return;
            }

            object idObject = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                "CurrentId", null);
            if (idObject == null)
            {
                idObject = Registry.GetValue(Registry.LocalMachine
                    + @"\Software\DataLogger\UserSerials", "CurrentId", null);
                if (idObject == null)
                {
                    idObject = Registry.GetValue(Registry.LocalMachine
                    + @"\Software\Wow6432Node\DataLogger\UserSerials", "CurrentId", null);
                }
                if (idObject != null)
                {
                    Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger",
                        "CurrentId", idObject);
                }
            }
            if (idObject != null)
            {
                // CurrentId is expected as a DWORD; the index is used below by Offline mode to
                // pick the product and serial to load.
                dataLogger.lastSerialNumberIndex = (int)idObject;
            }

            if (connectionMode == DataLogger.ConnectionModes.Online)
            {
                // The port probe runs only when a fixed port is configured (searchForPort false)
                // and the connection form is enabled; otherwise Online mode does nothing here.
                if (!searchForPort && enableConnectionForm)
                {
                    // For example, portNumber 3 gives "COM3", opened at 19200 baud.
                    SerialPort serialPort = new SerialPort(@"COM" + portNumber.ToString(),
                                                           19200);
                    try
                    {
                        // Opening and closing the port checks that it exists and is free before
                        // GoOnline; any failure falls through to the connection button handler,
                        // called with null sender and args.
                        serialPort.Open();
                        serialPort.Close();
                        dataLogger.GoOnline();
                    }
                    catch (Exception)
                    {
                        connectionButton_Click(null, null);
                    }
                }
            }
            else if (connectionMode == DataLogger.ConnectionModes.Simulator)
            {
                dataLogger.ConnectToSimulator();
                if (dataLogger.simulator != null)
                {
                    // Hooking the product-change event back to ConnectToSimulator makes the logger
                    // reconnect whenever the simulator switches product.
                    dataLogger.simulator.SimulatorProductChange +=
                        new AviaSimulator.SimulatorProductChangeDelegate(dataLogger.ConnectToSimulator);
                }
            }
            else if (connectionMode == DataLogger.ConnectionModes.Offline)
            {
                // Offline mode goes offline only if the database holds a product and serial for
                // the stored index; the out values themselves are not used here.
                if (dataLogger.sqlCe.GetProductAndSerial(dataLogger.lastSerialNumberIndex,
                                                         out SqlCeWrapper.Products product,
                                                         out string buildParamsString))
                {
                    dataLogger.GoOffline(dataLogger.lastSerialNumberIndex);
                }
            }
            else if (connectionMode == DataLogger.ConnectionModes.XmlEthernet)
            {
                dataLogger.GoOnXmlEthernet();
            }
            else if (connectionMode == DataLogger.ConnectionModes.XmlUsb)
            {
                dataLogger.GoOnXmlUsb();
            }
            else if (connectionMode == DataLogger.ConnectionModes.EthernetEP)
            {
                dataLogger.GoOnEthernetEP();
            }
            else if (connectionMode == DataLogger.ConnectionModes.UsbEP)
            {
                dataLogger.GoOnUsbEP();
            }
            else if (connectionMode == DataLogger.ConnectionModes.VcomEP)
            {
                dataLogger.GoOnVcomEP();
            }
            else if (connectionMode == DataLogger.ConnectionModes.PowerMeterOnly)
            {
                dataLogger.ConnectToPowerMeterOnly();
            }
            else if (connectionMode == DataLogger.ConnectionModes.Disconnected)
            {
                dataLogger.Disconnect();
            }
            // filePath is the database that was opened, so the size check applies to the offline
            // file too, but Offline mode is excluded by the condition.
            FileInfo file = new FileInfo(filePath);
            // 3758096384 bytes is 3.5 GiB; below that size nothing is checked.
            if (connectionMode != DataLogger.ConnectionModes.Offline && file.Length > 3758096384L)
            {
                TimeSpan maxPurgeThreshold = new TimeSpan(30, 0, 0, 0);
                int minDatabasePeriod = 5;
                // The prompt appears only if any retention setting is loose: all data written,
                // purging off, a threshold above 30 days, or a period under 5.
                if (dataLogger.writeAllDataToDatabase || !dataLogger.purgeOldData ||
                    dataLogger.purgeThreshold > maxPurgeThreshold ||
                    dataLogger.databasePeriod < minDatabasePeriod)
                {
                    // Above 4026531840 bytes (3.75 GiB) the settings are tightened without asking;
                    // between 3.5 and 3.75 GiB the user decides.
                    if (file.Length > 4026531840L ||
                        MessageBox.Show(
                        this,
                        "The database is larger than 75% of it's maximum allowable size.\r\n" +
                        "In order to avoid reaching the maximum allowable database size, we recommend\r\n" +
                        "that you enable auto-removal of old data in Tools->Advanced. Would you like us\r\n" +
                        "to change your auto-removal settings to optimize your database size?",
                        "Database Approaching Limit",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Each limit is only tightened, never loosened. For example, a period of 2
                        // becomes 5 and a 60-day threshold becomes 30, while a period of 10 and a
                        // 7-day threshold stay as they are.
                        if (dataLogger.databasePeriod < minDatabasePeriod)
                        {
                            dataLogger.databasePeriod = minDatabasePeriod;
                            Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger", "DatabasePeriod", minDatabasePeriod);
                        }

                        if (dataLogger.purgeThreshold > maxPurgeThreshold)
                        {
                            dataLogger.purgeThreshold = maxPurgeThreshold;
                            // The threshold is stored in whole days, so the 30-day TimeSpan is
                            // written as 30.
                            Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger", "PurgeThreshold", (int)maxPurgeThreshold.TotalDays);
                        }

                        // These two flags are set and saved unconditionally, because either one on
                        // its own can trigger the check.
                        dataLogger.writeAllDataToDatabase = false;
                        Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger", "WriteAllDataToDatabase", 0);

                        dataLogger.purgeOldData = true;
                        Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger", "PurgeOldData", 1);
                    }
                }
            }

            // The telnet host is created before its settings are read, and its fields are then set
            // directly.
            TelnetHost = new DataLoggerTelnetServer(dataLogger, this);
            object port = null;
            port = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                "LocalTelnetPort", null);
            if (port == null)
            {
                port = Registry.GetValue(Registry.LocalMachine
                    + @"\Software\DataLogger\UserSerials", "LocalTelnetPort", null);
                if (port == null)
                {
                    port = Registry.GetValue(Registry.LocalMachine
                        + @"\Software\Wow6432Node\DataLogger\UserSerials",
                        "LocalTelnetPort", null);
                }
                if (port != null)
                {
                    Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger",
                        "LocalTelnetPort", port);
                }
            }
            if (port != null)
            {
                // The port value is read as a string; if it fails to parse, int.TryParse writes 0
                // into TelnetHost.port.
                int.TryParse((string)port, out TelnetHost.port);
            }
            object password = null;
            password = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                "LocalTelnetPortPasswordRequired", null);
            if (password == null)
            {
                password = Registry.GetValue(Registry.LocalMachine
                    + @"\Software\DataLogger\UserSerials",
                    "LocalTelnetPortPasswordRequired", null);
                if (password == null)
                {
                    password = Registry.GetValue(Registry.LocalMachine
                        + @"\Software\Wow6432Node\DataLogger\UserSerials",
                        "LocalTelnetPortPasswordRequired", null);
                }
                if (password != null)
                {
                    Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger",
                        "LocalTelnetPortPasswordRequired", password);
                }
            }
            if (password != null)
            {
                // bool.TryParse accepts "True" or "False" in any case; any other text sets
                // passwordRequired to false.
                bool.TryParse((string)password, out TelnetHost.passwordRequired);
            }
            // The password variable is reused for a second lookup, this time for the password text
            // itself.
            password = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                "LocalTelnetPortPassword", null);
            if (password == null)
            {
                password = Registry.GetValue(Registry.LocalMachine
                    + @"\Software\DataLogger\UserSerials", "LocalTelnetPortPassword",
                    null);
                if (password == null)
                {
                    password = Registry.GetValue(Registry.LocalMachine
                        + @"\Software\Wow6432Node\DataLogger\UserSerials",
                        "LocalTelnetPortPassword", null);
                }
                if (password != null)
                {
                    Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger",
                        "LocalTelnetPortPassword", password);
                }
            }
            if (password != null)
            {
                TelnetHost.password = (string)password;
            }
            object localConnectionsOnlyObj = null;
            localConnectionsOnlyObj = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                "TelnetLocalConnectionsOnly", null);
            if (localConnectionsOnlyObj == null)
            {
                localConnectionsOnlyObj = Registry.GetValue(Registry.LocalMachine
                    + @"\Software\DataLogger\UserSerials", "TelnetLocalConnectionsOnly",
                    null);
                if (localConnectionsOnlyObj == null)
                {
                    localConnectionsOnlyObj = Registry.GetValue(Registry.LocalMachine
                        + @"\Software\Wow6432Node\DataLogger\UserSerials",
                        "TelnetLocalConnectionsOnly", null);
                }
                if (localConnectionsOnlyObj != null)
                {
                    Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger",
                        "TelnetLocalConnectionsOnly", localConnectionsOnlyObj);
                }
            }
            if (localConnectionsOnlyObj != null)
            {
                // As above, text that fails to parse sets localConnectionsOnly to false.
                bool.TryParse((string)localConnectionsOnlyObj, out TelnetHost.localConnectionsOnly);
            }
            object telnetEnabledObj = null;
            telnetEnabledObj = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                "LocalTelnetPortEnabled", null);
            if (telnetEnabledObj == null)
            {
                telnetEnabledObj = Registry.GetValue(Registry.LocalMachine
                    + @"\Software\DataLogger\UserSerials", "LocalTelnetPortEnabled",
                    null);
                if (telnetEnabledObj == null)
                {
                    telnetEnabledObj = Registry.GetValue(Registry.LocalMachine
                        + @"\Software\Wow6432Node\DataLogger\UserSerials",
                        "LocalTelnetPortEnabled", null);
                }
                if (telnetEnabledObj != null)
                {
                    Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger",
                        "LocalTelnetPortEnabled", telnetEnabledObj);
                }
            }
            if (telnetEnabledObj != null)
            {
                // The host starts only when the stored text parses as true; a missing or
                // unparseable value leaves telnet stopped.
                if (bool.TryParse((string)telnetEnabledObj, out bool telnetEnabled) && telnetEnabled)
                {
                    // If Start fails, the user is asked; answering No stores False so that later
                    // starts skip telnet, while Yes leaves the setting unchanged.
                    if (!TelnetHost.Start() && MessageBox.Show(this, "This computer may not support local telnet connections.\r\nWould " +
                        "you like to allow remote connections to the telnet port?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                    {
                        // SetValue stores a bool as the string "False", which bool.TryParse reads
                        // back on the next start.
                        Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger", "LocalTelnetPortEnabled", false);
                    }
                }
            }

            // In EthernetEP mode, if the telnet host is listening on port 23 and IsLocalAddress
            // reports the device address as local, the logger is disconnected instead of being
            // left connected.
            if (connectionMode == DataLogger.ConnectionModes.EthernetEP &&
                TelnetHost != null && TelnetHost.listenThreadRunning &&
                TelnetHost.port == 23 && IsLocalAddress(dataLogger.IPAddress))
            {
                dataLogger.Disconnect();
            }
            // The logger is opened after its mode is chosen, and the terminal box is then attached
            // to its serial interface.
            dataLogger.Open();
            terminalTextBox.Connect(dataLogger.iSerial);

            object terminalSerialPortEnabledObject = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                "TerminalSerialPortEnabled", null);
            // -1 marks a missing value; only a stored 1 enables the terminal port.
            int terminalSerialPortEnabled = -1;
            if (terminalSerialPortEnabledObject != null)
            {
                terminalSerialPortEnabled = (int)terminalSerialPortEnabledObject;
            }

            object terminalSerialPortNumberObject = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                "TerminalSerialPortNumber", null);
            int terminalSerialPortNumber = -1;
            if (terminalSerialPortNumberObject != null)
            {
                terminalSerialPortNumber = (int)terminalSerialPortNumberObject;
            }
            if (terminalSerialPortEnabled == 1)
            {
                // If the port is enabled but no number is stored, the name becomes "COM-1";
                // opening it fails and the user is offered to disable the port.
                serialCom = new SerialCom(@"COM" + terminalSerialPortNumber.ToString(), 19200);
                try
                {
                    serialCom.Open();
                    // The command prompt runs over the opened port's stream, so it is created only
                    // after Open succeeds.
                    commandPrompt = new DataLoggerCommandPrompt(dataLogger, this);
                    commandPrompt.Open(serialCom.BaseStream);
                }
                catch (Exception)
                {
                    if (MessageBox.Show(
                        this,
                        "An error occurred while accessing COM" +
                        terminalSerialPortNumber.ToString() + ".\r\nWould you like to disable the terminal serial port?",
                        "Terminal port error",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Error) == DialogResult.Yes)
                    {
                        // Answering Yes stores 0, so later starts skip the terminal port;
                        // answering No leaves it enabled, and the error repeats on the next start.
                        Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger",
                            "TerminalSerialPortEnabled", 0);
                    }
                }
            }

            object aboutImagePath = Registry.GetValue(Registry.CurrentUser + @"\Software\DataLogger",
                "AboutTabImagePath", null);

            if (aboutImagePath == null)
            {
                aboutImagePath = Registry.GetValue(Registry.LocalMachine
                    + @"\Software\DataLogger\UserSerials", "AboutTabImagePath", null);
                if (aboutImagePath == null)
                {
                    aboutImagePath = Registry.GetValue(Registry.LocalMachine
                        + @"\Software\Wow6432Node\DataLogger\UserSerials",
                        "AboutTabImagePath", null);
                }
                if (aboutImagePath != null)
                {
                    Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger",
                        "AboutTabImagePath", aboutImagePath);
                }
            }

            if (aboutImagePath != null)
            {
                string imageFilePath = ((string)aboutImagePath);
                // A stored path to a file that no longer exists leaves the picture box unchanged.
                if (File.Exists(imageFilePath))
                {
                    Image loadedImage = new Bitmap(imageFilePath);
                    aboutTabPictureBox.Image = loadedImage;
                }
            }
            else
            {
                // When no key holds a value, an empty entry is written to HKCU; from then on the
                // value exists, so the HKLM fallbacks are not read on later starts.
                Registry.SetValue(Registry.CurrentUser + @"\Software\DataLogger", "AboutTabImagePath", "");
            }
        }

        /// <summary>
        /// Because this hides Form.Close rather than overriding it, only calls made through a
        /// BaseGuiForm reference reach it. A disposed form is ignored, and calls from other threads
        /// are sent to the UI thread with Invoke and then return.
        /// </summary>
        public new void Close()
        {
            if (!IsDisposed)
            {
                if (InvokeRequired)
                {
                    CloseDelegate myDelegate = new CloseDelegate(Close);
                    Invoke(myDelegate);
                    return;
                }
                // The discovery form is closed before this form, and the reference is cleared only
                // when that form was still live.
                if (discoveryForm != null)
                {
                    if (!discoveryForm.IsDisposed)
                    {
                        discoveryForm.Close();

                        discoveryForm = null;
                    }
                }
                base.Close();
            }
        }

        /// <summary>
        /// Builds a new list each call, in the order above, active, below, then closing. A form
        /// held in more than one list appears more than once.
        /// </summary>
        private List<GuiChildForm> GetChildForms()
        {
            List<GuiChildForm> childForms = new List<GuiChildForm>();

            childForms.AddRange(aboveForms);
            childForms.AddRange(activeChildForms);
            childForms.AddRange(belowForms);
            childForms.AddRange(childFormsClosing);

            return childForms;
        }

        /// <summary>
        /// Returns false as soon as any child refuses; children that are KeepAlive and already
        /// disposed are not asked.
        /// </summary>
        public override bool CanClose()
        {
            bool closable = true;
            foreach (GuiChildForm form in GetChildForms())
            {
                if (!form.KeepAlive || !form.IsDisposed)
                {
                    if (!form.CanClose())
                    {
                        closable = false;
                        break;
                    }
                }
            }

            return closable;
        }

        /// <summary>
        /// Runs only when every child agrees; otherwise the close is cancelled at the end. The
        /// data, connection and access-level handlers are detached first so that they stop firing
        /// into a closing form. The access-level event is static, so leaving its handler attached
        /// would keep this form reachable.
        /// </summary>
        protected virtual void SolrovioGuiForm_FormClosing
            (object sender, FormClosingEventArgs e)
        {
            if (CanClose())
            {
                // The state moves to Closing only when some close state was already set; with None
                // it stays None.
                if (closeState != CloseState.None)
                {
                    closeState = CloseState.Closing;
                }

                if (connectionHandler != null)
                {
                    dataLogger.connectionEvent -= connectionHandler;
                    connectionHandler = null;
                }

                if (newDataHandler != null)
                {
                    dataLogger.newDataEvent -= newDataHandler;
                    newDataHandler = null;
                }

                if (accessLevelChangeHandler != null)
                {
                    DataLogger.accessLevelChangeEvent -= accessLevelChangeHandler;
                    accessLevelChangeHandler = null;
                }

                // Only a top-level form, with no parentGuiForm, hides, saves its layout or stops
                // threads; a nested form just detaches its handlers and lets the close proceed.
                if (parentGuiForm == null)
                {
                    // HideOnClose turns a close into a hide, with the close cancelled and the rest
                    // of the shutdown skipped.
                    if (HideOnClose)
                    {
                        Hide();
                        e.Cancel = true;
                        return;
                    }

                    // Setting isLoaded after this block means that a repeated FormClosing, for
                    // example after a cancelled pass, does not save the layout or close the child
                    // windows again.
                    if (!isLoaded)
                    {
                        if (restoreFormSizeOnStartup)
                        {
                            SaveDefaultLayout();
                        }
                        CloseAllChildWindows();
                        isLoaded = true;
                    }

                    ReleaseLaserLockout();

                    // While any logger, sync or telnet thread still runs, this pass tells them to
                    // stop and cancels the close, with a wait cursor shown meanwhile; once none
                    // run, the close goes ahead with the normal cursor.
                    if (dataLogger.logThreadRunning ||
                        dataLogger.syncThreadRunning ||
                        (TelnetHost != null && TelnetHost.listenThreadRunning))
                    {
                        if (commandPrompt != null)
                        {
                            commandPrompt.Close();
                        }

                        UseWaitCursor = true;

                        if (TelnetHost != null)
                        {
                            TelnetHost.Stop();
                        }

                        // The command prompt and telnet host are stopped before the logger itself.
                        dataLogger.Stop(false);
                        e.Cancel = true;
                    }
                    else
                    {
                        UseWaitCursor = false;
                    }

                    closing = true;
                }
                return;
            }
            e.Cancel = true;
        }

        /// <summary>
        /// The default layout always lives at Reload.cfg in the data folder set during startup;
        /// LoadLayoutWithMode reads the same file.
        /// </summary>
        internal void SaveDefaultLayout()
        {
            string filePath = path + @"\Reload.cfg";

            SaveLayoutToFile(filePath);
        }

        /// <summary>
        /// Only a top-level form writes, and never while a layout is being loaded, so restoring
        /// cannot overwrite the file it reads. The file is replaced each time, with the MDI parent
        /// first, then this form, then the closing, below, above and active children, skipping
        /// KeepAlive forms that are disposed. Errors stop the writing partway and are swallowed;
        /// the writer is still closed.
        /// </summary>
        internal void SaveLayoutToFile(string filePath)
        {
            if (parentGuiForm == null && !isLoadingLayout)
            {
                StreamWriter file = null;

                try
                {
                    file = new StreamWriter(filePath);

                    if (MdiParent != null)
                    {
                        WriteFormLayout(MdiParent, file);
                    }

                    WriteFormLayout(this, file);

                    foreach (GuiChildForm form in childFormsClosing)
                    {
                        if (!form.KeepAlive || !form.IsDisposed)
                        {
                            WriteFormLayout(form, file);
                        }
                    }

                    foreach (GuiChildForm form in belowForms)
                    {
                        if (!form.KeepAlive || !form.IsDisposed)
                        {
                            WriteFormLayout(form, file);
                        }
                    }

                    foreach (GuiChildForm form in aboveForms)
                    {
                        if (!form.KeepAlive || !form.IsDisposed)
                        {
                            WriteFormLayout(form, file);
                        }
                    }

                    foreach (GuiChildForm form in activeChildForms)
                    {
                        if (!form.KeepAlive || !form.IsDisposed)
                        {
                            WriteFormLayout(form, file);
                        }
                    }
                }
                catch (Exception)
                {
                }

                if (file != null)
                {
                    file.Close();
                    file.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes one FormStart/FormEnd block per form, with position and size taken in pixels from
        /// Top, Left, Width and Height under the percent* keys. Types are matched exactly except
        /// BaseGuiForm, which also matches subclasses; a form of any other type writes nothing. The
        /// MDI parent test comes before the BaseGuiForm test, so the parent is written with the
        /// maximized flag rather than a Type line.
        /// </summary>
        private void WriteFormLayout(Form form, StreamWriter file)
        {
            Type type = form.GetType();
            Type timeGraphFormType = typeof(TimeGraphForm);

            if (type == timeGraphFormType)
            {
                TimeGraphForm timeGraphForm = (TimeGraphForm)form;

                file.WriteLine("FormStart");
                file.WriteLine("percentTop=" + timeGraphForm.Top.ToString());
                file.WriteLine("percentLeft=" + timeGraphForm.Left.ToString());
                file.WriteLine("percentWidth=" + timeGraphForm.Width.ToString());
                file.WriteLine("percentHeight=" + timeGraphForm.Height.ToString());

                // ForceSave records whether the range filter is on, State records the selected
                // parameter, and PercentB and PercentC record its minimum and maximum.
                if (timeGraphForm.rangeFilterEnabled)
                {
                    file.WriteLine("ForceSave=True");
                }
                else
                {
                    file.WriteLine("ForceSave=False");
                }

                float rangeMin = timeGraphForm.rangeFilterMin;
                float rangeMax = timeGraphForm.rangeFilterMax;

                file.WriteLine("State=" + timeGraphForm.selectedParamName);

                file.WriteLine("PercentB=" + rangeMin.ToString("G"));
                file.WriteLine("PercentC=" + rangeMax.ToString("G"));

                int displayStatistics = 0;
                if (timeGraphForm.DisplayStatistics)
                {
                    displayStatistics = 1;
                }
                file.WriteLine("DisplayStatistics=" + displayStatistics.ToString());

                // The splitter distance is written only when statistics are shown, so a reader
                // will find it only after DisplayStatistics=1.
                if (displayStatistics == 1)
                {
                    file.WriteLine("StatisticsSplitterDistance=" +
                        timeGraphForm.graphSplitContainer.SplitterDistance.ToString());
                }

                // timeGraphControl is a list of groups; each control is written in its own
                // GraphStart/GraphEnd block tagged with its group index as DataGrid. For example,
                // the two controls in group 1 both get DataGrid=1.
                for (int graphCounter = 0;
                    graphCounter < timeGraphForm.timeGraphControl.Count;
                    graphCounter++)
                {
                    foreach (TimeGraphControl timeGraphControl
                        in timeGraphForm.timeGraphControl[graphCounter])
                    {
                        file.WriteLine("GraphStart");

                        file.WriteLine("DataGrid=" + graphCounter.ToString());

                        file.Write("AutoScale=");
                        if (timeGraphControl.yPrimaryAutoScale)
                        {
                            file.WriteLine("True");
                        }
                        else
                        {
                            // Fixed Y limits are written only when auto-scale is off, right after
                            // the False line; the same holds for the secondary axis below.
                            file.WriteLine("False");

                            double primaryYMax = timeGraphControl.yPrimaryMax;
                            double primaryYMin = timeGraphControl.yPrimaryMin;

                            // G9 writes up to nine significant digits, in the current culture's
                            // number format.
                            file.WriteLine("PrimaryYMax=" + primaryYMax.ToString("G9"));
                            file.WriteLine("PrimaryYMin=" + primaryYMin.ToString("G9"));
                        }

                        file.Write("SecondaryAutoScale=");
                        if (timeGraphControl.ySecondaryAutoScale)
                        {
                            file.WriteLine("True");
                        }
                        else
                        {
                            file.WriteLine("False");

                            double secondaryYMax = timeGraphControl.ySecondaryMax;
                            double secondaryYMin = timeGraphControl.ySecondaryMin;

                            file.WriteLine("TimeGraphSecondaryYMax=" +
                                secondaryYMax.ToString("G9"));
                            file.WriteLine("TimeGraphSecondaryYMin=" +
                                secondaryYMin.ToString("G9"));
                        }

                        foreach (TimeGraphControl.Series series in timeGraphControl.seriesList)
                        {
                            file.WriteLine("SeriesStart");

                            file.WriteLine("Description=" + series.description);

                            // Color.Name gives a known color's name, or a hex ARGB string for a
                            // custom color.
                            file.WriteLine("Color=" + series.color.Name);

                            // The line style is stored as its integer enum value, not its name.
                            file.WriteLine("LineStyle=" + ((int)series.lineStyle).ToString());


                            if (series.axis == TimeGraphControl.Axis.Primary)
                            {
                                file.WriteLine("Axis=Primary");
                            }
                            else
                            {
                                file.WriteLine("Axis=Secondary");
                            }


                            file.WriteLine("SeriesEnd");
                        }

                        file.WriteLine("GraphEnd");
                    }
                }

                file.WriteLine("FormEnd");
            }
            else if (form.GetType() == typeof(TerminalForm))
            {
                file.WriteLine("FormStart");

                file.WriteLine("percentTop=" + form.Top.ToString());
                file.WriteLine("percentLeft=" + form.Left.ToString());

                file.WriteLine("percentWidth=" + form.Width.ToString());

                file.WriteLine("percentHeight=" + form.Height.ToString());

                file.WriteLine("FormEnd");
            }
            else if (form == MdiParent)
            {
                file.WriteLine("FormStart");

                file.WriteLine("percentTop=" + form.Top.ToString());
                file.WriteLine("percentLeft=" + form.Left.ToString());

                file.WriteLine("percentWidth=" + form.Width.ToString());

                file.WriteLine("percentHeight=" + form.Height.ToString());

                int maximized;
                if (MdiParent.WindowState == FormWindowState.Maximized)
                {
                    maximized = 1;
                }
                else
                {
                    maximized = 0;
                }

                file.WriteLine("maximized=" + maximized.ToString());

                file.WriteLine("FormEnd");
            }
            else if (form.GetType() == typeof(BaseGuiForm) ||
                form.GetType().IsSubclassOf(typeof(BaseGuiForm)))
            {
                file.WriteLine("FormStart");

                file.WriteLine("Type=" + form.GetType().Name);

                file.WriteLine("percentTop=" + form.Top.ToString());
                file.WriteLine("percentLeft=" + form.Left.ToString());

                file.WriteLine("percentWidth=" + form.Width.ToString());

                file.WriteLine("percentHeight=" + form.Height.ToString());

                file.WriteLine("FormEnd");
            }
            else if (form.GetType() == typeof(ScriptForm))
            {
                file.WriteLine("FormStart");

                file.WriteLine("percentTop=" + form.Top.ToString());
                file.WriteLine("percentLeft=" + form.Left.ToString());

                file.WriteLine("percentWidth=" + form.Width.ToString());

                file.WriteLine("percentHeight=" + form.Height.ToString());

                file.WriteLine("FileName=" + ((ScriptForm)form).FileName);

                file.WriteLine("FormEnd");
            }
        }

        /// <summary>
        /// Loads the Reload.cfg written by SaveDefaultLayout, passing the mode through unchanged.
        /// </summary>
        internal void LoadLayoutWithMode(LayoutMode mode)
        {
            string filePath = path + @"\Reload.cfg";
            LoadLayout(filePath, mode);
        }
    }
}
