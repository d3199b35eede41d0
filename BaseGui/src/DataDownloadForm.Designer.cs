namespace BaseGui
{
	partial class DataDownloadForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.fileNumberLabel = new System.Windows.Forms.Label();
			this.fileCounterLabel = new System.Windows.Forms.Label();
			this.fileNumberName = new System.Windows.Forms.Label();
			this.fileCounterName = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.cancelButton = new System.Windows.Forms.Button();
			this.sizeLabel = new System.Windows.Forms.Label();
			this.timeName = new System.Windows.Forms.Label();
			this.activityLabel = new System.Windows.Forms.Label();
			this.awsButton = new System.Windows.Forms.Button();
			this.emailButton = new System.Windows.Forms.Button();
			this.saveAsButton = new System.Windows.Forms.Button();
			this.includeStatusCheckBox = new System.Windows.Forms.CheckBox();
			this.startButton = new System.Windows.Forms.Button();
			this.saveDatabaseFileCheckBox = new System.Windows.Forms.CheckBox();
			this.cleanupCheckbox = new System.Windows.Forms.CheckBox();
			this.deleteDatePicker = new System.Windows.Forms.DateTimePicker();
			this.includeHostNameCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// fileNumberLabel
			// 
			this.fileNumberLabel.AutoSize = true;
			this.fileNumberLabel.Location = new System.Drawing.Point(110, 38);
			this.fileNumberLabel.Name = "fileNumberLabel";
			this.fileNumberLabel.Size = new System.Drawing.Size(13, 13);
			this.fileNumberLabel.TabIndex = 2;
			this.fileNumberLabel.Text = "0";
			// 
			// fileCounterLabel
			// 
			this.fileCounterLabel.AutoSize = true;
			this.fileCounterLabel.Location = new System.Drawing.Point(110, 58);
			this.fileCounterLabel.Name = "fileCounterLabel";
			this.fileCounterLabel.Size = new System.Drawing.Size(13, 13);
			this.fileCounterLabel.TabIndex = 4;
			this.fileCounterLabel.Text = "0";
			// 
			// fileNumberName
			// 
			this.fileNumberName.AutoSize = true;
			this.fileNumberName.Location = new System.Drawing.Point(12, 38);
			this.fileNumberName.Name = "fileNumberName";
			this.fileNumberName.Size = new System.Drawing.Size(86, 13);
			this.fileNumberName.TabIndex = 1;
			this.fileNumberName.Text = "Number of Files:";
			// 
			// fileCounterName
			// 
			this.fileCounterName.AutoSize = true;
			this.fileCounterName.Location = new System.Drawing.Point(12, 58);
			this.fileCounterName.Name = "fileCounterName";
			this.fileCounterName.Size = new System.Drawing.Size(92, 13);
			this.fileCounterName.TabIndex = 3;
			this.fileCounterName.Text = "Files to be Erased:";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 12);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(189, 23);
			this.progressBar.TabIndex = 0;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(63, 494);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(89, 23);
			this.cancelButton.TabIndex = 17;
			this.cancelButton.Text = "&Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.CancelClick);
			// 
			// sizeLabel
			// 
			this.sizeLabel.AutoSize = true;
			this.sizeLabel.Location = new System.Drawing.Point(110, 78);
			this.sizeLabel.Name = "sizeLabel";
			this.sizeLabel.Size = new System.Drawing.Size(13, 13);
			this.sizeLabel.TabIndex = 6;
			this.sizeLabel.Text = "0";
			// 
			// timeName
			// 
			this.timeName.AutoSize = true;
			this.timeName.Location = new System.Drawing.Point(12, 78);
			this.timeName.Name = "timeName";
			this.timeName.Size = new System.Drawing.Size(47, 13);
			this.timeName.TabIndex = 5;
			this.timeName.Text = "Size:";
			// 
			// activityLabel
			// 
			this.activityLabel.AutoSize = true;
			this.activityLabel.Location = new System.Drawing.Point(12, 98);
			this.activityLabel.Name = "activityLabel";
			this.activityLabel.Size = new System.Drawing.Size(37, 13);
			this.activityLabel.TabIndex = 7;
			this.activityLabel.Text = "Starting...";
			// 
			// awsButton
			// 
			this.awsButton.Image = global::BaseGui.Properties.Resources.Cloud;
			this.awsButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.awsButton.Location = new System.Drawing.Point(12, 408);
			this.awsButton.Name = "awsButton";
			this.awsButton.Size = new System.Drawing.Size(186, 80);
			this.awsButton.TabIndex = 16;
			this.awsButton.Text = "Upload to AWS";
			this.awsButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.awsButton.UseVisualStyleBackColor = true;
			this.awsButton.Click += new System.EventHandler(this.PostEvent);
			// 
			// emailButton
			// 
			this.emailButton.Image = global::BaseGui.Properties.Resources.Email1;
			this.emailButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.emailButton.Location = new System.Drawing.Point(12, 322);
			this.emailButton.Name = "emailButton";
			this.emailButton.Size = new System.Drawing.Size(186, 80);
			this.emailButton.TabIndex = 15;
			this.emailButton.Text = "Email Zip File";
			this.emailButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.emailButton.UseVisualStyleBackColor = true;
			this.emailButton.Click += new System.EventHandler(this.EmailButtonClick);
			// 
			// saveAsButton
			// 
			this.saveAsButton.Image = global::BaseGui.Properties.Resources.Folder;
			this.saveAsButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.saveAsButton.Location = new System.Drawing.Point(12, 236);
			this.saveAsButton.Name = "saveAsButton";
			this.saveAsButton.Size = new System.Drawing.Size(186, 80);
			this.saveAsButton.TabIndex = 14;
			this.saveAsButton.Text = "Save As...";
			this.saveAsButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.saveAsButton.UseVisualStyleBackColor = true;
			this.saveAsButton.Click += new System.EventHandler(this.SaveFileClick);
			// 
			// includeStatusCheckBox
			// 
			this.includeStatusCheckBox.AutoSize = true;
			this.includeStatusCheckBox.Checked = true;
			this.includeStatusCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.includeStatusCheckBox.Location = new System.Drawing.Point(15, 115);
			this.includeStatusCheckBox.Name = "includeStatusCheckBox";
			this.includeStatusCheckBox.Size = new System.Drawing.Size(99, 17);
			this.includeStatusCheckBox.TabIndex = 8;
			this.includeStatusCheckBox.Text = "Include User";
			this.includeStatusCheckBox.UseVisualStyleBackColor = true;
			// 
			// startButton
			// 
			this.startButton.Location = new System.Drawing.Point(60, 207);
			this.startButton.Name = "startButton";
			this.startButton.Size = new System.Drawing.Size(89, 23);
			this.startButton.TabIndex = 13;
			this.startButton.Text = "Create post";
			this.startButton.UseVisualStyleBackColor = true;
			this.startButton.Click += new System.EventHandler(this.StartClick);
			// 
			// saveDatabaseFileCheckBox
			// 
			this.saveDatabaseFileCheckBox.AutoSize = true;
			this.saveDatabaseFileCheckBox.Checked = true;
			this.saveDatabaseFileCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.saveDatabaseFileCheckBox.Location = new System.Drawing.Point(15, 138);
			this.saveDatabaseFileCheckBox.Name = "saveDatabaseFileCheckBox";
			this.saveDatabaseFileCheckBox.Size = new System.Drawing.Size(101, 17);
			this.saveDatabaseFileCheckBox.TabIndex = 9;
			this.saveDatabaseFileCheckBox.Text = "With db Backup";
			this.saveDatabaseFileCheckBox.UseVisualStyleBackColor = true;
			// 
			// cleanupCheckbox
			// 
			this.cleanupCheckbox.AutoSize = true;
			this.cleanupCheckbox.Location = new System.Drawing.Point(15, 184);
			this.cleanupCheckbox.Name = "cleanupCheckbox";
			this.cleanupCheckbox.Size = new System.Drawing.Size(92, 17);
			this.cleanupCheckbox.TabIndex = 11;
			this.cleanupCheckbox.Text = "With db Cleanup";
			this.cleanupCheckbox.UseVisualStyleBackColor = true;
			this.cleanupCheckbox.CheckedChanged += new System.EventHandler(this.cleanupCheckbox_CheckedChanged);
			// 
			// deleteDatePicker
			// 
			this.deleteDatePicker.Enabled = false;
			this.deleteDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.deleteDatePicker.Location = new System.Drawing.Point(113, 181);
			this.deleteDatePicker.Name = "deleteDatePicker";
			this.deleteDatePicker.Size = new System.Drawing.Size(85, 20);
			this.deleteDatePicker.TabIndex = 12;
			// 
			// includeHostNameCheckBox
			// 
			this.includeHostNameCheckBox.AutoSize = true;
			this.includeHostNameCheckBox.Checked = true;
			this.includeHostNameCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.includeHostNameCheckBox.Location = new System.Drawing.Point(15, 161);
			this.includeHostNameCheckBox.Name = "includeHostNameCheckBox";
			this.includeHostNameCheckBox.Size = new System.Drawing.Size(103, 17);
			this.includeHostNameCheckBox.TabIndex = 10;
			this.includeHostNameCheckBox.Text = "Include Host info";
			this.includeHostNameCheckBox.UseVisualStyleBackColor = true;
			// 
			// DataDownloadForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(214, 524);
			this.Controls.Add(this.deleteDatePicker);
			this.Controls.Add(this.startButton);
			this.Controls.Add(this.cleanupCheckbox);
			this.Controls.Add(this.includeHostNameCheckBox);
			this.Controls.Add(this.saveDatabaseFileCheckBox);
			this.Controls.Add(this.includeStatusCheckBox);
			this.Controls.Add(this.awsButton);
			this.Controls.Add(this.emailButton);
			this.Controls.Add(this.saveAsButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.activityLabel);
			this.Controls.Add(this.timeName);
			this.Controls.Add(this.fileCounterName);
			this.Controls.Add(this.sizeLabel);
			this.Controls.Add(this.fileCounterLabel);
			this.Controls.Add(this.fileNumberName);
			this.Controls.Add(this.fileNumberLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "DataDownloadForm";
			this.Text = "Downloading ...";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DataDownloadForm_Closing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label fileNumberLabel;
		private System.Windows.Forms.Label fileCounterLabel;
		private System.Windows.Forms.Label fileNumberName;
		private System.Windows.Forms.Label fileCounterName;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label sizeLabel;
		private System.Windows.Forms.Label timeName;
		private System.Windows.Forms.Label activityLabel;
		private System.Windows.Forms.Button awsButton;
		private System.Windows.Forms.Button emailButton;
		private System.Windows.Forms.Button saveAsButton;
		private System.Windows.Forms.CheckBox includeStatusCheckBox;
		private System.Windows.Forms.Button startButton;
		private System.Windows.Forms.CheckBox saveDatabaseFileCheckBox;
		private System.Windows.Forms.CheckBox cleanupCheckbox;
		private System.Windows.Forms.DateTimePicker deleteDatePicker;
		private System.Windows.Forms.CheckBox includeHostNameCheckBox;
	}
}
