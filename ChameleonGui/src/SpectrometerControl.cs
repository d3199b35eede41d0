/*
 * Shows live readings from a spectrometer using a background thread. OnLoad starts ReadSpectra
 * only if wrapper and OmniDriverIsInstalled are already set. The thread shares the rescan,
 * autoIntegrate, integrationTime and boxcar fields with the UI thread: the settings button and
 * ParseWindowsMessage write them, and the reading loop picks them up on its next pass. Each
 * reading is drawn through BeginInvoke and also raised as an event. Dispose clears the running
 * flag so the loop ends.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using DraveLia;

namespace ChameleonGui
{
    /// <summary>
    /// Shows the spectrum of the first Ocean Optics spectrometer (through OmniDriver) and its peak
    /// wavelength, and passes each reading on through SpectrometerDataAvailable. The peak is looked
    /// for within the laser's tuning range (TMin..TMax) once that is known.
    /// </summary>
    public class SpectrometerControl : UserControl
    {
        /// <summary>
        /// The peak string has two decimals. peakIndex indexes both arrays, and peakCount counts
        /// the runs above half the peak.
        /// </summary>
        public delegate void UpdateReadings(double[] xPoints, double[] yPoints, string name, string peak, int peakIndex, int peakCount);
        /// <summary>Raised from the reading thread after each spectrum.</summary>
        public event UpdateReadings SpectrometerDataAvailable;

        public OmniDriver.NETWrapper wrapper;
        public bool OmniDriverIsInstalled;
        /// <summary>The reading thread runs while this is true; clear it to stop the thread.</summary>
        public bool littleworkerRunning;
        /// <summary>Laser tuning range (nm).</summary>
        public float TMin;
        public float TMax;

        private const int WM_DEVICECHANGE = 0x0219;
        /// <summary>
        /// Starts true so that the first pass of the loop opens the spectrometers.
        /// </summary>
        private bool rescan = true;
        private bool autoIntegrate = true;
        private decimal integrationTime = 100;   // ms
        private decimal boxcar = 0;
        private Thread littleworker;

        private GraphControl Spectrum_graphControl;
        private Label Peak_label;
        private Button Change_Spec_button;

        public SpectrometerControl()
        {
            InitializeComponent();
        }

        /// <summary>Opens the spectrometer settings (automatic integration, integration time, boxcar).</summary>
        public void Change_Spec_button_Click(object sender, EventArgs e)
        {
            // The dialog has no OK button: its values are taken when it closes.
            SpectrometerSettingsDialog dialog = new SpectrometerSettingsDialog(autoIntegrate, integrationTime, boxcar);
            dialog.StartPosition = FormStartPosition.CenterParent;
            // The values are read back after the dialog closes, whatever its result.
            dialog.ShowDialog(FindForm());
            autoIntegrate = dialog.AutoIntegrate;
            integrationTime = dialog.IntegrateTime;
            boxcar = dialog.Boxcar;
        }

        /// <summary>A USB device arriving or leaving makes the reading thread look for spectrometers again.</summary>
        public void ParseWindowsMessage(ref Message m)
        {
            // This only has an effect if the hosting form forwards its window messages here.
            if (m.Msg == WM_DEVICECHANGE)
                rescan = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The null check stops a second load from starting another thread. Because the thread
            // is a background thread, it does not keep the process alive.
            if (!DesignMode && OmniDriverIsInstalled && wrapper != null && littleworker == null)
            {
                littleworkerRunning = true;
                littleworker = new Thread(ReadSpectra);
                littleworker.IsBackground = true;
                littleworker.Start();
            }
        }

        private void ReadSpectra()
        {
            int count = 0;
            string name = "";
            while (littleworkerRunning && !IsDisposed)
            {
                try
                {
                    if (rescan)
                    {
                        rescan = false;
                        // Closing all spectrometers first means reopening starts from a clean set.
                        // Only device 0 is used afterwards.
                        wrapper.closeAllSpectrometers();
                        count = wrapper.openAllSpectrometers();
                        name = count > 0 ? wrapper.getName(0) : "";
                    }
                    // With no spectrometer, the loop waits in one-second steps until a device
                    // change sets rescan.
                    if (count <= 0)
                    {
                        Thread.Sleep(1000);
                        continue;
                    }
                    // Settings are applied on every pass, so dialog changes take effect with the
                    // next spectrum.
                    wrapper.setBoxcarWidth(0, (int)boxcar);
                    // integrationTime is passed to the wrapper scaled by 1000, so 100 becomes
                    // 100000.
                    wrapper.setIntegrationTime(0, (int)(integrationTime * 1000));
                    double[] x = wrapper.getWavelengths(0);
                    double[] y = wrapper.getSpectrum(0);
                    // Using the shorter array's length guards against the two arrays differing in
                    // size.
                    int length = Math.Min(x.Length, y.Length);
                    if (length == 0)
                    {
                        Thread.Sleep(250);
                        continue;
                    }
                    int peakIndex = FindPeak(x, y, length);
                    if (autoIntegrate)
                        AdjustIntegrationTime(y[peakIndex], wrapper.getMaximumIntensity(0));
                    // The threshold is half the peak height, so a peak of 2000 counts runs above
                    // 1000.
                    int peakCount = CountPeaks(y, length, y[peakIndex] / 2);
                    // Invariant culture keeps the decimal point as '.', so 800.126 becomes
                    // "800.13".
                    string peak = x[peakIndex].ToString("0.00", CultureInfo.InvariantCulture);
                    ShowSpectrum(x, y, name, peak);
                    // Handlers run on the reading thread and must marshal their own UI work.
                    if (SpectrometerDataAvailable != null)
                        SpectrometerDataAvailable(x, y, name, peak, peakIndex, peakCount);
                }
                catch (Exception)
                {
                    // A spectrometer unplugged while reading: look for it again.
                    rescan = true;
                    Thread.Sleep(1000);
                }
            }
        }

        // Highest point, within TMin..TMax when the range is known.
        private int FindPeak(double[] x, double[] y, int length)
        {
            int peakIndex = -1;
            for (int i = 0; i < length; i++)
            {
                // The range filter applies only when TMax > TMin. Both fields default to 0, so
                // until the range is set the whole spectrum is searched.
                if (TMax > TMin && (x[i] < TMin || x[i] > TMax))
                    continue;
                if (peakIndex < 0 || y[i] > y[peakIndex])
                    peakIndex = i;
            }
            // If no point lies in range, the search falls back to the highest point overall. When
            // values tie, the first one is kept.
            if (peakIndex < 0)
            {
                peakIndex = 0;
                for (int i = 1; i < length; i++)
                    if (y[i] > y[peakIndex])
                        peakIndex = i;
            }
            return peakIndex;
        }

        // Number of separate runs of points above the threshold.
        private static int CountPeaks(double[] y, int length, double threshold)
        {
            int peaks = 0;
            bool above = false;
            for (int i = 0; i < length; i++)
            {
                // A count is added only on rising edges. For example, y = 0,5,6,0,7 with threshold
                // 4 gives runs {5,6} and {7}, so the result is 2.
                if (y[i] > threshold && !above)
                    peaks++;
                above = y[i] > threshold;
            }
            return peaks;
        }

        // Aims the peak at 80% of a saturated pixel, within the dialog's 1..250 ms.
        private void AdjustIntegrationTime(double peakValue, int saturation)
        {
            if (peakValue <= 0 || saturation <= 0)
                return;
            // Scales the time by 0.8 × saturation ÷ peak. With time 100, saturation 4000 and peak
            // 3200, the result is 100. With peak 1000 the result is 320, which is then capped to
            // 250.
            decimal time = integrationTime * (decimal)(0.8 * saturation / peakValue);
            integrationTime = Math.Max(1, Math.Min(250, Math.Round(time)));
        }

        private void ShowSpectrum(double[] x, double[] y, string name, string peak)
        {
            // Without a window handle, BeginInvoke cannot post, so drawing is skipped. The event
            // is still raised.
            if (IsDisposed || !IsHandleCreated)
                return;
            // The call is posted asynchronously, so the reading thread never waits for the UI.
            BeginInvoke(new MethodInvoker(delegate
            {
                Spectrum_graphControl.SetPoints(x, y, GraphControl.LineStyle.Lines, Color.Blue, name);
                Spectrum_graphControl.SetArea();
                Peak_label.Text = "Peak: " + peak + " nm";
            }));
        }

        protected override void Dispose(bool disposing)
        {
            // The loop sees the cleared flag, or IsDisposed, at its next check, which may come
            // after a reading still in progress.
            littleworkerRunning = false;
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Spectrum_graphControl = new GraphControl();
            this.Peak_label = new Label();
            this.Change_Spec_button = new Button();
            this.SuspendLayout();
            // 
            // Spectrum_graphControl
            // 
            this.Spectrum_graphControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Spectrum_graphControl.Location = new Point(3, 3);
            this.Spectrum_graphControl.Name = "Spectrum_graphControl";
            this.Spectrum_graphControl.Size = new Size(417, 380);
            this.Spectrum_graphControl.title = "Spectrum";
            this.Spectrum_graphControl.xLabel = "Wavelength (nm)";
            this.Spectrum_graphControl.yLabel = "Counts";
            // 
            // Peak_label
            // 
            this.Peak_label.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.Peak_label.AutoSize = true;
            this.Peak_label.Location = new Point(6, 397);
            this.Peak_label.Name = "Peak_label";
            this.Peak_label.Text = "Peak: --";
            // 
            // Change_Spec_button
            // 
            this.Change_Spec_button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Change_Spec_button.Location = new Point(300, 390);
            this.Change_Spec_button.Name = "Change_Spec_button";
            this.Change_Spec_button.Size = new Size(120, 25);
            this.Change_Spec_button.Text = "Spectrometer Settings";
            this.Change_Spec_button.UseVisualStyleBackColor = true;
            this.Change_Spec_button.Click += new EventHandler(this.Change_Spec_button_Click);
            // 
            // SpectrometerControl
            // 
            this.Controls.Add(this.Spectrum_graphControl);
            this.Controls.Add(this.Peak_label);
            this.Controls.Add(this.Change_Spec_button);
            this.Name = "SpectrometerControl";
            this.Size = new Size(423, 423);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
