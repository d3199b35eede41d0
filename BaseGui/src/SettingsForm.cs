/*
 * Runs a tabbed settings dialog for the main window and its data logger. The constructor copies
 * current values from the data logger, the registry, the network server host, the power meter and
 * the SQL CE parameter table into the controls. Load then shows or hides tabs by connection mode
 * and access level. Most edits take effect only in okButton_Click, which writes them back in a
 * fixed order and can return early on a failed check, leaving the earlier steps applied. Login,
 * logout, the password query, opening the power meter port, zeroing, deleting or compacting data
 * and saving a layout act at once instead. Closing is put off, through a 100 ms retry timer, until
 * the log file scan and the DHCP read thread have stopped.
 */
using System;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommsLibrary;
using DraveLia;
using Microsoft.Win32;

namespace BaseGui
{
    /// <summary>
    /// The dialog works on the live objects of the main form rather than on copies, so each value
    /// assigned to baseGuiForm or its dataLogger takes effect as soon as the line runs. Cancelling
    /// keeps any change already made by a handler that acts at once.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class SettingsForm : Form
    {
        /// <summary>
        /// Only downloadDataButton_Click sets this, and it closes the form straight away, without
        /// running any of the saving steps in okButton_Click.
        /// </summary>
        public bool restartGui = false;     // Set to true if Download Database was successful
        /// <summary>
        /// Stays empty unless restoreLayoutButton_Click stores the chosen file path. That handler
        /// also sets an OK result, so an OK result alone does not show whether a layout file was
        /// picked.
        /// </summary>
        public string restoreWindowsSetupFrom = "";
        /// <summary>
        /// Read only inside ToggleHiddenControl, which runs on Load and again after login and
        /// logout. It must be set before the form is shown to affect the first layout of the tabs.
        /// </summary>
        public bool hideTabsInCustomerMode = false;
        /// <summary>
        /// Read once in SettingsForm_Load to show or hide the help icon, so it has to be set before
        /// the form loads.
        /// </summary>
        public bool contextMenuEnable = false;
        /// <summary>
        /// Holds the text of the last successful login. CheckPassword clears it at the start of
        /// every attempt and logoutButton_Click clears it too, so a failed attempt never leaves an
        /// old password here.
        /// </summary>
        public string password = "";

        /// <summary>
        /// Set only by the public constructor. Every handler below reaches the data logger, the
        /// network server host and the main window settings through this reference.
        /// </summary>
        BaseGuiForm baseGuiForm;
        /// <summary>
        /// These three sizes, and the positions below, are captured in SettingsForm_Shown and serve
        /// as the fixed base that settingsTab_Resize adds its deltas to.
        /// </summary>
        Size tabControlSize = new Size();
        Size availableParamsGroupBoxSize = new Size();
        Size paramsInUseGroupBoxSize = new Size();

        /// <summary>
        /// All of these stay -1 until SettingsForm_Shown. settingsTab_Resize tests buttonsLeft
        /// against -1 to ignore resize events raised while the designer layout and autoscaling are
        /// still running.
        /// </summary>
        int paramsInUseGroupBoxLeft = -1;
        int addButtonTop = -1;
        int removeButtonTop = -1;
        int addAllButtonTop = -1;
        int removeAllButtonTop = -1;
        int buttonsLeft = -1;
        /// <summary>
        /// Set by the add and remove buttons and by the new and edit parameter dialogs.
        /// okButton_Click writes in-use flags to the database only while this is true.
        /// </summary>
        bool listViewsChanged = false;
        /// <summary>
        /// Makes the first selection of the download tab start the log file scan once. Later visits
        /// leave the list as it is.
        /// </summary>
        bool logFilesListed = false;
        /// <summary>
        /// True only when the constructor added the third, scan period column.
        /// UpdateAvailableParamsListView adds the matching third sub-item only then, so each row's
        /// cells line up with the headers.
        /// </summary>
        bool hasScanColumn = false;
        const string keyStr = "Key";
        /// <summary>
        /// Created in SettingsForm_FormClosing the first time a close has to wait, and stopped,
        /// disposed and reset to null once a later close attempt goes through.
        /// </summary>
        System.Windows.Forms.Timer closeTimer;

        /// <summary>
        /// Owns the tooltip component and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        #region Windows Form Designer generated code
        private ListView availableParamsListView;
        private GroupBox availableParamsGroupBox;
        private GroupBox paramsInUseGroupBox;
        private ListView paramsInUseListView;
        private Button okButton;
        private Button cancelButton;
        private Label periodLabel;
        private Label databasePeriodLabel;
        private ToolTip toolTip;
        private MyNumericUpDown periodNonEPUpDown;
        private MyNumericUpDown databasePeriodUpDown;
        public TabControl tabControl;
        private TabPage settingsTab;
        private TabPage serverTab;
        private Label serverPortLabel;
        private MyNumericUpDown portUpDown;
        private CheckBox localConnectionsOnlyCheckBox;
        private CheckBox networkServerCheckBox;
        private CheckBox passwordRequiredCheckBox;
        private TextBox passwordTextBox2;
        private TextBox passwordTextBox1;
        private Label confirmPasswordLabel;
        private Label serverPasswordLabel;
        private TabPage miscTab;
        private GroupBox displayGroupBox;
        private RadioButton multipleTabsRadioButton;
        private RadioButton singleTabRadioButton;
        private TabPage powerMeterTab;
        private TabPage passwordTab;
        private TextBox passwordTextBox;
        private Button loginButton;
        private Button logoutButton;
        private Label accessLevelLabel;
        private TabPage dataDownloadTab;
        private Button startStopButton;
        private Button deleteSystemButton;
        private Button removeAllButton;
        private Button addAllButton;
        private Button addButton;
        private Button removeButton;
        private CheckBox saveEveryNthCheckBox;
        private MyNumericUpDown purgeThresholdUpDown;
        private Label purgeThresholdLabel;
        private LogFileListView logFileListView;
        private Button editParameterButton;
        private Button newParameterButton;
        private TabPage updateTab;
        private Button checkForUpdateButton;
        private CheckBox ignoreOldLogFilesCheckBox;
        private CheckBox alwaysOnTopCheckBox;
        private Button openLogFolderButton;
        private Button compactDatabaseButton;
        private Button downloadDataButton;
        private TabPage ipSettings;
        protected Button guiWebpageButton;
        private Button goOfflineButton;
        private TextBox logFilePath;
        private Label logFilePathLabel;
        private GroupBox powerMeterGroupBox;
        private ComboBox channelComboBox;
        private ComboBox portComboBox;
        private ComboBox typeComboBox;
        private ComboBox newLineComboBox;
        private Label channelLabel;
        private Label typeLabel;
        private Button openPortButton;
        private Label newLineLabel;
        private Label portLabel;
        private CheckBox usePowerMeterCheckBox;
        private Label serialNumberLabel;
        private Label modelNameLabel;
        private Led led2;
        private GroupBox periodGroupBox;
        private MyNumericUpDown powerMeterPeriodUpDown;
        private Label powerMeterPeriodLabel;
        private CheckBox usePowerMeterPeriodCheckBox;
        private DhcpControl dhcpControl;
        private CheckBox intranetCheckBox;
        private GroupBox optionsGroupBox;
        private Button saveLayoutButton;
        private Button restoreLayoutButton;
        private CheckBox enableContextMenuCheckBox;
        private Label passwordLabel;
        protected System.Windows.Forms.GroupBox groupBox3;
        public System.Windows.Forms.CheckBox confirmThermaTrackCheckBox;
        public System.Windows.Forms.CheckBox confirmShutterCheckBox;
        public System.Windows.Forms.CheckBox confirmDiodesCheckBox;
        public System.Windows.Forms.CheckBox confirmPulsingCheckBox;
        private CheckBox purgeCheckBox;
        private Button sensorZeroButton;
        private MyCheckBox passwordQueryCheckBox;
        private Button changePasswordButton;
        private GroupBox zeroGroupBox;
        private RadioButton zeroIsMuRadioButton;
        private RadioButton zeroIsStdevRadioButton;
        private TabPage cwPage;
        private MyListView cwListView;
        private ColumnHeader cwTimeColumn;
        private ColumnHeader cwMainColumn;
        private ColumnHeader cwKeyColumn;
        private PictureBox helpPictureBox;
        internal CheckBox extraOptionCheckBox;

        #endregion

        /// <summary>
        /// Builds the controls only. It leaves baseGuiForm null and loads no settings, so it serves
        /// only code that constructs the form without a main window.
        /// </summary>
        protected SettingsForm()
        {
            InitializeComponent();        
        }

        /// <summary>
        /// The Font is set before InitializeComponent, so the designer's autoscaling uses the main
        /// window's font.
        /// </summary>
        public SettingsForm(BaseGuiForm baseGuiForm)
        {
            this.baseGuiForm = baseGuiForm;
            Font = baseGuiForm.Font;
            // A width of -1 marks the saved size as not yet captured.
            tabControlSize.Width = -1;
            InitializeComponent();

            // Help-query, offline and power-meter-only modes cannot edit the parameter table, so
            // its controls are hidden and no columns are set up.
            if (baseGuiForm.dataLogger.UseHelpQuery
                || baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Offline
                || baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.PowerMeterOnly)
            {   // We are in help query mode. Can't modify available params.
                // The lists are hidden rather than disabled, and the constructor adds no columns
                // to them. UpdateAvailableParamsListView relies on that missing second column to
                // skip its auto-sizing.
                DisableAllParamDatabaseSettingsControls();
                // Called with null arguments only to match the threshold spinner's enabled state
                // to the checkbox. The handler ignores both arguments.
                purgeCheckBox_CheckedChanged(null, null);
            }
            else
            {
                // The first two columns hold the query text and the description, in the same order
                // in which UpdateAvailableParamsListView adds its item text and first sub-item.
                availableParamsListView.Columns.Add(StringLookup.dgf(150620));
                availableParamsListView.Columns.Add(StringLookup.dgf(150618));

                paramsInUseListView.Columns.Add(StringLookup.dgf(150620));
                paramsInUseListView.Columns.Add(StringLookup.dgf(150618));

                // The scan column is shown only for connections that keep per-parameter scan
                // periods. Serial links qualify only below the versioned checksum type.
                if (baseGuiForm.dataLogger.connectionMode != DataLogger.ConnectionModes.Offline
                    && baseGuiForm.dataLogger.connectionMode != DataLogger.ConnectionModes.XmlEthernet
                    && baseGuiForm.dataLogger.connectionMode != DataLogger.ConnectionModes.XmlUsb
                    && baseGuiForm.dataLogger.connectionMode != DataLogger.ConnectionModes.EthernetEP
                    && baseGuiForm.dataLogger.connectionMode != DataLogger.ConnectionModes.UsbEP
                    && (baseGuiForm.dataLogger.connectionMode != DataLogger.ConnectionModes.Serial
                        || (int)((SerialCom)baseGuiForm.dataLogger.serialPort).UseChecksums < (int)SerialCom.ChecksumTypes.Version))
                {
                    availableParamsListView.Columns.Add(StringLookup.dgf(150958));
                    paramsInUseListView.Columns.Add(StringLookup.dgf(150958));
                    // Checked by UpdateAvailableParamsListView on every reload, so the scan period
                    // cell is only written when its header exists.
                    hasScanColumn = true;
                }
                else
                {
                    // Without the scan column there is nothing for the parameter editor to change,
                    // so its button is hidden.
                    editParameterButton.Visible = false;
                }
                // The lists are filled only after their columns exist. The auto-sizing at the end
                // of that method needs at least two columns in each list.
                UpdateAvailableParamsListView();
            }

            // EP units keep their own reading period, so the same spinner shows either periodEP or
            // periodNonEP depending on the mode.
            if (baseGuiForm.dataLogger.UsingEP())
            {   // EP data has it's own reading period
                // When saving, okButton_Click writes this spinner to periodEP only for a live XML
                // or EP link that accepts it. In every other case the value goes to periodNonEP.
                periodNonEPUpDown.Value = baseGuiForm.dataLogger.periodEP;
            }
            else
            {
                periodNonEPUpDown.Value = baseGuiForm.dataLogger.periodNonEP;
            }
            // The checkbox shows the inverse of writeAllDataToDatabase, and okButton_Click inverts
            // it back when saving. For example, writeAllDataToDatabase true leaves the box
            // unticked.
            saveEveryNthCheckBox.Checked = !baseGuiForm.dataLogger.writeAllDataToDatabase;
            // Syncs the purge threshold's enabled state before the checkbox is set. Setting
            // Checked then fires the handler again if the value changes.
            purgeCheckBox_CheckedChanged(null, null);

            // Assigning Checked raises purgeCheckBox_CheckedChanged only when the value actually
            // changes. The explicit call just above covers the case where it stays the same.
            purgeCheckBox.Checked = baseGuiForm.dataLogger.purgeOldData;
            // TotalDays is a double and is cast to decimal here. The spinner allows 1 to 10000
            // days, and okButton_Click later truncates the value to whole days with an int cast.
            purgeThresholdUpDown.Value = (decimal)baseGuiForm.dataLogger.purgeThreshold.TotalDays;

            // XML units report the database period themselves. It is queried from the unit, and 0
            // is used if the query gives nothing.
            if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.XmlEthernet || baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.XmlUsb)
            {
                int period = 0;
                baseGuiForm.GetParam(StringLookup.dgf(150965), out period);
                // For XML units the spinner shows the value read back from the unit, not the one
                // kept in databasePeriod. okButton_Click still copies the spinner into
                // databasePeriod when saving.
                databasePeriodUpDown.Value = period;
            }
            else
            {
                // The spinner's designer range is 0 to 1000, so the stored period has to fall
                // inside it.
                databasePeriodUpDown.Value = baseGuiForm.dataLogger.databasePeriod;
            }

            // When already on the intranet, the option is forced on and locked. Otherwise the
            // stored registry flag decides.
            if (DataLogger.connectedToIntranet)
            {
                intranetCheckBox.Checked = true;
                intranetCheckBox.Enabled = false;
            }
            else
            {
                // Registry.GetValue returns the supplied default when the value is missing and
                // null when the key is missing. Either result is compared like a stored string,
                // and the cast needs the stored value to be a string.
                intranetCheckBox.Checked = (string)Registry.GetValue(StringLookup.dgf(150917), StringLookup.dgf(151029), StringLookup.dgf(151039)) == StringLookup.dgf(150981);
            }

            // The same string comparison decides the context menu option. okButton_Click writes a
            // bool, which Registry.SetValue stores as text, not as a DWORD.
            enableContextMenuCheckBox.Checked = (string)Registry.GetValue(StringLookup.dgf(150917), StringLookup.dgf(150978), StringLookup.dgf(151039)) == StringLookup.dgf(150981);

            // Without a server host the server tab keeps its designer defaults, and okButton_Click
            // skips the whole server step.
            if (baseGuiForm.TelnetHost != null)
            {
                networkServerCheckBox.Checked = baseGuiForm.TelnetHost.listenThreadRunning;
                localConnectionsOnlyCheckBox.Checked = baseGuiForm.TelnetHost.localConnectionsOnly;
                passwordRequiredCheckBox.Checked = baseGuiForm.TelnetHost.passwordRequired;
                passwordTextBox1.Text = baseGuiForm.TelnetHost.password;
                passwordTextBox2.Text = baseGuiForm.TelnetHost.password;
                portUpDown.Value = baseGuiForm.TelnetHost.port;
            }
            // These enabled states repeat networkServerCheckBox_CheckedChanged. They are set here
            // directly because assigning Checked above raises that handler only when the value
            // changes, and an unchanged false would leave the designer states in place.
            localConnectionsOnlyCheckBox.Enabled = networkServerCheckBox.Checked;
            passwordRequiredCheckBox.Enabled = networkServerCheckBox.Checked;
            passwordTextBox1.Enabled = networkServerCheckBox.Checked && passwordRequiredCheckBox.Checked;
            passwordTextBox2.Enabled = networkServerCheckBox.Checked && passwordRequiredCheckBox.Checked;
            portUpDown.Enabled = networkServerCheckBox.Checked;

            // The cast expects a DWORD. Only the exact value 1 selects the multiple tab layout,
            // and a missing value selects the single tab layout.
            Object o = Registry.GetValue(StringLookup.dgf(150917), StringLookup.dgf(150993), null);
            bool showTabs = false;
            // A missing registry value means single-tab layout.
            if (o != null && (int)o == 1)
                showTabs = true;
            multipleTabsRadioButton.Checked = showTabs;
            singleTabRadioButton.Checked = !showTabs;

            // Always on top is read from the main window's current TopMost state, not from the
            // registry, so the box always matches what is on screen.
            alwaysOnTopCheckBox.Checked = baseGuiForm.TopMost;

            // Each box is ticked unless its stored text equals the compared string. A value that
            // was never written falls back to the supplied default and is compared in the same
            // way.
            confirmShutterCheckBox.Checked = (string)Registry.GetValue(StringLookup.dgf(150917), StringLookup.dgf(151005), StringLookup.dgf(151039)) != StringLookup.dgf(150981);
            confirmDiodesCheckBox.Checked = (string)Registry.GetValue(StringLookup.dgf(150917), StringLookup.dgf(150830), StringLookup.dgf(151039)) != StringLookup.dgf(150981);
            confirmPulsingCheckBox.Checked = (string)Registry.GetValue(StringLookup.dgf(150917), StringLookup.dgf(150846), StringLookup.dgf(151039)) != StringLookup.dgf(150981);
            confirmThermaTrackCheckBox.Checked = (string)Registry.GetValue(StringLookup.dgf(150917), StringLookup.dgf(150799), StringLookup.dgf(151039)) != StringLookup.dgf(150981);

            // If this changes Checked, usePowerMeterCheckBox_CheckedChanged runs
            // SinglePowerMeterSettings. Otherwise the power meter controls keep the disabled state
            // set in the designer.
            usePowerMeterCheckBox.Checked = baseGuiForm.dataLogger.usePowerMeter;
            // The three line ending options are added in code, in the order that
            // openPortButton_Click's switch cases 0, 1 and 2 and the matching below expect.
            newLineComboBox.Items.Add(StringLookup.dgf(150884));
            newLineComboBox.Items.Add(StringLookup.dgf(150887));
            newLineComboBox.Items.Add(StringLookup.dgf(150882));
            // A stored meter type beyond the items in the list is ignored, leaving the combo box
            // unselected.
            if ((int)baseGuiForm.dataLogger.powerMeterType < typeComboBox.Items.Count)
                typeComboBox.SelectedIndex = (int)baseGuiForm.dataLogger.powerMeterType;

            // An unrecognised or empty stored channel falls back to index 0, the same as the first
            // known channel.
            string channel = baseGuiForm.dataLogger.powerMeterChannel;
            if (channel == StringLookup.dgf(150888))
                channelComboBox.SelectedIndex = 0;
            else if (channel == StringLookup.dgf(150890))
                channelComboBox.SelectedIndex = 1;
            else if (channel == StringLookup.dgf(150900))
                channelComboBox.SelectedIndex = 2;
            else
                channelComboBox.SelectedIndex = 0;

            // If the stored line ending matches none of the three strings, the selection made by
            // the type handler, or none at all, is left in place.
            string newLine = baseGuiForm.dataLogger.powerMeterNewLine;
            if (newLine == StringLookup.dgf(150898))
                newLineComboBox.SelectedIndex = 0;
            else if (newLine == StringLookup.dgf(150908))
                newLineComboBox.SelectedIndex = 1;
            else if (newLine == StringLookup.dgf(150910))
                newLineComboBox.SelectedIndex = 2;

            // Assigning Checked here can raise usePowerMeterPeriodCheckBox_CheckedChanged, which
            // enables the period spinner and its label.
            usePowerMeterPeriodCheckBox.Checked = baseGuiForm.dataLogger.usePowerMeterPeriod;
            // The spinner shows one decimal place and allows 0 to 10000. The float period is cast
            // to decimal for display.
            powerMeterPeriodUpDown.Value = (decimal)baseGuiForm.dataLogger.powerMeterPeriod;
            // Sets the model and serial labels, the LED and the zero button from whatever meter
            // connection already exists.
            UpdatePowerMeterInfo();

            // Each entry is built from the port name, a separator and an optional description.
            // openPortButton_Click later takes the text before the first space as the port name.
            foreach (ComPortInfo info in ComPortInfo.GetComPortsInfo())
            {
                // The separator always follows the name, so the prefix test below matches the
                // stored port name against the start of the entry.
                string name = info.Name + StringLookup.dgf(150905);
                if (info.Description != "")
                    name += StringLookup.dgf(150907) + info.Description;
                portComboBox.Items.Add(name);
            }

            // Select port in port combobox
            int index = 0;
            // portComboBox is Sorted in the designer, so these indexes follow the sorted order,
            // not the order in which the ports were added above.
            foreach (string str in portComboBox.Items)
            {
                // Port entries start with the port name followed by a separator, so a prefix match
                // finds the stored port. If several entries match, the last one wins.
                if (str.StartsWith(baseGuiForm.dataLogger.powerMeterPort))
                {
                    portComboBox.SelectedIndex = index;
                }
                index++;
            }
            // If port not found in the list choose the first port.
            if (portComboBox.SelectedIndex == -1 && portComboBox.Items.Count > 0)
            {
                portComboBox.SelectedIndex = 0;
            }

            // Setting the password query checkbox inside UpdateAccessLevel raises
            // passwordQueryCheckBox_CheckedChanged whenever its state changes.
            UpdateAccessLevel();

            // DHCP
            if (baseGuiForm.dataLogger.GetLatestData(StringLookup.dgf(150854)) != null)
            {
                // The control receives the unit connection and the query mode before ReadSettings
                // is called.
                dhcpControl.iSerial = baseGuiForm.dataLogger.iSerial;
                dhcpControl.useMacQuery = baseGuiForm.dataLogger.useMacQuery;

                LogData ld;
                ld = baseGuiForm.dataLogger.GetLatestData(StringLookup.dgf(150854));
                // Only a valid reading equal to 1 ticks DHCP. A reading of 0, an invalid reading
                // or a null result leaves the box unticked.
                dhcpControl.dhcpCheckBox.Checked = (ld != null && ld.dataValid && ld.data == 1);

                dhcpControl.ReadSettings();
            }
            // Not all units have control params
            else
            {
                // ToggleHiddenControl runs on Load, and its last branch puts a missing ipSettings
                // tab back. This removal therefore lasts only in the modes where that branch does
                // not run.
                tabControl.TabPages.Remove(ipSettings);
            }

            // Delete and compact stay disabled until ThreadFinished reports that the log file scan
            // has ended.
            logFilePath.Text = baseGuiForm.dataLogger.sqlCe.fileName;
            startStopButton.Text = StringLookup.dgf(150851);
            deleteSystemButton.Enabled = false;
            compactDatabaseButton.Enabled = false;

            // Because of the short-circuit &&, pn is only read after GetParam returns true. The
            // reply is upper-cased before the Contains test.
            string pn;
            // Download is enabled only when the unit answers the query and its reply does not
            // contain the excluded marker.
            downloadDataButton.Enabled = baseGuiForm.dataLogger.iSerial.GetParam(StringLookup.dgf(150856), out pn) &&
                                    !pn.ToUpper().Contains(StringLookup.dgf(150870));
            // The list view gets the data logger before any scan can start, because the first scan
            // begins only when the download tab is selected.
            logFileListView.dataLogger = baseGuiForm.dataLogger;
            LogFileListView.ThreadFinishedDelegate changeStartButton = new LogFileListView.ThreadFinishedDelegate(ThreadFinished);
            // ThreadFinished re-enables the start, delete and compact buttons each time the scan
            // thread ends.
            logFileListView.threadFinishedEvent += changeStartButton;

            // The cast expects a DWORD, and only the value 1 ticks the box.
            Object obj = Registry.GetValue(StringLookup.dgf(150917), StringLookup.dgf(150876), null);
            ignoreOldLogFilesCheckBox.Checked = (obj != null && (int)obj == 1);

            // The zero radio buttons follow alwaysOnTopPreference. okButton_Click compares the
            // choice with the same field to decide whether old data must be reloaded.
            if (baseGuiForm.alwaysOnTopPreference)
                zeroIsMuRadioButton.Checked = true;
            else
                zeroIsStdevRadioButton.Checked = true;

            // Fills the history list and removes its tab when there are no rows.
            ReadCwHistory();

            // The button text comes from the main form, so it stays in step with the main window.
            guiWebpageButton.Text = baseGuiForm.GetWebPageButtonText();
            // Setting controls above can fire list handlers, so the change flag is cleared last.
            // Only later user edits then count.
            listViewsChanged = false;
        }

        /// <summary>
        /// ToggleHiddenControl runs here, after the constructor has removed tabs, so it can remove
        /// further tabs or put missing ones back according to mode and access level.
        /// </summary>
        private void SettingsForm_Load(object sender, EventArgs e)
        {
            ToggleHiddenControl();
            // The help icon starts hidden in the designer and appears only when contextMenuEnable
            // was set before Load.
            helpPictureBox.Visible = contextMenuEnable;
        }

        /// <summary>
        /// Runs once, when the form is first displayed, after autoscaling has set the real sizes.
        /// </summary>
        private void SettingsForm_Shown(object sender, EventArgs e)
        {
            // The layout is captured at first show, after autoscaling, as the base for
            // settingsTab_Resize. Until then buttonsLeft stays -1 and resizing is ignored.
            tabControlSize = tabControl.Size;
            availableParamsGroupBoxSize = availableParamsGroupBox.Size;
            paramsInUseGroupBoxSize = paramsInUseGroupBox.Size;

            paramsInUseGroupBoxLeft = paramsInUseGroupBox.Left;
            buttonsLeft = addButton.Left;

            addButtonTop = addButton.Top;
            addAllButtonTop = addAllButton.Top;
            removeButtonTop = removeButton.Top;
            removeAllButtonTop = removeAllButton.Top;

            // With focus in the password box, pressing OK while text is typed is treated by
            // okButton_Click as a login attempt.
            passwordTextBox.Focus();
        }

        // Show or hide the tab pages depending on connection mode and access level
        private void ToggleHiddenControl()
        {
            // Disconnected mode and customer mode with hiding enabled remove the same set of tabs,
            // leaving login, download and update.
            if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Disconnected)
            {
                // Disconnected mode keeps only the password, download and update tabs. Each
                // removal checks Contains first, so calling this method again does not fail.
                if (tabControl.TabPages.Contains(settingsTab))
                    tabControl.TabPages.Remove(settingsTab);
                if (tabControl.TabPages.Contains(serverTab))
                    tabControl.TabPages.Remove(serverTab);
                if (tabControl.TabPages.Contains(powerMeterTab))
                    tabControl.TabPages.Remove(powerMeterTab);
                if (tabControl.TabPages.Contains(ipSettings))
                    tabControl.TabPages.Remove(ipSettings);
                if (tabControl.TabPages.Contains(miscTab))
                    tabControl.TabPages.Remove(miscTab);
                if (tabControl.TabPages.Contains(cwPage))
                    tabControl.TabPages.Remove(cwPage);
            }
            else if (baseGuiForm.dataLogger.accessLevel <= AccessLevel.Customer && hideTabsInCustomerMode)
            {
                if (tabControl.TabPages.Contains(settingsTab))
                    tabControl.TabPages.Remove(settingsTab);
                if (tabControl.TabPages.Contains(serverTab))
                    tabControl.TabPages.Remove(serverTab);
                if (tabControl.TabPages.Contains(powerMeterTab))
                    tabControl.TabPages.Remove(powerMeterTab);
                if (tabControl.TabPages.Contains(ipSettings))
                    tabControl.TabPages.Remove(ipSettings);
                if (tabControl.TabPages.Contains(miscTab))
                    tabControl.TabPages.Remove(miscTab);
                if (tabControl.TabPages.Contains(cwPage))
                    tabControl.TabPages.Remove(cwPage);
            }
            else if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.PowerMeterOnly)
            {
                // In power meter only mode the IP tab is always removed. Customer level or below
                // also loses the server, misc and CW tabs, but keeps settings and power meter.
                if (tabControl.TabPages.Contains(ipSettings))
                    tabControl.TabPages.Remove(ipSettings);
                if (baseGuiForm.dataLogger.accessLevel <= AccessLevel.Customer)
                {
                    if (tabControl.TabPages.Contains(serverTab))
                        tabControl.TabPages.Remove(serverTab);
                    if (tabControl.TabPages.Contains(miscTab))
                        tabControl.TabPages.Remove(miscTab);
                    if (tabControl.TabPages.Contains(cwPage))
                        tabControl.TabPages.Remove(cwPage);
                }
                // The web page button is hidden in this mode. None of the other branches of this
                // method touch its visibility.
                guiWebpageButton.Visible = false;
            }
            else
            {
                // Missing tabs are put back in a chain after their neighbour. The order here
                // matters, because each Insert relies on the tab placed just before it.
                if (!tabControl.TabPages.Contains(settingsTab))
                {
                    // If passwordTab is absent, IndexOf gives -1 and the settings tab is inserted
                    // at index 0. Starting from password, download and update, the chain gives the
                    // order password, settings, server, power meter, IP, misc, download, CW,
                    // update.
                    int index = tabControl.TabPages.IndexOf(passwordTab);
                    tabControl.TabPages.Insert(index + 1, settingsTab);
                }
                if (!tabControl.TabPages.Contains(serverTab))
                {
                    int index = tabControl.TabPages.IndexOf(settingsTab);
                    tabControl.TabPages.Insert(index + 1, serverTab);
                }
                if (!tabControl.TabPages.Contains(powerMeterTab))
                {
                    int index = tabControl.TabPages.IndexOf(serverTab);
                    tabControl.TabPages.Insert(index + 1, powerMeterTab);
                }
                if (!tabControl.TabPages.Contains(cwPage))
                {
                    // The CW tab follows dataDownloadTab, which this method never removes.
                    // logoutButton_Click can remove it, though, and then IndexOf returns -1 and CW
                    // is inserted at index 0.
                    int index = tabControl.TabPages.IndexOf(dataDownloadTab);
                    tabControl.TabPages.Insert(index + 1, cwPage);
                }
                if (!tabControl.TabPages.Contains(ipSettings))
                {
                    int index = tabControl.TabPages.IndexOf(powerMeterTab);
                    tabControl.TabPages.Insert(index + 1, ipSettings);
                }
                if (!tabControl.TabPages.Contains(miscTab))
                {
                    int index = tabControl.TabPages.IndexOf(ipSettings);
                    tabControl.TabPages.Insert(index + 1, miscTab);
                }
            }

            // A machine-wide registry flag can hide the update tab in every mode.
            object hideUpdateTab = Registry.GetValue(StringLookup.dgf(151214), StringLookup.dgf(151198), null);
            // The cast expects a DWORD. No code in this form adds updateTab back, so once removed
            // it stays hidden for the life of the dialog.
            if (hideUpdateTab != null && (int)hideUpdateTab == 1)
            {
                tabControl.TabPages.Remove(updateTab);
            }
        }

        /// <summary>
        /// Hides the two parameter lists and their six buttons. The period, purge and intranet
        /// controls on the same tab stay visible.
        /// </summary>
        protected void DisableAllParamDatabaseSettingsControls()
        {
            availableParamsGroupBox.Visible = false;
            paramsInUseGroupBox.Visible = false;
            newParameterButton.Visible = false;
            editParameterButton.Visible = false;
            removeButton.Visible = false;
            addButton.Visible = false;
            removeAllButton.Visible = false;
            addAllButton.Visible = false;
        }

        // Disable tabs to which an ordinary user won't need access.
        public void ShowLoginTabOnly()
        {
            // Clear drops every page, including the download and update tabs, which
            // ToggleHiddenControl never puts back. A later ToggleHiddenControl call on Load, login
            // or logout can still restore the other tabs through its last branch.
            tabControl.TabPages.Clear();
            tabControl.TabPages.Add(passwordTab);
            passwordQueryCheckBox.Visible = false;
            changePasswordButton.Visible = false;
        }

        public void HideLogFileFolder()
        {
            // Using designer values, the path box ends at 201 + 20 = 221 and the list at 4 + 191 =
            // 195, so the list grows by 26 px before scaling.
            foreach (Control c in new Control[] { logFilePathLabel, logFilePath, openLogFolderButton })
                c.Visible = false;
            // The list view is stretched down to the bottom of the hidden path box to take up the
            // freed space.
            logFileListView.Height += logFilePath.Bottom - logFileListView.Bottom;
        }

        /// <summary>
        /// Uses neither argument, which is why the constructor can call it with nulls.
        /// </summary>
        private void purgeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            purgeThresholdUpDown.Enabled = purgeCheckBox.Checked;
        }

        // Show the current access level and the state of the password query
        private void UpdateAccessLevel()
        {
            // The typed password is cleared on every call, including after each login attempt,
            // whether it succeeded or failed.
            passwordTextBox.Text = "";
            accessLevelLabel.Text = StringLookup.dgf(151271);
            // The label is the looked-up prefix plus one level name. A level not listed here
            // leaves only the prefix.
            switch (baseGuiForm.dataLogger.accessLevel)
            {
                case AccessLevel.Customer:
                    accessLevelLabel.Text += StringLookup.dgf(151295);
                    break;
                case AccessLevel.CustomerService:
                    accessLevelLabel.Text += StringLookup.dgf(151232);
                    break;
                case AccessLevel.Service:
                    accessLevelLabel.Text += StringLookup.dgf(151249);
                    break;
                case AccessLevel.Production:
                    accessLevelLabel.Text += StringLookup.dgf(151257);
                    break;
                case AccessLevel.ProductionSuper:
                    accessLevelLabel.Text += StringLookup.dgf(151084);
                    break;
                case AccessLevel.Debug:
                    accessLevelLabel.Text += StringLookup.dgf(151100);
                    break;
            }

            // The password query counts as active whenever the stored password value exists,
            // whatever its contents.
            if (Registry.GetValue(StringLookup.dgf(151098), StringLookup.dgf(151146), null) == null)
            {
                passwordQueryCheckBox.Checked = false;
                changePasswordButton.Enabled = false;
            }
            else
            {
                passwordQueryCheckBox.Checked = true;
                changePasswordButton.Enabled = true;
            }
        }

        /// <summary>
        /// The stored password is read fresh on every change, so the handler acts on what is in the
        /// registry and not on the checkbox's earlier state.
        /// </summary>
        private void passwordQueryCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            object pw = Registry.GetValue(StringLookup.dgf(151158), StringLookup.dgf(151462), null);
            // Turning the query on asks for a new password. If that dialog is cancelled, the box
            // is unticked again, which re-enters this handler with nothing left to do.
            if (passwordQueryCheckBox.Checked && pw == null)
            {
                NewPasswordForm newPasswordForm;
                // CreateNew mode gets an empty current password and the dialog's font, so it
                // matches this form.
                newPasswordForm = new NewPasswordForm(NewPasswordForm.Mode.CreateNew, "", Font);
                newPasswordForm.Icon = Icon;
                if (newPasswordForm.ShowDialog(this) == DialogResult.OK)
                {
                    // The new password is written under the same key and value name that were read
                    // above, so the next toggle finds it.
                    Registry.SetValue(StringLookup.dgf(151158), StringLookup.dgf(151462), newPasswordForm.newPassword);
                    changePasswordButton.Enabled = true;
                }
                else
                    passwordQueryCheckBox.Checked = false;
            }
            else if (!passwordQueryCheckBox.Checked && pw != null)
            {
                // Turning the query off requires the current password. If that check fails, the
                // box is ticked again.
                NewPasswordForm newPasswordForm = new NewPasswordForm(NewPasswordForm.Mode.Verify, (string)pw, Font);
                // Verify mode is given the stored password so that it can check what the user
                // types.
                newPasswordForm.Icon = Icon;
                if (newPasswordForm.ShowDialog(this) == DialogResult.OK)
                {   // user knows password			
                    string toolName = StringLookup.dgf(151158);
                    // Registry.GetValue takes a full key path with a hive prefix, but OpenSubKey
                    // under CurrentUser needs the path after the first separator.
                    string keyName = toolName.Substring(toolName.IndexOf(StringLookup.dgf(151458)) + 1);
                    // If the key cannot be opened, nothing is deleted, but the change button is
                    // still disabled and the box stays unticked.
                    RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyName, true);

                    if (rk != null)
                    {
                        rk.DeleteValue(StringLookup.dgf(151462));
                        rk.Close();
                    }
                    changePasswordButton.Enabled = false;
                }
                else
                {
                    passwordQueryCheckBox.Checked = true;
                }
            }
        }

        /// <summary>
        /// Does nothing when no password is stored. A cancelled dialog returns before the registry
        /// is touched.
        /// </summary>
        private void ChangePasswordButton_Click(object sender, EventArgs e)
        {
            object pw = Registry.GetValue(StringLookup.dgf(151468), StringLookup.dgf(151452), null);
            if (pw != null)
            {
                // Change mode receives the current password and returns the replacement in
                // newPassword.
                NewPasswordForm newPasswordForm = new NewPasswordForm(NewPasswordForm.Mode.Change, (string)pw, Font);
                newPasswordForm.Icon = Icon;
                if (newPasswordForm.ShowDialog(this) != DialogResult.OK)
                    return;
                Registry.SetValue(StringLookup.dgf(151468), StringLookup.dgf(151452), newPasswordForm.newPassword);
            }
        }

        /// <summary>
        /// Rebuilds both lists from the stored in-use flags, so any moves not yet saved by
        /// okButton_Click are lost. Login, logout and the new and edit parameter dialogs all call
        /// it.
        /// </summary>
        private void UpdateAvailableParamsListView()
        {
            paramsInUseListView.Items.Clear();
            availableParamsListView.Items.Clear();

            SqlCeCommand cmd = new SqlCeCommand();
            cmd.CommandText = StringLookup.dgf(151448);
            cmd.Parameters.Clear();
            // The query is bound to the current product ID, so only that product's parameters are
            // listed.
            cmd.Parameters.Add(StringLookup.dgf(151300), baseGuiForm.dataLogger.productID);
            SqlCeResultSet rs = baseGuiForm.dataLogger.sqlCe.ExecuteReader(cmd);
            while (rs.Read())
            {
                // Parameters that need a higher access level than the current one are left out of
                // both lists.
                if (rs.GetInt32(4) <= (int)baseGuiForm.dataLogger.accessLevel)     // Check parameter access level
                {
                    ListViewItem lvi;
                    // Result columns: 0 is the query, 1 is the description, 2 is the scan period,
                    // 3 is the in-use flag and 4 is the required access level.
                    if (rs.GetBoolean(3))
                        lvi = paramsInUseListView.Items.Add(rs.GetString(0));
                    else
                        lvi = availableParamsListView.Items.Add(rs.GetString(0));
                    lvi.SubItems.Add(rs.GetString(1));
                    // The third cell holds the scan period as text. editParameterButton_Click
                    // parses it back with decimal.Parse.
                    if (hasScanColumn)
                        lvi.SubItems.Add(rs.GetInt32(2).ToString());
                }
            }
            // Auto-sizing is skipped when the columns were never added, as in help-query mode.
            // Empty lists are sized to their headers instead.
            if (paramsInUseListView.Columns.Count >= 2 && availableParamsListView.Columns.Count >= 2)
            {
                // Only the first two columns are auto-sized. The scan period column keeps its
                // default width. An empty list is sized to its headers so the columns do not
                // shrink to nothing.
                if (paramsInUseListView.Items.Count > 0)
                {
                    paramsInUseListView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
                    paramsInUseListView.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
                }
                else
                {
                    paramsInUseListView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.HeaderSize);
                    paramsInUseListView.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.HeaderSize);
                }

                if (availableParamsListView.Items.Count > 0)
                {
                    availableParamsListView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
                    availableParamsListView.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
                }
                else
                {
                    availableParamsListView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.HeaderSize);
                    availableParamsListView.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.HeaderSize);
                }
            }
            // The result set is closed and disposed before the command that produced it.
            rs.Close();
            rs.Dispose();
            cmd.Dispose();
        }

        /// <summary>
        /// The flag is set only when at least one item moves, so pressing this with an empty list
        /// leaves it unchanged.
        /// </summary>
        private void removeAllButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in paramsInUseListView.Items)
            {
                paramsInUseListView.Items.Remove(item);
                availableParamsListView.Items.Add(item);
                listViewsChanged = true;
            }
        }

        /// <summary>
        /// Moved items keep their sub-items. Both lists sort ascending, so each item is placed in
        /// text order in its new list.
        /// </summary>
        private void addAllButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in availableParamsListView.Items)
            {
                availableParamsListView.Items.Remove(item);
                paramsInUseListView.Items.Add(item);
                listViewsChanged = true;
            }
        }

        /// <summary>
        /// With nothing selected the loop does not run and the change flag stays as it was.
        /// </summary>
        private void removeButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in paramsInUseListView.SelectedItems)
            {
                paramsInUseListView.Items.Remove(item);
                availableParamsListView.Items.Add(item);
                listViewsChanged = true;
            }
        }

        /// <summary>
        /// A double click moves the whole current selection, not only the item under the pointer.
        /// </summary>
        private void availableParamsListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            addButton_Click(sender, null);
        }

        /// <summary>
        /// Same as the remove button, acting on everything selected in the in-use list.
        /// </summary>
        private void paramsInUseListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            removeButton_Click(sender, null);
        }

        /// <summary>
        /// Moves only the selected items. Unselected available parameters stay where they are.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in availableParamsListView.SelectedItems)
            {
                availableParamsListView.Items.Remove(item);
                paramsInUseListView.Items.Add(item);
                listViewsChanged = true;
            }
        }

        /// <summary>
        /// Steps run in a fixed order: optional login, parameter flags, server password check,
        /// periods, purge and database options, server, layout, window, confirmations, power meter,
        /// zero mode and DHCP. An early return leaves the dialog open, but every step already done
        /// stays applied.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // Pressing OK while the login box has focus and text in it is treated as a login
            // attempt. A failed check keeps the dialog open with nothing saved.
            if (passwordTextBox.Focused && passwordTextBox.Text != "")
            {
                // A successful login here goes on to save the settings. The Enter key handler
                // closes the dialog after a login without saving anything.
                if (!CheckPassword())
                    return;
            }

            if (listViewsChanged)
            {
                // In this result set, column 1 is compared with the list text, column 3 is the
                // stored in-use flag and column 0 is the integer passed as the update's second
                // parameter.
                SqlCeCommand cmd = new SqlCeCommand();
                SqlCeResultSet rs;
                cmd.CommandText = StringLookup.dgf(151311);
                cmd.Parameters.Clear();
                cmd.Parameters.Add(StringLookup.dgf(149668), baseGuiForm.dataLogger.productID);
                rs = baseGuiForm.dataLogger.sqlCe.ExecuteReader(cmd);
                // inUse only matters when writeChange is set, and it is always assigned in the
                // same step as writeChange.
                bool inUse = true;
                bool writeChange = false;
                bool changed = false;
                int i;
                // The counts are taken once. The lists are not changed while the rows are
                // compared.
                int count1 = paramsInUseListView.Items.Count;
                int count2 = availableParamsListView.Items.Count;
                // Each parameter row for this product is compared with the two lists. A row is
                // updated only when its stored in-use flag differs from the list it now sits in.
                while (rs.Read())
                {
                    i = 0;
                    string id1 = rs.GetString(1);
                    while (i < count1 && paramsInUseListView.Items[i].Text != id1) i++;
                    // A linear search stops at the first match. For example, with three in-use
                    // items and no match, i reaches 3, equal to count1, and the row is looked for
                    // in the available list instead.
                    if (i < count1)
                    {   // Found in paramsInUse listview
                        // A row already marked in use and found in the in-use list needs no write.
                        if (rs.GetBoolean(3) == false)
                        {
                            inUse = true;
                            writeChange = true;
                        }
                    }
                    else
                    {
                        i = 0;
                        while (i < count2 && availableParamsListView.Items[i].Text != id1) i++;
                        // A row found in neither list (for example, hidden by access level) keeps
                        // its stored flag untouched.
                        if (i < count2 && rs.GetBoolean(3) == true)
                        {
                            inUse = false;
                            writeChange = true;
                        }
                    }
                    if (writeChange)
                    {
                        // The update reuses the same command object, with its text and parameters
                        // replaced for each changed row.
                        cmd.CommandText = StringLookup.dgf(149679);
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(StringLookup.dgf(149655), inUse);
                        cmd.Parameters.Add(StringLookup.dgf(149660), rs.GetInt32(0));
                        baseGuiForm.dataLogger.sqlCe.ExecuteNonQuery(cmd);
                        // writeChange is reset per row, so one changed row does not cause the
                        // following rows to be rewritten.
                        writeChange = false;
                        changed = true;
                    }
                } // while
                // The reader is closed only after every row has been compared and written.
                rs.Close();
                rs.Dispose();
                cmd.Dispose();
                // The data logger is told to reload its parameter set only if at least one row
                // actually changed.
                if (changed == true)
                    baseGuiForm.dataLogger.rereadParams = true;
            }

            // The two server password boxes must match before anything below is applied. Parameter
            // selection changes above have already been written to the database by this point.
            if (networkServerCheckBox.Checked && passwordRequiredCheckBox.Checked && passwordTextBox1.Text != passwordTextBox2.Text)
            {
                // Returning here keeps the dialog open. Parameter flags written above stay saved,
                // and no later setting is applied.
                MessageBox.Show(this, StringLookup.dgf(149733), StringLookup.dgf(149716), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // databasePeriod is set in memory before the period transaction below. If that
            // transaction fails, the new database period is kept in memory but is not written to
            // the registry.
            baseGuiForm.dataLogger.databasePeriod = (int)databasePeriodUpDown.Value;
            // For XML or EP connections with a live link, the period is sent to the unit. It is
            // stored locally only after the unit answers with an empty error string.
            if (baseGuiForm.dataLogger.iSerial.connected == true && 
                (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.XmlEthernet ||
                baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.XmlUsb ||
                baseGuiForm.dataLogger.UsingEP()))
            {
                string error;
                // The spinner value is appended to the looked-up command. For example, a value of
                // 5 is sent as that command followed by "5". Success needs both a true result and
                // an empty error string.
                if (baseGuiForm.Transaction(StringLookup.dgf(149725) + periodNonEPUpDown.Value.ToString(), out error) && error == "")
                {
                    // periodEP changes only after the unit has accepted the value.
                    baseGuiForm.dataLogger.periodEP = (int)periodNonEPUpDown.Value;
                }
                else
                {
                    // An empty error string after a failed transaction means no reply was parsed,
                    // so a generic message is shown instead of the unit's text.
                    if (error == "")
                        MessageBox.Show(this, StringLookup.dgf(149541), StringLookup.dgf(149716), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        MessageBox.Show(this, StringLookup.dgf(149515) + error, StringLookup.dgf(149716), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returning here skips every registry write below, including the database
                    // period already set in memory.
                    return;
                }
            }
            else
            {
                // This branch also covers EP mode when the link is down, so in that case the
                // spinner value goes to periodNonEP.
                baseGuiForm.dataLogger.periodNonEP = (int)periodNonEPUpDown.Value;
            }

            // The threshold spinner holds whole days. For example, 30 becomes a TimeSpan of 30
            // days, 0 hours.
            baseGuiForm.dataLogger.purgeThreshold = new TimeSpan((int)purgeThresholdUpDown.Value, 0, 0, 0);
            // The inversion matches the constructor's, so a ticked box means not every reading is
            // written.
            baseGuiForm.dataLogger.writeAllDataToDatabase = !saveEveryNthCheckBox.Checked;

            // The purge flag is stored as a DWORD of 1 or 0 and applied to the data logger at the
            // same time.
            if (purgeCheckBox.Checked)
            {
                baseGuiForm.dataLogger.purgeOldData = true;
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(149901), 1);
            }
            else
            {
                baseGuiForm.dataLogger.purgeOldData = false;
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(149901), 0);
            }

            // writeAllDataToDatabase was set just above, so this stores the new value.
            if (baseGuiForm.dataLogger.writeAllDataToDatabase)
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(149911), 1);
            else
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(149911), 0);

            // Only the period that applies to the current mode is persisted. EP and non-EP periods
            // are kept under separate registry values.
            if (baseGuiForm.dataLogger.UsingEP())
            {
                // In EP mode periodEP only holds the new value if the unit accepted it above.
                // Otherwise the handler has already returned.
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(149988), baseGuiForm.dataLogger.periodEP);
            }
            else
            {
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(149997), baseGuiForm.dataLogger.periodNonEP);
            }

            // The purge threshold is stored as whole days, the same truncated value that was put
            // into purgeThreshold above.
            Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150001), baseGuiForm.dataLogger.databasePeriod);
            Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(149952), (int)purgeThresholdUpDown.Value);
            // These two bool values are not ints, so Registry.SetValue stores them as their string
            // form. That is why the constructor compares them as strings.
            Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(149975), intranetCheckBox.Checked);
            Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(149977), enableContextMenuCheckBox.Checked);

            // Without a server host this whole step, including its registry writes, is skipped.
            if (baseGuiForm.TelnetHost != null)
            {
                bool restart = false;
                // The server is stopped only if a connection setting really changed, and a restart
                // is then flagged. If nothing changed, a running listener is left alone.
                if (baseGuiForm.TelnetHost.port != portUpDown.Value || baseGuiForm.TelnetHost.passwordRequired != passwordRequiredCheckBox.Checked || baseGuiForm.TelnetHost.localConnectionsOnly != localConnectionsOnlyCheckBox.Checked || baseGuiForm.TelnetHost.password != passwordTextBox1.Text)
                {
                    // Stopping only when a setting changed leaves a running listener alone when
                    // nothing differs.
                    baseGuiForm.TelnetHost.Stop();
                    restart = true;
                }
                // The new values are copied onto the host even when the server is being turned
                // off, so a later Start uses them.
                baseGuiForm.TelnetHost.passwordRequired = passwordRequiredCheckBox.Checked;
                baseGuiForm.TelnetHost.localConnectionsOnly = localConnectionsOnlyCheckBox.Checked;
                baseGuiForm.TelnetHost.password = passwordTextBox1.Text;
                baseGuiForm.TelnetHost.port = (int)portUpDown.Value;
                // A ticked box starts the server even if it was not running before and no setting
                // changed.
                if (networkServerCheckBox.Checked)
                {
                    if (restart)
                    {
                        // Port number may be in use. Wait to see if the old thread will shut down
                        int i = 0;
                        // The old listener is given up to about five seconds, polled once a
                        // second, to release the port before Start is tried again on the same
                        // port.
                        while (baseGuiForm.TelnetHost.listenThreadRunning && i++ < 5)
                            Thread.Sleep(1000);
                    }
                    // If the server fails to start, the dialog stays open. Settings already
                    // written above are kept, but the remaining steps are skipped.
                    if (!baseGuiForm.TelnetHost.Start())
                    {
                        // Returning here leaves the server settings unsaved in the registry and
                        // skips the layout, window, power meter and DHCP steps.
                        MessageBox.Show(this, StringLookup.dgf(149800), StringLookup.dgf(149716), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    } 
                }
                else
                    baseGuiForm.TelnetHost.Stop();

                // These registry values are written only after the server started or was stopped
                // as asked.
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(149836), networkServerCheckBox.Checked);
                // portUpDown.Value is a decimal, not an int, so Registry.SetValue stores the port
                // as a string value.
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(149848), portUpDown.Value);
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150185), localConnectionsOnlyCheckBox.Checked);
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150153), passwordRequiredCheckBox.Checked);
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150254), passwordTextBox1.Text);
            }

            // The previous layout choice is read before it is overwritten, so the change can be
            // detected.
            Object o = Registry.GetValue(StringLookup.dgf(149597), StringLookup.dgf(150267), null);
            bool oldShowTabs = false;
            if (o != null && (int)o == 1)
                oldShowTabs = true;

            // A change in the tab layout mode is applied at the next start, so the user is only
            // told about it here.
            if (oldShowTabs != multipleTabsRadioButton.Checked)
            {
                // The message is only informational. The new choice is still saved below.
                MessageBox.Show(this, StringLookup.dgf(150215), StringLookup.dgf(149716), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            if (multipleTabsRadioButton.Checked)
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150267), 1);
            else
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150267), 0);

            // Unlike the tab layout, always on top is applied to the main window at once as well
            // as stored.
            if (alwaysOnTopCheckBox.Checked)
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150044), 1);
            else
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150044), 0);
            baseGuiForm.TopMost = alwaysOnTopCheckBox.Checked;

            // The confirmation checkboxes are stored inverted, as "skip confirmation" flags. The
            // constructor reads them back with != to undo the inversion.
            Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150116), !confirmShutterCheckBox.Checked);
            // Each value is the inverted bool, so Registry.SetValue stores it as text, matching
            // the string comparison in the constructor.
            Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150133), !confirmDiodesCheckBox.Checked);
            Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150085), !confirmPulsingCheckBox.Checked);
            Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150102), !confirmThermaTrackCheckBox.Checked);

            // Power meter use is only switched off here. Switching it on happens in the Open Port
            // handler, once a connection is attempted.
            if (!usePowerMeterCheckBox.Checked)
            {
                // Turning the meter off is stored as 0 here. The value 1 is written only by
                // openPortButton_Click after a successful connection.
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150435), 0);
                baseGuiForm.dataLogger.usePowerMeter = false;
            }

            // The decimal spinner value becomes a float, for example 2.5, and Registry.SetValue
            // stores that float as a string.
            baseGuiForm.dataLogger.powerMeterPeriod = (float)powerMeterPeriodUpDown.Value;
            Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150449), baseGuiForm.dataLogger.powerMeterPeriod);
            // The period flag is stored as a DWORD and applied to the data logger at the same
            // time.
            if (usePowerMeterPeriodCheckBox.Checked)
            {
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150402), 1);
                baseGuiForm.dataLogger.usePowerMeterPeriod = true;
            }
            else
            {
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150402), 0);
                baseGuiForm.dataLogger.usePowerMeterPeriod = false;
            }

            // Stored as a DWORD of 1 or 0, which is what the constructor's cast expects.
            if (ignoreOldLogFilesCheckBox.Checked)
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150430), 1);
            else
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150430), 0);

            // The registry and data refresh are touched only when the choice actually differs from
            // the current preference. This avoids a needless reload of all old data.
            if (zeroIsMuRadioButton.Checked && !baseGuiForm.alwaysOnTopPreference)
            {
                // Only a real change reaches here, so the reload request in the next lines runs
                // once per switch.
                baseGuiForm.alwaysOnTopPreference = true;
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150504), 1);
                baseGuiForm.dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
            }
            else if (!zeroIsMuRadioButton.Checked && baseGuiForm.alwaysOnTopPreference)
            {
                baseGuiForm.alwaysOnTopPreference = false;
                Registry.SetValue(StringLookup.dgf(149597), StringLookup.dgf(150504), 0);
                baseGuiForm.dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
            }

            // If Apply returns false, the handler ends with the form still open, although every
            // earlier step has been applied and saved.
            bool reconnect;
            string newIpAddress;
            // The form closes right away when DHCP settings were applied. A reconnect is requested
            // when the unit's address or mode needs it.
            if (dhcpControl.Apply(out reconnect, out newIpAddress))
            {
                // Without a reconnect request the form just closes with an OK result.
                if (reconnect)
                {
                    // An empty new address means the reconnect keeps the current IP.
                    if (newIpAddress != "")
                    {   // Change the Gui's IP address variable.
                        // The serial link and the main form's own copy are both updated, so the
                        // reconnect and later displays use the same address.
                        baseGuiForm.dataLogger.iSerial.IPAddress = newIpAddress;
                        baseGuiForm.ipAddress = newIpAddress;
                    }
                    // Only the flag is set here. The reconnect is left to the data logger.
                    baseGuiForm.dataLogger.reconnect = true;
                }
                // The OK result is set before closing, so it stands even if FormClosing postpones
                // the close.
                DialogResult = DialogResult.OK;
                CloseSettingsForm();
            }
        }

        /// <summary>
        /// Nothing is written here. Changes made at once by other handlers, such as login or open
        /// port, stay in effect.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            CloseSettingsForm();
        }

        /// <summary>
        /// Password boxes are enabled only when both the server and the password requirement are
        /// ticked.
        /// </summary>
        private void networkServerCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            localConnectionsOnlyCheckBox.Enabled = networkServerCheckBox.Checked;
            passwordRequiredCheckBox.Enabled = networkServerCheckBox.Checked;
            passwordTextBox1.Enabled = networkServerCheckBox.Checked && passwordRequiredCheckBox.Checked;
            passwordTextBox2.Enabled = networkServerCheckBox.Checked && passwordRequiredCheckBox.Checked;
            portUpDown.Enabled = networkServerCheckBox.Checked;
        }

        /// <summary>
        /// Same rule as above, re-checked when the password requirement changes.
        /// </summary>
        private void passwordRequiredCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            passwordTextBox1.Enabled = networkServerCheckBox.Checked && passwordRequiredCheckBox.Checked;
            passwordTextBox2.Enabled = networkServerCheckBox.Checked && passwordRequiredCheckBox.Checked;
        }

        /// <summary>
        /// Closes and reopens the meter with the settings on screen. The registry is written only
        /// when the new connection is up.
        /// </summary>
        private void openPortButton_Click(object sender, EventArgs e)
        {
            led2.State = Led.LedState.Red;
            modelNameLabel.Text = StringLookup.dgf(150515);
            serialNumberLabel.Text = "";

            // Repaints now, so the red LED and status text appear before the one second pause
            // below blocks the UI thread.
            this.Update();

            // Logging from the meter is paused, and given a second to settle, before the old
            // connection is closed and reopened.
            baseGuiForm.dataLogger.usePowerMeter = false;
            System.Threading.Thread.Sleep(1000);
            if (baseGuiForm.dataLogger.powerMeter != null)
            {
                // The old connection is closed only when one exists. A null meter skips this step.
                baseGuiForm.dataLogger.powerMeter.Close();
            }

            // The port name is the combo text up to the first space. An empty selection falls back
            // to a default port name.
            if (portComboBox.Text != "")
                baseGuiForm.dataLogger.powerMeterPort = portComboBox.Text.Substring(0, portComboBox.Text.IndexOf(' '));
            else
                baseGuiForm.dataLogger.powerMeterPort = StringLookup.dgf(150470);

            // The index is cast directly to PowerMeter.types, so typeComboBox items must follow
            // the enum order. With nothing selected, -1 is cast unchanged.
            baseGuiForm.dataLogger.powerMeterType = (PowerMeter.types)typeComboBox.SelectedIndex;
            // The M204 always uses the first line-ending option, whatever the combo box shows.
            if (baseGuiForm.dataLogger.powerMeterType != PowerMeter.types.M204)
            {
                // A line ending index of -1, with nothing selected, matches no case and keeps the
                // previous powerMeterNewLine.
                switch (newLineComboBox.SelectedIndex)
                {
                    case 0:
                        baseGuiForm.dataLogger.powerMeterNewLine = StringLookup.dgf(150467);
                        break;
                    case 1:
                        baseGuiForm.dataLogger.powerMeterNewLine = StringLookup.dgf(150477);
                        break;
                    case 2:
                        baseGuiForm.dataLogger.powerMeterNewLine = StringLookup.dgf(150479);
                        break;
                }
            }
            else
            {
                // Forced to the same string as case 0.
                baseGuiForm.dataLogger.powerMeterNewLine = StringLookup.dgf(150467);
            }
            // The channel is stored lower-cased. The constructor matches the stored value against
            // three fixed strings and falls back to the first entry.
            baseGuiForm.dataLogger.powerMeterChannel = channelComboBox.Text.ToLower();
            baseGuiForm.dataLogger.OpenPowerMeter();

            // usePowerMeter is set true even if the connection failed. UpdatePowerMeterInfo then
            // shows a red LED, because the meter is in use but not connected.
            baseGuiForm.dataLogger.usePowerMeter = true;
            UpdatePowerMeterInfo();
            // Settings are saved to the registry only after a connection succeeds, so a failed
            // attempt does not overwrite the last working setup.
            if (baseGuiForm.dataLogger.powerMeter.connected)
            {
                // The use flag is stored as 1 only after a successful connection. Only
                // okButton_Click writes 0, when the box is unticked.
                Registry.SetValue(StringLookup.dgf(150474), StringLookup.dgf(150330), 1);
                Registry.SetValue(StringLookup.dgf(150474), StringLookup.dgf(150280), baseGuiForm.dataLogger.powerMeterPort);
                Registry.SetValue(StringLookup.dgf(150474), StringLookup.dgf(150303), (int)baseGuiForm.dataLogger.powerMeterType);
                Registry.SetValue(StringLookup.dgf(150474), StringLookup.dgf(150382), baseGuiForm.dataLogger.powerMeterChannel);
                Registry.SetValue(StringLookup.dgf(150474), StringLookup.dgf(150392), baseGuiForm.dataLogger.powerMeterNewLine);
            }
            else
            {
                // Only the Integra and VirtualIntegra types show a message on failure. Other types
                // show the failure only through the label and the LED.
                if (baseGuiForm.dataLogger.powerMeterType == PowerMeter.types.Integra)
                {
                    MessageBox.Show(this, StringLookup.dgf(150346), StringLookup.dgf(161023), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (baseGuiForm.dataLogger.powerMeterType == PowerMeter.types.VirtualIntegra)
                {
                    // Choosing OK starts the looked-up target with Process.Start. Cancel does
                    // nothing more.
                    if (MessageBox.Show(this, StringLookup.dgf(160804), StringLookup.dgf(161023), MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK)
                    {
                        System.Diagnostics.Process.Start(StringLookup.dgf(161173));
                    }
                }
            }
        }

        private void sensorZeroButton_Click(object sender, EventArgs e)
        {
            // The zero button is enabled only while the meter is connected, and this check repeats
            // that rule for direct calls.
            if (baseGuiForm.dataLogger.powerMeter != null && baseGuiForm.dataLogger.powerMeter.connected)
            {
                string err;
                // The error text is appended only when the meter returned some.
                if (!baseGuiForm.dataLogger.powerMeter.Zero(out err))
                {
                    string str = StringLookup.dgf(161074);
                    if (err != "")
                        str += StringLookup.dgf(161041) + err;
                    MessageBox.Show(this, str, StringLookup.dgf(161136), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // The zero offset is stored per meter type and ID, so each meter keeps its own
                    // offset.
                    baseGuiForm.dataLogger.sqlCe.StoreSetting(baseGuiForm.dataLogger.powerMeter.type.ToString() + StringLookup.dgf(161072)
                        + baseGuiForm.dataLogger.powerMeter.id, baseGuiForm.dataLogger.powerMeter.powerOffset);
                }
            }
        }

        /// <summary>
        /// Write new power meter info to GUI after a change has been made to the power meter
        /// </summary>
        private void UpdatePowerMeterInfo()
        {
            // Sets the labels, LED and zero button from the current meter, and is called after
            // every open attempt and once from the constructor.
            if (baseGuiForm.dataLogger.powerMeter != null && baseGuiForm.dataLogger.powerMeter.connected)
            {
                if (baseGuiForm.dataLogger.powerMeter.type == PowerMeter.types.VirtualIntegra)
                {
                    // The VirtualIntegra type shows a fixed model text and its id after a
                    // looked-up prefix.
                    modelNameLabel.Text = StringLookup.dgf(161089);
                    serialNumberLabel.Text = StringLookup.dgf(161108) + baseGuiForm.dataLogger.powerMeter.id;
                }
                else
                {
                    // Other types show id in the model label and head in the serial label.
                    modelNameLabel.Text = baseGuiForm.dataLogger.powerMeter.id;
                    serialNumberLabel.Text = baseGuiForm.dataLogger.powerMeter.head;
                }
                led2.State = Led.LedState.Green;
                // Inside this branch connected is true, so this always enables the button.
                sensorZeroButton.Enabled = baseGuiForm.dataLogger.powerMeter.connected;
            }
            else
            {
                modelNameLabel.Text = StringLookup.dgf(161116);
                serialNumberLabel.Text = "";
                sensorZeroButton.Enabled = false;
                // Red means the meter is wanted but not connected, and off means it is not in use.
                // For example, after a failed open attempt usePowerMeter is true, so the LED turns
                // red.
                if (baseGuiForm.dataLogger.usePowerMeter)
                    led2.State = Led.LedState.Red;
                else
                    led2.State = Led.LedState.Off;
            }
        }

        /// <summary>
        /// Re-applies the enabled states of all power meter controls to match the new checkbox
        /// state.
        /// </summary>
        private void usePowerMeterCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SinglePowerMeterSettings();
        }

        void PowerMeterTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // This meter type forces the second line-ending option and locks the combo box below.
            if (typeComboBox.Text == StringLookup.dgf(161442))
            {
                // Index 1 is the second of the three line ending items added in the constructor.
                newLineComboBox.SelectedIndex = 1;
            }
            SinglePowerMeterSettings();
            // These two assignments run after SinglePowerMeterSettings and override the enabled
            // state it gave the channel and line ending boxes.
            channelComboBox.Enabled = typeComboBox.Text == StringLookup.dgf(161449);
            // The line ending box stays enabled unless the type text equals one of five looked-up
            // strings.
            newLineComboBox.Enabled = typeComboBox.Text != StringLookup.dgf(161442) && typeComboBox.Text != StringLookup.dgf(161459) && typeComboBox.Text != StringLookup.dgf(161413) && typeComboBox.Text != StringLookup.dgf(161422) && typeComboBox.Text != StringLookup.dgf(161424);
        }

        private void SinglePowerMeterSettings()
        {
            // Unticked disables every meter control and label, including the open button.
            if (!usePowerMeterCheckBox.Checked)
            {
                openPortButton.Enabled = false;
                portComboBox.Enabled = false;
                typeComboBox.Enabled = false;
                channelComboBox.Enabled = false;
                newLineComboBox.Enabled = false;
                portLabel.Enabled = false;
                typeLabel.Enabled = false;
                channelLabel.Enabled = false;
                newLineLabel.Enabled = false;
                modelNameLabel.Enabled = false;
                serialNumberLabel.Enabled = false;
                return;
            }

            // This meter type needs no port, channel or line ending, so only the type and open
            // controls stay active.
            if (typeComboBox.Text == StringLookup.dgf(161510))
            {
                // The open button stays enabled, so this type can still be connected without a
                // port.
                portComboBox.Enabled = false;
                channelComboBox.Enabled = false;
                newLineComboBox.Enabled = false;
                openPortButton.Enabled = true;
                typeComboBox.Enabled = true;
                portLabel.Enabled = false;
                typeLabel.Enabled = true;
                channelLabel.Enabled = false;
                newLineLabel.Enabled = false;
                modelNameLabel.Enabled = true;
                serialNumberLabel.Enabled = true;
                return;
            }

            // Any other type enables every control. The type handler can then narrow the channel
            // and line ending boxes.
            portComboBox.Enabled = true;
            channelComboBox.Enabled = true;
            newLineComboBox.Enabled = true;
            openPortButton.Enabled = true;
            typeComboBox.Enabled = true;
            portLabel.Enabled = true;
            typeLabel.Enabled = true;
            channelLabel.Enabled = true;
            newLineLabel.Enabled = true;
            modelNameLabel.Enabled = true;
            serialNumberLabel.Enabled = true;
        }

        private void usePowerMeterPeriodCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The spinner and its label follow the checkbox, matching the designer's disabled
            // start state.
            powerMeterPeriodUpDown.Enabled = usePowerMeterPeriodCheckBox.Checked;
            powerMeterPeriodLabel.Enabled = usePowerMeterPeriodCheckBox.Checked;
        }

        /// <summary>
        /// Drops to Customer locally whatever the unit replies, then refreshes the access label,
        /// the tabs and the parameter lists.
        /// </summary>
        private void logoutButton_Click(object sender, EventArgs e)
        {
            string result;
            // The unit is told to log out only if the query returns a non-empty reply. The local
            // level drops to Customer either way.
            if (baseGuiForm.dataLogger.iSerial.Transaction(StringLookup.dgf(161513), out result) && result != "")
            {
                // The logout command is sent without waiting for a reply.
                baseGuiForm.dataLogger.iSerial.SendCommand(StringLookup.dgf(161522));
            }
            baseGuiForm.dataLogger.accessLevel = AccessLevel.Customer;
            password = "";
            UpdateAccessLevel();
            // With hideTabsInCustomerMode set, Customer level removes the configuration tabs here.
            ToggleHiddenControl();
            if (!baseGuiForm.dataLogger.UseHelpQuery)
            {
                // Reloading the lists also drops parameters that need a higher level, and discards
                // unsaved moves.
                UpdateAvailableParamsListView();
            }
            // These products also lose the download tab when a customer logs out, on top of what
            // ToggleHiddenControl removes.
            if ((baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.ChameleonUltra ||
                baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Daytona355 ||
                baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.Daytona532 ||
                baseGuiForm.dataLogger.productID == SqlCeWrapper.Products.DaytonaIR)
                && baseGuiForm.dataLogger.accessLevel <= AccessLevel.Customer)
            {
                // These removals also take dataDownloadTab, which ToggleHiddenControl never puts
                // back. After a later login the CW tab is inserted at index 0, because IndexOf
                // then returns -1.
                tabControl.Controls.Remove(settingsTab);
                tabControl.Controls.Remove(serverTab);
                tabControl.Controls.Remove(powerMeterTab);
                tabControl.Controls.Remove(dataDownloadTab);
                tabControl.Controls.Remove(ipSettings);
                tabControl.Controls.Remove(miscTab);
            }
        }

        private void passwordTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            char keyChar = e.KeyChar;
            // Enter (character 13) logs in and closes the dialog on success, without applying any
            // other settings.
            if (keyChar == 13)
            {
                // Only success closes the form. A failure leaves it open, and CheckPassword has
                // already shown the message and cleared the box.
                if (CheckPassword())
                    CloseSettingsForm();
            }
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            // On failure nothing is refreshed here, although CheckPassword may already have
            // lowered the level to Customer.
            if (CheckPassword())
            {
                ToggleHiddenControl();
                if (!baseGuiForm.dataLogger.UseHelpQuery)
                    UpdateAvailableParamsListView();
            }
        }

        private bool CheckPassword()
        {
            // Stays false unless one of the branches below accepts the password.
            bool success = false;
            // The stored password is cleared first, so it holds a value only after a successful
            // login.
            password = "";
            // Without a live unit, only the fixed local password is accepted, and it gives Service
            // level.
            if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Offline
                || baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Disconnected)
            {
                // The typed text is upper-cased before comparing, so case does not matter.
                if (passwordTextBox.Text.ToUpper() == StringLookup.dgf(161528))
                {
                    baseGuiForm.dataLogger.accessLevel = AccessLevel.Service;
                    success = true;
                }
                else
                {
                    // A failed attempt lowers any existing level to Customer.
                    baseGuiForm.dataLogger.accessLevel = AccessLevel.Customer;
                    MessageBox.Show(this, StringLookup.dgf(161472), StringLookup.dgf(161317), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                string ret;
                // Three login commands are tried in turn. The first, and the second in help-query
                // mode, take the access level reported by the unit. The others grant Service.
                if (baseGuiForm.dataLogger.iSerial.Transaction(StringLookup.dgf(161315) + passwordTextBox.Text, out ret) && ret == "")
                {   // The unit reports the access level
                    AccessLevel level;
                    // If the level cannot be read back, success stays false with no message and
                    // the access level is left as it was.
                    if (baseGuiForm.dataLogger.ReadLaserAccess(out level))
                    {
                        baseGuiForm.dataLogger.accessLevel = level;
                        password = passwordTextBox.Text;
                        success = true;
                    }
                }
                else if (baseGuiForm.dataLogger.iSerial.Transaction(StringLookup.dgf(161323) + passwordTextBox.Text, out ret)
                    && (ret == StringLookup.dgf(161328) || ret == ""))
                {
                    // Only help-query units read the level back. Others get Service directly.
                    if (baseGuiForm.dataLogger.UseHelpQuery)
                    {  // We have to check the reported access level
                        AccessLevel level;
                        if (baseGuiForm.dataLogger.ReadLaserAccess(out level))
                        {
                            baseGuiForm.dataLogger.accessLevel = level;
                            password = passwordTextBox.Text;
                            success = true;
                        }
                    }
                    else
                    {
                        // Non-help-query units always get Service level from this command.
                        baseGuiForm.dataLogger.accessLevel = AccessLevel.Service;
                        password = passwordTextBox.Text;
                        success = true;
                    }
                }
                else if (baseGuiForm.dataLogger.iSerial.Transaction(StringLookup.dgf(161330) + passwordTextBox.Text, out ret)
                    && (ret == StringLookup.dgf(161328) || ret == ""))
                {
                    // The third command, when accepted, also grants Service.
                    baseGuiForm.dataLogger.accessLevel = AccessLevel.Service;
                    password = passwordTextBox.Text;
                    success = true;
                }
                else
                {
                    // A wrong password can cost up to three round trips to the unit before this
                    // branch is reached.
                    baseGuiForm.dataLogger.accessLevel = AccessLevel.Customer;
                    // The message depends on whether the link is up, so a missing connection is
                    // reported differently from a rejected password.
                    if (baseGuiForm.dataLogger.iSerial.connected)
                        MessageBox.Show(this, StringLookup.dgf(161472), StringLookup.dgf(161317), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    else
                        MessageBox.Show(this, StringLookup.dgf(161336), StringLookup.dgf(161317), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            // Runs on every outcome, so the typed password is always cleared and the label shows
            // the resulting level.
            UpdateAccessLevel();
            return success;
        }

        /// <summary>
        /// Both checks run, so both workers are asked to stop in the same pass even when the first
        /// one already cancelled the close.
        /// </summary>
        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {       // Attempt to close app while a download or connect in progress
            // Closing is cancelled while a background worker is still active. Each worker is asked
            // to stop here, and the timer below retries the close.
            if (logFileListView.threadRunning)
            {
                // Stop only asks the scan to end. threadRunning is checked again on the next close
                // attempt.
                logFileListView.Stop();
                e.Cancel = true;
            }
            if (dhcpControl.IsRunning())
            {
                // Clearing runReadThread asks the DHCP read thread to end. IsRunning is checked
                // again on the retry.
                dhcpControl.runReadThread = false;
                e.Cancel = true;
            }
            if (e.Cancel == true)
            {
                // The wait cursor shows while the close is pending and is cleared in the else
                // branch once the close goes ahead.
                UseWaitCursor = true;
                // Only one retry timer is created, however many times the close is cancelled, so
                // repeated cancels never stack extra timers.
                if (closeTimer == null)
                {
                    closeTimer = new System.Windows.Forms.Timer();
                    // A 100 ms tick retries the close through CloseSettingsForm, so FormClosing
                    // runs again and the form closes only once neither the log file scan nor the
                    // DHCP read thread is still running.
                    closeTimer.Interval = 100;
                    closeTimer.Tick += new EventHandler(OnCloseTimer);
                    closeTimer.Start();
                }
            }
            else
            {
                // Once nothing blocks the close, the retry timer (if any) is torn down and the
                // wait cursor it turned on is cleared.
                if (closeTimer != null)
                {
                    // The wait cursor is cleared only when a timer exists. A close that was never
                    // postponed leaves the cursor alone.
                    UseWaitCursor = false;
                    closeTimer.Stop();
                    closeTimer.Dispose();
                    closeTimer = null;
                }
            }
        }

        /// <summary>
        /// Protected and virtual, so a derived form can change what each retry tick does.
        /// </summary>
        protected virtual void OnCloseTimer(object source, EventArgs e)
        {
            CloseSettingsForm();
        }

        /// <summary>
        /// Every close path goes through here: Cancel, OK, the retry timer, update, download and
        /// layout restore.
        /// </summary>
        private void CloseSettingsForm()
        {
            // A queued retry or callback can arrive after the form is disposed; returning here
            // keeps Invoke from being called on a dead handle.
            if (IsDisposed)
                return;
            // ThreadFinished and the close timer can reach this from other threads, so the call is
            // marshalled back to the UI thread before Close is called.
            if (InvokeRequired)
            {
                CloseFormDelegate del = new CloseFormDelegate(CloseSettingsForm);
                Invoke(del);
                return;
            }
            // Close raises FormClosing, which can cancel it and arm the retry timer, so the form
            // may still be open after this returns.
            Close();
        }

        private void startStopButton_Click(object sender, EventArgs e)
        {
            if (logFileListView.threadRunning)
            {
                // The button stays disabled until ThreadFinished runs, so a second click cannot
                // start a new scan while the old one ends.
                logFileListView.Stop();
                startStopButton.Enabled = false;
            }
            else
            {
                // Delete and compact stay disabled while a scan runs. ThreadFinished enables them
                // again.
                deleteSystemButton.Enabled = false;
                compactDatabaseButton.Enabled = false;
                startStopButton.Text = StringLookup.dgf(161380);
                // This is the same call tabControl_SelectedIndexChanged makes to start the first
                // scan.
                logFileListView.Update();
            }
        }

        /// <summary>
        /// Returns at once on a disposed form, so a scan that ends after the dialog has closed does
        /// nothing.
        /// </summary>
        private void ThreadFinished()
        {
            if (IsDisposed)
                return;
            // This runs when the log file list's worker thread finishes, which can be off the UI
            // thread, so control updates are re-posted with Invoke.
            if (InvokeRequired)
            {
                LogFileListView.ThreadFinishedDelegate del = new LogFileListView.ThreadFinishedDelegate(ThreadFinished);
                Invoke(del);
                return;
            }
            // Re-enables the three buttons and restores the start text once the scan has ended.
            startStopButton.Enabled = true;
            deleteSystemButton.Enabled = true;
            compactDatabaseButton.Enabled = true;
            startStopButton.Text = StringLookup.dgf(161377);
        }

        private void goOfflineButton_Click(object sender, EventArgs e)
        {
            // Exactly one row must be selected, and it must be a numeric system ID entry, or the
            // error message below is shown.
            if (logFileListView.SelectedIndices.Count == 1
                && !logFileListView.Items[logFileListView.SelectedIndices[0]].Text.EndsWith(StringLookup.dgf(161385)))
            {
                // The row text is parsed as the system ID and passed both to the data logger and
                // to the main form's time loader. The dialog stays open afterwards.
                int systemID = int.Parse(logFileListView.Items[logFileListView.SelectedIndices[0]].Text);
                baseGuiForm.dataLogger.GoOffline(systemID);
                baseGuiForm.LoadDataTimes(systemID);
                return;
            }
            MessageBox.Show(this, StringLookup.dgf(161394), StringLookup.dgf(161669), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void deleteSystemButton_Click(object sender, EventArgs e)
        {
            // Nothing selected means nothing to do, and no confirmation is asked for.
            if (logFileListView.SelectedIndices.Count <= 0)
                return;
            if (MessageBox.Show(this, StringLookup.dgf(161685), StringLookup.dgf(161747), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;

            // Selected indices are walked from last to first, so each RemoveAt leaves the lower
            // indices still to be visited unchanged.
            for (int i = logFileListView.SelectedIndices.Count - 1; i >= 0; i--)
            {
                // For example, with rows 2 and 5 selected, row 5 is removed first and row 2 is
                // still at index 2 when its turn comes.
                int index = logFileListView.SelectedIndices[i];
                // Entries whose text ends with this suffix are not numeric system IDs. They are
                // reported as an error instead of being passed to int.Parse.
                if (logFileListView.Items[index].Text.EndsWith(StringLookup.dgf(161575)))
                {
                    MessageBox.Show(this, StringLookup.dgf(161576), StringLookup.dgf(161747), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    int id = int.Parse(logFileListView.Items[index].Text);
                    // The system currently being logged is skipped silently and never deleted.
                    if (id != baseGuiForm.dataLogger.systemID)
                    {
                        // The database rows are deleted before the list entry, so the list only
                        // drops systems that were sent for deletion.
                        baseGuiForm.dataLogger.sqlCe.DeleteSystem(id);
                        logFileListView.Items.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Attached to the settings tab's Resize event, but it measures the whole tab control
        /// against its size captured at first show.
        /// </summary>
        private void settingsTab_Resize(object sender, EventArgs e)
        {
            if (buttonsLeft == -1)    // Initial value
                return;

            // Extra tab width is split between the two list boxes. For example, 40 px wider gives
            // each box +20 px, and the right box and buttons move 20 px right.
            int deltaX = (tabControl.Width - tabControlSize.Width) / 2;
            // Integer division in deltaX drops odd pixels. For example, 41 px wider gives each box
            // 20 px. Height is added in full.
            int deltaY = tabControl.Height - tabControlSize.Height;

            // Each box grows from its captured size rather than its current one, so repeated
            // resizes do not add up.
            paramsInUseGroupBox.Width = paramsInUseGroupBoxSize.Width + deltaX;
            paramsInUseGroupBox.Height = paramsInUseGroupBoxSize.Height + deltaY;
            paramsInUseGroupBox.Left = paramsInUseGroupBoxLeft + deltaX;

            availableParamsGroupBox.Width = availableParamsGroupBoxSize.Width + deltaX;
            availableParamsGroupBox.Height = availableParamsGroupBoxSize.Height + deltaY;

            removeAllButton.Left = buttonsLeft + deltaX;
            addAllButton.Left = buttonsLeft + deltaX;
            removeButton.Left = buttonsLeft + deltaX;
            addButton.Left = buttonsLeft + deltaX;

            // The buttons shift by half the extra height, so they stay centred between the growing
            // boxes. For example, 30 px taller moves them down 15 px.
            removeAllButton.Top = removeAllButtonTop + deltaY / 2;
            addAllButton.Top = addAllButtonTop + deltaY / 2;
            removeButton.Top = removeButtonTop + deltaY / 2;
            addButton.Top = addButtonTop + deltaY / 2;
        }

        void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The log file list is scanned only the first time the download tab is opened.
            if (tabControl.SelectedTab == dataDownloadTab && !logFilesListed)
            {
                // The flag is set after the scan starts, so later visits to this tab leave the
                // list alone.
                logFileListView.Update();
                logFilesListed = true;
                return;
            }
            // Focusing the box lets typing and OK go straight to a login attempt.
            if (tabControl.SelectedTab == passwordTab)
                passwordTextBox.Focus();
        }

        private void newParameterButton_Click(object sender, EventArgs e)
        {
            ParameterForm parameterForm = new ParameterForm(baseGuiForm);
            // After the dialog the lists are reloaded from the database. The flag then makes
            // okButton_Click compare again, but only moves made after this reload cause writes.
            if (parameterForm.ShowDialog(this) == DialogResult.OK)
            {
                UpdateAvailableParamsListView();
                listViewsChanged = true;
            }
        }

        private void editParameterButton_Click(object sender, EventArgs e)
        {
            // Exactly one parameter across both lists must be selected.
            if (availableParamsListView.SelectedItems.Count + paramsInUseListView.SelectedItems.Count != 1)
            {
                // Neither or several selected items give this error and no dialog.
                MessageBox.Show(this, StringLookup.dgf(159911), StringLookup.dgf(159875), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ParameterForm parameterForm = new ParameterForm(baseGuiForm);
            parameterForm.Text = StringLookup.dgf(161619);
            ListViewItem item;
            // The item is taken from whichever list has the single selection.
            if (availableParamsListView.SelectedItems.Count == 1)
                item = availableParamsListView.SelectedItems[0];
            else
                item = paramsInUseListView.SelectedItems[0];
            // Query and description are read-only, so only the scan period can be edited.
            parameterForm.queryTextBox.Text = item.Text;
            parameterForm.queryTextBox.ReadOnly = true;
            parameterForm.descriptionTextBox.Text = item.SubItems[1].Text;
            parameterForm.descriptionTextBox.ReadOnly = true;
            // The scan period is present only when the scan column was added.
            if (item.SubItems.Count > 2)
                parameterForm.periodUpDown.Value = decimal.Parse(item.SubItems[2].Text);
            // Cancelling leaves the lists and the change flag as they were.
            if (parameterForm.ShowDialog(this) == DialogResult.OK)
            {
                UpdateAvailableParamsListView();
                listViewsChanged = true;
            }
        }

        private void checkForUpdateButton_Click(object sender, EventArgs e)
        {
            GuiUpdateForm gui = new GuiUpdateForm(baseGuiForm);
            // These options are set before ShowDialog, which reads them once it opens.
            gui.ignoreVersionInReg = false;
            gui.skipNextTimeCheckBox.Visible = false;
            gui.checkDevelopBranch = true;

            // ShowDialog blocks until the update dialog closes. Its result flags are read
            // afterwards.
            gui.ShowDialog(this);
            // If the update dialog started installing, both this form and the main form are
            // closed.
            if (gui.updatingSoftware)
            {
                // Both forms are closed, because the update installation has started.
                CloseSettingsForm();
                baseGuiForm.Close();
                return;
            }

            // A missing server is reported before the version check, because there is no version
            // to compare.
            if (!gui.foundServer)
            {
                MessageBox.Show(this, StringLookup.dgf(159890), StringLookup.dgf(159949), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!gui.NewVersionAvailable())
            {
                MessageBox.Show(this, StringLookup.dgf(159967), StringLookup.dgf(159949), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void openLogFolderButton_Click(object sender, EventArgs e)
        {
            // Opens the main form's path with the shell.
            Process.Start(baseGuiForm.path);
        }

        private void compactDatabaseButton_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show(this, StringLookup.dgf(159759), StringLookup.dgf(160233), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (result != DialogResult.OK)       // Abort
                return;
            // The compact runs on the UI thread, so the wait cursor shows until it returns.
            UseWaitCursor = true;
            if (baseGuiForm.dataLogger.sqlCe.Compact())
                MessageBox.Show(this, StringLookup.dgf(160250), StringLookup.dgf(160233), MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(this, StringLookup.dgf(160223), StringLookup.dgf(160233), MessageBoxButtons.OK, MessageBoxIcon.Error);
            UseWaitCursor = false;
        }

        private void downloadDataButton_Click(object sender, EventArgs e)
        {
            // Ethernet and USB units use the database download dialog. EP units use the data
            // download dialog below. Other modes only get a message.
            if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Ethernet
                || baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Usb)
            {
                // The log file scan is stopped before the download dialog opens.
                logFileListView.Stop();
                DatabaseDownloadForm databaseDownloadForm = new DatabaseDownloadForm(baseGuiForm);
                databaseDownloadForm.Icon = Icon;
                databaseDownloadForm.ShowDialog(this);
                // After a successful remote database download, the caller is told through
                // restartGui to restart the GUI.
                if (databaseDownloadForm.restartGui) // Remote database download was successful
                {
                    // restartGui is set before closing, and the other settings in the dialog are
                    // not saved.
                    restartGui = true;
                    CloseSettingsForm();
                    return;
                }
                // When the download dialog closes, the log file scan that was stopped above is
                // restarted.
                startStopButton_Click(null, null);
                return;
            }

            if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP
                || baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP)
            {
                // The scan is stopped, as in the branch above.
                logFileListView.Stop();
                DataDownloadForm f = new DataDownloadForm(baseGuiForm);
                f.Icon = Icon;
                // The dialog is placed 20 px right of and below this form's top-left corner.
                f.StartPosition = FormStartPosition.Manual;
                f.Location = new Point(Left + 20, Top + 20);
                f.ShowDialog();
                // If the scan thread is still running at this point, this call stops it again and
                // disables the button, instead of restarting the scan.
                startStopButton_Click(null, null);
                return;
            }

            // Shown for every connection mode other than the four handled above.
            MessageBox.Show(this, StringLookup.dgf(160101), StringLookup.dgf(160445), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void guiWebpageButton_Click(object sender, EventArgs e)
        {
            // Passes the event straight to the main form's product help handler.
            baseGuiForm.ShowProductHelp(sender, e);
        }

        private void helpPictureBox_Click(object sender, EventArgs e)
        {
            // Settings, power meter and download each have their own help document. Every other
            // tab gets a common one.
            if (tabControl.SelectedTab == settingsTab)
                baseGuiForm.OpenHelpDocument(StringLookup.dgf(160399));
            else if (tabControl.SelectedTab == powerMeterTab)
                baseGuiForm.OpenHelpDocument(StringLookup.dgf(160407));
            else if (tabControl.SelectedTab == dataDownloadTab)
                baseGuiForm.OpenHelpDocument(StringLookup.dgf(160411));
            else
                baseGuiForm.OpenHelpDocument(StringLookup.dgf(160492));
        }

        private void restoreLayoutButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = StringLookup.dgf(160510);
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;

            // The last folder used is remembered in the registry and offered as the starting
            // folder.
            string initialPath = (string)Registry.GetValue(StringLookup.dgf(160468), StringLookup.dgf(160260), "");
            if (initialPath != "")
                openFileDialog.InitialDirectory = initialPath;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The folder is remembered before the result is handed back, so the next restore
                // starts there.
                Registry.SetValue(StringLookup.dgf(160468), StringLookup.dgf(160260), Path.GetDirectoryName(openFileDialog.FileName));
                restoreWindowsSetupFrom = openFileDialog.FileName;
                // The chosen file is handed back through restoreWindowsSetupFrom with an OK
                // result. The caller does the restore.
                DialogResult = DialogResult.OK;
                CloseSettingsForm();
            }
        }

        private void saveLayoutButton_Click(object sender, EventArgs e)
        {
            // Saves at once through the main form, and the dialog stays open.
            SaveFileDialog sfd = new SaveFileDialog();

            // CheckFileExists is false, so a new file name can be typed.
            sfd.CheckFileExists = false;
            sfd.FileName = StringLookup.dgf(160277);
            sfd.Filter = StringLookup.dgf(160355);
            sfd.RestoreDirectory = true;

            string path = (string)Registry.GetValue(StringLookup.dgf(160324), StringLookup.dgf(160692), "");
            if (path != "")
                sfd.InitialDirectory = path;

            if (sfd.ShowDialog(this) == DialogResult.OK)
            {
                // The layout is written first, and the folder is remembered afterwards.
                baseGuiForm.SaveLayoutToFile(sfd.FileName);
                Registry.SetValue(StringLookup.dgf(160324), StringLookup.dgf(160692), Path.GetDirectoryName(sfd.FileName));
            }
        }

        private void ReadCwHistory()
        {
            // Rebuilds the CW history list from the database. It is called once, from the
            // constructor.
            SqlCeCommand cmd = new SqlCeCommand();
            SqlCeResultSet rs = null;
            cmd.CommandText = StringLookup.dgf(160645);
            cmd.Parameters.Clear();
            rs = baseGuiForm.dataLogger.sqlCe.ExecuteReader(cmd);
            cwListView.Items.Clear();
            // A null result set leaves the list empty, which removes the tab below.
            if (rs != null)
            {
                while (rs.Read())
                {
                    // Column 0 is the time and column 1 is a flag shown as one of two labels.
                    // Column 2 is shown as text.
                    ListViewItem lvi = new ListViewItem(rs.GetDateTime(0).ToString());
                    // Column 1 is a bool that picks one of two looked-up labels.
                    if (rs.GetBoolean(1))
                        lvi.SubItems.Add(StringLookup.dgf(160716));
                    else
                        lvi.SubItems.Add(StringLookup.dgf(160712));
                    lvi.SubItems.Add(rs.GetString(2));
                    cwListView.Items.Add(lvi);
                }
                rs.Close();
                rs.Dispose();
            }
            cmd.Dispose();
            // ToggleHiddenControl's last branch puts a missing CW tab back after dataDownloadTab,
            // so this removal lasts only in modes where that branch does not run.
            cwListView.AutoResizeColumns();
            // The tab is removed when there is no history to show.
            if (cwListView.Items.Count == 0)
                tabControl.TabPages.Remove(cwPage);
        }

        protected override void Dispose(bool disposing)
        {
            // The components container disposes the tooltip. The controls are disposed by the base
            // Form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every control, wires the event handlers and adds all nine tab pages in the order
        /// password, settings, server, power meter, download, CW, IP, misc and update. Several
        /// controls start disabled here, including the meter combo boxes, the open button, the zero
        /// button and the download button, and the constructor's handlers enable them later. OK and
        /// Cancel are set as the accept and cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.availableParamsListView = new System.Windows.Forms.ListView();
            this.availableParamsGroupBox = new System.Windows.Forms.GroupBox();
            this.paramsInUseGroupBox = new System.Windows.Forms.GroupBox();
            this.paramsInUseListView = new System.Windows.Forms.ListView();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.periodLabel = new System.Windows.Forms.Label();
            this.databasePeriodLabel = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.singleTabRadioButton = new System.Windows.Forms.RadioButton();
            this.multipleTabsRadioButton = new System.Windows.Forms.RadioButton();
            this.deleteSystemButton = new System.Windows.Forms.Button();
            this.goOfflineButton = new System.Windows.Forms.Button();
            this.usePowerMeterPeriodCheckBox = new System.Windows.Forms.CheckBox();
            this.databasePeriodUpDown = new DraveLia.MyNumericUpDown();
            this.periodNonEPUpDown = new DraveLia.MyNumericUpDown();
            this.powerMeterPeriodUpDown = new DraveLia.MyNumericUpDown();
            this.alwaysOnTopCheckBox = new System.Windows.Forms.CheckBox();
            this.helpPictureBox = new System.Windows.Forms.PictureBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.passwordTab = new System.Windows.Forms.TabPage();
            this.passwordQueryCheckBox = new DraveLia.MyCheckBox();
            this.logoutButton = new System.Windows.Forms.Button();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.accessLevelLabel = new System.Windows.Forms.Label();
            this.changePasswordButton = new System.Windows.Forms.Button();
            this.loginButton = new System.Windows.Forms.Button();
            this.settingsTab = new System.Windows.Forms.TabPage();
            this.purgeCheckBox = new System.Windows.Forms.CheckBox();
            this.editParameterButton = new System.Windows.Forms.Button();
            this.purgeThresholdUpDown = new DraveLia.MyNumericUpDown();
            this.purgeThresholdLabel = new System.Windows.Forms.Label();
            this.newParameterButton = new System.Windows.Forms.Button();
            this.intranetCheckBox = new System.Windows.Forms.CheckBox();
            this.saveEveryNthCheckBox = new System.Windows.Forms.CheckBox();
            this.removeAllButton = new System.Windows.Forms.Button();
            this.addAllButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.serverTab = new System.Windows.Forms.TabPage();
            this.passwordTextBox2 = new System.Windows.Forms.TextBox();
            this.passwordTextBox1 = new System.Windows.Forms.TextBox();
            this.confirmPasswordLabel = new System.Windows.Forms.Label();
            this.serverPasswordLabel = new System.Windows.Forms.Label();
            this.serverPortLabel = new System.Windows.Forms.Label();
            this.passwordRequiredCheckBox = new System.Windows.Forms.CheckBox();
            this.localConnectionsOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this.networkServerCheckBox = new System.Windows.Forms.CheckBox();
            this.portUpDown = new DraveLia.MyNumericUpDown();
            this.powerMeterTab = new System.Windows.Forms.TabPage();
            this.periodGroupBox = new System.Windows.Forms.GroupBox();
            this.powerMeterPeriodLabel = new System.Windows.Forms.Label();
            this.powerMeterGroupBox = new System.Windows.Forms.GroupBox();
            this.sensorZeroButton = new System.Windows.Forms.Button();
            this.channelComboBox = new System.Windows.Forms.ComboBox();
            this.portComboBox = new System.Windows.Forms.ComboBox();
            this.typeComboBox = new System.Windows.Forms.ComboBox();
            this.newLineComboBox = new System.Windows.Forms.ComboBox();
            this.channelLabel = new System.Windows.Forms.Label();
            this.typeLabel = new System.Windows.Forms.Label();
            this.openPortButton = new System.Windows.Forms.Button();
            this.newLineLabel = new System.Windows.Forms.Label();
            this.portLabel = new System.Windows.Forms.Label();
            this.usePowerMeterCheckBox = new System.Windows.Forms.CheckBox();
            this.serialNumberLabel = new System.Windows.Forms.Label();
            this.modelNameLabel = new System.Windows.Forms.Label();
            this.led2 = new DraveLia.Led();
            this.dataDownloadTab = new System.Windows.Forms.TabPage();
            this.logFilePath = new System.Windows.Forms.TextBox();
            this.logFilePathLabel = new System.Windows.Forms.Label();
            this.logFileListView = new LogFileListView();
            this.openLogFolderButton = new System.Windows.Forms.Button();
            this.compactDatabaseButton = new System.Windows.Forms.Button();
            this.downloadDataButton = new System.Windows.Forms.Button();
            this.startStopButton = new System.Windows.Forms.Button();
            this.cwPage = new System.Windows.Forms.TabPage();
            this.cwListView = new DraveLia.MyListView();
            this.cwTimeColumn = new System.Windows.Forms.ColumnHeader();
            this.cwMainColumn = new System.Windows.Forms.ColumnHeader();
            this.cwKeyColumn = new System.Windows.Forms.ColumnHeader();
            this.ipSettings = new System.Windows.Forms.TabPage();
            this.dhcpControl = new DhcpControl();
            this.miscTab = new System.Windows.Forms.TabPage();
            this.zeroGroupBox = new System.Windows.Forms.GroupBox();
            this.zeroIsMuRadioButton = new System.Windows.Forms.RadioButton();
            this.zeroIsStdevRadioButton = new System.Windows.Forms.RadioButton();
            this.optionsGroupBox = new System.Windows.Forms.GroupBox();
            this.saveLayoutButton = new System.Windows.Forms.Button();
            this.restoreLayoutButton = new System.Windows.Forms.Button();
            this.enableContextMenuCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.confirmThermaTrackCheckBox = new System.Windows.Forms.CheckBox();
            this.confirmPulsingCheckBox = new System.Windows.Forms.CheckBox();
            this.confirmDiodesCheckBox = new System.Windows.Forms.CheckBox();
            this.confirmShutterCheckBox = new System.Windows.Forms.CheckBox();
            this.displayGroupBox = new System.Windows.Forms.GroupBox();
            this.updateTab = new System.Windows.Forms.TabPage();
            this.guiWebpageButton = new System.Windows.Forms.Button();
            this.checkForUpdateButton = new System.Windows.Forms.Button();
            this.ignoreOldLogFilesCheckBox = new System.Windows.Forms.CheckBox();
            this.extraOptionCheckBox = new System.Windows.Forms.CheckBox();
            this.availableParamsGroupBox.SuspendLayout();
            this.paramsInUseGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.databasePeriodUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.periodNonEPUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.powerMeterPeriodUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpPictureBox)).BeginInit();
            this.tabControl.SuspendLayout();
            this.passwordTab.SuspendLayout();
            this.settingsTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.purgeThresholdUpDown)).BeginInit();
            this.serverTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portUpDown)).BeginInit();
            this.powerMeterTab.SuspendLayout();
            this.periodGroupBox.SuspendLayout();
            this.powerMeterGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.led2)).BeginInit();
            this.dataDownloadTab.SuspendLayout();
            this.cwPage.SuspendLayout();
            this.ipSettings.SuspendLayout();
            this.miscTab.SuspendLayout();
            this.zeroGroupBox.SuspendLayout();
            this.optionsGroupBox.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.displayGroupBox.SuspendLayout();
            this.updateTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // availableParamsListView
            // 
            this.availableParamsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.availableParamsListView.FullRowSelect = true;
            this.availableParamsListView.GridLines = true;
            this.availableParamsListView.HideSelection = false;
            this.availableParamsListView.Location = new System.Drawing.Point(10, 19);
            this.availableParamsListView.Name = StringLookup.dgf(160715);
            this.availableParamsListView.Size = new System.Drawing.Size(196, 56);
            this.availableParamsListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.availableParamsListView.TabIndex = 0;
            this.availableParamsListView.UseCompatibleStateImageBehavior = false;
            this.availableParamsListView.View = System.Windows.Forms.View.Details;
            this.availableParamsListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.availableParamsListView_MouseDoubleClick);
            // 
            // availableParamsGroupBox
            // 
            this.availableParamsGroupBox.Controls.Add(this.availableParamsListView);
            this.availableParamsGroupBox.Location = new System.Drawing.Point(6, 134);
            this.availableParamsGroupBox.Name = StringLookup.dgf(160730);
            this.availableParamsGroupBox.Size = new System.Drawing.Size(219, 81);
            this.availableParamsGroupBox.TabIndex = 3;
            this.availableParamsGroupBox.TabStop = false;
            this.availableParamsGroupBox.Text = StringLookup.dgf(160555);
            // 
            // paramsInUseGroupBox
            // 
            this.paramsInUseGroupBox.Controls.Add(this.paramsInUseListView);
            this.paramsInUseGroupBox.Location = new System.Drawing.Point(268, 134);
            this.paramsInUseGroupBox.Name = StringLookup.dgf(160515);
            this.paramsInUseGroupBox.Size = new System.Drawing.Size(219, 81);
            this.paramsInUseGroupBox.TabIndex = 4;
            this.paramsInUseGroupBox.TabStop = false;
            this.paramsInUseGroupBox.Text = StringLookup.dgf(160535);
            // 
            // paramsInUseListView
            // 
            this.paramsInUseListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.paramsInUseListView.FullRowSelect = true;
            this.paramsInUseListView.GridLines = true;
            this.paramsInUseListView.HideSelection = false;
            this.paramsInUseListView.Location = new System.Drawing.Point(10, 19);
            this.paramsInUseListView.Name = StringLookup.dgf(160608);
            this.paramsInUseListView.Size = new System.Drawing.Size(196, 56);
            this.paramsInUseListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.paramsInUseListView.TabIndex = 0;
            this.paramsInUseListView.UseCompatibleStateImageBehavior = false;
            this.paramsInUseListView.View = System.Windows.Forms.View.Details;
            this.paramsInUseListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.paramsInUseListView_MouseDoubleClick);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.okButton.Location = new System.Drawing.Point(184, 270);
            this.okButton.Name = StringLookup.dgf(160628);
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = StringLookup.dgf(160632);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(265, 270);
            this.cancelButton.Name = StringLookup.dgf(160635);
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = StringLookup.dgf(160584);
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // periodLabel
            // 
            this.periodLabel.AutoSize = true;
            this.periodLabel.Location = new System.Drawing.Point(3, 57);
            this.periodLabel.Name = StringLookup.dgf(160599);
            this.periodLabel.Size = new System.Drawing.Size(70, 13);
            this.periodLabel.TabIndex = 2;
            this.periodLabel.Text = StringLookup.dgf(160606);
            // 
            // databasePeriodLabel
            // 
            this.databasePeriodLabel.AutoSize = true;
            this.databasePeriodLabel.Location = new System.Drawing.Point(3, 83);
            this.databasePeriodLabel.Name = StringLookup.dgf(162988);
            this.databasePeriodLabel.Size = new System.Drawing.Size(86, 13);
            this.databasePeriodLabel.TabIndex = 4;
            this.databasePeriodLabel.Text = StringLookup.dgf(162987);
            // 
            // singleTabRadioButton
            // 
            this.singleTabRadioButton.AutoSize = true;
            this.singleTabRadioButton.Location = new System.Drawing.Point(7, 20);
            this.singleTabRadioButton.Name = StringLookup.dgf(163003);
            this.singleTabRadioButton.Size = new System.Drawing.Size(106, 17);
            this.singleTabRadioButton.TabIndex = 0;
            this.singleTabRadioButton.TabStop = true;
            this.singleTabRadioButton.Text = StringLookup.dgf(162967);
            this.toolTip.SetToolTip(this.singleTabRadioButton, StringLookup.dgf(163040));
            this.singleTabRadioButton.UseVisualStyleBackColor = true;
            // 
            // multipleTabsRadioButton
            // 
            this.multipleTabsRadioButton.AutoSize = true;
            this.multipleTabsRadioButton.Location = new System.Drawing.Point(7, 43);
            this.multipleTabsRadioButton.Name = StringLookup.dgf(163028);
            this.multipleTabsRadioButton.Size = new System.Drawing.Size(121, 17);
            this.multipleTabsRadioButton.TabIndex = 0;
            this.multipleTabsRadioButton.TabStop = true;
            this.multipleTabsRadioButton.Text = StringLookup.dgf(162851);
            this.toolTip.SetToolTip(this.multipleTabsRadioButton, StringLookup.dgf(162879));
            this.multipleTabsRadioButton.UseVisualStyleBackColor = true;
            // 
            // deleteSystemButton
            // 
            this.deleteSystemButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteSystemButton.Location = new System.Drawing.Point(400, 61);
            this.deleteSystemButton.Name = StringLookup.dgf(163236);
            this.deleteSystemButton.Size = new System.Drawing.Size(90, 23);
            this.deleteSystemButton.TabIndex = 9;
            this.deleteSystemButton.Text = StringLookup.dgf(163262);
            this.toolTip.SetToolTip(this.deleteSystemButton, StringLookup.dgf(163212));
            this.deleteSystemButton.UseVisualStyleBackColor = true;
            this.deleteSystemButton.Click += new System.EventHandler(this.deleteSystemButton_Click);
            // 
            // goOfflineButton
            // 
            this.goOfflineButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.goOfflineButton.Location = new System.Drawing.Point(400, 32);
            this.goOfflineButton.Name = StringLookup.dgf(163314);
            this.goOfflineButton.Size = new System.Drawing.Size(90, 23);
            this.goOfflineButton.TabIndex = 9;
            this.goOfflineButton.Text = StringLookup.dgf(163273);
            this.toolTip.SetToolTip(this.goOfflineButton, StringLookup.dgf(163289));
            this.goOfflineButton.UseVisualStyleBackColor = true;
            this.goOfflineButton.Click += new System.EventHandler(this.goOfflineButton_Click);
            // 
            // usePowerMeterPeriodCheckBox
            // 
            this.usePowerMeterPeriodCheckBox.AutoSize = true;
            this.usePowerMeterPeriodCheckBox.Location = new System.Drawing.Point(8, 0);
            this.usePowerMeterPeriodCheckBox.Name = StringLookup.dgf(163136);
            this.usePowerMeterPeriodCheckBox.Size = new System.Drawing.Size(91, 17);
            this.usePowerMeterPeriodCheckBox.TabIndex = 0;
            this.usePowerMeterPeriodCheckBox.Text = StringLookup.dgf(163495);
            this.toolTip.SetToolTip(this.usePowerMeterPeriodCheckBox, StringLookup.dgf(163509));
            this.usePowerMeterPeriodCheckBox.UseVisualStyleBackColor = true;
            this.usePowerMeterPeriodCheckBox.CheckedChanged += new System.EventHandler(this.usePowerMeterPeriodCheckBox_CheckedChanged);
            // 
            // databasePeriodUpDown
            // 
            this.databasePeriodUpDown.Location = new System.Drawing.Point(93, 81);
            this.databasePeriodUpDown.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.databasePeriodUpDown.Name = StringLookup.dgf(163368);
            this.databasePeriodUpDown.Size = new System.Drawing.Size(87, 20);
            this.databasePeriodUpDown.TabIndex = 2;
            this.toolTip.SetToolTip(this.databasePeriodUpDown, StringLookup.dgf(163333));
            this.databasePeriodUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // periodNonEPUpDown
            // 
            this.periodNonEPUpDown.Location = new System.Drawing.Point(93, 55);
            this.periodNonEPUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.periodNonEPUpDown.Name = StringLookup.dgf(163393);
            this.periodNonEPUpDown.Size = new System.Drawing.Size(87, 20);
            this.periodNonEPUpDown.TabIndex = 1;
            this.toolTip.SetToolTip(this.periodNonEPUpDown, StringLookup.dgf(163414));
            this.periodNonEPUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // powerMeterPeriodUpDown
            // 
            this.powerMeterPeriodUpDown.DecimalPlaces = 1;
            this.powerMeterPeriodUpDown.Enabled = false;
            this.powerMeterPeriodUpDown.Location = new System.Drawing.Point(98, 23);
            this.powerMeterPeriodUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.powerMeterPeriodUpDown.Name = StringLookup.dgf(163723);
            this.powerMeterPeriodUpDown.Size = new System.Drawing.Size(97, 20);
            this.powerMeterPeriodUpDown.TabIndex = 5;
            this.toolTip.SetToolTip(this.powerMeterPeriodUpDown, StringLookup.dgf(163414));
            this.powerMeterPeriodUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // alwaysOnTopCheckBox
            // 
            this.alwaysOnTopCheckBox.AutoSize = true;
            this.alwaysOnTopCheckBox.Location = new System.Drawing.Point(137, 21);
            this.alwaysOnTopCheckBox.Name = StringLookup.dgf(163810);
            this.alwaysOnTopCheckBox.Size = new System.Drawing.Size(82, 17);
            this.alwaysOnTopCheckBox.TabIndex = 0;
            this.alwaysOnTopCheckBox.Text = StringLookup.dgf(163826);
            this.toolTip.SetToolTip(this.alwaysOnTopCheckBox, StringLookup.dgf(163783));
            this.alwaysOnTopCheckBox.UseVisualStyleBackColor = true;
            // 
            // helpPictureBox
            // 
            this.helpPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.helpPictureBox.Image = global::BaseGui.Properties.Resources.Help23;
            this.helpPictureBox.Location = new System.Drawing.Point(486, 270);
            this.helpPictureBox.Name = StringLookup.dgf(163626);
            this.helpPictureBox.Size = new System.Drawing.Size(23, 23);
            this.helpPictureBox.TabIndex = 28;
            this.helpPictureBox.TabStop = false;
            this.toolTip.SetToolTip(this.helpPictureBox, StringLookup.dgf(163645));
            this.helpPictureBox.Visible = false;
            this.helpPictureBox.Click += new System.EventHandler(this.helpPictureBox_Click);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.passwordTab);
            this.tabControl.Controls.Add(this.settingsTab);
            this.tabControl.Controls.Add(this.serverTab);
            this.tabControl.Controls.Add(this.powerMeterTab);
            this.tabControl.Controls.Add(this.dataDownloadTab);
            this.tabControl.Controls.Add(this.cwPage);
            this.tabControl.Controls.Add(this.ipSettings);
            this.tabControl.Controls.Add(this.miscTab);
            this.tabControl.Controls.Add(this.updateTab);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = StringLookup.dgf(163692);
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(501, 251);
            this.tabControl.TabIndex = 11;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // passwordTab
            // 
            this.passwordTab.Controls.Add(this.passwordQueryCheckBox);
            this.passwordTab.Controls.Add(this.logoutButton);
            this.passwordTab.Controls.Add(this.passwordTextBox);
            this.passwordTab.Controls.Add(this.passwordLabel);
            this.passwordTab.Controls.Add(this.accessLevelLabel);
            this.passwordTab.Controls.Add(this.changePasswordButton);
            this.passwordTab.Controls.Add(this.loginButton);
            this.passwordTab.Location = new System.Drawing.Point(4, 22);
            this.passwordTab.Name = StringLookup.dgf(163703);
            this.passwordTab.Size = new System.Drawing.Size(493, 225);
            this.passwordTab.TabIndex = 4;
            this.passwordTab.Text = StringLookup.dgf(163652);
            this.passwordTab.UseVisualStyleBackColor = true;
            // 
            // passwordQueryCheckBox
            // 
            this.passwordQueryCheckBox.AutoSize = true;
            this.passwordQueryCheckBox.Location = new System.Drawing.Point(133, 193);
            this.passwordQueryCheckBox.Name = StringLookup.dgf(163650);
            this.passwordQueryCheckBox.Size = new System.Drawing.Size(181, 17);
            this.passwordQueryCheckBox.TabIndex = 7;
            this.passwordQueryCheckBox.Text = StringLookup.dgf(163674);
            this.passwordQueryCheckBox.UseVisualStyleBackColor = true;
            this.passwordQueryCheckBox.CheckedChanged += new System.EventHandler(this.passwordQueryCheckBox_CheckedChanged);
            // 
            // logoutButton
            // 
            this.logoutButton.Location = new System.Drawing.Point(330, 94);
            this.logoutButton.Name = StringLookup.dgf(161977);
            this.logoutButton.Size = new System.Drawing.Size(75, 23);
            this.logoutButton.TabIndex = 1;
            this.logoutButton.Text = StringLookup.dgf(161941);
            this.logoutButton.UseVisualStyleBackColor = true;
            this.logoutButton.Click += new System.EventHandler(this.logoutButton_Click);
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(133, 96);
            this.passwordTextBox.Name = StringLookup.dgf(161948);
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size(111, 20);
            this.passwordTextBox.TabIndex = 0;
            this.passwordTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.passwordTextBox_KeyPress);
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(74, 99);
            this.passwordLabel.Name = StringLookup.dgf(162027);
            this.passwordLabel.Size = new System.Drawing.Size(53, 13);
            this.passwordLabel.TabIndex = 6;
            this.passwordLabel.Text = StringLookup.dgf(162034);
            // 
            // accessLevelLabel
            // 
            this.accessLevelLabel.AutoSize = true;
            this.accessLevelLabel.Location = new System.Drawing.Point(130, 65);
            this.accessLevelLabel.Name = StringLookup.dgf(162043);
            this.accessLevelLabel.Size = new System.Drawing.Size(120, 13);
            this.accessLevelLabel.TabIndex = 6;
            this.accessLevelLabel.Text = StringLookup.dgf(162005);
            // 
            // changePasswordButton
            // 
            this.changePasswordButton.Location = new System.Drawing.Point(330, 189);
            this.changePasswordButton.Name = StringLookup.dgf(161832);
            this.changePasswordButton.Size = new System.Drawing.Size(75, 23);
            this.changePasswordButton.TabIndex = 1;
            this.changePasswordButton.Text = StringLookup.dgf(161797);
            this.changePasswordButton.UseVisualStyleBackColor = true;
            this.changePasswordButton.Click += new System.EventHandler(this.ChangePasswordButton_Click);
            // 
            // loginButton
            // 
            this.loginButton.Location = new System.Drawing.Point(249, 94);
            this.loginButton.Name = StringLookup.dgf(161804);
            this.loginButton.Size = new System.Drawing.Size(75, 23);
            this.loginButton.TabIndex = 1;
            this.loginButton.Text = StringLookup.dgf(163652);
            this.loginButton.UseVisualStyleBackColor = true;
            this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
            // 
            // settingsTab
            // 
            this.settingsTab.Controls.Add(this.purgeCheckBox);
            this.settingsTab.Controls.Add(this.editParameterButton);
            this.settingsTab.Controls.Add(this.purgeThresholdUpDown);
            this.settingsTab.Controls.Add(this.purgeThresholdLabel);
            this.settingsTab.Controls.Add(this.newParameterButton);
            this.settingsTab.Controls.Add(this.intranetCheckBox);
            this.settingsTab.Controls.Add(this.saveEveryNthCheckBox);
            this.settingsTab.Controls.Add(this.removeAllButton);
            this.settingsTab.Controls.Add(this.addAllButton);
            this.settingsTab.Controls.Add(this.addButton);
            this.settingsTab.Controls.Add(this.removeButton);
            this.settingsTab.Controls.Add(this.databasePeriodUpDown);
            this.settingsTab.Controls.Add(this.periodNonEPUpDown);
            this.settingsTab.Controls.Add(this.periodLabel);
            this.settingsTab.Controls.Add(this.databasePeriodLabel);
            this.settingsTab.Controls.Add(this.availableParamsGroupBox);
            this.settingsTab.Controls.Add(this.paramsInUseGroupBox);
            this.settingsTab.Location = new System.Drawing.Point(4, 22);
            this.settingsTab.Name = StringLookup.dgf(161823);
            this.settingsTab.Padding = new System.Windows.Forms.Padding(3);
            this.settingsTab.Size = new System.Drawing.Size(493, 225);
            this.settingsTab.TabIndex = 0;
            this.settingsTab.Text = StringLookup.dgf(161902);
            this.settingsTab.UseVisualStyleBackColor = true;
            this.settingsTab.Resize += new System.EventHandler(this.settingsTab_Resize);
            // 
            // purgeCheckBox
            // 
            this.purgeCheckBox.AutoSize = true;
            this.purgeCheckBox.Location = new System.Drawing.Point(277, 27);
            this.purgeCheckBox.Name = StringLookup.dgf(161910);
            this.purgeCheckBox.Size = new System.Drawing.Size(87, 17);
            this.purgeCheckBox.TabIndex = 0;
            this.purgeCheckBox.Text = StringLookup.dgf(161856);
            this.purgeCheckBox.UseVisualStyleBackColor = true;
            this.purgeCheckBox.CheckedChanged += new System.EventHandler(this.purgeCheckBox_CheckedChanged);
            // 
            // editParameterButton
            // 
            this.editParameterButton.Location = new System.Drawing.Point(105, 107);
            this.editParameterButton.Name = StringLookup.dgf(161878);
            this.editParameterButton.Size = new System.Drawing.Size(75, 23);
            this.editParameterButton.TabIndex = 10;
            this.editParameterButton.Text = StringLookup.dgf(162214);
            this.editParameterButton.UseVisualStyleBackColor = true;
            this.editParameterButton.Click += new System.EventHandler(this.editParameterButton_Click);
            // 
            // purgeThresholdUpDown
            // 
            this.purgeThresholdUpDown.Location = new System.Drawing.Point(366, 55);
            this.purgeThresholdUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.purgeThresholdUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.purgeThresholdUpDown.Name = StringLookup.dgf(162217);
            this.purgeThresholdUpDown.Size = new System.Drawing.Size(75, 20);
            this.purgeThresholdUpDown.TabIndex = 1;
            this.purgeThresholdUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // purgeThresholdLabel
            // 
            this.purgeThresholdLabel.AutoSize = true;
            this.purgeThresholdLabel.Location = new System.Drawing.Point(276, 57);
            this.purgeThresholdLabel.Name = StringLookup.dgf(162182);
            this.purgeThresholdLabel.Size = new System.Drawing.Size(80, 13);
            this.purgeThresholdLabel.TabIndex = 2;
            this.purgeThresholdLabel.Text = StringLookup.dgf(162190);
            // 
            // newParameterButton
            // 
            this.newParameterButton.Location = new System.Drawing.Point(16, 107);
            this.newParameterButton.Name = StringLookup.dgf(162206);
            this.newParameterButton.Size = new System.Drawing.Size(75, 23);
            this.newParameterButton.TabIndex = 10;
            this.newParameterButton.Text = StringLookup.dgf(162281);
            this.newParameterButton.UseVisualStyleBackColor = true;
            this.newParameterButton.Click += new System.EventHandler(this.newParameterButton_Click);
            // 
            // intranetCheckBox
            // 
            this.intranetCheckBox.AutoSize = true;
            this.intranetCheckBox.Location = new System.Drawing.Point(6, 27);
            this.intranetCheckBox.Name = StringLookup.dgf(162291);
            this.intranetCheckBox.Size = new System.Drawing.Size(146, 17);
            this.intranetCheckBox.TabIndex = 0;
            this.intranetCheckBox.Text = StringLookup.dgf(162253);
            this.intranetCheckBox.UseVisualStyleBackColor = true;
            // 
            // saveEveryNthCheckBox
            // 
            this.saveEveryNthCheckBox.AutoSize = true;
            this.saveEveryNthCheckBox.Location = new System.Drawing.Point(6, 6);
            this.saveEveryNthCheckBox.Name = StringLookup.dgf(162086);
            this.saveEveryNthCheckBox.Size = new System.Drawing.Size(145, 17);
            this.saveEveryNthCheckBox.TabIndex = 0;
            this.saveEveryNthCheckBox.Text = StringLookup.dgf(162099);
            this.saveEveryNthCheckBox.UseVisualStyleBackColor = true;
            // 
            // removeAllButton
            // 
            this.removeAllButton.Location = new System.Drawing.Point(231, 163);
            this.removeAllButton.Name = StringLookup.dgf(162069);
            this.removeAllButton.Size = new System.Drawing.Size(30, 23);
            this.removeAllButton.TabIndex = 7;
            this.removeAllButton.Text = StringLookup.dgf(162151);
            this.removeAllButton.UseVisualStyleBackColor = true;
            this.removeAllButton.Click += new System.EventHandler(this.removeAllButton_Click);
            // 
            // addAllButton
            // 
            this.addAllButton.Location = new System.Drawing.Point(231, 192);
            this.addAllButton.Name = StringLookup.dgf(162146);
            this.addAllButton.Size = new System.Drawing.Size(30, 23);
            this.addAllButton.TabIndex = 8;
            this.addAllButton.Text = StringLookup.dgf(162167);
            this.addAllButton.UseVisualStyleBackColor = true;
            this.addAllButton.Click += new System.EventHandler(this.addAllButton_Click);
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(231, 134);
            this.addButton.Name = StringLookup.dgf(162162);
            this.addButton.Size = new System.Drawing.Size(30, 23);
            this.addButton.TabIndex = 6;
            this.addButton.Text = StringLookup.dgf(162116);
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.Location = new System.Drawing.Point(231, 105);
            this.removeButton.Name = StringLookup.dgf(162118);
            this.removeButton.Size = new System.Drawing.Size(30, 23);
            this.removeButton.TabIndex = 5;
            this.removeButton.Text = StringLookup.dgf(162133);
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // serverTab
            // 
            this.serverTab.Controls.Add(this.passwordTextBox2);
            this.serverTab.Controls.Add(this.passwordTextBox1);
            this.serverTab.Controls.Add(this.confirmPasswordLabel);
            this.serverTab.Controls.Add(this.serverPasswordLabel);
            this.serverTab.Controls.Add(this.serverPortLabel);
            this.serverTab.Controls.Add(this.passwordRequiredCheckBox);
            this.serverTab.Controls.Add(this.localConnectionsOnlyCheckBox);
            this.serverTab.Controls.Add(this.networkServerCheckBox);
            this.serverTab.Controls.Add(this.portUpDown);
            this.serverTab.Location = new System.Drawing.Point(4, 22);
            this.serverTab.Name = StringLookup.dgf(162135);
            this.serverTab.Padding = new System.Windows.Forms.Padding(3);
            this.serverTab.Size = new System.Drawing.Size(493, 225);
            this.serverTab.TabIndex = 1;
            this.serverTab.Text = StringLookup.dgf(162469);
            this.serverTab.UseVisualStyleBackColor = true;
            // 
            // passwordTextBox2
            // 
            this.passwordTextBox2.Location = new System.Drawing.Point(77, 103);
            this.passwordTextBox2.Name = StringLookup.dgf(162475);
            this.passwordTextBox2.Size = new System.Drawing.Size(100, 20);
            this.passwordTextBox2.TabIndex = 3;
            this.passwordTextBox2.UseSystemPasswordChar = true;
            // 
            // passwordTextBox1
            // 
            this.passwordTextBox1.Location = new System.Drawing.Point(77, 77);
            this.passwordTextBox1.Name = StringLookup.dgf(162434);
            this.passwordTextBox1.Size = new System.Drawing.Size(100, 20);
            this.passwordTextBox1.TabIndex = 3;
            this.passwordTextBox1.UseSystemPasswordChar = true;
            // 
            // confirmPasswordLabel
            // 
            this.confirmPasswordLabel.AutoSize = true;
            this.confirmPasswordLabel.Location = new System.Drawing.Point(7, 106);
            this.confirmPasswordLabel.Name = StringLookup.dgf(162457);
            this.confirmPasswordLabel.Size = new System.Drawing.Size(42, 13);
            this.confirmPasswordLabel.TabIndex = 2;
            this.confirmPasswordLabel.Text = StringLookup.dgf(162528);
            // 
            // serverPasswordLabel
            // 
            this.serverPasswordLabel.AutoSize = true;
            this.serverPasswordLabel.Location = new System.Drawing.Point(7, 80);
            this.serverPasswordLabel.Name = StringLookup.dgf(162536);
            this.serverPasswordLabel.Size = new System.Drawing.Size(53, 13);
            this.serverPasswordLabel.TabIndex = 2;
            this.serverPasswordLabel.Text = StringLookup.dgf(162034);
            // 
            // serverPortLabel
            // 
            this.serverPortLabel.AutoSize = true;
            this.serverPortLabel.Location = new System.Drawing.Point(7, 131);
            this.serverPortLabel.Name = StringLookup.dgf(162551);
            this.serverPortLabel.Size = new System.Drawing.Size(64, 13);
            this.serverPortLabel.TabIndex = 2;
            this.serverPortLabel.Text = StringLookup.dgf(162558);
            // 
            // passwordRequiredCheckBox
            // 
            this.passwordRequiredCheckBox.AutoSize = true;
            this.passwordRequiredCheckBox.Location = new System.Drawing.Point(7, 53);
            this.passwordRequiredCheckBox.Name = StringLookup.dgf(162498);
            this.passwordRequiredCheckBox.Size = new System.Drawing.Size(111, 17);
            this.passwordRequiredCheckBox.TabIndex = 0;
            this.passwordRequiredCheckBox.Text = StringLookup.dgf(162521);
            this.passwordRequiredCheckBox.UseVisualStyleBackColor = true;
            this.passwordRequiredCheckBox.CheckedChanged += new System.EventHandler(this.passwordRequiredCheckBox_CheckedChanged);
            // 
            // localConnectionsOnlyCheckBox
            // 
            this.localConnectionsOnlyCheckBox.AutoSize = true;
            this.localConnectionsOnlyCheckBox.Location = new System.Drawing.Point(7, 30);
            this.localConnectionsOnlyCheckBox.Name = StringLookup.dgf(162346);
            this.localConnectionsOnlyCheckBox.Size = new System.Drawing.Size(135, 17);
            this.localConnectionsOnlyCheckBox.TabIndex = 0;
            this.localConnectionsOnlyCheckBox.Text = StringLookup.dgf(162310);
            this.localConnectionsOnlyCheckBox.UseVisualStyleBackColor = true;
            // 
            // networkServerCheckBox
            // 
            this.networkServerCheckBox.AutoSize = true;
            this.networkServerCheckBox.Location = new System.Drawing.Point(7, 7);
            this.networkServerCheckBox.Name = StringLookup.dgf(162333);
            this.networkServerCheckBox.Size = new System.Drawing.Size(126, 17);
            this.networkServerCheckBox.TabIndex = 0;
            this.networkServerCheckBox.Text = StringLookup.dgf(162410);
            this.networkServerCheckBox.UseVisualStyleBackColor = true;
            this.networkServerCheckBox.CheckedChanged += new System.EventHandler(this.networkServerCheckBox_CheckedChanged);
            // 
            // portUpDown
            // 
            this.portUpDown.Location = new System.Drawing.Point(77, 129);
            this.portUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.portUpDown.Name = StringLookup.dgf(162375);
            this.portUpDown.Size = new System.Drawing.Size(100, 20);
            this.portUpDown.TabIndex = 1;
            // 
            // powerMeterTab
            // 
            this.powerMeterTab.Controls.Add(this.periodGroupBox);
            this.powerMeterTab.Controls.Add(this.powerMeterGroupBox);
            this.powerMeterTab.Location = new System.Drawing.Point(4, 22);
            this.powerMeterTab.Name = StringLookup.dgf(162384);
            this.powerMeterTab.Size = new System.Drawing.Size(493, 225);
            this.powerMeterTab.TabIndex = 3;
            this.powerMeterTab.Text = StringLookup.dgf(162722);
            this.powerMeterTab.UseVisualStyleBackColor = true;
            // 
            // periodGroupBox
            // 
            this.periodGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.periodGroupBox.Controls.Add(this.powerMeterPeriodUpDown);
            this.periodGroupBox.Controls.Add(this.powerMeterPeriodLabel);
            this.periodGroupBox.Controls.Add(this.usePowerMeterPeriodCheckBox);
            this.periodGroupBox.Location = new System.Drawing.Point(250, 3);
            this.periodGroupBox.Name = StringLookup.dgf(162742);
            this.periodGroupBox.Size = new System.Drawing.Size(241, 219);
            this.periodGroupBox.TabIndex = 15;
            this.periodGroupBox.TabStop = false;
            this.periodGroupBox.Text = StringLookup.dgf(162744);
            // 
            // powerMeterPeriodLabel
            // 
            this.powerMeterPeriodLabel.AutoSize = true;
            this.powerMeterPeriodLabel.Enabled = false;
            this.powerMeterPeriodLabel.Location = new System.Drawing.Point(8, 25);
            this.powerMeterPeriodLabel.Name = StringLookup.dgf(162718);
            this.powerMeterPeriodLabel.Size = new System.Drawing.Size(70, 13);
            this.powerMeterPeriodLabel.TabIndex = 6;
            this.powerMeterPeriodLabel.Text = StringLookup.dgf(160606);
            // 
            // powerMeterGroupBox
            // 
            this.powerMeterGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.powerMeterGroupBox.Controls.Add(this.sensorZeroButton);
            this.powerMeterGroupBox.Controls.Add(this.channelComboBox);
            this.powerMeterGroupBox.Controls.Add(this.portComboBox);
            this.powerMeterGroupBox.Controls.Add(this.typeComboBox);
            this.powerMeterGroupBox.Controls.Add(this.newLineComboBox);
            this.powerMeterGroupBox.Controls.Add(this.channelLabel);
            this.powerMeterGroupBox.Controls.Add(this.typeLabel);
            this.powerMeterGroupBox.Controls.Add(this.openPortButton);
            this.powerMeterGroupBox.Controls.Add(this.newLineLabel);
            this.powerMeterGroupBox.Controls.Add(this.portLabel);
            this.powerMeterGroupBox.Controls.Add(this.usePowerMeterCheckBox);
            this.powerMeterGroupBox.Controls.Add(this.serialNumberLabel);
            this.powerMeterGroupBox.Controls.Add(this.modelNameLabel);
            this.powerMeterGroupBox.Controls.Add(this.led2);
            this.powerMeterGroupBox.Location = new System.Drawing.Point(3, 3);
            this.powerMeterGroupBox.Name = StringLookup.dgf(162804);
            this.powerMeterGroupBox.Size = new System.Drawing.Size(241, 219);
            this.powerMeterGroupBox.TabIndex = 13;
            this.powerMeterGroupBox.TabStop = false;
            this.powerMeterGroupBox.Text = StringLookup.dgf(162814);
            // 
            // sensorZeroButton
            // 
            this.sensorZeroButton.Enabled = false;
            this.sensorZeroButton.Location = new System.Drawing.Point(119, 131);
            this.sensorZeroButton.Name = StringLookup.dgf(162607);
            this.sensorZeroButton.Size = new System.Drawing.Size(105, 23);
            this.sensorZeroButton.TabIndex = 23;
            this.sensorZeroButton.Text = StringLookup.dgf(162564);
            this.sensorZeroButton.UseVisualStyleBackColor = true;
            this.sensorZeroButton.Click += new System.EventHandler(this.sensorZeroButton_Click);
            // 
            // channelComboBox
            // 
            this.channelComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.channelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.channelComboBox.Enabled = false;
            this.channelComboBox.FormattingEnabled = true;
            this.channelComboBox.Items.AddRange(new object[] {
            StringLookup.dgf(162569),
            StringLookup.dgf(162571),
            StringLookup.dgf(162581)});
            this.channelComboBox.Location = new System.Drawing.Point(71, 74);
            this.channelComboBox.Name = StringLookup.dgf(162579);
            this.channelComboBox.Size = new System.Drawing.Size(164, 21);
            this.channelComboBox.TabIndex = 20;
            // 
            // portComboBox
            // 
            this.portComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.portComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.portComboBox.Enabled = false;
            this.portComboBox.FormattingEnabled = true;
            this.portComboBox.Location = new System.Drawing.Point(71, 20);
            this.portComboBox.Name = StringLookup.dgf(162677);
            this.portComboBox.Size = new System.Drawing.Size(164, 21);
            this.portComboBox.Sorted = true;
            this.portComboBox.TabIndex = 19;
            // 
            // typeComboBox
            // 
            this.typeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeComboBox.Enabled = false;
            this.typeComboBox.FormattingEnabled = true;
            this.typeComboBox.Items.AddRange(new object[] {
            StringLookup.dgf(162636),
            StringLookup.dgf(162646),
            StringLookup.dgf(162650),
            StringLookup.dgf(156835),
            StringLookup.dgf(156842),
            StringLookup.dgf(156851),
            StringLookup.dgf(156805),
            StringLookup.dgf(156808)});
            this.typeComboBox.Location = new System.Drawing.Point(71, 47);
            this.typeComboBox.Name = StringLookup.dgf(156830);
            this.typeComboBox.Size = new System.Drawing.Size(164, 21);
            this.typeComboBox.TabIndex = 18;
            this.typeComboBox.SelectedIndexChanged += new System.EventHandler(this.PowerMeterTypeComboBoxSelectedIndexChanged);
            // 
            // newLineComboBox
            // 
            this.newLineComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.newLineComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.newLineComboBox.Enabled = false;
            this.newLineComboBox.FormattingEnabled = true;
            this.newLineComboBox.Location = new System.Drawing.Point(71, 101);
            this.newLineComboBox.Name = StringLookup.dgf(156917);
            this.newLineComboBox.Size = new System.Drawing.Size(164, 21);
            this.newLineComboBox.TabIndex = 21;
            // 
            // channelLabel
            // 
            this.channelLabel.AutoSize = true;
            this.channelLabel.Enabled = false;
            this.channelLabel.Location = new System.Drawing.Point(8, 77);
            this.channelLabel.Name = StringLookup.dgf(156874);
            this.channelLabel.Size = new System.Drawing.Size(46, 13);
            this.channelLabel.TabIndex = 16;
            this.channelLabel.Text = StringLookup.dgf(156705);
            // 
            // typeLabel
            // 
            this.typeLabel.AutoSize = true;
            this.typeLabel.Enabled = false;
            this.typeLabel.Location = new System.Drawing.Point(8, 50);
            this.typeLabel.Name = StringLookup.dgf(156713);
            this.typeLabel.Size = new System.Drawing.Size(31, 13);
            this.typeLabel.TabIndex = 17;
            this.typeLabel.Text = StringLookup.dgf(156677);
            // 
            // openPortButton
            // 
            this.openPortButton.Enabled = false;
            this.openPortButton.Location = new System.Drawing.Point(8, 131);
            this.openPortButton.Name = StringLookup.dgf(156674);
            this.openPortButton.Size = new System.Drawing.Size(105, 23);
            this.openPortButton.TabIndex = 22;
            this.openPortButton.Text = StringLookup.dgf(156703);
            this.openPortButton.UseVisualStyleBackColor = true;
            this.openPortButton.Click += new System.EventHandler(this.openPortButton_Click);
            // 
            // newLineLabel
            // 
            this.newLineLabel.AutoSize = true;
            this.newLineLabel.Enabled = false;
            this.newLineLabel.Location = new System.Drawing.Point(8, 104);
            this.newLineLabel.Name = StringLookup.dgf(156783);
            this.newLineLabel.Size = new System.Drawing.Size(57, 13);
            this.newLineLabel.TabIndex = 15;
            this.newLineLabel.Text = StringLookup.dgf(156737);
            // 
            // portLabel
            // 
            this.portLabel.AutoSize = true;
            this.portLabel.Enabled = false;
            this.portLabel.Location = new System.Drawing.Point(8, 24);
            this.portLabel.Name = StringLookup.dgf(156756);
            this.portLabel.Size = new System.Drawing.Size(52, 13);
            this.portLabel.TabIndex = 14;
            this.portLabel.Text = StringLookup.dgf(157088);
            // 
            // usePowerMeterCheckBox
            // 
            this.usePowerMeterCheckBox.AutoSize = true;
            this.usePowerMeterCheckBox.Location = new System.Drawing.Point(8, 0);
            this.usePowerMeterCheckBox.Name = StringLookup.dgf(157097);
            this.usePowerMeterCheckBox.Size = new System.Drawing.Size(146, 17);
            this.usePowerMeterCheckBox.TabIndex = 13;
            this.usePowerMeterCheckBox.Text = StringLookup.dgf(157063);
            this.usePowerMeterCheckBox.UseVisualStyleBackColor = true;
            this.usePowerMeterCheckBox.CheckedChanged += new System.EventHandler(this.usePowerMeterCheckBox_CheckedChanged);
            // 
            // serialNumberLabel
            // 
            this.serialNumberLabel.AutoSize = true;
            this.serialNumberLabel.Enabled = false;
            this.serialNumberLabel.Location = new System.Drawing.Point(44, 177);
            this.serialNumberLabel.Name = StringLookup.dgf(157080);
            this.serialNumberLabel.Size = new System.Drawing.Size(35, 13);
            this.serialNumberLabel.TabIndex = 12;
            this.serialNumberLabel.Text = StringLookup.dgf(162551);
            // 
            // modelNameLabel
            // 
            this.modelNameLabel.AutoSize = true;
            this.modelNameLabel.Enabled = false;
            this.modelNameLabel.Location = new System.Drawing.Point(44, 160);
            this.modelNameLabel.Name = StringLookup.dgf(157163);
            this.modelNameLabel.Size = new System.Drawing.Size(35, 13);
            this.modelNameLabel.TabIndex = 11;
            this.modelNameLabel.Text = StringLookup.dgf(162551);
            // 
            // led2
            // 
            this.led2.Image = ((System.Drawing.Image)(resources.GetObject(StringLookup.dgf(157121))));
            this.led2.Location = new System.Drawing.Point(8, 160);
            this.led2.Name = StringLookup.dgf(157149);
            this.led2.Size = new System.Drawing.Size(30, 30);
            this.led2.State = DraveLia.Led.LedState.Off;
            this.led2.TabIndex = 10;
            this.led2.TabStop = false;
            // 
            // dataDownloadTab
            // 
            this.dataDownloadTab.Controls.Add(this.logFilePath);
            this.dataDownloadTab.Controls.Add(this.logFilePathLabel);
            this.dataDownloadTab.Controls.Add(this.logFileListView);
            this.dataDownloadTab.Controls.Add(this.openLogFolderButton);
            this.dataDownloadTab.Controls.Add(this.compactDatabaseButton);
            this.dataDownloadTab.Controls.Add(this.goOfflineButton);
            this.dataDownloadTab.Controls.Add(this.deleteSystemButton);
            this.dataDownloadTab.Controls.Add(this.downloadDataButton);
            this.dataDownloadTab.Controls.Add(this.startStopButton);
            this.dataDownloadTab.Location = new System.Drawing.Point(4, 22);
            this.dataDownloadTab.Name = StringLookup.dgf(156963);
            this.dataDownloadTab.Size = new System.Drawing.Size(493, 225);
            this.dataDownloadTab.TabIndex = 5;
            this.dataDownloadTab.Text = StringLookup.dgf(156978);
            this.dataDownloadTab.UseVisualStyleBackColor = true;
            // 
            // logFilePath
            // 
            this.logFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logFilePath.BackColor = System.Drawing.SystemColors.Window;
            this.logFilePath.Location = new System.Drawing.Point(50, 201);
            this.logFilePath.Name = StringLookup.dgf(156987);
            this.logFilePath.ReadOnly = true;
            this.logFilePath.Size = new System.Drawing.Size(344, 20);
            this.logFilePath.TabIndex = 12;
            // 
            // logFilePathLabel
            // 
            this.logFilePathLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.logFilePathLabel.AutoSize = true;
            this.logFilePathLabel.Location = new System.Drawing.Point(3, 204);
            this.logFilePathLabel.Name = StringLookup.dgf(156938);
            this.logFilePathLabel.Size = new System.Drawing.Size(41, 13);
            this.logFilePathLabel.TabIndex = 11;
            this.logFilePathLabel.Text = StringLookup.dgf(156959);
            // 
            // logFileListView
            // 
            this.logFileListView.AllowColumnReorder = true;
            this.logFileListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logFileListView.DoubleClickActivation = false;
            this.logFileListView.FullRowSelect = true;
            this.logFileListView.GridLines = true;
            this.logFileListView.HideSelection = false;
            this.logFileListView.Location = new System.Drawing.Point(4, 4);
            this.logFileListView.Name = StringLookup.dgf(157024);
            this.logFileListView.Size = new System.Drawing.Size(390, 191);
            this.logFileListView.TabIndex = 10;
            this.logFileListView.UseCompatibleStateImageBehavior = false;
            this.logFileListView.View = System.Windows.Forms.View.Details;
            // 
            // openLogFolderButton
            // 
            this.openLogFolderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.openLogFolderButton.Location = new System.Drawing.Point(400, 199);
            this.openLogFolderButton.Name = StringLookup.dgf(157040);
            this.openLogFolderButton.Size = new System.Drawing.Size(90, 23);
            this.openLogFolderButton.TabIndex = 9;
            this.openLogFolderButton.Text = StringLookup.dgf(157004);
            this.openLogFolderButton.UseVisualStyleBackColor = true;
            this.openLogFolderButton.Click += new System.EventHandler(this.openLogFolderButton_Click);
            // 
            // compactDatabaseButton
            // 
            this.compactDatabaseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.compactDatabaseButton.Location = new System.Drawing.Point(400, 90);
            this.compactDatabaseButton.Name = StringLookup.dgf(157008);
            this.compactDatabaseButton.Size = new System.Drawing.Size(90, 23);
            this.compactDatabaseButton.TabIndex = 9;
            this.compactDatabaseButton.Text = StringLookup.dgf(157357);
            this.compactDatabaseButton.UseVisualStyleBackColor = true;
            this.compactDatabaseButton.Click += new System.EventHandler(this.compactDatabaseButton_Click);
            // 
            // downloadDataButton
            // 
            this.downloadDataButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.downloadDataButton.Enabled = false;
            this.downloadDataButton.Location = new System.Drawing.Point(400, 119);
            this.downloadDataButton.Name = StringLookup.dgf(157365);
            this.downloadDataButton.Size = new System.Drawing.Size(90, 23);
            this.downloadDataButton.TabIndex = 9;
            this.downloadDataButton.Text = StringLookup.dgf(157316);
            this.downloadDataButton.UseVisualStyleBackColor = true;
            this.downloadDataButton.Click += new System.EventHandler(this.downloadDataButton_Click);
            // 
            // startStopButton
            // 
            this.startStopButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.startStopButton.Location = new System.Drawing.Point(400, 3);
            this.startStopButton.Name = StringLookup.dgf(157322);
            this.startStopButton.Size = new System.Drawing.Size(90, 23);
            this.startStopButton.TabIndex = 9;
            this.startStopButton.Text = StringLookup.dgf(157415);
            this.startStopButton.UseVisualStyleBackColor = true;
            this.startStopButton.Click += new System.EventHandler(this.startStopButton_Click);
            // 
            // cwPage
            // 
            this.cwPage.Controls.Add(this.cwListView);
            this.cwPage.Location = new System.Drawing.Point(4, 22);
            this.cwPage.Name = StringLookup.dgf(157423);
            this.cwPage.Size = new System.Drawing.Size(493, 225);
            this.cwPage.TabIndex = 8;
            this.cwPage.Text = StringLookup.dgf(157427);
            this.cwPage.UseVisualStyleBackColor = true;
            // 
            // cwListView
            // 
            this.cwListView.AllowColumnReorder = true;
            this.cwListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cwListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cwTimeColumn,
            this.cwMainColumn,
            this.cwKeyColumn});
            this.cwListView.DoubleClickActivation = false;
            this.cwListView.FullRowSelect = true;
            this.cwListView.GridLines = true;
            this.cwListView.HideSelection = false;
            this.cwListView.Location = new System.Drawing.Point(3, 3);
            this.cwListView.Name = StringLookup.dgf(157432);
            this.cwListView.Size = new System.Drawing.Size(487, 219);
            this.cwListView.TabIndex = 0;
            this.cwListView.UseCompatibleStateImageBehavior = false;
            this.cwListView.View = System.Windows.Forms.View.Details;
            // 
            // cwTimeColumn
            // 
            this.cwTimeColumn.Text = StringLookup.dgf(157389);
            // 
            // cwMainColumn
            // 
            this.cwMainColumn.Text = StringLookup.dgf(157399);
            // 
            // cwKeyColumn
            // 
            this.cwKeyColumn.Text = StringLookup.dgf(157406);
            // 
            // ipSettings
            // 
            this.ipSettings.Controls.Add(this.dhcpControl);
            this.ipSettings.Location = new System.Drawing.Point(4, 22);
            this.ipSettings.Name = StringLookup.dgf(157222);
            this.ipSettings.Size = new System.Drawing.Size(493, 225);
            this.ipSettings.TabIndex = 7;
            this.ipSettings.Text = StringLookup.dgf(157226);
            this.ipSettings.UseVisualStyleBackColor = true;
            // 
            // dhcpControl
            // 
            this.dhcpControl.Location = new System.Drawing.Point(0, 2);
            this.dhcpControl.Margin = new System.Windows.Forms.Padding(4);
            this.dhcpControl.Name = StringLookup.dgf(157239);
            this.dhcpControl.Size = new System.Drawing.Size(495, 223);
            this.dhcpControl.TabIndex = 1;
            // 
            // miscTab
            // 
            this.miscTab.Controls.Add(this.zeroGroupBox);
            this.miscTab.Controls.Add(this.optionsGroupBox);
            this.miscTab.Controls.Add(this.groupBox3);
            this.miscTab.Controls.Add(this.displayGroupBox);
            this.miscTab.Location = new System.Drawing.Point(4, 22);
            this.miscTab.Name = StringLookup.dgf(157243);
            this.miscTab.Size = new System.Drawing.Size(493, 225);
            this.miscTab.TabIndex = 2;
            this.miscTab.Text = StringLookup.dgf(157194);
            this.miscTab.UseVisualStyleBackColor = true;
            // 
            // zeroGroupBox
            // 
            this.zeroGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.zeroGroupBox.Controls.Add(this.zeroIsMuRadioButton);
            this.zeroGroupBox.Controls.Add(this.zeroIsStdevRadioButton);
            this.zeroGroupBox.Location = new System.Drawing.Point(247, 4);
            this.zeroGroupBox.Name = StringLookup.dgf(157202);
            this.zeroGroupBox.Size = new System.Drawing.Size(241, 70);
            this.zeroGroupBox.TabIndex = 2;
            this.zeroGroupBox.TabStop = false;
            this.zeroGroupBox.Text = StringLookup.dgf(157284);
            // 
            // zeroIsMuRadioButton
            // 
            this.zeroIsMuRadioButton.AutoSize = true;
            this.zeroIsMuRadioButton.Location = new System.Drawing.Point(7, 43);
            this.zeroIsMuRadioButton.Name = StringLookup.dgf(157289);
            this.zeroIsMuRadioButton.Size = new System.Drawing.Size(122, 17);
            this.zeroIsMuRadioButton.TabIndex = 0;
            this.zeroIsMuRadioButton.TabStop = true;
            this.zeroIsMuRadioButton.Text = StringLookup.dgf(157252);
            this.zeroIsMuRadioButton.UseVisualStyleBackColor = true;
            // 
            // zeroIsStdevRadioButton
            // 
            this.zeroIsStdevRadioButton.AutoSize = true;
            this.zeroIsStdevRadioButton.Location = new System.Drawing.Point(7, 20);
            this.zeroIsStdevRadioButton.Name = StringLookup.dgf(157265);
            this.zeroIsStdevRadioButton.Size = new System.Drawing.Size(73, 17);
            this.zeroIsStdevRadioButton.TabIndex = 0;
            this.zeroIsStdevRadioButton.TabStop = true;
            this.zeroIsStdevRadioButton.Text = StringLookup.dgf(157614);
            this.zeroIsStdevRadioButton.UseVisualStyleBackColor = true;
            // 
            // optionsGroupBox
            // 
            this.optionsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.optionsGroupBox.Controls.Add(this.saveLayoutButton);
            this.optionsGroupBox.Controls.Add(this.restoreLayoutButton);
            this.optionsGroupBox.Controls.Add(this.extraOptionCheckBox);
            this.optionsGroupBox.Controls.Add(this.enableContextMenuCheckBox);
            this.optionsGroupBox.Location = new System.Drawing.Point(247, 80);
            this.optionsGroupBox.Name = StringLookup.dgf(157617);
            this.optionsGroupBox.Size = new System.Drawing.Size(241, 142);
            this.optionsGroupBox.TabIndex = 1;
            this.optionsGroupBox.TabStop = false;
            this.optionsGroupBox.Text = StringLookup.dgf(157627);
            // 
            // saveLayoutButton
            // 
            this.saveLayoutButton.Location = new System.Drawing.Point(84, 66);
            this.saveLayoutButton.Name = StringLookup.dgf(157577);
            this.saveLayoutButton.Size = new System.Drawing.Size(75, 23);
            this.saveLayoutButton.TabIndex = 1;
            this.saveLayoutButton.Text = StringLookup.dgf(157671);
            this.saveLayoutButton.UseVisualStyleBackColor = true;
            this.saveLayoutButton.Click += new System.EventHandler(this.saveLayoutButton_Click);
            // 
            // restoreLayoutButton
            // 
            this.restoreLayoutButton.Location = new System.Drawing.Point(84, 95);
            this.restoreLayoutButton.Name = StringLookup.dgf(157679);
            this.restoreLayoutButton.Size = new System.Drawing.Size(75, 23);
            this.restoreLayoutButton.TabIndex = 1;
            this.restoreLayoutButton.Text = StringLookup.dgf(157632);
            this.restoreLayoutButton.UseVisualStyleBackColor = true;
            this.restoreLayoutButton.Click += new System.EventHandler(this.restoreLayoutButton_Click);
            // 
            // enableContextMenuCheckBox
            // 
            this.enableContextMenuCheckBox.AutoSize = true;
            this.enableContextMenuCheckBox.Location = new System.Drawing.Point(7, 43);
            this.enableContextMenuCheckBox.Name = StringLookup.dgf(157643);
            this.enableContextMenuCheckBox.Size = new System.Drawing.Size(144, 17);
            this.enableContextMenuCheckBox.TabIndex = 0;
            this.enableContextMenuCheckBox.Text = StringLookup.dgf(157486);
            this.enableContextMenuCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox3.Controls.Add(this.confirmThermaTrackCheckBox);
            this.groupBox3.Controls.Add(this.confirmPulsingCheckBox);
            this.groupBox3.Controls.Add(this.confirmDiodesCheckBox);
            this.groupBox3.Controls.Add(this.confirmShutterCheckBox);
            this.groupBox3.Location = new System.Drawing.Point(0, 80);
            this.groupBox3.Name = StringLookup.dgf(157440);
            this.groupBox3.Size = new System.Drawing.Size(241, 142);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = StringLookup.dgf(157450);
            // 
            // confirmThermaTrackCheckBox
            // 
            this.confirmThermaTrackCheckBox.AutoSize = true;
            this.confirmThermaTrackCheckBox.Location = new System.Drawing.Point(7, 89);
            this.confirmThermaTrackCheckBox.Name = StringLookup.dgf(157464);
            this.confirmThermaTrackCheckBox.Size = new System.Drawing.Size(133, 17);
            this.confirmThermaTrackCheckBox.TabIndex = 0;
            this.confirmThermaTrackCheckBox.Text = StringLookup.dgf(157555);
            this.confirmThermaTrackCheckBox.UseVisualStyleBackColor = true;
            // 
            // confirmPulsingCheckBox
            // 
            this.confirmPulsingCheckBox.AutoSize = true;
            this.confirmPulsingCheckBox.Location = new System.Drawing.Point(7, 66);
            this.confirmPulsingCheckBox.Name = StringLookup.dgf(157512);
            this.confirmPulsingCheckBox.Size = new System.Drawing.Size(75, 17);
            this.confirmPulsingCheckBox.TabIndex = 0;
            this.confirmPulsingCheckBox.Text = StringLookup.dgf(155815);
            this.confirmPulsingCheckBox.UseVisualStyleBackColor = true;
            // 
            // confirmDiodesCheckBox
            // 
            this.confirmDiodesCheckBox.AutoSize = true;
            this.confirmDiodesCheckBox.Location = new System.Drawing.Point(7, 43);
            this.confirmDiodesCheckBox.Name = StringLookup.dgf(155818);
            this.confirmDiodesCheckBox.Size = new System.Drawing.Size(74, 17);
            this.confirmDiodesCheckBox.TabIndex = 0;
            this.confirmDiodesCheckBox.Text = StringLookup.dgf(155776);
            this.confirmDiodesCheckBox.UseVisualStyleBackColor = true;
            // 
            // confirmShutterCheckBox
            // 
            this.confirmShutterCheckBox.AutoSize = true;
            this.confirmShutterCheckBox.Location = new System.Drawing.Point(7, 20);
            this.confirmShutterCheckBox.Name = StringLookup.dgf(155786);
            this.confirmShutterCheckBox.Size = new System.Drawing.Size(87, 17);
            this.confirmShutterCheckBox.TabIndex = 0;
            this.confirmShutterCheckBox.Text = StringLookup.dgf(155873);
            this.confirmShutterCheckBox.UseVisualStyleBackColor = true;
            // 
            // displayGroupBox
            // 
            this.displayGroupBox.Controls.Add(this.multipleTabsRadioButton);
            this.displayGroupBox.Controls.Add(this.singleTabRadioButton);
            this.displayGroupBox.Controls.Add(this.alwaysOnTopCheckBox);
            this.displayGroupBox.Location = new System.Drawing.Point(0, 4);
            this.displayGroupBox.Name = StringLookup.dgf(155894);
            this.displayGroupBox.Size = new System.Drawing.Size(241, 70);
            this.displayGroupBox.TabIndex = 0;
            this.displayGroupBox.TabStop = false;
            this.displayGroupBox.Text = StringLookup.dgf(155896);
            // 
            // updateTab
            // 
            this.updateTab.Controls.Add(this.guiWebpageButton);
            this.updateTab.Controls.Add(this.checkForUpdateButton);
            this.updateTab.Controls.Add(this.ignoreOldLogFilesCheckBox);
            this.updateTab.Location = new System.Drawing.Point(4, 22);
            this.updateTab.Name = StringLookup.dgf(155852);
            this.updateTab.Size = new System.Drawing.Size(493, 225);
            this.updateTab.TabIndex = 6;
            this.updateTab.Text = StringLookup.dgf(155858);
            this.updateTab.UseVisualStyleBackColor = true;
            // 
            // guiWebpageButton
            // 
            this.guiWebpageButton.Image = ((System.Drawing.Image)(resources.GetObject(StringLookup.dgf(155865))));
            this.guiWebpageButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.guiWebpageButton.Location = new System.Drawing.Point(154, 87);
            this.guiWebpageButton.Name = StringLookup.dgf(155696);
            this.guiWebpageButton.Size = new System.Drawing.Size(190, 50);
            this.guiWebpageButton.TabIndex = 29;
            this.guiWebpageButton.Text = StringLookup.dgf(155649);
            this.guiWebpageButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.guiWebpageButton.UseVisualStyleBackColor = true;
            this.guiWebpageButton.Click += new System.EventHandler(this.guiWebpageButton_Click);
            // 
            // checkForUpdateButton
            // 
            this.checkForUpdateButton.Location = new System.Drawing.Point(11, 34);
            this.checkForUpdateButton.Name = StringLookup.dgf(155667);
            this.checkForUpdateButton.Size = new System.Drawing.Size(75, 23);
            this.checkForUpdateButton.TabIndex = 2;
            this.checkForUpdateButton.Text = StringLookup.dgf(155746);
            this.checkForUpdateButton.UseVisualStyleBackColor = true;
            this.checkForUpdateButton.Click += new System.EventHandler(this.checkForUpdateButton_Click);
            // 
            // ignoreOldLogFilesCheckBox
            // 
            this.ignoreOldLogFilesCheckBox.AutoSize = true;
            this.ignoreOldLogFilesCheckBox.Location = new System.Drawing.Point(11, 11);
            this.ignoreOldLogFilesCheckBox.Name = StringLookup.dgf(155764);
            this.ignoreOldLogFilesCheckBox.Size = new System.Drawing.Size(206, 17);
            this.ignoreOldLogFilesCheckBox.TabIndex = 4;
            this.ignoreOldLogFilesCheckBox.Text = StringLookup.dgf(155719);
            this.ignoreOldLogFilesCheckBox.UseVisualStyleBackColor = true;
            // 
            // extraOptionCheckBox
            // 
            this.extraOptionCheckBox.AutoSize = true;
            this.extraOptionCheckBox.Location = new System.Drawing.Point(7, 20);
            this.extraOptionCheckBox.Name = StringLookup.dgf(156077);
            this.extraOptionCheckBox.Size = new System.Drawing.Size(172, 17);
            this.extraOptionCheckBox.TabIndex = 0;
            this.extraOptionCheckBox.Text = StringLookup.dgf(156094);
            this.extraOptionCheckBox.UseVisualStyleBackColor = true;
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(524, 310);
            this.Controls.Add(this.helpPictureBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.tabControl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringLookup.dgf(156051))));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(540, 348);
            this.Name = StringLookup.dgf(156134);
            this.Text = StringLookup.dgf(156139);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
            this.Load += new System.EventHandler(this.SettingsForm_Load);
            this.Shown += new System.EventHandler(this.SettingsForm_Shown);
            this.availableParamsGroupBox.ResumeLayout(false);
            this.paramsInUseGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.databasePeriodUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.periodNonEPUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.powerMeterPeriodUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpPictureBox)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.passwordTab.ResumeLayout(false);
            this.passwordTab.PerformLayout();
            this.settingsTab.ResumeLayout(false);
            this.settingsTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.purgeThresholdUpDown)).EndInit();
            this.serverTab.ResumeLayout(false);
            this.serverTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portUpDown)).EndInit();
            this.powerMeterTab.ResumeLayout(false);
            this.periodGroupBox.ResumeLayout(false);
            this.periodGroupBox.PerformLayout();
            this.powerMeterGroupBox.ResumeLayout(false);
            this.powerMeterGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.led2)).EndInit();
            this.dataDownloadTab.ResumeLayout(false);
            this.dataDownloadTab.PerformLayout();
            this.cwPage.ResumeLayout(false);
            this.ipSettings.ResumeLayout(false);
            this.miscTab.ResumeLayout(false);
            this.zeroGroupBox.ResumeLayout(false);
            this.zeroGroupBox.PerformLayout();
            this.optionsGroupBox.ResumeLayout(false);
            this.optionsGroupBox.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.displayGroupBox.ResumeLayout(false);
            this.displayGroupBox.PerformLayout();
            this.updateTab.ResumeLayout(false);
            this.updateTab.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// CloseSettingsForm uses this to call itself again on the UI thread through Invoke.
        /// </summary>
        private delegate void CloseFormDelegate();
    }
}
