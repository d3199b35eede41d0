/*
 * Lists the system time zones and preselects the one whose Id matches the local zone. Set runs
 * tzutil /s with the chosen Id. Only a zero exit closes the dialog with OK; any failure shows the
 * message and keeps the dialog open.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace BaseGui
{
	/// <summary>
	/// Offered when the PC's time zone differs from the laser's: lets the user pick the PC's time
	/// zone, set with the Windows tool tzutil.
	/// </summary>
	public class TimeZoneForm : Form
	{
		private ComboBox zoneComboBox;

		public TimeZoneForm(Form owner)
		{
			Font = owner.Font;
			InitializeComponent();
			foreach (TimeZoneInfo zone in TimeZoneInfo.GetSystemTimeZones())
			{
				zoneComboBox.Items.Add(zone);
				if (zone.Id == TimeZoneInfo.Local.Id)
					zoneComboBox.SelectedItem = zone;
			}
		}

		private void InitializeComponent()
		{
			zoneComboBox = new ComboBox { Location = new Point(12, 32), Width = 360, DropDownStyle = ComboBoxStyle.DropDownList };
			Button okButton = new Button { Text = "Set", Location = new Point(216, 64) };
			Button cancelButton = new Button { Text = "Cancel", Location = new Point(297, 64), DialogResult = DialogResult.Cancel };
			okButton.Click += OkButton_Click;
			Controls.Add(new Label { Text = "Time zone of this PC:", Location = new Point(12, 10), AutoSize = true });
			Controls.AddRange(new Control[] { zoneComboBox, okButton, cancelButton });
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Text = "Time Zone";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ClientSize = new Size(384, 99);
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			TimeZoneInfo zone = zoneComboBox.SelectedItem as TimeZoneInfo;
			if (zone == null)
				return;
			try
			{
				// The Id is quoted because zone Ids such as "W. Europe Standard Time" contain
				// spaces.
				using (Process p = Process.Start(new ProcessStartInfo("tzutil", "/s \"" + zone.Id + "\"") { UseShellExecute = false, CreateNoWindow = true }))
				{
					p.WaitForExit();
					if (p.ExitCode != 0)
						throw new InvalidOperationException("tzutil exit code " + p.ExitCode);
				}
				// Clears the cached zone data so that TimeZoneInfo.Local in this process reports
				// the new zone.
				TimeZoneInfo.ClearCachedData();
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "The time zone could not be set:\n" + ex.Message, "Time Zone", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
