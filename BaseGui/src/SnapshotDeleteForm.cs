/*
 * Shows the device's snapshots as a checked list, filled by the caller, and deletes the checked
 * ones after confirmation. Each is removed with an "SS" command, and the loop stops at the first
 * failure.
 */
using System;
using System.Windows.Forms;

namespace BaseGui
{
	public partial class SnapshotDeleteForm : Form
	{
		private DataLogger dataLogger;
		
		public SnapshotDeleteForm(BaseGuiForm baseGuiForm)
		{
			Font = baseGuiForm.Font;
			InitializeComponent();
			dataLogger = baseGuiForm.dataLogger;
		}

		private void DeleteButton_Click(object sender, EventArgs e)
		{
			var count = snapshotListBox.CheckedIndices.Count;
			if (count > 0)
			{
				if (MessageBox.Show(this, "Do you really want to delete these snapshots?", "DSX Series Snapshot Delete", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					foreach (int index in snapshotListBox.CheckedIndices)
					{
						var cmd = string.Format("SS{0}", snapshotListBox.Items[index]);
						string errMsg;
						// A deletion succeeds only when the transaction returns true and the error
						// message is empty.
						if (!(dataLogger.Transaction(cmd, out errMsg) && errMsg == ""))
						{
							MessageBox.Show(this, "Snapshot " + snapshotListBox.Items[index].ToString() + " did not delete:" + errMsg, "DSX Series Snapshot Delete", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							break;
						}
					}
					// This is reached even after a failed deletion, so OK does not mean every
					// checked item was deleted.
					DialogResult = DialogResult.OK;
					Close();
				}
			}
			else
			{
				MessageBox.Show(this, "You did not select any snapshot(s) to delete", "DSX Series Snapshot Delete", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
	}
}
