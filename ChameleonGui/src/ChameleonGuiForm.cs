/*
 * Drives a tunable laser and its attached spectrometer through the base form's data logger. It
 * shows live readings, sends wavelength, shutter, front-panel and dither commands, and runs timed
 * sweeps, data runs and interval recordings into Excel workbooks. Laser data arrives through
 * dataLogger events and is marshalled onto the UI thread by OnConnection and OnNewData, which set
 * tuning limits, status labels and which tabs are visible. Sweeps and data runs run SweepThread
 * and OneSweep on littleworker, and each step waits on flags set by Forms timers that tick on the
 * UI thread, so that thread must stay free while a run is active. Rows build up in the shared data
 * string and are pasted at A1 of the current worksheet through the clipboard and saved.
 * littleworker_Completed or the Stop buttons then restore the controls and close the workbook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

using VerdiGui;
using DraveLia;
using BaseGui;
using CommsLibrary;
using Excel = Microsoft.Office.Interop.Excel;
using OmniDriver;


namespace ChameleonGui
{
    /// <summary>
    /// ClassInterfaceType.None generates no COM class interface for this form, so COM clients see
    /// only interfaces it implements explicitly. The class extends the base laser form, and many
    /// controls, such as the tab pages, group boxes and tool buttons used here, are inherited from
    /// that base rather than declared below.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class ChameleonGuiForm : VerdiGuiForm
    {
        #region Declarations

        private const byte numberOfCurves = 32;
        private const byte numberOfCalPoints = 10;
        /// <summary>
        /// Sizes the two curve arrays below. Being a public const, its value is compiled into any
        /// code that reads it.
        /// </summary>
        public const byte numberOfCurvePoints = 12;
        /// <summary>
        /// Paired arrays of fixed length numberOfCurvePoints, with one wavelength entry for each
        /// GDD entry at the same index.
        /// </summary>
        private double[] wavelength_x =  new double[numberOfCurvePoints];
        private double[] gdd_y = new double[numberOfCurvePoints];
        private string filename = System.Windows.Forms.Application.StartupPath + "Initialise.Log";
        /// <summary>
        /// Declares the Win32 call that returns the ID of the thread that created a window and
        /// writes the owning process ID to lpdwProcessId.
        /// </summary>
        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern int GetWindowThreadProcessId(int hWnd, out int lpdwProcessId);

        /// <summary>
        /// A braced GUID string. This is the form InstalledInRegistry compares, as an exact subkey
        /// name, against the Uninstall key's subkeys.
        /// </summary>
        protected string DriverFiles64Code = "{F89DB219-9F71-4CB4-A891-1BA1694FCF1D}";
        /// <summary>
        /// Starts true. The constructor clears it when the driver DLL is not found, and Load and
        /// OnConnection test it before touching spectrometerControl's wrapper and tuning limits.
        /// </summary>
        public bool DriverInstalled = true;

        /// <summary>
        /// Captured when the form is constructed, before Load may switch the thread to en-US.
        /// FormClosing writes it back, so other forms on the thread keep the user's culture
        /// afterwards.
        /// </summary>
        System.Globalization.CultureInfo oldCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

        /// <summary>
        /// Dispose releases this only when it is non-null. The InitializeComponent here does not
        /// assign it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Label verdiPowerText;
        /// <summary>
        /// The main wavelength entry in nm. OnConnection resets its Minimum and Maximum to the
        /// laser's limits, and its changes reach the laser as VW through ValueChanged or MouseUp.
        /// </summary>
        protected System.Windows.Forms.NumericUpDown wavelengthUpDown;
        private System.Windows.Forms.Label lblnm;
        protected System.Windows.Forms.Label lblChameleonPower;
        private System.Windows.Forms.Label lblGDDText;
        private System.Windows.Forms.Label lblCurveName;
        private System.Windows.Forms.Label lblStatusText;
        private System.Windows.Forms.Label label1;
        protected System.Windows.Forms.TabPage tabCurvePage;
        private System.Windows.Forms.Panel panelLaserStatus;
        private System.Windows.Forms.OpenFileDialog Vision_openFileDialog;
        private System.Windows.Forms.SaveFileDialog Vision_saveFileDialog;
        /// <summary>
        /// The eight preset buttons share Predefined_button_Mouse_Up. Each button's Name is its
        /// registry value name, so renaming a button orphans its stored preset.
        /// </summary>
        private System.Windows.Forms.Button Predefined_button1;
        private System.Windows.Forms.Button Predefined_button2;
        private System.Windows.Forms.Button Predefined_button5;
        private System.Windows.Forms.Button Predefined_button4;
        private System.Windows.Forms.Button Predefined_button3;
        private System.Windows.Forms.Button Predefined_button6;
        private System.Windows.Forms.Button Predefined_button7;
        private System.Windows.Forms.Button Predefined_button8;
        private System.Windows.Forms.Panel Power_panel;
        private System.Windows.Forms.Label Power_label;
        private System.Windows.Forms.Panel Power_readout_panel;
        protected System.Windows.Forms.Label Power_readout_label;
        private System.Windows.Forms.Label mW_label;
        private System.Windows.Forms.TabPage tabSpectrometerPage;
        /// <summary>
        /// Assigned in the constructor and again in Load when the driver exists. Only the instance
        /// made in Load is added to a tab page and receives the wrapper.
        /// </summary>
        private SpectrometerControl spectrometerControl;
        protected System.Windows.Forms.GroupBox ChameleonShutter_groupBox;
        private System.Windows.Forms.GroupBox ChameleonStatus_groupBox;
        protected System.Windows.Forms.Label KeyLock_label;
        private System.Windows.Forms.Label Fault_label;
        protected System.Windows.Forms.Label Status_label;
        protected System.Windows.Forms.Label Shutter_label;
        protected System.Windows.Forms.Button Shutter_button;
        private System.Windows.Forms.GroupBox FrontPanel_groupBox;
        private System.Windows.Forms.Button FrontPanel_button;
        private System.Windows.Forms.ComboBox FaultCode_comboBox;
        private System.Windows.Forms.Button Initialize_button;
        private System.Windows.Forms.Button Dither_button;
        private System.Windows.Forms.PictureBox Dither_pictureBox;
        protected System.Windows.Forms.PictureBox LittleLaserWarning_pictureBox;
        protected System.Windows.Forms.Label Warning_label;
        /// <summary>
        /// Load gives it the data logger, and OnConnection gives it the laser's integer tuning
        /// limits.
        /// </summary>
        private CurvesControl Dispersion_Control;
        private System.Windows.Forms.PictureBox NoSpectrometer_pictureBox;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox DataRun_groupBox;
        private System.Windows.Forms.TextBox DataRunFile_textBox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Button DataRunButton;
        private System.Windows.Forms.GroupBox WavelengthSweep_groupBox;
        private System.Windows.Forms.Button Sweep_button;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.NumericUpDown ChangeInterval_Seconds_numericUpDown;
        private System.Windows.Forms.NumericUpDown ChangeInterval_Minutes_numericUpDown;
        private System.Windows.Forms.Label SweepSteps_label;
        private System.Windows.Forms.NumericUpDown SweepSteps_numericUpDown;
        private System.Windows.Forms.Label SweepMaximum_label;
        private System.Windows.Forms.NumericUpDown SweepMaximum_numericUpDown;
        private System.Windows.Forms.Label SweepMinimum_label;
        private System.Windows.Forms.NumericUpDown SweepMinimum_numericUpDown;
        private System.Windows.Forms.Label SweepChange_label;
        private System.Windows.Forms.NumericUpDown ChangeInterval_Hours_numericUpDown;
        private System.Windows.Forms.GroupBox Recording_groupBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox RecordingFile_textBox;
        private System.Windows.Forms.Label RecordInterval_label;
        private System.Windows.Forms.Label RecordingFile_label;
        private System.Windows.Forms.NumericUpDown Seconds_numericUpDown;
        private System.Windows.Forms.Button Record_button;
        private System.Windows.Forms.NumericUpDown Hours_numericUpDown;
        private System.Windows.Forms.NumericUpDown Minutes_numericUpDown;
        private System.Windows.Forms.TabPage OPO_tabPage;
        /// <summary>
        /// Load hands it the same data logger this form uses, so both read from one connection.
        /// </summary>
        private OPOControl opoControl1;
        private System.Windows.Forms.Button PowerMonitorbutton;
        private System.Windows.Forms.Button ProductionPlotButton;
        private System.Windows.Forms.CheckBox UseSettingsForDataRun_checkbox;

        /// <summary>
        /// Static, so one value is shared by every instance of this form. GetChameleonSWVersion
        /// parses it, and OnNewData compares it against version thresholds when decoding CV.
        /// </summary>
        private static float ChameleonSWVersion;
        /// <summary>
        /// True between MouseDown and MouseUp on the wavelength control. While it is true, laser VW
        /// readings are not written into the control and ValueChanged sends nothing.
        /// </summary>
        protected bool wavelengthUpDownMouseDown;
        /// <summary>
        /// Tuning limits in nm. OnConnection seeds them with 490 and 1200 and overwrites them with
        /// ?TMIN and ?TMAX when the laser answers.
        /// </summary>
        protected float tMin;
        protected float tMax;
        /// <summary>
        /// Built from Predefined_button1's designer font in InitialisePredefinedButtons. bold marks
        /// the preset last applied or stored, and regular resets all the others.
        /// </summary>
        protected System.Drawing.Font bold;
        protected System.Drawing.Font regular;
        /// <summary>
        /// The production-tool window. It is null until the tool is first opened and is replaced on
        /// each open. OnConnection passes it the software version when it exists.
        /// </summary>
        private DataRunForm dataRun;
        /// <summary>
        /// Runs SweepThread off the UI thread. Its RunWorkerCompleted handler restores the controls
        /// a sweep or data run disabled.
        /// </summary>
        protected System.ComponentModel.BackgroundWorker littleworker;
        /// <summary>
        /// The per-wavelength dwell timer. Its Tick only sets timerExpired, which OneSweep polls
        /// from the worker thread.
        /// </summary>
        protected System.Windows.Forms.Timer littleclock;
        /// <summary>
        /// Written by the dwell timer's Tick on the UI thread and read and reset by the worker.
        /// volatile makes the worker's polling loop see each change.
        /// </summary>
        protected volatile bool timerExpired;
        /// <summary>
        /// True while a sweep or data run is active. Clearing it from the UI thread ends OneSweep's
        /// step loop and SweepThread's repeat loop at their next check.
        /// </summary>
        protected bool sweeping;
        /// <summary>
        /// True during a data run. It selects SweepThread's single-pass branch, makes OneSweep log
        /// a row at each wavelength, and tells the completion handler to finalise and close the
        /// workbook.
        /// </summary>
        protected bool dataRecording;
        /// <summary>
        /// True while interval recording is running. StopRecording closes the workbook only when
        /// this is set.
        /// </summary>
        protected bool recording;
        /// <summary>
        /// Set when the GUI itself requests service mode. Together with the request time below, it
        /// keeps the service tabs visible until a later ACCESS reading from the laser arrives.
        /// </summary>
        private bool GUIGeneratedServiceMode;
        private DateTime timeOfGUIServiceMode;
        /// <summary>
        /// Bounds how long OneSweep waits for ?PHLDC to read "1" after each data-run point. Its
        /// Tick sets ditherTimerExpired.
        /// </summary>
        protected System.Windows.Forms.Timer ditherclock;
        /// <summary>
        /// The interval timer for recording. Each Tick appends one row built from the logger's
        /// latest values and saves the workbook.
        /// </summary>
        protected System.Windows.Forms.Timer recordclock;
        /// <summary>
        /// Delegates for the timer helpers, so the worker thread can pass them to Invoke and the
        /// Forms timers start and stop on the UI thread.
        /// </summary>
        protected DitherTimerFn StartDitherTimer;
        /// <summary>
        /// Set by the dither clock's Tick on the UI thread and read by the worker's ?PHLDC loop.
        /// volatile makes that loop see the update.
        /// </summary>
        protected volatile bool ditherTimerExpired;
        protected FinalTimerFn StartFinalTimer;
        /// <summary>
        /// Set by the final timer's Tick and polled by SweepThread before a data run completes.
        /// </summary>
        protected volatile bool finalTimerExpired;
        /// <summary>
        /// Null when Excel could not be created in the constructor. Recording and data runs check
        /// this before opening a workbook.
        /// </summary>
        protected Microsoft.Office.Interop.Excel.Application excelApp;
        /// <summary>
        /// The current workbook and sheet, shared by recording and data runs. Each start replaces
        /// them with a new single-sheet workbook.
        /// </summary>
        protected Microsoft.Office.Interop.Excel.Workbook workbook;
        protected Microsoft.Office.Interop.Excel.Worksheet worksheet;
        /// <summary>
        /// The full text of the current sheet: header rows plus every appended row, tab-separated
        /// with CR LF line ends. It is pasted whole at A1 each time it is written.
        /// </summary>
        protected string data;
        /// <summary>
        /// The last peak string reported by the spectrometer. The field below holds the same
        /// reading as a number, and it keeps its previous value when an empty peak arrives.
        /// </summary>
        protected string measuredPeakWavelength;
        protected float measurePeakWavelengthValue;
        /// <summary>
        /// Wraps WriteStuffToExcel, so OneSweep can Invoke it from the worker and the clipboard and
        /// worksheet calls run on the UI thread.
        /// </summary>
        protected ExcelFileUpdate UpdateExcelFile;
        /// <summary>
        /// Null when the driver is not installed or its construction fails. Load passes it to
        /// spectrometerControl either way.
        /// </summary>
        private OmniDriver.NETWrapper Wrapper;
        /// <summary>
        /// Created anew in OnConnection when a laser is connected, or lazily on the first
        /// right-click of a preset button.
        /// </summary>
        protected PresetValuesDialog PresetDialog;

        private int CurrentCurve { get; set; }
        /// <summary>
        /// Set by ConfigureChameleonModel. When false, OnNewData ignores GDDCURVEN and GDD
        /// readings, so the curve name and GDD labels stay hidden.
        /// </summary>
        public bool PreCompFitted { get; set; }
        /// <summary>
        /// Set by ConfigureChameleonModel together with PreCompFitted for each model number.
        /// </summary>
        public bool SlitFitted { get; set; }
        protected bool Selectable { get; set; }
        protected int lstBoxSelection { get; set; }
        private int prevLstBoxSelection { get; set; }
        private ListViewItem CalSelection { get; set; }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Releases the designer container only on an explicit dispose, then always lets the base
        /// form release its own resources, including on the finaliser path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates this form's own controls, then repositions and resizes controls inherited from
        /// the base form. The SuspendLayout and BeginInit calls at the start, paired with
        /// ResumeLayout and EndInit at the end, stop layout from running on every property change.
        /// Each SetChildIndex(x, 0) moves x to the front, so the last such call ends up first in
        /// its collection. The wavelength range set here is 680 to 1080 nm, and OnConnection
        /// replaces it with the laser's own limits once connected.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChameleonGuiForm));
            this.verdiPowerText = new System.Windows.Forms.Label();
            this.wavelengthUpDown = new System.Windows.Forms.NumericUpDown();
            this.lblStatusText = new System.Windows.Forms.Label();
            this.lblGDDText = new System.Windows.Forms.Label();
            this.lblCurveName = new System.Windows.Forms.Label();
            this.lblChameleonPower = new System.Windows.Forms.Label();
            this.lblnm = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabCurvePage = new System.Windows.Forms.TabPage();
            this.Dispersion_Control = new CurvesControl();
            this.panelLaserStatus = new System.Windows.Forms.Panel();
            this.Warning_label = new System.Windows.Forms.Label();
            this.LittleLaserWarning_pictureBox = new System.Windows.Forms.PictureBox();
            this.Power_panel = new System.Windows.Forms.Panel();
            this.mW_label = new System.Windows.Forms.Label();
            this.Power_readout_panel = new System.Windows.Forms.Panel();
            this.Power_readout_label = new System.Windows.Forms.Label();
            this.Power_label = new System.Windows.Forms.Label();
            this.Predefined_button8 = new System.Windows.Forms.Button();
            this.Predefined_button7 = new System.Windows.Forms.Button();
            this.Predefined_button6 = new System.Windows.Forms.Button();
            this.Predefined_button5 = new System.Windows.Forms.Button();
            this.Predefined_button4 = new System.Windows.Forms.Button();
            this.Predefined_button3 = new System.Windows.Forms.Button();
            this.Predefined_button2 = new System.Windows.Forms.Button();
            this.Predefined_button1 = new System.Windows.Forms.Button();
            this.Vision_openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.Vision_saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.tabSpectrometerPage = new System.Windows.Forms.TabPage();
            this.NoSpectrometer_pictureBox = new System.Windows.Forms.PictureBox();
            this.FrontPanel_groupBox = new System.Windows.Forms.GroupBox();
            this.Dither_pictureBox = new System.Windows.Forms.PictureBox();
            this.Dither_button = new System.Windows.Forms.Button();
            this.Initialize_button = new System.Windows.Forms.Button();
            this.FrontPanel_button = new System.Windows.Forms.Button();
            this.ChameleonShutter_groupBox = new System.Windows.Forms.GroupBox();
            this.Shutter_button = new System.Windows.Forms.Button();
            this.Shutter_label = new System.Windows.Forms.Label();
            this.ChameleonStatus_groupBox = new System.Windows.Forms.GroupBox();
            this.FaultCode_comboBox = new System.Windows.Forms.ComboBox();
            this.Fault_label = new System.Windows.Forms.Label();
            this.Status_label = new System.Windows.Forms.Label();
            this.KeyLock_label = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.Recording_groupBox = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.RecordingFile_textBox = new System.Windows.Forms.TextBox();
            this.RecordInterval_label = new System.Windows.Forms.Label();
            this.RecordingFile_label = new System.Windows.Forms.Label();
            this.Seconds_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Record_button = new System.Windows.Forms.Button();
            this.Hours_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Minutes_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.DataRun_groupBox = new System.Windows.Forms.GroupBox();
            this.DataRunFile_textBox = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.DataRunButton = new System.Windows.Forms.Button();
            this.WavelengthSweep_groupBox = new System.Windows.Forms.GroupBox();
            this.UseSettingsForDataRun_checkbox = new System.Windows.Forms.CheckBox();
            this.Sweep_button = new System.Windows.Forms.Button();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.ChangeInterval_Seconds_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.ChangeInterval_Minutes_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.SweepSteps_label = new System.Windows.Forms.Label();
            this.SweepSteps_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.SweepMaximum_label = new System.Windows.Forms.Label();
            this.SweepMaximum_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.SweepMinimum_label = new System.Windows.Forms.Label();
            this.SweepMinimum_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.SweepChange_label = new System.Windows.Forms.Label();
            this.ChangeInterval_Hours_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.OPO_tabPage = new System.Windows.Forms.TabPage();
            this.opoControl1 = new OPOControl();
            this.PowerMonitorbutton = new System.Windows.Forms.Button();
            this.ProductionPlotButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.laserRod1Led)).BeginInit();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.laserRod2Led)).BeginInit();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lboLed)).BeginInit();
            this.groupBox9.SuspendLayout();
            this.groupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.diode1Led)).BeginInit();
            this.groupBox12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.diode2Led)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.groupBox15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.servosLed)).BeginInit();
            this.groupBox8.SuspendLayout();
            this.groupBox17.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.setPowerUpDown)).BeginInit();
            this.tabPage7.SuspendLayout();
            this.tabPage8.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.etalonLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.connectionLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.keySwitchLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.shutterLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.faultsLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.aboutTabPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.wavelengthUpDown)).BeginInit();
            this.tabCurvePage.SuspendLayout();
            this.panelLaserStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LittleLaserWarning_pictureBox)).BeginInit();
            this.Power_panel.SuspendLayout();
            this.Power_readout_panel.SuspendLayout();
            this.tabSpectrometerPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NoSpectrometer_pictureBox)).BeginInit();
            this.FrontPanel_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Dither_pictureBox)).BeginInit();
            this.ChameleonShutter_groupBox.SuspendLayout();
            this.ChameleonStatus_groupBox.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.Recording_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Seconds_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Hours_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Minutes_numericUpDown)).BeginInit();
            this.DataRun_groupBox.SuspendLayout();
            this.WavelengthSweep_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ChangeInterval_Seconds_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ChangeInterval_Minutes_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SweepSteps_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SweepMaximum_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SweepMinimum_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ChangeInterval_Hours_numericUpDown)).BeginInit();
            this.OPO_tabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(5, 6);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(554, 56);
            // 
            // groupBox3
            // 
            this.groupBox3.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox3.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox3.Size = new System.Drawing.Size(554, 56);
            // 
            // groupBox4
            // 
            this.groupBox4.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox4.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox4.Size = new System.Drawing.Size(554, 56);
            // 
            // groupBox6
            // 
            this.groupBox6.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox6.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox6.Size = new System.Drawing.Size(554, 56);
            // 
            // groupBox7
            // 
            this.groupBox7.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox7.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox7.Size = new System.Drawing.Size(554, 56);
            // 
            // lboOptimizeButton
            // 
            this.lboOptimizeButton.Location = new System.Drawing.Point(473, 23);
            this.lboOptimizeButton.Margin = new System.Windows.Forms.Padding(4);
            // 
            // groupBox9
            // 
            this.groupBox9.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox9.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox9.Size = new System.Drawing.Size(554, 76);
            // 
            // groupBox11
            // 
            this.groupBox11.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox11.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox11.Size = new System.Drawing.Size(554, 56);
            // 
            // diode1OptimizeButton
            // 
            this.diode1OptimizeButton.Location = new System.Drawing.Point(473, 23);
            this.diode1OptimizeButton.Margin = new System.Windows.Forms.Padding(4);
            // 
            // groupBox12
            // 
            this.groupBox12.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox12.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox12.Size = new System.Drawing.Size(554, 56);
            // 
            // diode2OptimizeButton
            // 
            this.diode2OptimizeButton.Location = new System.Drawing.Point(473, 23);
            this.diode2OptimizeButton.Margin = new System.Windows.Forms.Padding(4);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabSpectrometerPage);
            this.tabControl.Controls.Add(this.tabCurvePage);
            this.tabControl.Controls.Add(this.tabPage3);
            this.tabControl.Controls.Add(this.OPO_tabPage);
            this.tabControl.Location = new System.Drawing.Point(10, 150);
            this.tabControl.Margin = new System.Windows.Forms.Padding(4);
            this.tabControl.Size = new System.Drawing.Size(576, 464);
            this.tabControl.Controls.SetChildIndex(this.OPO_tabPage, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage3, 0);
            this.tabControl.Controls.SetChildIndex(this.tabCurvePage, 0);
            this.tabControl.Controls.SetChildIndex(this.tabSpectrometerPage, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage7, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage8, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage5, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage4, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage2, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage1, 0);
            // 
            // tabPage1
            // 
            this.tabPage1.Margin = new System.Windows.Forms.Padding(4);
            this.tabPage1.Padding = new System.Windows.Forms.Padding(4);
            this.tabPage1.Size = new System.Drawing.Size(568, 438);
            // 
            // tabPage2
            // 
            this.tabPage2.Margin = new System.Windows.Forms.Padding(4);
            this.tabPage2.Padding = new System.Windows.Forms.Padding(4);
            this.tabPage2.Size = new System.Drawing.Size(568, 438);
            // 
            // tabPage4
            // 
            this.tabPage4.Margin = new System.Windows.Forms.Padding(4);
            this.tabPage4.Size = new System.Drawing.Size(568, 438);
            // 
            // tabPage5
            // 
            this.tabPage5.Margin = new System.Windows.Forms.Padding(4);
            this.tabPage5.Size = new System.Drawing.Size(568, 438);
            this.tabPage5.Enter += new System.EventHandler(this.tabPage5_Enter);
            // 
            // groupBox15
            // 
            this.groupBox15.Enabled = false;
            this.groupBox15.Location = new System.Drawing.Point(5, 274);
            this.groupBox15.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox15.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox15.Size = new System.Drawing.Size(554, 56);
            this.groupBox15.Visible = false;
            // 
            // servosButton
            // 
            this.servosButton.Location = new System.Drawing.Point(473, 23);
            this.servosButton.Margin = new System.Windows.Forms.Padding(4);
            // 
            // diode1GraphButton
            // 
            this.diode1GraphButton.Location = new System.Drawing.Point(420, 16);
            this.diode1GraphButton.Margin = new System.Windows.Forms.Padding(4);
            // 
            // laserRod1GraphButton
            // 
            this.laserRod1GraphButton.Location = new System.Drawing.Point(420, 16);
            this.laserRod1GraphButton.Margin = new System.Windows.Forms.Padding(4);
            // 
            // laserRod2GraphButton
            // 
            this.laserRod2GraphButton.Location = new System.Drawing.Point(420, 16);
            this.laserRod2GraphButton.Margin = new System.Windows.Forms.Padding(4);
            // 
            // lboGraphButton
            // 
            this.lboGraphButton.Location = new System.Drawing.Point(420, 16);
            this.lboGraphButton.Margin = new System.Windows.Forms.Padding(4);
            // 
            // diode2GraphButton
            // 
            this.diode2GraphButton.Location = new System.Drawing.Point(420, 16);
            this.diode2GraphButton.Margin = new System.Windows.Forms.Padding(4);
            // 
            // groupBox8
            // 
            this.groupBox8.Location = new System.Drawing.Point(7, 68);
            this.groupBox8.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox8.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox8.Size = new System.Drawing.Size(554, 56);
            // 
            // groupBox17
            // 
            this.groupBox17.Controls.Add(this.verdiPowerText);
            this.groupBox17.Enabled = false;
            this.groupBox17.Location = new System.Drawing.Point(5, 336);
            this.groupBox17.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox17.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox17.Size = new System.Drawing.Size(554, 62);
            this.groupBox17.Text = "Verdi";
            this.groupBox17.Visible = false;
            this.groupBox17.Controls.SetChildIndex(this.internalPowerLabel, 0);
            this.groupBox17.Controls.SetChildIndex(this.readPowerText, 0);
            this.groupBox17.Controls.SetChildIndex(this.label3, 0);
            this.groupBox17.Controls.SetChildIndex(this.setPowerUpDown, 0);
            this.groupBox17.Controls.SetChildIndex(this.externalPowerText, 0);
            this.groupBox17.Controls.SetChildIndex(this.verdiPowerText, 0);
            this.groupBox17.Controls.SetChildIndex(this.currentText, 0);
            // 
            // setPowerUpDown
            // 
            this.setPowerUpDown.Location = new System.Drawing.Point(473, 19);
            this.setPowerUpDown.Margin = new System.Windows.Forms.Padding(9, 7, 9, 7);
            this.setPowerUpDown.Visible = false;
            // 
            // internalPowerLabel
            // 
            this.internalPowerLabel.Location = new System.Drawing.Point(150, 29);
            this.internalPowerLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.internalPowerLabel.Size = new System.Drawing.Size(66, 13);
            this.internalPowerLabel.Text = "Read Power";
            this.internalPowerLabel.Visible = false;
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.label1);
            this.tabPage7.Margin = new System.Windows.Forms.Padding(4);
            this.tabPage7.Size = new System.Drawing.Size(568, 438);
            this.tabPage7.Controls.SetChildIndex(this.copyrightLabel, 0);
            this.tabPage7.Controls.SetChildIndex(this.label1, 0);
            this.tabPage7.Controls.SetChildIndex(this.label27, 0);
            this.tabPage7.Controls.SetChildIndex(this.aboutTabPictureBox, 0);
            this.tabPage7.Controls.SetChildIndex(this.guiManualButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.laserManualButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.webPageButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.emailAuthorButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.versionLabel, 0);
            this.tabPage7.Controls.SetChildIndex(this.label2, 0);
            // 
            // label27
            // 
            this.label27.Location = new System.Drawing.Point(249, 88);
            this.label27.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label27.Size = new System.Drawing.Size(118, 16);
            this.label27.Text = "Alex Morgan";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(249, 48);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Size = new System.Drawing.Size(151, 24);
            this.label2.Text = "ChameleonGUI";
            // 
            // tabPage8
            // 
            this.tabPage8.Controls.Add(this.ProductionPlotButton);
            this.tabPage8.Controls.Add(this.PowerMonitorbutton);
            this.tabPage8.Margin = new System.Windows.Forms.Padding(4);
            this.tabPage8.Size = new System.Drawing.Size(568, 438);
            this.tabPage8.Controls.SetChildIndex(this.bootloaderButton, 0);
            this.tabPage8.Controls.SetChildIndex(this.remoteDisplayButton, 0);
            this.tabPage8.Controls.SetChildIndex(this.epromToolButton, 0);
            this.tabPage8.Controls.SetChildIndex(this.ProductionTool_button, 0);
            this.tabPage8.Controls.SetChildIndex(this.PowerMonitorbutton, 0);
            this.tabPage8.Controls.SetChildIndex(this.ProductionPlotButton, 0);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(150, 16);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.Text = "Set Power";
            this.label3.Visible = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox2.Size = new System.Drawing.Size(554, 56);
            // 
            // etalonGraphButton
            // 
            this.etalonGraphButton.Location = new System.Drawing.Point(420, 16);
            this.etalonGraphButton.Margin = new System.Windows.Forms.Padding(4);
            // 
            // etalonOptimizeButton
            // 
            this.etalonOptimizeButton.Location = new System.Drawing.Point(473, 23);
            this.etalonOptimizeButton.Margin = new System.Windows.Forms.Padding(4);
            // 
            // readPowerText
            // 
            this.readPowerText.Location = new System.Drawing.Point(427, 19);
            this.readPowerText.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.readPowerText.Visible = false;
            // 
            // remoteDisplayButton
            // 
            this.remoteDisplayButton.Enabled = true;
            this.remoteDisplayButton.Location = new System.Drawing.Point(189, 142);
            this.remoteDisplayButton.Margin = new System.Windows.Forms.Padding(4);
            this.remoteDisplayButton.Visible = false;
            // 
            // bootloaderButton
            // 
            this.bootloaderButton.Location = new System.Drawing.Point(189, 205);
            this.bootloaderButton.Margin = new System.Windows.Forms.Padding(4);
            this.bootloaderButton.Visible = false;
            // 
            // ProductionTool_button
            // 
            this.ProductionTool_button.Location = new System.Drawing.Point(189, 77);
            this.ProductionTool_button.Margin = new System.Windows.Forms.Padding(4);
            // 
            // graphButton
            // 
            this.graphButton.Location = new System.Drawing.Point(116, 622);
            this.graphButton.Margin = new System.Windows.Forms.Padding(5);
            this.toolTip.SetToolTip(this.graphButton, "Draw graph");
            // 
            // connectionButton
            // 
            this.connectionButton.Location = new System.Drawing.Point(472, 19);
            this.connectionButton.Margin = new System.Windows.Forms.Padding(5);
            // 
            // shutterButton
            // 
            this.shutterButton.Location = new System.Drawing.Point(472, 19);
            this.shutterButton.Margin = new System.Windows.Forms.Padding(5);
            // 
            // faultsText
            // 
            this.faultsText.Margin = new System.Windows.Forms.Padding(5);
            this.faultsText.Size = new System.Drawing.Size(502, 51);
            // 
            // lockFrontPanelButton
            // 
            this.lockFrontPanelButton.Location = new System.Drawing.Point(428, 622);
            this.lockFrontPanelButton.Margin = new System.Windows.Forms.Padding(5);
            this.toolTip.SetToolTip(this.lockFrontPanelButton, "Lock or unlock front panel");
            // 
            // settingsButton
            // 
            this.settingsButton.Location = new System.Drawing.Point(376, 622);
            this.settingsButton.Margin = new System.Windows.Forms.Padding(5);
            this.toolTip.SetToolTip(this.settingsButton, "Adjust settings");
            // 
            // scriptButton
            // 
            this.scriptButton.Location = new System.Drawing.Point(324, 622);
            this.scriptButton.Margin = new System.Windows.Forms.Padding(5);
            this.toolTip.SetToolTip(this.scriptButton, "Open script tool");
            // 
            // dataTableButton
            // 
            this.dataTableButton.Location = new System.Drawing.Point(272, 622);
            this.dataTableButton.Margin = new System.Windows.Forms.Padding(5);
            this.toolTip.SetToolTip(this.dataTableButton, "View table of data");
            // 
            // excelExportButton
            // 
            this.excelExportButton.Location = new System.Drawing.Point(220, 622);
            this.excelExportButton.Margin = new System.Windows.Forms.Padding(5);
            this.toolTip.SetToolTip(this.excelExportButton, "Export data to a file");
            // 
            // commandPromptButton
            // 
            this.commandPromptButton.Location = new System.Drawing.Point(168, 622);
            this.commandPromptButton.Margin = new System.Windows.Forms.Padding(5);
            this.toolTip.SetToolTip(this.commandPromptButton, "Open command window");
            // 
            // detailsListView
            // 
            this.detailsListView.Margin = new System.Windows.Forms.Padding(5);
            this.detailsListView.Size = new System.Drawing.Size(562, 400);
            // 
            // terminalTextBox
            // 
            this.terminalTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.terminalTextBox.Size = new System.Drawing.Size(562, 400);
            // 
            // epromToolButton
            // 
            this.epromToolButton.Location = new System.Drawing.Point(189, 15);
            this.epromToolButton.Margin = new System.Windows.Forms.Padding(5);
            // 
            // versionLabel
            // 
            this.versionLabel.Location = new System.Drawing.Point(249, 72);
            this.versionLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            // 
            // emailAuthorButton
            // 
            this.emailAuthorButton.Location = new System.Drawing.Point(189, 233);
            this.emailAuthorButton.Margin = new System.Windows.Forms.Padding(5);
            this.emailAuthorButton.Visible = false;
            // 
            // webPageButton
            // 
            this.webPageButton.Location = new System.Drawing.Point(189, 177);
            this.webPageButton.Margin = new System.Windows.Forms.Padding(5);
            this.webPageButton.Text = "Visit Lumora Photonics Homepage";
            // 
            // laserManualButton
            // 
            this.laserManualButton.Location = new System.Drawing.Point(189, 345);
            this.laserManualButton.Margin = new System.Windows.Forms.Padding(5);
            this.laserManualButton.Visible = false;
            // 
            // guiManualButton
            // 
            this.guiManualButton.Location = new System.Drawing.Point(189, 289);
            this.guiManualButton.Margin = new System.Windows.Forms.Padding(5);
            this.guiManualButton.Visible = false;
            // 
            // aboutTabPictureBox
            // 
            this.aboutTabPictureBox.Image = global::ChameleonGui.Properties.Resources.chameleon;
            this.aboutTabPictureBox.Location = new System.Drawing.Point(146, 41);
            this.aboutTabPictureBox.Margin = new System.Windows.Forms.Padding(5);
            this.aboutTabPictureBox.Size = new System.Drawing.Size(83, 100);
            // 
            // externalPowerText
            // 
            this.externalPowerText.Location = new System.Drawing.Point(119, 42);
            this.externalPowerText.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.externalPowerText.Size = new System.Drawing.Size(97, 13);
            this.externalPowerText.Text = "External power (W)";
            // 
            // copyrightLabel
            // 
            this.copyrightLabel.Location = new System.Drawing.Point(146, 148);
            this.copyrightLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.copyrightLabel.Text = "Copyright © 2006-2013 Lumora Photonics. All rights reserved.";
            // 
            // verdiPowerText
            // 
            this.verdiPowerText.AutoSize = true;
            this.verdiPowerText.Location = new System.Drawing.Point(6, 38);
            this.verdiPowerText.Name = "verdiPowerText";
            this.verdiPowerText.Size = new System.Drawing.Size(84, 13);
            this.verdiPowerText.TabIndex = 30;
            this.verdiPowerText.Text = "Verdi Power (W)";
            // 
            // wavelengthUpDown
            // 
            this.wavelengthUpDown.AutoSize = true;
            this.wavelengthUpDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wavelengthUpDown.Location = new System.Drawing.Point(315, 43);
            this.wavelengthUpDown.Maximum = new decimal(new int[] { 1080, 0, 0, 0 });
            this.wavelengthUpDown.Minimum = new decimal(new int[] { 680, 0, 0, 0 });
            this.wavelengthUpDown.Name = "wavelengthUpDown";
            this.wavelengthUpDown.Size = new System.Drawing.Size(122, 40);
            this.wavelengthUpDown.TabIndex = 31;
            this.wavelengthUpDown.Value = new decimal(new int[] { 680, 0, 0, 0 });
            this.wavelengthUpDown.ValueChanged += new System.EventHandler(this.wavelengthUpDown_ValueChanged);
            this.wavelengthUpDown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.wavelengthUpDown_MouseDown);
            this.wavelengthUpDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.wavelengthUpDown_MouseUp);
            // 
            // lblStatusText
            // 
            this.lblStatusText.AutoSize = true;
            this.lblStatusText.Location = new System.Drawing.Point(306, 88);
            this.lblStatusText.Name = "lblStatusText";
            this.lblStatusText.Size = new System.Drawing.Size(58, 13);
            this.lblStatusText.TabIndex = 38;
            this.lblStatusText.Text = "StatusText";
            // 
            // lblGDDText
            // 
            this.lblGDDText.AutoSize = true;
            this.lblGDDText.Location = new System.Drawing.Point(396, 24);
            this.lblGDDText.Name = "lblGDDText";
            this.lblGDDText.Size = new System.Drawing.Size(52, 13);
            this.lblGDDText.TabIndex = 36;
            this.lblGDDText.Text = "GDDText";
            this.lblGDDText.Visible = false;
            // 
            // lblCurveName
            // 
            this.lblCurveName.AutoSize = true;
            this.lblCurveName.Location = new System.Drawing.Point(311, 24);
            this.lblCurveName.Name = "lblCurveName";
            this.lblCurveName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblCurveName.Size = new System.Drawing.Size(81, 13);
            this.lblCurveName.TabIndex = 35;
            this.lblCurveName.Text = "Curve_Name__";
            this.lblCurveName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblCurveName.Visible = false;
            // 
            // lblChameleonPower
            // 
            this.lblChameleonPower.AutoSize = true;
            this.lblChameleonPower.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblChameleonPower.Location = new System.Drawing.Point(339, 7);
            this.lblChameleonPower.Name = "lblChameleonPower";
            this.lblChameleonPower.Size = new System.Drawing.Size(67, 13);
            this.lblChameleonPower.TabIndex = 34;
            this.lblChameleonPower.Text = "PowerText";
            // 
            // lblnm
            // 
            this.lblnm.AutoSize = true;
            this.lblnm.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblnm.Location = new System.Drawing.Point(437, 62);
            this.lblnm.Name = "lblnm";
            this.lblnm.Size = new System.Drawing.Size(29, 17);
            this.lblnm.TabIndex = 32;
            this.lblnm.Text = "nm";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(249, 104);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 16);
            this.label1.TabIndex = 29;
            this.label1.Text = "Lumora Photonics";
            // 
            // tabCurvePage
            // 
            this.tabCurvePage.Controls.Add(this.Dispersion_Control);
            this.tabCurvePage.Location = new System.Drawing.Point(4, 22);
            this.tabCurvePage.Name = "tabCurvePage";
            this.tabCurvePage.Size = new System.Drawing.Size(568, 438);
            this.tabCurvePage.TabIndex = 9;
            this.tabCurvePage.Text = "Curves";
            this.tabCurvePage.UseVisualStyleBackColor = true;
            // 
            // Dispersion_Control
            // 
            this.Dispersion_Control.AutoScroll = true;
            this.Dispersion_Control.Location = new System.Drawing.Point(1, 3);
            this.Dispersion_Control.Margin = new System.Windows.Forms.Padding(4);
            this.Dispersion_Control.Name = "Dispersion_Control";
            this.Dispersion_Control.Size = new System.Drawing.Size(568, 438);
            this.Dispersion_Control.TabIndex = 0;
            // 
            // panelLaserStatus
            // 
            this.panelLaserStatus.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelLaserStatus.Controls.Add(this.Warning_label);
            this.panelLaserStatus.Controls.Add(this.LittleLaserWarning_pictureBox);
            this.panelLaserStatus.Controls.Add(this.Power_panel);
            this.panelLaserStatus.Controls.Add(this.Predefined_button8);
            this.panelLaserStatus.Controls.Add(this.Predefined_button7);
            this.panelLaserStatus.Controls.Add(this.Predefined_button6);
            this.panelLaserStatus.Controls.Add(this.Predefined_button5);
            this.panelLaserStatus.Controls.Add(this.Predefined_button4);
            this.panelLaserStatus.Controls.Add(this.Predefined_button3);
            this.panelLaserStatus.Controls.Add(this.Predefined_button2);
            this.panelLaserStatus.Controls.Add(this.Predefined_button1);
            this.panelLaserStatus.Controls.Add(this.lblStatusText);
            this.panelLaserStatus.Controls.Add(this.lblCurveName);
            this.panelLaserStatus.Controls.Add(this.lblGDDText);
            this.panelLaserStatus.Controls.Add(this.wavelengthUpDown);
            this.panelLaserStatus.Controls.Add(this.lblnm);
            this.panelLaserStatus.Controls.Add(this.lblChameleonPower);
            this.panelLaserStatus.Location = new System.Drawing.Point(10, 9);
            this.panelLaserStatus.Name = "panelLaserStatus";
            this.panelLaserStatus.Size = new System.Drawing.Size(573, 133);
            this.panelLaserStatus.TabIndex = 20;
            // 
            // Warning_label
            // 
            this.Warning_label.AutoSize = true;
            this.Warning_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Warning_label.Location = new System.Drawing.Point(50, 114);
            this.Warning_label.Name = "Warning_label";
            this.Warning_label.Size = new System.Drawing.Size(141, 13);
            this.Warning_label.TabIndex = 49;
            this.Warning_label.Text = "Warning ! Shutter Open";
            this.Warning_label.Visible = false;
            // 
            // LittleLaserWarning_pictureBox
            // 
            this.LittleLaserWarning_pictureBox.Image = global::ChameleonGui.Properties.Resources.LittleLaserWarning;
            this.LittleLaserWarning_pictureBox.Location = new System.Drawing.Point(17, 107);
            this.LittleLaserWarning_pictureBox.Name = "LittleLaserWarning_pictureBox";
            this.LittleLaserWarning_pictureBox.Size = new System.Drawing.Size(25, 25);
            this.LittleLaserWarning_pictureBox.TabIndex = 48;
            this.LittleLaserWarning_pictureBox.TabStop = false;
            this.LittleLaserWarning_pictureBox.Visible = false;
            // 
            // Power_panel
            // 
            this.Power_panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Power_panel.Controls.Add(this.mW_label);
            this.Power_panel.Controls.Add(this.Power_readout_panel);
            this.Power_panel.Controls.Add(this.Power_label);
            this.Power_panel.Location = new System.Drawing.Point(11, 9);
            this.Power_panel.Name = "Power_panel";
            this.Power_panel.Size = new System.Drawing.Size(193, 97);
            this.Power_panel.TabIndex = 47;
            // 
            // mW_label
            // 
            this.mW_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mW_label.Location = new System.Drawing.Point(130, 39);
            this.mW_label.Name = "mW_label";
            this.mW_label.Size = new System.Drawing.Size(60, 37);
            this.mW_label.TabIndex = 2;
            this.mW_label.Text = "mW";
            // 
            // Power_readout_panel
            // 
            this.Power_readout_panel.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.Power_readout_panel.Controls.Add(this.Power_readout_label);
            this.Power_readout_panel.Location = new System.Drawing.Point(15, 32);
            this.Power_readout_panel.Name = "Power_readout_panel";
            this.Power_readout_panel.Size = new System.Drawing.Size(110, 39);
            this.Power_readout_panel.TabIndex = 1;
            // 
            // Power_readout_label
            // 
            this.Power_readout_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Power_readout_label.Location = new System.Drawing.Point(15, 2);
            this.Power_readout_label.Name = "Power_readout_label";
            this.Power_readout_label.Size = new System.Drawing.Size(85, 30);
            this.Power_readout_label.TabIndex = 0;
            this.Power_readout_label.Text = "0000";
            // 
            // Power_label
            // 
            this.Power_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Power_label.Location = new System.Drawing.Point(20, 3);
            this.Power_label.Name = "Power_label";
            this.Power_label.Size = new System.Drawing.Size(160, 20);
            this.Power_label.TabIndex = 0;
            this.Power_label.Text = "Chameleon Output Power";
            // 
            // Predefined_button8
            // 
            this.Predefined_button8.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Predefined_button8.Location = new System.Drawing.Point(524, 112);
            this.Predefined_button8.Name = "Predefined_button8";
            this.Predefined_button8.Size = new System.Drawing.Size(46, 20);
            this.Predefined_button8.TabIndex = 46;
            this.toolTip.SetToolTip(this.Predefined_button8, "Right-click to define preset value");
            this.Predefined_button8.UseVisualStyleBackColor = true;
            this.Predefined_button8.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Predefined_button_Mouse_Up);
            // 
            // Predefined_button7
            // 
            this.Predefined_button7.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Predefined_button7.Location = new System.Drawing.Point(478, 112);
            this.Predefined_button7.Name = "Predefined_button7";
            this.Predefined_button7.Size = new System.Drawing.Size(46, 20);
            this.Predefined_button7.TabIndex = 45;
            this.toolTip.SetToolTip(this.Predefined_button7, "Right-click to define preset value");
            this.Predefined_button7.UseVisualStyleBackColor = true;
            this.Predefined_button7.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Predefined_button_Mouse_Up);
            // 
            // Predefined_button6
            // 
            this.Predefined_button6.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Predefined_button6.Location = new System.Drawing.Point(432, 112);
            this.Predefined_button6.Name = "Predefined_button6";
            this.Predefined_button6.Size = new System.Drawing.Size(46, 20);
            this.Predefined_button6.TabIndex = 44;
            this.toolTip.SetToolTip(this.Predefined_button6, "Right-click to define preset value");
            this.Predefined_button6.UseVisualStyleBackColor = true;
            this.Predefined_button6.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Predefined_button_Mouse_Up);
            // 
            // Predefined_button5
            // 
            this.Predefined_button5.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Predefined_button5.Location = new System.Drawing.Point(386, 112);
            this.Predefined_button5.Name = "Predefined_button5";
            this.Predefined_button5.Size = new System.Drawing.Size(46, 20);
            this.Predefined_button5.TabIndex = 43;
            this.toolTip.SetToolTip(this.Predefined_button5, "Right-click to define preset value");
            this.Predefined_button5.UseVisualStyleBackColor = true;
            this.Predefined_button5.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Predefined_button_Mouse_Up);
            // 
            // Predefined_button4
            // 
            this.Predefined_button4.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Predefined_button4.Location = new System.Drawing.Point(340, 112);
            this.Predefined_button4.Name = "Predefined_button4";
            this.Predefined_button4.Size = new System.Drawing.Size(46, 20);
            this.Predefined_button4.TabIndex = 42;
            this.toolTip.SetToolTip(this.Predefined_button4, "Right-click to define preset value");
            this.Predefined_button4.UseVisualStyleBackColor = true;
            this.Predefined_button4.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Predefined_button_Mouse_Up);
            // 
            // Predefined_button3
            // 
            this.Predefined_button3.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Predefined_button3.Location = new System.Drawing.Point(294, 112);
            this.Predefined_button3.Name = "Predefined_button3";
            this.Predefined_button3.Size = new System.Drawing.Size(46, 20);
            this.Predefined_button3.TabIndex = 41;
            this.toolTip.SetToolTip(this.Predefined_button3, "Right-click to define preset value");
            this.Predefined_button3.UseVisualStyleBackColor = true;
            this.Predefined_button3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Predefined_button_Mouse_Up);
            // 
            // Predefined_button2
            // 
            this.Predefined_button2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Predefined_button2.Location = new System.Drawing.Point(248, 112);
            this.Predefined_button2.Name = "Predefined_button2";
            this.Predefined_button2.Size = new System.Drawing.Size(46, 20);
            this.Predefined_button2.TabIndex = 40;
            this.toolTip.SetToolTip(this.Predefined_button2, "Right-click to define preset value");
            this.Predefined_button2.UseVisualStyleBackColor = true;
            this.Predefined_button2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Predefined_button_Mouse_Up);
            // 
            // Predefined_button1
            // 
            this.Predefined_button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Predefined_button1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Predefined_button1.Location = new System.Drawing.Point(202, 112);
            this.Predefined_button1.Name = "Predefined_button1";
            this.Predefined_button1.Size = new System.Drawing.Size(46, 21);
            this.Predefined_button1.TabIndex = 39;
            this.toolTip.SetToolTip(this.Predefined_button1, "Right-click to define preset value");
            this.Predefined_button1.UseVisualStyleBackColor = true;
            this.Predefined_button1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Predefined_button_Mouse_Up);
            // 
            // Vision_openFileDialog
            // 
            this.Vision_openFileDialog.FileName = "openFileDialog1";
            // 
            // tabSpectrometerPage
            // 
            this.tabSpectrometerPage.AutoScroll = true;
            this.tabSpectrometerPage.Controls.Add(this.NoSpectrometer_pictureBox);
            this.tabSpectrometerPage.Controls.Add(this.FrontPanel_groupBox);
            this.tabSpectrometerPage.Controls.Add(this.ChameleonShutter_groupBox);
            this.tabSpectrometerPage.Controls.Add(this.ChameleonStatus_groupBox);
            this.tabSpectrometerPage.Location = new System.Drawing.Point(4, 22);
            this.tabSpectrometerPage.Name = "tabSpectrometerPage";
            this.tabSpectrometerPage.Size = new System.Drawing.Size(568, 438);
            this.tabSpectrometerPage.TabIndex = 10;
            this.tabSpectrometerPage.Text = "System Control";
            this.tabSpectrometerPage.UseVisualStyleBackColor = true;
            // 
            // NoSpectrometer_pictureBox
            // 
            this.NoSpectrometer_pictureBox.Image = global::ChameleonGui.Properties.Resources.NoSpectrometerfound;
            this.NoSpectrometer_pictureBox.Location = new System.Drawing.Point(50, 92);
            this.NoSpectrometer_pictureBox.Name = "NoSpectrometer_pictureBox";
            this.NoSpectrometer_pictureBox.Size = new System.Drawing.Size(336, 233);
            this.NoSpectrometer_pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.NoSpectrometer_pictureBox.TabIndex = 4;
            this.NoSpectrometer_pictureBox.TabStop = false;
            // 
            // FrontPanel_groupBox
            // 
            this.FrontPanel_groupBox.Controls.Add(this.Dither_pictureBox);
            this.FrontPanel_groupBox.Controls.Add(this.Dither_button);
            this.FrontPanel_groupBox.Controls.Add(this.Initialize_button);
            this.FrontPanel_groupBox.Controls.Add(this.FrontPanel_button);
            this.FrontPanel_groupBox.Location = new System.Drawing.Point(432, 296);
            this.FrontPanel_groupBox.Name = "FrontPanel_groupBox";
            this.FrontPanel_groupBox.Size = new System.Drawing.Size(125, 130);
            this.FrontPanel_groupBox.TabIndex = 3;
            this.FrontPanel_groupBox.TabStop = false;
            this.FrontPanel_groupBox.Text = "Control";
            // 
            // Dither_pictureBox
            // 
            this.Dither_pictureBox.Image = global::ChameleonGui.Properties.Resources.LEDOff;
            this.Dither_pictureBox.Location = new System.Drawing.Point(98, 59);
            this.Dither_pictureBox.Name = "Dither_pictureBox";
            this.Dither_pictureBox.Size = new System.Drawing.Size(20, 20);
            this.Dither_pictureBox.TabIndex = 7;
            this.Dither_pictureBox.TabStop = false;
            // 
            // Dither_button
            // 
            this.Dither_button.Location = new System.Drawing.Point(9, 58);
            this.Dither_button.Name = "Dither_button";
            this.Dither_button.Size = new System.Drawing.Size(86, 23);
            this.Dither_button.TabIndex = 6;
            this.Dither_button.Text = "Dither Hold";
            this.Dither_button.UseVisualStyleBackColor = true;
            this.Dither_button.Click += new System.EventHandler(this.Dither_button_Click);
            // 
            // Initialize_button
            // 
            this.Initialize_button.Location = new System.Drawing.Point(9, 93);
            this.Initialize_button.Name = "Initialize_button";
            this.Initialize_button.Size = new System.Drawing.Size(106, 23);
            this.Initialize_button.TabIndex = 4;
            this.Initialize_button.Text = "Initialize";
            this.Initialize_button.UseVisualStyleBackColor = true;
            this.Initialize_button.Click += new System.EventHandler(this.Initialize_button_Click);
            // 
            // FrontPanel_button
            // 
            this.FrontPanel_button.Location = new System.Drawing.Point(9, 20);
            this.FrontPanel_button.Name = "FrontPanel_button";
            this.FrontPanel_button.Size = new System.Drawing.Size(106, 23);
            this.FrontPanel_button.TabIndex = 2;
            this.FrontPanel_button.Text = "Unlock Front Panel";
            this.FrontPanel_button.UseVisualStyleBackColor = true;
            this.FrontPanel_button.Click += new System.EventHandler(this.FrontPanel_button_Click);
            // 
            // ChameleonShutter_groupBox
            // 
            this.ChameleonShutter_groupBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ChameleonShutter_groupBox.Controls.Add(this.Shutter_button);
            this.ChameleonShutter_groupBox.Controls.Add(this.Shutter_label);
            this.ChameleonShutter_groupBox.Location = new System.Drawing.Point(432, 173);
            this.ChameleonShutter_groupBox.Name = "ChameleonShutter_groupBox";
            this.ChameleonShutter_groupBox.Size = new System.Drawing.Size(125, 108);
            this.ChameleonShutter_groupBox.TabIndex = 2;
            this.ChameleonShutter_groupBox.TabStop = false;
            this.ChameleonShutter_groupBox.Text = "Shutter Control";
            // 
            // Shutter_button
            // 
            this.Shutter_button.Location = new System.Drawing.Point(29, 80);
            this.Shutter_button.Name = "Shutter_button";
            this.Shutter_button.Size = new System.Drawing.Size(68, 23);
            this.Shutter_button.TabIndex = 2;
            this.Shutter_button.Text = "Open";
            this.Shutter_button.UseVisualStyleBackColor = true;
            this.Shutter_button.Click += new System.EventHandler(this.Shutter_button_Click);
            // 
            // Shutter_label
            // 
            this.Shutter_label.BackColor = System.Drawing.Color.DarkGray;
            this.Shutter_label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Shutter_label.Location = new System.Drawing.Point(16, 26);
            this.Shutter_label.Name = "Shutter_label";
            this.Shutter_label.Size = new System.Drawing.Size(94, 23);
            this.Shutter_label.TabIndex = 1;
            this.Shutter_label.Text = "Shutter Closed";
            this.Shutter_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ChameleonStatus_groupBox
            // 
            this.ChameleonStatus_groupBox.Controls.Add(this.FaultCode_comboBox);
            this.ChameleonStatus_groupBox.Controls.Add(this.Fault_label);
            this.ChameleonStatus_groupBox.Controls.Add(this.Status_label);
            this.ChameleonStatus_groupBox.Controls.Add(this.KeyLock_label);
            this.ChameleonStatus_groupBox.Location = new System.Drawing.Point(432, 10);
            this.ChameleonStatus_groupBox.Name = "ChameleonStatus_groupBox";
            this.ChameleonStatus_groupBox.Size = new System.Drawing.Size(125, 147);
            this.ChameleonStatus_groupBox.TabIndex = 1;
            this.ChameleonStatus_groupBox.TabStop = false;
            this.ChameleonStatus_groupBox.Text = "Status";
            // 
            // FaultCode_comboBox
            // 
            this.FaultCode_comboBox.Enabled = false;
            this.FaultCode_comboBox.FormattingEnabled = true;
            this.FaultCode_comboBox.Location = new System.Drawing.Point(28, 115);
            this.FaultCode_comboBox.Name = "FaultCode_comboBox";
            this.FaultCode_comboBox.Size = new System.Drawing.Size(68, 21);
            this.FaultCode_comboBox.TabIndex = 3;
            // 
            // Fault_label
            // 
            this.Fault_label.BackColor = System.Drawing.Color.Tomato;
            this.Fault_label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Fault_label.Location = new System.Drawing.Point(16, 82);
            this.Fault_label.Name = "Fault_label";
            this.Fault_label.Size = new System.Drawing.Size(94, 23);
            this.Fault_label.TabIndex = 2;
            this.Fault_label.Text = "Fault";
            this.Fault_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Status_label
            // 
            this.Status_label.BackColor = System.Drawing.Color.Tomato;
            this.Status_label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Status_label.Location = new System.Drawing.Point(16, 50);
            this.Status_label.Name = "Status_label";
            this.Status_label.Size = new System.Drawing.Size(94, 23);
            this.Status_label.TabIndex = 1;
            this.Status_label.Text = "Wait";
            this.Status_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // KeyLock_label
            // 
            this.KeyLock_label.BackColor = System.Drawing.Color.Tomato;
            this.KeyLock_label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.KeyLock_label.Location = new System.Drawing.Point(16, 18);
            this.KeyLock_label.Name = "KeyLock_label";
            this.KeyLock_label.Size = new System.Drawing.Size(94, 23);
            this.KeyLock_label.TabIndex = 0;
            this.KeyLock_label.Text = "Off";
            this.KeyLock_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tabPage3
            // 
            this.tabPage3.AutoScroll = true;
            this.tabPage3.Controls.Add(this.Recording_groupBox);
            this.tabPage3.Controls.Add(this.DataRun_groupBox);
            this.tabPage3.Controls.Add(this.WavelengthSweep_groupBox);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(568, 438);
            this.tabPage3.TabIndex = 11;
            this.tabPage3.Text = "Tune";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // Recording_groupBox
            // 
            this.Recording_groupBox.Controls.Add(this.label13);
            this.Recording_groupBox.Controls.Add(this.label14);
            this.Recording_groupBox.Controls.Add(this.label15);
            this.Recording_groupBox.Controls.Add(this.RecordingFile_textBox);
            this.Recording_groupBox.Controls.Add(this.RecordInterval_label);
            this.Recording_groupBox.Controls.Add(this.RecordingFile_label);
            this.Recording_groupBox.Controls.Add(this.Seconds_numericUpDown);
            this.Recording_groupBox.Controls.Add(this.Record_button);
            this.Recording_groupBox.Controls.Add(this.Hours_numericUpDown);
            this.Recording_groupBox.Controls.Add(this.Minutes_numericUpDown);
            this.Recording_groupBox.Location = new System.Drawing.Point(130, 45);
            this.Recording_groupBox.Name = "Recording_groupBox";
            this.Recording_groupBox.Size = new System.Drawing.Size(300, 91);
            this.Recording_groupBox.TabIndex = 23;
            this.Recording_groupBox.TabStop = false;
            this.Recording_groupBox.Text = "Record Interval";
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new System.Drawing.Point(173, 47);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(11, 8);
            this.label13.TabIndex = 20;
            this.label13.Text = "S";
            // 
            // label14
            // 
            this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label14.Location = new System.Drawing.Point(127, 47);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(11, 8);
            this.label14.TabIndex = 19;
            this.label14.Text = "M";
            // 
            // label15
            // 
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label15.Location = new System.Drawing.Point(80, 47);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(11, 8);
            this.label15.TabIndex = 18;
            this.label15.Text = "H";
            // 
            // RecordingFile_textBox
            // 
            this.RecordingFile_textBox.Location = new System.Drawing.Point(67, 23);
            this.RecordingFile_textBox.Name = "RecordingFile_textBox";
            this.RecordingFile_textBox.Size = new System.Drawing.Size(133, 20);
            this.RecordingFile_textBox.TabIndex = 11;
            // 
            // RecordInterval_label
            // 
            this.RecordInterval_label.AutoSize = true;
            this.RecordInterval_label.Location = new System.Drawing.Point(6, 60);
            this.RecordInterval_label.Name = "RecordInterval_label";
            this.RecordInterval_label.Size = new System.Drawing.Size(42, 13);
            this.RecordInterval_label.TabIndex = 10;
            this.RecordInterval_label.Text = "Interval";
            // 
            // RecordingFile_label
            // 
            this.RecordingFile_label.AutoSize = true;
            this.RecordingFile_label.Location = new System.Drawing.Point(6, 26);
            this.RecordingFile_label.Name = "RecordingFile_label";
            this.RecordingFile_label.Size = new System.Drawing.Size(57, 13);
            this.RecordingFile_label.TabIndex = 9;
            this.RecordingFile_label.Text = "Record to:";
            // 
            // Seconds_numericUpDown
            // 
            this.Seconds_numericUpDown.Location = new System.Drawing.Point(160, 58);
            this.Seconds_numericUpDown.Name = "Seconds_numericUpDown";
            this.Seconds_numericUpDown.Size = new System.Drawing.Size(40, 20);
            this.Seconds_numericUpDown.TabIndex = 8;
            this.Seconds_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Seconds_numericUpDown.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // Record_button
            // 
            this.Record_button.Enabled = false;
            this.Record_button.Location = new System.Drawing.Point(215, 57);
            this.Record_button.Name = "Record_button";
            this.Record_button.Size = new System.Drawing.Size(72, 23);
            this.Record_button.TabIndex = 0;
            this.Record_button.Text = "Record";
            this.Record_button.UseVisualStyleBackColor = true;
            this.Record_button.Click += new System.EventHandler(this.Record_button_Click);
            // 
            // Hours_numericUpDown
            // 
            this.Hours_numericUpDown.Location = new System.Drawing.Point(67, 58);
            this.Hours_numericUpDown.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            this.Hours_numericUpDown.Name = "Hours_numericUpDown";
            this.Hours_numericUpDown.Size = new System.Drawing.Size(40, 20);
            this.Hours_numericUpDown.TabIndex = 6;
            this.Hours_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // Minutes_numericUpDown
            // 
            this.Minutes_numericUpDown.Location = new System.Drawing.Point(114, 58);
            this.Minutes_numericUpDown.Name = "Minutes_numericUpDown";
            this.Minutes_numericUpDown.Size = new System.Drawing.Size(40, 20);
            this.Minutes_numericUpDown.TabIndex = 7;
            this.Minutes_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // DataRun_groupBox
            // 
            this.DataRun_groupBox.Controls.Add(this.DataRunFile_textBox);
            this.DataRun_groupBox.Controls.Add(this.label12);
            this.DataRun_groupBox.Controls.Add(this.DataRunButton);
            this.DataRun_groupBox.Location = new System.Drawing.Point(130, 146);
            this.DataRun_groupBox.Name = "DataRun_groupBox";
            this.DataRun_groupBox.Size = new System.Drawing.Size(300, 54);
            this.DataRun_groupBox.TabIndex = 22;
            this.DataRun_groupBox.TabStop = false;
            this.DataRun_groupBox.Text = "DataRun";
            // 
            // DataRunFile_textBox
            // 
            this.DataRunFile_textBox.Location = new System.Drawing.Point(67, 21);
            this.DataRunFile_textBox.Name = "DataRunFile_textBox";
            this.DataRunFile_textBox.Size = new System.Drawing.Size(133, 20);
            this.DataRunFile_textBox.TabIndex = 13;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(6, 24);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(57, 13);
            this.label12.TabIndex = 12;
            this.label12.Text = "Record to:";
            // 
            // DataRunButton
            // 
            this.DataRunButton.Enabled = false;
            this.DataRunButton.Location = new System.Drawing.Point(215, 19);
            this.DataRunButton.Name = "DataRunButton";
            this.DataRunButton.Size = new System.Drawing.Size(72, 23);
            this.DataRunButton.TabIndex = 10;
            this.DataRunButton.Text = "Data Run";
            this.DataRunButton.UseVisualStyleBackColor = true;
            this.DataRunButton.Click += new System.EventHandler(this.DataRunButton_Click);
            // 
            // WavelengthSweep_groupBox
            // 
            this.WavelengthSweep_groupBox.Controls.Add(this.UseSettingsForDataRun_checkbox);
            this.WavelengthSweep_groupBox.Controls.Add(this.Sweep_button);
            this.WavelengthSweep_groupBox.Controls.Add(this.label18);
            this.WavelengthSweep_groupBox.Controls.Add(this.label17);
            this.WavelengthSweep_groupBox.Controls.Add(this.label16);
            this.WavelengthSweep_groupBox.Controls.Add(this.ChangeInterval_Seconds_numericUpDown);
            this.WavelengthSweep_groupBox.Controls.Add(this.ChangeInterval_Minutes_numericUpDown);
            this.WavelengthSweep_groupBox.Controls.Add(this.SweepSteps_label);
            this.WavelengthSweep_groupBox.Controls.Add(this.SweepSteps_numericUpDown);
            this.WavelengthSweep_groupBox.Controls.Add(this.SweepMaximum_label);
            this.WavelengthSweep_groupBox.Controls.Add(this.SweepMaximum_numericUpDown);
            this.WavelengthSweep_groupBox.Controls.Add(this.SweepMinimum_label);
            this.WavelengthSweep_groupBox.Controls.Add(this.SweepMinimum_numericUpDown);
            this.WavelengthSweep_groupBox.Controls.Add(this.SweepChange_label);
            this.WavelengthSweep_groupBox.Controls.Add(this.ChangeInterval_Hours_numericUpDown);
            this.WavelengthSweep_groupBox.Location = new System.Drawing.Point(130, 209);
            this.WavelengthSweep_groupBox.Name = "WavelengthSweep_groupBox";
            this.WavelengthSweep_groupBox.Size = new System.Drawing.Size(300, 153);
            this.WavelengthSweep_groupBox.TabIndex = 21;
            this.WavelengthSweep_groupBox.TabStop = false;
            this.WavelengthSweep_groupBox.Text = "Wavelength Sweep";
            // 
            // UseSettingsForDataRun_checkbox
            // 
            this.UseSettingsForDataRun_checkbox.AutoSize = true;
            this.UseSettingsForDataRun_checkbox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.UseSettingsForDataRun_checkbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UseSettingsForDataRun_checkbox.Location = new System.Drawing.Point(183, 130);
            this.UseSettingsForDataRun_checkbox.Name = "UseSettingsForDataRun_checkbox";
            this.UseSettingsForDataRun_checkbox.Size = new System.Drawing.Size(109, 14);
            this.UseSettingsForDataRun_checkbox.TabIndex = 18;
            this.UseSettingsForDataRun_checkbox.Text = "Use settings for DataRun";
            this.UseSettingsForDataRun_checkbox.UseVisualStyleBackColor = true;
            // 
            // Sweep_button
            // 
            this.Sweep_button.Enabled = false;
            this.Sweep_button.Location = new System.Drawing.Point(215, 25);
            this.Sweep_button.Name = "Sweep_button";
            this.Sweep_button.Size = new System.Drawing.Size(72, 23);
            this.Sweep_button.TabIndex = 0;
            this.Sweep_button.Text = "Sweep";
            this.Sweep_button.UseVisualStyleBackColor = true;
            this.Sweep_button.Click += new System.EventHandler(this.SweepButton_Click);
            // 
            // label18
            // 
            this.label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label18.Location = new System.Drawing.Point(173, 18);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(11, 8);
            this.label18.TabIndex = 17;
            this.label18.Text = "S";
            // 
            // label17
            // 
            this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label17.Location = new System.Drawing.Point(127, 18);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(11, 8);
            this.label17.TabIndex = 16;
            this.label17.Text = "M";
            // 
            // label16
            // 
            this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label16.Location = new System.Drawing.Point(80, 18);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(11, 8);
            this.label16.TabIndex = 15;
            this.label16.Text = "H";
            // 
            // ChangeInterval_Seconds_numericUpDown
            // 
            this.ChangeInterval_Seconds_numericUpDown.Location = new System.Drawing.Point(160, 28);
            this.ChangeInterval_Seconds_numericUpDown.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.ChangeInterval_Seconds_numericUpDown.Name = "ChangeInterval_Seconds_numericUpDown";
            this.ChangeInterval_Seconds_numericUpDown.Size = new System.Drawing.Size(40, 20);
            this.ChangeInterval_Seconds_numericUpDown.TabIndex = 14;
            this.ChangeInterval_Seconds_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ChangeInterval_Seconds_numericUpDown.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // ChangeInterval_Minutes_numericUpDown
            // 
            this.ChangeInterval_Minutes_numericUpDown.Location = new System.Drawing.Point(114, 28);
            this.ChangeInterval_Minutes_numericUpDown.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.ChangeInterval_Minutes_numericUpDown.Name = "ChangeInterval_Minutes_numericUpDown";
            this.ChangeInterval_Minutes_numericUpDown.Size = new System.Drawing.Size(40, 20);
            this.ChangeInterval_Minutes_numericUpDown.TabIndex = 13;
            this.ChangeInterval_Minutes_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // SweepSteps_label
            // 
            this.SweepSteps_label.AutoSize = true;
            this.SweepSteps_label.Location = new System.Drawing.Point(5, 110);
            this.SweepSteps_label.Name = "SweepSteps_label";
            this.SweepSteps_label.Size = new System.Drawing.Size(57, 13);
            this.SweepSteps_label.TabIndex = 8;
            this.SweepSteps_label.Text = "Steps (nm)";
            // 
            // SweepSteps_numericUpDown
            // 
            this.SweepSteps_numericUpDown.Location = new System.Drawing.Point(77, 103);
            this.SweepSteps_numericUpDown.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.SweepSteps_numericUpDown.Name = "SweepSteps_numericUpDown";
            this.SweepSteps_numericUpDown.Size = new System.Drawing.Size(50, 20);
            this.SweepSteps_numericUpDown.TabIndex = 7;
            this.SweepSteps_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.SweepSteps_numericUpDown.Value = new decimal(new int[] { 80, 0, 0, 0 });
            // 
            // SweepMaximum_label
            // 
            this.SweepMaximum_label.AutoSize = true;
            this.SweepMaximum_label.Location = new System.Drawing.Point(6, 83);
            this.SweepMaximum_label.Name = "SweepMaximum_label";
            this.SweepMaximum_label.Size = new System.Drawing.Size(50, 13);
            this.SweepMaximum_label.TabIndex = 6;
            this.SweepMaximum_label.Text = "Max (nm)";
            // 
            // SweepMaximum_numericUpDown
            // 
            this.SweepMaximum_numericUpDown.Location = new System.Drawing.Point(67, 77);
            this.SweepMaximum_numericUpDown.Maximum = new decimal(new int[] { 1080, 0, 0, 0 });
            this.SweepMaximum_numericUpDown.Minimum = new decimal(new int[] { 680, 0, 0, 0 });
            this.SweepMaximum_numericUpDown.Name = "SweepMaximum_numericUpDown";
            this.SweepMaximum_numericUpDown.Size = new System.Drawing.Size(60, 20);
            this.SweepMaximum_numericUpDown.TabIndex = 5;
            this.SweepMaximum_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.SweepMaximum_numericUpDown.Value = new decimal(new int[] { 1080, 0, 0, 0 });
            this.SweepMaximum_numericUpDown.Leave += new System.EventHandler(this.SweepMinimum_numericUpDown_Leave);
            // 
            // SweepMinimum_label
            // 
            this.SweepMinimum_label.AutoSize = true;
            this.SweepMinimum_label.Location = new System.Drawing.Point(6, 57);
            this.SweepMinimum_label.Name = "SweepMinimum_label";
            this.SweepMinimum_label.Size = new System.Drawing.Size(47, 13);
            this.SweepMinimum_label.TabIndex = 4;
            this.SweepMinimum_label.Text = "Min (nm)";
            // 
            // SweepMinimum_numericUpDown
            // 
            this.SweepMinimum_numericUpDown.Location = new System.Drawing.Point(67, 53);
            this.SweepMinimum_numericUpDown.Maximum = new decimal(new int[] { 1080, 0, 0, 0 });
            this.SweepMinimum_numericUpDown.Minimum = new decimal(new int[] { 680, 0, 0, 0 });
            this.SweepMinimum_numericUpDown.Name = "SweepMinimum_numericUpDown";
            this.SweepMinimum_numericUpDown.Size = new System.Drawing.Size(60, 20);
            this.SweepMinimum_numericUpDown.TabIndex = 3;
            this.SweepMinimum_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.SweepMinimum_numericUpDown.Value = new decimal(new int[] { 680, 0, 0, 0 });
            this.SweepMinimum_numericUpDown.Leave += new System.EventHandler(this.SweepMinimum_numericUpDown_Leave);
            // 
            // SweepChange_label
            // 
            this.SweepChange_label.AutoSize = true;
            this.SweepChange_label.Location = new System.Drawing.Point(6, 31);
            this.SweepChange_label.Name = "SweepChange_label";
            this.SweepChange_label.Size = new System.Drawing.Size(42, 13);
            this.SweepChange_label.TabIndex = 2;
            this.SweepChange_label.Text = "Interval";
            // 
            // ChangeInterval_Hours_numericUpDown
            // 
            this.ChangeInterval_Hours_numericUpDown.Location = new System.Drawing.Point(67, 28);
            this.ChangeInterval_Hours_numericUpDown.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.ChangeInterval_Hours_numericUpDown.Name = "ChangeInterval_Hours_numericUpDown";
            this.ChangeInterval_Hours_numericUpDown.Size = new System.Drawing.Size(40, 20);
            this.ChangeInterval_Hours_numericUpDown.TabIndex = 1;
            this.ChangeInterval_Hours_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // OPO_tabPage
            // 
            this.OPO_tabPage.Controls.Add(this.opoControl1);
            this.OPO_tabPage.Location = new System.Drawing.Point(4, 22);
            this.OPO_tabPage.Name = "OPO_tabPage";
            this.OPO_tabPage.Size = new System.Drawing.Size(568, 438);
            this.OPO_tabPage.TabIndex = 12;
            this.OPO_tabPage.Text = "OPO";
            this.OPO_tabPage.UseVisualStyleBackColor = true;
            // 
            // opoControl1
            // 
            this.opoControl1.Location = new System.Drawing.Point(3, 3);
            this.opoControl1.Margin = new System.Windows.Forms.Padding(4);
            this.opoControl1.Name = "opoControl1";
            this.opoControl1.Size = new System.Drawing.Size(560, 430);
            this.opoControl1.TabIndex = 0;
            // 
            // PowerMonitorbutton
            // 
            this.PowerMonitorbutton.Location = new System.Drawing.Point(189, 271);
            this.PowerMonitorbutton.Name = "PowerMonitorbutton";
            this.PowerMonitorbutton.Size = new System.Drawing.Size(190, 49);
            this.PowerMonitorbutton.TabIndex = 25;
            this.PowerMonitorbutton.Text = "Power Meter Monitor";
            this.PowerMonitorbutton.UseVisualStyleBackColor = true;
            this.PowerMonitorbutton.Click += new System.EventHandler(this.PowerMonitorbutton_Click);
            // 
            // ProductionPlotButton
            // 
            this.ProductionPlotButton.Location = new System.Drawing.Point(416, 77);
            this.ProductionPlotButton.Name = "ProductionPlotButton";
            this.ProductionPlotButton.Size = new System.Drawing.Size(117, 49);
            this.ProductionPlotButton.TabIndex = 26;
            this.ProductionPlotButton.Text = "Plot Production Parameters";
            this.ProductionPlotButton.UseVisualStyleBackColor = true;
            this.ProductionPlotButton.Click += new System.EventHandler(this.ProductionPlotButton_Click);
            // 
            // ChameleonGuiForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(594, 675);
            this.Controls.Add(this.panelLaserStatus);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(5);
            this.MinimumSize = new System.Drawing.Size(602, 701);
            this.Name = "ChameleonGuiForm";
            this.Text = "Chameleon";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChameleonGuiForm_FormClosing);
            this.Load += new System.EventHandler(this.ChameleonGuiForm_Load);
            this.Controls.SetChildIndex(this.settingsButton, 0);
            this.Controls.SetChildIndex(this.scriptButton, 0);
            this.Controls.SetChildIndex(this.excelExportButton, 0);
            this.Controls.SetChildIndex(this.graphButton, 0);
            this.Controls.SetChildIndex(this.commandPromptButton, 0);
            this.Controls.SetChildIndex(this.lockFrontPanelButton, 0);
            this.Controls.SetChildIndex(this.dataTableButton, 0);
            this.Controls.SetChildIndex(this.tabControl, 0);
            this.Controls.SetChildIndex(this.panelLaserStatus, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.laserRod1Led)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.laserRod2Led)).EndInit();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lboLed)).EndInit();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.diode1Led)).EndInit();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.diode2Led)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.groupBox15.ResumeLayout(false);
            this.groupBox15.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.servosLed)).EndInit();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox17.ResumeLayout(false);
            this.groupBox17.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.setPowerUpDown)).EndInit();
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            this.tabPage8.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.etalonLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.connectionLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.keySwitchLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.shutterLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.faultsLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.aboutTabPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.wavelengthUpDown)).EndInit();
            this.tabCurvePage.ResumeLayout(false);
            this.panelLaserStatus.ResumeLayout(false);
            this.panelLaserStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LittleLaserWarning_pictureBox)).EndInit();
            this.Power_panel.ResumeLayout(false);
            this.Power_readout_panel.ResumeLayout(false);
            this.tabSpectrometerPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.NoSpectrometer_pictureBox)).EndInit();
            this.FrontPanel_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Dither_pictureBox)).EndInit();
            this.ChameleonShutter_groupBox.ResumeLayout(false);
            this.ChameleonStatus_groupBox.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.Recording_groupBox.ResumeLayout(false);
            this.Recording_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Seconds_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Hours_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Minutes_numericUpDown)).EndInit();
            this.DataRun_groupBox.ResumeLayout(false);
            this.DataRun_groupBox.PerformLayout();
            this.WavelengthSweep_groupBox.ResumeLayout(false);
            this.WavelengthSweep_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ChangeInterval_Seconds_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ChangeInterval_Minutes_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SweepSteps_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SweepMaximum_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SweepMinimum_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ChangeInterval_Hours_numericUpDown)).EndInit();
            this.OPO_tabPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Initialise and close Form
        /// <summary>
        /// Runs the parameterless constructor first, then makes the form an MDI child. Later
        /// dialogs and graph windows use that MdiParent as their owner.
        /// </summary>
        public ChameleonGuiForm(Form mdiParent) : this()
        {
            this.MdiParent = mdiParent;
        }

        /// <summary>
        /// Builds controls, worker and timers, creates Excel if possible, registers extra fault
        /// codes, and prepares the environment for the spectrometer driver. The driver itself is
        /// only loaded later, in Load.
        /// </summary>
        public ChameleonGuiForm()
        {
            // Must run first, because the following lines change designer-created controls.
            InitializeComponent();
            // This instance is never placed on a tab. It keeps spectrometerControl non-null when
            // the driver is missing, so the null checks in FormClosing and the production tool
            // still pass.
            spectrometerControl = new SpectrometerControl();
            littleworker = new System.ComponentModel.BackgroundWorker();
            // DoWork runs SweepThread on a thread-pool thread. RunWorkerAsync is called from the
            // UI thread, so RunWorkerCompleted is raised back on the UI thread.
            littleworker.DoWork += new System.ComponentModel.DoWorkEventHandler(SweepThread);
            littleworker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(littleworker_Completed);
            littleworker.WorkerSupportsCancellation = true;
            // A placeholder so littleclock is not null before Load runs.
            littleclock = new System.Windows.Forms.Timer();
            ditherclock = new System.Windows.Forms.Timer();
            // Allows 10 000 ms, that is 10 s, for the cavity to report settled after each data-run
            // point.
            ditherclock.Interval = 10000;
            ditherclock.Tick += new EventHandler(dither_tmr_Tick);
            try
            {
                // Excel may not be installed. excelApp then stays null, and recording and data
                // runs report that instead of throwing.
                excelApp = new Microsoft.Office.Interop.Excel.ApplicationClass();
            }
            catch { }
            // Delegate instances made once here and reused for every Invoke from the worker
            // thread.
            UpdateExcelFile = new ExcelFileUpdate(WriteStuffToExcel);
            StartFinalTimer = new FinalTimerFn(FinalTimer);
            StartDitherTimer = new DitherTimerFn(DitherTimer);
            // Overrides the designer's visibility for these two inherited buttons.
            remoteDisplayButton.Visible = true;
            bootloaderButton.Visible = false;
            // Extends the base form's fault-code table with codes 50 to 59, mapping each code to
            // the text shown for it.
            faultCodes.Add(50, "Chameleon Humidity Fault");
            faultCodes.Add(51, "Chameleon Homing Fault");
            faultCodes.Add(52, "Chameleon Starting Fault");
            faultCodes.Add(53, "Chameleon Modelock Fault");
            faultCodes.Add(54, "Chameleon CAN Fault");
            faultCodes.Add(55, "Chameleon Lasing Fault");
            faultCodes.Add(56, "Chameleon EpromVer Fault");
            faultCodes.Add(57, "Chameleon HomingSlit Fault");
            faultCodes.Add(58, "Chameleon VerdiEprom Fault");
            faultCodes.Add(59, "Chameleon HomingPreComp Fault");
            // ClearForm is overridden below to do nothing in the designer.
            ClearForm();

            //OmniDriver needs OOI_HOME and its folder on the PATH
            if (!File.Exists("C:\\Program Files\\Ocean Optics\\OmniDriver\\OOI_HOME\\Omnidriver64.dll"))
            {
                // With the DLL absent, the environment changes are skipped and DriverInstalled
                // stays false, so Load never tries to construct the wrapper.
                DriverInstalled = false;
                return;
            }
            // Set for this process only. The driver locates its files through OOI_HOME and its
            // folder on PATH.
            Environment.SetEnvironmentVariable("OOI_HOME", "C:\\Program Files\\Ocean Optics\\OmniDriver\\OOI_HOME");
            // PATH is read back so the driver folder can be appended rather than replacing the
            // existing search path.
            string path = Environment.GetEnvironmentVariable("PATH");
            // The Contains test stops a second form in the same process from appending the same
            // folder again.
            if (!path.Contains("C:\\Program Files\\Ocean Optics\\OmniDriver\\OOI_HOME"))
            {
                Environment.SetEnvironmentVariable("PATH", path + ";C:\\Program Files\\Ocean Optics\\OmniDriver\\OOI_HOME");
            }
        }

        /// <summary>
        /// Wires the form to the data logger, loads the spectrometer driver when present, trims
        /// service-only tabs for operator access, restores saved OPO serial settings and presets,
        /// and forces an English number culture. It does nothing in the designer.
        /// </summary>
        protected virtual void ChameleonGuiForm_Load(object sender, EventArgs e)
        {
            // Registry, driver and logger access is skipped inside the designer.
            if (DesignMode)
            {
                return;
            }
            // The timers are recreated here. littleclock from the constructor is replaced before
            // any handler is attached to it.
            littleclock = new System.Windows.Forms.Timer();
            // recordclock exists only from here on. Record_button starts disabled and is enabled
            // only by a connection event.
            recordclock = new System.Windows.Forms.Timer();

            // Fills the two file-path boxes from the registry before the user can start a
            // recording or data run.
            PopulateFileTuneTabNames();
            
            // The wait cursor covers driver loading, which can be slow, and is reset once the
            // spectrometer control is in place.
            Cursor.Current = Cursors.WaitCursor;
            opoControl1.dataLogger = dataLogger;
            // These subscriptions route logger data, access-level changes and connection changes
            // into the handlers in this class. Each handler marshals to the UI thread itself.
            dataLogger.newDataEvent += new DataLogger.NewDataDelegate(OnNewData);
            accessLevelChangeEvent += new BaseGui.BaseGuiForm.AccessLevelChangeDelegate(OnAccessLevelChange);
            dataLogger.connectionEvent += new DataLogger.ConnectionDelegate(OnConnection);

            
            if (DriverInstalled)
            {
                // May leave Wrapper null. The control below is still created and receives whatever
                // Wrapper holds.
                InstantiateOmniDriver();
                NoSpectrometer_pictureBox.Visible = false;

                // Replaces the constructor's unparented instance. This is the one shown on the
                // System Control tab and hooked to the peak handler.
                this.spectrometerControl = new SpectrometerControl();
                this.spectrometerControl.Location = new System.Drawing.Point(3, 3);
                this.spectrometerControl.Name = "spectrometerControl";
                this.spectrometerControl.Size = new System.Drawing.Size(423, 423);
                this.spectrometerControl.TabIndex = 0;
                this.tabSpectrometerPage.Controls.Add(this.spectrometerControl);

                this.spectrometerControl.wrapper = Wrapper;
                this.spectrometerControl.OmniDriverIsInstalled = true;
                // Each spectrometer update reaches spectrometerControl_SpectrometerDataAvailable,
                // which stores the peak for display, recording and data-run rows.
                this.spectrometerControl.SpectrometerDataAvailable += new SpectrometerControl.UpdateReadings(spectrometerControl_SpectrometerDataAvailable);
            }

            Cursor.Current = Cursors.Default;

            // Operator access starts with the service tabs removed. tabPage7 is re-added so it
            // sits last.
            if (accessLevel != AccessLevel.service)
            {
                //If not in service mode get rid of the service mode only TabPages
                tabControl.TabPages.Remove(tabPage2);
                tabControl.TabPages.Remove(tabPage4);
                tabControl.TabPages.Remove(tabPage8);
                tabControl.TabPages.Remove(tabPage7);
                this.tabControl.TabPages.Add(this.tabPage7);
                //Hide buttons
                graphButton.Visible = false;
                commandPromptButton.Visible = false;
                excelExportButton.Visible = false;
                dataTableButton.Visible = false;
                scriptButton.Visible = false;
                emailAuthorButton.Visible = false;
            }
            // The curves control reads laser data through the same logger as this form.
            Dispersion_Control.logger = dataLogger; 
            // Must come after the fonts exist. This call creates them and then fills any stored
            // preset values into the button texts.
            InitialisePredefinedButtons();

            // Looks under the current key first, then the two older keys, and copies a value found
            // there to the current key. The cast below requires a DWORD value.
            object baudRateObj = Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "ChameleonOPOBaudRate", null);
            if (baudRateObj == null)
            {
                //try old registry locations
                baudRateObj = Microsoft.Win32.Registry.GetValue(DataLogger.oldRegKey2, "ChameleonOPOBaudRate", null);
                if (baudRateObj == null)
                {
                    baudRateObj = Microsoft.Win32.Registry.GetValue(DataLogger.oldRegKey1, "ChameleonOPOBaudRate", null);
                }
                if (baudRateObj != null)
                {
                    //migrate to new location in registry
                    Microsoft.Win32.Registry.SetValue(DataLogger.regKey, "ChameleonOPOBaudRate", baudRateObj);
                }
            }
            if (baudRateObj != null)
            {
                dataLogger.OPO.BaudRate = (int)baudRateObj;
            }

            // Same lookup and migration as the baud rate. The cast here requires a string value.
            object portObj = Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "ChameleonOPOPort", null);            
            if (portObj == null)
            {
                //try old registry locations
                portObj = Microsoft.Win32.Registry.GetValue(DataLogger.oldRegKey2, "ChameleonOPOPort", null);
                if (portObj == null)
                {
                    portObj = Microsoft.Win32.Registry.GetValue(DataLogger.oldRegKey1, "ChameleonOPOPort", null);
                }
                if (portObj != null)
                {
                    //migrate to new location in registry
                    Microsoft.Win32.Registry.SetValue(DataLogger.regKey, "ChameleonOPOPort", portObj);
                }
            }
            if (portObj != null)
            {
                dataLogger.OPOPort = (string)portObj;
            }
            // Opens on the System Control tab whatever the access level.
            tabControl.SelectedTab = tabSpectrometerPage;
            // Non-English cultures are switched to en-US, so numbers format and parse with '.'.
            // The previous culture is restored in FormClosing.
            if (!System.Threading.Thread.CurrentThread.CurrentCulture.EnglishName.Contains("English"))
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            }
        }

        /// <summary>
        /// Constructing the wrapper fails if the driver is missing. That failure is swallowed and
        /// Wrapper stays null.
        /// </summary>
        private void InstantiateOmniDriver()
        {
            //If file not installed this crashes so need to check if installed.
            //Can't do it at top of file or vs gui crashes
            try
            {
                Wrapper = new OmniDriver.NETWrapper();
            }
            catch (Exception) { }
        }
       
        //Hide OmniDriver on the ClearForm to prevent crash when the property Menu is displayed in the VS gui
        protected override void ClearForm()
        {
            // Only the designer skips the base clear. At run time it runs unchanged, including the
            // call OnNewData makes after a different laser is detected.
            if (!DesignMode) base.ClearForm();
        }

        /// <summary>
        /// Detaches from the spectrometer and logger, stops the logger, stops any sweep, quits
        /// Excel and restores the thread's original culture.
        /// </summary>
        protected virtual void ChameleonGuiForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (spectrometerControl != null)
            {
                // Removing with a new delegate over the same method and target works, because
                // delegate equality compares target and method. Clearing littleworkerRunning
                // signals the control's own loop to stop.
                spectrometerControl.SpectrometerDataAvailable -= new SpectrometerControl.UpdateReadings(spectrometerControl_SpectrometerDataAvailable);
                spectrometerControl.littleworkerRunning = false;
            }
            dataLogger.connectionEvent -= new DataLogger.ConnectionDelegate(OnConnection);
            dataLogger.Stop(true);
            // The connection mode is reset to auto on close, except when running from a path
            // containing "Debug".
            if(!System.Windows.Forms.Application.ExecutablePath.Contains("Debug"))
            {
                Microsoft.Win32.Registry.SetValue(DataLogger.regKey, "ConnectionMode", DataLogger.ConnectionModes.auto);
            }
            // Detached before the sweep is stopped, so littleworker_Completed does not run against
            // this closing form.
            littleworker.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(littleworker_Completed);
            if(sweeping)
            {
                sweeping = false;
                // sweeping is cleared first so the wait in StopSweeping ends at once.
                StopSweeping();
            }

            if (excelApp != null)
            {
                try
                {
                    // Quit is wrapped because COM calls into Excel may fail during shutdown, and
                    // closing must still finish.
                    excelApp.Quit();
                }
                catch { }
            }

            // Undoes the en-US switch made in Load.
            System.Threading.Thread.CurrentThread.CurrentCulture = oldCulture;
        }

        /// <summary>
        /// Undoes every subscription made in ProductionTool_button_Click and resumes normal data
        /// collection.
        /// </summary>
        void dataRun_Disposed(object sender, EventArgs e)
        {
            if (spectrometerControl != null)
            {
                // Delegate equality compares target and method, so this new delegate removes the
                // one added in ProductionTool_button_Click.
                spectrometerControl.SpectrometerDataAvailable -= new SpectrometerControl.UpdateReadings(dataRun.UpdateSpectrometer);
            }
            dataRun.RequestPowerMeterDialog -= new DataRunForm.PowerMeterEventDelegate(dataRun_RequestPowerMeterDialog);
            dataRun.RequestSpectrometerSettingsDialog -= new DataRunForm.SpectrometerSettingsChange(dataRun_RequestSpectrometerSettingsDialog);
            dataLogger.newDataEvent -= new DataLogger.NewDataDelegate(dataRun.OnNewData);
            // A chained assignment: collectingData becomes true, and both buttons are enabled from
            // that same value.
            ProductionTool_button.Enabled = settingsButton.Enabled = dataLogger.collectingData = true;
        }


        /// <summary>
        /// Loads the saved preset values from the registry into the eight button captions and
        /// builds the bold and regular fonts used to mark the active preset.
        /// </summary>
        protected void InitialisePredefinedButtons()
        {
            if (!DesignMode)
            {
                // Both fonts derive from the first button's designer font, so all eight buttons
                // share one size.
                bold = new Font(this.Predefined_button1.Font, FontStyle.Bold);
                regular = new Font(this.Predefined_button1.Font, FontStyle.Regular);
                // The null test alone decides this: Convert.ToDecimal(null) is 0, so the second
                // clause adds nothing when the value is missing. A button keeps its designer text
                // until a preset is stored.
                if ((Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button1", null) != null) || (Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button1", null)) != 0))
                {
                    // Convert.ToDecimal accepts the stored DWORD or string value. A stored 800
                    // shows as "800". The other seven buttons follow the same pattern under their
                    // own names.
                    this.Predefined_button1.Text = Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button1", null)).ToString();
                }
                if ((Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button2", null) != null) || (Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button2", null)) != 0))
                {
                    this.Predefined_button2.Text = Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button2", null)).ToString();
                }
                if ((Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button3", null) != null) || (Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button3", null)) != 0))
                {
                    this.Predefined_button3.Text = Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button3", null)).ToString();
                }
                if ((Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button4", null) != null) || (Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button4", null)) != 0))
                {
                    this.Predefined_button4.Text = Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button4", null)).ToString();
                }
                if ((Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button5", null) != null) || (Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button5", null)) != 0))
                {
                    this.Predefined_button5.Text = Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button5", null)).ToString();
                }
                if ((Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button6", null) != null) || (Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button6", null)) != 0))
                {
                    this.Predefined_button6.Text = Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button6", null)).ToString();
                }
                if ((Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button7", null) != null) || (Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button7", null)) != 0))
                {
                    this.Predefined_button7.Text = Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button7", null)).ToString();
                }
                if ((Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button8", null) != null) || (Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button8", null)) != 0))
                {
                    this.Predefined_button8.Text = Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "Predefined_button8", null)).ToString();
                }
            }
        }

    #endregion
        
        #region dataLogger events
        //-------------------------------------------------------
        // This event is called shortly after a connection is made
        // or terminated.
        //-------------------------------------------------------
        void OnConnection(bool connected, string portName, int baudRate)
        {
            // Connection events can arrive on a logger thread. Invoke marshals them to the UI
            // thread, and the event is dropped once the form is disposed.
            if (InvokeRequired)
            {
                // A connection event that arrives after the form is disposed is dropped rather
                // than invoked on a dead handle.
                if (IsDisposed == false)
                {
                    // Invoke is synchronous, so the logger thread waits until the UI-thread call
                    // below has finished.
                    DataLogger.ConnectionDelegate cb = new DataLogger.ConnectionDelegate(OnConnection);
                    Invoke(cb,
                    new object[] { 
                       connected, portName, baudRate
                    });
                }
            }
            else
            {                
                // Default tuning range used when no laser is connected. It is replaced by ?TMIN
                // and ?TMAX when connected.
                tMin = 490f; tMax = 1200f;
                if (Connected)
                {
                    // The Connected property decides the limits query and the three buttons. The
                    // connected argument is only tested in the block further down.
                    dataLogger.iSerial.GetParam("?TMIN", out tMin);
                    dataLogger.iSerial.GetParam("?TMAX", out tMax);
                    this.Record_button.Enabled = this.DataRunButton.Enabled = this.Sweep_button.Enabled = true;
                }
                else
                {
                    this.Record_button.Enabled = this.DataRunButton.Enabled = this.Sweep_button.Enabled = false;
                }

                // Without the driver, the spectrometer control has no wrapper and is not given
                // limits.
                if (DriverInstalled)
                {
                    this.spectrometerControl.TMin = tMin;
                    this.spectrometerControl.TMax = tMax; //Call it in the change in parameter within the Spectrometer control
                }

                // Every wavelength input is limited to the laser's range, so later Value
                // assignments stay inside it.
                wavelengthUpDown.Minimum = (decimal)tMin;
                wavelengthUpDown.Maximum = (decimal)tMax;
                // These setters go through the type name, so the range is shared by every preset
                // dialog, including one created later.
                PresetValuesDialog.WavelengthMax = (decimal)tMax;
                PresetValuesDialog.WavelengthMin = (decimal)tMin;
                // Casting to int truncates the decimals, so a limit of 1080.9 becomes 1080 for the
                // curves control.
                Dispersion_Control.TMax = (int)tMax;
                Dispersion_Control.TMin = (int)tMin;
                this.SweepMinimum_numericUpDown.Minimum = (decimal)tMin;
                this.SweepMaximum_numericUpDown.Maximum = (decimal)tMax;
                // The sweep minimum may not exceed the current maximum and vice versa. The step
                // may be at most the span, so 680 to 1080 allows steps up to 400.
                this.SweepMinimum_numericUpDown.Maximum = this.SweepMaximum_numericUpDown.Value;
                this.SweepMaximum_numericUpDown.Minimum = this.SweepMinimum_numericUpDown.Value;
                this.SweepSteps_numericUpDown.Maximum = SweepMaximum_numericUpDown.Value - SweepMinimum_numericUpDown.Value;

                // Runs on a reported connection, and also whenever the logger is in rs232Port1
                // mode, even if that event reports a disconnect.
                if (connected || dataLogger.connectionMode == DataLogger.ConnectionModes.rs232Port1)
                {
                    // The production tool stays disabled on this serial connection mode.
                    if (dataLogger.connectionMode == DataLogger.ConnectionModes.rs232Port1)
                    {
                        this.ProductionTool_button.Enabled = false;
                        
                    }
                    else
                    {
                        this.ProductionTool_button.Enabled = true;
                    }
                    // Limits are read again here, because this block can run in rs232Port1 mode,
                    // where the earlier query was skipped.
                    dataLogger.iSerial.GetParam("?TMIN", out tMin);
                    dataLogger.iSerial.GetParam("?TMAX", out tMax);
                    if (DriverInstalled)
                    {
                        this.spectrometerControl.TMin = tMin;
                        this.spectrometerControl.TMax = tMax;
                    }
                    // A fresh preset dialog per connection, so it is built with the static range
                    // set above.
                    PresetDialog = new PresetValuesDialog();
                }
                // The version must be read before CV data is processed, because
                // ConfigureChameleonModel's input depends on it.
                GetChameleonSWVersion();
                if (dataRun != null)
                {
                    dataRun.ChameleonSWVersion = ChameleonSWVersion;
                }
            }
        }

        //-------------------------------------------------------
        // This event is called whenever new data arrives some time
        // after OnSample() has been called.
        //-------------------------------------------------------
        public void OnNewData(LogDataList paramsList)
        {

            // Logger batches can arrive on another thread. This handler re-enters itself on the UI
            // thread, and a form that is already disposed drops the batch.
            if (InvokeRequired)
            {
                if (IsDisposed == false)
                {
                    DataLogger.NewDataDelegate cb = new DataLogger.NewDataDelegate(OnNewData);
                    Invoke(cb,
                    new object[] { 
                        paramsList
                    });
                }
            }
            else
            {
                // A null batch updates nothing, including lastDataDisplayed.
                if(paramsList!=null)
                {

                    if (dataLogger.OPO != null)
                    {
                        // The OPO tab is shown or hidden on every batch from the OPO connection
                        // flag. It is hidden when no OPO object exists.
                        OPOPageShow(dataLogger.OPO.connected);
                    }
                    else
                    {
                        OPOPageShow(false);
                    }
                    
                    // While set, wavelengthUpDown_ValueChanged does not send VW. This stops a
                    // value read from the laser from being echoed back as a new set command.
                    onNewDataRunning = true;
                    LinkedListNode<LogData> nextParam = paramsList.First;
                    // Both flags last for one batch. ledState1 records an MDLK of "1", and
                    // ledState2 records a TS other than "0".
                    bool ledState1 = false;
                    bool ledState2 = true;
                    
                    while (nextParam != null)
                    {
                        if (nextParam.Value.param == "ACCESS")
                        {
                            // Only the text "1" counts as service access. Any other value is
                            // operator access.
                            bool access = (nextParam.Value.text == "1" ? true : false);

                            // Service tabs are shown if the laser reports access or the GUI has
                            // just requested service mode. This keeps the tabs while the laser's
                            // reply is still pending.
                            if (access || GUIGeneratedServiceMode)
                            {
                                // Fixed insert positions keep the service tabs in their usual
                                // order, and Contains prevents duplicates on every data batch.
                                if (!this.tabControl.TabPages.Contains(this.tabPage2)) this.tabControl.TabPages.Insert(2, this.tabPage2);
                                if (!this.tabControl.TabPages.Contains(this.tabPage4)) this.tabControl.TabPages.Insert(4, this.tabPage4);
                                if (!this.tabControl.TabPages.Contains(this.tabPage8)) this.tabControl.TabPages.Insert(6, this.tabPage8);
                                int index = this.tabControl.TabPages.IndexOf(this.tabPage7);
                                // tabPage7 is always moved back to the last position after the
                                // inserts.
                                if (index != (this.tabControl.TabPages.Count - 1))
                                {
                                    this.tabControl.TabPages.Remove(this.tabPage7);
                                    this.tabControl.TabPages.Add(this.tabPage7);
                                }
                                graphButton.Visible = true;
                                commandPromptButton.Visible = true;
                                excelExportButton.Visible = true;
                                dataTableButton.Visible = true;
                                scriptButton.Visible = true;
                                Dispersion_Control.CurvesControlInServiceMode = true;
                                emailAuthorButton.Visible = false;
                                
                                ProductionTool_button.Visible = true;
                                // The production tool stays disabled on the serial mode and while
                                // a sweep or data run is active, even in service mode.
                                if (dataLogger.connectionMode == DataLogger.ConnectionModes.rs232Port1 || sweeping || dataRecording)
                                {
                                    ProductionTool_button.Enabled = false;
                                }
                                else
                                {
                                    ProductionTool_button.Enabled = true;
                                }
                                accessLevel = AccessLevel.service;
                            }
                            else
                            {
                                tabControl.TabPages.Remove(tabPage2);
                                tabControl.TabPages.Remove(tabPage4);
                                tabControl.TabPages.Remove(tabPage8);
                                //Hide buttons
                                graphButton.Visible = false;
                                commandPromptButton.Visible = false;
                                excelExportButton.Visible = false;
                                dataTableButton.Visible = false;
                                scriptButton.Visible = false;
                                accessLevel = AccessLevel.operato;
                                
                            }
                            // Once the laser reports ACCESS with a timestamp later than the GUI
                            // request, its own value takes over from the next batch.
                            if (nextParam.Value.timeStamp > timeOfGUIServiceMode)
                            {
                                GUIGeneratedServiceMode = false;
                            }
                        }                        
                        if (nextParam.Value.param == "HSN")
                        {
                            // The serial number is normalised first, so the comparison with the
                            // stored one is not thrown off by formatting.
                            nextParam.Value.text = dataLogger.sqlCe.TrimSerialNumber(nextParam.Value.text);
                            // A non-zero serial number that differs from the stored one means a
                            // different laser is attached. The form is cleared after this batch
                            // and the logger reconnects.
                            if (nextParam.Value.text != null && nextParam.Value.text != "0" && nextParam.Value.text != dataLogger.serialNumber)
                            {
                                dataLogger.reconnect = true;
                            }
                        }
                        else if (nextParam.Value.param == "VW")
                        {
                            // Accept the laser's wavelength only when it is valid and within the
                            // control's range. Assigning outside Minimum and Maximum would throw.
                            // It is also skipped while the user holds the mouse on the control.
                            if (nextParam.Value.dataValid && nextParam.Value.data >= (double)wavelengthUpDown.Minimum && nextParam.Value.data <= (double)wavelengthUpDown.Maximum && !wavelengthUpDownMouseDown)
                            {
                                wavelengthUpDown.Value = (decimal)nextParam.Value.data;
                                // The control is enabled once a valid, in-range reading has been
                                // written to it.
                                wavelengthUpDown.Enabled = true;
                            }
                        }
                        else if (nextParam.Value.param == "P")
                        {
                            if (nextParam.Value.dataValid)
                            {
                                // Two decimals, so a reading of 7.5 shows as "7.50".
                                verdiPowerText.Text = "Verdi Power = " + nextParam.Value.data.ToString("f2") + "W";
                            }
                        }
                        else if (nextParam.Value.param == "UF")
                        {
                            if (nextParam.Value.dataValid)
                            {
                                // f0 rounds to a whole number, so 1499.6 shows as "1500" on both
                                // the label and the large readout.
                                lblChameleonPower.Text = "Power: " + nextParam.Value.data.ToString("f0") + "mW";
                                Power_readout_label.Text = nextParam.Value.data.ToString("f0");
                            }
                        }
                        else if (PreCompFitted && nextParam.Value.param == "GDDCURVEN")
                        {
                            // The curve-name and GDD labels start hidden in the designer and
                            // appear only once a fitted model reports them.
                            lblCurveName.Text = nextParam.Value.text;
                            lblCurveName.Visible = true;
                        }
                        else if (PreCompFitted && nextParam.Value.param == "GDD")
                        {
                            lblGDDText.Text = "GDD: " + nextParam.Value.text;
                            lblGDDText.Visible = true;
                        }
                        else if (nextParam.Value.param == "ST")
                        {
                            // The text is shown as reported, without parsing.
                            this.lblStatusText.Text = "Status: " + nextParam.Value.text;
                        }
                        else if (nextParam.Value.param == "K")
                        {
                            // Only "0" means standby. Any other text, including null, shows Laser
                            // On.
                            if (nextParam.Value.text == "0")
                            {
                                this.KeyLock_label.Text = "Standby";
                                this.KeyLock_label.BackColor = Color.Tomato;
                            }
                            else
                            {
                                this.KeyLock_label.Text = "Laser On";
                                this.KeyLock_label.BackColor = Color.LawnGreen;
                            }
                        }
                        else if (nextParam.Value.param == "MDLK")
                        {
                            // Status shows Ready only when both MDLK is "1" and TS is "0".
                            // ledState2 starts true, so an MDLK seen before any TS in the batch
                            // still shows WAIT.
                            if (nextParam.Value.text != "1") //Modelocked
                            {
                                Status_label.Text = "WAIT";
                                Status_label.BackColor = Color.Tomato;
                                ledState1 = false;
                            }
                            else
                            {
                                if (ledState2 == false)
                                {
                                    Status_label.Text = "Ready";
                                    Status_label.BackColor = Color.LawnGreen;
                                }
                                else
                                {
                                    Status_label.Text = "WAIT";
                                    Status_label.BackColor = Color.Tomato;
                                }
                                ledState1 = true;
                            }
                        }
                        else if (nextParam.Value.param == "TS")
                        {
                            // Mirror of the MDLK branch. TS "0" gives Ready only if MDLK was
                            // already seen as "1" in this batch.
                            if (nextParam.Value.text != "0")            //Tuned
                            {
                                Status_label.Text = "WAIT";
                                Status_label.BackColor = Color.Tomato;
                                ledState2 = true;
                            }
                            else
                            {
                                if (ledState1 == true)
                                {
                                    Status_label.Text = "Ready";
                                    Status_label.BackColor = Color.LawnGreen;
                                }
                                else
                                {
                                    Status_label.Text = "WAIT";
                                    Status_label.BackColor = Color.Tomato;
                                }
                                ledState2 = false;
                            }
                        }
                        else if (nextParam.Value.param == "F")
                        {
                            // Cleared on every F reading, so codes from an earlier fault never
                            // remain in the list.
                            FaultCode_comboBox.Items.Clear();
                            FaultCode_comboBox.Text = "";
                            
                            // "SYSTEM OK", "0" or a null text all mean no fault.
                            if (nextParam.Value.text == "SYSTEM OK" || nextParam.Value.text == "0" || nextParam.Value.text == null)
                            {
                                Fault_label.Text = "No Fault";
                                Fault_label.BackColor = Color.LawnGreen;
                                FaultCode_comboBox.Enabled = false;
                            }
                            else
                            {
                                Fault_label.Text = "Fault";
                                Fault_label.BackColor = Color.Tomato;
                                //Parse here so can output all fault codes
                                string[] codes = nextParam.Value.text.Split('&');
                                // Codes arrive joined by '&'. For example, "3&17" lists "3" and
                                // "17" and shows "3" first.
                                FaultCode_comboBox.Text = codes[0];
                                foreach (string s in codes)
                                {
                                    FaultCode_comboBox.Items.Add(s);
                                }
                                FaultCode_comboBox.Enabled = true;
                            }
                        }
                        else if (nextParam.Value.param == "S")
                        {
                            if (nextParam.Value.text == "1")
                            {
                                // Only the text "1" counts as open. Anything else shows closed and
                                // removes the warning image.
                                Shutter_label.Text = "Shutter Open";
                                Warning_label.Visible = true;
                                LittleLaserWarning_pictureBox.Visible = true;
                                Shutter_label.BackColor = Color.Yellow;
                                // The warning image is assigned only once while the shutter stays
                                // open, not on every batch.
                                if (ChameleonShutter_groupBox.BackgroundImage == null)
                                {
                                    ChameleonShutter_groupBox.BackgroundImage = global::ChameleonGui.Properties.Resources.LaserWarning;
                                }
                                this.Shutter_button.Text = "Close";
                            }
                            else
                            {
                                Shutter_label.Text = "Shutter Closed";
                                Warning_label.Visible = false;
                                LittleLaserWarning_pictureBox.Visible = false;
                                Shutter_label.BackColor = Color.DarkGray;
                                ChameleonShutter_groupBox.BackgroundImage = null;
                                this.Shutter_button.Text = "Open";
                            }
                        }
                        else if (nextParam.Value.param == "LFP")
                        {
                            if (nextParam.Value.text == "1")
                            {
                                // LFP "1" means the panel is locked, so the button offers to
                                // unlock it, and the other way round.
                                this.FrontPanel_button.Text = "Unlock Front Panel";
                            }
                            else
                            {
                                this.FrontPanel_button.Text = "Lock Front Panel";
                            }
                        }
                        else if (nextParam.Value.param == "PHLDP")
                        {
                            if (nextParam.Value.text == "1")
                            {
                                // The LED shows the laser's reported PHLDP and corrects the image
                                // Dither_button_Click set before the laser answered.
                                Dither_pictureBox.Image = global::ChameleonGui.Properties.Resources.LEDOn;
                            }
                            else
                            {
                                Dither_pictureBox.Image = global::ChameleonGui.Properties.Resources.LEDOff;
                            }
                        }
                        else if (nextParam.Value.param == "CV")
                        {
                            
                            int model;
                            // From software version 8.496 the CV value is the model number itself.
                            // Older firmware derives it: COMP 0 gives model 0. Otherwise
                            // SLITFITTED 1 gives model 1 and 0 gives model 2. Before 8.18
                            // SLITFITTED is not queried and counts as 1.
                            if (ChameleonSWVersion >= 8.496)
                            {
                                model = (int)nextParam.Value.data;
                            }
                            else
                            {
                                int Slit = 1;
                                int Comp;
                                // GetParam queries the laser synchronously while this UI-thread
                                // handler is still running.
                                GetParam("?COMP", out Comp);
                                if (ChameleonSWVersion >= 8.18)
                                {
                                    GetParam("?SLITFITTED", out Slit);
                                }
                                if (Comp == 0)
                                {
                                    model = 0;
                                }
                                else
                                {
                                    if (Slit == 1)
                                    {
                                        model = 1;
                                    }
                                    else
                                    {
                                        model = 2;
                                    }
                                }

                            }
                            // Sets the model flags, the window title and whether the Curves tab is
                            // shown.
                            ConfigureChameleonModel(model);
                        }
                        nextParam = nextParam.Next;
                    }
                    // Records the timestamp of the batch just shown in the base form's field.
                    lastDataDisplayed = paramsList.timeStamp;
                    // Clear only after the whole batch is processed, so the loop never works on a
                    // cleared form.
                    if (dataLogger.reconnect == true)
                    {
                        ClearForm();
                    }
                    onNewDataRunning = false;
                }
            }
        }

        //------------------------------------------
        // Gets called when the access level changes.
        //------------------------------------------
        void OnAccessLevelChange(AccessLevel newAccessLevel)
        {
            // Entering service mode from the GUI sends the access command and unlocks the front
            // panel. The request time is stored so OnNewData keeps service mode until the laser
            // confirms.
            if (newAccessLevel == AccessLevel.service)
            {
                // The access command comes first, so the laser can switch mode before the front
                // panel unlock.
                SendCommand("ACCESS=SERVICE_ACCESS_CODE");
                SendCommand("LFP=0");               //Set the front panel to unlocked in the laser
                // The same fixed insert positions as OnNewData, so a request from the GUI and a
                // confirmation from the laser give the same tab order.
                if (!this.tabControl.TabPages.Contains(this.tabPage2))
                {
                    this.tabControl.TabPages.Insert(2, this.tabPage2);
                }
                if (!this.tabControl.TabPages.Contains(this.tabPage4))
                {
                    this.tabControl.TabPages.Insert(4, this.tabPage4);
                }
                if (!this.tabControl.TabPages.Contains(this.tabPage8))
                {
                    this.tabControl.TabPages.Insert(6, this.tabPage8);
                }
                GUIGeneratedServiceMode = true;
                timeOfGUIServiceMode = DateTime.UtcNow;
                int index = this.tabControl.TabPages.IndexOf(this.tabPage7);
                if (index != (this.tabControl.TabPages.Count - 1))
                {
                    this.tabControl.TabPages.Remove(this.tabPage7);
                    this.tabControl.TabPages.Add(this.tabPage7);
                }
                graphButton.Visible = true;
                commandPromptButton.Visible = true;
                excelExportButton.Visible = true;
                dataTableButton.Visible = true;
                scriptButton.Visible = true;
                Dispersion_Control.CurvesControlInServiceMode = true;
                emailAuthorButton.Visible = false;
                ProductionTool_button.Visible = true;
                // The production tool stays disabled on the rs232Port1 connection mode, even in
                // service mode.
                if (dataLogger.connectionMode == DataLogger.ConnectionModes.rs232Port1)
                {
                    ProductionTool_button.Enabled = false;
                }
                else
                {
                    ProductionTool_button.Enabled = true;
                }
            }
            else
            {
                // Leaving service mode tells the laser and hides the service-only tabs and tool
                // buttons.
                SendCommand("ACCESS=0");
                // GUIGeneratedServiceMode is not cleared here. The next ACCESS reading, once it is
                // newer than the last request, takes over.
                tabControl.TabPages.Remove(tabPage2);
                tabControl.TabPages.Remove(tabPage4);
                tabControl.TabPages.Remove(tabPage8);
                //Hide buttons
                graphButton.Visible = false;
                commandPromptButton.Visible = false;
                excelExportButton.Visible = false;
                dataTableButton.Visible = false;
                scriptButton.Visible = false;
            }
        }

        #endregion

#region Aux button actions

        /// <summary>
        /// Opens a new production-tool window and routes logger data and spectrometer updates to
        /// it. It also disables the settings and tool buttons until the window is disposed.
        /// </summary>
        protected override void ProductionTool_button_Click(object sender, EventArgs e)
        {
            // Normal collection pauses while the production tool drives the laser.
            // dataRun_Disposed turns it back on.
            dataLogger.collectingData = false;
            // A new window on every click. The previous dataRun reference is simply replaced.
            dataRun = new DataRunForm(dataLogger);
            dataRun.ChameleonSWVersion = ChameleonSWVersion;
            // The tool receives the same data batches as this form. dataRun_Disposed removes this
            // subscription.
            dataLogger.newDataEvent += new DataLogger.NewDataDelegate(dataRun.OnNewData);
            dataRun.RequestPowerMeterDialog += new DataRunForm.PowerMeterEventDelegate(dataRun_RequestPowerMeterDialog);
            dataRun.RequestSpectrometerSettingsDialog += new DataRunForm.SpectrometerSettingsChange(dataRun_RequestSpectrometerSettingsDialog);
            if (spectrometerControl != null)
            {
                spectrometerControl.SpectrometerDataAvailable += new SpectrometerControl.UpdateReadings(dataRun.UpdateSpectrometer);
            }
            dataRun.Disposed += new EventHandler(dataRun_Disposed);
            // Disabling the tool button stops a second window from opening while one is still in
            // use.
            ProductionTool_button.Enabled = settingsButton.Enabled = false;
            // Shown non-modal, so this form keeps updating while the tool is open.
            dataRun.Show();
            // The three tune groups are locked while the tool is open and unlocked in
            // dataRun_FormClosed.
            dataRun.FormClosed += new FormClosedEventHandler(dataRun_FormClosed);
            Recording_groupBox.Enabled = false;
            DataRun_groupBox.Enabled = false;																	   
            WavelengthSweep_groupBox.Enabled = false;
        }

        void dataRun_FormClosed(object sender, FormClosedEventArgs e)
        {
            Recording_groupBox.Enabled = true;
            DataRun_groupBox.Enabled = true;																	 
            WavelengthSweep_groupBox.Enabled = true;
            // Removes its own subscription, so the handler runs once per window.
            dataRun.FormClosed -= new FormClosedEventHandler(dataRun_FormClosed);
        }

        /// <summary>
        /// Only the peak string is kept here. The other arguments are not used by this handler.
        /// </summary>
        void spectrometerControl_SpectrometerDataAvailable(double[] xPoints, double[] yPoints, string name, string peak, int peakIndex, int peakCount)
        {
            measuredPeakWavelength = peak;
            // The logger gets the same peak text, so its records can include the spectrometer
            // reading.
            dataLogger.SpectrometerReading = peak;
            // An empty or null peak leaves the last numeric value unchanged.
            if (peak != null & peak != "")
            {
                // Parsed in the current culture. Load's switch to en-US makes a peak such as
                // "800.5" parse with '.' as the decimal point.
                measurePeakWavelengthValue = (float)Convert.ToDecimal(measuredPeakWavelength);
            }
        }

        //The wavelength sent back from the laser can curtail any selected setting, which doesn't suit operating off it 'alone'. Only end up adding SendCommand for this field
        protected void wavelengthUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Both guards are needed: one for values written by OnNewData, and one for mid-drag
            // changes, which MouseUp sends once instead.
            if (!onNewDataRunning && !wavelengthUpDownMouseDown)
            {
                dataLogger.SetParam("VW", "VW", wavelengthUpDown.Value);
            }
        }

        /// <summary>
        /// While the mouse is held, laser updates do not overwrite the control and no VW is sent.
        /// The value is sent once on MouseUp. No preset is shown as active after a manual change.
        /// </summary>
        protected void wavelengthUpDown_MouseDown(object sender, MouseEventArgs e)
        {
            wavelengthUpDownMouseDown = true;
            this.Predefined_button1.Font = regular;
            this.Predefined_button2.Font = regular;
            this.Predefined_button3.Font = regular;
            this.Predefined_button4.Font = regular;
            this.Predefined_button5.Font = regular;
            this.Predefined_button6.Font = regular;
            this.Predefined_button7.Font = regular;
            this.Predefined_button8.Font = regular;
        }

        protected void wavelengthUpDown_MouseUp(object sender, MouseEventArgs e)
        {
            wavelengthUpDownMouseDown = false;
            // Sends on every release, even when the value did not change during the press.
            dataLogger.SetParam("VW", "VW", wavelengthUpDown.Value);
        }

        protected override void emailAuthorButton_Click(object sender, EventArgs e)
        {
            // Opens the user's default mail handler through a mailto link.
            Process.Start("mailto:author@lumora.example");
        }

        /// <summary>
        /// Left-click applies a stored preset, and right-click edits and stores one. The sender's
        /// Name keys the registry value in both cases.
        /// </summary>
        protected void Predefined_button_Mouse_Up(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Uses the button's Name as the registry value name, so each of the eight buttons
                // keeps its own preset. Left-click applies a stored preset and marks that button
                // bold.
                if ((Microsoft.Win32.Registry.GetValue(DataLogger.regKey, ((Button)sender).Name, null) != null) || (Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, ((Button)sender).Name, null)) != 0))
                {
                    // Setting Value raises ValueChanged, which sends VW to the laser.
                    this.wavelengthUpDown.Value = Convert.ToDecimal(Microsoft.Win32.Registry.GetValue(DataLogger.regKey, ((Button)sender).Name, null));
                    this.Predefined_button1.Font = regular;
                    this.Predefined_button2.Font = regular;
                    this.Predefined_button3.Font = regular;
                    this.Predefined_button4.Font = regular;
                    this.Predefined_button5.Font = regular;
                    this.Predefined_button6.Font = regular;
                    this.Predefined_button7.Font = regular;
                    this.Predefined_button8.Font = regular;
                    ((Button)sender).Font = bold;
                }
            }
            // Right-click edits the preset, starting from the current wavelength. PresetDialog is
            // created in OnConnection, or here if none exists yet.
            if (e.Button == MouseButtons.Right)
            {
                // The dialog object is reused, so a preset entered but cancelled is overwritten by
                // the current wavelength before the next showing.
                if (PresetDialog == null) PresetDialog = new PresetValuesDialog();
                PresetDialog.StartPosition = FormStartPosition.CenterParent;
                PresetDialog.Preset = this.wavelengthUpDown.Value;
                DialogResult dr = DialogResult.None;
                if (!DesignMode)
                {
                    dr = PresetDialog.ShowDialog();
                }
                if (dr == DialogResult.OK)
                {
                    // Only an OK result stores the preset and makes this button the bold, active
                    // one.
                    Microsoft.Win32.Registry.SetValue(DataLogger.regKey, ((Button)sender).Name, PresetDialog.Preset);
                    this.Predefined_button1.Font = regular;
                    this.Predefined_button2.Font = regular;
                    this.Predefined_button3.Font = regular;
                    this.Predefined_button4.Font = regular;
                    this.Predefined_button5.Font = regular;
                    this.Predefined_button6.Font = regular;
                    this.Predefined_button7.Font = regular;
                    this.Predefined_button8.Font = regular;
                    ((Button)sender).Text = PresetDialog.Preset.ToString();
                    ((Button)sender).Font = bold;
                }
            }
        }

        /// <summary>
        /// Opening asks for confirmation and is refused in remote sessions. Closing sends S=0
        /// immediately. The labels change only when the laser reports S back.
        /// </summary>
        protected void Shutter_button_Click(object sender, EventArgs e)
        {
            // The button text follows the last S reading, so "Open" means the laser last reported
            // the shutter closed.
            if (Shutter_button.Text == "Open")
            {
                DraveLia.MessageBoxCheck msgBox = new DraveLia.MessageBoxCheck();
                DialogResult result1 = msgBox.Show(DataLogger.regKey.Substring(18), "NoConfirmShutter", DialogResult.OK, "Don't ask me this again",
                    "Are you sure you want to open the shutter?",
                    "Open Shutter",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (result1 == DialogResult.OK) 
                {
                    // Opening is refused in a remote desktop session, even after confirmation.
                    // Closing is always allowed.
                    if (System.Windows.Forms.SystemInformation.TerminalServerSession)
                    {
                        MessageBox.Show("Operation of the shutter is not permitted via remote sessions.", "Remote shutter operation blocked", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // The shutter label, the warning image and this button's text are updated
                    // later, from the laser's S reading in OnNewData.
                    SendCommand("S=1");
                }
            }
            else
            {
                SendCommand("S=0");
            }
        }

        protected void FrontPanel_button_Click(object sender, EventArgs e)
        {
            // The button text reflects the last LFP value from the laser, so this sends the
            // opposite state.
            if (FrontPanel_button.Text.StartsWith("Lock"))
            {
                SendCommand("LFP=1");
            }
            else
            {
                SendCommand("LFP=0");
            }
        }

        protected void Initialize_button_Click(object sender, EventArgs e)
        {
            // Sends REQ=1 and does not wait for or show any reply.
            SendCommand("REQ=1");
        }

        protected void Dither_button_Click(object sender, EventArgs e)
        {
            int PHLDP;
            // Toggles from the laser's current PHLDP value rather than from the image shown.
            GetParam("?PHLDP", out PHLDP);
            if (PHLDP == 0)
            {
                // The LED is set before the laser confirms. The next PHLDP reading in OnNewData
                // overwrites it either way.
                Dither_pictureBox.Image = global::ChameleonGui.Properties.Resources.LEDOn;
                SendCommand("PHLDP=1");
            }
            else {
                Dither_pictureBox.Image = global::ChameleonGui.Properties.Resources.LEDOff;
                SendCommand("PHLDP=0");
            }
        }


        /// <summary>
        /// Entering the terminal tab puts the cursor in the terminal box, ready for typing.
        /// </summary>
        protected void tabPage5_Enter(object sender, EventArgs e)
        {
            this.terminalTextBox.Select();
        }

        protected void Close_button_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, which stops any sweep and restores the culture.
            Close();
        }

        /// <summary>
        /// Wired to the Leave event of both the minimum and maximum fields. Example: min 700 and
        /// max 900 give the minimum field a Maximum of 900, the maximum field a Minimum of 700, and
        /// a step of at most 200.
        /// </summary>
        void SweepMinimum_numericUpDown_Leave(object sender, EventArgs e)
        {
            this.SweepMinimum_numericUpDown.Maximum = SweepMaximum_numericUpDown.Value;
            this.SweepMaximum_numericUpDown.Minimum = SweepMinimum_numericUpDown.Value;
            // Re-applied whenever either limit loses focus, keeping min ≤ max and step ≤ span.
            this.SweepSteps_numericUpDown.Maximum = SweepMaximum_numericUpDown.Value - SweepMinimum_numericUpDown.Value;
        }

        /// <summary>
        /// Reads the logger's version string into the static ChameleonSWVersion, which CV decoding
        /// in OnNewData depends on.
        /// </summary>
        public void GetChameleonSWVersion()
        {
            string SWVersionString = dataLogger.softwareVersionString;
            // Split always returns at least one element, so index 0 exists even when the string
            // has no comma.
            string[] SWVersionParts = SWVersionString.Split(',');

            try
            {
                // Only the part before the first comma is parsed. For example, "8.5,xyz" gives
                // 8.5. On parse failure the previous version is kept.
                ChameleonSWVersion = (float)Convert.ToDouble(SWVersionParts[0]);
            }
            catch { }
        }

        /// <summary>
        /// 0 is Ultra with no curves tab, 1 is Vision, 2 is Vision-S without a slit. Any other
        /// value falls back to the Ultra settings.
        /// </summary>
        private void ConfigureChameleonModel(int model)
        {
            switch (model)
            {
                case 0:
                    this.PreCompFitted = false;
                    this.SlitFitted = true;
                    this.Text = "Chameleon Ultra";
                    // The connection text mirrors the window title, so both show the same model
                    // name.
                    connectionText1.Text = this.Text;
                    tabCurvePageShow(false);

                    break;
                case 1:
                    this.PreCompFitted = true;
                    this.SlitFitted = true;
                    this.Text = "Chameleon Vision";
                    connectionText1.Text = this.Text;
                    tabCurvePageShow(true);
                    break;

                case 2:
                    this.PreCompFitted = true;
                    this.SlitFitted = false;
                    this.Text = "Chameleon Vision-S";
                    connectionText1.Text = this.Text;
                    tabCurvePageShow(true);
                    break;
                default:
                    this.PreCompFitted = false;
                    this.SlitFitted = true;
                    this.Text = "Chameleon Ultra";
                    connectionText1.Text = this.Text;
                    tabCurvePageShow(false);
                    break;

            }
        }

        /// <summary>
        /// Adds or removes the Curves tab. The Contains checks make repeated calls with the same
        /// argument harmless.
        /// </summary>
        private void tabCurvePageShow(bool fitted)
        {
            if (fitted)
            {
                // Inserted at index 4, among the fixed positions OnNewData uses for the service
                // tabs.
                if (!this.tabControl.TabPages.Contains(this.tabCurvePage)) this.tabControl.TabPages.Insert(4, this.tabCurvePage);
            }
            else
            {
                if (this.tabControl.TabPages.Contains(this.tabCurvePage)) this.tabControl.TabPages.Remove(this.tabCurvePage);
            }
        }

        private void OPOPageShow(bool fitted)
        {
            
                // Called for every data batch. The Contains check keeps the page from being
                // inserted twice.
                if (fitted)
                {
                    // The OPO tab is inserted two from the end.
                    if (!this.tabControl.Contains(OPO_tabPage)) this.tabControl.TabPages.Insert(this.tabControl.TabCount - 2, OPO_tabPage);
                }
                else
                {
                    this.tabControl.TabPages.Remove(OPO_tabPage);
                }
            
        }

        /// <summary>
        /// Returns true when an Uninstall subkey name equals productCode exactly. The comparison is
        /// ordinal and case-sensitive, and a missing Uninstall key gives false.
        /// </summary>
        private bool InstalledInRegistry(string productCode)
        {
            bool FoundInRegistry = false;

            // Opened read-only. The loop keeps going after a match, and the result is the same.
            Microsoft.Win32.RegistryKey lm = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall", false);
            if (lm != null)
            {
                string[] subkeys = lm.GetSubKeyNames();
                foreach (string subkey in subkeys)
                {
                    if (subkey == productCode)
                    {
                        FoundInRegistry = true;
                    }
                }
            }
            return FoundInRegistry;
        }

        //Reference settings dialog as other forms are written that use embedded form. Useful for code reuse
        private void dataRun_RequestPowerMeterDialog()
        {
            BaseGui.SettingsForm SettingsForm = new BaseGui.SettingsForm(this);
            // Pages are collected first and removed afterwards, because removing from a collection
            // while enumerating it invalidates the enumerator.
            System.Collections.ArrayList RemovableTabPages = new System.Collections.ArrayList();
            // The shared settings form is reused, with every tab except the power-meter one
            // removed.
            foreach (Control c in SettingsForm.tabControl.TabPages)
            {
                if (c.Name != "powerMeterTabPage") //Need to remove since embedding form
                {
                    RemovableTabPages.Add(c);
                }
            }
            foreach (Control c in RemovableTabPages)
            {
                SettingsForm.tabControl.Controls.Remove(c);                
            }
            SettingsForm.Icon = this.Icon;
            // The dialog is owned by the MDI parent when there is one, otherwise by this form, so
            // it stays above its owner.
            if (MdiParent != null)
            {
                SettingsForm.ShowDialog(MdiParent);
            }
            else
            {
                SettingsForm.ShowDialog(this);
            }
        }

        void dataRun_RequestSpectrometerSettingsDialog()
        {
            // Reuses the spectrometer control's own button handler, so the tool gets exactly the
            // settings dialog that button opens.
            spectrometerControl.Change_Spec_button_Click(this,new EventArgs());
        }

        #endregion

        #region Tune/OpticalRecord Methods, Callbacks and Delegates
        /// <summary>
        /// Shows the last saved data-run and recording paths. The casts require string registry
        /// values, and a missing value leaves the box as it is.
        /// </summary>
        protected void PopulateFileTuneTabNames()
        {
            //Initially try and DataRun path
            string path = (string)Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "ChameleonDataRunPath", null);
            if (path != null)
            {
                this.DataRunFile_textBox.Text = path;
                // Moving the caret to the end scrolls the box to show the file name rather than
                // the start of the folder path.
                this.DataRunFile_textBox.SelectionStart = this.DataRunFile_textBox.Text.Length;
                this.DataRunFile_textBox.ScrollToCaret();
            }
            path = (string)Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "ChameleonRecordingPath", null);
            if (path != null)
            {
                this.RecordingFile_textBox.Text = path;
                this.RecordingFile_textBox.SelectionStart = this.RecordingFile_textBox.Text.Length;
                this.RecordingFile_textBox.ScrollToCaret();
            }
        }

        /// <summary>
        /// Toggles a continuous sweep. Starting sets the dwell interval, locks the sweep fields and
        /// starts the clock and worker. Stopping stops the clock, clears sweeping and unlocks the
        /// fields.
        /// </summary>
        protected void SweepButton_Click(object sender, EventArgs e)
        {
            // Ignore a Sweep press while the worker is still busy from an earlier run, so two
            // workers never run at once.
            if ((dataLogger == null) || (Sweep_button.Text == "Sweep" && littleworker.IsBusy)) return;
            if (!sweeping)
            {
                try
                {
                    // Converts the H/M/S fields to milliseconds, so 0 h 1 m 30 s gives 90000. A
                    // zero total is rejected when assigned to Timer.Interval, and the catch turns
                    // that into the message below.
                    littleclock.Interval = (int)(ChangeInterval_Seconds_numericUpDown.Value * 1000 + ChangeInterval_Minutes_numericUpDown.Value * 60 * 1000 + ChangeInterval_Hours_numericUpDown.Value * 3600 * 1000);
                }
                catch
                {
                    MessageBox.Show("You need to enter a non-zero time interval in the Hours - Minutes - Seconds fields");
                    return;
                }
                // A data run cannot start while a sweep is running.
                DataRun_groupBox.Enabled = false;
                Sweep_button.BackColor = System.Drawing.Color.LightCoral;
                Sweep_button.Text = "Stop";
                sweeping = true;
                ChangeInterval_Hours_numericUpDown.Enabled = false;
                ChangeInterval_Minutes_numericUpDown.Enabled = false;
                ChangeInterval_Seconds_numericUpDown.Enabled = false;
                SweepMinimum_numericUpDown.Enabled = false;
                SweepMaximum_numericUpDown.Enabled = false;
                SweepSteps_numericUpDown.Enabled = false;
                ProductionTool_button.Enabled = false;

                // The Tick handler is attached per start and removed in StopSweeping or
                // StopSweepingClock, keeping exactly one subscription live.
                littleclock.Tick += new EventHandler(littleclock_Tick);
                timerExpired = false;
                littleclock.Start();
                // The timer must be running before the worker starts. Otherwise the first step's
                // wait in OneSweep would end immediately, because the clock is not Enabled.
                littleworker.RunWorkerAsync();
            }
            else
            {
                // StopSweeping repeats the Stop and the unsubscribe, and removing a handler that
                // is not attached does nothing. Once the clock stops, OneSweep's wait ends and the
                // worker sees sweeping cleared and returns.
                StopSweepingClock();
                StopSweeping();
                DataRun_groupBox.Enabled = true;
                Sweep_button.BackColor = global::System.Drawing.SystemColors.Control;
                Sweep_button.UseVisualStyleBackColor = true;
                Sweep_button.Text = "Sweep";
                sweeping = false;
                ChangeInterval_Hours_numericUpDown.Enabled = true;
                ChangeInterval_Minutes_numericUpDown.Enabled = true;
                ChangeInterval_Seconds_numericUpDown.Enabled = true;
                SweepMinimum_numericUpDown.Enabled = true;
                SweepMaximum_numericUpDown.Enabled = true;
                SweepSteps_numericUpDown.Enabled = true;
                ProductionTool_button.Enabled = true;
            }
        }

        /// <summary>
        /// Only sets the flag. The worker in OneSweep reads it and resets it.
        /// </summary>
        protected void littleclock_Tick(object sender, EventArgs e)
        {
            timerExpired = true;
        }

        protected void StopSweeping()
        {
            littleclock.Stop();
            // littleclock.Stop clears Enabled at once, so this loop normally exits immediately.
            // The sweeping term also releases it if another path has already cleared the flag.
            do { } while (littleclock.Enabled && sweeping);
            // Unhook the Tick handler so the next start does not add a second subscription. Each
            // start path adds one with +=.
            littleclock.Tick -= new EventHandler(littleclock_Tick);
        }

        protected void StopRecording()
        {
            recordclock.Stop();
            // Wait for the record clock to report stopped, then detach its Tick. This keeps a late
            // tick from writing to a workbook that is about to close.
            do { } while (recordclock.Enabled);
            recordclock.Tick -= new EventHandler(RecordClock_Tick);
            // Close the workbook only if a recording was actually started. Close saves it to the
            // file it was saved as.
            if (recording)
            {
                recording = false;
                workbook.Close(true, null, null);
            }
        }

        /// <summary>
        /// Identical to StopSweeping except that the wait depends on the clock alone.
        /// </summary>
        protected void StopSweepingClock()
        {
            littleclock.Stop();
            do { } while (littleclock.Enabled);
            littleclock.Tick -= new EventHandler(littleclock_Tick);
        }

        protected void SweepThread(object sender, DoWorkEventArgs e)
        {
            // Block the worker until the serial link reports connected. Every step below talks to
            // the laser directly.
            do { } while (!dataLogger.iSerial.connected);

            // true selects a pass from minimum to maximum.
            bool UpDown = true;
            // A data run makes exactly one upward pass and then stops. A plain sweep alternates up
            // and down passes until sweeping is cleared.
            if (dataRecording)
            {
                OneSweep(UpDown);
                if (dataRecording && !ditherTimerExpired)
                {
                    // At the end of a successful data run, park the laser at this wavelength. Then
                    // hold the worker for the 20 s final timer before completion runs.
                    dataLogger.iSerial.SendCommand("VW=800");
                    // FinalTimer creates a Forms timer, which only ticks when created on the UI
                    // thread, hence Invoke.
                    this.Invoke(StartFinalTimer);
                    // Sleep(1) yields between checks, so the worker does not hold a core busy for
                    // the 20 s wait.
                    do { Thread.Sleep(1); } while (!finalTimerExpired);
                }
                // Returning ends DoWork, which raises RunWorkerCompleted on the UI thread.
                return;
            }
            while (sweeping)
            {
                OneSweep(UpDown);
                // Reverse direction each pass, so a continuous sweep runs min→max, then max→min,
                // and so on.
                UpDown = !UpDown;
            }
        }

        /// <summary>
        /// Runs on the UI thread after SweepThread returns, whether the run finished, timed out or
        /// was stopped. It restores every control the sweep and data run disabled.
        /// </summary>
        protected void littleworker_Completed(Object sender, RunWorkerCompletedEventArgs e)
        {
            sweeping = false;
            // sweeping is cleared just before, so the wait inside StopSweeping exits at once.
            StopSweeping();            
            DataRun_groupBox.Enabled = true;
            Sweep_button.BackColor = global::System.Drawing.SystemColors.Control;
            Sweep_button.UseVisualStyleBackColor = true;
            Sweep_button.Text = "Sweep";
            // Both start buttons are re-enabled unconditionally, whichever one started the run.
            Sweep_button.Enabled = true;
            DataRunButton.Enabled = true;
            DataRunButton.Text = "Data Run";
            DataRunButton.BackColor = global::System.Drawing.SystemColors.Control;
            DataRunButton.UseVisualStyleBackColor = true;
            ProductionTool_button.Enabled = true;
            this.WavelengthSweep_groupBox.Enabled = true;
            this.Recording_groupBox.Enabled = true;
            this.DataRunFile_textBox.Enabled = true;
            ChangeInterval_Hours_numericUpDown.Enabled = true;
            ChangeInterval_Minutes_numericUpDown.Enabled = true;
            ChangeInterval_Seconds_numericUpDown.Enabled = true;
            SweepMinimum_numericUpDown.Enabled = true;
            SweepMaximum_numericUpDown.Enabled = true;
            SweepSteps_numericUpDown.Enabled = true;
            // Only a data run owns a workbook here. Append the closing block and save before the
            // workbook is closed.
            if (dataRecording)
            {
                FinalizeDataRunText();
                StopDataRunRecording();
                dataRecording = false;
            }
        }

        /// <summary>
        /// Visits each wavelength of one pass, waits the dwell time at each, and during a data run
        /// logs a row and waits for the cavity to settle.
        /// </summary>
        protected void OneSweep(bool UpDown)
        {
            // The bounds are read from the UI controls at pass start. They are disabled during a
            // run, so they do not change mid-pass.
            int start, finish;
            if (UpDown)
            {
                start = (int)SweepMinimum_numericUpDown.Value;
                finish = (int)SweepMaximum_numericUpDown.Value;
            }
            else
            {
                finish = (int)SweepMinimum_numericUpDown.Value;
                start = (int)SweepMaximum_numericUpDown.Value;
            }
            // Walks from start to finish in SweepSteps increments, in either direction. For
            // example, min 680, max 1080 and step 80 visit 680, 760, 840, 920, 1000 and 1080 going
            // up, and the same points in reverse going down. The loop also exits as soon as
            // sweeping is cleared from the UI thread.
            for (int i = start; (UpDown ? (i <= finish) : (i >= finish)) && sweeping; i = UpDown ? i + (int)SweepSteps_numericUpDown.Value : i - (int)SweepSteps_numericUpDown.Value)
            {
                // Sent directly on the serial interface from the worker thread, without going
                // through the UI thread.
                dataLogger.iSerial.SendCommand("VW=" + i.ToString());
                // Spin here until littleclock's Tick sets timerExpired. The Tick runs on the UI
                // thread while this loop runs on the worker, so the UI thread must stay free. If
                // the clock is stopped, the Enabled test ends the wait so the step does not hang.
                do { Thread.Sleep(1); } while (!timerExpired && littleclock.Enabled); //Keeps executing until littleclock stops
                // Reset the flag so the next wavelength waits for a fresh tick rather than reusing
                // this one.
                timerExpired = false;

                // Only data runs log rows. A plain sweep just steps and waits.
                if (dataLogger != null && dataRecording)
                {
                    float VW;
                    // Each query is a separate synchronous round trip from the worker. These
                    // values are read after the dwell time has passed.
                    dataLogger.iSerial.GetParam("?VW", out VW);
                    float P;
                    dataLogger.iSerial.GetParam("?P", out P);
                    float EXTP;
                    dataLogger.iSerial.GetParam("?EXTP", out EXTP);
                    float UF;
                    dataLogger.iSerial.GetParam("?UF", out UF);
                    float PZTXC;
                    dataLogger.iSerial.GetParam("?PZTXC", out PZTXC);
                    float PZTYC;
                    dataLogger.iSerial.GetParam("?PZTYC", out PZTYC);
                    float PZTXP;
                    dataLogger.iSerial.GetParam("?PZTXP", out PZTXP);
                    float PZTYP;
                    dataLogger.iSerial.GetParam("?PZTYP", out PZTYP);
                    int STPRPOS;
                    dataLogger.iSerial.GetParam("?STPRPOS", out STPRPOS);
                    int SLITPOS;
                    dataLogger.iSerial.GetParam("?SLITPOS", out SLITPOS);
                    // ST is kept as text and written last in the row.
                    string ST;
                    dataLogger.iSerial.GetParam("?ST", out ST);
                    float BT;
                    dataLogger.iSerial.GetParam("?BT", out BT);
                    float D1CD;
                    dataLogger.iSerial.GetParam("?D1CD", out D1CD);
                    float D2CD;
                    dataLogger.iSerial.GetParam("?D2CD", out D2CD);
                    
                    

                    // Appends one tab-separated row per wavelength to the whole export text. Each
                    // "00.00" value pads to two integer digits, so 5.3 becomes "05.30".
                    this.data = this.data + VW.ToString() + "\t" + measurePeakWavelengthValue.ToString("00.00") + "\t" + P.ToString("00.00") + "\t" + EXTP.ToString("00.00") + "\t" + UF.ToString("00.00") + "\t" +
                        PZTXC.ToString("00.00") + "\t" + PZTYC.ToString("00.00") + "\t" + PZTXP.ToString("00.00") + "\t" + PZTYP.ToString("00.00") +
                        "\t" + STPRPOS.ToString() + "\t" + SLITPOS.ToString() + "\t" + BT.ToString("00.00") + "\t" + D1CD.ToString("00.00") + "\t" +
                        D2CD.ToString("00.00") + "\t" + ST + "\r\n";

                    try //Throws exeptions when form closing or when laser fails connection in middle of datarun
                    {
                        // Excel and the clipboard are driven from the worker only through Invoke,
                        // so the paste and save run on the UI thread.
                        this.Invoke(UpdateExcelFile);
                    }
                    catch (Exception)
                    {
                    }

                    // After logging a point, wait until ?PHLDC reports "1" before moving on. The
                    // dither clock, set to 10 s, bounds this wait and aborts the run if it
                    // expires.
                    string modelockedState = "0";
                    ditherTimerExpired = false;
                    // The dither timer is a Forms timer, so it must be started on the UI thread
                    // through Invoke.
                    this.Invoke(StartDitherTimer, true);

                    // Polls as fast as the serial replies come. The loop ends on settle, on a stop
                    // from the UI or on the dither timeout.
                    while ((modelockedState != "1") && (sweeping == true) && (ditherTimerExpired == false))
                    {
                        dataLogger.iSerial.GetParam("?PHLDC", out modelockedState);
                    }
                    // Timing out ends this sweep early. SweepThread then returns and
                    // littleworker_Completed finalises the file.
                    if (ditherTimerExpired)
                    {
                        // The message box is shown from the worker thread, and the return that
                        // follows waits until it is dismissed.
                        MessageBox.Show("Cavity PZTs have failed to settle. ?PHLDC = 0. \r\nThe DataRun was stopped.");
                        // The dither clock is stopped before returning, so it does not tick into
                        // the next run.
                        this.Invoke(StartDitherTimer, false);
                        return;
                    }
                    // Stopped after each point that settles, so the next point's wait starts from
                    // a freshly started clock.
                    this.Invoke(StartDitherTimer, false);
                }
            }
        }
        #endregion

        #region Tune/OpticalRecordCallbacks and methods
        /// <summary>
        /// Toggles interval recording. Starting validates the interval, asks for the target file,
        /// creates and saves a workbook with the header row, and starts recordclock. Stopping
        /// closes the workbook and unlocks the fields.
        /// </summary>
        protected void Record_button_Click(object sender, EventArgs e)
        {

            if (recording == false)
            {
                //Checking time
                try
                {
                    // Same H/M/S to milliseconds conversion as the sweep. A zero total is rejected
                    // by Timer.Interval and reported.
                    recordclock.Interval = (int)(Seconds_numericUpDown.Value * 1000 + Minutes_numericUpDown.Value * 60 * 1000 + Hours_numericUpDown.Value * 3600 * 1000);
                }
                catch
                {
                    MessageBox.Show("You need to enter a non-zero time interval in the Hours - Minutes - Seconds fields");
                    return;
                }

                // The last saved recording path seeds the save dialog. A missing value falls back
                // to the default name in the current folder.
                string PathString = (string)Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "ChameleonRecordingPath", null);
                SaveFileDialog dlg = new SaveFileDialog();
                string FileName = "DefaultRecordFile.csv";
                string InitPath = System.Environment.CurrentDirectory;
                if (PathString != null)
                {
                    // Splits the last saved path into folder and file for the dialog. For example,
                    // "C:\data\run.xls" gives FileName "run.xls" and InitPath "C:\data". IndexOf
                    // finds the first occurrence of the file name in the path.
                    string[] PathSegments = PathString.Split('\\');
                    FileName = PathSegments[PathSegments.Length - 1];
                    InitPath = PathString.Remove(PathString.IndexOf(FileName) - 1);
                }
                if (!string.IsNullOrEmpty(InitPath))
                {
                    dlg.InitialDirectory = InitPath;
                }
                dlg.FileName = FileName;
                dlg.Filter = "Excel files (*.xls)|*.xls"; //filter
                dlg.FilterIndex = 1;
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes, so later relative paths are not affected.
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    if (dlg.FileName != "")
                    {
                        // The chosen path is remembered for the next start and shown in the text
                        // box. The box is only rewritten when the path changed.
                        Microsoft.Win32.Registry.SetValue(DataLogger.regKey, "ChameleonRecordingPath", dlg.FileName);
                        // The registry value is written whether or not the path changed.
                        if (dlg.FileName != PathString)
                        {
                            this.RecordingFile_textBox.Text = dlg.FileName;
                            this.RecordingFile_textBox.SelectionStart = this.RecordingFile_textBox.Text.Length;
                            this.RecordingFile_textBox.ScrollToCaret();
                        }
                    }
                }
                else //Cancel button clicked when dialog opened
                {
                    return;
                }

                //Generate the data structure + headings and intialise Excel
                GenerateExportText();
                // excelApp is null if Excel could not be created in the constructor.
                if (excelApp != null)
                {
                    // Excel stays hidden. DisplayAlerts off lets SaveAs overwrite an existing file
                    // without a prompt.
                    excelApp.Visible = false;
                    excelApp.DisplayAlerts = false;
                    workbook = excelApp.Workbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
                    worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets[1];
                    // The clipboard is used from the UI thread here, which is the thread Windows
                    // Forms clipboard calls expect.
                    Clipboard.Clear();//Empty the contents of the clipboard
                    Clipboard.SetText(data);// Paste the data stored
                    worksheet.Paste(worksheet.Cells[1, 1], false);
                    worksheet.Columns.AutoFit();
                }
                else
                {
                    MessageBox.Show("ERROR: EXCEL couldn't be started!");
                }
                if (this.RecordingFile_textBox.Text != null)
                {
                    try
                    {
                        //Save Excel Workbook
                        workbook.SaveAs(RecordingFile_textBox.Text, Excel.XlFileFormat.xlXMLSpreadsheet, null, null, false, false, Excel.XlSaveAsAccessMode.xlNoChange, Excel.XlSaveConflictResolution.xlLocalSessionChanges, null, null, null, null);
                    }
                    catch
                    {
                        MessageBox.Show(RecordingFile_textBox.Text + " is currently inaccessible");
                        return;
                    }

                    //Start Timer and enable Stop button.
                    int interval = (int)(Seconds_numericUpDown.Value * 1000 + Minutes_numericUpDown.Value * 60 * 1000 + Hours_numericUpDown.Value * 3600 * 1000);
                    // Checked again here, so recording never starts with a zero interval.
                    if (interval > 0)
                    {
                        recordclock.Interval = interval;
                        // One Tick subscription per start. StopRecording removes it.
                        recordclock.Tick += new EventHandler(RecordClock_Tick);
                        recordclock.Start();
                        Record_button.BackColor = System.Drawing.Color.LightCoral;
                        Record_button.Text = "Stop";
                        this.DataRun_groupBox.Enabled = false;
                        Hours_numericUpDown.Enabled = false;
                        Minutes_numericUpDown.Enabled = false;
                        Seconds_numericUpDown.Enabled = false;
                        this.RecordingFile_textBox.Enabled = false;
                        // recording is set last, once the timer is running, so StopRecording only
                        // closes a workbook that was opened.
                        recording = true;
                    }
                    else
                    {
                        MessageBox.Show("You need to enter a non-zero time interval in the Hours - Minutes - Seconds fields");
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Please select or create a file to save the data.");
                    return;
                }
            }
            else
            {
                // Stops the clock, closes and saves the workbook, and then unlocks the recording
                // fields.
                StopRecording();
                Record_button.BackColor = global::System.Drawing.SystemColors.Control;
                Record_button.UseVisualStyleBackColor = true;
                Record_button.Text = "Record";
                DataRun_groupBox.Enabled = true;
                Hours_numericUpDown.Enabled = true;
                Minutes_numericUpDown.Enabled = true;
                Seconds_numericUpDown.Enabled = true;
                this.RecordingFile_textBox.Enabled = true;
                recording = false;
            }
        }

        /// <summary>
        /// Toggles a data run: a single 680 to 1080 nm pass that logs a row at each wavelength into
        /// a new workbook. Stopping closes the workbook and unlocks the controls. Normal completion
        /// goes through littleworker_Completed.
        /// </summary>
        protected void DataRunButton_Click(object sender, EventArgs e)
        {
            if ((dataLogger == null) || (DataRunButton.Text == "DataRun" && littleworker.IsBusy)) return;
            if (!dataRecording)
            {
                // The same saved-path seeding as recording, under the data-run registry value.
                string PathString = (string)Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "ChameleonDataRunPath", null);
                SaveFileDialog dlg = new SaveFileDialog();
                string FileName = "DefaultRecordFile.csv";
                string InitPath = System.Environment.CurrentDirectory;
                if (PathString != null)
                {
                    string[] PathSegments = PathString.Split('\\');
                    FileName = PathSegments[PathSegments.Length - 1];
                    // Same folder and file split as the recording path.
                    InitPath = PathString.Remove(PathString.IndexOf(FileName) - 1);
                }
                if (!string.IsNullOrEmpty(InitPath))
                {
                    dlg.InitialDirectory = InitPath;
                }
                dlg.FileName = FileName;
                dlg.Filter = "Excel files (*.xls)|*.xls"; //filter
                dlg.FilterIndex = 1;
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    if (dlg.FileName != "")
                    {
                        // The chosen path is remembered for the next start and shown in the box if
                        // it changed.
                        Microsoft.Win32.Registry.SetValue(DataLogger.regKey, "ChameleonDataRunPath", dlg.FileName);
                        if (dlg.FileName != PathString)
                        {
                            this.DataRunFile_textBox.Text = dlg.FileName;
                            this.DataRunFile_textBox.SelectionStart = this.DataRunFile_textBox.Text.Length;
                            this.DataRunFile_textBox.ScrollToCaret();
                        }
                    }
                }
                else //Cancel button clicked when dialog opened
                {
                    return;
                }
                
                // A data run always covers 680–1080 nm. The step is forced to 10 nm unless the
                // user chose to reuse the sweep settings.
                SweepMinimum_numericUpDown.Value = 680;
                SweepMaximum_numericUpDown.Value = 1080;
                if (UseSettingsForDataRun_checkbox.Checked == false)
                {
                    SweepSteps_numericUpDown.Value = 10;
                }

                // Only the user's own interval needs checking. The default path uses the fixed 10
                // s dwell.
                if (UseSettingsForDataRun_checkbox.Checked && (ChangeInterval_Seconds_numericUpDown.Value * 1000 + ChangeInterval_Minutes_numericUpDown.Value * 60 * 1000 + ChangeInterval_Hours_numericUpDown.Value * 3600 * 1000) <= 0)
                {
                    MessageBox.Show("You need to enter a non-zero time interval in the Hours - Minutes - Seconds fields");
                    return;
                }

                // RecordDatarun creates and saves the workbook. If it fails, the run never starts
                // and no control is disabled.
                if (RecordDatarun())
                {
                    DataRunButton.BackColor = System.Drawing.Color.LightCoral;
                    DataRunButton.Text = "Stop";
                    // sweeping must be true, or OneSweep's loop condition fails at once.
                    sweeping = true;
                    Sweep_button.Enabled = false;
                    WavelengthSweep_groupBox.Enabled = false;
                    Recording_groupBox.Enabled = false;
                    // The wavelength control is locked so manual entries cannot interrupt the
                    // sequence the worker is sending.
                    wavelengthUpDown.Enabled = false;
                    DataRunFile_textBox.Enabled = false;
                    ProductionTool_button.Enabled = false;

                    if (UseSettingsForDataRun_checkbox.Checked == false)
                    {
                        // Default data-run dwell per wavelength is 10 s. This matches the 0:0:10
                        // written into the interval fields by RecordDatarun.
                        littleclock.Interval = 10000; //10s
                    }
                    else
                    {
                        littleclock.Interval = (int)(ChangeInterval_Seconds_numericUpDown.Value * 1000 + ChangeInterval_Minutes_numericUpDown.Value * 60 * 1000 + ChangeInterval_Hours_numericUpDown.Value * 3600 * 1000);
                    }
                    // A zero interval from the user's settings is refused before the worker
                    // starts.
                    if (littleclock.Interval > 0)
                    {
                        littleclock.Tick += new EventHandler(littleclock_Tick);
                        timerExpired = false;
                        littleclock.Start();
                    }
                    else
                    {
                        MessageBox.Show("You need to enter a non-zero time interval in the Hours - Minutes - Seconds fields");
                        return;
                    }
                    // dataRecording is set before the worker starts, so SweepThread takes the
                    // single-pass data-run branch.
                    dataRecording = true;
                    // The worker starts only after the clock and dataRecording are set, as
                    // SweepThread and OneSweep need.
                    littleworker.RunWorkerAsync();
                }
            }
            else
            {
                // Closes and saves the workbook before the sweep stops. dataRecording is then
                // false, so littleworker_Completed does not finalise it a second time.
                StopDataRunRecording();
                StopSweeping();
                DataRunButton.BackColor = global::System.Drawing.SystemColors.Control;
                DataRunButton.UseVisualStyleBackColor = true;
                DataRunButton.Text = "DataRun";
                sweeping = false;
                dataRecording = false;
                Sweep_button.Enabled = true;
                WavelengthSweep_groupBox.Enabled = true;
                Recording_groupBox.Enabled = true;
                wavelengthUpDown.Enabled = true;
                DataRunFile_textBox.Enabled = true;
                ProductionTool_button.Enabled = true;

            }
        }

        /// <summary>
        /// Returns true only when a new workbook has been created, headed and saved to the chosen
        /// path. Any false return leaves the run unstarted.
        /// </summary>
        protected bool RecordDatarun()
        {
            // Move the laser to the start wavelength first, so it is already travelling while the
            // user fills in the header dialog.
            dataLogger.iSerial.SendCommand("VW=" + SweepMinimum_numericUpDown.Value.ToString());
            if (UseSettingsForDataRun_checkbox.Checked == false)
            {
                // Reflect the fixed 10 s dwell in the interval fields, so the saved settings match
                // what the run uses.
                ChangeInterval_Hours_numericUpDown.Value = ChangeInterval_Minutes_numericUpDown.Value = 0;
                ChangeInterval_Seconds_numericUpDown.Value = 10;
            }
            // Opens the modal header dialog and resets data to the header text.
            GenerateDataRunText();
            if (excelApp != null)
            {
                excelApp.Visible = false;
                excelApp.DisplayAlerts = false;
                // Each run gets a new single-sheet workbook. The header text is pasted through the
                // clipboard at A1, so tabs and line breaks split it into cells and rows.
                workbook = excelApp.Workbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
                worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets[1];
                Clipboard.Clear();//Empty the contents of the clipboard
                Clipboard.SetText(data);// Paste the data stored
                worksheet.Paste(worksheet.Cells[1, 1], false);
                worksheet.Columns.AutoFit();
            }
            else
            {
                MessageBox.Show("ERROR: EXCEL couldn't be started!");
                return false;
            }
            // Saved immediately, so a path that cannot be written is reported before any laser
            // time is spent.
            if (this.DataRunFile_textBox.Text != null)
            {
                try
                {
                    //Save Excel Workbook
                    workbook.SaveAs(DataRunFile_textBox.Text, Excel.XlFileFormat.xlXMLSpreadsheet, null, null, false, false, Excel.XlSaveAsAccessMode.xlNoChange, Excel.XlSaveConflictResolution.xlLocalSessionChanges, null, null, null, null);
                }
                catch
                {
                    MessageBox.Show(DataRunFile_textBox.Text + " is currently inaccessible");
                    return false;
                } 
            }
            else
            {
                MessageBox.Show("Please select or create a file to save the data.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stops the dwell clock the same way StopSweeping does, then closes and saves the workbook
        /// once. dataRecording is cleared first, so a second call closes nothing.
        /// </summary>
        protected void StopDataRunRecording()
        {
            littleclock.Stop();
            do { } while (littleclock.Enabled);
            littleclock.Tick -= new EventHandler(littleclock_Tick);
            if (dataRecording)
            {
                dataRecording = false;
                workbook.Close(true, null, null);
            }
        }

        /// <summary>
        /// Repastes the whole accumulated text at A1 each time, rewriting the sheet completely
        /// rather than appending. The file is then saved, so a crash loses at most the current row.
        /// </summary>
        protected void WriteStuffToExcel()
        {
            // Replaces whatever the clipboard held with the full sheet text.
            Clipboard.Clear();
            Clipboard.SetText(data);
            try
            {
                // A paste failure is ignored, so the save below still stores whatever the sheet
                // holds.
                worksheet.Paste(worksheet.Cells[1, 1], false);
            }
            catch { }
            // Saves to the path the workbook was last saved as by SaveAs.
            workbook.Save();
        }

        /// <summary>
        /// Asks for the serial numbers and engineer name, then resets data to the data-run header:
        /// identity rows, three blank lines, a unit row and the column titles.
        /// </summary>
        protected void GenerateDataRunText()
        {
            // Modal dialog. The header lines below use whatever the user entered when it closed.
            DataRunUserForm form = new DataRunUserForm();
            form.ShowDialog();
            
            // Any text from an earlier run is discarded here.
            data = "";
            // DateTime.Now.Date keeps a midnight time part, so the cell shows the date followed by
            // a zero time in the current culture's format.
            data = data + "Laser Serial Number\t" + form.ChameleonSerialNumber + "\r\nChiller serial Number\t" +
                 form.ChillerSerialNumber + "\r\nMRU Serial Number\t" + form.MRUSerialNumber + "\r\nTest Engineer\t" + form.Operator + "\r\nDate\t" +
                 System.DateTime.Now.Date.ToString() + "\r\n\r\n\r\n";
            // The unit labels sit above the matching columns of the title row that follows.
            data = data + "\t\tWatts(W)\tmilliWatts(mW)\tmilliWatts(mW)\tPZT Cavity\t\tPZT Pump";
            data = data + "\r\n";
            // Fifteen titles in the same order as the row OneSweep appends, from the set
            // wavelength through to the status text.
            data = data + "Set Wavelength\tInternal Spectrometer\tPump Power\tPower External\tPower Internal\tCavX\tCavY\tPumpX\tPumpY\tTuning stepper posn\tSlit stepper posn\tBaseplate Temp\tFAP1 current\tFAP2 current\tStatus\r\n";
        }

        /// <summary>
        /// Builds one row per tick from the latest values in dataLogger.paramsList rather than
        /// querying the laser. Any parameter not present is written as an empty cell.
        /// </summary>
        protected void RecordClock_Tick(object sender, EventArgs e)
        {
            //Get the associated data from a healthy connection, all string and all being appended to a string
            string UF = string.Empty;
            string EXTP = string.Empty;
            string VW = string.Empty;
            string PZTXP = string.Empty;
            string PZTYP = string.Empty;
            string PZTXC = string.Empty;
            string PZTYC = string.Empty;
            string STPRPOS = string.Empty;
            string SLITPOS = string.Empty;
            string P = string.Empty;
            string BT = string.Empty;
            string C = string.Empty;
            
            // The numeric copies used for the delta columns stay 0 when a parameter is missing
            // from the list.
            double UFCheck = 0;
            double EXTPCheck = 0;
            int VWCheck = 0;

            // A parameter that appears more than once leaves its last value in the row.
            foreach (LogData l in dataLogger.paramsList)
            {
                if (l.param == "UF")
                {
                    UF = l.text;
                    UFCheck = l.data;
                }
                if (l.param == "EXTP")
                {
                    EXTP = l.text;
                    EXTPCheck = l.data;
                }
                if (l.param == "VW")
                {
                    VW = l.text;
                    // The cast truncates, so a set wavelength of 800.7 counts as 800 in the delta.
                    VWCheck = (int)l.data;
                }
                if (l.param == "PZTXP")
                {
                    PZTXP = l.text;
                }
                if (l.param == "PZTYP")
                {
                    PZTYP = l.text;
                }
                if (l.param == "PZTXC")
                {
                    PZTXC = l.text;
                }
                if (l.param == "PZTYC")
                {
                    PZTYC = l.text;
                }
                if (l.param == "STPRPOS")
                {
                    STPRPOS = l.text;
                }
                if (l.param == "SLITPOS")
                {
                    SLITPOS = l.text;
                }
                if (l.param == "P")
                {
                    P = l.text;
                }
                if (l.param == "BT")
                {
                    BT = l.text;
                }
                if (l.param == "C")
                {
                    C = l.text;
                }
                
            }
            // The delta columns are computed from the numeric values. For example, UF 1500 and
            // EXTP 1450 give "50.00". VW 800 against a measured 799.6 gives "00.40". A fixed 0
            // fills the Status column.
            data = data + System.DateTime.Now.ToString("dd/MM/yyyy") + " " + System.DateTime.Now.ToString("HH:mm:ss") + "\t" + UF + "\t" + EXTP + "\t" + (UFCheck - EXTPCheck).ToString("00.00") + "\t" +
                VW + "\t" + measuredPeakWavelength + "\t" + (VWCheck - measurePeakWavelengthValue).ToString("00.00") + "\t" + PZTXP + "\t" + PZTYP + "\t" + PZTXC + "\t" + PZTYC + "\t" + STPRPOS + "\t" + SLITPOS + "\t0\t" + P + "\t" + BT + "\t" + C + "\t\r\n";
            // Runs on the UI thread, because this is a Forms timer Tick.
            Clipboard.Clear();
            Clipboard.SetText(data);
            // As in WriteStuffToExcel, the full text is repasted at A1 and the workbook saved on
            // every tick.
            worksheet.Paste(worksheet.Cells[1, 1], false);
            workbook.Save();
        }

        protected void GenerateExportText()
        {
            data = "";
            // Column order here must match the row layout built in RecordClock_Tick.
            data = data + "Time\tInternal Power(mW)\tPower meter(mW)\tPower Delta(mW)\tSet Wavelength(nm)\tRead Wavelength(nm)\tWavelength Delta(nm)\tPump X(V)\tPump Y(V)\tCavity X(V)\tCavity Y(V)\tPrism Pos\tSlit Pos\tStatus\tVerdi(W)\tBaseplate Temp\tAverage FAP Current\r\n";
        }
        #endregion

        #region timer Methods, Callbacks and Delegates
        /// <summary>
        /// Delegate types used to Invoke the timer helpers and the Excel write from the worker
        /// thread.
        /// </summary>
        protected delegate void DitherTimerFn(bool onOff);
        protected delegate void ExcelFileUpdate();
        protected delegate void FinalTimerFn();
        /// <summary>
        /// Starts or stops the dither clock. The worker calls it only through Invoke, so the Forms
        /// timer runs on the UI thread.
        /// </summary>
        protected void DitherTimer(bool onOff)
        {
            if (onOff)
            {
                ditherclock.Start();
            }
            else
            {
                ditherclock.Stop();
            }
        }

        /// <summary>
        /// Only sets the flag the worker's ?PHLDC loop checks.
        /// </summary>
        protected void dither_tmr_Tick(object sender, EventArgs e)
        {
            ditherTimerExpired = true;
        }

        protected void FinalTimer()
        {
            finalTimerExpired = false;
            // A new timer is made for each run. Its Tick only sets the flag the worker waits on.
            System.Windows.Forms.Timer tmr = new System.Windows.Forms.Timer();
            // 20 000 ms, which is the 20 s hold before a data run completes.
            tmr.Interval = 20000;
            tmr.Tick += new EventHandler(tmr_Tick);
            tmr.Start();
        }
        /// <summary>
        /// Any timer created by FinalTimer can raise this. It only sets the flag SweepThread polls.
        /// </summary>
        protected void tmr_Tick(object sender, EventArgs e)
        {
            finalTimerExpired = true;
        }
        #endregion

        #region File Operation Methods and Callbacks
        /// <summary>
        /// Queries thirteen laser values as integers, appends them as label and value rows below
        /// the data-run table, and writes the sheet. It is called from littleworker_Completed on
        /// the UI thread.
        /// </summary>
        protected void FinalizeDataRunText()
        {
            int BaseplateTemperature;
            // Read as int, so any decimal part the laser reports is not kept in these rows.
            dataLogger.iSerial.GetParam("?BT", out BaseplateTemperature);
            int RecoveryWavelength;
            dataLogger.iSerial.GetParam("?REQW", out RecoveryWavelength);
            int HeadHours;
            dataLogger.iSerial.GetParam("?HH", out HeadHours);
            int LBOTemp;
            dataLogger.iSerial.GetParam("?LBOT", out LBOTemp);
            int VTemp;
            dataLogger.iSerial.GetParam("?VT", out VTemp);
            int ETemp;
            dataLogger.iSerial.GetParam("?ET", out ETemp);
            int Current;
            dataLogger.iSerial.GetParam("?C", out Current);
            int D1C;
            dataLogger.iSerial.GetParam("?D1C", out D1C);
            int D1T;
            dataLogger.iSerial.GetParam("?D1T", out D1T);
            int D1H;
            dataLogger.iSerial.GetParam("?D1H", out D1H);
            int D2C;
            dataLogger.iSerial.GetParam("?D2C", out D2C);
            int D2T;
            dataLogger.iSerial.GetParam("?D2T", out D2T);
            int D2H;
            dataLogger.iSerial.GetParam("?D2H", out D2H);

            // Two blank rows separate the footer block from the last data row.
            data += "\r\n\r\n";

            // Each line is "label", tab, value, so Excel puts labels in column A and values in
            // column B. The two recovery coordinates are written as fixed 0 values.
            data = data + "Baseplate temp\t" + BaseplateTemperature.ToString() + "\r\nRecovery Wavelength\t" +
                RecoveryWavelength.ToString() + "\r\nRecovery x\t0\r\nRecovery y\t0\r\nTMin\t" + tMin.ToString() + "\r\nTMax\t" + tMax.ToString() +
                "\r\nSoftware Version\t" + dataLogger.softwareVersion.ToString() + "\r\nVerdi Head Hrs\t" + HeadHours.ToString() +
                "\r\nLBO Temperature\t" + LBOTemp.ToString() + "\r\nVanadate Temperature\t" + VTemp.ToString() + "\r\nEtalon Temperature\t" + ETemp.ToString() +
                "\r\nVerdi FAP Current at 8.0W\t" + Current.ToString() + "\r\nDiode #1 current\t" + D1C.ToString() + "\r\nDiode #1 temperature\t" + D1T.ToString() + "\r\nDiode #1 hours\t" + D1H.ToString() +
                "\r\nDiode #2 current\t" + D2C.ToString() + "\r\nDiode #2 temperature\t" + D2T.ToString() + "\r\nDiode #2 hours\t" + D2H.ToString();

            // Pasting the full text again and saving puts the footer into the same workbook before
            // StopDataRunRecording closes it.
            WriteStuffToExcel();
        }
        #endregion

#region Power Meter Monitor
        /// <summary>
        /// Opens a monitor window only when the logger has a connected power meter. Otherwise the
        /// click does nothing.
        /// </summary>
        private void PowerMonitorbutton_Click(object sender, EventArgs e)
        {
            if ((dataLogger.powerMeter != null) && (dataLogger.powerMeter.connected))
            {
                PowerMeterMonitorForm PowerMeterForm = new PowerMeterMonitorForm(dataLogger.powerMeter);
                PowerMeterForm.Show();
            }
        }
#endregion
        /// <summary>
        /// Opens six graph windows, each offered only those parameters currently listed in
        /// detailsListView. Missing parameters are simply left off their graph.
        /// </summary>
        private void ProductionPlotButton_Click(object sender, EventArgs e)
        {
            BaseGui.TimeGraphForm form = new BaseGui.TimeGraphForm(this);
            // The graphs join the same MDI parent as this form. Each graph only gets parameters
            // currently listed in detailsListView.
            form.MdiParent = this.MdiParent; //Need as the MdiParent is the ChameleonGuiForm that is recast as the TimeGraphform.MdiParent
            form.Icon = this.Icon;
            // Matching uses the text of the first column of each row.
            foreach (ListViewItem lvi in detailsListView.Items)
            {
                switch (lvi.SubItems[0].Text)
                {
                    case "PZTXC":
                        form.AddParam("PZTXC", Color.Red);
                        break;
                    case "PZTYP":
                        form.AddParam("PZTYP", Color.Green);
                        break;
                    case "PZTXP":
                        form.AddParam("PZTXP", Color.Blue);
                        break;
                    case "PZTYC":
                        form.AddParam("PZTYC", Color.Black);
                        break;
                
                }
            }
            form.Show();

            BaseGui.TimeGraphForm form2 = new BaseGui.TimeGraphForm(this);
            form2.MdiParent = this.MdiParent; //Need as the MdiParent is the ChameleonGuiForm that is recast as the TimeGraphform.MdiParent
            form2.Icon = this.Icon;
            foreach (ListViewItem lvi in detailsListView.Items)
            {
                switch (lvi.SubItems[0].Text)
                {
                    case "SLITPOS":
                        form2.AddParam("SLITPOS", Color.Red);
                        break;
                    case "STPRPOS":
                        form2.AddParam("STPRPOS", Color.Green);
                        break;
                    case "COMPPOS":
                        form2.AddParam("COMPPOS", Color.Blue);
                        break;
                }
            }
            form2.Show();

            BaseGui.TimeGraphForm form3 = new BaseGui.TimeGraphForm(this);
            form3.MdiParent = this.MdiParent; //Need as the MdiParent is the ChameleonGuiForm that is recast as the TimeGraphform.MdiParent
            form3.Icon = this.Icon;
            foreach (ListViewItem lvi in detailsListView.Items)
            {
                switch (lvi.SubItems[0].Text)
                {
                    case "UF":
                        form3.SelectParam("UF", Color.Black);
                        break;
                    
                }
            }
            form3.Show();

            BaseGui.TimeGraphForm form4 = new BaseGui.TimeGraphForm(this);
            form4.MdiParent = this.MdiParent; //Need as the MdiParent is the ChameleonGuiForm that is recast as the TimeGraphform.MdiParent
            form4.Icon = this.Icon;
            foreach (ListViewItem lvi in detailsListView.Items)
            {
                switch (lvi.SubItems[0].Text)
                {
                    case "P":
                        form4.SelectParam("P", Color.Green);
                        break;

                }
            }
            form4.Show();

            BaseGui.TimeGraphForm form5 = new BaseGui.TimeGraphForm(this);
            form5.MdiParent = this.MdiParent; //Need as the MdiParent is the ChameleonGuiForm that is recast as the TimeGraphform.MdiParent
            form5.Icon = this.Icon;
            foreach (ListViewItem lvi in detailsListView.Items)
            {
                switch (lvi.SubItems[0].Text)
                {
                    case "BT":
                        form5.SelectParam("BT", Color.Blue);
                        break;

                }
            }
            form5.Show();

            BaseGui.TimeGraphForm form6 = new BaseGui.TimeGraphForm(this);
            form6.MdiParent = this.MdiParent; //Need as the MdiParent is the ChameleonGuiForm that is recast as the TimeGraphform.MdiParent
            form6.Icon = this.Icon;
            foreach (ListViewItem lvi in detailsListView.Items)
            {
                switch (lvi.SubItems[0].Text)
                {
                    case "C":
                        form6.SelectParam("C", Color.Brown);
                        break;

                }
            }
            form6.Show();
        }

        #region Private windows hooked methods
        /// <summary>
        /// Window messages go to the spectrometer control first, then normal processing continues.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // The spectrometer control sees each message before base processing. It receives the
            // message by reference.
            if (spectrometerControl != null)
            {
                spectrometerControl.ParseWindowsMessage(ref m);
            }
            base.WndProc(ref m);
        }
        #endregion
    }
}
