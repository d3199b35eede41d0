/*
 * Shows one device register as a row of three bordered labels (register number, a name from a
 * fixed table, and the value in hex) and reads that value over the data logger's serial link. When
 * the row loads with dynamic update on, HardwareRetrieve starts a background worker that waits for
 * the serial connection, takes a static mutex shared by every row, and sends the query. On
 * completion, the UI thread writes the value into the hex label and the base row's coordinates,
 * then calls DataReady. A Windows Forms timer set to serialTimeout requests cancellation of the
 * worker on its first tick, and painting stretches the row to the parent width and lays out the
 * labels.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using BaseGui;

namespace IxdeTor
{
    public partial class RegisterRow : BaseRow
    {
        /// <summary>
        /// Static, so serial queries from all rows are serialised through GetMutex and
        /// ReleaseMutex.
        /// </summary>
        private static Mutex mutex = new Mutex();
        /// <summary>
        /// Static, so each HardwareRetrieve call from any row replaces it, and littleclock_Tick
        /// cancels whichever worker was created last.
        /// </summary>
        private static BackgroundWorker littleworker = null;
        private System.Windows.Forms.Timer littleclock;
        private DataLogger logger;
        private int register;
        private int registerValue;
        private bool vScroll;
        private int col1FixedAt;
        private string[] headings = new string[] {"Reg", "Description", "Value(Hex)"};
        /// <summary>
        /// Indexed by register number in the constructor; with 32 entries, reg must be 0 to 31 or
        /// IndexOutOfRangeException is thrown.
        /// </summary>
        private string[] Description = new string[] {"Error Flags", "DAC 0", "DAC 1", "Freq Counter", "Regen Divisor", "AOM Delay", "AOM Length", "AOM Mode", "AOM Divisor Skip", "AOM Burst Length", "AOM Burst HoldOff", "EOM Phase TdAC", "EOM Phase TdBD", "EOM Phase TgAC", "EOM Phase TgBD", "EOM Phase TgiAC", "EOM Phase TgiBD", "EOM TdAC", "EOM TdBD", "EOM TgAC", "EOM TgBD", "EOM TgiAC", "EOM TgiBD", "EOM Soft Reset", "Emission LED", "Stepper Control", "Stepper Status", "Version ID 2", "Version ID 1", "Version ID 0", "Ext Freq Counter", "Rep Rate Switch"};
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Milliseconds; used as the cancellation timer's interval.
        /// </summary>
        private int serialTimeout = 10000;
        private int serialDelay = 100;
        public delegate void RowEvent(object sender, KeyPressEventArgs e);

        private System.Windows.Forms.Label column1;
        private System.Windows.Forms.Label column2;
        private System.Windows.Forms.Label column3;

        public int Register
        {
            // Reads the label, not the field, so it throws FormatException while the label still
            // holds its designer text.
            get { return Convert.ToInt32(column1.Text); }
            set
            {
                column1.Text = value.ToString();
                this.register = value;
            }
        }

        // All readings are stored immediately in the array. No other id necessary!
        public override int RowNumber
        {
            get { return 0; }
            set  {}
        }

        public int RegisterValue
        {
            // Parses the label as hex, so "00FF" gives 255.
            get { return Convert.ToInt32(column3.Text, 16); }
            set
            {
                // Pads to at least four uppercase hex digits: 255 becomes "00FF", 70000 becomes
                // "11170".
                column3.Text = value.ToString("X4");
                this.registerValue = value;
            }
        }
        
        public RegisterRow()
        {
            // This call is required by the Windows.Forms designer.
            InitializeComponent();
        }

        public RegisterRow(int reg, DataLogger reference)
        {
            // This call is required by the Windows.Forms designer.
            InitializeComponent();
            // Sets the label and the field; the field supplies the number in the serial command.
            Register = reg;
            logger = reference;
            column2.Text = Description[reg];
        }

        public override string[] HeadingStrings 
        {
            get { return headings; }
        }

        private void RegisterRow_Load(System.Object sender, System.EventArgs e)
        {
            if (this.DynamicUpdate)
            {
                this.HardwareRetrieve();
            }
        }

        public override void HardwareUpdate(object sender, System.EventArgs e)
        {
        }

        private void tmr_Tick(object sender, System.EventArgs e)
        {

        }

        public override bool BaseRowVScroll
        {
            set { this.vScroll = value; }
        }

        public override void HardwareRetrieve()
        {
            // Rows built with the parameterless constructor have no logger and never query.
            if (logger == null) return;
            // Must occur in the background thread because of the use of the mutex!
            // Takes a finite amount of time to manage the acquisition
            RegisterRow.littleworker = new BackgroundWorker();
            RegisterRow.littleworker.DoWork += new DoWorkEventHandler(CalibratorThread);
            RegisterRow.littleworker.RunWorkerAsync();
            RegisterRow.littleworker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(littleworker_Completed);
            RegisterRow.littleworker.WorkerSupportsCancellation = true;
            littleclock = new System.Windows.Forms.Timer();
            littleclock.Interval = serialTimeout;
            littleclock.Tick += new EventHandler(littleclock_Tick);
            littleclock.Start();
        }

        /// <summary>
        /// Runs on a pool thread and spins until connected. A Mutex belongs to the thread that
        /// acquired it, so taking and releasing it here on one thread is required. For register 5
        /// it sends "?FPGAD:5" and stores the reply in the registerValue field, which the
        /// completion handler reads.
        /// </summary>
        private void CalibratorThread(object sender, DoWorkEventArgs e)
        {
            // First, do nothing until the connection has been established
            do { } while (!logger.iSerial.connected);

            if (GetMutex()){
                logger.iSerial.GetParam("?FPGAD:" + register.ToString(), out registerValue);
                ReleaseMutex();
            }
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

        private void littleclock_Tick(object sender, EventArgs e)
        {
            // Stopped first so the timer fires only once per retrieval.
            littleclock.Stop();
            RegisterRow.littleworker.CancelAsync();
        }

        private void littleworker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // All we need to do with respect to processing this data is update the on screen table and push it to the dataarray
            this.RegisterValue = this.registerValue;
            // X and Y get the same number; Y re-parses the label just written from it.
            this.X_coord = this.RegisterValue;
            this.Y_coord = Convert.ToInt32(column3.Text, 16);
            DataReady();
        }

        public bool GetMutex()
        {
            // Blocks without a time limit until the mutex is free, so it returns true once
            // acquired.
            return mutex.WaitOne();
        }

        public void ReleaseMutex()
        {
            mutex.ReleaseMutex();
        }

        private void RegisterRow_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // This code puts in elements evenly spaced on a row.
            // If there are no elements in the row, it does nothing.
            Size s = new Size(this.Parent.Width, this.Height);
            // Leaves 18 pixels for a vertical scrollbar.
            if (vScroll) s.Width -= 18; 
            Size = s;
            Point p = new Point(0, 0);
            System.Diagnostics.Debug.WriteLine("Control Width: " + Size.Width.ToString());
            if (col1FixedAt > 0)
            {
                column1.Width = col1FixedAt;
            }
            else
            {
                // Controls.Count is 3 for the designer layout, so a 300-pixel row gives each
                // column 100.
                column1.Width = s.Width / this.Controls.Count;
            }
            column1.Location = p;

            if (col1FixedAt > 0)
            {
                // With col1FixedAt 70 and width 300, the other two share 230, giving 115 each.
                column2.Width = (s.Width - col1FixedAt) / (this.Controls.Count - 1);
                p.X = col1FixedAt - 1;
            }
            else
            {
                column2.Width = s.Width / this.Controls.Count;
                p.X = column1.Width - 1;
            }
            column2.Location = p;

            if (col1FixedAt > 0)
            {
                column3.Width = (s.Width - col1FixedAt) / (this.Controls.Count - 1);
                // Subtracting 1 and 2 overlaps neighbouring labels by a pixel so their borders
                // coincide; with the example above, column3 starts at 70 + 115 - 2 = 183.
                p.X = col1FixedAt + column2.Width - 2;
            }
            else
            {
                column3.Width = s.Width / this.Controls.Count;
                p.X = column1.Width + column2.Width - 2;
            }
            column3.Location = p;
        }
   }
}
