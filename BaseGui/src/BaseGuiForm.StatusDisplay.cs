/*
 * Receives batches of logged device parameters and turns them into the main form's status display,
 * along with the button handlers that open the form's child windows and dialogs. OnNewData moves
 * each batch onto the UI thread and skips stale entries. For the accepted ones it stores shutter,
 * key switch, fault, warning, lockout and address values in fields, and adds a row for each to the
 * details list. It then calls UpdateShutterDisplay and UpdateFaultDisplay, which read those
 * fields, so they run only after the loop has finished. ProcessGuiState steps a background upgrade
 * check and refreshes the fault display when that check completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Diagnostics;
using Ionic.Zip;
using System.DirectoryServices;
using Microsoft.Win32;
using System.Runtime.InteropServices;

using CommsLibrary;
using DraveLia;

namespace BaseGui
{
	public partial class BaseGuiForm : GuiChildForm, _BaseGuiForm
	{
		/// <summary>
		/// Entry point for each batch from the data logger; it may be called on a worker thread.
		/// The settings and eeprom handlers also call it directly with the logger's current list to
		/// repaint the display.
		/// </summary>
		protected virtual void OnNewData(LogDataList paramsList)
		{
			if (this.IsDisposed)
				return;

			// Invoke blocks the calling thread until this method has run again on the UI thread.
			// If no handler is registered, a batch arriving off the UI thread is dropped.
			if (this.InvokeRequired)
			{
				if (newDataHandler == null)
					return;

				DataLogger.NewDataDelegate d = new DataLogger.NewDataDelegate(OnNewData);
				this.Invoke(d, new object[] { paramsList });
				return;
			}

			if (paramsList != null && paramsList.Count > 0)
			{
				// Counter of active passes, raised here and lowered at the end of the non-empty
				// branch.
				this.onNewDataRunning++;

				this.lastConnectTime = paramsList.timeStamp;

				LinkedListNode<LogData> start = paramsList.First;
				// In offline mode the stored data times for the current system ID are loaded
				// before any rows are compared.
				if (dataLogger.connectionMode == DataLogger.ConnectionModes.Offline)
					LoadDataTimes(dataLogger.systemID);

				// If it's a new serial number or product select updates the details list with the new device
				//
				if (detailsListView.Items.Count > 0
					&& paramsList.Last.Value.param == detailsListView.Items[detailsListView.Items.Count - 1].Text
					&& paramsList.Last.Value.description != detailsListView.Items[detailsListView.Items.Count - 1].SubItems[1].Text) 
				{
					// flush out the current system ID until the new one is added to this list
					//
					detailsListView.Items.Clear();
					// The row-index map must be cleared together with the list view, or its
					// indices would point at rows that no longer exist.
					detailsListRows.Clear();
				}

				// Taken before any row is added, so it reflects the list as it was; it decides
				// whether columns are resized once the loop ends.
				bool firstLaserReceived = (detailsListView.Items.Count <= 1);
				bool firstParamReceived = (detailsListView.Items.Count == 0);

				UpdateTimeStamp(paramsList.timeStamp);

				while (start != null)
				{
					// -1 means this parameter has no row yet. The empty-text test in the condition
					// below only applies to existing rows.
					int index = -1;
					if (detailsListRows.ContainsKey(start.Value.param))
						index = detailsListRows[start.Value.param];

					// only update new information (i.e. timeStamp >= the list's timeStamp)
					//
					if (((start.Value.timeStamp >= paramsList.timeStamp || start.Value.param.StartsWith("timeStamp")) && !start.Value.assumedValue)
						|| dataLogger.connectionMode == DataLogger.ConnectionModes.Offline || firstParamReceived 
						|| (index >= 0 && detailsListView.Items[index].SubItems[2].Text == "" && start.Value.text != ""))
					{
						// Each accepted entry may update one status field here, and AddParamRow
						// runs for it in every case. For example, with a list stamp of 100 and an
						// entry stamped 90 that is not assumed, the entry is accepted only if the
						// connection is offline, this is the first parameter, or its existing row
						// shows empty text while the new text does not.
						if (start.Value.param == "stShutter" && start.Value.dataValid && this.shutterInstalled)
						{
							shutterStatus = (int)start.Value.data;
							// The shutter button stays disabled when offline or when the status is
							// -1, the state that UpdateShutterDisplay shows as Unknown.
							shutterButton.Enabled = dataLogger.connectionMode != DataLogger.ConnectionModes.Offline && shutterStatus != -1;
						}

						else if (start.Value.param == "faShutterOpenEnable" && start.Value.dataValid && this.shutterInstalled)
						{
							shutterEnable = (int)start.Value.data;
						}

						else if (start.Value.param == "stKeySwitch" && start.Value.dataValid)
						{
							keySwitchStatus = (int)start.Value.data;
							UpdateKeySwitch();
						}

						else if (start.Value.param == "stFaultHistoryNow")
						{
							// The current fault text is ignored for the Ptarmigan product, so
							// faultString keeps its previous value for that product.
							if (dataLogger.productID != SqlCeWrapper.Products.Ptarmigan && start.Value.text != null)
								faultString = start.Value.text.TrimEnd();
						}

						else if (start.Value.param == "stWarningHistoryNow")
						{
							if (start.Value.text != null)
								warningString = start.Value.text.TrimEnd();
						}

						else if (start.Value.param == "stFaultHistory" && start.Value.text != null)
						{
							// A fault history counts as new only when its text differs from the
							// last one seen. The timestamp kept is that entry's, and
							// UpdateFaultDisplay shows it as Last Updated.
							if (lastFaultHistory != start.Value.text)
							{
								lastFaultDetected = true;
								lastFaultTimestamp = start.Value.timeStamp;
								lastFaultHistory = start.Value.text;
							}
						}

						else if (start.Value.param == "stWarningHistory" && start.Value.text != null)
						{
							if (lastWarningHistory != start.Value.text)
							{
								lastWarningDetected = true;
								lastWarningTimestamp = start.Value.timeStamp;
								lastWarningHistory = start.Value.text;
							}
						}

						else if (start.Value.param == "gwdtLaserLockOutStatus")
						{
							// If the device sent no text but valid data, the number is shown as 16
							// lowercase hex digits and compared with the lockout constants in that
							// form.
							string lockoutString = start.Value.text;
							if (lockoutString == null && start.Value.dataValid)
								lockoutString = start.Value.data.ToString("x16");
							this.lockout = lockoutString;
							if (lockout == BaseGuiForm.lRemoteLocked)
							{
								this.guiLockedOutLaser = true;
								this.lockoutButton.Image = this.lockedImage;
								this.lockoutButton.Enabled = true;
								this.lockoutButton.Checked = true;
								this.toolTip.SetToolTip(this.lockoutButton, "Locked - Click to unlock");
							}
							else if (lockout == BaseGuiForm.rUnlocked)
							{
								this.lockoutButton.Image = this.unlockedImage;
								this.lockoutButton.Enabled = true;
								this.lockoutButton.Checked = false;
								this.toolTip.SetToolTip(this.lockoutButton, "Unlocked - Click to lock");
							}
							else
							{
								lockoutButton.Image = lockedImage;
								this.lockoutButton.Enabled = true;
								this.lockoutButton.Checked = false;
								this.toolTip.SetToolTip(this.lockoutButton, lockout + " - Click for more information");
								string sessionsString; List<Session> sessions; int highestAccessLevel; string highestAccessLevelName;
								// Only when this GUI had locked the laser itself, and the session
								// query parses, does it check whether another session now has
								// control.
								if (this.guiLockedOutLaser && ParseSessionsQuery(out sessionsString, out sessions, out highestAccessLevel, out highestAccessLevelName))
								{
									string currentSource = "", controllingSource = "";
									foreach (Session session in sessions)
									{
										if (session.current)
											currentSource = session.source;
										if (session.controlling)
											controllingSource = session.source;
									}
									// Combined with OR so a lost-lockout notice that is already
									// pending is not cleared by a later matching pass.
									this.displayLockoutLostMessage |= (controllingSource != currentSource);
								}
							}
						}

						else if (start.Value.param == "gwdtMacAddress" && start.Value.text != null)
						{
							// A new address restarts the address check only when the previous
							// check is idle and MAC queries are enabled.
							if (this.checkMacAddressState == BaseGuiForm.CheckMacAddressState.IdleComplete && dataLogger.useMacQuery)
								this.checkMacAddressState = BaseGuiForm.CheckMacAddressState.StartCheck;

							lastEthernetAddress = start.Value.text;
							// Written to the registry on every accepted entry, so the last address
							// seen survives a restart.
							Registry.SetValue(BaseGuiForm.toolNameKey, BaseGuiForm.thisMacAddressField, lastEthernetAddress);
						}
						else if (start.Value.param == "gwdtRemoteLockoutUID" && start.Value.text != null)
						{
							alternateAddress = start.Value.text;
							Registry.SetValue(BaseGuiForm.toolNameKey, BaseGuiForm.remoteLockoutUIDField, alternateAddress);
						}

						else if (start.Value.param == "fmPowerMeterPower")
						{
							if (start.Value.dataValid && this.dataLogger.powerMeter != null && this.dataLogger.powerMeter.connected)
							{
								// For example, a reading of 3.456 is shown as "External: 3.46 W".
								externalPowerText.Text = "External: " + start.Value.data.ToString("0.00") + " W";
								externalPowerText.Visible = true;
							}
							else
								externalPowerText.Text = "External: --- W";
						}

						else if (start.Value.param == "stHeatBeatTimer" && start.Value.dataValid)
						{
							heartbeatCounter = (int)start.Value.data;
							UpdateHeartBeatDisplay();
						}

						AddParamRow(start.Value);
					}

					start = start.Next;
				}

				// Both displays are rebuilt from fields this loop may have just changed.
				UpdateShutterDisplay();
				UpdateFaultDisplay();

				if (firstLaserReceived)
					detailsListView.AutoResizeColumns();

				// enable the buttons after we reveive new data successfully
				//
				this.graphButton.Enabled = true;
				this.scriptButton.Enabled = true;
				this.commandPromptButton.Enabled = true;

				// Hides the external power label once the power meter is switched off, missing or
				// disconnected, even if it was shown earlier in this pass.
				if (externalPowerText.Visible)
				{
					if (!dataLogger.usePowerMeter || this.dataLogger.powerMeter == null || !this.dataLogger.powerMeter.connected)
						externalPowerText.Visible = false;
				}

				this.onNewDataRunning--;
			}
		}

		/// <summary>
		/// Maps the shutter status field to the LED colour, the status text and the button caption.
		/// </summary>
		protected virtual void UpdateShutterDisplay()
		{
			switch (this.shutterStatus)
			{
				case -1:
					{
						shutterLed.State = Led.LedState.Red;
						this.shutterText.Text = "Unknown";
						this.shutterButton.Text = "Open Enable";
					}
					break;
				// A closed shutter (0) shows yellow when open-enable is 1 and grey otherwise.
				case 0:
					{
						if (this.shutterEnable == 1)
						{
							shutterLed.State = Led.LedState.Yellow;
							this.shutterText.Text = this.shutterDisabledText;
							this.shutterButton.Text = "OPEN";
						}
						else
						{
							shutterLed.State = Led.LedState.Grey;
							this.shutterText.Text = shutterClosedText;
							this.shutterButton.Text = "Open Enable";
						}
					}
					break;
				case 1:
					{
						shutterLed.State = Led.LedState.Green;
						this.shutterText.Text = shutterOpenText;
						this.shutterButton.Text = "OPEN";
					}
					break;
				// Any status other than -1, 0 or 1 shows a gold LED and empty text.
				default:
					{
						shutterLed.State = Led.LedState.Gold;
						this.shutterText.Text = "";
						this.shutterButton.Text = "Open Enable";
					}
					break;
			}
			// The tooltip is picked by comparing the button caption, so the caption strings above
			// and this comparison must stay identical.
			if (this.shutterButton.Text == "Open Enable")
				toolTip.SetToolTip(this.shutterButton, "Click to Open Shutter if Gui's Open Shutter button is clicked");
			else
				toolTip.SetToolTip(this.shutterButton, "Click to Disable Shutter Open Enable");
		}

		protected virtual void UpdateKeySwitch()
		{
			// Only 1 and 0 change the display; any other value leaves the LED and text as they
			// were.
			switch (keySwitchStatus)
			{
				case 1:
					{
						keySwitchLed.State = Led.LedState.Green;
						this.keySwitchText.Text = "On";
					}
					break;
				case 0:
					{
						keySwitchLed.State = Led.LedState.Grey;
						this.keySwitchText.Text = "Off";
					}
					break;
				default: break;
			}
		}

		/// <summary>
		/// Joins the device fault string, the warning string and the GUI warnings into the faults
		/// text box, and sets the LED colour.
		/// </summary>
		protected virtual void UpdateFaultDisplay()
		{
			string guiWarnings = GuiWarningText();

			// Rebuilds when any source string has changed. It also rebuilds when the LED is still
			// gold or the text box is empty, so the first call fills the box even if nothing
			// changed.
			if (previousFaultString != faultString || previousWarningString != warningString ||
				previousGuiWarningText != guiWarnings ||
				faultsLed.State == Led.LedState.Gold || faultsText.Text.Length == 0)
			{
				this.previousFaultString = faultString;
				this.previousWarningString = warningString;
				this.previousGuiWarningText = guiWarnings;
				
				// "Unknown" and "None" both count as no problem. Example: fault "None", warning
				// "X", no GUI warnings gives yellow; any fault other than those two gives red,
				// whatever the warnings are.
				if ((faultString == "Unknown" || faultString == "None")
					&& (warningString == "Unknown" || warningString == "None") && guiWarnings == "")
					faultsLed.State = Led.LedState.Green;
				else if (faultString != "Unknown" && faultString != "None")
					faultsLed.State = Led.LedState.Red;
				else
					faultsLed.State = Led.LedState.Yellow;

				string newString = "";
				if (faultString != "Unknown" && faultString != "None")
				{
					newString = ParseFaultCodes(faultString);
				}
				if (warningString != "Unknown" && warningString != "None")
				{
					if (newString.Length > 0)
						newString += "\r\n";
					newString += ParseFaultCodes(warningString);
				}

				// report any GUI warnings
				//
				if (guiWarnings != "")
				{
					if (newString.Length > 0)
						newString += "\r\n";
					newString += guiWarnings;
				}

				// When nothing is reported the box reads "None", so its text is never empty after
				// a rebuild.
				if (newString.Length == 0)
					newString = "None";

				// The last new fault history is appended below a separator. The Last Updated line
				// appears only after OnNewData has seen that history change.
				if (lastFaultHistory != "None" && lastFaultHistory != "")
				{
					newString += "\r\n_______________\r\n";
					newString += "Log Access Level and Higher Last New Fault:\r\n";
					newString += ParseFaultCodes(lastFaultHistory);
					if (lastFaultDetected)
						newString += "\r\n" + "Last Updated: " + this.lastFaultTimestamp.ToLocalTime().ToString();
				}

				if (lastWarningHistory != "None" && lastWarningHistory != "")
				{
					newString += "\r\n_______________\r\n";
					newString += "Log Access Level and Higher Last New Warning:\r\n";
					newString += ParseFaultCodes(lastWarningHistory);
					if (lastWarningDetected)
						newString += "\r\n" + "Last Updated: " + this.lastWarningTimestamp.ToLocalTime().ToString();
				}

				// Setting the text and recalculating scrollbars only on a real change avoids
				// needless redraws.
				if (faultsText.Text != newString)
				{
					faultsText.Text = newString;
					UpdateFaultTextScrollBars();
				}
			}
		}

		/// <summary>
		/// Shows only the scrollbars the current text needs. It does nothing while the box has zero
		/// width or height.
		/// </summary>
		private void UpdateFaultTextScrollBars()
		{
			// choose the scrollbars the fault text needs
			int width = faultsText.Width;
			int height = faultsText.Height;
			if (width > 0 && height > 0)
			{
				Size tbSize = System.Windows.Forms.TextRenderer.MeasureText(this.faultsText.Text, this.Font);

				// Text taller than the client area (with one font size as a margin) needs a
				// vertical bar, and text wider than it needs a horizontal bar. The flag names are
				// reversed against the bar each one enables below.
				bool horizontal = faultsText.ClientSize.Height < (tbSize.Height + Convert.ToInt32(this.Font.Size));
				bool vertical = faultsText.ClientSize.Width < tbSize.Width;
				if (horizontal && vertical)
				{
					faultsText.ScrollBars = ScrollBars.Both;
					return;
				}

				if (!horizontal && !vertical)
				{
					faultsText.ScrollBars = ScrollBars.None;
					return;
				}

				if (horizontal && !vertical)
				{
					faultsText.ScrollBars = ScrollBars.Vertical;
					return;
				}

				if (!horizontal && vertical)
				{
					faultsText.ScrollBars = ScrollBars.Horizontal;
					return;
				}
			}
		}

		/// <summary>
		/// This base version ignores its argument and returns a fixed note. Because it is virtual,
		/// a derived form can replace it with real decoding.
		/// </summary>
		protected virtual string ParseFaultCodes(string faultString)
		{
			return " (Check Application Notes)";
		}

		/// <summary>
		/// Builds one line per set flag, separated by CRLF, in a fixed order. An empty result means
		/// there are no GUI warnings, which UpdateFaultDisplay tests for.
		/// </summary>
		protected virtual string GuiWarningText()
		{
			string guiWarningString = "";
			if (this.faultsActive)
			{
				if (guiWarningString.Length > 0)
					guiWarningString += "\r\n";
				guiWarningString += "Eeprom Problem? - Check Analog Power Supply, Sensor Input Voltage, and Real Time Clock.";
			}
			if (this.faultDisplayPending)
			{
				if (guiWarningString.Length > 0)
					guiWarningString += "\r\n";
				guiWarningString += "Source of Power Reset Unknown.";
			}
			if (this.isReleaseCandidate)
			{
				if (guiWarningString.Length > 0)
					guiWarningString += "\r\n";
				guiWarningString += "Power Loss Watchdog Reset Detected.";
			}
			if (this.graphEnabled)
			{
				if (guiWarningString.Length > 0)
					guiWarningString += "\r\n";
				guiWarningString += "Working Burn In Watchdog Reset Detected.";
			}
			if (this.mouseInsideMenu)
			{
				if (guiWarningString.Length > 0)
					guiWarningString += "\r\n";
				guiWarningString += "Lost Flash Key Access!";
			}
			if (this.commandPromptEnabled)
			{
				if (guiWarningString.Length > 0)
					guiWarningString += "\r\n";
				guiWarningString += "Personality Detected. Run Eeprom Wizard to set as Maintenance Eeprom.";
			}
			return guiWarningString;
		}

		protected virtual void commandPromptButton_Click(object sender, EventArgs e)
		{
			CreateTerminalForm();
		}

		/// <summary>
		/// The new form shares this form's MDI parent and icon, and is registered with AddForm to
		/// be placed below this one.
		/// </summary>
		private void ExportButton_Click(object sender, EventArgs e)
		{
			ExportForm exportForm = new ExportForm(this);
			exportForm.MdiParent = this.MdiParent;
			exportForm.Icon = this.Icon;
			exportForm.Show();
			AddForm(exportForm, BaseGuiForm.FormLocation.Below);
		}

		protected void DataTableButton_Click(object sender, EventArgs e)
		{
			// The wait cursor covers building and showing the data table form, which may take a
			// while.
			UseWaitCursor = true;
			DataTableForm dataTableForm = new DataTableForm(this);
			dataTableForm.MdiParent = this.MdiParent;
			dataTableForm.Icon = this.Icon;
			dataTableForm.Show();
			AddForm(dataTableForm, BaseGuiForm.FormLocation.Below); ;
			UseWaitCursor = false;
		}

		private void ScriptButton_Click(object sender, EventArgs e)
		{
			// The script form is opened with an empty string argument.
			CreateScriptForm("");
		}

		protected virtual void settingsButton_Click(object sender, EventArgs e)
		{
			ShowSettingsForm(new SettingsForm(this));
		}

		/// <summary>
		/// Shows the settings dialog modally and applies its results: password, layout restore,
		/// restart and word wrap.
		/// </summary>
		protected void ShowSettingsForm(SettingsForm settingsForm)
		{
			AccessLevel oldAccessLevel = dataLogger.accessLevel;

			SettingsForm sf = settingsForm;
			sf.Icon = this.Icon;

			sf.StartPosition = FormStartPosition.Manual;

			// new password information
			//
			sf.password = accessCode;

			// new context menu information
			//
			sf.contextMenuEnable = this.contextMenuEnable;

			// new WordWrap setting
			//
			int wwValue = (int)(Registry.GetValue(BaseGuiForm.toolNameKey, BaseGuiForm.wordWrapField, 0) ?? 0);
			bool oldWordWrap = (wwValue == 1);
			sf.extraOptionCheckBox.Checked = oldWordWrap;


			// This flag is set only while the modal dialog is open.
			settingsFormShown = true;
			DialogResult result;
			if (this.MdiParent == null)
			{
				// The dialog opens 20 pixels down and to the right of this form, or of the MDI
				// parent when there is one, and is owned by the same window.
				sf.Location = new Point(this.Left + 20, this.Top + 20);
				result = sf.ShowDialog(this);
			}
			else
			{
				sf.Location = new Point(MdiParent.Left + 20, MdiParent.Top + 20);
				result = sf.ShowDialog(this.MdiParent);
			}
			settingsFormShown = false;

			// The password is copied back whatever the dialog result was.
			accessCode = sf.password;

			// A restart request closes this form and skips every step below.
			if (sf.restartGui)
			{
				this.restartGui = true;
				this.Close();
				return;
			}

			// Crossing up into Expert level or higher from below schedules a clock check; staying
			// at the same level does not.
			if (oldAccessLevel < AccessLevel.Expert && dataLogger.accessLevel >= AccessLevel.Expert)
				clockCheckPending = true;

			// Repaints the display from the current data, since the access level or other settings
			// may have changed.
			OnNewData(dataLogger.paramsList);

			// restore windows setup from canned setup option
			//
			if (sf.restoreWindowsSetupFrom != "")
			{
				if (parentGuiForm == null)
					LoadLayout(sf.restoreWindowsSetupFrom, LayoutMode.Restored);
				else
					parentGuiForm.LoadLayout(sf.restoreWindowsSetupFrom, LayoutMode.Restored);
			}

			// reset wordwrap if new setting - no need to save/restore on non-applies
			if (sf.extraOptionCheckBox.Checked != oldWordWrap && result == DialogResult.OK)
			{
				this.terminalTextBox.WordWrap = sf.extraOptionCheckBox.Checked;
				foreach (GuiChildForm ccf in this.childFormsClosing)
				{
					if (ccf.KeepAlive && ccf.IsDisposed)
						continue;
					// An exact type match, so subclasses of TerminalForm are not updated.
					if (ccf.GetType() == typeof(TerminalForm))
						((TerminalForm)ccf).textBox.WordWrap = sf.extraOptionCheckBox.Checked;
				}
				foreach (GuiChildForm ccf in this.belowForms)
				{
					if (ccf.KeepAlive && ccf.IsDisposed)
						continue;
					if (ccf.GetType() == typeof(TerminalForm))
						((TerminalForm)ccf).textBox.WordWrap = sf.extraOptionCheckBox.Checked;
				}
				foreach (GuiChildForm ccf in this.aboveForms)
				{
					if (ccf.KeepAlive && ccf.IsDisposed)
						continue;
					if (ccf.GetType() == typeof(TerminalForm))
						((TerminalForm)ccf).textBox.WordWrap = sf.extraOptionCheckBox.Checked;
				}
				foreach (GuiChildForm ccf in this.activeChildForms)
				{
					if (ccf.KeepAlive && ccf.IsDisposed)
						continue;
					if (ccf.GetType() == typeof(TerminalForm))
						((TerminalForm)ccf).textBox.WordWrap = sf.extraOptionCheckBox.Checked;
				}

				if (sf.extraOptionCheckBox.Checked)
					Registry.SetValue(BaseGuiForm.toolNameKey, BaseGuiForm.wordWrapField, (int)1);
				else
					Registry.SetValue(BaseGuiForm.toolNameKey, BaseGuiForm.wordWrapField, (int)0);
			}
		}

		/// <summary>
		/// Opens the eeprom tool, depending on access level and whether a description thread is
		/// already running.
		/// </summary>
		private void EpromToolButton_Click(object sender, EventArgs e)
		{
			DialogResult dr = DialogResult.Yes;

			// if another instance of eeprom updater is currently running then don't bother with the wizard
			if (!dataLogger.eepromDescriptionThreadRunning)
			{
				if (dataLogger.accessLevel < AccessLevel.Expert)
				{
					dr = MessageBox.Show(this, "Selections are now available in the settings form to improve the experience" +
									" of your Eeprom Updater. You can modify font size, enable or disable some logging for" +
									" your email comments and log file, change your 'long email' so that an email logfile can" +
									" be sent in a .zip file external to your email body, and others options. Would you like to see these settings" +
									" now?", "Go to Settings Form?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

					// Below Expert level: Yes opens the settings dialog on its second tab; No runs
					// the tool's work hidden; Cancel does nothing.
					switch (dr)
					{
						case DialogResult.Yes:
							{
								new SettingsForm(this)
								   {
									   tabControl = {SelectedIndex = 1},
									   StartPosition = FormStartPosition.CenterParent
								   }.ShowDialog(this);
								// After Yes, dr stays Yes, so the Expert check below still opens
								// the eeprom form if the settings dialog raised the level to
								// Expert.
								OnNewData(dataLogger.paramsList);
							}
							break;
						case DialogResult.No:
							{
								epromToolButton.Enabled = false;
								var eepromForm = new EpromToolForm(this)
												{ MdiParent = this.MdiParent, Icon = this.Icon };

								eepromForm.Hide();
								// The background work method is called directly here, so it runs
								// on the UI thread, and the button stays disabled.
								eepromForm.backGroundWorker_DoWork(null, null);
							}
							break;
						default: break;
					}
				}

				// with an Expert access level or higher, unless cancelled, open the eeprom form
				if (dataLogger.accessLevel >= AccessLevel.Expert && dr != DialogResult.Cancel)
				{
					epromToolButton.Enabled = false;
					EpromToolForm eepromForm = new EpromToolForm(this);
					eepromForm.MdiParent = this.MdiParent;
					eepromForm.Icon = this.Icon;
					eepromForm.Show();
					AddForm(eepromForm, BaseGuiForm.FormLocation.Right);
				}
			}
			else
			{
				// another instance of the eeprom updater form is updating information for the eeprom form, speed it up

				dataLogger.acceleratEeepromDescriptionThread = true;

				MessageBox.Show(this, "In order for advanced guis and analysis scripts to know about your laser information stored on the eeprom " +
										" you must open the Eeprom Form. This is a good step to insure that a state is known for the laser." +
										" This is recommended when setting up a new cart or emailing comments to customer support.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		internal string GetWebPageButtonText()
		{
			return webPageButton.Text;
		}

		/// <summary>
		/// Opens the help web page for the connected product's family with the system's default
		/// handler. A product not listed does nothing.
		/// </summary>
		internal void ShowProductHelp(object sender, EventArgs e)
		{
			switch (dataLogger.productID)
			{
				case SqlCeWrapper.Products.Avia266:
				case SqlCeWrapper.Products.Avia355_14:
				case SqlCeWrapper.Products.Mopa355:
				case SqlCeWrapper.Products.Mopa532:
				case SqlCeWrapper.Products.Avia532:
				case SqlCeWrapper.Products.Avia355_10:
				case SqlCeWrapper.Products.Avia355_7:
				case SqlCeWrapper.Products.Avia355_X:
					Process.Start("http://www.laser-tools.example/OEM/Pages/AVIA.aspx");
					break;

				case SqlCeWrapper.Products.AviaNX355_40:
				case SqlCeWrapper.Products.AviaNX355_20:
				case SqlCeWrapper.Products.AviaNX355_10:
				case SqlCeWrapper.Products.AviaNX532_65:
				case SqlCeWrapper.Products.AviaNX532_36:
				case SqlCeWrapper.Products.AviaNX266_10:
				case SqlCeWrapper.Products.AviaNX1064_100:
				case SqlCeWrapper.Products.AviaNX1064_50:
				case SqlCeWrapper.Products.AviaNX355_25:
				case SqlCeWrapper.Products.AviaNX355_55:
				case SqlCeWrapper.Products.AviaNX355_30:
				case SqlCeWrapper.Products.AviaNX532_85:
				case SqlCeWrapper.Products.AviaNX532_45:
					Process.Start("http://www.laser-tools.example/OEM/Pages/AVIA_NX.aspx");
					break;

				case SqlCeWrapper.Products.AviaLX355:
				case SqlCeWrapper.Products.AviaLX532:
					Process.Start("http://www.laser-tools.example/OEM/Pages/AVIA_LX.aspx");
					break;

				case SqlCeWrapper.Products.VerdiDuo:
				case SqlCeWrapper.Products.VerdiUno:
					Process.Start("http://www.laser-tools.example/OEM/Pages/Verdi.aspx");
					break;

				case SqlCeWrapper.Products.Monaco:
				case SqlCeWrapper.Products.Monaco_Seed:
					Process.Start("http://www.laser-tools.example/OEM/Pages/MONACO.aspx");
					break;

				case SqlCeWrapper.Products.HyperNX:
					Process.Start("http://www.laser-tools.example/OEM/Pages/HYPER.aspx");
					break;

				case SqlCeWrapper.Products.VitesseDuo:
				case SqlCeWrapper.Products.VitesseUno:
					Process.Start("http://www.laser-tools.example/OEM/Pages/VITESSE.aspx");
					break;

				case SqlCeWrapper.Products.ChameleonUltra:
				case SqlCeWrapper.Products.ChameleonXR:
					Process.Start("http://www.laser-tools.example/OEM/Pages/CHAMELEON.aspx");
					break;

				case SqlCeWrapper.Products.Highlight:
				case SqlCeWrapper.Products.Highlight_FL:
				case SqlCeWrapper.Products.Highlight_D:
				case SqlCeWrapper.Products.Highlight_FAP:
					Process.Start("http://www.laser-tools.example/OEM/Pages/Highlight.aspx");
					break;

				default:
					break;
			}
		}

		protected virtual void emailAuthorButton_Click(object sender, EventArgs e)
		{
			// The shell passes the mailto link to the default mail handler.
			Process.Start("mailto:author@laser-tools.example");
		}

		private void HelpButton_Click(object sender, EventArgs e)
		{
			OpenHelpDocument();
		}

		/// <summary>
		/// Does nothing if the manual file cannot be found. With no remark it opens the manual
		/// directly.
		/// </summary>
		internal void OpenHelpDocument(string remark = null)
		{
			string manualFile;
			bool found = FindManualFile(out manualFile);

			if (found)
			{
				if (remark != null)
				{
					string outlookPath, arguments;
					// The installed lookup is tried first; the registered lookup runs only if that
					// fails. If neither finds the executable, the manual is opened instead.
					if (FindInstalledExecutable(out outlookPath) || FindRegisteredExecutable(out outlookPath))
					{
						// The command line joins the mail prefix, the address, and a body made of
						// the remark followed by the manual path.
						arguments = "/c ipm.note" + BaseGuiForm.mailTo + "author@laser-tools.example" + "&body=" + remark + manualFile + "&x-source=";
						Process.Start(outlookPath, arguments);
					}
					else
					{
						Process.Start(manualFile);
					}
				}
				else
				{
					Process.Start(manualFile);
				}
			}
		}

		/// <summary>
		/// Runs only when the intranet is reachable and the access level is Developer or higher.
		/// Each call moves the upgrade check forward by at most one stage.
		/// </summary>
		private void ProcessGuiState()
		{
			if (DataLogger.connectedToIntranet && dataLogger.accessLevel >= AccessLevel.Developer)
			{
				switch (this.connectionStage)
				{
					case BaseGuiForm.ConnectionStage.Idle:
						// Clearing this flag removes its line from GuiWarningText before the check
						// starts.
						this.mouseInsideMenu = false;
						this.connectionStage = BaseGuiForm.ConnectionStage.FetchFW_RevNumbersFromDX;
						// The upgrade check runs on its own thread. Stages other than Idle and
						// ProcessComplete are left for that work to move on.
						System.Threading.Thread upgradeThread = new System.Threading.Thread(this.CheckForUpgrade);
						upgradeThread.Start();
						break;
					case BaseGuiForm.ConnectionStage.ProcessComplete:
						this.connectionStage = BaseGuiForm.ConnectionStage.Idle;
						this.connectionReady = false;
						// Once the check is complete, the stage returns to Idle so a later call
						// can start a new check, and the fault display is rebuilt to pick up any
						// change in the GUI warnings.
						UpdateFaultDisplay();
						break;
					default:
						break;
				}
			}
		}


	}
}
