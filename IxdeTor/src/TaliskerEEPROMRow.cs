/*
 * Shows one device EEPROM setting as a row with a description label and an editable value box, and
 * moves that value between the device, the screen and a text file. A static table, filled by the
 * row constructor, maps each row number to a serial query, a write command prefix, a file label
 * and a scale factor. When the row loads with DynamicUpdate set, HardwareRetrieve starts a
 * background worker that waits for the serial link, queries the device under a static mutex shared
 * by all rows, and, on completion, shows the reply and calls DataReady. HardwareUpdate sends the
 * box text back, and FileUpdate and FileRetrieve write and read "label<tab>value" lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BaseGui;

namespace IxdeTor
{
	public class TaliskerEEPROMRow: BaseRow
	{
		/// <summary>
		/// One table entry: query reads the setting, command plus a value writes it, fileString is
		/// both the row label and the key in saved files, and factor scales the device value for
		/// display.
		/// </summary>
		public class Parameter
		{
			public string query;
			public string command;
			public string fileString;
			public int factor;

			public Parameter(string Querystring, string Commandstring, string filestr, int pfactor)
			{
				query = Querystring;
				command = Commandstring;
				fileString = filestr;
				factor = pfactor;
			}
		}

		public delegate void RowEvent(object sender, KeyPressEventArgs e);

		public event RowEvent RowKeyPress;

		private string[] headings = new string[] { "Description", "Value" };

		/// <summary>
		/// Index into EEPROMSetting, so it must be 0 to EEPROMEntries - 1.
		/// </summary>
		private int rowNumber;
		/// <summary>
		/// Raw value string, either as last given to the EEPROMValue setter or as filled in by the
		/// device query before the setter is applied.
		/// </summary>
		private string EEPROMvalue;
		private bool vScroll;
		private int col1FixedAt;
		/// <summary>
		/// Milliseconds before the retrieve timer asks the worker to cancel.
		/// </summary>
		private int serialTimeout = 10000;
		private int serialDelay = 100;

		public const int EEPROMEntries = 36;
		public override int RowNumber
		{
			get { return rowNumber; }
			set { rowNumber = value; }
		}
		/// <summary>
		/// Static, so every row shares one table; each row constructor refills it with the same
		/// entries.
		/// </summary>
		private static Parameter[] EEPROMSetting = new Parameter[EEPROMEntries];

		public string EEPROMValue
		{
			// Divides the box text by the factor; with factor 1 and text "12.5" it returns "12.5",
			// and unparsable text gives "0".
			get
			{
                double tempValue = 0.0;
                double.TryParse(Value_column.Text, out tempValue);
                return (tempValue / EEPROMSetting[rowNumber].factor).ToString();
			}
			// A numeric value is multiplied by the factor before display, while other text is
			// shown as given; either way the raw string is kept in EEPROMvalue.
			set
			{
                double val = 0.0;
                if (double.TryParse(value, out val))
                {
                    try
                    {
                        Value_column.Text = (val * EEPROMSetting[rowNumber].factor).ToString();
                    }
                    catch
                    {
                        ErrorFlag = true;
                        LastError = "The " + Description_column.Text +
                                    " field in EEPROM table has an invalid value.";
                    }
                }
                else
                {
                    Value_column.Text = value;
                }
				EEPROMvalue = value;
			}
		}

		public override string[] HeadingStrings
		{
			get { return headings; }
		}

        public override bool BaseRowVScroll
        {
            set { vScroll = value; }
        }

        public override int Column1FixedAt
        {
            get { return col1FixedAt; }
            set { col1FixedAt = value; }
        }

		public int SerialTimeout
		{
			get { return serialTimeout; }
			set { serialTimeout = value; }
		}
		public int SerialDelay
		{
			get { return serialDelay; }
			set { serialDelay = value; }
		}

		public TaliskerEEPROMRow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The table must be filled before the row index is used to pick the label text.
		/// </summary>
		public TaliskerEEPROMRow(int row, DataLogger reference)
		{
			InitializeComponent();

			CreateParameters();

			RowNumber = row;

			logger = reference;
			Description_column.Text = EEPROMSetting[row].fileString;
		}

		private void RegisterRow_Load(Object sender, EventArgs e)
		{
			if(DynamicUpdate)
				HardwareRetrieve();
		}

        /// <summary>
        /// Builds the write command from the prefix and the box text, e.g. "HV=" and "500" give
        /// "HV=500".
        /// </summary>
        public override void HardwareUpdate(Object sender, EventArgs e)
        {
			logger.iSerial.SendCommand(EEPROMSetting[rowNumber].command+ Value_column.Text);
			DataReady();
        }

        public override void HardwareRetrieve()
        {
			// Rows made with the default constructor have no logger and so never query the device.
			if(logger==null)
				return;

			littleworker = new BackgroundWorker();
			littleworker.DoWork += CalibratorThread;
			littleworker.RunWorkerAsync();
            littleworker.RunWorkerCompleted += littleworker_Completed;
			littleworker.WorkerSupportsCancellation = true;
			// A Windows Forms timer, so its tick runs on the UI thread after serialTimeout
			// milliseconds.
			littleclock = new System.Windows.Forms.Timer();
			littleclock.Interval = serialTimeout;
			littleclock.Tick += littleclock_Tick;
			littleclock.Start();
        }

		/// <summary>
		/// The reader must be a StreamReader because of the cast. Lines are consumed until one
		/// contains this row's label; if none does, the box is left unchanged and the reader ends
		/// at end of stream.
		/// </summary>
		public override void FileRetrieve(TextReader reader)
		{
			string datain;
			string value = "0";
			while(!((StreamReader)reader).EndOfStream)
			{
				datain = reader.ReadLine();
				if(datain.Contains(EEPROMSetting[rowNumber].fileString))
				{
					// Takes the text after the label, so "High Voltage\t500" gives "\t500", and
					// removing the first tab below leaves "500".
					value = datain.Substring(EEPROMSetting[rowNumber].fileString.Length);
					value.TrimStart(new char[]{' '});
					int i = value.IndexOf("\t");
					if(i >= 0)
						value = value.Remove(i, 1);
					// For this label only the first five characters are kept.
					if(EEPROMSetting[rowNumber].fileString == "Eprom data from Talisker")
						value = value.Substring(0,5);
					Value_column.Text = value;
					return;
				}
			}
		}

        public override void FileUpdate(TextWriter writer)
		{
			try
			{
				// Writes the same "label<tab>value" form that FileRetrieve parses.
				writer.WriteLine(EEPROMSetting[rowNumber].fileString + "\t" + Value_column.Text);
			}
			catch
			{
				MessageBox.Show("The specified file cannot be found: " + writer.ToString());
			}
		}

		private void CalibratorThread(object sender, DoWorkEventArgs e)
		{
			// Spins until the serial link reports it is connected.
			do
			{
			} while (!logger.iSerial.connected);

			// The mutex is static, so only one row queries the serial port at a time; WaitOne has
			// no timeout and blocks until the mutex is free.
			if (GetMutex())
			{
				logger.iSerial.GetParam(EEPROMSetting[rowNumber].query, out EEPROMvalue);
				ReleaseMutex();
			}
		}

		/// <summary>
		/// Stops the timer so that it fires once and then requests cancellation of the worker.
		/// </summary>
		private void littleclock_Tick(Object sender, EventArgs e)
		{
			littleclock.Stop();
			littleworker.CancelAsync();
		}

		/// <summary>
		/// Passing the raw reply through the EEPROMValue setter updates the box; the plot point is
		/// (row number, reply), with Y set to 0 when the reply is not a number.
		/// </summary>
		private void littleworker_Completed(object sender, RunWorkerCompletedEventArgs e)
		{
			EEPROMValue = EEPROMvalue;
			X_coord = RowNumber;
			double value = 0.0;
			double.TryParse(EEPROMvalue, out value);
			Y_coord = value;
            DataReady();
		}

		public bool GetMutex()
		{
			return mutex.WaitOne();
		}

		/// <summary>
		/// A Mutex must be released by the thread that acquired it, which is why CalibratorThread
		/// calls both methods.
		/// </summary>
		public void ReleaseMutex()
		{
			mutex.ReleaseMutex();
		}

		// This will select the next control if the return key is pressed
		private void Value_column_KeyPress(object sender, KeyPressEventArgs e)
		{
			// When a RowKeyPress handler is attached, Enter in the value box is passed to it;
			// otherwise focus moves to the next control.
			if(e.KeyChar == (char)Keys.Enter)
			{
				if(RowKeyPress != null && sender == Value_column)
					RowKeyPress(this, e);
				else
					SelectNextControl(ActiveControl, true, true, false, true);
			}
		}

		private void RegisterRow_Paint(object sender, PaintEventArgs e)
		{
			// Fills the parent's width, less a scroll bar width when vScroll is set. With two
			// child controls, a width of 400 and no fixed column gives each column 200, with the
			// value box at x = 200. Fixing column one at 150 gives the value box 250 at x = 150.
			Size newSize = new System.Drawing.Size(Parent.Width, Height);
			if(vScroll)
				newSize.Width = Parent.Width-ScrollBarWidth;
			Size = newSize;
			Point newPoint = new Point(0, 0);
			if(col1FixedAt > 0)
				Description_column.Width = col1FixedAt;
			else
				Description_column.Width = newSize.Width/Controls.Count;
			Description_column.Location = newPoint;
			if(col1FixedAt > 0)
			{
                Value_column.Width = (newSize.Width - col1FixedAt) / (Controls.Count-1);
				newPoint.X = col1FixedAt;
			}
			else
			{
				Value_column.Width = newSize.Width/Controls.Count;
				newPoint.X = Description_column.Width;
			}
			Value_column.Location = newPoint;
		}


        private void InitializeComponent()
        {
			Description_column = new System.Windows.Forms.Label();
			Value_column = new System.Windows.Forms.TextBox();
			SuspendLayout();
			// 
			// Description_column
			// 
			Description_column.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			Description_column.Location = new System.Drawing.Point(0, 0);
			Description_column.Name = "Description_column";
			Description_column.Size = new System.Drawing.Size(150, 20);
			Description_column.TabIndex = 0;
			Description_column.Text = "label1";
			Description_column.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Value_column
			// 
			Value_column.Location = new System.Drawing.Point(150, 0);
			Value_column.Name = "Value_column";
			Value_column.Size = new System.Drawing.Size(100, 20);
			Value_column.TabIndex = 1;
			Value_column.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			Value_column.KeyPress += Value_column_KeyPress;
			// 
			// TaliskerEEPROMRow
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(Value_column);
			Controls.Add(Description_column);
			Name = "TaliskerEEPROMRow";
			Size = new System.Drawing.Size(250, 20);
			Load += RegisterRow_Load;
			Paint += RegisterRow_Paint;
			ResumeLayout(false);
			PerformLayout();
        }


		protected override void Dispose(bool disposing)
		{
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
		}

		#region Private Varaibles

		private static Mutex mutex = new Mutex();
        /// <summary>
        /// Static, so this field holds the worker most recently started by any row.
        /// </summary>
        private static BackgroundWorker littleworker;
        private System.Windows.Forms.Timer littleclock;

		private System.ComponentModel.IContainer components = null;
		private Label Description_column;
		private TextBox Value_column;

		private DataLogger logger;
		#endregion

		/// <summary>
		/// Row numbers follow the array index, and every factor here is 1, so displayed and device
		/// values match.
		/// </summary>
		private void CreateParameters()
		{
			// column 0
			EEPROMSetting[0] = new Parameter("?SN", "SN=", "Serial Number", 1);
			EEPROMSetting[1] = new Parameter("?HH", "RHH=", "Head Clock Hours", 1);
			EEPROMSetting[2] = new Parameter("?RH", "RRH=", "Regen Clock Hours", 1);
			EEPROMSetting[3] = new Parameter("?RR", "MERR=", "Internal Rep Rate", 1);
			EEPROMSetting[4] = new Parameter("?CLOCKMODE", "CLOCKMODE=", "Internal/External Clock mode", 1);
			EEPROMSetting[5] = new Parameter("?PULSECONTROLMODE", "PULSECONTROLMODE=", "Pulse Control Mode", 1);
			EEPROMSetting[6] = new Parameter("?FAPRR", "FAPRR=", "FAP Ramp Rate", 1);
			EEPROMSetting[7] = new Parameter("?HV", "HV=", "High Voltage", 1);
			// column 1
			EEPROMSetting[8] = new Parameter("?AOMD", "AOMD=", "AOM Divisor", 1);
			EEPROMSetting[9] = new Parameter("?AOMLEN", "AOMLEN=", "AOM Length", 1);
			EEPROMSetting[10] = new Parameter("?AOMDEL", "AOMDEL=", "AOM Delay", 1);
			EEPROMSetting[11] = new Parameter("?BURSTHOFF", "BURSTHOFF=", "AOM BurstHoldOff", 1);
			EEPROMSetting[12] = new Parameter("?BURST", "BURST=", "AOM Burst Length", 1);
			EEPROMSetting[13] = new Parameter("?ATT", "ATT=", "AOM Attenuation", 1);
			EEPROMSetting[14] = new Parameter("?AOMDAC", "AOMDAC=", "AOM Attenuation DAC value", 1);
			EEPROMSetting[15] = new Parameter("?AOMCTRL", "AOMCTRL=", "AOM Int/Ext control mode", 1);
			EEPROMSetting[16] = new Parameter("?AOMGATE", "AOMGATE=", "AOM Gate Logic State", 1);
			EEPROMSetting[17] = new Parameter("?AOMMAX", "AOMMAX=", "AOM DAC0 Max", 1);
			EEPROMSetting[18] = new Parameter("?AOMMODE", "AOMMODE=", "AOM Mode", 1);
			// column 2
			EEPROMSetting[19] = new Parameter("?M_PDAMP", "M_PDAMP=", "Amplifier PhotoDiode M value", 1);
			EEPROMSetting[20] = new Parameter("?C_PDAMP", "C_PDAMP=", "Amplifier PhotoDiode C value", 1);
			EEPROMSetting[21] = new Parameter("?T_PDAMP", "T_PDAMP=", "Amplifier PhotoDiode Noise Threshold", 1);
			EEPROMSetting[22] = new Parameter("?M_PDOUT", "M_PDOUT=", "Output PhotoDiode M value", 1);
			EEPROMSetting[23] = new Parameter("?C_PDOUT", "C_PDOUT=", "Output Photodiode C value", 1);
			EEPROMSetting[24] = new Parameter("?T_PDOUT", "T_PDOUT=", "Output PhotoDiode Noise Threshold", 1);
			EEPROMSetting[25] = new Parameter("?PDSD", "PDSD=", "Output PhotoDiode Sample Delay", 1);
			EEPROMSetting[26] = new Parameter("?PDSC", "PDSC=", "Output PhotoDiode Sample Count", 1);
			// column 3
			EEPROMSetting[27] = new Parameter("?PLRATE", "PLRATE=", "Powerlock Rate", 1);
			EEPROMSetting[28] = new Parameter("?LLMAXDIV", "LLMAXDIV=", "Powerlock Max Divisor", 1);
			EEPROMSetting[29] = new Parameter("?PLENERGY", "PLENERGY=", "Powerlock energy (Ultra)", 1);
			EEPROMSetting[30] = new Parameter("?PLCOEFF", "PLCOEFF=", "Powerlock Coefficient", 1);
			EEPROMSetting[31] = new Parameter("?AOMDEV", "AOMDEV=", "Powerlock deviation", 1);
			// column 4
			EEPROMSetting[32] = new Parameter("?SP", "SP=", "Active Thg Site", 1);
			EEPROMSetting[33] = new Parameter("?SPOTSTEPS", "SPOTSTEPS=", "Steps between Thg sites", 1);
			EEPROMSetting[34] = new Parameter("?ORIGINX", "ORIGINX=", "Thg OriginX", 1);
			EEPROMSetting[35] = new Parameter("?ORIGINY", "ORIGINY=", "Thg OriginY", 1);
		}
	}
}
