/*
 * A WinForms panel for a two-crystal device: two temperature loops (LBO1 and LBO2), a pair of
 * stepper axes, and PID gains plus a sample rate. It sends every user edit to the device as a text
 * command such as "LBO1T=45.5" through logger.iSerial, with devicePrefix in front. The public
 * write-only properties do the reverse: they push device readings into the controls. The shared
 * updating flag stops those programmatic writes from being sent back to the device by the
 * ValueChanged handlers. OnConnection must run on connect before editing, because it picks the
 * command prefix and puts both loops under servo control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO.Ports;
using CommsLibrary;
using BaseGui;
using System.Globalization;

namespace HarmonicsGui
{
    public partial class HarmonicsControl : UserControl
    {
        /// <summary>
        /// Prepended to every command sent. It stays empty until OnConnection finds the marker in
        /// the prompt text, and then it becomes "HARM:".
        /// </summary>
        private string devicePrefix = "";
        /// <summary>
        /// Must be assigned before the first user edit or connection event, since every handler and
        /// the Cooldown setter use logger.iSerial without a null check.
        /// </summary>
        public DataLogger logger;
        /// <summary>
        /// True only while code, not the user, is writing a control value. ValueChanged handlers
        /// test it so a reading from the device does not produce a command back to the device. It
        /// relies on all writes happening on the UI thread.
        /// </summary>
        private bool updating = false;

        public HarmonicsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Turns the three stepper controls on or off together. They start disabled, so nothing on
        /// the stepper tab works until this is called with true.
        /// </summary>
        public void ToggleControls(bool OnOff)
        {
            Stepper1_XPos_numericUpDown.Enabled = OnOff;
            Stepper1_YPos_numericUpDown.Enabled = OnOff;
            Home_Steppers_button.Enabled = OnOff;
        }

        /// <summary>
        /// Mirrors the device's cooldown state without sending COOL, because setting Checked in
        /// code does not raise the Click handler. The value is applied only when it differs from
        /// the current box state.
        /// </summary>
        public bool Cooldown
        {
            set
            {
                if (Cooldown_checkBox.Checked != value)
                {
                    Cooldown_checkBox.Checked = value;
                    if (value == true)
                    {
                        // Unchecking these raises their CheckedChanged handlers, which send
                        // SERVOn=1, disable the DAC boxes and re-enable the cooldown box. This
                        // happens only for a box that was checked.
                        Enable_OpenLoop_01_checkBox.Checked = false;
                        Enable_Openloop_02_checkBox.Checked = false;
                        Openloop_01_groupBox.Enabled = false;
                        Openloop_02_groupBox.Enabled = false;
                    }
                    else
                    {
                        // Re-sends the servo state each checkbox shows. A checked "Disable Servo"
                        // box sends 0 and an unchecked one sends 1, so the device matches the UI
                        // once open-loop becomes available again.
                        logger.iSerial.SendCommand(devicePrefix + "SERVO1=" + (Enable_OpenLoop_01_checkBox.Checked ? "0" : "1"));
                        logger.iSerial.SendCommand(devicePrefix + "SERVO2=" + (Enable_Openloop_02_checkBox.Checked ? "0" : "1"));
                        Openloop_01_groupBox.Enabled = true;
                        Openloop_02_groupBox.Enabled = true;
                    }
                }
            }
        }

        public double LBO1Current
        {
            set
            {
                // Both fonts are derived from the current font, so each call builds them from
                // whatever style is showing.
                Font bold = new Font(LBO1_Current_textBox.Font, FontStyle.Bold);
                Font regular = new Font(LBO1_Current_textBox.Font, FontStyle.Regular);

                LBO1_Current_textBox.Font = bold;
                updating = true;
                // The format "00.00" pads to two integer digits and rounds to two decimals. For
                // example, 7.5 shows as "07.50" and 123.456 as "123.46".
                LBO1_Current_textBox.Text = value.ToString("00.00");
                updating = false;
                // Update forces a repaint now, so the bold text is visible during the 100 ms sleep
                // on the UI thread before the font goes back to regular.
                LBO1_Current_textBox.Update();

                Thread.Sleep(100);

                LBO1_Current_textBox.Font = regular;

            }
        }

        public double LBO1Target
        {
            set
            {
                // The box is skipped while it has focus so a value the user is typing is not
                // overwritten by a periodic reading.
                if (!LBO1_Target_numericUpDown.Focused)
                {
                    // These bounds match the designer's Minimum and Maximum for this box (10–165).
                    // Out-of-range readings are dropped rather than assigned, because
                    // NumericUpDown.Value throws outside its range.
                    if ((value <= 165) && (value >= 10))
                    {
                        updating = true;
                        LBO1_Target_numericUpDown.Value = (Decimal)value;
                        updating = false;
                    }
                }
            }
        }
        /// <summary>
        /// The caller must keep the value within the box's 0–1000 range. There is no range check
        /// here, so the Value assignment itself rejects anything outside it.
        /// </summary>
        public int LBO1Ramp
        {
            set
            {
                if (!LBO1_Ramp_numericUpDown.Focused)
                {
                    updating = true;
                    LBO1_Ramp_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        /// <summary>
        /// The value must lie in the box's 0–3000 range, because it is assigned without a bounds
        /// check.
        /// </summary>
        public int LBO1Slew
        {
            set
            {
                if (!LBO1_Slew_numericUpDown.Focused)
                {
                    updating = true;
                    LBO1_Slew_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        /// <summary>
        /// Same bold-flash display as LBO1Current, but the UI thread pauses only 50 ms before the
        /// font returns to regular.
        /// </summary>
        public double LBO2Current
        {
            set
            {
                Font bold = new Font(LBO2_Current_textBox.Font, FontStyle.Bold);
                Font regular = new Font(LBO2_Current_textBox.Font, FontStyle.Regular);

                LBO2_Current_textBox.Font = bold;
                updating = true;
                LBO2_Current_textBox.Text = value.ToString("00.00");
                updating = false;
                LBO2_Current_textBox.Update();

                Thread.Sleep(50);

                LBO2_Current_textBox.Font = regular;

            }
        }
        public double LBO2Target
        {
            set
            {
                if (!LBO2_Target_numericUpDown.Focused)
                {
                    // LBO2's designer limits are 10–80, narrower than LBO1's 10–165, and readings
                    // outside them are ignored.
                    if ((value <= 80) && (value >= 10))
                    {
                        updating = true;
                        LBO2_Target_numericUpDown.Value = (Decimal)value;
                        updating = false;
                    }
                }
            }
        }
        public int LBO2Ramp
        {
            set
            {
                if (!LBO2_Ramp_numericUpDown.Focused)
                {
                    updating = true;
                    LBO2_Ramp_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        public int LBO2Slew
        {
            set
            {
                if (!LBO2_Slew_numericUpDown.Focused)
                {
                    updating = true;
                    LBO2_Slew_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        /// <summary>
        /// The value must be within 0–3000. A focused box is not refreshed here; the Enter handler
        /// reads fresh positions when focus arrives.
        /// </summary>
        public int Stepper1XPos
        {
            set
            {
                if (!Stepper1_XPos_numericUpDown.Focused)
                {
                    updating = true;
                    Stepper1_XPos_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        public int Stepper1YPos
        {
            set
            {
                if (!Stepper1_YPos_numericUpDown.Focused)
                {
                    updating = true;
                    Stepper1_YPos_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        /// <summary>
        /// The double is converted to decimal, so it must be finite and within the PID boxes' range
        /// of -1 to 10000. The same rule applies to the five gain setters below.
        /// </summary>
        public double LBO1Proportional
        {
            set
            {
                if (!LBO1_Proportional_numericUpDown.Focused)
                {
                    updating = true;
                    LBO1_Proportional_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        public double LBO1Integral
        {
            set
            {
                if (!LBO1_Integral_numericUpDown.Focused)
                {
                    updating = true;
                    LBO1_Integral_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        public double LBO1Derivative
        {
            set
            {
                if (!LBO1_Derivative_numericUpDown.Focused)
                {
                    updating = true;
                    LBO1_Derivative_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        public double LBO2Proportional
        {
            set
            {
                if (!LBO2_Proportional_numericUpDown.Focused)
                {
                    updating = true;
                    LBO2_Proportional_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        public double LBO2Integral
        {
            set
            {
                if (!LBO2_Integral_numericUpDown.Focused)
                {
                    updating = true;
                    LBO2_Integral_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        public double LBO2Derivative
        {
            set
            {
                if (!LBO2_Derivative_numericUpDown.Focused)
                {
                    updating = true;
                    LBO2_Derivative_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }
        /// <summary>
        /// The box allows 0–10000 with four decimals, but this setter only ever writes whole
        /// numbers.
        /// </summary>
        public int SampleRate
        {
            set
            {
                if (!SampleRate_numericUpDown.Focused)
                {
                    updating = true;
                    SampleRate_numericUpDown.Value = (Decimal)value;
                    updating = false;
                }
            }
        }


        private void HarmonicsControl_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// May be called from the logger's thread. It re-enters itself on the UI thread via Invoke
        /// with the same arguments, and does nothing if the control is already disposed.
        /// </summary>
        public void OnConnection(bool connected, string portName, int baudRate)
        {
            if (InvokeRequired)
            {
                if (!IsDisposed)
                {
                    DataLogger.ConnectionDelegate d = new DataLogger.ConnectionDelegate(OnConnection);
                    Invoke(d, new object[] { 
                connected,
                portName,
                baudRate
                });
                }
            }
            else
            {
                if (connected)
                {
                    string promptText = "";
                    // In the designer, logger is not set, so the prompt text is not read and
                    // promptText stays empty, which leaves the prefix empty.
                    if (!DesignMode)
                    {
                        promptText = logger.iSerial.promptText.ToUpper();
                    }
                    // The check is made on the upper-cased prompt, so the marker matches in any
                    // letter case.
                    if (promptText.Contains("TALISKER"))
                    {
                        devicePrefix = "HARM:";
                    }
                    else
                    {
                        devicePrefix = "";
                    }
                    // On each connect both loops are put back into servo mode, with SERVO2 sent
                    // before SERVO1. The UI checkboxes are not changed here.
                    logger.iSerial.SendCommand(devicePrefix + "SERVO2=1");
                    logger.iSerial.SendCommand(devicePrefix + "SERVO1=1");
                }
            }
        }

        private void Enable_OpenLoop_01_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // Cooldown is queried on every toggle, but the answer is used only when switching to
            // open loop.
            string response;
            logger.iSerial.GetParam(devicePrefix + "?COOL", out response);

            if (Enable_OpenLoop_01_checkBox.Checked == true)
            {
                // Open loop is entered only when the device reports cooldown off ("0"). Otherwise
                // the box stays checked but no command is sent and the DAC box stays disabled.
                if (response == "0")
                {
                    logger.iSerial.SendCommand(devicePrefix + "SERVO1=0");
                    LBO1_DAC_numericUpDown.Enabled = true;
                    // The drive is zeroed right after the servo is released. Resetting the box to
                    // 0 then raises ValueChanged if it held a nonzero value, which sends DRIVE1=0
                    // a second time.
                    logger.iSerial.SendCommand(devicePrefix + "DRIVE1=0");
                    LBO1_DAC_numericUpDown.Value = 0;
                    // Cooldown is locked while this loop is open, so the two modes cannot be
                    // combined from the UI.
                    Cooldown_checkBox.Enabled = false;
                }
            }
            else
            {
                // Returning to servo turns the DAC box off and unlocks the cooldown box.
                logger.iSerial.SendCommand(devicePrefix + "SERVO1=1");
                LBO1_DAC_numericUpDown.Enabled = false;
                Cooldown_checkBox.Enabled = true;
            }
        }

        private void Enable_Openloop_02_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            string response;
            // Same flow as the LBO1 handler, using SERVO2 and DRIVE2 and the LBO2 DAC box.
            logger.iSerial.GetParam(devicePrefix + "?COOL", out response);

            if (Enable_Openloop_02_checkBox.Checked == true)
            {
                if (response == "0")
                {
                    logger.iSerial.SendCommand(devicePrefix + "SERVO2=0");
                    LBO2_DAC_numericUpDown.Enabled = true;
                    logger.iSerial.SendCommand(devicePrefix + "DRIVE2=0");
                    LBO2_DAC_numericUpDown.Value = 0;
                    Cooldown_checkBox.Enabled = false;
                }
            }
            else
            {
                logger.iSerial.SendCommand(devicePrefix + "SERVO2=1");
                LBO2_DAC_numericUpDown.Enabled = false;
                Cooldown_checkBox.Enabled = true;
            }
        }

        /// <summary>
        /// Click fires after the checkbox has already toggled, so Checked here is the new state.
        /// Cooldown on disables both open-loop groups; off enables them.
        /// </summary>
        private void Cooldown_checkBox_Click(object sender, EventArgs e)
        {
            if (Cooldown_checkBox.Checked == true)
            {
                logger.iSerial.SendCommand(devicePrefix + "COOL=1");
                Openloop_01_groupBox.Enabled = false;
                Openloop_02_groupBox.Enabled = false;
            }
            else
            {               
                logger.iSerial.SendCommand(devicePrefix + "COOL=0");
                Openloop_01_groupBox.Enabled = true;
                Openloop_02_groupBox.Enabled = true;
            }
        }

        /// <summary>
        /// Each step or typed value sends the raw drive level, from 0 to the designer maximum of
        /// 32000.
        /// </summary>
        private void LBO1_DAC_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "DRIVE1=" + LBO1_DAC_numericUpDown.Value.ToString());
            }
        }

        /// <summary>
        /// Enter cycles focus around LBO1's fields: Target, then Ramp, then Slew, then DAC, and
        /// back to Target.
        /// </summary>
        private void LBO1_DAC_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO1_Target_numericUpDown.Select();
            }
        }

        private void LBO2_DAC_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "DRIVE2=" + LBO2_DAC_numericUpDown.Value.ToString());
            }
        }

        private void LBO2_DAC_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO2_Target_numericUpDown.Select();
            }
        }

        /// <summary>
        /// Shared by the X and Y boxes. On entry both positions are read from the device so editing
        /// starts from the real position. Both readings must fall within 0–3000.
        /// </summary>
        private void Stepper1_numericUpDown_Enter(object sender, EventArgs e)
        {
            int Stepper1XPos;

            // Held true across both writes so loading the readings does not send MOVEX or MOVEY.
            updating = true;    // a reading, not a move
            logger.iSerial.GetParam(devicePrefix + "?XPOS", out Stepper1XPos);
            Stepper1_XPos_numericUpDown.Value = Stepper1XPos;

            int Stepper1YPos;

            logger.iSerial.GetParam(devicePrefix + "?YPOS", out Stepper1YPos);
            Stepper1_YPos_numericUpDown.Value = Stepper1YPos;
            updating = false;
        }

        /// <summary>
        /// Every value change, including each arrow-key step, sends an absolute MOVEY to the new
        /// value.
        /// </summary>
        private void Stepper1_YPos_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "MOVEY=" + Stepper1_YPos_numericUpDown.Value.ToString());
            }
        }

        private void Stepper1_XPos_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "MOVEX=" + Stepper1_XPos_numericUpDown.Value.ToString());
            }
        }

        /// <summary>
        /// The X box has InterceptArrowKeys off, so arrows are handled only here. Right and Left
        /// step X by one within 0–3000, and each step sends MOVEX through ValueChanged. For
        /// example, Right at 3000 does nothing.
        /// </summary>
        private void Stepper1_XPos_numericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            // Up or Down moves focus to the Y box, which uses its built-in arrow stepping. The
            // forwarded event does nothing there, because the Y handler reacts only to Left and
            // Right.
            if ((e.KeyData == Keys.Up) || (e.KeyData == Keys.Down))
            {
                Stepper1_YPos_numericUpDown.Select();
                Stepper1_YPos_numericUpDown_KeyDown(this, e);
                
            }
            // KeyData includes modifiers, so a Shift or Ctrl arrow does not match and is ignored.
            if (e.KeyData == Keys.Right)
            {
                if (Stepper1_XPos_numericUpDown.Value < Stepper1_XPos_numericUpDown.Maximum)
                {
                    Stepper1_XPos_numericUpDown.Value += 1;
                }
            }
            if (e.KeyData == Keys.Left)
            {
                if (Stepper1_XPos_numericUpDown.Value > Stepper1_XPos_numericUpDown.Minimum)
                {
                    Stepper1_XPos_numericUpDown.Value -= 1;
                }
            }
        }

        /// <summary>
        /// Left or Right in the Y box moves focus to X and forwards the key, so the same press also
        /// steps X by one.
        /// </summary>
        private void Stepper1_YPos_numericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyData == Keys.Left) || (e.KeyData == Keys.Right))
            {
                Stepper1_XPos_numericUpDown.Select();
                Stepper1_XPos_numericUpDown_KeyDown(this, e);    
            }
        }

        private void Home_Steppers_button_Click(object sender, EventArgs e)
        {
            // The command is sent with an empty argument after "=".
            logger.iSerial.SendCommand(devicePrefix + "HOME=");
        }

        /// <summary>
        /// Sends the MODE command with the value 1064. No control in this panel's layout subscribes
        /// to this handler.
        /// </summary>
        private void Red_Shutter_button_Click(object sender, EventArgs e)
        {
            logger.iSerial.SendCommand(devicePrefix + "MODE=1064");
        }

        private void Blue_Shutter_button_Click(object sender, EventArgs e)
        {
            logger.iSerial.SendCommand(devicePrefix + "MODE=355");
        }

        private void Green_Shutter_button_Click(object sender, EventArgs e)
        {
            logger.iSerial.SendCommand(devicePrefix + "MODE=532");
        }

        private void LBO1_Target_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO1_Ramp_numericUpDown.Select();
            }
        }

        private void LBO2_Target_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO2_Ramp_numericUpDown.Select();
            }
        }

        private void LBO2_Target_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO2T=" + LBO2_Target_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// InvariantCulture keeps the decimal separator a point whatever the user's locale, so the
        /// device always sees a value like "LBO1T=45.5".
        /// </summary>
        private void LBO1_Target_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO1T=" + LBO1_Target_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LBO1_Ramp_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO1_Slew_numericUpDown.Select();
            }
        }

        /// <summary>
        /// Ramp and slew values are whole numbers, so the default culture ToString gives plain
        /// digits here.
        /// </summary>
        private void LBO1_Ramp_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO1R=" + LBO1_Ramp_numericUpDown.Value.ToString());
            }
        }

        private void LBO2_Ramp_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO2_Slew_numericUpDown.Select();
            }
        }

        private void LBO2_Ramp_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO2R=" + LBO2_Ramp_numericUpDown.Value.ToString());
            }
        }

        private void LBO1_Slew_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO1_DAC_numericUpDown.Select();
            }
        }

        private void LBO1_Slew_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO1V=" + LBO1_Slew_numericUpDown.Value.ToString());
            }
        }

        private void LBO2_Slew_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO2V=" + LBO2_Slew_numericUpDown.Value.ToString());
            }
        }

        private void LBO2_Slew_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO2_DAC_numericUpDown.Select();
            }
        }

        private void LBO1_Proportional_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO1P=" + LBO1_Proportional_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LBO1_Proportional_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO1_Integral_numericUpDown.Select();
            }
        }

        private void LBO2_Proportional_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO2P=" + LBO2_Proportional_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LBO2_Proportional_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO2_Integral_numericUpDown.Select();
            }
        }

        private void LBO1_Integral_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO1I=" + LBO1_Integral_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LBO1_Integral_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO1_Derivative_numericUpDown.Select();
            }
        }

        private void LBO2_Integral_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO2I=" + LBO2_Integral_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LBO2_Integral_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO2_Derivative_numericUpDown.Select();
            }
        }

        private void LBO1_Derivative_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO1D=" + LBO1_Derivative_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LBO1_Derivative_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO2_Proportional_numericUpDown.Select();
            }
        }

        private void LBO2_Derivative_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                logger.iSerial.SendCommand(devicePrefix + "LBO2D=" + LBO2_Derivative_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void LBO2_Derivative_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO1_Proportional_numericUpDown.Select();
            }
        }

        /// <summary>
        /// Enter in the sample rate box jumps into the PID cycle at LBO1 P.
        /// </summary>
        private void SampleRate_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LBO1_Proportional_numericUpDown.Select();
            }
        }

        private void SampleRate_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                // The value is truncated to an integer before sending, so 12.7 sends "LBOS=12"
                // even though the box shows four decimals.
                logger.iSerial.SendCommand(devicePrefix + "LBOS=" + ((int)SampleRate_numericUpDown.Value).ToString());
            }
        }
    }
}
