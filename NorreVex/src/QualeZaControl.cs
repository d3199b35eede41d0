/*
 * Lets a user pick one of five device modules with the top buttons and edit that module's
 * temperature, current and light-loop settings. Each edit goes out as a text command over
 * logger.iSerial, tagged with the module's integer value. Device readings come back through the
 * write-only properties, which fill the spin boxes and labels; the updating flag marks those
 * writes so the ValueChanged handlers do not send them straight back. The chosen module is shared
 * with the three PID child controls, which also receive logger on Load. logger must therefore be
 * set before Load and before any handler runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BaseGui;
using DraveLia;
using System.Globalization;

namespace NorreVex
{
	public partial class QualeZaControl : UserControl
	{
        /// <summary>
        /// Raised by the CurrentModule setter after a real module change, passing
        /// logger.paramsList, so listeners can refresh values for the newly selected module.
        /// </summary>
        public event DataLogger.NewDataDelegate moduleSwitchEvent;

        /// <summary>
        /// Backing field for CurrentModule. It starts at SBR, matching the designer layout where
        /// only the SBR selector marker begins visible; because the setter ignores an unchanged
        /// value, choosing SBR first does nothing.
        /// </summary>
        GrouseModule currentModule = GrouseModule.SBR;

        /// <summary>
        /// Handed to the three PID controls on Load; every command handler sends through its
        /// iSerial, and the module-switch callback reads its paramsList.
        /// </summary>
        public DataLogger logger;

		public QualeZaControl()
		{
			InitializeComponent();
            // Item order matters: the selection handler sends index 0 as mode 1 and index 1 as
            // mode 2, and SetModuleMode writes a mode's integer value back as SelectedIndex.
            Mode_comboBox.Items.Add(GrouseModuleMode.CurrentLoop.ToString());
            Mode_comboBox.Items.Add(GrouseModuleMode.LightLoop.ToString());
		}

        #region Open and close

        private void QualeZaControl_Load(object sender, System.EventArgs e)
		{
			// Runs once when the control loads, so the owner must assign logger first; assigning
			// it later does not reach the PID controls.
			QualeZaLightLoop_PIDControl.logger = this.logger;
			QualeZaTemp_PIDControl.logger = this.logger;
			QualeZaCurrent_PIDControl.logger = this.logger;
			// The chained assignment gives all three PID controls the same module, so their
			// commands address the module shown here.
			QualeZaLightLoop_PIDControl.currentModule = QualeZaTemp_PIDControl.currentModule = QualeZaCurrent_PIDControl.currentModule = currentModule;
		}

		public void OnConnection(bool connected, string portName, int baudRate)
		{
			// Device callbacks can arrive off the UI thread; this re-enters the same method on the
			// UI thread through Invoke, and skips that once the control is disposed.
			if(this.InvokeRequired)
			{
				// Avoid unpleasant errors on closing
				if(!this.IsDisposed)
					this.Invoke(new DataLogger.ConnectionDelegate(OnConnection), new object[]{connected, portName, baudRate});
			}
			else
			{
			}
		}
		#endregion

        #region Controls

        public void ToggleControls(bool OnOff)
        {
            // Enables or disables every setting input together, including the PID controls; the
            // five module buttons stay usable either way.
            Mode_comboBox.Enabled = OnOff;
            Temp_Setpoint_numericUpDown.Enabled = OnOff;
            Current_Setpoint_numericUpDown.Enabled = OnOff;
            Current_Max_numericUpDown.Enabled = OnOff;
            LightLoop_Setpoint_numericUpDown.Enabled = OnOff;
            QualeZaCurrent_PIDControl.Enabled = QualeZaLightLoop_PIDControl.Enabled = QualeZaTemp_PIDControl.Enabled = OnOff;
        }

        #endregion

        #region User Handlers

        private void Mode_comboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Sends MODE:<module>=<1 or 2>. Example: picking LightLoop (index 1) sends mode 2 for
            // the current module. This event fires only on a user selection, not when
            // SetModuleMode sets SelectedIndex, so device-driven changes are not echoed.
            logger.iSerial.SendCommand("MODE:" + ((int)currentModule).ToString() + "=" + (Mode_comboBox.SelectedIndex == 0 ? "1" : "2"));
        }
        private void Temp_Target_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // updating is true only while a property setter writes a device value in, so this
            // sends user edits and skips echoing values that came from the device.
            if (!updating)
            {
                // Invariant culture keeps the decimal point a dot whatever the machine's regional
                // settings.
                logger.iSerial.SendCommand("TDL:" + ((int)currentModule).ToString() + "=" + Temp_Setpoint_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void Temp_Target_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            char keyChar = e.KeyChar;
        }

        private void Current_Setpoint_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // Sends IDL:<module>=<value>; the box's Maximum may have been lowered by
                // CurrentMax, so a value above the module's limit cannot be entered.
                logger.iSerial.SendCommand("IDL:" + ((int)currentModule).ToString() + "=" + Current_Setpoint_numericUpDown.Value.ToString());
            }
        }

        private void Current_Setpoint_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter moves focus to the maximum box and the maximum box's Enter handler moves it
            // back, so the keyboard toggles between the two current fields.
            if (e.KeyChar == '\r')
            {
                Current_Max_numericUpDown.Select();
            }
        }

        private void Current_Max_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // Sends IDLMAX; unlike the CurrentMax property, a user edit here does not tighten
                // the setpoint box's Maximum.
                logger.iSerial.SendCommand("IDLMAX:" + ((int)currentModule).ToString() + "=" + Current_Max_numericUpDown.Value.ToString());
            }
        }

        private void Current_Max_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                Current_Setpoint_numericUpDown.Select();
            }
        }

        private void LightLoop_Setpoint_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // The box allows three decimal places up to its designer maximum; invariant
                // formatting keeps the dot separator in the command.
                logger.iSerial.SendCommand("LLSP:" + ((int)currentModule).ToString() + "=" + LightLoop_Setpoint_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LightLoop_Setpoint_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            char keyChar = e.KeyChar;
        }


        #endregion

        #region Switch Handlers

        private void SBR_button_Click(object sender, EventArgs e)
        {
            // Each module button only sets CurrentModule; the setter does the marker redraw, tab
            // changes and callback.
            CurrentModule = GrouseModule.SBR;
        }

        private void PreAmp1_button_Click(object sender, EventArgs e)
        {
            CurrentModule = GrouseModule.PreAmp1;
        }

        private void PreAmp2_button_Click(object sender, EventArgs e)
        {
            CurrentModule = GrouseModule.PreAmp2;
        }

        private void PowerAmp_button_Click(object sender, EventArgs e)
        {
            CurrentModule = GrouseModule.Amp;
        }

        private void SHG_button_Click(object sender, EventArgs e)
        {
            CurrentModule = GrouseModule.SHG;
        }

        #endregion

        #region Properties

        public GrouseModule CurrentModule
        {
            get { return currentModule; }
            set
            {
                // A click on the already selected module is ignored, so no redundant callback is
                // raised.
                if (currentModule != value)
                {
                    currentModule = value;
                    QualeZaLightLoop_PIDControl.currentModule = QualeZaTemp_PIDControl.currentModule = QualeZaCurrent_PIDControl.currentModule = value;
                    // Hide selectors
                    SBRSelector_pictureBox.Visible = false;
                    PreAmp1Selector_pictureBox.Visible = false;
                    PreAmp2Selector_pictureBox.Visible = false;
                    AmpSelector_pictureBox.Visible = false;
                    SHGselector_pictureBox.Visible = false;
                    // After hiding all five markers, exactly one is shown. The first four modules
                    // get the Current Loop tab back if it is missing, while SHG removes it;
                    // TabPages.Add appends, so a restored tab lands after Temperature.
                    switch (currentModule)
                    {
                        case GrouseModule.SBR:
                            if (!tabControlSettings.Contains(CurrentLooptab))
                            {
                                tabControlSettings.TabPages.Add(CurrentLooptab);
                            }
                            SBRSelector_pictureBox.Visible = true;
                            break;
                        case GrouseModule.PreAmp1:
                            if (!tabControlSettings.Contains(CurrentLooptab))
                            {
                                tabControlSettings.TabPages.Add(CurrentLooptab);
                            }
                            PreAmp1Selector_pictureBox.Visible = true;
                            break;
                        case GrouseModule.PreAmp2:
                            if (!tabControlSettings.Contains(CurrentLooptab))
                            {
                                tabControlSettings.TabPages.Add(CurrentLooptab);
                            }
                            PreAmp2Selector_pictureBox.Visible = true;
                            break;
                        case GrouseModule.Amp:
                            if (!tabControlSettings.Contains(CurrentLooptab))
                            {
                                tabControlSettings.TabPages.Add(CurrentLooptab);
                            }
                            AmpSelector_pictureBox.Visible = true;
                            break;
                        case GrouseModule.SHG:
                            if (tabControlSettings.Contains(CurrentLooptab))
                            {
                                tabControlSettings.TabPages.Remove(CurrentLooptab);
                            }
                            SHGselector_pictureBox.Visible = true;
                            break;
                    }
                    
                    // Raises the setpoint box's limit to 13000, the same ceiling as the maximum
                    // box, lifting any tighter limit a previous CurrentMax applied, until the next
                    // CurrentMax arrives for the new module.
                    Current_Setpoint_numericUpDown.Maximum = (decimal)13000;
                    // Perform a callback
                    if (moduleSwitchEvent != null)
                    {
                        // paramsList comes from logger, so a module switch also needs logger set.
                        moduleSwitchEvent(logger.paramsList);
                    }
                }
            }
        }

        public decimal TempTarget
        {
            set
            {
                // Incoming values are dropped while the user has the box focused, so typing is not
                // overwritten, and also when outside Minimum..Maximum, since assigning such a
                // Value would throw. Example: 350 exceeds the 300 maximum and is ignored.
                if (!Temp_Setpoint_numericUpDown.Focused && value >= Temp_Setpoint_numericUpDown.Minimum && value <= Temp_Setpoint_numericUpDown.Maximum)
                {
                    tempTarget = (double)value;
                    updating = true;
                    Temp_Setpoint_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal TempActual
        {
            set
            {
                // Shows the reading in bold, forces an immediate repaint with Update, then blocks
                // the calling thread for 50 ms before restoring regular weight, giving a short
                // flash per reading; as it touches controls it has to run on the UI thread.
                Font newFont = new Font(Temp_Actual_label.Font, FontStyle.Bold);
                Font oldFont = new Font(Temp_Actual_label.Font, FontStyle.Regular);
                Temp_Actual_label.Font = newFont;
                tempActual = (double)value;
                // F1 rounds to one decimal: 23.46 shows as 23.5.
                Temp_Actual_label.Text = value.ToString("F1");
                Temp_Actual_label.Update();
                System.Threading.Thread.Sleep(50);
                Temp_Actual_label.Font = oldFont;
            }
        }

        public decimal TempProportional
        {
            set
            {
                // PID gains pass straight through to the matching child control.
                QualeZaTemp_PIDControl.Proportional = value;
            }
        }

        public decimal TempIntegral
        {
            set
            {
                QualeZaTemp_PIDControl.Integral = value;
            }
        }

        public decimal TempDerivative
        {
            set
            {
                QualeZaTemp_PIDControl.Derivative = value;
            }
        }

        public decimal CurrentSetpoint
        {
            set
            {
                // Same focus and range guard as TempTarget; here the upper bound is whatever the
                // latest CurrentMax set, so a setpoint above it is dropped.
                if (!Current_Setpoint_numericUpDown.Focused && value >= Current_Setpoint_numericUpDown.Minimum && value <= Current_Setpoint_numericUpDown.Maximum)
                {
                    currentSetpoint = (double)value;
                    updating = true;
                    Current_Setpoint_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal CurrentActual
        {
            set
            {
                // Same bold flash as TempActual, applied to the current reading label.
                Font newFont = new Font(Temp_Actual_label.Font, FontStyle.Bold);
                Font oldFont = new Font(Temp_Actual_label.Font, FontStyle.Regular);
                Current_Actual_label.Font = newFont;
                currentActual = (double)value;
                Current_Actual_label.Text = value.ToString("F1");
                Current_Actual_label.Update();
                System.Threading.Thread.Sleep(50);
                Current_Actual_label.Font = oldFont;
            }
        }

        public decimal CurrentMax
        {
            set
            {
                // Checked against the maximum box's own range, 0 to 13000 from the designer.
                if (!Current_Max_numericUpDown.Focused && value >= Current_Max_numericUpDown.Minimum && value <= Current_Max_numericUpDown.Maximum)
                {
                    currentMax = (double)value;
                    updating = true;
                    Current_Max_numericUpDown.Value = value;
                    // The setpoint's upper bound follows the maximum, so the spin box cannot go
                    // past the current limit for this module. A setpoint it clamps is not sent.
                    Current_Setpoint_numericUpDown.Maximum = Current_Max_numericUpDown.Value;
                    updating = false;
                }
            }
        }

        public decimal CurrentProportional
        {
            set
            {
                QualeZaCurrent_PIDControl.Proportional = value;
            }
        }

        public decimal CurrentIntegral
        {
            set
            {
                QualeZaCurrent_PIDControl.Integral = value;
            }
        }

        public decimal CurrentDerivative
        {
            set
            {
                QualeZaCurrent_PIDControl.Derivative = value;
            }
        }

        public decimal LightLoopSetpoint
        {
            set
            {
                // The range here is 0 to 65520 with three decimals, as set in the designer.
                if (!LightLoop_Setpoint_numericUpDown.Focused && value >= LightLoop_Setpoint_numericUpDown.Minimum && value <= LightLoop_Setpoint_numericUpDown.Maximum)
                {
                    lightLoopSetpoint = (double)value;
                    updating = true;
                    LightLoop_Setpoint_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal PDOut
        {
            set
            {
                Font newFont = new Font(PDOut_label.Font, FontStyle.Bold);
                Font oldFont = new Font(PDOut_label.Font, FontStyle.Regular);
                PDOut_label.Font = newFont;
                pDOut = (double)value;
                // F3 keeps three decimals to match the setpoint's precision: 1.2346 shows as
                // 1.235.
                PDOut_label.Text = value.ToString("F3");
                PDOut_label.Update();
                System.Threading.Thread.Sleep(50);
                PDOut_label.Font = oldFont;
            }
        }

        public decimal LightLoopProportional
        {
            set
            {
                QualeZaLightLoop_PIDControl.Proportional = value;
            }
        }

        public decimal LightLoopIntegral
        {
            set
            {
                QualeZaLightLoop_PIDControl.Integral = value;
            }
        }

        public decimal LightLoopDerivative
        {
            set
            {
                QualeZaLightLoop_PIDControl.Derivative = value;
            }
        }

        #endregion

        #region Graphics Update

        /// <summary>
        /// Called with connect to set the modules operating modes
        /// </summary>
        public void SetModuleMode(GrouseModule module, GrouseModuleMode mode)
        {
            // Modes are stored per module so SetModuleStage can label each button later; call this
            // before SetModuleStage, or the button shows the description of the field's default
            // mode. Only the selected module updates the combo box.
            switch (module)
            {
                case GrouseModule.SBR:		SBRMode		  = mode;	break;
                case GrouseModule.PreAmp1:	PreAmp1Mode	  = mode;	break;
                case GrouseModule.PreAmp2:	PreAmp2Mode	  = mode;	break;
                case GrouseModule.Amp:		AmpMode		  = mode;	break;
                case GrouseModule.SHG:		SHGMode		  = mode;	break;
            }
            // Set the mode for visible control
            if(module==CurrentModule)
                Mode_comboBox.SelectedIndex = (int)mode;
        }

        /// <summary>
        /// Called on connect update to show modules that are on
        /// </summary>
        public void SetModuleStage(GrouseModule module, bool onOff)
        {
            // A module that is on shows its stored mode's description on its button and its output
            // marker; SHG has no output marker, so only its text changes.
            switch (module)
            {
                case GrouseModule.SBR:
                    SBR_button.Text = onOff ? GetDescription(SBRMode) : "Off";
                    SBROut_pictureBox.Visible = onOff;
                    break;
                case GrouseModule.PreAmp1:
                    PreAmp1_button.Text = onOff ? GetDescription(PreAmp1Mode) : "Off";
                    PreAmp1Out_pictureBox.Visible = onOff;
                    break;
                case GrouseModule.PreAmp2:
                    PreAmp2_button.Text = onOff ? GetDescription(PreAmp2Mode) : "Off";
                    PreAmp2Out_pictureBox.Visible = onOff;
                    break;
                case GrouseModule.Amp:
                    PowerAmp_button.Text = onOff ? GetDescription(AmpMode) : "Off";
                    AmpOut_pictureBox.Visible = onOff;
                    break;
                case GrouseModule.SHG:
                    SHG_button.Text = onOff ? GetDescription(SHGMode) : "Off";
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Guards the ValueChanged handlers during programmatic writes; only the property setters
        /// toggle it.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Per-module modes written by SetModuleMode and read by SetModuleStage for the button
        /// text.
        /// </summary>
        GrouseModuleMode SBRMode, PreAmp1Mode, PreAmp2Mode, AmpMode, SHGMode;
        double tempTarget, tempActual;
        double currentSetpoint, currentActual, currentMax;
        double lightLoopSetpoint;
        double pDOut;

        public string GetDescription(GrouseModuleMode theEnum)
        {
            // Looks up the enum member by name and returns its first DescriptionAttribute text,
            // falling back to the member name when none is present.
            System.Reflection.FieldInfo fi = theEnum.GetType().GetField(theEnum.ToString());
            System.ComponentModel.DescriptionAttribute[] attributes =
                (System.ComponentModel.DescriptionAttribute[])fi.GetCustomAttributes(
                typeof(System.ComponentModel.DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            return theEnum.ToString();
        }



    }
}
