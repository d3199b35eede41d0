/*
 * Offers a dialog choice of how to export a graph: copy or save a bitmap, copy or save data, or
 * send data to Excel. The constructor builds the controls and then checks the registry for Excel.
 * OK returns DialogResult.OK through its click handler. Cancel returns Cancel through the button's
 * own DialogResult.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DraveLia
{
    /// <summary>
    /// Whether Excel can be used is decided from the registry when the dialog is built; the caller
    /// reads the public radio buttons after the dialog returns.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class GraphExportForm : Form
    {
        private IContainer components;
        private Label label1;
        private Button okButton;
        private Button cancelButton;
        public RadioButton copyBitmapRadioButton;
        public RadioButton copyDataRadioButton;
        public RadioButton saveBitmapRadioButton;
        public RadioButton saveDataRadioButton;
        public RadioButton excelRadioButton;

        public GraphExportForm()
        {
            InitializeComponent();
            // Registry.GetValue returns null when the Excel.Application CLSID key is absent.
            object obj = Microsoft.Win32.Registry.GetValue("HKEY_CLASSES_ROOT\\Excel.Application\\CLSID", (string)null, (object)null);
            if (obj == null)
            {
                // Excel is checked by default in the designer, so move the selection before
                // disabling the Excel option.
                this.saveDataRadioButton.Checked = true;
                this.excelRadioButton.Enabled = false;
            }
        }

        /// <summary>
        /// Runs the default constructor first, so the Excel check is already done; a null font
        /// keeps the designer font.
        /// </summary>
        public GraphExportForm(Font font)
            : this()
        {
            if (font != null)
                Font = font;
        }

        /// <summary>
        /// This handler is needed because okButton, unlike cancelButton, has no DialogResult set in
        /// the designer.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.copyBitmapRadioButton = new System.Windows.Forms.RadioButton();
            this.copyDataRadioButton = new System.Windows.Forms.RadioButton();
            this.saveBitmapRadioButton = new System.Windows.Forms.RadioButton();
            this.saveDataRadioButton = new System.Windows.Forms.RadioButton();
            this.excelRadioButton = new System.Windows.Forms.RadioButton();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(263, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "How would you like to export the data from this graph?";
            // 
            // copyBitmapRadioButton
            // 
            this.copyBitmapRadioButton.AutoSize = true;
            this.copyBitmapRadioButton.Location = new System.Drawing.Point(13, 33);
            this.copyBitmapRadioButton.Name = "copyBitmapRadioButton";
            this.copyBitmapRadioButton.Size = new System.Drawing.Size(141, 17);
            this.copyBitmapRadioButton.TabIndex = 1;
            this.copyBitmapRadioButton.Text = "Copy bitmap to clipboard";
            this.copyBitmapRadioButton.UseVisualStyleBackColor = true;
            // 
            // copyDataRadioButton
            // 
            this.copyDataRadioButton.AutoSize = true;
            this.copyDataRadioButton.Location = new System.Drawing.Point(13, 56);
            this.copyDataRadioButton.Name = "copyDataRadioButton";
            this.copyDataRadioButton.Size = new System.Drawing.Size(131, 17);
            this.copyDataRadioButton.TabIndex = 2;
            this.copyDataRadioButton.Text = "Copy data to clipboard";
            this.copyDataRadioButton.UseVisualStyleBackColor = true;
            // 
            // saveBitmapRadioButton
            // 
            this.saveBitmapRadioButton.AutoSize = true;
            this.saveBitmapRadioButton.Location = new System.Drawing.Point(13, 79);
            this.saveBitmapRadioButton.Name = "saveBitmapRadioButton";
            this.saveBitmapRadioButton.Size = new System.Drawing.Size(121, 17);
            this.saveBitmapRadioButton.TabIndex = 3;
            this.saveBitmapRadioButton.Text = "Save bitmap to a file";
            this.saveBitmapRadioButton.UseVisualStyleBackColor = true;
            // 
            // saveDataRadioButton
            // 
            this.saveDataRadioButton.AutoSize = true;
            this.saveDataRadioButton.Location = new System.Drawing.Point(13, 102);
            this.saveDataRadioButton.Name = "saveDataRadioButton";
            this.saveDataRadioButton.Size = new System.Drawing.Size(111, 17);
            this.saveDataRadioButton.TabIndex = 4;
            this.saveDataRadioButton.Text = "Save data to a file";
            this.saveDataRadioButton.UseVisualStyleBackColor = true;
            // 
            // excelRadioButton
            // 
            this.excelRadioButton.AutoSize = true;
            this.excelRadioButton.Checked = true;
            this.excelRadioButton.Location = new System.Drawing.Point(13, 125);
            this.excelRadioButton.Name = "excelRadioButton";
            this.excelRadioButton.Size = new System.Drawing.Size(120, 17);
            this.excelRadioButton.TabIndex = 5;
            this.excelRadioButton.TabStop = true;
            this.excelRadioButton.Text = "Export data to Excel";
            this.excelRadioButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(68, 149);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 6;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(149, 149);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 7;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // GraphExportForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(292, 180);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.excelRadioButton);
            this.Controls.Add(this.saveDataRadioButton);
            this.Controls.Add(this.saveBitmapRadioButton);
            this.Controls.Add(this.copyDataRadioButton);
            this.Controls.Add(this.copyBitmapRadioButton);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GraphExportForm";
            this.Text = "Export Graph";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
