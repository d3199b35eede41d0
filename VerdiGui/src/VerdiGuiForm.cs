/*
 * Builds a tabbed main window on top of BaseGuiForm. InitializeComponent creates group boxes,
 * LEDs, buttons and tab pages, and moves controls the base form already owns (connection LED,
 * details list, terminal and others) onto those tabs. The constructor copies the logger's access
 * level and subscribes to the logger's static access-level event. Dispose removes that
 * subscription. Each servo status property stores an integer code and sets its LED from it.
 * ParseFaultCodes turns a fault reply into text through the faultCodes table, which derived forms
 * fill.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BaseGui;
using DraveLia;

namespace VerdiGui
{
	/// <summary>
	/// The main window shared by the Verdi-family programs (Chameleon, Ptarmigan, Harmonics,
	/// NorreVex). It puts BaseGuiForm's controls on a tab control (Status, Servos, Details,
	/// Terminal, Tools, About) and adds the servo group boxes, LEDs and tool buttons that the
	/// product forms lay out, hide or show. The product forms add their own tabs.
	/// </summary>
	public class VerdiGuiForm : BaseGuiForm
	{
		#region Declarations

		private IContainer components;
		protected ToolTip toolTip;
		protected TabControl tabControl;
		/// <summary>
		/// Tab page fields by caption: 1 Status, 2 Servos, 4 Details, 5 Terminal, 8 Tools, 7 About.
		/// graphButton_Click relies on tabPage4 being Details.
		/// </summary>
		protected TabPage tabPage1;
		protected TabPage tabPage2;
		protected TabPage tabPage4;
		protected TabPage tabPage5;
		protected TabPage tabPage7;
		protected TabPage tabPage8;
		protected GroupBox groupBox1;
		protected GroupBox groupBox2;
		protected GroupBox groupBox3;
		protected GroupBox groupBox4;
		protected GroupBox groupBox6;
		protected GroupBox groupBox7;
		protected GroupBox groupBox8;
		protected GroupBox groupBox9;
		protected GroupBox groupBox11;
		protected GroupBox groupBox12;
		protected GroupBox groupBox15;
		protected GroupBox groupBox17;
		protected Led laserRod1Led;
		protected Led laserRod2Led;
		protected Led lboLed;
		protected Led diode1Led;
		protected Led diode2Led;
		protected Led servosLed;
		protected Led etalonLed;
		protected NumericUpDown setPowerUpDown;
		protected Label label2;
		protected Label label3;
		protected Label label27;
		protected Label internalPowerLabel;
		protected Label readPowerText;
		protected Label currentText;
		protected Button bootloaderButton;
		protected Button ProductionTool_button;
		protected Button remoteDisplayButton;
		protected Button dataTableButton;
		protected Button lockFrontPanelButton;
		protected Button guiManualButton;
		protected Button lboGraphButton;
		protected Button etalonGraphButton;
		protected Button laserRod1GraphButton;
		protected Button laserRod2GraphButton;
		protected Button diode1GraphButton;
		protected Button diode2GraphButton;
		protected Button lboOptimizeButton;
		protected Button diode1OptimizeButton;
		protected Button diode2OptimizeButton;
		protected Button etalonOptimizeButton;
		protected Button servosButton;

		/// <summary>
		/// Fault code to text, used by ParseFaultCodes. Product forms clear and refill it or add
		/// their own codes (Chameleon adds 50-59 without clearing).
		/// </summary>
		protected Dictionary<int, string> faultCodes = new Dictionary<int, string>();

		/// <summary>Time stamp of the last data batch a product form displayed.</summary>
		protected DateTime lastDataDisplayed;

		// Harmonics shows its two LBOs through the LBO and etalon fields.
		protected float lboSetTemp;
		protected float lboTemp;
		protected float etalonSetTemp;
		protected float etalonTemp;
		/// <summary>
		/// Backing fields for the servo status properties below; they keep the last code set, not
		/// the LED state.
		/// </summary>
		private int lboServo;
		private int etalonServo;
		private int laserRod1Servo;

		/// <summary>
		/// This window's own copy of the level, compared with the logger's level on every
		/// notification from the logger.
		/// </summary>
		private AccessLevel accessLevelState;
		private DataLogger.AccessLevelChangeDelegate dataLoggerAccessLevelHandler;

		/// <summary>
		/// Raised with the new level when the logger's access level changes (for example after
		/// a password in the settings).
		/// </summary>
		public event BaseGuiForm.AccessLevelChangeDelegate accessLevelChangeEvent;

		#endregion

		public VerdiGuiForm()
		{
			InitializeComponent();
			// Seeding from the logger means the first notification raises accessLevelChangeEvent
			// only if the level really differs from the one at construction.
			accessLevelState = dataLogger.accessLevel;
			dataLoggerAccessLevelHandler = new DataLogger.AccessLevelChangeDelegate(OnDataLoggerAccessLevelChange);
			// The delegate is kept in a field so that Dispose removes the same instance from the
			// static event, and so that BeginInvoke can re-post it.
			DataLogger.accessLevelChangeEvent += dataLoggerAccessLevelHandler;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A static event holds a reference to its subscribers, so without this the
				// disposed form would stay reachable and keep receiving notifications.
				DataLogger.accessLevelChangeEvent -= dataLoggerAccessLevelHandler;
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Properties

		/// <summary>
		/// The access level this window works at. Setting it does not raise
		/// accessLevelChangeEvent (the product forms set it from the laser's ACCESS reply).
		/// </summary>
		public AccessLevel accessLevel
		{
			get { return accessLevelState; }
			// Only this copy changes. A later logger notification whose level matches the new
			// value is then ignored.
			set { accessLevelState = value; }
		}

		/// <summary>
		/// The product forms use BaseGuiForm's re-entry counter as a flag around their data
		/// display: true counts up, false counts down.
		/// </summary>
		protected new bool onNewDataRunning
		{
			// Any nesting depth above zero reads as running.
			get { return base.onNewDataRunning != 0; }
			set
			{
				// The count never goes below zero. Example: true, true, false leaves 1, so the
				// getter still returns true; a false at 0 does nothing.
				if (value)
					base.onNewDataRunning++;
				else if (base.onNewDataRunning > 0)
					base.onNewDataRunning--;
			}
		}

		// Servo status: 1 = OK (green LED), 2 = not OK (red LED), anything else = off.
		protected int lboServoStatus
		{
			get { return lboServo; }
			// The LED is set on every assignment, even when the code is unchanged.
			set { lboServo = value; lboLed.State = ServoLedState(value); }
		}

		protected int etalonServoStatus
		{
			get { return etalonServo; }
			set { etalonServo = value; etalonLed.State = ServoLedState(value); }
		}

		protected int laserRod1ServoStatus
		{
			get { return laserRod1Servo; }
			set { laserRod1Servo = value; laserRod1Led.State = ServoLedState(value); }
		}

		private static Led.LedState ServoLedState(int status)
		{
			if (status == 1)
				return Led.LedState.Green;
			if (status == 2)
				return Led.LedState.Red;
			// Example: codes 0 and 3 both give Off.
			return Led.LedState.Off;
		}

		#endregion

		#region Access level

		// The logger's event is static and has no argument: pass the new level on to this
		// window's handlers, on the UI thread, when it differs from the window's level.
		private void OnDataLoggerAccessLevelChange()
		{
			if (IsDisposed || dataLogger == null)
				return;
			if (InvokeRequired)
			{
				// The same handler is queued to the UI thread. There InvokeRequired is false, so
				// that second call does the comparison and raises the event.
				BeginInvoke(dataLoggerAccessLevelHandler);
				return;
			}
			// Repeated notifications at the same level raise nothing.
			if (dataLogger.accessLevel == accessLevelState)
				return;
			accessLevelState = dataLogger.accessLevel;
			if (accessLevelChangeEvent != null)
				accessLevelChangeEvent(accessLevelState);
		}

		#endregion

		#region Faults

		/// <summary>
		/// Turns a fault reply (codes separated by '&amp;' or ',') into one line of text per code,
		/// using faultCodes. Text that is not a known code is shown as it is.
		/// </summary>
		protected override string ParseFaultCodes(string faultString)
		{
			if (faultString == null)
				return "";
			string text = "";
			// Example: with faultCodes holding 12 and 3, the reply "12&3,99" gives the two texts
			// for 12 and 3, then "99", each on its own line. Consecutive separators give no empty
			// entries.
			foreach (string part in faultString.Split(new char[] { '&', ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string code = part.Trim();
				int number;
				string description;
				// The separator goes in before every part after the first, so the text has no
				// trailing line break.
				if (text.Length > 0)
					text += "\r\n";
				// Text that does not parse as an integer, or a number missing from faultCodes,
				// falls through to the raw trimmed text.
				if (int.TryParse(code, out number) && faultCodes.TryGetValue(number, out description))
					text += description;
				else
					text += code;
			}
			return text;
		}

		#endregion

		/// <summary>
		/// Gets the laser's integer value for a query; Ptarmigan passes its variable by ref.
		/// </summary>
		protected bool GetParam(string query, ref int param)
		{
			// Passing param as out means the callee always assigns it, so the caller's value is
			// replaced even when the query fails.
			return GetParam(query, out param);
		}

		#region Button handlers

		// Graphs the parameter selected on the Details tab, or opens an empty graph.
		private void graphButton_Click(object sender, EventArgs e)
		{
			// Only a selection on the Details tab is used. The text of its first column is what
			// the graph is created for.
			if (tabControl.SelectedTab == tabPage4 && detailsListView.SelectedItems.Count > 0)
				CreateTimeGraphForm(detailsListView.SelectedItems[0].SubItems[0].Text);
			else
				CreateTimeGraphForm();
		}

		// The product forms override these.

		protected virtual void bootloaderButton_Click(object sender, EventArgs e)
		{
		}

		protected virtual void ProductionTool_button_Click(object sender, EventArgs e)
		{
		}

		protected virtual void lboGraphButton_Click(object sender, EventArgs e)
		{
		}

		protected virtual void etalonGraphButton_Click(object sender, EventArgs e)
		{
		}

		#endregion

		#region Layout

		/// <summary>
		/// Every group box sits at x 5 and is 354 wide; callers choose only top and height.
		/// Example: on the Status tab, 6 + 56 + 6 gap gives 68, and the 76-high Faults box at 130
		/// puts Shutter at 212.
		/// </summary>
		private GroupBox NewGroupBox(string name, string text, int top, int height)
		{
			GroupBox groupBox = new GroupBox();
			groupBox.Location = new Point(5, top);
			groupBox.Name = name;
			groupBox.Size = new Size(354, height);
			groupBox.TabStop = false;
			groupBox.Text = text;
			return groupBox;
		}

		private Led NewLed(string name)
		{
			// BeginInit and EndInit bracket the property setup, as for any ISupportInitialize
			// control.
			Led led = new Led();
			((ISupportInitialize)led).BeginInit();
			led.Location = new Point(6, 16);
			led.Name = name;
			led.Size = new Size(30, 30);
			led.State = Led.LedState.Off;
			led.TabStop = false;
			((ISupportInitialize)led).EndInit();
			return led;
		}

		private Button NewButton(string name, string text, int x, int y, int width, int height)
		{
			Button button = new Button();
			button.Location = new Point(x, y);
			button.Name = name;
			button.Size = new Size(width, height);
			button.Text = text;
			button.UseVisualStyleBackColor = true;
			return button;
		}

		/// <summary>
		/// AutoSize is on, so the label's width follows its text and no size is given.
		/// </summary>
		private Label NewLabel(string name, string text, int x, int y)
		{
			Label label = new Label();
			label.AutoSize = true;
			label.Location = new Point(x, y);
			label.Name = name;
			label.Text = text;
			return label;
		}

		/// <summary>
		/// Used for controls that the base form creates; only their position and size are set here.
		/// </summary>
		private static void Place(Control control, int x, int y, int width, int height)
		{
			control.Location = new Point(x, y);
			control.Size = new Size(width, height);
		}

		/// <summary>
		/// Adding a base-form control to a group box or tab page moves it there, because a control
		/// has one parent. The bottom bar buttons sit at y 587, 52 pixels apart: 16, 68, 120, 172,
		/// 224, 276, 328. Tabs are added in the order Status, Servos, Details, Terminal, Tools,
		/// About.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.toolTip = new ToolTip(this.components);
			this.SuspendLayout();

			// Status tab: connection, key switch, faults, shutter, servos and power
			this.groupBox1 = NewGroupBox("groupBox1", "Connection", 6, 56);
			this.groupBox8 = NewGroupBox("groupBox8", "Key Switch", 68, 56);
			this.groupBox9 = NewGroupBox("groupBox9", "Faults", 130, 76);
			this.groupBox3 = NewGroupBox("groupBox3", "Shutter", 212, 56);
			this.groupBox15 = NewGroupBox("groupBox15", "Servos", 274, 56);
			this.groupBox17 = NewGroupBox("groupBox17", "Power", 336, 62);
			Place(connectionLed, 6, 19, 30, 30);
			Place(connectionText1, 42, 19, 180, 13);
			Place(connectionText2, 42, 36, 180, 13);
			Place(heartBeatPictureBox, 230, 16, 32, 32);
			Place(connectionButton, 272, 14, 75, 36);
			this.groupBox1.Controls.Add(connectionLed);
			this.groupBox1.Controls.Add(connectionText1);
			this.groupBox1.Controls.Add(connectionText2);
			this.groupBox1.Controls.Add(heartBeatPictureBox);
			this.groupBox1.Controls.Add(connectionButton);
			Place(keySwitchLed, 6, 16, 30, 30);
			Place(keySwitchText, 42, 24, 220, 13);
			this.groupBox8.Controls.Add(keySwitchLed);
			this.groupBox8.Controls.Add(keySwitchText);
			Place(faultsLed, 6, 16, 30, 30);
			Place(faultsText, 42, 16, 306, 51);
			this.groupBox9.Controls.Add(faultsLed);
			this.groupBox9.Controls.Add(faultsText);
			Place(shutterLed, 6, 16, 30, 30);
			Place(shutterText, 42, 24, 220, 13);
			Place(shutterButton, 273, 14, 75, 36);
			this.groupBox3.Controls.Add(shutterLed);
			this.groupBox3.Controls.Add(shutterText);
			this.groupBox3.Controls.Add(shutterButton);
			this.servosLed = NewLed("servosLed");
			this.servosButton = NewButton("servosButton", "Servos", 273, 20, 75, 23);
			this.groupBox15.Controls.Add(this.servosLed);
			this.groupBox15.Controls.Add(this.servosButton);
			this.currentText = NewLabel("currentText", "Current --", 6, 20);
			this.label3 = NewLabel("label3", "Set Power", 150, 16);
			this.internalPowerLabel = NewLabel("internalPowerLabel", "Read Power", 150, 42);
			this.readPowerText = NewLabel("readPowerText", "--", 227, 42);
			this.setPowerUpDown = new NumericUpDown();
			((ISupportInitialize)this.setPowerUpDown).BeginInit();
			this.setPowerUpDown.DecimalPlaces = 2;
			this.setPowerUpDown.Location = new Point(227, 14);
			this.setPowerUpDown.Name = "setPowerUpDown";
			this.setPowerUpDown.Size = new Size(75, 20);
			((ISupportInitialize)this.setPowerUpDown).EndInit();
			externalPowerText.Location = new Point(6, 42);
			this.groupBox17.Controls.Add(this.currentText);
			this.groupBox17.Controls.Add(this.label3);
			this.groupBox17.Controls.Add(this.setPowerUpDown);
			this.groupBox17.Controls.Add(this.internalPowerLabel);
			this.groupBox17.Controls.Add(this.readPowerText);
			this.groupBox17.Controls.Add(externalPowerText);

			// Servos tab: laser rods, LBO, diodes and etalon
			this.groupBox4 = NewGroupBox("groupBox4", "Laser Rod 1", 6, 56);
			this.groupBox6 = NewGroupBox("groupBox6", "Laser Rod 2", 68, 56);
			this.groupBox7 = NewGroupBox("groupBox7", "LBO", 130, 56);
			this.groupBox11 = NewGroupBox("groupBox11", "Diode 1", 192, 56);
			this.groupBox12 = NewGroupBox("groupBox12", "Diode 2", 254, 56);
			this.groupBox2 = NewGroupBox("groupBox2", "Etalon", 316, 56);
			this.laserRod1Led = NewLed("laserRod1Led");
			this.laserRod2Led = NewLed("laserRod2Led");
			this.lboLed = NewLed("lboLed");
			this.diode1Led = NewLed("diode1Led");
			this.diode2Led = NewLed("diode2Led");
			this.etalonLed = NewLed("etalonLed");
			this.laserRod1GraphButton = NewButton("laserRod1GraphButton", "Graph", 220, 14, 50, 36);
			this.laserRod2GraphButton = NewButton("laserRod2GraphButton", "Graph", 220, 14, 50, 36);
			this.lboGraphButton = NewButton("lboGraphButton", "Graph", 220, 14, 50, 36);
			this.diode1GraphButton = NewButton("diode1GraphButton", "Graph", 220, 14, 50, 36);
			this.diode2GraphButton = NewButton("diode2GraphButton", "Graph", 220, 14, 50, 36);
			this.etalonGraphButton = NewButton("etalonGraphButton", "Graph", 220, 14, 50, 36);
			this.lboOptimizeButton = NewButton("lboOptimizeButton", "Optimize", 273, 20, 75, 23);
			this.diode1OptimizeButton = NewButton("diode1OptimizeButton", "Optimize", 273, 20, 75, 23);
			this.diode2OptimizeButton = NewButton("diode2OptimizeButton", "Optimize", 273, 20, 75, 23);
			this.etalonOptimizeButton = NewButton("etalonOptimizeButton", "Optimize", 273, 20, 75, 23);
			this.lboGraphButton.Click += new EventHandler(this.lboGraphButton_Click);
			this.etalonGraphButton.Click += new EventHandler(this.etalonGraphButton_Click);
			this.groupBox4.Controls.Add(this.laserRod1Led);
			this.groupBox4.Controls.Add(this.laserRod1GraphButton);
			this.groupBox6.Controls.Add(this.laserRod2Led);
			this.groupBox6.Controls.Add(this.laserRod2GraphButton);
			this.groupBox7.Controls.Add(this.lboLed);
			this.groupBox7.Controls.Add(this.lboGraphButton);
			this.groupBox7.Controls.Add(this.lboOptimizeButton);
			this.groupBox11.Controls.Add(this.diode1Led);
			this.groupBox11.Controls.Add(this.diode1GraphButton);
			this.groupBox11.Controls.Add(this.diode1OptimizeButton);
			this.groupBox12.Controls.Add(this.diode2Led);
			this.groupBox12.Controls.Add(this.diode2GraphButton);
			this.groupBox12.Controls.Add(this.diode2OptimizeButton);
			this.groupBox2.Controls.Add(this.etalonLed);
			this.groupBox2.Controls.Add(this.etalonGraphButton);
			this.groupBox2.Controls.Add(this.etalonOptimizeButton);

			// Tools tab buttons
			this.ProductionTool_button = NewButton("ProductionTool_button", "Production Tool", 91, 77, 190, 50);
			this.remoteDisplayButton = NewButton("remoteDisplayButton", "Remote Display", 91, 142, 190, 50);
			this.bootloaderButton = NewButton("bootloaderButton", "Upgrade Firmware", 91, 205, 190, 50);
			this.bootloaderButton.Click += new EventHandler(this.bootloaderButton_Click);
			this.ProductionTool_button.Click += new EventHandler(this.ProductionTool_button_Click);

			// About tab title, author and manual button
			this.label2 = NewLabel("label2", "Verdi GUI", 149, 48);
			this.label2.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold);
			this.label27 = NewLabel("label27", "", 149, 88);
			this.label27.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
			this.guiManualButton = NewButton("guiManualButton", "GUI Manual", 4, 318, 180, 50);

			// Bottom button bar
			this.dataTableButton = NewButton("dataTableButton", "Table", 172, 587, 46, 36);
			this.lockFrontPanelButton = NewButton("lockFrontPanelButton", "Lock", 328, 587, 46, 36);
			graphButton.Location = new Point(16, 587);
			commandPromptButton.Location = new Point(68, 587);
			excelExportButton.Location = new Point(120, 587);
			scriptButton.Location = new Point(224, 587);
			settingsButton.Location = new Point(276, 587);
			graphButton.Click += new EventHandler(this.graphButton_Click);
			this.dataTableButton.Click += new EventHandler(this.DataTableButton_Click);
			this.toolTip.SetToolTip(this.dataTableButton, "View table of data");
			this.toolTip.SetToolTip(this.lockFrontPanelButton, "Lock or unlock front panel");

			// Tab pages
			this.tabPage1 = new TabPage("Status");
			this.tabPage2 = new TabPage("Servos");
			this.tabPage4 = new TabPage("Details");
			this.tabPage5 = new TabPage("Terminal");
			this.tabPage8 = new TabPage("Tools");
			this.tabPage7 = new TabPage("About");
			this.tabPage1.Name = "tabPage1";
			this.tabPage2.Name = "tabPage2";
			this.tabPage4.Name = "tabPage4";
			this.tabPage5.Name = "tabPage5";
			this.tabPage8.Name = "tabPage8";
			this.tabPage7.Name = "tabPage7";
			foreach (TabPage page in new TabPage[] { tabPage1, tabPage2, tabPage4, tabPage5, tabPage8, tabPage7 })
			{
				page.Padding = new Padding(3);
				page.Size = new Size(373, 412);
				page.UseVisualStyleBackColor = true;
			}
			this.tabPage1.Controls.Add(this.groupBox1);
			this.tabPage1.Controls.Add(this.groupBox8);
			this.tabPage1.Controls.Add(this.groupBox9);
			this.tabPage1.Controls.Add(this.groupBox3);
			this.tabPage1.Controls.Add(this.groupBox15);
			this.tabPage1.Controls.Add(this.groupBox17);
			this.tabPage2.Controls.Add(this.groupBox4);
			this.tabPage2.Controls.Add(this.groupBox6);
			this.tabPage2.Controls.Add(this.groupBox7);
			this.tabPage2.Controls.Add(this.groupBox11);
			this.tabPage2.Controls.Add(this.groupBox12);
			this.tabPage2.Controls.Add(this.groupBox2);
			Place(detailsSearchTextBox, 263, 3, 102, 20);
			Place(detailsListView, 3, 26, 362, 380);
			this.tabPage4.Controls.Add(detailsSearchTextBox);
			this.tabPage4.Controls.Add(detailsListView);
			Place(terminalTextBox, 3, 3, 362, 406);
			this.tabPage5.Controls.Add(terminalTextBox);
			Place(epromToolButton, 91, 15, 190, 50);
			Place(softwareUpgradeButton, 91, 268, 190, 50);
			Place(newGuiButton, 91, 331, 190, 50);
			this.tabPage8.Controls.Add(epromToolButton);
			this.tabPage8.Controls.Add(this.ProductionTool_button);
			this.tabPage8.Controls.Add(this.remoteDisplayButton);
			this.tabPage8.Controls.Add(this.bootloaderButton);
			this.tabPage8.Controls.Add(softwareUpgradeButton);
			this.tabPage8.Controls.Add(newGuiButton);
			Place(aboutTabPictureBox, 29, 36, 107, 84);
			versionLabel.Location = new Point(149, 72);
			copyrightLabel.Location = new Point(10, 126);
			Place(webPageButton, 4, 150, 180, 50);
			Place(emailAuthorButton, 4, 206, 180, 50);
			Place(laserManualButton, 4, 262, 180, 50);
			Place(laserDatasheetButton, 188, 150, 180, 50);
			Place(blogButton, 188, 206, 180, 50);
			Place(wrikeButton, 188, 262, 180, 50);
			this.tabPage7.Controls.Add(this.label2);
			this.tabPage7.Controls.Add(versionLabel);
			this.tabPage7.Controls.Add(this.label27);
			this.tabPage7.Controls.Add(aboutTabPictureBox);
			this.tabPage7.Controls.Add(copyrightLabel);
			this.tabPage7.Controls.Add(webPageButton);
			this.tabPage7.Controls.Add(emailAuthorButton);
			this.tabPage7.Controls.Add(laserManualButton);
			this.tabPage7.Controls.Add(this.guiManualButton);
			this.tabPage7.Controls.Add(laserDatasheetButton);
			this.tabPage7.Controls.Add(blogButton);
			this.tabPage7.Controls.Add(wrikeButton);

			this.tabControl = new TabControl();
			this.tabControl.Location = new Point(10, 130);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new Size(381, 438);
			this.tabControl.Controls.Add(this.tabPage1);
			this.tabControl.Controls.Add(this.tabPage2);
			this.tabControl.Controls.Add(this.tabPage4);
			this.tabControl.Controls.Add(this.tabPage5);
			this.tabControl.Controls.Add(this.tabPage8);
			this.tabControl.Controls.Add(this.tabPage7);

			// 
			// VerdiGuiForm
			// 
			this.ClientSize = new Size(398, 635);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.dataTableButton);
			this.Controls.Add(this.lockFrontPanelButton);
			this.Name = "VerdiGuiForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
