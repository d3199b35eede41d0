/*
 * Keeps an OPO panel in step with a DataLogger and sends the user's changes to the device. Load
 * subscribes to the logger's new-data event and attaches the terminal box to dataLogger.OPO. Each
 * data batch is moved onto the UI thread and read entry by entry into the wavelength spinner, the
 * status and power boxes, the three LED buttons and three on/off flags. Spinner edits are written
 * to the device unless the two guard flags block them. Each button writes the opposite of its
 * flag, waits, queries the device, and then copies the reply to the LED, the flag and the logger's
 * paramsList.
 */
namespace ChameleonGui
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO.Ports;
    using System.Threading;
    using System.Windows.Forms;
    using BaseGui;
    using CommsLibrary;
    using DraveLia;

    /// <summary>
    /// User control for the OPO: mirrors device readings from the DataLogger and sends wavelength,
    /// pump and shutter commands back through dataLogger.OPO. The host must assign dataLogger
    /// before the control loads.
    /// </summary>
    public class OPOControl : UserControl
    {
        /// <summary>
        /// Milliseconds each button handler waits between sending a command and querying the new
        /// state. The wait runs on the UI thread, so the form freezes for that time.
        /// </summary>
        private const int OPOExecutionTime = 100;

        /// <summary>
        /// InitializeComponent never assigns this, so Dispose finds it null and skips it.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The designer sets the range to 1000 to 1600 and the start value to 1600. The spinner
        /// shows 1600 until the first valid reading arrives.
        /// </summary>
        private NumericUpDown OPO_wavelength_numericUpDown;

        private Label OPO_Wavelength_label;

        private Label OPO_Status_label;

        private TextBox OPO_Status_textBox;

        private Label OPO_Power_label;

        private TextBox OPO_Power_textBox;

        private Button Pump_OPO_button;

        private Button OPO_Out_button;

        private Button OPO_Shutter_button;

        /// <summary>
        /// Attached to dataLogger.OPO in OPOControl_Load.
        /// </summary>
        private TerminalControl OPO_terminalControl;

        /// <summary>
        /// Both this flag and ValueChanged run on the UI thread, and setting Value raises
        /// ValueChanged at once. So this flag reliably marks values that come from the device.
        /// </summary>
        private bool onNewDataRunning;

        /// <summary>
        /// Load, the data handler and the button handlers all dereference this without a null
        /// check.
        /// </summary>
        public DataLogger dataLogger;

        private bool wavelengthUpDownMouseDown = false;

        private Label label1;

        private Label Angstrom_label;
        /// <summary>
        /// Set when a valid reading is out of range and the warning has been shown.
        /// </summary>
        private bool invalidWavelength;

        /// <summary>
        /// Written both by logger_newDataEvent and by Pump_OPO_button_Click. The click handler
        /// reads it to choose which value to send.
        /// </summary>
        private bool OPOPumpOn = false;

        private bool OPOOutOn = false;

        private bool OPOShutterOn = false;

        public OPOControl()
        {
            this.InitializeComponent();
        }

        private void OPOControl_Load(object sender, EventArgs e)
        {
            // The designer never sets dataLogger, so hooking the event there would throw.
            if (!this.DesignMode)
            {
                // From here on, every list the logger raises passes through logger_newDataEvent.
                dataLogger.newDataEvent += new DataLogger.NewDataDelegate(logger_newDataEvent);
                OPO_terminalControl.Connect(dataLogger.OPO);
            }
        }

        /// <summary>
        /// Runs on the logger's thread and re-enters itself on the UI thread. Invoke is
        /// synchronous, so the caller waits, including while a message box below is open.
        /// </summary>
        private void logger_newDataEvent(LogDataList paramsList)
        {
            
            if (this.InvokeRequired)
            {
                // Calling Invoke on a disposed control throws, so a batch that arrives after
                // disposal is dropped.
                if (!this.IsDisposed)
                {
                    DataLogger.NewDataDelegate d = new DataLogger.NewDataDelegate(logger_newDataEvent);
                    this.Invoke(d, new object[] { paramsList });
                }
                // After the marshalled call returns, the worker-thread pass stops. The list body
                // therefore runs only on the UI thread.
                return;
            }

            // A null list changes nothing and leaves onNewDataRunning untouched.
            if (paramsList != null)
            {
                // While set, ValueChanged does not echo the value just read from the device back
                // to it.
                onNewDataRunning = true;
                // Each entry matches at most one branch, by an exact case-sensitive name. Entries
                // with other names are skipped.
                for (LinkedListNode<LogData> it = paramsList.First; it != null; it = it.Next)
                {
                    
                    
                    
                    #region("OPO WAVELENGTH")
                    // Readings are ignored while the user holds the mouse on the spinner, so
                    // incoming data does not overwrite a value being chosen.
                    if (it.Value.param == "OPO WAVELENGTH" && wavelengthUpDownMouseDown == false)
                    {
                        // An invalid reading takes the else branch below, which blanks and
                        // disables the spinner.
                        if (it.Value.dataValid == true)
                        {
                            // Restores the lower bound that an invalid reading drops to 0, so the
                            // range check below uses 1000 again.
                            OPO_wavelength_numericUpDown.Minimum = 1000;

                            // The device reports tenths of a nanometre. For example, 12000 becomes
                            // 1200.0 nm, which must fall within 1000 to 1600.
                            if (it.Value.data / 10.0 < (double)(OPO_wavelength_numericUpDown.Minimum)
                                || it.Value.data / 10.0 > (double)(OPO_wavelength_numericUpDown.Maximum))
                            {
                                // If the readings stay out of range, later batches keep landing
                                // here without showing another message box.
                                if (invalidWavelength == false)
                                {
                                    //User only has to be warned once about an invalid laser wavelength
                                    MessageBox.Show("The OPO is returning an invalid value for Wavelength");
                                    // The flag is cleared only by a later in-range reading, which
                                    // lets the warning appear again after recovery.
                                    invalidWavelength = true;
                                }
                                // Leaves the spinner showing its previous value.
                                continue;
                            }
                            else
                            {
                                // The data is divided as a float and then cast to decimal. For
                                // example, 12345 becomes 1234.5. ValueChanged fires here but sends
                                // nothing, because onNewDataRunning is set.
                                OPO_wavelength_numericUpDown.Value = (decimal)(it.Value.data / 10f);
                                // Re-enables the spinner after an invalid reading disabled it.
                                OPO_wavelength_numericUpDown.Enabled = true;
                                invalidWavelength = false;
                            }
                        }
                        else
                        {
                            // Lowering Minimum first is required, because setting Value to 0 while
                            // Minimum is 1000 would throw.
                            OPO_wavelength_numericUpDown.Minimum = 0;
                            // A displayed 0 marks the reading as unavailable, and disabling the
                            // spinner stops the user from sending it.
                            OPO_wavelength_numericUpDown.Value = 0;
                            OPO_wavelength_numericUpDown.Enabled = false;
                        }


                    }
                    #endregion

                    #region("OPO STATUS")
                    else if (it.Value.param == "STATUS")
                    {
                        // The text is shown as received. STATUS entries are not checked against
                        // dataValid.
                        OPO_Status_textBox.Text = it.Value.text;
                    }
                    #endregion

                    #region("OPO POWER")
                    else if (it.Value.param == "OPO POWER" && it.Value.dataValid == true)
                    {
                        // Rounds to whole milliwatts, so 253.6 shows as "254 mW".
                        OPO_Power_textBox.Text = it.Value.data.ToString("f0") + " mW";
                    }
                    #endregion

                    #region("BEAM SPLITTER")
                    else if (it.Value.param == "BEAM SPLITTER" && it.Value.dataValid == true)
                    {
                        // For the beam splitter, 0 means the pump is on. This is the reverse of
                        // the two shutters, where 1 means open.
                        if (it.Value.data == 0)
                        {
                            OPOPumpOn = true;
                            Pump_OPO_button.Image = Properties.Resources.LEDOn;
                        }
                        else
                        {
                            OPOPumpOn = false;
                            Pump_OPO_button.Image = Properties.Resources.LEDOff;
                        }
                    }
                    #endregion

                    #region("OPO OUT SHUTTER")
                    else if (it.Value.param == "OPO OUT SHUTTER" && it.Value.dataValid == true)
                    {
                        if (it.Value.data == 1)
                        {
                            OPOOutOn = true;
                            OPO_Out_button.Image = Properties.Resources.LEDOn;
                        }
                        else
                        {
                            OPOOutOn = false;
                            OPO_Out_button.Image = Properties.Resources.LEDOff;
                        }
                    }
                    #endregion

                    #region("PUMP OUT SHUTTER")
                    else if (it.Value.param == "PUMP OUT SHUTTER" && it.Value.dataValid == true)
                    {
                        if (it.Value.data == 1)
                        {
                            OPOShutterOn = true;
                            OPO_Shutter_button.Image = Properties.Resources.LEDOn;
                        }
                        else
                        {
                            OPOShutterOn = false;
                            OPO_Shutter_button.Image = Properties.Resources.LEDOff;
                        }
                    }
                    #endregion
                }
                // The continue on an out-of-range reading skips only the rest of that entry, so
                // the flag is still cleared here.
                onNewDataRunning = false;
            }
        }

        /// <summary>
        /// Set before any spinner steps from the click are processed, so those steps are not sent.
        /// </summary>
        private void OPO_wavelength_numericUpDown_MouseDown(object sender, MouseEventArgs e)
        {
            // While the mouse is held, ValueChanged sends nothing. Only MouseUp sends the final
            // value.
            wavelengthUpDownMouseDown = true;
        }

        /// <summary>
        /// Clears the guard even when no OPO is connected, so later keyboard edits are sent again.
        /// </summary>
        private void OPO_wavelength_numericUpDown_MouseUp(object sender, MouseEventArgs e)
        {
            wavelengthUpDownMouseDown = false;
            // The value is written even if it did not change while the mouse was held.
            if (dataLogger.OPO != null)
            {
                // Converts nm back to the device's tenths: 1200 becomes "OPO WAVELENGTH=12000".
                dataLogger.OPO.WriteToOPO("OPO WAVELENGTH=" + (OPO_wavelength_numericUpDown.Value * 10));
            }

        }

        private void OPO_wavelength_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Sends only user edits made by keyboard or when no mouse is down. Values set by
            // logger_newDataEvent and steps during a held mouse are skipped.
            if ((onNewDataRunning == false) && (wavelengthUpDownMouseDown == false))
            {
                // No command is sent when there is no OPO connection. The spinner still keeps the
                // user's value until the next reading replaces it.
                if (dataLogger.OPO != null)
                {
                    dataLogger.OPO.WriteToOPO("OPO WAVELENGTH=" + (OPO_wavelength_numericUpDown.Value * 10));
                }
            }
        }

        /// <summary>
        /// The full exchange is write, wait, query and read. All of it runs on the UI thread, so
        /// the form does not respond until the reply is read.
        /// </summary>
        private void Pump_OPO_button_Click(object sender, EventArgs e)
        {
            if (dataLogger.OPO != null)
            {
                // Writes the opposite of the current state: when on (raw 0) it sends 1, when off
                // it sends 0.
                dataLogger.OPO.WriteToOPO("BEAM SPLITTER=" + (OPOPumpOn ? "1" : "0"));
            }

            // Gives the device time to act before its state is read back. The LED reflects the
            // reply, not the command sent.
            if (dataLogger.OPO == null)
            {
                return;
            }
            // Blocks the UI thread for OPOExecutionTime, which is 100 ms.
            Thread.Sleep(OPOExecutionTime);
            // The query goes through WriteLine, and ReadFromOPO is expected to return its reply.
            dataLogger.OPO.WriteLine("BEAM SPLITTER?");

            string onOffState = dataLogger.OPO.ReadFromOPO(); 
            // Only the exact reply "0" counts as pump on. An empty, padded or error reply turns
            // the LED off.
            if (onOffState == "0")
            {
                OPOPumpOn = true;
                Pump_OPO_button.Image = Properties.Resources.LEDOn;
            }
            else
            {
                OPOPumpOn = false;
                Pump_OPO_button.Image = Properties.Resources.LEDOff;
            }

            //Update dataLogger
            foreach (LogData currentParam in dataLogger.paramsList)
            {
                // Entries whose text is null are skipped even if their name matches.
                if (currentParam.text != null)
                {
                    if (currentParam.param == "BEAM SPLITTER")
                    {
                        // The reply is stored both as a number and as text. Any reply other than
                        // "1" is stored as data 0.
                        currentParam.data = (onOffState == "1") ? 1 : 0;
                        currentParam.text = onOffState;
                    }
                }
            }
        }

        /// <summary>
        /// Example: with OPOOutOn true, the handler sends "OPO OUT SHUTTER=0" and waits 100 ms
        /// before querying. A reply of "0" then clears the flag, shows LEDOff and stores 0 and "0"
        /// in the logger's entry.
        /// </summary>
        private void OPO_Out_button_Click(object sender, EventArgs e)
        {
            if (dataLogger.OPO != null)
            {
                // Sends 0 to close when the state is open and 1 to open when it is closed. The LED
                // below follows the queried reply.
                dataLogger.OPO.WriteToOPO("OPO OUT SHUTTER=" + (OPOOutOn ? "0" : "1"));
            }

            if (dataLogger.OPO == null)
            {
                return;
            }
            Thread.Sleep(OPOExecutionTime);
            dataLogger.OPO.WriteLine("OPO OUT SHUTTER?");
            string onOffState = dataLogger.OPO.ReadFromOPO();
  
            // Only the exact reply "1" counts as open. Any other text, including an empty reply,
            // shows the LED as closed.
            if (onOffState == "1")
            {
                OPOOutOn = true;
                OPO_Out_button.Image = Properties.Resources.LEDOn;
            }
            else
            {
                OPOOutOn = false;
                OPO_Out_button.Image = Properties.Resources.LEDOff;
            }

            //Update dataLogger
            foreach (LogData currentParam in dataLogger.paramsList)
            {
                if (currentParam.text != null)
                {
                    if (currentParam.param == "OPO OUT SHUTTER")
                    {
                        // This writes straight into the logger's shared list, so readers of
                        // paramsList see the queried state before the next poll.
                        currentParam.data = (onOffState == "1") ? 1 : 0;
                        currentParam.text = onOffState;
                    }
                }
            }
        }

        /// <summary>
        /// The button text is "Ti:S Out", but it drives the PUMP OUT SHUTTER parameter.
        /// </summary>
        private void OPO_Shutter_button_Click(object sender, EventArgs e)
        {
            if (dataLogger.OPO != null)
            {
                // Same toggle rule as OPO_Out_button_Click: 1 means open.
                dataLogger.OPO.WriteToOPO("PUMP OUT SHUTTER=" + (OPOShutterOn ? "0" : "1"));
            }

            if (dataLogger.OPO == null)
            {
                return;
            }
            Thread.Sleep(OPOExecutionTime);
            dataLogger.OPO.WriteLine("PUMP OUT SHUTTER?");

            string onOffState = dataLogger.OPO.ReadFromOPO(); 
            // Uses the same exact "1" test as the OPO Out button. Every other reply means closed.
            if (onOffState == "1")
            {
                OPOShutterOn = true;
                OPO_Shutter_button.Image = Properties.Resources.LEDOn;
            }
            else
            {
                OPOShutterOn = false;
                OPO_Shutter_button.Image = Properties.Resources.LEDOff;
            }

            //Update dataLogger
            foreach (LogData currentParam in dataLogger.paramsList)
            {
                if (currentParam.text != null)
                {
                    if (currentParam.param == "PUMP OUT SHUTTER")
                    {
                        // Stores the reply in the same form as the other two buttons: 1 and "1"
                        // only for an exact "1", otherwise 0 and the raw reply text.
                        currentParam.data = (onOffState == "1") ? 1 : 0;
                        currentParam.text = onOffState;
                    }
                }
            }

        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Dispose() passes true and a finalizer passes false. Contained components are
            // released only in the first case.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base call runs on both paths and disposes the child controls added in
            // InitializeComponent.
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.OPO_wavelength_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.OPO_Wavelength_label = new System.Windows.Forms.Label();
            this.OPO_Status_label = new System.Windows.Forms.Label();
            this.OPO_Status_textBox = new System.Windows.Forms.TextBox();
            this.OPO_Power_label = new System.Windows.Forms.Label();
            this.OPO_Power_textBox = new System.Windows.Forms.TextBox();
            this.Pump_OPO_button = new System.Windows.Forms.Button();
            this.OPO_Out_button = new System.Windows.Forms.Button();
            this.OPO_Shutter_button = new System.Windows.Forms.Button();
            this.OPO_terminalControl = new DraveLia.TerminalControl();
            this.label1 = new System.Windows.Forms.Label();
            this.Angstrom_label = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.OPO_wavelength_numericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // OPO_wavelength_numericUpDown
            // 
            this.OPO_wavelength_numericUpDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OPO_wavelength_numericUpDown.Location = new System.Drawing.Point(244, 41);
            this.OPO_wavelength_numericUpDown.Maximum = new decimal(new int[] {
            1600,
            0,
            0,
            0});
            this.OPO_wavelength_numericUpDown.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.OPO_wavelength_numericUpDown.Name = "OPO_wavelength_numericUpDown";
            this.OPO_wavelength_numericUpDown.Size = new System.Drawing.Size(88, 31);
            this.OPO_wavelength_numericUpDown.TabIndex = 0;
            this.OPO_wavelength_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.OPO_wavelength_numericUpDown.Value = new decimal(new int[] {
            1600,
            0,
            0,
            0});
            this.OPO_wavelength_numericUpDown.ValueChanged += new System.EventHandler(this.OPO_wavelength_numericUpDown_ValueChanged);
            this.OPO_wavelength_numericUpDown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OPO_wavelength_numericUpDown_MouseDown);
            this.OPO_wavelength_numericUpDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OPO_wavelength_numericUpDown_MouseUp);
            // 
            // OPO_Wavelength_label
            // 
            this.OPO_Wavelength_label.AutoSize = true;
            this.OPO_Wavelength_label.Location = new System.Drawing.Point(81, 52);
            this.OPO_Wavelength_label.Name = "OPO_Wavelength_label";
            this.OPO_Wavelength_label.Size = new System.Drawing.Size(140, 13);
            this.OPO_Wavelength_label.TabIndex = 1;
            this.OPO_Wavelength_label.Text = "Set OPO signal wavelength:";
            // 
            // OPO_Status_label
            // 
            this.OPO_Status_label.AutoSize = true;
            this.OPO_Status_label.Location = new System.Drawing.Point(155, 108);
            this.OPO_Status_label.Name = "OPO_Status_label";
            this.OPO_Status_label.Size = new System.Drawing.Size(66, 13);
            this.OPO_Status_label.TabIndex = 2;
            this.OPO_Status_label.Text = "OPO Status:";
            // 
            // OPO_Status_textBox
            // 
            this.OPO_Status_textBox.Enabled = false;
            this.OPO_Status_textBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OPO_Status_textBox.Location = new System.Drawing.Point(244, 96);
            this.OPO_Status_textBox.Name = "OPO_Status_textBox";
            this.OPO_Status_textBox.Size = new System.Drawing.Size(228, 31);
            this.OPO_Status_textBox.TabIndex = 3;
            // 
            // OPO_Power_label
            // 
            this.OPO_Power_label.AutoSize = true;
            this.OPO_Power_label.Location = new System.Drawing.Point(155, 163);
            this.OPO_Power_label.Name = "OPO_Power_label";
            this.OPO_Power_label.Size = new System.Drawing.Size(66, 13);
            this.OPO_Power_label.TabIndex = 4;
            this.OPO_Power_label.Text = "OPO Power:";
            // 
            // OPO_Power_textBox
            // 
            this.OPO_Power_textBox.Enabled = false;
            this.OPO_Power_textBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OPO_Power_textBox.Location = new System.Drawing.Point(244, 151);
            this.OPO_Power_textBox.Name = "OPO_Power_textBox";
            this.OPO_Power_textBox.Size = new System.Drawing.Size(115, 31);
            this.OPO_Power_textBox.TabIndex = 5;
            // 
            // Pump_OPO_button
            // 
            this.Pump_OPO_button.Image = global::ChameleonGui.Properties.Resources.LEDOff;
            this.Pump_OPO_button.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.Pump_OPO_button.Location = new System.Drawing.Point(84, 220);
            this.Pump_OPO_button.Name = "Pump_OPO_button";
            this.Pump_OPO_button.Size = new System.Drawing.Size(90, 23);
            this.Pump_OPO_button.TabIndex = 6;
            this.Pump_OPO_button.Text = "Pump OPO";
            this.Pump_OPO_button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Pump_OPO_button.UseVisualStyleBackColor = true;
            this.Pump_OPO_button.Click += new System.EventHandler(this.Pump_OPO_button_Click);
            // 
            // OPO_Out_button
            // 
            this.OPO_Out_button.Image = global::ChameleonGui.Properties.Resources.LEDOff;
            this.OPO_Out_button.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.OPO_Out_button.Location = new System.Drawing.Point(230, 220);
            this.OPO_Out_button.Name = "OPO_Out_button";
            this.OPO_Out_button.Size = new System.Drawing.Size(90, 23);
            this.OPO_Out_button.TabIndex = 7;
            this.OPO_Out_button.Text = "OPO Out";
            this.OPO_Out_button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.OPO_Out_button.UseVisualStyleBackColor = true;
            this.OPO_Out_button.Click += new System.EventHandler(this.OPO_Out_button_Click);
            // 
            // OPO_Shutter_button
            // 
            this.OPO_Shutter_button.Image = global::ChameleonGui.Properties.Resources.LEDOff;
            this.OPO_Shutter_button.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.OPO_Shutter_button.Location = new System.Drawing.Point(382, 220);
            this.OPO_Shutter_button.Name = "OPO_Shutter_button";
            this.OPO_Shutter_button.Size = new System.Drawing.Size(90, 23);
            this.OPO_Shutter_button.TabIndex = 8;
            this.OPO_Shutter_button.Text = "Ti:S Out";
            this.OPO_Shutter_button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.OPO_Shutter_button.UseVisualStyleBackColor = true;
            this.OPO_Shutter_button.Click += new System.EventHandler(this.OPO_Shutter_button_Click);
            // 
            // OPO_terminalControl
            // 
            this.OPO_terminalControl.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OPO_terminalControl.Location = new System.Drawing.Point(84, 287);
            this.OPO_terminalControl.Multiline = true;
            this.OPO_terminalControl.Name = "OPO_terminalControl";
            this.OPO_terminalControl.Size = new System.Drawing.Size(388, 106);
            this.OPO_terminalControl.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(81, 271);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "OPO Command Prompt:";
            // 
            // Angstrom_label
            // 
            this.Angstrom_label.AutoSize = true;
            this.Angstrom_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Angstrom_label.Location = new System.Drawing.Point(338, 43);
            this.Angstrom_label.Name = "Angstrom_label";
            this.Angstrom_label.Size = new System.Drawing.Size(41, 25);
            this.Angstrom_label.TabIndex = 11;
            this.Angstrom_label.Text = "nm";
            // 
            // OPOControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Angstrom_label);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.OPO_terminalControl);
            this.Controls.Add(this.OPO_Shutter_button);
            this.Controls.Add(this.OPO_Out_button);
            this.Controls.Add(this.Pump_OPO_button);
            this.Controls.Add(this.OPO_Power_textBox);
            this.Controls.Add(this.OPO_Power_label);
            this.Controls.Add(this.OPO_Status_textBox);
            this.Controls.Add(this.OPO_Status_label);
            this.Controls.Add(this.OPO_Wavelength_label);
            this.Controls.Add(this.OPO_wavelength_numericUpDown);
            this.Name = "OPOControl";
            this.Size = new System.Drawing.Size(560, 430);
            this.Load += new System.EventHandler(this.OPOControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.OPO_wavelength_numericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
