/*
 * Dialog for choosing an export format (copy, text, Excel or binary) and, for binary, a snapshot
 * from a drop-down list. Its radio buttons and combo box are public, so their state can be read
 * after OK closes the dialog. The snapshot list and its label are shown only while the binary
 * option is checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BaseGui
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class SnapshotExportForm : Form
	{
	    System.ComponentModel.IContainer components = null;
		private Button cancelButton;
		private Button okButton;
		public RadioButton excelRadioButton;
		public RadioButton textRadioButton;
		public RadioButton copyDataRadioButton;
		private Label formatLabel;
		public RadioButton binaryRadioButton;
		private Label snapshotLabel;
		public ComboBox snapshotComboBox;

		public SnapshotExportForm(Font font)
		{
			Font = font;

			InitializeComponent();

			// Set visibility once here, because CheckedChanged fires only on a change and binary
			// starts unchecked.
			snapshotComboBox.Visible = binaryRadioButton.Checked;
			snapshotLabel.Visible = binaryRadioButton.Checked;

			// If no value is found under this Excel security key, the dialog switches to text and
			// disables the Excel option.
			if (Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Microsoft\\Office\\10.0\\Excel\\Security", null, null) == null)
			{
				textRadioButton.Checked = true;
				excelRadioButton.Enabled = false;
			}
		}

		private void okButton_Click(object sender, EventArgs e) 
		{
            DialogResult = DialogResult.OK;
            this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			
			base.Dispose(disposing);
		}

        public List<string> snapshotNames = new List<string>();

        /// <summary>
        /// Keeps the snapshot controls in step with the binary option whenever its checked state
        /// changes.
        /// </summary>
        void binaryRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            snapshotComboBox.Visible = binaryRadioButton.Checked;
            snapshotLabel.Visible = binaryRadioButton.Checked;
        }

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapshotExportForm));
			this.cancelButton = new Button();
			this.okButton = new Button();
			this.excelRadioButton = new RadioButton();
			this.textRadioButton = new RadioButton();
			this.copyDataRadioButton = new RadioButton();
			this.formatLabel = new Label();
			this.binaryRadioButton = new RadioButton();
			this.snapshotLabel = new Label();
			this.snapshotComboBox = new ComboBox();
			this.SuspendLayout();
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(165, 157);
			this.cancelButton.Name = StringLookup.dgf(159439);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 7;
			this.cancelButton.Text = StringLookup.dgf(159452);
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			this.okButton.Location = new Point(84, 157);
			this.okButton.Name = StringLookup.dgf(159451);
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 6;
			this.okButton.Text = StringLookup.dgf(159276);
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			// 
			// excelRadioButton
			// 
			this.excelRadioButton.AutoSize = true;
			this.excelRadioButton.Location = new Point(11, 78);
			this.excelRadioButton.Name = StringLookup.dgf(159279);
			this.excelRadioButton.Size = new Size(120, 17);
			this.excelRadioButton.TabIndex = 3;
			this.excelRadioButton.Text = StringLookup.dgf(159288);
			this.excelRadioButton.UseVisualStyleBackColor = true;
			// 
			// textRadioButton
			// 
			this.textRadioButton.AutoSize = true;
			this.textRadioButton.Location = new Point(11, 55);
			this.textRadioButton.Name = StringLookup.dgf(159253);
			this.textRadioButton.Size = new Size(131, 17);
			this.textRadioButton.TabIndex = 2;
			this.textRadioButton.Text = StringLookup.dgf(159333);
			this.textRadioButton.UseVisualStyleBackColor = true;
			// 
			// copyDataRadioButton
			// 
			this.copyDataRadioButton.AutoSize = true;
			this.copyDataRadioButton.Checked = true;
			this.copyDataRadioButton.Location = new Point(11, 32);
			this.copyDataRadioButton.Name = StringLookup.dgf(159358);
			this.copyDataRadioButton.Size = new Size(131, 17);
			this.copyDataRadioButton.TabIndex = 1;
			this.copyDataRadioButton.TabStop = true;
			this.copyDataRadioButton.Text = StringLookup.dgf(159306);
			this.copyDataRadioButton.UseVisualStyleBackColor = true;
			// 
			// formatLabel
			// 
			this.formatLabel.AutoSize = true;
			this.formatLabel.Location = new Point(12, 9);
			this.formatLabel.Name = StringLookup.dgf(159649);
			this.formatLabel.Size = new Size(192, 13);
			this.formatLabel.TabIndex = 0;
			this.formatLabel.Text = StringLookup.dgf(159656);
			// 
			// binaryRadioButton
			// 
			this.binaryRadioButton.AutoSize = true;
			this.binaryRadioButton.Location = new Point(12, 101);
			this.binaryRadioButton.Name = StringLookup.dgf(159632);
			this.binaryRadioButton.Size = new Size(142, 17);
			this.binaryRadioButton.TabIndex = 4;
			this.binaryRadioButton.Text = StringLookup.dgf(159714);
			this.binaryRadioButton.UseVisualStyleBackColor = true;
			this.binaryRadioButton.CheckedChanged += new EventHandler(this.binaryRadioButton_CheckedChanged);
			// 
			// snapshotLabel
			// 
			this.snapshotLabel.AutoSize = true;
			this.snapshotLabel.Location = new Point(7, 127);
			this.snapshotLabel.Name = StringLookup.dgf(159685);
			this.snapshotLabel.Size = new Size(52, 13);
			this.snapshotLabel.TabIndex = 7;
			this.snapshotLabel.Text = StringLookup.dgf(159691);
			// 
			// snapshotComboBox
			// 
			this.snapshotComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.snapshotComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.snapshotComboBox.FormattingEnabled = true;
			this.snapshotComboBox.Location = new Point(65, 124);
			this.snapshotComboBox.Name = StringLookup.dgf(159708);
			this.snapshotComboBox.Size = new Size(248, 21);
			this.snapshotComboBox.TabIndex = 5;
			// 
			// SnapshotExportForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(325, 192);
			this.Controls.Add(this.snapshotLabel);
			this.Controls.Add(this.snapshotComboBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.excelRadioButton);
			this.Controls.Add(this.binaryRadioButton);
			this.Controls.Add(this.textRadioButton);
			this.Controls.Add(this.copyDataRadioButton);
			this.Controls.Add(this.formatLabel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = (Icon)resources.GetObject(StringLookup.dgf(159533));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = StringLookup.dgf(159536);
			this.Text = StringLookup.dgf(159491);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
