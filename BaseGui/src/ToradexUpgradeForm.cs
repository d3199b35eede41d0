using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using DraveLia;

namespace BaseGui
{
	/// <summary>
	/// Upgrades the software of a laser with a Toradex module, and the static look-ups used by the
	/// main window. Two HTTP hosts are used:
	/// - the laser itself: "http://&lt;ip&gt;/System/Versions" answers lines "name=value" (major,
	///   minor, patch, release, archAuto, guiAuto, file), and "System/UpgradeUpdate?address=&lt;ip&gt;&amp;args=&lt;file&gt;"
	///   installs a file put into /usr/laser/firmware by FTP;
	/// - the release store (server): "&lt;product&gt;/latest.txt" holds "major.minor.build.revision file",
	///   and the folder "manuals/" holds the manuals.
	/// </summary>
	public class ToradexUpgradeForm : Form
	{
		public static string server = "http://updates.laser-tools.example/toradex/";
		const string firmwareFolder = "/usr/laser/firmware";

		public string releaseNotesPrefix = "";
		public string releaseNotesSuffix = "";
		public string defaultBranch;
		public int defaultReleaseType;
		public string manifestID = "";
		public string initialFolder = "";
		public string initialFilename = "";
		public bool checkForReleasedFirmware;
		public bool hasFpga;

		private BaseGuiForm baseGuiForm;
		private Label versionLabel;
		private TextBox fileTextBox;
		private Button upgradeButton;

		public ToradexUpgradeForm(BaseGuiForm baseGuiForm)
		{
			this.baseGuiForm = baseGuiForm;
			Font = baseGuiForm.Font;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			versionLabel = new Label { Location = new Point(12, 12), Size = new Size(460, 48) };
			fileTextBox = new TextBox { Location = new Point(12, 68), Width = 379 };
			Button browseButton = new Button { Text = "Browse...", Location = new Point(397, 66) };
			upgradeButton = new Button { Text = "Upgrade", Location = new Point(316, 104), Enabled = false };
			Button closeButton = new Button { Text = "Close", Location = new Point(397, 104), DialogResult = DialogResult.Cancel };
			browseButton.Click += BrowseButton_Click;
			upgradeButton.Click += UpgradeButton_Click;
			fileTextBox.TextChanged += (s, e) => upgradeButton.Enabled = File.Exists(fileTextBox.Text);
			Controls.AddRange(new Control[] { versionLabel, fileTextBox, browseButton, upgradeButton, closeButton });
			CancelButton = closeButton;
			Text = "Upgrade Laser Software";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ClientSize = new Size(484, 139);
			Load += ToradexUpgradeForm_Load;
		}

		private void ToradexUpgradeForm_Load(object sender, EventArgs e)
		{
			if (initialFolder != "" && initialFilename != "")
				fileTextBox.Text = Path.Combine(initialFolder, initialFilename);
			int lMaj, lMin, lBuild, lRev, cMaj, cMin, cBuild, cRev;
			bool latestFound, currentFound;
			string latest;
			day(baseGuiForm.dataLogger.productID, baseGuiForm.dataLogger.iSerial.IPAddress, out lMaj, out lMin, out lBuild, out lRev,
				out cMaj, out cMin, out cBuild, out cRev, out latestFound, out currentFound, out latest);
			versionLabel.Text = "Laser software: " + (currentFound ? cMaj + "." + cMin + "." + cBuild + "." + cRev : "unknown");
			if (checkForReleasedFirmware)
				versionLabel.Text += "\nLatest release: " + (latestFound ? latest : "unknown");
		}

		private void BrowseButton_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog { InitialDirectory = initialFolder, FileName = initialFilename };
			if (dlg.ShowDialog(this) == DialogResult.OK)
				fileTextBox.Text = dlg.FileName;
		}

		/// <summary>
		/// Puts the file into the laser's firmware folder by FTP and asks the laser to install it.
		/// </summary>
		private void UpgradeButton_Click(object sender, EventArgs e)
		{
			string ip = baseGuiForm.dataLogger.iSerial.IPAddress;
			string name = Path.GetFileName(fileTextBox.Text);
			UseWaitCursor = true;
			try
			{
				using (WebClient client = new WebClient())
				{
					client.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
					client.UploadFile("ftp://" + ip + firmwareFolder + "/" + name, fileTextBox.Text);
				}
				string reply;
				if (!Http.Get(ip + "/System/UpgradeUpdate?address=" + ip + "&args=" + Uri.EscapeDataString(name), out reply, true))
					throw new WebException("The laser did not accept the upgrade request.");
				MessageBox.Show(this, "The upgrade has started. The laser restarts when it is done.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Upgrade failed:\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				UseWaitCursor = false;
			}
		}

		/// <summary>
		/// Reads "name=value" lines.
		/// </summary>
		private static bool GetValues(string url, bool local, out Dictionary<string, string> values)
		{
			values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string text;
			if (!Http.Get(url, out text, local))
				return false;
			foreach (string line in text.Split('\n'))
			{
				int i = line.IndexOf('=');
				if (i > 0)
					values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
			}
			return true;
		}

		private static int Int(Dictionary<string, string> values, string name)
		{
			int n;
			string s;
			return values.TryGetValue(name, out s) && int.TryParse(s, out n) ? n : 0;
		}

		/// <summary>
		/// The software versions the laser reports, and whether its architecture and GUI can be
		/// updated automatically. False when the laser does not answer.
		/// </summary>
		public static bool get_toradex_versions(string ip, out int major, out int minor, out int patch, out int release,
			out bool archAuto, out bool guiAuto, out string file)
		{
			Dictionary<string, string> v;
			bool ok = GetValues(ip + "/System/Versions", true, out v);
			major = Int(v, "major");
			minor = Int(v, "minor");
			patch = Int(v, "patch");
			release = Int(v, "release");
			archAuto = Int(v, "archAuto") != 0;
			guiAuto = Int(v, "guiAuto") != 0;
			v.TryGetValue("file", out file);
			file = file ?? "";
			return ok;
		}

		/// <summary>
		/// Latest released version for the product (release store) and the laser's current one.
		/// True when the release store answered.
		/// </summary>
		public static bool day(SqlCeWrapper.Products product, string ip,
			out int latestMajor, out int latestMinor, out int latestBuild, out int latestRevision,
			out int currentMajor, out int currentMinor, out int currentBuild, out int currentRevision,
			out bool latestFound, out bool currentFound, out string latest)
		{
			bool archAuto, guiAuto;
			string file;
			currentFound = get_toradex_versions(ip, out currentMajor, out currentMinor, out currentBuild, out currentRevision, out archAuto, out guiAuto, out file);

			latestMajor = latestMinor = latestBuild = latestRevision = 0;
			latestFound = false;
			latest = "";
			string text;
			if (!Http.Get(server + product.ToString() + "/latest.txt", out text))
				return false;
			latest = text.Trim();
			string[] parts = latest.Split(' ')[0].Split('.');
			latestFound = parts.Length == 4 && int.TryParse(parts[0], out latestMajor) && int.TryParse(parts[1], out latestMinor)
				&& int.TryParse(parts[2], out latestBuild) && int.TryParse(parts[3], out latestRevision);
			return true;
		}

		/// <summary>
		/// Fetches the newest manual whose name starts with baseName from the release store into
		/// path\Manual Downloads (unless already there). downloadFilename is its file name.
		/// </summary>
		public static bool DownloadManual(string baseName, string path, Form owner, out string downloadFilename)
		{
			downloadFilename = "";
			string[] names;
			if (baseName == "" || !Http.GetDirectory(server + "manuals/", out names, false))
				return false;
			foreach (string name in names)
				if (name.StartsWith(baseName, StringComparison.OrdinalIgnoreCase) && string.CompareOrdinal(name, downloadFilename) > 0)
					downloadFilename = name;
			if (downloadFilename == "")
				return false;
			string folder = path + "\\Manual Downloads";
			string localFile = folder + "\\" + downloadFilename;
			if (File.Exists(localFile))
				return true;
			Directory.CreateDirectory(folder);
			if (owner != null && owner.InvokeRequired == false)
				owner.UseWaitCursor = true;
			try
			{
				return Http.Get(server + "manuals/" + Uri.EscapeDataString(downloadFilename), localFile);
			}
			finally
			{
				if (owner != null && owner.InvokeRequired == false)
					owner.UseWaitCursor = false;
			}
		}
	}
}
