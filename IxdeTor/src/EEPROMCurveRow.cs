/*
 * Each instance is one row of an EEPROM curve table and moves the settings of one curve point
 * between the device, reached through logger.iSerial, the row's controls and tab-separated text
 * files. The constructor numbers the row and locks its editors; Load reads the firmware version
 * and, when DynamicUpdate is set, starts HardwareRetrieve. HardwareRetrieve runs EEPROMThread on a
 * BackgroundWorker, which holds a Mutex shared by all rows while it queries the device and fills
 * private fields. littleworker_Completed then copies those fields into the controls on the UI
 * thread and calls DataReady. Leaving any editor sends the whole row back through HardwareUpdate,
 * and Paint lays the thirteen child controls out left to right in the same order as the headings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using BaseGui;

 
namespace IxdeTor
{
    public partial class EEPROMCurveRow : BaseRow
    {
        /// <summary>
        /// Thirteen headings, one per direct child control, in the left-to-right order that Paint
        /// places them; FileUpdate writes the first twelve of these columns but not the last.
        /// </summary>
        private string[] headings = { "Pt", "nm", "Stepper", "Slit", "QS(W)", "CW(W)", "Power(mW)",
                                      "Slow PD Low", "Slow PD High","Fast PD Low",   "Fast PD High", "Start", "Slow mV/mW" };
        /// <summary>
        /// Static, so a single mutex is shared by every row; EEPROMThread takes and releases it on
        /// the same worker thread, as a Mutex is owned by the thread that acquired it.
        /// </summary>
        private static Mutex mutex = new Mutex();
        /// <summary>
        /// Raised only when Enter is pressed inside Slow_numericUpDown and a handler is attached;
        /// the handler gets this row as sender.
        /// </summary>
        public delegate void RowEvent(object sender, KeyPressEventArgs e);
        public event RowEvent RowKeyPress;

        /// <summary>
        /// Static, so every row shares this one reference and each HardwareRetrieve call replaces
        /// it with a new worker.
        /// </summary>
        private static System.ComponentModel.BackgroundWorker littleworker;
        private System.Windows.Forms.Timer littleclock;
        private BaseGui.DataLogger logger;

        /// <summary>
        /// Firmware version from the "?SV" reply; values of 7.91 and up select the two-value PD
        /// commands, and values above 7.65 add the slit command.
        /// </summary>
        private double SWVer;
        /// <summary>
        /// Wavelength through Slow are written by EEPROMThread on the worker thread and read only
        /// in littleworker_Completed, once the worker has finished.
        /// </summary>
        private int Wavelength;
        private decimal Stepper;
        private decimal Slit;
        private decimal QS;
        private decimal CW;
        private decimal Power;
        /// <summary>
        /// With firmware below 7.91 the device stores one byte per PD, so Lo and Hi both end up as
        /// that byte times 256.
        /// </summary>
        private decimal SlowPDLo;
        private decimal SlowPDHi;
        private decimal FastPDLo;
        private decimal FastPDHi;
        private bool Start;
        private decimal Slow;

        /// <summary>
        /// Used in milliseconds as the littleclock interval, so by default the worker is asked to
        /// cancel after ten seconds.
        /// </summary>
        private int serialTimeout = 10000;  // ten seconds


        /// <summary>
        /// Set by the container; when true, Paint narrows the row by ScrollBarWidth.
        /// </summary>
        private bool vScroll;
        /// <summary>
        /// Zero or less selects proportional widths in Paint; a positive value fixes column1 at
        /// that many pixels and shares the rest among the other columns.
        /// </summary>
        private int col1FixedAt;
        /// <summary>
        /// Only stored and returned through SerialDelay here.
        /// </summary>
        private int serialDelay; 
       
         /// <summary>
         /// Kept as the text of column1, so the getter parses that label; the constructor sets it
         /// before any other use, and every device command uses it as the point index.
         /// </summary>
         public override int RowNumber 
        { 
            get{ return Convert.ToInt32(column1.Text);} 
            set{ column1.Text = value.ToString();}
        }
        public override string[] HeadingStrings
         {
             get { return headings; }
         }
        /// <summary>
        /// Write-only; the value is read back only inside Paint.
        /// </summary>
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
        /// pt is the zero-based position of the row; reference may be null, in which case Load uses
        /// a default version and every hardware path is skipped.
        /// </summary>
        public EEPROMCurveRow(int pt, BaseGui.DataLogger reference)
        {
            InitializeComponent();

 //           Seems like we cannot disable the numericUpDown controls, otherwise it never gets updated
 //           The solution is to disable the editable blank control that the callback is based on
            Stepper_numericUpDown.Controls[0].Enabled = false;
            // Each of these is switched on again by its Enter handler and off again by its Leave
            // handler.
            Slit_numericUpDown.Controls[0].Enabled = false;
            QS_numericUpDown.Controls[0].Enabled = false;
            CW_numericUpDown.Controls[0].Enabled = false;
            Power_numericUpDown.Controls[0].Enabled = false;
            SlowPDHigh_numericUpDown.Controls[0].Enabled = false;
            SlowPDLow_numericUpDown.Controls[0].Enabled = false;
            FastPDHigh_numericUpDown.Controls[0].Enabled = false;
            FastPDLow_numericUpDown.Controls[0].Enabled = false;
          
            Slow_numericUpDown.Controls[0].Enabled = false;

        
            // One-based, e.g. pt 0 gives row 1, and that row writes commands such as
            // "STPRPOS:1=…".
            RowNumber = pt+1;
  
            logger = reference;
        }

        private void EEPROMCurveRow_Load(object sender, EventArgs e)
        {
            // Stays "1.00" when there is no logger, which gives SWVer 1.0.
            string stringValue="1.00";
            if(logger!=null)
            {
                logger.iSerial.GetParam("?SV", out stringValue);
            }
            // Takes only the last four characters of the reply as the version, so the string must
            // be at least four characters long.
            SWVer = Convert.ToDouble(stringValue.Substring(stringValue.Length - 4));

            if (DynamicUpdate)
            {
                HardwareRetrieve();
            }
        }

        /// <summary>
        /// Sends every editable value of this row to the device, each as "NAME:row=value", then
        /// updates the plot coordinates; called by each Leave handler when DynamicUpdate is set.
        /// </summary>
        public override void HardwareUpdate(object sender, EventArgs e)
        {
            // SWVer is updated after retrieving a hardware update
            String stingResp = "1.00";
            string[] vals;
            decimal wavelength = 0;

            if (logger != null)
            {
                Cursor.Current = Cursors.WaitCursor;
                // Unlike Load, here the reply is split on commas and the third field is the
                // version.
                logger.iSerial.GetParam("?SV", out stingResp);
                vals = stingResp.Split(new Char[] { ',' });
                // Fewer than three fields sets SWVer to 0, which selects the single-byte PD
                // commands and skips the slit command.
                if (vals.Length > 2)
                    SWVer = Convert.ToDouble(vals[2]);   // first three digits are e.g. 7.70, sometimes with subversion shows as 7.901
                else
                    SWVer = 0;
                logger.iSerial.SendCommand("STPRPOS:" + RowNumber.ToString() + "=" + Stepper_numericUpDown.Value.ToString());
                // QS and CW are sent in thousandths and truncated, e.g. 12.3 becomes 12300,
                // matching the division by 1000 in EEPROMThread.
                logger.iSerial.SendCommand("QSP:" + RowNumber.ToString() + "=" + ((int)(QS_numericUpDown.Value * 1000)).ToString());
                logger.iSerial.SendCommand("CWP:" + RowNumber.ToString() + "=" + ((int)(CW_numericUpDown.Value * 1000)).ToString());
                logger.iSerial.SendCommand("UF:" + RowNumber.ToString() + "=" + Power_numericUpDown.Value.ToString());
                // Blocks the UI thread for 200 ms between the UF and SP commands.
                Thread.Sleep(200);
                logger.iSerial.SendCommand("SP:" + RowNumber.ToString() + "=" + (Start_checkBox.Checked == true ? "1" : "0"));
                if (SWVer >= 7.91)
                {   // new version incorporates fast pd update
                    logger.iSerial.SendCommand("SPD:" + RowNumber.ToString() + "=" + SlowPDLow_numericUpDown.Value.ToString() + "," + SlowPDHigh_numericUpDown.Value.ToString());
                    logger.iSerial.SendCommand("FPD:" + RowNumber.ToString() + "=" + FastPDLow_numericUpDown.Value.ToString() + "," + FastPDHigh_numericUpDown.Value.ToString());
                }
                else
                {
                    // Older firmware takes one byte per PD, so only the Low value is sent, shifted
                    // right by 8, e.g. 25600 becomes 100; the High values are not sent.
                    logger.iSerial.SendCommand("SPD:" + RowNumber.ToString() + "=" + ((int)SlowPDLow_numericUpDown.Value >> 8).ToString());
                    logger.iSerial.SendCommand("FPD:" + RowNumber.ToString() + "=" + ((int)FastPDLow_numericUpDown.Value >> 8).ToString());
                }
                // slit number came later
                if (SWVer > 7.65)
                {
                    // Sent only above 7.65, so for older firmware the slit value never reaches the
                    // device.
                    logger.iSerial.SendCommand("SLITPOS:" + RowNumber.ToString() + "=" + Slit_numericUpDown.Value.ToString());
                }
                Cursor.Current = Cursors.Default;
            }
 
            // Runs even without a logger; if column2 does not parse, wavelength stays 0.
            decimal.TryParse(column2.Text, out wavelength);
            // X and Y are the row's plot point: wavelength against stepper position.
            X_coord = (double)wavelength;   // wavelength column
            Y_coord = (double)Stepper_numericUpDown.Value;   // stepper motor position column
        }

        /// <summary>
        /// Does nothing without a logger; otherwise the EEPROM read runs on a worker thread and the
        /// result lands in littleworker_Completed.
        /// </summary>
        public override void HardwareRetrieve()
        {
            if (logger == null)
                return;

            // Cleared before each read; littleworker_Completed sets it again if the read or the
            // copy into the controls fails.
            ErrorFlag = false;


            // create a background thread for reading the EEPROM
            // there are lots of commands and we don't want the application to hang
            littleworker = new System.ComponentModel.BackgroundWorker();
            littleworker.DoWork += new System.ComponentModel.DoWorkEventHandler(EEPROMThread);
            littleworker.RunWorkerAsync();
            littleworker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(littleworker_Completed);
            littleworker.WorkerSupportsCancellation = true;

            // where we do incremental communications use a timer to call back if we are falling behind
            littleclock = new System.Windows.Forms.Timer();
            // A Windows Forms timer ticks on the UI thread; after serialTimeout ms
            // littleclock_Tick stops it and asks the worker to cancel.
            littleclock.Interval = serialTimeout;   // Read data from device every N ms
            littleclock.Tick += new System.EventHandler(littleclock_Tick);
            littleclock.Start();
        }

        
        /// <summary>
        /// Writes one tab-separated line of twelve fields: row, wavelength text, stepper, slit, QS,
        /// CW, power, slow PD low and high, fast PD low and high, and "Yes" or "No" for Start; the
        /// Slow value is not written.
        /// </summary>
        public override void FileUpdate(TextWriter writer)
        {

            string tab = "\t";
            string line = (RowNumber).ToString() + tab + column2.Text + tab + Stepper_numericUpDown.Value.ToString() + tab + 
                             Slit_numericUpDown.Value.ToString() + tab + QS_numericUpDown.Value.ToString() + tab +
                             CW_numericUpDown.Value.ToString() + tab + Power_numericUpDown.Value.ToString() + tab +
                             SlowPDLow_numericUpDown.Value.ToString() + tab + SlowPDHigh_numericUpDown.Value.ToString() + tab +
                             FastPDLow_numericUpDown.Value.ToString() + tab + FastPDHigh_numericUpDown.Value.ToString() + tab + 
                             (Start_checkBox.Checked == true ? "Yes" : "No");
            try
            {
                writer.WriteLine(line);
            }
            catch
            {
                // Any exception from WriteLine is reported with a message box and not rethrown.
                MessageBox.Show("The specified file cannot be found: " + writer.ToString());
            }
           
        }

        /// <summary>
        /// Reads lines from the current position until it finds the one whose row number matches,
        /// fills the controls from it and stops.
        /// </summary>
        public override void FileRetrieve(TextReader reader)
        {
            // opened file for read

            string input = "";
            decimal number;
            string[] vals = new string[11];
            // The reader has to be a StreamReader, since EndOfStream is read through this cast.
            while (((StreamReader)reader).EndOfStream == false)
            {
                input = reader.ReadLine();
                // Lines of two characters or fewer are skipped as blank.
                if (input.Length > 2)
                {
                    // Only the first two characters are parsed, and trailing white space is
                    // accepted, e.g. "5\t400…" gives 5 and "12\t650…" gives 12; a heading line
                    // such as "Pt\tnm…" fails to parse and is skipped.
                    if (decimal.TryParse(input.Substring(0, 2), out number) == true)
                        if (RowNumber ==  (int)number)
                        {
                            // found the correct row
                            vals = input.Split(new Char[] { '\t' });
                            // The field count selects the file layout; any count other than 12, 10
                            // or 9 leaves the controls unchanged, though Slow is still recomputed
                            // below.
                            switch (vals.Length)
                            {
                                // Twelve fields is the layout FileUpdate writes; a value outside a
                                // control's range of 0 to 99999 makes the Value setter throw.
                                case 12:                 // full set of columns
                                    column2.Text      = vals[1];
                                    Stepper_numericUpDown.Value = Convert.ToDecimal(vals[2]);
                                    Slit_numericUpDown.Value = Convert.ToDecimal(vals[3]);
                                    QS_numericUpDown.Value = Convert.ToDecimal(vals[4]);
                                    CW_numericUpDown.Value = Convert.ToDecimal(vals[5]);
                                    Power_numericUpDown.Value = Convert.ToDecimal(vals[6]);
                                    SlowPDLow_numericUpDown.Value = Convert.ToDecimal(vals[7]); 
                                    SlowPDHigh_numericUpDown.Value = Convert.ToDecimal(vals[8]);
                                    FastPDLow_numericUpDown.Value = Convert.ToDecimal(vals[9]);
                                    FastPDHigh_numericUpDown.Value = Convert.ToDecimal(vals[10]);
                                    Start_checkBox.Checked = vals[11] == "Yes" ? true : false;
                                    break;
                                // Ten fields hold one byte per PD; it is shifted left by 8 and
                                // used for both Low and High, e.g. 100 gives 25600, and
                                // Convert.ToInt32 needs whole-number text here.
                                case 10:    // remove one PD column for SW < 7.91
                                    column2.Text = vals[1];
                                    Stepper_numericUpDown.Value = Convert.ToDecimal(vals[2]);
                                    Slit_numericUpDown.Value = Convert.ToDecimal(vals[3]);
                                    QS_numericUpDown.Value = Convert.ToDecimal(vals[4]);
                                    CW_numericUpDown.Value = Convert.ToDecimal(vals[5]);
                                    Power_numericUpDown.Value = Convert.ToDecimal(vals[6]);
                                    SlowPDLow_numericUpDown.Value = Convert.ToInt32(vals[7]) << 8;
                                    SlowPDHigh_numericUpDown.Value = Convert.ToInt32(vals[7]) << 8;
                                    FastPDLow_numericUpDown.Value = Convert.ToInt32(vals[8]) << 8;
                                    FastPDHigh_numericUpDown.Value = Convert.ToInt32(vals[8]) << 8;
                                    Start_checkBox.Checked = vals[9] == "Yes" ? true : false;
                                    break;
                                // Nine fields also lack the slit column, so the slit control keeps
                                // its current value.
                                case 9:     //  remove slit column (pre 7.65))
                                    column2.Text = vals[1];
                                    Stepper_numericUpDown.Value = Convert.ToDecimal(vals[2]);
                                    QS_numericUpDown.Value = Convert.ToDecimal(vals[3]);
                                    CW_numericUpDown.Value = Convert.ToDecimal(vals[4]);
                                    Power_numericUpDown.Value = Convert.ToDecimal(vals[5]);
                                    SlowPDLow_numericUpDown.Value = Convert.ToInt32(vals[6]) << 8;
                                    SlowPDHigh_numericUpDown.Value = Convert.ToInt32(vals[6]) << 8;
                                    FastPDLow_numericUpDown.Value = Convert.ToInt32(vals[7]) << 8;
                                    FastPDHigh_numericUpDown.Value = Convert.ToInt32(vals[7]) << 8;
                                    Start_checkBox.Checked = vals[8] == "Yes" ? true : false;
                                    break;
                            }
                            // Slow is SlowPDLow times 3300 over 256 times Power, e.g. 25600 and
                            // 500 give 25600 × 3300 / 128000 = 660; a power of zero leaves Slow
                            // unchanged.
                            if (Power_numericUpDown.Value != 0)
                            {                          
                                Slow_numericUpDown.Value = (decimal)((float)SlowPDLow_numericUpDown.Value * 3300d / (256d * (float)Power_numericUpDown.Value));
                            }
                            // The reader is not rewound, so the next call for another row scans
                            // only what is left of the stream.
                            return;
                        }
                } // else blank line or heading
            }   // while
        }

        /// <summary>
        /// Runs on the worker thread: waits for the serial link, then holds the shared mutex while
        /// it reads this row's EEPROM values into fields; it does not touch the controls.
        /// </summary>
        private void EEPROMThread(object sender, DoWorkEventArgs e)
        {
            // wait until receive a valid count before uploading. the thread doesn't receive the event otherwise
            while (logger.iSerial.connected == false);

            // Each command has to be executed when the logger is not busy
            if (GetMutex() == true)
            {
                try
                {
                int intResp = 0;
                float floatResp = 0f;
                string stingResp;
                string[] vals;
                decimal pdlow = 0, pdhigh=0;

                logger.iSerial.GetParam("?SV", out stingResp);
                vals = stingResp.Split(new Char[] { ',' });
                // Here the third comma-separated field is read with no length check, so a short
                // reply throws; the worker passes that exception to littleworker_Completed as
                // e.Error.
                SWVer = Convert.ToDouble(vals[2]);   // first three digits are e.g. 7.70, sometimes with subversion shows as 7.901

                // read active wavelength and calcuate wavelength in this row
                decimal wavelengthCount, wlmin, wlmax;
                logger.iSerial.GetParam("?NCAL", out stingResp);
                decimal.TryParse(stingResp, out wavelengthCount);
                logger.iSerial.GetParam("?WMIN", out stingResp);
                decimal.TryParse(stingResp, out wlmin);
                logger.iSerial.GetParam("?WMAX", out stingResp);
                decimal.TryParse(stingResp, out wlmax);
                // Linear spread of NCAL points between WMIN and WMAX, e.g. 400, 700 and 7 points
                // give row 3 = 400 + 2 × 300 / 6 = 500; a count of 1 divides by zero, which is
                // reported the same way.
                Wavelength = (int) (wlmin+((RowNumber-1)*(wlmax-wlmin)/(wavelengthCount-1)));

                // based on the current wavelength row find the relevant parameters in the EEPROM
                logger.iSerial.GetParam("?STPRPOS:" + RowNumber.ToString(), out intResp);
                Stepper = (decimal)intResp;
                // The device returns power times 1000, so dividing by 1000 gives the value shown
                // with one decimal place.
                logger.iSerial.GetParam("?QSP:" + RowNumber.ToString(), out floatResp);             // return QS power*1000
                QS = (decimal)floatResp / 1000;
                logger.iSerial.GetParam("?CWP:" + RowNumber.ToString(), out floatResp);
                CW = (decimal)floatResp / 1000;
                logger.iSerial.GetParam("?UF:" + RowNumber.ToString(), out intResp);
                Power = (decimal)intResp;
                logger.iSerial.GetParam("?SP:" + RowNumber.ToString(), out intResp);
                // Only a reply of exactly 1 counts as started.
                if (intResp == 1)
                    Start = true;
                else
                    Start = false;
                // pdlow and pdhigh are shared by the SPD and FPD parsing and change only when a
                // reply splits into exactly two fields.
                logger.iSerial.GetParam("?SPD:" + RowNumber.ToString(), out stingResp);
                if (SWVer >= 7.91)
                {
                    vals = stingResp.Split(new Char[] { ',' });
                        if(vals.Length==2)
                        {
                            Decimal.TryParse(vals[0], out pdlow);
                            Decimal.TryParse(vals[1], out pdhigh);
                        }
                    SlowPDLo = pdlow;
                    SlowPDHi = pdhigh ;
                }
                else
                {
                    Decimal.TryParse(stingResp, out pdlow);
                    // The single byte is scaled by 256, e.g. 100 gives 25600, the reverse of the
                    // shift right by 8 in HardwareUpdate.
                    SlowPDLo = SlowPDHi = ((int)pdlow * 256);
                }
                logger.iSerial.GetParam("?FPD:" + RowNumber.ToString(), out stingResp);
                if (SWVer >= 7.91)
                {
                    vals = stingResp.Split(new Char[] { ',' });
                    if (vals.Length == 2)
                    {
                        Decimal.TryParse(vals[0], out pdlow);
                        Decimal.TryParse(vals[1], out pdhigh);
                    }
                    FastPDLo = pdlow;
                    FastPDHi = pdhigh;
                }
                else
                {
                    Decimal.TryParse(stingResp, out pdlow);
                    FastPDLo = FastPDHi = ((int)pdlow * 256);
                }
                // slit number came later
                if (SWVer > 7.65)
                {
                    logger.iSerial.GetParam("?SLITPOS:" + RowNumber.ToString(), out intResp);
                    Slit = (decimal)intResp;
                }

                // Same formula as FileRetrieve, but in whole numbers after Convert.ToInt32 rounds,
                // e.g. 25600 and 500 give 660.00; a power of zero leaves Slow at its previous
                // value.
                if (Power != 0)
                {
                    int sp = Convert.ToInt32(SlowPDLo);
                    int up = Convert.ToInt32(Power);
                    Slow = (decimal)(sp * 3300d / (256d * up));
                }
               
                }
                finally
                {
                    // Released even when the read throws, so later rows do not block in WaitOne.
                    ReleaseMutex();
                }

            }
        }
        /// <summary>
        /// Stops the timer so it fires once per HardwareRetrieve, then asks the shared worker to
        /// cancel.
        /// </summary>
        private void littleclock_Tick(object sender, EventArgs e)
        {   // multithreaded programming is a pain in the neck
            littleclock.Stop();
            littleworker.CancelAsync();
        }
        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, here the UI thread, so the
        /// controls may be set directly.
        /// </summary>
        private void littleworker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // Rethrowing the worker's exception sends it, like any out-of-range Value
                // assignment below, to the catch that sets ErrorFlag; assignments made before a
                // failing one stay applied.
                if (e.Error != null)
                    throw e.Error;
                column2.Text            = Wavelength.ToString();
                Stepper_numericUpDown.Value = Stepper;
                Slit_numericUpDown.Value = Slit;
                QS_numericUpDown.Value = QS;
                CW_numericUpDown.Value  = CW;
                Power_numericUpDown.Value   = Power;
                SlowPDLow_numericUpDown.Value  = SlowPDLo;
                SlowPDHigh_numericUpDown.Value = SlowPDHi;
                FastPDLow_numericUpDown.Value = FastPDLo;
                FastPDHigh_numericUpDown.Value = FastPDHi;
                Start_checkBox.Checked  = Start;
                Slow_numericUpDown.Value    = Slow;
            }
            catch
            {
                ErrorFlag = true;
            }

            // force an auto scale refresh
            X_coord = 0;
 
            // Called whether or not the read succeeded.
            DataReady();
        }

        /// <summary>
        /// Blocks with no timeout until the shared mutex is free, and the calling thread then owns
        /// it.
        /// </summary>
        public bool GetMutex()
        {
            return mutex.WaitOne();
        }
        /// <summary>
        /// Must run on the thread that called GetMutex, because a Mutex can only be released by its
        /// owning thread.
        /// </summary>
        public void ReleaseMutex()
        {
            mutex.ReleaseMutex();
        }
        #region base row events
      
        
        /// <summary>
        /// Every Enter handler here enables the editor inside its control; every Leave handler
        /// sends the whole row to the device when DynamicUpdate is set, not just the field that
        /// changed, and then locks the editor again.
        /// </summary>
        private void Stepper_numericUpDown_Enter(object sender, EventArgs e)
        {
            Stepper_numericUpDown.Controls[0].Enabled = true;
        }
        private void Stepper_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareUpdate(sender, e);
            Stepper_numericUpDown.Controls[0].Enabled = false;
        }

        private void Slit_numericUpDown_Enter(object sender, EventArgs e)
        {
           Slit_numericUpDown.Controls[0].Enabled = true;
        }
        private void Slit_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareUpdate(sender, e);
            Slit_numericUpDown.Controls[0].Enabled = false;
        }
        private void QS_numericUpDown_Enter(object sender, EventArgs e)
        {
            QS_numericUpDown.Controls[0].Enabled = true;

        }
        private void QS_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareUpdate(sender, e);
            QS_numericUpDown.Controls[0].Enabled = false;

        }
        private void CW_numericUpDown_Enter(object sender, EventArgs e)
        {
            CW_numericUpDown.Controls[0].Enabled = true;

        }
        private void CW_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareUpdate(sender, e);
            CW_numericUpDown.Controls[0].Enabled = false;

        }
        private void Power_numericUpDown_Enter(object sender, EventArgs e)
        {
            Power_numericUpDown.Controls[0].Enabled = true;

        }
        private void Power_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareUpdate(sender, e);
            Power_numericUpDown.Controls[0].Enabled = false;

        }
        private void SlowPDLow_numericUpDown_Enter(object sender, EventArgs e)
        {
            SlowPDLow_numericUpDown.Controls[0].Enabled = true;

        }
        private void SlowPDLow_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareUpdate(sender, e);
            SlowPDLow_numericUpDown.Controls[0].Enabled = false;
        }
        private void SlowPDHigh_numericUpDown_Enter(object sender, EventArgs e)
        {
            SlowPDHigh_numericUpDown.Controls[0].Enabled = true;

        }
        private void SlowPDHigh_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareUpdate(sender, e);
            SlowPDHigh_numericUpDown.Controls[0].Enabled = false;

        }
        private void FastPDLow_numericUpDown_Enter(object sender, EventArgs e)
        {
            FastPDLow_numericUpDown.Controls[0].Enabled = true;

        }
        private void FastPDLow_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareUpdate(sender, e);
            FastPDLow_numericUpDown.Controls[0].Enabled = false;
        }
        private void FastPDHigh_numericUpDown_Enter(object sender, EventArgs e)
        {
            FastPDHigh_numericUpDown.Controls[0].Enabled = true;

        }
        private void FastPDHigh_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareUpdate(sender, e);
            FastPDHigh_numericUpDown.Controls[0].Enabled = false;

        }
        private void Slow_numericUpDown_Enter(object sender, EventArgs e)
        {
            Slow_numericUpDown.Controls[0].Enabled = true;

        }
        private void Slow_numericUpDown_Leave(object sender, EventArgs e)
        {
            if (DynamicUpdate)
                HardwareUpdate(sender, e);
            Slow_numericUpDown.Controls[0].Enabled = false;

       }

        #endregion

        /// <summary>
        /// Enter ('\r') moves focus to the next tab stop in this row and wraps around; in the Slow
        /// field it raises RowKeyPress instead when a handler is attached.
        /// </summary>
        private void NumericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                if (RowKeyPress != null && sender == Slow_numericUpDown)
                {
                    RowKeyPress(this, e);
                    return;
                }
                this.SelectNextControl(this.ActiveControl,
                    true, true, false, true);
            }
        }

        /// <summary>
        /// Stretches the row to its parent's width, less ScrollBarWidth when vScroll is set, then
        /// places each child at the sum of the widths to its left.
        /// </summary>
        private void EEPROMCurveRow_Paint(object sender, PaintEventArgs e)
        {
            Size bs = new Size(this.Parent.Width, this.Height);

            if (vScroll == true)
            {   // adjust for scroll bar intrusion
                bs.Width = this.Parent.Width - ScrollBarWidth;  // width of scroll bar
            }
            this.Size = bs;

            Point mp = new Point(0, 0);
            // resize the columns
            if (col1FixedAt > 0)
            {   // fixed width column size,  max width
                column1.Width = col1FixedAt;
            }
            else
            {   // proportional column sizing
                // Proportional mode gives every one of the 13 controls the same integer width,
                // e.g. 819 / 13 = 63 pixels.
                column1.Width = bs.Width / this.Controls.Count;
            }
            column1.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,   
                // Fixed mode shares what is left after column1 among the other twelve, e.g. (815 −
                // 50) / 12 = 63 pixels.
                column2.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt;
            }
            else
            {
                column2.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width;
            }
            column2.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,   
                Stepper_numericUpDown.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt + column2.Width;
            }
            else
            {
                Stepper_numericUpDown.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width + column2.Width;
            }
            Stepper_numericUpDown.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,
                Slit_numericUpDown.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt + column2.Width + Stepper_numericUpDown.Width;
            }
            else
            {
                Slit_numericUpDown.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width + column2.Width + Stepper_numericUpDown.Width;
            }
            Slit_numericUpDown.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,
                QS_numericUpDown.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width;
            }
            else
            {
                QS_numericUpDown.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width;
            }
            QS_numericUpDown.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,
                CW_numericUpDown.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width+QS_numericUpDown.Width; 
            }
            else
            {
                CW_numericUpDown.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width+QS_numericUpDown.Width;
            }
            CW_numericUpDown.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,
                Power_numericUpDown.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width ;
            }
            else
            {
                Power_numericUpDown.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width; 
            }
            Power_numericUpDown.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,   
                SlowPDLow_numericUpDown.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width;
            }
            else
            {
                SlowPDLow_numericUpDown.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width;
            }
            SlowPDLow_numericUpDown.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,
                SlowPDHigh_numericUpDown.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width + SlowPDLow_numericUpDown.Width;
            }
            else
            {
                SlowPDHigh_numericUpDown.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width + SlowPDLow_numericUpDown.Width;
            }
            SlowPDHigh_numericUpDown.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,   
                FastPDLow_numericUpDown.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width + SlowPDLow_numericUpDown.Width + SlowPDHigh_numericUpDown.Width;
            }
            else
            {
                FastPDLow_numericUpDown.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width + SlowPDLow_numericUpDown.Width + SlowPDHigh_numericUpDown.Width;
            }
            FastPDLow_numericUpDown.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,
                FastPDHigh_numericUpDown.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width + SlowPDLow_numericUpDown.Width + SlowPDHigh_numericUpDown.Width + FastPDLow_numericUpDown.Width;
            }
            else
            {
                FastPDHigh_numericUpDown.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width + SlowPDLow_numericUpDown.Width + SlowPDHigh_numericUpDown.Width + FastPDLow_numericUpDown.Width;
            }
            FastPDHigh_numericUpDown.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,   
                Start_panel.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width + SlowPDLow_numericUpDown.Width + SlowPDHigh_numericUpDown.Width + FastPDLow_numericUpDown.Width + FastPDHigh_numericUpDown.Width;
            }
            else
            {
                Start_panel.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width + SlowPDLow_numericUpDown.Width + SlowPDHigh_numericUpDown.Width + FastPDLow_numericUpDown.Width + FastPDHigh_numericUpDown.Width;
            }
            // The Start checkbox sits inside Start_panel, so the panel is the control that is
            // sized and placed here.
            Start_panel.Location = mp;

            if (col1FixedAt > 0)
            {   // fixed width column sizing,
                Slow_numericUpDown.Width = (bs.Width - col1FixedAt) / (this.Controls.Count - 1);
                mp.X = col1FixedAt + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width + SlowPDLow_numericUpDown.Width + SlowPDHigh_numericUpDown.Width + FastPDLow_numericUpDown.Width + FastPDHigh_numericUpDown.Width + Start_panel.Width;
            }
            else
            {
                Slow_numericUpDown.Width = bs.Width / this.Controls.Count;
                mp.X = column1.Width + column2.Width + Stepper_numericUpDown.Width + Slit_numericUpDown.Width + QS_numericUpDown.Width + CW_numericUpDown.Width + Power_numericUpDown.Width + SlowPDLow_numericUpDown.Width + SlowPDHigh_numericUpDown.Width + FastPDLow_numericUpDown.Width + FastPDHigh_numericUpDown.Width + Start_panel.Width;
            }
            // Slow is placed last, matching its last position in the headings.
            Slow_numericUpDown.Location = mp;

        }

  }


}
