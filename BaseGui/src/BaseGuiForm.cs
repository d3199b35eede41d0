/*
 * Main window of the device GUI. The constructor reads connection settings from the registry,
 * creates its own DataLogger or borrows the parent form's, and subscribes to its connection, data,
 * serial-number, power-meter, notification and access-level events. The oneSecondTimer tick drives
 * everything else. It runs a staged shutdown that waits for worker threads before closing the port
 * and database, shows and hides hover-delayed context menus and deferred message boxes, and once
 * connected runs at most one background task per tick from a priority chain. The release-check
 * state machine and the FPGA build check set flags that UpdateFaultDisplay shows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using CommsLibrary;
using Outlook = Microsoft.Office.Interop.Outlook;
using Excel = Microsoft.Office.Interop.Excel;
using System.DirectoryServices;
using Microsoft.WindowsAzure.StorageClient;
using System.IO.Compression;

using DraveLia;
using SendReceive;

namespace BaseGui
{
	[ClassInterface(ClassInterfaceType.None)]
	public partial class BaseGuiForm : GuiChildForm, _BaseGuiForm
	{
		private const string DefaultLogFileName = "LogData.sdf";
		internal TelnetServer TelnetHost;
		private SerialCom serialCom;
		private DataLoggerCommandPrompt commandPrompt;
		public DataLogger dataLogger;
		/// <summary>
		/// Set only when the form is built as a child window; the child then uses the parent's
		/// DataLogger instead of creating one.
		/// </summary>
		protected BaseGuiForm parentGuiForm;
		public int portNumber;
		public string ipAddress;
		private string primaryIpAddress;
		private string alternateAddress;
		private string lastEthernetAddress;
		private bool connectionPending;
		public Image lockedImage;
		public Image unlockedImage;
		protected bool closing;
		protected DateTime lastFaultTimestamp;
		protected DateTime lastWarningTimestamp;
		protected bool lastFaultDetected;
		protected bool lastWarningDetected;
		protected internal int onNewDataRunning;
		internal bool HideOnClose;
		protected bool guiEnabledHeatbeat;
		protected bool guiLockedOutLaser;
		private bool heartbeatActive;
		protected bool displayLockoutLostMessage;
		private bool askUsePowerMeter;
		private bool pendingRefresh;
		private bool commandPending;
		private bool firmwareCheckEnabled;
		private bool connectionReady;
		private ConnectionStage connectionStage;
		private bool pendingDeviceCheck;
		private DataSource deviceStage;
		private bool clockCheckPending;
		protected bool formCleared;
		protected CheckMacAddressState checkMacAddressState;
		private WebServiceForm macCheckForm;
		private GuiUpdateForm guiUpdateForm;
		private SqlCeWrapper.Products lastProduct;
		private static string accessCode;
		private bool isLoaded;
		internal Regex detailsSearchRegex;
		private EthernetDiscoveryForm discoveryForm;
		private bool connectionFormOpen;
		protected int widthChangeWhenOpening;
		protected bool toradexUpgradeFormOpen;
		private bool isLoadingLayout;
		private bool pendingReconnect;
		internal bool alwaysOnTopPreference;
		protected bool settingsFormShown;
		private int borderOffset;
		public int headMajor;
		public int headMinor;
		public int headIteration;
		public int headBuild;
		public int fpgaMajor;
		public int fpgaMinor;
		public int osImageMajor;
		public int osImageMinor;
		public int osImageBeta;
		private bool faultsActive;
		private bool faultDisplayPending;
		private bool isReleaseCandidate;
		private bool graphEnabled;
		private bool mouseInsideMenu;
		private bool commandPromptEnabled;
		protected bool contextMenuEnable;
		protected int contextMenuVisible;
		protected int contextMenuHover;
		protected bool contextMenuShowOnRight;
		protected Control contextMenuControl;
		public bool restartGui;
		/// <summary>
		/// Backing delegate for the static GlobalNotification event, so it is shared by every
		/// instance of the form.
		/// </summary>
		private static DataChangedHandler globalNotifyHandler;
		/// <summary>
		/// These handlers are held in fields, so the exact delegate instances subscribed in the
		/// constructor stay reachable. The access-level handler is attached to a static DataLogger
		/// event, not to this form's logger.
		/// </summary>
		private DataLogger.ConnectionDelegate connectionHandler;
		private DataLogger.NewDataDelegate newDataHandler;
		private DataLogger.AccessLevelChangeDelegate accessLevelChangeHandler;
		/// <summary>Handler type of the product windows' accessLevelChangeEvent (VerdiGuiForm).</summary>
		public delegate void AccessLevelChangeDelegate(AccessLevel newAccessLevel);
		/// <summary>
		/// Current step of the background release check. It is advanced by ProcessUpgradeStage from
		/// the timer tick and forced to Finish by the upgrade button.
		/// </summary>
		private CloseState closeState;
		private SelberiaForm selberiaForm;
		/// <summary>
		/// Counts WaitForVersion polls and is reset to zero each time a new SelberiaForm is
		/// created.
		/// </summary>
		private int upgradeAttempts;

		private IContainer components;
		protected Button graphButton;
		protected Button connectionButton;
		protected Label connectionText2;
		protected Label connectionText1;
		protected Led connectionLed;
		protected Label keySwitchText;
		protected Led keySwitchLed;
		protected Button shutterButton;
		protected Label shutterText;
		protected Led shutterLed;
		protected TextBox faultsText;
		protected Led faultsLed;
		protected Button tileFormsButton;
		protected Button settingsButton;
		protected Button scriptButton;
		protected Button excelExportButton;
		protected Button commandPromptButton;
		public MyListView detailsListView;
		protected TerminalControl terminalTextBox;
		public Button epromToolButton;
		public Label versionLabel;
		protected Button emailAuthorButton;
		protected Button webPageButton;
		protected Button laserManualButton;
		protected PictureBox aboutTabPictureBox;
		private ToolTip toolTip;
		protected Label externalPowerText;
		protected Label copyrightLabel;
		public Button blogButton;
		protected CheckBox lockoutButton;
		private System.Windows.Forms.Timer refreshTimer;
		protected TextBox detailsSearchTextBox;
		public Button newGuiButton;
		protected Button softwareUpgradeButton;
		protected Button wrikeButton;
		protected PictureBox heartBeatPictureBox;
		protected Button laserDatasheetButton;
		private ContextMenuStrip contextMenu;
		private ToolStripMenuItem contextMenuOpenItem;
		private ToolStripMenuItem contextMenuCloseItem;

		private bool shutterInstalledState = true;
		internal DateTime LaserTime = DateTime.Now;
		internal DateTime lastDataTime = DateTime.Now;
		internal DateTime lastConnectTime = new DateTime(0);
		internal bool heartbeatEnabled = true;
		public string path = "";
		public string defaultSerialNumber = "";
		public bool searchForPort = true;
		public bool enableSearchForPort = true;
		public bool enableConnectionForm = true;
		public string executeOnExit = "";
		public bool autoConnect = true;
		protected string faultString = StringLookup.dgf(84806);
		protected string warningString = StringLookup.dgf(84806);
		protected string previousFaultString = "";
		protected string previousWarningString = "";
		protected string previousGuiWarningText = "";
		protected string lastFaultHistory = "";
		protected string lastWarningHistory = "";
		internal bool autoShowDetails = true;
		protected string shutterOpenText = StringLookup.dgf(84808);
		protected string shutterClosedText = StringLookup.dgf(84829);
		protected string shutterDisabledText = StringLookup.dgf(95404);
		public bool warnAboutMultipleConnections = true;
		protected int shutterStatus = -2;
		protected int shutterEnable = -2;
		protected AccessLevel heartbeatPictureBoxAccessLevel = AccessLevel.Production;
		protected string lockout = "";
		protected bool displayExternalPowerTextToolTip = true;
		protected bool checkForReleasedFirmwareEnable = true;
		protected bool restoreFormSizeOnStartup = true;
		internal string buildSuffix = "";
		protected bool restoreWindowsOnCustomerConnection = true;
		protected int heartbeatCounter = -1;
		protected string datasheetPath = "";
		protected string datasheetFolderPrefix = "";
		protected string datasheetPrefix = "";
		protected string datasheetSuffix = "";
		private DateTime lastDatasheetCheck = new DateTime(1900, 1, 1);
		protected int keySwitchStatus = -1;
		public string headVersion = "";
		public string headPcbaMajor = "";
		public string headPcbaMinor = "";
		protected bool hasFpga = true;
		protected string contextMenuText1 = "";
		protected string contextMenuText2 = "";
		protected string manualSection1 = "";
		protected string manualSection2 = "";
		public SortedDictionary<DateTime, NotificationDetails> laserEventLog = new SortedDictionary<DateTime, NotificationDetails>();

		/// <summary>
		/// Setting this always turns the shutter LED off. True re-enables the shutter button and
		/// leaves its text alone; false disables the button and replaces the shutter text with a
		/// fixed string.
		/// </summary>
		protected bool shutterInstalled
		{
			get
			{
				return shutterInstalledState;
			}
			set
			{
				shutterInstalledState = value;
				shutterLed.State = Led.LedState.Off;
				if (shutterInstalledState)
				{
					shutterButton.Enabled = true;
					return;
				}
				shutterButton.Enabled = false;
				shutterText.Text = StringLookup.dgf(84848);
			}
		}

		/// <summary>
		/// Lock-free subscription. Each accessor reads the current delegate, builds the combined or
		/// reduced list, and publishes it with Interlocked.CompareExchange only if no other thread
		/// swapped the field in between. Otherwise it retries from the newer value, so concurrent
		/// adds and removes are not lost.
		/// </summary>
		internal static event DataChangedHandler GlobalNotification
		{
			add
			{
				DataChangedHandler current = globalNotifyHandler;
				DataChangedHandler previous;
				do
				{
					previous = current;
					DataChangedHandler combined = (DataChangedHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref globalNotifyHandler, combined, previous);
				} while (current != previous);
			}
			remove
			{
				DataChangedHandler current = globalNotifyHandler;
				DataChangedHandler previous;
				do
				{
					previous = current;
					DataChangedHandler remaining = (DataChangedHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref globalNotifyHandler, remaining, previous);
				} while (current != previous);
			}
		}

		/// <summary>
		/// Top-level entry: it chains with no parent, so the form creates and owns its own
		/// DataLogger.
		/// </summary>
		public BaseGuiForm() : this(null)
		{
		}

		public BaseGuiForm(BaseGuiForm parentGuiForm) : base(null)
		{
			// The font is set before InitializeComponent, so the designer's controls pick up
			// Verdana at the system default size through the WinForms ambient Font.
			Font = new Font("Verdana", SystemFonts.DefaultFont.Size, FontStyle.Regular, GraphicsUnit.Point, 0);
			InitializeComponent();

			Assembly curAssembly = Assembly.GetExecutingAssembly();
			System.Version version = curAssembly.GetName().Version;
			// The assembly's Build number is read as a count of days after the start of 2000, and
			// the label shows that day as the build date.
			DateTime buildDateTime = new DateTime(2000, 1, 1).AddDays(version.Build);
			string productVersion = FileVersionInfo.GetVersionInfo(curAssembly.Location).ProductVersion;
			// Text after the first space of the product version becomes the suffix, so "1.2.3
			// Beta" yields "Beta". With no space the suffix stays empty and then becomes "Built".
			int index = productVersion.IndexOf(' ');
			if (index > 0)
				buildSuffix = productVersion.Substring(index + 1);
			if (buildSuffix.Length == 0)
				buildSuffix = "Built";
			// The minor part is skipped when it is zero, so Major 3, Minor 0, Revision 12 reads
			// "Version 3.12" followed by the date and a suffix phrase.
			string text = "Version " + version.Major.ToString();
			if (version.Minor != 0) text += "." + version.Minor.ToString();
			text += "." + version.Revision.ToString() + "  " + buildDateTime.ToShortDateString();
			if (buildSuffix == "Released")
				text += " RELEASED PRODUCTION BUILD";
			else if (buildSuffix == "Built")
				text += " BUILT LOCALLY";
			else if (buildSuffix != "")
				text += "  (" + buildSuffix;
			versionLabel.Text = text;

			// A missing value falls back to 0, so only a stored 1 turns word wrap on in the
			// terminal box.
			terminalTextBox.WordWrap = ((int) (Registry.GetValue(StringLookup.dgf(95449), "wordWrapTerminalForm", 0) ?? 0) == 1);

			// With no stored value the port number defaults to 1; later the DataLogger port name
			// is built as "com" plus this number.
			Object regValue = Registry.GetValue(StringLookup.dgf(95449), "comPortNumber", null);
			if (regValue != null) 
				portNumber = (int) regValue;
			else
				portNumber = 1;

			// A stored address is trimmed and used as both the primary and the current address.
			// Without it, ipAddress holds "none" and primaryIpAddress stays empty.
			regValue = Registry.GetValue(StringLookup.dgf(95449), "IPaddress", null);
			if (regValue != null)
			{
				primaryIpAddress = (string) regValue;
				primaryIpAddress = primaryIpAddress.Trim();
				ipAddress = primaryIpAddress;
			}
			else 
			{ 
				primaryIpAddress = "";
				ipAddress = "none";
			}

			regValue = Registry.GetValue(StringLookup.dgf(95449), "Password", null);
			if (regValue != null) 
				alternateAddress = (string) regValue;
			else
				alternateAddress = "";

			regValue = Registry.GetValue(StringLookup.dgf(95449), "IpHWAddress", null);
			if (regValue != null)
				lastEthernetAddress = (string) regValue;
			else
				lastEthernetAddress = "";


			// Stored rates outside 1200 to 115200 are replaced, so a stored 250000 becomes 19200,
			// the same value used when nothing is stored.
			regValue = Registry.GetValue(StringLookup.dgf(95449), "BaudRate", null);
			int baudRate;
			if (regValue != null) 
			{
				baudRate = (int) regValue;
				if (baudRate < 1200 || baudRate > 115200) baudRate = 19200;
			}
			else
				baudRate = 19200;

			regValue = Registry.GetValue(StringLookup.dgf(95449), "searchForPort", null);
			if (regValue != null) 
				searchForPort = ((int) regValue) == 1;
			else
				searchForPort = true;


			regValue = Registry.GetValue(StringLookup.dgf(95449), "enableSearchForPort", null);
			if (regValue != null)
				enableSearchForPort = ((int) regValue) == 1;
			else
				enableSearchForPort = true;
			// Disabling the search option also forces the search itself off, whatever the
			// searchForPort key says.
			if (!enableSearchForPort) searchForPort = false;	


			regValue = Registry.GetValue(StringLookup.dgf(95449), "enableConnectionForm", null);
			if (regValue != null) 
			{
                // Only an explicit 0 disables the connection button; a missing key leaves it
                // enabled.
                if ((int)regValue == 0) connectionButton.Enabled = false;
			}


			// A top-level form configures a fresh logger with the port, baud rate and address read
			// above. A child form skips that and reuses the parent's logger, so both react to one
			// connection.
			if (parentGuiForm == null)
			{
				dataLogger = new DataLogger();
			
				dataLogger.portName = "com" + portNumber.ToString();
				dataLogger.serialPort.BaudRate = baudRate;
				dataLogger.IPAddress = ipAddress;
			}
			else 
			{
				this.parentGuiForm = parentGuiForm;
				dataLogger = parentGuiForm.dataLogger;
			}

			terminalTextBox.mutexTimeout = 45000;			// Give GUI 45 seconds for exclusive access to device;

			// All of the form's event wiring happens here, after dataLogger is known. Handlers
			// therefore fire for whichever logger the form ended up using, including a shared one.
			connectionHandler = new DataLogger.ConnectionDelegate(HandleConnectionChanged);
			dataLogger.connectionEvent += connectionHandler;
			dataLogger.connectionRefusedEvent += new DataLogger.ConnectionRefusedDelegate(ConfirmReconnect);
			dataLogger.newConnectionEvent += new DataLogger.NewConnectionDelegate(NoOpMessage);
			newDataHandler = new DataLogger.NewDataDelegate(OnNewData);
			dataLogger.newDataEvent += newDataHandler;
			dataLogger.serialNumberEvent += new DataLogger.SerialNumberDelegate(PromptSerialNumber);
			dataLogger.powerMeterConnectionEvent += new DataLogger.PowerMeterConnectionDelegate(UpdateExternalPowerDisplay);
			dataLogger.serialPort.notificationEvent += new NotificationDelegate(AddLaserEvents);
			dataLogger.ipPort.notificationEvent += new NotificationDelegate(AddLaserEvents);
			accessLevelChangeHandler = new DataLogger.AccessLevelChangeDelegate(OnAccessLevelChanged);
			// accessLevelChangeEvent is static, so every form instance adds its handler to one
			// shared event.
			DataLogger.accessLevelChangeEvent += accessLevelChangeHandler;


		}

		/// <summary>
		/// Called on each tick. While closing it only tries to finish shutdown. Otherwise it
		/// services the context menu and pending prompts, then, if connected for over five seconds,
		/// runs one background step.
		/// </summary>
		protected virtual void oneSecondTimer_Tick(object sender, EventArgs e)
		{
			// Shutdown is retried on every tick until the logging, sync and telnet listener
			// threads have all stopped.
			if (closing)
			{
				if (dataLogger.logThreadRunning || dataLogger.syncThreadRunning || (TelnetHost != null && TelnetHost.listenThreadRunning))
				{
					// RunCommand Thread is using iSerial object, must stop thread before closing serial port
					return;
				}

				// Resources are released in order: serial link, simulator window, then the SQL CE
				// store, before the window itself closes.
				dataLogger.iSerial.Close();

				if (dataLogger.simulator != null)
					dataLogger.simulator.CloseForm();

				dataLogger.sqlCe.Close();

				// Inside an MDI container the whole parent is closed, not just this child.
				if (MdiParent != null)
					MdiParent.Close();
				else
					Close();
				return;
			}


			// Check for popup menu

			if (contextMenuHover > 0)
			{
				// contextMenuHover is a tick countdown. When it reaches zero with the pointer
				// still over contextMenuControl the menu opens; set to 2, it opens on the second
				// tick.
				--contextMenuHover;
				if (contextMenuHover == 0 && contextMenuEnable && contextMenuControl.ClientRectangle.Contains(contextMenuControl.PointToClient(Control.MousePosition)))
					ShowContextMenu(contextMenuControl, contextMenuShowOnRight);
			}
			else if (contextMenuVisible > 0)
			{
				// While open, the menu closes when its countdown ends or as soon as the pointer is
				// outside both the owning control and the menu.
				--contextMenuVisible;
				if (contextMenuVisible == 0)
					contextMenu.Hide();
                else
				{
					Point p = Control.MousePosition;
					if (contextMenuControl.ClientRectangle.Contains(contextMenuControl.PointToClient(p)) == false && contextMenu.ClientRectangle.Contains(contextMenu.PointToClient(p)) == false)
					{
						contextMenuVisible = 0;
						contextMenu.Hide();
					}
				}
			}

			// Prompts raised elsewhere are only flagged and then shown here on the UI thread. The
			// flag is cleared first, so each prompt appears once.
			if (displayLockoutLostMessage)
			{
				displayLockoutLostMessage = false;
				MessageBox.Show(this, StringLookup.dgf(95632), StringLookup.dgf(95708), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}


			if (askUsePowerMeter)
			{
				askUsePowerMeter = false;
				// Answering No both stores useExcel as 0 and turns off the power meter for this
				// session.
				if (MessageBox.Show(this, StringLookup.dgf(95521), StringLookup.dgf(95907), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				{
					Registry.SetValue(StringLookup.dgf(95930), "useExcel", 0);
                    dataLogger.usePowerMeter = false;
				}
			}


			// The remaining work needs a live link, so nothing below runs while disconnected.
			if (!dataLogger.iSerial.connected)
				return;

			// The first five seconds after connecting are skipped, and only a debug line is
			// logged.
			if ((DateTime.Now - dataLogger.connectTime).TotalSeconds > 5)
			{
				// Background steps run only while the link's mutex timeout is not raised above its
				// default. Otherwise the tick is skipped with a debug message.
				if (dataLogger.iSerial.MutexTimeout <= dataLogger.iSerial.DefaultMutexTimeout)
				{
					// Priority chain: exactly one branch runs per tick. A pending clock check goes
					// first, then the MAC address check, then the EP software version prompt, and
					// so on, down to datasheet sync as the fallback.
					if (clockCheckPending)
					{
						clockCheckPending = false;
						CheckDataloggerClock();
					}
                    else if (checkMacAddressState != CheckMacAddressState.Idle && DataLogger.connectedToIntranet && dataLogger.accessLevel >= AccessLevel.Service)
					{
						CheckMacAddress();
					}
					else if (!pendingRefresh && dataLogger.connectionMode != DataLogger.ConnectionModes.Offline && dataLogger.UsingEP()
						&& (guiUpdateForm == null || (!guiUpdateForm.updatingSoftware && guiUpdateForm.IsDisposed)))
					{
						// The EP's software version is asked for only while no update form is
						// active and no earlier prompt has been raised.
						string idString;
						if (dataLogger.iSerial.GetParam("%EPSWREV", out idString))
						{
							// Set before prompting, so this comparison is not repeated on later
							// ticks.
							pendingRefresh = true;
							int major = 0;
							int minor = 0;
							int build = 0;
                            // "%EPSWREV" returns dotted numbers. "5.3.120" gives major 5, minor 3,
                            // build 120; parts that fail to parse stay 0, and fewer than two parts
                            // leaves all of them at 0.
                            string[] a = idString.Split('.');
							if (a.Length >= 2)
							{
								int.TryParse(a[0], out major);
								int.TryParse(a[1], out minor);
							}
							if (a.Length >= 3) int.TryParse(a[2], out build);

							Version guiVersion = Assembly.GetExecutingAssembly().GetName().Version;
							bool newSoftware = false;
							// The comparison is lexicographic against the GUI assembly version.
							// Against GUI 5.2.x, "5.3.0" is newer because of the minor part,
							// whatever the build numbers are.
							if (major > guiVersion.Major)
								newSoftware = true;
							else if (major == guiVersion.Major && minor > guiVersion.Minor)
								newSoftware = true;
							else if (major == guiVersion.Major && minor == guiVersion.Minor && build > guiVersion.Build)
								newSoftware = true;

							if (newSoftware)
							{
								// The build number is appended to both versions only when the EP
								// reported a build above 0.
								string s = "Software " + major.ToString() + "." + minor.ToString();
								if (build > 0) s += "." + build.ToString();
								s += "\nis newer than this software version (" + guiVersion.Major.ToString() + "." + guiVersion.Minor.ToString();
								if (build > 0) s += "." + guiVersion.Build.ToString();
								s += ")\n\nCheck for new software now?";

								if (MessageBox.Show(this, s, "New Software?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
								{
									guiUpdateForm = new GuiUpdateForm(this);
									guiUpdateForm.ignoreVersionInReg = false;
									guiUpdateForm.skipNextTimeCheckBox.Visible = false;
									guiUpdateForm.StartPosition = FormStartPosition.CenterParent;
									guiUpdateForm.ShowDialog(this);
									// If the dialog started a software update, this window closes.
									// Otherwise the user is told whether the server was
									// unreachable or no newer version exists.
									if (guiUpdateForm.updatingSoftware)
										Close();
									else if (guiUpdateForm.foundServer == false)
										MessageBox.Show(this, "Unable to locate automatic software update web server", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
									else if (!guiUpdateForm.NewVersionAvailable())
										MessageBox.Show(this, "Software is already up-to-date", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
								}
							}
						}
					}
					
					else if (closeState != CloseState.Idle)
					{
						// Advances the background release check by one stage per tick while it is
						// not Idle.
						ProcessUpgradeStage();
					}
					else if (!commandPending)
					{
						// This branch wins whenever commandPending is false, so the FPGA, GUI
						// state, device check, offline and datasheet branches below run only while
						// commandPending is true.
						CheckOsImageVersion();
					}

					else if (firmwareCheckEnabled && dataLogger.connectionMode != DataLogger.ConnectionModes.Offline)
					{
						CheckFpgaUpgrade();
					}
					else if (connectionReady && dataLogger.connectionMode != DataLogger.ConnectionModes.Offline)
					{
						ProcessGuiState();
					}
					else if (pendingDeviceCheck && dataLogger.connectionMode != DataLogger.ConnectionModes.Offline)
					{
						AdvanceUpdateState();
					}
					else if (dataLogger.connectionMode == DataLogger.ConnectionModes.Offline)
					{
						// While offline, the only work done is starting the intranet monitor.
						dataLogger.StartIntranetMonitor();
					}
					else
					{
						SyncDatasheet();
					}

				}
				else
					dataLogger.DebugText(NotificationDetails.Level.Critical, "GUI update skipped, waiting for mutex");
			}
			else
			{
				// Inside the five-second settling window after connecting, only a critical-level
				// debug line is logged.
				dataLogger.DebugText(NotificationDetails.Level.Critical, StringLookup.dgf(96007));
			}
		}

		protected void SetToolTip(Control control, string text)
		{
			toolTip.SetToolTip(control, text);
		}

		protected void RemoveAllToolTips()
		{
			toolTip.RemoveAll();
		}

		/// <summary>
		/// closeState is set to Finish first so that any background release check tears down its
		/// SelberiaForm on the next tick, even when the upgrade is refused.
		/// </summary>
		protected virtual void softwareUpgradeButton_Click(object sender, EventArgs e)
		{
			closeState = CloseState.Finish;
			// Even when the upgrade is refused, the Finish state set above still tears down a
			// background form on the next tick.
			if (!OkToUpgradeFirmware())
			{
				MessageBox.Show(this, StringLookup.dgf(96079), StringLookup.dgf(94338), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The flag stays set while the modal dialog is open, and the CheckVersion stage reads
			// it to skip its comparison.
			toradexUpgradeFormOpen = true;
			CreateToradexUpgradeForm().ShowDialog(this);
			toradexUpgradeFormOpen = false;
		}

		/// <summary>
		/// Virtual, so a derived form can supply its own upgrade dialog. The default opens 20
		/// pixels right of and below this window's top-left corner, carrying the release-notes,
		/// branch, release type, manifest, firmware path and FPGA settings.
		/// </summary>
		protected virtual ToradexUpgradeForm CreateToradexUpgradeForm()
		{
			return new ToradexUpgradeForm(this)
			{
				Icon = Icon,
				StartPosition = FormStartPosition.Manual,
				Location = new Point(Left + 20, Top + 20),
				releaseNotesPrefix = selberiaReleaseNotesPrefix,
				releaseNotesSuffix = selberiaReleaseNotesSuffix,
				defaultBranch = selberiaDefaultBranch,
				defaultReleaseType = selberiaDefaultReleaseType,
				manifestID = manifestID,
				initialFolder = firmwareFolder,
				initialFilename = firmwareFilename,
				checkForReleasedFirmware = checkForReleasedFirmwareEnable,
				hasFpga = hasFpga
			};
		}

		/// <summary>
		/// Background release check state machine, stepped once per tick: Start creates a minimized
		/// SelberiaForm, WaitForVersion polls it, CheckVersion compares against the head version,
		/// and Finish disposes the form and returns to Idle.
		/// </summary>
		private void ProcessUpgradeStage()
		{
			switch (closeState)
			{
				case CloseState.Finish:
					if (selberiaForm != null)
					{
						selberiaForm.Close();
						selberiaForm = null;
					}
					closeState = CloseState.Idle;
					return;

				case CloseState.Start:
					// A new check starts only on a connected EP link with a known product ID, and
					// only when the system ID differs from the last one checked or more than three
					// hours have passed.
					TimeSpan sinceLastCheck = DateTime.Now - lastUpgradeCheck;
					if (dataLogger.iSerial.connected && dataLogger.productID != 0
						&& (dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP || dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP)
						&& (dataLogger.systemID != lastUpgradeSystemID || sinceLastCheck.TotalHours > 3))
					{
						if (OkToUpgradeFirmware())
						{
							// The time and system ID are recorded before the form is built, so a
							// failing lookup is not retried on every tick.
							lastUpgradeCheck = DateTime.Now;
							lastUpgradeSystemID = dataLogger.systemID;
							selberiaForm = new SelberiaForm(dataLogger.productID, Font);
							selberiaForm.Icon = Icon;
							selberiaForm.StartPosition = FormStartPosition.Manual;
							selberiaForm.Location = new Point(Left + 20, Top + 20);
							selberiaForm.releaseNotesPrefix = selberiaReleaseNotesPrefix;
							selberiaForm.releaseNotesSuffix = selberiaReleaseNotesSuffix;
							selberiaForm.defaultBranch = selberiaDefaultBranch;
							// The form works in the background, minimized and hidden from the
							// taskbar. selberiaDefaultReleaseType selects the entry in its type
							// list.
							selberiaForm.WindowState = FormWindowState.Minimized;
							selberiaForm.ShowInTaskbar = false;
							selberiaForm.Show();
							selberiaForm.typeComboBox.SelectedIndex = selberiaDefaultReleaseType;
							upgradeAttempts = 0;
							closeState = CloseState.WaitForVersion;
							return;
						}
					}
					// Any unmet condition moves straight to Finish, which returns the machine to
					// Idle on the next tick.
					closeState = CloseState.Finish;
					return;

				case CloseState.WaitForVersion:
					if (selberiaForm.LatestVersion() != "")
					{
						closeState = CloseState.CheckVersion;
						return;
					}
					// The post-increment gives up on the 62nd poll without a version: polls at
					// counts 0 through 60 keep waiting.
					if (upgradeAttempts++ > 60)
						closeState = CloseState.Finish;
					return;

				case CloseState.CheckVersion:
					string[] versionParts = selberiaForm.LatestVersion().Split('.');
					if (!toradexUpgradeFormOpen && versionParts.Length >= 3)
					{
						for (int i = 0; i < versionParts.Length; i++)
						{
							// Trailing non-digit characters are stripped from each part, so
							// "4.2.17b" compares as 4, 2, 17.
							while (versionParts[i].Length > 0 && !char.IsDigit(versionParts[i][versionParts[i].Length - 1]))
								versionParts[i] = versionParts[i].Substring(0, versionParts[i].Length - 1);
						}

						int major, minor, build;
						if (int.TryParse(versionParts[0], out major) && int.TryParse(versionParts[1], out minor) && int.TryParse(versionParts[2], out build))
						{
							// A release is newer only if it beats the head version, comparing
							// major, then minor, then build.
							bool newer = major > headMajor
								|| (major == headMajor && minor > headMinor)
								|| (major == headMajor && minor == headMinor && build > headBuild);
							if (newer)
							{
								// A newer release sets graphEnabled, and UpdateFaultDisplay then
								// refreshes the display.
								graphEnabled = true;
								UpdateFaultDisplay();
							}
						}
					}
					closeState = CloseState.Finish;
					return;

				default:
					return;
			}
		}

		private void CheckFpgaUpgrade()
		{
			// The check needs the intranet and Production access or higher; until the build
			// information can be read, it stays enabled and is retried.
			if (!DataLogger.connectedToIntranet)
				return;
			if (dataLogger.accessLevel < AccessLevel.Production)
				return;

			string buildInfo;
			if (!dataLogger.iSerial.GetParam(StringLookup.dgf(94355), out buildInfo))
				return;

			// The check is disabled as soon as the build information is read, so a parse failure
			// below is not retried.
			firmwareCheckEnabled = false;
			string[] lines = buildInfo.Split(new string[] { StringLookup.dgf(94436) }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string line in lines)
			{
				if (!line.Contains(StringLookup.dgf(94439)))
					continue;

				// Only the first line containing the marker is used. Its build number is the text
				// after the last '#', so a line ending "#1234" gives 1234.
				string[] fields = line.Split('#');
				int buildNumber;
				if (!int.TryParse(fields[fields.Length - 1], out buildNumber))
					return;

				string fpgaVersion = null;
				string revision;
				// The FPGA version is read only when the device has an FPGA; otherwise it stays
				// null when passed to FindBuild.
				if ((hasFpga && !dataLogger.iSerial.GetParam(StringLookup.dgf(94455), out fpgaVersion)) || !dataLogger.iSerial.GetParam(StringLookup.dgf(94451), out revision))
					return;

				// The revision must split on ',' or ':' into at least two fields, with the first
				// one matching the expected tag. The second field becomes the branch name.
				fields = revision.Split(',', ':');
				if (fields.Length <= 1 || fields[0] != StringLookup.dgf(94463))
					return;

				string branch = fields[1];
				SelberiaForm finder = new SelberiaForm(dataLogger.productID, Font)
				{
					releaseNotesSuffix = selberiaReleaseNotesSuffix,
					defaultBranch = selberiaDefaultBranch
				};
				Selberia.Build build;
				if (finder.FindBuild(buildNumber, branch, fpgaVersion, out build))
				{
					if (build != null)
					{
						if (build.type == Selberia.Build.Type.Release)
						{
							faultsActive = false;
							isReleaseCandidate = false;
						}
						else if (build.type == Selberia.Build.Type.ReleaseCandidate)
						{
							faultsActive = false;
							isReleaseCandidate = true;
						}
						else
						{
							faultsActive = true;
							isReleaseCandidate = false;
						}
					}
					else
					{
						faultsActive = true;
					}
				}
				else
				{
					faultsActive = false;
					isReleaseCandidate = false;
				}
				UpdateFaultDisplay();
				return;
			}
		}

		#region GUI Form Management

		// Child form list
		private List<GuiChildForm> activeChildForms = new List<GuiChildForm>();
		/// <summary>
		/// The child-form lists are kept separately from activeChildForms; their names describe
		/// each role.
		/// </summary>
		private List<GuiChildForm> aboveForms = new List<GuiChildForm>();
		private List<GuiChildForm> childFormsClosing = new List<GuiChildForm>();
		private List<GuiChildForm> belowForms = new List<GuiChildForm>();
		protected List<TerminalForm> terminalForms = new List<TerminalForm>();

		protected Dictionary<string, int> detailsListRows = new Dictionary<string, int>();
		protected Dictionary<string, int> accessLevelNames = new Dictionary<string, int>();

		protected ControlStacks controlStacks = new ControlStacks();

		// Toradex software upgrade interface
		private DateTime lastUpgradeCheck = new DateTime(0);
		/// <summary>
		/// Starting at -1, with lastUpgradeCheck at its minimum, makes the first Start stage pass
		/// its system-ID test.
		/// </summary>
		private int lastUpgradeSystemID = -1;
		protected string selberiaReleaseNotesPrefix = "";
		protected string selberiaReleaseNotesSuffix = "";
		protected string selberiaDefaultBranch;
		/// <summary>
		/// Used as the selected index of the release type list on the background SelberiaForm and
		/// passed to the upgrade dialog.
		/// </summary>
		protected int selberiaDefaultReleaseType;
		protected string manifestID = "";
		protected string firmwareFolder = "";
		protected string firmwareFilename = "";

		// Wrike form
		private WrikeForm wrikeForm;

		#endregion
    }
}
