/*
 * Extends the base laser GUI form with a harmonics status strip, a Settings tab that hosts a
 * HarmonicsControl, and buttons that save and restore harmonics EEPROM settings. Batches of
 * readings arrive on the shared data logger's new-data event, are marshalled onto the UI thread,
 * and are routed by parameter name to the status labels, to inherited temperature and servo
 * fields, and to the harmonics control. CONFIG and MODE messages together decide which output
 * wavelength picture is shown and which of the two LBO crystals are styled as active. Saving
 * copies the logger's parameter texts into an EEPROM_data object and writes it as XML, and
 * restoring reads such a file and sends every field back as a command. The constructor attaches
 * the event handlers and the FormClosing handler detaches them.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Collections.Generic;
using DraveLia;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using BaseGui;
using VerdiGui;
using System.Xml.Serialization;




namespace HarmonicsGui
{
    /// <summary>
    /// Setting ClassInterfaceType.None stops COM interop from generating a class interface for this
    /// form, so COM clients can reach it only through interfaces it implements explicitly.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class HarmonicsGuiForm : VerdiGui.VerdiGuiForm
    {
        /// <summary>
        /// This is the XML file layout for a harmonics EEPROM save or restore. Each field holds the
        /// parameter's text exactly as the laser reported it, and the field names become the XML
        /// element names, so renaming a field makes older files fail to restore that field.
        /// </summary>
        public class EEPROM_data
        {
            /// <summary>
            /// Every field is a public string, so XmlSerializer writes each one as a child element
            /// and leaves it null when the element is missing from a file being read.
            /// </summary>
            public string Cooldown;
            public string LBO1_Target;
            public string LBO2_Target;
            /// <summary>
            /// Holds the MODE reading despite its name, and the restore handler sends it back as
            /// MODE.
            /// </summary>
            public string Shutter_mode;
            public string Xpos;
            public string Ypos;
            public string LBO_Sample;
            public string LBO1_Ramp;
            public string LBO1_Prop;
            public string LBO1_Integral;
            public string LBO1_Diff;
            public string LBO1_Type;
            public string LBO2_Type;
            /// <summary>
            /// Holds the SSHG reading, which the restore handler sends back with the same command
            /// the shutter button uses.
            /// </summary>
            public string Shutter_Config;
            public string LBO2_Ramp;
            public string LBO2_Prop;
            public string LBO2_Integral;
            public string LBO2_Diff;
            public string LBO1_Voltage;
            public string LBO2_Voltage;
        }

        private IContainer components;
        private Label verdiPowerText;
        private Label label1;
        /// <summary>
        /// Status strip above the tab control, holding the LBO temperature, LBO drive and output
        /// panels; InitializeComponent moves the tab control down to make room for it.
        /// </summary>
        private Panel panelLaserStatus;
        private Panel LBODrive_panel;
        private Panel LBO_panel;
        private Label label5;
        private Label LBO2T_label;
        private Label LBO1T_label;
        private Label DegC1_label;
        private Label Cooldown_label;
        private Label DegC2_label;
        private TabPage tabHarmonicsPage;
        /// <summary>
        /// Hosted on the Settings tab. OnNewData pushes targets, readings, cooldown state and servo
        /// settings into it, and the constructor hands it the form's logger.
        /// </summary>
        private HarmonicsControl harmonicsControl1;
        private Button Save_EEPROM_button;
        private Button Restore_EEPROM_button;
        /// <summary>
        /// Its default extension and filter are set by the save handler each time before the dialog
        /// is shown.
        /// </summary>
        private SaveFileDialog EEPROM_FileDialog;
        private OpenFileDialog EEPROM_openFileDialog;
        private Label label4;
        private Panel Config_panel;
        private Label label7;
        private Label OutputWavelength_label;
        private Label LBO2D_label;
        private Label LBO1D_label;
        private PictureBox Output_pictureBox;
        private Label LBO1Temp_label;
        private Label LBO2Temp_label;
        private Label LBO1Drive_label;
        private Label LBO2Drive_label;
        /// <summary>
        /// Loaded from the project resources when the form is created and swapped into
        /// Output_pictureBox by the MODE and CONFIG cases of OnNewData.
        /// </summary>
        Image ledVioletOn = HarmonicsGui.Properties.Resources.VioletLaserLight;
        Image ledRedOn = HarmonicsGui.Properties.Resources.RedLaserLight;
        Image ledGreenOn = HarmonicsGui.Properties.Resources.GreenLaserLight;
        Image shutterClosed = HarmonicsGui.Properties.Resources.Simple_ClosedShutter;

        /// <summary>
        /// Last CONFIG value received. It starts at 0, so MODE messages are honoured until a CONFIG
        /// of 2 or more arrives.
        /// </summary>
        int harmonicsConfig;
        /// <summary>
        /// Last MODE text accepted. The CONFIG case and the LBO2TC status rule compare it against
        /// "355", "532" and "1064".
        /// </summary>
        string harmonicsMode = "";
        /// <summary>
        /// Shared by the save and restore handlers: a save overwrites only the fields whose
        /// parameters are present in the logger, and a restore replaces the whole object.
        /// </summary>
        EEPROM_data data = new EEPROM_data();
        /// <summary>
        /// Regular and bold variants that the LBO1Active and LBO2Active setters swap onto the
        /// crystal labels.
        /// </summary>
        Font dullFont;
        Font brightFont;
        /// <summary>
        /// Backing fields for LBO1Active and LBO2Active. No styling is applied to the labels until
        /// one of the setters runs.
        /// </summary>
        bool lBO1Active;
        bool lBO2Active;

        public HarmonicsGuiForm()
        {
            InitializeComponent();
            // The bold and regular fonts are built from the LBO1 label's designer font, so they
            // must be created after InitializeComponent.
            dullFont = new Font(LBO1T_label.Font, FontStyle.Regular);
            brightFont = new Font(LBO1T_label.Font, FontStyle.Bold);
            // The base form is cleared before the event handlers are attached.
            ClearForm();
            // Gives the harmonics control the same logger instance that this form listens to.
            harmonicsControl1.logger = dataLogger;
            // Each handler attached here is removed in HarmonicsGuiForm_FormClosing, so adding or
            // removing one here needs the matching change there, or the logger keeps calling into
            // a closed form.
            dataLogger.connectionEvent += OnConnection;
            dataLogger.newDataEvent += OnNewData;
            accessLevelChangeEvent += OnAccessLevelChange;
            // The harmonics control gets its own connection handler on the shared logger. Closing
            // the form removes this handler along with the form's own handlers.
            dataLogger.connectionEvent += harmonicsControl1.OnConnection;
        }

        /// <summary>
        /// Chains to the parameterless constructor so all setup and event wiring run first, then
        /// places the form inside the given MDI parent.
        /// </summary>
        public HarmonicsGuiForm(Form mdiParent): this()
        {
            MdiParent = mdiParent;
        }

        /// <summary>
        /// Disposes the designer container only when called through Dispose rather than from a
        /// finalizer, then lets the base form release its own resources.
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
        /// Designer code that creates the harmonics controls and adjusts inherited ones: several
        /// inherited group boxes and buttons are hidden, the tab control is moved below the new
        /// status strip, the EEPROM buttons are added to an inherited tab, and the Load,
        /// FormClosing and click handlers are wired. Layout is suspended on the affected containers
        /// first and resumed at the end, so the controls are positioned in one pass.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HarmonicsGuiForm));
            verdiPowerText = new Label();
            label1 = new Label();
            panelLaserStatus = new Panel();
            Config_panel = new Panel();
            Output_pictureBox = new PictureBox();
            OutputWavelength_label = new Label();
            label7 = new Label();
            LBO_panel = new Panel();
            LBO2Temp_label = new Label();
            LBO1Temp_label = new Label();
            DegC2_label = new Label();
            Cooldown_label = new Label();
            DegC1_label = new Label();
            LBO2T_label = new Label();
            LBO1T_label = new Label();
            label5 = new Label();
            LBODrive_panel = new Panel();
            LBO2Drive_label = new Label();
            LBO1Drive_label = new Label();
            LBO2D_label = new Label();
            LBO1D_label = new Label();
            label4 = new Label();
            tabHarmonicsPage = new TabPage();
            harmonicsControl1 = new HarmonicsControl();
            Save_EEPROM_button = new Button();
            Restore_EEPROM_button = new Button();
            EEPROM_FileDialog = new SaveFileDialog();
            EEPROM_openFileDialog = new OpenFileDialog();
            groupBox1.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox4.SuspendLayout();
            ((ISupportInitialize)(laserRod1Led)).BeginInit();
            groupBox6.SuspendLayout();
            ((ISupportInitialize)(laserRod2Led)).BeginInit();
            groupBox7.SuspendLayout();
            ((ISupportInitialize)(lboLed)).BeginInit();
            groupBox9.SuspendLayout();
            groupBox11.SuspendLayout();
            ((ISupportInitialize)(diode1Led)).BeginInit();
            groupBox12.SuspendLayout();
            ((ISupportInitialize)(diode2Led)).BeginInit();
            tabControl.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage2.SuspendLayout();
            tabPage4.SuspendLayout();
            tabPage5.SuspendLayout();
            groupBox15.SuspendLayout();
            ((ISupportInitialize)(servosLed)).BeginInit();
            groupBox8.SuspendLayout();
            groupBox17.SuspendLayout();
            ((ISupportInitialize)(setPowerUpDown)).BeginInit();
            tabPage7.SuspendLayout();
            tabPage8.SuspendLayout();
            groupBox2.SuspendLayout();
            ((ISupportInitialize)(etalonLed)).BeginInit();
            ((ISupportInitialize)(connectionLed)).BeginInit();
            ((ISupportInitialize)(keySwitchLed)).BeginInit();
            ((ISupportInitialize)(shutterLed)).BeginInit();
            ((ISupportInitialize)(faultsLed)).BeginInit();
            ((ISupportInitialize)(aboutTabPictureBox)).BeginInit();
            panelLaserStatus.SuspendLayout();
            Config_panel.SuspendLayout();
            ((ISupportInitialize)(Output_pictureBox)).BeginInit();
            LBO_panel.SuspendLayout();
            LBODrive_panel.SuspendLayout();
            tabHarmonicsPage.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Location = new Point(5, 6);
            // 
            // groupBox3
            // 
            groupBox3.Text = "Shutter Configuration";
            // 
            // groupBox4
            // 
            groupBox4.Visible = false;
            // 
            // groupBox6
            // 
            groupBox6.Visible = false;
            // 
            // groupBox7
            // 
            groupBox7.Text = "LBO1 Temperature Servo";
            // 
            // groupBox11
            // 
            groupBox11.Visible = false;
            // 
            // groupBox12
            // 
            groupBox12.Visible = false;
            // 
            // tabControl
            // 
            tabControl.Controls.Add(tabHarmonicsPage);
            tabControl.Location = new Point(10, 150);
            tabControl.Size = new Size(382, 438);
            tabControl.Controls.SetChildIndex(tabHarmonicsPage, 0);
            tabControl.Controls.SetChildIndex(tabPage7, 0);
            tabControl.Controls.SetChildIndex(tabPage8, 0);
            tabControl.Controls.SetChildIndex(tabPage5, 0);
            tabControl.Controls.SetChildIndex(tabPage4, 0);
            tabControl.Controls.SetChildIndex(tabPage2, 0);
            tabControl.Controls.SetChildIndex(tabPage1, 0);
            // 
            // tabPage1
            // 
            tabPage1.Location = new Point(4, 22);
            tabPage1.Size = new Size(374, 412);
            // 
            // tabPage2
            // 
            tabPage2.Location = new Point(4, 22);
            tabPage2.Size = new Size(374, 412);
            // 
            // tabPage4
            // 
            tabPage4.Location = new Point(4, 22);
            tabPage4.Size = new Size(374, 412);
            // 
            // tabPage5
            // 
            tabPage5.Location = new Point(4, 22);
            tabPage5.Size = new Size(374, 412);
            // 
            // groupBox15
            // 
            groupBox15.Location = new Point(5, 274);
            groupBox15.Visible = false;
            // 
            // groupBox8
            // 
            groupBox8.Location = new Point(7, 68);
            groupBox8.Visible = false;
            // 
            // groupBox17
            // 
            groupBox17.Controls.Add(verdiPowerText);
            groupBox17.Location = new Point(5, 336);
            groupBox17.Size = new Size(354, 62);
            groupBox17.Text = "Verdi";
            groupBox17.Visible = false;
            groupBox17.Controls.SetChildIndex(internalPowerLabel, 0);
            groupBox17.Controls.SetChildIndex(readPowerText, 0);
            groupBox17.Controls.SetChildIndex(label3, 0);
            groupBox17.Controls.SetChildIndex(setPowerUpDown, 0);
            groupBox17.Controls.SetChildIndex(externalPowerText, 0);
            groupBox17.Controls.SetChildIndex(verdiPowerText, 0);
            groupBox17.Controls.SetChildIndex(currentText, 0);
            // 
            // setPowerUpDown
            // 
            setPowerUpDown.Visible = false;
            // 
            // internalPowerLabel
            // 
            internalPowerLabel.Location = new Point(150, 29);
            internalPowerLabel.Size = new Size(66, 13);
            internalPowerLabel.Text = "Read Power";
            internalPowerLabel.Visible = false;
            // 
            // tabPage7
            // 
            tabPage7.Controls.Add(label1);
            tabPage7.Location = new Point(4, 22);
            tabPage7.Size = new Size(374, 412);
            tabPage7.Controls.SetChildIndex(copyrightLabel, 0);
            tabPage7.Controls.SetChildIndex(aboutTabPictureBox, 0);
            tabPage7.Controls.SetChildIndex(label1, 0);
            tabPage7.Controls.SetChildIndex(label27, 0);
            tabPage7.Controls.SetChildIndex(guiManualButton, 0);
            tabPage7.Controls.SetChildIndex(laserManualButton, 0);
            tabPage7.Controls.SetChildIndex(webPageButton, 0);
            tabPage7.Controls.SetChildIndex(emailAuthorButton, 0);
            tabPage7.Controls.SetChildIndex(versionLabel, 0);
            tabPage7.Controls.SetChildIndex(label2, 0);
            // 
            // label27
            // 
            label27.Size = new Size(118, 16);
            label27.Text = "Sam Author";
            // 
            // label2
            // 
            label2.AutoSize = false;
            label2.Location = new Point(149, 16);
            label2.Size = new Size(192, 56);
            label2.Text = "HarmonicsGUI";
            // 
            // tabPage8
            // 
            tabPage8.Controls.Add(Restore_EEPROM_button);
            tabPage8.Controls.Add(Save_EEPROM_button);
            tabPage8.Location = new Point(4, 22);
            tabPage8.Size = new Size(374, 412);
            tabPage8.Controls.SetChildIndex(ProductionTool_button, 0);
            tabPage8.Controls.SetChildIndex(bootloaderButton, 0);
            tabPage8.Controls.SetChildIndex(remoteDisplayButton, 0);
            tabPage8.Controls.SetChildIndex(epromToolButton, 0);
            tabPage8.Controls.SetChildIndex(Save_EEPROM_button, 0);
            tabPage8.Controls.SetChildIndex(Restore_EEPROM_button, 0);
            // 
            // label3
            // 
            label3.Location = new Point(150, 16);
            label3.Size = new Size(56, 13);
            label3.Text = "Set Power";
            label3.Visible = false;
            // 
            // groupBox2
            // 
            groupBox2.Text = "LBO2 Temperature Servo";
            // 
            // readPowerText
            // 
            readPowerText.Location = new Point(227, 19);
            readPowerText.Visible = false;
            // 
            // remoteDisplayButton
            // 
            remoteDisplayButton.Visible = false;
            // 
            // bootloaderButton
            // 
            bootloaderButton.Location = new Point(95, 157);
            bootloaderButton.Size = new Size(161, 54);
            // 
            // ProductionTool_button
            // 
            ProductionTool_button.Enabled = false;
            ProductionTool_button.Visible = false;
            // 
            // graphButton
            // 
            graphButton.Location = new Point(16, 600);
            toolTip.SetToolTip(graphButton, "Draw graph");
            // 
            // shutterButton
            // 
            shutterButton.Click += new EventHandler(shutterButton_Click);
            // 
            // lockFrontPanelButton
            // 
            lockFrontPanelButton.Location = new Point(328, 600);
            toolTip.SetToolTip(lockFrontPanelButton, "Lock or unlock front panel");
            // 
            // settingsButton
            // 
            settingsButton.Location = new Point(276, 600);
            toolTip.SetToolTip(settingsButton, "Adjust settings");
            // 
            // scriptButton
            // 
            scriptButton.Location = new Point(224, 600);
            toolTip.SetToolTip(scriptButton, "Open script tool");
            // 
            // dataTableButton
            // 
            dataTableButton.Location = new Point(172, 600);
            toolTip.SetToolTip(dataTableButton, "View table of data");
            // 
            // excelExportButton
            // 
            excelExportButton.Location = new Point(120, 600);
            toolTip.SetToolTip(excelExportButton, "Export data to a file");
            // 
            // commandPromptButton
            // 
            commandPromptButton.Location = new Point(68, 600);
            toolTip.SetToolTip(commandPromptButton, "Open command window");
            // 
            // detailsListView
            // 
            detailsListView.Size = new Size(368, 406);
            // 
            // terminalTextBox
            // 
            terminalTextBox.Location = new Point(7, 3);
            terminalTextBox.Size = new Size(364, 406);
            // 
            // epromToolButton
            // 
            epromToolButton.Visible = false;
            // 
            // emailAuthorButton
            // 
            emailAuthorButton.Visible = false;
            // 
            // webPageButton
            // 
            webPageButton.Text = "Visit Chameleon webpage";
            webPageButton.Visible = false;
            // 
            // laserManualButton
            // 
            laserManualButton.Visible = false;
            // 
            // guiManualButton
            // 
            guiManualButton.Visible = false;
            // 
            // aboutTabPictureBox
            // 
            aboutTabPictureBox.Image = HarmonicsGui.Properties.Resources.Tuning_fork;
            aboutTabPictureBox.Location = new Point(29, 36);
            aboutTabPictureBox.Size = new Size(107, 84);
            // 
            // externalPowerText
            // 
            externalPowerText.Location = new Point(119, 42);
            externalPowerText.Size = new Size(97, 13);
            externalPowerText.Text = "External power (W)";
            // 
            // copyrightLabel
            // 
            copyrightLabel.Location = new Point(49, 123);
            copyrightLabel.Text = "Copyright © 2006-2013 Example Photonics Ltd. All rights reserved.";
            // 
            // verdiPowerText
            // 
            verdiPowerText.AutoSize = true;
            verdiPowerText.Location = new Point(6, 38);
            verdiPowerText.Name = "verdiPowerText";
            verdiPowerText.Size = new Size(84, 13);
            verdiPowerText.TabIndex = 30;
            verdiPowerText.Text = "Verdi Power (W)";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            label1.Location = new Point(149, 104);
            label1.Name = "label1";
            label1.Size = new Size(98, 16);
            label1.TabIndex = 29;
            label1.Text = "Example Photonics Ltd.";
            // 
            // panelLaserStatus
            // 
            panelLaserStatus.BackColor = SystemColors.ControlDark;
            panelLaserStatus.Controls.Add(Config_panel);
            panelLaserStatus.Controls.Add(LBO_panel);
            panelLaserStatus.Controls.Add(LBODrive_panel);
            panelLaserStatus.Location = new Point(10, 9);
            panelLaserStatus.Name = "panelLaserStatus";
            panelLaserStatus.Size = new Size(378, 133);
            panelLaserStatus.TabIndex = 20;
            // 
            // Config_panel
            // 
            Config_panel.BorderStyle = BorderStyle.FixedSingle;
            Config_panel.Controls.Add(Output_pictureBox);
            Config_panel.Controls.Add(OutputWavelength_label);
            Config_panel.Controls.Add(label7);
            Config_panel.Location = new Point(297, 8);
            Config_panel.Name = "Config_panel";
            Config_panel.Size = new Size(72, 117);
            Config_panel.TabIndex = 5;
            // 
            // Output_pictureBox
            // 
            Output_pictureBox.Image = ((Image)(resources.GetObject("Output_pictureBox.Image")));
            Output_pictureBox.ImageLocation = "";
            Output_pictureBox.Location = new Point(14, 33);
            Output_pictureBox.Name = "Output_pictureBox";
            Output_pictureBox.Size = new Size(44, 42);
            Output_pictureBox.TabIndex = 6;
            Output_pictureBox.TabStop = false;
            // 
            // OutputWavelength_label
            // 
            OutputWavelength_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            OutputWavelength_label.Location = new Point(7, 85);
            OutputWavelength_label.Name = "OutputWavelength_label";
            OutputWavelength_label.Size = new Size(52, 13);
            OutputWavelength_label.TabIndex = 5;
            OutputWavelength_label.Text = "0nm";
            OutputWavelength_label.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label7.Location = new Point(14, 6);
            label7.Name = "label7";
            label7.Size = new Size(45, 13);
            label7.TabIndex = 4;
            label7.Text = "Output";
            // 
            // LBO_panel
            // 
            LBO_panel.BorderStyle = BorderStyle.FixedSingle;
            LBO_panel.Controls.Add(LBO2Temp_label);
            LBO_panel.Controls.Add(LBO1Temp_label);
            LBO_panel.Controls.Add(DegC2_label);
            LBO_panel.Controls.Add(Cooldown_label);
            LBO_panel.Controls.Add(DegC1_label);
            LBO_panel.Controls.Add(LBO2T_label);
            LBO_panel.Controls.Add(LBO1T_label);
            LBO_panel.Controls.Add(label5);
            LBO_panel.Location = new Point(8, 8);
            LBO_panel.Name = "LBO_panel";
            LBO_panel.Size = new Size(150, 117);
            LBO_panel.TabIndex = 4;
            // 
            // LBO2Temp_label
            // 
            LBO2Temp_label.BackColor = SystemColors.InactiveCaption;
            LBO2Temp_label.BorderStyle = BorderStyle.Fixed3D;
            LBO2Temp_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            LBO2Temp_label.Location = new Point(57, 61);
            LBO2Temp_label.Name = "LBO2Temp_label";
            LBO2Temp_label.Size = new Size(55, 20);
            LBO2Temp_label.TabIndex = 9;
            LBO2Temp_label.TextAlign = ContentAlignment.MiddleRight;
            // 
            // LBO1Temp_label
            // 
            LBO1Temp_label.BackColor = SystemColors.InactiveCaption;
            LBO1Temp_label.BorderStyle = BorderStyle.Fixed3D;
            LBO1Temp_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            LBO1Temp_label.Location = new Point(57, 32);
            LBO1Temp_label.Name = "LBO1Temp_label";
            LBO1Temp_label.Size = new Size(55, 20);
            LBO1Temp_label.TabIndex = 8;
            LBO1Temp_label.TextAlign = ContentAlignment.MiddleRight;
            // 
            // DegC2_label
            // 
            DegC2_label.AutoSize = true;
            DegC2_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            DegC2_label.Location = new Point(118, 64);
            DegC2_label.Name = "DegC2_label";
            DegC2_label.Size = new Size(20, 13);
            DegC2_label.TabIndex = 7;
            DegC2_label.Text = "˚C";
            // 
            // Cooldown_label
            // 
            Cooldown_label.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Cooldown_label.Location = new Point(24, 95);
            Cooldown_label.Name = "Cooldown_label";
            Cooldown_label.Size = new Size(100, 13);
            Cooldown_label.TabIndex = 6;
            Cooldown_label.Text = "Cooldown Inactive";
            Cooldown_label.Click += new EventHandler(Cooldown_label_Click);
            // 
            // DegC1_label
            // 
            DegC1_label.AutoSize = true;
            DegC1_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            DegC1_label.Location = new Point(118, 35);
            DegC1_label.Name = "DegC1_label";
            DegC1_label.Size = new Size(20, 13);
            DegC1_label.TabIndex = 5;
            DegC1_label.Text = "˚C";
            // 
            // LBO2T_label
            // 
            LBO2T_label.AutoSize = true;
            LBO2T_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            LBO2T_label.Location = new Point(13, 64);
            LBO2T_label.Name = "LBO2T_label";
            LBO2T_label.Size = new Size(38, 13);
            LBO2T_label.TabIndex = 4;
            LBO2T_label.Text = "LBO2";
            // 
            // LBO1T_label
            // 
            LBO1T_label.AutoSize = true;
            LBO1T_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            LBO1T_label.Location = new Point(13, 35);
            LBO1T_label.Name = "LBO1T_label";
            LBO1T_label.Size = new Size(38, 13);
            LBO1T_label.TabIndex = 2;
            LBO1T_label.Text = "LBO1";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label5.Location = new Point(20, 6);
            label5.Name = "label5";
            label5.Size = new Size(106, 13);
            label5.TabIndex = 0;
            label5.Text = "LBO Temperature";
            // 
            // LBODrive_panel
            // 
            LBODrive_panel.BorderStyle = BorderStyle.FixedSingle;
            LBODrive_panel.Controls.Add(LBO2Drive_label);
            LBODrive_panel.Controls.Add(LBO1Drive_label);
            LBODrive_panel.Controls.Add(LBO2D_label);
            LBODrive_panel.Controls.Add(LBO1D_label);
            LBODrive_panel.Controls.Add(label4);
            LBODrive_panel.Location = new Point(167, 8);
            LBODrive_panel.Name = "LBODrive_panel";
            LBODrive_panel.Size = new Size(121, 117);
            LBODrive_panel.TabIndex = 3;
            // 
            // LBO2Drive_label
            // 
            LBO2Drive_label.BackColor = SystemColors.InactiveCaption;
            LBO2Drive_label.BorderStyle = BorderStyle.Fixed3D;
            LBO2Drive_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            LBO2Drive_label.Location = new Point(57, 61);
            LBO2Drive_label.Name = "LBO2Drive_label";
            LBO2Drive_label.Size = new Size(46, 20);
            LBO2Drive_label.TabIndex = 10;
            LBO2Drive_label.TextAlign = ContentAlignment.MiddleRight;
            // 
            // LBO1Drive_label
            // 
            LBO1Drive_label.BackColor = SystemColors.InactiveCaption;
            LBO1Drive_label.BorderStyle = BorderStyle.Fixed3D;
            LBO1Drive_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            LBO1Drive_label.Location = new Point(57, 31);
            LBO1Drive_label.Name = "LBO1Drive_label";
            LBO1Drive_label.Size = new Size(46, 20);
            LBO1Drive_label.TabIndex = 9;
            LBO1Drive_label.TextAlign = ContentAlignment.MiddleRight;
            // 
            // LBO2D_label
            // 
            LBO2D_label.AutoSize = true;
            LBO2D_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            LBO2D_label.Location = new Point(13, 64);
            LBO2D_label.Name = "LBO2D_label";
            LBO2D_label.Size = new Size(38, 13);
            LBO2D_label.TabIndex = 6;
            LBO2D_label.Text = "LBO2";
            // 
            // LBO1D_label
            // 
            LBO1D_label.AutoSize = true;
            LBO1D_label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            LBO1D_label.Location = new Point(13, 35);
            LBO1D_label.Name = "LBO1D_label";
            LBO1D_label.Size = new Size(38, 13);
            LBO1D_label.TabIndex = 5;
            LBO1D_label.Text = "LBO1";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label4.Location = new Point(23, 6);
            label4.Name = "label4";
            label4.Size = new Size(65, 13);
            label4.TabIndex = 3;
            label4.Text = "LBO Drive";
            // 
            // tabHarmonicsPage
            // 
            tabHarmonicsPage.Controls.Add(harmonicsControl1);
            tabHarmonicsPage.Location = new Point(4, 22);
            tabHarmonicsPage.Name = "tabHarmonicsPage";
            tabHarmonicsPage.Size = new Size(374, 412);
            tabHarmonicsPage.TabIndex = 9;
            tabHarmonicsPage.Text = "Settings";
            tabHarmonicsPage.UseVisualStyleBackColor = true;
            // 
            // harmonicsControl1
            // 
            harmonicsControl1.Location = new Point(-2, 3);
            harmonicsControl1.Name = "harmonicsControl1";
            harmonicsControl1.Size = new Size(376, 400);
            harmonicsControl1.TabIndex = 0;
            // 
            // Save_EEPROM_button
            // 
            Save_EEPROM_button.Location = new Point(95, 15);
            Save_EEPROM_button.Name = "Save_EEPROM_button";
            Save_EEPROM_button.Size = new Size(161, 54);
            Save_EEPROM_button.TabIndex = 24;
            Save_EEPROM_button.Text = "Save Harmonics EEPROM Contents";
            Save_EEPROM_button.UseVisualStyleBackColor = true;
            Save_EEPROM_button.Click += new EventHandler(Harmonics_EEPROM_button_Click);
            // 
            // Restore_EEPROM_button
            // 
            Restore_EEPROM_button.Location = new Point(95, 86);
            Restore_EEPROM_button.Name = "Restore_EEPROM_button";
            Restore_EEPROM_button.Size = new Size(161, 54);
            Restore_EEPROM_button.TabIndex = 25;
            Restore_EEPROM_button.Text = "Restore Harmonics EEPROM Contents";
            Restore_EEPROM_button.UseVisualStyleBackColor = true;
            Restore_EEPROM_button.Click += new EventHandler(Restore_EEPROM_button_Click);
            // 
            // EEPROM_openFileDialog
            // 
            EEPROM_openFileDialog.FileName = "openFileDialog1";
            // 
            // HarmonicsGuiForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            ClientSize = new Size(398, 641);
            Controls.Add(panelLaserStatus);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            Name = "HarmonicsGuiForm";
            Text = "Harmonics";
            Load += new EventHandler(HarmonicsGuiForm_Load);
            FormClosing += new FormClosingEventHandler(HarmonicsGuiForm_FormClosing);
            Controls.SetChildIndex(panelLaserStatus, 0);
            Controls.SetChildIndex(settingsButton, 0);
            Controls.SetChildIndex(scriptButton, 0);
            Controls.SetChildIndex(excelExportButton, 0);
            Controls.SetChildIndex(graphButton, 0);
            Controls.SetChildIndex(commandPromptButton, 0);
            Controls.SetChildIndex(lockFrontPanelButton, 0);
            Controls.SetChildIndex(dataTableButton, 0);
            Controls.SetChildIndex(tabControl, 0);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            ((ISupportInitialize)(laserRod1Led)).EndInit();
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            ((ISupportInitialize)(laserRod2Led)).EndInit();
            groupBox7.ResumeLayout(false);
            groupBox7.PerformLayout();
            ((ISupportInitialize)(lboLed)).EndInit();
            groupBox9.ResumeLayout(false);
            groupBox9.PerformLayout();
            groupBox11.ResumeLayout(false);
            groupBox11.PerformLayout();
            ((ISupportInitialize)(diode1Led)).EndInit();
            groupBox12.ResumeLayout(false);
            groupBox12.PerformLayout();
            ((ISupportInitialize)(diode2Led)).EndInit();
            tabControl.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            tabPage4.ResumeLayout(false);
            tabPage5.ResumeLayout(false);
            tabPage5.PerformLayout();
            groupBox15.ResumeLayout(false);
            groupBox15.PerformLayout();
            ((ISupportInitialize)(servosLed)).EndInit();
            groupBox8.ResumeLayout(false);
            groupBox8.PerformLayout();
            groupBox17.ResumeLayout(false);
            groupBox17.PerformLayout();
            ((ISupportInitialize)(setPowerUpDown)).EndInit();
            tabPage7.ResumeLayout(false);
            tabPage7.PerformLayout();
            tabPage8.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((ISupportInitialize)(etalonLed)).EndInit();
            ((ISupportInitialize)(connectionLed)).EndInit();
            ((ISupportInitialize)(keySwitchLed)).EndInit();
            ((ISupportInitialize)(shutterLed)).EndInit();
            ((ISupportInitialize)(faultsLed)).EndInit();
            ((ISupportInitialize)(aboutTabPictureBox)).EndInit();
            panelLaserStatus.ResumeLayout(false);
            Config_panel.ResumeLayout(false);
            Config_panel.PerformLayout();
            ((ISupportInitialize)(Output_pictureBox)).EndInit();
            LBO_panel.ResumeLayout(false);
            LBO_panel.PerformLayout();
            LBODrive_panel.ResumeLayout(false);
            LBODrive_panel.PerformLayout();
            tabHarmonicsPage.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Runs when the form is first shown, after the constructor has already attached the logger
        /// handlers.
        /// </summary>
        private void HarmonicsGuiForm_Load(object sender, EventArgs e)
        {
            // Just in case.
            shutterButton.Enabled = true;

            // This enables the harmonics settings controls as soon as the form loads, whatever the
            // connection state.
            harmonicsControl1.ToggleControls(true);
        }

        /// <summary>
        /// Called from the constructor and from OnNewData after a batch reports a serial number
        /// that differs from the connected laser's.
        /// </summary>
        protected override void ClearForm()
        {
            // Calling the base ClearForm is skipped in the designer, where no logger is running.
            if (! DesignMode)
                base.ClearForm();
        }

        /// <summary>
        /// Detaches exactly the four handlers the constructor attached. The IsDisposed checks in
        /// OnConnection and OnNewData cover events that are already on their way.
        /// </summary>
        private void HarmonicsGuiForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Deregister events
            dataLogger.connectionEvent -= OnConnection;
            dataLogger.newDataEvent -= OnNewData;
            accessLevelChangeEvent -= OnAccessLevelChange;
            dataLogger.connectionEvent -= harmonicsControl1.OnConnection;
        }

        /// <summary>
        /// Set from the MODE and CONFIG cases of OnNewData to style the LBO1 temperature and drive
        /// readouts.
        /// </summary>
        bool LBO1Active
        {
            get { return lBO1Active; }
            set
            {
                lBO1Active = value;
                // Inactive crystals are greyed out and shown in the regular font, and active ones
                // are shown bold on a white background. Assigning the same value again simply
                // reapplies these styles.
                LBO1Temp_label.BackColor = LBO1Drive_label.BackColor = value ? Color.White : Color.LightGray;
                LBO1Temp_label.ForeColor = LBO1Drive_label.ForeColor = value ? Color.Black : Color.Gray;
                // The chained assignment evaluates the condition once and gives all five labels
                // the same Font object.
                LBO1D_label.Font = LBO1T_label.Font = DegC1_label.Font = LBO1Drive_label.Font = LBO1Temp_label.Font = value ? brightFont : dullFont;
            }
        }

        /// <summary>
        /// Mirrors LBO1Active for the LBO2 labels. In 532nm output only LBO1 is active, so this
        /// setter is the one that greys out the second crystal.
        /// </summary>
        bool LBO2Active
        {
            get { return lBO2Active; }
            set
            {
                lBO2Active = value;
                LBO2Temp_label.BackColor = LBO2Drive_label.BackColor = value ? Color.White : Color.LightGray;
                LBO2Temp_label.ForeColor = LBO2Drive_label.ForeColor = value ? Color.Black : Color.Gray;
                LBO2D_label.Font = LBO2T_label.Font = DegC2_label.Font = LBO2Drive_label.Font = LBO2Temp_label.Font = value ? brightFont : dullFont;
            }
        }

        #region OnConnection

        /// <summary>
        /// The signature must match DataLogger.ConnectionDelegate, because the method is both
        /// subscribed to connectionEvent and invoked again through that delegate type.
        /// </summary>
        void OnConnection(bool connected, string portName, int baudRate)
        {
            // If this method has called from a different thread then use Invoke to call it in the proper thread
            if (InvokeRequired)
            {
                // Invoke on a disposed form would throw, so late events that arrive after closing
                // are dropped. When this method is already on the UI thread it does nothing.
                if (! IsDisposed)
                    Invoke(new DataLogger.ConnectionDelegate(OnConnection), new object[] {connected, portName, baudRate});
            }
        }

        #endregion

        #region OnNewData

        /// <summary>
        /// Handles each batch of readings from the logger. When the call arrives on another thread,
        /// Invoke re-enters this method on the UI thread and blocks the caller until the batch has
        /// been processed there.
        /// </summary>
        public void OnNewData(LogDataList paramsList)
        {
            // If this method has called from a different thread then use Invoke to call it in the proper thread
            if (InvokeRequired)
            {
                // Marshals the call onto the UI thread, because the labels and the harmonics
                // control may only be touched from that thread.
                if (! IsDisposed)
                    Invoke(new DataLogger.NewDataDelegate(OnNewData), new object[] {paramsList});
            }
            else
            {
                // A null batch is ignored entirely: no label changes, lastDataDisplayed keeps its
                // old value and the reconnect check is skipped.
                if (paramsList != null)
                {
                    // This flag stays set while the batch is processed. It is cleared only on the
                    // normal path at the end, so an exception from a handler would leave it set.
                    onNewDataRunning = true;
                    // Only process the parameters that we understand.
                    // Others will be ignored.
                    foreach (LogData data in paramsList)
                    {
                        // Inside the loop, data names the current LogData item and hides the
                        // EEPROM_data field of the same name.
                        switch (data.param)
                        {
                            // Check that we are connected to the precise laser associated with this GUI
                            case "SN":
                                if (data.text != null)
                                {
                                    // The trimmed text is written back into the item itself, so
                                    // anything that reads this LogData later sees the trimmed
                                    // serial number.
                                    data.text = dataLogger.sqlCe.TrimSerialNumber(data.text);
                                    // A serial number of "0" is not treated as a different laser.
                                    // Any other number that does not match the connected laser
                                    // sets reconnect, and the form is then cleared once the whole
                                    // batch has been processed.
                                    if ((data.text != null) && (data.text != "0") && (data.text != dataLogger.serialNumber))
                                        dataLogger.reconnect = true;
                                }
                                break;
                            case "COOL":
                                // Only the exact text "1" counts as active; any other text, null
                                // included, shows the inactive state.
                                if (data.text == "1")
                                {
                                    Cooldown_label.Text = "Cooldown Active";
                                    Cooldown_label.ForeColor = Color.Aqua;
                                    harmonicsControl1.Cooldown = true;
                                }
                                else
                                {
                                    Cooldown_label.Text = "Cooldown Inactive";
                                    Cooldown_label.ForeColor = Color.Gray;
                                    harmonicsControl1.Cooldown = false;
                                }
                                break;
                            case "LBO1T":
                                // Negative or invalid values are ignored, so the last good target
                                // stays in place.
                                if (data.dataValid && (data.data >= 0))
                                {
                                    // The LBO1 readings reuse the base form's lbo fields, and the
                                    // LBO2 readings reuse its etalon fields, so the inherited
                                    // status display and graph buttons reflect the two LBOs.
                                    lboSetTemp = data.data;
                                    // The inherited LBO1 graph button is enabled only once a valid
                                    // target has been received.
                                    lboGraphButton.Enabled = true;
                                    harmonicsControl1.LBO1Target = data.data;
                                }
                                break;
                            // Follows the same rule as LBO1T, but feeds the etalon fields and the
                            // etalon graph button that are used for LBO2.
                            case "LBO2T":
                                if (data.dataValid && (data.data >= 0))
                                {
                                    etalonSetTemp = data.data;
                                    etalonGraphButton.Enabled = true;
                                    harmonicsControl1.LBO2Target = data.data;
                                }
                                break;
                            // The label shows the laser's own text unchanged, while the numeric
                            // value feeds the harmonics control, the inherited temperature and the
                            // servo status.
                            case "LBO1TC":
                                if (data.dataValid)
                                {
                                    LBO1Temp_label.Text = data.text;
                                    harmonicsControl1.LBO1Current = data.data;
                                    lboTemp = data.data;
                                    // The servo counts as settled when the reading is within 2 °C
                                    // of the target. For example, a target of 40 and a reading of
                                    // 41.5 gives status 1, and a reading of 42 gives status 2.
                                    if (Math.Abs(lboSetTemp - lboTemp) < 2)
                                        lboServoStatus = 1;
                                    else
                                        lboServoStatus = 2;
                                }
                                break;
                            case "LBO2TC":
                                if (data.dataValid)
                                {
                                    LBO2Temp_label.Text = data.text;
                                    harmonicsControl1.LBO2Current = data.data;
                                    etalonTemp = data.data;
                                    // In 532 mode the LBO2 servo status is shown as OK
                                    // while the temperature is below 54°C.
                                    if (harmonicsMode == "532") 
                                    {
                                        // For example, a reading of 53.9 gives status 1 and a
                                        // reading of 54 gives status 2, whatever the LBO2 target
                                        // is.
                                        if (etalonTemp < 54)
                                            etalonServoStatus = 1;
                                        else
                                            etalonServoStatus = 2;
                                    }
                                    else
                                    {
                                        // Outside 532 mode, including before any MODE has arrived,
                                        // the same 2 °C window used for LBO1 is applied against
                                        // etalonSetTemp.
                                        if (Math.Abs(etalonSetTemp - etalonTemp) < 2)
                                            etalonServoStatus = 1;
                                        else
                                            etalonServoStatus = 2;
                                    }
                                }
                                break;
                            // The cast truncates the value for the integer settings, so a reading
                            // of 12.7 reaches the control as 12.
                            case "LBO1R":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.LBO1Ramp = (int) data.data;
                                break;
                            case "LBO1V":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.LBO1Slew = (int) data.data;
                                break;
                            case "LBO2R":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.LBO2Ramp = (int) data.data;
                                break;
                            case "LBO2V":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.LBO2Slew = (int) data.data;
                                break;
                            // Negative stepper positions are dropped like the other settings, so
                            // the control keeps its previous position.
                            case "XPOS":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.Stepper1XPos = (int) data.data;
                                break;
                            case "YPOS":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.Stepper1YPos = (int) data.data;
                            break;
                            case "LBOS":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.SampleRate = (int) data.data;
                                break;
                            // The PID gains are passed on as doubles, with no truncation.
                            case "LBO1P":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.LBO1Proportional = data.data;
                                break;
                            case "LBO1I":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.LBO1Integral = data.data;
                                break;
                            case "LBO1D":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.LBO1Derivative = data.data;
                                break;
                            case "LBO2P":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.LBO2Proportional = data.data;
                                break;
                            case "LBO2I":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.LBO2Integral = data.data;
                                break;
                            case "LBO2D":
                                if (data.dataValid && (data.data >= 0))
                                    harmonicsControl1.LBO2Derivative = data.data;
                                break;
                            // Drive readings are only shown as text; unlike the temperatures they
                            // update no inherited field, and no lower bound is applied.
                            case "LBO1DR":
                                if (data.dataValid)
                                {
                                    LBO1Drive_label.Text = data.text;
                                }
                                break;
                            case "LBO2DR":
                                if (data.dataValid)
                                {
                                    LBO2Drive_label.Text = data.text;
                                }
                                break;
                            case "MODE":
                                // While a CONFIG value of 2 or more has been received, MODE
                                // messages are ignored and the fixed output shown by the CONFIG
                                // case is kept. harmonicsMode is also left unchanged, so the
                                // LBO2TC status rule keeps using the last mode seen under configs
                                // 0 and 1.
                                if (harmonicsConfig < 2)
                                {
                                    harmonicsMode = data.text;
                                    // Any text other than these three is still stored in
                                    // harmonicsMode but leaves the picture, label and crystal
                                    // styling unchanged.
                                    if (data.text == "355")
                                    {
                                        Output_pictureBox.Image = ledVioletOn;
                                        OutputWavelength_label.Text = "355nm";
                                        LBO1Active = LBO2Active = true;
                                    }
                                    if (data.text == "532")
                                    {
                                        Output_pictureBox.Image = ledGreenOn;
                                        OutputWavelength_label.Text = "532nm";
                                        LBO1Active = true;
                                        LBO2Active = false;
                                    }
                                    if (data.text == "1064")
                                    {
                                        Output_pictureBox.Image = ledRedOn;
                                        OutputWavelength_label.Text = "1064nm";
                                        LBO1Active = LBO2Active = false;
                                    }

                                }

                                break;
                            case "CONFIG":
                                // CONFIG decides how the output display is driven. With 0 or 1 the
                                // display follows the last MODE text. With 2, 3 and 4 it is fixed
                                // at 1064nm, 532nm and 355nm. Any other value only stores
                                // harmonicsConfig and leaves the display as it was.
                                harmonicsConfig = (int) data.data;
                                switch (harmonicsConfig)
                                {
                                    case 0:
                                    case 1:
                                        // Nothing changes until a MODE message has set
                                        // harmonicsMode, because it starts out as an empty string.
                                        if (harmonicsMode == "355")
                                        {
                                            Output_pictureBox.Image = ledVioletOn;
                                            OutputWavelength_label.Text = "355nm";
                                            LBO1Active = LBO2Active = true;
                                        }
                                        if (harmonicsMode == "532")
                                        {
                                            Output_pictureBox.Image = ledGreenOn;
                                            OutputWavelength_label.Text = "532nm";
                                            LBO1Active = true;
                                            LBO2Active = false;
                                        }
                                        if (harmonicsMode == "1064")
                                        {
                                            Output_pictureBox.Image = ledRedOn;
                                            OutputWavelength_label.Text = "1064nm";
                                            LBO1Active = LBO2Active = false;
                                        }
                                        break;
                                    case 2:
                                        Output_pictureBox.Image = ledRedOn;
                                        OutputWavelength_label.Text = "1064nm";
                                        LBO1Active = LBO2Active = false;
                                        break;
                                    case 3:
                                        Output_pictureBox.Image = ledGreenOn;
                                        OutputWavelength_label.Text = "532nm";
                                        LBO1Active = true;
                                        LBO2Active = false;
                                        break;
                                    case 4:
                                        Output_pictureBox.Image = ledVioletOn;
                                        OutputWavelength_label.Text = "355nm";
                                        LBO1Active = LBO2Active = true;
                                        break;
                                }
                                break;
                        }
                    }

                    // This runs for every non-null batch, even one that holds no recognised
                    // parameters.
                    laserRod1ServoStatus = 1; // Assume that any data received implies OK
                    
                    // Stores the batch timestamp in the inherited lastDataDisplayed field.
                    lastDataDisplayed = paramsList.timeStamp;

                    // The form is cleared only after the whole batch has been applied, so data
                    // from a mismatched laser does not stay on screen.
                    if (dataLogger.reconnect)
                        ClearForm();
                    onNewDataRunning = false;
                }
            }
        }

        #endregion

        #region OnAccessLevelChange

        /// <summary>
        /// Attached and detached alongside the logger handlers; an access level change has no
        /// effect on this form.
        /// </summary>
        void OnAccessLevelChange(AccessLevel newAccessLevel)
        {
        }

        #endregion

        /// <summary>
        /// Overrides the base handler to open the system's default mail client with a new message
        /// to this GUI's contact address.
        /// </summary>
        protected override void emailAuthorButton_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("mailto:author@harmonics-gui.example");
        }
        
        private void Cooldown_label_Click(object sender, EventArgs e)
        {
            double value;

            // Queries the laser directly instead of relying on the last COOL reading shown in the
            // label, so the prompt reflects the laser's present state.
            GetParam("COOL?", out value);

            // Any value of 1 or above is treated as cooldown active, so clicking offers to warm
            // up. Otherwise clicking offers to cool down. If the query leaves value at 0, the
            // cool-down prompt is shown.
            if (value >= 1)
            {
                if (MessageBox.Show(this, "Do you want to start warming up the LBOs?", "Harmonics GUI", 
                                     MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    SendCommand("COOL=0");
            }
            else 
            {
                if (MessageBox.Show(this, "Do you want to start cooling down the LBOs?", "Harmonics GUI", 
                                     MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    SendCommand("COOL=1");
            }
        }

        protected override void lboGraphButton_Click(object sender, EventArgs e)
        {
            // Each click opens a new graph window that plots the LBO1 reading in red, its target
            // in green on the same axis, and the drive level in blue on the right axis.
            TimeGraphForm timeGraphForm = new TimeGraphForm(this);
            // Shares this form's MDI parent and icon, so the graph opens inside the same main
            // window.
            timeGraphForm.MdiParent = MdiParent;
            timeGraphForm.Icon = Icon;
            // The LBO1 reading is picked as the primary trace with SelectParam, and the other two
            // are added as extra traces on their chosen axes.
            timeGraphForm.SelectParam("LBO1TC", Color.Red);
            timeGraphForm.AddParam("LBO1T", Color.Green, TimeGraphControl.Axis.left);
            timeGraphForm.AddParam("LBO1DR", Color.Blue, TimeGraphControl.Axis.right);
            timeGraphForm.Show();
        }

        /// <summary>
        /// Uses the same graph layout as the LBO1 handler for the LBO2 parameters, reached through
        /// the inherited etalon graph button that OnNewData enables when an LBO2 target arrives.
        /// </summary>
        protected override void etalonGraphButton_Click(object sender, EventArgs e)
        {
            TimeGraphForm timeGraphForm = new TimeGraphForm(this);
            timeGraphForm.MdiParent = MdiParent;
            timeGraphForm.Icon = Icon;
            timeGraphForm.SelectParam("LBO2TC", Color.Red);
            timeGraphForm.AddParam("LBO2T", Color.Green, TimeGraphControl.Axis.left);
            timeGraphForm.AddParam("LBO2DR", Color.Blue, TimeGraphControl.Axis.right);
            timeGraphForm.Show();
        }

        private void shutterButton_Click(object sender, EventArgs e)
        {
            // The button text shows the action it will take: "Close" sends SSHG=1 and any other
            // text sends SSHG=0.
            if (shutterButton.Text == "Close")
                SendCommand("SSHG=1");
            else
                SendCommand("SSHG=0");
        }

        private void Harmonics_EEPROM_button_Click(object sender, EventArgs e)
        {
            // The button is disabled while the save runs and re-enabled on both the cancel path
            // and the success path.
            Save_EEPROM_button.Enabled = false;
            // Copies the text of every known parameter into the shared data object. Any parameter
            // that is absent from the list keeps the value it had from the last save or restore,
            // or stays null, in which case the serializer omits that element.
            for (LinkedListNode<LogData> Node = dataLogger.paramsList.First; Node != null; Node = Node.Next)
            {
                // The whole logger parameter list is walked, not a single batch. If a parameter
                // appears more than once, the last node in the list sets the field.
                LogData data = Node.Value;
                
                switch (data.param)
                {
                    #region switch statements

                    case "COOL":
                        this.data.Cooldown = data.text;
                        break;
                    case "LBO1T":
                        this.data.LBO1_Target = data.text;
                        break;
                    case "LBO2T":
                        this.data.LBO2_Target = data.text;
                        break;
                    case "MODE":
                        // The MODE reading is stored in the Shutter_mode field, and a restore
                        // sends it back as MODE.
                        this.data.Shutter_mode = data.text;
                        break;
                    case "XPOS":
                        this.data.Xpos = data.text;
                        break;
                    case "YPOS":
                        this.data.Ypos = data.text;
                        break;
                    case "LBOS":
                        this.data.LBO_Sample = data.text;
                        break;
                    case "LBO1R":
                        this.data.LBO1_Ramp = data.text;
                        break;
                    case "LBO1P":
                        this.data.LBO1_Prop = data.text;
                        break;
                    case "LBO1I":
                        this.data.LBO1_Integral = data.text;
                        break;
                    case "LBO1D":
                        this.data.LBO1_Diff = data.text;
                        break;
                    // The bare LBO1 and LBO2 parameters are saved as the crystal type fields;
                    // OnNewData does not handle them.
                    case "LBO1":
                        this.data.LBO1_Type = data.text;
                        break;
                    case "LBO2":
                        this.data.LBO2_Type = data.text;
                        break;
                    case "SSHG":
                        this.data.Shutter_Config = data.text;
                        break;
                    case "LBO2R":
                        this.data.LBO2_Ramp = data.text;
                        break;
                    case "LBO2P":
                        this.data.LBO2_Prop = data.text;
                        break;
                    case "LBO2I":
                        this.data.LBO2_Integral = data.text;
                        break;
                    case "LBO2D":
                        this.data.LBO2_Diff = data.text;
                        break;
                    case "LBO1V":
                        this.data.LBO1_Voltage = data.text;
                        break;
                    case "LBO2V":
                        this.data.LBO2_Voltage = data.text;
                        break;
                    #endregion
                }
            }

            // Set each time before showing, so the dialog lists only XML files and adds .xml when
            // the user types a name without an extension.
            EEPROM_FileDialog.DefaultExt = "xml";
            EEPROM_FileDialog.Filter = "XML files (*.xml)|*.xml";

            DialogResult result = EEPROM_FileDialog.ShowDialog(); // Show the dialog.

            // Only Cancel aborts; any other result goes on to write the file.
            if (result == DialogResult.Cancel)
            {
                Save_EEPROM_button.Enabled = true;
                return;
            }

            string fileName = EEPROM_FileDialog.FileName;

            // XmlSerializer writes the public fields as elements named after them, in declaration
            // order.
            XmlSerializer serializer = new XmlSerializer(typeof(EEPROM_data));
            // If creating or writing the file throws, the writer is not closed and the button
            // stays disabled.
            TextWriter writer = new StreamWriter(fileName);
            // Serializes this.data, the shared object filled by the loop above.
            serializer.Serialize(writer, data);

            writer.Close();

            Save_EEPROM_button.Enabled = true;
        }
        /// <summary>
        /// Restores the harmonics EEPROM settings from an XML file chosen by the user
        /// and sends each stored value back to the laser.
        /// </summary>
        private void Restore_EEPROM_button_Click(object sender, EventArgs e)
        {
            // No filter is set on the open dialog, so any file can be chosen, and a file in the
            // wrong format is caught when it is deserialized below.
            DialogResult result = EEPROM_openFileDialog.ShowDialog(); // Show the dialog.
            
            // Test result.
            if (result == DialogResult.Cancel)
                return;

            string fileName = EEPROM_openFileDialog.FileName;

            XmlSerializer serializer = new XmlSerializer(typeof(EEPROM_data));
            // The file is opened before the try block, so an unreadable path throws here rather
            // than showing the format message.
            TextReader reader = new StreamReader(fileName);

            try
            {
                // Replaces the shared data object, so a later save starts from the restored values
                // for any parameter the laser does not report.
                data = (EEPROM_data) serializer.Deserialize(reader);
            }
            catch (Exception)
            {
                // The method then returns, so no command is sent and the shared data object keeps
                // its previous values.
                MessageBox.Show(fileName + " does not have the correct format. Please try again.");
                return;
            }
            finally
            {
                // Runs on both paths, including the early return from the catch block.
                reader.Close();
            }

            // Every field is sent in this fixed order, cooldown first and voltages last. A field
            // missing from the file is null, so its command goes out with nothing after the equals
            // sign.
            SendCommand("COOL=" + data.Cooldown);
            SendCommand("LBO1T=" + data.LBO1_Target);
            SendCommand("LBO2T=" + data.LBO2_Target);
            SendCommand("MODE=" + data.Shutter_mode);
            SendCommand("XPOS=" + data.Xpos);
            SendCommand("YPOS=" + data.Ypos);
            SendCommand("LBOS=" + data.LBO_Sample);
            SendCommand("LBO1R=" + data.LBO1_Ramp);
            SendCommand("LBO1P=" + data.LBO1_Prop);
            SendCommand("LBO1I=" + data.LBO1_Integral);
            SendCommand("LBO1D=" + data.LBO1_Diff);
            // The crystal type commands use the bare LBO1 and LBO2 names, the same parameters the
            // save handler read them from.
            SendCommand("LBO1=" + data.LBO1_Type);
            SendCommand("LBO2=" + data.LBO2_Type);
            SendCommand("SSHG=" + data.Shutter_Config);
            SendCommand("LBO2R=" + data.LBO2_Ramp);
            SendCommand("LBO2P=" + data.LBO2_Prop);
            SendCommand("LBO2I=" + data.LBO2_Integral);
            SendCommand("LBO2D=" + data.LBO2_Diff);
            SendCommand("LBO1V=" + data.LBO1_Voltage);
            SendCommand("LBO2V=" + data.LBO2_Voltage);

        }


    }
}
