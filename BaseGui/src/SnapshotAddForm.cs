/*
 * Lets the user enter a serial number for a new configuration and checks it before closing with
 * OK. The constructor upper-cases the caller's list of existing names in place, so the OK handler
 * can compare case-insensitively once any ".ACS" suffix is removed. A new name is sent to the
 * device with the "SR" prefix, and the dialog closes only when that transaction succeeds with an
 * empty error message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BaseGui
{
	public partial class SnapshotAddForm : Form
	{
		private DataLogger dataLogger;
		private List<string> existingSnapshotNames;

		public SnapshotAddForm(BaseGuiForm baseGuiForm, List<string> snapshotNames)
		{
			Font = baseGuiForm.Font;
			InitializeComponent();
			dataLogger = baseGuiForm.dataLogger;
			// The list is kept by reference, so the loop below also upper-cases the caller's list.
			existingSnapshotNames = snapshotNames;
			for (var i = 0; i < snapshotNames.Count; i++)
			{
				snapshotNames[i] = snapshotNames[i].ToUpper();
			}
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			if (snapshotTextBox.Text != "")
			{
				var serialNumber = snapshotTextBox.Text.ToUpper();
				// Strips the four-character suffix, e.g. "ab12.acs" becomes "AB12.ACS" and then
				// "AB12".
				if (serialNumber.EndsWith(".ACS"))
				{
					serialNumber = serialNumber.Substring(0, serialNumber.Length - 4);
				}
				if (existingSnapshotNames.Contains(serialNumber))
				{
					MessageBox.Show(this, "There is already a configuration with this serial number for this DSX Series. You can add it only if you remove the other.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				else
				{
					string errorMessage;
					// False means the device gave no reply; true with a non-empty message means it
					// rejected the number.
					if (dataLogger.iSerial.Transaction("SR" + snapshotTextBox.Text, out errorMessage))
					{
						if (errorMessage == "")
						{
							DialogResult = DialogResult.OK;
							Close();
						}
						else
						{
							MessageBox.Show(this, "The serial number is invalid:" + errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
					else
					{
						MessageBox.Show(this, "DSX did not respond. Either the serial link is broken or dsx protocol is disabled.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
			else
			{
				MessageBox.Show(this, "Missing text. Please input a serial number for this configuration.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
	}
}
