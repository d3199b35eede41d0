namespace BaseGui
{
	partial class SnapshotDeleteForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button cancelButton;
		public System.Windows.Forms.CheckedListBox snapshotListBox;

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
			snapshotListBox = new System.Windows.Forms.CheckedListBox();
			deleteButton = new System.Windows.Forms.Button();
			cancelButton = new System.Windows.Forms.Button();
			SuspendLayout();
			// 
			// snapshotListBox
			// 
			snapshotListBox.CheckOnClick = true;
			snapshotListBox.FormattingEnabled = true;
			snapshotListBox.Location = new System.Drawing.Point(12, 12);
			snapshotListBox.Name = StringLookup.dgf(159041);
			snapshotListBox.Size = new System.Drawing.Size(260, 199);
			snapshotListBox.TabIndex = 0;
			// 
			// deleteButton
			// 
			deleteButton.Location = new System.Drawing.Point(64, 227);
			deleteButton.Name = StringLookup.dgf(159057);
			deleteButton.Size = new System.Drawing.Size(75, 23);
			deleteButton.TabIndex = 1;
			deleteButton.Text = StringLookup.dgf(159398);
			deleteButton.UseVisualStyleBackColor = true;
			deleteButton.Click += new System.EventHandler(DeleteButton_Click);
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(145, 227);
			cancelButton.Name = StringLookup.dgf(159405);
			cancelButton.Size = new System.Drawing.Size(75, 23);
			cancelButton.TabIndex = 2;
			cancelButton.Text = StringLookup.dgf(159410);
			cancelButton.UseVisualStyleBackColor = true;
			// 
			// SnapshotDeleteForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = cancelButton;
			ClientSize = new System.Drawing.Size(284, 262);
			Controls.Add(cancelButton);
			Controls.Add(deleteButton);
			Controls.Add(snapshotListBox);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = StringLookup.dgf(159417);
			Text = StringLookup.dgf(159380);
			ResumeLayout(false);
		}
	}
}
