/*
 * A user control that reads a device's network settings over an ISerial link, shows them for
 * editing, and writes them back. ReadSettings starts ReadSettingsTask on a worker thread, which
 * queries each field and fills the boxes through the Invoke-based setters. Any edit sets the
 * shared changing flag and raises DhcpChanged. Apply then validates the form with ValidateDhcp and
 * IsSameSubnet and sends the commands only if something changed. Apply reports whether the caller
 * must reconnect, and to which address.
 */
namespace BaseGui
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Windows.Forms;
    using CommsLibrary;

    public class DhcpControl : UserControl
    {
        /// <summary>
        /// Set by every text edit or checkbox change and cleared when a read finishes; Apply does
        /// nothing while it is false.
        /// </summary>
        private bool changing;
        private IContainer components;
        /// <summary>
        /// Public switch that lets a caller stop a read in progress: when false, each remaining
        /// query is skipped and SetText and SetReadOnly return without touching the boxes.
        /// </summary>
        public bool runReadThread = true;
        private GroupBox secondGrp;
        private TextBox secondGrpGateway;
        private TextBox secondGrpIp;
        private CheckBox secondGrpIpAutoCheckBox;
        private Label secondGrpLabel1;
        private Label secondGrpLabel2;
        public ISerial iSerial;
        private GroupBox staticGrp;
        private TextBox staticGrpDns1;
        private TextBox staticGrpDns2;
        private TextBox staticGrpGateway;
        private TextBox staticGrpIp;
        private TextBox staticGrpIpPort;
        private TextBox staticGrpSubnet;
        private Label staticGrpLabel1;
        private Label staticGrpLabel2;
        private Label staticGrpLabel3;
        private Label staticGrpLabel4;
        private Label staticGrpLabel5;
        private Label staticGrpLabel6;
        public CheckBox dhcpCheckBox;
        private TextBox textBox1;
        public bool useMacQuery = true;
        private Label label1;
        /// <summary>
        /// True while ReadSettingsTask runs from ReadSettings; it stops overlapping reads and is
        /// what IsRunning reports.
        /// </summary>
        private bool updateBusy;
        /// <summary>
        /// Raised by OnChanged and by the second-address checkbox handler, on the UI thread, with
        /// no arguments.
        /// </summary>
        public event DhcpChangedDelegate DhcpChanged;

        public DhcpControl()
        {
            this.InitializeComponent();
            // Stays disabled until the first ReadSettingsTask run ends and re-enables it, so the
            // mode cannot be toggled before the fields are known.
            this.dhcpCheckBox.Enabled = false;
        }

        public bool IsRunning()
        {
            return this.updateBusy;
        }

        /// <summary>
        /// Waits up to 20 × 100 ms (about 2 s) for a background read to finish, pumping messages so
        /// its Invoke calls can complete. It then re-reads on the UI thread, because the query
        /// suffix depends on the new checkbox state.
        /// </summary>
        private void dhcpCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            int retries = 20;
            while (this.updateBusy)
            {
                if (retries-- <= 0)
                {
                    break;
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            this.ReadSettingsTask();
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Shared TextChanged handler for every text box, including the read-only MAC box.
        /// </summary>
        private void OnChanged(object sender, EventArgs e)
        {
            this.changing = true;
            if (this.DhcpChanged != null)
            {
                this.DhcpChanged();
            }
        }

        private void secondGrpIpAutoCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The primary IP is locked when DHCP assigns it or when the second address is set
            // automatically; the second group's fields are editable only in that auto mode.
            this.staticGrpIp.ReadOnly = (this.dhcpCheckBox.Checked || this.secondGrpIpAutoCheckBox.Checked) ? true : false;
            this.secondGrpIp.ReadOnly = !this.secondGrpIpAutoCheckBox.Checked;
            this.secondGrpGateway.ReadOnly = !this.secondGrpIpAutoCheckBox.Checked;
            this.changing = true;
            if (this.DhcpChanged != null)
            {
                this.DhcpChanged();
            }
        }

        /// <summary>
        /// Sets updateBusy before starting the thread, so the task's final reset cannot be
        /// overwritten by this method; a call made while a read is running is ignored.
        /// </summary>
        public void ReadSettings()
        {
            if (!this.updateBusy)
            {
                Thread thread = new Thread(new ThreadStart(this.ReadSettingsTask));
                this.updateBusy = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Queries each setting in turn and pushes the replies into the boxes. A reply that fails
        /// to arrive leaves that box unchanged.
        /// </summary>
        private void ReadSettingsTask()
        {
            string param;
            string suffix;
            // The suffix appended to each address query is chosen by the DHCP checkbox, so
            // toggling it requests a different form of the same fields.
            if (this.dhcpCheckBox.Checked)
            {
                suffix = StringLookup.dgf(129412);
            }
            else
            {
                suffix = StringLookup.dgf(129410);
            }
            if (this.runReadThread && this.iSerial.GetParam("@B0@" + suffix, out param))
            {
                // A reply containing CMD? (any case) means the suffixed query was not accepted, so
                // the plain query is sent and its reply used instead.
                if (param.ToUpper().Contains("CMD?"))
                {
                    this.iSerial.GetParam("@B0@", out param);
                }
                if (param.Contains(","))
                {
                    param = param.Substring(0, param.IndexOf(','));
                }
                // An all-zero address is shown as an empty box.
                if (param == "0.0.0.0")
                {
                    param = "";
                }
                this.SetText(this.staticGrpIp, param);
            }
            if (this.runReadThread && this.iSerial.GetParam("@B1@" + suffix, out param))
            {
                if (param.ToUpper().Contains("CMD?"))
                {
                    this.iSerial.GetParam("@B1@", out param);
                }
                if (param == "0.0.0.0")
                {
                    param = "";
                }
                this.SetText(this.staticGrpSubnet, param);
            }
            if (this.runReadThread && this.iSerial.GetParam("@B2@" + suffix, out param))
            {
                if (param.ToUpper().Contains("CMD?"))
                {
                    this.iSerial.GetParam("@B2@", out param);
                }
                if (param == "0.0.0.0")
                {
                    param = "";
                }
                this.SetText(this.staticGrpGateway, param);
            }
            if (this.runReadThread && this.iSerial.GetParam("@B3@" + suffix, out param))
            {
                if (param.ToUpper().Contains("CMD?"))
                {
                    this.iSerial.GetParam("@B3@", out param);
                }
                if (param == "0.0.0.0")
                {
                    param = "";
                }
                // DNS comes back as one field: "a,b" fills both boxes, and "a," fills DNS1 and
                // clears DNS2. The write sends them back the same way under @B3@.
                if (param.Contains(","))
                {
                    string[] strArray = param.Split(new char[] { ',' });
                    this.SetText(this.staticGrpDns1, strArray[0]);
                    if (strArray.GetUpperBound(0) > 0)
                    {
                        this.SetText(this.staticGrpDns2, strArray[1]);
                    }
                    else
                    {
                        this.SetText(this.staticGrpDns2, "");
                    }
                }
                else
                {
                    this.SetText(this.staticGrpDns1, param);
                    this.SetText(this.staticGrpDns2, "");
                }
            }
            if (this.runReadThread && this.iSerial.GetParam("@B4@", out param))
            {
                this.SetText(this.staticGrpIpPort, param);
            }
            // The MAC query is skipped when useMacQuery is false.
            if (this.useMacQuery)
            {
                if (this.runReadThread && this.iSerial.GetParam("@B10@", out param))
                {
                    this.SetText(this.textBox1, param);
                }
            }
            else
            {
                this.SetText(this.textBox1, "00:00:00:00:00:00");
            }
            int result = 0;
            // The second-address group is shown only if the device answers @G0@; its value 1 means
            // auto mode. The @B8@ and @B9@ queries here are not gated by runReadThread.
            if (this.runReadThread && this.iSerial.GetParam("@G0@", out result))
            {
                this.SetChecked(this.secondGrpIpAutoCheckBox, result == 1);
                this.SetVisible(this.secondGrp, true);
                this.SetVisible(this.secondGrpIpAutoCheckBox, true);
                if (this.iSerial.GetParam("@B8@", out param))
                {
                    this.SetText(this.secondGrpIp, param);
                }
                if (this.iSerial.GetParam("@B9@", out param))
                {
                    this.SetText(this.secondGrpGateway, param);
                }
            }
            else
            {
                this.SetVisible(this.secondGrp, false);
                this.SetVisible(this.secondGrpIpAutoCheckBox, false);
            }
            // Re-applies the read-only rules from the checkbox handlers, because values set here
            // may have changed the checkbox states.
            if (this.runReadThread)
            {
                this.SetReadOnly(this.staticGrpIp, this.dhcpCheckBox.Checked || this.secondGrpIpAutoCheckBox.Checked);
                this.SetReadOnly(this.staticGrpSubnet, this.dhcpCheckBox.Checked);
                this.SetReadOnly(this.staticGrpGateway, this.dhcpCheckBox.Checked);
                this.SetReadOnly(this.staticGrpDns1, this.dhcpCheckBox.Checked);
                this.SetReadOnly(this.staticGrpDns2, this.dhcpCheckBox.Checked);
                this.SetReadOnly(this.secondGrpIp, !this.secondGrpIpAutoCheckBox.Checked);
                this.SetReadOnly(this.secondGrpGateway, !this.secondGrpIpAutoCheckBox.Checked);
            }
            this.SetEnabled(this.dhcpCheckBox, true);
            // The Invoke calls above are synchronous, so the TextChanged events raised by filling
            // the boxes have already set changing. Clearing it here keeps freshly read values from
            // counting as user edits.
            this.changing = false;
            this.updateBusy = false;
        }

        /// <summary>
        /// Each setter re-invokes itself on the UI thread when called from the worker, and does
        /// nothing once the control is disposed.
        /// </summary>
        private void SetEnabled(Control box, bool state)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new EnabledSetter(this.SetEnabled), new object[] { box, state });
            }
            else
            {
                box.Enabled = state;
            }
        }

        private void SetReadOnly(TextBox box, bool ro)
        {
            if (this.IsDisposed || !this.runReadThread)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new ReadOnlySetter(this.SetReadOnly), new object[] { box, ro });
            }
            else
            {
                box.ReadOnly = ro;
            }
        }

        private void SetText(TextBox box, string text)
        {
            if (this.IsDisposed || !this.runReadThread)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new TextSetter(this.SetText), new object[] { box, text });
            }
            else
            {
                box.Text = text;
            }
        }

        private void SetChecked(CheckBox box, bool ro)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new CheckedSetter(this.SetChecked), new object[] { box, ro });
            }
            else
            {
                box.Checked = ro;
            }
        }
        private void SetVisible(Control box, bool ro)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new VisibleSetter(this.SetVisible), new object[] { box, ro });
            }
            else
            {
                box.Visible = ro;
            }
        }

        /// <summary>
        /// Returns true at once in DHCP mode. Otherwise the IP and subnet must parse, while the
        /// gateway and both DNS boxes may be empty. The second address and gateway are checked only
        /// in auto mode. An address off every local network asks for confirmation, and Cancel
        /// returns false.
        /// </summary>
        public bool ValidateDhcp()
        {
            if (this.dhcpCheckBox.Checked)
            {
                return true;
            }
            IPAddress address;
            if (!IPAddress.TryParse(this.staticGrpIp.Text, out address))
            {
                if (this.staticGrpIp.Text != "0.0.0.0")
                {
                    MessageBox.Show(this, "IP Address is invalid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                return true;
            }
            IPAddress address2;
            if (!IPAddress.TryParse(this.staticGrpSubnet.Text, out address2))
            {
                MessageBox.Show(this, "Subnet is invalid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            IPAddress address3;
            if ((this.staticGrpGateway.Text != "") && !IPAddress.TryParse(this.staticGrpGateway.Text, out address3))
            {
                MessageBox.Show(this, "Gateway Address is invalid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            IPAddress address4;
            if ((this.staticGrpDns1.Text != "") && !IPAddress.TryParse(this.staticGrpDns1.Text, out address4))
            {
                MessageBox.Show(this, "DNS1 Address is invalid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            IPAddress address5;
            if ((this.staticGrpDns2.Text != "") && !IPAddress.TryParse(this.staticGrpDns2.Text, out address5))
            {
                MessageBox.Show(this, "DNS2 is invalid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            IPAddress address9;
            // Because of the && order, address9 and address10 are known to be parsed whenever the
            // auto box is checked, which is the only case in which IsSameSubnet uses them below.
            if (!IPAddress.TryParse(this.secondGrpIp.Text, out address9) && this.secondGrpIpAutoCheckBox.Checked)
            {
                MessageBox.Show(this, "Second Adapter Address is invalid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            IPAddress address10;
            if (!IPAddress.TryParse(this.secondGrpGateway.Text, out address10) && this.secondGrpIpAutoCheckBox.Checked)
            {
                MessageBox.Show(this, StringLookup.dgf(129981), "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            // The primary IP is checked first; the second address and its gateway are then checked
            // against the same subnet mask.
            if (this.IsSameSubnet(address, address2))
            {
                if (this.secondGrpIpAutoCheckBox.Checked && (!this.IsSameSubnet(address9, address2) || !this.IsSameSubnet(address10, address2)))
                {
                    return MessageBox.Show(this, "Second Address is on a different subnet, are you sure you want to continue?", "Second Address Subnet Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.Cancel;
                }
                return true;
            }
            return MessageBox.Show(this, "IP address is on a different subnet, are you sure you want to continue?", "Subnet Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.Cancel;
        }

        private bool IsSameSubnet(IPAddress Address, IPAddress SubnetMask)
        {
            byte[] addressBytes = Address.GetAddressBytes();
            byte[] buffer2 = SubnetMask.GetAddressBytes();
            byte[] buffer3 = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                buffer3[i] = (byte)(addressBytes[i] & buffer2[i]);
            }
            bool flag = false;
            NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            for (int j = 0; j < allNetworkInterfaces.Length; j++)
            {
                foreach (UnicastIPAddressInformation information in allNetworkInterfaces[j].GetIPProperties().UnicastAddresses)
                {
                    if (information.IPv4Mask != null)
                    {
                        byte[] buffer4 = information.Address.GetAddressBytes();
                        byte[] buffer5 = information.IPv4Mask.GetAddressBytes();
                        byte[] buffer6 = new byte[4];
                        for (int k = 0; k < 4; k++)
                        {
                            buffer6[k] = (byte)(buffer4[k] & buffer5[k]);
                        }
                        if (((buffer6[0] == buffer3[0]) && (buffer6[1] == buffer3[1])) && ((buffer6[2] == buffer3[2]) && (buffer6[3] == buffer3[3])))
                        {
                            // The break leaves only the current interface's loop; the outer loop
                            // goes on, but flag stays true.
                            flag = true;
                            break;
                        }
                    }
                }
            }
            return flag;
        }

        public bool Apply(out bool reconnect, out string newIpAddress)
        {
            reconnect = false;
            newIpAddress = "";
            if (!this.changing)
            {
                return true;
            }
            if (!this.ValidateDhcp())
            {
                return false;
            }
            int num;
            int num2;
            // Second-address settings are written only when the device reported that feature, i.e.
            // when the read made its checkbox visible.
            if (this.secondGrpIpAutoCheckBox.Visible)
            {
                this.iSerial.SendCommand("@B8@" + this.secondGrpIp.Text);
                this.iSerial.SendCommand("@B9@" + this.secondGrpGateway.Text);
                if (this.secondGrpIpAutoCheckBox.Checked)
                {
                    this.iSerial.SendCommand("@G0@1");
                }
                else
                {
                    this.iSerial.SendCommand("@G0@0");
                }
            }
            if (this.dhcpCheckBox.Checked)
            {
                num2 = 1;
            }
            else
            {
                num2 = 0;
            }
            // The device's current mode is read before any write, so it can be compared with the
            // requested mode below.
            this.iSerial.GetParam("@B30@", out num);
            if (num2 == 0)
            {
                this.iSerial.SendCommand("@B0@" + this.staticGrpIp.Text);
                this.iSerial.SendCommand("@B1@" + this.staticGrpSubnet.Text);
                this.iSerial.SendCommand("@B2@" + this.staticGrpGateway.Text);
                this.iSerial.SendCommand("@B3@" + this.staticGrpDns1.Text + ((this.staticGrpDns2.Text != "") ? ("," + this.staticGrpDns2.Text) : ""));
                this.iSerial.SendCommand("@B4@" + this.staticGrpIpPort.Text);
                this.iSerial.SendCommand("@A4@" + num2.ToString());
            }
            else
            {
                this.iSerial.SendCommand("@B4@" + this.staticGrpIpPort.Text);
                this.iSerial.SendCommand("@A4@" + num2.ToString());
            }
            if (num2 == 0)
            {
                if (!this.secondGrpIpAutoCheckBox.Checked)
                {
                    newIpAddress = this.staticGrpIp.Text;
                }
                else
                {
                    string[] strArray = this.secondGrpIp.Text.Split(new char[] { '.' });
                    int result = 0;
                    if ((strArray.GetLength(0) == 4) && int.TryParse(strArray[3], out result))
                    {
                        if (result < 0xff)
                        {
                            result++;
                        }
                        newIpAddress = string.Concat(new object[] { strArray[0], ".", strArray[1], ".", strArray[2], ".", result });
                    }
                }
                reconnect = true;
            }
            // Switching between DHCP and static mode also requires a reconnect, even if no address
            // was returned.
            if (num != num2)
            {
                reconnect = true;
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Every text box feeds OnChanged, while the two checkboxes have their
        /// own handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.secondGrp = new GroupBox();
            this.secondGrpGateway = new TextBox();
            this.secondGrpIp = new TextBox();
            this.secondGrpIpAutoCheckBox = new CheckBox();
            this.secondGrpLabel2 = new Label();
            this.secondGrpLabel1 = new Label();
            this.staticGrp = new GroupBox();
            this.textBox1 = new TextBox();
            this.staticGrpIpPort = new TextBox();
            this.staticGrpDns2 = new TextBox();
            this.label1 = new Label();
            this.staticGrpLabel6 = new Label();
            this.staticGrpDns1 = new TextBox();
            this.staticGrpLabel5 = new Label();
            this.staticGrpGateway = new TextBox();
            this.staticGrpLabel4 = new Label();
            this.staticGrpSubnet = new TextBox();
            this.staticGrpLabel3 = new Label();
            this.staticGrpIp = new TextBox();
            this.staticGrpLabel2 = new Label();
            this.dhcpCheckBox = new CheckBox();
            this.staticGrpLabel1 = new Label();
            this.secondGrp.SuspendLayout();
            this.staticGrp.SuspendLayout();
            this.SuspendLayout();
            this.secondGrp.Controls.Add(this.secondGrpGateway);
            this.secondGrp.Controls.Add(this.secondGrpIp);
            this.secondGrp.Controls.Add(this.secondGrpIpAutoCheckBox);
            this.secondGrp.Controls.Add(this.secondGrpLabel2);
            this.secondGrp.Controls.Add(this.secondGrpLabel1);
            this.secondGrp.Location = new Point(250, 3);
            this.secondGrp.Name = "secondGrp";
            this.secondGrp.Size = new Size(240, 219);
            this.secondGrp.TabIndex = 4;
            this.secondGrp.TabStop = false;
            this.secondGrp.Text = "Second IP";
            this.secondGrpGateway.Location = new Point(120, 49);
            this.secondGrpGateway.Name = "secondGrpGateway";
            this.secondGrpGateway.Size = new Size(114, 20);
            this.secondGrpGateway.TabIndex = 2;
            this.secondGrpGateway.TextChanged += new EventHandler(this.OnChanged);
            this.secondGrpIp.Location = new Point(120, 23);
            this.secondGrpIp.Name = "secondGrpIp";
            this.secondGrpIp.Size = new Size(114, 20);
            this.secondGrpIp.TabIndex = 1;
            this.secondGrpIp.TextChanged += new EventHandler(this.OnChanged);
            this.secondGrpIpAutoCheckBox.AutoSize = true;
            this.secondGrpIpAutoCheckBox.Location = new Point(6, 0);
            this.secondGrpIpAutoCheckBox.Name = "secondGrpIpAutoCheckBox";
            this.secondGrpIpAutoCheckBox.Size = new Size(61, 17);
            this.secondGrpIpAutoCheckBox.TabIndex = 0;
            this.secondGrpIpAutoCheckBox.Text = StringLookup.dgf(124313);
            this.secondGrpIpAutoCheckBox.UseVisualStyleBackColor = false;
            this.secondGrpIpAutoCheckBox.CheckedChanged += new EventHandler(this.secondGrpIpAutoCheckBox_CheckedChanged);
            this.secondGrpLabel2.AutoSize = true;
            this.secondGrpLabel2.Location = new Point(6, 52);
            this.secondGrpLabel2.Name = "secondGrpLabel2";
            this.secondGrpLabel2.Size = new Size(40, 13);
            this.secondGrpLabel2.TabIndex = 0;
            this.secondGrpLabel2.Text = StringLookup.dgf(124392);
            this.secondGrpLabel1.AutoSize = true;
            this.secondGrpLabel1.Location = new Point(6, 26);
            this.secondGrpLabel1.Name = "secondGrpLabel1";
            this.secondGrpLabel1.Size = new Size(37, 13);
            this.secondGrpLabel1.TabIndex = 0;
            this.secondGrpLabel1.Text = StringLookup.dgf(124414);
            this.staticGrp.Controls.Add(this.textBox1);
            this.staticGrp.Controls.Add(this.staticGrpIpPort);
            this.staticGrp.Controls.Add(this.staticGrpDns2);
            this.staticGrp.Controls.Add(this.label1);
            this.staticGrp.Controls.Add(this.staticGrpLabel6);
            this.staticGrp.Controls.Add(this.staticGrpDns1);
            this.staticGrp.Controls.Add(this.staticGrpLabel5);
            this.staticGrp.Controls.Add(this.staticGrpGateway);
            this.staticGrp.Controls.Add(this.staticGrpLabel4);
            this.staticGrp.Controls.Add(this.staticGrpSubnet);
            this.staticGrp.Controls.Add(this.staticGrpLabel3);
            this.staticGrp.Controls.Add(this.staticGrpIp);
            this.staticGrp.Controls.Add(this.staticGrpLabel2);
            this.staticGrp.Controls.Add(this.dhcpCheckBox);
            this.staticGrp.Controls.Add(this.staticGrpLabel1);
            this.staticGrp.Location = new Point(3, 3);
            this.staticGrp.Name = "staticGrp";
            this.staticGrp.Size = new Size(240, 219);
            this.staticGrp.TabIndex = 3;
            this.staticGrp.TabStop = false;
            this.staticGrp.Text = "Static IP";
            this.textBox1.Location = new Point(120, 179);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new Size(114, 20);
            this.textBox1.TabIndex = 7;
            this.textBox1.TextChanged += new EventHandler(this.OnChanged);
            this.staticGrpIpPort.Location = new Point(120, 153);
            this.staticGrpIpPort.Name = "staticGrpIpPort";
            this.staticGrpIpPort.Size = new Size(114, 20);
            this.staticGrpIpPort.TabIndex = 6;
            this.staticGrpIpPort.TextChanged += new EventHandler(this.OnChanged);
            this.staticGrpDns2.Location = new Point(120, 127);
            this.staticGrpDns2.Name = "staticGrpDns2";
            this.staticGrpDns2.Size = new Size(114, 20);
            this.staticGrpDns2.TabIndex = 5;
            this.staticGrpDns2.TextChanged += new EventHandler(this.OnChanged);
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 182);
            this.label1.Name = "label1";
            this.label1.Size = new Size(71, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "MAC Address";
            this.staticGrpLabel6.AutoSize = true;
            this.staticGrpLabel6.Location = new Point(6, 156);
            this.staticGrpLabel6.Name = "staticGrpLabel6";
            this.staticGrpLabel6.Size = new Size(55, 13);
            this.staticGrpLabel6.TabIndex = 0;
            this.staticGrpLabel6.Text = StringLookup.dgf(124285);
            this.staticGrpDns1.Location = new Point(120, 101);
            this.staticGrpDns1.Name = "staticGrpDns1";
            this.staticGrpDns1.Size = new Size(114, 20);
            this.staticGrpDns1.TabIndex = 4;
            this.staticGrpDns1.TextChanged += new EventHandler(this.OnChanged);
            this.staticGrpLabel5.AutoSize = true;
            this.staticGrpLabel5.Location = new Point(6, 130);
            this.staticGrpLabel5.Name = "staticGrpLabel5";
            this.staticGrpLabel5.Size = new Size(109, 13);
            this.staticGrpLabel5.TabIndex = 0;
            this.staticGrpLabel5.Text = StringLookup.dgf(124254);
            this.staticGrpGateway.Location = new Point(120, 75);
            this.staticGrpGateway.Name = "staticGrpGateway";
            this.staticGrpGateway.Size = new Size(114, 20);
            this.staticGrpGateway.TabIndex = 3;
            this.staticGrpGateway.TextChanged += new EventHandler(this.OnChanged);
            this.staticGrpLabel4.AutoSize = true;
            this.staticGrpLabel4.Location = new Point(6, 104);
            this.staticGrpLabel4.Name = "staticGrpLabel4";
            this.staticGrpLabel4.Size = new Size(108, 13);
            this.staticGrpLabel4.TabIndex = 0;
            this.staticGrpLabel4.Text = StringLookup.dgf(124558);
            this.staticGrpSubnet.Location = new Point(120, 49);
            this.staticGrpSubnet.Name = "staticGrpSubnet";
            this.staticGrpSubnet.Size = new Size(114, 20);
            this.staticGrpSubnet.TabIndex = 2;
            this.staticGrpSubnet.TextChanged += new EventHandler(this.OnChanged);
            this.staticGrpLabel3.AutoSize = true;
            this.staticGrpLabel3.Location = new Point(6, 78);
            this.staticGrpLabel3.Name = "staticGrpLabel3";
            this.staticGrpLabel3.Size = new Size(84, 13);
            this.staticGrpLabel3.TabIndex = 0;
            this.staticGrpLabel3.Text = StringLookup.dgf(124669);
            this.staticGrpIp.Location = new Point(120, 23);
            this.staticGrpIp.Name = "staticGrpIp";
            this.staticGrpIp.Size = new Size(114, 20);
            this.staticGrpIp.TabIndex = 1;
            this.staticGrpIp.TextChanged += new EventHandler(this.OnChanged);
            this.staticGrpLabel2.AutoSize = true;
            this.staticGrpLabel2.Location = new Point(6, 52);
            this.staticGrpLabel2.Name = "staticGrpLabel2";
            this.staticGrpLabel2.Size = new Size(69, 13);
            this.staticGrpLabel2.TabIndex = 0;
            this.staticGrpLabel2.Text = StringLookup.dgf(124450);
            this.dhcpCheckBox.AutoSize = true;
            this.dhcpCheckBox.Location = new Point(6, -1);
            this.dhcpCheckBox.Name = "dhcpCheckBox";
            this.dhcpCheckBox.Size = new Size(92, 17);
            this.dhcpCheckBox.TabIndex = 0;
            this.dhcpCheckBox.Text = "IP Assigned Automatically";
            this.dhcpCheckBox.UseVisualStyleBackColor = false;
            this.dhcpCheckBox.CheckedChanged += new EventHandler(this.dhcpCheckBox_CheckedChanged);
            this.staticGrpLabel1.AutoSize = true;
            this.staticGrpLabel1.Location = new Point(6, 26);
            this.staticGrpLabel1.Name = "staticGrpLabel1";
            this.staticGrpLabel1.Size = new Size(57, 13);
            this.staticGrpLabel1.TabIndex = 0;
            this.staticGrpLabel1.Text = "IP Address";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.secondGrp);
            base.Controls.Add(this.staticGrp);
            base.Name = "DhcpControl";
            base.Size = new Size(494, 225);
            this.secondGrp.ResumeLayout(false);
            this.secondGrp.PerformLayout();
            this.staticGrp.ResumeLayout(false);
            this.staticGrp.PerformLayout();
            this.ResumeLayout(false);
        }

        public delegate void DhcpChangedDelegate();

        /// <summary>
        /// These setter delegates match the signatures of the setters, so each setter can pass
        /// itself to Control.Invoke.
        /// </summary>
        private delegate void TextSetter(TextBox box, string text);

        private delegate void ReadOnlySetter(TextBox box, bool state);

        private delegate void CheckedSetter(CheckBox box, bool state);

        private delegate void EnabledSetter(Control box, bool state);

        private delegate void VisibleSetter(Control box, bool state);
    }
}
