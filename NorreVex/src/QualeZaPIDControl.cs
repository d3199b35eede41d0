/*
 * Shows editable proportional, integral and derivative gains for one module, and sends each change
 * the user makes to the device as a serial command through the logger. Values pushed in through
 * the Proportional, Integral and Derivative setters fill the boxes while the shared updating flag
 * is raised, so the ValueChanged handlers do not echo them back as commands. PIDType picks the
 * command prefix family, and logger and currentModule must be set before a box is edited. Pressing
 * Enter moves focus in a loop from proportional to integral to derivative and back.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BaseGui;

namespace NorreVex
{
    public partial class QualeZaPIDControl : UserControl
    {
        /// <summary>
        /// Its iSerial link carries every command. It is used without a null check whenever a gain
        /// changes under one of the three handled PIDType values.
        /// </summary>
        public DataLogger logger;
        /// <summary>
        /// Cast to int to give the module number written between the prefix and the '=' in each
        /// command.
        /// </summary>
        public GrouseModule currentModule;

        /// <summary>
        /// True only while a setter writes a box, so a change made in code is not sent back to the
        /// device as if the user had typed it.
        /// </summary>
        private bool updating;

        private decimal proportional;
        public decimal Proportional
        {
            set
            {
                // A focused box is being edited by the user, so an incoming value is dropped
                // rather than overwriting what they are typing.
                if (!Proportional_numericUpDown.Focused)
                {
                    // Out-of-range values are ignored instead of being assigned to Value, which
                    // NumericUpDown would reject. With the designer limits of -1 to 500, a value
                    // of 600 leaves both the box and the field unchanged.
                    if ((value >= Proportional_numericUpDown.Minimum) && (value <= Proportional_numericUpDown.Maximum))
                    {
                        proportional = value;
                        // Raised around the assignment because setting Value raises ValueChanged
                        // synchronously when the value differs from the current one.
                        updating = true;
                        Proportional_numericUpDown.Value = value;
                        updating = false;
                    }
                }
            }
        }

        private decimal integral;
        public decimal Integral
        {
            set
            {
                if (!Integral_numericUpDown.Focused)
                {
                    if ((value >= Integral_numericUpDown.Minimum) && (value <= Integral_numericUpDown.Maximum))
                    {
                        integral = value;
                        updating = true;
                        Integral_numericUpDown.Value = value;
                        updating = false;
                    }
                }
            }
        }

        private decimal derivative;
        public decimal Derivative
        {
            set
            {
                if (!Derivative_numericUpDown.Focused)
                {
                    if ((value >= Derivative_numericUpDown.Minimum) && (value <= Derivative_numericUpDown.Maximum))
                    {
                        derivative = value;
                        updating = true;
                        Derivative_numericUpDown.Value = value;
                        updating = false;
                    }
                }
            }
        }

        /// <summary>
        /// Selects which command prefix family the handlers use. For a value other than
        /// Temperature, Current or LightLoop, a changed gain is shown but nothing is sent.
        /// </summary>
        private GrousePIDType pIDType;
        public GrousePIDType PIDType
        {
            get
            {
                return (pIDType);
            }
            set
            {
                pIDType = value;
            }
        }
        public QualeZaPIDControl()
        {
            InitializeComponent();
        }

        private void Proportional_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Temperature, Current and LightLoop map to the DT, DC and LL prefixes, each followed
            // by P for this gain. The updating check in every case keeps values set from code from
            // being sent.
            switch (pIDType)
            {
                case GrousePIDType.Temperature:
                    {
                        if (!updating)
                        {
                            // The command is a prefix, the module number, "=" and the gain. For
                            // example, module 2 with gain 1.25 gives "DTP:2=1.25". The gain is
                            // formatted with the invariant culture.
                            logger.iSerial.SendCommand("DTP:" + ((int)currentModule).ToString() + "=" + Proportional_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        break;
                    }
                case GrousePIDType.Current:
                    {
                        if (!updating)
                        {
                            logger.iSerial.SendCommand("DCP:" + ((int)currentModule).ToString() + "=" + Proportional_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        break;
                    }
                case GrousePIDType.LightLoop:
                    {
                        if (!updating)
                        {
                            logger.iSerial.SendCommand("LLP:" + ((int)currentModule).ToString() + "=" + Proportional_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        break;
                    }
            }
        }

        private void Proportional_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter ('\r') moves focus on to the integral box, so the user can step through the
            // three gains from the keyboard.
            if (e.KeyChar == '\r')
            {
                Integral_numericUpDown.Select();
            }
        }

        /// <summary>
        /// Follows the same scheme as the proportional handler but ends the prefix in I. For
        /// example, module 3 under Current sends "DCI:3=" followed by the gain.
        /// </summary>
        private void Integral_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            switch (pIDType)
            {
                case GrousePIDType.Temperature:
                    {
                        if (!updating)
                        {
                            logger.iSerial.SendCommand("DTI:" + ((int)currentModule).ToString() + "=" + Integral_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        break;
                    }
                case GrousePIDType.Current:
                    {
                        if (!updating)
                        {
                            logger.iSerial.SendCommand("DCI:" + ((int)currentModule).ToString() + "=" + Integral_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        break;
                    }
                case GrousePIDType.LightLoop:
                    {
                        if (!updating)
                        {
                            logger.iSerial.SendCommand("LLI:" + ((int)currentModule).ToString() + "=" + Integral_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Enter moves on from the integral box to the derivative box.
        /// </summary>
        private void Integral_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                Derivative_numericUpDown.Select();
            }
        }

        /// <summary>
        /// Derivative counterpart of the other two handlers, ending the prefix in D, such as "LLD:"
        /// for a light loop.
        /// </summary>
        private void Derivative_numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            switch (pIDType)
            {
                case GrousePIDType.Temperature:
                    {
                        if (!updating)
                        {
                            logger.iSerial.SendCommand("DTD:" + ((int)currentModule).ToString() + "=" + Derivative_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        break;
                    }
                case GrousePIDType.Current:
                    {
                        if (!updating)
                        {
                            logger.iSerial.SendCommand("DCD:" + ((int)currentModule).ToString() + "=" + Derivative_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        break;
                    }
                case GrousePIDType.LightLoop:
                    {
                        if (!updating)
                        {
                            logger.iSerial.SendCommand("LLD:" + ((int)currentModule).ToString() + "=" + Derivative_numericUpDown.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Enter here wraps focus back to the proportional box, closing the P, I, D cycle.
        /// </summary>
        private void Derivative_numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                Proportional_numericUpDown.Select();
            }
        }
    }
}
