using System;
using System.ComponentModel;
using System.Windows.Forms;
using DraveLia;
using System.Globalization;

namespace BaseGui {
/// <summary>
/// A numeric up/down control with a label and numeric readout. The value read
/// from the target System can be scaled by the scale factor given in the
/// Configure() method by dividing by scale before displaying. The read value is
/// then displayed text with a number of decimal places as given by the Increment
/// property. When the user changes the value, this is multiplied by the scale
/// factor (and rounded) before being sent to the target. Setting Increment to 1
/// selects no decimal places (this is the default if the user does not set
/// Increment) and any other value (e.g. 0.1) selects the corresponding number
/// of decimal places (e.g. 1 if 0.1).
/// </summary>
    public class GuiUpDownControl : MyNumericUpDown {
        //------------------------------------------------------------------------
        /// <summary>
        /// The ValueChanged event does not appear to be reliable when the user
        /// edits the text directly, that is the owner of this GuiUpDownControl
        /// cannot rely on it being raised in all cases (it is raised when the
        /// arrows are used to increment/decrement the value). This delegate allows
        /// the owner of this GuiUpDownControl to specify a callback to replace
        /// the ValueChanged event. The callback should return true to indicate that
        /// the new value should be written to the target system or false to leave
        /// the value unchanged (and undo the value change).
        /// </summary>
        //------------------------------------------------------------------------
        public delegate bool ValueChangedDelegate(decimal newValue);


        /// <summary>
        /// Raised when the user changes the value, before the new value is written
        /// to the target system. Returning false rejects the new value.
        /// </summary>
        public new event ValueChangedDelegate ValueChanged;


        //------------------------------------------------------------------------
        // Private members for internal use
        //------------------------------------------------------------------------
        BaseGuiForm baseGuiForm;
        /// <summary>
        /// Remembers the last non-zero Increment so that ReadOnly=false can restore it after
        /// ReadOnly=true set it to 0.
        /// </summary>
        decimal previousIncrement;
        string description;
        string command;
        string query;
        string selectUnits;
        /// <summary>
        /// Above zero while code changes Value or Text itself, so numericUpDown_ValueChanged does
        /// not send that change to the target.
        /// </summary>
        int lockCount = 0;
        /// <summary>
        /// The last value accepted or read from the target; edits are reverted to it on rejection,
        /// Escape, leaving or an out-of-range entry.
        /// </summary>
        decimal lastValue = 0;
        /// <summary>
        /// Target units divided by this give display units, e.g. 2048 from the target with scale
        /// 1024 shows as 2.
        /// </summary>
        float scale = 1;

        //------------------------------------------------------------------------
        // Constructor
        // NO GUI editor can be used on this control unless it has a constructor
        // matching the one given here!
        //------------------------------------------------------------------------
        public GuiUpDownControl() {
            InitializeComponent();
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Configures the control with a description used in messages if there
        /// are problems etc. The command to send to the target System and the
        /// query to read the current value back from that system:
        /// command ?
        /// This given is given in baseGuiForm.
        /// </summary>
        /// <param name="description">Description of control</param>
        /// <param name="command">Command to send to target</param>
        /// <param name="baseGuiForm">The baseGuiForm instance</param>
        //------------------------------------------------------------------------
        public void Configure(string description, string command, BaseGuiForm baseGuiForm) {
            // The same string serves as both command and query, with no scaling.
            Configure(description, command, command, 1f, baseGuiForm);
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Configures the control with a description used in messages if there
        /// are problems etc. The command to send to the target System and the
        /// query to read the current value back from that system:
        /// command ?
        /// This given is given in baseGuiForm. The scale is used to set the
        /// scaling to apply to values when reading and writing to the target
        /// System. E.g. setting scale to 1024 (kB -> B) means that when reading,
        /// the value is divided by scale (B -> B), when writing it is multiplied
        /// by scale (B -> B).
        /// </summary>
        /// <param name="description">Description of control</param>
        /// <param name="command">Command to send to target</param>
        /// <param name="scale">Scales value from target (divide) to GUI (multiply)</param>
        /// <param name="baseGuiForm">The baseGuiForm instance</param>
        //------------------------------------------------------------------------
        public void Configure(string description, string command, float scale, BaseGuiForm baseGuiForm) {
            Configure(description, command, command, scale, baseGuiForm);
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Configures the control with a description used in messages if there
        /// are problems etc. The command to send to the target System and the
        /// query to read the current value back from that system are given
        /// here. baseGuiForm gives a reference to the BaseGuiForm instance,
        /// which is used to read the selected unit so that values displayed in
        /// the GUI End can be scaled appropriately.
        /// </summary>
        /// <param name="description">Description of control</param>
        /// <param name="command">Command to send to target</param>
        /// <param name="query">Query to read back current value</param>
        /// <param name="baseGuiForm">Reference to BaseGuiForm ("this")</param>
        //------------------------------------------------------------------------
        public void Configure(string description, string command, string query, BaseGuiForm baseGuiForm) {
            Configure(description, command, query, 1f, baseGuiForm);
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Configures the control with a description used in messages if there
        /// are problems etc. The command to send to the target System and the
        /// query to read the current value back from that system are given
        /// here. baseGuiForm gives a reference to the BaseGuiForm instance,
        /// which is used to read the selected unit so that values displayed in
        /// the GUI End can be scaled appropriately. The scale is used to set the
        /// scaling to apply to values when reading and writing to the target
        /// System. E.g. setting scale to 1024 (kB -> B) means that when reading,
        /// the value is divided by scale (B -> B), when writing it is multiplied
        /// by scale (B -> B).
        /// </summary>
        /// <param name="description">Description of control</param>
        /// <param name="command">Command to send to target</param>
        /// <param name="query">Query to read back current value</param>
        /// <param name="scale">Scales value from target (divide) to GUI (multiply)</param>
        /// <param name="baseGuiForm">Reference to BaseGuiForm ("this")</param>
        //------------------------------------------------------------------------
        public void Configure(string description, string command, string query, float scale, BaseGuiForm baseGuiForm) {
            this.description = description;
            this.command = command;
            this.query = query;
            this.scale = scale;

            this.baseGuiForm = baseGuiForm;
            // Increment 0 means read-only, so it is not kept as the value to restore.
            if (Increment != 0)
                previousIncrement = Increment;
            // Chooses the units hint passed to SetParam; with a non-unit Increment it names the
            // current DecimalPlaces, e.g. "(cannot force 1 decimal places)".
            if (Increment == 1)
                selectUnits = "(select units)";
            else
                selectUnits = string.Format("(cannot force {0} decimal places)", DecimalPlaces);
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// The current value of the control (which is overridden to deal with the
        /// situation where the value is currently being changed by the user)
        /// </summary>
        //------------------------------------------------------------------------
        public new decimal Value {
            get {
                return base.Value;
            }
            set {
                // Out-of-range values are dropped silently instead of throwing as the base Value
                // setter would.
                if (value >= Minimum && value <= Maximum) {  // do not change it if out of bounds
                    lastValue = value;
                    // While the user is editing, the value goes in through the text box so the
                    // edit can still be undone.
                    if (Focused)
                        Text = value.ToString();  // Changes last value as-well as user can ctrl-z the Text entry
                    else
                        base.Value = value;
                }
            }
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Re-declaration of Maximum so we can ensure it is rounded to the number
        /// of decimal places configured.
        /// </summary>
        //------------------------------------------------------------------------
        public new decimal Maximum {
            get {
                return base.Maximum;
            }
            set {
                // Rounds to the current DecimalPlaces, e.g. 9.876 with 2 places becomes 9.88, so
                // set DecimalPlaces first.
                decimal max = Math.Round(value, DecimalPlaces);
                base.Maximum = max;
            }
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Re-declaration of Minimum so we can ensure it is rounded to the number
        /// of decimal places configured.
        /// </summary>
        //------------------------------------------------------------------------
        public new decimal Minimum {
            get {
                return base.Minimum;
            }
            set {
                decimal min = Math.Round(value, DecimalPlaces);
                base.Minimum = min;
            }
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Implements the contained textbox's text property by sending it to base
        /// and storing the parsed value for use during the next ValueChanged event.
        /// </summary>
        //------------------------------------------------------------------------
        public new string Text {
            get {
                return base.Text;
            }
            set {
                // A failed parse sets lastValue to 0.
                decimal.TryParse(value, out lastValue);
                if (!Focused) {   // and we are not editing it (can't synch when editing)
                    base.Text = value;  // update it
                    return;
                }
                base.Text = value;
            }
        }

        /// <summary>
        /// Sets the editable modes for the control. We use a completely non-editable textbox,
        /// with UP/Down Arrow buttons to get tighter packing on the GUI controls layout.
        /// </summary>
        public new bool ReadOnly {
            get {
                return base.ReadOnly;
            }
            set {
                base.ReadOnly = value;
                // Increment 0 makes the arrow buttons change nothing.
                if (value)
                    Increment = 0;
                else
                    Increment = previousIncrement;
            }
        }

        void numericUpDown_ValueChanged(object sender, EventArgs e) {
            // A change made by this control's own code is ignored.
            if (lockCount == 0) {
                if (baseGuiForm != null)
                    if (baseGuiForm.onNewDataRunning == 0) {    // this is required to make this form work with ALSCompareGui as otherwise,
                                                                // when ALSCompareGui updates the UUT settings and then re-writes them back
                                                                // to this same form, value validation will occur and when reading the param
                                                                // it will be updated to this control which means it will be validated then sent
                                                                // back to the ALS if different to what it was there! An infinite loop is avoided
                                                                // if now parameter is read back to the ALS.
                        bool dataAccepted = true;
                        if (ValueChanged != null)
                            dataAccepted = ValueChanged(Value);
                        // SetParam is only called if the owner's callback accepts, and a false
                        // result from either step reverts the control.
                        if (dataAccepted && baseGuiForm.SetParam(description, command, query, this, selectUnits, scale)) {
                            // The value the target accepted becomes the one to revert to next
                            // time.
                            lastValue = Value;
                            return;
                        }
                        // The revert below raises ValueChanged again, and the lock keeps that from
                        // being written back to the target.
                        lockCount++;

                        // At this point this value is out of the acceptable range
                        // Revert to original value
                        base.Value = lastValue;
                        base.Text = lastValue.ToString();
                        lockCount--;
                    }
            }
        }

        void numericUpDownEdit_Enter(object sender, EventArgs e) {
            bool ok = false;
            // Validate
            double doubleValue;
            // Entering the control first reloads the current target value, so editing starts from
            // what the device holds.
            if (baseGuiForm.GetParam("get_" + query, out doubleValue)) {
                // Converts to display units and rounds to the shown places, e.g. 1536 with scale
                // 1024 and 1 decimal place gives 1.5.
                decimal v = (decimal)Math.Round(doubleValue / scale, DecimalPlaces);
                if (v >= Minimum && v <= Maximum) {
                    // In this instance we have to ensure .Net doesn't cause the value to be edited again 
                    // because the control is not becoming empty on a focus to edit. .Net does not cause the event to be raised
                    // when the value is changed in Code.  - Previously where the code validated and then changed value
                    lockCount++;
                    lastValue = v;
                    base.Value = v;
                    // The lock is released straight after, so the lock cannot stay raised.
                    lockCount--;
                    ok = true;
                }
            }

            if (!ok) {
                // On a failed read, ReadOnly=false restores the saved Increment so the arrows work
                // again.
                ReadOnly = false;
                MessageBox.Show(baseGuiForm, "Unable to read " + query + " from target, or value received not valid.", "Error validating " + command, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void numericUpDownEdit_Leave(object sender, EventArgs e) {
            lockCount++;
            // Leaving puts back the last accepted value, dropping any unconfirmed text.
            Text = lastValue.ToString();
            lockCount--;
        }

        void numericUpDown_KeyDown(object sender, KeyEventArgs e) {
            switch (e.KeyCode) {
                case Keys.Escape:
                    lockCount++;
                    Text = lastValue.ToString();
                    lockCount--;
                    // SuppressKeyPress also stops the key reaching the text box.
                    e.Handled = e.SuppressKeyPress = true;
                    break;
                case Keys.Enter:
                    e.Handled = e.SuppressKeyPress = true;  // Ding sound handling
                    break;
            }
        }

        //--------------------
        // Eliminates the "ding" sound when pressing the Enter key
        void numericUpDownEdit_KeyUp(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter)
                e.Handled = e.SuppressKeyPress = true;
        }
        //--------------------

        protected override void ValidateEditText() {
            // Handles inputs using either '.' or ',' as the decimal separator and falls back
            // to the previous text when the value is out of range, so as not to throw exceptions
            String localCultureText = Text;

            //  Handling both international decimal settings and US decimal settings as people toggle between US and local settings
            if (DecimalPlaces > 0) {
                // Swaps the separator only when the text holds just the other one, e.g. "1.5"
                // becomes "1,5" under a comma culture; "1.000,5" is left as typed.
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") {
                    if (localCultureText.Contains(".") && !localCultureText.Contains(","))
                        localCultureText = localCultureText.Replace('.', ',');
                }
                else if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "." && localCultureText.Contains(",") && !localCultureText.Contains("."))
                    localCultureText = localCultureText.Replace(',', '.');
            }
            decimal v;
            // Unparseable text goes on to base validation; only a parsed out-of-range value is
            // reverted here.
            if (decimal.TryParse(localCultureText, out v) && (v > Maximum || v < Minimum)) {   // Validate inp against max/min from code
                lockCount++;
                Text = lastValue.ToString();
                lockCount--;
                return;
            }
            base.ValidateEditText();
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        //------------------------------------------------------------------------
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        //------------------------------------------------------------------------
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        //------------------------------------------------------------------------
        private void InitializeComponent() {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            base.ValueChanged += new System.EventHandler(this.numericUpDown_ValueChanged);
            this.Enter += new System.EventHandler(this.numericUpDownEdit_Enter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numericUpDownEdit_KeyUp);
            this.Leave += new System.EventHandler(this.numericUpDownEdit_Leave);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        private IContainer components;
        #endregion
    }
}
