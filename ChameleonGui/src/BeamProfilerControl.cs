/*
 * Drives a beam profiler through a native driver and a laser over a serial link, and shows a live
 * X/Y beam profile alongside wavelength sweeps that record beam centroid positions. A background
 * loop keeps reading scans, scales them and passes them to the UI thread for the live graph and to
 * any DataAvailableEvent subscribers. Pressing Run starts a second worker that steps the laser
 * through a table of wavelengths and waits, under a 30-second timer, for tuning and the
 * compression stepper to settle. It then averages several Gaussian-fit centroids per wavelength
 * and redraws the sweep graphs after each row. Both workers read into the same scan buffers, so
 * each driver read and the live-graph copy run under one shared lock. The instrument handle must
 * be set before the control loads, and the logger before Run is pressed; ShutdownThreads stops the
 * live loop and the driver scan.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BaseGui;
using CommsLibrary;
using DraveLia;

namespace ChameleonGui
{
    public partial class BeamProfilerControl : UserControl
    {
        #region Vars

        /// <summary>
        /// Signature of the event raised after every live read with the scaled X and Y intensity
        /// buffers.
        /// </summary>
        public delegate void DataAvailable(double[] xPoints, double[] yPoints);
        /// <summary>
        /// Raised on the live worker thread, not the UI thread, and passed the shared xData/yData
        /// arrays themselves outside the lock, so subscribers see buffers that the next read
        /// overwrites.
        /// </summary>
        public event DataAvailable DataAvailableEvent;
        /// <summary>
        /// Static, so one lock orders driver reads and buffer use across every instance of this
        /// control; both workers hold it around each read, and the UI thread holds it while copying
        /// buffers for the live graph.
        /// </summary>
        private static Object locker = new Object(); // For sharing between threads
        /// <summary>
        /// Number of scans whose fitted centroids are averaged per wavelength; it sizes the
        /// per-wavelength centroid arrays and is the divisor of the mean.
        /// </summary>
        private int beamAverageOver = 5;
        /// <summary>
        /// Write-only; a new value takes effect at the next wavelength a sweep measures, because
        /// the arrays are sized from it there.
        /// </summary>
        public Int32 BeamAverageOver { set { beamAverageOver = value; } }
        /// <summary>
        /// Driver handle passed to every BP1 call; Load starts the scan on it, so it has to be
        /// assigned before the control loads.
        /// </summary>
        public IntPtr instrument;
        /// <summary>
        /// Its iSerial carries every laser command and query in a sweep; only the sweep worker uses
        /// it.
        /// </summary>
        public DataLogger logger;
        /// <summary>
        /// Cleared by ShutdownThreads; the live loop checks it on each pass and before each
        /// hand-off, so the loop ends within one iteration.
        /// </summary>
        private bool liveThreadRunning = true;

        private delegate void TimerDelegate();
        private delegate void UpdateReadings();
        private delegate void UpdateLiveReadings();

        /// <summary>
        /// Backing tables for the three grids; the sweep worker walks them row by row, so row order
        /// is the order in which wavelengths are visited.
        /// </summary>
        private DataTable UserMaxWavelengthTable = new DataTable();
        private DataTable UserMinWavelengthTable = new DataTable();
        private DataTable PresetWavelengthTable = new DataTable();

        /// <summary>
        /// Eight rows per user table; rows left at wavelength 0 are skipped by the sweep, so they
        /// act as spare rows the user can fill in.
        /// </summary>
        private int[] InitialMaxUserWavelengths = { 700, 800, 900, 1080, 0, 0, 0, 0 };
        private int[] InitialMinUserWavelengths = { 1000, 900, 800, 700, 0, 0, 0, 0 };
        /// <summary>
        /// Sixteen rows of which ten are real wavelengths, with trailing zeros skipped the same
        /// way; the sweep graphs' x axis spans 680 to 1080, the first and last non-zero entries.
        /// </summary>
        private int[] PresetWavelengths = { 680, 700, 750, 800, 850, 900, 950, 1000, 1050, 1080, 0, 0, 0, 0, 0, 0 };

        /// <summary>
        /// Sweep results: x holds wavelengths in nm and y the averaged centroids, one pair per
        /// measured row. One pass fills the Min series and another fills the Max series, and
        /// FillTextBox pairs them by index.
        /// </summary>
        private GraphControl.Series XMax = new GraphControl.Series();
        private GraphControl.Series XMin = new GraphControl.Series();
        private GraphControl.Series YMax = new GraphControl.Series();
        private GraphControl.Series YMin = new GraphControl.Series();

        /// <summary>
        /// Fixed buffers that the driver read fills with intensities (data) and positions (pos),
        /// with scanPoints reporting how many it used; both workers share them under locker, and
        /// the live loop rescales the data arrays in place.
        /// </summary>
        private double[] xData = new double[8176];
        private double[] yData = new double[8176];
        private double[] xPos = new double[8176];
        private double[] yPos = new double[8176];

        /// <summary>
        /// Windows Forms timer, so its Tick runs on the UI thread; the tick only sets
        /// tuningTimerExpired, which the sweep worker polls.
        /// </summary>
        private System.Windows.Forms.Timer littleClock = new System.Windows.Forms.Timer();
        /// <summary>
        /// Runs one wavelength sweep per Run click; its completion handler restores the UI
        /// afterwards.
        /// </summary>
        private BackgroundWorker littleWorker = new BackgroundWorker();
        /// <summary>
        /// Runs the endless live-graph loop started in Load.
        /// </summary>
        private BackgroundWorker liveWorker = new BackgroundWorker();
        #endregion

        #region Internal Calibration Methods
        /// <summary>
        /// Profiler driver entry points, each taking the handle in instrument. ReadScan fills the
        /// four caller-supplied arrays and returns the point count and power by reference;
        /// GaussianFit takes one axis's data and position arrays and returns amplitude, centroid
        /// and sigma by reference.
        /// </summary>
        [DllImport("BP1_Drv_32.dll", SetLastError = true)]protected static extern int BP1_StartScan(IntPtr instrumentHandle);
        [DllImport("BP1_Drv_32.dll", SetLastError = true)]protected static extern int BP1_StopScan(IntPtr instrumentHandle);
        [DllImport("BP1_Drv_32.dll", SetLastError = true)]protected static extern int BP1_ReadScan(IntPtr instrumentHandle, Boolean block, double [] x_data, double [] y_data, double [] x_pos, double [] y_pos, ref int points, ref double pwr);
        [DllImport("BP1_Drv_32.dll", SetLastError = true)]protected static extern int BP1_AverageScan(IntPtr instrumentHandle, double [] x_data, double [] y_data, int points, double pwr, int count, double [] x_data_avg, double [] y_data_avg, ref double avgpwr, ref bool ready);
        [DllImport("BP1_Drv_32.dll", SetLastError = true)]protected static extern int BP1_GaussianFit(IntPtr instrumentHandle, double [] scan_data, double [] position_data, int points, ref double amplitude, ref double centroid, ref double sigma);
        /// <summary>
        /// Tab-separated data rows of the results table without the header lines; FillTextBox fills
        /// it and Clipboard_button_Click copies it.
        /// </summary>
        private string clipboard_text = "";
        #endregion

        /// <summary>
        /// Header styles for the stepper column of the max grid (red) and min grid (cyan), filled
        /// in during Load.
        /// </summary>
        DataGridViewCellStyle redhdr = new DataGridViewCellStyle();
        DataGridViewCellStyle bluehdr = new DataGridViewCellStyle();

        #region Constructor
        public BeamProfilerControl()
        {
            InitializeComponent();
        }
        #endregion

        #region UI Event Handlers
        /// <summary>
        /// Wires everything up and starts the hardware: timer and worker handlers, the delegates
        /// the workers marshal through, the tables, grids and graph ranges, then the driver scan
        /// and the live worker. The live worker starts last because its loop invokes
        /// RefreshLiveReadings, which must be assigned first.
        /// </summary>
        private void BeamProfilerControl_Load(object sender, EventArgs e)
        {
            // Keeps each graph pane at least 200 pixels in each direction when the splitters are
            // dragged.
            splitContainer1.Panel1MinSize = 200;
            splitContainer1.Panel2MinSize = 200;

            splitContainer2.Panel1MinSize = 200;
            splitContainer2.Panel2MinSize = 200;


            //Put 30 second timer on the COMPARE Hardware Junk, to make sure we don't just sit and wait for eternity
            littleClock.Interval = 30000;
            // A tick means one waiting phase ran past 30 s without RestartClock restarting the
            // countdown.
            littleClock.Tick += new EventHandler(littleClock_Tick);

            //Create Delegates for sharing calling from worker to the parent thread
            ResetTimer = new TimerDelegate(RestartClock);
            // The completion handler runs on the UI thread and unlocks the controls after the
            // sweep.
            littleWorker.DoWork += new DoWorkEventHandler(BeamGathererThread);
            littleWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(littleWorker_RunWorkerCompleted);
            // Both workers call these through Invoke, so graph updates always run on the UI
            // thread.
            RefreshReadings = new UpdateReadings(FillGraphPoints);
            liveWorker.DoWork += new DoWorkEventHandler(LiveGraphThread);
            RefreshLiveReadings = new UpdateLiveReadings(FillLiveGraphs);

            //Create the different columns of the datatables
            UserMaxWavelengthTable.Columns.Add("Wavelength", typeof(int));
            // Column 1 holds the stepper position sent as COMPPOS in uncalibrated mode; the worker
            // reads it with an int cast, so the column type must stay int.
            UserMaxWavelengthTable.Columns.Add("Stepper Max", typeof(int));

            UserMinWavelengthTable.Columns.Add("Wavelength", typeof(int));
            UserMinWavelengthTable.Columns.Add("Stepper Min", typeof(int));

            PresetWavelengthTable.Columns.Add("Wavelength", typeof(int));

            //Put dummy values in the wavelength columns
            foreach (int w in InitialMaxUserWavelengths) UserMaxWavelengthTable.Rows.Add(w, 0);
            // One row per array entry, with stepper positions starting at 0.
            foreach (int w in InitialMinUserWavelengths) UserMinWavelengthTable.Rows.Add(w, 0);
            foreach (int w in PresetWavelengths) PresetWavelengthTable.Rows.Add(w);

            //Set up the Min and Max datasets
            XMax.x = new List<double>();
            XMax.y = new List<double>();

            XMin.x = new List<double>();
            XMin.y = new List<double>();

            YMax.x = new List<double>();
            YMax.y = new List<double>();

            YMin.x = new List<double>();
            YMin.y = new List<double>();

            //Link the datatables to the datagridviews
            PresetWavelength_dataGrid.DataSource = PresetWavelengthTable;
            // Hidden until the calibrated checkbox is ticked; the checkbox handler swaps it with
            // the two user grids.
            PresetWavelength_dataGrid.Visible = false;

            //Make the headers stand out
            redhdr.ForeColor = Color.Red;
            redhdr.BackColor = Color.Gray;

            UserMax_dataGridView.DataSource = UserMaxWavelengthTable;
            // Column 1 is the stepper column created above.
            UserMax_dataGridView.Columns[1].HeaderCell.Style = redhdr;

            // Custom header cell styles only show when header visual styles are off, because the
            // grid otherwise draws headers with the system theme.
            UserMax_dataGridView.EnableHeadersVisualStyles = false; //don't kow why this is neccesary :(

            UserMax_dataGridView.Visible = true;

            //Also on the headers
            bluehdr.ForeColor = Color.Cyan;
            bluehdr.BackColor = Color.Gray;

            UserMin_dataGridView.DataSource = UserMinWavelengthTable;
            UserMin_dataGridView.Columns[1].HeaderCell.Style = bluehdr;
            
            UserMin_dataGridView.EnableHeadersVisualStyles = false;

            UserMin_dataGridView.Visible = true;

            //Initalize the graphs
            XPositionGraph.title = "Wavelength sweep X Positions";
            XPositionGraph.xLabel = "Wavelength (nm)";
            XPositionGraph.xLabelFormat = "g4"; //seems to be necessary
            XPositionGraph.yLabel = "µm";
            // X spans the preset wavelength range, 680 to 1080 nm; Y spans ±800 µm of centroid
            // position.
            XPositionGraph.xMax = 1080;
            XPositionGraph.xMin = 680;
            XPositionGraph.yMax = 800;
            XPositionGraph.yMin = -800;
            XPositionGraph.minTicks = 8;
            XPositionGraph.maxTicks = 16;

            YPositionGraph.title = "Wavelength sweep Y Positions";
            YPositionGraph.xLabel = "Wavelength (nm)";
            YPositionGraph.xLabelFormat = "g4"; //something conspires to make this hard to fix...
            YPositionGraph.yLabel = "µm";
            YPositionGraph.xMax = 1080;
            YPositionGraph.xMin = 680;
            YPositionGraph.yMax = 800;
            YPositionGraph.yMin = -800;
            YPositionGraph.minTicks = 8;
            YPositionGraph.maxTicks = 16;

            XandYPositionLiveGraph.title = "Current X and Y position";
            XandYPositionLiveGraph.xLabel = "Position (µm) X=Yellow, Y=Red";
            XandYPositionLiveGraph.xLabelFormat = "g4";//why shouldn't we use objects which are supposed to be interchangeable??
            XandYPositionLiveGraph.yLabel = "";
            // Plots intensity against position; the live loop scales intensities so their peak
            // sits at 0.8, inside this 0 to 1 range.
            XandYPositionLiveGraph.xMax = 3000;
            XandYPositionLiveGraph.xMin = -3000;
            XandYPositionLiveGraph.yMax = 1.0;
            XandYPositionLiveGraph.yMin = 0;

            // Skipped at design time so the designer does not call into the driver.
            if (!this.DesignMode)
                BP1_StartScan(instrument);

            // Starts the live loop, which runs until ShutdownThreads clears liveThreadRunning.
            liveWorker.RunWorkerAsync();
        }

        //this gets called from the mainform to make shutdown go more smoothly
        public void ShutdownThreads()
        {
            // The live loop sees this at its next check; the driver scan is then stopped and any
            // open fullscreen form is closed.
            liveThreadRunning = false;
            BP1_StopScan(instrument);
            if (fullScreen != null)
                fullScreen.Close();
        }

        /// <summary>
        /// Run and Stop share this button. Starting clears old results, locks the mode controls and
        /// starts the tuning timer and the worker. Stopping only clears running; the worker sees it
        /// at its next check and returns, and its completion handler resets the button.
        /// </summary>
        private void Run_button_Click(object sender, EventArgs e)
        {
            //Goes all the way through TC400 list, gets stepper positions, applies them to the BP drives and finds the beam location.
            if (!running) //run was clicked
            {
                // Refuses to start while a previous sweep is still finishing after Stop.
                if (littleWorker.IsBusy) return;
                // The prompt is modal, so the sweep starts only after the user dismisses it.
                MessageBox.Show("Ensure the AutoTune Option on the front panel set to " + (UseCalibratedValues_checkBox.Checked ? "Enabled." : "Disabled."),
                "AutoTune Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                XMax.x.Clear();
                XMax.y.Clear();
                XMin.x.Clear();
                XMin.y.Clear();
                YMax.x.Clear();
                YMax.y.Clear();
                YMin.x.Clear();
                YMin.y.Clear();

                // Cleared here as well as after each row by FillGraphPoints.
                XPositionGraph.ClearPoints();
                YPositionGraph.ClearPoints();

                Run_button.Text = "Stop";
                Run_button.BackColor = Color.LightCoral;
                PresetWavelength_dataGrid.Enabled = false;
                UseCalibratedValues_checkBox.Enabled = false;
                XPositionGraph.ClearPoints();
                YPositionGraph.ClearPoints();
                Results_textBox.Text = "";
                Clipboard_button.Enabled = false;

                // The first wait phase restarts the clock through ResetTimer, so this start only
                // covers the time until then.
                littleClock.Start();

                littleWorker.RunWorkerAsync();
                running = true;
            }
            else
                running = false;
        }

        /// <summary>
        /// Switches between calibrated mode (preset list) and uncalibrated mode (user max and min
        /// grids); only the visible set is read by the sweep.
        /// </summary>
        private void UseCalibratedValues_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (UseCalibratedValues_checkBox.Checked) //we're using preset values
            {
                PresetWavelength_dataGrid.Visible = true;
                UserMax_dataGridView.Visible = false;
                UserMin_dataGridView.Visible = false;
                // Results text comes only from calibrated sweeps, so it is cleared whenever that
                // mode is entered.
                Results_textBox.Text = "";
                Clipboard_button.Enabled = false;
            }
            else //we're using the other pair
            {
                PresetWavelength_dataGrid.Visible = false;
                UserMax_dataGridView.Visible = true;
                UserMin_dataGridView.Visible = true;
            }
        }

        /// <summary>
        /// Enabled only after FillTextBox has built clipboard_text.
        /// </summary>
        private void Clipboard_button_Click(object sender, EventArgs e)
        {
            //copy the results to the clipboard
            //The clearing is to handle potential OLE problems
            Clipboard.Clear();
            Clipboard.SetText(clipboard_text);
        }

        /// <summary>
        /// Opens a separate fullscreen graph that FillLiveGraphs mirrors live data into while
        /// fullScreen is set; the button stays disabled until that form closes.
        /// </summary>
        private void GraphFullScreen_button_Click(object sender, EventArgs e)
        {
            fullScreen = new BeamProfilerFullscreenForm();

            fullScreen.Show();
            GraphFullScreen_button.Enabled = false;

            fullScreen.FormClosed += new FormClosedEventHandler(fullScreen_FormClosed);
        }

        void fullScreen_FormClosed(object sender, FormClosedEventArgs e)
        {
            GraphFullScreen_button.Enabled = true;
        }
        #endregion

        #region Threading entry points and delegates
        /// <summary>
        /// In calibrated mode it runs the preset list twice, first with GDDCURVE=0 into the Min
        /// series, then with GDDCURVE=1 into the Max series, and only watches the stepper.
        /// Otherwise it runs the user Max table, then the user Min table, and commands each row's
        /// stepper position itself. Each row is tuned, waited on under the 30-second timer,
        /// measured as a centroid average, appended and redrawn. Stop or a timeout returns early
        /// and leaves partial series.
        /// </summary>
        private void BeamGathererThread(object sender, DoWorkEventArgs e)
        {
            // Both persist across rows, so a row's wavelength and stepper checks start from the
            // last values read for the previous row.
            int wavelength = 0, steppermax = 0;

            // Read on the worker thread; the checkbox is disabled during a sweep, so the mode
            // cannot change mid-run.
            if (UseCalibratedValues_checkBox.Checked) //use pre-calibrated values for the wavelength and laser positions
            {
                logger.iSerial.SendCommand("GDDCURVE=0");

                #region MinScan
                foreach (DataRow row in PresetWavelengthTable.Rows)
                {
                    // Stop is honored between rows and inside each wait loop.
                    if (!running) return;
                    //set the compression motor
                    String wavelengthString1 = row[0].ToString();

                    // Zero rows are placeholders and skipped, but the redraw below still runs for
                    // them.
                    if (wavelengthString1 != "0")
                    {

                        logger.iSerial.SendCommand("VW=" + wavelengthString1);

                        // Cleared before the clock restarts, so each wait phase gets a fresh 30 s.
                        tuningTimerExpired = false;
                        // Invoke is synchronous, so the clock has restarted on the UI thread
                        // before the worker carries on.
                        this.Invoke(ResetTimer);
                        // A single check rather than a wait loop: after at most one ?VW read, the
                        // worker moves on to watching the stepper.
                        if (wavelength.ToString() != wavelengthString1 && !tuningTimerExpired && running)
                        {
                            Thread.Sleep(100);

                            logger.iSerial.GetParam("?VW", out wavelength);

                        }

                        // Restarts the clock again, so the stepper wait below gets its own 30 s.
                        this.Invoke(ResetTimer);
                        int lastvalue = 0;
                        // Polls ?COMPPOS once a second until two reads in a row match and are
                        // non-zero. For example, reads of 0, 1520, 1600, 1600 stop at the fourth
                        // read after about 4 s; a stepper that keeps reporting 0 is waited on
                        // until the timer expires.
                        while (!tuningTimerExpired && running)
                        {
                            Thread.Sleep(1000);
                            logger.iSerial.GetParam("?COMPPOS", out steppermax);
                            if (steppermax == lastvalue && steppermax != 0)
                            {
                                break;
                            }
                            lastvalue = steppermax;
                        }

                        // Expiry during any wait phase lands in the else branch and ends the
                        // sweep.
                        if (!tuningTimerExpired) //we got here before the timer timed out
                        {
                            // Stops the clock so no tick fires during the scans; the next row
                            // restarts it.
                            littleClock.Stop();
                            
                            double[] centroidX = new double[beamAverageOver];
                            double[] centroidY = new double[beamAverageOver];
                            
                            // Each pass reads one scan and fits X and Y separately; the lock keeps
                            // the live loop from overwriting the buffers between the read and the
                            // fits.
                            for (int counter = 0; counter < beamAverageOver; counter++)
                            {
                                lock (locker)
                                {
                                    BP1_ReadScan(instrument, true, xData, yData, xPos, yPos, ref scanPoints, ref scanPower);
                                    BP1_GaussianFit(instrument, xData, xPos, scanPoints, ref amplitude, ref centroidX[counter], ref sigma);
                                    BP1_GaussianFit(instrument, yData, yPos, scanPoints, ref amplitude, ref centroidY[counter], ref sigma);
                                }
                            }
                            // Mean of the fitted centroids, with the shared centroid field used as
                            // the sum: 10, 12, 11, 9 and 13 with beamAverageOver 5 give 55 / 5 =
                            // 11.
                            centroid = 0;
                            foreach (double d in centroidX)
                                centroid += d;
                            centroid = centroid / beamAverageOver;

                            XMin.y.Add(centroid);

                            centroid = 0;
                            foreach (double d in centroidY)
                                centroid += d;
                            centroid = centroid / beamAverageOver;
                            YMin.y.Add(centroid);
                            //nm values
                            XMin.x.Add(Convert.ToDouble(row[0]));
                            YMin.x.Add(Convert.ToDouble(row[0]));
                        }
                        else
                        {
                            // Shown from the worker thread; the sweep then ends and
                            // RunWorkerCompleted restores the UI.
                            MessageBox.Show("Laser fail to tune to " + wavelengthString1 + "nm");
                            return;
                        }
                    }

                    // Redraws both sweep graphs on the UI thread after every row, so progress
                    // shows while the sweep runs.
                    if (RefreshReadings != null)
                        this.Invoke(RefreshReadings);
                }
                #endregion

                // Second pass over the same preset rows, recording into the Max series.
                logger.iSerial.SendCommand("GDDCURVE=1");
                #region MaxScan
                foreach (DataRow row in PresetWavelengthTable.Rows)
                {
                    if (!running) return;
                    //set the compression motor
                    String wavelengthString1 = row[0].ToString();

                    if (wavelengthString1 != "0")
                    {

                        logger.iSerial.SendCommand("VW=" + wavelengthString1);

                        tuningTimerExpired = false;
                        this.Invoke(ResetTimer);
                        if (wavelength.ToString() != wavelengthString1 && !tuningTimerExpired && running)
                        {
                            Thread.Sleep(100);

                            logger.iSerial.GetParam("?VW", out wavelength);

                        }

                        this.Invoke(ResetTimer);
                      
                        int lastvalue = 0;
                        while (!tuningTimerExpired && running)
                        {
                            Thread.Sleep(1000);
                            logger.iSerial.GetParam("?COMPPOS", out steppermax);
                            if (steppermax == lastvalue && steppermax != 0)
                            {
                                break;
                            }
                            lastvalue = steppermax;
                        }

                        if (!tuningTimerExpired) //we got here before the timer timed out
                        {
                            littleClock.Stop();

                            double[] centroidX = new double[beamAverageOver];
                            double[] centroidY = new double[beamAverageOver];
                            for (int counter = 0; counter < beamAverageOver; counter++)
                            {
                                lock (locker)
                                {
                                    BP1_ReadScan(instrument, true, xData, yData, xPos, yPos, ref scanPoints, ref scanPower);
                                    BP1_GaussianFit(instrument, xData, xPos, scanPoints, ref amplitude, ref centroidX[counter], ref sigma);
                                    BP1_GaussianFit(instrument, yData, yPos, scanPoints, ref amplitude, ref centroidY[counter], ref sigma);
                                }
                            }
                            centroid = 0;
                            foreach (double d in centroidX)
                                centroid += d;
                            centroid = centroid / beamAverageOver;
                            XMax.y.Add(centroid);

                            centroid = 0;
                            foreach (double d in centroidY)
                                centroid += d;
                            centroid = centroid / beamAverageOver;
                            YMax.y.Add(centroid);
                            //nm values
                            XMax.x.Add(Convert.ToDouble(row[0]));
                            YMax.x.Add(Convert.ToDouble(row[0]));
                        }
                        else
                        {
                            littleClock.Stop();
                            MessageBox.Show("Laser fail to tune to " + wavelengthString1 + "nm");
                            return;
                        }
                    }

                    if (RefreshReadings != null)
                        this.Invoke(RefreshReadings);
                }
            }
                #endregion
            else
            {
                #region MaxScan
                //go through the grid values and increment the compression motor and record every aggregated value
                foreach (DataRow row in UserMaxWavelengthTable.Rows)
                {
                    if (!running) return;
                    //set the compression motor
                    String wavelengthString1 = row[0].ToString();

                    if (wavelengthString1 != "0")
                    {

                        logger.iSerial.SendCommand("VW=" + wavelengthString1);

                        tuningTimerExpired = false;
                        this.Invoke(ResetTimer);
                        // Here the worker does wait: it checks ?VW every 100 ms until the reported
                        // wavelength equals the row's, or the timer expires.
                        while (wavelength.ToString() != wavelengthString1 && !tuningTimerExpired && running)
                        {
                            Thread.Sleep(100);

                            logger.iSerial.GetParam("?VW", out wavelength);

                        }

                        // Only after tuning does it command the stepper position from the row's
                        // column 1.
                        logger.iSerial.SendCommand("COMPPOS=" + row[1].ToString());

                        this.Invoke(ResetTimer);

                        // Waits until ?COMPPOS reports exactly the commanded position, polling
                        // once a second; with the default 0 positions it waits for the stepper to
                        // report 0.
                        while (steppermax != (int)row[1] && !tuningTimerExpired && running)
                        {
                            Thread.Sleep(1000);
                            logger.iSerial.GetParam("?COMPPOS", out steppermax);
                        }

                        if (!tuningTimerExpired) //we got here before the timer timed out
                        {
                            double[] centroidX = new double[beamAverageOver];
                            double[] centroidY = new double[beamAverageOver];

                            for (int counter = 0; counter < beamAverageOver; counter++)
                            {
                                lock (locker)
                                {
                                    BP1_ReadScan(instrument, true, xData, yData, xPos, yPos, ref scanPoints, ref scanPower);
                                    BP1_GaussianFit(instrument, xData, xPos, scanPoints, ref amplitude, ref centroidX[counter], ref sigma);
                                    BP1_GaussianFit(instrument, yData, yPos, scanPoints, ref amplitude, ref centroidY[counter], ref sigma);
                                }
                            }

                            centroid = 0;
                            foreach (double d in centroidX)
                                centroid += d;
                            centroid = centroid / beamAverageOver;
                            XMax.y.Add(centroid);

                            centroid = 0;
                            foreach (double d in centroidY)
                                centroid += d;
                            centroid = centroid / beamAverageOver;
                            YMax.y.Add(centroid);
                            //nm values
                            XMax.x.Add(Convert.ToDouble(row[0]));
                            YMax.x.Add(Convert.ToDouble(row[0]));
                        }
                        else
                        {
                            MessageBox.Show("Laser fail to tune to " + wavelengthString1 + "nm");
                            return;
                        }
                    }

                    if (RefreshReadings != null)
                        this.Invoke(RefreshReadings);
                }
                #endregion

                #region MinScan
                //go through the grid values and increment the compression motor and record every aggregated value
                foreach (DataRow row in UserMinWavelengthTable.Rows)
                {
                    if (!running) return;
                    //set the compression motor
                    String wavelengthString1 = row[0].ToString();

                    if (wavelengthString1 != "0")
                    {

                        // Same sequence as the Max table, recording into the Min series.
                        logger.iSerial.SendCommand("VW=" + wavelengthString1);

                        tuningTimerExpired = false;
                        this.Invoke(ResetTimer);
                        while (wavelength.ToString() != wavelengthString1 && !tuningTimerExpired && running)
                        {
                            Thread.Sleep(100);

                            logger.iSerial.GetParam("?VW", out wavelength);

                        }

                        logger.iSerial.SendCommand("COMPPOS=" + row[1].ToString());

                        this.Invoke(ResetTimer);

                        while (steppermax != (int)row[1] && !tuningTimerExpired && running)
                        {
                            Thread.Sleep(1000);
                            logger.iSerial.GetParam("?COMPPOS", out steppermax);
                        }

                        if (!tuningTimerExpired) //we got here before the timer timed out
                        {
                            littleClock.Stop();
                            double[] centroidX = new double[beamAverageOver];
                            double[] centroidY = new double[beamAverageOver];
                            for (int counter = 0; counter < beamAverageOver; counter++)
                            {
                                lock (locker)
                                {
                                    BP1_ReadScan(instrument, true, xData, yData, xPos, yPos, ref scanPoints, ref scanPower);
                                    BP1_GaussianFit(instrument, xData, xPos, scanPoints, ref amplitude, ref centroidX[counter], ref sigma);
                                    BP1_GaussianFit(instrument, yData, yPos, scanPoints, ref amplitude, ref centroidY[counter], ref sigma);
                                }
                            }
                            centroid = 0;
                            foreach (double d in centroidX)
                                centroid += d;
                            centroid = centroid / beamAverageOver;
                            XMin.y.Add(centroid);

                            centroid = 0;
                            foreach (double d in centroidY)
                                centroid += d;
                            centroid = centroid / beamAverageOver;
                            YMin.y.Add(centroid);
                            //nm values
                            XMin.x.Add(Convert.ToDouble(row[0]));
                            YMin.x.Add(Convert.ToDouble(row[0]));
                        }
                        else
                        {
                            littleClock.Stop();
                            MessageBox.Show("Laser fail to tune to " + wavelengthString1 + "nm");
                            return;
                        }
                    }

                    if (RefreshReadings != null)
                        this.Invoke(RefreshReadings);
                }
            }
            #endregion
        }
        
        /// <summary>
        /// Runs on the UI thread after the worker returns or throws. It unlocks the controls and
        /// reports any exception. It builds the results text only for calibrated sweeps, including
        /// ones stopped or timed out partway, and finally clears running so the next click starts a
        /// fresh sweep.
        /// </summary>
        private void littleWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //reenable stuff
            PresetWavelength_dataGrid.Enabled = true;
            Run_button.Text = "Run";
            Run_button.BackColor = SystemColors.Control;
            UseCalibratedValues_checkBox.Enabled = true;
            if (e.Error != null)
                MessageBox.Show("Sweep failed: " + e.Error.Message);
            else if (!UseCalibratedValues_checkBox.Checked)
                PresetWavelength_dataGrid.Enabled = true;
            else
                FillTextBox();
            // Stops the clock whatever path the worker took to finish.
            littleClock.Stop();
            running = false;
        }


        #region Live graphs

        /// <summary>
        /// Live loop, about every 100 ms plus read time: read a scan under the lock, rescale each
        /// axis so its peak becomes 0.8, remember the peak indices, then hand off to the UI thread
        /// and subscribers.
        /// </summary>
        private void LiveGraphThread(object sender, DoWorkEventArgs e)
        {
            while (liveThreadRunning)
            {
                Thread.Sleep(100);

                lock (locker)
                {
                // The sweep worker makes this same call; the shared lock makes the two take turns
                // on the buffers.
                BP1_ReadScan(instrument, true, xData, yData, xPos, yPos, ref scanPoints, ref scanPower);

                #region Scale xData and yData to smaller range
                // Scans the whole 8176-element buffer, not just scanPoints. An X peak of 2.0 gives
                // a scale of 0.4, which maps the peak to 0.8. If nothing is above 0, the scale
                // stays 1 and the peak index keeps its previous value; ties keep the first index
                // because the test is strictly greater.
                double scale = 1.0, peak = 0;
                //find peaks
                for (int i = 0; i < xData.Length; i++)
                {
                    if (xData[i] > peak)
                    {
                        xPeak = i;
                        peak = xData[i];
                    }
                }
                scale = peak > 0 ? 0.8 / peak : 1.0;
                for (int i = 0; i < xData.Length; i++) xData[i] = xData[i] * scale;

                peak = 0;
                for (int i = 0; i < yData.Length; i++)
                {
                    if (yData[i] > peak)
                    {
                        yPeak = i;
                        peak = yData[i];
                    }
                }
                scale = peak > 0 ? 0.8 / peak : 1.0;
                for (int i = 0; i < yData.Length; i++) yData[i] = yData[i] * scale;
                #endregion
                }
                // Handed off after the lock is released: Invoke waits for FillLiveGraphs, which
                // takes the same lock on the UI thread, so invoking while holding it would
                // deadlock.
                if (RefreshLiveReadings != null && liveThreadRunning)
                    this.Invoke(RefreshLiveReadings);

                if (DataAvailableEvent != null && liveThreadRunning)
                    DataAvailableEvent(xData, yData);
            }

        }
        #endregion

        #region Fill graphs
        /// <summary>
        /// Rebuilds both sweep graphs from the full series each time, Min in cyan and Max in red,
        /// so calling it after every row shows the sweep so far.
        /// </summary>
        private void FillGraphPoints()
        {

            XPositionGraph.ClearPoints();
            XPositionGraph.AddPoints(XMin.x, XMin.y, GraphControl.LineStyle.Solid, Color.Cyan, "X Min");
            XPositionGraph.AddPoints(XMax.x, XMax.y, GraphControl.LineStyle.Solid, Color.Red, "X Max");
            XPositionGraph.Invalidate();

            YPositionGraph.ClearPoints();
            YPositionGraph.AddPoints(YMin.x, YMin.y, GraphControl.LineStyle.Solid, Color.Cyan, "Y Min");
            YPositionGraph.AddPoints(YMax.x, YMax.y, GraphControl.LineStyle.Solid, Color.Red, "Y Max");
            YPositionGraph.Invalidate();
        }

        /// <summary>
        /// Runs on the UI thread through Invoke from the live loop. Under the lock, it copies each
        /// axis up to its last non-zero position into fresh arrays, so the graphs keep their own
        /// copies while the buffers are reused.
        /// </summary>
        private void FillLiveGraphs()
        {
            lock (locker)
            {
            // Trims trailing zero positions: if positions 0..499 are filled and the rest are 0,
            // highestPoint ends at 499 and 500 points are plotted. An axis that is all zero, or
            // whose only non-zero position is at index 0, is not plotted.
            int highestPoint = xPos.GetUpperBound(0);

            while(highestPoint > 0 && xPos[highestPoint] == 0) highestPoint--;

            XandYPositionLiveGraph.ClearPoints();
            // The fullscreen form, when open, is cleared and fed the same points as the embedded
            // graph.
            if (fullScreen != null)
                fullScreen.ClearPoints();

            if (highestPoint != 0)
            {
                double[] xArray = new double[highestPoint + 1];
                double[] yArray = new double[highestPoint + 1];
                for (int i = 0; i <= highestPoint; i++)
                {
                    yArray[i] = xData[i];
                    xArray[i] = xPos[i];
                    
                }
                XandYPositionLiveGraph.AddPoints(xArray, yArray, GraphControl.LineStyle.Solid, Color.Yellow, "");
                if (fullScreen != null)
                    fullScreen.AddXPoints(xArray, yArray, GraphControl.LineStyle.Solid, Color.Yellow, "");
            }

            highestPoint = yPos.GetUpperBound(0);

            while (highestPoint > 0 && yPos[highestPoint] == 0) highestPoint--;

            if (highestPoint != 0)
            {
                double[] xArray = new double[highestPoint + 1];
                double[] yArray = new double[highestPoint + 1];
                for (int i = 0; i <= highestPoint; i++)
                {
                    yArray[i] = yData[i];
                    xArray[i] = yPos[i];

                }
                XandYPositionLiveGraph.AddPoints(xArray, yArray, GraphControl.LineStyle.Solid, Color.Red, "Y Position");
                if (fullScreen != null)
                    fullScreen.AddYPoints(xArray, yArray, GraphControl.LineStyle.Solid, Color.Red, "Y Position");
            }

            // Peak positions in µm as whole numbers padded to four digits, so 37 shows as 0037 and
            // -37 as -0037; xPeak and yPeak come from the live loop.
            XandYPositionLiveGraph.title = "XPeak=" + ((int)xPos[xPeak]).ToString("D4") + "  YPeak=" + ((int)yPos[yPeak]).ToString("D4");
            if (fullScreen != null)
                fullScreen.UpdatePeakPoints((int)xPos[xPeak], (int)yPos[yPeak]);

            XandYPositionLiveGraph.Invalidate();
            }

        }

        /// <summary>
        /// Builds the tab-separated table for calibrated sweeps, pairing the Max and Min series by
        /// index, e.g. a row of 800, 12, -5, 10, -4. The Min pass runs first, so even a partial
        /// sweep has at least as many Min entries as the Max entries counted here. The int cast
        /// truncates toward zero: 12.7 becomes 12 and -4.6 becomes -4.
        /// </summary>
        private void FillTextBox()
        {
            Results_textBox.Text = "\tMaximum\t\tMinimum\r\n";
            Results_textBox.Text += "nm\tX\tY\tX\tY\r\n";
            clipboard_text = "";
            String add = "";
            for (int i = 0; i < XMax.x.Count; i++)
            {
                add = "";
                add = ((int)XMax.x[i]).ToString() + "\t" + ((int)XMax.y[i]).ToString() + "\t" + ((int)YMax.y[i]).ToString() +
                "\t" + ((int)XMin.y[i]).ToString() + "\t" + ((int)YMin.y[i]).ToString() + "\r\n";
                // Only the data rows go to the clipboard; the two header lines stay in the text
                // box.
                clipboard_text += add;
            }
            Results_textBox.Text += clipboard_text;
            Clipboard_button.Enabled = true;
        }

        #endregion

        #endregion

        #region Timer stuff
        /// <summary>
        /// Set and cleared on the UI thread by Run/Stop and the completion handler, and polled by
        /// the sweep worker.
        /// </summary>
        private Boolean running = false;
        /// <summary>
        /// Indices into xPos and yPos of the latest peaks; the live loop writes them and
        /// FillLiveGraphs reads them.
        /// </summary>
        private int xPeak = 0, yPeak = 0;
        /// <summary>
        /// Set by the timer tick on the UI thread and cleared by the worker before each wait phase.
        /// </summary>
        private bool tuningTimerExpired = false;
        private TimerDelegate ResetTimer;
        private UpdateReadings RefreshReadings;
        private UpdateLiveReadings RefreshLiveReadings;
        /// <summary>
        /// Fires only while a wait phase runs; the worker sees the flag at its next poll, at most
        /// about a second later.
        /// </summary>
        private void littleClock_Tick(object sender, EventArgs e)
        {
            tuningTimerExpired = true;
        }

        /// <summary>
        /// Stop followed by Start resets the countdown to a full 30 s.
        /// </summary>
        private void RestartClock()
        {
            littleClock.Stop();
            littleClock.Start();
        }
        #endregion

        /// <summary>
        /// Driver outputs shared by both workers; scanPoints and scanPower are written under the
        /// lock, and centroid also serves as the sweep's running sum.
        /// </summary>
        int scanPoints;
        double scanPower, amplitude, centroid, sigma;
        /// <summary>
        /// Set when the fullscreen button opens a form; FillLiveGraphs and ShutdownThreads forward
        /// to it whenever it is non-null.
        /// </summary>
        BeamProfilerFullscreenForm fullScreen;
    }
}
