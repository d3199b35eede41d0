using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using BaseGui;

namespace ChameleonGui
{
    /// <summary>
    /// Production tool: steps the laser through a wavelength range and records, at each step, the
    /// wavelength the laser reports, its internal power, the external power meter reading and the
    /// spectrometer peak. The main window pauses normal data collection while it is open.
    /// </summary>
    public class DataRunForm : Form
    {
        public delegate void PowerMeterEventDelegate();
        public delegate void SpectrometerSettingsChange();

        /// <summary>Asks the main window to show the power meter settings.</summary>
        public event PowerMeterEventDelegate RequestPowerMeterDialog;
        /// <summary>Asks the main window to show the spectrometer settings.</summary>
        public event SpectrometerSettingsChange RequestSpectrometerSettingsDialog;

        /// <summary>Laser software version, written at the head of a saved run.</summary>
        public float ChameleonSWVersion;

        private DataLogger dataLogger;
        /// <summary>
        /// Written on the spectrometer's thread and read by the run thread. Each row records
        /// whichever peak arrived last at the moment of reading.
        /// </summary>
        private string spectrometerPeak = "";
        private BackgroundWorker runWorker;

        private NumericUpDown Start_numericUpDown;
        private NumericUpDown Stop_numericUpDown;
        private NumericUpDown Step_numericUpDown;
        private NumericUpDown Settle_numericUpDown;
        private Button Run_button;
        private Button Save_button;
        private Button PowerMeter_button;
        private Button Spectrometer_button;
        private Label Laser_label;
        private Label Spectrometer_label;
        private ListView Results_listView;

        public DataRunForm(DataLogger dataLogger)
        {
            this.dataLogger = dataLogger;
            InitializeComponent();
            runWorker = new BackgroundWorker();
            runWorker.WorkerReportsProgress = true;
            runWorker.WorkerSupportsCancellation = true;
            runWorker.DoWork += new DoWorkEventHandler(RunThread);
            runWorker.ProgressChanged += new ProgressChangedEventHandler(RunProgress);
            runWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunCompleted);
        }

        /// <summary>Shows the laser's wavelength and power from the logger's data.</summary>
        public void OnNewData(NewData newData)
        {
            if (IsDisposed || newData == null)
                return;
            // Logger data can arrive off the UI thread, so the call is re-posted to the UI thread
            // before any label is touched.
            if (InvokeRequired)
            {
                BeginInvoke(new DataLogger.NewDataDelegate(OnNewData), new object[] { newData });
                return;
            }
            string vw = null;
            string uf = null;
            foreach (LogData data in newData)
            {
                if (data.param == "VW")
                    vw = data.text;
                else if (data.param == "UF")
                    uf = data.text;
            }
            // The label changes only when VW or UF is present, so batches carrying other
            // parameters leave it as it was.
            if (vw != null || uf != null)
                Laser_label.Text = "Laser: " + (vw ?? "--") + " nm, " + (uf ?? "--") + " mW";
        }

        /// <summary>Takes the latest spectrometer reading (called from the spectrometer's thread).</summary>
        public void UpdateSpectrometer(double[] xPoints, double[] yPoints, string name, string peak, int peakIndex, int peakCount)
        {
            // The peak is stored before the handle check so a run still gets readings when the
            // label cannot be updated.
            spectrometerPeak = peak ?? "";
            if (IsDisposed || !IsHandleCreated)
                return;
            BeginInvoke(new MethodInvoker(delegate
            {
                Spectrometer_label.Text = "Spectrometer " + name + ": " + spectrometerPeak + " nm" + (peakCount > 1 ? " (" + peakCount + " peaks)" : "");
            }));
        }

        private void PowerMeter_button_Click(object sender, EventArgs e)
        {
            if (RequestPowerMeterDialog != null)
                RequestPowerMeterDialog();
        }

        private void Spectrometer_button_Click(object sender, EventArgs e)
        {
            if (RequestSpectrometerSettingsDialog != null)
                RequestSpectrometerSettingsDialog();
        }

        private void Run_button_Click(object sender, EventArgs e)
        {
            // The same button starts and stops. Stopping only requests cancellation, and the
            // worker ends at its next check.
            if (runWorker.IsBusy)
            {
                runWorker.CancelAsync();
                return;
            }
            if (!dataLogger.iSerial.connected)
            {
                MessageBox.Show(this, "The laser is not connected.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Results_listView.Items.Clear();
            Run_button.Text = "Stop";
            Save_button.Enabled = false;
            // The values are copied here so the worker thread never reads the controls. Order:
            // start, stop, step, settle.
            runWorker.RunWorkerAsync(new decimal[] { Start_numericUpDown.Value, Stop_numericUpDown.Value, Step_numericUpDown.Value, Settle_numericUpDown.Value });
        }

        // One row per wavelength: set VW, wait the settle time, then read the laser, meter and spectrometer.
        private void RunThread(object sender, DoWorkEventArgs e)
        {
            decimal[] settings = (decimal[])e.Argument;
            decimal start = settings[0], stop = settings[1], step = settings[2];
            // Settle seconds become milliseconds, e.g. 2.5 s gives 2500 ms, waited below in 25
            // slices of 100 ms.
            int settleMs = (int)(settings[3] * 1000);
            // The direction allows downward scans. 1080 to 680 in steps of 10 gives 1080, 1070, …,
            // 680, which is 41 rows. Stop is included only if it falls on the grid: 680 to 1080 in
            // steps of 30 ends at 1070.
            decimal direction = stop >= start ? 1 : -1;
            for (decimal wavelength = start; (stop - wavelength) * direction >= 0; wavelength += step * direction)
            {
                if (runWorker.CancellationPending || !dataLogger.iSerial.connected)
                {
                    e.Cancel = true;
                    return;
                }
                // The set wavelength is sent and recorded as whole nm, with any fraction dropped.
                dataLogger.iSerial.SendCommand("VW=" + ((int)wavelength).ToString(CultureInfo.InvariantCulture));
                // The settle wait is sliced so that Stop takes effect within about 100 ms rather
                // than after the full settle time.
                for (int waited = 0; waited < settleMs && !runWorker.CancellationPending; waited += 100)
                    Thread.Sleep(100);

                float vw, uf, external = 0;
                // A failed read leaves an empty cell instead of ending the run.
                string vwText = dataLogger.iSerial.GetParam("?VW", out vw) ? vw.ToString("0.0", CultureInfo.InvariantCulture) : "";
                string ufText = dataLogger.iSerial.GetParam("?UF", out uf) ? uf.ToString("0.0", CultureInfo.InvariantCulture) : "";
                string externalText = "";
                if (dataLogger.powerMeter != null && dataLogger.powerMeter.connected && dataLogger.powerMeter.ReadPower(out external))
                    externalText = external.ToString("0.000", CultureInfo.InvariantCulture);
                // The cell order must match the list view columns. ReportProgress hands the row to
                // RunProgress on the thread that created the worker.
                runWorker.ReportProgress(0, new string[] { ((int)wavelength).ToString(CultureInfo.InvariantCulture), vwText, spectrometerPeak, ufText, externalText });
                // With a zero step the wavelength would never advance, so only one row is taken.
                if (step == 0)
                    break;
            }
        }

        private void RunProgress(object sender, ProgressChangedEventArgs e)
        {
            Results_listView.Items.Add(new ListViewItem((string[])e.UserState));
        }

        private void RunCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker can finish after the form has closed.
            if (IsDisposed)
                return;
            Run_button.Text = "Run";
            // Rows from a stopped run can still be saved.
            Save_button.Enabled = Results_listView.Items.Count > 0;
        }

        private void Save_button_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;
            // Tab-separated text with a trailing tab on each line. The header date uses the
            // current culture.
            using (StreamWriter writer = new StreamWriter(dialog.FileName))
            {
                writer.WriteLine("Chameleon production data run\t" + DateTime.Now.ToString());
                writer.WriteLine("Laser serial number\t" + dataLogger.serialNumber + "\tSoftware version\t" + ChameleonSWVersion.ToString(CultureInfo.InvariantCulture));
                string header = "";
                foreach (ColumnHeader column in Results_listView.Columns)
                    header += column.Text + "\t";
                writer.WriteLine(header);
                foreach (ListViewItem item in Results_listView.Items)
                {
                    string line = "";
                    foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                        line += subItem.Text + "\t";
                    writer.WriteLine(line);
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // This only requests cancellation. Closing does not wait for the worker to finish.
            if (runWorker.IsBusy)
                runWorker.CancelAsync();
            base.OnFormClosing(e);
        }

        private static NumericUpDown NewNumber(string name, decimal min, decimal max, decimal value, int x, int y)
        {
            NumericUpDown number = new NumericUpDown();
            ((ISupportInitialize)number).BeginInit();
            number.Location = new Point(x, y);
            number.Maximum = max;
            number.Minimum = min;
            number.Name = name;
            number.Size = new Size(60, 20);
            number.Value = value;
            ((ISupportInitialize)number).EndInit();
            return number;
        }

        private Label NewLabel(string text, int x, int y)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(x, y);
            label.Text = text;
            Controls.Add(label);
            return label;
        }

        private Button NewButton(string name, string text, int x, int y, EventHandler click)
        {
            Button button = new Button();
            button.Location = new Point(x, y);
            button.Name = name;
            button.Size = new Size(100, 25);
            button.Text = text;
            button.UseVisualStyleBackColor = true;
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            NewLabel("Start (nm)", 12, 15);
            NewLabel("Stop (nm)", 142, 15);
            NewLabel("Step (nm)", 272, 15);
            NewLabel("Settle (s)", 402, 15);
            this.Start_numericUpDown = NewNumber("Start_numericUpDown", 600, 1100, 680, 75, 12);
            this.Stop_numericUpDown = NewNumber("Stop_numericUpDown", 600, 1100, 1080, 205, 12);
            this.Step_numericUpDown = NewNumber("Step_numericUpDown", 1, 100, 10, 335, 12);
            this.Settle_numericUpDown = NewNumber("Settle_numericUpDown", 0, 120, 10, 465, 12);
            this.Controls.Add(this.Start_numericUpDown);
            this.Controls.Add(this.Stop_numericUpDown);
            this.Controls.Add(this.Step_numericUpDown);
            this.Controls.Add(this.Settle_numericUpDown);
            this.Run_button = NewButton("Run_button", "Run", 12, 45, new EventHandler(this.Run_button_Click));
            this.Save_button = NewButton("Save_button", "Save...", 118, 45, new EventHandler(this.Save_button_Click));
            this.Save_button.Enabled = false;
            this.PowerMeter_button = NewButton("PowerMeter_button", "Power Meter...", 318, 45, new EventHandler(this.PowerMeter_button_Click));
            this.Spectrometer_button = NewButton("Spectrometer_button", "Spectrometer...", 424, 45, new EventHandler(this.Spectrometer_button_Click));
            this.Laser_label = NewLabel("Laser: --", 12, 80);
            this.Spectrometer_label = NewLabel("Spectrometer: --", 270, 80);
            // 
            // Results_listView
            // 
            this.Results_listView = new ListView();
            this.Results_listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Results_listView.Columns.Add("Set Wavelength", 100);
            this.Results_listView.Columns.Add("Laser Wavelength", 100);
            this.Results_listView.Columns.Add("Spectrometer", 100);
            this.Results_listView.Columns.Add("Power Internal (mW)", 110);
            this.Results_listView.Columns.Add("Power External (W)", 110);
            this.Results_listView.FullRowSelect = true;
            this.Results_listView.GridLines = true;
            this.Results_listView.Location = new Point(12, 105);
            this.Results_listView.Name = "Results_listView";
            this.Results_listView.Size = new Size(528, 300);
            this.Results_listView.View = View.Details;
            this.Controls.Add(this.Results_listView);
            // 
            // DataRunForm
            // 
            this.ClientSize = new Size(552, 417);
            this.Name = "DataRunForm";
            this.Text = "Chameleon Production Tool";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
