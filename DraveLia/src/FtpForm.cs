/*
 * Runs one FTP or HTTP file transfer through WebRequest, either on a BackgroundWorker behind a
 * small progress dialog or directly on the calling thread. ShowDialog leads to OnShown, which
 * starts the worker; DoWork calls Transfer, and the DialogResult it returns becomes the dialog's
 * result when the worker completes. Transfer and DeleteFile build their request with Request and
 * run it through Retry, while Copy moves the bytes. The public fields are read each time a request
 * is built, so set them first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace DraveLia
{
    /// <summary>
    /// Moves one file between localFolder and serverFolder on server, showing progress.
    /// ShowDialog runs the transfer in direction and closes with OK on success; UploadFile and
    /// DeleteFile work without showing anything. A server without "scheme://" is reached by FTP
    /// (FtpWebRequest); an http:// server can be downloaded from too. Each transfer is tried up to
    /// retries times.
    /// </summary>
    public class FtpForm : Form
    {
        /// <summary>
        /// What the caller is doing; every mode moves the one file named by the fields.
        /// </summary>
        public enum Mode { File, KNOWN_FILES, Ftp, ftpDownload, DownloadFile, WorkingOnServerContents }
        /// <summary>
        /// SEND has the same value as Upload, so either name selects the upload branch of Transfer.
        /// </summary>
        public enum Direction { Download, Upload, SEND = Upload }

        public Mode mode = Mode.File;
        public Direction direction = Direction.Download;
        /// <summary>
        /// This is the total number of attempts; Retry still tries once when it is zero or less.
        /// </summary>
        public int retries = 1;
        public string userName = "", password = "";
        public string server = "", serverFolder = "", serverFilename = "";
        public string localFolder = "", localFilename = "";
        /// <summary>
        /// True runs ShowDialog's transfer with the window kept off screen.
        /// </summary>
        public bool hide;

        private Label statusLabel = new Label();
        private ProgressBar progressBar = new ProgressBar();
        private Button cancelButton = new Button();
        private BackgroundWorker worker = new BackgroundWorker();

        public FtpForm(Font font)
        {
            if (font != null)
                Font = font;
            Text = "File transfer";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(360, 96);
            statusLabel.SetBounds(12, 10, 336, 20);
            progressBar.SetBounds(12, 36, 336, 18);
            cancelButton.SetBounds(273, 62, 75, 24);
            cancelButton.Text = "Cancel";
            // Setting DialogResult closes the modal dialog at once, but the worker only stops at
            // its next cancellation check, in Retry or Copy.
            cancelButton.Click += delegate { worker.CancelAsync(); DialogResult = DialogResult.Cancel; };
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { statusLabel, progressBar, cancelButton });
            worker.WorkerReportsProgress = worker.WorkerSupportsCancellation = true;
            worker.DoWork += delegate (object s, DoWorkEventArgs e) { e.Result = Transfer(); };
            worker.ProgressChanged += delegate (object s, ProgressChangedEventArgs e) { progressBar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage)); };
            worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs e)
            {
                // The transfer's result is used only if Cancel has not already set one; e.Result
                // holds the DialogResult that Transfer returned.
                if (!IsDisposed && DialogResult == DialogResult.None)
                    DialogResult = (DialogResult)e.Result;
            };
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // ShowDialog still blocks the caller until the transfer ends; only the window is moved
            // out of sight.
            if (hide)
                Location = new Point(-10000, -10000);
            statusLabel.Text = (direction == Direction.Upload ? "Sending " : "Receiving ") + serverFilename;
            // The worker starts only once the form is shown, so the transfer runs while the modal
            // dialog is up.
            worker.RunWorkerAsync();
        }

        public DialogResult UploadFile()
        {
            direction = Direction.Upload;
            return Transfer();
        }

        public DialogResult DownloadFile()
        {
            direction = Direction.Download;
            return Transfer();
        }

        public DialogResult DeleteFile()
        {
            return Retry(delegate
            {
                WebRequest request = Request(WebRequestMethods.Ftp.DeleteFile);
                request.GetResponse().Close();
            });
        }

        private string LocalPath
        {
            // For example, localFolder C:\data, serverFilename log.csv and no localFilename give
            // C:\data\log.csv.
            get { return Path.Combine(localFolder, string.IsNullOrEmpty(localFilename) ? serverFilename : localFilename); }
        }

        private DialogResult Transfer()
        {
            if (direction == Direction.Upload)
                return Retry(delegate
                {
                    WebRequest request = Request(WebRequestMethods.Ftp.UploadFile);
                    using (Stream source = File.OpenRead(LocalPath))
                    using (Stream target = request.GetRequestStream())
                        Copy(source, target, source.Length);
                    request.GetResponse().Close();
                });
            return Retry(delegate
            {
                WebRequest request = Request(WebRequestMethods.Ftp.DownloadFile);
                using (WebResponse response = request.GetResponse())
                using (Stream source = response.GetResponseStream())
                using (Stream target = File.Create(LocalPath))
                    Copy(source, target, response.ContentLength);
            });
        }

        private DialogResult Retry(MethodInvoker action)
        {
            // Copy's OperationCanceledException is swallowed like any other failure, and the next
            // pass then sees the pending cancel and returns Cancel.
            for (int attempt = 0; attempt < Math.Max(1, retries); attempt++)
            {
                if (worker.CancellationPending)
                    return DialogResult.Cancel;
                try
                {
                    action();
                    return DialogResult.OK;
                }
                catch (Exception)
                {
                }
            }
            // Reached when every attempt threw.
            return DialogResult.Abort;
        }

        /// <summary>
        /// server + serverFolder + serverFilename, with "ftp://" put in front when the server has
        /// no scheme. The method applies to FTP requests only.
        /// </summary>
        private WebRequest Request(string method)
        {
            string uri = server.Contains("://") ? server : "ftp://" + server;
            uri = uri.TrimEnd('/');
            if (serverFolder.Trim('/') != "")
                uri += "/" + serverFolder.Trim('/');
            uri += "/" + serverFilename;
            WebRequest request = WebRequest.Create(uri);
            if (request is FtpWebRequest)
            {
                // Other schemes keep their default method. Binary mode leaves the file's bytes
                // unchanged.
                request.Method = method;
                ((FtpWebRequest)request).UseBinary = true;
            }
            if (userName != "")
                request.Credentials = new NetworkCredential(userName, password);
            return request;
        }

        private void Copy(Stream source, Stream target, long length)
        {
            byte[] buffer = new byte[32768];
            long done = 0;
            int n;
            while ((n = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (worker.CancellationPending)
                    throw new OperationCanceledException();
                target.Write(buffer, 0, n);
                done += n;
                // The arithmetic is done in long, so done*100 cannot overflow for large files:
                // 16384 of 65536 bytes gives 25. A length of zero or less, such as a ContentLength
                // of -1, skips progress. Progress is also skipped when the worker is not running,
                // as in direct UploadFile or DownloadFile calls.
                if (length > 0 && worker.IsBusy)
                    worker.ReportProgress((int)(done * 100 / length));
            }
        }
    }
}
