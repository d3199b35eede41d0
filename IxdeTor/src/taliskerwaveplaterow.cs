/*
 * Edits three waveplate limits (minimum, user cap and maximum) for one of three entries in a
 * static parameter table, shown as a label and three text boxes. The two-argument constructor
 * fills the shared WPSetting table and picks an entry by row index; the hardware and file methods
 * index that table with rowNumber, so the index must be 0 to 2. HardwareRetrieve reads the three
 * values on a background worker under a static mutex, and littleworker_Completed shows them and
 * calls DataReady. HardwareUpdate sends the text boxes back as three commands.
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
    /// <summary>
    /// This is the row item for a gui form that allows the user to modify waveplate parameters on the Talisker or similar
    /// models of laser.
    /// </summary>
    public class TaliskerWaveplateRow : BaseRow
    {
        /// <summary>
        /// Captions for the label and the three text boxes, in column order.
        /// </summary>
        private string[] headings = {"Laser Model", "Min Limit", "User Cap", "Max Limit"};
        /// <summary>
        /// Shared by all rows of this class and filled by CreateParameters; entries stay null until
        /// a two-argument constructor runs.
        /// </summary>
        private static MultiQueryParameter[] WPSetting = new MultiQueryParameter[3];
        /// <summary>
        /// Static, so all rows of this class queue their device reads behind one another.
        /// </summary>
        private static Mutex mutex = new Mutex();
        private static BackgroundWorker littleworker;
        private System.Windows.Forms.Timer littleclock;
        /// <summary>
        /// Handlers of RowKeyPress, invoked when Enter is pressed in the maximum box.
        /// </summary>
        private RowEvent j;
        private DataLogger logger;
        /// <summary>
        /// WPMin, WPCap and WPMax are written by CalibratorThread on the worker thread and read by
        /// littleworker_Completed once the worker ends.
        /// </summary>
        private int WPMin;
        private int WPCap;
        private int WPMax;
        private int rowNumber;
        private bool vScroll;
        private int col1FixedAt;
        private int serialTimeout = 10000;
        private int serialDelay = 100;
        
        /// <summary>
        /// Holds the query strings, command prefixes and file key of one table entry; a command is
        /// sent as its prefix followed by the box text.
        /// </summary>
        public class MultiQueryParameter
        {
            public string MinQuery;
            public string CapQuery;
            public string MaxQuery;
            public string MinCommand;
            public string CapCommand;
            public string MaxCommand;
            public string FileString;

            public MultiQueryParameter(string MinQ, string CapQ, string MaxQ, string MinC, string CapC, string MaxC, string MinF)
            {
                MinQuery = MinQ;
                CapQuery = CapQ;
                MaxQuery = MaxQ;
                MinCommand = MinC;
                CapCommand = CapC;
                MaxCommand = MaxC;
                FileString = MinF;
            }
        }
     
        // We declare a delegate type for processing a keypress:
        public delegate void RowEvent(object sender, KeyPressEventArgs e);
        // We declare an event of the delegate type:            
        public event RowEvent RowKeyPress
        {
            // If a class wants to register with this event type, it
            // must use this syntax, which is like an event accessor:
            // 'value' is a C# keyword representing the registering object.
            add { j = (RowEvent) Delegate.Combine(j, value); }
            // This is how to allow other classes to deregister their interest.
            remove { j = (RowEvent) Delegate.Remove(j, value); }
        }       

        /// <summary>
        /// Builds the controls only; the table and logger stay unset, so the hardware and file
        /// methods need the other constructor.
        /// </summary>
        public TaliskerWaveplateRow()
        {
            InitializeComponent();
        }

        public override int RowNumber
        {
            get { return rowNumber; }
            set { rowNumber = value; }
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

        /// <summary>
        /// Fills the table, then stores the row and logger and shows the entry's file key as the
        /// description; a row outside 0 to 2 throws at the table lookup.
        /// </summary>
        public TaliskerWaveplateRow(int row, DataLogger reference)
        {
            InitializeComponent();

            CreateParameters();
            RowNumber = row;
            logger = reference;
            Description_column.Text = WPSetting[row].FileString;
         }

        private void TaliskerWaveplateRow_Load(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareRetrieve();
        }

        /// <summary>
        /// Sends min, cap and max exactly as typed, each appended to its command prefix, then calls
        /// DataReady.
        /// </summary>
        public override void HardwareUpdate(object sender, System.EventArgs e)
        {
 			logger.iSerial.SendCommand(WPSetting[rowNumber].MinCommand + Min_column.Text);
            logger.iSerial.SendCommand(WPSetting[rowNumber].CapCommand + Cap_column.Text);
            logger.iSerial.SendCommand(WPSetting[rowNumber].MaxCommand + Max_column.Text);

         	DataReady();
        }

        /// <summary>
        /// Without a logger nothing is read. Otherwise the worker does the blocking serial reads,
        /// and littleclock asks it to cancel after SerialTimeout ms.
        /// </summary>
        public override void HardwareRetrieve()
        {
            if (logger == null)
                return;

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
        /// Scans lines until the first tab-separated field equals this entry's FileString, then
        /// copies fields 1 to 3 into min, cap and max. A matching line therefore needs at least
        /// four fields, as FileUpdate writes them. The reader must be a StreamReader for the
        /// end-of-stream test.
        /// </summary>
        public override void FileRetrieve(System.IO.TextReader reader)
        {
            string row;
            string[] tokens = new string[4];

            while (!((StreamReader)reader).EndOfStream)
            {
                row = reader.ReadLine();
                tokens = row.Split('\t');
                if (tokens[0] == WPSetting[rowNumber].FileString)
                {                  
                    Min_column.Text = tokens[1];
                    Cap_column.Text = tokens[2];
                    Max_column.Text = tokens[3];
                    break;
                }
            }
        }

        /// <summary>
        /// Writes the file key and the three box texts separated by tabs, the format FileRetrieve
        /// looks for.
        /// </summary>
        public override void FileUpdate(System.IO.TextWriter writer)
        {
            string rowString;

            rowString = WPSetting[rowNumber].FileString + "\t" + Min_column.Text + "\t" + Cap_column.Text + "\t" + Max_column.Text;

            try
            {
                writer.WriteLine(rowString);
            }
            catch
            {
                MessageBox.Show("The specified file cannot be found: " + writer.ToString());
            }
        }  

        /// <summary>
        /// Spins until the serial link is connected, then reads min, cap and max for this entry
        /// into WPMin, WPCap and WPMax under the shared mutex.
        /// </summary>
        private void CalibratorThread(object sender, DoWorkEventArgs e)
        {
            do { } while (logger.iSerial.connected != true);

            if (GetMutex() == true)
            {
                logger.iSerial.GetParam(WPSetting[rowNumber].MinQuery, out WPMin);             
                logger.iSerial.GetParam(WPSetting[rowNumber].CapQuery, out WPCap);             
                logger.iSerial.GetParam(WPSetting[rowNumber].MaxQuery, out WPMax);             
                
             	ReleaseMutex();
            }
        }

        /// <summary>
        /// Fires once: it stops itself, then requests cancellation of the worker.
        /// </summary>
        private void littleclock_Tick(object sender, EventArgs e)
        {
            littleclock.Stop();
            littleworker.CancelAsync();
        }        

        /// <summary>
        /// Shows the three values read by the worker; a failure here sets ErrorFlag and a LastError
        /// naming the entry. The row is plotted with its index as X and the minimum as Y, e.g. row
        /// 1 with a minimum of 200 gives (1, 200).
        /// </summary>
        private void littleworker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                Min_column.Text = WPMin.ToString();
                Cap_column.Text = WPCap.ToString();
                Max_column.Text = WPMax.ToString();
            }
            catch
            {
                ErrorFlag = true;
                LastError = "The " + Description_column.Text + " field in the Waveplate limits table has an invalid value.";
            }

            X_coord = (double)RowNumber;

            double temp = 0;
            Double.TryParse(WPMin.ToString(), out temp);
            Y_coord = temp;

            DataReady();
        }   

        /// <summary>
        /// Blocks until the shared mutex is free; pair each success with ReleaseMutex on the same
        /// thread.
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
        /// Fits the row to the parent width, less ScrollBarWidth when scrolling, and places four
        /// columns edge to edge. With a parent 400 wide, no scroll bar and col1FixedAt 0, each
        /// column is 400/4 = 100 wide at x 0, 100, 200 and 300. With col1FixedAt 100, the other
        /// three share the rest, (400-100)/3 = 100 each.
        /// </summary>
        private void RegisterRow_Paint(object sender, PaintEventArgs e)
        {
            Size newSize;

            newSize = new Size(Parent.Width, Height);

            if (vScroll == true)
                newSize.Width -= ScrollBarWidth;

            Size = newSize;

            System.Drawing.Point newLocation = new System.Drawing.Point(0, 0);

            if (col1FixedAt > 0)
                Description_column.Width = col1FixedAt;
            else
                Description_column.Width = newSize.Width / Controls.Count;

            Description_column.Location = newLocation;

            if (col1FixedAt > 0)
                Min_column.Width = (newSize.Width - col1FixedAt) / (Controls.Count - 1);
            else
                Min_column.Width = newSize.Width / Controls.Count;

            if (col1FixedAt > 0)
                newLocation.X = col1FixedAt;
            else
                newLocation.X = Description_column.Width;

            Min_column.Location = newLocation;

            if (col1FixedAt > 0)
                Cap_column.Width = (newSize.Width - col1FixedAt) / (Controls.Count - 1);
            else
                Cap_column.Width = newSize.Width / Controls.Count;

            if (col1FixedAt > 0)
                newLocation.X = col1FixedAt + Min_column.Width;
            else
                newLocation.X = Description_column.Width + Min_column.Width;

            Cap_column.Location = newLocation;

            if (col1FixedAt > 0)
                Max_column.Width = (newSize.Width - col1FixedAt) / (Controls.Count - 1);
            else
                Max_column.Width = newSize.Width / Controls.Count;

            if (col1FixedAt > 0)
                newLocation.X = col1FixedAt + Min_column.Width + Cap_column.Width;
            else
                newLocation.X = Description_column.Width + Min_column.Width + Cap_column.Width;

            Max_column.Location = newLocation;
        }

        /// <summary>
        /// Enter in the maximum box goes to RowKeyPress subscribers when there are any; otherwise
        /// Enter moves focus to the next control.
        /// </summary>
        private void KeyPress_Handler(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13)
           //PressEnter   13 CR
            {
                if (j != null && sender == Max_column)
                    j(this, e);

                else
                    this.SelectNextControl(this.ActiveControl, true, true, false, true);
            }
        }

        /// <summary>
        /// Fills the three shared entries; their order is the row index used by the constructor and
        /// by the file and hardware methods.
        /// </summary>
        private void CreateParameters()
        {
            WPSetting[0] = new MultiQueryParameter("?WPMIN:355", "?WPCAP:355", "?WPMAX:355", "WPMIN:355=", "WPCAP:355=", "WPMAX:355=", "ULTRA2-355");
            WPSetting[1] = new MultiQueryParameter("?WPMIN:532", "?WPCAP:532", "?WPMAX:532", "WPMIN:532=", "WPCAP:532=", "WPMAX:532=", "ULTRA2-532");
            WPSetting[2] = new MultiQueryParameter("?WPMIN:1064", "?WPCAP:1064", "?WPMAX:1064", "WPMIN:1064=", "WPCAP:1064=", "WPMAX:1064=", "ULTRA2-1064");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Code
		private Label Description_column;
		private TextBox Min_column;
		private TextBox Cap_column;
		private TextBox Max_column;
		private System.ComponentModel.IContainer components;
        
		// Required method for Designer support - do not modify 
		// the contents of this method with the code editor.
		//
		private void InitializeComponent()
		{
            this.Description_column = new System.Windows.Forms.Label();
            this.Min_column = new System.Windows.Forms.TextBox();
            this.Cap_column = new System.Windows.Forms.TextBox();
            this.Max_column = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // Description_column
            // 
            this.Description_column.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Description_column.Location = new System.Drawing.Point(0, 0);
            this.Description_column.Name = "Description_column";
            this.Description_column.Size = new System.Drawing.Size(80, 20);
            this.Description_column.TabIndex = 0;
            this.Description_column.Text = "label1";
            this.Description_column.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Min_column
            // 
            this.Min_column.Location = new System.Drawing.Point(80, 0);
            this.Min_column.Name = "Min_column";
            this.Min_column.Size = new System.Drawing.Size(80, 20);
            this.Min_column.TabIndex = 1;
            this.Min_column.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Min_column.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.KeyPress_Handler);
            // 
            // Cap_column
            // 
            this.Cap_column.Location = new System.Drawing.Point(160, 0);
            this.Cap_column.Name = "Cap_column";
            this.Cap_column.Size = new System.Drawing.Size(80, 20);
            this.Cap_column.TabIndex = 3;
            this.Cap_column.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Cap_column.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.KeyPress_Handler);
            // 
            // Max_column
            // 
            this.Max_column.Location = new System.Drawing.Point(240, 0);
            this.Max_column.Name = "Max_column";
            this.Max_column.Size = new System.Drawing.Size(80, 20);
            this.Max_column.TabIndex = 5;
            this.Max_column.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Max_column.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.KeyPress_Handler);
            // 
            // TaliskerWaveplateRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Max_column);
            this.Controls.Add(this.Cap_column);
            this.Controls.Add(this.Min_column);
            this.Controls.Add(this.Description_column);
            this.Name = "TaliskerWaveplateRow";
            this.Size = new System.Drawing.Size(500, 20);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.RegisterRow_Paint);
            this.Load += new System.EventHandler(this.TaliskerWaveplateRow_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
