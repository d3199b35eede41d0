/*
 * Shows and edits device settings in a user control, in both directions. The host pushes polled
 * values in through write-only setters. Each setter caches the value and writes its NumericUpDown
 * with updating raised, so the ValueChanged and CheckedChanged handlers do not echo it back. User
 * edits reach the device as text commands through logger.iSerial.SendCommand, each prefixed with
 * devicePrefix, which OnConnection chooses from the serial prompt. Load asks for the firmware
 * version once, and the resulting seedVersion decides the set point label and how LL_SP values are
 * scaled when sent. KeyPress handlers move focus from box to box on Enter.
 */
using System;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

namespace PtarmiganGui
{
    public partial class PtarmiganControl : UserControl
    {
        //  Private variables
        private double lBO1Target;
        /// <summary>
        /// Cached copies of the last values the setters accepted; a value dropped by a range or
        /// focus check leaves these unchanged.
        /// </summary>
        private double lD1Actual;
        /// <summary>
        /// Each of these fields is assigned by the setter whose name it shares, inside that
        /// setter's guard. Commands sent to the device read the NumericUpDown's Value, never these
        /// fields, so the box is what counts for a send.
        /// </summary>
        private double lBO2Target;
        private double lD2Actual;
        private double tEC1Proportional;
        private double tEC1Integral;
        private double tEC1Derivative;
        private double tEC2Proportional;
        private double tEC2Integral;
        private double tEC2Derivative;
        private double lBO1Proportional;
        private double lBO1Integral;
        private double lBO1Derivative;
        private double lBO2Proportional;
        private double lBO2Integral;
        private double lBO2Derivative;
        private double lD1Proportional;
        private double lD1Integral;
        private double lD1Derivative;
        private double lD2Proportional;
        private double lD2Integral;
        private double lD2Derivative;
        private double lD1CurrentSetpoint;
        private double lD1MaxCurrent;
        private double lD1Step;
        private double lD2CurrentSetpoint;
        private double lD2MaxCurrent;
        private double lD2Step;
        /// <summary>
        /// Light loop values cached by the LL setters. LLSetpoint caches the value exactly as
        /// shown, not the 21845-scaled count that firmware below version 4 is sent when the user
        /// edits the box.
        /// </summary>
        private double lLProportional;
        private double lLIntegral;
        private double lLDerivative;
        private double lLProportionalRamp;
        private double lLIntegralRamp;
        private double lLCurrent;
        private double lLSetpoint;
        private double lLDriveRateRamping;
        private double lLDriveRateLocked;
        private int operatingMode;
        private int tEC1Current;

        //  Constructor
        public PtarmiganControl()
        {
            // Creates the designer's child controls. The setters, ToggleControls and SeedConfig
            // all dereference those controls, so none of them may run before this constructor
            // finishes.
            InitializeComponent();
        }

        //  Read firmware version and adjust set point display
        private void PtarmiganControl_Load(object sender, EventArgs e)
        {
            //  Get firmware versions
            string response = string.Empty;
            // With no logger assigned, as when the control is hosted in the designer, the query is
            // skipped and response keeps its initial value.
            if (logger != null)
            {
                // devicePrefix is still empty here unless OnConnection has already run, in which
                // case the query goes out without a prefix.
                logger.iSerial.GetParam(devicePrefix + "?SV", out response);
            }
            // Only the first comma-separated field is used. A reply of 4.2,1.0 splits into 4.2 and
            // 1.0, and only 4.2 is parsed.
            string[] seedVersions = response.Split(',');
            if (seedVersions != null)
            {
                // InvariantCulture makes a period the decimal separator whatever the machine
                // culture. If the field is not a number, Convert throws and the empty catch leaves
                // seedVersion at its previous value, zero on a fresh control, which selects the
                // early label below.
                try { seedVersion = Convert.ToDouble(seedVersions[0], CultureInfo.InvariantCulture); }
                catch { }
            }
            else { seedVersion = 0; }

            //  Early firmware versions take the set point as a raw value rather than a voltage
            if (seedVersion < 4)
            {
                // This label is chosen only at load. seedVersion is public, so a later change to
                // it does not relabel the box.
                groupBox42.Text = "Set Point";
            }
            else
            {
                // Versions of 4 and above, such as 4.0 or 5.1, get the voltage label. The LL_SP
                // handler sends typed values unscaled for the same versions, so label and scaling
                // agree as long as seedVersion is not changed after load.
                groupBox42.Text = "Set Point Voltage(V)";
            }
        }

        //  Turn on or off controls
        public void ToggleControls(bool OnOff)
        {
            // Disabled boxes cannot take focus, so while controls are switched off every setter's
            // Focused check passes and polled values keep appearing in them. Passing true again
            // restores editing, subject to any group box SeedConfig has disabled.
            LD1_Temp_Target_numericUpDown.Enabled = OnOff;
            LD2_Temp_Target_numericUpDown.Enabled = OnOff;
            TEC1_prop_numericUpDown.Enabled = OnOff;
            TEC1_integral_numericUpDown.Enabled = OnOff;
            TEC1_differential_numericUpDown.Enabled = OnOff;
            TEC2_prop_numericUpDown.Enabled = OnOff;
            TEC2_integral_numericUpDown.Enabled = OnOff;
            TEC2_differential_numericUpDown.Enabled = OnOff;
            LD1_Proportional_numericUpDown.Enabled = OnOff;
            LD1_Integral_numericUpDown.Enabled = OnOff;
            LD1_Derivative_numericUpDown.Enabled = OnOff;
            LD2_Proportional_numericUpDown.Enabled = OnOff;
            LD2_Integral_numericUpDown.Enabled = OnOff;
            LD2_Derivative_numericUpDown.Enabled = OnOff;
            LD1_prop_ramp_numericUpDown.Enabled = OnOff;
            LD1_integral_ramp_numericUpDown.Enabled = OnOff;
            LD2_prop_ramp_numericUpDown.Enabled = OnOff;
            LD2_integral_ramp_numericUpDown.Enabled = OnOff;
            LD1_Current_Setpoint_numericUpDown.Enabled = OnOff;
            LD1_Max_I_numericUpDown.Enabled = OnOff;
            LD1_Step_numericUpDown.Enabled = OnOff;
            LD2_Current_Setpoint_numericUpDown.Enabled = OnOff;
            LD2_Max_I_numericUpDown.Enabled = OnOff;
            LD2_Step_numericUpDown.Enabled = OnOff;
            LL_P_numericUpDown.Enabled = OnOff;
            LL_I_numericUpDown.Enabled = OnOff;
            LL_D_numericUpDown.Enabled = OnOff;
            LL_RP_numericUpDown.Enabled = OnOff;
            LL_RI_numericUpDown.Enabled = OnOff;
            LL_Current_numericUpDown.Enabled = OnOff;
            LL_SP_numericUpDown.Enabled = OnOff;
            LL_DR_R_numericUpDown.Enabled = OnOff;
            LL_DR_L_numericUpDown.Enabled = OnOff;
            // Dynamic light loop stays disabled whatever OnOff is. The read-only readouts are not
            // touched here and keep their designer setting of Enabled = false.
            DynamicLL_radioButton.Enabled = false;
            // The two fixed modes follow OnOff, so modes 2 and 3 can be picked by hand only while
            // controls are on. OperatingMode can still check any of the three buttons in code.
            FixedLL_radioButton.Enabled = OnOff;
            FixedCL_radioButton.Enabled = OnOff;
        }

        //  Seed config
        public int SeedConfig
        {
            // Set-only, and each case just assigns Enabled on the same four group boxes, so
            // repeating a call with the same value changes nothing.
            set
            {
                // Values other than 1 and 2 leave the LD2 groups as they are. Disabling a group
                // box disables its children, so ToggleControls(true) cannot make LD2 inputs usable
                // while config 1 holds.
                switch (value)
                {
                    default:
                        break;
                    // Polled LD2 values still land in these boxes while their groups are disabled,
                    // because a disabled box cannot hold focus and so never blocks the setters.
                    case 1:
                        LBO2_Temp_groupBox.Enabled = false;
                        TEC2_groupBox.Enabled = false;
                        LBO2_PID_groupBox.Enabled = false;
                        LD2_Current_Control_groupBox.Enabled = false;
                        break;
                    case 2:
                        LBO2_Temp_groupBox.Enabled = true;
                        TEC2_groupBox.Enabled = true;
                        LBO2_PID_groupBox.Enabled = true;
                        LD2_Current_Control_groupBox.Enabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Every value setter here is write-only and takes decimal, so it compares directly with
        /// NumericUpDown.Minimum and Maximum without conversion. None checks InvokeRequired, so the
        /// host must call them on the UI thread that owns the controls.
        /// </summary>
        public decimal LBO1Target
        {
            set
            {
                // Skips the write while the user has focus in the box, so a polled value cannot
                // overwrite a half-typed entry. Also drops values outside Minimum..Maximum, since
                // assigning those to NumericUpDown.Value throws ArgumentOutOfRangeException. A
                // dropped value leaves the cached field unchanged too.
                if (!LD1_Temp_Target_numericUpDown.Focused && value >= LD1_Temp_Target_numericUpDown.Minimum && value <= LD1_Temp_Target_numericUpDown.Maximum)
                {
                    // The value is cached before the write. For example, 25.5 inside the box's
                    // range is stored as 25.5 and then shown, and no DL1T command goes out for it.
                    lBO1Target = (double)value;
                    updating = true;
                    LD1_Temp_Target_numericUpDown.Value = value;
                    // updating drops back to false at once, so a user edit made after this setter
                    // returns is sent normally.
                    updating = false;
                }
            }
        }

        public decimal LD1Actual
        {
            set
            {
                if (!LD1_Temp_Actual_numericUpDown.Focused && value >= LD1_Temp_Actual_numericUpDown.Minimum && value <= LD1_Temp_Actual_numericUpDown.Maximum)
                {
                    // Shows a fresh reading in bold for one forced repaint. Update() paints
                    // synchronously, then Sleep(50) holds the bold on screen before the font
                    // reverts. The sleep blocks the UI thread, so the six readouts that do this
                    // cost about 300 ms per full refresh.
                    Font boldFont = new Font(LD1_Temp_Actual_numericUpDown.Font, System.Drawing.FontStyle.Bold);
                    // Both fonts derive from the box's current font, which the previous accepted
                    // reading reset to regular, so bold does not stack across calls.
                    Font regularFont = new Font(LD1_Temp_Actual_numericUpDown.Font, System.Drawing.FontStyle.Regular);
                    LD1_Temp_Actual_numericUpDown.Font = boldFont;
                    lD1Actual = (double)value;
                    updating = true;
                    LD1_Temp_Actual_numericUpDown.Value = value;
                    updating = false;
                    // Painting is forced here because the message loop cannot run during the
                    // Sleep. Without this call the bold style would be replaced before it ever
                    // reached the screen.
                    LD1_Temp_Actual_numericUpDown.Update();
                    System.Threading.Thread.Sleep(50);
                    // Restoring the regular font keeps the next call's fonts based on regular. A
                    // reading dropped by the guard leaves the font untouched.
                    LD1_Temp_Actual_numericUpDown.Font = regularFont;
                }

            }
        }

        /// <summary>
        /// While SeedConfig 1 holds, this box sits in a disabled group and cannot have focus, so
        /// polled targets still show in it.
        /// </summary>
        public decimal LBO2Target
        {
            set
            {
                if (!LD2_Temp_Target_numericUpDown.Focused && value >= LD2_Temp_Target_numericUpDown.Minimum && value <= LD2_Temp_Target_numericUpDown.Maximum)
                {
                    // Same order as LBO1Target: cache the value, then write the box with updating
                    // raised so the DL2T handler stays quiet.
                    lBO2Target = (double)value;
                    updating = true;
                    LD2_Temp_Target_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LD2Actual
        {
            set
            {
                if (!LD2_Temp_Actual_numericUpDown.Focused && value >= LD2_Temp_Actual_numericUpDown.Minimum && value <= LD2_Temp_Actual_numericUpDown.Maximum)
                {
                    // Same bold flash as LD1Actual on the LD2 temperature readout. Together the
                    // two temperature readings block the UI thread for about 100 ms.
                    Font boldFont = new Font(LD2_Temp_Actual_numericUpDown.Font, System.Drawing.FontStyle.Bold);
                    Font regularFont = new Font(LD2_Temp_Actual_numericUpDown.Font, System.Drawing.FontStyle.Regular);
                    LD2_Temp_Actual_numericUpDown.Font = boldFont;
                    lD2Actual = (double)value;
                    updating = true;
                    LD2_Temp_Actual_numericUpDown.Value = value;
                    updating = false;
                    LD2_Temp_Actual_numericUpDown.Update();
                    System.Threading.Thread.Sleep(50);
                    LD2_Temp_Actual_numericUpDown.Font = regularFont;
                }
            }
        }

        public decimal TEC1Proportional
        {
            set
            {
                if (!TEC1_prop_numericUpDown.Focused && value >= TEC1_prop_numericUpDown.Minimum && value <= TEC1_prop_numericUpDown.Maximum)
                {
                    // With updating raised, the TEC1_prop handler skips TDL1P, so a polled gain is
                    // shown but not sent back to the device.
                    tEC1Proportional = (double)value;
                    updating = true;
                    TEC1_prop_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal TEC1Integral
        {
            set
            {
                if (!TEC1_integral_numericUpDown.Focused && value >= TEC1_integral_numericUpDown.Minimum && value <= TEC1_integral_numericUpDown.Maximum)
                {
                    // The guarded write keeps TDL1I from echoing the polled integral gain.
                    tEC1Integral = (double)value;
                    updating = true;
                    TEC1_integral_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal TEC1Derivative
        {
            set
            {
                if (!TEC1_differential_numericUpDown.Focused && value >= TEC1_differential_numericUpDown.Minimum && value <= TEC1_differential_numericUpDown.Maximum)
                {
                    // The box is named differential. Its handler sends TDL1D, which this write
                    // suppresses.
                    tEC1Derivative = (double)value;
                    updating = true;
                    TEC1_differential_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal TEC2Proportional
        {
            set
            {
                if (!TEC2_prop_numericUpDown.Focused && value >= TEC2_prop_numericUpDown.Minimum && value <= TEC2_prop_numericUpDown.Maximum)
                {
                    // The guarded write keeps TDL2P from echoing. While SeedConfig 1 holds, the
                    // TEC2 box is still updated, because its group can no longer be focused.
                    tEC2Proportional = (double)value;
                    updating = true;
                    TEC2_prop_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal TEC2Integral
        {
            set
            {
                if (!TEC2_integral_numericUpDown.Focused && value >= TEC2_integral_numericUpDown.Minimum && value <= TEC2_integral_numericUpDown.Maximum)
                {
                    // Suppresses TDL2I for the polled value.
                    tEC2Integral = (double)value;
                    updating = true;
                    TEC2_integral_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal TEC2Derivative
        {
            set
            {
                if (!TEC2_differential_numericUpDown.Focused && value >= TEC2_differential_numericUpDown.Minimum && value <= TEC2_differential_numericUpDown.Maximum)
                {
                    // Suppresses TDL2D for the polled value.
                    tEC2Derivative = (double)value;
                    updating = true;
                    TEC2_differential_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LBO1Proportional
        {
            set
            {
                if (!LD1_Proportional_numericUpDown.Focused && value >= LD1_Proportional_numericUpDown.Minimum && value <= LD1_Proportional_numericUpDown.Maximum)
                {
                    // Writes the box whose handler sends D1CP. That send is suppressed here, so
                    // only a user edit produces a D1CP command.
                    lBO1Proportional = (double)value;
                    updating = true;
                    LD1_Proportional_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LBO1Integral
        {
            set
            {
                if (!LD1_Integral_numericUpDown.Focused && value >= LD1_Integral_numericUpDown.Minimum && value <= LD1_Integral_numericUpDown.Maximum)
                {
                    // Feeds the box behind D1CI. The range check keeps out-of-range gains from
                    // throwing in the Value assignment.
                    lBO1Integral = (double)value;
                    updating = true;
                    LD1_Integral_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LBO1Derivative
        {
            set
            {
                if (!LD1_Derivative_numericUpDown.Focused && value >= LD1_Derivative_numericUpDown.Minimum && value <= LD1_Derivative_numericUpDown.Maximum)
                {
                    // Feeds the box behind D1CD, with the echo suppressed.
                    lBO1Derivative = (double)value;
                    updating = true;
                    LD1_Derivative_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LBO2Proportional
        {
            set
            {
                if (!LD2_Proportional_numericUpDown.Focused && value >= LD2_Proportional_numericUpDown.Minimum && value <= LD2_Proportional_numericUpDown.Maximum)
                {
                    // Feeds the box behind D2CP, with the echo suppressed.
                    lBO2Proportional = (double)value;
                    updating = true;
                    LD2_Proportional_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LBO2Integral
        {
            set
            {
                if (!LD2_Integral_numericUpDown.Focused && value >= LD2_Integral_numericUpDown.Minimum && value <= LD2_Integral_numericUpDown.Maximum)
                {
                    // Feeds the box behind D2CI, with the echo suppressed.
                    lBO2Integral = (double)value;
                    updating = true;
                    LD2_Integral_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LBO2Derivative
        {
            set
            {
                if (!LD2_Derivative_numericUpDown.Focused && value >= LD2_Derivative_numericUpDown.Minimum && value <= LD2_Derivative_numericUpDown.Maximum)
                {
                    // Feeds the box behind D2CD, with the echo suppressed.
                    lBO2Derivative = (double)value;
                    updating = true;
                    LD2_Derivative_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LD1Proportional
        {
            set
            {
                if (!LD1_prop_ramp_numericUpDown.Focused && value >= LD1_prop_ramp_numericUpDown.Minimum && value <= LD1_prop_ramp_numericUpDown.Maximum)
                {
                    // Writes the LD1 ramp proportional box, whose handler sends D1RP. The guarded
                    // write keeps that command from going out.
                    lD1Proportional = (double)value;
                    updating = true;
                    LD1_prop_ramp_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LD1Integral
        {
            set
            {
                if (!LD1_integral_ramp_numericUpDown.Focused && value >= LD1_integral_ramp_numericUpDown.Minimum && value <= LD1_integral_ramp_numericUpDown.Maximum)
                {
                    // Writes the LD1 ramp integral box, the source of D1RI.
                    lD1Integral = (double)value;
                    updating = true;
                    LD1_integral_ramp_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LD1Derivative
        {
            set
            {
                // Only cached. No control shows this value and nothing is sent.
                lD1Derivative = (double)value;
            }
        }

        public decimal LD2Proportional
        {
            set
            {
                if (!LD2_prop_ramp_numericUpDown.Focused && value >= LD2_prop_ramp_numericUpDown.Minimum && value <= LD2_prop_ramp_numericUpDown.Maximum)
                {
                    // Writes the LD2 ramp proportional box, the source of D2RP.
                    lD2Proportional = (double)value;
                    updating = true;
                    LD2_prop_ramp_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LD2Integral
        {
            set
            {
                if (!LD2_integral_ramp_numericUpDown.Focused && value >= LD2_integral_ramp_numericUpDown.Minimum && value <= LD2_integral_ramp_numericUpDown.Maximum)
                {
                    // Writes the LD2 ramp integral box, the source of D2RI.
                    lD2Integral = (double)value;
                    updating = true;
                    LD2_integral_ramp_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LD2Derivative
        {
            set
            {
                // Only cached, as for LD1.
                lD2Derivative = (double)value;
            }
        }

        public decimal LD1CurrentSetpoint
        {
            set
            {
                if (!LD1_Current_Setpoint_numericUpDown.Focused && value >= LD1_Current_Setpoint_numericUpDown.Minimum && value <= LD1_Current_Setpoint_numericUpDown.Maximum)
                {
                    // Writes the box behind IDL1I, so a polled setpoint is displayed without being
                    // sent back as a new one.
                    lD1CurrentSetpoint = (double)value;
                    updating = true;
                    LD1_Current_Setpoint_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LD1CurrentActual
        {
            set
            {
                if (!LD1_Current_Actual_numericUpDown.Focused && value >= LD1_Current_Actual_numericUpDown.Minimum && value <= LD1_Current_Actual_numericUpDown.Maximum)
                {
                    Font boldFont = new Font(LD1_Current_Actual_numericUpDown.Font, System.Drawing.FontStyle.Bold);
                    Font regularFont = new Font(LD1_Current_Actual_numericUpDown.Font, System.Drawing.FontStyle.Regular);
                    LD1_Current_Actual_numericUpDown.Font = boldFont;
                    // The raw reading is in hundredths of a mA, so 12345 shows as 123.45. The
                    // range check runs on the raw value: raw 0..100000 is accepted and shows as at
                    // most 1000.00.
                    lD1Actual = (double)value / 100;
                    updating = true;
                    // Decimal division is exact here. A raw reading of 250 becomes 2.5 with no
                    // binary rounding before it reaches the box.
                    LD1_Current_Actual_numericUpDown.Value = value / 100;
                    updating = false;
                    LD1_Current_Actual_numericUpDown.Update();
                    System.Threading.Thread.Sleep(50);
                    LD1_Current_Actual_numericUpDown.Font = regularFont;
                }
            }
        }

        public decimal LD1MaxCurrent
        {
            set
            {
                if (!LD1_Max_I_numericUpDown.Focused && value >= LD1_Max_I_numericUpDown.Minimum && value <= LD1_Max_I_numericUpDown.Maximum)
                {
                    // Writes the box behind IDL1MAX, with the echo suppressed.
                    lD1MaxCurrent = (double)value;
                    updating = true;
                    LD1_Max_I_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LD1Step
        {
            set
            {
                if (!LD1_Step_numericUpDown.Focused && value >= LD1_Step_numericUpDown.Minimum && value <= LD1_Step_numericUpDown.Maximum)
                {
                    // Writes the box behind D1STEP, with the echo suppressed. The setter's own
                    // range check applies whatever bounds the box has.
                    lD1Step = (double)value;
                    updating = true;
                    LD1_Step_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LD2CurrentSetpoint
        {
            set
            {
                if (!LD2_Current_Setpoint_numericUpDown.Focused && value >= LD2_Current_Setpoint_numericUpDown.Minimum && value <= LD2_Current_Setpoint_numericUpDown.Maximum)
                {
                    // Writes the box behind IDL2I, with the echo suppressed.
                    lD2CurrentSetpoint = (double)value;
                    updating = true;
                    LD2_Current_Setpoint_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LD2CurrentActual
        {
            set
            {
                if (!LD2_Current_Actual_numericUpDown.Focused && value >= LD2_Current_Actual_numericUpDown.Minimum && value <= LD2_Current_Actual_numericUpDown.Maximum)
                {
                    Font boldFont = new Font(LD2_Current_Actual_numericUpDown.Font, System.Drawing.FontStyle.Bold);
                    Font regularFont = new Font(LD2_Current_Actual_numericUpDown.Font, System.Drawing.FontStyle.Regular);
                    LD2_Current_Actual_numericUpDown.Font = boldFont;
                    // Same scaling as LD1: raw hundredths of a mA, range-checked before dividing
                    // by 100.
                    lD2Actual = (double)value / 100;
                    updating = true;
                    // A raw reading of 98765 shows as 987.65, following the same hundredths
                    // scaling as LD1.
                    LD2_Current_Actual_numericUpDown.Value = value / 100;
                    updating = false;
                    LD2_Current_Actual_numericUpDown.Update();
                    System.Threading.Thread.Sleep(50);
                    LD2_Current_Actual_numericUpDown.Font = regularFont;
                }
            }
        }

        public decimal LD2MaxCurrent
        {
            set
            {
                if (!LD2_Max_I_numericUpDown.Focused && value >= LD2_Max_I_numericUpDown.Minimum && value <= LD2_Max_I_numericUpDown.Maximum)
                {
                    // Writes the box behind IDL2MAX, with the echo suppressed.
                    lD2MaxCurrent = (double)value;
                    updating = true;
                    LD2_Max_I_numericUpDown.Value = value;
                    updating = false;
                }
            }
        }

        public decimal LD2Step
        {
            set
            {
                if (!LD2_Step_numericUpDown.Focused && value >= LD2_Step_numericUpDown.Minimum && value <= LD2_Step_numericUpDown.Maximum)
                {
                    // From here on the setters write the control first and cache afterwards. The
                    // guard has already ruled out an out-of-range throw, so the cached value
                    // always matches the one shown.
                    updating = true;
                    LD2_Step_numericUpDown.Value = value;
                    updating = false;
                    lD2Step = (double)value;
                }
            }
        }

        public decimal LLProportional
        {
            set
            {
                if (!LL_P_numericUpDown.Focused && value >= LL_P_numericUpDown.Minimum && value <= LL_P_numericUpDown.Maximum)
                {
                    // Writes the box behind LLCP, with the echo suppressed.
                    updating = true;
                    LL_P_numericUpDown.Value = value;
                    updating = false;
                    lLProportional = (double)value;
                }
            }
        }

        public decimal LLIntegral
        {
            set
            {
                if (!LL_I_numericUpDown.Focused && value >= LL_I_numericUpDown.Minimum && value <= LL_I_numericUpDown.Maximum)
                {
                    // Writes the box behind LLCI, with the echo suppressed.
                    updating = true;
                    LL_I_numericUpDown.Value = value;
                    updating = false;
                    lLIntegral = (double)value;
                }
            }
        }

        public decimal LLDerivative
        {
            set
            {
                if (!LL_D_numericUpDown.Focused && value >= LL_D_numericUpDown.Minimum && value <= LL_D_numericUpDown.Maximum)
                {
                    // Writes the box behind LLCD, with the echo suppressed.
                    updating = true;
                    LL_D_numericUpDown.Value = value;
                    updating = false;
                    lLDerivative = (double)value;
                }
            }
        }

        public decimal LLProportionalRamp
        {
            set
            {
                if (!LL_RP_numericUpDown.Focused && value >= LL_RP_numericUpDown.Minimum && value <= LL_RP_numericUpDown.Maximum)
                {
                    // Writes the box behind LLRP, with the echo suppressed.
                    updating = true;
                    LL_RP_numericUpDown.Value = value;
                    updating = false;
                    lLProportionalRamp = (double)value;
                }
            }
        }

        public decimal LLIntegralRamp
        {
            set
            {
                if (!LL_RI_numericUpDown.Focused && value >= LL_RI_numericUpDown.Minimum && value <= LL_RI_numericUpDown.Maximum)
                {
                    // Writes the box behind LLRI, with the echo suppressed.
                    updating = true;
                    LL_RI_numericUpDown.Value = value;
                    updating = false;
                    lLIntegralRamp = (double)value;
                }
            }
        }

        public decimal LLCurrent
        {
            set
            {
                if (!LL_Current_numericUpDown.Focused && value >= LL_Current_numericUpDown.Minimum && value <= LL_Current_numericUpDown.Maximum)
                {
                    // Writes the box behind LLD1I, with the echo suppressed.
                    updating = true;
                    LL_Current_numericUpDown.Value = value;
                    updating = false;
                    lLCurrent = (double)value;
                }
            }
        }

        public decimal LLSetpoint
        {
            set
            {
                if (!LL_SP_numericUpDown.Focused && value >= LL_SP_numericUpDown.Minimum && value <= LL_SP_numericUpDown.Maximum)
                {
                    // The value is shown and cached as given. The 21845 factor is applied only by
                    // the handler, only for firmware below version 4, and only when the user edits
                    // the box.
                    updating = true;
                    LL_SP_numericUpDown.Value = value;
                    updating = false;
                    lLSetpoint = (double)value;
                }
            }
        }

        public decimal LLDriveRateRamping
        {
            set
            {
                if (!LL_DR_R_numericUpDown.Focused && value >= LL_DR_R_numericUpDown.Minimum && value <= LL_DR_R_numericUpDown.Maximum)
                {
                    // Writes the box behind LLRStep, with the echo suppressed.
                    updating = true;
                    LL_DR_R_numericUpDown.Value = value;
                    updating = false;
                    lLDriveRateRamping = (double)value;
                }
            }
        }

        public decimal LLDriveRateLocked
        {
            set
            {
                if (!LL_DR_L_numericUpDown.Focused && value >= LL_DR_L_numericUpDown.Minimum && value <= LL_DR_L_numericUpDown.Maximum)
                {
                    // Writes the box behind LLCStep, with the echo suppressed.
                    updating = true;
                    LL_DR_L_numericUpDown.Value = value;
                    updating = false;
                    lLDriveRateLocked = (double)value;
                }
            }
        }

        /// <summary>
        /// The numbers match the MODE=n commands the radio handlers send: 1 for DynamicLL, 2 for
        /// FixedLL and 3 for FixedCL.
        /// </summary>
        public int OperatingMode
        {
            set
            {
                // Stored before the switch, so an unknown mode is kept even though no button
                // changes. Modes 1..3 check the matching radio button with updating set, so the
                // device is not sent back the mode it just reported.
                operatingMode = value;
                switch (value)
                {
                    default:
                        break;
                    case 1:
                        updating = true;
                        // Setting Checked in code raises CheckedChanged but not Click, so only the
                        // CheckedChanged handlers need the updating guard. DynamicLL can be
                        // checked here even though ToggleControls keeps it disabled.
                        DynamicLL_radioButton.Checked = true;
                        updating = false;
                        break;
                    case 2:
                        updating = true;
                        // Without updating, the FixedLL CheckedChanged handler would send MODE=2
                        // straight back to the device that reported it.
                        FixedLL_radioButton.Checked = true;
                        updating = false;
                        break;
                    case 3:
                        updating = true;
                        // The same guard silences the FixedCL handler, which would otherwise send
                        // MODE=3.
                        FixedCL_radioButton.Checked = true;
                        updating = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Takes an int rather than a decimal, unlike the value setters, so each comparison and the
        /// write cast it. The int-to-decimal cast is exact, so no reading is rounded.
        /// </summary>
        public int TEC1Current
        {
            set
            {
                // The int is cast to decimal to compare with the control's bounds, 0..65535 in the
                // designer. Readings outside that range are dropped.
                if (!TEC1_Current_numericUpDown.Focused && (decimal)value >= TEC1_Current_numericUpDown.Minimum && (decimal)value <= TEC1_Current_numericUpDown.Maximum)
                {
                    Font regularFont = new Font(TEC1_Current_numericUpDown.Font, System.Drawing.FontStyle.Regular);
                    Font boldFont = new Font(TEC1_Current_numericUpDown.Font, System.Drawing.FontStyle.Bold);
                    TEC1_Current_numericUpDown.Font = boldFont;
                    tEC1Current = value;
                    updating = true;
                    // Written inside updating like the other setters. The readout has no handler
                    // shown that sends a command.
                    TEC1_Current_numericUpDown.Value = (decimal)value;
                    updating = false;
                    TEC1_Current_numericUpDown.Update();
                    System.Threading.Thread.Sleep(50);
                    TEC1_Current_numericUpDown.Font = regularFont;
                }
            }
        }
        /// <summary>
        /// Same range check and bold flash as TEC1Current, applied to the TEC2 readout.
        /// </summary>
        public int TEC2Current
        {
            set
            {
                if (!TEC2_Current_numericUpDown.Focused && (decimal)value >= TEC2_Current_numericUpDown.Minimum && (decimal)value <= TEC2_Current_numericUpDown.Maximum)
                {
                    Font regularFont = new Font(TEC2_Current_numericUpDown.Font, System.Drawing.FontStyle.Regular);
                    Font boldFont = new Font(TEC2_Current_numericUpDown.Font, System.Drawing.FontStyle.Bold);
                    TEC2_Current_numericUpDown.Font = boldFont;
                    tEC1Current = value;
                    updating = true;
                    TEC2_Current_numericUpDown.Value = (decimal)value;
                    updating = false;
                    TEC2_Current_numericUpDown.Update();
                    System.Threading.Thread.Sleep(50);
                    TEC2_Current_numericUpDown.Font = regularFont;
                }
            }
        }

        //  Event handlers
        private void LD1_Temp_Target_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // ValueChanged fires both for user edits and for setter writes; only user edits reach
            // the device. logger must be set before the first edit, since this path has no null
            // check.
            if (!updating)
            {
                // The target goes out scaled by 100, so 25.5 °C is sent as 2550. A decimal keeps
                // the scale of its input, so the text can carry trailing zeros such as "2550.00".
                logger.iSerial.SendCommand(devicePrefix + "DL1T=" + (LD1_Temp_Target_numericUpDown.Value * 100).ToString());
            }
        }

        private void LD1_Temp_Target_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter arrives as a carriage return, which equals (char)Keys.Return. e.Handled is not
            // set, so the box still gets the key as well.
            if (e.KeyChar == (char)Keys.Return)
            {
                // When this box loses focus, it commits any typed text, which raises ValueChanged
                // and sends DL1T. From then on, polled targets can overwrite it again.
                LD2_Temp_Target_numericUpDown.Select();
            }
        }

        private void LD2_Temp_Target_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // Same scaling as DL1T. A target of 30.25 held with two decimals gives a product
                // of 3025.00, which is sent as DL2T=3025.00.
                logger.iSerial.SendCommand(devicePrefix + "DL2T=" + (LD2_Temp_Target_numericUpDown.Value * 100).ToString());
            }
        }

        private void LD2_Temp_Target_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD2_Temp_Target_numericUpDown.Select();
            }
        }

        private void TEC1_prop_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // decimal.ToString() follows the current culture, so on a system with a comma
                // separator a gain of 1.25 goes out as "1,25". The same holds for every command
                // built this way.
                logger.iSerial.SendCommand(devicePrefix + "TDL1P=" + TEC1_prop_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void TEC1_prop_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                TEC1_integral_numericUpDown.Select();
            }
        }

        private void TEC1_integral_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // Invariant formatting makes an integral gain of 0.75 go out as TDL1I=0.75 on any
                // machine culture.
                logger.iSerial.SendCommand(devicePrefix + "TDL1I=" + TEC1_integral_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void TEC1_integral_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                TEC1_differential_numericUpDown.Select();
            }
        }

        private void TEC1_differential_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // TDL1D uses the same invariant formatting, so its text does not depend on the
                // machine's regional settings.
                logger.iSerial.SendCommand(devicePrefix + "TDL1D=" + TEC1_differential_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void TEC1_differential_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                TEC2_prop_numericUpDown.Select();
            }
        }

        private void TEC2_prop_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // TDL2P mirrors TDL1P for the second channel.
                logger.iSerial.SendCommand(devicePrefix + "TDL2P=" + TEC2_prop_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void TEC2_prop_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                TEC2_integral_numericUpDown.Select();
            }
        }

        private void TEC2_integral_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // TDL2I mirrors TDL1I for the second channel.
                logger.iSerial.SendCommand(devicePrefix + "TDL2I=" + TEC2_integral_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void TEC2_integral_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                TEC2_differential_numericUpDown.Select();
            }
        }

        private void TEC2_differential_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // TDL2D mirrors TDL1D for the second channel.
                logger.iSerial.SendCommand(devicePrefix + "TDL2D=" + TEC2_differential_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void TEC2_differential_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                // Enter on the last TEC gain wraps back to the LD1 target, closing the focus loop
                // on the temperature tab.
                LD1_Temp_Target_numericUpDown.Select();
            }
        }

        private void LD1_Current_Setpoint_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // Plain ToString formats with the current culture, unlike the gain commands, so a
                // fractional setpoint uses the machine's decimal separator. Whole values such as
                // 150 go out as IDL1I=150 with no separator at all.
                logger.iSerial.SendCommand(devicePrefix + "IDL1I=" + LD1_Current_Setpoint_numericUpDown.Value.ToString());
            }
        }

        private void LD1_Current_Setpoint_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                // Enter moves focus to the next box. The chain on this tab runs LD1 setpoint, LD2
                // setpoint, LD1 max, LD2 max, then the step boxes.
                LD2_Current_Setpoint_numericUpDown.Select();
            }
        }

        private void LD2_Current_Setpoint_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // IDL2I is formatted the same way as IDL1I.
                logger.iSerial.SendCommand(devicePrefix + "IDL2I=" + LD2_Current_Setpoint_numericUpDown.Value.ToString());
            }
        }

        private void LD2_Current_Setpoint_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD1_Max_I_numericUpDown.Select();
            }
        }

        private void LD1_Max_I_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // IDL1MAX is also formatted with the current culture. Whole milliamp limits carry
                // no separator.
                logger.iSerial.SendCommand(devicePrefix + "IDL1MAX=" + LD1_Max_I_numericUpDown.Value.ToString());
            }
        }

        private void LD1_Max_I_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD2_Max_I_numericUpDown.Select();
            }
        }

        private void LD2_Max_I_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // IDL2MAX mirrors IDL1MAX for the second channel.
                logger.iSerial.SendCommand(devicePrefix + "IDL2MAX=" + LD2_Max_I_numericUpDown.Value.ToString());
            }
        }

        private void LD2_Max_I_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD1_Step_numericUpDown.Select();
            }
        }
        private void LD1_Step_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // The control limits the step to 4096..65535, so smaller values never reach the
                // device from here, and the setter drops them too.
                logger.iSerial.SendCommand(devicePrefix + "D1STEP=" + LD1_Step_numericUpDown.Value.ToString());
            }
        }

        private void LD1_Step_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                // The TEC current boxes are disabled, and Select() has no effect on a control that
                // cannot be selected, so Enter here does not move focus.
                TEC1_Current_numericUpDown.Select();
            }
        }
        private void LD2_Step_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // D2STEP is sent as the box's text value with the current culture, the same way as
                // D1STEP.
                logger.iSerial.SendCommand(devicePrefix + "D2STEP=" + LD2_Step_numericUpDown.Value.ToString());
            }
        }

        private void LD2_Step_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                TEC2_Current_numericUpDown.Select();
            }
        }

        private void LD1_Proportional_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // D1CP and the other D1 and D2 gain and ramp commands below use InvariantCulture,
                // so the device always sees a period as the decimal separator.
                logger.iSerial.SendCommand(devicePrefix + "D1CP=" + LD1_Proportional_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LD1_Proportional_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                // The PID tab chain alternates channels: LD1 P, LD2 P, LD1 I, LD2 I, LD1 D and LD2
                // D, then the ramp boxes in the order LD1 P, LD1 I, LD2 P, LD2 I.
                LD2_Proportional_numericUpDown.Select();
            }
        }

        private void LD2_Proportional_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "D2CP=" + LD2_Proportional_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LD2_Proportional_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD1_Integral_numericUpDown.Select();
            }
        }

        private void LD1_Integral_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // D1CI carries the LD1 integral gain set in the PID group.
                logger.iSerial.SendCommand(devicePrefix + "D1CI=" + LD1_Integral_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LD1_Integral_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD2_Integral_numericUpDown.Select();
            }
        }

        private void LD2_Integral_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "D2CI=" + LD2_Integral_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LD2_Integral_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD1_Derivative_numericUpDown.Select();
            }
        }

        private void LD1_Derivative_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // D1CD carries the LD1 derivative gain. Its LD2 counterpart, D2CD, follows below.
                logger.iSerial.SendCommand(devicePrefix + "D1CD=" + LD1_Derivative_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LD1_Derivative_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD2_Derivative_numericUpDown.Select();
            }
        }

        private void LD2_Derivative_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "D2CD=" + LD2_Derivative_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LD2_Derivative_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD1_prop_ramp_numericUpDown.Select();
            }
        }

        private void LD1_prop_ramp_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // D1RP and D1RI carry the LD1 ramp gains. D2RP and D2RI do the same for LD2.
                logger.iSerial.SendCommand(devicePrefix + "D1RP=" + LD1_prop_ramp_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LD1_prop_ramp_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD1_integral_ramp_numericUpDown.Select();
            }
        }

        private void LD1_integral_ramp_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "D1RI=" + LD1_integral_ramp_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LD1_integral_ramp_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD2_prop_ramp_numericUpDown.Select();
            }
        }

        private void LD2_prop_ramp_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "D2RP=" + LD2_prop_ramp_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LD2_prop_ramp_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LD2_integral_ramp_numericUpDown.Select();
            }
        }

        private void LD2_integral_ramp_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "D2RI=" + LD2_integral_ramp_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LD2_integral_ramp_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                // Wraps back to the first LD1 gain, closing the focus loop on the PID tab.
                LD1_Proportional_numericUpDown.Select();
            }
        }

        private void LL_P_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // The light loop gain commands LLCP, LLCI, LLCD, LLRP and LLRI are all formatted
                // invariantly.
                logger.iSerial.SendCommand(devicePrefix + "LLCP=" + LL_P_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LL_P__numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                // Enter on the light loop tab steps through P, I, D, RP, RI, SP, DR_R, DR_L and
                // Current, then back to P.
                LL_I_numericUpDown.Select();
            }
        }

        private void LL_I_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LLCI=" + LL_I_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LL_I__numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LL_D_numericUpDown.Select();
            }
        }

        private void LL_D_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LLCD=" + LL_D_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LL_D_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LL_RP_numericUpDown.Select();
            }
        }

        private void LL_RP_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LLRP=" + LL_RP_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LL_RP_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LL_RI_numericUpDown.Select();
            }
        }

        private void LL_RI_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LLRI=" + LL_RI_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LL_RI__numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                // RI leads to the set point rather than the current box, which comes last in the
                // chain.
                LL_SP_numericUpDown.Select();
            }
        }

        private void LL_SP_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // From version 4 on, the decimal text goes out as typed. seedVersion is read on
                // every send, so changing it after load changes this scaling but not the group box
                // label chosen in Load.
                if (seedVersion < 4)
                {
                    // Firmware before version 4 takes a raw count here. The entry is multiplied by
                    // 21845 and truncated to int, so 3.000 sends 65535 and 1.500 sends 32767
                    // (32767.5 truncated). The largest entry, 65520, gives 1431284400, which still
                    // fits in an int.
                    logger.iSerial.SendCommand(devicePrefix + "LLSP=" + ((int)(LL_SP_numericUpDown.Value * 21845)).ToString());
                }
                else
                {
                    // For version 4 and above, 1.500 goes out as LLSP=1.500, with a period
                    // whatever the machine culture.
                    logger.iSerial.SendCommand(devicePrefix + "LLSP=" + LL_SP_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));

                }
            }
        }

        private void LL_SP__numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LL_DR_R_numericUpDown.Select();
            }
        }

        private void LL_DR_R_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // LLRStep carries the ramping drive rate as current-culture text.
                logger.iSerial.SendCommand(devicePrefix + "LLRStep=" + LL_DR_R_numericUpDown.Value.ToString());
            }
        }

        private void LL_DR_R__numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LL_DR_L_numericUpDown.Select();
            }
        }

        private void LL_DR_L_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // LLCStep carries the locked drive rate, formatted the same way as LLRStep.
                logger.iSerial.SendCommand(devicePrefix + "LLCStep=" + LL_DR_L_numericUpDown.Value.ToString());
            }
        }

        private void LL_DR_L__numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                LL_Current_numericUpDown.Select();
            }
        }

        private void LL_Current_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // LLD1I carries the light loop current as current-culture text, unlike the gains
                // above.
                logger.iSerial.SendCommand(devicePrefix + "LLD1I=" + LL_Current_numericUpDown.Value.ToString());
            }
        }

        private void LL_Current__numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                // Wraps back to the proportional gain, closing the focus loop on the light loop
                // tab.
                LL_P_numericUpDown.Select();
            }
        }

        private void DynamicLL_radioButton_Click(object sender, EventArgs e)
        {
            // Not gated by updating, because Click is raised only by a user click and not by
            // setting Checked in code.
            logger.iSerial.SendCommand(devicePrefix + "MODE=1");
        }

        /// <summary>
        /// These MODE numbers match the cases in OperatingMode, so a mode the device reports checks
        /// the same button that a click on it would send.
        /// </summary>
        private void FixedLL_radioButton_Click(object sender, EventArgs e)
        {
            logger.iSerial.SendCommand(devicePrefix + "MODE=2");
        }

        private void FixedCL_radioButton_Click(object sender, EventArgs e)
        {
            logger.iSerial.SendCommand(devicePrefix + "MODE=3");
        }

        private void FixedLL_radioButton_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires on the button being unchecked, so Checked is tested and
            // only the newly selected mode is sent. updating keeps OperatingMode's checks in code
            // from echoing.
            if (!updating && FixedLL_radioButton.Checked)
            {
                logger.iSerial.SendCommand(devicePrefix + "MODE=2");
            }
        }

        private void FixedCL_radioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Same rule as FixedLL: only the button that has just become checked sends, and only
            // when the change did not come from OperatingMode.
            if (!updating && FixedCL_radioButton.Checked)
            {
                logger.iSerial.SendCommand(devicePrefix + "MODE=3");
            }
        }

        //  Logger
        public BaseGui.DataLogger logger;
        /// <summary>
        /// Set at load from the first comma-separated field of the version reply; the set point
        /// handler reads it on every send.
        /// </summary>
        public double seedVersion;
        /// <summary>
        /// Set around every programmatic write to a control, so its ValueChanged or CheckedChanged
        /// handler does not echo the value back to the device. Handlers send only while this is
        /// false.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Empty until OnConnection picks one from the prompt.
        /// </summary>
        private string devicePrefix = "";

        //  Serial connection
        public void OnConnection(bool connected, string portName, int baudRate)
        {
            // Connection events can arrive on a non-UI thread. Invoke re-enters this method on the
            // UI thread and blocks the caller until it returns. The IsDisposed check avoids
            // invoking on a disposed control, which would throw.
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed)
                {
                    BaseGui.DataLogger.ConnectionDelegate d = new BaseGui.DataLogger.ConnectionDelegate(OnConnection);
                    // The arguments go in the delegate's parameter order: connected, portName,
                    // baudRate. Invoke returns only after the UI-thread call has set devicePrefix.
                    this.Invoke(d, new object[] { connected, portName, baudRate });
                }
            }
            else
            {
                //  Get device prefix for commands
                if (connected)
                {
                    // Starts empty, so in design mode, where the prompt is not read, the name
                    // check fails and the prefix ends up empty.
                    string deviceName = "";
                    // In the designer the logger is not set, so reading the prompt is skipped and
                    // the prefix falls back to empty.
                    if (!this.DesignMode)
                    {
                        // Upper-casing makes the name check case-insensitive, so any casing of the
                        // expected name in the prompt selects the prefix.
                        deviceName = logger.iSerial.promptText.ToUpper();
                    }
                    // The prefix chosen from the device prompt is put in front of every command
                    // this control sends; any other prompt leaves commands unprefixed. On
                    // disconnect the prefix is left as it was.
                    if (deviceName.Contains("TALISKER"))
                    {
                        // With this prefix, a target edit goes out as SEED:DL1T=... rather than
                        // DL1T=..., and every other handler's command is prefixed the same way.
                        devicePrefix = "SEED:";
                    }
                    else
                    {
                        // Reconnecting to a device whose prompt lacks the expected name clears a
                        // prefix left from an earlier connection.
                        devicePrefix = "";
                    }
                }
            }
        }
    }
}
