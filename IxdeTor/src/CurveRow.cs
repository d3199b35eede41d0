/*
 * Shows one point of a numbered curve as a row with a point label, a wavelength box and a GDD box,
 * and keeps that row in step with a device over logger.iSerial and with tab-separated text files.
 * HardwareRetrieve starts a background worker that waits for the serial link, takes a mutex shared
 * by every row of this class and stores the device reply. The completion handler parses that reply
 * into the boxes and X_coord/Y_coord, then calls DataReady. Leaving a box sends the row through
 * HardwareUpdate when DynamicUpdate is set, or only republishes the coordinates.
 */
using System;
using System.Collections.Generic;
using BaseGui;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.ComponentModel;
using System.Threading;

namespace IxdeTor
{
    public class CurveRow : BaseRow
    {
        /// <summary>
        /// Per-row device state: the point number and the query/command prefixes used to read and
        /// write that point.
        /// </summary>
        public class CurveData
        {
            public int point;

            /// <summary>
            /// Its data field holds the raw reply to the point query; CalibratorThread fills it and
            /// littleworker_Completed parses it.
            /// </summary>
            public CurveRow.Parameter PointData;
 
            public CurveData()
            {
                point = 0;
 
                PointData = new CurveRow.Parameter("?CURVEPT:", "SETCURVEPT:");
            }
        }

        /// <summary>
        /// Pairs the query prefix and the command prefix of one device setting; data stays null
        /// until a reply arrives.
        /// </summary>
        public class Parameter
        {
            public string query;
            public string command;
            public string data;

            public Parameter(string Querystring, string Commandstring)
            {
                query = Querystring;
                command = Commandstring;
            }
        }

        /// <summary>
        /// Column captions, in the same order as column1, column2 and column3.
        /// </summary>
        private string[] headings = {"Pt", "nm", "GDD"};
        private CurveData Data;
        private static BackgroundWorker littleworker;
        private System.Windows.Forms.Timer littleclock;
        /// <summary>
        /// Handlers of RowKeyPress, combined by hand in the event accessors and invoked when Enter
        /// is pressed in the GDD box.
        /// </summary>
        private RowEvent k;
        /// <summary>
        /// Set only while littleworker_Completed writes a device value into column3, so
        /// column3_ValueChanged does not send that value back.
        /// </summary>
        private bool threadDataChange;
        /// <summary>
        /// Set by tmr_Tick when the save wait in HardwareUpdate runs out; it ends the polling loop
        /// there.
        /// </summary>
        private bool EEPROMSavingTimeout;
        private DataLogger logger;
        /// <summary>
        /// Static, so every CurveRow shares it; CalibratorThread holds it around each device query,
        /// so rows do not interleave their requests.
        /// </summary>
        private static Mutex mutex = new Mutex();
        private int curve;
        /// <summary>
        /// Only stored here; column2_Leave raises any nonzero wavelength at or below it up to this
        /// value.
        /// </summary>
        private int waveLengthMin;
        private bool vScroll;
        private int col1FixedAt;
        /// <summary>
        /// Milliseconds before littleclock fires and asks the background read to cancel.
        /// </summary>
        private int serialTimeout = 10000;
        private int serialDelay = 100;

        // We declare a delegate type for processing a keypress:
        public delegate void RowEvent(object sender, KeyPressEventArgs e);
        // We declare an event of the delegate type:            
        public event RowEvent RowKeyPress
        {
            // If a class wants to register with this event type, it
            // must use this syntax, which is like an event accessor:
            // 'value' is a C# keyword representing the registering object.
            add { k = (RowEvent)Delegate.Combine(k, value); }
            // This is how to allow other classes to deregister their interest.
            remove { k = (RowEvent)Delegate.Remove(k, value); }
        } 
        
        public int Curve
        {
            set { curve = value; }
        }

        public override int RowNumber
        {
            // Reads the point number back from the label text; text that does not parse yields 0.
            get { int temp = 0; 
                  try
                  {
                      Int32.TryParse(column1.Text, out temp);
                  }
                  catch
                  {
                  }
                  return temp;
                }
            // Keeps the label and Data.point equal, since commands and queries are built from
            // Data.point.
            set 
            { 
                column1.Text = value.ToString(); 
                Data.point = value;
            }
        }

        public decimal Wavelength
        {
            get { return column2.Value; }
            set { column2.Value = value; }
        }
        public int Wavelength_Max
        {
            get { return (int)column2.Maximum; }
            set { column2.Maximum = value; }
        }
        public int Wavelength_Min
        {
            get { return waveLengthMin; }
            set { waveLengthMin = value; }
        }
        
        public decimal GDD
        {
            get { return column3.Value; }
            set { column3.Value = value; }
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

        public CurveRow(int curve, int pt, DataLogger reference)
        {
            InitializeComponent();

            // The first child control of each numeric box stays disabled until the box gets focus;
            // the Enter handlers enable it and the Leave handlers disable it again.
            this.column2.Controls[0].Enabled = false;
            this.column3.Controls[0].Enabled = false;
                        
            // Data must exist before RowNumber is set, because the setter writes Data.point.
            Data = new CurveData();
            Curve = curve;
            RowNumber = pt;

            logger = reference;
        }

        private void CurveRow_Load(object sender, EventArgs e)
        {
            // Rows read the device on load only when DynamicUpdate is on; otherwise values come
            // from files or typing.
            if (DynamicUpdate)
                HardwareRetrieve();
        }

        /// <summary>
        /// Sends the row as one command: prefix, curve, '=', point, then wavelength and GDD
        /// separated by ':'. For example, curve 2, point 5, 800 and 1500 give
        /// SETCURVEPT:2=5:800:1500. The coordinates are refreshed even when no logger is attached.
        /// </summary>
        public override void HardwareUpdate(object sender, System.EventArgs e)
        {
            if (logger != null)
            {
                Cursor.Current = Cursors.WaitCursor;
                logger.iSerial.SendCommand(Data.PointData.command + curve + "=" + Data.point + ":" + column2.Value.ToString() + ":" + column3.Value.ToString());

				// Point 11 also sends SAVECURVE for this curve, then polls ?CURVESAVED until the
				// reply is no longer 1 or the two-minute timer sets EEPROMSavingTimeout.
				if(Data.point == 11)
		                {
		                    logger.iSerial.SendCommand("SAVECURVE:" + curve);
		                    // This loop blocks the UI thread, so the timeout runs on a thread-pool
		                    // timer, and the flag is cleared for each save.
		                    EEPROMSavingTimeout = false;
		                    // Due in 120000 ms and never repeats; its callback only sets the flag.
		                    System.Threading.Timer tmr = new System.Threading.Timer(delegate(object state) { tmr_Tick(null, EventArgs.Empty); }, null, 120000, Timeout.Infinite);
		                    int CurveSaveTime = 1;
		                    // Gives the device half a second before the first poll.
		                    Thread.Sleep(500);

		                    while ((CurveSaveTime == 1) && EEPROMSavingTimeout != true)
                {
                        logger.iSerial.GetParam("?CURVESAVED", out CurveSaveTime);
                    }
                    // Disposing stops a timer that has not fired yet, so a finished save is not
                    // later flagged as a timeout.
                    tmr.Dispose();

                    if(EEPROMSavingTimeout == true)
                    {
                        MessageBox.Show("The system failed to store your settings. Please retry.");
                    }
                }
                Cursor.Current = Cursors.Default;
            }
            
            // X and Y follow the box values after every update, whatever the device did.
            X_coord = (double)column2.Value;
            Y_coord = (double)column3.Value;
        }

        void tmr_Tick(object sender, EventArgs e)
        {
            EEPROMSavingTimeout = true;
        }

        /// <summary>
        /// Returns at once without a logger. Otherwise the worker does the blocking read off the UI
        /// thread, and littleclock, set to SerialTimeout, requests the worker's cancellation if the
        /// read runs long.
        /// </summary>
        public override void HardwareRetrieve()
        {
            if (logger == null)
                return;

            // Cleared here so littleworker_Completed can flag a reply with fewer than two
            // space-separated fields.
            ErrorFlag = false;

            littleworker = new BackgroundWorker(); 
            littleworker.DoWork += new DoWorkEventHandler(CalibratorThread);
            littleworker.RunWorkerAsync();
            littleworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(littleworker_Completed);
            littleworker.WorkerSupportsCancellation = true;
            
            littleclock = new System.Windows.Forms.Timer();
            littleclock.Interval = serialTimeout;
            littleclock.Tick += new EventHandler(littleclock_Tick);
            littleclock.Start();
        }

        /// <summary>
        /// Writes one line: point, wavelength and GDD, each followed by a tab, for example 5, 800,
        /// 1500 with a tab after each.
        /// </summary>
        public override void FileUpdate(System.IO.TextWriter writer)
        {
            string rowString;

            rowString = RowNumber + "\t" + column2.Value.ToString() + "\t" + column3.Value.ToString() + "\t";

            try
            {
                writer.WriteLine(rowString);
            }
            catch
            {
                MessageBox.Show("The specified file cannot be found: " + writer.ToString());
            }
        }

        public override void FileRetrieve(System.IO.TextReader reader)
        {
            string row;
            string[] tokens = new string[11];

            while (!((StreamReader)reader).EndOfStream)
            {
                row = reader.ReadLine();

                if (row.Length > 2)
                {
                    row.Substring(0, 2);
                    Cursor.Current = Cursors.WaitCursor;
                    decimal p;
                    if (decimal.TryParse(row.Substring(0, 2), out p) && RowNumber == (int)p)
                    {
                        tokens = row.Split('\t');
                        column2.Value = Convert.ToDecimal(tokens[1]);
                        
                        int maxgdd = 0;
                        // The GDD limit depends on the wavelength, so it is asked of the device
                        // for the file's wavelength before the file's GDD is applied. A larger
                        // file value is clamped: 5000 with a limit of 3000 becomes 3000.
                        logger.iSerial.GetParam("?GDDMAX:" + tokens[1], out maxgdd);
                        this.column3.Maximum = (decimal)maxgdd;
                        
                        if (Convert.ToDecimal(tokens[2]) <= maxgdd)
                            column3.Value = Convert.ToDecimal(tokens[2]);
                        else
                            column3.Value = maxgdd;

                        // Stops at the first match and leaves the reader just past the matched
                        // line.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread: it spins until the serial link reports connected, then reads
        /// the point under the shared mutex. The query is the prefix, curve, '=' and point, e.g.
        /// ?CURVEPT:2=5, and the reply lands in Data.PointData.data.
        /// </summary>
        private void CalibratorThread(object sender, DoWorkEventArgs e)
        {
            do { } while (logger.iSerial.connected != true);

            if (GetMutex() == true)
            {
				logger.iSerial.GetParam(Data.PointData.query + curve + "=" + Data.point, out Data.PointData.data);
                ReleaseMutex();
            }
       }

        /// <summary>
        /// Fires once after SerialTimeout ms; stopping first keeps it from firing again.
        /// </summary>
        private void littleclock_Tick(object sender, EventArgs e)
        {
            littleclock.Stop();
            littleworker.CancelAsync();
        }

        /// <summary>
        /// Runs when the worker ends and parses the reply as wavelength and GDD separated by a
        /// space, e.g. 800 1500; with no reply both stay 0. A value goes into its box only inside
        /// that box's Minimum to Maximum range, but X_coord and Y_coord take the parsed values
        /// either way before DataReady is called.
        /// </summary>
        private void littleworker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            decimal wavelength = 0;
            decimal gdd = 0;
            string[] tokens = null;

            if (Data.PointData.data != null)
            {
                tokens = Data.PointData.data.Split(' ');
                try
                {
                    Decimal.TryParse(tokens[0], out wavelength);
                    Decimal.TryParse(tokens[1], out gdd);
                }
                catch
                {
                    ErrorFlag = true;
                }
            }

            if (wavelength <= column2.Maximum && wavelength >= column2.Minimum)
                column2.Value = wavelength;

            if (gdd <= column3.Maximum && gdd >= column3.Minimum)
            {
                // The flag makes column3_ValueChanged skip this change, so the value just read is
                // not sent straight back to the device.
                this.threadDataChange = true;
                column3.Value = gdd;
                this.threadDataChange = false;
            }

            X_coord = (double)wavelength;
            Y_coord = (double)gdd;
       
			DataReady();
        }   

        /// <summary>
        /// Blocks until the shared mutex is free; every true result needs a matching ReleaseMutex
        /// on the same thread.
        /// </summary>
        public bool GetMutex()
        {
            return mutex.WaitOne();
        }
        
        public void ReleaseMutex()
        {
            mutex.ReleaseMutex();
        }

        /// <summary>
        /// Fits the row to its parent's width, less 18 pixels when a vertical scroll bar is shown,
        /// and lays the three controls side by side, each overlapping the previous one by a pixel.
        /// With a parent 300 wide, no scroll bar and col1FixedAt 0, each column is 100 wide at x 0,
        /// 99 and 198. With col1FixedAt 60, column1 is 60 wide and the others are (300-60)/2 = 120
        /// wide at x 59 and 178.
        /// </summary>
        private void CurveRow_Paint(object sender, PaintEventArgs e)
        {
            Size newSize;

            newSize = new Size(Parent.Width, Height);

            if (vScroll == true)
                newSize.Width -= 18;

            Size = newSize;

            System.Drawing.Point newLocation = new System.Drawing.Point(0, 0);

            if (col1FixedAt > 0)
                column1.Width = col1FixedAt;
            else
                column1.Width = newSize.Width / Controls.Count;

            column1.Location = newLocation;

            if (col1FixedAt > 0)
                column2.Width = (newSize.Width - col1FixedAt) / (Controls.Count - 1);
            else
                column2.Width = newSize.Width / Controls.Count;

            if (col1FixedAt > 0)
                newLocation.X = col1FixedAt - 1;
            else
                newLocation.X = column1.Width - 1;

            column2.Location = newLocation;

            if (col1FixedAt > 0)
                column3.Width = (newSize.Width - col1FixedAt) / (Controls.Count - 1);
            else
                column3.Width = newSize.Width / Controls.Count;

            if (col1FixedAt > 0)
                newLocation.X = col1FixedAt + column2.Width - 2;
            else
                newLocation.X = column1.Width + column2.Width - 2;

            column3.Location = newLocation;
        }

        /// <summary>
        /// Enter in the GDD box goes to RowKeyPress subscribers when there are any; Enter anywhere
        /// else, or with no subscriber, moves focus to the next control.
        /// </summary>
        private void numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13)
            //PressEnter   13 CR
            {
                if (k != null && sender == column3)
                    k(this, e);
                else
                    this.SelectNextControl(this.ActiveControl, true, true, false, true);
            }
        }       

        /// <summary>
        /// Blanks a zero so typing replaces it, and enables the box's first child control while the
        /// box has focus.
        /// </summary>
        private void column2_Enter(object sender, EventArgs e)
        {
            if (column2.Value == 0)
            {
                column2.Text = "";
            }

            this.column2.Controls[0].Enabled = true;
        }

        /// <summary>
        /// Empty or zero text becomes 0, and any nonzero wavelength at or below Wavelength_Min is
        /// raised to it: with a minimum of 700, 650 becomes 700 while 0 stays 0. The row is then
        /// sent to the device under DynamicUpdate; otherwise only its coordinates are republished.
        /// </summary>
        private void column2_Leave(object sender, EventArgs e)
        {
            if (column2.Text == "" || column2.Value == 0)
            {
                column2.Value = 0;
                column2.Text = "0";
            }

            if (column2.Value <= waveLengthMin && column2.Value != 0)
            {
                column2.Value = waveLengthMin;
            }

            if (DynamicUpdate == true)
                HardwareUpdate(sender, e);
            else
            {
                X_coord = (double)column2.Value;
                Y_coord = (double)column3.Value;

                DataReady();
            }

            this.column2.Controls[0].Enabled = false;
        }

        /// <summary>
        /// Before GDD is edited, sends the current wavelength with VW=, waits a second, then sets
        /// the box's Maximum to the device's GDD limit for that wavelength.
        /// </summary>
        private void column3_Enter(object sender, EventArgs e)
        {
            if (column3.Value == 0)
            {
                column3.Text = "";
            }            

            this.column3.Controls[0].Enabled = true;

            if (logger == null)
                return;

            logger.iSerial.SendCommand("VW=" + column2.Value.ToString());
            Cursor.Current = Cursors.WaitCursor;
            Thread.Sleep(1000);
            Cursor.Current = Cursors.Default;

            int maxgdd = 0;
            logger.iSerial.GetParam("?GDDMAX:" + column2.Value.ToString(), out maxgdd);
            this.column3.Maximum = maxgdd;
        }

        /// <summary>
        /// GDD is forced to 0 when its text is empty or the wavelength is 0, so a point without a
        /// wavelength carries no GDD.
        /// </summary>
        private void column3_Leave(object sender, EventArgs e)
        {
            if (column3.Text == "" || column2.Value == 0)
            {
                column3.Value = 0;
                column3.Text = "0";
            }

            if (DynamicUpdate == true)
                HardwareUpdate(sender, e);
            else
            {
                X_coord = (double)column2.Value;
                Y_coord = (double)column3.Value;

				DataReady();
           }

            this.column3.Controls[0].Enabled = false;
        }

        /// <summary>
        /// Sends each GDD change at once as SETCURVGDD with curve, point, wavelength and GDD. It is
        /// skipped while threadDataChange marks a value loaded from the device, or when there is no
        /// logger.
        /// </summary>
        private void column3_ValueChanged(object sender, EventArgs e)
        {
                if (this.threadDataChange == true || logger == null)
                    return;

                logger.iSerial.SendCommand("SETCURVGDD:" + curve.ToString() +
                    "=" + Data.point.ToString() + ":" + column2.Value.ToString() + ":" + column3.Value.ToString());
        }

        /// <summary>
        /// Also sends the SETCURVGDD command whenever a digit key or Delete is released in the GDD
        /// box, using the box's current Value.
        /// </summary>
        private void column3_KeyUp(object sender, KeyEventArgs e)
        {
                if (logger != null && ((e.KeyValue >= '0' && e.KeyValue <= '9') || (e.KeyCode == Keys.Delete)))
                    logger.iSerial.SendCommand("SETCURVGDD:" + curve.ToString() +
                        "=" + Data.point.ToString() + ":" + column2.Value.ToString() + ":" + column3.Value.ToString());
        }
        
        #region Designer Code
        private System.Windows.Forms.Label column1;
        private System.Windows.Forms.NumericUpDown column2;
        private System.Windows.Forms.NumericUpDown column3;
 
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.column1 = new System.Windows.Forms.Label();
            this.column2 = new System.Windows.Forms.NumericUpDown();
            this.column3 = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.column2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.column3)).BeginInit();
            this.SuspendLayout();
            // 
            // column1
            // 
            this.column1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.column1.Location = new System.Drawing.Point(0, 0);
            this.column1.Name = "column1";
            this.column1.Size = new System.Drawing.Size(70, 20);
            this.column1.TabIndex = 2;
            this.column1.Text = "label1";
            this.column1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // column2
            // 
            this.column2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.column2.Location = new System.Drawing.Point(69, 0);
            this.column2.Maximum = new decimal(new int[] {
            9999, 
            0, 
            0, 
            0});
            this.column2.Name = "column2";
            this.column2.Size = new System.Drawing.Size(70, 20);
            this.column2.TabIndex = 4;
            this.column2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.column2.Leave += new System.EventHandler(this.column2_Leave);
            this.column2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericUpDown_KeyPress);
            this.column2.Enter += new System.EventHandler(this.column2_Enter);
            // 
            // column3
            // 
            this.column3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.column3.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.column3.Location = new System.Drawing.Point(138, 0);
            this.column3.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.column3.Name = "column3";
            this.column3.Size = new System.Drawing.Size(73, 20);
            this.column3.TabIndex = 5;
            this.column3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.column3.ValueChanged += new System.EventHandler(this.column3_ValueChanged);
            this.column3.Leave += new System.EventHandler(this.column3_Leave);
            this.column3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.column3_KeyUp);
            this.column3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericUpDown_KeyPress);
            this.column3.Enter += new System.EventHandler(this.column3_Enter);
            // 
            // CurveRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.column3);
            this.Controls.Add(this.column2);
            this.Controls.Add(this.column1);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "CurveRow";
            this.Size = new System.Drawing.Size(214, 20);
            this.Load += new System.EventHandler(this.CurveRow_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.CurveRow_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.column2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.column3)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
