using System.Windows.Forms;

namespace BaseGui {
  partial class EpromRestoreForm {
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EpromRestoreForm));
      this.timeStampComboBox = new System.Windows.Forms.ComboBox();
      this.dateLabel = new System.Windows.Forms.Label();
      this.restoreButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.changedParametersListView = new DraveLia.MyListView();
      this.changedParametersLabel = new System.Windows.Forms.Label();
      this.clearAllCheckBox = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // timeStampComboBox
      // 
      this.timeStampComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.timeStampComboBox.FormattingEnabled = true;
      this.timeStampComboBox.Location = new System.Drawing.Point(95, 12);
      this.timeStampComboBox.Name = "timeStampComboBox";
      this.timeStampComboBox.Size = new System.Drawing.Size(332, 21);
      this.timeStampComboBox.TabIndex = 0;
      this.timeStampComboBox.SelectedIndexChanged += new System.EventHandler(this.timeStampComboBox_SelectedIndexChanged);
      // 
      // dateLabel
      // 
      this.dateLabel.AutoSize = true;
      this.dateLabel.Location = new System.Drawing.Point(12, 15);
      this.dateLabel.Name = "dateLabel";
      this.dateLabel.Size = new System.Drawing.Size(77, 13);
      this.dateLabel.TabIndex = 1;
      this.dateLabel.Text = "EEPROM Data:";
      // 
      // restoreButton
      // 
      this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.restoreButton.Location = new System.Drawing.Point(433, 10);
      this.restoreButton.Name = "restoreButton";
      this.restoreButton.Size = new System.Drawing.Size(75, 23);
      this.restoreButton.TabIndex = 2;
      this.restoreButton.Text = "Restore";
      this.restoreButton.UseVisualStyleBackColor = true;
      this.restoreButton.Click += new System.EventHandler(this.restoreButtonClicked);
      // 
      // cancelButton
      // 
      this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Location = new System.Drawing.Point(433, 39);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(75, 23);
      this.cancelButton.TabIndex = 2;
      this.cancelButton.Text = "&Cancel";
      this.cancelButton.UseVisualStyleBackColor = true;
      // 
      // changedParametersListView
      // 
      this.changedParametersListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.changedParametersListView.CheckBoxes = true;
      this.changedParametersListView.FullRowSelect = true;
      this.changedParametersListView.GridLines = true;
      this.changedParametersListView.Location = new System.Drawing.Point(95, 40);
      this.changedParametersListView.Name = "changedParametersListView";
      this.changedParametersListView.Size = new System.Drawing.Size(332, 191);
      this.changedParametersListView.TabIndex = 3;
      this.changedParametersListView.UseCompatibleStateImageBehavior = false;
      this.changedParametersListView.View = System.Windows.Forms.View.Details;
      // 
      // changedParametersLabel
      // 
      this.changedParametersLabel.AutoSize = true;
      this.changedParametersLabel.Location = new System.Drawing.Point(12, 44);
      this.changedParametersLabel.Name = "changedParametersLabel";
      this.changedParametersLabel.Size = new System.Drawing.Size(53, 13);
      this.changedParametersLabel.TabIndex = 1;
      this.changedParametersLabel.Text = "Changes:";
      // 
      // clearAllCheckBox
      // 
      this.clearAllCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.clearAllCheckBox.AutoSize = true;
      this.clearAllCheckBox.Location = new System.Drawing.Point(95, 237);
      this.clearAllCheckBox.Name = "clearAllCheckBox";
      this.clearAllCheckBox.Size = new System.Drawing.Size(69, 17);
      this.clearAllCheckBox.TabIndex = 4;
      this.clearAllCheckBox.Text = "Select All";
      this.clearAllCheckBox.UseVisualStyleBackColor = true;
      this.clearAllCheckBox.CheckedChanged += new System.EventHandler(this.clearAllCheckBoxCheckedChanged);
      // 
      // EpromRestoreForm
      // 
      this.AcceptButton = this.restoreButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.cancelButton;
      this.ClientSize = new System.Drawing.Size(517, 266);
      this.Controls.Add(this.clearAllCheckBox);
      this.Controls.Add(this.changedParametersListView);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.restoreButton);
      this.Controls.Add(this.changedParametersLabel);
      this.Controls.Add(this.dateLabel);
      this.Controls.Add(this.timeStampComboBox);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(446, 300);
      this.Name = "EpromRestoreForm";
      this.Text = "Restore EEPROM Data";
      this.Load += new System.EventHandler(this.EpromRestoreForm_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frm_FormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private ComboBox timeStampComboBox;
    private Label dateLabel;
    private Button restoreButton;
    private Button cancelButton;
    private DraveLia.MyListView changedParametersListView;
    private Label changedParametersLabel;
    private CheckBox clearAllCheckBox;
  }
}
