/*
 * Lets the user pick a firmware image and download it to the connected device over the data
 * logger's serial link, using a bootloader object that reports status and progress through events.
 * Load refuses offline and simulator modes, creates that object, prefills the file box from the
 * registry, and takes the serial mutex, which FormClosing later releases. The download button
 * checks the file, saves its location, disables input and starts a worker thread. The worker runs
 * DownloadFile and then ThreadFinished, and every callback it triggers is marshalled back to the
 * UI thread with Invoke. The threadRunning flag is shared by the worker and FormClosing so the
 * dialog cannot close mid-transfer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using DraveLia;

namespace BaseGui
{
    /// <summary>
    /// Keeps this form out of the COM type library produced for the assembly.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]//this won't show it in the COM tlb
    public class FreescaleBootloaderForm : Form
    {
        /// <summary>
        /// The getter reports the checkbox, while the setter only enables or disables the
        /// main-application controls. It does not change the checkbox.
        /// </summary>
        public bool MainAppEnable { 
            get { return DoMainApp_checkBox.Checked; }
            set
            {
                // A chained assignment gives every Enabled the same value, so the seven file,
                // version and label controls of the main group always switch together.
                Main_filenameTextBox.Enabled = Main_browseButton.Enabled = Main_newSoftwareTextBox.Enabled = Main_oldSoftwareTextBox.Enabled = MainFile_label.Enabled = MainNew_label.Enabled = MainOld_label.Enabled = value;
            } 
        }
        /// <summary>
        /// The same split applies here: the getter reads the checkbox, and the setter toggles the
        /// bootloader controls.
        /// </summary>
        public bool BootloaderEnable { 
            get { return DoBootLoader_checkBox.Checked;}
            set
            {
                // The same chained assignment is applied to the seven bootloader-group controls.
                BL_filenameTextBox.Enabled = BL_browseButton.Enabled = BL_newSoftwareTextBox.Enabled = BL_oldSoftwareTextBox.Enabled = BLFile_label.Enabled = BLNew_label.Enabled = BLOld_label.Enabled = value;
            }
        }
        /// <summary>
        /// This is the default folder of the external utility, taken from the working directory at
        /// construction. The parameterless constructor replaces it, and so does Load when the
        /// working directory contains "GUIs".
        /// </summary>
        protected string freescaleBootloaderUtilPath = Environment.CurrentDirectory + @"\FreescaleBootloader\";
        protected string freescaleBootloaderUtil = "FreescaleBootloader.exe";
        protected string configFile = String.Empty;

        
        //Point
        private System.Drawing.Point original_oldSWLabel_Location;
        private System.Drawing.Point original_oldSWTxtBx_Location;
        

        // Size
        private System.Drawing.Size original_oldSWTxtBx_Size,
                                    original_newSWTxtBx_Size;

        // Other
        private System.Drawing.Size original_Size;
        
        /// <summary>
        /// Written from two threads. downloadButton_Click sets it before the worker starts,
        /// WorkerThread clears it at the end, and FormClosing reads it on the UI thread.
        /// </summary>
        protected bool threadRunning = false;
        protected DataLogger dataLogger;
        /// <summary>
        /// Created in Load only in a live connection mode. In the other modes it stays null and the
        /// form closes.
        /// </summary>
        protected FreescaleBootloader freescaleBootloader;
        /// <summary>
        /// Set once a download has been started. FormClosing turns it into a reconnect request on
        /// the data logger.
        /// </summary>
        protected bool firmwareDownloaded = false;
        /// <summary>
        /// Used to marshal the worker's result back to the UI thread.
        /// </summary>
        protected delegate void ThreadFinishedDelegate(bool success);
        /// <summary>
        /// Stays false in design mode and in offline or simulator mode, because GetMutex is never
        /// called there.
        /// </summary>
        private bool grabMutex = false;

        /// <summary>
        /// Protected, so a derived form can choose which filter entry the main browse dialog
        /// preselects.
        /// </summary>
        protected int filenameExtensionFilterIndex = 0;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Controls built in InitializeComponent. They are protected so a derived form can reach
        /// them.
        /// </summary>
        protected System.Windows.Forms.TextBox statusTextBox;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.ProgressBar progressBar;
        protected System.Windows.Forms.Label label4;
        protected System.Windows.Forms.TextBox Main_oldSoftwareTextBox;
        protected System.Windows.Forms.Label MainOld_label;
        protected System.Windows.Forms.Button Main_browseButton;
        protected System.Windows.Forms.Button downloadButton;
        protected System.Windows.Forms.Button closeButton;
        protected System.Windows.Forms.TextBox Main_filenameTextBox;
        protected System.Windows.Forms.Label MainFile_label;
        protected System.Windows.Forms.TextBox Main_newSoftwareTextBox;
        protected System.Windows.Forms.Label MainNew_label;
        protected System.Windows.Forms.CheckBox JTag_checkBox;
        protected System.Windows.Forms.TextBox BL_filenameTextBox;
        protected System.Windows.Forms.Label BLFile_label;
        protected System.Windows.Forms.Button BL_browseButton;
        protected System.Windows.Forms.Label BLOld_label;
        protected System.Windows.Forms.TextBox BL_oldSoftwareTextBox;
        protected System.Windows.Forms.Label BLNew_label;
        protected System.Windows.Forms.TextBox BL_newSoftwareTextBox;
        protected System.Windows.Forms.CheckBox DoBootLoader_checkBox;
        protected System.Windows.Forms.CheckBox DoMainApp_checkBox;
        protected System.Windows.Forms.GroupBox MainApp_groupBox;
        protected System.Windows.Forms.GroupBox Bootloader_groupBox;

        /// <summary>
        /// Takes the font and data logger from the main window. The font is set before
        /// InitializeComponent so that font-based autoscaling uses it.
        /// </summary>
        public FreescaleBootloaderForm(BaseGui.BaseGuiForm baseGuiForm)
        {
            Font = baseGuiForm.Font;
            InitializeComponent();

            // Load reads the logger's connection mode, serial link and version string, and
            // ThreadFinished and FormClosing set its reconnect flag.
            this.dataLogger = baseGuiForm.dataLogger;
        }
        public FreescaleBootloaderForm()
        {
            // In this constructor dataLogger stays null. Load touches dataLogger only outside
            // design mode.
            freescaleBootloaderUtilPath = Environment.CurrentDirectory + @"\..\FreescaleBootloader\";
            // Apart from the path above, which points one directory up, these lines repeat the
            // field initializers.
            freescaleBootloaderUtil = "FreescaleBootloader.exe";
            configFile = String.Empty;
            InitializeComponent();
            this.dataLogger = null;
        }

        /// <summary>
        /// The order matters: layout sizes first, then the connection check, bootloader setup,
        /// registry prefill, the wait for the port, the mutex and finally the utility path.
        /// </summary>
        private void FreescaleBootloaderForm_Load(object sender, EventArgs e)
        {
            // Sizes are captured at Load, so resizing is measured relative to the size the form
            // opened at.
            original_oldSWLabel_Location = MainOld_label.Location;
            original_oldSWTxtBx_Location = MainNew_label.Location;
            original_oldSWTxtBx_Size = Main_oldSoftwareTextBox.Size;
            original_newSWTxtBx_Size = Main_newSoftwareTextBox.Size;
            original_Size = Size;

            string[] pathComponents;
            int x;

            // In the designer the logger is absent, so all logger and serial work is skipped.
            if (!DesignMode)
            {
                // Updating is refused offline or in the simulator, and the form closes straight
                // from Load.
                if (dataLogger.connectionMode == DataLogger.ConnectionModes.Offline || dataLogger.connectionMode == DataLogger.ConnectionModes.Simulator)
                {
                    MessageBox.Show(this, "Can not update firmware while in\noffline or simulation modes.", "Offline or Simulation Mode", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Close();
                }
                else
                {
                    // The bootloader receives this form and the logger's serial link, and it is
                    // created only when the connection mode allows downloading.
                    freescaleBootloader = new FreescaleBootloader(this, dataLogger.iSerial);
                    // The form itself asks for the serial mutex further down in Load, and holds it
                    // while the dialog is open.
                    freescaleBootloader.useMutex = false;
                    // Both handlers marshal to the UI thread themselves, so the bootloader can
                    // raise these events from the worker thread.
                    freescaleBootloader.statusEvent += new FreescaleBootloader.StatusDelegate(UpdateStatusText);
                    freescaleBootloader.progressEvent += new FreescaleBootloader.ProgressDelegate(UpdateProgressBar);

                    // get the current software version
                    Object path = Registry.GetValue(@"HKEY_CURRENT_USER\Software\ExampleVendor\GuiBase", @"Main_firmwarePath", null);
                    // Both values are read from the key that downloadButton_Click writes. With a
                    // null default, a missing key or value gives null.
                    Object filename = Registry.GetValue(@"HKEY_CURRENT_USER\Software\ExampleVendor\GuiBase", @"Main_firmwareFilename", null);

                    if (path != null && filename != null)
                    {
                        // The file box is prefilled from the saved location only when both
                        // registry values exist. Otherwise it starts at the current directory.
                        Main_filenameTextBox.Text = (string)path + "\\" + (string)filename;
                    }
                    else
                    {
                        Main_filenameTextBox.Text = System.IO.Directory.GetCurrentDirectory();                   
                    }

                    // The version the logger reported before any download is shown as the old
                    // version. ThreadFinished fills in the new one.
                    Main_oldSoftwareTextBox.Text = dataLogger.softwareVersionString;


                    // The number of one-second polls allowed for the serial port to open.
                    int timeout = 10;

                    // Polls the serial link once a second for up to 10 seconds before asking for
                    // its mutex. If the port never opens, the loop simply ends and GetMutex is
                    // called anyway.
                    while (timeout > 0 && dataLogger.iSerial.IsOpen == false)
                    {
                        // This sleeps on the UI thread, so the dialog cannot respond during the
                        // wait of up to ten seconds.
                        Thread.Sleep(1000);
                        timeout--;
                    }

                    // Records whether the mutex was actually obtained, because FormClosing
                    // releases it only when this is true.
                    grabMutex = dataLogger.iSerial.GetMutex();
                }
            }
           
            // This runs even when the offline check above has already called Close, so the utility
            // path is always recomputed.
            if (Environment.CurrentDirectory.Contains("GUIs"))
            {                
                // A path with three or fewer components makes the loop below run zero times,
                // leaving only the relative folder name.
                pathComponents = Environment.CurrentDirectory.Split(new char[] {'\\'});
                string path = string.Empty;
                // Keeps every path component except the last three. For example, C:\a\GUIs\x\bin
                // splits into 5 parts, so x runs 0..1 and the result is "C:\a\".
                for (x = 0; x <= pathComponents.Length - 4; x++)
                {
                    path += pathComponents[x] + "\\";
                }
                // The trailing backslash is kept so the utility file name can be appended
                // directly.
                freescaleBootloaderUtilPath =  path + @"FreescaleBootloader\";
            }
        }
        /// <summary>
        /// Layout is computed from the sizes captured in Load, not from the previous size, so
        /// repeated resizes do not accumulate error.
        /// </summary>
        private void FreescaleBootloaderForm_Resize(object sender, EventArgs e)
        {

            // The width gained beyond the size at Load is split equally between the old and new
            // version boxes. For example, widening by 100 adds 50 to each box.
            int wDelta = (Size.Width - original_Size.Width);
            int wDelta2 = wDelta;
            // Integer division drops an odd pixel. Widening by 101 adds 50 to each box, and
            // narrowing below the Load size shrinks both boxes.
            Main_oldSoftwareTextBox.Width = BL_oldSoftwareTextBox.Width = original_oldSWTxtBx_Size.Width + wDelta2 / 2;
            // The "new" label and box follow the form's midpoint. The box sits 3 pixels past the
            // label's right edge.
            MainNew_label.Left = BLNew_label.Left = Size.Width / 2;
            // At a width of 404 and the design label width of 67, the label starts at 202 and the
            // box at 202 + 67 + 3 = 272.
            Main_newSoftwareTextBox.Left = BL_newSoftwareTextBox.Left = (Size.Width / 2) + MainNew_label.Width + 3;
            Main_newSoftwareTextBox.Width = BL_newSoftwareTextBox.Width = original_newSWTxtBx_Size.Width + wDelta2 / 2;
            
        }

        /// <summary>
        /// Every close passes through here: the Close button, Escape, the window's close box, and
        /// the Close calls in Load and downloadButton_Click.
        /// </summary>
        private void FreescaleBootloaderForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is blocked while the background download runs, because the worker still uses
            // the serial link and this form.
            if (threadRunning)
            {
                MessageBox.Show(this, "Firmware download is still in progress.", "Firmware Download", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // Cancelling keeps the form open, so the user must close it again once the
                // download has finished.
                e.Cancel = true;
                return;
            }

            //if we had the mutex then release it!
            if (grabMutex == true)
            {
                // Paired with GetMutex in Load. A cancelled close returns earlier, so the mutex is
                // released only on the close that actually happens.
                dataLogger.iSerial.ReleaseMutex();
            }

            if (firmwareDownloaded)
            {
                // Any download attempted during this session makes the data logger reconnect after
                // the dialog closes.
                dataLogger.reconnect = true;
            }
        }

        /// <summary>
        /// This is the body of the background thread started by downloadButton_Click. It is virtual
        /// so a derived form can replace the download step.
        /// </summary>
        protected virtual void WorkerThread()
        {
            bool success;

            // Blocks this worker thread for the whole transfer. The file name and record count
            // were set on the UI thread before the thread started, and status and progress arrive
            // meanwhile through the event handlers.
            success = freescaleBootloader.DownloadFile();
            ThreadFinished(success);
            // Cleared only after ThreadFinished returns. Because Invoke waits for the UI call, the
            // result message box has already been dismissed by then.
            threadRunning = false;
        }

        /// <summary>
        /// On the worker thread, Invoke re-enters this same method on the UI thread with the same
        /// arguments. On that second pass InvokeRequired is false and the controls are updated.
        /// </summary>
        protected void UpdateProgressBar(int progress, int total)
        {
            // Once the form is disposed, updates from the worker are dropped rather than
            // marshalled.
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                DraveLia.FreescaleBootloader.ProgressDelegate callback = new FreescaleBootloader.ProgressDelegate(UpdateProgressBar);
                // Invoke waits until the UI thread has run the update, so progress updates are
                // applied one at a time in the order they were raised.
                Invoke(callback, new object[] { progress, total });
                return;
            }

            // Maximum is updated before Value is set, and progress is clamped, so Value never
            // exceeds the range.
            if (progressBar.Maximum != total)
            {
                progressBar.Maximum = total;
            }

            if (progress > progressBar.Maximum)
            {
                // For example, with a Maximum of 500 a progress value of 520 is shown as 500.
                progress = progressBar.Maximum;
            }

            progressBar.Value = progress;

            // The text uses totalSrecords, counted by CountSrecords before the download, rather
            // than the total argument.
            statusTextBox.Text = "Record " + progress.ToString() + " of " + freescaleBootloader.totalSrecords.ToString();
        }

        /// <summary>
        /// Follows the same marshal pattern as UpdateProgressBar. downloadButton_Click also calls
        /// it directly on the UI thread, where no Invoke happens.
        /// </summary>
        protected void UpdateStatusText(string status)
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                DraveLia.FreescaleBootloader.StatusDelegate callback = new FreescaleBootloader.StatusDelegate(UpdateStatusText);
                Invoke(callback, new object[] { status });
                return;
            }
            statusTextBox.Text = status;
        }

        /// <summary>
        /// WorkerThread calls this on the worker thread. The first pass re-invokes it on the UI
        /// thread, which restores the four controls that downloadButton_Click disabled and reports
        /// the result.
        /// </summary>
        protected void ThreadFinished(bool success)
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                ThreadFinishedDelegate callback = new ThreadFinishedDelegate(ThreadFinished);
                Invoke(callback, new object[] { success });
                return;
            }

            // Only the controls disabled before the thread started are re-enabled here. Enabling
            // the file box ignores the main-app checkbox state.
            Main_browseButton.Enabled = true;
            downloadButton.Enabled = true;
            Main_filenameTextBox.Enabled = true;
            closeButton.Enabled = true;
            string oldVersion;

            if (success)
            {                
                // Two identical "SV?" reads are made, and only the second reply is shown as the
                // new version.
                dataLogger.iSerial.GetParam("SV?", out oldVersion);
                dataLogger.iSerial.GetParam("SV?", out oldVersion);
                // The variable named oldVersion holds the version read after the download.
                Main_newSoftwareTextBox.Text = oldVersion;
                // A successful download also asks the data logger to reconnect.
                dataLogger.reconnect = true;
                MessageBox.Show(this, "Firmware download succeeded", "Firmware Download", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // Shown when the download fails, because no version can be read back.
                Main_newSoftwareTextBox.Text = "???";
                // A failure does not set reconnect here, but firmwareDownloaded is already true,
                // so FormClosing still sets it.
                MessageBox.Show(this, "Firmware download failed", "Firmware Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        /// <summary>
        /// The bootloader group is usable only while the JTag box is checked.
        /// </summary>
        private void JTag_checkBox_Click(object sender, EventArgs e)
        {
            // Click fires after the checked state has toggled, so this reads the new value. The
            // controls inside the group keep their own Enabled state.
            Bootloader_groupBox.Enabled = JTag_checkBox.Checked;
        }

        private void DoMainApp_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // Routes through the setter so the main-group controls follow their checkbox.
            MainAppEnable = DoMainApp_checkBox.Checked;
        }

        private void DoBootLoader_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // Routes through the setter so the bootloader-group controls follow their checkbox.
            BootloaderEnable = DoBootLoader_checkBox.Checked;
        }

        private void Main_browseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            // The dialog starts from the current text, which is either the saved file or the
            // current directory that Load filled in.
            openFileDialog1.FileName = Main_filenameTextBox.Text;
            // Each display|pattern pair is one entry, so there are five entries with the catch-all
            // last.
            openFileDialog1.Filter = "Motorola S-Record Files (*.s19)|*.s19|Motorola S-Record Files (*.s28)|*.s28|Motorola S-Record Files (*.s37)|*.s37|All SRecords (*.s*)|*.s*|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = filenameExtensionFilterIndex;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                // If the dialog is cancelled, the text box keeps its previous value.
                Main_filenameTextBox.Text = openFileDialog1.FileName;
            }
        }

        private void BL_browseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.FileName = BL_filenameTextBox.Text;
            // Only one filter entry is offered, and no FilterIndex is set.
            openFileDialog1.Filter = "HiLive Files (*.s2)|*.s2";
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                BL_filenameTextBox.Text = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Virtual, so a derived form can change the download flow. The JTag box chooses between
        /// two branches, and only the non-JTag branch can start a thread.
        /// </summary>
        protected virtual void downloadButton_Click(object sender, EventArgs e)
        {
            string[] pathComps;
            string filename;
            string path;

            // The JTag path only disables and restores the controls around a repaint, and no file
            // is downloaded.
            if (JTag_checkBox.Checked)
            {
                bool mainAppState = MainAppEnable;
                bool bootLoaderState = BootloaderEnable;

                // If neither group's checkbox is ticked, the click does nothing.
                if (mainAppState || bootLoaderState)
                {
                    UpdateStatusText("Pausing robot...");
                    JTag_checkBox.Enabled = false;
                    MainApp_groupBox.Enabled = false;
                    Bootloader_groupBox.Enabled = false;
                    label4.Enabled = false;
                    // Refresh repaints synchronously, so the disabled state and status text are
                    // drawn before the code below restores them.
                    this.Refresh();
                    UpdateStatusText("");
                    JTag_checkBox.Enabled = true;
                    MainApp_groupBox.Enabled = true;
                    Bootloader_groupBox.Enabled = true;
                    label4.Enabled = true;
                }
            }
            else
            {
                if (MainAppEnable)
                {
                    // The connection mode is checked again here because it can change after Load.
                    if (dataLogger.connectionMode == DataLogger.ConnectionModes.Offline || dataLogger.connectionMode == DataLogger.ConnectionModes.Simulator)
                    {
                        MessageBox.Show(this, "Can not update firmware while in\noffline or simulation modes.", "Offline or Simulation Mode", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // Close goes through FormClosing, which releases the mutex if it was held.
                        // The return stops the rest of the handler.
                        Close();
                        return;
                    }

                    // A download starts only when the chosen path contains "srecord". Any other
                    // path makes the button do nothing, with no message.
                    if (Main_filenameTextBox.Text.Contains("srecord"))
                    {
                        // The bootloader reads this file name both when counting records and when
                        // downloading.
                        freescaleBootloader.filename = Main_filenameTextBox.Text;
                        // The record count must succeed before the location is saved or the thread
                        // starts. UpdateProgressBar later shows totalSrecords as "of N".
                        if (freescaleBootloader.CountSrecords())
                        {
                            pathComps = Main_filenameTextBox.Text.Split(new Char[] { '\\' });
                            // The last element after splitting on backslashes is the file name
                            // itself.
                            filename = pathComps[pathComps.Length - 1];
                            // Removes the separator and the file name to leave the folder. For
                            // example, "C:\fw\srecord.s19" gives "C:\fw". IndexOf finds the first
                            // place the name text appears.
                            int separatorIndex = Main_filenameTextBox.Text.IndexOf(filename) - 1;
                            // With no backslash, the name is found at 0, separatorIndex becomes
                            // -1, and the folder falls back to the current directory.
                            path = separatorIndex >= 0 ? Main_filenameTextBox.Text.Remove(separatorIndex) : System.Environment.CurrentDirectory;
                            // Saves the folder and file name under the keys that Load reads back
                            // to prefill the file box next time.
                            Registry.SetValue(@"HKEY_CURRENT_USER\Software\ExampleVendor\GuiBase", @"Main_firmwarePath", path);
                            Registry.SetValue(@"HKEY_CURRENT_USER\Software\ExampleVendor\GuiBase", @"Main_firmwareFilename", filename);

                            // Input and Close stay disabled until ThreadFinished re-enables them
                            // on the UI thread.
                            Main_browseButton.Enabled = false;
                            downloadButton.Enabled = false;
                            Main_filenameTextBox.Enabled = false;
                            closeButton.Enabled = false;
                            // download the main app
                            Thread thread = new Thread(new ThreadStart(WorkerThread));
                            // The name shows in debuggers and thread lists.
                            thread.Name = "bootload";
                            // Set before Start so that FormClosing refuses to close once the
                            // worker exists.
                            threadRunning = true;
                            // A new Thread is a foreground thread by default, so the process keeps
                            // running until the download returns.
                            thread.Start();
                            // Set when the download starts, not when it succeeds, so closing asks
                            // for a reconnect even after a failed attempt.
                            firmwareDownloaded = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// closeButton is also the form's CancelButton, so Escape takes the same path through Close
        /// and FormClosing.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This is the standard pattern. The container is disposed only when disposing is true, and
        /// the base class always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout: two identical group boxes at the same inner positions, the
        /// status and progress row, and the buttons. It also wires Load, FormClosing, Resize and
        /// the click and check handlers. The bootloader group and its controls start disabled, and
        /// the main checkbox starts checked, matching the enable setters. The minimum and maximum
        /// sizes fix the height at 430 and let the width range from 404 to 1024.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.label4 = new System.Windows.Forms.Label();
            this.Main_oldSoftwareTextBox = new System.Windows.Forms.TextBox();
            this.MainOld_label = new System.Windows.Forms.Label();
            this.Main_browseButton = new System.Windows.Forms.Button();
            this.downloadButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.Main_filenameTextBox = new System.Windows.Forms.TextBox();
            this.MainFile_label = new System.Windows.Forms.Label();
            this.Main_newSoftwareTextBox = new System.Windows.Forms.TextBox();
            this.MainNew_label = new System.Windows.Forms.Label();
            this.MainApp_groupBox = new System.Windows.Forms.GroupBox();
            this.DoMainApp_checkBox = new System.Windows.Forms.CheckBox();
            this.JTag_checkBox = new System.Windows.Forms.CheckBox();
            this.Bootloader_groupBox = new System.Windows.Forms.GroupBox();
            this.DoBootLoader_checkBox = new System.Windows.Forms.CheckBox();
            this.BL_filenameTextBox = new System.Windows.Forms.TextBox();
            this.BLFile_label = new System.Windows.Forms.Label();
            this.BL_browseButton = new System.Windows.Forms.Button();
            this.BLOld_label = new System.Windows.Forms.Label();
            this.BL_oldSoftwareTextBox = new System.Windows.Forms.TextBox();
            this.BLNew_label = new System.Windows.Forms.Label();
            this.BL_newSoftwareTextBox = new System.Windows.Forms.TextBox();
            this.MainApp_groupBox.SuspendLayout();
            this.Bootloader_groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusTextBox
            // 
            this.statusTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.statusTextBox.Location = new System.Drawing.Point(82, 297);
            this.statusTextBox.Name = "statusTextBox";
            this.statusTextBox.ReadOnly = true;
            this.statusTextBox.Size = new System.Drawing.Size(300, 20);
            this.statusTextBox.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 300);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(37, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(82, 329);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(300, 23);
            this.progressBar.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 334);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(48, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "";
            // 
            // Main_oldSoftwareTextBox
            // 
            this.Main_oldSoftwareTextBox.Location = new System.Drawing.Point(79, 47);
            this.Main_oldSoftwareTextBox.Name = "Main_oldSoftwareTextBox";
            this.Main_oldSoftwareTextBox.ReadOnly = true;
            this.Main_oldSoftwareTextBox.Size = new System.Drawing.Size(88, 20);
            this.Main_oldSoftwareTextBox.TabIndex = 0;
            // 
            // MainOld_label
            // 
            this.MainOld_label.Location = new System.Drawing.Point(11, 50);
            this.MainOld_label.Name = "MainOld_label";
            this.MainOld_label.Size = new System.Drawing.Size(61, 13);
            this.MainOld_label.TabIndex = 1;
            this.MainOld_label.Text = "";
            // 
            // Main_browseButton
            // 
            this.Main_browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Main_browseButton.Location = new System.Drawing.Point(282, 78);
            this.Main_browseButton.Name = "Main_browseButton";
            this.Main_browseButton.Size = new System.Drawing.Size(75, 23);
            this.Main_browseButton.TabIndex = 3;
            this.Main_browseButton.Text = "";
            this.Main_browseButton.UseVisualStyleBackColor = true;
            this.Main_browseButton.Click += new System.EventHandler(this.Main_browseButton_Click);
            // 
            // downloadButton
            // 
            this.downloadButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.downloadButton.Location = new System.Drawing.Point(229, 360);
            this.downloadButton.Name = "downloadButton";
            this.downloadButton.Size = new System.Drawing.Size(75, 23);
            this.downloadButton.TabIndex = 3;
            this.downloadButton.Text = "";
            this.downloadButton.UseVisualStyleBackColor = true;
            this.downloadButton.Click += new System.EventHandler(this.downloadButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(310, 360);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 3;
            this.closeButton.Text = "";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // Main_filenameTextBox
            // 
            this.Main_filenameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.Main_filenameTextBox.Location = new System.Drawing.Point(68, 80);
            this.Main_filenameTextBox.Name = "Main_filenameTextBox";
            this.Main_filenameTextBox.Size = new System.Drawing.Size(202, 20);
            this.Main_filenameTextBox.TabIndex = 0;
            // 
            // MainFile_label
            // 
            this.MainFile_label.AutoSize = true;
            this.MainFile_label.Location = new System.Drawing.Point(11, 83);
            this.MainFile_label.Name = "MainFile_label";
            this.MainFile_label.Size = new System.Drawing.Size(48, 13);
            this.MainFile_label.TabIndex = 1;
            this.MainFile_label.Text = "";
            // 
            // Main_newSoftwareTextBox
            // 
            this.Main_newSoftwareTextBox.Location = new System.Drawing.Point(268, 47);
            this.Main_newSoftwareTextBox.Name = "Main_newSoftwareTextBox";
            this.Main_newSoftwareTextBox.ReadOnly = true;
            this.Main_newSoftwareTextBox.Size = new System.Drawing.Size(88, 20);
            this.Main_newSoftwareTextBox.TabIndex = 0;
            // 
            // MainNew_label
            // 
            this.MainNew_label.Location = new System.Drawing.Point(190, 50);
            this.MainNew_label.Name = "MainNew_label";
            this.MainNew_label.Size = new System.Drawing.Size(67, 13);
            this.MainNew_label.TabIndex = 1;
            this.MainNew_label.Text = "";
            // 
            // MainApp_groupBox
            // 
            this.MainApp_groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.MainApp_groupBox.Controls.Add(this.DoMainApp_checkBox);
            this.MainApp_groupBox.Controls.Add(this.Main_filenameTextBox);
            this.MainApp_groupBox.Controls.Add(this.MainFile_label);
            this.MainApp_groupBox.Controls.Add(this.Main_browseButton);
            this.MainApp_groupBox.Controls.Add(this.MainOld_label);
            this.MainApp_groupBox.Controls.Add(this.Main_oldSoftwareTextBox);
            this.MainApp_groupBox.Controls.Add(this.MainNew_label);
            this.MainApp_groupBox.Controls.Add(this.Main_newSoftwareTextBox);
            this.MainApp_groupBox.Location = new System.Drawing.Point(12, 42);
            this.MainApp_groupBox.Name = "MainApp_groupBox";
            this.MainApp_groupBox.Size = new System.Drawing.Size(370, 115);
            this.MainApp_groupBox.TabIndex = 4;
            this.MainApp_groupBox.TabStop = false;
            this.MainApp_groupBox.Text = "";
            // 
            // DoMainApp_checkBox
            // 
            this.DoMainApp_checkBox.AutoSize = true;
            this.DoMainApp_checkBox.Checked = true;
            this.DoMainApp_checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DoMainApp_checkBox.Location = new System.Drawing.Point(14, 19);
            this.DoMainApp_checkBox.Name = "DoMainApp_checkBox";
            this.DoMainApp_checkBox.Size = new System.Drawing.Size(103, 17);
            this.DoMainApp_checkBox.TabIndex = 4;
            this.DoMainApp_checkBox.Text = "";
            this.DoMainApp_checkBox.UseVisualStyleBackColor = true;
            this.DoMainApp_checkBox.CheckedChanged += new System.EventHandler(this.DoMainApp_checkBox_CheckedChanged);
            // 
            // JTag_checkBox
            // 
            this.JTag_checkBox.AutoSize = true;
            this.JTag_checkBox.Location = new System.Drawing.Point(15, 15);
            this.JTag_checkBox.Name = "JTag_checkBox";
            this.JTag_checkBox.Size = new System.Drawing.Size(168, 17);
            this.JTag_checkBox.TabIndex = 5;
            this.JTag_checkBox.Text = "";
            this.JTag_checkBox.UseVisualStyleBackColor = true;
            this.JTag_checkBox.Click += new System.EventHandler(this.JTag_checkBox_Click);
            // 
            // Bootloader_groupBox
            // 
            this.Bootloader_groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.Bootloader_groupBox.Controls.Add(this.DoBootLoader_checkBox);
            this.Bootloader_groupBox.Controls.Add(this.BL_filenameTextBox);
            this.Bootloader_groupBox.Controls.Add(this.BLFile_label);
            this.Bootloader_groupBox.Controls.Add(this.BL_browseButton);
            this.Bootloader_groupBox.Controls.Add(this.BLOld_label);
            this.Bootloader_groupBox.Controls.Add(this.BL_oldSoftwareTextBox);
            this.Bootloader_groupBox.Controls.Add(this.BLNew_label);
            this.Bootloader_groupBox.Controls.Add(this.BL_newSoftwareTextBox);
            this.Bootloader_groupBox.Enabled = false;
            this.Bootloader_groupBox.Location = new System.Drawing.Point(12, 166);
            this.Bootloader_groupBox.Name = "Bootloader_groupBox";
            this.Bootloader_groupBox.Size = new System.Drawing.Size(370, 115);
            this.Bootloader_groupBox.TabIndex = 6;
            this.Bootloader_groupBox.TabStop = false;
            this.Bootloader_groupBox.Text = "";
            // 
            // DoBootLoader_checkBox
            // 
            this.DoBootLoader_checkBox.AutoSize = true;
            this.DoBootLoader_checkBox.Location = new System.Drawing.Point(14, 19);
            this.DoBootLoader_checkBox.Name = "DoBootLoader_checkBox";
            this.DoBootLoader_checkBox.Size = new System.Drawing.Size(103, 17);
            this.DoBootLoader_checkBox.TabIndex = 4;
            this.DoBootLoader_checkBox.Text = "";
            this.DoBootLoader_checkBox.UseVisualStyleBackColor = true;
            this.DoBootLoader_checkBox.CheckedChanged += new System.EventHandler(this.DoBootLoader_checkBox_CheckedChanged);
            // 
            // BL_filenameTextBox
            // 
            this.BL_filenameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.BL_filenameTextBox.Enabled = false;
            this.BL_filenameTextBox.Location = new System.Drawing.Point(68, 80);
            this.BL_filenameTextBox.Name = "BL_filenameTextBox";
            this.BL_filenameTextBox.Size = new System.Drawing.Size(202, 20);
            this.BL_filenameTextBox.TabIndex = 0;
            // 
            // BLFile_label
            // 
            this.BLFile_label.AutoSize = true;
            this.BLFile_label.Enabled = false;
            this.BLFile_label.Location = new System.Drawing.Point(11, 83);
            this.BLFile_label.Name = "BLFile_label";
            this.BLFile_label.Size = new System.Drawing.Size(48, 13);
            this.BLFile_label.TabIndex = 1;
            this.BLFile_label.Text = "";
            // 
            // BL_browseButton
            // 
            this.BL_browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BL_browseButton.Enabled = false;
            this.BL_browseButton.Location = new System.Drawing.Point(282, 78);
            this.BL_browseButton.Name = "BL_browseButton";
            this.BL_browseButton.Size = new System.Drawing.Size(75, 23);
            this.BL_browseButton.TabIndex = 3;
            this.BL_browseButton.Text = "";
            this.BL_browseButton.UseVisualStyleBackColor = true;
            this.BL_browseButton.Click += new System.EventHandler(this.BL_browseButton_Click);
            // 
            // BLOld_label
            // 
            this.BLOld_label.Enabled = false;
            this.BLOld_label.Location = new System.Drawing.Point(11, 50);
            this.BLOld_label.Name = "BLOld_label";
            this.BLOld_label.Size = new System.Drawing.Size(61, 13);
            this.BLOld_label.TabIndex = 1;
            this.BLOld_label.Text = "";
            // 
            // BL_oldSoftwareTextBox
            // 
            this.BL_oldSoftwareTextBox.Enabled = false;
            this.BL_oldSoftwareTextBox.Location = new System.Drawing.Point(79, 47);
            this.BL_oldSoftwareTextBox.Name = "BL_oldSoftwareTextBox";
            this.BL_oldSoftwareTextBox.ReadOnly = true;
            this.BL_oldSoftwareTextBox.Size = new System.Drawing.Size(88, 20);
            this.BL_oldSoftwareTextBox.TabIndex = 0;
            // 
            // BLNew_label
            // 
            this.BLNew_label.Enabled = false;
            this.BLNew_label.Location = new System.Drawing.Point(190, 50);
            this.BLNew_label.Name = "BLNew_label";
            this.BLNew_label.Size = new System.Drawing.Size(67, 13);
            this.BLNew_label.TabIndex = 1;
            this.BLNew_label.Text = "";
            // 
            // BL_newSoftwareTextBox
            // 
            this.BL_newSoftwareTextBox.Enabled = false;
            this.BL_newSoftwareTextBox.Location = new System.Drawing.Point(268, 47);
            this.BL_newSoftwareTextBox.Name = "BL_newSoftwareTextBox";
            this.BL_newSoftwareTextBox.ReadOnly = true;
            this.BL_newSoftwareTextBox.Size = new System.Drawing.Size(88, 20);
            this.BL_newSoftwareTextBox.TabIndex = 0;
            // 
            // FreescaleBootloaderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(399, 396);
            this.Controls.Add(this.Bootloader_groupBox);
            this.Controls.Add(this.JTag_checkBox);
            this.Controls.Add(this.MainApp_groupBox);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.downloadButton);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.statusTextBox);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1024, 430);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(404, 430);
            this.Name = "FreescaleBootloaderForm";
            this.Text = "";
            this.Load += new System.EventHandler(this.FreescaleBootloaderForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FreescaleBootloaderForm_FormClosing);
            this.Resize += new System.EventHandler(this.FreescaleBootloaderForm_Resize);
            this.MainApp_groupBox.ResumeLayout(false);
            this.MainApp_groupBox.PerformLayout();
            this.Bootloader_groupBox.ResumeLayout(false);
            this.Bootloader_groupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
