/*
 * Handles the device-side file referenced by the "TAR" parameter, the firmware version check, the
 * connection dialog, the shutter control and the creation of graph, terminal and script child
 * windows for the main GUI form. The "TAR" value has the form of an eight-digit hex CRC, a space
 * and a file name. CheckForUpgrade, FindManualFile and OpenDownloadedFile each parse it to find,
 * check or fetch a local copy under the "Manual Downloads" folder beneath path. The firmware check
 * uses a small state machine: AdvanceUpdateState starts CheckFirmwareVersion on a worker thread,
 * which moves deviceStage to Checked, and a later AdvanceUpdateState call returns it to Idle.
 * Connection settings, the upgrade file path and terminal word wrap are kept in the current user's
 * registry key so they carry over between runs.
 */
#undef DEBUG_APPLICATION
#undef TESTING

using System;
using System.Runtime.InteropServices;
using System.IO;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Net;
using System.DirectoryServices;
using System.Security.AccessControl;
using System.Security.Principal;

using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;

using DraveLia;

using Ionic.Zip;

using CommsLibrary;
using System.Data.SqlServerCe;

namespace BaseGui
{
    public partial class BaseGuiForm : GuiChildForm, _BaseGuiForm
    {
        /// <summary>
        /// Decides whether a newer manual or upgrade file is available for the connected device and
        /// records the result in mouseInsideMenu. Whatever the outcome, it ends by moving
        /// connectionStage to Finished.
        /// </summary>
        void CheckForUpgrade()
        {
            int i;
            string STRtemp;

            // Only a real "CRC name" value is considered. An unreadable parameter, an empty string
            // or a "File: " placeholder leaves mouseInsideMenu untouched.
            if (dataLogger.iSerial.GetParam("TAR", out STRtemp) && STRtemp != "" &&
                !STRtemp.StartsWith("File: ") && STRtemp != "File: none")
            {
                // A client executable always counts as an upgrade, with no download lookup.
                if (STRtemp.EndsWith("Client.exe"))
                {
                    mouseInsideMenu = true;
                }
                else
                {
                    // Only an exact two-part split is accepted, so a file name that contains a
                    // space is skipped.
                    string[] ss = STRtemp.Split(' ');
                    if (ss.Length == 2)
                    {
                        string fileNameNoExt = ss[1];
                        string fileNameTillMinusUnderscore = "";
                        string[] fs = fileNameNoExt.Split('_');
                        // Drops the last two underscore-separated parts to get the base name used
                        // for the lookup. For example, "Guide_Product_12_3" splits into four
                        // parts, the loop joins parts 0 and 1, and the result is "Guide_Product".
                        // With fewer than three parts the base name stays empty.
                        if (fs.Length >= 3)
                        {
                            for (i = 0; (i < fs.Length - 2); i++)
                            {
                                if (fileNameTillMinusUnderscore.Length > 0)
                                    fileNameTillMinusUnderscore += "_";
                                fileNameTillMinusUnderscore += fs[i];
                            }
                        }

                        string downloadFilename;
                        // DownloadManual reports, through downloadFilename, the file name it
                        // resolved for this base name. If the call fails, nothing changes.
                        if (ToradexUpgradeForm.DownloadManual(fileNameTillMinusUnderscore, path,
                            this, out downloadFilename))
                        {
                            if (fileNameNoExt != downloadFilename)  // if different from what we have then upgrade is available
                                mouseInsideMenu = true;
                        }
                    }
                }
            }

            connectionStage = ConnectionStage.Finished;
        }

        /// <summary>
        /// Factory-level users on the intranet drive the firmware check through this method. Any
        /// other user, or any other connection, returns at once.
        /// </summary>
        void AdvanceUpdateState()
        {
            if (!DataLogger.connectedToIntranet || dataLogger.accessLevel < AccessLevel.Factory)
                return;

            switch (deviceStage)
            {
                // Disables commandPromptEnabled before the check starts, so that only a completed
                // check finding a mismatch can turn it back on. Moving to Checking before the
                // thread starts means repeated calls fall through the switch and do not start a
                // second check.
                case DataSource.Idle:
                    commandPromptEnabled = false;
                    deviceStage = DataSource.Checking;
                    Thread checkThread = new Thread(new ThreadStart(CheckFirmwareVersion));
                    checkThread.Start();
                    break;

                // The worker thread has finished. Returning to Idle allows another check, and the
                // fault display is refreshed to reflect the new commandPromptEnabled value.
                case DataSource.Checked:
                    deviceStage = DataSource.Idle;
                    pendingDeviceCheck = false;
                    UpdateFaultDisplay();
                    break;
            }
        }

        /// <summary>
        /// Runs on the worker thread started by AdvanceUpdateState. It compares the device's
        /// current firmware version with the latest one known for its product and address, and
        /// enables commandPromptEnabled when they differ.
        /// </summary>
        void CheckFirmwareVersion()
        {
            int latestMajor, latestMinor, latestBuild, latestRevision;
            int currentMajor, currentMinor, currentBuild, currentRevision;
            bool latestFound, currentFound;
            string latest;

            // The check only matters when the lookup succeeds and a latest version was found.
            // Otherwise commandPromptEnabled keeps the false value set before the thread started.
            if (ToradexUpgradeForm.day(dataLogger.productID, dataLogger.iSerial.IPAddress,
                out latestMajor, out latestMinor, out latestBuild, out latestRevision,
                out currentMajor, out currentMinor, out currentBuild, out currentRevision,
                out latestFound, out currentFound, out latest) && latestFound)
            {
                // If current does not match latest then update required
                if (!currentFound || currentMajor != latestMajor || currentMinor != latestMinor ||
                    currentBuild != latestBuild || currentRevision != latestRevision)
                {
                    commandPromptEnabled = true;
                }
            }
            // Set on every path, including a failed lookup, so AdvanceUpdateState can always leave
            // the Checking stage.
            deviceStage = DataSource.Checked;
        }

        /// <summary>
        /// Finds or fetches the local copy of the file named by "TAR" and returns its full path. On
        /// success the path is stored in the registry. When "TAR" cannot be read at all, the path
        /// saved by an earlier success is used instead, as long as that file still exists.
        /// </summary>
        private bool FindManualFile(out string localFilename)
        {
            localFilename = "";

            bool ok = false;
            string fileParam;
            int i;

            if (dataLogger.iSerial.GetParam("TAR", out fileParam))
            {
                // Placeholder values ("File: ..." or empty) fall through with ok false. No
                // registry write and no message happen in that case.
                if (fileParam != "" && !fileParam.StartsWith("File: ") && fileParam != "File: none")
                {
                    string[] ss = fileParam.Split(' ');
                    if (ss.Length >= 2)
                    {
                        string fileNameTillMinusUnderscore = "";
                        string downloadFilename = "";
                        // For a client executable the whole name is the lookup key and there is no
                        // local name to verify. For any other file the same base-name trimming as
                        // in CheckForUpgrade is applied, and the full name is kept as the fallback
                        // local name.
                        if (fileParam.EndsWith("Client.exe"))
                        {
                            fileNameTillMinusUnderscore = ss[1];
                        }
                        else
                        {
                            downloadFilename = ss[1];
                            string[] fs = ss[1].Split('_');
                            if (fs.Length >= 3)
                            {
                                for (i = 0; (i < fs.Length - 2); i++)
                                {
                                    if (fileNameTillMinusUnderscore.Length > 0)
                                        fileNameTillMinusUnderscore += "_";
                                    fileNameTillMinusUnderscore += fs[i];
                                }
                            }
                        }

                        // An intranet connection lets DownloadManual supply the file directly. Its
                        // output name replaces the one taken from "TAR".
                        if (DataLogger.connectedToIntranet &&
                            ToradexUpgradeForm.DownloadManual(fileNameTillMinusUnderscore, path, this, out downloadFilename))
                        {
                            localFilename = path + "\\Manual Downloads\\" + downloadFilename;
                            ok = true;
                        }
                        else if (!fileParam.EndsWith("Client.exe") && IsPlainFileName(downloadFilename))
                        {
                            localFilename = path + "\\Manual Downloads\\" + downloadFilename;
                            if (System.IO.File.Exists(localFilename))
                            {
                                CRC32 crc32 = new CRC32();
                                uint newCrc = crc32.ChecksumFromFile(localFilename);

                                // The local copy is accepted only if its CRC, formatted as eight
                                // uppercase hex digits, rebuilds the exact "TAR" string. For
                                // example, a file with CRC 0x1A2B3C4D named "x.pdf" matches only
                                // the value "1A2B3C4D x.pdf".
                                if (fileParam == newCrc.ToString("X8") + " " + downloadFilename)
                                    ok = true;
                            }

                            if (!ok)
                            {
                                // may be necessary to download from FTP server.
                                try
                                {
                                    // Fetching the file from the device itself is offered only
                                    // over an Ethernet or USB EP connection. Any other mode just
                                    // tells the user how to enable it.
                                    if (dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP ||
                                        dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP)
                                    {
                                        FtpForm ftpForm = new FtpForm(this.Font);

                                        ftpForm.mode = FtpForm.Mode.File;
                                        ftpForm.direction = FtpForm.Direction.Download;
                                        ftpForm.server = dataLogger.IPAddress;
                                        ftpForm.serverFolder = "";
                                        ftpForm.serverFilename = downloadFilename;
                                        ftpForm.localFolder = path + "\\Manual Downloads";

                                        ftpForm.StartPosition = FormStartPosition.Manual;
                                        ftpForm.Location = new Point(Left + 20, Top + 20);
                                        ftpForm.hide = false;
                                        // The destination folder must exist before the FTP dialog
                                        // writes into it. CreateDirectory does nothing if the
                                        // folder is already there.
                                        Directory.CreateDirectory(path + "\\Manual Downloads");
                                        if (ftpForm.ShowDialog(this) == DialogResult.OK)
                                        {
                                            ok = true;
                                        }
                                        else // must not have choosen to upgrade
                                        {
                                            MessageBox.Show(this, "Must download the upgrade file before continuing.", "File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(this, "Must download the upgrade file before continuing.  Open an ethernet or USB communications EP with this device to allow the software to automatically download.", "File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    }
                                }
                                catch (System.ComponentModel.Win32Exception)
                                {
                                    MessageBox.Show(this, "Unable to automatically start new program " + localFilename,
                                        "File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }
                            }
                        }
                    }
                }

                if (ok)
                {
                    // Stores the found path so a later call can still find the file when "TAR"
                    // cannot be read.
                    Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "UpgradeFile", localFilename);
                }
            }
            else
            {
                localFilename = (string)Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "UpgradeFile", "");
                ok = localFilename.Length > 0 && System.IO.File.Exists(localFilename);
                if (!ok)
                {
                    MessageBox.Show("Unable to find the upgrade file.", "File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }

            return ok;
        }

        /// <summary>
        /// Looks through every product registered under the local machine's software key for a
        /// "File manager*.exe" in that product's application folder. It returns the first match.
        /// When nothing matches, downloadedFile may still hold the last folder that was read, so
        /// callers must rely on the return value.
        /// </summary>
        private bool FindInstalledExecutable(out string downloadedFile)
        {
            int i;
            bool ok = false;
            downloadedFile = "";

            RegistryKey hklmKey = Microsoft.Win32.Registry.LocalMachine;

            RegistryKey softwareKey = hklmKey.OpenSubKey("SOFTWARE");
            if (softwareKey != null)
            {
                RegistryKey subKey = null;
                // A 64-bit process checks the Wow6432Node view first, because 32-bit installers
                // write there. If that key is missing, it falls back to the normal software key.
                if (IntPtr.Size == 8)
                {
                    RegistryKey wowKey = softwareKey.OpenSubKey("Wow6432Node");
                    if (wowKey != null)
                        subKey = wowKey.OpenSubKey("LANSATRO / Alrinor");
                }
                if (subKey == null)
                    subKey = softwareKey.OpenSubKey("LANSATRO / Alrinor");
                if (subKey != null)
                {
                    RegistryKey productsKey = subKey.OpenSubKey("Products");
                    if (productsKey != null)
                    {
                        string[] productNames = productsKey.GetSubKeyNames();
                        for (i = 0; (i < productNames.Length); i++)
                        {
                            RegistryKey subKey2 = subKey.OpenSubKey("Products\\" + productNames[i] + "\\Application");
                            if (subKey2 != null)
                            {
                                // The default value of each product's Application key is treated
                                // as a folder path and searched directly.
                                object REG2 = subKey2.GetValue("");
                                if (REG2 != null)
                                {
                                    downloadedFile = (string)REG2;
                                    string[] downloadedFiles = Directory.GetFiles(downloadedFile, "File manager*.exe");
                                    int j;
                                    for (j = 0; j < downloadedFiles.Length; j++)
                                    {
                                        string fl = downloadedFiles[j];
                                        string fll = fl.ToLower();
                                        if (fll.EndsWith(".exe") || fll.EndsWith(".msi"))
                                        {
                                            downloadedFile = fl;
                                            ok = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            // Stops at the first product whose folder gives a match.
                            if (ok)
                                break;
                        }
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Reads the default value of the ManagerApp key. It succeeds only when that value ends in
        /// "client.exe", ignoring case, and then strips surrounding double quotes from the path.
        /// </summary>
        private bool FindRegisteredExecutable(out string downloadedFile)
        {
            bool ok = false;
            downloadedFile = "";

            RegistryKey hklmKey = Microsoft.Win32.Registry.LocalMachine;

            RegistryKey uninstallKey = hklmKey.OpenSubKey("SOFTWARE\\LANSATRO/Alrinor");
            if (uninstallKey != null)
            {
                RegistryKey subKey = uninstallKey.OpenSubKey("ManagerApp");
                if (subKey != null)
                {
                    object REG = subKey.GetValue("");
                    if (REG != null)
                    {
                        downloadedFile = (string)REG;
                        ok = downloadedFile.ToLower().EndsWith("client.exe");
                        if (ok)
                            downloadedFile = downloadedFile.Trim('"');
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Accepts a single file-name component. Null, empty, ".", ".." and any name with
        /// characters that are invalid in file names, including path separators, return false.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name) && name != "." && name != ".." &&
                name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Menu handler that opens the device's "TAR" file locally. It reuses a local copy whose
        /// CRC matches, or downloads the file over FTP first and then starts it with the shell's
        /// default handler.
        /// </summary>
        private void OpenDownloadedFile(object sender, EventArgs e)
        {
            string fileParam;

            if (!dataLogger.iSerial.GetParam("TAR", out fileParam) || fileParam == "" ||
                fileParam.StartsWith("File: ") || fileParam == "File: none")
                return;

            // Resets lastDatasheetCheck before SyncDatasheet runs. It is reset again after the
            // open attempt, but the early returns skip that second reset.
            lastDatasheetCheck = new DateTime(1900, 1, 1);
            SyncDatasheet();
            // A value ending in "..." is read once more after the sync. If it still ends that way,
            // the method reports that no file is available.
            if (fileParam.EndsWith("..."))
                dataLogger.iSerial.GetParam("TAR", out fileParam);
            if (fileParam.EndsWith("...") || fileParam == "" || fileParam.StartsWith("File: "))
            {
                MessageBox.Show(this, "No file is available on this device.", "File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // Splits the "CRC name" value at fixed positions: characters 0 to 7 hold the hex CRC
            // and the name starts after the space at index 8.
            string crcText = fileParam.Substring(0, 8);
            string fileName = fileParam.Substring(9);
            if (!IsPlainFileName(fileName))
            {
                MessageBox.Show(this, "No file is available on this device.", "File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            string localFilename = path + "\\Manual Downloads\\" + fileName;
            bool crcMatches = false;
            if (System.IO.File.Exists(localFilename))
            {
                CRC32 crc32 = new CRC32();
                uint newCrc = crc32.ChecksumFromFile(localFilename);
                // Compares the CRC text directly with the computed value in eight-digit uppercase
                // hex, so a lowercase CRC from the device would never match and would force a
                // download.
                if (crcText == newCrc.ToString("X8"))
                    crcMatches = true;
            }

            try
            {
                if (crcMatches)
                {
                    // Process.Start on a document path opens it with the application registered
                    // for its type. A missing association shows up as the Win32Exception caught
                    // below.
                    Process.Start(localFilename);
                }
                else if (dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP ||
                    dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP)
                {
                    FtpForm ftpForm = new FtpForm(this.Font);

                    ftpForm.mode = FtpForm.Mode.File;
                    ftpForm.direction = FtpForm.Direction.Download;
                    ftpForm.server = dataLogger.iSerial.IPAddress;
                    ftpForm.serverFolder = "";
                    ftpForm.serverFilename = fileName;
                    ftpForm.localFolder = path + "\\Manual Downloads";

                    ftpForm.StartPosition = FormStartPosition.Manual;
                    ftpForm.Location = new Point(Left + 20, Top + 20);
                    ftpForm.hide = false;
                    Directory.CreateDirectory(path + "\\Manual Downloads");
                    // The file is started only after the FTP dialog reports success. Cancelling
                    // leaves any older local copy unopened.
                    if (ftpForm.ShowDialog(this) == DialogResult.OK)
                    {
                        Process.Start(localFilename);
                    }
                    else
                    {
                        MessageBox.Show(this, "Must download the file before opening it.", "File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    MessageBox.Show(this, "Must download the file before opening it.  Open an ethernet or USB communications EP with this device to allow the software to automatically download.", "File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                MessageBox.Show(this, "Unable to open " + localFilename, "File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            lastDatasheetCheck = new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// Toggles the connection. The button text "Connect" means the next click opens the
        /// connection dialog, and any other text means the click disconnects.
        /// </summary>
        protected virtual void connectionButton_Click(object sender, EventArgs e)
        {
            // If our parent is a GUI then call the parent so it takes care of it
            if (parentGuiForm != null)
            {
                // A child GUI hands the click to its parent, so only the top-level form manages
                // the connection.
                parentGuiForm.connectionButton_Click(sender, e);
                return;
            }

            if (connectionButton.Text == "Connect")
            {
                // Drops any existing link before the dialog opens, so the dialog always starts
                // from a disconnected data logger.
                if (dataLogger.connectionMode != DataLogger.ConnectionModes.Disconnected)
                    dataLogger.Disconnect();
                ShowConnectionForm(new ConnectionForm(this));
            }
            else
            {
                connectionButton.Text = "Connect";
                // The laser lockout is released before the link is closed, while the device can
                // still be reached.
                ReleaseLaserLockout();
                dataLogger.Disconnect();

                CloseAllChildWindows();
                // Saving Disconnected means the next ShowConnectionForm, finding no active mode,
                // starts the dialog in the disconnected mode.
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager",
                    "ConnectionMode", (int)DataLogger.ConnectionModes.Disconnected);
            }
        }

        /// <summary>
        /// Shows the connection dialog, filled from the current link or from saved settings. On OK
        /// it saves the chosen port, address and search option, and reconnects in the chosen mode
        /// only if a setting actually changed.
        /// </summary>
        protected void ShowConnectionForm(ConnectionForm connectionForm)
        {
            // When a device is connected, a subclass or the tracing check in CanShowConnectionForm
            // can cancel the whole operation before any state changes.
            if (dataLogger.iSerial.connected)
            {
                if (!CanShowConnectionForm())
                    return;
            }
            this.UseWaitCursor = true;

            // connectionFormOpen and the wait cursor stay set until the dialog closes. Both are
            // cleared at the end on every path after this point.
            connectionFormOpen = true;
            if (discoveryForm != null && !discoveryForm.IsDisposed)
            {
                discoveryForm.Close();
                discoveryForm = null;
            }

            connectionForm.Icon = Icon;
            if (dataLogger.connectionMode != DataLogger.ConnectionModes.Disconnected)
                connectionForm.newMode = dataLogger.connectionMode;
            else
            {
                // The saved mode is stored as an int and unboxed straight to the enum. If no value
                // is saved, the dialog starts in the disconnected mode.
                object modeObject = Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager",
                    "ConnectionMode", null);
                if (modeObject != null)
                    connectionForm.newMode = (DataLogger.ConnectionModes)modeObject;
                else
                    connectionForm.newMode = DataLogger.ConnectionModes.Disconnected;
            }

            connectionForm.searchForPorts = searchForPort;
            connectionForm.enableSearchForPorts = enableSearchForPort;
            connectionForm.portNumber = portNumber;
            connectionForm.IPAddress = ipAddress;
            connectionForm.access = dataLogger.accessLevel;
            connectionForm.StartPosition = FormStartPosition.Manual;
            Form relativeTo;
            if (this.MdiParent == null)
                relativeTo = this;
            else
                relativeTo = MdiParent;

            connectionForm.Location = new Point(relativeTo.Left + 20, relativeTo.Top + 20);

            // A systemID of -1 means no system is selected. In that case the product is looked up
            // in the local database from the last serial number index, and the dialog's IDs are
            // left unchanged if no row matches.
            if (dataLogger.systemID != -1)
            {
                connectionForm.productID = dataLogger.productID;
                connectionForm.systemID = dataLogger.systemID;
            }
            else
            {
                SqlCeCommand sqlCommand2 = new SqlCeCommand();
                sqlCommand2.CommandText = "SELECT [WRapID] FROM [Systems] WHERE [SernoId] = @SernoId";
                sqlCommand2.Parameters.Clear();
                sqlCommand2.Parameters.Add("@SernoId", dataLogger.lastSerialNumberIndex);
                object productIDFromR055 = dataLogger.sqlCe.ExecuteScalar(sqlCommand2);
                if (productIDFromR055 != null)
                {
                    connectionForm.productID = (SqlCeWrapper.Products)productIDFromR055;
                    connectionForm.systemID = dataLogger.lastSerialNumberIndex;
                }
                sqlCommand2.Dispose();
            }

            if (connectionForm.ShowDialog(relativeTo) == DialogResult.OK)
            {
                // Every mode except Offline works against the default database under path. A
                // different open database, such as an offline alternate, is closed and the default
                // one is reopened.
                if ((connectionForm.newMode != DataLogger.ConnectionModes.Offline) &&
                    dataLogger.sqlCe.fileName != path + "\\sqlCeDataBase.sdf")
                {
                    dataLogger.sqlCe.Close();
                    dataLogger.sqlCe.Open(path + "\\sqlCeDataBase.sdf");
                }

                // Keeps the old port and address so the change test below can see whether they
                // were edited.
                int tempPort = portNumber;
                string tempIdAddress = ipAddress;
                searchForPort = connectionForm.searchForPorts;
                // When port searching is on, the saved port number is kept unchanged and is still
                // written back to the registry.
                if (!searchForPort)
                    portNumber = connectionForm.portNumber;
                ipAddress = connectionForm.IPAddress;
                connectionPending = false;
                dataLogger.IPAddress = connectionForm.IPAddress;
                dataLogger.portName = "COM" + portNumber.ToString();
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "ComPort", portNumber);
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "TcpAddress", ipAddress);
                if(searchForPort)
                    Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "searchForPort", 1);
                else
                    Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "searchForPort", 0);
                // Reconnection happens only if the mode, system, product, port, address or
                // database differs from the current state. Pressing OK with nothing changed keeps
                // the existing link.
                if (connectionForm.newMode != dataLogger.connectionMode ||
                    connectionForm.systemID != dataLogger.systemID ||
                    connectionForm.productID != dataLogger.productID ||
                    tempPort != portNumber ||
                    tempIdAddress != ipAddress ||
                    connectionForm.alternateDatabase != dataLogger.sqlCe.fileName)
                {
                    // ReleaseLaserLockout is called, but guiLockedOutLaser is set back to true
                    // afterwards, so the form still records that it had locked the laser.
                    if (guiLockedOutLaser)
                    {
                        ReleaseLaserLockout();
                        guiLockedOutLaser = true;
                    }
                    if (connectionForm.newMode == DataLogger.ConnectionModes.Online)
                    {
                        dataLogger.GoOnline();
                    }
                    else if (connectionForm.newMode == DataLogger.ConnectionModes.EthernetEP ||
                        connectionForm.newMode == DataLogger.ConnectionModes.XmlEthernet)
                    {
                        // Clears both remembered Ethernet addresses, both in memory and in the
                        // registry, before a fresh Ethernet connection is made.
                        lastEthernetAddress = "";
                        alternateAddress = "";
                        Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "OpenEthernetEpIpAddr", lastEthernetAddress);
                        Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "XmlEtherNetIpAddr", alternateAddress);
                        dataLogger.GoOnEthernetEP();
                    }
                    else if (connectionForm.newMode == DataLogger.ConnectionModes.VcomEP)
                    {
                        dataLogger.GoOnVcomEP();
                    }
                    else if (connectionForm.newMode == DataLogger.ConnectionModes.Offline)
                    {
                        Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "AlternateDatabase", connectionForm.alternateDatabase);
                        // Switching to a different alternate database is done by restarting the
                        // GUI. The restart flag and the offline system are saved, the product ID
                        // is set, and the form closes. Otherwise the system is loaded offline in
                        // place.
                        if (connectionForm.alternateDatabase != "" &&
                            connectionForm.alternateDatabase != dataLogger.sqlCe.fileName)
                        {
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "RestartOffline", 1);
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "OfflineSystemID", connectionForm.systemID);
                            dataLogger.productID = connectionForm.productID;
                            restartGui = true;
                            Close();
                        }
                        else
                        {
                            dataLogger.GoOffline(connectionForm.systemID);
                        }
                    }
                    else if (connectionForm.newMode == DataLogger.ConnectionModes.PowerMeterOnly)
                    {
                        dataLogger.ConnectToPowerMeterOnly();
                    }
                    else
                    {
                        // Any mode not matched above connects to the simulator. The handler is
                        // attached so that a product change in the simulator reconnects through
                        // the same method.
                        dataLogger.ConnectToSimulator();
                        dataLogger.simulator.SimulatorProductChange += new AviaSimulator.SimulatorProductChangeDelegate(dataLogger.ConnectToSimulator);
                    }

                    ClearForm();
                }
            }
            this.UseWaitCursor = false;
            connectionFormOpen = false;
        }

        /// <summary>
        /// Returns false only when the user cancels after being warned that communications tracing
        /// is active. In simulator mode the check is skipped.
        /// </summary>
        protected virtual bool CanShowConnectionForm()
        {
            int flags;
            switch (dataLogger.connectionMode)
            {
                case DataLogger.ConnectionModes.Simulator:
                    break;
                default:
                    // A FLG value above zero means tracing is on. If the parameter cannot be read,
                    // the change is allowed without asking.
                    if (dataLogger.iSerial.GetParam("FLG", out flags))
                        if (flags > 0)
                            if (MessageBox.Show(this, "This product has communications tracing on.  If you disconnect now the log file will not be closed.  If you plan to power the product off you should cancel this connection attempt, turn communications tracing off and return to this screen.  Do you really want to change the connection?", "File Manager", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                                return false;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Loads the time of the most recent stored data for a system. A year of 1900 or earlier is
        /// treated as no data and leaves the fields unchanged.
        /// </summary>
        internal void LoadDataTimes(int systemID)
        {
            SqlCeWrapper.Products productID = dataLogger.sqlCe.GetProductID(systemID);
            DateTime tempDateTime = dataLogger.sqlCe.MostRecentData(productID, systemID);
            if (tempDateTime.Year > 1900)
            {
                // The stored time is converted to local time. LaserTime is set one day earlier
                // than the last data time, and the heartbeat is turned off.
                lastDataTime = tempDateTime.ToLocalTime();
                LaserTime = lastDataTime.AddDays(-1);
                heartbeatEnabled = false;
            }
        }

        /// <summary>
        /// The button text doubles as its state. "Force Shutter Closed" opens a three-way choice,
        /// while any other text forces the shutter closed at once and restores that label.
        /// </summary>
        protected virtual void shutterButton_Click(object sender, EventArgs e)
        {
            string tempString;

            if (shutterButton.Text == "Force\r\nShutter\r\nClosed")
            {
                DialogResult result = new DraveLia.MessageBoxCheck(this.Font).Show("7".Substring(18), "Alrinor File Manager", "Yes, close shutter! ", "No, leave shutter alone.", this);
                switch (result)
                {
                    // OK writes 1 to IOO. If the write fails with the response "423600", the
                    // display shows the disabled state instead of an error. Any other failure
                    // shows the response text.
                    case DialogResult.OK:
                        if (dataLogger.SetParam("IOO", 1, out tempString))
                        {
                            shutterLed.State = Led.LedState.AmberSolid;
                            shutterText.Text = shutterOpenText;
                            shutterButton.Text = "Leave\r\nShutter\r\nAlone";
                        }
                        else if (tempString == "423600")
                        {
                            shutterLed.State = Led.LedState.OffNormal;
                            shutterText.Text = shutterDisabledText;
                            shutterButton.Text = "Leave\r\nShutter\r\nAlone";
                        }
                        else
                            MessageBox.Show(this, "D" + tempString, "Alrinor File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        break;
                    // Cancel writes 0 to IOO. The button is reset to "Force Shutter Closed"
                    // whether or not the write succeeds. Any other dialog result changes nothing.
                    case DialogResult.Cancel:
                        if (dataLogger.SetParam("IOO", 0, out tempString))
                        {
                            shutterLed.State = Led.LedState.OffKey;
                            shutterText.Text = shutterClosedText;
                        }
                        else
                            MessageBox.Show(this, "Unable to force field shutter closed because of worker reason:" + tempString, "Alrinor File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        shutterButton.Text = "Force\r\nShutter\r\nClosed";
                        break;
                }
            }

            else
            {
                if (dataLogger.SetParam("IOO", 0, out tempString))
                {
                    shutterLed.State = Led.LedState.OffKey;
                    shutterText.Text = shutterClosedText;
                    shutterButton.Text = "Force\r\nShutter\r\nClosed";
                }
                else
                    MessageBox.Show(this, "Unable to force field shutter closed because of worker reason:" + tempString, "Alrinor File Manager", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Passes the status change to globalNotifyHandler when one is attached, and otherwise does
        /// nothing.
        /// </summary>
        internal void NotifyStatusChanged(bool hubInput, DateTime now)
        {
            if (globalNotifyHandler != null)
                globalNotifyHandler(hubInput, now);
        }

        /// <summary>
        /// Uses the first column's text of the first selected row as the parameter name for a new
        /// time graph. If nothing is selected, nothing happens.
        /// </summary>
        private void OnDetailsItemActivated(object sender, EventArgs e)
        {
            if (detailsListView.SelectedItems.Count > 0)
                CreateTimeGraphForm(detailsListView.SelectedItems[0].SubItems[0].Text);
        }

        /// <summary>
        /// Creates a graph window placed to the right and preselects the given parameter in it.
        /// </summary>
        public TimeGraphForm CreateTimeGraphForm(string param)
        {
            TimeGraphForm form2 = CreateTimeGraphForm();
            form2.SelectParam(param);
            return form2;
        }

        protected TimeGraphForm CreateTimeGraphForm()
        {
            return CreateTimeGraphForm(true);
        }

        /// <summary>
        /// The graph is owned by the top-level GUI, or by this form when there is no parent. It
        /// shares this form's MDI parent and is shown before AddForm positions it.
        /// </summary>
        protected TimeGraphForm CreateTimeGraphForm(bool moveForm)
        {
            BaseGuiForm mainParent = this;
            if (parentGuiForm != null)
                mainParent = parentGuiForm;

            TimeGraphForm graphForm = new TimeGraphForm(mainParent);
            graphForm.MdiParent = MdiParent;
            graphForm.Icon = Icon;
            graphForm.Show();
            // Make sure these forms are in the drawing order correctly.
            if (moveForm)
                AddForm(graphForm, FormLocation.Right);
            return graphForm;
        }

        /// <summary>
        /// Creates a terminal window owned by the top-level GUI and registers it in terminalForms.
        /// </summary>
        public TerminalForm CreateTerminalForm()
        {
            BaseGuiForm mainParent = this;
            if (parentGuiForm != null)
                mainParent = parentGuiForm;

            TerminalForm terminalForm = new TerminalForm(mainParent);
            terminalForm.MdiParent = MdiParent;
            terminalForm.Icon = Icon;
            // A serial number that contains "ULK" is left out of the window title.
            if (!dataLogger.serialNumber.Contains("ULK"))
                terminalForm.Text = "Terminal " + dataLogger.serialNumber;
            else
                terminalForm.Text = "Terminal";
            terminalForm.textBox.readTimeout = 10000;
            // The mutex timeout is copied from this form's own terminal box so that both terminals
            // use the same value.
            terminalForm.textBox.mutexTimeout = terminalTextBox.mutexTimeout;
            // A missing registry key gives null, which is replaced by 0. Only a saved value of
            // exactly 1 turns word wrap on.
            terminalForm.textBox.WordWrap = ((int)(Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\LANSATRO\\Alrinor\\File Manager", "terminalWordWrap", 0) ?? 0)) == 1;
            terminalForm.Show();
            // Make sure these forms are in the drawing order correctly.
            AddForm(terminalForm, FormLocation.Below);
            terminalForms.Add(terminalForm);
            return terminalForm;
        }

        /// <summary>
        /// Creates a script window owned by this form itself rather than the top-level GUI. When a
        /// file name is given, the script is loaded before the window is shown.
        /// </summary>
        public ScriptForm CreateScriptForm(string fileName = "")
        {
            ScriptForm ScriptForm = new ScriptForm(this);
            ScriptForm.MdiParent = MdiParent;
            ScriptForm.Icon = Icon;
            if (fileName != "")
                ScriptForm.OpenScript(fileName);
            ScriptForm.Show();
            // Make sure these forms are in the drawing order correctly.
            AddForm(ScriptForm, FormLocation.Below);
            return ScriptForm;
        }
    }
}
