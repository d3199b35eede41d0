/*
 * Runs the window for one laser model on top of the shared base laser form, talking to the laser
 * through SendCommand and the base form's data logger. The constructor trims the base layout,
 * installs this laser's fault-code table and subscribes to the logger. OnConnection then reads
 * every setting once per connection, and OnNewData applies each later batch of logged parameters
 * to the status panel and the Settings control. The public modeUpdate flag is shared by both data
 * paths and the mode radio handlers, so values that come from the laser are not sent back to it as
 * Mode commands. The mode buttons and the diode checkbox send their commands directly, and the
 * base form's access-level changes are forwarded to the laser until FormClosing unsubscribes.
 */
namespace PtarmiganGui
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using BaseGui;
    using CommsLibrary;


    /// <summary>
    /// Form for this instrument, built on the shared VerdiGui form. It hides or disables the base
    /// panels it has no use for and adds a status panel, an operating-mode group, an emission
    /// checkbox and a Settings tab hosting ptarmiganControl1.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class PtarmiganGuiForm : VerdiGui.VerdiGuiForm
    {
        /// <summary>
        /// True while the form itself is writing instrument values into the controls. The mode
        /// radio handlers check it so that setting Checked from incoming data does not send a Mode
        /// command back to the laser.
        /// </summary>
        public bool modeUpdate;
        /// <summary>
        /// Dispose releases this container only when it is not null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Placed inside groupBox17, which the constructor hides, so the label is not visible on
        /// the running form.
        /// </summary>
        private Label verdiPowerText;
        private Label label1;
        /// <summary>
        /// Placed on the form itself at the top, above the tab control that starts at y = 130, so
        /// the diode currents, photodiode voltage, both temperatures and the state stay visible
        /// whichever tab is selected.
        /// </summary>
        private Panel panelLaserStatus;
        private Label LBO2_label;
        private Label LBO1_label;
        /// <summary>
        /// Read-only displays labelled "LD2 Temp" and "LD1 Temp". OnConnection fills them from
        /// ?ATDL2 and ?ATDL1, and OnNewData fills them from ATDL2 and ATDL1 entries, in both cases
        /// as hundredths shown with two decimals.
        /// </summary>
        private TextBox LBO2_textBox;
        private TextBox LBO1_textBox;
        /// <summary>
        /// Added to the tab control by InitializeComponent, so it is not one of the pages the
        /// constructor removes. It holds ptarmiganControl1.
        /// </summary>
        private TabPage tabSettingsPage;
        private SaveFileDialog EEPROM_FileDialog;
        private OpenFileDialog EEPROM_openFileDialog;
        /// <summary>
        /// The "Operating Mode" group on the first tab. It holds the three mode radio buttons, so
        /// checking one unchecks the other two.
        /// </summary>
        private GroupBox groupBox39;
        /// <summary>
        /// Mode 1, "Dynamic Light Loop". It is disabled in the designer, so only incoming MODE data
        /// can check it.
        /// </summary>
        private RadioButton radioButton1;
        /// <summary>
        /// Mode 3, "Fixed Current Loop".
        /// </summary>
        private RadioButton radioButton3;
        /// <summary>
        /// Mode 2, "Fixed Light Loop".
        /// </summary>
        private RadioButton radioButton2;
        private Label label8;
        private TextBox txtD1Current;
        private Label label7;
        private TextBox txtPhotoVolts;
        /// <summary>
        /// Starts with the designer text "Power On". It changes only when the current mode is 2 or
        /// 3 and the state number is one of the values listed for that mode. Any other value keeps
        /// the last text.
        /// </summary>
        private Label lblState;
        private Label label9;
        /// <summary>
        /// Hidden in the designer. It receives the raw DSTATE text, so the value is kept but not
        /// visible unless the label is shown.
        /// </summary>
        private Label lblDebug;
        private TextBox txtD2Current;
        private Label label10;
        /// <summary>
        /// Wired to MouseClick rather than CheckedChanged. When OnNewData sets Checked from an ON
        /// entry, nothing is sent back to the laser.
        /// </summary>
        private CheckBox cbxDiodeON;
        /// <summary>
        /// Receives settings from both OnConnection and OnNewData. Its inputs are unlocked or
        /// locked through ToggleControls by the access-level handler and by ACCESS replies.
        /// </summary>
        private PtarmiganControl ptarmiganControl1;

        /// <summary>
        /// Runs the parameterless constructor first, so all of the setup below is done before the
        /// form is attached to the MDI parent.
        /// </summary>
        public PtarmiganGuiForm(Form mdiParent) : this()
        {
            ((Form)this).MdiParent = mdiParent;
        }
        /// <summary>
        /// The steps that follow depend on the base form's controls already existing, so
        /// InitializeComponent must run first.
        /// </summary>
        public PtarmiganGuiForm()
        {
            // Besides creating this form's own controls, this moves, resizes and retitles many
            // base-form controls and wires Load, FormClosing and the control handlers. The
            // statements below run afterwards and can override what it set.
            InitializeComponent();

            // Starts from a blank display. The base group boxes hidden and disabled below have no
            // meaning for this laser, and groupBox9 is moved up into the space groupBox8 would
            // use.
            this.ClearForm();
            groupBox8.Visible = false;
            groupBox3.Visible = false;
            groupBox15.Visible = false;
            groupBox17.Visible = false;
            groupBox9.Top = 68;

            // These boxes are disabled rather than hidden, so they keep their place in the layout
            // but accept no input.
            groupBox11.Enabled = false;
            groupBox12.Enabled = false;
            groupBox4.Enabled = false;
            groupBox6.Enabled = false;
            groupBox2.Enabled = false;

            // The tabs are removed rather than hidden, so anything that looks them up in TabPages
            // will not find them.
            this.tabControl.TabPages.Remove(this.tabPage2);
            // The removed pages and their child controls still exist. Code such as OnConnection
            // can still write to versionLabel on tabPage7 without error, even though the page is
            // no longer shown.
            this.tabControl.TabPages.Remove(this.tabPage7);

            // Replaces the base form's fault table with this laser's codes, 1 to 16.
            // ParseFaultCodes turns FAULT replies into text using this table.
            this.faultCodes.Clear();
            // Each key is the number a FAULT reply reports, and each value is the text
            // ParseFaultCodes shows for it.
            this.faultCodes.Add(1, "Diode D1 Over Current");
            this.faultCodes.Add(2, "Diode D1 Over Temperature");
            this.faultCodes.Add(3, "Diode D2 Over Current");
            this.faultCodes.Add(4, "Diode D2 Over Temperature");
            this.faultCodes.Add(5, "TEC 1 Driver Over Current");
            this.faultCodes.Add(6, "TEC 1 Driver Under Voltage");
            this.faultCodes.Add(7, "TEC 1 Driver Over Temperature");
            this.faultCodes.Add(8, "TEC 2 Driver Over Current");
            this.faultCodes.Add(9, "TEC 2 Driver Under Voltage");
            this.faultCodes.Add(10, "TEC 2 Driver Over Temperature");
            this.faultCodes.Add(11, "Diode 1 Or 2 Thermistor Is Out Of Range");
            this.faultCodes.Add(12, "Not Configured");
            this.faultCodes.Add(13, "Laser Diode 1 -  current exceeds IDL1MAX");
            this.faultCodes.Add(14, "Emission LED Fault");
            this.faultCodes.Add(15, "Shifter failed to home");
            this.faultCodes.Add(16, "Unknown fault");

            // Connection and data events can arrive on the logger's thread. Both handlers marshal
            // themselves onto the UI thread.
            this.dataLogger.connectionEvent += new DataLogger.ConnectionDelegate(this.OnConnection);
            // OnNewData is public and matches NewDataDelegate, so it serves both as this event's
            // handler and as a direct call. Either way it moves itself onto the UI thread before
            // touching controls.
            this.dataLogger.newDataEvent += new DataLogger.NewDataDelegate(this.OnNewData);

            // The settings stay locked until the access level is raised to Secret, or until the
            // laser reports service mode.
            this.ptarmiganControl1.ToggleControls(false);

            // FormClosing removes this handler by passing a new delegate. Removal still works
            // because a delegate compares equal when its target and method are the same.
            this.accessLevelChangeEvent += new AccessLevelChangeDelegate(this.PtarmiganGuiForm_accessLevelChangeEvent);
        }

        /// <summary>
        /// Keeps the laser's access level in step with the GUI's. Secret sends the service access
        /// code and unlocks the settings. Any other level sends ACCESS=0 and locks them again.
        /// </summary>
        void PtarmiganGuiForm_accessLevelChangeEvent(AccessLevel newAccessLevel)
        {
            // Only Secret unlocks. Every other level, higher or lower, takes the else branch, so
            // each change of level sends exactly one ACCESS command.
            if (newAccessLevel == AccessLevel.Secret)
            {
                this.SendCommand("ACCESS=<SERVICE_ACCESS_CODE>");
                // The controls unlock here without waiting for a reply. On the Ptarmigan1064
                // product, a later ACCESS entry in OnNewData can still change the lock, depending
                // on the text the laser returns.
                this.ptarmiganControl1.ToggleControls(true);
            }
            else
            {
                this.SendCommand("ACCESS=0");
                this.ptarmiganControl1.ToggleControls(false);
            }
        }

        /// <summary>
        /// The logger can only be handed over here because the constructor has already created it.
        /// The title takes the assembly version with the minor part padded to two digits, so
        /// version 1.4 reads "v1.04".
        /// </summary>
        private void PtarmiganGuiForm_Load(object sender, EventArgs e)
        {
            this.ptarmiganControl1.logger = this.dataLogger;

            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            Version version = assembly.GetName().Version;
            // This replaces the designer title "Ptarmigan v1.4". D2 gives the minor number at
            // least two digits, so minor 4 becomes "04" and minor 12 stays "12". The build and
            // revision parts are not shown.
            this.Text = "Ptarmigan v" + version.Major.ToString() + "." + version.Minor.ToString("D2");
        }
        
        /// <summary>
        /// Skips the base clear in the designer, where there is no live logger or connection to
        /// reset.
        /// </summary>
        protected override void ClearForm()
        {
            if (!base.DesignMode)
            {
                base.ClearForm();
            }
        }

        /// <summary>
        /// Runs when a connection opens or closes, and also for file playback. On a live or file
        /// connection it reads every setting from the laser once so the Settings tab starts out
        /// populated.
        /// </summary>
        private void OnConnection(bool connected, string portName, int baudRate)
        {
            if (this.InvokeRequired)
            {
                // Invoke on a disposed form throws, and a connection event can arrive after the
                // window has closed.
                if (!this.IsDisposed)
                {
                    DataLogger.ConnectionDelegate method = new DataLogger.ConnectionDelegate(OnConnection);
                    // Control.Invoke is synchronous. The logger's thread waits here until the UI
                    // thread has finished the whole bulk read below, because that read runs inside
                    // this call.
                    this.Invoke(method, new object[] { connected, portName, baudRate });
                }
            }
            else
            {
                // File playback counts as connected, so recorded data fills the controls in the
                // same way.
                if ((connected == true) || (this.dataLogger.connectionMode == DataLogger.ConnectionModes.FILE))
                {
                    // intVal and mode must be definitely assigned before they are passed by ref to
                    // GetParam, while val is passed as out. new int() is simply 0.
                    int intVal = 0;
                    double val = 0;
                    int mode = new int();
                    try
                    {
                        // PROMPT=0 must be sent before any query, because prompt text mixed into
                        // the replies would break the parsing of each GetParam result.
                        this.SendCommand("PROMPT=0");  // turn off prompt before display of log data

                        // Set for the whole bulk read so that restoring the mode cannot echo a
                        // Mode command. It is cleared again in both the success path and the
                        // catch.
                        modeUpdate = true;

                        // The power meter is optional. When none is attached powerMeter is null
                        // and this step is skipped, and a meter of any other type is not sent the
                        // wavelength command.
                        if ((this.dataLogger.powerMeter != null) && (this.dataLogger.powerMeter.type == DraveLia.PowerMeter.types.Newport2936C))
                        {
                            this.dataLogger.powerMeter.SendCommand(":WAVELENGTH 1064");
                        }

                        Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                        Version ver = assembly.GetName().Version;
                        System.DateTime buildDate = new System.DateTime(2000, 1, 1);
                        buildDate = buildDate.AddDays(ver.Build);
                        buildDate = buildDate.AddSeconds(ver.Revision * 2);
                        // ToShortDateString uses the current culture, so the same build date is
                        // written differently on machines with different regional settings.
                        this.versionLabel.Text = "v" + ver.Major.ToString() + "." + ver.Minor.ToString("D2") + ", built on " + buildDate.ToShortDateString();

                        // The target uses integer division after the cast, so the fraction is
                        // dropped. A reply of 2550 becomes 25. The live DL1T/DL2T path keeps two
                        // decimals.
                        this.GetParam("?DL1T", out val);
                        this.ptarmiganControl1.LBO1Target = (int)val / 100;
                        this.GetParam("?DL2T", out val);
                        this.ptarmiganControl1.LBO2Target = (int)val / 100;

                        // The reply is in hundredths of a degree. A reply of 2550 shows as
                        // "25.50". intVal is reused by each ref read that follows.
                        this.GetParam("?ATDL1", ref intVal);
                        LBO1_textBox.Text = String.Format("{0:F}", (decimal)intVal / 100);
                        this.GetParam("?ATDL2", ref intVal);
                        LBO2_textBox.Text = String.Format("{0:F}", (decimal)intVal / 100);

                        // Unlike OnNewData, this bulk read casts each double to int, so any
                        // fraction is dropped: a reply of 12.7 sets 12, and -0.5 sets 0.
                        this.GetParam("?TDL1P", out val);
                        this.ptarmiganControl1.TEC1Proportional = (int)val;
                        this.GetParam("?TDL1I", out val);
                        this.ptarmiganControl1.TEC1Integral = (int)val;
                        this.GetParam("?TDL1D", out val);
                        this.ptarmiganControl1.TEC1Derivative = (int)val;
                        this.GetParam("?TDL2P", out val);
                        this.ptarmiganControl1.TEC2Proportional = (int)val;
                        this.GetParam("?TDL2I", out val);
                        this.ptarmiganControl1.TEC2Integral = (int)val;
                        this.GetParam("?TDL2D", out val);
                        this.ptarmiganControl1.TEC2Derivative = (int)val;
                        this.GetParam("?D1CP", out val);
                        this.ptarmiganControl1.LBO1Proportional = (int)val;
                        this.GetParam("?D2CP", out val);
                        this.ptarmiganControl1.LBO2Proportional = (int)val;
                        this.GetParam("?D1CI", out val);
                        this.ptarmiganControl1.LBO1Integral = (int)val;
                        this.GetParam("?D2CI", out val);
                        this.ptarmiganControl1.LBO2Integral = (int)val;
                        this.GetParam("?D1CD", out val);
                        this.ptarmiganControl1.LBO1Derivative = (int)val;
                        this.GetParam("?D2CD", out val);
                        this.ptarmiganControl1.LBO2Derivative = (int)val;
                        this.GetParam("?D1RP", out val);
                        this.ptarmiganControl1.LD1Proportional = (int)val;
                        this.GetParam("?D1RI", out val);
                        this.ptarmiganControl1.LD1Integral = (int)val;
                        this.GetParam("?D2RP", out val);
                        this.ptarmiganControl1.LD2Proportional = (int)val;
                        this.GetParam("?D2RI", out val);
                        this.ptarmiganControl1.LD2Integral = (int)val;
                        this.GetParam("?IDL1I", out val);
                        this.ptarmiganControl1.LD1CurrentSetpoint = (int)val;
                        this.GetParam("?IDL1MAX", out val);
                        this.ptarmiganControl1.LD1MaxCurrent = (int)val;
                        // The step sizes and TEC currents use the int overload of GetParam and
                        // share intVal. Each read overwrites the value the previous one left
                        // there.
                        this.GetParam("?D1STEP", ref intVal);
                        this.ptarmiganControl1.LD1Step = intVal;
                        this.GetParam("?IDL2I", out val);
                        this.ptarmiganControl1.LD2CurrentSetpoint = (int)val;
                        this.GetParam("?IDL2MAX", out val);
                        this.ptarmiganControl1.LD2MaxCurrent = (int)val;
                        this.GetParam("?D2STEP", ref intVal);
                        this.ptarmiganControl1.LD2Step = intVal;
                        // The TEC currents are read once here and then kept current by AITEC1 and
                        // AITEC2 entries in OnNewData.
                        this.GetParam("?AITEC1", ref intVal);
                        this.ptarmiganControl1.TEC1Current = intVal;
                        this.GetParam("?AITEC2", ref intVal);
                        this.ptarmiganControl1.TEC2Current = intVal;

                        this.GetParam("?LLCP", out val);
                        this.ptarmiganControl1.LLProportional = (int)val;
                        this.GetParam("?LLCI", out val);
                        this.ptarmiganControl1.LLIntegral = (int)val;
                        this.GetParam("?LLCD", out val);
                        this.ptarmiganControl1.LLDerivative = (int)val;

                        this.GetParam("?LLRP", out val);
                        this.ptarmiganControl1.LLProportionalRamp = (int)val;
                        this.GetParam("?LLRI", out val);
                        this.ptarmiganControl1.LLIntegralRamp = (int)val;
                        this.GetParam("?LLRSTEP", out val);
                        this.ptarmiganControl1.LLDriveRateRamping = (int)val;
                        this.GetParam("?LLCSTEP", out val);
                        this.ptarmiganControl1.LLDriveRateLocked = (int)val;

                        // For seed versions below 4 the setpoint is stored scaled and is divided
                        // by 21845 for display, so 43690 shows as 2. From version 4 on, it is
                        // shown as received. OnNewData applies the same rule.
                        this.GetParam("?LLSP", out val);
                        if (this.ptarmiganControl1.seedVersion < 4)
                        {
                            // Integer division drops the fraction. 50000 gives 2 here, while
                            // OnNewData's decimal division of the same reply gives about 2.289.
                            this.ptarmiganControl1.LLSetpoint = (int)val / 21845;
                        }
                        else
                        {
                            this.ptarmiganControl1.LLSetpoint = (int)val;
                        }
                        this.GetParam("?LLD1I", out val);
                        this.ptarmiganControl1.LLCurrent = (int)val;

                        // The meaning of a STATE bit depends on the mode. Modes 2 and 3 share bits
                        // 1 to 4 but label 8, 16 and 32 differently, and only mode 2 has 64. Any
                        // other mode or bit leaves lblState unchanged.
                        this.GetParam("?MODE", ref mode);
                        switch (mode)
                        {
                            case 2:
                                this.GetParam("?STATE", ref intVal);
                                // The same number can mean different things in each mode. For
                                // example 8 is "Pre Calibrate" in mode 2 but "Pre Current Loop" in
                                // mode 3, and 32 is "Light Loop" in mode 2 but "Fault" in mode 3.
                                switch (intVal)
                                {
                                    case 1:
                                        this.lblState.Text = "Power On";
                                        break;
                                    case 2:
                                        this.lblState.Text = "Warm Up";
                                        break;
                                    case 4:
                                        this.lblState.Text = "Current Ramp";
                                        break;
                                    case 8:
                                        this.lblState.Text = "Pre Calibrate";
                                        break;
                                    case 16:
                                        this.lblState.Text = "Pre Light Loop";
                                        break;
                                    case 32:
                                        this.lblState.Text = "Light Loop";
                                        break;
                                    case 64:
                                        this.lblState.Text = "Fault";
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case 3:
                                this.GetParam("?STATE", ref intVal);
                                switch (intVal)
                                {
                                    case 1:
                                        this.lblState.Text = "Power On";
                                        break;
                                    case 2:
                                        this.lblState.Text = "Warm Up";
                                        break;

                                    case 4:
                                        this.lblState.Text = "Current Ramp";
                                        break;
                                    case 8:
                                        this.lblState.Text = "Pre Current Loop";
                                        break;
                                    case 16:
                                        this.lblState.Text = "Current Loop";
                                        break;
                                    case 32:
                                        this.lblState.Text = "Fault";
                                        break;
                                    default:
                                        break;
                                }
                                break;
                        }

                        modeUpdate = false;

                    }
                    catch (Exception)
                    {
                        // Any failure during the bulk read ends it early. Settings read so far
                        // stay in the controls and the rest keep their previous values.
                        modeUpdate = false;
                    }
                }
            }
        }

        /// <summary>
        /// Applies one batch of logged parameters to the display. Each entry is handled separately,
        /// so a bad value for one parameter does not stop the entries after it.
        /// </summary>
        public void OnNewData(LogDataList paramsList)
        {
            // mode starts at 0 and is set only by a MODE entry earlier in this same batch. A STATE
            // entry that comes before MODE, or a batch with no MODE entry, leaves lblState
            // unchanged.
            int mode = 0;
            // state is assigned only inside the STATE case, where it is parsed from the entry's
            // text.
            int state;
            // Called from the logger's thread, the whole method runs again on the UI thread
            // through Invoke, and this call then returns. The flags, mode and every control update
            // happen only in that second run.
            if (this.InvokeRequired)
            {
                DataLogger.NewDataDelegate method = new DataLogger.NewDataDelegate(OnNewData);
                try
                {
                    this.Invoke(method, new object[] { paramsList });
                }
                catch (Exception invokeException)
                {
                    // Control.Invoke passes back any exception raised during the marshalled call.
                    // It is shown in a message box here instead of reaching the logger's thread.
                    MessageBox.Show(invokeException.Message);
                }
                return;
            }
            // A null batch returns before either flag is set, so there is nothing to reset.
            if (paramsList == null)
            {
                return;
            }
            // Both flags stay set for the whole batch. modeUpdate stops the radio buttons from
            // sending Mode while they are being updated.
            this.onNewDataRunning = true;
            this.modeUpdate = true;
            // Entries are handled in list order. Each one has its own try block, so an exception
            // skips only that entry.
            for (LinkedListNode<LogData> node = paramsList.First; node != null; node = node.Next)
            {
                try
                {
                    // The parameter name must match exactly, including case. Names not listed fall
                    // to the default and are ignored.
                    switch (node.Value.param)
                    {
                        case "STATE":
                            if (node.Value.text != null)
                            {
                                // int.Parse throws a FormatException for text that is not a whole
                                // number, such as "4.5". The catch at the end of the loop handles
                                // that case.
                                state = int.Parse(node.Value.text);
                                switch (mode)
                                {
                                    case 2:
                                        switch (state)
                                        {
                                            case 1:
                                                this.lblState.Text = "Power On";
                                                break;
                                            case 2:
                                                this.lblState.Text = "Warm Up";
                                                break;
                                            case 4:
                                                this.lblState.Text = "Current Ramp";
                                                break;
                                            case 8:
                                                this.lblState.Text = "Pre Calibrate";
                                                break;
                                            case 16:
                                                this.lblState.Text = "Pre Light Loop";
                                                break;
                                            case 32:
                                                this.lblState.Text = "Light Loop";
                                                break;
                                            case 64:
                                                this.lblState.Text = "Fault";
                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                    case 3:
                                        switch (state)
                                        {
                                            case 1:
                                                this.lblState.Text = "Power On";
                                                break;
                                            case 2:
                                                this.lblState.Text = "Warm Up";
                                                break;
                                            case 4:
                                                this.lblState.Text = "Current Ramp";
                                                break;
                                            case 8:
                                                this.lblState.Text = "Pre Current Loop";
                                                break;
                                            case 16:
                                                this.lblState.Text = "Current Loop";
                                                break;
                                            case 32:
                                                this.lblState.Text = "Fault";
                                                break;
                                            default:
                                                break;
                                        }
                                        break;

                                    default:
                                        break;
                                }
                            }
                            break;
                         // CONFIG is read only when it parsed as a number. Non-numeric replies are
                         // ignored.
                         case "CONFIG":
                            if(node.Value.dataValid)
                            {
                                // The cast truncates toward zero, so a value of 3.9 sets
                                // SeedConfig to 3.
                                this.ptarmiganControl1.SeedConfig = (int)node.Value.data;
                            }
                            break;
                        case "ACCESS":
                            // Access replies change the lock only on the Ptarmigan1064 product. A
                            // "BAD COMMAND" reply is ignored. "SERVICE MODE", matched in any case,
                            // unlocks the settings, and any other reply locks them.
                            if ((node.Value.text != null) && ((this.dataLogger.productID == SqlCeWrapper.Products.Ptarmigan1064) && (node.Value.text != "BAD COMMAND")))
                            {
                                int enabled;
                                // The comparison ignores case, so "service mode" and "Service
                                // Mode" both unlock.
                                if (node.Value.text.ToUpper() == "SERVICE MODE")
                                {
                                    enabled = 1;
                                }
                                else
                                {
                                    enabled = 0;
                                }
                                // enabled is only ever 0 or 1 here, so true is passed exactly when
                                // the reply was the service-mode text.
                                this.ptarmiganControl1.ToggleControls(enabled != 0);
                            }
                            break;
                        case "AIDL1":
                            if ((node.Value.dataValid))
                            {
                                // Currents arrive in hundredths, so 1234 shows as "12.34". The
                                // settings control receives the raw value.
                                this.txtD1Current.Text = String.Format("{0:F}", (decimal)(float)node.Value.data / 100);
                                this.ptarmiganControl1.LD1CurrentActual = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "AIDL2":
                            if ((node.Value.dataValid))
                            {
                                // {0:F} uses two decimals and the current culture's decimal
                                // separator. A reading of 987 shows as "9.87", or as "9,87" on a
                                // machine whose culture uses a comma.
                                this.txtD2Current.Text = String.Format("{0:F}", (decimal)(float)node.Value.data / 100);
                                this.ptarmiganControl1.LD2CurrentActual = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "MLPD":
                            if ((node.Value.dataValid))
                            {
                                // The photodiode value is shown unscaled, to three decimals.
                                this.txtPhotoVolts.Text = String.Format("{0:F3}", (decimal)(float)node.Value.data);
                            }
                            break;
                        case "ATDL1":
                            if (node.Value.text != null)
                            {
                                // The text box parses the reply text, while the control takes the
                                // numeric data divided by 100. Both expect the reply in hundredths
                                // of a degree.
                                this.LBO1_textBox.Text = String.Format("{0:F}", decimal.Parse(node.Value.text, System.Globalization.CultureInfo.InvariantCulture) / 100);
                                this.ptarmiganControl1.LD1Actual = (decimal)(float)(node.Value.data / 100);
                            }
                            break;
                        case "ATDL2":
                            if (node.Value.text != null)
                            {
                                this.LBO2_textBox.Text = String.Format("{0:F}", decimal.Parse(node.Value.text, System.Globalization.CultureInfo.InvariantCulture) / 100);
                                this.ptarmiganControl1.LD2Actual = (decimal)(float)(node.Value.data / 100);
                            }
                            break;
                        case "LLSP":
                            if (node.Value.text != null)
                            {
                                // The version rule is the same as in the bulk read, but this uses
                                // decimal division and keeps the fraction: 43690 gives 2, and
                                // 50000 gives about 2.289.
                                if (this.ptarmiganControl1.seedVersion < 4)
                                {
                                    this.ptarmiganControl1.LLSetpoint = decimal.Parse(node.Value.text, System.Globalization.CultureInfo.InvariantCulture) / 21845;
                                }
                                else
                                {
                                    this.ptarmiganControl1.LLSetpoint = decimal.Parse(node.Value.text, System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            break;
                        case "LLD1I":
                            if (node.Value.text != null)
                            {
                                // The value is stored as received, with no scaling.
                                this.ptarmiganControl1.LLCurrent = decimal.Parse(node.Value.text, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            break;
                        case "DSTATE":
                            if (node.Value.text != null)
                            {
                                // The text is stored even though the label is hidden in the
                                // designer.
                                this.lblDebug.Text = node.Value.text;
                            }
                            break;
                        case "ON":
                            if (node.Value.text != null)
                            {
                                // Only the exact text "1" counts as on. Setting Checked from code
                                // does not raise MouseClick, so this update is not sent back to
                                // the laser.
                                this.cbxDiodeON.Checked = node.Value.text == "1";
                            }
                            break;
                        case "FAULT":
                            // Both "SYSTEM OK" and "0" mean no active fault. Any other text,
                            // including null, lights the LED red.
                            if ((node.Value.text == "SYSTEM OK") || (node.Value.text == "0"))
                            {
                                this.faultsLed.State = DraveLia.Led.LedState.Off;
                            }
                            else
                            {
                                this.faultsLed.State = DraveLia.Led.LedState.Red;
                            }
                            // The text box is rewritten for every FAULT entry, so an earlier
                            // message is replaced rather than added to. The last-fault lines below
                            // are then appended to the new text.
                            this.faultsText.Text = this.ParseFaultCodes(node.Value.text);
                            // After a fault has cleared, the last recorded fault is appended. This
                            // happens only for the exact text "SYSTEM OK" and only when the
                            // history holds a fault; an empty history adds nothing.
                            if ((node.Value.text == "SYSTEM OK") && ((this.lastFaultHistory != "SYSTEM OK") && (this.lastFaultHistory != "")))
                            {
                                this.faultsText.Text += "\r\n";
                                this.faultsText.Text += "Last fault was: ";
                                this.faultsText.Text += this.ParseFaultCodes(this.lastFaultHistory);
                                // lastFaultHistory, lastFaultDetected and lastFaultTimestamp are
                                // only read here and are not written anywhere in this form. The
                                // timestamp line is added only when lastFaultDetected is set.
                                if (this.lastFaultDetected)
                                {
                                    TextBox box = this.faultsText;
                                    // box refers to faultsText, so this appends to the same text
                                    // box.
                                    box.Text = box.Text + "\r\nAt " + this.lastFaultTimestamp.ToString();
                                }
                            }
                            break;
                        // Text that is not a number leaves mode at 0, so later STATE entries in
                        // this batch are not labelled. Only "1", "2" and "3" move a radio button.
                        case "MODE":
                            mode = 0;
                            // TryParse writes 0 when it fails, so text such as "auto" gives 0.
                            // Leading or trailing spaces are allowed, so " 2" parses as 2.
                            int.TryParse(node.Value.text, out mode);
                            // Any parsed number reaches the settings control, including values
                            // outside 1 to 3. For example "5" sets OperatingMode to 5, and later
                            // STATE entries in the batch are not labelled because only modes 2 and
                            // 3 are.
                            this.ptarmiganControl1.OperatingMode = mode;
                            // These are exact text matches. " 2" with a space set mode through
                            // TryParse but checks no radio button.
                            if (node.Value.text == "1")
                            {
                                // Checking one button also unchecks the others in groupBox39, so
                                // CheckedChanged fires for both. Both handlers return at once
                                // because modeUpdate is still true at this point.
                                this.radioButton1.Checked = true;
                                mode = 1;
                            }
                            if (node.Value.text == "2")
                            {
                                this.radioButton2.Checked = true;
                                mode = 2;
                            }
                            if (node.Value.text == "3")
                            {
                                this.radioButton3.Checked = true;
                                mode = 3;
                            }
                            // Cleared here, once the radio buttons have been set. A user click
                            // after this point does send Mode.
                            modeUpdate = false;
                            break;
                        case "DL1T":
                            if ((node.Value.dataValid))
                            {
                                // Unlike the bulk read in OnConnection, this keeps two decimals:
                                // 2550 becomes 25.50.
                                this.ptarmiganControl1.LBO1Target = (decimal)(float)(node.Value.data / 100);
                            }
                            break;
                        case "DL2T":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LBO2Target = (decimal)(float)(node.Value.data / 100);
                            }
                            break;
                        // Every gain and limit from here on is used only when the entry held valid
                        // numeric data, and it passes through float to decimal, so its fraction is
                        // kept: 12.5 sets 12.5. An entry without valid data leaves the previous
                        // value in the control.
                        case "TDL1P":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.TEC1Proportional = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "TDL1I":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.TEC1Integral = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "TDL1D":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.TEC1Derivative = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "TDL2P":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.TEC2Proportional = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "TDL2I":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.TEC2Integral = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "TDL2D":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.TEC2Derivative = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D1CP":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LBO1Proportional = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D1CI":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LBO1Integral = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D1CD":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LBO1Derivative = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D2CP":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LBO2Proportional = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D2CI":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LBO2Integral = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D2CD":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LBO2Derivative = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D1RP":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LD1Proportional = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D1RI":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LD1Integral = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D2RP":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LD2Proportional = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D2RI":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LD2Integral = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "IDL1I":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LD1CurrentSetpoint = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "IDL2I":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LD2CurrentSetpoint = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D1STEP":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LD1Step = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "IDL1MAX":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LD1MaxCurrent = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "IDL2MAX":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LD2MaxCurrent = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "D2STEP":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LD2Step = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "AITEC1":
                            if ((node.Value.dataValid))
                            {
                                // The TEC currents are truncated to whole numbers. The other
                                // settings keep their fraction.
                                this.ptarmiganControl1.TEC1Current = (int)node.Value.data;
                            }
                            break;
                        case "AITEC2":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.TEC2Current = (int)node.Value.data;
                            }
                            break;
                        case "LLCP":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LLProportional = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "LLCI":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LLIntegral = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "LLCD":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LLDerivative = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "LLRP":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LLProportionalRamp = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "LLRI":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LLIntegralRamp = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "LLRSTEP":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LLDriveRateRamping = (decimal)(float)node.Value.data;
                            }
                            break;
                        case "LLCSTEP":
                            if ((node.Value.dataValid))
                            {
                                this.ptarmiganControl1.LLDriveRateLocked = (decimal)(float)node.Value.data;
                            }
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception exMsg)
                {
                    // A parse failure raises a "correct format" message, taken as a sign the laser
                    // is out of step. Service access and PROMPT=0 are sent again so later replies
                    // come back in the expected form.
                    if (exMsg.Message.Contains("correct format"))
                    {
                        // Both commands are sent for each entry that fails in this way, so a batch
                        // with three such entries sends them three times.
                        this.SendCommand("ACCESS=<SERVICE_ACCESS_CODE>");
                        this.SendCommand("PROMPT=0");                // minimise chatter
                    }
                }
            }
            // The base form can only clear the display after the batch has been drawn, so the
            // reconnect check comes after the loop.
            this.lastDataDisplayed = paramsList.timeStamp;
            // This ClearForm call goes through the override, so the base clear is skipped in the
            // designer.
            if (this.dataLogger.reconnect)
            {
                this.ClearForm();
            }

            // modeUpdate may already be false if a MODE entry appeared in this batch. Both flags
            // are cleared for every batch that reaches this point.
            this.onNewDataRunning = false;
            this.modeUpdate = false;
        }

        protected override void emailAuthorButton_Click(object sender, EventArgs e)
        {
            // The shell opens the default mail client with a mailto URI.
            Process.Start("mailto:gui.author@northwind-photonics.example");
        }

        /// <summary>
        /// Ignores changes made from incoming data, and only the button being checked sends a
        /// command, so a switch sends exactly one Mode. radioButton1 is disabled in the designer,
        /// so mode 1 can be shown but not selected here.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.modeUpdate)
            {
                return;
            }
            if (this.radioButton1.Checked)
            {
                this.SendCommand("Mode=1");
            }
        }

        /// <summary>
        /// Uses the same guard and the same rule as radioButton1_CheckedChanged, but sends Mode=2.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (this.modeUpdate)
            {
                return;
            }
            if (this.radioButton2.Checked)
            {
                this.SendCommand("Mode=2");               
            }
        }

        /// <summary>
        /// Uses the same guard and the same rule as radioButton1_CheckedChanged, but sends Mode=3.
        /// </summary>
        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            if (this.modeUpdate)
            {
                return;
            }

            if (this.radioButton3.Checked)
            {
                this.SendCommand("Mode=3");               
            }
        }

        /// <summary>
        /// MouseClick fires after the click has already toggled Checked, so the command sent
        /// matches the new state of the box.
        /// </summary>
        private void cbxDiodeON_MouseClick(object sender, MouseEventArgs e)
        {
            if (this.cbxDiodeON.Checked)
            {
                this.SendCommand("ON=1");
            }
            else
            {
                this.SendCommand("ON=0");
            }
        }
        
        /// <summary>
        /// The designer hides this button. When it is used, the bootloader dialog gets the same
        /// data logger and this form's icon, and ShowDialog with this form as owner blocks until
        /// the dialog closes.
        /// </summary>
        protected override void bootloaderButton_Click(object sender, EventArgs e)
        {
            PtarmiganBootloaderForm bootloader = new PtarmiganBootloaderForm(this.dataLogger);
            bootloader.Icon = this.Icon;
            bootloader.ShowDialog(this);                        
        }

        /// <summary>
        /// Unsubscribes so the base form's access-level changes no longer reach a closed form or
        /// send ACCESS commands.
        /// </summary>
        private void PtarmiganGuiForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.accessLevelChangeEvent -= new AccessLevelChangeDelegate(this.PtarmiganGuiForm_accessLevelChangeEvent);
        }

        /// <summary>
        /// Disposes the designer container first, then lets the base form release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This is designer-generated layout. Besides creating the status panel, the mode group,
        /// the checkbox and the Settings page, it moves, resizes, retitles and hides many base-form
        /// controls. It also wires the Load, FormClosing, CheckedChanged and MouseClick handlers.
        /// The constructor runs after it and overrides some of these values, such as the groupBox
        /// visibility.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PtarmiganGuiForm));
            this.verdiPowerText = new Label();
            this.label1 = new Label();
            this.panelLaserStatus = new Panel();
            this.txtD2Current = new TextBox();
            this.label10 = new Label();
            this.lblDebug = new Label();
            this.lblState = new Label();
            this.label9 = new Label();
            this.txtPhotoVolts = new TextBox();
            this.label8 = new Label();
            this.txtD1Current = new TextBox();
            this.label7 = new Label();
            this.LBO2_textBox = new TextBox();
            this.LBO1_textBox = new TextBox();
            this.LBO2_label = new Label();
            this.LBO1_label = new Label();
            this.tabSettingsPage = new TabPage();
            this.ptarmiganControl1 = new PtarmiganControl();
            this.EEPROM_FileDialog = new SaveFileDialog();
            this.EEPROM_openFileDialog = new OpenFileDialog();
            this.groupBox39 = new GroupBox();
            this.radioButton3 = new RadioButton();
            this.radioButton2 = new RadioButton();
            this.radioButton1 = new RadioButton();
            this.cbxDiodeON = new CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((ISupportInitialize)(this.laserRod1Led)).BeginInit();
            this.groupBox6.SuspendLayout();
            ((ISupportInitialize)(this.laserRod2Led)).BeginInit();
            this.groupBox7.SuspendLayout();
            ((ISupportInitialize)(this.lboLed)).BeginInit();
            this.groupBox9.SuspendLayout();
            this.groupBox11.SuspendLayout();
            ((ISupportInitialize)(this.diode1Led)).BeginInit();
            this.groupBox12.SuspendLayout();
            ((ISupportInitialize)(this.diode2Led)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.groupBox15.SuspendLayout();
            ((ISupportInitialize)(this.servosLed)).BeginInit();
            this.groupBox8.SuspendLayout();
            this.groupBox17.SuspendLayout();
            ((ISupportInitialize)(this.setPowerUpDown)).BeginInit();
            this.tabPage7.SuspendLayout();
            this.tabPage8.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize)(this.etalonLed)).BeginInit();
            ((ISupportInitialize)(this.connectionLed)).BeginInit();
            ((ISupportInitialize)(this.keySwitchLed)).BeginInit();
            ((ISupportInitialize)(this.shutterLed)).BeginInit();
            ((ISupportInitialize)(this.faultsLed)).BeginInit();
            ((ISupportInitialize)(this.aboutTabPictureBox)).BeginInit();
            this.panelLaserStatus.SuspendLayout();
            this.tabSettingsPage.SuspendLayout();
            this.groupBox39.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(5, 6);
            // 
            // groupBox9
            // 
            this.groupBox9.Location = new System.Drawing.Point(5, 68);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabSettingsPage);
            this.tabControl.Location = new System.Drawing.Point(10, 130);
            this.tabControl.Size = new System.Drawing.Size(381, 438);
            this.tabControl.Controls.SetChildIndex(this.tabSettingsPage, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage7, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage8, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage5, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage4, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage2, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage1, 0);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.cbxDiodeON);
            this.tabPage1.Controls.Add(this.groupBox39);
            this.tabPage1.Size = new System.Drawing.Size(373, 412);
            this.tabPage1.Controls.SetChildIndex(this.groupBox9, 0);
            this.tabPage1.Controls.SetChildIndex(this.groupBox8, 0);
            this.tabPage1.Controls.SetChildIndex(this.groupBox17, 0);
            this.tabPage1.Controls.SetChildIndex(this.groupBox1, 0);
            this.tabPage1.Controls.SetChildIndex(this.groupBox3, 0);
            this.tabPage1.Controls.SetChildIndex(this.groupBox15, 0);
            this.tabPage1.Controls.SetChildIndex(this.groupBox39, 0);
            this.tabPage1.Controls.SetChildIndex(this.cbxDiodeON, 0);
            // 
            // tabPage2
            // 
            this.tabPage2.Size = new System.Drawing.Size(373, 412);
            // 
            // tabPage4
            // 
            this.tabPage4.Size = new System.Drawing.Size(373, 412);
            // 
            // tabPage5
            // 
            this.tabPage5.Size = new System.Drawing.Size(373, 412);
            // 
            // groupBox15
            // 
            this.groupBox15.Location = new System.Drawing.Point(5, 274);
            // 
            // groupBox8
            // 
            this.groupBox8.Location = new System.Drawing.Point(5, 68);
            this.groupBox8.Visible = false;
            // 
            // groupBox17
            // 
            this.groupBox17.Controls.Add(this.verdiPowerText);
            this.groupBox17.Location = new System.Drawing.Point(5, 336);
            this.groupBox17.Size = new System.Drawing.Size(354, 62);
            this.groupBox17.Text = "Verdi";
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
            this.setPowerUpDown.Visible = false;
            // 
            // internalPowerLabel
            // 
            this.internalPowerLabel.Location = new System.Drawing.Point(150, 29);
            this.internalPowerLabel.Size = new System.Drawing.Size(66, 13);
            this.internalPowerLabel.Text = "Read Power";
            this.internalPowerLabel.Visible = false;
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.label1);
            this.tabPage7.Size = new System.Drawing.Size(373, 412);
            this.tabPage7.Controls.SetChildIndex(this.emailAuthorButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.laserManualButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.guiManualButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.webPageButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.copyrightLabel, 0);
            this.tabPage7.Controls.SetChildIndex(this.aboutTabPictureBox, 0);
            this.tabPage7.Controls.SetChildIndex(this.label1, 0);
            this.tabPage7.Controls.SetChildIndex(this.label27, 0);
            this.tabPage7.Controls.SetChildIndex(this.versionLabel, 0);
            this.tabPage7.Controls.SetChildIndex(this.label2, 0);
            // 
            // label27
            // 
            this.label27.Size = new System.Drawing.Size(118, 16);
            this.label27.Text = "Jordan Ellis";
            // 
            // label2
            // 
            this.label2.AutoSize = false;
            this.label2.Location = new System.Drawing.Point(149, 19);
            this.label2.Size = new System.Drawing.Size(211, 53);
            this.label2.Text = "Ptarmigan GUI";
            // 
            // tabPage8
            // 
            this.tabPage8.Size = new System.Drawing.Size(373, 412);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(150, 16);
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.Text = "Set Power";
            this.label3.Visible = false;
            // 
            // readPowerText
            // 
            this.readPowerText.Location = new System.Drawing.Point(227, 19);
            this.readPowerText.Visible = false;
            // 
            // remoteDisplayButton
            // 
            this.remoteDisplayButton.Visible = false;
            // 
            // bootloaderButton
            // 
            this.bootloaderButton.Location = new System.Drawing.Point(89, 15);
            this.bootloaderButton.Visible = false;
            // 
            // ProductionTool_button
            // 
            this.ProductionTool_button.Enabled = false;
            this.ProductionTool_button.Visible = false;
            // 
            // graphButton
            // 
            this.graphButton.Location = new System.Drawing.Point(16, 587);
            this.toolTip.SetToolTip(this.graphButton, "Draw graph");
            // 
            // lockFrontPanelButton
            // 
            this.lockFrontPanelButton.Location = new System.Drawing.Point(328, 587);
            this.toolTip.SetToolTip(this.lockFrontPanelButton, "Lock or unlock front panel");
            // 
            // settingsButton
            // 
            this.settingsButton.Location = new System.Drawing.Point(276, 587);
            this.toolTip.SetToolTip(this.settingsButton, "Adjust settings");
            // 
            // scriptButton
            // 
            this.scriptButton.Location = new System.Drawing.Point(224, 587);
            this.toolTip.SetToolTip(this.scriptButton, "Open script tool");
            // 
            // dataTableButton
            // 
            this.dataTableButton.Location = new System.Drawing.Point(172, 587);
            this.toolTip.SetToolTip(this.dataTableButton, "View table of data");
            // 
            // excelExportButton
            // 
            this.excelExportButton.Location = new System.Drawing.Point(120, 587);
            this.toolTip.SetToolTip(this.excelExportButton, "Export data to a file");
            // 
            // commandPromptButton
            // 
            this.commandPromptButton.Location = new System.Drawing.Point(68, 587);
            this.toolTip.SetToolTip(this.commandPromptButton, "Open command window");
            // 
            // detailsListView
            // 
            this.detailsListView.Size = new System.Drawing.Size(362, 400);
            // 
            // terminalTextBox
            // 
            this.terminalTextBox.Size = new System.Drawing.Size(362, 406);
            // 
            // epromToolButton
            // 
            this.epromToolButton.Location = new System.Drawing.Point(77, 116);
            this.epromToolButton.Visible = false;
            // 
            // versionLabel
            // 
            this.versionLabel.Size = new System.Drawing.Size(143, 16);
            this.versionLabel.Text = "v1.00, October 2008";
            // 
            // emailAuthorButton
            // 
            this.emailAuthorButton.Location = new System.Drawing.Point(91, 240);
            // 
            // webPageButton
            // 
            this.webPageButton.Location = new System.Drawing.Point(91, 184);
            this.webPageButton.Text = "Visit Chameleon webpage";
            // 
            // laserManualButton
            // 
            this.laserManualButton.Location = new System.Drawing.Point(91, 352);
            // 
            // guiManualButton
            // 
            this.guiManualButton.Location = new System.Drawing.Point(91, 296);
            // 
            // aboutTabPictureBox
            // 
            this.aboutTabPictureBox.Image = null;
            this.aboutTabPictureBox.Location = new System.Drawing.Point(18, 32);

            // 
            // externalPowerText
            // 
            this.externalPowerText.Location = new System.Drawing.Point(119, 42);
            this.externalPowerText.Size = new System.Drawing.Size(97, 13);
            this.externalPowerText.Text = "External power (W)";
            // 
            // copyrightLabel
            // 
            this.copyrightLabel.Location = new System.Drawing.Point(48, 160);
            this.copyrightLabel.Text = "Copyright © 2006-2013 Northwind Photonics. All rights reserved.";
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
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(149, 104);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 16);
            this.label1.TabIndex = 29;
            this.label1.Text = "Northwind Photonics";
            // 
            // panelLaserStatus
            // 
            this.panelLaserStatus.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelLaserStatus.Controls.Add(this.txtD2Current);
            this.panelLaserStatus.Controls.Add(this.label10);
            this.panelLaserStatus.Controls.Add(this.lblDebug);
            this.panelLaserStatus.Controls.Add(this.lblState);
            this.panelLaserStatus.Controls.Add(this.label9);
            this.panelLaserStatus.Controls.Add(this.txtPhotoVolts);
            this.panelLaserStatus.Controls.Add(this.label8);
            this.panelLaserStatus.Controls.Add(this.txtD1Current);
            this.panelLaserStatus.Controls.Add(this.label7);
            this.panelLaserStatus.Controls.Add(this.LBO2_textBox);
            this.panelLaserStatus.Controls.Add(this.LBO1_textBox);
            this.panelLaserStatus.Controls.Add(this.LBO2_label);
            this.panelLaserStatus.Controls.Add(this.LBO1_label);
            this.panelLaserStatus.Location = new System.Drawing.Point(10, 9);
            this.panelLaserStatus.Name = "panelLaserStatus";
            this.panelLaserStatus.Size = new System.Drawing.Size(372, 112);
            this.panelLaserStatus.TabIndex = 20;
            // 
            // txtD2Current
            // 
            this.txtD2Current.Location = new System.Drawing.Point(135, 70);
            this.txtD2Current.Name = "txtD2Current";
            this.txtD2Current.ReadOnly = true;
            this.txtD2Current.Size = new System.Drawing.Size(49, 20);
            this.txtD2Current.TabIndex = 57;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(24, 74);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(105, 13);
            this.label10.TabIndex = 56;
            this.label10.Text = "Diode D2 Current";
            // 
            // lblDebug
            // 
            this.lblDebug.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblDebug.Location = new System.Drawing.Point(333, 93);
            this.lblDebug.Name = "lblDebug";
            this.lblDebug.Size = new System.Drawing.Size(25, 13);
            this.lblDebug.TabIndex = 55;
            this.lblDebug.Text = "0";
            this.lblDebug.TextAlign = ContentAlignment.MiddleRight;
            this.lblDebug.Visible = false;
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblState.Location = new System.Drawing.Point(278, 74);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(62, 13);
            this.lblState.TabIndex = 54;
            this.lblState.Text = "Power On";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(240, 74);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(37, 13);
            this.label9.TabIndex = 53;
            this.label9.Text = "State";
            // 
            // txtPhotoVolts
            // 
            this.txtPhotoVolts.Location = new System.Drawing.Point(135, 42);
            this.txtPhotoVolts.Name = "txtPhotoVolts";
            this.txtPhotoVolts.ReadOnly = true;
            this.txtPhotoVolts.Size = new System.Drawing.Size(49, 20);
            this.txtPhotoVolts.TabIndex = 52;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(5, 46);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(124, 13);
            this.label8.TabIndex = 51;
            this.label8.Text = "Photo Diode Voltage";
            // 
            // txtD1Current
            // 
            this.txtD1Current.Location = new System.Drawing.Point(135, 13);
            this.txtD1Current.Name = "txtD1Current";
            this.txtD1Current.ReadOnly = true;
            this.txtD1Current.Size = new System.Drawing.Size(49, 20);
            this.txtD1Current.TabIndex = 50;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(24, 17);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(105, 13);
            this.label7.TabIndex = 49;
            this.label7.Text = "Diode D1 Current";
            // 
            // LBO2_textBox
            // 
            this.LBO2_textBox.Location = new System.Drawing.Point(324, 42);
            this.LBO2_textBox.Name = "LBO2_textBox";
            this.LBO2_textBox.ReadOnly = true;
            this.LBO2_textBox.Size = new System.Drawing.Size(34, 20);
            this.LBO2_textBox.TabIndex = 48;
            // 
            // LBO1_textBox
            // 
            this.LBO1_textBox.Location = new System.Drawing.Point(324, 13);
            this.LBO1_textBox.Name = "LBO1_textBox";
            this.LBO1_textBox.ReadOnly = true;
            this.LBO1_textBox.Size = new System.Drawing.Size(34, 20);
            this.LBO1_textBox.TabIndex = 47;
            // 
            // LBO2_label
            // 
            this.LBO2_label.AutoSize = true;
            this.LBO2_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.LBO2_label.Location = new System.Drawing.Point(242, 46);
            this.LBO2_label.Name = "LBO2_label";
            this.LBO2_label.Size = new System.Drawing.Size(65, 13);
            this.LBO2_label.TabIndex = 46;
            this.LBO2_label.Text = "LD2 Temp";
            // 
            // LBO1_label
            // 
            this.LBO1_label.AutoSize = true;
            this.LBO1_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.LBO1_label.Location = new System.Drawing.Point(243, 17);
            this.LBO1_label.Name = "LBO1_label";
            this.LBO1_label.Size = new System.Drawing.Size(65, 13);
            this.LBO1_label.TabIndex = 45;
            this.LBO1_label.Text = "LD1 Temp";
            // 
            // tabSettingsPage
            // 
            this.tabSettingsPage.Controls.Add(this.ptarmiganControl1);
            this.tabSettingsPage.Location = new System.Drawing.Point(4, 22);
            this.tabSettingsPage.Name = "tabSettingsPage";
            this.tabSettingsPage.Size = new System.Drawing.Size(373, 412);
            this.tabSettingsPage.TabIndex = 9;
            this.tabSettingsPage.Text = "Settings";
            this.tabSettingsPage.UseVisualStyleBackColor = true;
            // 
            // ptarmiganControl1
            // 
            this.ptarmiganControl1.Location = new System.Drawing.Point(4, 4);
            this.ptarmiganControl1.Name = "ptarmiganControl1";
            this.ptarmiganControl1.Size = new System.Drawing.Size(362, 399);
            this.ptarmiganControl1.TabIndex = 0;
            // 
            // EEPROM_openFileDialog
            // 
            this.EEPROM_openFileDialog.FileName = "openFileDialog1";
            // 
            // groupBox39
            // 
            this.groupBox39.Controls.Add(this.radioButton3);
            this.groupBox39.Controls.Add(this.radioButton2);
            this.groupBox39.Controls.Add(this.radioButton1);
            this.groupBox39.Location = new System.Drawing.Point(5, 144);
            this.groupBox39.Name = "groupBox39";
            this.groupBox39.Size = new System.Drawing.Size(359, 100);
            this.groupBox39.TabIndex = 8;
            this.groupBox39.TabStop = false;
            this.groupBox39.Text = "Operating Mode";
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(86, 65);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(114, 17);
            this.radioButton3.TabIndex = 4;
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "Fixed Current Loop";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.CheckedChanged += new EventHandler(this.radioButton3_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(86, 42);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(103, 17);
            this.radioButton2.TabIndex = 3;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "Fixed Light Loop";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Enabled = false;
            this.radioButton1.Location = new System.Drawing.Point(86, 19);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(119, 17);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "Dynamic Light Loop";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new EventHandler(this.radioButton1_CheckedChanged);
            // 
            // cbxDiodeON
            // 
            this.cbxDiodeON.AutoSize = true;
            this.cbxDiodeON.Location = new System.Drawing.Point(91, 250);
            this.cbxDiodeON.Name = "cbxDiodeON";
            this.cbxDiodeON.Size = new System.Drawing.Size(110, 17);
            this.cbxDiodeON.TabIndex = 9;
            this.cbxDiodeON.Text = "Diode Current ON";
            this.cbxDiodeON.UseVisualStyleBackColor = true;
            this.cbxDiodeON.MouseClick += new MouseEventHandler(this.cbxDiodeON_MouseClick);
            // 
            // PtarmiganGuiForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(398, 635);
            this.Controls.Add(this.panelLaserStatus);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PtarmiganGuiForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Ptarmigan v1.4";
            this.Load += new EventHandler(this.PtarmiganGuiForm_Load);
            this.FormClosing += new FormClosingEventHandler(this.PtarmiganGuiForm_FormClosing);
            this.Controls.SetChildIndex(this.tabControl, 0);
            this.Controls.SetChildIndex(this.panelLaserStatus, 0);
            this.Controls.SetChildIndex(this.settingsButton, 0);
            this.Controls.SetChildIndex(this.scriptButton, 0);
            this.Controls.SetChildIndex(this.excelExportButton, 0);
            this.Controls.SetChildIndex(this.graphButton, 0);
            this.Controls.SetChildIndex(this.commandPromptButton, 0);
            this.Controls.SetChildIndex(this.lockFrontPanelButton, 0);
            this.Controls.SetChildIndex(this.dataTableButton, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((ISupportInitialize)(this.laserRod1Led)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((ISupportInitialize)(this.laserRod2Led)).EndInit();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((ISupportInitialize)(this.lboLed)).EndInit();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            ((ISupportInitialize)(this.diode1Led)).EndInit();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            ((ISupportInitialize)(this.diode2Led)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.groupBox15.ResumeLayout(false);
            this.groupBox15.PerformLayout();
            ((ISupportInitialize)(this.servosLed)).EndInit();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox17.ResumeLayout(false);
            this.groupBox17.PerformLayout();
            ((ISupportInitialize)(this.setPowerUpDown)).EndInit();
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            this.tabPage8.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((ISupportInitialize)(this.etalonLed)).EndInit();
            ((ISupportInitialize)(this.connectionLed)).EndInit();
            ((ISupportInitialize)(this.keySwitchLed)).EndInit();
            ((ISupportInitialize)(this.shutterLed)).EndInit();
            ((ISupportInitialize)(this.faultsLed)).EndInit();
            ((ISupportInitialize)(this.aboutTabPictureBox)).EndInit();
            this.panelLaserStatus.ResumeLayout(false);
            this.panelLaserStatus.PerformLayout();
            this.tabSettingsPage.ResumeLayout(false);
            this.groupBox39.ResumeLayout(false);
            this.groupBox39.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
