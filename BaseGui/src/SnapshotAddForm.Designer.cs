namespace BaseGui
{
	partial class SnapshotAddForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.Label serialNumberLabel;
		public System.Windows.Forms.TextBox snapshotTextBox;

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
			okButton = new System.Windows.Forms.Button();
			cancelButton = new System.Windows.Forms.Button();
			descriptionLabel = new System.Windows.Forms.Label();
			serialNumberLabel = new System.Windows.Forms.Label();
			snapshotTextBox = new System.Windows.Forms.TextBox();
			SuspendLayout();
			// 
			// okButton
			// 
			okButton.Location = new System.Drawing.Point(64, 81);
			okButton.Name = StringLookup.dgf(156300);
			okButton.Size = new System.Drawing.Size(75, 23);
			okButton.TabIndex = 1;
			okButton.Text = StringLookup.dgf(156309);
			okButton.UseVisualStyleBackColor = true;
			okButton.Click += new System.EventHandler(OkButton_Click);
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(145, 81);
			cancelButton.Name = StringLookup.dgf(156304);
			cancelButton.Size = new System.Drawing.Size(75, 23);
			cancelButton.TabIndex = 2;
			cancelButton.Text = StringLookup.dgf(156389);
			cancelButton.UseVisualStyleBackColor = true;
			// 
			// descriptionLabel
			// 
			descriptionLabel.AutoSize = true;
			descriptionLabel.Location = new System.Drawing.Point(13, 13);
			descriptionLabel.Name = StringLookup.dgf(156396);
			descriptionLabel.Size = new System.Drawing.Size(247, 13);
			descriptionLabel.TabIndex = 1;
			descriptionLabel.Text = StringLookup.dgf(156395);
			// 
			// serialNumberLabel
			// 
			serialNumberLabel.AutoSize = true;
			serialNumberLabel.Location = new System.Drawing.Point(13, 48);
			serialNumberLabel.Name = StringLookup.dgf(156194);
			serialNumberLabel.Size = new System.Drawing.Size(81, 13);
			serialNumberLabel.TabIndex = 2;
			serialNumberLabel.Text = StringLookup.dgf(156201);
			// 
			// snapshotTextBox
			// 
			snapshotTextBox.Location = new System.Drawing.Point(100, 45);
			snapshotTextBox.Name = StringLookup.dgf(156223);
			snapshotTextBox.Size = new System.Drawing.Size(143, 20);
			snapshotTextBox.TabIndex = 0;
			// 
			// SnapshotAddForm
			// 
			AcceptButton = okButton;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = cancelButton;
			ClientSize = new System.Drawing.Size(284, 114);
			Controls.Add(snapshotTextBox);
			Controls.Add(serialNumberLabel);
			Controls.Add(descriptionLabel);
			Controls.Add(cancelButton);
			Controls.Add(okButton);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = StringLookup.dgf(156175);
			Text = StringLookup.dgf(156191);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
