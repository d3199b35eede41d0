/*
 * Checks in the background for a newer GUI release and, if one is found, offers release notes,
 * download and install, remind later, or ignore this version. Loading the form starts
 * WorkerThread, which empties a local update folder and then tries two build-server jobs (only
 * when DataLogger reports the intranet is reachable) followed by a blob container listing. It
 * stops at the first source that reports a newer version not suppressed by the IgnoreUpdateVersion
 * registry value. That check leaves the version text, server and setupUrl in fields. OnThreadDone
 * then either closes the form or fills it in, and the download handler reuses those fields.
 */
using System;
using System.DirectoryServices;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DraveLia;
using Ionic.Zip;
using System.Runtime.InteropServices;

namespace BaseGui
{
	/// <summary>
	/// Closing is two-phase: while the worker runs, a close request only sets runThread and is
	/// cancelled, and the worker's own Close at the end goes through.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class SoftwareUpdateForm : Form
	{
		/// <summary>
		/// Set only once setup.exe has been extracted; it makes downloadButton_Click close the main
		/// form as well.
		/// </summary>
		public bool		updatingSoftware;

		/// <summary>
		/// Set as soon as a source answers, even if no newer version is found; NewVersionAvailable
		/// returns false while it is unset.
		/// </summary>
		public bool		foundServer;
		/// <summary>
		/// Server version parts, written by whichever check ran last; serverBuild is compared with
		/// the running Revision, and ignoreVersionButton_Click saves all three.
		/// </summary>
		int				serverMajor;
		int				serverMinor;
		int				serverBuild;

		/// <summary>
		/// Filled from the executing assembly inside each check, so it is unset until a check
		/// reaches that step.
		/// </summary>
		Version			runningVersion;

		/// <summary>
		/// Local update folder under the common application data folder, set and emptied by
		/// WorkerThread and reused as the download and extract target.
		/// </summary>
		string			path = "";
		/// <summary>
		/// Full path of the downloaded revision history file; set only by CheckWindowsAzure.
		/// </summary>
		string			revisionHistory = "";

		/// <summary>
		/// When true, a server version at or below the one stored in IgnoreUpdateVersion counts as
		/// no update.
		/// </summary>
		public bool		ignoreVersionInReg = true;

		/// <summary>
		/// Base address of the source that produced the update; the click handlers tell the sources
		/// apart by whether it contains "selberia" or "windows.net".
		/// </summary>
		string			server = "";
		/// <summary>
		/// For the build server, the artifact folder path; for the blob container, the setup zip
		/// file name read from contents.txt.
		/// </summary>
		string			setupUrl = "";

		/// <summary>
		/// Host name used in every build-server URL and as the FtpForm server.
		/// </summary>
		string			selberiaServer = "selberia";
		/// <summary>
		/// After CheckSelberia, the build number of the kept build that was chosen, not necessarily
		/// the last successful one.
		/// </summary>
		int				selberiaBuildNumber = -1;
		string			selberiaVersion = "";

		/// <summary>
		/// Lets OnThreadDone re-invoke itself on the UI thread.
		/// </summary>
		private delegate void			OnThreadDoneDelegate(bool closeForm);
		/// <summary>
		/// Cleared by FormClosing to stop the worker between its checks; a check already in
		/// progress still completes.
		/// </summary>
		bool							runThread = true;
		/// <summary>
		/// Set before the thread starts and cleared before OnThreadDone, so FormClosing only
		/// cancels while the worker is actually busy.
		/// </summary>
		bool							threadRunning;

		/// <summary>
		/// Built on the worker thread and copied into the labels by OnThreadDone on the UI thread.
		/// </summary>
		string							installedVersionText = "";
		string							newVersionText = "";

		/// <summary>
		/// Owning main form, used for font, icon and position, for handing over the installer path,
		/// and for being closed after an update.
		/// </summary>
		BaseGuiForm						baseGuiForm;

		private System.ComponentModel.IContainer	components;
		private Label					label1;
		private Label					label2;
		private Button					releaseNotesButton;
		private Button					downloadButton;
		private Button					remindMeButton;
		private Button					ignoreVersionButton;
		private Label					label3;
		private Label					label4;
		private Label					installedVersionLabel;
		private Label					newVersionLabel;
		/// <summary>
		/// Read only when the form closes; checking it writes NoUpdateOnStartup, and unchecking it
		/// never clears that value.
		/// </summary>
		internal CheckBox				dontUpdateCheckBox;

		public SoftwareUpdateForm(BaseGuiForm baseGuiForm)
		{
			// Set before InitializeComponent so the designer layout scales to the main form's
			// font.
			Font = baseGuiForm.Font;

			InitializeComponent();

			this.baseGuiForm = baseGuiForm;

			// Kept hidden until OnThreadDone finds an update, so the dialog does not announce one
			// while it is still checking.
			label1.Visible = false;
			label2.Visible = false;
		}

		private void	SoftwareUpdateForm_Load(object sender, EventArgs e)
		{
			// A modeless form stays out of the taskbar while it checks; OnThreadDone puts it back
			// only if an update is found.
			if (Modal == false)
				ShowInTaskbar = false;

			System.Threading.Thread thread = new System.Threading.Thread(WorkerThread);
			threadRunning = true;
			thread.Start();
		}
		/// <summary>
		/// Cancelling here while the worker runs is what lets the close wait for the check to end;
		/// OnThreadDone then calls Close again with threadRunning false.
		/// </summary>
		private void	SoftwareUpdateForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (threadRunning)
			{
				runThread = false;
				e.Cancel = true;
				return;
			}

			CheckDontUpdateBox();
		}

		/// <summary>
		/// Adds a same-version rule on top of the plain comparison: with equal major and minor and
		/// a server build not above the running Build, a server build date on a later calendar day
		/// still counts. CheckSelberia passes the running date as 2000-01-01 plus Build days, so
		/// Build 31 gives 2000-02-01.
		/// </summary>
		public bool	NewVersionAvailable(DateTime runningVersionBuildDate, DateTime serverBuildDate)
		{
			if (NewVersionAvailable() == true)
				return true;

			if (serverMajor == runningVersion.Major && serverMinor == runningVersion.Minor 
				&& serverBuild <= runningVersion.Build)
			{
				if (serverBuildDate.Date > runningVersionBuildDate)
					return true;
			}

			return false;
		}
		/// <summary>
		/// Compares server and running versions part by part: with running 2.3 revision 40, server
		/// 3.0.0, 2.4.0 and 2.3.41 all return true, and 2.3.40 returns false.
		/// </summary>
		public bool	NewVersionAvailable()
		{
			if (foundServer == false)
				return false;
			if (serverMajor > runningVersion.Major)
				return true;
			if (serverMajor == runningVersion.Major && serverMinor > runningVersion.Minor)
				return true;
			if (serverMajor == runningVersion.Major && serverMinor == runningVersion.Minor 
				&& serverBuild > runningVersion.Revision)	// Build.Revision isn't build, it's version.revision
				return true;

			return false;
		}

		/// <summary>
		/// Runs on a separate thread. Each source is tried only while the previous one returned
		/// true (nothing to offer) and runThread is still set.
		/// </summary>
		private void WorkerThread()
		{
			bool	closeForm = true;

			// create directory
			path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Fabrikam\Fabrikam GUI\Update";
			if (System.IO.Directory.Exists(path) == false)
				System.IO.Directory.CreateDirectory(path);

			// delete all files
			try
			{
				// Leftover downloads are removed so a new zip extract is not mixed with old files;
				// a locked file stops the clearing without failing the check.
				foreach (string filename in System.IO.Directory.GetFiles(path))
				{
					System.IO.File.Delete(filename);
				}
			}
			catch (System.IO.IOException)
			{
			}

			if (runThread == true && DataLogger.CheckSolrovioIntranet() == true)
			{
				if (runThread == true)
					closeForm = CheckSelberia("SolrovioGui%20master%20branch");
				if (closeForm == true && runThread == true)
					closeForm = CheckSelberia("Solrovio%20GUI");
			}
			if (closeForm == true && runThread == true)
				closeForm = CheckWindowsAzure();

			// Must come before OnThreadDone, otherwise the Close it calls would be cancelled by
			// FormClosing.
			threadRunning = false;
			OnThreadDone(closeForm);
		}

		bool	CheckWindowsAzure()
		{
			bool	closeForm = true;

			UseWaitCursor = true;

			try
			{
				System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
				runningVersion = a.GetName().Version;

				string containterURL = "https://updates.blob.core.windows.net.example/productgui/";

				// get contents.txt
				string	serverData;
				if (Http.Get(containterURL + "contents.txt", out serverData) == false)
					return closeForm;

				// Only CRLF separates lines and blank lines are dropped, so lines[3] is the fourth
				// non-empty line.
				string[] lines = serverData.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
				if (lines.GetLength(0) < 4)
					return closeForm;

				System.Collections.Generic.List<string[]>	tokenList = new System.Collections.Generic.List<string[]>();
				foreach (string line in lines)
				{
					tokenList.Add(line.Split(','));
				}

				if (tokenList[0].GetLength(0) < 4 || tokenList[0][0] != "SolrovioGUI" || tokenList[0][1] != "RevisionHistory")
					return closeForm;
				if (tokenList[3].GetLength(0) < 4 || tokenList[3][0] != "SolrovioGUI" || tokenList[3][1] != "Universal")
					return closeForm;
				// version
				string[]	subtokens = tokenList[3][2].Split('.');
				if (subtokens.Length < 2 || int.TryParse(subtokens[0], out serverMajor) == false || int.TryParse(subtokens[1], out serverMinor) == false)
					return closeForm;
				// build
				subtokens = tokenList[3][3].Split('.');
				if (subtokens.Length < 5 || int.TryParse(subtokens[3], out serverBuild) == false)
					return closeForm;

				foundServer = true;
				if (NewVersionAvailable() == false)
					return closeForm;

				installedVersionText = "v" + runningVersion.Major + "." + runningVersion.Minor + " Build " + runningVersion.Revision;	// Build.Revision isn't build, it's version.revision
				newVersionText = "v" + serverMajor + "." + serverMinor + " Build " + serverBuild;

				// don't check for updates with the ignore flag up
				object	value = Microsoft.Win32.Registry.GetValue(DataLogger.regKey, "IgnoreUpdateVersion", null);
				int	ioMajor = -1, ioMinor = -1, ioBuild = -1;
				if (value != null)
				{
					string[]	subtokens2 = ((string)value).Split('.');
					int.TryParse(subtokens2[0], out ioMajor);
					int.TryParse(subtokens2[1], out ioMinor);
					int.TryParse(subtokens2[2], out ioBuild);
				}

				// Example with a stored value of 2.3.40: server 2.3.40 is suppressed, but 2.3.41
				// and 2.4.0 are shown. With no stored value the parts stay at -1 and nothing is
				// suppressed.
				if (ignoreVersionInReg == true && (serverMajor <= ioMajor && (serverMajor != ioMajor || serverMinor <= ioMinor) && (serverMajor != ioMajor || serverMinor != ioMinor || serverBuild <= ioBuild)))
					return closeForm;

				if (Http.Get(containterURL + tokenList[0][3], path + @"\" + tokenList[0][3]) == false)
					return closeForm;

				revisionHistory = path + @"\" + tokenList[0][3];
				server = containterURL;
				setupUrl = tokenList[3][3];
				closeForm = false;
			}
			finally
			{
				// Runs on every early return as well, so the wait cursor never stays on after a
				// failed check.
				UseWaitCursor = false;
			}

			return closeForm;
		}

		/// <summary>
		/// Starts from the job's last successful build and walks back to the newest build whose XML
		/// marks it kept, reading its version from the build page description and its date from the
		/// build id. Returns false and sets server and setupUrl when that build is newer and not
		/// ignored; any failed step returns true.
		/// </summary>
		bool	CheckSelberia(string project)
		{
			bool	closeForm = true;

			if (GetLatestBuildNumberFromSelberia(project, out selberiaBuildNumber) == false)
				return closeForm;

			foundServer = true;

			bool	preferred = false;
			DateTime	buildDate = new DateTime(1900, 1, 1);
			int	theBuildNumber = selberiaBuildNumber;
			// Stops at the first kept build, at build 0, or at the first failed fetch; buildDate
			// and preferred then hold that last response.
			while (selberiaBuildNumber > 0 && (GetXmlData(project, selberiaBuildNumber, out buildDate, out preferred) == true && preferred == false))
			{
				System.Diagnostics.Debug.WriteLine("{0} - {1} ", selberiaBuildNumber, preferred);
				selberiaBuildNumber--;
			}

			// Reached with preferred false when the walk hit a failed fetch or ran out of builds
			// without a kept build.
			if (preferred == false)
				return closeForm;

			// get latest version
			if (GetVersionFromSelberia(project, selberiaBuildNumber, out selberiaVersion) == false)
				return closeForm;
			string[] subtokens = selberiaVersion.Split('.');
			if (subtokens.Length < 4 || int.TryParse(subtokens[0], out serverMajor) == false || int.TryParse(subtokens[1], out serverMinor) == false
				|| int.TryParse(subtokens[3], out serverBuild) == false)
			{
				return closeForm;
			}

			System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
			runningVersion = a.GetName().Version;
			DateTime	useBuildDate = new DateTime(2000, 1, 1).AddDays(runningVersion.Build);

			if (NewVersionAvailable(useBuildDate, buildDate) == false)
				return closeForm;

			// don't check for updates with the ignore flag up
			object	value = Microsoft.Win32.Registry.GetValue(DataLogger.regKey,  "IgnoreUpdateVersion", null);
			int ioMajor = -1, ioMinor = -1, ioBuild = -1;
			if (value != null)
			{
				string[] subtokens2 = ((string)value).Split('.');
				int.TryParse(subtokens2[0], out ioMajor);
				int.TryParse(subtokens2[1], out ioMinor);
				int.TryParse(subtokens2[2], out ioBuild);
			}

			if (ignoreVersionInReg == true && (serverMajor <= ioMajor && (serverMajor != ioMajor || serverMinor <= ioMinor) && (serverMajor != ioMajor || serverMinor != ioMinor || serverBuild <= ioBuild)))
				return closeForm;

			SetLabelText("A new version of the GUI is available on Selberia");

			installedVersionText = "v" + runningVersion.Major + "." + runningVersion.Minor + " Build " + runningVersion.Revision;	// Build.Revision isn't build, it's version.revision
			newVersionText = "v" + serverMajor + "." + serverMinor + " Build " + serverBuild;

			// Build page URL, later opened by the release notes button.
			server = "http://" + selberiaServer + "/job/" + project + "/" + selberiaBuildNumber;
			setupUrl = "job/" + project + "/" + selberiaBuildNumber + "/artifact";

			closeForm = false;

			return closeForm;
		}

		private delegate void	SetLabelTextDelegate(string text);
		/// <summary>
		/// Can be called from the worker thread; it re-invokes itself on the UI thread before
		/// touching the label.
		/// </summary>
		private void	SetLabelText(string text)
		{
			if (InvokeRequired == true)
			{
				SetLabelTextDelegate	del = new SetLabelTextDelegate(SetLabelText);
				Invoke(del, new object[] { text });
				return;
			}

			label1.Text = text;
		}

		/// <summary>
		/// Reads the plain-text body of the job's lastSuccessfulBuild/buildNumber URL as an
		/// integer. Only a WebException is caught, which leaves buildNumber at -1 and returns
		/// false.
		/// </summary>
		private bool GetLatestBuildNumberFromSelberia(string project, out int buildNumber)
		{
			bool	result = false;
			buildNumber = -1;

			try
			{
				System.Net.HttpWebRequest	req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://" + selberiaServer + "/job/" + project + "/lastSuccessfulBuild/buildNumber");
				req.Method = "GET";
				System.Net.HttpWebResponse	resp = (System.Net.HttpWebResponse)req.GetResponse();
				int length; int.TryParse(resp.Headers["Content-Length"], out length);
				System.IO.Stream	stream = resp.GetResponseStream();
				System.IO.StreamReader	sr = new System.IO.StreamReader(stream);
				string	s = sr.ReadToEnd();
				buildNumber = int.Parse(s);
				sr.Close();
				sr.Dispose();
				stream.Close();
				stream.Dispose();
				resp.Close();

				result = true;
			}
			catch (System.Net.WebException)
			{
			}

			return result;
		}
		/// <summary>
		/// Extracts the version from the build page HTML, starting 32 characters past the start of
		/// the description div marker and ending before the next closing div. It returns true only
		/// if both markers are found.
		/// </summary>
		private bool GetVersionFromSelberia(string project, int buildNumber, out string version)
		{
			bool	result = false;
			version = "";

			try
			{
				System.Net.HttpWebRequest	req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://" + selberiaServer + "/job/" + project + "/" + buildNumber);
				req.Method = "GET";
				System.Net.HttpWebResponse	resp = (System.Net.HttpWebResponse)req.GetResponse();
				int length; int.TryParse(resp.Headers["Content-Length"], out length);
				System.IO.Stream	stream = resp.GetResponseStream();
				System.IO.StreamReader	sr = new System.IO.StreamReader(stream);
				string	s = sr.ReadToEnd();
				int n = s.IndexOf("<div id=\"description\">");
				if (n > 0)
				{
					version = s.Substring(n + 32);
					n = version.IndexOf("</div");
					if (n > 0)
					{
						version = version.Substring(0, n);

						result = true;
					}
				}
				sr.Close();
				sr.Dispose();
				stream.Close();
				stream.Dispose();
				resp.Close();
			}
			catch (System.Net.WebException)
			{
			}

			return result;
		}
		/// <summary>
		/// Fetches the build's XML. preferred comes from keepLog being "true", and buildDate from
		/// an id made of six numbers separated by '-' or '_', read as year, month, day, hour,
		/// minute and second. Returns true only when keepLog exists and all six numbers parse;
		/// preferred may be set even when it returns false.
		/// </summary>
		private bool GetXmlData(string project, int buildNumber, out DateTime buildDate, out bool preferred)
		{
			bool	result = false;
			preferred = false;
			buildDate = new DateTime(1900, 1, 1);

			try
			{
				System.Net.HttpWebRequest	req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://" + selberiaServer + "/job/" + project + "/" + buildNumber + "/api/xml");
				req.Method = "GET";
				System.Net.HttpWebResponse	resp = (System.Net.HttpWebResponse)req.GetResponse();
				System.IO.Stream	stream = resp.GetResponseStream();
				System.IO.StreamReader	sr = new System.IO.StreamReader(stream);
				string	xml = sr.ReadToEnd();
				sr.Close();
				sr.Dispose();
				stream.Close();
				stream.Dispose();
				resp.Close();

				XmlDocument	doc = new XmlDocument();
				// With no resolver, the XML is parsed without fetching any external DTD or entity
				// it refers to.
				doc.XmlResolver = null;
				doc.LoadXml(xml);
				XmlNode	node = doc.SelectSingleNode("/freeStyleBuild/keepLog");
				if (node != null)
				{
					preferred = (node.InnerText == "true");
					node = doc.SelectSingleNode("/freeStyleBuild/id");
					if (node != null)
					{
						char[] whereSplit = { '-', '_' };
						string[] tokens = node.InnerText.Split(whereSplit);
						if (tokens.Length == 6)
						{
							bool	success = true;
							int[]	numbers = new int[6];
							for (int i = 0; i < 6; i++)
							{
								success &= Int32.TryParse(tokens[i], out numbers[i]);
							}
							if (success == true)
							{
								buildDate = new DateTime(numbers[0], numbers[1], numbers[2], numbers[3], numbers[4], numbers[5]);

								result = true;
							}
						}
					}
				}
			}
			catch (System.Net.WebException)
			{
			}
			catch (System.Xml.XmlException)
			{
			}

			return result;
		}

		/// <summary>
		/// Runs the result on the UI thread. A stop request or a closeForm of true closes the
		/// dialog; otherwise the labels and buttons are filled in and enabled, which the designer
		/// leaves off.
		/// </summary>
		private void	OnThreadDone(bool closeForm)
		{
			if (InvokeRequired == true)
			{
				OnThreadDoneDelegate	del = new OnThreadDoneDelegate(OnThreadDone);
				Invoke(del, new object[] { closeForm });
				return;
			}

			if (runThread == false || closeForm == true)
			{
				Console.WriteLine("Closing SoftwareUpdateForm");
				Close();
				return;
			}

			installedVersionLabel.Text = installedVersionText;
			newVersionLabel.Text = newVersionText;

			releaseNotesButton.Enabled = true;
			downloadButton.Enabled = true;
			remindMeButton.Enabled = true;
			ignoreVersionButton.Enabled = true;

			label1.Visible = true;
			label2.Visible = true;

			if (Modal == false)
			{
				// Places the modeless dialog 20 pixels down and right of the main form and keeps
				// it on top, so it is noticed.
				Top = baseGuiForm.Top + 20;
				Left = baseGuiForm.Left + 20;
				Icon = baseGuiForm.Icon;
				WindowState = FormWindowState.Normal;
				TopMost = true;
				ShowInTaskbar = true;
			}
		}

		/// <summary>
		/// For the build server, opens the build page. Otherwise it opens the downloaded notes file
		/// with its associated program, and a Win32Exception, such as no program being associated,
		/// leads to an error box instead.
		/// </summary>
		private void releaseNotesButton_Click(object sender, EventArgs e)
		{
			if (server.Contains("selberia") == true)
			{
				System.Diagnostics.Process.Start(server);
			}
			else
			{
				if (revisionHistory != "" && System.IO.File.Exists(revisionHistory) == true)
				{
					try
					{
						System.Diagnostics.Process.Start(revisionHistory);
					}
					catch (System.ComponentModel.Win32Exception)
					{
						string	msg = "Could not open file:\r\n"+revisionHistory;
						if (revisionHistory.ToLower().EndsWith(".pdf") == true)
							msg += "\r\n\r\nIs Adobe Acrobat installed on this machine?";

						MessageBox.Show(this, msg, "Operator's Manual", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		/// <summary>
		/// Both branches download a zip into the update folder and extract it there, overwriting
		/// files. Only a setup.exe found afterwards marks the update and passes that path to the
		/// main form's executeOnExit. The dialog always closes afterwards, and the main form closes
		/// too when the update was marked.
		/// </summary>
		private void downloadButton_Click(object sender, EventArgs e)
		{
			UseWaitCursor = true;
			downloadButton.Enabled = false;
			downloadButton.Text = "Downloading...";
			downloadButton.Update();
			if (server.Contains("selberia") == true)
			{
				FtpForm	form = new FtpForm(Font);
				// The FtpForm fetches the artifact zip whose name is built from the version in the
				// build description, from the build's artifact folder.
				form.server = selberiaServer + "/";
				form.mode = FtpForm.Mode.ftpDownload;
				form.serverFolder = setupUrl;
				form.localFolder = path;
				form.hide = false;
				form.serverFilename = "Solrovio GUI v" + selberiaVersion + ".zip";
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					try
					{ 
						using (ZipFile zip = Ionic.Zip.ZipFile.Read(path + @"\" + form.serverFilename))
						{
							foreach (ZipEntry entry in zip.Entries)
							{
								entry.Extract(path, ExtractExistingFileAction.OverwriteSilently);
							}
						}
						if (System.IO.File.Exists(path + @"\setup.exe") == true)
						{
							updatingSoftware = true;
							baseGuiForm.executeOnExit = path + @"\setup.exe";
						}
						else
						{
							MessageBox.Show(this, "Failed to download the new version", "GUI Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					catch (System.IO.FileNotFoundException)
					{
						MessageBox.Show(this, "Failed to download the new version\r\nPlease try again later", "GUI Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					catch (BadCrcException)
					{
						MessageBox.Show(this, "Failed to download the new version\r\nPlease try again later", "GUI Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					catch (BadReadException)
					{
						MessageBox.Show(this, "Failed to download the new version\r\nPlease try again later", "GUI Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					catch (BadStateException)
					{
						MessageBox.Show(this, "Failed to download the new version\r\nPlease try again later", "GUI Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}

				}
			}
			else if (server.Contains("windows.net") == true)
			{
				// Here setupUrl is the zip file name, so it is both the URL suffix and the local
				// file name.
				if (Http.Get(server+setupUrl, path+@"\"+setupUrl) == true)
				{
					try
					{ 
						using (ZipFile zip = Ionic.Zip.ZipFile.Read(path + @"\" + setupUrl))
						{
							foreach (ZipEntry entry in zip.Entries)
							{
								entry.Extract(path, ExtractExistingFileAction.OverwriteSilently);
							}
						}
						if (System.IO.File.Exists(path + @"\setup.exe") == true)
						{
							updatingSoftware = true;
							baseGuiForm.executeOnExit = path + @"\setup.exe";
						}
						else
						{
							MessageBox.Show(this, "Failed to download the new version", "GUI Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					catch (System.IO.FileNotFoundException)
					{
						MessageBox.Show(this, "Failed to download the new version\r\nPlease try again later", "GUI Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					catch (BadCrcException)
					{
						MessageBox.Show(this, "Failed to download the new version\r\nPlease try again later", "GUI Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					catch (BadReadException)
					{
						MessageBox.Show(this, "Failed to download the new version\r\nPlease try again later", "GUI Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					catch (BadStateException)
					{
						MessageBox.Show(this, "Failed to download the new version\r\nPlease try again later", "GUI Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}

				}
			}
			UseWaitCursor = false;

			Close();
			if (updatingSoftware == true)
				baseGuiForm.Close();

		}

		private void remindMeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void ignoreVersionButton_Click(object sender, EventArgs e)
		{
			// Saved as major.minor.build, the same three dot-separated parts that the checks read
			// back into ioMajor, ioMinor and ioBuild.
			Microsoft.Win32.Registry.SetValue(DataLogger.regKey, "IgnoreUpdateVersion", serverMajor + "." + serverMinor + "." + serverBuild);
			Close();
		}

		private void	CheckDontUpdateBox()
		{
			if (dontUpdateCheckBox.Checked == true)
			{
				Microsoft.Win32.Registry.SetValue(DataLogger.regKey, "NoUpdateOnStartup", 1);
			}
		}

		/// <summary>
		/// Disposes the designer component container before the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The action buttons start disabled and the version labels read
		/// "Checking..." until OnThreadDone fills them.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftwareUpdateForm));
			label1 = new Label();
			label2 = new Label();
			releaseNotesButton = new Button();
			downloadButton = new Button();
			remindMeButton = new Button();
			ignoreVersionButton = new Button();
			label3 = new Label();
			label4 = new Label();
			installedVersionLabel = new Label();
			newVersionLabel = new Label();
			dontUpdateCheckBox = new CheckBox();
			SuspendLayout();
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new Point(13, 13);
			label1.Name = "label1";
			label1.Size = new Size(181, 13);
			label1.TabIndex = 0;
			label1.Text = "A new version of the GUI is available";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new Point(13, 26);
			label2.Name = "label2";
			label2.Size = new Size(202, 13);
			label2.TabIndex = 0;
			label2.Text = "Would you like to download and install it?";
			// 
			// releaseNotesButton
			// 
			releaseNotesButton.Enabled = false;
			releaseNotesButton.Location = new Point(16, 53);
			releaseNotesButton.Name = "releaseNotesButton";
			releaseNotesButton.Size = new Size(90, 46);
			releaseNotesButton.TabIndex = 1;
			releaseNotesButton.Text = "View Release Notes";
			releaseNotesButton.UseVisualStyleBackColor = true;
			releaseNotesButton.Click += new EventHandler(releaseNotesButton_Click);
			// 
			// downloadButton
			// 
			downloadButton.Enabled = false;
			downloadButton.Location = new Point(16, 106);
			downloadButton.Name = "downloadButton";
			downloadButton.Size = new Size(90, 46);
			downloadButton.TabIndex = 2;
			downloadButton.Text = "Download and Install";
			downloadButton.UseVisualStyleBackColor = true;
			downloadButton.Click += new EventHandler(downloadButton_Click);
			// 
			// remindMeButton
			// 
			remindMeButton.Enabled = false;
			remindMeButton.Location = new Point(112, 106);
			remindMeButton.Name = "remindMeButton";
			remindMeButton.Size = new Size(90, 46);
			remindMeButton.TabIndex = 2;
			remindMeButton.Text = "Remind me later";
			remindMeButton.UseVisualStyleBackColor = true;
			remindMeButton.Click += new EventHandler(remindMeButton_Click);
			// 
			// ignoreVersionButton
			// 
			ignoreVersionButton.Enabled = false;
			ignoreVersionButton.Location = new Point(208, 106);
			ignoreVersionButton.Name = "ignoreVersionButton";
			ignoreVersionButton.Size = new Size(90, 46);
			ignoreVersionButton.TabIndex = 2;
			ignoreVersionButton.Text = "Ignore this version";
			ignoreVersionButton.UseVisualStyleBackColor = true;
			ignoreVersionButton.Click += new EventHandler(ignoreVersionButton_Click);
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new Point(115, 61);
			label3.Name = "label3";
			label3.Size = new Size(86, 13);
			label3.TabIndex = 0;
			label3.Text = "Installed version:";
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Location = new Point(114, 74);
			label4.Name = "label4";
			label4.Size = new Size(69, 13);
			label4.TabIndex = 0;
			label4.Text = "New version:";
			// 
			// installedVersionLabel
			// 
			installedVersionLabel.AutoSize = true;
			installedVersionLabel.Location = new Point(207, 61);
			installedVersionLabel.Name = "installedVersionLabel";
			installedVersionLabel.Size = new Size(61, 13);
			installedVersionLabel.TabIndex = 0;
			installedVersionLabel.Text = "Checking...";
			// 
			// newVersionLabel
			// 
			newVersionLabel.AutoSize = true;
			newVersionLabel.Location = new Point(207, 74);
			newVersionLabel.Name = "newVersionLabel";
			newVersionLabel.Size = new Size(61, 13);
			newVersionLabel.TabIndex = 0;
			newVersionLabel.Text = "Checking...";
			// 
			// dontUpdateCheckBox
			// 
			dontUpdateCheckBox.AutoSize = true;
			dontUpdateCheckBox.Location = new Point(16, 158);
			dontUpdateCheckBox.Name = "dontUpdateCheckBox";
			dontUpdateCheckBox.Size = new Size(206, 17);
			dontUpdateCheckBox.TabIndex = 3;
			dontUpdateCheckBox.Text = "Don't check for updates when starting";
			dontUpdateCheckBox.UseVisualStyleBackColor = true;
			// 
			// SoftwareUpdateForm
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(312, 183);
			Controls.Add(dontUpdateCheckBox);
			Controls.Add(ignoreVersionButton);
			Controls.Add(remindMeButton);
			Controls.Add(downloadButton);
			Controls.Add(releaseNotesButton);
			Controls.Add(label2);
			Controls.Add(label4);
			Controls.Add(newVersionLabel);
			Controls.Add(installedVersionLabel);
			Controls.Add(label3);
			Controls.Add(label1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = (Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SoftwareUpdateForm";
			Text = "Software Download";
			Load += new EventHandler(SoftwareUpdateForm_Load);
			FormClosing += new FormClosingEventHandler(SoftwareUpdateForm_FormClosing);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
