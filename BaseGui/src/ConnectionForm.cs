/*
 * Shows a modal connection dialog where the user picks serial, Ethernet, USB, power-meter-only or
 * an offline database, and hands the choice back through public fields such as newMode,
 * portNumber, IPAddress, systemID, productID and alternateDatabase. The caller fills those fields,
 * Dialog_Load turns them into radio and combo states, and OkButton_Click validates the controls
 * and writes the fields back. Load also starts SearchForDevices on a worker thread, which probes
 * for devices about every ten seconds and reports through UpdateUsbCount, marshalled to the UI
 * thread. Closing clears continueSearch to stop that loop. If the log-file list thread is still
 * running, closing is cancelled and EventThreadFinished later repeats it through
 * EnableDialogResult.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.Drawing;
using CommsLibrary;
using DraveLia;
using Microsoft.Win32;
using System.IO;
using System.Threading;
using System.Net;

namespace BaseGui
{
	/// <summary>
	/// Summary description for ConnectionForm.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ConnectionForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owning form; supplies the data logger, its database, the application path and the telnet
		/// host that OK may stop.
		/// </summary>
		private BaseGuiForm mainForm;
		/// <summary>
		/// The main form's database: source of recent IP addresses and product IDs. This form never
		/// closes it.
		/// </summary>
		private SqlCeWrapper sqlCe;
		/// <summary>
		/// Database opened through the File button. It is null until a .sdf opens successfully and
		/// is closed in Dialog_Closing.
		/// </summary>
		private SqlCeWrapper fileSqlCe;
		/// <summary>
		/// Set when a close had to wait for the log-file thread; EventThreadFinished then finishes
		/// the close.
		/// </summary>
		private bool closePending;
		/// <summary>
		/// Set when File was clicked while the log-file thread ran; EventThreadFinished reopens the
		/// file dialog once the thread stops.
		/// </summary>
		private bool reopenFileDialog;
		/// <summary>
		/// -1 means no particular system. It stays unchanged when a row containing Strings.all is
		/// chosen.
		/// </summary>
		public int systemID = -1;
		/// <summary>
		/// Stays -1 until the cloud form returns OK. Once set, the offline branch of OK uses it
		/// before any list selection.
		/// </summary>
		private int cloudSystemID = -1;
		private bool searchThreadRunning;
		public SqlCeWrapper.Products productID;
		/// <summary>
		/// Compared with AccessLevel.HiddenAdvanced in Dialog_Load to decide whether the simulator
		/// radio stays enabled.
		/// </summary>
		public AccessLevel access = AccessLevel.Customer;
		/// <summary>
		/// Both input and output: Load shows it in the check box, and OK writes the check box state
		/// back.
		/// </summary>
		public bool searchForPorts = true;
		/// <summary>
		/// When false, serial mode forces a manual port choice, with auto search disabled and
		/// unchecked.
		/// </summary>
		public bool enableSearchForPorts = true;
		/// <summary>
		/// Shared probe port for the search thread, which renames it for each matching COM port.
		/// Closing clears attemptConnection to cut a probe short.
		/// </summary>
		private LaserSerialPort serialPort = new LaserSerialPort("COM1");
		/// <summary>
		/// COM number without prefix. Load selects the matching combo entry; OK stores the parsed
		/// number, which can be -1 when auto search is on.
		/// </summary>
		public int portNumber = 1;
		/// <summary>
		/// Input selects the initial radio button; output is the mode the caller should connect
		/// with.
		/// </summary>
		public DataLogger.ConnectionModes newMode;
		public string IPAddress;
		/// <summary>
		/// Starts as the main database file name and is replaced by an opened .sdf or an import
		/// target.
		/// </summary>
		public string alternateDatabase = "";
		public bool importedIntoNewDatabase = false;
		/// <summary>
		/// Cleared only in Dialog_Closing. The search thread checks it between probes and sleeps,
		/// and UpdateUsbCount drops reports once it is false.
		/// </summary>
		private bool continueSearch = true;
		/// <summary>
		/// Copied into DialogResult by Dialog_Closing, so the dialog reports Cancel unless a branch
		/// of OK succeeded.
		/// </summary>
		private DialogResult dialogResult = DialogResult.Cancel;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton serialRadio;
		private System.Windows.Forms.RadioButton simulatorRadio;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.GroupBox serialGroup;
		private System.Windows.Forms.CheckBox autoSearchCheck;
		private System.Windows.Forms.RadioButton ethernetRadio;
		private System.Windows.Forms.GroupBox ethernetGroup;
		private System.Windows.Forms.Label ipAddressLabel;
		private System.Windows.Forms.RadioButton usbRadio;
		private System.Windows.Forms.ComboBox serialPortCombo;
		private System.Windows.Forms.RadioButton powerMeterRadio;
		private System.Windows.Forms.Button discoverButton;
		private System.Windows.Forms.Button fileButton;
		private System.Windows.Forms.TextBox offlineBox;
		private System.Windows.Forms.Label offlineLabel;
		private LogFileListView systemList;
		private System.Windows.Forms.ComboBox ipAddressCombo;
		private System.Windows.Forms.RadioButton offlineRadio;
		private System.Windows.Forms.GroupBox databaseGroup;
		private System.Windows.Forms.Button cloudButton;

        public ConnectionForm(BaseGuiForm baseGuiForm)
        {
            mainForm = baseGuiForm;
            this.Font = baseGuiForm.Font;
            sqlCe = baseGuiForm.dataLogger.sqlCe;
            // Recorded before any file is chosen, so an offline pick from the main database still
            // reports a file name.
            alternateDatabase = sqlCe.fileName;
            InitializeComponent();
            // Must follow InitializeComponent, because systemList is created there.
            systemList.dataLogger = baseGuiForm.dataLogger;
            // Hook up the event raised when the log file thread finishes
            LogFileListView.ThreadFinishedDelegate tfevent = new LogFileListView.ThreadFinishedDelegate(EventThreadFinished);
            systemList.threadFinishedEvent += tfevent;
        }

		private void Dialog_Load(object sender, System.EventArgs e)
		{
			// Find all of the serial ports that are available.
			foreach (ComPortInfo port in ComPortInfo.GetComPortsInfo())
			{
				// Builds "COMn: description" entries. OkButton_Click parses the number back out of
				// this exact shape.
				string description = port.Name + ':';
				if (port.Description != "")
				{
					description += " " + port.Description;
				}
				serialPortCombo.Items.Add(description);
			}

			// With no serial ports the serial option cannot be chosen, and an Online mode below
			// selects no radio at all.
			if (serialPortCombo.Items.Count == 0)
			{
				serialRadio.Enabled = false;
			}

			// Select the current serial port.
			foreach (string port in serialPortCombo.Items)
			{
				// The trailing colon keeps portNumber 1 from matching "COM12:"; only "COM1:"
				// starts with "COM1:".
				if (port.StartsWith("COM" + portNumber.ToString() + ':'))
				{
					serialPortCombo.Text = port;
				}
			}

			// Load all of the IP addresses from last connection.
			foreach (string ip in sqlCe.RecentIpAddresses(true))
			{
				ipAddressCombo.Items.Add(ip);
			}
			ipAddressCombo.Text = IPAddress;
			// Radio_Click re-enables this combo only while Ethernet is selected.
			ipAddressCombo.Enabled = false;

			// Uncheck all of the connection radio buttons.
			serialRadio.Checked = false;
			simulatorRadio.Checked = false;
			offlineRadio.Checked = false;

			// Check the serial check box depending on the current mode.
			// Leave the port chosen alone if can no longer find it.
			autoSearchCheck.Enabled = false;
			autoSearchCheck.Checked = searchForPorts;
			serialPortCombo.Enabled = false;
			usbRadio.Checked = false;
			// Online maps to the serial radio only when at least one port exists. Otherwise no
			// connection radio ends up checked.
			if (newMode == DataLogger.ConnectionModes.Online && serialPortCombo.Items.Count > 0)
			{
				serialRadio.Checked = true;
				// With auto search allowed, the port combo is editable only when auto search is
				// off.
				if (enableSearchForPorts)
				{
					autoSearchCheck.Enabled = true;
					autoSearchCheck.Checked = searchForPorts;
					serialPortCombo.Enabled = !searchForPorts;
				}
				else
				{
					autoSearchCheck.Enabled = false;
					autoSearchCheck.Checked = false;
					serialPortCombo.Enabled = true;
				}
			}
			else if (newMode == DataLogger.ConnectionModes.Simulator)
			{
				simulatorRadio.Checked = true;
			}
			else if (newMode == DataLogger.ConnectionModes.XmlEthernet
					 || newMode == DataLogger.ConnectionModes.EthernetEP)
			{
				ethernetRadio.Checked = true;
				ipAddressCombo.Enabled = true;
			}
			else if (newMode == DataLogger.ConnectionModes.XmlUsb
					 || newMode == DataLogger.ConnectionModes.UsbEP
					 || newMode == DataLogger.ConnectionModes.VcomEP)
			{
				usbRadio.Checked = true;
			}
			else if (newMode == DataLogger.ConnectionModes.PowerMeterOnly)
			{
				powerMeterRadio.Checked = true;
			}
			else if (newMode == DataLogger.ConnectionModes.Offline)
			{
				offlineRadio.Checked = true;
			}
			// Don't allow access to simulator mode for Chameleon Ultra because it does
			// not exist going to production.
			if (productID == SqlCeWrapper.Products.ChameleonUltra
				&& access < AccessLevel.HiddenAdvanced)
			{
				simulatorRadio.Enabled = false;
			}
			// The main database under the application path is shown by a fixed label. A path under
			// the discover folder is reduced to its last backslash-separated segment, and any
			// other path is shown in full.
			if (sqlCe.fileName == mainForm.path + "Solrovio.sdf")
			{
				offlineBox.Text = "Live Database";
			}
			else if (sqlCe.fileName.Contains(@"Solrovio\discover"))
			{
				string[] split = sqlCe.fileName.Split(new char[]{'\\'});
				offlineBox.Text = split[split.GetUpperBound(0)];
			}
			else
			{
				offlineBox.Text = sqlCe.fileName;
			}

			// A simulator selection becomes serial, because the simulator radio is disabled and
			// hidden just below.
			if (simulatorRadio.Checked)
			{
				serialRadio.Checked = true;
			}
			simulatorRadio.Enabled = false;

			// Hide the simulator radio button (i.e. we only want hardware and log file).
			int delta = simulatorRadio.Top - usbRadio.Top;
			simulatorRadio.Visible = false;
			usbRadio.Top += delta;
			databaseGroup.Height += delta;
			MinimumSize = new Size(MinimumSize.Width, MinimumSize.Height
								   - delta);
			Height -= delta;

			// Without the intranet the cloud button is hidden. The file button takes its place and
			// the path box widens by the gap, 232 - 174 = 58 at designer scale.
			if (!DataLogger.connectedToIntranet)
			{
				cloudButton.Visible = false;
				offlineBox.Width += cloudButton.Left - fileButton.Left;
				fileButton.Left = cloudButton.Left;
			}

			// The flag is raised before Start so it is already true when the thread begins. The
			// thread is not a background thread, so it ends only after continueSearch is cleared
			// and the current probe or half-second sleep finishes.
			Thread thread = new Thread(new ThreadStart(SearchForDevices));
			searchThreadRunning = true;
			thread.Start();
		}

		public void DisableOfflineMode()
		{
			// At designer scale this is (146 + 127) - (91 + 48) = 134, the height below the
			// Ethernet group taken up by the database group.
			int delta = databaseGroup.Bottom - ethernetGroup.Bottom;
			offlineRadio.Visible = false;
			databaseGroup.Visible = false;
			MinimumSize = new Size(MinimumSize.Width, Height - delta);
			Height -= delta;
			// Pinning the maximum height to the reduced height stops the user from stretching the
			// form back over the hidden area.
			MaximumSize = new Size(1024, Height);
		}

        private void Dialog_Closing(object sender, FormClosingEventArgs e)
        {
            // Stops the search loop and any connection attempt in progress before deciding whether
            // the close may go ahead.
            continueSearch = false;
            serialPort.attemptConnection = false;
            // The log-file thread must stop before the dialog goes away. The close is cancelled
            // and the wait cursor shown, and EventThreadFinished calls Close again through
            // EnableDialogResult when closePending is set.
            if (systemList.threadRunning)
            {
                systemList.Stop();
                closePending = true;
                UseWaitCursor = true;
                e.Cancel = true;
                return;
            }
            else
            {
                if (fileSqlCe != null)
                {
                    fileSqlCe.Close();
                }
                // The stored result replaces whatever the button or close box set. Cancel
                // therefore reports Cancel unless OK had already succeeded.
                DialogResult = dialogResult;
            }
            UseWaitCursor = false;
        }

        private delegate void CloseDelegate2();

        /// <summary>
        /// Closes the form from any thread: a non-UI caller is re-invoked on the UI thread, and a
        /// disposed form is left alone.
        /// </summary>
        private void EnableDialogResult()
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                CloseDelegate2 updateResult = new CloseDelegate2(EnableDialogResult);
                this.Invoke(updateResult);
                return;
            }
            Close();
        }

        /// <summary>
        /// Called when the log file thread finishes; completes a pending close
        /// or reopens the file dialog that was waiting for the thread to stop.
        /// </summary>
        private void EventThreadFinished()
        {
            if (IsDisposed)
            {
                return;
            }
            // The event comes from the log-file thread, so the handler re-runs itself on the UI
            // thread before touching controls.
            if (InvokeRequired)
            {
                LogFileListView.ThreadFinishedDelegate threadFinishedEvent = new LogFileListView.ThreadFinishedDelegate(EventThreadFinished);
                this.Invoke(threadFinishedEvent);
                return;
            }
            if (closePending)
            {
                EnableDialogResult();
            }
            if (reopenFileDialog)
            {
                // The flag is cleared and the button re-enabled first, so the repeated click opens
                // the dialog instead of waiting again.
                reopenFileDialog = false;
                fileButton.Enabled = true;
                FileButton_Click(null, null);
            }
        }

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// Saved here so the caller can keep the auto-search choice even when the serial branch
			// is not taken.
			searchForPorts = autoSearchCheck.Checked;
			// The port number is read from the "COMn: description" text: characters from index 3
			// up to the first space. For "COM12: USB Serial" the space is at 6, giving
			// Substring(3, 3) = "12:", less the colon; a space at index 3 or earlier leaves port at -1.
			int space = serialPortCombo.Text.IndexOf(' ');
			// An empty combo gives IndexOf -1, so port stays -1 and manual serial mode shows the
			// no-port message.
			int port = -1;
			if (space > 3)
			{
				// Names not of that form (e.g. /dev/ttyUSB0 on Linux) leave port at -1.
				if (!int.TryParse(serialPortCombo.Text.Substring(3, space - 3).TrimEnd(':'), out port))
					port = -1;
			}

			if (serialRadio.Checked)
			{
				// Serial needs either auto search or a parsed port above zero.
				if (searchForPorts || port > 0)
				{
                    // A manually changed port is first opened and closed at 19200 baud. On failure
                    // a message is shown, dialogResult stays Cancel and the dialog stays open.
                    if (!searchForPorts && port != portNumber)
                    {
                        // Manual, but changed ports.
                        SerialPort testPort = new SerialPort("COM" + port.ToString(), 19200);
                        try
                        {
                            testPort.Open();
                            testPort.Close();
                            newMode = DataLogger.ConnectionModes.Online;
                            dialogResult = DialogResult.OK;
                            portNumber = port;
                        }
                        catch (Exception)
                        {
                            MessageBox.Show(this, Strings.failedTestCommPort, Strings.commPortError, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        newMode = DataLogger.ConnectionModes.Online;
                        dialogResult = DialogResult.OK;
                        // With auto search on, the parsed port (possibly -1) is still stored.
                        portNumber = port;
                    }
				}
				else
				{
					MessageBox.Show(this, Strings.noSerialPattern,
									Strings.commPortError,
									MessageBoxButtons.OK,
									MessageBoxIcon.Information);
				}
			}
			else if (simulatorRadio.Checked)
			{
				newMode = DataLogger.ConnectionModes.Simulator;
				dialogResult = DialogResult.OK;
			}
			else if (ethernetRadio.Checked)
			{
				IPAddress = ipAddressCombo.Text.Trim();
				int intranet = IPAddress.IndexOf("--"); // The Discover tool creates a new list of IP addresses and tacks the hostname on the end after two dashes
				// "address--hostname" becomes "address". The test is > 0, so text starting with
				// the dashes is kept whole.
				if (intranet > 0)
				{
					IPAddress = IPAddress.Substring(0, intranet);
				}
                bool okToConnect = true;
                // Connecting to this machine while its telnet host listens on port 23 needs the
                // user's consent. OK stops the host, and Cancel keeps the dialog open with no
                // result.
                if (mainForm.IsLocalAddress(IPAddress))
                {
                    if (mainForm.TelnetHost != null && mainForm.TelnetHost.listenThreadRunning && mainForm.TelnetHost.port == 23)
                    {
                        if (MessageBox.Show(this, Strings.clientServer, Strings.warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK)
                        {
                            mainForm.TelnetHost.Stop();
                        }
                        else
                        {
                            okToConnect = false;
                        }
                    }
                }
				if (okToConnect)
				{
					newMode = DataLogger.ConnectionModes.EthernetEP;
					dialogResult = DialogResult.OK;
				}
			}
			else if (usbRadio.Checked)
			{
				// Every USB selection is returned as VcomEP.
				newMode = DataLogger.ConnectionModes.VcomEP;
				dialogResult = DialogResult.OK;
			}
			else if (powerMeterRadio.Checked)
			{
				newMode = DataLogger.ConnectionModes.PowerMeterOnly;
				dialogResult = DialogResult.OK;
			}
			else // Must be the offline database one
			{
				// A cloud pick wins over any list selection and reports the cloud form's system
				// ID.
				if (cloudSystemID != -1)
				{
					systemID = cloudSystemID;
					newMode = DataLogger.ConnectionModes.Offline;
					dialogResult = DialogResult.OK;
				}
				else if (importedIntoNewDatabase)
				{
					newMode = DataLogger.ConnectionModes.Offline;
					dialogResult = DialogResult.OK;
					EnableDialogResult();
				}
				else
				{
					if (systemList.Items.Count == 1)
					{
						// Auto select the only one in the list rather than require double click to access.
						systemList.Items[0].Selected = true;
					}
					if (systemList.SelectedItems.Count > 0)
					{
						// The list thread is stopped before the form closes, so Dialog_Closing can
						// normally finish without deferring.
						systemList.Stop();
						newMode = DataLogger.ConnectionModes.Offline;
						if (fileSqlCe != null)
						{
							alternateDatabase = fileSqlCe.fileName;
						}
						// A row containing Strings.all means every system: systemID keeps its
						// current value and productID is not looked up.
						if (!systemList.SelectedItems[0].Text.Contains(Strings.all))
						{
							systemID = int.Parse(systemList.SelectedItems[0].Text);
							if (fileSqlCe != null)
							{
								// The product ID comes from whichever database the list is
								// showing.
								productID = fileSqlCe.GetProductID(systemID);
							}
							else
							{
								productID = sqlCe.GetProductID(systemID);
							}
						}
						dialogResult = DialogResult.OK;
					}
					else
					{
						MessageBox.Show(this, Strings.systemNotSelected, Strings.fileError,
										MessageBoxButtons.OK,
										MessageBoxIcon.Information);
					}
				}
			}

			// Only a branch that succeeded closes the dialog; every failure leaves it open for
			// another try.
			if (dialogResult == DialogResult.OK)
			{
				EnableDialogResult();
			}
		}

		/// <summary>
		/// The one place that enables controls from the radios. Every CheckedChanged handler routes
		/// here, so a new control's enable rule belongs here.
		/// </summary>
		private void Radio_Click(object sender, System.EventArgs e)
		{
			autoSearchCheck.Enabled = serialRadio.Checked && enableSearchForPorts;
			// The port combo is enabled only for serial with auto search off, matching
			// Dialog_Load.
			serialPortCombo.Enabled = serialRadio.Checked && !autoSearchCheck.Checked;
			ipAddressCombo.Enabled = ethernetRadio.Checked;
			discoverButton.Enabled = ethernetRadio.Checked;
			fileButton.Enabled = offlineRadio.Checked;
			cloudButton.Enabled = offlineRadio.Checked;
			systemList.Enabled = offlineRadio.Checked;
		}

		private void CheckBox_Click(object sender, System.EventArgs e)
		{
			Radio_Click(sender, e);
		}

		private void OfflineRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			Radio_Click(sender, e);

			// The list is filled only the first time offline is selected. The row ending in
			// Strings.all is then preselected so OK works without a click.
			if (systemList.Items.Count == 0)
			{
				systemList.Update();
				for (int i = 0; i < systemList.Items.Count; i++)
				{
					if (systemList.Items[i].Text.EndsWith(Strings.all))
					{
						systemList.Items[i].Selected = true;
					}
				}
			}
		}

		private void AutoSearchCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			Radio_Click(sender, e);
		}

		private void EthernetRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			Radio_Click(sender, e);
		}

		private void UsbRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			Radio_Click(sender, e);
		}

		private void DiscoverButton_Click(object sender, System.EventArgs e)
		{
			EthernetDiscoveryForm discoverForm = new EthernetDiscoveryForm(this.Font);
			discoverForm.Icon = this.Icon;
			discoverForm.StartPosition = FormStartPosition.Manual;
			discoverForm.Location = new Point(Left + 20, Top + 20);
			discoverForm.checkCloud = DataLogger.connectedToIntranet;
			// Seed the search with the addresses of previous connections.
			foreach (string recent in sqlCe.RecentIpAddresses(false))
			{
				int separator = recent.IndexOf("--");
				string address;
				if (separator > 0)
				{
					address = recent.Substring(0, separator);
				}
				else
				{
					address = recent;
				}
				System.Net.IPAddress ip;
				if (System.Net.IPAddress.TryParse(address, out ip))
				{
					discoverForm.searchList.Add(ip);
				}
			}
			if (discoverForm.ShowDialog() == DialogResult.OK)
			{
				ipAddressCombo.Text = discoverForm.selectedSystem;
				ethernetRadio.Checked = true;
				// OK runs the Ethernet branch, and EnableDialogResult then closes the form either
				// way. Dialog_Closing reports whatever dialogResult that branch left, so a
				// declined telnet prompt closes as Cancel.
				OkButton_Click(sender, e);
				EnableDialogResult();
			}
			// Every discovered address is saved to the main database, whether or not a system was
			// picked.
			foreach (KeyValuePair<string, EthernetDiscoveryForm.IpItem> item in discoverForm.results)
			{
				sqlCe.DiscoveredIpAddress(item.Value.address, item.Value.hostname);
			}
		}

		/// <summary>
		/// For the offline files, this allows the user to find any .sdf file on the local drive.
		/// </summary>
		private void FileButton_Click(object sender, System.EventArgs e)
		{
			if (systemList.threadRunning)
			{
				// Wait for the log file thread to stop, then open the dialog again.
				reopenFileDialog = true;
				fileButton.Enabled = false;
				systemList.Stop();
				return;
			}
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = Strings.supported_file_imports;
			dlg.FilterIndex = 1;
			dlg.RestoreDirectory = true;
			// Restore the previous open directory.
			string lastDirectory = (string)Registry.GetValue(BaseGuiForm.GetRegKey(false), Strings.lastDatabaseFolder, "");
			if (lastDirectory != "")
			{
				dlg.InitialDirectory = lastDirectory;
			}
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				Registry.SetValue(BaseGuiForm.GetRegKey(false), Strings.lastDatabaseFolder, System.IO.Path.GetDirectoryName(dlg.FileName));
				// A .sdf file is opened directly as a database. Any other supported file goes
				// through the import form.
				if (dlg.FileName.ToLower().EndsWith(".sdf"))
				{
					fileSqlCe = new SqlCeWrapper();
					if (fileSqlCe.Open(dlg.FileName, this, false))
					{
						alternateDatabase = fileSqlCe.fileName;

						// The list is switched to the opened file, so later product lookups in OK
						// use fileSqlCe.
						systemList.sqlCe = fileSqlCe;
						systemList.Update();

						if (fileSqlCe.fileName.Contains(@"Solrovio\discover"))
						{
							string[] split = fileSqlCe.fileName.Split(new char[]{'\\'});
							offlineBox.Text = split[split.GetUpperBound(0)];
						}
						else
						{
							offlineBox.Text = fileSqlCe.fileName;
						}
					}
					else
					{
						MessageBox.Show(this, Strings.openDatabaseError, Strings.fileError, MessageBoxButtons.OK, MessageBoxIcon.Error);
						// Reset to null so Dialog_Closing and OK do not use a database that failed
						// to open.
						fileSqlCe = null;
					}
				}
				else
				{
					DataImportForm import = new DataImportForm(dlg.FileName, mainForm);
					import.StartPosition = FormStartPosition.CenterParent;
					import.Icon = this.Icon;
					// The list thread is stopped while importing and the list reloaded afterwards,
					// so it reflects the imported data.
					systemList.Stop();
					import.ShowDialog(this);
					systemList.Update();
					if (import.importCompleted)
					{
						// A non-empty databaseFile means data went into a new database. OK then
						// returns through the importedIntoNewDatabase branch with the import's
						// system ID.
						if (import.databaseFile.Length > 0) // convert file was used, handled via access to alternative database and systemID selection
						{
							alternateDatabase = import.databaseFile;
							systemID = import.systemID;
							importedIntoNewDatabase = true;
							OkButton_Click(null, null);
						}
						else // import file was used, and results are already in selected database
						{
							string systemIDStr = import.systemID.ToString();
							// The first row whose text starts with the imported ID is selected and
							// submitted. If none matches, the dialog simply stays open.
							for (int index = 0; index < systemList.Items.Count; index++)
							{
								if (systemList.Items[index].Text.StartsWith(systemIDStr))
								{
									systemList.SelectItem(index);
									OkButton_Click(null, null);
									break;
								}
							}
						}
					}
				}
			}
		}

		private void ListView_DoubleClick(object sender, System.EventArgs e)
		{
			// Automatically do OK for the user when they double click.
			systemID = -1;
			// systemID is reset first, so a Strings.all row returns -1 while a numbered row
			// overwrites it.
			OkButton_Click(null, null);
		}

		private void cloud_Click(object sender, System.EventArgs e)
		{
			// The cloud form works against the main database, not a file opened through File.
			CloudConnectionForm cloudForm = new CloudConnectionForm(sqlCe);
			cloudForm.Icon = this.Icon;
			cloudForm.StartPosition = FormStartPosition.Manual;
			cloudForm.Font = this.Font;
			cloudForm.Location = new Point(Left + 20, Top + 20);
			if (cloudForm.ShowDialog(this) == DialogResult.OK)
			{
				systemList.Stop();
				cloudSystemID = cloudForm.SystemID;
				// The cloud button is enabled only with the offline radio checked, so this OK goes
				// through the offline branch that uses cloudSystemID.
				OkButton_Click(null, null);
			}
		}

		private void SearchForDevices()
		{
			// Each cycle probes COM ports whose description matches one of two device types, then
			// the VCOM port, then the IP port at the RNDIS address with XmlPort as fallback. total
			// counts devices found and count counts those that answered. dna keeps the last serial
			// number read.
			VcomPort vcomPort = new VcomPort();
			IpPort ethernetPort = new IpPort();
			ethernetPort.IPAddress = SolrovioUsb.DataLoggerRNDIS;
			XmlPort xmlEthernet = new XmlPort();
			xmlEthernet.IPAddress = SolrovioUsb.DataLoggerRNDIS;
			// Two attempts per port keep a cycle short when a device does not answer.
			serialPort.maxConnectionAttempts = 2;
			bool first = true;
			while (continueSearch)
			{
				int count = 0, total = 0;
				string dna = "";
				foreach (ComPortInfo comPort in ComPortInfo.GetComPortsInfo())
				{
					if (continueSearch)
					{
						// This device type is queried with XmlRev2 checksums, then put back to
						// Legacy before closing, because the same port object is reused for the
						// next COM port.
						if (comPort.Description.Contains("USB2.0-Serial"))
						{
							total++;
							serialPort.PortName = comPort.Name;
							serialPort.Open();
							if (serialPort.connected == true)
							{
								serialPort.UseChecksums = CheckSum.XmlRev2;
								serialPort.GetParam("serial", out dna);
								count++;
								serialPort.UseChecksums = CheckSum.Legacy;
								serialPort.Close();
							}
							// On the first pass every device is reported at once for early
							// feedback. Later passes report only once per cycle.
							if (first)
							{
								UpdateUsbCount(total, count, dna);
							}
						}
						else if (comPort.Description.Contains("Discover Console"))
						{
							total++;
							serialPort.PortName = comPort.Name;
							serialPort.Open();
							if (serialPort.connected == true)
							{
								serialPort.GetParam("SerialNumber", out dna);
								count++;
								serialPort.Close();
							}
							if (first)
							{
								UpdateUsbCount(total, count, dna);
							}
						}
					}
				}
				if (continueSearch)
				{
					vcomPort.Open();
					if (vcomPort.connected == true)
					{
						vcomPort.UseChecksums = CheckSum.XmlRev2;
						vcomPort.GetParam("serial", out dna);
						total++;
						count++;
						vcomPort.UseChecksums = CheckSum.Legacy;
						vcomPort.Close();
						if (first)
						{
							UpdateUsbCount(total, count, dna);
						}
					}
				}
				if (continueSearch)
				{
					ethernetPort.Open();
					if (ethernetPort.connected == true)
					{
						ethernetPort.UseChecksums = CheckSum.XmlRev2;
						ethernetPort.GetParam("serial", out dna);
						total++;
						count++;
						ethernetPort.UseChecksums = CheckSum.Legacy;
						ethernetPort.Close();
					}
					else
					{
						// XmlPort is tried only when the IP port does not connect. It increments
						// count, but not total.
						xmlEthernet.Open();
						if (xmlEthernet.connected == true)
						{
							xmlEthernet.GetParam("serial", out dna);
							count++;
							xmlEthernet.Close();
						}
					}
				}
				UpdateUsbCount(total, count, dna);
				first = false;
				// Search every 10s, but check cancel every half second.
				for (int i = 0; continueSearch && i < 20; i++)
				{
					Thread.Sleep(500);
				}
			}
			searchThreadRunning = false;
		}

		private delegate void StatusDelegate2(int total, int count, string dna);

		/// <summary>
		/// Runs on the UI thread, re-invoking itself synchronously from the search thread. Calls
		/// are dropped once the form is disposed or closing has started.
		/// </summary>
		private void UpdateUsbCount(int total, int count, string dna)
		{
			if (IsDisposed)
			{
				return;
			}
			if (continueSearch)
			{
				if (InvokeRequired)
				{
					StatusDelegate2 ssu = new StatusDelegate2(UpdateUsbCount);
					Invoke(ssu, new object[]{total, count, dna});
				}
				else
				{
					string status;
					// Examples: total 0 is still searching. total 1 with count 1 shows the serial
					// number if one was read. total 3 with count 3 gives the plural found text.
					// total 3 with count 1 uses usbDevicesEndFailVar1, and total 3 with count 2
					// includes the count 2.
					if (total == 0)
					{
						status = Strings.usbSearchPending;
					}
					else if (total == count)
					{
						if (total == 1)
						{
							if (dna != "")
							{
								status = Strings.usbDevice1 + dna + Strings.usbFoundEnd;
							}
							else
							{
								status = Strings.usbFoundEnd;
							}
						}
						else
						{
							status = Strings.usb + total.ToString() + Strings.usbDevicesFoundEnd;
						}
					}
					else if (total == 1)
					{
						status = Strings.usbDevice1EndFailVar;
					}
					else if (count == 1)
					{
						status = Strings.usb + total.ToString() + Strings.usbDevicesEndFailVar1;
					}
					else
					{
						status = Strings.usb + total.ToString() + Strings.usbDevicesEndFailVar2 + count.ToString() + Strings.usbCommsFailPart2;
					}
					// The status is shown as the USB radio's label.
					usbRadio.Text = Strings.usbConnection + status; // For the dialog
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Only designer components are disposed here; fileSqlCe is closed in Dialog_Closing.
			if (disposing)
			{
                if (components != null) 
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionForm));
			this.databaseGroup = new System.Windows.Forms.GroupBox();
			this.systemList = new LogFileListView();
			this.offlineBox = new System.Windows.Forms.TextBox();
			this.cloudButton = new System.Windows.Forms.Button();
			this.fileButton = new System.Windows.Forms.Button();
			this.offlineLabel = new System.Windows.Forms.Label();
			this.offlineRadio = new System.Windows.Forms.RadioButton();
			this.serialRadio = new System.Windows.Forms.RadioButton();
			this.simulatorRadio = new System.Windows.Forms.RadioButton();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.serialGroup = new System.Windows.Forms.GroupBox();
			this.serialPortCombo = new System.Windows.Forms.ComboBox();
			this.autoSearchCheck = new System.Windows.Forms.CheckBox();
			this.ethernetRadio = new System.Windows.Forms.RadioButton();
			this.ethernetGroup = new System.Windows.Forms.GroupBox();
			this.ipAddressCombo = new System.Windows.Forms.ComboBox();
			this.discoverButton = new System.Windows.Forms.Button();
			this.ipAddressLabel = new System.Windows.Forms.Label();
			this.usbRadio = new System.Windows.Forms.RadioButton();
			this.powerMeterRadio = new System.Windows.Forms.RadioButton();
			this.databaseGroup.SuspendLayout();
			this.serialGroup.SuspendLayout();
			this.ethernetGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// databaseGroup
			// 
			this.databaseGroup.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.databaseGroup.Controls.Add(this.systemList);
			this.databaseGroup.Controls.Add(this.offlineBox);
			this.databaseGroup.Controls.Add(this.cloudButton);
			this.databaseGroup.Controls.Add(this.fileButton);
			this.databaseGroup.Controls.Add(this.offlineLabel);
			this.databaseGroup.Location = new System.Drawing.Point(12, 146);
			this.databaseGroup.Name = "databaseGroup";
			this.databaseGroup.Size = new System.Drawing.Size(290, 127);
			this.databaseGroup.TabIndex = 0;
			this.databaseGroup.TabStop = false;
			this.databaseGroup.Text = "Select Database";
			// 
			// systemList
			// 
			this.systemList.AllowColumnReorder = true;
			this.systemList.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.systemList.DoubleClickActivation = false;
			this.systemList.FullRowSelect = true;
			this.systemList.GridLines = true;
			this.systemList.HideSelection = false;
			this.systemList.Location = new System.Drawing.Point(9, 19);
			this.systemList.MultiSelect = false;
			this.systemList.Name = "systemList";
			this.systemList.Size = new System.Drawing.Size(275, 75);
			this.systemList.TabIndex = 5;
			this.systemList.UseCompatibleStateImageBehavior = false;
			this.systemList.View = System.Windows.Forms.View.Details;
			this.systemList.DoubleClick += new System.EventHandler(this.ListView_DoubleClick);
			// 
			// offlineBox
			// 
			this.offlineBox.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.offlineBox.BackColor = System.Drawing.SystemColors.Window;
			this.offlineBox.Location = new System.Drawing.Point(59, 100);
			this.offlineBox.Name = "offlineBox";
			this.offlineBox.ReadOnly = true;
			this.offlineBox.Size = new System.Drawing.Size(109, 20);
			this.offlineBox.TabIndex = 4;
			// 
			// cloudButton
			// 
			this.cloudButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cloudButton.Location = new System.Drawing.Point(232, 98);
			this.cloudButton.Name = "cloudButton";
			this.cloudButton.Size = new System.Drawing.Size(52, 23);
			this.cloudButton.TabIndex = 3;
			this.cloudButton.Text = "Cloud...";
			this.cloudButton.UseVisualStyleBackColor = true;
			this.cloudButton.Click += new System.EventHandler(this.cloud_Click);
			// 
			// fileButton
			// 
			this.fileButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.fileButton.Location = new System.Drawing.Point(174, 98);
			this.fileButton.Name = "fileButton";
			this.fileButton.Size = new System.Drawing.Size(52, 23);
			this.fileButton.TabIndex = 3;
			this.fileButton.Text = "File...";
			this.fileButton.UseVisualStyleBackColor = true;
			this.fileButton.Click += new System.EventHandler(this.FileButton_Click);
			// 
			// offlineLabel
			// 
			this.offlineLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.offlineLabel.AutoSize = true;
			this.offlineLabel.Location = new System.Drawing.Point(9, 103);
			this.offlineLabel.Name = "offlineLabel";
			this.offlineLabel.Size = new System.Drawing.Size(41, 13);
			this.offlineLabel.TabIndex = 1;
			this.offlineLabel.Text = "Building";
			// 
			// radioButton1
			// 
			this.offlineRadio.AutoSize = true;
			this.offlineRadio.Location = new System.Drawing.Point(21, 146);
			this.offlineRadio.Name = "radioButton1";
			this.offlineRadio.Size = new System.Drawing.Size(85, 17);
			this.offlineRadio.TabIndex = 3;
			this.offlineRadio.TabStop = true;
			this.offlineRadio.Text = "radioButton1";
			this.offlineRadio.UseVisualStyleBackColor = true;
			this.offlineRadio.CheckedChanged += new System.EventHandler(this.OfflineRadio_CheckedChanged);
			// 
			// vcomButton
			// 
			this.serialRadio.AutoSize = true;
			this.serialRadio.Location = new System.Drawing.Point(21, 10);
			this.serialRadio.Name = "vcomButton";
			this.serialRadio.Size = new System.Drawing.Size(58, 17);
			this.serialRadio.TabIndex = 0;
			this.serialRadio.TabStop = true;
			this.serialRadio.Text = "&Serial:";
			this.serialRadio.UseVisualStyleBackColor = true;
			this.serialRadio.CheckedChanged += new System.EventHandler(this.Radio_Click);
			// 
			// simulatorButton
			// 
			this.simulatorRadio.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.simulatorRadio.AutoSize = true;
			this.simulatorRadio.Location = new System.Drawing.Point(21, 302);
			this.simulatorRadio.Name = "simulatorButton";
			this.simulatorRadio.Size = new System.Drawing.Size(68, 17);
			this.simulatorRadio.TabIndex = 5;
			this.simulatorRadio.TabStop = true;
			this.simulatorRadio.Text = "Simulator";
			this.simulatorRadio.UseVisualStyleBackColor = true;
			this.simulatorRadio.CheckedChanged += new System.EventHandler(this.CheckBox_Click);
			// 
			// okButton
			// 
			this.okButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.okButton.Location = new System.Drawing.Point(79, 353);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(160, 353);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// vcomGroup
			// 
			this.serialGroup.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.serialGroup.Controls.Add(this.serialPortCombo);
			this.serialGroup.Controls.Add(this.autoSearchCheck);
			this.serialGroup.Location = new System.Drawing.Point(12, 12);
			this.serialGroup.Name = "vcomGroup";
			this.serialGroup.Size = new System.Drawing.Size(290, 73);
			this.serialGroup.TabIndex = 4;
			this.serialGroup.TabStop = false;
			this.serialGroup.Text = "Serial Port Connection";
			// 
			// numberList
			// 
			this.serialPortCombo.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.serialPortCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.serialPortCombo.FormattingEnabled = true;
			this.serialPortCombo.Location = new System.Drawing.Point(9, 42);
			this.serialPortCombo.Name = "numberList";
			this.serialPortCombo.Size = new System.Drawing.Size(275, 21);
			this.serialPortCombo.Sorted = true;
			this.serialPortCombo.TabIndex = 2;
			// 
			// autoSearchCheck
			// 
			this.autoSearchCheck.AutoSize = true;
			this.autoSearchCheck.Location = new System.Drawing.Point(9, 20);
			this.autoSearchCheck.Name = "autoSearchCheck";
			this.autoSearchCheck.Size = new System.Drawing.Size(99, 17);
			this.autoSearchCheck.TabIndex = 0;
			this.autoSearchCheck.Text = "Auto search via:";
			this.autoSearchCheck.UseVisualStyleBackColor = true;
			this.autoSearchCheck.CheckedChanged += new System.EventHandler(this.AutoSearchCheck_CheckedChanged);
			// 
			// ethernetRadio
			// 
			this.ethernetRadio.AutoSize = true;
			this.ethernetRadio.Location = new System.Drawing.Point(21, 91);
			this.ethernetRadio.Name = "ethernetRadio";
			this.ethernetRadio.Size = new System.Drawing.Size(65, 17);
			this.ethernetRadio.TabIndex = 1;
			this.ethernetRadio.TabStop = true;
			this.ethernetRadio.Text = "Ethernet:";
			this.ethernetRadio.UseVisualStyleBackColor = true;
			this.ethernetRadio.CheckedChanged += new System.EventHandler(this.EthernetRadio_CheckedChanged);
			// 
			// ethernetGroup
			// 
			this.ethernetGroup.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.ethernetGroup.Controls.Add(this.ipAddressCombo);
			this.ethernetGroup.Controls.Add(this.discoverButton);
			this.ethernetGroup.Controls.Add(this.ipAddressLabel);
			this.ethernetGroup.Location = new System.Drawing.Point(12, 91);
			this.ethernetGroup.Name = "ethernetGroup";
			this.ethernetGroup.Size = new System.Drawing.Size(290, 48);
			this.ethernetGroup.TabIndex = 6;
			this.ethernetGroup.TabStop = false;
			this.ethernetGroup.Text = "Serial Port Connection";
			// 
			// ipAddressCombo
			// 
			this.ipAddressCombo.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.ipAddressCombo.FormattingEnabled = true;
			this.ipAddressCombo.Location = new System.Drawing.Point(60, 19);
			this.ipAddressCombo.Name = "ipAddressCombo";
			this.ipAddressCombo.Size = new System.Drawing.Size(166, 21);
			this.ipAddressCombo.TabIndex = 4;
			// 
			// discoverButton
			// 
			this.discoverButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.discoverButton.Location = new System.Drawing.Point(232, 17);
			this.discoverButton.Name = "discoverButton";
			this.discoverButton.Size = new System.Drawing.Size(52, 23);
			this.discoverButton.TabIndex = 3;
			this.discoverButton.Text = "Dis&cover...";
			this.discoverButton.UseVisualStyleBackColor = true;
			this.discoverButton.Click += new System.EventHandler(this.DiscoverButton_Click);
			// 
			// ipAddressLabel
			// 
			this.ipAddressLabel.AutoSize = true;
			this.ipAddressLabel.Location = new System.Drawing.Point(9, 22);
			this.ipAddressLabel.Name = "ipAddressLabel";
			this.ipAddressLabel.Size = new System.Drawing.Size(45, 13);
			this.ipAddressLabel.TabIndex = 1;
			this.ipAddressLabel.Text = "&Address:";
			// 
			// usbRadio
			// 
			this.usbRadio.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.usbRadio.AutoSize = true;
			this.usbRadio.Location = new System.Drawing.Point(21, 279);
			this.usbRadio.Name = "usbRadio";
			this.usbRadio.Size = new System.Drawing.Size(47, 17);
			this.usbRadio.TabIndex = 4;
			this.usbRadio.TabStop = true;
			this.usbRadio.Text = "USB:";
			this.usbRadio.UseVisualStyleBackColor = true;
			this.usbRadio.CheckedChanged += new System.EventHandler(this.UsbRadio_CheckedChanged);
			// 
			// powerMeterButton
			// 
			this.powerMeterRadio.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.powerMeterRadio.AutoSize = true;
			this.powerMeterRadio.Location = new System.Drawing.Point(21, 325);
			this.powerMeterRadio.Name = "powerMeterButton";
			this.powerMeterRadio.Size = new System.Drawing.Size(109, 17);
			this.powerMeterRadio.TabIndex = 6;
			this.powerMeterRadio.TabStop = true;
			this.powerMeterRadio.Text = "Power meter only:";
			this.powerMeterRadio.UseVisualStyleBackColor = true;
			this.powerMeterRadio.CheckedChanged += new System.EventHandler(this.CheckBox_Click);
			// 
			// Discover
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(314, 382);
			this.Controls.Add(this.usbRadio);
			this.Controls.Add(this.ethernetRadio);
			this.Controls.Add(this.ethernetGroup);
			this.Controls.Add(this.serialRadio);
			this.Controls.Add(this.serialGroup);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.offlineRadio);
			this.Controls.Add(this.powerMeterRadio);
			this.Controls.Add(this.simulatorRadio);
			this.Controls.Add(this.databaseGroup);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(258, 421);
			this.Name = "Discover";
			this.Text = "Solrovio System";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Dialog_Closing);
			this.Load += new System.EventHandler(this.Dialog_Load);
			this.databaseGroup.ResumeLayout(false);
			this.databaseGroup.PerformLayout();
			this.serialGroup.ResumeLayout(false);
			this.serialGroup.PerformLayout();
			this.ethernetGroup.ResumeLayout(false);
			this.ethernetGroup.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
    }
}
