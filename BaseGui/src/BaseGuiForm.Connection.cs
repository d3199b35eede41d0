/*
 * Reacts to a device link coming up or going down, and every event handler first moves itself onto
 * the UI thread. When the link succeeds, the code saves connection settings to the registry, sends
 * the GUI version to the device and restores heartbeat, lockout and password state if the same
 * device has reconnected. It then reattaches terminals and the command prompt. When the link
 * fails, it picks the next COM port or swaps between the primary and alternate IP address, then
 * shows why contact failed. Fields such as lastSerialNumberIndex, primaryIpAddress,
 * alternateAddress and lastEthernetAddress carry over between calls, so what one connection stores
 * steers the next attempt. Helpers enable the manual and datasheet buttons, correct the device
 * clock, supply a missing serial number and update the power meter tooltip.
 */
using DraveLia;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.DirectoryServices;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommsLibrary;
using static BaseGui.SqlCeWrapper;

namespace BaseGui
{
    public partial class BaseGuiForm : GuiChildForm, _BaseGuiForm
	{
		#region connecting to a device

		/// <summary>
		/// Handles a connection event from the data logger. The third argument is saved as the
		/// share port number in COM mode and also appears in the status text. Any GuiException
		/// thrown during setup turns the success into a failure and sets reconnect, so a
		/// half-configured link is treated as down.
		/// </summary>
		private void HandleConnectionChanged(bool success, string fieldName, int newSharePortNo)
		{
			if (IsDisposed)
				return;
			
			// Calls itself again on the UI thread with the same arguments, because the rest of the
			// method updates controls and form state.
			if (InvokeRequired)
			{
				DataLogger.ConnectionDelegate cd = new DataLogger.ConnectionDelegate(HandleConnectionChanged);
				Invoke(cd, new object[] {success, fieldName, newSharePortNo});
				return;
			}

			// A local copy, so a MAC mismatch or a GuiException can downgrade a reported success
			// without touching the argument.
			bool connected = success;

			if (connected)
			{
				try
				{
					if (dataLogger.connectionMode == DataLogger.ConnectionModes.XmlCom)
					{
						Registry.SetValue(StringLookup.dgf(91593), "COMPort", portNumber);
						Registry.SetValue(StringLookup.dgf(91593), "PortShare", newSharePortNo);
					}
					else 
					if(dataLogger.connectionMode == DataLogger.ConnectionModes.XmlEthernet
						|| dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP)
					{
						// check if the MAC address changed, IP address might too
						// if so, we need to close the port, to discover all devices again
						string swMac;
						// connectionPending is set only while the alternate address is being
						// tried. A different MAC on that attempt means another device answered, so
						// the port is closed and the event is treated as a failure.
						if (connectionPending && dataLogger.iSerial.GetParam("mac_address", out swMac))
						{
							if (swMac != lastEthernetAddress)
							{
								dataLogger.iSerial.Close();
								connected = false;
							}
						}

						if (connected)
						{
							// For a remote address, the address the device reports replaces the
							// one used to connect. Only the part before the first comma is kept,
							// so "a,b" becomes "a".
							if (!IsLocalAddress(ipAddress))
							{
								if (dataLogger.iSerial.GetParam("ipaddress", out ipAddress))
								{
									if (ipAddress.Contains(","))
										ipAddress = ipAddress.Substring(0, ipAddress.IndexOf(','));
								}
								else
								{
									throw new GuiException("Could not determine the laser's IP address");
								}
							}

							primaryIpAddress = ipAddress;
							Registry.SetValue(StringLookup.dgf(91593), StringLookup.dgf(91501), primaryIpAddress);

							// lastEthernetAddress is read back from the device only on a first
							// connection. On a reconnect it stays empty, and that empty value is
							// what gets stored.
							lastEthernetAddress = "";
							if (!dataLogger.reconnect)
							{
								if (dataLogger.iSerial.GetParam("mac_address", out lastEthernetAddress))
									dataLogger.useMacQuery = true;
								else
								{
									dataLogger.useMacQuery = false;
									dataLogger.reconnect = false;
								}
							}
							Registry.SetValue(StringLookup.dgf(91593), StringLookup.dgf(91505), lastEthernetAddress);

							alternateAddress = "";
							// The address read here becomes the alternate address that the failure
							// path switches to when the primary address does not answer.
							if (!dataLogger.iSerial.GetParam("clean_ipaddress", out alternateAddress))
							{
								throw new GuiException("Unable to retrieve the network mac address");
							}
							Registry.SetValue(StringLookup.dgf(91593), StringLookup.dgf(91809), alternateAddress);
						}
					}

					if (connected)
					{
						// Update the connection buttons
						string cbText = "Disconnect";
						// Picks the longest label that fits beside the button image: "Disconnect",
						// then "Offline", then "Disc." if neither fits.
						Size size = TextRenderer.MeasureText(cbText, connectionButton.Font);
						if (size.Width > connectionButton.Width - connectionButton.Image.Width)
						{
							cbText = "Offline";
							size = TextRenderer.MeasureText(cbText, connectionButton.Font);
							if (size.Width > connectionButton.Width - connectionButton.Image.Width)
								cbText = "Disc.";
						}
						connectionButton.Text = cbText;
						if (toolTip.GetToolTip(connectionButton).Length > 0)
							toolTip.SetToolTip(connectionButton, "Disconnect the USB");
						newGuiButton.Enabled = true;

						// These flags mark the form as ready for a new device and queue the device
						// and clock checks that other code acts on.
						formCleared = false;
						commandPending = false;
						firmwareCheckEnabled = checkForReleasedFirmwareEnable;
						connectionReady = true;
						pendingDeviceCheck = true;

						// Inform the device of our GUI signature, and enable heartbeat as needed
						if (dataLogger.connectionMode != DataLogger.ConnectionModes.Offline)
						{
							// Get the version of this executable
							Version v = Assembly.GetExecutingAssembly().GetName().Version;
							if (dataLogger.UsingEP())
							{
								if (!dataLogger.iSerial.SendCommand("SET_GUI_VERSION:" + v.Major.ToString() + ','
																			  + v.Minor.ToString(StringLookup.dgf(91896)) + ','
																			  + v.Revision.ToString()))
									throw new GuiException("Failed to send the GUI Version");
							}
							if (dataLogger.UsingEP() && !dataLogger.iSerial.SendCommand("GUI:PC_DATA_TERMINAL_COMBINED_PROMPT"))
								throw new GuiException("Failed to enable command prompt mode data format 2");


							// If we're connected to the same device and we enabled heartbeat before,
							// then enable it again
							int lastId;
							string reply;
							// Heartbeat handling has three cases. For the same device, a heartbeat
							// this GUI had enabled is cycled. For a device whose id matches the
							// saved one and whose watchdog reports ENABLED, heartbeat is enabled
							// again. In every other case the saved id is reset to -1.
							if (dataLogger.lastSerialNumberIndex == dataLogger.systemID && guiEnabledHeatbeat)
							{
								if (!dataLogger.iSerial.SendCommand("CYCLE_HEARTBEAT"))
									throw new GuiException("Failed to re-enable Heartbeat");
							}
							else if (dataLogger.sqlCe.ReadSetting("savedHearbeatId", out lastId) && lastId == dataLogger.systemID
								&& dataLogger.iSerial.GetParam("COMM_WATCHDOG", out reply) && reply == "ENABLED")
							{
								EnableHeartbeat();
							}
							else
							{
								guiEnabledHeatbeat = false;
								dataLogger.sqlCe.StoreSetting("savedHearbeatId", -1);
							}

							if (dataLogger.lastSerialNumberIndex == dataLogger.systemID)
							{
								// A lockout flag carries over only for the same device. Any
								// non-empty reply to the query clears it.
								if (guiLockedOutLaser)
								{
									if (!dataLogger.iSerial.Transaction("?LASERLOCKOUT", out reply))
										throw new GuiException("Failed to lock out the laser");

									if (reply != "")
										guiLockedOutLaser = false;
								}
							}
							else
								guiLockedOutLaser = false;
						}
						else
						{
							// We're offline, so none of our disable changes can work
							guiEnabledHeatbeat = false;
							guiLockedOutLaser = false;
						}

						// Restore the password
						if (dataLogger.lastSerialNumberIndex == dataLogger.systemID && accessCode != null && accessCode != "")
						{
							string reply;
							// An empty reply means the code was accepted. Level 2 is tried first,
							// then level 3. If both fail, or if the device differs, the access
							// level drops to Customer and the code is forgotten.
							if ((!dataLogger.iSerial.Transaction("?PASSWORD:2," + accessCode, out reply) || reply != "")
								&& (!dataLogger.iSerial.Transaction("?PASSWORD:3," + accessCode, out reply) || reply != ""))
							{
								// password failed
								accessCode = "";
								dataLogger.accessLevel = AccessLevel.Customer;
							}
						}
						else
						{
							accessCode = "";
							dataLogger.accessLevel = AccessLevel.Customer;
						}

						if (dataLogger.systemID != -1)
						{
							// A different system id, or a changed serial number when one was known
							// before, counts as a new device. The layout is saved, except for a
							// form whose type is CRDR_Console, and all child windows are closed.
							if (dataLogger.systemID != dataLogger.lastSerialNumberIndex
								|| (dataLogger.serialNumber != dataLogger.lastConnectionString
								&& dataLogger.lastConnectionString != ""))
							{
								if (GetType().Name != "CRDR_Console")
									SaveDefaultLayout();
								CloseAllChildWindows();
							}

							if (restoreWindowsOnCustomerConnection 
								|| dataLogger.accessLevel > AccessLevel.Customer)
							{
								// The restore layout loads only when the ShowTaskbar registry
								// value is "false" and no above, active or below child form is
								// open.
								if ((string)Registry.GetValue(StringLookup.dgf(91593), "ShowTaskbar", "true") == "false"
									&& aboveForms.Count == 0 && activeChildForms.Count == 0 && belowForms.Count == 0)
								{
									// The restore layout is loaded only when no child form is open
									// and none is closing, or the single closing one isn't shown
									// in the taskbar.
									if (childFormsClosing.Count == 0 || (childFormsClosing.Count == 1 && !childFormsClosing[0].ShowInTaskbar))
									{
										LoadLayoutWithMode(LayoutMode.Restore);
									}
								}
							}

							// These values are what the next connection compares against to decide
							// whether it is the same device.
							dataLogger.lastSerialNumberIndex = dataLogger.systemID;
							dataLogger.lastConnectionString = dataLogger.serialNumber;
							Registry.SetValue(StringLookup.dgf(91593), "lastRadianceId", dataLogger.systemID);
						}
						
						// Removing from the list inside foreach would break the enumerator, so
						// each disposed form removed restarts the scan. Forms listed before it get
						// Connect called once more on the next pass.
						bool forRetry = true;
						while (forRetry)
						{
							forRetry = false;
							foreach (TerminalForm t in terminalForms)
							{
								if (t.IsDisposed)
								{
									terminalForms.Remove(t);
									forRetry = true;		// can't continue the foreach because the list changed
									break;
								}
								t.Connect(dataLogger.iSerial);
							}
						}

						UpdateLaserManualButton();

						Registry.SetValue(StringLookup.dgf(91593), StringLookup.dgf(92131), (int)dataLogger.connectionMode);
						Registry.SetValue(StringLookup.dgf(91593), "lastConnectionMode", (int)dataLogger.connectionMode);

						accessLevelNames.Clear();
						pendingRefresh = false;
						clockCheckPending = true;

						DateTime laserTime;
						if (dataLogger.GetLaserTime(out laserTime))
						{
							// LaserTime only moves earlier. A device time is taken only when it is
							// before both the current UTC time and the stored value.
							DateTime utcNow = DateTime.UtcNow;
							DateTime lastLaserTime = LaserTime.ToUniversalTime();
							if (laserTime < utcNow && laserTime < lastLaserTime)
								LaserTime = laserTime.ToLocalTime();
						}
					}
				}
				catch (UnauthorizedAccessException)
				{
					// The link has already been reported as successful at this point, so connected
					// stays true after this message.
					MessageBox.Show(this, "The COM port is in use by another application.  Please try another port.", "USB Port in Use",
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				catch (GuiException)
				{
					// reconnect tells the data logger to try again after setup failed part way.
					connected = false;
					dataLogger.reconnect = true;
				}

				detailsListView.Items.Clear();
				detailsListRows.Clear();

				// The update check runs once per new known product. It is skipped when either
				// registry override is exactly 1, and a missing value counts as not set.
				if (connected && lastProduct != dataLogger.productID && dataLogger.productID != Products.Unknown)
				{
					// Lets make sure we don't block all functionality for an unreleased firmware
					object readNoValue = Registry.GetValue(StringLookup.dgf(91593), "AllowUnreleasedFirmware", 0);
					object readYesValue = Registry.GetValue(StringLookup.dgf(91593), StringLookup.dgf(90265), 0);
					if ((readNoValue == null || (int)readNoValue != 1) && (readYesValue == null || (int)readYesValue != 1))
					{
						lastProduct = dataLogger.productID;
						guiUpdateForm = new GuiUpdateForm(this);
						guiUpdateForm.WindowState = FormWindowState.Minimized;
						guiUpdateForm.UpdateAvailable += new GuiUpdateForm.UpdateAvailableCallback(RefreshFaultDisplay);
						guiUpdateForm.Show();
					}
				}
			}
			else
			{
				connectionButton.Text = "Connect";
				if (toolTip.GetToolTip(connectionButton).Length > 0)
					toolTip.SetToolTip(connectionButton, "Connect the USB");
				connectionText1.Text = "Click Connect button to";
				connectionText2.Text = "";
			}

			// Offline mode still fills the status text and lights the LED even when connected is
			// false.
			if (connected || dataLogger.connectionMode == DataLogger.ConnectionModes.Offline)
			{
				string productName;

				if (dataLogger.productID == Products.VerdiDuo
					|| dataLogger.productID == Products.VerdiUno
					|| dataLogger.productID == Products.VerdiV18)
				{
					// For three specific product ids, the device prompt text minus trailing '>'
					// characters is used as the name when it starts with the expected text.
					// Otherwise the product description is used.
					if (dataLogger.iSerial.promptText.ToUpper().StartsWith("VERDI"))
						productName = dataLogger.iSerial.promptText.TrimEnd(new char[] { '>' });
					else
						productName = dataLogger.productDescription;
				}
				else
				{
					productName = dataLogger.productDescription;
				}

				lastFaultHistory = "";
				lastFaultDetected = false;

				if (connected)
				{
					if (dataLogger.connectionMode == DataLogger.ConnectionModes.Offline)
					{
						connectionText1.Text = "OFFLINE: " + productName;
						connectionText2.Text = "SN: " + dataLogger.serialNumber;
					}
					else
					{
						connectionText1.Text = "Connected to " + productName;
						string tempSerialNumber;
						// Serial numbers containing "OBSOLETE" or equal to "DL_NOT_AVAILABLE" are
						// left out of the status line.
						if (!dataLogger.serialNumber.Contains("OBSOLETE") && dataLogger.serialNumber != "DL_NOT_AVAILABLE")
							tempSerialNumber = "SN: " + dataLogger.serialNumber + " via ";
						else
							tempSerialNumber = "";

						if (dataLogger.connectionMode == DataLogger.ConnectionModes.Simulator)
						{
							connectionText2.Text = "RadianceETM Simulator";
						}
						else if (dataLogger.connectionMode == DataLogger.ConnectionModes.XmlCom)
						{
							connectionText2.Text = tempSerialNumber + fieldName + " at " + newSharePortNo.ToString() + " baud";
						}
						else if (dataLogger.connectionMode == DataLogger.ConnectionModes.XmlEthernet)
						{
							connectionText2.Text = tempSerialNumber + "IP: " + ipAddress;
						}
						else if (dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP)
						{
							connectionText2.Text = tempSerialNumber + "IP: " + ipAddress;
						}
						else if (dataLogger.connectionMode == DataLogger.ConnectionModes.XmlUsb
							|| dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP)
						{
							connectionText2.Text = tempSerialNumber + "USB";
						}
						else if (dataLogger.connectionMode == DataLogger.ConnectionModes.VcomEP)
						{
							connectionText2.Text = tempSerialNumber + "VCOM";
						}

						// The discovery window opened by an earlier failed Ethernet attempt is
						// closed once a link is made.
						if (discoveryForm != null && !discoveryForm.IsDisposed)
						{
							discoveryForm.Close();
							discoveryForm = null;
						}
					}
				}
				connectionLed.State = Led.LedState.On;
				terminalTextBox.Connect(dataLogger.iSerial);
			}
			else if (!dataLogger.iSerial.IsOpen)
			{
				if (searchForPort)
				{
					// Cycles to the next port in sorted order. With COM1, COM3 and COM7 present
					// and port 3 current, index 1 becomes 2, so port 7 is chosen. From port 7,
					// index 3 wraps to 0, giving COM1. An unknown port gives IndexOf -1, which
					// becomes index 0. The default string sort puts "COM10" before "COM2".
					string[] coms = System.IO.Ports.SerialPort.GetPortNames();
					if (coms.Length > 0)
					{
						List<string> sorted = new List<string>();
						foreach (string p in coms)
							sorted.Add(p);

						sorted.Sort();

						int i = sorted.IndexOf("COM" + portNumber.ToString());
						i++;
						if (i >= sorted.Count)
							i = 0;
						// Assumes names of the form "COMn"; the digits after the first three
						// characters become the new port number.
						// Names not of that form (e.g. /dev/ttyS0 on Linux) leave the port number as it is.
						int n;
						if (Int32.TryParse(sorted[i].Substring(3), out n))
							portNumber = n;
						sorted.Clear();
					}
				}
				// portName is always rebuilt from portNumber, even when no search happened.
				dataLogger.portName = "COM" + portNumber.ToString();

				dataLogger.iSerial.IPAddress = ipAddress;

				if (dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP
					|| dataLogger.connectionMode == DataLogger.ConnectionModes.XmlEthernet)
				{
					// Each failed Ethernet attempt toggles between the primary and alternate
					// address. connectionPending is true only while the alternate is in use, which
					// the success path relies on for its MAC check.
					if (primaryIpAddress != "" && alternateAddress != "")
					{
						if (dataLogger.IPAddress == primaryIpAddress && alternateAddress != "")
						{
							dataLogger.IPAddress = alternateAddress;
							connectionPending = true;
						}
						else
						{
							dataLogger.IPAddress = primaryIpAddress;
							connectionPending = false;
						}

						ipAddress = dataLogger.IPAddress;
						
						// Search for the IP address based on the MAC address query
						if (!IsLocalAddress(ipAddress) && !connectionFormOpen)
						{
							// The first pass opens a minimized discovery window. Later passes ask
							// it for the device whose MAC matches the last stored one and use that
							// device's address if it is found.
							if (discoveryForm == null || discoveryForm.IsDisposed)
							{
								discoveryForm = new EthernetDiscoveryForm(this.Font);
								discoveryForm.Icon = Icon;
								discoveryForm.WindowState = FormWindowState.Minimized;
								discoveryForm.Show();
							}
							else
							{
								EthernetDiscoveryForm.IpItem item = discoveryForm.FoundMacAddress(lastEthernetAddress);
								if (item != null)
									dataLogger.IPAddress = item.address.ToString();
							}
						}
						// The IP port is pointed at whatever address was finally chosen.
						dataLogger.ipPort.IPAddress = dataLogger.IPAddress;
					}
				}

				if (dataLogger.connectionMode == DataLogger.ConnectionModes.XmlUsb
					|| dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP
					|| dataLogger.connectionMode == DataLogger.ConnectionModes.VcomEP)
				{
					// Every COM port whose description contains the fixed text gets GoOnline, so
					// several matches mean several attempts in turn.
					ComPortInfo[] comPorts = ComPortInfo.GetComPortsInfo();
					foreach (ComPortInfo com in comPorts)
					{
						if (com.Description.Contains("Radiant"))
						{
							dataLogger.portName = com.Name;
							dataLogger.GoOnline();
						}
					}
				}

				if (commandPromptButton.Enabled)
					ClearForm();

				if (dataLogger.connectionMode == DataLogger.ConnectionModes.XmlCom)
					connectionText1.Text = "Unable to contact: " + dataLogger.portName;
				if (dataLogger.connectionMode == DataLogger.ConnectionModes.XmlEthernet
					|| dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP)
					connectionText1.Text = "Unable to contact: " + dataLogger.iSerial.IPAddress;
				if (dataLogger.connectionMode == DataLogger.ConnectionModes.XmlUsb
					|| dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP
					|| dataLogger.connectionMode == DataLogger.ConnectionModes.VcomEP)
					connectionText1.Text = "Unable to contact USB";
				connectionText2.Text = "";
				connectionLed.State = Led.LedState.Off;
			}

			// epromToolButton follows the final connection state, including any downgrades made
			// above.
			epromToolButton.Enabled = connected;

			// Backdates the last datasheet check by 239 minutes.
			lastDatasheetCheck = DateTime.Now.AddMinutes(-239);
			if (closeState == CloseState.Upgrading)
				ProcessUpgradeStage();

			if (commandPrompt != null)
			{
				// On a live link the prompt's serial port takes the device baud rate. The port is
				// changed only after the listen thread has stopped, because an open stream must
				// not be switched under it.
				if (connected && dataLogger.connectionMode != DataLogger.ConnectionModes.Offline)
				{
					if (serialCom.BaudRate != dataLogger.iSerial.BaudRate)
					{
						commandPrompt.Close(true);
						if (!commandPrompt.listenThreadRunning)
							serialCom.BaudRate = dataLogger.iSerial.BaudRate;
					}

					// Two product ids use no echo, no prompt and semicolon line endings. All
					// others use echo, prompt and normal line endings.
					if (dataLogger.productID == Products.Paladin || dataLogger.productID == Products.PaladinCompact145)
					{
						commandPrompt.echo = false;
						commandPrompt.prompt = false;
						commandPrompt.semicolonLineEnd = true;
					}
					else
					{
						commandPrompt.echo = true;
						commandPrompt.prompt = true;
						commandPrompt.semicolonLineEnd = false;
					}

					if (!serialCom.IsOpen)
						serialCom.Open();

					if (!commandPrompt.listenThreadRunning)
						commandPrompt.Open(serialCom.BaseStream);
				}
				else
				{
					commandPrompt.Close(true);
				}
			}
		}

		/// <summary>
		/// Called by the update form when an update is found. It marks the fault display as stale
		/// and redraws it on the UI thread.
		/// </summary>
		private void RefreshFaultDisplay()
		{
			if (InvokeRequired)
			{
				GuiUpdateForm.UpdateAvailableCallback ew = new GuiUpdateForm.UpdateAvailableCallback(RefreshFaultDisplay);
				Invoke(ew);
				return;
			}
			faultDisplayPending = true;
			UpdateFaultDisplay();
		}

		/// <summary>
		/// Returns true for the loopback strings, or for any address of this host found by
		/// resolving its own name through DNS. Comparison is by exact string text.
		/// </summary>
		internal bool IsLocalAddress(string address)
		{
			bool found = false;
			if (address == "127.0.0.1")
				found = true;
			else
			{
				// String comparison is case insensitive to account for IPv6 capitalization differences between version
				if (address.ToLower() == "::1")
					found = true;
				else
				{
					IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
					for (int i = 0; i < host.AddressList.Length; i++)
						if (host.AddressList[i].ToString() == address)
							found = true;
				}
			}


			return found;
		}

		/// <summary>
		/// Asks whether to continue without a connection after a refused link. Answering No runs
		/// the connection button's click handler as if it were pressed.
		/// </summary>
		private void ConfirmReconnect()
		{
			if (IsDisposed)
				return;
			
			if (InvokeRequired)
			{
				DataLogger.ConnectionRefusedDelegate cd = new DataLogger.ConnectionRefusedDelegate(ConfirmReconnect);
				Invoke(cd);
				return;
			}

			if (MessageBox.Show(this, "The last software update attempt may have been interrupted without properly restoring the firmware.\nContinue without connection?",
					"Connection Timeout", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
			{
				connectionButton_Click(null, null);
			}
		}

		/// <summary>
		/// Starts disabled and enables the manual button only once a check passes. Only EP
		/// connections are considered.
		/// </summary>
		internal void UpdateLaserManualButton()
		{
			laserManualButton.Enabled = false;

			if (!dataLogger.UsingEP())
				return;

			string info = "";
			// An empty reply is retried once after 200 ms. The wait blocks the calling thread.
			dataLogger.iSerial.GetParam("OPERATING_MANUAL_INFORMATION", out info);
			if (info == "")
			{
				Thread.Sleep(200);
				dataLogger.iSerial.GetParam("OPERATING_MANUAL_INFORMATION", out info);
			}

			if (info == "" || info.StartsWith("ERROR") || info == "NOT_SUPPORTED")
				return;

			// Info ending with this suffix depends only on intranet access. Ethernet and USB EP
			// modes enable the button without checking a file.
			if (info.EndsWith("G2.0 Cross Platform"))
			{
				laserManualButton.Enabled = DataLogger.connectedToIntranet;
				return;
			}

			if (dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP
				|| dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP)
			{
				laserManualButton.Enabled = true;
				return;
			}

			string[] items = info.Split(new char[] { ' ' });
			if (items.Length != 2)
				return;

			string file = path + "\\Documentation\\" + items[1];
			if (!File.Exists(file))
				return;
			
			CRC32 check = new CRC32();
			uint fileSig = check.ChecksumFromFile(file);

			if (info == fileSig.ToString("X8") + " " + items[1])
				laserManualButton.Enabled = true;
		}

		/// <summary>
		/// Same pattern as the manual button, but it also requires an open link. A reply ending in
		/// ".pdf" needs intranet access, Factory level or higher, and a configured datasheet path.
		/// </summary>
		internal void UpdateLaserDatasheetButton()
		{
			laserDatasheetButton.Enabled = false;

			if (!dataLogger.UsingEP())
				return;

			if (!dataLogger.iSerial.connected)
				return;

			string info = "";
			dataLogger.iSerial.GetParam("PRODUCT_DATASHEET", out info);
			if (info == "")
			{
				Thread.Sleep(200);
				dataLogger.iSerial.GetParam("PRODUCT_DATASHEET", out info);
			}

			// Replies of 10 characters or fewer are rejected, so the fixed substrings below always
			// have an 8-character signature and a name of at least 2 characters.
			if (info == "" || info.Length <= 10 || info.StartsWith("ERROR"))
				return;

			if (info.EndsWith(".pdf"))
			{
				laserDatasheetButton.Enabled = DataLogger.connectedToIntranet && dataLogger.accessLevel >= AccessLevel.Factory && datasheetPath.Length > 0;
				return;
			}

			if (dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP
				|| dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP)
			{
				laserDatasheetButton.Enabled = true;
				return;
			}

			string sig = info.Substring(0, 8);
			string name = info.Substring(9);

			string file = path + "\\Documentation\\" + name;
			if (!File.Exists(file))
				return;
			
			CRC32 check = new CRC32();
			uint fileSig = check.ChecksumFromFile(file);
			if (sig == fileSig.ToString("X8"))
				laserDatasheetButton.Enabled = true;
		}

		/// <summary>
		/// Corrects the device clock when it is far off, then checks the device's local time
		/// against the PC. If they differ, it offers to change the timezone.
		/// </summary>
		protected void CheckDataloggerClock()
		{
			string num;
			DateTime time;

            bool ok = dataLogger.GetLaserTime(out time);
			if (ok)
			{
				TimeSpan diff = DateTime.UtcNow - time;

                bool clockOk = true;

				// Calibrate the time if grossly incorrect
				if (time.Year <= 2009)
				{
					// Check to see if we've never been done
					int statusBefore;
					int statusAfter;
					// The status is read before and after CAL_TIME. A change from 0 to 1 means
					// this was the first calibration, which is then confirmed to the device.
					dataLogger.iSerial.GetParam("CALIBRATION_TIME_STATUS", out statusBefore);
					// Ticks count 100 ns steps, so dividing by 10,000,000 gives whole seconds
					// since year 1. An empty reply means the value was accepted.
					if (dataLogger.iSerial.Transaction("CAL_TIME:" + DateTime.UtcNow.Ticks / 10000000L, out num)
						&& num == "")
					{
						dataLogger.iSerial.GetParam("CALIBRATION_TIME_STATUS", out statusAfter);
						if (statusBefore == 0 && statusAfter == 1)
							dataLogger.iSerial.SendCommand("TIME_CAL_SUCCESSFUL");

						MessageBox.Show(this, "Warning: The laser clock was not properly calibrated and has been set to the current date and time for you.\n\nPlease verify it is correct.",
							"Laser Clock Setting", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					else
						clockOk = false;
				}
				else if (Math.Abs(diff.TotalSeconds) > 30)
				{
					// A year after 2009 is corrected silently when it is more than 30 seconds off.
					// A device 45 s behind gives a difference of 45 and is reset.
					int statusBefore;
					int statusAfter;
					dataLogger.iSerial.GetParam("CALIBRATION_TIME_STATUS", out statusBefore);
					if (dataLogger.iSerial.Transaction("CAL_TIME:" + DateTime.UtcNow.Ticks / 10000000L, out num)
						&& num == "")
					{
						dataLogger.iSerial.GetParam("CALIBRATION_TIME_STATUS", out statusAfter);
						if (statusBefore == 0 && statusAfter == 1)
							dataLogger.iSerial.SendCommand("TIME_CAL_SUCCESSFUL");
					}
					else
						clockOk = false;
				}

				// Alert the user if their time is grossly incorrect
				if (clockOk && dataLogger.iSerial.GetParam("LASER_TIMEZONE_STATUS", out num)
					&& MyDateTime.TryParseISO(num, DateTimeKind.Local, out time))
				{
					diff = DateTime.Now - time;
					// The timezone prompt shows only when the local times differ by more than 0.5
					// hours, and only when the device reports its valid timezones.
					if (Math.Abs(diff.TotalHours) > .5)		// up to 30 minuntes off is okay
					{
						TimeZone tz = TimeZone.CurrentTimeZone;
						String zoneName;
						if (tz.IsDaylightSavingTime(DateTime.Now))
							zoneName = tz.DaylightName;
						else
							zoneName = tz.StandardName;

						String ValidList;
						if (dataLogger.iSerial.GetParam("VALID_LASER_TIMEZONE", out ValidList))
						{
							// Offer the user the chance to change clocks
							if (new MessageBoxCheck(this.Font){resultIfRegistrySet = DialogResult.Cancel, heightScale = 1.5f, widthScale = 1.2f, okButton = { Text = "Set" }, cancelButton = {Text = "Skip" }}.Show(
								StringLookup.dgf(90906).Substring(18), "Laser Timezone Setting", StringLookup.dgf(93348), "We've detected that the timezone on your pc appears to be different than the timezone on the laser.\n\nPC - " + zoneName + "\nLaser - " + ValidList, this) == DialogResult.OK)
							new TimeZoneForm(this){Icon = this.Icon, StartPosition = FormStartPosition.CenterParent}.ShowDialog(this);
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills in a missing serial number, using the default if one exists and otherwise asking
		/// in a dialog. Cancelling the dialog closes the whole form.
		/// </summary>
		private void PromptSerialNumber()
		{
			if (IsDisposed)
				return;

			if (InvokeRequired)
			{
				DataLogger.SerialNumberDelegate cd = new DataLogger.SerialNumberDelegate(PromptSerialNumber);
				Invoke(cd);
				return;
			}

			if (dataLogger.serialNumber == "")
			{
				if (defaultSerialNumber != "")
				{
					dataLogger.serialNumber = defaultSerialNumber;
					return;
				}

				SerialNumberForm sf = new SerialNumberForm(dataLogger.productID, this);
				sf.Icon = Icon;
				sf.StartPosition = FormStartPosition.CenterParent;
				if (sf.ShowDialog(this) != DialogResult.OK)
				{
					this.Close();
					return;
				}

				dataLogger.serialNumber = sf.serialNumber;
			}
		}

		/// <summary>
		/// Stores the default power meter request even when the tooltip is turned off. The tooltip
		/// hint is set when a meter is found and cleared when it is not.
		/// </summary>
		private void UpdateExternalPowerDisplay(bool connectionFound, bool defaultPowerMeter)
		{
			if (IsDisposed)
				return;

			if (InvokeRequired)
			{
				DataLogger.PowerMeterConnectionDelegate cd = new DataLogger.PowerMeterConnectionDelegate(UpdateExternalPowerDisplay);
				Invoke(cd, new object[] { connectionFound, defaultPowerMeter });
				return;
			}

			if (defaultPowerMeter)
			{
				askUsePowerMeter = true;
			}

			if (displayExternalPowerTextToolTip == false)
				return;

			if (connectionFound)
			{
				toolTip.SetToolTip(externalPowerText, "Move laser servo to measure around calibration point");
			}
			else
			{
				toolTip.SetToolTip(externalPowerText, null);
			}
		}

		#endregion
	}
}
