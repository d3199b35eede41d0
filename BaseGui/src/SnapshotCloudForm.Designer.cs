namespace BaseGui
{
	partial class SnapshotCloudForm
	{
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.DateTimePicker dateTimePicker;
		private System.Windows.Forms.Label dateLabel;
		private System.Windows.Forms.Button downloadSelectedButton;
		private System.Windows.Forms.Button queryButton;
		private DraveLia.SpinnerControl spinnerControl1;
		private System.Windows.Forms.ComboBox snapshotComboBox;
		private System.Windows.Forms.GroupBox snapshotGroupBox;
		private System.Windows.Forms.RadioButton queryCloudBySnapshot;
		private System.Windows.Forms.Label snapshotLabel;
		private System.Windows.Forms.GroupBox dateGroupBox;
		private System.Windows.Forms.RadioButton queryCloudByDate;
		private System.Windows.Forms.Timer stateTimer;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapshotCloudForm));
			dateTimePicker = new System.Windows.Forms.DateTimePicker();
			dateLabel = new System.Windows.Forms.Label();
			downloadSelectedButton = new System.Windows.Forms.Button();
			queryButton = new System.Windows.Forms.Button();
			spinnerControl1 = new DraveLia.SpinnerControl();
			snapshotComboBox = new System.Windows.Forms.ComboBox();
			snapshotGroupBox = new System.Windows.Forms.GroupBox();
			snapshotLabel = new System.Windows.Forms.Label();
			queryCloudBySnapshot = new System.Windows.Forms.RadioButton();
			dateGroupBox = new System.Windows.Forms.GroupBox();
			queryCloudByDate = new System.Windows.Forms.RadioButton();
			stateTimer = new System.Windows.Forms.Timer(components);
			((System.ComponentModel.ISupportInitialize)spinnerControl1).BeginInit();
			snapshotGroupBox.SuspendLayout();
			dateGroupBox.SuspendLayout();
			SuspendLayout();
			// 
			// dateTimePicker
			// 
			dateTimePicker.CustomFormat = StringLookup.dgf(158893);
			dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			dateTimePicker.Location = new System.Drawing.Point(74, 23);
			dateTimePicker.Name = StringLookup.dgf(158899);
			dateTimePicker.Size = new System.Drawing.Size(156, 20);
			dateTimePicker.TabIndex = 0;
			// 
			// dateLabel
			// 
			dateLabel.AutoSize = true;
			dateLabel.Location = new System.Drawing.Point(6, 27);
			dateLabel.Name = StringLookup.dgf(158850);
			dateLabel.Size = new System.Drawing.Size(58, 13);
			dateLabel.TabIndex = 1;
			dateLabel.Text = StringLookup.dgf(158857);
			// 
			// downloadSelectedButton
			// 
			downloadSelectedButton.Location = new System.Drawing.Point(73, 126);
			downloadSelectedButton.Name = StringLookup.dgf(158867);
			downloadSelectedButton.Size = new System.Drawing.Size(75, 23);
			downloadSelectedButton.TabIndex = 2;
			downloadSelectedButton.Text = StringLookup.dgf(158949);
			downloadSelectedButton.UseVisualStyleBackColor = true;
			downloadSelectedButton.Click += new System.EventHandler(QueryButtonClickEventHandler);
			// 
			// queryButton
			// 
			queryButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			queryButton.Location = new System.Drawing.Point(154, 126);
			queryButton.Name = StringLookup.dgf(158958);
			queryButton.Size = new System.Drawing.Size(75, 23);
			queryButton.TabIndex = 2;
			queryButton.Text = StringLookup.dgf(158963);
			queryButton.UseVisualStyleBackColor = true;
			queryButton.Click += new System.EventHandler(CancelButtonClickEventHandler);
			// 
			// spinnerControl1
			// 
			spinnerControl1.Image = (System.Drawing.Image)resources.GetObject(StringLookup.dgf(158970));
			spinnerControl1.Location = new System.Drawing.Point(254, 12);
			spinnerControl1.Name = StringLookup.dgf(158935);
			spinnerControl1.Size = new System.Drawing.Size(32, 32);
			spinnerControl1.TabIndex = 12;
			spinnerControl1.TabStop = false;
			// 
			// snapshotComboBox
			// 
			snapshotComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			snapshotComboBox.FormattingEnabled = true;
			snapshotComboBox.Location = new System.Drawing.Point(74, 19);
			snapshotComboBox.Name = StringLookup.dgf(158758);
			snapshotComboBox.Size = new System.Drawing.Size(156, 21);
			snapshotComboBox.TabIndex = 13;
			// 
			// snapshotGroupBox
			// 
			snapshotGroupBox.Controls.Add(snapshotComboBox);
			snapshotGroupBox.Controls.Add(snapshotLabel);
			snapshotGroupBox.Location = new System.Drawing.Point(12, 12);
			snapshotGroupBox.Name = StringLookup.dgf(158775);
			snapshotGroupBox.Size = new System.Drawing.Size(236, 51);
			snapshotGroupBox.TabIndex = 14;
			snapshotGroupBox.TabStop = false;
			// 
			// snapshotLabel
			// 
			snapshotLabel.AutoSize = true;
			snapshotLabel.Location = new System.Drawing.Point(6, 22);
			snapshotLabel.Name = StringLookup.dgf(158777);
			snapshotLabel.Size = new System.Drawing.Size(52, 13);
			snapshotLabel.TabIndex = 1;
			snapshotLabel.Text = StringLookup.dgf(158720);
			// 
			// queryCloudBySnapshot
			// 
			queryCloudBySnapshot.AutoSize = true;
			queryCloudBySnapshot.Checked = true;
			queryCloudBySnapshot.Location = new System.Drawing.Point(19, 10);
			queryCloudBySnapshot.Name = StringLookup.dgf(158729);
			queryCloudBySnapshot.Size = new System.Drawing.Size(123, 17);
			queryCloudBySnapshot.TabIndex = 15;
			queryCloudBySnapshot.TabStop = true;
			queryCloudBySnapshot.Text = StringLookup.dgf(158818);
			queryCloudBySnapshot.UseVisualStyleBackColor = true;
			// 
			// dateGroupBox
			// 
			dateGroupBox.Controls.Add(dateTimePicker);
			dateGroupBox.Controls.Add(dateLabel);
			dateGroupBox.Location = new System.Drawing.Point(12, 69);
			dateGroupBox.Name = StringLookup.dgf(158845);
			dateGroupBox.Size = new System.Drawing.Size(236, 51);
			dateGroupBox.TabIndex = 14;
			dateGroupBox.TabStop = false;
			// 
			// queryCloudByDate
			// 
			queryCloudByDate.AutoSize = true;
			queryCloudByDate.Location = new System.Drawing.Point(19, 68);
			queryCloudByDate.Name = StringLookup.dgf(158791);
			queryCloudByDate.Size = new System.Drawing.Size(130, 17);
			queryCloudByDate.TabIndex = 15;
			queryCloudByDate.Text = StringLookup.dgf(158812);
			queryCloudByDate.UseVisualStyleBackColor = true;
			// 
			// stateTimer
			// 
			stateTimer.Interval = 1000;
			stateTimer.Tick += new System.EventHandler(StateTimerEventHandler);
			// 
			// SnapshotCloudForm
			// 
			AcceptButton = downloadSelectedButton;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = queryButton;
			ClientSize = new System.Drawing.Size(298, 155);
			Controls.Add(queryCloudBySnapshot);
			Controls.Add(queryCloudByDate);
			Controls.Add(dateGroupBox);
			Controls.Add(snapshotGroupBox);
			Controls.Add(spinnerControl1);
			Controls.Add(queryButton);
			Controls.Add(downloadSelectedButton);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = StringLookup.dgf(159146);
			Text = StringLookup.dgf(159108);
			FormClosing += new System.Windows.Forms.FormClosingEventHandler(WebServiceFormClosing);
			Load += new System.EventHandler(OnLoad);
			((System.ComponentModel.ISupportInitialize)spinnerControl1).EndInit();
			snapshotGroupBox.ResumeLayout(false);
			snapshotGroupBox.PerformLayout();
			dateGroupBox.ResumeLayout(false);
			dateGroupBox.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
