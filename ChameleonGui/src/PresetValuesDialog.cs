/*
 * A modal dialog that edits a single preset wavelength. The shared static bounds limit both the
 * spin box and any value assigned through Preset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ChameleonGui
{
    /// <summary>
    /// Asks for the wavelength stored in a preset button. The allowed range is the laser's tuning
    /// range, set once connected (WavelengthMin/WavelengthMax).
    /// </summary>
    public class PresetValuesDialog : Form
    {
        public static decimal WavelengthMax = 1080;
        public static decimal WavelengthMin = 680;

        private Label Preset_label;
        private NumericUpDown Preset_numericUpDown;
        private Button OK_button;
        private Button Cancel_button;

        public PresetValuesDialog()
        {
            InitializeComponent();
        }

        /// <summary>Preset wavelength (nm), kept within WavelengthMin..WavelengthMax.</summary>
        public decimal Preset
        {
            get { return Preset_numericUpDown.Value; }
            set
            {
                // The bounds are read again on every set, so a range changed after construction
                // still applies. If the bounds are reversed, Math.Min and Math.Max swap them.
                Preset_numericUpDown.Minimum = Math.Min(WavelengthMin, WavelengthMax);
                Preset_numericUpDown.Maximum = Math.Max(WavelengthMin, WavelengthMax);
                // The value is clamped before it is assigned, because NumericUpDown throws outside
                // Minimum..Maximum. For example, with 680..1080 an input of 1200 is stored as
                // 1080.
                Preset_numericUpDown.Value = Math.Max(Preset_numericUpDown.Minimum, Math.Min(Preset_numericUpDown.Maximum, value));
            }
        }

        private void InitializeComponent()
        {
            this.Preset_label = new Label();
            this.Preset_numericUpDown = new NumericUpDown();
            this.OK_button = new Button();
            this.Cancel_button = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.Preset_numericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // Preset_label
            // 
            this.Preset_label.AutoSize = true;
            this.Preset_label.Location = new Point(12, 18);
            this.Preset_label.Name = "Preset_label";
            this.Preset_label.Text = "Preset wavelength (nm)";
            // 
            // Preset_numericUpDown
            // 
            this.Preset_numericUpDown.Location = new Point(150, 15);
            this.Preset_numericUpDown.Maximum = WavelengthMax;
            this.Preset_numericUpDown.Minimum = WavelengthMin;
            this.Preset_numericUpDown.Name = "Preset_numericUpDown";
            this.Preset_numericUpDown.Size = new Size(70, 20);
            this.Preset_numericUpDown.TabIndex = 0;
            // 
            // OK_button
            // 
            this.OK_button.DialogResult = DialogResult.OK;
            this.OK_button.Location = new Point(64, 50);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new Size(75, 23);
            this.OK_button.TabIndex = 1;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            // 
            // Cancel_button
            // 
            this.Cancel_button.DialogResult = DialogResult.Cancel;
            this.Cancel_button.Location = new Point(145, 50);
            this.Cancel_button.Name = "Cancel_button";
            this.Cancel_button.Size = new Size(75, 23);
            this.Cancel_button.TabIndex = 2;
            this.Cancel_button.Text = "Cancel";
            this.Cancel_button.UseVisualStyleBackColor = true;
            // 
            // PresetValuesDialog
            // 
            this.AcceptButton = this.OK_button;
            this.CancelButton = this.Cancel_button;
            this.ClientSize = new Size(234, 85);
            this.Controls.Add(this.Preset_label);
            this.Controls.Add(this.Preset_numericUpDown);
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.Cancel_button);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PresetValuesDialog";
            this.ShowInTaskbar = false;
            this.Text = "Preset";
            ((System.ComponentModel.ISupportInitialize)(this.Preset_numericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
