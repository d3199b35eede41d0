/*
 * Lets the user compare a chosen snapshot against the values in a caller-supplied list view and
 * push the differing values back to the instrument over the serial link. Picking a snapshot in the
 * combo box, or toggling the check box, rebuilds the local list of differences. The Restore button
 * then either re-sends those differences as commands in repeated passes, or, when the check box is
 * ticked, uploads the snapshot file by telnet and FTP and asks the device to fetch it. The
 * snapshots list and the combo box must stay index-aligned, because the selected combo index picks
 * both the snapshot entry and the source column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BaseGui
{
	public class SnapshotRestoreForm : Form
	{
		#region Member Variables

		/// <summary>
		/// Supplies the shared data logger and its access level, which gates check boxes, file
		/// restores and item selection.
		/// </summary>
		private BaseGuiForm baseGuiForm;
		private DataLogger dataLogger;

		/// <summary>
		/// Filled by the caller; Restore_File reads entry snapshotComboBox.SelectedIndex, so entry
		/// n must describe combo item n.
		/// </summary>
		public List<Snapshot> snapshots = new List<Snapshot>();
		/// <summary>
		/// Source rows: row 0 is skipped, the Text is the name, sub-item 1 the command, sub-item 2
		/// the compared value, and sub-items from 3 on hold one column per snapshot.
		/// </summary>
		private DraveLia.MyListView snapshotListView;
		/// <summary>
		/// Header-sized widths of columns 2 and 3, kept as minimums so content resizing never
		/// shrinks them below their headers.
		/// </summary>
		private int nameWidth = 0;
		private int valueWidth = 0;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label snapshotLabel;
		private System.Windows.Forms.Button doneButton;
		private System.Windows.Forms.Button restoreButton;
		private DraveLia.MyListView listView;
		private System.Windows.Forms.ColumnHeader nameHeader;
		private System.Windows.Forms.ColumnHeader listNameHeader;
		private System.Windows.Forms.ColumnHeader valueHeader;
		private System.Windows.Forms.ColumnHeader listValueHeader;
		public System.Windows.Forms.ComboBox snapshotComboBox;
		private System.Windows.Forms.CheckBox checkBoxChecked;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ColumnHeader resultHeader;
		private System.Windows.Forms.ToolTip checkBoxTooltip;

		#endregion

		#region Constructor

		public SnapshotRestoreForm(BaseGuiForm baseGuiForm, DraveLia.MyListView snapshotListView)
		{
			Font = baseGuiForm.Font;
			InitializeComponent();

			this.baseGuiForm = baseGuiForm;
			dataLogger = baseGuiForm.dataLogger;
			this.snapshotListView = snapshotListView;

			// Limited access shows the check box; Service access also enables per-row check boxes,
			// so unchecked rows are left out of a restore.
			checkBoxChecked.Visible = baseGuiForm.dataLogger.accessLevel >= AccessLevel.Limited;
			listView.CheckBoxes = baseGuiForm.dataLogger.accessLevel >= AccessLevel.Service;

			// Sizing to headers while the list is still empty records the narrowest width that
			// keeps each header readable.
			listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
			nameWidth = listView.Columns[2].Width;
			valueWidth = listView.Columns[3].Width;
		}

		#endregion

		#region Event Handlers

		private void New_Snapshot(object e, EventArgs f)
		{
			// Combo item 0 maps to source sub-item 3, item 1 to sub-item 4, and so on.
			var restoreOption = snapshotComboBox.SelectedIndex + 3;

			listView.Items.Clear();
			int page;
			// Starts at 1, so the first source row is never offered for restore.
			for (page = 1; page < snapshotListView.Items.Count; page++)
			{
				// A row is kept only if the snapshot column exists, is not empty and differs as
				// text from sub-item 2.
				if (snapshotListView.Items[page].SubItems.Count > restoreOption
					&& snapshotListView.Items[page].SubItems[2].Text != snapshotListView.Items[page].SubItems[restoreOption].Text
					&& snapshotListView.Items[page].SubItems[restoreOption].Text != "")
				{
					float num1, num2;
					// Text that differs but parses to the same float is dropped: "1.0" against "1"
					// gives 1 == 1, so the row is skipped; rows where either side fails to parse
					// are kept.
					if (!float.TryParse(snapshotListView.Items[page].SubItems[2].Text, out num1)
						|| !float.TryParse(snapshotListView.Items[page].SubItems[restoreOption].Text, out num2)
						|| num1 != num2)
					{
						string s = snapshotListView.Items[page].SubItems[1].Text.ToLower();
						// Commands mentioning serial, calibration or security are hidden unless
						// the check box is ticked.
						if (checkBoxChecked.Checked || (!s.Contains("[serial]") && !s.Contains("calibration") && !s.Contains("security")))
						{
							var item = new ListViewItem(snapshotListView.Items[page].Text);
							item.SubItems.Add(snapshotListView.Items[page].SubItems[1].Text);
							item.SubItems.Add(snapshotListView.Items[page].SubItems[2].Text);
							// Column 3 holds the snapshot value; Restore_Settings sends exactly
							// this text as the command argument.
							item.SubItems.Add(snapshotListView.Items[page].SubItems[restoreOption].Text);
							listView.Items.Add(item);
						}
					}
				}
			}

			if (listView.Items.Count > 0)
			{
				restoreButton.Enabled = true;
				listView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
				listView.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
				listView.AutoResizeColumn(2, ColumnHeaderAutoResizeStyle.ColumnContent);
				listView.AutoResizeColumn(3, ColumnHeaderAutoResizeStyle.ColumnContent);
				// Content sizing can make a column narrower than its header, so the widths
				// captured in the constructor act as a floor.
				if (listView.Columns[2].Width < nameWidth)
				{
					listView.Columns[2].Width = nameWidth;
				}
				if (listView.Columns[3].Width < valueWidth)
				{
					listView.Columns[3].Width = valueWidth;
				}

				// With Service access every offered row starts checked, so a restore includes all
				// rows unless the user unticks some.
				if (baseGuiForm.dataLogger.accessLevel >= AccessLevel.Service)
				{
					foreach (ListViewItem item in listView.Items)
					{
						item.Checked = true;
					}
				}
			}
			else
			{
				restoreButton.Enabled = false;
			}
		}

		/// <summary>
		/// Rebuilding matters because the check box changes which commands pass the filter.
		/// </summary>
		private void checkBoxChecked_CheckedChanged(object sender, EventArgs e)
		{
			New_Snapshot(sender, e);
		}
		
		/// <summary>
		/// The check box picks the file-based restore; otherwise values are re-sent one command at
		/// a time.
		/// </summary>
		private void restoreButton_Click(object e, EventArgs f)
		{
			if (checkBoxChecked.Checked)
			{
				Restore_File();
			}
			else
			{
				Restore_Settings();
			}
		}

		#endregion

		#region Public Methods
		#endregion

		#region Private Methods

		private void Restore_File()
		{
			// Indexes snapshots by the combo selection; if no snapshot is selected the index is
			// -1.
			var filename = snapshots[snapshotComboBox.SelectedIndex];

			// Below Advanced access only the two named snapshots may be restored this way;
			// anything else gets an error dialog.
			if (baseGuiForm.dataLogger.accessLevel >= AccessLevel.Advanced
				|| filename.name == "Secondary Snapshot"
				|| filename.name == "[New Config].txt")
			{
				// An empty path means the file is not held locally, so the device is asked to
				// fetch it by name without an upload.
				if (filename.path != "")
				{
					var newFilename = filename.name;
					if (newFilename.ToLower() == "[new config]")
					{
						newFilename += ".txt";
					}
					bool badName = false;
					// Compares case-insensitively with every other snapshot; a clash gets ".txt"
					// appended, so "Backup" becomes "Backup.txt" when another snapshot is already
					// called "backup".
					for (int n = 0; n < snapshots.Count; n++)
					{
						if (n != snapshotComboBox.SelectedIndex && snapshots[n].name.ToLower() == newFilename.ToLower())
						{
							badName = true;
							break;
						}
					}
					if (badName)
					{
						newFilename += ".txt";
					}
					// Only after a successful upload is the device asked to fetch the file; a
					// failed upload falls back to the command-by-command restore.
					if (Preserve_File(newFilename, filename.path))
					{
						Request_Download(newFilename);
					}
					else
					{
						Restore_Settings();
					}
				}
				else
				{
					Request_Download(filename.name);
				}
			}
			else
			{
				MessageBox.Show(this, "Only Secondary Snapshot and \"[New Config].txt\" are available because Service access is disabled.", "Security Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Cancel does nothing. OK sends FILE GET with the quoted name, and the form closes only
		/// when the reply contains "success" in any letter case. A failed transaction or any other
		/// reply is shown to the user.
		/// </summary>
		private void Request_Download(string sourceFile)
		{
			var result = MessageBox.Show(this, "Download original original configuration file?\r\n(Click \"Cancel\" to restore all values from backup or click \"OK\" to download original configuration file.)", "Restore", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
			if (result == DialogResult.OK)
			{
				var Parsable_freq = "FILE GET \"" + sourceFile + "\"";
				string Result;
				if (dataLogger.iSerial.Transaction(Parsable_freq, out Result))
				{
					if (!Result.ToLower().Contains("success"))
					{
						MessageBox.Show(this, "File download from DLE failed: \r\n \r\n" + Parsable_freq + "\r\n \r\n" + Result, "Restore", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						Close();
					}
				}
				else
				{
					MessageBox.Show(this, "File download from DLE failed: \r\n \r\n" + Parsable_freq, "Restore", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

			}
		}

		/// <summary>
		/// The first dialog is the only way to abort. Items are then sent in up to five passes
		/// under the comms mutex, each pass retrying only items that failed before.
		/// </summary>
		private void Restore_Settings()
		{
			var result1 = MessageBox.Show(this, "Restore calibration and settings from the secondary snapshot?", "Restore", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
			if (result1 == DialogResult.OK)
			{
				var result2 = MessageBox.Show(this, "Restoring this file will clear all current Instrument Settings. Are you sure you want to continue?", "Restore", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result2 == DialogResult.Yes)
				{
					var dt = DateTime.Now;
					var ts = dt.ToString("dd.HHmmss");
					string Result;
					// Both timestamp commands get "20" followed by day and time, so the 5th at
					// 14:03:09 sends "2005.140309".
					dataLogger.iSerial.Transaction("TimeStampLTCmd 20" + ts, out Result);
					dataLogger.iSerial.Transaction("TimeStampHTCmd 20" + ts, out Result);
				}
				if (dataLogger.iSerial.GetMutex())
				{
					dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.Comms2, "Reserving Communications for restore");
					int oldMutexTimeout;
					int oldHeartbeat;
					// Extends the mutex timeout to 60 000 ms for the multi-pass restore; the old
					// timeout and heartbeat are put back before the mutex is released.
					dataLogger.ExtendMutexTimout(60 * 1000, out oldMutexTimeout, out oldHeartbeat);
					int pass = 0;
					int count;
					// An entry becomes true once its item is restored or excluded, and true
					// entries are never sent again.
					var errors = new bool[listView.Items.Count];
					// Recovery commands sent after certain replies; only the keys are used, and
					// the map keeps each one once.
					var list = new Dictionary<string, int>();
					for (int n = 0; n < listView.Items.Count; n++)
					{
						errors[n] = false;
					}
					do
					{
						// Counts items that failed in this pass; a pass with no failures ends the
						// loop early.
						count = 0;
						dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.Comms2, "Restore Pass " + (pass + 1));
						for (int n = 0; n < listView.Items.Count; n++)
						{
							if (listView.Items[n].SubItems[3].Text != "")
							{
								if (baseGuiForm.dataLogger.accessLevel >= AccessLevel.Service && !listView.Items[n].Checked)
								{
									errors[n] = true;
								}
								if (!errors[n])
								{
									// On the fourth pass the recovery commands collected so far
									// are sent again before an item, and the map is cleared.
									if (pass == 3)
									{
										foreach (string s in list.Keys)
										{
											dataLogger.iSerial.SendCommand(s);
										}
										list.Clear();
									}
									// TimeStampLTCmd is held back until the fourth pass; in other
									// passes it is only logged as skipped.
									if (listView.Items[n].Text != "TimeStampLTCmd" || pass == 3 && listView.Items[n].Text == "TimeStampLTCmd")
									{
										var Parsable_cmd = listView.Items[n].Text + " " + listView.Items[n].SubItems[3].Text;
										string Result;
										if (dataLogger.iSerial.Transaction(Parsable_cmd, out Result))
										{
											dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.Comms2, "Send: \"" + Parsable_cmd + "\", Got: \"" + Result);
											// An empty reply means the command was accepted; any
											// other text is shown in the result column and counted
											// as a failure.
											if (Result != "")
											{
												// Some tings will not restore because the command is being effected by other commands or conditions
												listView.AddSubItem(n, 4, Result);
												count++;
												if (Result == "Couldn't parse reference frequency")
												{
													// Only when ':' comes before ',' is the first comma
													// replaced: "X a:b,c" becomes "X a:b, [Disable
													// Fallback]c". An empty reply to that retry marks
													// the item restored and takes it off the failure
													// count.
													var start = Parsable_cmd.IndexOf(':');
													var end = Parsable_cmd.IndexOf(',');
													if (start > 0 && end > 0 && end > start)
													{
														Parsable_cmd = Parsable_cmd.Substring(0, end) + ", [Disable Fallback]" + Parsable_cmd.Substring(end + 1);
														if (dataLogger.iSerial.Transaction(Parsable_cmd, out Result) && Result == "")
														{
															listView.AddSubItem(n, 4, "Restored");
															errors[n] = true;
															count--;
														}
													}
												}
												// Both replies trigger a command meant to let the
												// failed item succeed on a later pass, and the
												// command is remembered for the fourth pass.
												if (Result.Contains("Can't change laser delay while warming up"))
												{
													dataLogger.iSerial.SendCommand("EndWarmUpCmd");
													if (!list.ContainsKey("EndWarmUpCmd"))
													{ list.Add("EndWarmUpCmd", 0); }
												}
												else if (Result.Contains("Goto Standby mode"))
												{
													dataLogger.iSerial.SendCommand("LaserOnCmd");
													if (!list.ContainsKey("LaserOnCmd"))
													{ list.Add("LaserOnCmd", 0); }
												}
												if (Result.Contains("Wrong PSync Status") && Parsable_cmd.StartsWith("StateParamCmd"))
												{
													// Keeps only the colon-separated middle fields:
													// "StateParamCmd x:a:b:c" becomes "StateParamCmd
													// 0,a,b". Its reply is only logged.
													var final = "StateParamCmd 0";
													var items = Parsable_cmd.Split(':');
													for (int k = 1; k < items.Length - 1; k++)
													{
														final += "," + items[k];
													}
													string Result2;
													dataLogger.iSerial.Transaction(final, out Result2);
													dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.Comms2, "Send: \"" + final + "\", Got: \"" + Result2);
												}
											}
											else
											{
												listView.AddSubItem(n, 4, "Restored");
												errors[n] = true;
											}
										}
										else
										{
											dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.Comms2, "Send: \"" + Parsable_cmd + "\", No Answer.");
											// No answer counts as a failure and is retried on the
											// next pass.
											listView.AddSubItem(n, 4, "Not Restored");
											count++;
										}
									}
									else
									{
										dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.Comms2, "Skipped Restoring \"" + listView.Items[n].Text + "\" Pass " + (pass + 1));
									}
								}
							}
							else
							{
								// An item with no snapshot value is labelled but never sent or
								// counted.
								listView.AddSubItem(n, 4, "Not Saved");
							}
						}
						listView.AutoResizeColumn(4, ColumnHeaderAutoResizeStyle.ColumnContent);
					} while (++pass < 5 && count > 0);
					dataLogger.DebugText(CommsLibrary.NotificationDetails.Level.Comms2, "Restore cycles complete");
					dataLogger.RestoreMutexTimeout(oldMutexTimeout, oldHeartbeat);
					dataLogger.iSerial.ReleaseMutex();
					// Holds the failures from the last pass run.
					if (count > 0)
					{
						MessageBox.Show(this, "Some settings did not restore. Suggest ^ TecCtrlCmd 183 ^ be used to \"bump\" wavelength tuning voltages to expected value.", "Restore", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}
				else
				{
					// Shown when the comms mutex could not be taken; nothing was sent.
					MessageBox.Show(this, "Restore was not successful. Please check Communications Log Window for details.", "Restore", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Returns true only when the connection is Ethernet or UsbEP, the local path has the
		/// expected extension, the product maps to a folder, the FTP dialog returns OK and the
		/// final telnet reply matches in lower case. Any exception also yields false.
		/// </summary>
		private bool Preserve_File(string newFilename, string path)
		{
			bool success = false;
			UseWaitCursor = true;
			if ((dataLogger.connectionMode == DataLogger.ConnectionModes.Ethernet || dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP)
				&& path != "" && path.ToLower().EndsWith("<extension>"))
			{
				string localFilename = Path.GetFileName(path);
				// The server name gets the same extension as the local file if it lacks it.
				if (!newFilename.ToLower().EndsWith("<extension>"))
				{
					newFilename += "<extension>";
				}
				try
				{
					string productFolder;
					// Products not listed leave the folder empty, which skips the transfer and
					// returns false.
					switch (dataLogger.productID)
					{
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
							productFolder = "<avia nx folder>";
							break;
						case SqlCeWrapper.Products.Monaco:
						case SqlCeWrapper.Products.Monaco_LPS:
						case SqlCeWrapper.Products.Monaco_Seed:
							productFolder = "<monaco folder>";
							break;
						case SqlCeWrapper.Products.HyperNX:
							productFolder = "<hyper nx folder>";
							break;
						case SqlCeWrapper.Products.AviaLX355:
						case SqlCeWrapper.Products.AviaLX532:
							productFolder = "<avia lx folder>";
							break;
						case SqlCeWrapper.Products.MonacoHX:
						case SqlCeWrapper.Products.MonacoHX_LPS:
						case SqlCeWrapper.Products.MonacoHX_Seed:
							productFolder = "<monaco hx folder>";
							break;
						case SqlCeWrapper.Products.MonacoHE:
						case SqlCeWrapper.Products.MonacoHE_LPS:
						case SqlCeWrapper.Products.MonacoHE_Seed:
							productFolder = "<monaco he folder>";
							break;
						case SqlCeWrapper.Products.MonacoLM:
						case SqlCeWrapper.Products.MonacoLM_LPS:
						case SqlCeWrapper.Products.MonacoLM_Seed:
							productFolder = "<monaco folder>";
							break;
						default:
							productFolder = "";
							break;
					}
					if (productFolder != "")
					{
						// Telnet on port 24 runs two preparatory commands, each followed by
						// reading its reply, before the FTP upload.
						var telnet = new MinimalisticTelnet.TelnetConnection(dataLogger.ipPort.IPAddress, 24);
						telnet.Login("<user>", "<password>", 1000);
						telnet.WriteLine("<command 1>");
						telnet.Read();
						telnet.WriteLine("<command 2 start>" + newFilename + "<command end>");
						telnet.Read();
						// Placed just down and right of this form; up to five retries are allowed
						// for the upload.
						var ftpForm = new DraveLia.FtpForm(Font)
						{
							mode = DraveLia.FtpForm.Mode.Ftp,
							direction = DraveLia.FtpForm.Direction.Upload,
							retries = 5,
							userName = "<user>",
							password = "<password>",
							server = dataLogger.ipPort.IPAddress,
							localFilename = localFilename,
							localFolder = Path.GetDirectoryName(path),
							serverFilename = newFilename,
							serverFolder = "<server folder>",
							StartPosition = FormStartPosition.Manual,
							Location = new Point(Left + 20, Top + 20)
						};
						if (ftpForm.ShowDialog(this) == DialogResult.OK)
						{
							// Names both the uploaded file and the product folder; the reply
							// decides the result.
							telnet.WriteLine("<command 3 start>" + newFilename + "<command 3 middle>" + productFolder + "<command 3 target>" + newFilename + "<command end>");
							if (telnet.Read().ToLower() == "<ok reply>")
							{
								success = true;
							}
						}
					}
				}
				catch (Exception)
				{
				}
			}
			// Reached on every path, including after a caught exception, so the wait cursor is
			// always cleared.
			UseWaitCursor = false;
			return success;
		}
		#endregion

		#region Additional Form Stuff
		/// <summary>
		/// A path-less snapshot exists only on the device by name; a snapshot with a path can be
		/// uploaded from disk first.
		/// </summary>
		public class Snapshot
		{
			public string name = "";
			public string path = "";

			public Snapshot(string name)
			{
				this.name = name;
				this.path = "";
			}
			
			public Snapshot(string name, string path)
			{
				this.name = name;
				this.path = path;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.snapshotComboBox = new System.Windows.Forms.ComboBox();
			this.snapshotLabel = new System.Windows.Forms.Label();
			this.doneButton = new System.Windows.Forms.Button();
			this.restoreButton = new System.Windows.Forms.Button();
			this.listView = new DraveLia.MyListView();
			this.nameHeader = new System.Windows.Forms.ColumnHeader();
			this.listNameHeader = new System.Windows.Forms.ColumnHeader();
			this.valueHeader = new System.Windows.Forms.ColumnHeader();
			this.listValueHeader = new System.Windows.Forms.ColumnHeader();
			this.resultHeader = new System.Windows.Forms.ColumnHeader();
			this.checkBoxChecked = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.checkBoxTooltip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// snapshotComboBox
			// 
			this.snapshotComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.snapshotComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.snapshotComboBox.FormattingEnabled = true;
			this.snapshotComboBox.Location = new System.Drawing.Point(70, 12);
			this.snapshotComboBox.Name = "snapshotComboBox";
			this.snapshotComboBox.Size = new System.Drawing.Size(312, 21);
			this.snapshotComboBox.TabIndex = 0;
			this.snapshotComboBox.SelectedIndexChanged += new System.EventHandler(this.New_Snapshot);
			// 
			// snapshotLabel
			// 
			this.snapshotLabel.AutoSize = true;
			this.snapshotLabel.Location = new System.Drawing.Point(12, 15);
			this.snapshotLabel.Name = "snapshotLabel";
			this.snapshotLabel.Size = new System.Drawing.Size(52, 13);
			this.snapshotLabel.TabIndex = 1;
			this.snapshotLabel.Text = "Snapshot:";
			// 
			// doneButton
			// 
			this.doneButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.doneButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.doneButton.Location = new System.Drawing.Point(307, 227);
			this.doneButton.Name = "doneButton";
			this.doneButton.Size = new System.Drawing.Size(75, 23);
			this.doneButton.TabIndex = 4;
			this.doneButton.Text = "Cancel";
			this.doneButton.UseVisualStyleBackColor = true;
			// 
			// restoreButton
			// 
			this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.restoreButton.Location = new System.Drawing.Point(226, 227);
			this.restoreButton.Name = "restoreButton";
			this.restoreButton.Size = new System.Drawing.Size(75, 23);
			this.restoreButton.TabIndex = 3;
			this.restoreButton.Text = "Restore";
			this.restoreButton.UseVisualStyleBackColor = true;
			this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
			// 
			// listView
			// 
			this.listView.AllowColumnReorder = true;
			this.listView.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameHeader,
            this.listNameHeader,
            this.valueHeader,
            this.listValueHeader,
            this.resultHeader});
			this.listView.DoubleClickActivation = false;
			this.listView.FullRowSelect = true;
			this.listView.GridLines = true;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(15, 55);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(367, 164);
			this.listView.TabIndex = 5;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			// 
			// nameHeader
			// 
			this.nameHeader.Text = "Name";
			// 
			// listNameHeader
			// 
			this.listNameHeader.Text = "Command";
			// 
			// valueHeader
			// 
			this.valueHeader.Text = "Snapshot Value";
			// 
			// listValueHeader
			// 
			this.listValueHeader.Text = "Current Value";
			// 
			// resultHeader
			// 
			this.resultHeader.Text = "Restore Result";
			// 
			// checkBoxChecked
			// 
			this.checkBoxChecked.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBoxChecked.AutoSize = true;
			this.checkBoxChecked.Location = new System.Drawing.Point(15, 231);
			this.checkBoxChecked.Name = "checkBoxChecked";
			this.checkBoxChecked.Size = new System.Drawing.Size(124, 17);
			this.checkBoxChecked.TabIndex = 6;
			this.checkBoxChecked.Text = "Restore Only Tuning";
			this.checkBoxTooltip.SetToolTip(this.checkBoxChecked, "Restore File is ignored");
			this.checkBoxChecked.UseVisualStyleBackColor = true;
			this.checkBoxChecked.Visible = false;
			this.checkBoxChecked.CheckedChanged += new System.EventHandler(this.checkBoxChecked_CheckedChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 39);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(254, 13);
			this.label1.TabIndex = 7;
			this.label1.Text = "Double click items in the list to change snapshot values:";
			// 
			// SnapshotRestoreForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.doneButton;
			this.ClientSize = new System.Drawing.Size(394, 262);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkBoxChecked);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.doneButton);
			this.Controls.Add(this.restoreButton);
			this.Controls.Add(this.snapshotLabel);
			this.Controls.Add(this.snapshotComboBox);
			this.MinimumSize = new System.Drawing.Size(410, 300);
			this.Name = "SnapshotRestoreForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Restore Device";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
