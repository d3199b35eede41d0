using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BaseGui;
using System.Threading;

namespace IxdeTor
{
    /// <summary>
    /// This class represents a NumericUpDownRow that is used in the MaxEnergyTableControl.
    /// </summary>
    public partial class MaxEnergyRow : BaseRow
    {
        /// <summary>
        /// The mutex is taken on a worker thread and must be released on that same thread;
        /// releasing it from any other thread throws.
        /// </summary>
        private static readonly Mutex mutex = new Mutex();
        string[] headings = { "RepRate (KHz)", "Td", "Tg", "Stepper", "FAP Amps", "User Stepper", "Enable" };
        private int numberOfRows = 1;
        private int rowNumber;
        private bool vScroll = false;
        private int col1FixedAt = 0;
        private int serialTimeout = 10000;        // Don't keep Renretro busy too long.
        private int serialDelay = 0;
        private static BackgroundWorker littleworker;
        private System.Windows.Forms.Timer littleclock;
        private DataLogger logger;
        int RR;
        decimal Stepper;
        decimal UserStepper;
        int Td;
        int Tg;
        decimal FAPCurrent;
        bool RREnabled;
        /// <summary>
        /// Model numbers from 5 up select the fixed-RR protocol; this value is shared by all rows.
        /// </summary>
        public static int LaserModel = 0;

        /// <summary>
        /// The delegate that is called when a key is pressed.
        /// </summary>
        /// <param name="sender">Object that invokes the event.</param>
        /// <param name="e">Type of event.</param>
        public delegate void RowEvent(object sender, KeyPressEventArgs e);

        /// <summary>
        /// Subscribe to this event when you want to know when a key is pressed.
        /// </summary>
        public event RowEvent RowKeyPress;
        string TempRRStr;

        /// <summary>
        /// Gets or sets the row number.
        /// </summary>
        public override int RowNumber
        {
            get { return rowNumber; }
            set { rowNumber = value; }
        }

        /// <summary>
        /// Sets the number of rows.
        /// </summary>
        public int NumberOfRows { set { numberOfRows = value; } }

        /// <summary>
        /// Gets the array of strings acting as column headings. Read-only.
        /// </summary>
        public override string[] HeadingStrings
        {
            get { return headings; }
        }

        /// <summary>
        /// Gets or sets the column width in pixels. If this value is greater that 0 then all columns
        /// are fixed at this value. Otherwise, the first column will have a static width. All other
        /// columns will have a width that is dynamically determined based on the size of the form.
        /// </summary>
        public override int Column1FixedAt
        {
            get { return col1FixedAt;  }
            set { col1FixedAt = value; }
        }

        /// <summary>
        /// Sets whether a vertical scroll bar is shown.
        /// </summary>
        public override bool BaseRowVScroll { set { vScroll = value; } }

        /// <summary>
        /// Gets or sets the serial event wait time, in milliseconds.
        /// </summary>
        public int SerialTimeout { get { return serialTimeout;  } set { serialTimeout = value;  } }
        public int SerialDelay { get { return serialDelay; } set { serialDelay = value; } }


        /// <summary>
        /// Constructor creates a NumericUpDownRow.
        /// </summary>
        /// <param name="numRows">Number of rows in the rfPowerTable.</param>
        /// <param name="row">The row number of this row.</param>
        /// <param name="reference">The data logger holding the serial communication instance.</param>
        public MaxEnergyRow(int numRows, int row, DataLogger reference)
        {
            InitializeComponent();

            // By default, disable all the columns.
            column2.Controls[0].Enabled = false;
            column3.Controls[0].Enabled = false;
            column4.Controls[0].Enabled = false;
            column5.Controls[0].Enabled = false;
            column6.Controls[0].Enabled = false;
            // The Tg upper limit depends on the model: 101 below model 5 and 158 from model 5 up.
            // LaserModel is static, so it must be set before any row is constructed.
            if (LaserModel < 5)
            {
                Enable_checkBox.Enabled = false;
                column3.Maximum = 101;
            }
            else
            {
                Enable_checkBox.Enabled = true;
                column3.Maximum = 158;
            }
            numberOfRows = numRows;
            RowNumber = row;
            logger = reference;
        }

        /// <summary>
        /// Event handler for the form load event.
        /// </summary>
        /// <param name="sender">Object that invoked the event.</param>
        /// <param name="e">Type of event.</param>
        private void MaxEnergyRow_Load(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareRetrieve();
        }

        #region *** Interface methods ***

        /// <summary>
        /// Sends the new values in the columns to the MaxEnergy table via the selected port.
        /// </summary>
        public override void HardwareUpdate(object sender, EventArgs e)
        {
            if (logger != null)
            {
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // Only models 5 and up accept the RR value and the enable flag. RR text goes out
                // exactly as typed, so it relies on RR_textBox_Leave having checked it.
                if (LaserModel >= 5)
                {
                    logger.iSerial.SendCommand("MEFIXEDRRCAL:" + rowNumber.ToString() + "=" + this.RR_textBox.Text);
                    logger.iSerial.SendCommand("MEFIXEDRRENABLE:" + rowNumber.ToString() + "=" + (Enable_checkBox.Checked ? "1" : "0"));

                }


                // Td and Tg are sent as integers; Stepper and FAP Amps are sent with NumericUpDown
                // formatting, so FAP Amps can carry one decimal place. User Stepper is never sent.
                logger.iSerial.SendCommand("METDCAL:" + rowNumber.ToString() + "=" + ((int)column2.Value).ToString());
                logger.iSerial.SendCommand("METGCAL:" + rowNumber.ToString() + "=" + ((int)column3.Value).ToString());
                logger.iSerial.SendCommand("MEPTSTEPPOS:" + rowNumber.ToString() + "=" + column4.Value.ToString());
                logger.iSerial.SendCommand("MEFAPI:" + rowNumber.ToString() + "=" + column5.Value.ToString());

                Cursor.Current = System.Windows.Forms.Cursors.Default;
            }

            // Listeners of DataReady receive Td as X and Tg as Y.
            X_coord = (double)this.column2.Value;
            Y_coord = (double)this.column3.Value;
            DataReady();
        }

        /// <summary>
        /// Receives the values for the table from the MaxEnergy Renretro.
        /// </summary>
        public override void HardwareRetrieve()
        {
            if (logger == null)
                return;

            // littleworker is static, so starting a retrieve on another row replaces the field; a
            // later tick on any row then cancels only the worker started last.
            littleworker = new BackgroundWorker();
            littleworker.DoWork += new DoWorkEventHandler(MAXNRGThread);
            littleworker.RunWorkerAsync();
            // Completed is attached after RunWorkerAsync has started; the event is raised through
            // the UI message loop, so it still fires as long as this method returns before that
            // loop runs again.
            littleworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(littleworker_Completed);
            littleworker.WorkerSupportsCancellation = true;
            littleclock = new System.Windows.Forms.Timer();
            littleclock.Interval = serialTimeout;
            littleclock.Tick += new EventHandler(littleclock_Tick);
            littleclock.Start();
        }

        /// <summary>
        /// Writes a row from MaxEnergyTable to the file.
        /// </summary>
        /// <param name="writer">Output file.</param>
        public override void FileUpdate(System.IO.TextWriter writer)
        {
            string textToWrite;
            // Row number first, then RR, Td, Tg, Stepper, FAP Amps, User Stepper and the enable
            // flag as 1 or 0. The spaces after RR end up in that field when the row is read back,
            // and FileRetrieve only parses the row number correctly when it uses two characters,
            // because it reads just the first two.
            textToWrite = this.RowNumber.ToString() + "\t" +
                RR_textBox.Text + "\t  " +
                ((int)this.column2.Value).ToString() + "\t" +
                ((int)this.column3.Value).ToString() + "\t" +
                this.column4.Value.ToString() + "\t" +
                this.column5.Value.ToString() + "\t" +
                this.column6.Value.ToString() + "\t" +
                (this.Enable_checkBox.Checked ? "1" : "0");

            try
            {
                writer.WriteLine(textToWrite);
            }
            catch
            {
                MessageBox.Show("The specified file cannot be found: " + writer.ToString());
                return;
            }
        }

        /// <summary>
        /// Pulls the data needed into the GUI.
        /// </summary>
        /// <param name="reader">Data file.</param>
        public override void FileRetrieve(System.IO.TextReader reader)
        {
            string parseString;
            decimal value;
            string[] parsedValues = new string[4];
            // The cast assumes the reader is a StreamReader; any other TextReader throws here.
            while (((System.IO.StreamReader)reader).EndOfStream != true)
            {
                parseString = reader.ReadLine();
                // The first two characters must parse as this row's number. A line for another row
                // stops the search without loading anything, so the rows must call this in file
                // order on a shared reader.
                if (parseString.Length > 2)
                {
                    parseString.Substring(0, 2);
                    if (decimal.TryParse(parseString.Substring(0, 2), out value))
                    {
                        if (this.RowNumber != (int)value)
                        {
                            break;
                        }
                        // Split yields at most as many fields as the line holds, so a line with
                        // only seven fields has no enable flag and falls back to checked.
                        parsedValues = parseString.Split('\t');
                        this.RR_textBox.Text = parsedValues[1];
                        // Convert throws on text that is not a number, and a NumericUpDown throws
                        // on a value outside its range; neither case is caught here.
                        this.column2.Value = Convert.ToInt32(parsedValues[2]);
                        this.column3.Value = Convert.ToInt32(parsedValues[3]);
                        this.column4.Value = Convert.ToDecimal(parsedValues[4]);
                        this.column5.Value = Convert.ToDecimal(parsedValues[5]);
                        this.column6.Value = Convert.ToDecimal(parsedValues[6]);
                        if (parsedValues.Length > 7) this.Enable_checkBox.Checked = (parsedValues[7] == "1" ? true : false);
                        else this.Enable_checkBox.Checked = true;
                        break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The thread that serially retrieves the parameters of this row.
        /// </summary>
		private void MAXNRGThread(object sender, DoWorkEventArgs e)
		{

            // Spins on the worker thread until the serial link reports connected; there is no
            // delay or exit, so this loop burns a core and never ends if the link never connects.
            do { } while (!logger.iSerial.connected);
            // The mutex is static, so all rows share it and only one row queries the controller at
            // a time; it is released only if every GetParam below returns without throwing.
            if (GetMutex())
            {
                int parsedOutput = 0;
                float parsedFloat = 0;


                if (LaserModel >= 5)
                {
                    logger.iSerial.GetParam("?MEFIXEDRRCAL:" + this.RowNumber.ToString(), out parsedOutput);
                    this.RR = parsedOutput;

                    logger.iSerial.GetParam("?MEFIXEDRRENABLE:" + this.RowNumber.ToString(), out parsedOutput);
                    // The controller reports this row as enabled only when it answers 240; any
                    // other reply, including 1, leaves RREnabled false.
                    this.RREnabled = (parsedOutput == 240 ? true : false);
                }

                logger.iSerial.GetParam("?METDCAL:" + this.RowNumber.ToString(), out parsedOutput);
                this.Td = parsedOutput;

                logger.iSerial.GetParam("?METGCAL:" + this.RowNumber.ToString(), out parsedOutput);
                this.Tg = parsedOutput;

                logger.iSerial.GetParam("?MEPTSTEPPOS:" + this.RowNumber.ToString(), out parsedOutput);
                this.Stepper = parsedOutput;

                logger.iSerial.GetParam("?MEFAPI:" + this.RowNumber.ToString(), out parsedFloat);
                this.FAPCurrent = (decimal)parsedFloat;

                logger.iSerial.GetParam("?MEPTUSTEPPOS:" + this.RowNumber.ToString(), out parsedOutput);
                this.UserStepper = parsedOutput;

                ReleaseMutex();
            }
            return;
		}

        /// <summary>
        /// Creates latency between sending the serial command and receiving its response before it times out.
        /// The timeout ensures that the thread doesn't run forever.
        /// </summary>
        void littleclock_Tick(object sender, EventArgs e)
        {
            littleclock.Stop();
            // Cancelling only sets CancellationPending, which MAXNRGThread never checks, so a
            // stalled query keeps running; the tick just stops the clock after serialTimeout
            // milliseconds.
            littleworker.CancelAsync();
        }

        /// <summary>
        /// Once values have been retrieved from the Renretro, set the column textboxes to the correct values.
        /// </summary>
        void littleworker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (LaserModel < 5)
                {
                    RR_textBox.Enabled = false;
                    Enable_checkBox.Enabled = false;
                    if (LaserModel == 2 || LaserModel == 3 || LaserModel == 4)
                    {
                        if (rowNumber == 0)
                        {
                            RR_textBox.Text = "600";
                        }
                        else
                            RR_textBox.Text = (600 - rowNumber * (300 / (numberOfRows - 1))).ToString() +
                                "-" + (600 - rowNumber * (300 / (numberOfRows - 1)) + (300 / (numberOfRows - 1) - 1)).ToString();
                    }
                    else
                    {
                        if (rowNumber == 0)
                        {
                            RR_textBox.Text = "200";
                        }
                        else
                            RR_textBox.Text = (200 - rowNumber * (150 / (numberOfRows - 1))).ToString() +
                                "-" + (200 - rowNumber * (150 / (numberOfRows - 1)) + (150 / (numberOfRows - 1) - 1)).ToString();
                    }
                }
                else
                {
                    RR_textBox.Enabled = true;
                    RR_textBox.Text = this.RR.ToString();
                    Enable_checkBox.Enabled = true;
                    Enable_checkBox.Checked = RREnabled;
                }

                column2.Value = (decimal)Td;
                column3.Value = (decimal)Tg;
                column4.Value = Stepper;
                column5.Value = FAPCurrent;

                // Display -1 if out of range.
                if (UserStepper >= 65535)
                {
                    UserStepper = -1;
                }
                column6.Value = UserStepper;
            }
            catch
            {
                ErrorFlag = true;
                LastError = "A field in MaxEnergy table has an invalid value.";
            }
            // A retrieve always reports zero coordinates, whereas HardwareUpdate reports Td and
            // Tg.
            X_coord = 0.0;
            Y_coord = 0.0;
            DataReady();
        }

        public bool GetMutex()
        {
            return mutex.WaitOne();
        }
        public void ReleaseMutex()
        {
            mutex.ReleaseMutex();
        }



        #region *** Event Handlers ***

        void RR_textBox_Enter(object sender, EventArgs e)
        {
            TempRRStr = RR_textBox.Text;
        }
        /// <summary>
        /// Event handler for keypress events that ensures that the entered text is legal.
        /// </summary>
        /// <param name="sender">Object that invoked the event.</param>
        /// <param name="e">Keypress event.</param>
        void RR_textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits, Backspace and Enter reach the text box. Enter moves focus to the next
            // control; the sender is never column5 here, so RowKeyPress is never raised from this
            // handler.
            if (!Char.IsDigit(e.KeyChar))
            {
                if (e.KeyChar == (char)Keys.Enter)
                {
                    if (RowKeyPress != null)
                    {
                        if (sender == column5)
                        {
                            RowKeyPress(this, e);
                            return;
                        }
                    }
                    this.SelectNextControl(this.ActiveControl, true, true, false, true);
                }
                if (e.KeyChar != (char)Keys.Back && e.KeyChar != (char)Keys.Enter)
                { e.Handled = true; }
            }
        }
        void RR_textBox_Leave(object sender, EventArgs e)
        {
            int enteredRR;
            // RR must be a whole number from 50 to 600; otherwise the text saved on Enter is put
            // back. The update is sent either way.
            if (!int.TryParse(RR_textBox.Text, out enteredRR) || enteredRR < 50 || enteredRR > 600)
            {
                RR_textBox.Text = TempRRStr;
            }
            if (DynamicUpdate)
                HardwareUpdate(sender, e);

        }

        /// <summary>
        /// Enable or disable when the panel is entered.
        /// </summary>
        private void column2_Enter(object sender, EventArgs e)
        {
            // The inner edit control stays disabled except while its column has focus, which keeps
            // idle rows from being edited by accident.
            column2.Controls[0].Enabled = true;
        }

        /// <summary>
        /// Enable or disable when the panel is left.
        /// </summary>
        private void column2_Leave(object sender, EventArgs e)
        {
            // Values are sent before the control is disabled, so each leave sends the whole row,
            // not only this column.
            if (DynamicUpdate) HardwareUpdate(sender, e);
            column2.Controls[0].Enabled = false;
        }

        /// <summary>
        /// Enable or disable when the panel is entered.
        /// </summary>
        private void column3_Enter(object sender, EventArgs e)
        {
            column3.Controls[0].Enabled = true;
        }

        /// <summary>
        /// Enable or disable when the panel is left.
        /// </summary>
        private void column3_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate) HardwareUpdate(sender, e);
            column3.Controls[0].Enabled = false;
		}

        /// <summary>
        /// Enable or disable when the panel is entered.
        /// </summary>
        private void column4_Enter(object sender, EventArgs e)
        {
            column4.Controls[0].Enabled = true;
        }

        /// <summary>
        /// Enable or disable when the panel is left.
        /// </summary>
        private void column4_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate) HardwareUpdate(sender, e);
            column4.Controls[0].Enabled = false;
        }

        /// <summary>
        /// Enable or disable when the panel is entered.
        /// </summary>
        private void column5_Enter(object sender, EventArgs e)
        {
            column5.Controls[0].Enabled = true;
        }

        /// <summary>
        /// Enable or disable when the panel is left.
        /// </summary>
        private void column5_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate) HardwareUpdate(sender, e);
            column5.Controls[0].Enabled = false;
        }

        /// <summary>
        /// Enable or disable when the panel is entered.
        /// </summary>
        private void column6_Enter(object sender, EventArgs e)
        {
            column6.Controls[0].Enabled = true;
        }

        /// <summary>
        /// Enable or disable when the panel is left.
        /// </summary>
        private void column6_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate) HardwareUpdate(sender, e);
            column6.Controls[0].Enabled = false;
        }

        /// <summary>
        /// Enable or disable when the panel is left.
        /// </summary>
        private void Enable_checkBox_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate) HardwareUpdate(sender, e);
            // Unlike the columns, the check box is left enabled after an update, even on models
            // below 5 where it starts out disabled.
            Enable_checkBox.Enabled = true;
        }
        /// <summary>
        /// Event handler for keypress events that ensures that the entered text is legal.
        /// </summary>
        /// <param name="sender">Object that invoked the event.</param>
        /// <param name="e">Keypress event.</param>
        void NumericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                if (RowKeyPress != null)
                {
                    // Only Enter in FAP Amps, the last edited column, is passed to RowKeyPress
                    // subscribers, so the table can move to the next row; in every other column
                    // Enter moves to the next control in this row.
                    if (sender == column5)
                    {
                        RowKeyPress(this, e);
                        return;
                    }
                }
                this.SelectNextControl(this.ActiveControl, true, true, false, true);
            }
         }

        /// <summary>
        /// Resizes the columns when a painting event occurs.
        /// </summary>
        /// <param name="sender">Object that invoked the event.</param>
        /// <param name="e">Paint event.</param>
        private void MaxEnergyRow_Paint(object sender, PaintEventArgs e)
        {
            // Calculate the row size.
            System.Drawing.Size rowSize = new Size(this.Parent.Width, this.Height);
            // 17 pixels are left for the parent's vertical scroll bar.
            if (vScroll) rowSize.Width = this.Parent.Width - ScrollBarWidth;
            this.Size = rowSize;
            Point textBoxLocation = new Point(0, 0);

            // RR_T.
            if (col1FixedAt > 0)
                RR_textBox.Width = col1FixedAt;
            else
                RR_textBox.Width = rowSize.Width / this.Controls.Count;
            RR_textBox.Location = textBoxLocation;

            // Td.
            if (col1FixedAt > 0)
            {
                this.column2.Width = (rowSize.Width - col1FixedAt) / (this.Controls.Count - 1);
                textBoxLocation.X = col1FixedAt;
            }
            else
            {
                this.column2.Width = rowSize.Width / this.Controls.Count;
                textBoxLocation.X = RR_textBox.Width;
            }
            this.column2.Location = textBoxLocation;

            // Tg.
            if (col1FixedAt > 0)
            {
                this.column3.Width = (rowSize.Width - col1FixedAt) / (this.Controls.Count - 1);
                textBoxLocation.X = col1FixedAt + column2.Width;
            }
            else
            {
                this.column3.Width = rowSize.Width / this.Controls.Count;
                textBoxLocation.X = RR_textBox.Width + column2.Width;
            }
            this.column3.Location = textBoxLocation;

            // Stepper.
            if (col1FixedAt > 0)
            {
                this.column4.Width = (rowSize.Width - col1FixedAt) / (this.Controls.Count - 1);
                textBoxLocation.X = col1FixedAt + column2.Width + column3.Width;
            }
            else
            {
                this.column4.Width = rowSize.Width / this.Controls.Count;
                textBoxLocation.X = RR_textBox.Width + column2.Width + column3.Width;
            }
            this.column4.Location = textBoxLocation;

            // FAP Amps.
            if (col1FixedAt > 0)
            {
                this.column5.Width = (rowSize.Width - col1FixedAt) / (this.Controls.Count - 1);
                textBoxLocation.X = col1FixedAt + column2.Width + column3.Width + column4.Width;
            }
            else
            {
                this.column5.Width = rowSize.Width / this.Controls.Count;
                textBoxLocation.X = RR_textBox.Width + column2.Width + column3.Width + column4.Width;
            }
            this.column5.Location = textBoxLocation;

            // User Stepper.
            if (col1FixedAt > 0)
            {
                this.column6.Width = (rowSize.Width - col1FixedAt) / (this.Controls.Count - 1);
                textBoxLocation.X = col1FixedAt + column2.Width + column3.Width + column4.Width + column5.Width;
            }
            else
            {
                this.column6.Width = rowSize.Width / this.Controls.Count;
                textBoxLocation.X = RR_textBox.Width + column2.Width + column3.Width + column4.Width + column5.Width;
            }
            this.column6.Location = textBoxLocation;

            // Enable_ checkBox
            if (col1FixedAt > 0)
            {
                textBoxLocation.X = col1FixedAt + column2.Width + column3.Width + column4.Width + column5.Width + column6.Width;
                // The check box sits half a column width past the last column's left edge, less 5,
                // so it is centred by eye in its column.
                textBoxLocation.X += ((rowSize.Width - col1FixedAt) / (this.Controls.Count - 1)) / 2 - 5;
            }
            else
            {
                textBoxLocation.X = RR_textBox.Width + column2.Width + column3.Width + column4.Width + column5.Width + column6.Width;
                textBoxLocation.X += (rowSize.Width / this.Controls.Count) / 2 - 5;
            }
            textBoxLocation.Y = 3;
            Enable_checkBox.Location = textBoxLocation;

        }
		#endregion
	}
}
