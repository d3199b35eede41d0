/*
 * Shows the laser's EEPROM settings in three table controls (general entries, max energy,
 * waveplate limits) and four LBO temperature setpoint text boxes, and moves these values between
 * the laser, over the logger's serial link, and a text file. Assigning Logger starts a refresh:
 * each table is rebuilt and asked to read from hardware, and the LBO values are read by switching
 * the laser between 355 and 532 mode and then back. Open, Save As and Upload stay disabled until
 * all three tables have raised DataReady, which three flags track. Save writes the tables and then
 * the LBO lines to one file, and Open reads them back in the same order. Mode changes block the
 * calling thread, polling once a second until the mode matches or a 3 second timer sets
 * ModeSwitchTimeout.
 */
#region Using Directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;

#endregion

namespace TaliskerGui
{
    /// <summary>
    /// Panel for retrieving, uploading, saving and loading the laser EEPROM settings.
    /// </summary>
	public class EEPROMSettingsPanel : System.Windows.Forms.UserControl
	{
		#region Private Declarations
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button Open_button;
		private System.Windows.Forms.Button SaveAs_button;
		private System.Windows.Forms.Button Upload_button;
		private System.Windows.Forms.Button Refresh_button;
		private IxdeTor.CurveTableControl TaliskerEEPROM_TableControl;
		private System.Windows.Forms.OpenFileDialog TaliskerEEPROM_openFileDialog;
		private System.Windows.Forms.SaveFileDialog TaliskerEEPROM_saveFileDialog;
		private IxdeTor.CurveTableControl MaxEnergyTable;
		private System.Windows.Forms.Label Main_label;
		private System.Windows.Forms.Label ME_label;
		private System.Windows.Forms.Label WP_label;
		private IxdeTor.CurveTableControl WaveplateTable;
		private System.Windows.Forms.Label HarmonicsSetpoint_label;
		private System.Windows.Forms.TextBox LBO2_532_textBox;
		private System.Windows.Forms.Label LBO2_532_label;
		private System.Windows.Forms.TextBox LBO2_355_textBox;
		private System.Windows.Forms.Label LBO2_355_label;
		private System.Windows.Forms.TextBox LBO1_532_textBox;
		private System.Windows.Forms.Label LBO1_532_label;
		private System.Windows.Forms.TextBox LBO1_355_textBox;
		private System.Windows.Forms.Label LBO1_355_label;
		/// <summary>
		/// Set by the shared DataReady handler for the general table; the buttons come back only
		/// when this and the two flags below are all true.
		/// </summary>
		private bool EPROMDataSetReady;
		private bool MEDataSetReady;
		private bool WPDataSetReady;
		private BaseGui.DataLogger logger;
		/// <summary>
		/// Chooses the MaxEnergy row count on refresh and is also copied into
		/// IxdeTor.MaxEnergyRow.LaserModel, so set it before assigning Logger.
		/// </summary>
		public int LaserModel;
		/// <summary>
		/// Cleared at the start of each ModeChange and set by the timer callback, which runs on a
		/// thread pool thread, so the polling loop sees it change while it sleeps.
		/// </summary>
		public bool ModeSwitchTimeout;
		#endregion

		#region Public Interfaces
        /// <summary>
        /// Write-only: assigning a logger runs a full refresh at once, so its serial link must
        /// already be usable.
        /// </summary>
        public BaseGui.DataLogger Logger
        {
            set
            {
                logger = value;
                Refresh_EEPROMSettings_buttonClick(this, new System.EventArgs());
            }
        }
        #endregion

		#region Creators/Destructors
        public EEPROMSettingsPanel()
        {
            
            InitializeComponent();
           
        }
		#endregion

		#region Form Handlers
		private void EEPROMSettingsPanel_Load(object sender, System.EventArgs e)
		{
			// All three tables share one DataReady handler, which tells them apart by sender.
			TaliskerEEPROM_TableControl.DataReady += new IxdeTor.CurveTableControl.DataReadyEvent(TaliskerEEPROM_TableControl_DataReady);
			MaxEnergyTable.DataReady += new IxdeTor.CurveTableControl.DataReadyEvent(TaliskerEEPROM_TableControl_DataReady);
			WaveplateTable.DataReady += new IxdeTor.CurveTableControl.DataReadyEvent(TaliskerEEPROM_TableControl_DataReady);
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Refresh_button itself is left enabled here; only Upload disables it.
		/// </summary>
		private void Refresh_EEPROMSettings_buttonClick(object sender, System.EventArgs e)
		{
			// Disable other buttons
			Open_button.Enabled = false;
			SaveAs_button.Enabled = false;
			Upload_button.Enabled = false;

			// Reset the "data-ready" flags
			EPROMDataSetReady = false;
			MEDataSetReady = false;
			WPDataSetReady = false;

			// Set reference and update TaliskerEEPROMPanel
			TaliskerEEPROM_TableControl.reference = logger;

            // The row count comes from IxdeTor.TaliskerEEPROMRow.EEPROMEntries and replaces the
            // designer's value of 29.
            TaliskerEEPROM_TableControl.CurvePoints = IxdeTor.TaliskerEEPROMRow.EEPROMEntries;

            // Reference and row count are set before RegenerateTable and ForceHardwareRetrieve,
            // the same order used for the other two tables.
            TaliskerEEPROM_TableControl.RegenerateTable();
            TaliskerEEPROM_TableControl.ForceHardwareRetrieve();


			// Set before MaxEnergyTable is rebuilt below.
			IxdeTor.MaxEnergyRow.LaserModel = LaserModel;

			// Set reference and update MaxEnergyTable
			if(LaserModel > 1)	// If laser #2 .. #7
			{
				// Examples: LaserModel 3 gives 13 rows, 6 gives 15, and 1 or any lower value gives
				// 7.
				MaxEnergyTable.CurvePoints = 13;
				if(LaserModel > 4)	// If laser #5 .. #7
				{
					MaxEnergyTable.CurvePoints = 15;
				}
			}
			else	// If laser #1
			{
				MaxEnergyTable.CurvePoints = 7;
			}
			MaxEnergyTable.reference = logger;
			MaxEnergyTable.RegenerateTable();
			MaxEnergyTable.ForceHardwareRetrieve();

			// Set reference and update WaveplateTable
			WaveplateTable.reference = logger;
			WaveplateTable.RegenerateTable();
			WaveplateTable.ForceHardwareRetrieve();

			// Refresh the LBO Temperature Settings
			RefreshLBOSettings();
		}

		private void TaliskerEEPROM_TableControl_DataReady(object sender, EventArgs e)
		{
			// Separate ifs rather than else-if; a second event from the same table just sets its
			// flag again and adds nothing.
			if(sender == TaliskerEEPROM_TableControl) EPROMDataSetReady = true;
			if(sender == MaxEnergyTable) MEDataSetReady = true;
			if(sender == WaveplateTable) WPDataSetReady = true;

			// Events may arrive in any order; the buttons return only once each table has reported
			// since the flags were last cleared.
			if(EPROMDataSetReady && MEDataSetReady && WPDataSetReady)
			{
				Open_button.Enabled = true;
				SaveAs_button.Enabled = true;
				Upload_button.Enabled = true;
				Refresh_button.Enabled = true;
			}
		}

        private void Upload_EEPROMSettings_buttonClick(object sender, System.EventArgs e)
		{
			// Disable buttons
			Open_button.Enabled = false;
			SaveAs_button.Enabled = false;
			Upload_button.Enabled = false;
			Refresh_button.Enabled = false;
			// Flags are cleared so the DataReady events raised by the updates below must all
			// arrive again before the buttons return.
			EPROMDataSetReady = false;
			MEDataSetReady = false;
			WPDataSetReady = false;

			// Update all settings to Talisker -- callback event returns once all tables have been updated...
			TaliskerEEPROM_TableControl.ForceHardwareUpdate();
			MaxEnergyTable.ForceHardwareUpdate();
			WaveplateTable.ForceHardwareUpdate();

			// Upload the LBO Temperature Settings
			UploadLBOSettings();
		}

        private void SaveAs_EEPROMSettings_buttonClick(object sender, System.EventArgs e)
		{
			// The file layout is fixed: general table, MaxEnergy table, Waveplate table, then four
			// LBO lines; Open reads in that same order, so changing one side means changing the
			// other.
			TaliskerEEPROM_saveFileDialog.Filter = "Text file (.txt)|*.txt";
			DialogResult dr = TaliskerEEPROM_saveFileDialog.ShowDialog();
			if (dr == DialogResult.OK) 
			{
				String file = TaliskerEEPROM_saveFileDialog.FileName;
				// This StreamWriter constructor overwrites any existing file at that path.
				System.IO.StreamWriter writer = new System.IO.StreamWriter(file);
				System.IO.TextWriter iWriter = writer;  // In order to send to functions

				TaliskerEEPROM_TableControl.ForceFileUpdate(iWriter);
				MaxEnergyTable.ForceFileUpdate(iWriter);
				WaveplateTable.ForceFileUpdate(iWriter);

				SaveAsLBOSettings(writer);

				// Close flushes the buffered text to the file.
				writer.Close();
			}
		}

        private void Open_EEPROMSettings_buttonClick(object sender, System.EventArgs e)
		{
			DialogResult dr = TaliskerEEPROM_openFileDialog.ShowDialog();
			if (dr == DialogResult.OK) 
			{
				String file = TaliskerEEPROM_openFileDialog.FileName;
				System.IO.StreamReader reader = new System.IO.StreamReader(file);
				System.IO.TextReader iReader = reader;  // In order to send to functions
				reader.BaseStream.Position = 0;

				// The tables read one after another from the same reader, each going on from where
				// the last stopped, and OpenLBOSettings scans whatever remains.
				TaliskerEEPROM_TableControl.ForceFileRetrieve(iReader);
				MaxEnergyTable.ForceFileRetrieve(iReader);
				WaveplateTable.ForceFileRetrieve(iReader);

				// OpenLBOSettings casts its reader to StreamReader, so it must be given one.
				OpenLBOSettings(iReader);

				reader.Close();
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Returns at once with no logger and leaves the text boxes unchanged. It reads the two
		/// temperatures for the current mode, switches to the other mode, reads that pair, and then
		/// restores the starting mode.
		/// </summary>
		private void RefreshLBOSettings()
		{
			if(logger == null) return;

			// Change Cursor
			Cursor.Current = Cursors.WaitCursor;

			String currMode;

			// Disable LBO setpoints if "no harmonics"
			logger.iSerial.GetParam("?MODE", out currMode);
			if(currMode == "Harmonics not connected")
			{
				LBO1_355_label.Enabled = false;
				LBO1_355_textBox.Enabled = false;
				LBO1_532_label.Enabled = false;
				LBO1_532_textBox.Enabled = false;
				LBO2_355_label.Enabled = false;
				LBO2_355_textBox.Enabled = false;
				LBO2_532_label.Enabled = false;
				LBO2_532_textBox.Enabled = false;
				return;
			}
			// Disable LBO setpoints if 1064nm...and, we can't get out of that mode
			if((currMode == "1064") && (!ModeChange("355")))
			{
				LBO1_355_label.Enabled = false;
				LBO1_355_textBox.Enabled = false;
				LBO1_532_label.Enabled = false;
				LBO1_532_textBox.Enabled = false;
				LBO2_355_label.Enabled = false;
				LBO2_355_textBox.Enabled = false;
				LBO2_532_label.Enabled = false;
				LBO2_532_textBox.Enabled = false;
				return;
			}
			LBO1_355_label.Enabled = true;
			LBO1_355_textBox.Enabled = true;
			LBO1_532_label.Enabled = true;
			LBO1_532_textBox.Enabled = true;
			LBO2_355_label.Enabled = true;
			LBO2_355_textBox.Enabled = true;
			LBO2_532_label.Enabled = true;
			LBO2_532_textBox.Enabled = true;

			String currModeDigit;
			Single temp1;
			Single temp2;

			// "1064" joins the 355 branch because of the switch made above.
			if((currMode == "355") || (currMode == "1064"))
			{
				// We're in 355 mode, so we can read from the Talisker controller and do mode changes to get other settings.
				logger.iSerial.GetParam("HARM:?LBO1T", out temp1);
				LBO1_355_textBox.Text = temp1.ToString();
				logger.iSerial.GetParam("HARM:?LBO2T", out temp1);
				LBO2_355_textBox.Text = temp1.ToString();

				// Switch to 532 mode
				if(ModeChange("532"))
				{
					logger.iSerial.GetParam("HARM:?LBO1T", out temp1);
					LBO1_532_textBox.Text = temp1.ToString();
					logger.iSerial.GetParam("HARM:?LBO2T", out temp1);
					LBO2_532_textBox.Text = temp1.ToString();
				}
				else
				{
					// If the switch fails, "N/A" replaces the 532 values in both boxes.
					LBO1_532_textBox.Text = LBO2_532_textBox.Text = "N/A";
				}
			}
			else
			{
				// We're in 532 mode, so we can read from the Talisker controller and do mode changes to get other settings.
				logger.iSerial.GetParam("HARM:?LBO1T", out temp2);
				LBO1_532_textBox.Text = temp2.ToString();
				logger.iSerial.GetParam("HARM:?LBO2T", out temp2);
				LBO2_532_textBox.Text = temp2.ToString();

				// Switch to 355 mode
				if(ModeChange("355"))
				{
					logger.iSerial.GetParam("HARM:?LBO1T", out temp2);
					LBO1_355_textBox.Text = temp2.ToString();
					logger.iSerial.GetParam("HARM:?LBO2T", out temp2);
					LBO2_355_textBox.Text = temp2.ToString();
				}
				else
				{
					LBO1_355_textBox.Text = LBO2_355_textBox.Text = "N/A";
				}
			}

			// Get current mode and put mode back to what it was
			logger.iSerial.GetParam("?MODE", out currModeDigit);
			// Example: starting in 532, the code switches to 355, ?MODE returns "355", which
			// differs from "532", so ModeChange("532") is issued. Starting in 1064 ends with a
			// switch back to "1064".
			if(currMode != currModeDigit) ModeChange(currMode);

			// All done!!
			Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Follows the same mode checks and enabling as RefreshLBOSettings, but sends HARM:LBO1T=
		/// and HARM:LBO2T= with each text box's text exactly as typed.
		/// </summary>
		private void UploadLBOSettings()
		{
			// Change Cursor
			Cursor.Current = Cursors.WaitCursor;

			// Disable LBO setpoints if "no harmonics"
			String currMode;
			logger.iSerial.GetParam("?MODE", out currMode);
			if(currMode == "Harmonics not connected")
			{
				LBO1_355_label.Enabled = false;
				LBO1_355_textBox.Enabled = false;
				LBO1_532_label.Enabled = false;
				LBO1_532_textBox.Enabled = false;
				LBO2_355_label.Enabled = false;
				LBO2_355_textBox.Enabled = false;
				LBO2_532_label.Enabled = false;
				LBO2_532_textBox.Enabled = false;
				return;
			}
			// Disable LBO setpoints if 1064nm ...and, we can't get out of that mode
			if((currMode == "1064") && (!ModeChange("355")))
			{
				LBO1_355_label.Enabled = false;
				LBO1_355_textBox.Enabled = false;
				LBO1_532_label.Enabled = false;
				LBO1_532_textBox.Enabled = false;
				LBO2_355_label.Enabled = false;
				LBO2_355_textBox.Enabled = false;
				LBO2_532_label.Enabled = false;
				LBO2_532_textBox.Enabled = false;
				return;
			}
			LBO1_355_label.Enabled = true;
			LBO1_355_textBox.Enabled = true;
			LBO1_532_label.Enabled = true;
			LBO1_532_textBox.Enabled = true;
			LBO2_355_label.Enabled = true;
			LBO2_355_textBox.Enabled = true;
			LBO2_532_label.Enabled = true;
			LBO2_532_textBox.Enabled = true;

			// Change to 355 mode and upload values
			if((currMode == "355") || (currMode == "1064"))
			{
				// We're in 355 mode, so we can upload to the Talisker controller and do mode changes to set other settings.
				logger.iSerial.SendCommand("HARM:LBO1T=" + LBO1_355_textBox.Text);
				// Sent while still in the starting mode (or in 355 after leaving 1064), before any
				// further switch.
				logger.iSerial.SendCommand("HARM:LBO2T=" + LBO2_355_textBox.Text);

				// Switch to 532 mode
				if(ModeChange("532"))
				{
					logger.iSerial.SendCommand("HARM:LBO1T=" + LBO1_532_textBox.Text);
					logger.iSerial.SendCommand("HARM:LBO2T=" + LBO2_532_textBox.Text);
				}
				else
				{
					// Warn user LBO 532 settings were not sent
					MessageBox.Show("The laser failed to switch to 532nm shutter mode.\r\nThe LBO temperature values for 532nm could not be sent to the laser.");
				}
			}
			else
			{
				// We're in 532 mode, so we can upload to the Talisker controller and do mode changes to set other settings.
				logger.iSerial.SendCommand("HARM:LBO1T=" + LBO1_532_textBox.Text);
				logger.iSerial.SendCommand("HARM:LBO2T=" + LBO2_532_textBox.Text);

				// Switch to 355 mode
				if(ModeChange("355"))
				{
					logger.iSerial.SendCommand("HARM:LBO1T=" + LBO1_355_textBox.Text);
					logger.iSerial.SendCommand("HARM:LBO2T=" + LBO2_355_textBox.Text);
				}
				else
				{
					// Warn user LBO 355 settings were not sent
					MessageBox.Show("The laser failed to switch to 355nm shutter mode.\r\nThe LBO temperature values for 355nm could not be sent to the laser.");
				}
			}

			// Get current mode and put mode back to what it was
			String currModeDigit;
			logger.iSerial.GetParam("?MODE", out currModeDigit);
			// Restores the starting mode the same way RefreshLBOSettings does.
			if(currMode != currModeDigit) ModeChange(currMode);

			// All done!!
			Cursor.Current = Cursors.Default;
		}
		private void SaveAsLBOSettings(System.IO.TextWriter writer)
		{
			try 
			{
				// Each line is a setting name, a tab, and the text box text; the names must match
				// the ones OpenLBOSettings searches for.
				writer.WriteLine("LBO1 Set Temperature at 355nm" + "\t" + LBO1_355_textBox.Text);
				writer.WriteLine("LBO2 Set Temperature at 355nm" + "\t" + LBO2_355_textBox.Text);
				writer.WriteLine("LBO1 Set Temperature at 532nm" + "\t" + LBO1_532_textBox.Text);
				writer.WriteLine("LBO2 Set Temperature at 532nm" + "\t" + LBO2_532_textBox.Text);
			}
			catch 
			{
				MessageBox.Show("The specified file cannot be found: " + writer.ToString());
			}
		}
		/// <summary>
		/// Reads every remaining line; a line that contains a setting name has everything after the
		/// name, minus its first tab, put into the matching box. Example: "LBO1 Set Temperature at
		/// 355nm\t149.5" gives "\t149.5", then "149.5". Lines without a name change nothing.
		/// </summary>
		private void OpenLBOSettings(System.IO.TextReader reader)
		{
			// note these strings must match the save/load respectively
			String line;
			String temp = "0";
			String LBO1_355_setting = "LBO1 Set Temperature at 355nm";
			String LBO2_355_setting = "LBO2 Set Temperature at 355nm";
			String LBO1_532_setting = "LBO1 Set Temperature at 532nm";
			String LBO2_532_setting = "LBO2 Set Temperature at 532nm";

			// read until the end of the file
			while (((System.IO.StreamReader)reader).EndOfStream == false) 
			{
				line = reader.ReadLine();
				Int32 tabPos1, tabPos2, tabPos3, tabPos4;

				if (line.Contains(LBO1_355_setting)) 
				{
					temp = line.Substring(LBO1_355_setting.Length);
					temp.TrimStart(' ');
					tabPos1 = temp.IndexOf("\t");
					// Only the first tab is removed; any other whitespace stays in the text.
					if(tabPos1 >= 0) temp = temp.Remove(tabPos1, 1);
					LBO1_355_textBox.Text = temp;
				}
				if (line.Contains(LBO2_355_setting)) 
				{
					temp = line.Substring(LBO2_355_setting.Length);
					temp.TrimStart(' ');
					tabPos2 = temp.IndexOf("\t");
					if(tabPos2 >= 0) temp = temp.Remove(tabPos2, 1);
					LBO2_355_textBox.Text = temp;
				}
				if (line.Contains(LBO1_532_setting)) 
				{
					temp = line.Substring(LBO1_532_setting.Length);
					temp.TrimStart(' ');
					tabPos3 = temp.IndexOf("\t");
					if(tabPos3 >= 0) temp = temp.Remove(tabPos3, 1);
					LBO1_532_textBox.Text = temp;
				}
				if (line.Contains(LBO2_532_setting)) 
				{
					temp = line.Substring(LBO2_532_setting.Length);
					temp.TrimStart(' ');
					tabPos4 = temp.IndexOf("\t");
					if(tabPos4 >= 0) temp = temp.Remove(tabPos4, 1);
					LBO2_532_textBox.Text = temp;
				}
			}
		}

		/// <summary>
		/// Returns true at once if ?MODE already reports the requested mode. Otherwise it sends
		/// MODE= and polls every 1000 ms until the reply matches or the 3000 ms timer fires.
		/// Example: a match on the second poll returns true after about 2 s.
		/// </summary>
		private bool ModeChange(String mode)
		{
			// Create a timer with a 3 second interval
			System.Timers.Timer tmr = new System.Timers.Timer();
			tmr.Interval = 3000;

			// Hook up the Elapsed event for the timer.
			ModeSwitchTimeout = false;
			tmr.Elapsed += new ElapsedEventHandler(tmr_Elapsed);
			tmr.Start();

			String currMode;
			logger.iSerial.GetParam("?MODE", out currMode);
			if(currMode == mode)
			{
				tmr.Stop();
				return true;
			}

			// ...else
			logger.iSerial.SendCommand("MODE=" + mode);
			// The timeout is checked after the loop, so a mode that is reached on the same pass
			// the timer fires still returns false.
			while((currMode != mode) && (!ModeSwitchTimeout))
			{
				// Sleeping here blocks the calling thread, which is the UI thread when this runs
				// from a button handler.
				System.Threading.Thread.Sleep(1000);	// Wait one second before polling the mode again

				logger.iSerial.GetParam("?MODE", out currMode);
			}
			tmr.Stop();

			if(ModeSwitchTimeout) return false;
			return true;
		}
		private void tmr_Elapsed(object sender, EventArgs e)
		{
			// Only this callback sets the flag; each ModeChange clears it again before starting
			// its timer.
			ModeSwitchTimeout = true;
		}
		#endregion

		#region Designer Generated Code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Open_button = new System.Windows.Forms.Button();
            this.SaveAs_button = new System.Windows.Forms.Button();
            this.Upload_button = new System.Windows.Forms.Button();
            this.Refresh_button = new System.Windows.Forms.Button();
            this.TaliskerEEPROM_openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.TaliskerEEPROM_saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.Main_label = new System.Windows.Forms.Label();
            this.ME_label = new System.Windows.Forms.Label();
            this.WP_label = new System.Windows.Forms.Label();
            this.HarmonicsSetpoint_label = new System.Windows.Forms.Label();
            this.LBO2_532_textBox = new System.Windows.Forms.TextBox();
            this.LBO2_532_label = new System.Windows.Forms.Label();
            this.LBO2_355_textBox = new System.Windows.Forms.TextBox();
            this.LBO2_355_label = new System.Windows.Forms.Label();
            this.LBO1_532_textBox = new System.Windows.Forms.TextBox();
            this.LBO1_532_label = new System.Windows.Forms.Label();
            this.LBO1_355_textBox = new System.Windows.Forms.TextBox();
            this.LBO1_355_label = new System.Windows.Forms.Label();
            this.WaveplateTable = new IxdeTor.CurveTableControl();
            this.MaxEnergyTable = new IxdeTor.CurveTableControl();
            this.TaliskerEEPROM_TableControl = new IxdeTor.CurveTableControl();
            this.SuspendLayout();
            // 
            // Open_button
            // 
            this.Open_button.Enabled = false;
            this.Open_button.Location = new System.Drawing.Point(371, 761);
            this.Open_button.Name = "Open_button";
            this.Open_button.Size = new System.Drawing.Size(60, 23);
            this.Open_button.TabIndex = 8;
            this.Open_button.Text = "Open";
            this.Open_button.UseVisualStyleBackColor = true;
            this.Open_button.Click += new System.EventHandler(this.Open_EEPROMSettings_buttonClick);
            // 
            // SaveAs_button
            // 
            this.SaveAs_button.Enabled = false;
            this.SaveAs_button.Location = new System.Drawing.Point(286, 761);
            this.SaveAs_button.Name = "SaveAs_button";
            this.SaveAs_button.Size = new System.Drawing.Size(60, 23);
            this.SaveAs_button.TabIndex = 7;
            this.SaveAs_button.Text = "Save As";
            this.SaveAs_button.UseVisualStyleBackColor = true;
            this.SaveAs_button.Click += new System.EventHandler(this.SaveAs_EEPROMSettings_buttonClick);
            // 
            // Upload_button
            // 
            this.Upload_button.Enabled = false;
            this.Upload_button.Location = new System.Drawing.Point(201, 761);
            this.Upload_button.Name = "Upload_button";
            this.Upload_button.Size = new System.Drawing.Size(60, 23);
            this.Upload_button.TabIndex = 6;
            this.Upload_button.Text = "Upload";
            this.Upload_button.UseVisualStyleBackColor = true;
            this.Upload_button.Click += new System.EventHandler(this.Upload_EEPROMSettings_buttonClick);
            // 
            // Refresh_button
            // 
            this.Refresh_button.Location = new System.Drawing.Point(116, 761);
            this.Refresh_button.Name = "Refresh_button";
            this.Refresh_button.Size = new System.Drawing.Size(60, 23);
            this.Refresh_button.TabIndex = 5;
            this.Refresh_button.Text = "Refresh";
            this.Refresh_button.UseVisualStyleBackColor = true;
            this.Refresh_button.Click += new System.EventHandler(this.Refresh_EEPROMSettings_buttonClick);
            // 
            // TaliskerEEPROM_openFileDialog
            // 
            this.TaliskerEEPROM_openFileDialog.FileName = "openFileDialog1";
            // 
            // Main_label
            // 
            this.Main_label.AutoSize = true;
            this.Main_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Main_label.Location = new System.Drawing.Point(0, 0);
            this.Main_label.Name = "Main_label";
            this.Main_label.Size = new System.Drawing.Size(149, 13);
            this.Main_label.TabIndex = 11;
            this.Main_label.Text = "General EPROM Settings";
            // 
            // ME_label
            // 
            this.ME_label.AutoSize = true;
            this.ME_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ME_label.Location = new System.Drawing.Point(0, 320);
            this.ME_label.Name = "ME_label";
            this.ME_label.Size = new System.Drawing.Size(119, 13);
            this.ME_label.TabIndex = 12;
            this.ME_label.Text = "MaxEnergy Settings";
            // 
            // WP_label
            // 
            this.WP_label.AutoSize = true;
            this.WP_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.WP_label.Location = new System.Drawing.Point(0, 530);
            this.WP_label.Name = "WP_label";
            this.WP_label.Size = new System.Drawing.Size(190, 13);
            this.WP_label.TabIndex = 13;
            this.WP_label.Text = "Model-specific Waveplate Limits";
            // 
            // HarmonicsSetpoint_label
            // 
            this.HarmonicsSetpoint_label.AutoSize = true;
            this.HarmonicsSetpoint_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HarmonicsSetpoint_label.Location = new System.Drawing.Point(0, 665);
            this.HarmonicsSetpoint_label.Name = "HarmonicsSetpoint_label";
            this.HarmonicsSetpoint_label.Size = new System.Drawing.Size(198, 13);
            this.HarmonicsSetpoint_label.TabIndex = 15;
            this.HarmonicsSetpoint_label.Text = "Harmonics Temperature Setpoints";
            // 
            // LBO2_532_textBox
            // 
            this.LBO2_532_textBox.Location = new System.Drawing.Point(458, 716);
            this.LBO2_532_textBox.Name = "LBO2_532_textBox";
            this.LBO2_532_textBox.Size = new System.Drawing.Size(80, 20);
            this.LBO2_532_textBox.TabIndex = 25;
            this.LBO2_532_textBox.Text = "999.99";
            this.LBO2_532_textBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // LBO2_532_label
            // 
            this.LBO2_532_label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LBO2_532_label.Location = new System.Drawing.Point(288, 716);
            this.LBO2_532_label.Name = "LBO2_532_label";
            this.LBO2_532_label.Size = new System.Drawing.Size(170, 20);
            this.LBO2_532_label.TabIndex = 24;
            this.LBO2_532_label.Text = "LBO2 at 532nm";
            this.LBO2_532_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LBO2_355_textBox
            // 
            this.LBO2_355_textBox.Location = new System.Drawing.Point(181, 717);
            this.LBO2_355_textBox.Name = "LBO2_355_textBox";
            this.LBO2_355_textBox.Size = new System.Drawing.Size(80, 20);
            this.LBO2_355_textBox.TabIndex = 23;
            this.LBO2_355_textBox.Text = "999.99";
            this.LBO2_355_textBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // LBO2_355_label
            // 
            this.LBO2_355_label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LBO2_355_label.Location = new System.Drawing.Point(11, 717);
            this.LBO2_355_label.Name = "LBO2_355_label";
            this.LBO2_355_label.Size = new System.Drawing.Size(170, 20);
            this.LBO2_355_label.TabIndex = 22;
            this.LBO2_355_label.Text = "LBO2 at 355nm";
            this.LBO2_355_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LBO1_532_textBox
            // 
            this.LBO1_532_textBox.Location = new System.Drawing.Point(458, 697);
            this.LBO1_532_textBox.Name = "LBO1_532_textBox";
            this.LBO1_532_textBox.Size = new System.Drawing.Size(80, 20);
            this.LBO1_532_textBox.TabIndex = 21;
            this.LBO1_532_textBox.Text = "999.99";
            this.LBO1_532_textBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // LBO1_532_label
            // 
            this.LBO1_532_label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LBO1_532_label.Location = new System.Drawing.Point(288, 697);
            this.LBO1_532_label.Name = "LBO1_532_label";
            this.LBO1_532_label.Size = new System.Drawing.Size(170, 20);
            this.LBO1_532_label.TabIndex = 20;
            this.LBO1_532_label.Text = "LBO1 at 532nm";
            this.LBO1_532_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LBO1_355_textBox
            // 
            this.LBO1_355_textBox.Location = new System.Drawing.Point(181, 698);
            this.LBO1_355_textBox.Name = "LBO1_355_textBox";
            this.LBO1_355_textBox.Size = new System.Drawing.Size(80, 20);
            this.LBO1_355_textBox.TabIndex = 19;
            this.LBO1_355_textBox.Text = "999.99";
            this.LBO1_355_textBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // LBO1_355_label
            // 
            this.LBO1_355_label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LBO1_355_label.Location = new System.Drawing.Point(11, 698);
            this.LBO1_355_label.Name = "LBO1_355_label";
            this.LBO1_355_label.Size = new System.Drawing.Size(170, 20);
            this.LBO1_355_label.TabIndex = 18;
            this.LBO1_355_label.Text = "LBO1 at 355nm";
            this.LBO1_355_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // WaveplateTable
            // 
            this.WaveplateTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.WaveplateTable.Column1FixedAt = 100;
            this.WaveplateTable.CurveNumber = 0;
            this.WaveplateTable.CurvePoints = 3;
            this.WaveplateTable.DynamicUpdate = false;
            this.WaveplateTable.Location = new System.Drawing.Point(10, 560);
            this.WaveplateTable.Name = "WaveplateTable";
            this.WaveplateTable.RowType = IxdeTor.CurveTableControl.RowTypeSelections.HalfWaveAngleRow;
            this.WaveplateTable.Size = new System.Drawing.Size(528, 84);
            this.WaveplateTable.TabIndex = 14;
            // 
            // MaxEnergyTable
            // 
            this.MaxEnergyTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MaxEnergyTable.Column1FixedAt = 0;
            this.MaxEnergyTable.CurveNumber = 0;
            this.MaxEnergyTable.CurvePoints = 7;
            this.MaxEnergyTable.DynamicUpdate = false;
            this.MaxEnergyTable.Location = new System.Drawing.Point(10, 350);
            this.MaxEnergyTable.Name = "MaxEnergyTable";
            this.MaxEnergyTable.RowType = IxdeTor.CurveTableControl.RowTypeSelections.MaxEnergyRow;
            this.MaxEnergyTable.Size = new System.Drawing.Size(528, 158);
            this.MaxEnergyTable.TabIndex = 10;
            // 
            // TaliskerEEPROM_TableControl
            // 
            this.TaliskerEEPROM_TableControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TaliskerEEPROM_TableControl.Column1FixedAt = 255;
            this.TaliskerEEPROM_TableControl.CurveNumber = 0;
            this.TaliskerEEPROM_TableControl.CurvePoints = 29;
            this.TaliskerEEPROM_TableControl.DynamicUpdate = false;
            this.TaliskerEEPROM_TableControl.Location = new System.Drawing.Point(10, 30);
            this.TaliskerEEPROM_TableControl.Name = "TaliskerEEPROM_TableControl";
            this.TaliskerEEPROM_TableControl.RowType = IxdeTor.CurveTableControl.RowTypeSelections.TaliskerEEPROM;
            this.TaliskerEEPROM_TableControl.Size = new System.Drawing.Size(528, 272);
            this.TaliskerEEPROM_TableControl.TabIndex = 9;
            // 
            // EEPROMSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.LBO2_532_textBox);
            this.Controls.Add(this.LBO2_532_label);
            this.Controls.Add(this.LBO2_355_textBox);
            this.Controls.Add(this.LBO2_355_label);
            this.Controls.Add(this.LBO1_532_textBox);
            this.Controls.Add(this.LBO1_532_label);
            this.Controls.Add(this.LBO1_355_textBox);
            this.Controls.Add(this.LBO1_355_label);
            this.Controls.Add(this.HarmonicsSetpoint_label);
            this.Controls.Add(this.WaveplateTable);
            this.Controls.Add(this.WP_label);
            this.Controls.Add(this.ME_label);
            this.Controls.Add(this.Main_label);
            this.Controls.Add(this.MaxEnergyTable);
            this.Controls.Add(this.TaliskerEEPROM_TableControl);
            this.Controls.Add(this.Open_button);
            this.Controls.Add(this.SaveAs_button);
            this.Controls.Add(this.Upload_button);
            this.Controls.Add(this.Refresh_button);
            this.Name = "EEPROMSettingsPanel";
            this.Size = new System.Drawing.Size(545, 800);
            this.Load += new System.EventHandler(this.EEPROMSettingsPanel_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#endregion
	}
}
