/*
 * Upgrades firmware on the boards of a Talisker system in one of two ways: it launches an external
 * command-line flash utility for a JTAG programmer, or it streams a file over the data logger's
 * serial link. Current versions come from a "?SV" query and stored file paths from the registry.
 * The target combo box feeds SelectedUpgrade, which fills the text boxes and sets SelectedTarget,
 * the value the later per-target steps switch on. For serial upgrades downloadButton_Click starts
 * WorkerThread, which opens a pass-through mode to the chosen board, sends the file, waits for the
 * boards to answer again and hands the result to ThreadFinished on the UI thread. FPGA images are
 * loaded and bit-reversed first, then sent by DownloadFile as run-length-coded hex records paced
 * by XON replies.
 */
using Microsoft.Win32;
using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Timers;
using BaseGui;

namespace TaliskerGui
{
    /// <summary>
    /// This GUI caters for upgrading the DSP across all Talisker firmware platforms. This includes: Interface, Head, Harmonics and Seed.
    /// The DSP super code will typically be a Freescale processor. This GUI will work down the RS232 or via a Freescale Programmer, which
    /// could be either the legacy Wiggler product or a JTAG option.
    /// </summary>
    public class TaliskerBootloaderForm : FreescaleBootloaderForm
    {
        /// <summary>
        /// Byte the device sends when it is ready for the next record; SendFPGArecord reads
        /// incoming bytes until it sees this value.
        /// </summary>
        private const int XON = 0x11;
        private const int XOFF = 0x13;
        /// <summary>
        /// In FormAndSendFPGARecords count is the number of repeats after a byte's first
        /// appearance, so a run becomes a "Z" token once it is six bytes or longer: six 00 bytes
        /// give count 5 and the token "Z0005", while five 00 bytes (count 4) go out as raw hex
        /// "0000000000".
        /// </summary>
        private const int compressionBreakEven = 5;      // breakeven point when compression goes from LC to SC (smallest compression unit through to smallest).
        /// <summary>
        /// Length in hex characters (32 bytes) at which FormAndSendFPGARecords sends its pending
        /// raw text; the check runs after a whole run is appended, so a record can be longer, e.g.
        /// 62 pending characters plus a four-byte run give 70.
        /// </summary>
        private const int FPGAStringSize = 64;
        /// <summary>
        /// Milliseconds the JTAG path waits for the external utility to exit before it reports a
        /// timeout, i.e. one minute.
        /// </summary>
        private const int wigglerTimeout = 60000;

        /// <summary>
        /// Designer container released in Dispose; InitializeComponent here never assigns it, which
        /// is why Dispose checks it for null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Item positions must match the Upgrade enum values, because SelectedUpgrade compares the
        /// selected index directly with those values.
        /// </summary>
        private ComboBox UpgradeTarget_comboBox;

        /// <summary>
        /// Set to true when Head, Harmonics, Seed or FPGA is selected, or when JTAG is ticked with
        /// a non-interface target; cleared at the start of each serial download. Only the JTAG path
        /// reads it: after a successful run it sends "BOOT=1" and waits 5 s before re-reading
        /// versions.
        /// </summary>
        private bool rebootInterface = false;

        // New Version getters
        private string interfaceVersion = String.Empty;
        /// <summary>
        /// Current board versions, filled from the comma-separated "?SV" reply by
        /// GetSoftwareVersions; "?" means the query failed.
        /// </summary>
        private string headVersion = String.Empty;
        private string verdiVersion = String.Empty;
        private string harmonicsVersion = String.Empty;
        private string seedVersion = String.Empty;

        /// <summary>
        /// FPGAVersion is the running version from the fifth "?SV" field with anything from "("
        /// onwards removed; FPGANewVersion is built from the first two bytes of the chosen image.
        /// WorkerThread compares the two as decimals, and an empty or "?" FPGAVersion stops an FPGA
        /// upgrade.
        /// </summary>
        private string FPGAVersion = string.Empty;
        private string FPGANewVersion = string.Empty;

        // Old Bootloader Versions
        private string interfaceBLVersion = String.Empty;
        /// <summary>
        /// Bootloader versions read from the last three "?SV" fields; headBLVersion also decides
        /// whether the FPGA entry is offered in the combo box.
        /// </summary>
        private string headBLVersion = String.Empty;
        /// <summary>
        /// GetSoftwareVersions never assigns these two, so they keep this text, and it is what
        /// ThreadFinished and the JTAG success path show as the new bootloader version for
        /// Harmonics and Verdi.
        /// </summary>
        private string harmonicsBLVersion = "NOT AVAILABLE";
        private string verdiBLVersion = "NOT AVAILABLE";
        private string seedBLVersion = String.Empty;

        // Filenames and Paths
        private string interfaceFile = String.Empty;
        /// <summary>
        /// Per-target file paths loaded by GetPaths from the registry, or the current directory
        /// when no value is stored; SelectedUpgrade copies them into the filename text boxes.
        /// </summary>
        private string headFile = String.Empty;
        private string verdiFile = String.Empty;
        private string harmonicsFile = String.Empty;
        private string seedFile = String.Empty;

        private string interfaceBLFile = String.Empty;
        private string headBLFile = String.Empty;
        private string verdiBLFile = String.Empty;
        private string harmonicsBLFile = String.Empty;
        private string seedBLFile = String.Empty;

        private string FPGAFile = String.Empty;
        /// <summary>
        /// Two-digit uppercase hex of image bytes 0 and 1, sent after "VER" as the FPGA header
        /// record; for bytes 3 and 12 they are "03" and "0C".
        /// </summary>
        private string FPGAMaj = String.Empty;
        private string FPGAMin = String.Empty;
        /// <summary>
        /// Number of bytes read from an FPGA image: 1059640 * 2 = 2119280. A shorter file aborts
        /// the upgrade through EndOfStreamException, and bytes beyond this length are ignored.
        /// </summary>
        private readonly int GPOFDataSize = 1059640 * 2;
        /// <summary>
        /// Set by DownloadFile when the bootloader answers "BOOT=LOADER" with its waiting message;
        /// it switches SendFPGArecord to the retrying '.'/'x' protocol and turns off the per-block
        /// sRecordDelay.
        /// </summary>
        private bool extendedMode = false;
        /// <summary>
        /// Running count of image bytes handed to the FPGA (16 per preamble record, 256 per block),
        /// used only for progress reporting.
        /// </summary>
        private int fpgaBytesSent = 0;

        /// <summary>
        /// Image payload with the 152-byte header dropped and each byte bit-reversed: 2119280 - 152
        /// = 2119128 bytes, which DownloadFile sends in 256-byte blocks.
        /// </summary>
        private byte[] POFBuffer;

        /// <summary>
        /// Set by both timers' Elapsed handler. It is cleared before each wait starts.
        /// </summary>
        private bool timeoutFlag;

        private Label Upgrade_label;
        /// <summary>
        /// Values double as combo box indices and are the keys of the per-target switches,
        /// Interface 0 through FPGA 5.
        /// </summary>
        private enum Upgrade
        {
            Interface = 0,
            Head = 1,
            Verdi,
            Harmonics,
            Seed,
            FPGA
        }

        /// <summary>
        /// Target chosen by the last SelectedUpgrade call; read by the browse handlers, the
        /// config-file helpers, WorkerThread and ThreadFinished.
        /// </summary>
        private Upgrade SelectedTarget;

        /// <summary>
        /// Keeps the logger whose iSerial port carries all serial traffic of this form, including
        /// the "?SV" query made on load.
        /// </summary>
        public TaliskerBootloaderForm(DataLogger dataLogger)
		{
			InitializeComponent();
			this.dataLogger = dataLogger;
		}

        /// <summary>
        /// Releases the designer container only on an explicit Dispose, then lets the base form
        /// release its own controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaliskerBootloaderForm));
			this.UpgradeTarget_comboBox = new System.Windows.Forms.ComboBox();
			this.Upgrade_label = new System.Windows.Forms.Label();
			this.MainApp_groupBox.SuspendLayout();
			this.Bootloader_groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// Main_oldSoftwareTextBox
			// 
			resources.ApplyResources(this.Main_oldSoftwareTextBox, "Main_oldSoftwareTextBox");
			// 
			// Main_browseButton
			// 
			this.Main_browseButton.Click += new System.EventHandler(this.Main_browseButton_Click);
			// 
			// closeButton
			// 
			resources.ApplyResources(this.closeButton, "closeButton");
			// 
			// Main_newSoftwareTextBox
			// 
			resources.ApplyResources(this.Main_newSoftwareTextBox, "Main_newSoftwareTextBox");
			// 
			// JTag_checkBox
			// 
			this.JTag_checkBox.CheckedChanged += new System.EventHandler(this.JTag_checkBox_CheckedChanged);
			// 
			// BL_browseButton
			// 
			this.BL_browseButton.Click += new System.EventHandler(this.BL_browseButton_Click);
			// 
			// BL_oldSoftwareTextBox
			// 
			resources.ApplyResources(this.BL_oldSoftwareTextBox, "BL_oldSoftwareTextBox");
			// 
			// BL_newSoftwareTextBox
			// 
			resources.ApplyResources(this.BL_newSoftwareTextBox, "BL_newSoftwareTextBox");
			// 
			// UpgradeTarget_comboBox
			// 
			resources.ApplyResources(this.UpgradeTarget_comboBox, "UpgradeTarget_comboBox");
			this.UpgradeTarget_comboBox.FormattingEnabled = true;
			this.UpgradeTarget_comboBox.Items.AddRange(new object[] {
            resources.GetString("UpgradeTarget_comboBox.Items"),
            resources.GetString("UpgradeTarget_comboBox.Items1"),
            resources.GetString("UpgradeTarget_comboBox.Items2"),
            resources.GetString("UpgradeTarget_comboBox.Items3"),
            resources.GetString("UpgradeTarget_comboBox.Items4"),
            resources.GetString("UpgradeTarget_comboBox.Items5")});
			this.UpgradeTarget_comboBox.Name = "UpgradeTarget_comboBox";
			this.UpgradeTarget_comboBox.SelectedIndexChanged += new System.EventHandler(this.UpgradeTarget_comboBox_SelectedIndexChanged);
			// 
			// Upgrade_label
			// 
			resources.ApplyResources(this.Upgrade_label, "Upgrade_label");
			this.Upgrade_label.Name = "Upgrade_label";
			// 
			// TaliskerBootloaderForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.Upgrade_label);
			this.Controls.Add(this.UpgradeTarget_comboBox);
			this.Name = "TaliskerBootloaderForm";
			this.Load += new System.EventHandler(this.TaliskerBootloaderForm_Load);
			this.Controls.SetChildIndex(this.downloadButton, 0);
			this.Controls.SetChildIndex(this.closeButton, 0);
			this.Controls.SetChildIndex(this.UpgradeTarget_comboBox, 0);
			this.Controls.SetChildIndex(this.Upgrade_label, 0);
			this.Controls.SetChildIndex(this.statusTextBox, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.label4, 0);
			this.Controls.SetChildIndex(this.progressBar, 0);
			this.Controls.SetChildIndex(this.MainApp_groupBox, 0);
			this.Controls.SetChildIndex(this.JTag_checkBox, 0);
			this.Controls.SetChildIndex(this.Bootloader_groupBox, 0);
			this.MainApp_groupBox.ResumeLayout(false);
			this.MainApp_groupBox.PerformLayout();
			this.Bootloader_groupBox.ResumeLayout(false);
			this.Bootloader_groupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
        #endregion

     
        /// <summary>
        /// Fills the version and path caches before the first target is selected, because setting
        /// SelectedIndex raises SelectedIndexChanged and SelectedUpgrade copies those caches into
        /// the text boxes. In the designer the serial query and registry reads are skipped.
        /// </summary>
        private void TaliskerBootloaderForm_Load(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                GetSoftwareVersions();
                GetPaths();
            }

            // Start off with the Interface selected
            UpgradeTarget_comboBox.SelectedIndex = (int)Upgrade.Interface;

            // The JTAG box is hidden, but its Checked state still chooses between the utility path
            // and the serial path in downloadButton_Click.
            JTag_checkBox.Visible = false;

        }

        /// <summary>
        /// Write-only. It takes a combo index, copies that target's cached versions and paths into
        /// the text boxes, sets SelectedTarget and picks the file filter (1 for S-record targets, 2
        /// for FPGA). An index outside 0 to 5, such as -1 with nothing selected, matches no case
        /// and only resets the two enable states below.
        /// </summary>
        private int SelectedUpgrade
        {
            set
            {
                // Bootloader fields are editable only for JTAG upgrades; the FPGA case then
                // disables them again.
                Bootloader_groupBox.Enabled = JTag_checkBox.Checked;
                JTag_checkBox.Enabled = true;

                switch (value)
                {
                    case (int)Upgrade.Interface:
                        Main_oldSoftwareTextBox.Text = interfaceVersion;
                        BL_oldSoftwareTextBox.Text = interfaceBLVersion;
                        Main_filenameTextBox.Text = interfaceFile;
                        BL_filenameTextBox.Text = interfaceBLFile;
                        SelectedTarget = Upgrade.Interface;
                        filenameExtensionFilterIndex = 1;
                        break;

                    case (int)Upgrade.Head:
                        Main_oldSoftwareTextBox.Text = headVersion;
                        BL_oldSoftwareTextBox.Text = headBLVersion;
                        Main_filenameTextBox.Text = headFile;
                        BL_filenameTextBox.Text = headBLFile;
                        SelectedTarget = Upgrade.Head;
                        rebootInterface = true;
                        filenameExtensionFilterIndex = 1;
                        break;

                    case (int)Upgrade.Verdi:
                        Main_oldSoftwareTextBox.Text = verdiVersion;
                        // For Verdi and Harmonics the old bootloader version box shows a fixed
                        // text instead of a cached field.
                        BL_oldSoftwareTextBox.Text = "Not Available";
                        Main_filenameTextBox.Text = verdiFile;
                        BL_filenameTextBox.Text = verdiBLFile;
                        SelectedTarget = Upgrade.Verdi;
                        filenameExtensionFilterIndex = 1;
                        break;

                    case (int)Upgrade.Harmonics:
                        Main_oldSoftwareTextBox.Text = harmonicsVersion;
                        BL_oldSoftwareTextBox.Text = "Not Available";
                        Main_filenameTextBox.Text = harmonicsFile;
                        BL_filenameTextBox.Text = harmonicsBLFile;
                        SelectedTarget = Upgrade.Harmonics;
                        rebootInterface = true;
                        filenameExtensionFilterIndex = 1;
                        break;

                    case (int)Upgrade.Seed:
                        Main_oldSoftwareTextBox.Text = seedVersion;
                        BL_oldSoftwareTextBox.Text = seedBLVersion;
                        Main_filenameTextBox.Text = seedFile;
                        BL_filenameTextBox.Text = seedBLFile;
                        SelectedTarget = Upgrade.Seed;
                        rebootInterface = true;
                        filenameExtensionFilterIndex = 1;
                        break;

                    case (int)Upgrade.FPGA:
                        Main_oldSoftwareTextBox.Text = FPGAVersion;
                        BL_oldSoftwareTextBox.Text = "N/A";
                        Main_filenameTextBox.Text = FPGAFile;
                        BL_filenameTextBox.Text = "N/A";
                        SelectedTarget = Upgrade.FPGA;
                        // For FPGA the bootloader section and the JTAG option are both locked, and
                        // the file filter switches to the second entry.
                        Bootloader_groupBox.Enabled = false;
                        JTag_checkBox.Enabled = false;
                        rebootInterface = true;
                        filenameExtensionFilterIndex = 2;
                        break;
                }
            }
        }

        /// <summary>
        /// Re-reads versions and reapplies the selection so the old-version boxes are current
        /// before either path starts. With JTAG ticked the whole upgrade runs here on the UI
        /// thread; otherwise the serial link is prepared, an FPGA image is loaded if needed, and
        /// WorkerThread does the transfer.
        /// </summary>
        protected override void downloadButton_Click(object sender, System.EventArgs e)
        {
            GetSoftwareVersions();
            SelectedUpgrade = UpgradeTarget_comboBox.SelectedIndex;

            Cursor.Current = Cursors.WaitCursor;

            if (JTag_checkBox.Checked == true)     // With a JTag programmer, the PC application controls the upgrade of all boards
            {
                // Controls stay disabled while the utility runs; Refresh repaints them now because
                // the wait loop below blocks the message loop.
                UpdateStatusText("Upgrading over JTAG. Please wait ...");
                JTag_checkBox.Enabled = false;
                UpgradeTarget_comboBox.Enabled = false;
                Upgrade_label.Enabled = false;
                MainApp_groupBox.Enabled = false;
                Bootloader_groupBox.Enabled = false;
                label4.Enabled = false;
                Refresh();

                // The argument string grows from " -s" with the config file for the ticked
                // sections and the quoted file names; for example, bootloader only for Head gives
                // -s flash8367boot.cfg followed by the quoted path. With neither section ticked
                // only " -s" is passed.
                string arguments = " -s";
                if (DoBootLoader_checkBox.Checked == true && DoMainApp_checkBox.Checked == false)   // Bootloader
                {
                    // The helper must run before configFile is appended, since it is what sets
                    // configFile for SelectedTarget.
                    SelectBootloaderOnly();
                    arguments += " " + configFile;
                    arguments += " \"" + BL_filenameTextBox.Text + "\"";
                }
                if (DoMainApp_checkBox.Checked == true && DoBootLoader_checkBox.Checked == false)	// Talisker Application area only
                {
                    SelectDataOnly();
                    arguments += " " + configFile;
                    arguments += " \"" + Main_filenameTextBox.Text + "\"";
                }
                // With both sections ticked, the bootloader file is the positional argument and
                // the application file follows a -t switch.
                if ((DoMainApp_checkBox.Checked == true) && (DoBootLoader_checkBox.Checked == true))	// Both sections
                {
                    SelectBothSections();
                    arguments += " " + configFile;
                    arguments += " \"" + BL_filenameTextBox.Text + "\"";
                    arguments += " -t\"" + Main_filenameTextBox.Text + "\"";
                }

                Process process = new Process();
                // The config names are passed without a folder, and the working directory is set
                // to the utility's own folder.
                process.StartInfo.FileName = freescaleBootloaderUtilPath + "\\" + freescaleBootloaderUtil;
                process.StartInfo.Arguments = arguments;
                process.StartInfo.WorkingDirectory = freescaleBootloaderUtilPath;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.Start();

                // Start a timeout timer
                timeoutFlag = false;
                // The timer only sets timeoutFlag; the loop below polls both the flag and the
                // process every 100 ms.
                System.Timers.Timer timeoutClock = new System.Timers.Timer();
                timeoutClock.Interval = wigglerTimeout;
                timeoutClock.Enabled = true;
                timeoutClock.Elapsed += new System.Timers.ElapsedEventHandler(timeoutClock_Elapsed);
                timeoutClock.Start();

                // Blocks the UI thread for up to 60 s and ends when the utility exits or the timer
                // fires.
                while (!process.HasExited && (timeoutFlag == false))
                    Thread.Sleep(100);

                // Removing a new delegate instance works because delegates compare equal by target
                // and method, so this detaches the handler added above.
                timeoutClock.Elapsed -= new System.Timers.ElapsedEventHandler(timeoutClock_Elapsed);
                timeoutClock.Stop();

                UpdateStatusText("");

                JTag_checkBox.Enabled = true;
                Upgrade_label.Enabled = true;
                UpgradeTarget_comboBox.Enabled = true;
                MainApp_groupBox.Enabled = true;
                Bootloader_groupBox.Enabled = true;
                label4.Enabled = true;

                // ExitCode is read only when the process has exited, since it cannot be read from
                // a running process.
                if (timeoutFlag == false)
                {
                    if (process.ExitCode == 0)   // Success
                    {
                        // For non-interface targets the interface is rebooted and given 5 s before
                        // the version query below.
                        if (rebootInterface)
                        {
                            dataLogger.iSerial.SendCommand("BOOT=1");
                            Thread.Sleep(5000);
                        }

                        MessageBox.Show(this, "Success!", "Upgrade Firmware", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);             

                        // Versions are queried again so the new-version boxes show what the boards
                        // now report.
                        GetSoftwareVersions();
                        switch (SelectedTarget)
                        {
                            case Upgrade.Interface:
                                Main_newSoftwareTextBox.Text = interfaceVersion;
                                BL_newSoftwareTextBox.Text = interfaceBLVersion;
                                break;
                            case Upgrade.Head:
                                Main_newSoftwareTextBox.Text = headVersion;
                                BL_newSoftwareTextBox.Text = headBLVersion;
                                break;
                            case Upgrade.Verdi:
                                Main_newSoftwareTextBox.Text = verdiVersion;
                                BL_newSoftwareTextBox.Text = verdiBLVersion;
                                break;
                            case Upgrade.Harmonics:
                                Main_newSoftwareTextBox.Text = harmonicsVersion;
                                BL_newSoftwareTextBox.Text = harmonicsBLVersion;
                                break;
                            case Upgrade.Seed:
                                Main_newSoftwareTextBox.Text = seedVersion;
                                BL_newSoftwareTextBox.Text = seedBLVersion;
                                break;
                            case Upgrade.FPGA:
                                Main_newSoftwareTextBox.Text = FPGAVersion;
                                break;
                        }
                    }
                    else
                    {
                        // Exit codes 1 to 8 map to the utility's messages; any other non-zero code
                        // shows "Process error".
                        string errorMessage = String.Empty;
                        switch (process.ExitCode)
                        {
                            case 1:
                                errorMessage = "1: Flash configuration file not found";
                                break;
                            case 2:
                                errorMessage += "2: S-record file not found or corrupted";
                                break;
                            case 3:
                                errorMessage += "3: Command converter not found";
                                break;
                            case 4:
                                errorMessage += "4: Failed to bring the target DSP into debug mode";
                                break;
                            case 5:
                                errorMessage += "5: Flash verification error";
                                break;
                            case 6:
                                errorMessage += "6: Incorrect parameters";
                                break;
                            case 7:
                                errorMessage += "7: System error";
                                break;
                            case 8:
                                errorMessage += "8: Chip is secured";
                                break;
                            default:
                                errorMessage += "Process error";
                                break;
                        }

                        // "?" marks the new version as unknown after a failed run.
                        Main_newSoftwareTextBox.Text = "?";
                        MessageBox.Show(this, "Failed to upgrade firmware\r\n" +
                            "ErrorMessage: " + errorMessage + "\r\n", "Upgrade Firmware", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                   // Reached when the timer fired first; the process is not waited on any further.
                   Main_newSoftwareTextBox.Text = "?";
                   MessageBox.Show(this, "Failed to upgrade firmware\r\n" +
                           "ErrorMessage: Command Line process timed out\r\n", "Upgrade Firmware", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            else                     // Software downloads to the Talisker App over RS232
            {
                // Serial path. The transfer itself runs on WorkerThread, which closes the serial
                // port when it finishes.
                rebootInterface = false;

                // We need to set the baud rate to 115.2k for this process
                if (this.dataLogger.iSerial.BaudRate < 115200)
                {
                    this.dataLogger.iSerial.WriteLine("B=115200");
                    this.dataLogger.iSerial.BaudRate = 115200;
                }

                // Any connection mode other than serial closes the form without upgrading.
                if (dataLogger.connectionMode != DataLogger.ConnectionModes.serial)
                {
                    MessageBox.Show(this, "You can only update the firmware when connected using RS232 or via a JTAG Programmer", "Upgrade Firmware", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    Close();
                }

                else
                {
                    // Nothing happens unless the main-application section is enabled.
                    if (this.MainAppEnable == true)
                    {
                        JTag_checkBox.Enabled = false;
                        UpgradeTarget_comboBox.Enabled = false;
                        Upgrade_label.Enabled = false;
                        MainApp_groupBox.Enabled = false;
                        Bootloader_groupBox.Enabled = false;
                        Refresh();

                        // The case-sensitive Contains checks accept a name holding ".S", ".GPOF"
                        // or ".gpof"; any other name only re-enables the controls.
                        if ((Main_filenameTextBox.Text.Contains(".S") == true) ||
                            (Main_filenameTextBox.Text.Contains(".GPOF") == true) ||
                            (Main_filenameTextBox.Text.Contains(".gpof") == true))
                        {
                            // WorkerThread and the inherited bootloader object take the file name
                            // from this field.
                            freescaleBootloader.filename = Main_filenameTextBox.Text;

                            // Disable these while the thread is running
                            this.MainAppEnable = false;
                            // ThreadFinished turns these back on, setting the two section flags
                            // from their check boxes.
                            this.BootloaderEnable = false;
                            this.downloadButton.Enabled = false;
                            this.closeButton.Enabled = false;

                            // FPGA images are read and converted here, on the UI thread, before
                            // the worker starts, so a short file fails without sending anything to
                            // the device.
                            if (SelectedTarget == Upgrade.FPGA)
                            {
                                var fileStream = new FileStream(freescaleBootloader.filename, FileMode.Open);
                                var reader = new BinaryReader(fileStream);

                                // The loop below reads exactly GPOFDataSize bytes one at a time;
                                // running out of data throws EndOfStreamException.
                                var POFFileBuffer = new byte[GPOFDataSize];
                                try
                                {
                                    for (var index = 0; index < GPOFDataSize; index++)
                                    {
                                        POFFileBuffer[index] = reader.ReadByte();
                                    }
                                }
                                catch (EndOfStreamException)
                                {
                                    reader.Close();
                                    // Called on the UI thread, so ThreadFinished re-enables the
                                    // controls directly and shows the failure message; the worker
                                    // is never started.
                                    ThreadFinished(false);
                                    Cursor.Current = Cursors.Default;
                                    return;
                                }
                                reader.Close();

                                // The first two bytes form a decimal version: bytes 3 and 12 give
                                // "3.12", which is shown at once as the new version.
                                FPGANewVersion = POFFileBuffer[0].ToString() + "." + POFFileBuffer[1].ToString();
                                FPGAMaj = POFFileBuffer[0].ToString("X2");
                                FPGAMin = POFFileBuffer[1].ToString("X2");
                                Main_newSoftwareTextBox.Text = FPGANewVersion;

                                // Skips the 152-byte header and mirrors the bit order of each
                                // byte, e.g. 0x01 becomes 0x80 and 0x0C becomes 0x30.
                                POFBuffer = new byte[GPOFDataSize - 152];
                                for (var index = 152; index < GPOFDataSize; index++)
                                {
                                   POFBuffer[index - 152] = (byte)ReverseBits(POFFileBuffer[index]);
                                }
                            }

                            // Open a Thread to do the data transmission
                            Thread FTDIThread = new Thread(new ThreadStart(WorkerThread));
                            // threadRunning is set before Start, and WorkerThread clears it after
                            // ThreadFinished returns; firmwareDownloaded is set as soon as the
                            // thread is started.
                            FTDIThread.Name = "TaliskerBootloaderForm Thread";
                            threadRunning = true;
                            FTDIThread.Start();
                            firmwareDownloaded = true;
                        }
                        else
                        {
                            // The file name was rejected, so the controls are re-enabled and the
                            // selection reapplied, which reloads the text boxes from the caches.
                            UpgradeTarget_comboBox.Enabled = true;
                            Upgrade_label.Enabled = true;
                            MainApp_groupBox.Enabled = true;
                            SelectedUpgrade = UpgradeTarget_comboBox.SelectedIndex;
                        }
                    }
                }
            }
            // The FPGA read-failure path restores the cursor itself before returning early.
            Cursor.Current = Cursors.Default;
        }

        private void UpgradeTarget_comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each change of target reloads the text boxes and SelectedTarget through
            // SelectedUpgrade.
            SelectedUpgrade = UpgradeTarget_comboBox.SelectedIndex;
        }

        /// <summary>
        /// Stores whatever Main_filenameTextBox holds when this runs under the selected target's
        /// registry value, then GetPaths reloads every cached path so the next SelectedUpgrade
        /// shows it. The text boxes themselves are not updated here.
        /// </summary>
        private void Main_browseButton_Click(object sender, EventArgs e)
        {
            switch (SelectedTarget)
            {
                case Upgrade.Interface:
                    Registry.SetValue(DataLogger.regKey, "InterfaceFirmwareFilenameV2", Main_filenameTextBox.Text);
                    break;
                case Upgrade.Head:
                    Registry.SetValue(DataLogger.regKey, "HeadFirmwareFilenameV2", Main_filenameTextBox.Text);
                    break;
                case Upgrade.Verdi:
                    Registry.SetValue(DataLogger.regKey, "VerdiFirmwareFilenameV2", Main_filenameTextBox.Text);
                    break;
                case Upgrade.Harmonics:
                    Registry.SetValue(DataLogger.regKey, "HarmonicsFirmwareFilenameV2", Main_filenameTextBox.Text);
                    break;
                case Upgrade.Seed:
                    Registry.SetValue(DataLogger.regKey, "SeedFirmwareFilenameV2", Main_filenameTextBox.Text);
                    break;
                case Upgrade.FPGA:
                    Registry.SetValue(DataLogger.regKey, "FPGAFirmwareFilenameV2", Main_filenameTextBox.Text);
                    break;
            }
            GetPaths();
        }

        /// <summary>
        /// Same as the main handler but for the bootloader path; FPGA has no case, so nothing is
        /// stored for it.
        /// </summary>
        private void BL_browseButton_Click(object sender, System.EventArgs e)
        {
            switch (SelectedTarget)
            {
                case Upgrade.Interface:
                    Registry.SetValue(DataLogger.regKey, "InterfaceBootloaderFilenameV2", BL_filenameTextBox.Text);
                    break;
                case Upgrade.Head:
                    Registry.SetValue(DataLogger.regKey, "HeadBootloaderFilenameV2", BL_filenameTextBox.Text);
                    break;
                case Upgrade.Verdi:
                    Registry.SetValue(DataLogger.regKey, "VerdiBootloaderFilenameV2", BL_filenameTextBox.Text);
                    break;
                 case Upgrade.Harmonics:
                    Registry.SetValue(DataLogger.regKey, "HarmonicsBootloaderFilenameV2",  BL_filenameTextBox.Text);
                    break;
                case Upgrade.Seed:
                    Registry.SetValue(DataLogger.regKey, "SeedBootloaderFilenameV2", BL_filenameTextBox.Text);
                    break;
            }
            GetPaths();
        }

        /// <summary>
        /// Only ever sets the flag; unticking JTAG does not clear it here.
        /// </summary>
        private void JTag_checkBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if ((JTag_checkBox.Checked == true) && (SelectedTarget != Upgrade.Interface))
                rebootInterface = true;
        }

        #region Helper Methods
        /// <summary>
        /// Sends "?SV", drops the echoed command and splits the reply on commas in the order
        /// interface, head, harmonics, seed, FPGA, verdi, then the interface, head and seed
        /// bootloader versions. A one-field reply sets every cached version to "?". A reply with
        /// two to eight fields throws when indexing, and the catch gives the same result.
        /// FPGAVersion is overwritten only when its field is non-empty, so an empty field keeps the
        /// previous value.
        /// </summary>
        private void GetSoftwareVersions()
        {
            string aString;
            
            try
            {
                dataLogger.iSerial.GetParam("?SV", out aString);                              // Software Version, FPGA version
                // A reply such as "?SV 1.0,2.0" becomes "1.0,2.0" after the prefix is cut and the
                // space trimmed.
                if (aString.StartsWith("?SV"))
                    aString = aString.Substring(3).Trim();    // Remove the command

                string[] versions = aString.Split(',');     // Interface V, Head V,  Harmonics V, Seed V, FPGA V, Verdi V
                if (versions.GetUpperBound(0) >= 1)
                {

                    interfaceVersion = versions[0];
                    headVersion = versions[1];
                    harmonicsVersion = versions[2];
                    seedVersion = versions[3];
                    if (versions[4] != string.Empty)
                    {
                        FPGAVersion = versions[4];
                        // Everything from the first "(" is dropped, so "5.2(x)" becomes "5.2".
                        var splitFPGAVersion = FPGAVersion.Split('(');
                        FPGAVersion = splitFPGAVersion[0];
                    }

                    verdiVersion = versions[5];
                    interfaceBLVersion = versions[6];
                    headBLVersion = versions[7];
                    seedBLVersion = versions[8];
                }
                else
                {
                    interfaceVersion = "?";
                    headVersion = "?";
                    harmonicsVersion = "?";
                    seedVersion = "?";
                    verdiVersion = "?";
                    FPGAVersion = "?";
                    interfaceBLVersion = "?";
                    headBLVersion = "?";
                    seedBLVersion = "?";
                  
                }
            }
            catch(Exception)
            {
                interfaceVersion = "?";
                headVersion = "?";
                harmonicsVersion = "?";
                seedVersion = "?";
                verdiVersion = "?";
                FPGAVersion = "?";
                interfaceBLVersion = "?";
                headBLVersion = "?";
                seedBLVersion = "?";
            }

            // The head bootloader version decides whether FPGA is offered: 8.01 or lower removes
            // the "FPGA" item, and anything higher adds it back at the end of the list. Because
            // SelectedUpgrade works on indices, the FPGA item must sit at index 5 for its case to
            // match.
            if (headBLVersion != "?")
            {
                if (Convert.ToDouble(headBLVersion) <= 8.01)
                {
                    if (UpgradeTarget_comboBox.Items.Contains("FPGA"))
                        UpgradeTarget_comboBox.Items.Remove("FPGA");
                }
                else
                {
                    if (UpgradeTarget_comboBox.Items.Contains("FPGA") == false)
                        UpgradeTarget_comboBox.Items.Add("FPGA");
                }
            }
        }

        // Retrieve path settings from registry
        private void GetPaths()
        {
            // Registry.GetValue returns the given default, null here, when the value is missing,
            // and each path then falls back to the process's current directory.
            object registry = Registry.GetValue(DataLogger.regKey, "InterfaceFirmwareFilenameV2", null);
            if (registry != null)
                interfaceFile = (string)registry;
            else
                interfaceFile = Environment.CurrentDirectory;

            registry = Registry.GetValue(DataLogger.regKey, "InterfaceBootloaderFilenameV2", null);
            if (registry != null)
                interfaceBLFile = (string)registry;
            else
                interfaceBLFile = Environment.CurrentDirectory;

            registry = Registry.GetValue(DataLogger.regKey, "HeadFirmwareFilenameV2", null);
            if (registry != null)
                headFile = (string)registry;
            else
                headFile = Environment.CurrentDirectory;

            registry = Registry.GetValue(DataLogger.regKey, "HeadBootloaderFilenameV2", null);
            if (registry != null)
                headBLFile = (string)registry;
            else
                headBLFile = Environment.CurrentDirectory;

            registry = Registry.GetValue(DataLogger.regKey, "VerdiFirmwareFilenameV2", null);
            if (registry != null)
                verdiFile = (string)registry;
            else
                verdiFile = Environment.CurrentDirectory;

            registry = Registry.GetValue(DataLogger.regKey, "VerdiBootloaderFilenameV2", null);
            if (registry != null)
                verdiBLFile = (string)registry;
            else
                verdiBLFile = Environment.CurrentDirectory;

            registry = Registry.GetValue(DataLogger.regKey, "HarmonicsFirmwareFilenameV2", null);
            if (registry != null)
                harmonicsFile = (string)registry;
            else
                harmonicsFile = Environment.CurrentDirectory;

            registry = Registry.GetValue(DataLogger.regKey, "HarmonicsBootloaderFilenameV2", null);
            if (registry != null)
                harmonicsBLFile = (string)registry;
            else
                harmonicsBLFile = Environment.CurrentDirectory;

            registry = Registry.GetValue(DataLogger.regKey, "SeedFirmwareFilenameV2", null);
            if (registry != null)
                seedFile = (string)registry;
            else
                seedFile = Environment.CurrentDirectory;

            registry = Registry.GetValue(DataLogger.regKey, "SeedBootloaderFilenameV2", null);
            if (registry != null)
                seedBLFile = (string)registry;
            else
                seedBLFile = Environment.CurrentDirectory;

            registry = Registry.GetValue(DataLogger.regKey, "FPGAFirmwareFilenameV2", null);
            if (registry != null)
                FPGAFile = (string)registry;
            else
                FPGAFile = Environment.CurrentDirectory;
        }

        /// <summary>
        /// Chooses the bootloader-section config for the utility: Interface and Head share one
        /// file, while Verdi, Harmonics and Seed share another. FPGA matches no case and leaves
        /// configFile as it was.
        /// </summary>
        void SelectBootloaderOnly()
        {
            switch (SelectedTarget)
            {
                case Upgrade.Interface:
                    configFile = "flash8367boot.cfg";
                    break;
                case Upgrade.Head:
                    configFile = "flash8367boot.cfg";
                    break;
                case Upgrade.Verdi:
                    configFile = "56835x_flashboot.cfg";
                    break;
                case Upgrade.Harmonics:
                    configFile = "56835x_flashboot.cfg";
                    break;
                case Upgrade.Seed:
                    configFile = "56835x_flashboot.cfg";
                    break;
            }
        }

        /// <summary>
        /// Same mapping as SelectBootloaderOnly, but for the application-section configs.
        /// </summary>
        void SelectDataOnly()
        {
            switch (SelectedTarget)
            {
                case Upgrade.Interface:
                    configFile = "flash8367data.cfg";
                    break;
                case Upgrade.Head:
                    configFile = "flash8367data.cfg";
                    break;
                case Upgrade.Verdi:
                    configFile = "56835x_flashdata.cfg";
                    break;
                case Upgrade.Harmonics:
                    configFile = "56835x_flashdata.cfg";
                    break;
                case Upgrade.Seed:
                    configFile = "56835x_flashdata.cfg";
                    break;
            }
        }

        /// <summary>
        /// Same mapping for the configs that flash both sections in one run.
        /// </summary>
        void SelectBothSections()
        {
            switch (SelectedTarget)
            {
                case Upgrade.Interface:
                    configFile = "flash8367.cfg";
                    break;
                case Upgrade.Head:
                    configFile = "flash8367.cfg";
                    break;
                case Upgrade.Verdi:
                    configFile = "56835x_flash.cfg";
                    break;
                case Upgrade.Harmonics:
                    configFile = "56835x_flash.cfg";
                    break;
                case Upgrade.Seed:
                    configFile = "56835x_flash.cfg";
                    break;
            }
        }

        /// <summary>
        /// Turns a comma-separated list of decimal byte values into hex and pads it to 16 bytes
        /// with "FF": "1,255," gives "01ff" followed by fourteen "FF". A list with more than 16
        /// entries is converted in full, without padding.
        /// </summary>
        private string ConvertFPGARecordToHex(string FPGARecord)
        {
            string convertedValue = string.Empty;
            var splitString = new string[16];
            // Trailing commas are removed so Split yields no empty last entry, which int.Parse
            // would reject.
            FPGARecord = FPGARecord.TrimEnd(',');

            if (FPGARecord != null) splitString = FPGARecord.Split(',');
            foreach (string sub in splitString)
            {
                convertedValue += ConvertDecimalToHex(sub);
            }

                 if (splitString.Length < 16)
                {
                    for (int index = splitString.Length; index < 16; index++)
                    {
                        convertedValue += "FF";
                    }
               }

            return convertedValue;
        }

        /// <summary>
        /// Produces lowercase hex with at least two digits: 5 gives "05", 255 gives "ff" and 300
        /// gives "12c". A non-numeric string throws FormatException.
        /// </summary>
        private string ConvertDecimalToHex(string decimalNumber)
        {
            return int.Parse(decimalNumber).ToString("x2");
        }


        /// <summary>
        /// Sends POFBuffer to the FPGA through the bootloader and returns the success flag of the
        /// last step attempted. It sends two 16-byte preamble records. If the second is not
        /// acknowledged, it makes up to three attempts to put the bootloader into FPGA mode. It
        /// then sends the VER header, waits for the erase reply and streams 256-byte blocks through
        /// FormAndSendFPGARecords. "RUN" is sent and the port drained whatever the result.
        /// </summary>
        public bool DownloadFile(bool waitForStart, int sRecordDelay)
        {
            int value;
            bool success = true;
            bool completed = false;
            string hexString = string.Empty;
            string returnString = "";

            // extendedMode starts false for every download and is set only by the recovery loop
            // below.
            extendedMode = false;

            // Write the first 16 byte of the POF file to the FPGA in Transparent Mode, i.e. no compression or XOn / XOFF handshaking
            for (int i = 0; i < 0x10; i++)
            {
                // Bytes 0 to 15 become 32 uppercase hex characters.
                hexString += POFBuffer[i].ToString("X2");
            }
            // With waitForXon false, SendFPGArecord returns true after a 1 s pause, so it is the
            // second record's XON reply that decides whether the recovery loop runs.
            success = SendFPGArecord(hexString, false);
            fpgaBytesSent += 0x10;
            // The progress bar counts the two preamble records as its whole range for now.
            freescaleBootloader.totalSrecords = 0x02;
            UpdateProgressBar(0x01, 0x02);
            // 0x3E8 is 1000 ms.
            Thread.Sleep(0x3E8);

            // Write the second 16 byte of the POF file to the FPGA in Compression Mode
            hexString = string.Empty;
            for (int i = 0x10; i < 0x20; i++)
            {
                hexString += POFBuffer[i].ToString("X2");
            }
            // This record waits for XON; extendedMode is still false, so the non-retrying branch
            // of SendFPGArecord handles it.
            success = SendFPGArecord(hexString, true);
            fpgaBytesSent += 0x10;
            UpdateProgressBar(0x02, 0x02);

            int timeout = 0;
            // Runs at most three times (timeout 0, 1 and 2), and only while the last attempt has
            // failed.
            while (!success && (timeout++ <= 2))
            {
                // success starts true on each attempt, and only a missing FPGA-mode reply turns it
                // false again.
                success = true;

                // create an unflashed FPGA by dumping the receive buffer and sending a 'V' return with no ACK
                try
                {
                    while (true) dataLogger.iSerial.ReadByte();
                }
                catch (TimeoutException) { }

                // Handshake with the laser to malke sure we are in boot loader mode.
                try
                {
                    // Two empty lines are sent, each with one reply read, before BOOT=LOADER is
                    // issued.
                    UpdateStatusText("Starting bootloader");

                    dataLogger.iSerial.WriteLine("");
                    returnString = dataLogger.iSerial.ReadLine();

                    dataLogger.iSerial.WriteLine("");
                    returnString = dataLogger.iSerial.ReadLine();
                   
                    Thread.Sleep(100);
                    dataLogger.iSerial.WriteLine("BOOT=LOADER");
                    returnString = "";
                    // This loop ends only when the waiting text arrives; a read timeout jumps to
                    // the catch with extendedMode still false. Leading NUL characters are trimmed
                    // before each check.
                    while (!returnString.Contains("Waiting for application S-Record."))
                    {
                        returnString = dataLogger.iSerial.ReadLine();
                        returnString = returnString.TrimStart('\0');
                    }

                    if (returnString.Contains("Waiting for application S-Record."))
                    {
                        extendedMode = true;
                    }

                }
                catch (TimeoutException) { }

                // Send the EX=2 command to set the correct boot loader mode
                if (extendedMode)
                {
                    // Asks the bootloader for FPGA mode; the reply must match exactly, including
                    // its leading space.
                    dataLogger.iSerial.WriteLine("EX=2");
                    try
                    {
                        while (returnString != " Entered FPGA Mode")
                        {
                            returnString = dataLogger.iSerial.ReadLine();
                        }
                    }
                    catch (TimeoutException) { }

                    if (returnString == " Entered FPGA Mode")
                    {
                        UpdateStatusText("Bootloader entered FPGA Upgrade mode");
                    }
                    else
                    {
                        UpdateStatusText("Bootloader failed to enter FPGA Upgrade mode");
                        // Leaves success false so the loop tries again, within its three attempts.
                        success = false;
                    }
                }

                if (success)
                {
                    try
                    {
                        while (true) dataLogger.iSerial.ReadByte();
                    }
                    catch (TimeoutException) { }
                }
            }

            // Sends the header "VER" plus FPGAMaj and FPGAMin, e.g. "VER030C" for version 3.12,
            // without waiting for XON.
            if (success)
            {
                // enter header record in to the FPGA by sending the 'VER' command, needed to advance the column counter
                success = SendFPGArecord("VER" + FPGAMaj + FPGAMin, false);
                UpdateStatusText("Erasing FPGA EPROM. Pease wait ...");

                // The erase may take up to 90 s; WaitForChar returns true only if the first byte
                // to arrive is 'e'.
                if (success = WaitForChar('e', 90000))
                {
                    var i = 0;
                    while (success && !completed)
                    {
                        hexString = string.Empty;
                        // Each block holds up to 256 bytes, and the last block ends early when the
                        // buffer runs out; with 2119128 bytes that is 8278 blocks, the last
                        // holding 216 bytes.
                        for (int j = 0; j < 0x100; j++)
                        {
                            hexString += POFBuffer[i].ToString("X2");
                            i++;
                            if (i >= POFBuffer.Length)
                            {
                                completed = true;
                                break;
                            }
                        }

                        // A failed record ends the loop, since success is part of its condition.
                        success = FormAndSendFPGARecords(hexString);

                        // The pause between blocks applies only outside extendedMode; WorkerThread
                        // passes 0.
                        if (sRecordDelay != 0 && !extendedMode)
                        {
                            Thread.Sleep(sRecordDelay);
                        }
                    }
                }
                else
                {
                    UpdateStatusText("FPGA FAILED to initialise.");
                }
            }
            // "RUN" is sent even after a failure; after 2 s (0x7D0 ms) any reply is read and
            // discarded until a read times out.
            dataLogger.iSerial.WriteLine("RUN");

            Thread.Sleep(0x7D0);
            try
            {
                while (true) value = dataLogger.iSerial.ReadByte();
            }
            catch (TimeoutException) { }

            return success;
        }


        /// <summary>
        /// Compresses one block and sends it as several records. The hex text is padded with "FF"
        /// to 512 characters (256 bytes), split into byte pairs and scanned for runs of equal
        /// bytes. Runs of six or more become a "Z" token of byte and repeat count and force a send;
        /// shorter runs are appended raw and sent once the pending text reaches 64 characters. The
        /// last byte always triggers a send. Returns false as soon as a record is not acknowledged,
        /// otherwise true.
        /// </summary>
        private bool FormAndSendFPGARecords(string RecordBlock)
        {
            bool commandSent = true;
            var sendCommand = false;
            var CurrentRun = "";
            var count = 0;
            var SpecialString = string.Empty;

            // Extend the POF file to always be 256
            for (; RecordBlock.Length < 512; RecordBlock = RecordBlock + "FF")
            { }

            // 256 two-character pieces; DownloadFile never passes more than 512 characters, so the
            // padded block fills this array exactly.
            var splitString = new string[256];

            // Create a new array of hex characters
            for (var index = 0; index < 256; index++)
            {
                // Piece index n covers characters 2n and 2n + 1 of the block.
                splitString[index] = (RecordBlock.Substring((index * 2), 0x02));
            }

            // compress the data
            for (var index = 0; index < splitString.Length; index ++)
            {
                // CurrentRun holds the hex of the current run of equal bytes and count its
                // repeats; both are reset when the run ends or a record is sent.
                CurrentRun += splitString[index];
                if (index != (splitString.Length -1))
                {
                    // count rises once for each equal neighbour, so a run of n bytes ends with
                    // count n - 1.
                    if (splitString[index] == splitString[index + 1])
                    {
                        count++;
                    }
                    else
                    {
                        if (count >= compressionBreakEven)
                        {
                            // Raw text already pending goes out in the same record as the token:
                            // pending "0102" followed by six 00 bytes sends "0102Z0005".
                            SpecialString += "Z" + splitString[index] + ConvertDecimalToHex(count.ToString());
                            sendCommand = true;
                        }
                        else
                        {
                             // The whole run is appended before the length check, which is why a
                             // record can be longer than FPGAStringSize.
                             SpecialString += CurrentRun;
                             if(SpecialString.Length >= FPGAStringSize)
                                sendCommand = true;
                        }
                        count = 0;
                        CurrentRun = string.Empty;
                    }
                }
                else
                {
                    // At the last byte the final run is always sent, and if it is two or more
                    // bytes long it is coded as a token whatever its length. If the data's last
                    // byte is not FF, the last block's 40 padding FF bytes give count 39 and
                    // "ZFF27".
                    if (CurrentRun.Length > 2)
                    {
                        var writeTo65Value = CurrentRun.Substring(CurrentRun.Length - 0x02, 0x02);
                        var writeToString = CurrentRun.Substring(0x00, CurrentRun.Length - 0x02);
                        if (writeToString.Contains(writeTo65Value))
                        {
                            SpecialString += "Z" + writeTo65Value + ConvertDecimalToHex(count.ToString());
                        }
                        else
                        {
                            // Used when the earlier part of CurrentRun does not contain the hex of
                            // its last byte: the token is built from the first byte and count, and
                            // the last byte follows it raw.
                            SpecialString = SpecialString + "Z" + CurrentRun.Substring(0, 2) + ConvertDecimalToHex(count.ToString()) + writeTo65Value;
                        }
                    }
                    else
                    {
                        SpecialString += CurrentRun;
                    }
                    sendCommand = true;
                }

                if (sendCommand)
                {
                   // Each record waits for XON, or for the extended-mode reply; a missing
                   // acknowledgement aborts the block and, through its return value,
                   // DownloadFile's loop.
                   var success =  SendFPGArecord(SpecialString, true);
                   if (!success)
                       return false;

                    sendCommand = false;
                    count = 0;
                    CurrentRun = SpecialString = string.Empty;
                }  
            }

            // Progress moves only when the byte total is a multiple of 10. With 32 preamble bytes
            // the total is 32 + 256k, a multiple of 10 for k = 3, 8, 13 and so on, i.e. every
            // fifth block. The bar is scaled in 16-byte units.
            fpgaBytesSent += 0x100;
            if ((fpgaBytesSent % 0xA) == 0x00)
            {
                freescaleBootloader.totalSrecords = POFBuffer.Length / 0x10;
                UpdateProgressBar(fpgaBytesSent / 0x10, POFBuffer.Length / 0x10);
            }
 
            return commandSent;
        }

        /// <summary>
        /// Writes one line and reports whether the device acknowledged it. With waitForXon false it
        /// pauses 1 s and returns true. Outside extendedMode it reads bytes until XON arrives or a
        /// read fails. In extendedMode it makes up to five attempts, each ending when both '.' and
        /// XON have been seen, when 'x' arrives or when a read fails; another attempt follows only
        /// if no '.' was seen. The result is true only when XON was seen and no 'x' arrived.
        /// </summary>
        private bool SendFPGArecord(string HexString, bool waitForXon)
        {
            var read = false;                   // did a read succeed
            var read_r = true;                  // did a read not timeout

            bool eFlag = false;
            bool xFlag = false;

            char xOnValue = (char)0x00;
            
            int readCount = 0;

            int i;
            const int retry = 5;
            string receiveBuffer = "";
            if (!waitForXon)
            {
                dataLogger.iSerial.WriteLine(HexString);
                Thread.Sleep(1000);
                read = true;     
            }
            else
            {
                if (!extendedMode)
                {
                    dataLogger.iSerial.WriteLine(HexString);
                    // Other bytes are skipped. For example, "ab" followed by XON returns true,
                    // while a read timeout before XON returns false; any exception from ReadByte
                    // counts as a failed read.
                    while (read_r && !read)
                    {
                        read_r = false;
                        try
                        {
                            xOnValue = (char)dataLogger.iSerial.ReadByte();
                            read_r = true;
                        }
                        catch (Exception) { }
                        if (read_r) {
                            if (xOnValue == XON)
                            { 
                                read = true; 
                            }
                        }
                        receiveBuffer += xOnValue;
                        readCount++;
                    }
                }
                else
                {
                    // Retry the command in extended mode because we can get
                    // line errors that corepond to '.' or 'x'
                    for (i = 0; i < retry && !eFlag; i++)
                    {
                        // Each attempt rewrites the same line and clears all flags.
                        dataLogger.iSerial.WriteLine(HexString);
                        read = false;
                        read_r = true;
                        eFlag = false;
                        xFlag = false;
                        // Continues while reads succeed and neither XON together with '.' nor XON
                        // together with 'x' has been seen; 'x' also breaks out directly below.
                        while (read_r && (((!read) || (!eFlag)) && ((!read) || (!xFlag))))
                        {
                            read_r = false;
                            try
                            {
                                xOnValue = (char)dataLogger.iSerial.ReadByte();
                                read_r = true;
                            }
                            catch (Exception) { }
                            if (read_r)
                            {
                                if (xOnValue == '.')
                                { eFlag = true; }
                                if (xOnValue == 'x')
                                {
                                    xFlag = true;
                                    // 'x' ends the attempt at once and, through the check after
                                    // the inner loop, ends all retries.
                                    break;
                                }
                                if (xOnValue == XON)
                                    { read = true; }
                                receiveBuffer += xOnValue;
                                readCount++;
                            }
                        }
                        if (xFlag)
                        {
                            break;
                        }
                    }
                }
            }
            // An 'x' makes the record count as failed even if XON came first.
            if (xFlag == true)
                read = false;

            return read;
        }

        /// <summary>
        /// Returns true only if the first byte read before the timer fires equals theChar; any
        /// other byte returns false at once. Failed reads just loop, so the timer bounds the wait,
        /// e.g. 90000 ms when DownloadFile waits for the erase.
        /// </summary>
        private bool WaitForChar(char theChar, int timeout)
        {

            bool read = false;                 // did a read succeed
            bool read_r = true;                 // did a read not timeout
            char readValue = (char)0x00;
            // The flag is shared with the JTAG wait; clearing it first stops an earlier timeout
            // from ending this wait at once.
            timeoutFlag = false;

            System.Timers.Timer timeoutClock0 = new System.Timers.Timer();
            timeoutClock0.Interval = timeout;
            timeoutClock0.Enabled = true;
            timeoutClock0.Elapsed += new System.Timers.ElapsedEventHandler(timeoutClock_Elapsed);
            timeoutClock0.Start();

            while ((!timeoutFlag) && (!read))
            {
                read = false;
                try
                {
                    readValue = (char)dataLogger.iSerial.ReadByte();
                    read = true;
                }
                catch (Exception) { }

                if (read == true)
                {
                    if (readValue != theChar)
                    {
                        read_r = false;
                        break;
                    }
                }
            }

            if (timeoutFlag == true)
                read_r = false;

            // Stopping and detaching keep this timer from setting timeoutFlag during a later wait.
            timeoutClock0.Stop();
            
            timeoutClock0.Elapsed -= new System.Timers.ElapsedEventHandler(timeoutClock_Elapsed);
            return read_r;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this only sets the flag
        /// that the polling loops check; with AutoReset left at its default, the timer keeps firing
        /// until it is stopped.
        /// </summary>
        private void timeoutClock_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timeoutFlag = true;
        }


        /// <summary>
        /// Mirrors the bit order of the low byte, moving bit i to bit 7 - i: 0xA0 (10100000)
        /// becomes 0x05 (00000101). Higher bits of input are dropped by the cast.
        /// </summary>
        private int ReverseBits(int input)
        {
            var bInput = (byte) input;
            int result = 0;
            for (int i = 0; i <= 7; i++)
            {
                var val = (byte) ((bInput & (1 << i))  > 0 ? 1 : 0);
                // Math.Pow gives the weight 2^(7 - i) as a double; the product is at most 128, so
                // the cast to byte loses nothing.
                double vol = Math.Pow(2, (7 - i));

               result += (byte)(val * vol);
            }

           return ((byte)result);
        }

        /// <summary>
        /// Restores the controls and reports the outcome on the UI thread. Called from the worker,
        /// it re-enters itself through Invoke, which blocks the worker until the message box is
        /// closed and the versions are re-read. On a disposed form the call is skipped entirely.
        /// </summary>
        void ThreadFinished(bool success)
        {
            if (InvokeRequired)
            {
                if (!IsDisposed)
                {
                    ThreadFinishedDelegate d = new ThreadFinishedDelegate(ThreadFinished);
                    Invoke(d, new object[] { success });
                }
            }
            else
            {
                // Enable these now.
				MainAppEnable = DoMainApp_checkBox.Checked;
				// The section flags are restored from their check boxes, not to a fixed value.
				BootloaderEnable = DoBootLoader_checkBox.Checked;
                downloadButton.Enabled = true;
                closeButton.Enabled = true;
                JTag_checkBox.Enabled = true;
                UpgradeTarget_comboBox.Enabled = true;
                Upgrade_label.Enabled = true;
                MainApp_groupBox.Enabled = true;
                Bootloader_groupBox.Enabled = true;
                
                if (success)
                {
                    MessageBox.Show(this, "Success!", "Upgrade Firmware", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    
                    // This runs before WorkerThread closes the port, because Invoke does not
                    // return until this method finishes.
                    GetSoftwareVersions();
                    switch (SelectedTarget)
                    {
						case Upgrade.Interface:
							Main_newSoftwareTextBox.Text = interfaceVersion;
							BL_newSoftwareTextBox.Text = interfaceBLVersion;
                            break;
                        case Upgrade.Head:
                            Main_newSoftwareTextBox.Text = headVersion;
                            BL_newSoftwareTextBox.Text = headBLVersion;
                            break;
                        case Upgrade.Verdi:
                            Main_newSoftwareTextBox.Text = verdiVersion;
                            BL_newSoftwareTextBox.Text = verdiBLVersion;
                            break;
                        case Upgrade.Harmonics:
                            Main_newSoftwareTextBox.Text = harmonicsVersion;
                            BL_newSoftwareTextBox.Text = harmonicsBLVersion;
                            break;
                        case Upgrade.Seed:
                            Main_newSoftwareTextBox.Text = seedVersion;
                            BL_newSoftwareTextBox.Text = seedBLVersion;
                            break;
                        case Upgrade.FPGA:
                            Main_newSoftwareTextBox.Text = FPGAVersion;
                            break;
                    }
                }
                else
                {
                    // The new-version box shows "?" and the message asks for a hardware reset
                    // before retrying.
                    Main_newSoftwareTextBox.Text = "?";
                    MessageBox.Show(this, "Failed to upgrade firmware.\r\nTry resetting the hardware and then press the upgrade button again", "Upgrade Firmware", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Runs on its own thread and performs the serial upgrade for SelectedTarget. Interface
        /// files go straight to the inherited bootloader. For the other targets, the code first
        /// drains input, unlocks access and switches the interface into a direct pass-through to
        /// the board, then sends the file and brings back the interface prompt with byte 3 and
        /// PROMPT=1. Head, Harmonics, Seed and FPGA then poll the board for up to 30 s. Successful
        /// Head and Seed upgrades also reboot and wait for Verdi, and any successful non-interface
        /// upgrade reboots the interface.
        /// </summary>
        private void WorkerThread()
        {
            DateTime startTime = DateTime.Now;

            string portValue;
            TimeSpan diff;

            // Record the baudRate
            var baudRate = dataLogger.iSerial.BaudRate;

            var err = 0;
            var returnValue = true;
            var returnString = string.Empty;
            // Control byte written before PROMPT=1 when leaving pass-through mode, and when
            // pass-through entry fails.
            const char x3 = (char)0x03;

            switch (SelectedTarget)
            {
                case Upgrade.Interface:
                    // The file is sent only when CountSrecords returns true.
                    if (freescaleBootloader.CountSrecords())
                    {
                        returnValue = freescaleBootloader.DownloadFile();
                    }
                    break;
                case Upgrade.Head:
                    // Head sequence: unlock, send HEADDIRECT=1 until the interface reports the
                    // headboard connection, send the file, leave pass-through, then poll
                    // "HEAD:?SV".
                    if (freescaleBootloader.CountSrecords())
                            {
                                //clear input buffer
                                try
                                {
                                    while (true) dataLogger.iSerial.ReadByte();
                                }
                                catch(TimeoutException) { }

                                // err is shared by the unlock loop and the HEADDIRECT loop, so
                                // together they get about ten tries; one try each leaves err at 4,
                                // which passes the check below.
                                err = 0;
                                returnString = "";
                                // Each try sends the access command and then queries "?ACCESS";
                                // only the second reply is tested.
                                while ((err++ < 10) && (returnString.Contains("ACCESS 1") == false))
                                {
                                    try
                                    {
                                        dataLogger.iSerial.WriteLine("ACCESS=CLG5182");
                                        returnString = dataLogger.iSerial.ReadLine();
                                        dataLogger.iSerial.WriteLine("?ACCESS");
                                        returnString = dataLogger.iSerial.ReadLine();
                                    }
                                    catch(TimeoutException) { }
                            }

                                returnString = "";
                                while ((err++ < 10) && (returnString.Contains("connection to headboard started") == false))
                                {
                                    try
                                    {
                                        dataLogger.iSerial.WriteLine("HEADDIRECT=1");
                                        returnString = dataLogger.iSerial.ReadLine();
                                    }
                                    catch (TimeoutException) { }
                                }
                                // err below 10 is the sign that the pass-through was entered.
                                if (err < 10)
                                {
                                    freescaleBootloader.filename = Main_filenameTextBox.Text;
                                    returnValue = freescaleBootloader.DownloadFile(false);

                                    // Now, get out of 'bypass' mode and back in to the Talisker Control Interface
                                    err = 0;
                                    // Byte 3 plus PROMPT=1 are repeated, up to ten times, until a
                                    // line starts with the interface prompt; on entry returnString
                                    // still holds the last pass-through reply.
                                    while ((err++ < 10) && (returnString.StartsWith("Talisker>") == false))
                                    {
                                        try
                                        {
                                        dataLogger.iSerial.WriteByte(x3);
                                            dataLogger.iSerial.WriteLine("PROMPT=1");
                                            returnString = dataLogger.iSerial.ReadLine();
                                    }
                                        catch(TimeoutException) { }
                            }

                            // Make sure the software has entered properly.
                            UpdateStatusText("Waiting for software to start");
                            // Polls once a second for up to 30 s; PROMPT=0 is sent before each
                            // query and its reply line is discarded.
                            startTime = DateTime.Now;
                                    portValue = "";
                                    do
                                    {
                                        Thread.Sleep(1000);
                                        try
                                        {
                                            dataLogger.iSerial.WriteLine("PROMPT=0");
                                            dataLogger.iSerial.ReadLine();
                                            dataLogger.iSerial.WriteLine("HEAD:?SV");
                                            portValue = dataLogger.iSerial.ReadLine();
                                        }
                                        catch(TimeoutException) { }
                                        diff = DateTime.Now - startTime;
                                        // A reply that starts with the echoed "HEAD:?SV" and lacks
                                        // "No response" ends the wait early.
                                        if ((portValue.StartsWith("HEAD:?SV")) && !portValue.Contains("No response"))
                                            break;
                                    } while (diff.TotalSeconds < 30);

                            // A reply counts as success only if it matched before the 30 s ran
                            // out.
                            if ((portValue.StartsWith("HEAD:?SV")) && !portValue.Contains("No response"))
                            {
                                UpdateStatusText("Success!");
                            }

                            else
                            {
                                UpdateStatusText("The software failed to start");
                                        returnValue = false;
                            }
                        }
                        else
                        {
                                    dataLogger.iSerial.WriteByte(x3);		// A 3 flushes out an incomplete command
                            UpdateStatusText("Failed to enter Head-Direct mode");
                                    returnValue = false;
                        }
                    }
                    break;
                case Upgrade.Verdi:
                    // Verdi calls DownloadFile with no arguments and accepts either of two
                    // prompts; unlike Head, Harmonics and Seed, it does not poll the board after
                    // sending.
                    if (freescaleBootloader.CountSrecords())
                    {
                        //clear input buffer
                        try
                        {
                            while (true) dataLogger.iSerial.ReadByte();
                        }
                        catch(TimeoutException) { }

                        err = 0;
                        returnString = "";
                        // As in the Head case, err is shared with the following prompt loop.
                        while ((err++ < 10) && (returnString.Contains("?ACCESS 1") == false))
                        {
                            try
                            {
                                dataLogger.iSerial.WriteLine("ACCESS=CLG5182");
                                returnString = dataLogger.iSerial.ReadLine();
                                dataLogger.iSerial.WriteLine("?ACCESS");
                                returnString = dataLogger.iSerial.ReadLine();
                            }
                            catch(TimeoutException) { }
                        }

                        returnString = "";
                        while ((err++ < 10) && ((returnString.Contains("CHAM>") == false) && (returnString.Contains("VERDI>") == false)))
                        {
                            try
                            {
                                dataLogger.iSerial.WriteLine("VERDIDIRECT=1");
                                returnString = dataLogger.iSerial.ReadLine();
                            }
                            catch(TimeoutException) { }
                        }
                        if (err < 10)
                        {
                            freescaleBootloader.filename = Main_filenameTextBox.Text;
                            returnValue = freescaleBootloader.DownloadFile();

                            // Now get out of 'bypass' mode and back in to the Talisker Control Interface
                            err = 0;
                            while ((err++ < 10) && (returnString.StartsWith("Talisker>") == false))
                            {
                                try
                                {
                                    dataLogger.iSerial.WriteByte(x3);
                                    dataLogger.iSerial.WriteLine("PROMPT=1");
                                    returnString = dataLogger.iSerial.ReadLine();
                                }
                                catch(TimeoutException) { }
                            }
                        }
                        else
                        {
                                    dataLogger.iSerial.WriteByte(x3);		// A 3 flushes out an incomplete command
                            UpdateStatusText("Failed to enter VerdiDirect mode");
                            returnValue = false;
                        }
                    }
                    break;
                case Upgrade.Harmonics:
                    // xOnDelay is set for the whole Harmonics case and cleared after it, whatever
                    // the outcome.
                    freescaleBootloader.xOnDelay = true;
                    if (freescaleBootloader.CountSrecords())
                            {
                                //clear input buffer
                                try
                                {
                                    while (true) dataLogger.iSerial.ReadByte();
                                }
                                catch(TimeoutException) { }

                                err = 0;
                                returnString = "";
                                while ((err++ < 10) && (returnString.Contains("?ACCESS 1") == false))
                                {
                                    try
                                    {
                                dataLogger.iSerial.WriteLine("ACCESS=CLG5182");
                                        returnString = dataLogger.iSerial.ReadLine();
                                dataLogger.iSerial.WriteLine("?ACCESS");
                                        returnString = dataLogger.iSerial.ReadLine();
                            }
                                    catch (TimeoutException) { }
                        }

                                returnString = "";
                                // Harmonics waits for its own prompt; the file is then sent with
                                // DownloadFile(false).
                                while ((err++ < 10) && (returnString.Contains("HARMONICS>") == false))
                                {
                                    try
                                    {
                                        dataLogger.iSerial.WriteLine("HARMDIRECT=1");
                                        returnString = dataLogger.iSerial.ReadLine();
                                }
                                    catch(TimeoutException) { }
                                }
                                if (err < 10)
                                {
                                    freescaleBootloader.filename = Main_filenameTextBox.Text;
                                    returnValue = freescaleBootloader.DownloadFile(false);

                                    // Now, get out of 'bypass' mode and back in to the Talisker Control Interface
                                    err = 0;
                                    while ((err++ < 10) && (returnString.StartsWith("Talisker>") == false))
                                {
                                        try
                                        {
                                            dataLogger.iSerial.WriteByte(x3);
                                            dataLogger.iSerial.WriteLine("PROMPT=1");
                                            returnString = dataLogger.iSerial.ReadLine();
                            }
                                        catch(TimeoutException) { }
                                    }

                                    // Make sure the software has entered properly.
                                    UpdateStatusText("Waiting for software to start");
                                    startTime = DateTime.Now;
                                    portValue = "";
                                    do
                                    {
                                        Thread.Sleep(1000);
                                        try
                                        {
                                            dataLogger.iSerial.WriteLine("PROMPT=0");
                                            dataLogger.iSerial.ReadLine();
                                            dataLogger.iSerial.WriteLine("HARM:?SV");
                                            portValue = dataLogger.iSerial.ReadLine();
                                        }
                                        catch(TimeoutException) { }
                                        diff = DateTime.Now - startTime;
                                        // Harmonics replies are rejected when they contain "BAD
                                        // COMMAND", while the Head and Seed checks look for "No
                                        // response".
                                        if ((portValue.StartsWith("HARM:?SV")) && !portValue.Contains("BAD COMMAND"))
                                            break;
                                    } while (diff.TotalSeconds < 30);

                                    if ((portValue.StartsWith("HARM:?SV")) && !portValue.Contains("BAD COMMAND"))
                                {
                                    UpdateStatusText("Success!");
                                }

                                else
                                {
                                    UpdateStatusText("The software failed to start");
                                        returnValue = false;
                            }
                                }
                                else
                                {
                                    dataLogger.iSerial.WriteByte(x3);		// A 3 flushes out an incomplete command
                            UpdateStatusText("Failed to enter Harmonics-Direct mode");
                                    returnValue = false;
                        }
                          }
                          freescaleBootloader.xOnDelay = false;
                    break;
                case Upgrade.Seed:
                    if (freescaleBootloader.CountSrecords())
                            {
                                //clear input buffer
                                try
                                {
                                    while (true) dataLogger.iSerial.ReadByte();
                                }
                                catch(TimeoutException) { }

                                err = 0;
                                returnString = "";
                                while ((err++ < 10) && (returnString.Contains("?ACCESS 1") == false))
                                {
                                    try
                                    {
                                dataLogger.iSerial.WriteLine("ACCESS=CLG5182");
                                        returnString = dataLogger.iSerial.ReadLine();
                                dataLogger.iSerial.WriteLine("?ACCESS");
                                        returnString = dataLogger.iSerial.ReadLine();
                            }
                                    catch (TimeoutException) { }
                        }

                                returnString = "";
                                // Seed waits for its own prompt and sends the file with
                                // DownloadFile(false, 50).
                                while ((err++ < 10) && (returnString.Contains("Ptarmigan>") == false))
                                {
                                    try
                                    {
                                        dataLogger.iSerial.WriteLine("SEEDDIRECT=1");
                                        returnString = dataLogger.iSerial.ReadLine();
                            }
                                    catch(TimeoutException) { }
                        }
                                if (err < 10)
                                {
                                    freescaleBootloader.filename = Main_filenameTextBox.Text;
                                    returnValue = freescaleBootloader.DownloadFile(false, 50);

                                    // Now, get out of 'bypass' mode and back in to the Talisker Control Interface
                                    err = 0;
                                    while ((err++ < 10) && (returnString.StartsWith("Talisker>") == false))
                                    {
                                        try
                                        {
                                            dataLogger.iSerial.WriteByte(x3);
                                            dataLogger.iSerial.WriteLine("PROMPT=1");
                                            returnString = dataLogger.iSerial.ReadLine();
                                        }
                                        catch(TimeoutException) { }
                                    }

                                    // Make sure the software has entered properly.
                                    UpdateStatusText("Waiting for software to start");
                                    startTime = DateTime.Now;
                                    portValue = "";
                                    do
                                    {
                                        Thread.Sleep(1000);
                                        try
                                        {
                                            dataLogger.iSerial.WriteLine("PROMPT=0");
                                            dataLogger.iSerial.ReadLine();
                                            dataLogger.iSerial.WriteLine("SEED:?SV");
                                            portValue = dataLogger.iSerial.ReadLine();
                                        }
                                        catch(TimeoutException) { }
                                        diff = DateTime.Now - startTime;
                                        if ((portValue.StartsWith("SEED:?SV")) && !portValue.Contains("No response"))
                                            break;
                                    } while (diff.TotalSeconds < 30);

                                    if ((portValue.StartsWith("SEED:?SV")) && !portValue.Contains("No response"))
                                {
                                    UpdateStatusText("Success!");
                                }

                                else
                                {
                                    UpdateStatusText("The software failed to start");
                                        returnValue = false;
                            }
                                }
                                else
                                {
                                    dataLogger.iSerial.WriteByte(x3);		// A 3 flushes out an incomplete command
                            UpdateStatusText("Failed to enter Seed-Direct mode");
                                    returnValue = false;
                        }
                          }
                    break;
                case Upgrade.FPGA:
                    // Only .GPOF and .gpof names go further. The running version must be known,
                    // the file version must be known, and a file version not above the running one
                    // needs the user's Yes.
                    if (freescaleBootloader.filename.Contains(".GPOF") || freescaleBootloader.filename.Contains(".gpof"))
                    {
                        // An empty or "?" FPGAVersion means the last "?SV" query gave no usable
                        // FPGA field.
                        if (FPGAVersion == string.Empty || FPGAVersion == "?")
                        {
                            MessageBox.Show("Unable to identify the current FPGA software version. It could be that the laser is still initialising.\r\n" +
                                            "Please close the Talisker Bootloader dialog and try again later.");
                            returnValue = false;
                        }
                        else if (FPGANewVersion == string.Empty)
                        {
                            MessageBox.Show("Unable to identify the FPGA software version of the supplied file.");
                            returnValue = false;
                        }
                        else if (Convert.ToDecimal(FPGANewVersion) <= Convert.ToDecimal(FPGAVersion))
                        {
                            // Versions are compared as decimals, so a file at "3.2" against a
                            // running "3.5" asks; choosing No breaks out of the switch with
                            // returnValue false.
                            if (MessageBox.Show(
                                "The current FPGA code version is higher or the same as that in file " + Main_filenameTextBox.Text +
                                ".\r\n" + "Do you want to continue with the upgrade?", "FPGA Upgrade Warning",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            {
                                returnValue = false;
                                break;
                            }
                        }

                        // The FPGA image goes through the head pass-through, like a Head upgrade,
                        // but is sent by this form's DownloadFile.
                        if (returnValue)
                        {
                            //clear input buffer
                            try
                            {
                                while (true) dataLogger.iSerial.ReadByte();
                            }
                            catch (TimeoutException) { }

                            err = 0;
                            returnString = "";
                            while ((err++ < 10) && (returnString.Contains("ACCESS 1") == false))
                            {
                                try
                                {
                                    dataLogger.iSerial.WriteLine("ACCESS=CLG5182");
                                    returnString = dataLogger.iSerial.ReadLine();
                                    dataLogger.iSerial.WriteLine("?ACCESS");
                                    returnString = dataLogger.iSerial.ReadLine();
                                }
                                catch (TimeoutException) { }
                            }

                            returnString = "";
                            while ((err++ < 10) && (returnString.Contains("connection to headboard started") == false))
                            {
                                try
                                {
                                    dataLogger.iSerial.WriteLine("HEADDIRECT=1");
                                    returnString = dataLogger.iSerial.ReadLine();
                                }
                                catch (TimeoutException) { }
                            }

                            // The second argument of 0 means no pause between blocks.
                            returnValue = DownloadFile(false, 0x00);

                            // Now, get out of 'bypass' mode and back in to the Talisker Control Interface
                            err = 0;
                            while ((err++ < 10) && (returnString.StartsWith("Talisker>") == false))
                            {
                                try
                                {
                                    dataLogger.iSerial.WriteByte(x3);
                                    dataLogger.iSerial.WriteLine("PROMPT=1");
                                    returnString = dataLogger.iSerial.ReadLine();
                                }
                                catch (TimeoutException) { }
                            }

                            // Make sure the software has entered properly.
                            UpdateStatusText("Waiting for software to start");
                            startTime = DateTime.Now;
                            portValue = "";
                            do
                            {
                                Thread.Sleep(1000);
                                try
                                {
                                    dataLogger.iSerial.WriteLine("PROMPT=0");
                                    dataLogger.iSerial.ReadLine();
                                    // The interface's own "?SV" answer shows the system is back;
                                    // the loop ends as soon as a reply starts with it.
                                    dataLogger.iSerial.WriteLine("?SV");
                                    portValue = dataLogger.iSerial.ReadLine();
                                }
                                catch (TimeoutException) { }
                                diff = DateTime.Now - startTime;
                            } while ((portValue.StartsWith("?SV") == false) && (diff.TotalSeconds < 30));

                            if (portValue.StartsWith("?SV"))
                            {
                                UpdateStatusText("Success!");
                            }

                            else
                            {
                                UpdateStatusText("The software failed to start");
                                returnValue = false;
                            }
                        }

                    }
                    break;
            }

            if (returnValue)
            {
                // After Seed or Head, Verdi is rebooted and polled for up to 30 s through the
                // "VERDI:" prefix; no answer turns the result false.
                if (SelectedTarget == Upgrade.Seed || SelectedTarget == Upgrade.Head)
                {
                    dataLogger.iSerial.WriteLine("VERDI:BOOT=1");

                    UpdateStatusText("Waiting for Verdi to start");
                    startTime = DateTime.Now;
                    portValue = "";
                    do
                    {
                        Thread.Sleep(1000);
                        try
                        {
                            dataLogger.iSerial.WriteLine("VERDI:PROMPT=0");
                            dataLogger.iSerial.ReadLine();
                            dataLogger.iSerial.WriteLine("VERDI:?SV");
                            portValue = dataLogger.iSerial.ReadLine();
                        }
                        catch (TimeoutException) { }
                        diff = DateTime.Now - startTime;
                    } while ((portValue.StartsWith("VERDI:?SV") == false) && (diff.TotalSeconds < 30));

                    if (portValue.StartsWith("VERDI:?SV"))
                    {
                        UpdateStatusText("Success!");
                    }
                    else
                    {
                        UpdateStatusText("The Verdi failed to start");
                        returnValue = false;
                    }
                }
            }

            if (returnValue)
            {
                // A successful non-interface upgrade reboots the interface with BOOT=1 and waits
                // up to 30 s for a "?SV" reply before reporting success.
                if (SelectedTarget != Upgrade.Interface)
                {
                    dataLogger.iSerial.WriteLine("BOOT=1");

            // Make sure the interface is ready, this is impotant for the next things we do.
            UpdateStatusText("Waiting for interface board to start");
            startTime = DateTime.Now;
                    portValue = "";
            do
            {
                Thread.Sleep(1000);
                        try
                        {
                dataLogger.iSerial.WriteLine("PROMPT=0");
                dataLogger.iSerial.ReadLine();
                dataLogger.iSerial.WriteLine("?SV");
                portValue = dataLogger.iSerial.ReadLine();
                        }
                        catch (TimeoutException) { }
                diff = DateTime.Now - startTime;
                    } while ((portValue.StartsWith("?SV") == false) && (diff.TotalSeconds < 30));
            
                    if (portValue.StartsWith("?SV"))
            {
                UpdateStatusText("Success!");
            }
                    else
            {
                        UpdateStatusText("The interface board failed to start");
                        returnValue = false;
                    }
                    // Byte 3 is written after the wait, whether or not the interface answered.
                    dataLogger.iSerial.WriteByte(x3);
                }
                else
                {
                    UpdateStatusText("Success!");
                }
            }
            else
			{
                // Any failure above ends with this status before the result is reported.
                UpdateStatusText("Fail!");
			}

            // ThreadFinished runs before the port is closed, so its version query still has a
            // link.
            ThreadFinished(returnValue);
            threadRunning = false;

            // The port is closed last, after threadRunning has been cleared.
            dataLogger.iSerial.Close();
		}

        #endregion
	}
}
