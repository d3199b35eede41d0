/*
 * Shows a modal dialog that downloads a database file from the connected data logger over its
 * serial interface, with live progress, and then offers to load, merge or browse the result.
 * ShowDialog starts DownloadThread before blocking, and the thread asks the logger for the file
 * size, streams that many bytes into localFilename through Download and checks an additive byte
 * checksum. Progress and error messages reach the UI through UpdateStatus, and completion through
 * the downloadThreadDoneEvent handler, each marshalling onto the UI thread with Invoke. Cancel
 * sets a shared abort flag that the read loop polls, so the form only really closes once
 * downloadThreadRunning is false.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;

using CommsLibrary;

namespace BaseGui
{
    /// <summary>
    /// Download dialog whose public restartGui and localFilename fields are read back by the caller
    /// after ShowDialog returns.
    /// </summary>
    public class DatabaseDownloadForm : Form
    {
        /// <summary>
        /// This initial value is always replaced in the constructor by a path built from the
        /// logger's details.
        /// </summary>
        public string localFilename = StringLookup.dgf(80576);
        public bool restartGui;
        private SqlCeWrapper.Products uniqueProductID;
        private string uniqueSerialNumber;
        /// <summary>
        /// True from ShowDialog until DownloadThread finishes; while set, Close only requests an
        /// abort instead of closing the form.
        /// </summary>
        private bool downloadThreadRunning;
        public delegate void DownloadThreadDoneDelegate(DialogResult result);
        public event DownloadThreadDoneDelegate downloadThreadDoneEvent;
        /// <summary>
        /// Result returned by ShowDialog; it stays Abort unless Download runs and sets it.
        /// </summary>
        DialogResult dialogResult = DialogResult.Abort;

        BaseGuiForm baseGuiForm;

        /// <summary>
        /// Set on the UI thread by Close and polled by the Download loop on the worker thread.
        /// </summary>
        bool downloadThreadAbortRequired;
        /// <summary>
        /// Expected byte count, parsed from the logger's reply; zero or unparsed leaves progress
        /// reporting inactive.
        /// </summary>
        public long fileSize;
        long bytesDownloaded;
        DateTime downloadStarted;

        private System.ComponentModel.IContainer components = null;
        private Button buttonCancel;
        private ProgressBar progressBarDownload;
        private Label labelTimeRemaining;
        private Label labelDownloadSpeed;
        private Label labelDownloadSize;
        private Button buttonUpload;
        private Button buttonMerge;
        private Button buttonSeeDownload;

        private delegate void CloseDelegate2();
        private delegate void ProgressDelegate2();
        private delegate void MessageDelegate(string message);

        /// <summary>
        /// Product ID and serial number are captured here, so ButtonUpload_Click uses the logger
        /// identity as it was when the dialog was created.
        /// </summary>
        public DatabaseDownloadForm(BaseGuiForm baseGui)
        {
            baseGuiForm = baseGui;
            this.Font = baseGui.Font;
            InitializeComponent();
      
            labelTimeRemaining.Text = "";
            labelDownloadSpeed.Text = "";
            labelDownloadSize.Text = "";
            progressBarDownload.Value = 0;
            // The target file sits under baseGui.path, which is the folder ButtonSeeDownload_Click
            // later opens.
            localFilename = baseGui.path + StringLookup.dgf(80596) + baseGui.dataLogger.productDescription + StringLookup.dgf(80603) + baseGui.dataLogger.serialNumber + StringLookup.dgf(80421);
            downloadThreadDoneEvent += new DownloadThreadDoneDelegate(DownloadThreadDone);
            uniqueProductID = baseGui.dataLogger.productID;
            uniqueSerialNumber = baseGui.dataLogger.serialNumber;
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Hides Form.Close so that any thread may call it and a running download is cancelled
        /// before the form can close.
        /// </summary>
        public new void Close()
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke(new CloseDelegate2(Close));
                return;
            }

            // During a download, the 0x03 byte is sent to the logger and the abort flag is set;
            // the form stays open and the Cancel button must be clicked again after
            // DownloadThreadDone relabels it.
            if (downloadThreadRunning)
            {
                baseGuiForm.dataLogger.iSerial.WriteByte('\u0003');
                downloadThreadAbortRequired = true;
                return;
            }

            base.Close();
        }

        /// <summary>
        /// Refreshes the progress bar, size, speed and remaining-time labels from bytesDownloaded,
        /// fileSize and downloadStarted.
        /// </summary>
        private void UpdateStatus()
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke(new ProgressDelegate2(UpdateStatus));
                return;
            }

            TimeSpan totalDownloadTime = DateTime.Now - downloadStarted;

            double downloadRate = bytesDownloaded / totalDownloadTime.TotalSeconds; // bytes/sec

            if (fileSize != 0)
            {
                // The maximum is set only while the bar is still at zero, in kilobytes, so the int
                // casts stay small for large files.
                if (progressBarDownload.Value == 0)
                {
                    progressBarDownload.Maximum = (int)(fileSize / 1024);
                }
                progressBarDownload.Value = (int)(bytesDownloaded / 1024);

                // Despite the name this is kilobytes; above 1024 it is divided again and given the
                // larger-unit suffix, so 2,097,152 bytes gives 2048, then 2.0.
                double mBytesDownloaded = bytesDownloaded / 1024.0;
                if (mBytesDownloaded > 1024)
                {
                    labelDownloadSize.Text = StringLookup.dgf(80418) + (mBytesDownloaded / 1024.0).ToString(StringLookup.dgf(80438)) + StringLookup.dgf(80433);
                }
                else
                {
                    labelDownloadSize.Text = StringLookup.dgf(80418) + mBytesDownloaded.ToString(StringLookup.dgf(80438)) + StringLookup.dgf(80441);
                }

                double mBytes = fileSize / 1024.0;
                if (mBytes > 1024)
                {
                    labelDownloadSize.Text += (mBytes / 1024.0).ToString(StringLookup.dgf(80438)) + StringLookup.dgf(80385);
                }
                else
                {
                    labelDownloadSize.Text += mBytes.ToString(StringLookup.dgf(80438)) + StringLookup.dgf(80397);
                }

                if (bytesDownloaded > 0 && totalDownloadTime.TotalSeconds > 0)
                {
                    if (bytesDownloaded != fileSize)
                    {
                        // Remaining time is the projected total time minus the time elapsed: with
                        // 10,485,760 bytes expected, 1,048,576 received in 10 s, the rate is
                        // 104,857.6 B/s, the total is 100 s and 90 s remain.
                        double secondsRemaining = (fileSize / downloadRate) - totalDownloadTime.TotalSeconds;
                        double hours = secondsRemaining / 3600;
                        double mins = (secondsRemaining - (Math.Floor(hours) * 3600)) / 60;
                        double secs = secondsRemaining - (Math.Floor(hours) * 3600) - (Math.Floor(mins) * 60);

                        string timeRemaining = StringLookup.dgf(80393);
                        // Hours and minutes are shown rounded up by adding one; for 90 s, hours is
                        // 0.025 and mins is 1.5, so 2.5 is formatted with the minutes suffix.
                        if (hours > 1)
                        {
                            timeRemaining += (hours + 1).ToString(StringLookup.dgf(80409)) + StringLookup.dgf(80484);
                        }
                        else if (mins > 1)
                        {
                            timeRemaining += (mins + 1).ToString(StringLookup.dgf(80409)) + StringLookup.dgf(80483);
                        }
                        else
                        {
                            timeRemaining += secs.ToString(StringLookup.dgf(80409)) + StringLookup.dgf(80500);
                        }
                        labelTimeRemaining.Text = timeRemaining;
                    }
                    else
                    {
                        labelTimeRemaining.Text = StringLookup.dgf(80509);
                    }

                    double rateK = downloadRate / 1024.0;
                    if (rateK > 1024.0)
                    {
                        labelDownloadSpeed.Text = StringLookup.dgf(80457) + (rateK / 1024.0).ToString(StringLookup.dgf(80472)) + StringLookup.dgf(80475);
                    }
                    else
                    {
                        labelDownloadSpeed.Text = StringLookup.dgf(80457) + rateK.ToString(StringLookup.dgf(80438)) + StringLookup.dgf(80803);
                    }
                }
                else
                {
                    labelTimeRemaining.Text = "";
                    labelDownloadSpeed.Text = "";
                }
            }
        }

        /// <summary>
        /// Shows an error message box on the UI thread, blocking the calling worker thread until it
        /// is dismissed.
        /// </summary>
        private void UpdateStatus(String message)
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke(new MessageDelegate(UpdateStatus), message);
                return;
            }

            MessageBox.Show(this, message, StringLookup.dgf(80811), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public new DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        /// <summary>
        /// The worker is started before base.ShowDialog blocks, so the download runs while the
        /// dialog is modal; the stored dialogResult is returned, not the base call's result.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            labelTimeRemaining.Text = "";
            labelDownloadSpeed.Text = "";
            labelDownloadSize.Text = "";
            progressBarDownload.Value = 0;

            Thread downloadThread;

            downloadThread = new Thread(DownloadThread);
            downloadThreadRunning = true;

            downloadThread.Name = StringLookup.dgf(80773);
            downloadThread.Start();

            base.ShowDialog(owner);

            return dialogResult;
        }

        /// <summary>
        /// Runs on the worker thread and owns the whole exchange with the logger, from setup
        /// through restoring port settings to raising the completion event.
        /// </summary>
        private void DownloadThread()
        {
            DialogResult result = DialogResult.Abort;
            int autorecordOff = 0;

            // The current checksum scheme is saved so it can be restored after the raw binary
            // transfer.
            CheckSum defaultCheckSumScheme = ((SerialCom)baseGuiForm.dataLogger.serialPort).UseChecksums;

            // This parameter is read before the following command is sent; a value of 1 makes the
            // thread send a further command once the download ends.
            baseGuiForm.dataLogger.iSerial.GetParam(StringLookup.dgf(80788), out autorecordOff);

            baseGuiForm.dataLogger.iSerial.SendCommand(StringLookup.dgf(80797));

            if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Serial)
            {
                ((SerialCom)baseGuiForm.dataLogger.serialPort).UseChecksums = CheckSum.None;
            }
            Thread.Sleep(1000); // Let that settle, especially if going from fast to slow baud.

            // If the mutex cannot be taken, nothing is downloaded and the event is still raised
            // with Abort.
            if (baseGuiForm.dataLogger.iSerial.GetMutex())
            {
                baseGuiForm.dataLogger.iSerial.WriteLine(StringLookup.dgf(80871));
                string reply;
                try
                {
                    reply = baseGuiForm.dataLogger.iSerial.ReadLine();
                }
                catch (Exception)
                {
                    reply = "";
                }
                // When the reply begins with the command just sent, its first 8 characters are
                // dropped so only the number remains.
                if (reply.StartsWith(StringLookup.dgf(80871)))
                {
                    reply = reply.Substring(8);
                }

                // A reply that does not parse as a long is treated as a failure: the 0x03 byte is
                // sent and an error is shown.
                if (long.TryParse(reply, out fileSize))
                {
                    downloadStarted = DateTime.Now;
                    result = Download();
                    if (result == DialogResult.Abort)
                    {
                        baseGuiForm.dataLogger.iSerial.WriteByte('\u0003');
                    }
                }
                else
                {
                    baseGuiForm.dataLogger.iSerial.WriteByte('\u0003');
                    UpdateStatus(StringLookup.dgf(80872));
                }

                // Both timestamps are refreshed before releasing the mutex, after the long
                // exclusive use of the port.
                baseGuiForm.dataLogger.iSerial.lastQuery = DateTime.Now;
                baseGuiForm.dataLogger.iSerial.lastReply = DateTime.Now;
                baseGuiForm.dataLogger.iSerial.ReleaseMutex();
            }

            if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Serial)
            {
                ((SerialCom)baseGuiForm.dataLogger.serialPort).UseChecksums = defaultCheckSumScheme;
            }

            if (autorecordOff == 1)
            {
                baseGuiForm.dataLogger.iSerial.SendCommand(StringLookup.dgf(80845));
            }

            // Raised before downloadThreadRunning is cleared; the handler runs on the UI thread
            // through Invoke, so the Cancel button is relabelled while the flag is still set.
            if (downloadThreadDoneEvent != null)
            {
                downloadThreadDoneEvent(result);
            }

            downloadThreadRunning = false;
        }

        /// <summary>
        /// On OK the three follow-up buttons are enabled; any other result only changes the status
        /// text.
        /// </summary>
        private void DownloadThreadDone(DialogResult result)
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke(new DownloadThreadDoneDelegate(DownloadThreadDone), result);
                return;
            }

            switch (result)
            {
                case DialogResult.OK:
                    labelTimeRemaining.Text = StringLookup.dgf(80855);
                    buttonMerge.Enabled = true;
                    buttonUpload.Enabled = true;
                    buttonSeeDownload.Enabled = true;
                    break;
                default:
                    labelTimeRemaining.Text = StringLookup.dgf(80861);
                    break;
            }

            buttonCancel.Text = StringLookup.dgf(80677);
        }

        /// <summary>
        /// Streams fileSize bytes from the logger into localFilename, verifies the checksum, sets
        /// dialogResult and deletes the file unless the result is OK.
        /// </summary>
        private DialogResult Download()
        {
            bool success = true;
            FileStream fileStream = null;
            DateTime lastStatusUpdate = downloadStarted;
            long bytesRemaining = fileSize;
            int blockSize = 32768;

            downloadThreadRunning = true;
            bytesDownloaded = 0;
            UpdateStatus();

            try
            {
                fileStream = new FileStream(localFilename, FileMode.Create);
                byte[] buffer = new byte[blockSize];
                int bytesRead;
                long checksum = 0;

                do
                {
                    // Reads are capped at the remaining byte count so the logger's trailing
                    // checksum line is not consumed as file data; with 40,000 bytes, 32768 are
                    // requested, then 7232.
                    if (bytesRemaining >= blockSize)
                    {
                        bytesRead = baseGuiForm.dataLogger.iSerial.Read(buffer, 0, blockSize);
                    }
                    else
                    {
                        bytesRead = baseGuiForm.dataLogger.iSerial.Read(buffer, 0, (int)bytesRemaining);
                    }

                    fileStream.Write(buffer, 0, bytesRead);
                    for (int i = 0; i < bytesRead; i++)
                    {
                        // The checksum is the plain sum of all received byte values, 0 to 255
                        // each, held in a long.
                        checksum += buffer[i];
                    }

                    bytesDownloaded += bytesRead;
                    bytesRemaining -= bytesRead;

                    // The display is refreshed at most once per second to keep Invoke traffic to
                    // the UI thread low.
                    if ((DateTime.Now - lastStatusUpdate).TotalSeconds >= 1)
                    {
                        UpdateStatus();
                        lastStatusUpdate = DateTime.Now;
                    }
                }
                while (bytesDownloaded < fileSize && bytesRead > 0 && !downloadThreadAbortRequired && success);

                UpdateStatus();

                if (success && !downloadThreadAbortRequired)
                {
                    // After the data an empty line is sent and the logger's checksum line is
                    // awaited with a 10 second timeout, which is then put back.
                    baseGuiForm.dataLogger.iSerial.WriteLine("");
                    int defaultReadTimeout = baseGuiForm.dataLogger.xmlPort.ReadTimeout;
                    baseGuiForm.dataLogger.xmlPort.ReadTimeout = 10000;
                    string checksumReply = baseGuiForm.dataLogger.iSerial.ReadLine();
                    baseGuiForm.dataLogger.xmlPort.ReadTimeout = defaultReadTimeout;

                    // An empty, unparsable or different checksum each show a message and mark the
                    // download as failed.
                    if (checksumReply.Length > 0)
                    {
                        long remoteChecksum;
                        if (long.TryParse(checksumReply, out remoteChecksum))
                        {
                            if (remoteChecksum != checksum)
                            {
                                UpdateStatus(StringLookup.dgf(80675));
                                success = false;
                            }
                        }
                        else
                        {
                            UpdateStatus(StringLookup.dgf(80663));
                            success = false;
                        }
                    }
                    else
                    {
                        UpdateStatus(StringLookup.dgf(80753));
                        success = false;
                    }
                }
                else
                {
                    baseGuiForm.dataLogger.iSerial.WriteByte('\u0003');
                }
            }
            catch (Exception)
            {
                success = false;
            }

            if (fileStream != null)
            {
                fileStream.Close();
                fileStream.Dispose();
            }

            // A user abort takes priority, so a cancelled download gives Cancel even if the bytes
            // received so far were fine.
            if (downloadThreadAbortRequired)
            {
                dialogResult = DialogResult.Cancel;
            }
            else if (success)
            {
                dialogResult = DialogResult.OK;
            }
            else
            {
                dialogResult = DialogResult.Abort;
            }

            // Incomplete or unverified files are removed; failure to delete is ignored.
            if (dialogResult != DialogResult.OK && File.Exists(localFilename))
            {
                try
                {
                    File.Delete(localFilename);
                }
                catch (Exception)
                {
                }
            }

            downloadThreadRunning = false;
            return dialogResult;
        }

        /// <summary>
        /// The downloaded file is only adopted if SqlCeWrapper can open it; on failure the form
        /// stays open.
        /// </summary>
        private void ButtonUpload_Click(object sender, EventArgs e)
        {
            SqlCeWrapper sqlCe = new SqlCeWrapper();

            if (sqlCe.Open(localFilename, this, false))
            {
                String keyNameValue;
                String valueNameArchived;
                String valueArchived;
                int lastSystem;

                keyNameValue = StringLookup.dgf(80730);
                valueNameArchived = StringLookup.dgf(74890);
                valueArchived = localFilename;

                // The downloaded file's path is stored in the registry along with a flag of 1 and
                // the system number read from the file, and restartGui is set so the caller can
                // act on these values.
                Registry.SetValue(keyNameValue, valueNameArchived, valueArchived);

                lastSystem = sqlCe.GetSystem(uniqueProductID, uniqueSerialNumber);
                sqlCe.Close();

                Registry.SetValue(StringLookup.dgf(80730), StringLookup.dgf(74906), 1);
                Registry.SetValue(StringLookup.dgf(80730), StringLookup.dgf(74985), lastSystem);
                restartGui = true;
                Close();
            }
        }

        /// <summary>
        /// Marks the download as good on the XML port, then opens a modal merge of localFilename
        /// into the logger's current database and system.
        /// </summary>
        private void ButtonMerge_Click(object sender, EventArgs e)
        {
            baseGuiForm.dataLogger.xmlPort.DownloadGood = true;

            new DatabaseMergeForm(this.Font)
            {
                destinationSqlCe = baseGuiForm.dataLogger.sqlCe,
                dataLogger = baseGuiForm.dataLogger,
                destinationSystemID = baseGuiForm.dataLogger.systemID,
                mergeFileName = localFilename,
                Icon = this.Icon,
            }.ShowDialog(this);
        }

        private void ButtonSeeDownload_Click(object sender, EventArgs e)
        {
            // Opens the download folder with the shell's default handler.
            System.Diagnostics.Process.Start(baseGuiForm.path);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout code; the three action buttons start disabled and the control box is hidden, so
        /// Cancel is the only way to close the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonCancel = new Button();
            this.progressBarDownload = new ProgressBar();
            this.labelTimeRemaining = new Label();
            this.labelDownloadSpeed = new Label();
            this.labelDownloadSize = new Label();
            this.buttonUpload = new Button();
            this.buttonMerge = new Button();
            this.buttonSeeDownload = new Button();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(190, 155);
            this.buttonCancel.Name = StringLookup.dgf(74949);
            this.buttonCancel.Size = new Size(83, 23);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = StringLookup.dgf(74954);
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.ButtonCancel_Click);
            // 
            // progressBarDownload
            // 
            this.progressBarDownload.Location = new Point(12, 12);
            this.progressBarDownload.Name = StringLookup.dgf(74961);
            this.progressBarDownload.Size = new Size(261, 23);
            this.progressBarDownload.TabIndex = 2;
            // 
            // labelTimeRemaining
            // 
            this.labelTimeRemaining.AutoSize = true;
            this.labelTimeRemaining.Location = new Point(12, 64);
            this.labelTimeRemaining.Name = StringLookup.dgf(74789);
            this.labelTimeRemaining.Size = new Size(87, 13);
            this.labelTimeRemaining.TabIndex = 1;
            this.labelTimeRemaining.Text = StringLookup.dgf(74800);
            // 
            // labelDownloadSpeed
            // 
            this.labelDownloadSpeed.AutoSize = true;
            this.labelDownloadSpeed.Location = new Point(12, 51);
            this.labelDownloadSpeed.Name = StringLookup.dgf(74754);
            this.labelDownloadSpeed.Size = new Size(85, 13);
            this.labelDownloadSpeed.TabIndex = 1;
            this.labelDownloadSpeed.Text = StringLookup.dgf(74780);
            // 
            // labelDownloadSize
            // 
            this.labelDownloadSize.AutoSize = true;
            this.labelDownloadSize.Location = new Point(12, 38);
            this.labelDownloadSize.Name = StringLookup.dgf(74861);
            this.labelDownloadSize.Size = new Size(76, 13);
            this.labelDownloadSize.TabIndex = 1;
            this.labelDownloadSize.Text = StringLookup.dgf(74877);
            // 
            // buttonUpload
            // 
            this.buttonUpload.Enabled = false;
            this.buttonUpload.Location = new Point(12, 80);
            this.buttonUpload.Name = StringLookup.dgf(74819);
            this.buttonUpload.Size = new Size(83, 69);
            this.buttonUpload.TabIndex = 3;
            this.buttonUpload.Text = StringLookup.dgf(74845);
            this.buttonUpload.UseVisualStyleBackColor = true;
            this.buttonUpload.Click += new EventHandler(this.ButtonUpload_Click);
            // 
            // buttonMerge
            // 
            this.buttonMerge.Enabled = false;
            this.buttonMerge.Location = new Point(101, 80);
            this.buttonMerge.Name = StringLookup.dgf(75187);
            this.buttonMerge.Size = new Size(83, 69);
            this.buttonMerge.TabIndex = 3;
            this.buttonMerge.Text = StringLookup.dgf(75143);
            this.buttonMerge.UseVisualStyleBackColor = true;
            this.buttonMerge.Click += new EventHandler(this.ButtonMerge_Click);
            // 
            // buttonSeeDownload
            // 
            this.buttonSeeDownload.Enabled = false;
            this.buttonSeeDownload.Location = new Point(190, 80);
            this.buttonSeeDownload.Name = StringLookup.dgf(75234);
            this.buttonSeeDownload.Size = new Size(83, 69);
            this.buttonSeeDownload.TabIndex = 3;
            this.buttonSeeDownload.Text = StringLookup.dgf(75251);
            this.buttonSeeDownload.UseVisualStyleBackColor = true;
            this.buttonSeeDownload.Click += new EventHandler(this.ButtonSeeDownload_Click);
            // 
            // DatabaseDownloadForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(286, 184);
            this.ControlBox = false;
            this.Controls.Add(this.buttonSeeDownload);
            this.Controls.Add(this.buttonMerge);
            this.Controls.Add(this.buttonUpload);
            this.Controls.Add(this.progressBarDownload);
            this.Controls.Add(this.labelDownloadSize);
            this.Controls.Add(this.labelDownloadSpeed);
            this.Controls.Add(this.labelTimeRemaining);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = StringLookup.dgf(75207);
            this.Text = StringLookup.dgf(75228);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
