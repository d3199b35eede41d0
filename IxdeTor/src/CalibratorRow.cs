/*
 * Shows one calibration point as a row of a label and five numeric fields (wavelength, GDD high
 * and low, stepper high and low), and moves those values between the fields, a DataLogger and a
 * text file. HardwareRetrieve starts a background worker that queries the logger's serial link for
 * each value into the shared CalibrationData. Its completion handler then copies the values into
 * the fields and calls DataReady. Writes go the other way through SetParam, triggered by
 * HardwareUpdate, by leaving a field or by pressing Enter in it. A static mutex shared by every
 * row keeps reads one row at a time, and the Paint handler stretches the columns to the parent's
 * width.
 */
using System; // Guid class
using System.ComponentModel; // BackgroundWorker
using System.IO; // for file writing
using System.Windows.Forms; // for Timer
using BaseGui;
using System.Drawing;

namespace IxdeTor
{
    public class CalibratorRow : BaseRow
    {
        #region Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer container is disposed only on an explicit Dispose; the base class runs
            // on both paths.
            if( disposing && (components != null) )
            {
                components.Dispose();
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
            this.GDDLo_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.StepLo_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.GDDHi_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.StepHi_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.column1 = new System.Windows.Forms.Label();
            this.Wavelength_numericUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.GDDLo_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StepLo_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GDDHi_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StepHi_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Wavelength_numericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // GDDLo_numericUpDown
            // 
            this.GDDLo_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.GDDLo_numericUpDown.Location = new System.Drawing.Point(171, 0);
            this.GDDLo_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.GDDLo_numericUpDown.Name = "GDDLo_numericUpDown";
            this.GDDLo_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.GDDLo_numericUpDown.TabIndex = 3;
            this.GDDLo_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.GDDLo_numericUpDown.Leave += new System.EventHandler(this.GDDLo_numericUpDown_Leave);
            this.GDDLo_numericUpDown.Enter += new System.EventHandler(this.GDDLo_numericUpDown_Enter);
            this.GDDLo_numericUpDown.KeyPress+=new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            // 
            // StepLo_numericUpDown
            // 
            this.StepLo_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.StepLo_numericUpDown.Location = new System.Drawing.Point(285, 0);
            this.StepLo_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.StepLo_numericUpDown.Name = "StepLo_numericUpDown";
            this.StepLo_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.StepLo_numericUpDown.TabIndex = 5;
            this.StepLo_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.StepLo_numericUpDown.Leave += new System.EventHandler(this.StepLo_numericUpDown_Leave);
            this.StepLo_numericUpDown.Enter += new System.EventHandler(this.StepLo_numericUpDown_Enter);
            this.StepLo_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            // 
            // GDDHi_numericUpDown
            // 
            this.GDDHi_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.GDDHi_numericUpDown.Location = new System.Drawing.Point(114, 0);
            this.GDDHi_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.GDDHi_numericUpDown.Name = "GDDHi_numericUpDown";
            this.GDDHi_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.GDDHi_numericUpDown.TabIndex = 2;
            this.GDDHi_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.GDDHi_numericUpDown.Leave += new System.EventHandler(this.GDDHi_numericUpDown_Leave);
            this.GDDHi_numericUpDown.Enter += new System.EventHandler(this.GDDHi_numericUpDown_Enter);
            this.GDDHi_numericUpDown.KeyPress+=new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            // 
            // StepHi_numericUpDown
            // 
            this.StepHi_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.StepHi_numericUpDown.Location = new System.Drawing.Point(228, 0);
            this.StepHi_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.StepHi_numericUpDown.Name = "StepHi_numericUpDown";
            this.StepHi_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.StepHi_numericUpDown.TabIndex = 4;
            this.StepHi_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.StepHi_numericUpDown.Leave += new System.EventHandler(this.StepHi_numericUpDown_Leave);
            this.StepHi_numericUpDown.Enter += new System.EventHandler(this.StepHi_numericUpDown_Enter);
            this.StepHi_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            // 
            // column1
            // 
            this.column1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.column1.Location = new System.Drawing.Point(0, 0);
            this.column1.Name = "column1";
            this.column1.Size = new System.Drawing.Size(58, 20);
            this.column1.TabIndex = 8;
            this.column1.Text = "-";
            this.column1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Wavelength_numericUpDown
            // 
            this.Wavelength_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Wavelength_numericUpDown.Location = new System.Drawing.Point(57, 0);
            this.Wavelength_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.Wavelength_numericUpDown.Name = "Wavelength_numericUpDown";
            this.Wavelength_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.Wavelength_numericUpDown.TabIndex = 1;
            this.Wavelength_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Wavelength_numericUpDown.Leave += new System.EventHandler(this.Wavelength_numericUpDown_Leave);
            this.Wavelength_numericUpDown.Enter += new System.EventHandler(this.Wavelength_numericUpDown_Enter);
            this.Wavelength_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            // 
            // CalibratorRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Wavelength_numericUpDown);
            this.Controls.Add(this.column1);
            this.Controls.Add(this.StepHi_numericUpDown);
            this.Controls.Add(this.GDDHi_numericUpDown);
            this.Controls.Add(this.StepLo_numericUpDown);
            this.Controls.Add(this.GDDLo_numericUpDown);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "CalibratorRow";
            this.Size = new System.Drawing.Size(348, 20);
            this.Load += new System.EventHandler(this.CalibratorRow_Load);
            this.Paint+=new System.Windows.Forms.PaintEventHandler(this.CalibratorRow_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.GDDLo_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StepLo_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GDDHi_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StepHi_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Wavelength_numericUpDown)).EndInit();
            this.ResumeLayout(false);
            
        }
        #endregion
        #endregion

        /// <summary>
        /// The five fields follow column1 left to right in tab order: Wavelength, GDDHi, GDDLo,
        /// StepHi, StepLo.
        /// </summary>
        private NumericUpDown GDDLo_numericUpDown;
        private NumericUpDown StepLo_numericUpDown;
        private NumericUpDown GDDHi_numericUpDown;
        private NumericUpDown StepHi_numericUpDown;
        private Label column1;
        private NumericUpDown Wavelength_numericUpDown;

        /// <summary>
        /// The order matches the column order set in Paint and the field order written by
        /// FileUpdate and read by FileRetrieve.
        /// </summary>
        private string[] headings = { "Pt", "nm", "GDDHi", "GDDLo", "StepHi", "StepLo" };
        #region Read/Write Paramaters
        /// <summary>
        /// Holds the point number and the query/command prefixes; the worker writes read values
        /// into it and the completion handler copies them to the controls.
        /// </summary>
        private CalibrationData Data;

        /// <summary>
        /// Milliseconds before the timer started by each HardwareRetrieve ticks and requests
        /// cancellation of the worker; 10000 is 10 seconds.
        /// </summary>
        private int serialTimeout = 10000;
        /// <summary>
        /// Pause in milliseconds after each of the five queries, so with the default one read takes
        /// at least 5 × 100 = 500 ms.
        /// </summary>
        private int serialDelay = 100;
        #endregion Read/Write Paramaters

        // required for multi-row updates

        private static System.Threading.Mutex mutex = new System.Threading.Mutex();

        // events
        //
        public delegate void RowEvent(object sender, KeyPressEventArgs e);
        /// <summary>
        /// Raised from NumericUpDown_KeyPress with this row as sender; with no handler attached,
        /// Enter moves focus instead.
        /// </summary>
        public event RowEvent RowKeyPress;
        /// <summary>
        /// Static, so every row shares this one reference and the latest HardwareRetrieve call
        /// overwrites it.
        /// </summary>
        private static BackgroundWorker littleworker;
        private Timer littleclock;

        // device reference
        private DataLogger logger;

        /// <summary>
        /// Each value is addressed on the link by appending the point number to its prefix; for
        /// point 3 the wavelength query is "?COMPWCAL:3" and the write command is "COMPWCAL:3".
        /// </summary>
        public class CalibrationData
        {
            public int point;
            public Parameter Wavelength;
            public Parameter GDDHi;
            public Parameter GDDLo;
            public Parameter StepperHi;
            public Parameter StepperLo;

            public CalibrationData()
            {
                point = 0;
                Wavelength = new Parameter("?COMPWCAL:", "COMPWCAL:");
                GDDHi = new Parameter("?COMPGCALH:", "COMPGCALH:");
                GDDLo = new Parameter("?COMPGCALL:", "COMPGCALL:");
                StepperHi = new Parameter("?COMPSCALH:", "COMPSCALH:");
                StepperLo = new Parameter("?COMPSCALL:", "COMPSCALL:");
            }
        }

        /// <summary>
        /// Holds a query prefix for reads, a command prefix for writes, and the last integer read
        /// into data.
        /// </summary>
        public class Parameter
        {
            public string query;
            public string command;
            public int data;

            public Parameter(string Querystring, string Commandstring)
            {
                query = Querystring;
                command = Commandstring;
            }

        }

        // constructor
        //
        public CalibratorRow(int pt, DataLogger reference)
            : base()
        {
            // This must run before the spin buttons are disabled and before RowNumber is set,
            // because the setter writes column1.Text.
            InitializeComponent();

            // Controls[0] of a NumericUpDown is its up/down button pair; the buttons stay disabled
            // until the field gets focus, and the Enter/Leave handlers toggle them.
            this.Wavelength_numericUpDown.Controls[0].Enabled = false;
            this.GDDLo_numericUpDown.Controls[0].Enabled = false;
            this.StepLo_numericUpDown.Controls[0].Enabled = false;
            this.GDDHi_numericUpDown.Controls[0].Enabled = false;
            this.StepHi_numericUpDown.Controls[0].Enabled = false;

            // Data must exist before RowNumber is assigned, since the setter stores into
            // Data.point.
            Data = new CalibrationData();
            RowNumber = pt;
            logger = reference;
        }

        private void CalibratorRow_Load(object sender, EventArgs e)
        {
            // A read happens on load only when DynamicUpdate is set; otherwise the fields keep
            // their defaults until a file or hardware retrieve fills them.
            if (DynamicUpdate == true)
            {
                HardwareRetrieve();
            }
        }

        /// <summary>
        /// The point number lives in Data.point, so it becomes the suffix of every query and
        /// command, and it is also shown in column1.
        /// </summary>
        public override int RowNumber
        {
            get { return Data.point; }
            set
            {
                Data.point = value;
                this.column1.Text = Data.point.ToString();
            }
        }

        public override string[] HeadingStrings
        {
            get { return headings; }
        }

        /// <summary>
        /// Does nothing without a logger. Otherwise it returns at once, and the values appear only
        /// when littleworker_Completed runs.
        /// </summary>
        public override void HardwareRetrieve()
        {
            if (logger != null)
            {
                #region background worker
                littleworker = new BackgroundWorker();
                littleworker.DoWork += new DoWorkEventHandler(CalibratorThread);
                littleworker.RunWorkerAsync();
                littleworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(littleworker_Completed);
                littleworker.WorkerSupportsCancellation = true;

                // A Windows Forms timer ticks on the UI thread; its first tick stops it and
                // requests cancellation.
                littleclock = new Timer();
                littleclock.Interval = serialTimeout;
                littleclock.Tick += new EventHandler(littleclock_Tick);
                littleclock.Start();
                #endregion
            }
        }

        /// <summary>
        /// Writes all five fields in the order wavelength, GDDLo, StepLo, GDDHi, StepHi, each keyed
        /// by command prefix plus point. It then sets X_coord and Y_coord from wavelength and GDDHi
        /// even when there is no logger.
        /// </summary>
        public override void HardwareUpdate(object sender, EventArgs e)
        {
            if (logger != null)
            {
                logger.SetParam(Data.Wavelength.command + Data.point.ToString(), Wavelength_numericUpDown.Value);
                logger.SetParam(Data.GDDLo.command+Data.point.ToString(), GDDLo_numericUpDown.Value);
                logger.SetParam(Data.StepperLo.command+Data.point.ToString(), StepLo_numericUpDown.Value);
                logger.SetParam(Data.GDDHi.command+Data.point.ToString(), GDDHi_numericUpDown.Value);
                logger.SetParam(Data.StepperHi.command+Data.point.ToString(), StepHi_numericUpDown.Value);
            }
            X_coord = (double)Wavelength_numericUpDown.Value;
            Y_coord = (double)GDDHi_numericUpDown.Value;
        }

        /// <summary>
        /// Produces one tab-separated line with a trailing tab. Point 2 with values 800, 50, 40,
        /// 1200 and 1100 gives "2\t800\t50\t40\t1200\t1100\t".
        /// </summary>
        public override void FileUpdate(TextWriter writer)
        {
            string buffer = 
                RowNumber.ToString() + "\t" +
                Wavelength_numericUpDown.Value.ToString() + "\t" +
                GDDHi_numericUpDown.Value.ToString() + "\t" +
                GDDLo_numericUpDown.Value.ToString() + "\t" +
                StepHi_numericUpDown.Value.ToString() + "\t" +
                StepLo_numericUpDown.Value.ToString() + "\t";
            // A write exception is caught and reported in a message box rather than rethrown.
            try
            {
                writer.WriteLine(buffer);
            }
            catch
            {
                MessageBox.Show("The specified file cannot be found: "+writer.ToString());
            }
        }

        /// <summary>
        /// Reads on from the reader's current position to the first line whose first two characters
        /// parse to this row's number, loads columns 1 to 5 and returns. If no line matches, the
        /// fields are unchanged. The reader is cast to StreamReader, so any other TextReader throws
        /// InvalidCastException. The reader is left past the matched line, so rows that read in
        /// turn from one reader find only lines that come after the previous match.
        /// </summary>
        public override void FileRetrieve(TextReader reader)
        {
            string line;
            decimal index;
            string[] parsedValues = new String[11];

            while (((StreamReader)reader).EndOfStream != true)
            {
                line = reader.ReadLine();
                // The length check keeps Substring(0,2) in range and skips blank or very short
                // lines.
                if (line.Length > 2)
                {
                    // Decimal.TryParse accepts trailing white space, so "5\t" parses to 5 and "12"
                    // parses to 12.
                    if (Decimal.TryParse(line.Substring(0,2),out index))
                    {
                        if (this.RowNumber == (int)index)
                        {
                            // Index 0 holds the point and indexes 1 to 5 hold the values in
                            // FileUpdate's order.
                            parsedValues = line.Split('\t');
                            Wavelength_numericUpDown.Value = Convert.ToDecimal(parsedValues[1]);
                            GDDHi_numericUpDown.Value = Convert.ToDecimal(parsedValues[2]);
                            GDDLo_numericUpDown.Value = Convert.ToDecimal(parsedValues[3]);
                            StepHi_numericUpDown.Value = Convert.ToDecimal(parsedValues[4]);
                            StepLo_numericUpDown.Value = Convert.ToDecimal(parsedValues[5]);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. It waits for the serial link to report connected, takes the
        /// shared mutex, checks access, reads the five values into Data with serialDelay pauses
        /// between them, and releases the mutex. It never touches the controls; the completion
        /// handler does that.
        /// </summary>
        private void CalibratorThread(object sender, DoWorkEventArgs e)
        {
            int pauseTime = serialDelay;
            while (logger.iSerial.connected == false);
            // The mutex is static, so across all rows only one worker queries at a time; WaitOne
            // has no timeout and blocks until the mutex is free.
            if (this.GetMutex())
            {
                String buffer;
                logger.iSerial.GetParam("?ACCESS", out buffer);
                // Any other reply skips the reads, leaving the data fields at their previous
                // values, which are zero on a new row.
                if (buffer == "1") // do not get data unless you have user access
                {
                    // The out arguments write straight into the Parameter.data fields that the
                    // completion handler later reads.
                    logger.iSerial.GetParam(Data.Wavelength.query+Data.point.ToString(), out Data.Wavelength.data);
                    System.Threading.Thread.Sleep(pauseTime);
                    logger.iSerial.GetParam(Data.GDDHi.query+Data.point.ToString(), out Data.GDDHi.data);
                    System.Threading.Thread.Sleep(pauseTime);
                    logger.iSerial.GetParam(Data.GDDLo.query+Data.point.ToString(), out Data.GDDLo.data);
                    System.Threading.Thread.Sleep(pauseTime);
                    logger.iSerial.GetParam(Data.StepperHi.query+Data.point.ToString(), out Data.StepperHi.data);
                    System.Threading.Thread.Sleep(pauseTime);
                    logger.iSerial.GetParam(Data.StepperLo.query+Data.point.ToString(), out Data.StepperLo.data);
                    System.Threading.Thread.Sleep(pauseTime);
                }

                // A Mutex has thread affinity, so it is released here on the same worker thread
                // that acquired it.
                this.ReleaseMutex();
            }
        }

        /// <summary>
        /// Stops itself on the first tick, so cancellation is requested once per retrieval.
        /// </summary>
        private void littleclock_Tick(object sender, EventArgs e)
        {
            littleclock.Stop();
            littleworker.CancelAsync();
        }

        /// <summary>
        /// Copies the read values into the fields. A value outside the fields' 0 to 99999 range
        /// makes NumericUpDown throw, which sets ErrorFlag. Values assigned before the failing one
        /// stay; a GDDHi of -5 leaves wavelength updated and the last three fields untouched.
        /// </summary>
        private void littleworker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                Wavelength_numericUpDown.Value = (decimal)Data.Wavelength.data;
                GDDHi_numericUpDown.Value = (decimal)Data.GDDHi.data;
                GDDLo_numericUpDown.Value = (decimal)Data.GDDLo.data;
                StepHi_numericUpDown.Value = (decimal)Data.StepperHi.data;
                StepLo_numericUpDown.Value = (decimal)Data.StepperLo.data;
            }
            catch
            {
                ErrorFlag = true;
            }
            // X_coord is reset to 0 before DataReady tells the base class the row has finished
            // loading.
            X_coord = 0;
            DataReady();
        }

        /// <summary>
        /// Blocks with no timeout and returns true once the shared mutex is acquired.
        /// </summary>
        public bool GetMutex()
        {
            return mutex.WaitOne();
        }

        /// <summary>
        /// Must be called from the thread that called GetMutex.
        /// </summary>
        public void ReleaseMutex()
        {
            mutex.ReleaseMutex();
        }

        /// <summary>
        /// Each Enter/Leave pair keeps the spin buttons active only while their field has focus.
        /// </summary>
        private void Wavelength_numericUpDown_Enter(object sender, EventArgs e)
        {
            Wavelength_numericUpDown.Controls[0].Enabled = true;
        }

        /// <summary>
        /// With DynamicUpdate set, leaving any field writes all five values, not just this one,
        /// before the buttons are disabled again.
        /// </summary>
        private void Wavelength_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate == true)
            {
                HardwareUpdate(sender, e);
            }

            Wavelength_numericUpDown.Controls[0].Enabled = false;
        }

        private void GDDLo_numericUpDown_Enter(object sender, EventArgs e)
        {
            GDDLo_numericUpDown.Controls[0].Enabled = true;
        }

        private void GDDLo_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate == true)
            {
                HardwareUpdate(sender, e);
            }

            GDDLo_numericUpDown.Controls[0].Enabled = false;
        }

        private void StepLo_numericUpDown_Enter(object sender, EventArgs e)
        {
            StepLo_numericUpDown.Controls[0].Enabled = true;
        }

        private void StepLo_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate == true)
            {
                HardwareUpdate(sender, e);
            }

            StepLo_numericUpDown.Controls[0].Enabled = false;
        }

        private void GDDHi_numericUpDown_Enter(object sender, EventArgs e)
        {
            GDDHi_numericUpDown.Controls[0].Enabled = true;
        }

        private void GDDHi_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate == true)
            {
                HardwareUpdate(sender, e);
            }

            GDDHi_numericUpDown.Controls[0].Enabled = false;
        }

        private void StepHi_numericUpDown_Enter(object sender, EventArgs e)
        {
            StepHi_numericUpDown.Controls[0].Enabled = true;
        }

        private void StepHi_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate == true)
            {
                HardwareUpdate(sender, e);
            }

            StepHi_numericUpDown.Controls[0].Enabled = false;
        }

        /// <summary>
        /// Acts only on Enter ('\r'). With DynamicUpdate set it writes just the field that sent the
        /// key. Pressing Enter in StepLo raises RowKeyPress when a handler is attached; in every
        /// other case focus moves on.
        /// </summary>
        private void NumericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                if (DynamicUpdate == true)
                {
                    if (sender == Wavelength_numericUpDown)
                    {
                        logger.SetParam(Data.Wavelength.command + Data.point.ToString(), Wavelength_numericUpDown.Value);
                    }
                    if (sender == GDDHi_numericUpDown)
                    {
                        logger.SetParam(Data.GDDHi.command + Data.point.ToString(), GDDHi_numericUpDown.Value);
                    }
                    if (sender == GDDLo_numericUpDown)
                    {
                        logger.SetParam(Data.GDDLo.command + Data.point.ToString(), GDDLo_numericUpDown.Value);
                    }
                    if (sender == StepHi_numericUpDown)
                    {
                        logger.SetParam(Data.StepperHi.command + Data.point.ToString(), StepHi_numericUpDown.Value);
                    }
                    if (sender == StepLo_numericUpDown)
                    {
                        logger.SetParam(Data.StepperLo.command + Data.point.ToString(), StepLo_numericUpDown.Value);
                    }
                }
                if ((RowKeyPress != null) && (sender == StepLo_numericUpDown))
                {
                    // last numericUpDown, enter triggers another row to be appended
                    RowKeyPress(this, e);
                }
                else
                {
                    // The arguments mean forward, tab stops only, nested and wrap, so Enter in
                    // StepLo with no subscriber wraps back to Wavelength; the label is skipped
                    // because labels cannot take focus.
                    this.SelectNextControl(this.ActiveControl, true, true, false, true);
                }
            }
        }

        /// <summary>
        /// Set by the container when a vertical scroll bar is visible, so Paint narrows the row to
        /// leave room for it.
        /// </summary>
        private bool vScroll = false;

        public override bool BaseRowVScroll
        {
            set{ vScroll = value; }
        }
        
        /// <summary>
        /// Zero splits the width evenly across all controls; a positive value fixes the label width
        /// and splits the rest among the other five.
        /// </summary>
        private int col1FixedAt = 0;
        public override int Column1FixedAt
        {
            set { col1FixedAt = value; }
            get { return col1FixedAt; }
        }

        /// <summary>
        /// Sets the row to the parent's width and then places the columns left to right, using
        /// integer division. With a parent 600 wide, no scroll bar and col1FixedAt 0, the six
        /// controls are each 100 wide at 0, 100 and so on up to 500. With col1FixedAt 60, the label
        /// is 60 and each field is (600 − 60) / 5 = 108 wide, starting at 60, 168 and so on.
        /// </summary>
        private void CalibratorRow_Paint(object sender, PaintEventArgs e)
        {
            // handles resizing control when the containing form is resized
            Size r = new Size(this.Parent.Width, this.Height);
            // ScrollBarWidth comes from BaseRow.
            if (vScroll == true) r.Width -= ScrollBarWidth;
            this.Size = r;
            Point p = new Point(0, 0);
            if (col1FixedAt > 0)
            {
                column1.Width = col1FixedAt;
            }
            else
            {
                // Controls.Count is 6 here, so any control added to the row changes every column
                // width.
                column1.Width = r.Width / this.Controls.Count;
            }
            column1.Location = p;
            if (col1FixedAt > 0)
            {
                Wavelength_numericUpDown.Width = (r.Width - col1FixedAt) / (this.Controls.Count - 1);
                p.X = col1FixedAt;
            }
            else
            {
                Wavelength_numericUpDown.Width = r.Width / this.Controls.Count;
                p.X = column1.Width;
            }
            Wavelength_numericUpDown.Location = p;
            if (col1FixedAt > 0)
            {
                GDDHi_numericUpDown.Width = (r.Width - col1FixedAt) / (this.Controls.Count - 1);
                p.X = col1FixedAt + Wavelength_numericUpDown.Width;
            }
            else
            {
                GDDHi_numericUpDown.Width = r.Width / this.Controls.Count;
                p.X = column1.Width + Wavelength_numericUpDown.Width;
            }
            GDDHi_numericUpDown.Location = p;
            if (col1FixedAt > 0)
            {
                GDDLo_numericUpDown.Width = (r.Width - col1FixedAt) / (this.Controls.Count - 1);
                p.X = col1FixedAt + Wavelength_numericUpDown.Width + GDDHi_numericUpDown.Width;
            }
            else
            {
                GDDLo_numericUpDown.Width = r.Width / this.Controls.Count;
                p.X = column1.Width + Wavelength_numericUpDown.Width + GDDHi_numericUpDown.Width;
            }
            GDDLo_numericUpDown.Location = p;
            if (col1FixedAt > 0)
            {
                StepHi_numericUpDown.Width = (r.Width - col1FixedAt) / (this.Controls.Count - 1);
                p.X = col1FixedAt + Wavelength_numericUpDown.Width + GDDHi_numericUpDown.Width + GDDLo_numericUpDown.Width;
            }
            else
            {
                StepHi_numericUpDown.Width = r.Width / this.Controls.Count;
                p.X = column1.Width + Wavelength_numericUpDown.Width + GDDHi_numericUpDown.Width + GDDLo_numericUpDown.Width;
            }
            StepHi_numericUpDown.Location = p;
            if (col1FixedAt > 0)
            {
                StepLo_numericUpDown.Width = (r.Width - col1FixedAt) / (this.Controls.Count - 1);
                p.X = col1FixedAt + Wavelength_numericUpDown.Width + GDDHi_numericUpDown.Width + GDDLo_numericUpDown.Width + StepHi_numericUpDown.Width;
            }
            else
            {
                StepLo_numericUpDown.Width = r.Width / this.Controls.Count;
                p.X = column1.Width + Wavelength_numericUpDown.Width + GDDHi_numericUpDown.Width + GDDLo_numericUpDown.Width + StepHi_numericUpDown.Width;
            }
            StepLo_numericUpDown.Location = p;
        }

        /// <summary>
        /// The value is read when HardwareRetrieve creates its timer, so it must be set before that
        /// call to take effect.
        /// </summary>
        public int SerialTimeout
        {
            get { return serialTimeout; }
            set { serialTimeout = value; }
        }

        /// <summary>
        /// The value is read at the start of each CalibratorThread run, so a change applies from
        /// the next retrieval on.
        /// </summary>
        public int SerialDelay
        {
            get { return serialDelay; }
            set { serialDelay = value; }
        }

    }
}
