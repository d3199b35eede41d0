/*
 * Runs a device data download in a dialog. A worker thread started by the constructor waits for
 * the start button, lists the logger's files over HTTP and fetches each into a per-serial temp
 * folder. It zips them with small info files and, optionally, the database file, then wraps that
 * zip in a password-protected AES-256 zip under the same name. The worker and the UI thread share
 * the counters and flags, and UpdateForm, ShowResults and Close marshal back to the UI thread with
 * Invoke. Once the worker ends, the save, email and post buttons pass the zip on, and closing the
 * form deletes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Threading;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Diagnostics;
using System.Runtime.InteropServices;

using DraveLia;

using Outlook = Microsoft.Office.Interop.Outlook;

using Ionic.Zip;

namespace BaseGui
{


	public partial class DataDownloadForm : Form
	{
		/// <summary>
		/// One remote file to fetch: it is read from remotePath/fileName on the logger, written
		/// under subFolder in the temp folder, and stored under subFolder in the zip.
		/// </summary>
		class FileEntry
		{
			public string remotePath;
			public string subFolder;
			public string fileName;
			/// <summary>
			/// Counts failed fetches; GetDataFiles drops the entry once this reaches 1000.
			/// </summary>
			public int retryCount;
			public CredentialCache credentials;

			public FileEntry(string url, string filename)
			{
				this.remotePath = url;
				this.fileName = filename;
				// With the two-argument constructor the local folder and the zip folder mirror the
				// remote path, and no credentials are sent.
				subFolder = url;
				credentials = null;
			}

			public FileEntry(string url, string filename, string zipPath, CredentialCache credentials)
			{
				this.remotePath = url;
				this.fileName = filename;
				this.subFolder = zipPath;
				this.credentials = credentials;
			}
		}

		/// <summary>
		/// Values are ordered, so DataDownloadForm_Closing can compare with &lt; to ask for
		/// confirmation only before Cleaning.
		/// </summary>
		enum DownloadStatus
		{
			None = 0,
			Starting = 1,
			Preparing = 2,
			Archiving = 3,
			Cleaning = 4,
			Completed = 5
		}

		delegate void UpdateProgressHandler();
		delegate void ShowResultsHandler();
		delegate void CloseHandler();

		/// <summary>
		/// Supplies the data logger, its address, serial number and database, and the version
		/// label.
		/// </summary>
		BaseGuiForm parent;

		int fileTotal;
		int fileDownloadCount = 0;
		int fileZipCount = 0;
		int fileDeleteCount = 0;
		/// <summary>
		/// Stays -1 unless something sets it; a negative value hides the delete count.
		/// </summary>
		int deleteTotal = -1;
		bool startRequested = false;
		/// <summary>
		/// True from construction until Run has finished its cleanup; while it is set,
		/// DataDownloadForm_Closing refuses to close.
		/// </summary>
		bool startedFlag = false;
		/// <summary>
		/// Cleared only by a confirmed close or a WebException; the download loop and the zip save
		/// stop when it goes false.
		/// </summary>
		bool downloadRunning = true;
		bool cancelRequested = false;
		bool postError = false;
		string tempPath;
		string zipFilename = "";
		/// <summary>
		/// Size in megabytes, set once by UpdateForm; -1 until the zip has been measured.
		/// </summary>
		double zipFileSize = -1;
		DownloadStatus state = DownloadStatus.None;
		
		public DataDownloadForm(BaseGuiForm parent)
		{
			Font = parent.Font;
			InitializeComponent();
			sizeLabel.Text = "";
			activityLabel.Text = "";
			saveAsButton.Enabled = false;
			emailButton.Enabled = false;
			awsButton.Enabled = false;
			this.parent = parent;
			// The thread starts at once but idles in Run's polling loop until the start button or
			// a close request.
			Thread downloadThread = new Thread(Run);
			startedFlag = true;
			downloadThread.Start();
		}

		private void UpdateForm()
		{
			if (IsDisposed) return;

			if (InvokeRequired)
			{
				UpdateProgressHandler cb = new UpdateProgressHandler(UpdateForm);
				Invoke(cb);
			}
			else
			{
				// Runs on the UI thread, reading counters the worker changes without a lock.
				fileNumberLabel.Text = fileTotal.ToString();

				// show deleted file counter if that is what we are doing
				if (deleteTotal >= 0)
				{
					includeStatusCheckBox.Text = StringLookup.dgf(77660) + deleteTotal.ToString() + StringLookup.dgf(75950);
				}

				// show the progress bar
				progressBar.Maximum = fileTotal * 2 + 2;
				if (state == DownloadStatus.Completed)
				{
					progressBar.Value = progressBar.Maximum;
				}
				else
				{
					int barPosition = fileDownloadCount + fileZipCount;
					if (barPosition > progressBar.Maximum) progressBar.Maximum = barPosition;
					progressBar.Value = barPosition;
				}

				// show the zip size if we are zipping
				if ((zipFilename.Length > 0) && 
					(sizeLabel.Text.Length == 0) &&
					File.Exists(tempPath + "\\" + zipFilename))
				{
					FileInfo file = new FileInfo(tempPath + "\\" + zipFilename);
					// Integer division to whole kilobytes, then megabytes. For example, 5,500,000
					// bytes gives 5371 KB and 5.25 MB. It is measured only once, because the label
					// must still be empty.
					long size = file.Length / 1024;
					zipFileSize = size / 1024.0;
					sizeLabel.Text = zipFileSize.ToString("#0.00", CultureInfo.CurrentCulture) + StringLookup.dgf(75964);
				}

				// show the various downloads
				switch (state)
				{
					case DownloadStatus.Preparing:
						activityLabel.Text = StringLookup.dgf(75960);
						fileCounterLabel.Text = fileDownloadCount.ToString();
						break;

					case DownloadStatus.Archiving:
						activityLabel.Text = StringLookup.dgf(75925);
						fileCounterName.Text = StringLookup.dgf(76002);
						fileCounterLabel.Text = fileZipCount.ToString();
						break;

					case DownloadStatus.Cleaning:
						activityLabel.Text = StringLookup.dgf(76016);
						break;

					case DownloadStatus.Completed:
						activityLabel.Text = StringLookup.dgf(75975);
						break;
				}
			}
		}

		private void Run()
		{
			Queue<FileEntry> downloadQueue;

			// wait until the user starts the download or closes the form
			while (downloadRunning && !startRequested)
			{
				// Polls every 100 ms. A confirmed close clears downloadRunning, which also ends
				// this wait, and the file list is still built, but no files are fetched.
				Thread.Sleep(100);
			}

			try
			{
				state = DownloadStatus.Starting;
				downloadQueue = BuildDataFileQueue();
				if (downloadRunning)
				{
					GetDataFiles(downloadQueue);
				}
				UpdateForm();
			}
			catch (WebException)
			{
				// This exception means that the datalogger no longer exist
				// on the network at the address that was used during the
				// establishment of the connection.  This can happen if the
				// user unplugs the datalogger during the download process,
				// in which we should just cancel the download process.
				downloadRunning = false;
				// A zero count makes ShowResults show the nothing-downloaded message instead of
				// enabling the output buttons.
				fileDownloadCount = 0;
			}

			// Results are shown before cleanup, so the output buttons are ready while the loose
			// downloaded files are deleted.
			if (!cancelRequested) ShowResults();

			// remove the downloaded files, keeping the zip file
			state = DownloadStatus.Cleaning;
			// tempPath is still null if GetDataFiles never ran, and CleanUp returns at once in
			// that case.
			CleanUp(tempPath);
			// Cleared before Close, so DataDownloadForm_Closing lets the form close and takes its
			// zip-deleting path.
			startedFlag = false;

			state = DownloadStatus.Completed;
			UpdateForm();
			if (cancelRequested) Close();
		}

		private void ShowResults()
		{
			if (IsDisposed) return;

			if (InvokeRequired)
			{
				ShowResultsHandler cb = new ShowResultsHandler(ShowResults);
				Invoke(cb);
			}
			else
			{
				cancelButton.Text = StringLookup.dgf(75981);
				activityLabel.Text = StringLookup.dgf(75979);
				if (fileDownloadCount > 0)
				{
					saveAsButton.Enabled = true;
					emailButton.Enabled = true;
					awsButton.Enabled = true;
					cleanupCheckbox.Enabled = true;
					// The date picker follows the cleanup box, as in
					// cleanupCheckbox_CheckedChanged.
					deleteDatePicker.Enabled = cleanupCheckbox.Checked;
				}
				else
				{
					MessageBox.Show(this,
						StringLookup.dgf(75817),
						StringLookup.dgf(76265),
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}

				if (postError)
				{
					MessageBox.Show(this,
						StringLookup.dgf(76287),
						StringLookup.dgf(76265),
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// Lists the device's logged data: the files of its old data folder and each parameter's
		/// daily files under the serial number, laid out as EmbeddedDataLogger reads them.
		/// </summary>
		private Queue<FileEntry> BuildDataFileQueue()
		{
			Queue<FileEntry> queue = new Queue<FileEntry>();
			string root = DataLogger.oldDataPath.Trim('/');
			string serialFolder = root + "/" + parent.dataLogger.serialNumber;
			string url = parent.dataLogger.iSerial.IPAddress + "/";
			// The two root files are always queued, so fileTotal is at least 2, even when the
			// directory listing fails.
			queue.Enqueue(new FileEntry(root, "OL_TYPEDEF_LEN"));
			queue.Enqueue(new FileEntry(root, "Strings.txt"));
			string[] folders;
			// If a listing fails, that level is skipped and nothing under it is queued.
			if (Http.GetDirectory(url + serialFolder, out folders, true))
			{
				foreach (string folder in folders)
				{
					string[] files;
					if (Http.GetDirectory(url + serialFolder + "/" + folder, out files, true))
					{
						foreach (string file in files)
						{
							queue.Enqueue(new FileEntry(serialFolder + "/" + folder, file));
						}
					}
				}
			}
			// fileTotal sizes the progress bar in UpdateForm.
			fileTotal = queue.Count;
			return queue;
		}

		private void GetDataFiles(Queue<FileEntry> queue)
		{
			state = DownloadStatus.Preparing;

			// create the temp download directory
			tempPath = Path.GetTempPath() + "tsdl";
			ZipFile zipFile = new ZipFile();
			zipFile.SaveProgress += ZipSaveProgress;
			// The folder name ends with the serial number, for example "tsdl1234" under the system
			// temp path for serial 1234.
			tempPath = tempPath + this.parent.dataLogger.serialNumber;
			Directory.CreateDirectory(tempPath);

			// describe the program and the logger inside the zip file
			string fileName = tempPath + StringLookup.dgf(76293);
			StreamWriter writer = new StreamWriter(fileName);
			writer.WriteLine(StringLookup.dgf(76302) + parent.versionLabel.Text);
			writer.Close();
			writer.Dispose();
			zipFile.AddFile(fileName, "");

			fileName = tempPath + StringLookup.dgf(76299);
			writer = new StreamWriter(fileName);
			writer.WriteLine(StringLookup.dgf(76319) + ((int)parent.dataLogger.productID).ToString());
			writer.WriteLine(StringLookup.dgf(76386) + parent.dataLogger.serialNumber);
			writer.WriteLine(StringLookup.dgf(76394) + parent.dataLogger.productDescription);
			writer.Close();
			writer.Dispose();
			zipFile.AddFile(fileName, "");

			// Read once on the worker thread and used both for the status file and for filtering
			// queued entries.
			bool includeStatus = includeStatusCheckBox.Checked;
			if (includeStatus)
			{
				fileName = tempPath + StringLookup.dgf(76415);
				writer = new StreamWriter(fileName);
				writer.Write(parent.dataLogger.asz);
				writer.Close();
				writer.Dispose();
				zipFile.AddFile(fileName, StringLookup.dgf(76353) + parent.dataLogger.serialNumber);
			}

			// Failed entries go back to the end of the queue, so other files are tried before the
			// same one is retried.
			while ((downloadRunning) && (queue.Count > 0))
			{
				FileEntry file = queue.Dequeue();
				if (file.retryCount >= 1000)
				{
					continue;
				}

				// Without the status option, entries whose remote path starts with this looked-up
				// prefix are skipped and never counted.
				if (!includeStatus && file.remotePath.StartsWith(StringLookup.dgf(76362))) continue;

				// get the file from the datalogger
				string path = tempPath;
				// An empty subFolder puts the file directly in tempPath and at the root of the
				// zip.
				if (file.subFolder != "") path += "/" + file.subFolder;
				Directory.CreateDirectory(path);

				if (
					Http.Get(
						parent.dataLogger.iSerial.IPAddress + "/" + file.remotePath + "/" + file.fileName,
						file.credentials,
						path + "/" + file.fileName,
						true))
				{
					fileName = path + "/" + file.fileName;
					// The path uses backslashes before it is added, and the zip places the file
					// under subFolder.
					fileName = fileName.Replace('/', '\\');
					zipFile.AddFile(fileName, file.subFolder);
					fileDownloadCount += 1;

					if (fileDownloadCount % 10 == 0) UpdateForm();
				}
				else
				{
					file.retryCount += 1;
					queue.Enqueue(file);
				}
			}
			UpdateForm();

			if (downloadRunning)
			{
				// get the date time string, and make sure it is okay for windows
				string datetime = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss ");
				// Encodes as ASCII and decodes again. If the current culture writes any character
				// outside ASCII, such as native digits, it comes back as '?', the strings differ,
				// and the invariant culture is used instead.
				if (Encoding.UTF8.GetString(Encoding.ASCII.GetBytes(datetime)) != datetime)
				{
					datetime = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss ", DateTimeFormatInfo.InvariantInfo);
				}

				zipFilename = this.parent.dataLogger.productDescription + " # " + parent.dataLogger.serialNumber + " # " + datetime + StringLookup.dgf(76716);

				state = DownloadStatus.Archiving;

				// build the .zip file
				if (saveDatabaseFileCheckBox.Checked)
				{
					// The database file is read while Save runs, so the lock covers the save as
					// well as AddFile.
					lock (parent.dataLogger.sqlCe.syncRoot)
					{
						zipFile.AddFile(parent.dataLogger.sqlCe.fileName, "");
						zipFile.Save(tempPath + "/" + zipFilename);
					}
				}
				else
				{
					zipFile.Save(tempPath + "/" + zipFilename);
				}

				zipFile.Dispose();
				// A save stopped by ZipSaveProgress leaves here before the wrapping step.
				if (!downloadRunning) return;

				// wrap the zip file into a password protected one
				File.Delete(tempPath + "/" + "bbb.hcf");

				// The outer archive holds only the inner zip, at its root, under a password and
				// AES-256. It has no SaveProgress handler, so it does not move the progress bar or
				// react to a cancel.
				zipFile = new ZipFile();
				zipFile.Password = StringLookup.dgf(76728);
				zipFile.Encryption = EncryptionAlgorithm.WinZipAes256;
				zipFile.AddFile(tempPath + "/" + zipFilename, ""); 
				zipFile.Save(tempPath + "/" + "bbb.hcf");
				zipFile.Dispose();

				// now rename it back to something quite a bit more meaningful
				File.Delete(tempPath + "/" + zipFilename);
				// File.Move fails if the target exists, which is why the inner zip is deleted
				// first. The final file keeps the readable name but is the encrypted wrapper.
				File.Move(tempPath + "/" + "bbb.hcf", tempPath + "/" + zipFilename);
			}

			UpdateForm();
		}

		private void ZipSaveProgress(object sender, SaveProgressEventArgs e)
		{
			if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry)
			{
				// Counts every entry written, including the info files and the database, which is
				// why the progress bar may need a larger maximum.
				fileZipCount += 1;
				if (fileZipCount % 100 == 0) UpdateForm();
			}

			// Setting Cancel stops the save in progress once a close is confirmed.
			if (!downloadRunning) e.Cancel = true;
		}

		private void CleanUp(string folder)
		{
			if (folder == null) return;

			// Works depth first: each subfolder is emptied before it is deleted.
			foreach (string directory in Directory.GetDirectories(folder))
			{
				CleanUp(directory);
				Directory.Delete(directory);
			}

			foreach (string file in Directory.GetFiles(folder))
			{
				// Files ending with this looked-up suffix are kept; every other file is deleted
				// and counted.
				if (file.EndsWith(StringLookup.dgf(76672))) continue;

				File.Delete(file);
				fileDeleteCount += 1;
				if (fileDeleteCount % 100 == 0) UpdateForm();
			}
		}

		private void DataDownloadForm_Closing(object sender, FormClosingEventArgs e)
		{
			// If a download is runing, leave ...
			if (startedFlag)
			{
				e.Cancel = true;
				// Once cleanup has begun, the stop is requested without asking; earlier, the user
				// must answer Yes.
				if (state < DownloadStatus.Cleaning)
				{
					DialogResult result = MessageBox.Show(this, 
						StringLookup.dgf(76685), 
						StringLookup.dgf(76759), 
						MessageBoxButtons.YesNo, 
						MessageBoxIcon.Question);
					if (result != DialogResult.Yes)
					{
						return;
					}
				}
				// The form stays open. Run sees these flags, skips ShowResults, cleans up and then
				// calls Close, which succeeds because startedFlag is false by then.
				downloadRunning = false;
				cancelRequested = true;
				cancelButton.Enabled = false;
				activityLabel.Text = StringLookup.dgf(76581);
				return;
			}
			
			// if a download is done, but the files aren't moved
			// clean up the mess on exit
			if (zipFilename.Length > 0)
			{
				// The directory is removed only if it is empty, and any failure is ignored, so
				// closing always goes ahead.
				try
				{
					File.Delete(tempPath + '/' + zipFilename);
					Directory.Delete(tempPath);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Hides Form.Close, so only calls through a DataDownloadForm reference marshal to the UI
		/// thread. Run depends on this when it closes the form from the worker.
		/// </summary>
		public new void Close()
		{
			if (IsDisposed) return;
			
			if (InvokeRequired)
			{
				CloseHandler cb = new CloseHandler(Close);
				Invoke(cb);
			}
			else
			{
				base.Close();
			}
		}

		private void CancelClick(object sender, EventArgs e)
		{
			Close();
		}

		private void SaveFileClick(object sender, EventArgs e)
		{
			SaveFileDialog saveDialog = new SaveFileDialog();
			saveDialog.CheckFileExists = false;
			saveDialog.FileName = zipFilename;
			if (saveDialog.ShowDialog() == DialogResult.OK)
			{
				// The target is deleted first because File.Copy without overwrite throws if the
				// file exists. The folder is then opened in the shell.
				File.Delete(saveDialog.FileName);

				File.Copy(tempPath + '/' + zipFilename, saveDialog.FileName);
				Process.Start(Path.GetDirectoryName(saveDialog.FileName));
			}
		}
			
		private void EmailButtonClick(object sender, EventArgs e)
		{
			// The limit is in megabytes. A size of -1, meaning never measured, also passes this
			// check.
			if (zipFileSize <= 10.00)
			{
				try 
				{
					// Create Outlook application
					Outlook.Application oApp;
					// A COMException from Outlook automation is shown to the user rather than
					// thrown.
					oApp = new Outlook.ApplicationClass();
	
					// Create new message
					Outlook.MailItem eMail = (Outlook.MailItem)oApp.CreateItem(Outlook.OlItemType.olMailItem);
	
					// Add message subject
					eMail.Subject = StringLookup.dgf(76599) + this.parent.dataLogger.productDescription + StringLookup.dgf(76547) + this.parent.dataLogger.serialNumber;

					// Add attachment with the zip file
					eMail.Attachments.Add(tempPath + "/" + zipFilename, Outlook.OlAttachmentType.olByValue, 1, zipFilename);

					// Display email dialog
					eMail.Display(true);	
				}
				catch (COMException ex) 
				{
					MessageBox.Show(this, StringLookup.dgf(76566) + ex.ToString(), StringLookup.dgf(120236), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else // very large files require the post dialog
			{
				MessageBox.Show(this, StringLookup.dgf(120252), StringLookup.dgf(120236), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void PostEvent(object sender, EventArgs e)
		{
			try {
				BlogForm postForm = new BlogForm(parent);
				postForm.Icon = this.Icon;
				DialogResult dr = MessageBox.Show(this, StringLookup.dgf(120271), StringLookup.dgf(120122), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				// Yes opens the post dialog for editing. No posts from a minimized form that is
				// shown and hidden at once, with no user input. Cancel posts nothing.
				if (dr != DialogResult.Cancel)
				{
					postForm.warnAboutLargeAttachments = false;
					if (dr == DialogResult.No)
					{
						postForm.WindowState = FormWindowState.Minimized;
						postForm.Show();
						postForm.Hide();
						postForm.subjectTextBox.Text = StringLookup.dgf(120085);
						postForm.AddAttachment(tempPath + "/" + zipFilename);
						postForm.Post(true, false, true);
						postForm.Close();
					}
					else
					{
						postForm.subjectTextBox.Text = StringLookup.dgf(120085);
						postForm.AddAttachment(tempPath + "/" + zipFilename);
						postForm.ShowDialog();
					}
				}

				// let the user link to it
				if (postForm.posted)
				{
					DataDownloadPostForm blogPostForm = new DataDownloadPostForm(parent);
					blogPostForm.Icon = this.Icon;
					blogPostForm.linkLabel.Text = StringLookup.dgf(120165) +
						((int)(parent.dataLogger.productID)).ToString() + StringLookup.dgf(120150) +
						parent.dataLogger.serialNumber;
					blogPostForm.ShowDialog();
				}
				Close();
			}
			catch (TxControlException )
			{
			}
		}

		private void StartClick(object sender, EventArgs e)
		{
			// Read by the polling loop in Run. The options are disabled so they cannot change once
			// the worker starts reading them.
			this.startRequested = true;
			this.startButton.Enabled = false;
			this.includeStatusCheckBox.Enabled = false;
			this.cleanupCheckbox.Enabled = false;
			this.deleteDatePicker.Enabled = false;
		}

		private void cleanupCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			if (this.cleanupCheckbox.Checked == false)
				this.deleteDatePicker.Enabled = false;
			else
				this.deleteDatePicker.Enabled = true;
		}
	}
}
