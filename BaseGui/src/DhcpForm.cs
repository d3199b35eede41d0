/*
 * A dialog for setting the IP address. It hosts a DhcpControl that talks over the given serial
 * link, seeds the control's checkbox from the device's "DHCP" parameter, and keeps Set disabled
 * until the control raises DhcpChanged.
 */
using System;
using System.Windows.Forms;
using CommsLibrary;

namespace BaseGui
{
	public partial class DhcpForm : Form
	{
		private ISerial iSerial;
		
		public DhcpForm(ISerial iSerial, System.Drawing.Font font)
		{
			// The font is set before InitializeComponent so that the controls it creates pick up
			// this font for layout and scaling.
			this.Font = font;
			InitializeComponent();
			this.iSerial = iSerial;
			this.dhcpControl1.iSerial = iSerial;
			int param;
			if (iSerial.GetParam("DHCP", out param))
			{
				dhcpControl1.dhcpCheckBox.Checked = param == 1;
			}
			dhcpControl1.ReadSettings();
			okButton.Enabled = false;
			dhcpControl1.DhcpChanged += new DhcpControl.DhcpChangedDelegate(dhcpControl1_DhcpChanged);
		}

		private void dhcpControl1_DhcpChanged()
		{
			okButton.Enabled = true;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			bool reconnect;
			string newIpAddress;
			// The dialog stays open when Apply returns false; the reconnect and address outputs
			// are not used here.
			if (dhcpControl1.Apply(out reconnect, out newIpAddress))
			{
				Close();
			}
		}
	}
}
