using System.Windows.Forms;

namespace BaseGui {
  partial class EpromExportForm {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EpromExportForm));
      this.saveParametersGroupBox = new System.Windows.Forms.GroupBox();
      this.outputGroupBox = new System.Windows.Forms.GroupBox();
      this.latestRadioButton = new System.Windows.Forms.RadioButton();
      this.allRadioButton = new System.Windows.Forms.RadioButton();
      this.specificRadioButton = new System.Windows.Forms.RadioButton();
      this.timeStampComboBox = new System.Windows.Forms.ComboBox();
      this.excelRadioButton = new System.Windows.Forms.RadioButton();
      this.saveDataRadioButton = new System.Windows.Forms.RadioButton();
      this.copyDataRadioButton = new System.Windows.Forms.RadioButton();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.saveParametersGroupBox.SuspendLayout();
      this.outputGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // saveParametersGroupBox
      // 
      this.saveParametersGroupBox.Controls.Add(this.timeStampComboBox);
      this.saveParametersGroupBox.Controls.Add(this.specificRadioButton);
      this.saveParametersGroupBox.Controls.Add(this.allRadioButton);
      this.saveParametersGroupBox.Controls.Add(this.latestRadioButton);
      this.saveParametersGroupBox.Location = new System.Drawing.Point(13, 13);
      this.saveParametersGroupBox.Name = "saveParametersGroupBox";
      this.saveParametersGroupBox.Size = new System.Drawing.Size(188, 121);
      this.saveParametersGroupBox.TabIndex = 0;
      this.saveParametersGroupBox.TabStop = false;
      this.saveParametersGroupBox.Text = "Create Save Parameters";
      // 
      // outputGroupBox
      // 
      this.outputGroupBox.Controls.Add(this.excelRadioButton);
      this.outputGroupBox.Controls.Add(this.saveDataRadioButton);
      this.outputGroupBox.Controls.Add(this.copyDataRadioButton);
      this.outputGroupBox.Location = new System.Drawing.Point(13, 140);
      this.outputGroupBox.Name = "outputGroupBox";
      this.outputGroupBox.Size = new System.Drawing.Size(188, 92);
      this.outputGroupBox.TabIndex = 1;
      this.outputGroupBox.TabStop = false;
      this.outputGroupBox.Text = "Data Output";
      // 
      // latestRadioButton
      // 
      this.latestRadioButton.AutoSize = true;
      this.latestRadioButton.Checked = true;
      this.latestRadioButton.Location = new System.Drawing.Point(7, 20);
      this.latestRadioButton.Name = "latestRadioButton";
      this.latestRadioButton.Size = new System.Drawing.Size(120, 17);
      this.latestRadioButton.TabIndex = 0;
      this.latestRadioButton.TabStop = true;
      this.latestRadioButton.Text = "Latest";
      this.latestRadioButton.UseVisualStyleBackColor = true;
      // 
      // allRadioButton
      // 
      this.allRadioButton.AutoSize = true;
      this.allRadioButton.Location = new System.Drawing.Point(7, 43);
      this.allRadioButton.Name = "allRadioButton";
      this.allRadioButton.Size = new System.Drawing.Size(102, 17);
      this.allRadioButton.TabIndex = 1;
      this.allRadioButton.Text = "All";
      this.allRadioButton.UseVisualStyleBackColor = true;
      // 
      // specificRadioButton
      // 
      this.specificRadioButton.AutoSize = true;
      this.specificRadioButton.Location = new System.Drawing.Point(7, 66);
      this.specificRadioButton.Name = "specificRadioButton";
      this.specificRadioButton.Size = new System.Drawing.Size(129, 17);
      this.specificRadioButton.TabIndex = 2;
      this.specificRadioButton.Text = "Specific:";
      this.specificRadioButton.UseVisualStyleBackColor = true;
      this.specificRadioButton.CheckedChanged += new System.EventHandler(this.specificRadioCheckedChanged);
      // 
      // timeStampComboBox
      // 
      this.timeStampComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.timeStampComboBox.Enabled = false;
      this.timeStampComboBox.FormattingEnabled = true;
      this.timeStampComboBox.Location = new System.Drawing.Point(25, 89);
      this.timeStampComboBox.Name = "timeStampComboBox";
      this.timeStampComboBox.Size = new System.Drawing.Size(152, 21);
      this.timeStampComboBox.TabIndex = 3;
      // 
      // excelRadioButton
      // 
      this.excelRadioButton.AutoSize = true;
      this.excelRadioButton.Location = new System.Drawing.Point(7, 66);
      this.excelRadioButton.Name = "excelRadioButton";
      this.excelRadioButton.Size = new System.Drawing.Size(120, 17);
      this.excelRadioButton.TabIndex = 2;
      this.excelRadioButton.Text = "Paste to an Excel Spreadsheet";
      this.excelRadioButton.UseVisualStyleBackColor = true;
      // 
      // saveDataRadioButton
      // 
      this.saveDataRadioButton.AutoSize = true;
      this.saveDataRadioButton.Checked = true;
      this.saveDataRadioButton.Location = new System.Drawing.Point(7, 20);
      this.saveDataRadioButton.Name = "saveDataRadioButton";
      this.saveDataRadioButton.Size = new System.Drawing.Size(111, 17);
      this.saveDataRadioButton.TabIndex = 0;
      this.saveDataRadioButton.TabStop = true;
      this.saveDataRadioButton.Text = "Save in a CSV file";
      this.saveDataRadioButton.UseVisualStyleBackColor = true;
      // 
      // copyDataRadioButton
      // 
      this.copyDataRadioButton.AutoSize = true;
      this.copyDataRadioButton.Location = new System.Drawing.Point(7, 43);
      this.copyDataRadioButton.Name = "copyDataRadioButton";
      this.copyDataRadioButton.Size = new System.Drawing.Size(131, 17);
      this.copyDataRadioButton.TabIndex = 1;
      this.copyDataRadioButton.Text = "Copy to the Clipboard only";
      this.copyDataRadioButton.UseVisualStyleBackColor = true;
      // 
      // okButton
      // 
      this.okButton.Location = new System.Drawing.Point(207, 13);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(75, 23);
      this.okButton.TabIndex = 2;
      this.okButton.Text = "OK";
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new System.EventHandler(this.okButtonClicked);
      // 
      // cancelButton
      // 
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Location = new System.Drawing.Point(207, 43);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(75, 23);
      this.cancelButton.TabIndex = 3;
      this.cancelButton.Text = "&Cancel";
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.cancelButtonClicked);
      // 
      // EpromExportForm
      // 
      this.AcceptButton = this.okButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.cancelButton;
      this.ClientSize = new System.Drawing.Size(288, 245);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.outputGroupBox);
      this.Controls.Add(this.saveParametersGroupBox);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "EpromExportForm";
      this.Text = "Export EEPROM Data to Excel";
      this.saveParametersGroupBox.ResumeLayout(false);
      this.saveParametersGroupBox.PerformLayout();
      this.outputGroupBox.ResumeLayout(false);
      this.outputGroupBox.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private GroupBox saveParametersGroupBox;
    public ComboBox timeStampComboBox;
    public RadioButton specificRadioButton;
    public RadioButton allRadioButton;
    public RadioButton latestRadioButton;
    private GroupBox outputGroupBox;
    public RadioButton excelRadioButton;
    public RadioButton saveDataRadioButton;
    public RadioButton copyDataRadioButton;
    private Button okButton;
    private Button cancelButton;

  }
}
