namespace NorreVex
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Diagnostics;

	using CommsLibrary;
	using BaseGui;

	/// <summary>
	/// QualeZa specific base GUI
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class NorreVexForm : VerdiGui.VerdiGuiForm 
	{
		#region Declarations
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label verdiPowerText;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TabPage tabLaserPage;

		private System.Windows.Forms.SaveFileDialog EEPROM_FileDialog;
		private System.Windows.Forms.OpenFileDialog EEPROM_openFileDialog;
		private QualeZaControl mccallanControl1;
		private System.Windows.Forms.TabPage tabOPOPage;
		private System.Windows.Forms.TabPage tabPreCompPage;

		#endregion
		
        #region Initialisation and Destruction

        /// <summary>
        /// Releases designer components before the base form disposes its own.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NorreVexForm));
            this.verdiPowerText = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabLaserPage = new System.Windows.Forms.TabPage();
            this.EEPROM_FileDialog = new System.Windows.Forms.SaveFileDialog();
            this.EEPROM_openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.mccallanControl1 = new QualeZaControl();
            this.tabOPOPage = new System.Windows.Forms.TabPage();
            this.tabPreCompPage = new System.Windows.Forms.TabPage();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.laserRod1Led)).BeginInit();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.laserRod2Led)).BeginInit();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lboLed)).BeginInit();
            this.groupBox9.SuspendLayout();
            this.groupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.diode1Led)).BeginInit();
            this.groupBox12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.diode2Led)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.groupBox15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.servosLed)).BeginInit();
            this.groupBox8.SuspendLayout();
            this.groupBox17.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.setPowerUpDown)).BeginInit();
            this.tabPage7.SuspendLayout();
            this.tabPage8.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.etalonLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.connectionLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.keySwitchLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.shutterLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.faultsLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.aboutTabPictureBox)).BeginInit();
            this.tabLaserPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(5, 6);
            // 
            // groupBox3
            // 
            this.groupBox3.Visible = false;
            // 
            // groupBox9
            // 
            this.groupBox9.Location = new System.Drawing.Point(6, 133);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabLaserPage);
            this.tabControl.Controls.Add(this.tabOPOPage);
            this.tabControl.Controls.Add(this.tabPreCompPage);
            this.tabControl.Location = new System.Drawing.Point(10, 3);
            this.tabControl.Size = new System.Drawing.Size(381, 565);
            this.tabControl.Controls.SetChildIndex(this.tabPreCompPage, 0);
            this.tabControl.Controls.SetChildIndex(this.tabOPOPage, 0);
            this.tabControl.Controls.SetChildIndex(this.tabLaserPage, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage7, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage8, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage5, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage4, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage2, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage1, 0);
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Size = new System.Drawing.Size(373, 539);
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Size = new System.Drawing.Size(373, 539);
            // 
            // tabPage4
            // 
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Size = new System.Drawing.Size(373, 539);
            // 
            // tabPage5
            // 
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Size = new System.Drawing.Size(373, 539);
            // 
            // groupBox15
            // 
            this.groupBox15.Location = new System.Drawing.Point(5, 274);
            this.groupBox15.Visible = false;
            // 
            // groupBox8
            // 
            this.groupBox8.Location = new System.Drawing.Point(5, 68);
            // 
            // internalPowerLabel
            // 
            this.internalPowerLabel.Location = new System.Drawing.Point(150, 29);
            this.internalPowerLabel.Size = new System.Drawing.Size(66, 13);
            this.internalPowerLabel.Text = "Read Power";
            this.internalPowerLabel.Visible = false;
            // 
            // groupBox17
            // 
            this.groupBox17.Controls.Add(this.verdiPowerText);
            this.groupBox17.Location = new System.Drawing.Point(5, 336);
            this.groupBox17.Size = new System.Drawing.Size(354, 62);
            this.groupBox17.Text = "Verdi";
            this.groupBox17.Visible = false;
            this.groupBox17.Controls.SetChildIndex(this.internalPowerLabel, 0);
            this.groupBox17.Controls.SetChildIndex(this.readPowerText, 0);
            this.groupBox17.Controls.SetChildIndex(this.label3, 0);
            this.groupBox17.Controls.SetChildIndex(this.setPowerUpDown, 0);
            this.groupBox17.Controls.SetChildIndex(this.externalPowerText, 0);
            this.groupBox17.Controls.SetChildIndex(this.verdiPowerText, 0);
            this.groupBox17.Controls.SetChildIndex(this.currentText, 0);
            // 
            // setPowerUpDown
            // 
            this.setPowerUpDown.Visible = false;
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.label1);
            this.tabPage7.Location = new System.Drawing.Point(4, 22);
            this.tabPage7.Size = new System.Drawing.Size(373, 539);
            this.tabPage7.Controls.SetChildIndex(this.emailAuthorButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.laserManualButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.guiManualButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.webPageButton, 0);
            this.tabPage7.Controls.SetChildIndex(this.copyrightLabel, 0);
            this.tabPage7.Controls.SetChildIndex(this.aboutTabPictureBox, 0);
            this.tabPage7.Controls.SetChildIndex(this.label1, 0);
            this.tabPage7.Controls.SetChildIndex(this.label27, 0);
            this.tabPage7.Controls.SetChildIndex(this.versionLabel, 0);
            this.tabPage7.Controls.SetChildIndex(this.label2, 0);
            // 
            // label27
            // 
            this.label27.Size = new System.Drawing.Size(118, 16);
            this.label27.Text = "Jordan Sample";
            // 
            // label2
            // 
            this.label2.AutoSize = false;
            this.label2.Location = new System.Drawing.Point(149, 16);
            this.label2.Size = new System.Drawing.Size(159, 56);
            this.label2.Text = "NorreVex";
            // 
            // tabPage8
            // 
            this.tabPage8.Location = new System.Drawing.Point(4, 22);
            this.tabPage8.Size = new System.Drawing.Size(373, 539);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(150, 16);
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.Text = "Set Power";
            this.label3.Visible = false;
            // 
            // readPowerText
            // 
            this.readPowerText.Location = new System.Drawing.Point(227, 19);
            this.readPowerText.Visible = false;
            // 
            // remoteDisplayButton
            // 
            this.remoteDisplayButton.Visible = false;
            // 
            // bootloaderButton
            // 
            this.bootloaderButton.Location = new System.Drawing.Point(89, 15);
            // 
            // ProductionTool_button
            // 
            this.ProductionTool_button.Enabled = false;
            this.ProductionTool_button.Visible = false;
            // 
            // graphButton
            // 
            this.graphButton.Location = new System.Drawing.Point(16, 587);
            this.toolTip.SetToolTip(this.graphButton, "Draw graph");
            // 
            // lockFrontPanelButton
            // 
            this.lockFrontPanelButton.Location = new System.Drawing.Point(328, 587);
            this.toolTip.SetToolTip(this.lockFrontPanelButton, "Lock or unlock front panel");
            // 
            // settingsButton
            // 
            this.settingsButton.Location = new System.Drawing.Point(276, 587);
            this.toolTip.SetToolTip(this.settingsButton, "Adjust settings");
            // 
            // scriptButton
            // 
            this.scriptButton.Location = new System.Drawing.Point(224, 587);
            this.toolTip.SetToolTip(this.scriptButton, "Open script tool");
            // 
            // dataTableButton
            // 
            this.dataTableButton.Location = new System.Drawing.Point(172, 587);
            this.toolTip.SetToolTip(this.dataTableButton, "View table of data");
            // 
            // excelExportButton
            // 
            this.excelExportButton.Location = new System.Drawing.Point(120, 587);
            this.toolTip.SetToolTip(this.excelExportButton, "Export data to a file");
            // 
            // commandPromptButton
            // 
            this.commandPromptButton.Location = new System.Drawing.Point(68, 587);
            this.toolTip.SetToolTip(this.commandPromptButton, "Open command window");
            // 
            // detailsListView
            // 
            this.detailsListView.Size = new System.Drawing.Size(362, 533);
            // 
            // terminalTextBox
            // 
            this.terminalTextBox.Size = new System.Drawing.Size(362, 406);
            // 
            // epromToolButton
            // 
            this.epromToolButton.Location = new System.Drawing.Point(77, 116);
            this.epromToolButton.Visible = false;
            // 
            // versionLabel
            // 
            this.versionLabel.Size = new System.Drawing.Size(143, 16);
            this.versionLabel.Text = "v1.00, October 2008";
            // 
            // emailAuthorButton
            // 
            this.emailAuthorButton.Location = new System.Drawing.Point(91, 240);
            // 
            // webPageButton
            // 
            this.webPageButton.Location = new System.Drawing.Point(91, 184);
            this.webPageButton.Text = "Visit Chameleon webpage";
            // 
            // laserManualButton
            // 
            this.laserManualButton.Location = new System.Drawing.Point(91, 352);
            // 
            // guiManualButton
            // 
            this.guiManualButton.Location = new System.Drawing.Point(91, 296);
            // 
            // aboutTabPictureBox
            // 
            this.aboutTabPictureBox.Image = null;
            this.aboutTabPictureBox.Location = new System.Drawing.Point(18, 32);
            // 
            // externalPowerText
            // 
            this.externalPowerText.Location = new System.Drawing.Point(119, 42);
            this.externalPowerText.Size = new System.Drawing.Size(97, 13);
            this.externalPowerText.Text = "External power (W)";
            // 
            // copyrightLabel
            // 
            this.copyrightLabel.Location = new System.Drawing.Point(48, 160);
            this.copyrightLabel.Text = "Copyright © 2006-2013 Northwind Photonics, Inc. All rights reserved.";
            // 
            // verdiPowerText
            // 
            this.verdiPowerText.AutoSize = true;
            this.verdiPowerText.Location = new System.Drawing.Point(6, 38);
            this.verdiPowerText.Name = "verdiPowerText";
            this.verdiPowerText.Size = new System.Drawing.Size(84, 13);
            this.verdiPowerText.TabIndex = 30;
            this.verdiPowerText.Text = "Verdi Power (W)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(149, 104);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 16);
            this.label1.TabIndex = 29;
            this.label1.Text = "Northwind Photonics Inc.";
            // 
            // tabLaserPage
            // 
            this.tabLaserPage.Controls.Add(this.mccallanControl1);
            this.tabLaserPage.Location = new System.Drawing.Point(4, 22);
            this.tabLaserPage.Name = "tabLaserPage";
            this.tabLaserPage.Size = new System.Drawing.Size(373, 539);
            this.tabLaserPage.TabIndex = 9;
            this.tabLaserPage.Text = "Pump Source";
            this.tabLaserPage.UseVisualStyleBackColor = true;
            // 
            // EEPROM_openFileDialog
            // 
            this.EEPROM_openFileDialog.FileName = "openFileDialog1";
            // 
            // mccallanControl1
            // 
            this.mccallanControl1.CurrentModule = GrouseModule.SBR;
            this.mccallanControl1.Location = new System.Drawing.Point(5, 4);
            this.mccallanControl1.Name = "mccallanControl1";
            this.mccallanControl1.Size = new System.Drawing.Size(362, 448);
            this.mccallanControl1.TabIndex = 0;
            // 
            // tabOPOPage
            // 
            this.tabOPOPage.Location = new System.Drawing.Point(4, 22);
            this.tabOPOPage.Name = "tabOPOPage";
            this.tabOPOPage.Size = new System.Drawing.Size(373, 539);
            this.tabOPOPage.TabIndex = 10;
            this.tabOPOPage.Text = "OPO";
            this.tabOPOPage.UseVisualStyleBackColor = true;
            // 
            // tabPreCompPage
            // 
            this.tabPreCompPage.Location = new System.Drawing.Point(4, 22);
            this.tabPreCompPage.Name = "tabPreCompPage";
            this.tabPreCompPage.Size = new System.Drawing.Size(373, 539);
            this.tabPreCompPage.TabIndex = 11;
            this.tabPreCompPage.Text = "PreComp";
            this.tabPreCompPage.UseVisualStyleBackColor = true;
            // 
            // NorreVexForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(398, 635);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "NorreVexForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "QualeZa V1.0";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.McCallanGuiForm_FormClosing);
            this.Load += new System.EventHandler(this.McCallanGuiForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.laserRod1Led)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.laserRod2Led)).EndInit();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lboLed)).EndInit();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.diode1Led)).EndInit();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.diode2Led)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.groupBox15.ResumeLayout(false);
            this.groupBox15.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.servosLed)).EndInit();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox17.ResumeLayout(false);
            this.groupBox17.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.setPowerUpDown)).EndInit();
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            this.tabPage8.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.etalonLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.connectionLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.keySwitchLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.shutterLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.faultsLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.aboutTabPictureBox)).EndInit();
            this.tabLaserPage.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public NorreVexForm(System.Windows.Forms.Form mdiParent) : this()
		{
			MdiParent	= mdiParent;
		}

		/// <summary>
		/// Layout is built first, then the base form is cleared, and only after that are the event
		/// handlers attached; keep that order.
		/// </summary>
		public NorreVexForm()
		{
			InitializeComponent();
			// Prime the form
			this.ClearForm();
            
            // Specifcally for McAllan
            groupBox15.Visible = false;
            groupBox17.Visible = false;

			groupBox11.Enabled = false;
            groupBox12.Enabled = false;
			groupBox4.Enabled  = false;
			groupBox6.Enabled  = false;
			groupBox2.Enabled  = false;

			// The pages are only taken out of the tab control. They stay as members, and the
			// designer code still lays them out.
			tabControl.TabPages.Remove(tabPage2);
			tabControl.TabPages.Remove(tabPage7);

			// Clearing first replaces whatever codes the base form holds. Dictionary-style Add
			// throws on a duplicate key, so each code may appear only once.
			faultCodes.Clear();
			faultCodes.Add(1 ,"Laser Enabled during Power Up");
			faultCodes.Add(2 ,"Osc Diode overcurrent");
			faultCodes.Add(3 ,"Osc Diode over temperature");
			faultCodes.Add(4 ,"Osc TEC1 overcurrent");
			faultCodes.Add(5 ,"Osc TEC1 driver over temperature");
			faultCodes.Add(6 ,"Osc TEC1 supply under voltage");
			faultCodes.Add(7 ,"Osc TEC2 overcurrent");
			faultCodes.Add(8 ,"Osc TEC2 over temperature");
			faultCodes.Add(9 ,"Osc TEC2 supply under voltage");
			faultCodes.Add(10,"Osc Threshold detector overvoltage");
			faultCodes.Add(11,"Osc Threshold detector undervoltage");
			faultCodes.Add(12,"Osc Light loop out of lock");
			faultCodes.Add(13,"Osc Current loop out of lock");
			faultCodes.Add(14,"Osc Diode current, software limit exceeded");
			faultCodes.Add(15,"Osc Diode temperature out of lock");
			faultCodes.Add(16,"Osc SBR temperature out of lock");
			faultCodes.Add(17,"Amp1 Diode overcurrent");
			faultCodes.Add(18,"Amp1 Diode over temperature");
			faultCodes.Add(19,"Amp1 TEC1 overcurrent");
			faultCodes.Add(20,"Amp1 TEC1 driver over temperature");
			faultCodes.Add(21,"Amp1 TEC1 supply under voltage");
			faultCodes.Add(22,"Amp1 Light loop out of lock");
			faultCodes.Add(23,"Amp1 Current loop out of lock");
			faultCodes.Add(24,"Amp1 Diode current, software limit exceeded");
			faultCodes.Add(25,"Amp1 Diode temperature out of lock");
			faultCodes.Add(26,"Amp1 preceding stage not enabled");
			faultCodes.Add(27,"Amp1 input low");
			faultCodes.Add(28,"Amp2 Diode overcurrent");
			faultCodes.Add(29,"Amp2 Diode over temperature");
			faultCodes.Add(30,"Amp2 TEC1 overcurrent");
			faultCodes.Add(31,"Amp2 TEC1 driver over temperature");
			faultCodes.Add(32,"Amp2 TEC1 supply under voltage");
			faultCodes.Add(33,"Amp2 Light loop out of lock");
			faultCodes.Add(34,"Amp2 Current loop out of lock");
			faultCodes.Add(35,"Amp2 Diode current, software limit exceeded");
			faultCodes.Add(36,"Amp2 Diode temperature out of lock");
			faultCodes.Add(37,"Amp2 preceding stage not enabled");
			faultCodes.Add(38,"Amp2 input low");
			faultCodes.Add(39,"Power Amp Diode overcurrent");
			faultCodes.Add(40,"Power Amp Diode over temperature");
			faultCodes.Add(41,"Power Amp TEC1 overcurrent");
			faultCodes.Add(42,"Power Amp TEC1 driver over temperature");
			faultCodes.Add(43,"Power Amp TEC1 supply under voltage");
			faultCodes.Add(44,"Power Amp TEC2 overcurrent");
			faultCodes.Add(45,"Power Amp TEC2 over temperature");
			faultCodes.Add(46,"Power Amp TEC2 supply under voltage");
			faultCodes.Add(47,"Power Amp Threshold detector overvoltage");
			faultCodes.Add(48,"Power Amp Threshold detector undervoltage");
			faultCodes.Add(49,"Power Amp Light loop out of lock");
			faultCodes.Add(50,"Power Amp Current loop out of lock");
			faultCodes.Add(51,"Power Amp Diode current, software limit exceeded");
			faultCodes.Add(52,"Power Amp Diode1 temperature out of lock");
			faultCodes.Add(53,"Power Amp Diode2 temperature out of lock");
			faultCodes.Add(54,"Power Amp Baseplate temperature out of range");
			faultCodes.Add(55,"Power Amp preceding stage not enabled");
			faultCodes.Add(56,"Power Amp input low");
			faultCodes.Add(57,"SHG Heater overcurrent");
			faultCodes.Add(58,"SHG Heater driver over temperature");
			faultCodes.Add(59,"SHG Heater supply under voltage");
			faultCodes.Add(60,"SHG Oven temperature out of lock");
			faultCodes.Add(61,"SHG Light loop out of lock");

			// Add an event handler for new data coming in from the data logger (but after initialising the GUI which creates controls etc)
			dataLogger.connectionEvent	+=	new BaseGui.DataLogger.ConnectionDelegate(OnConnection);
			dataLogger.newDataEvent		+=	new DataLogger.NewDataDelegate(OnNewData);

            // Add an event hander to process new data from the individual GUI controls
            mccallanControl1.moduleSwitchEvent += new DataLogger.NewDataDelegate(OnNewData); 
			
			// The module controls start locked. Only a change to the engineering access level, or
			// an ACCESS reply of "1", unlocks them.
			mccallanControl1.ToggleControls(false);

			// Add an AccessLevel changeEventhandler
			accessLevelChangeEvent += new BaseGuiForm.AccessLevelChangeDelegate(McCallanGuiForm_accessLevelChangeEvent);
		}

		private void McCallanGuiForm_accessLevelChangeEvent(AccessLevel newAccessLevel)
		{
			// Only the engineering level unlocks the module controls. Every other level sends
			// ACCESS=0 and locks them again, so a drop in level always relocks the controls.
			if(newAccessLevel == AccessLevel.AL_CHAMELEON)
			{
				// Engineering staff.
				SendCommand("ACCESS=ACCESS_CODE_PLACEHOLDER");
				mccallanControl1.ToggleControls(true);
			}
			else
			{
				SendCommand("ACCESS=0");
				mccallanControl1.ToggleControls(false);
			}
		}
	
		/// <summary>
		/// Unhook the access level handler when the form closes.
		/// </summary>
		private void McCallanGuiForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// A new delegate for the same method and target compares equal, so this removes the
			// handler added in the constructor.
			accessLevelChangeEvent -= new BaseGuiForm.AccessLevelChangeDelegate(McCallanGuiForm_accessLevelChangeEvent);
		}

		private void McCallanGuiForm_Load(object sender, EventArgs e)
		{
			// The logger is given to the control on Load rather than in the constructor, so the
			// control has no logger before the form is shown.
			mccallanControl1.logger = dataLogger;

			// Add the version number
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			System.Version ver = assembly.GetName().Version;
			// The minor number is padded to two digits, so version 1.5 is shown as "v1.05" and
			// 1.12 as "v1.12".
			this.Text = "QualeZa v" + ver.Major.ToString() + "." + ver.Minor.ToString("D2");
		}
		
		/// <summary>
		/// Clear the GUI
		/// </summary>
		protected override void ClearForm()
		{
			// In the designer there is no live logger, so clearing is skipped there.
			if(this.DesignMode)
			{
				return;
			}

			// Tell the base gui to clear it's stuff
			base.ClearForm();
		}

		/// <summary>
		/// Called by the data logger whenever the connection state changes, possibly from a worker
		/// thread.
		/// </summary>
		private void OnConnection(bool connected, string portName, int baudRate)
		{
			if(this.InvokeRequired)
			{
				// Can't access the GUI directly as we are not on the same thread as the GUI thread (creator thread)
				// Call the original function through a delegate call it invoke
				if(this.IsDisposed )
				{
					// We get here if the form that this control belongs to has been closed.
					// As with any other control, we should call Dispose() on it when the form is closed,
					// or now that we may have multiple forms, when the parent is closed.
					return;
				}

				DataLogger.ConnectionDelegate d = new DataLogger.ConnectionDelegate(OnConnection);
				
				// Invoke blocks this worker thread until the UI thread has run the handler. The
				// re-entered call then takes the else branch.
				Invoke(d, new object[] { connected, portName, baudRate});
			}
			else 
			{
				// In Log mode this setup runs even when connected is false. Any exception in it is
				// swallowed, so a failed command leaves the version label unchanged.
				if (connected || dataLogger.connectionMode == DataLogger.ConnectionModes.Log)
				{
					// ***********************
					// ***********************
					// CONNECTION HAS BEEN MADE
					// ***********************
					// ***********************
					try
					{
						// Make sure the local echo is off in the case that the user has 'accidentially' switched it on
						SendCommand("PROMPT=0");
						
						// Set the wavelength of the power meter to Chameleon's, if there is a power meter
						if(dataLogger.powerMeter != null && dataLogger.powerMeter.type == DraveLia.PowerMeter.types.Newport1830C)
						{
							// The wavelength command is only sent to a power meter of this one
							// type. Other meters, or no meter at all, are left alone.
							dataLogger.powerMeter.SendCommand(":WAVELENGTH 520");
						}

						System.Reflection.Assembly assembly	= System.Reflection.Assembly.GetExecutingAssembly();
						System.Version ver				= assembly.GetName().Version;

						// Build is the number of days since 2000/1/1
						DateTime baseTime = new DateTime(2000,1,1);
						// Build counts whole days from the base date, and Revision counts
						// two-second steps from midnight. For example, Build 10 with Revision 1800
						// gives ten days after the base at 01:00. Only the date part reaches the
						// label.
						DateTime buildTime = baseTime.AddDays((double) ver.Build);

						// Revision is the number of seconds since midnight localtime, /2
						DateTime buildTime2 = buildTime.AddSeconds(ver.Revision * 2);

						// Display the form version number
						versionLabel.Text = "v" + ver.Major.ToString() + "." + ver.Minor.ToString("D2") + ", built on " + buildTime2.ToShortDateString();
					}
					catch(Exception)
					{
						// Ignore Exception
					}
				}
			}
		}

		/// <summary>
		/// New data has arrived into the data logger, Go grab it
		/// </summary>
		public void OnNewData(LogDataList paramsList)
		{
			if(this.InvokeRequired)
			{
				// Can't access the GUI directly as we are not on the same thread as the GUI thread (creator thread)
				// Call the original function through a delegate call it invoke
				DataLogger.NewDataDelegate d = new DataLogger.NewDataDelegate(OnNewData);
				
				try
				{
					// Any exception from the UI-thread handler comes back through Invoke and is
					// shown to the user rather than thrown into the logger thread.
					this.Invoke(d, new object[] { paramsList });
				}
				catch(Exception ex)
				{
					System.Windows.Forms.MessageBox.Show( ex.Message );
				}
			}
			else
			{
				// A null list is ignored completely, and lastDataDisplayed is not touched. The
				// per-item catch means one bad entry cannot stop the batch, so the flag below is
				// always cleared.
				if(paramsList!=null)
				{
					// Prevent any reentrancy
					onNewDataRunning = true;

					foreach(BaseGui.LogData data in paramsList)
					{
						try{
						// Each parameter name is matched by prefix in the order of these branches.
						// A new name whose prefix matches an earlier branch would be caught there
						// first.
						if(data.param == "ACCESS")	// ACCESS=0 or ACCESS=<access code>
						{
							// Special case for when the ACCESS command is not supported - this only happens for GROUSE
							// because the embedded software itself does not support the command
							if (data.text!=null && dataLogger.productID == SqlCeWrapper.Products.PT_GROUSE && data.text!="BAD COMMAND")
							{
								// Only the text "1" unlocks the controls; any other reply locks
								// them. The check above stops a "BAD COMMAND" reply from locking
								// them on a device that does not support ACCESS.
								bool level = (data.text.ToUpper() == "1" ? true : false);
								mccallanControl1.ToggleControls(level);
							}
						}
						else if (data.param.StartsWith("MODE") == true)
						{
							// The module number follows the colon, as in MODE:2. If there is no
							// colon, arg[1] throws, and the catch around this item drops only this
							// entry. The rest of the batch still runs.
							string[] arg = data.param.Split(':');
							int num = int.Parse(arg[1]);

							// Only 1 selects the current loop. Any other number, including 0,
							// selects the light loop. Text that is not a number throws and skips
							// the item.
							int modeNum = int.Parse(data.text);

							GrouseModuleMode mode;
							if (modeNum == 1)
								mode = GrouseModuleMode.CurrentLoop;
							else
								mode = GrouseModuleMode.LightLoop;

							// A module number that matches none of the cases is ignored without
							// error.
							switch ((GrouseModule) num)
							{
								case GrouseModule.SBR:
									mccallanControl1.SetModuleMode(GrouseModule.SBR,mode);
									break;
								case GrouseModule.PreAmp1:
									mccallanControl1.SetModuleMode(GrouseModule.PreAmp1, mode);
									break;
								case GrouseModule.PreAmp2:
									mccallanControl1.SetModuleMode(GrouseModule.PreAmp2, mode);
									break;
								case GrouseModule.Amp:
									mccallanControl1.SetModuleMode(GrouseModule.Amp, mode);
									break;
								case GrouseModule.SHG:
									mccallanControl1.SetModuleMode(GrouseModule.SHG, mode);
									break;
							}
						}
						else if (data.param == "STAGE")
						{
							// STAGE is cumulative. A value of N enables the first N modules in the
							// order SBR, PreAmp1, PreAmp2, Amp, SHG and disables the rest. For
							// example, 3 enables SBR, PreAmp1 and PreAmp2 and disables Amp and
							// SHG, while 0 or less disables all five.
							mccallanControl1.SetModuleStage(GrouseModule.SBR, data.data >= 1?true:false);
							mccallanControl1.SetModuleStage(GrouseModule.PreAmp1, data.data >= 2?true:false);
							mccallanControl1.SetModuleStage(GrouseModule.PreAmp2, data.data >= 3?true:false);
							mccallanControl1.SetModuleStage(GrouseModule.Amp, data.data >= 4?true:false);
							mccallanControl1.SetModuleStage(GrouseModule.SHG, data.data >= 5?true:false);
						}
						else if (data.param == "FAULT")
						{
						}
						// Only update the device if it is selected
						else if (data.param.StartsWith("IDL")  && (data.param.Contains("MAX")==false))
						{
							// A missing or unparsable module number leaves num at 0. It is then
							// compared with the selected module like any other number. Values for
							// modules other than the selected one are not kept anywhere on this
							// form, so they are only shown once that module is selected and polled
							// again.
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);
							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.CurrentSetpoint = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}	
						// Change the readonly display for actual value (ADC) readings
						else if (data.param.StartsWith("AIDL"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);
							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.CurrentActual = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("IDLMAX"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);
							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.CurrentMax = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("LLSP"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.LightLoopSetpoint = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("APD"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.PDOut = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("TDL"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.TempTarget = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("ATDL"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.TempActual = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("DTP"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.TempProportional = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("DTI"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.TempIntegral = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("DTD")) // OK
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.TempDerivative = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("LBOTP")) // OK
						{
							// Is this local, i.e. in the SHG? This module has master PID settings on its TempProportional value end
							if (mccallanControl1.CurrentModule == GrouseModule.SHG)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.TempProportional = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("LBOTI")) //OK
						{
							// Is this local, i.e. in the SHG?
							if (mccallanControl1.CurrentModule == GrouseModule.SHG)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.TempIntegral = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("LBOTD")) //OK
						{
							// Is this local, i.e. in the SHG?
							if (mccallanControl1.CurrentModule == GrouseModule.SHG)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.TempDerivative = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("LLP"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.LightLoopProportional = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("LLI"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.LightLoopIntegral = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("LLD"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.LightLoopDerivative = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("DCP")) // OK
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.CurrentProportional = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("DCI")) // OK
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.CurrentIntegral = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						else if (data.param.StartsWith("DCD"))
						{
							string[] arg = data.param.Split(':');
							int num = 0;
							int.TryParse(arg[1], out num);

							if (num == (int) mccallanControl1.CurrentModule)
							{
								// Check for text, could be null if the variable had not been updated by the Polling thread yet
								if (data.text != null)
									mccallanControl1.CurrentDerivative = decimal.Parse(data.text, System.Globalization.CultureInfo.InvariantCulture);
							}
						}
						}catch (Exception)
						{
						}
					}

					// Time of update
					lastDataDisplayed = paramsList.timeStamp;

					// The clear runs after this batch has been applied, so a reconnect wipes even
					// the values just shown. The form then refills from later batches.
					if(dataLogger.reconnect)
					{
						// Everything will be cleared - from the function call above
						ClearForm();					// Clear the form if the data has changed source / target - to avoid confusion
					}

					onNewDataRunning = false;
				}
			}
		}

		protected override void emailAuthorButton_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("mailto:author@vendor.example");
		}

		protected override void bootloaderButton_Click(object sender, System.EventArgs e)
		{
			// The bootloader form shares this form's data logger and is shown modally with this
			// form as its owner, so the panel is blocked until it closes.
			QualeZaBootloaderForm frm = new QualeZaBootloaderForm(dataLogger);
			frm.Icon = this.Icon;
			frm.ShowDialog(this);
		}

		private void QuickRefreshGrouseScreen()
		{
		}
		#endregion

	}
}
