/*
 * Builds and lays out the control panel's controls and wires their events to handlers, then
 * exposes public methods that pass commands and queries to the laser through dataLogger.iSerial.
 * Each remote method checks the connected flag first, and when it is false returns false, 0 or an
 * empty string without touching the serial link. ViewDataFrom shares LaserTime with the rest of
 * the form and asks dataLogger to reload historical data whenever it changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DraveLia;

namespace BaseGui
{
    public partial class BaseGuiForm : GuiChildForm, _BaseGuiForm
    {
        /// <summary>
        /// Property setup is bracketed by BeginInit/SuspendLayout and EndInit/ResumeLayout so
        /// controls apply their settings once, not after each assignment. The refresh timer gets a
        /// 1000 ms interval here but is not enabled here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseGui.BaseGuiForm));
            this.connectionText2 = new System.Windows.Forms.Label();
            this.connectionText1 = new System.Windows.Forms.Label();
            this.keySwitchText = new System.Windows.Forms.Label();
            this.shutterText = new System.Windows.Forms.Label();
            this.faultsText = new System.Windows.Forms.TextBox();
            this.epromToolButton = new System.Windows.Forms.Button();
            this.versionLabel = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.externalPowerText = new System.Windows.Forms.Label();
            this.lockoutButton = new System.Windows.Forms.CheckBox();
            this.tileFormsButton = new System.Windows.Forms.Button();
            this.settingsButton = new System.Windows.Forms.Button();
            this.scriptButton = new System.Windows.Forms.Button();
            this.excelExportButton = new System.Windows.Forms.Button();
            this.commandPromptButton = new System.Windows.Forms.Button();
            this.shutterButton = new System.Windows.Forms.Button();
            this.connectionButton = new System.Windows.Forms.Button();
            this.graphButton = new System.Windows.Forms.Button();
            this.heartBeatPictureBox = new System.Windows.Forms.PictureBox();
            this.terminalTextBox = new DraveLia.TerminalControl();
            this.detailsListView = new DraveLia.MyListView();
            this.copyrightLabel = new System.Windows.Forms.Label();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.detailsSearchTextBox = new System.Windows.Forms.TextBox();
            this.wrikeButton = new System.Windows.Forms.Button();
            this.softwareUpgradeButton = new System.Windows.Forms.Button();
            this.newGuiButton = new System.Windows.Forms.Button();
            this.blogButton = new System.Windows.Forms.Button();
            this.emailAuthorButton = new System.Windows.Forms.Button();
            this.webPageButton = new System.Windows.Forms.Button();
            this.laserManualButton = new System.Windows.Forms.Button();
            this.aboutTabPictureBox = new System.Windows.Forms.PictureBox();
            this.faultsLed = new DraveLia.Led();
            this.shutterLed = new DraveLia.Led();
            this.keySwitchLed = new DraveLia.Led();
            this.connectionLed = new DraveLia.Led();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuOpenItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuCloseItem = new System.Windows.Forms.ToolStripMenuItem();
            this.laserDatasheetButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.heartBeatPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.aboutTabPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.faultsLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.shutterLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.keySwitchLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.connectionLed)).BeginInit();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // connectionText2
            // 
            this.connectionText2.AutoSize = true;
            this.connectionText2.Location = new System.Drawing.Point(48, 29);
            this.connectionText2.Name = "connectionText2";
            this.connectionText2.Size = new System.Drawing.Size(35, 13);
            this.connectionText2.TabIndex = 5;
            this.connectionText2.Text = "label1";
            this.connectionText2.UseMnemonic = false;
            // 
            // connectionText1
            // 
            this.connectionText1.AutoSize = true;
            this.connectionText1.Location = new System.Drawing.Point(48, 12);
            this.connectionText1.Name = "connectionText1";
            this.connectionText1.Size = new System.Drawing.Size(35, 13);
            this.connectionText1.TabIndex = 3;
            this.connectionText1.Text = "label1";
            this.connectionText1.UseMnemonic = false;
            // 
            // keySwitchText
            // 
            this.keySwitchText.AutoSize = true;
            this.keySwitchText.Location = new System.Drawing.Point(48, 57);
            this.keySwitchText.Name = "keySwitchText";
            this.keySwitchText.Size = new System.Drawing.Size(77, 13);
            this.keySwitchText.TabIndex = 8;
            this.keySwitchText.Text = "keySwitchText";
            // 
            // shutterText
            // 
            this.shutterText.AutoSize = true;
            this.shutterText.Location = new System.Drawing.Point(48, 93);
            this.shutterText.Name = "shutterText";
            this.shutterText.Size = new System.Drawing.Size(60, 13);
            this.shutterText.TabIndex = 10;
            this.shutterText.Text = "shutterText";
            // 
            // faultsText
            // 
            this.faultsText.AcceptsReturn = true;
            this.faultsText.Location = new System.Drawing.Point(51, 126);
            this.faultsText.Multiline = true;
            this.faultsText.Name = "faultsText";
            this.faultsText.ReadOnly = true;
            this.faultsText.Size = new System.Drawing.Size(302, 51);
            this.faultsText.TabIndex = 13;
            this.faultsText.WordWrap = false;
            // 
            // epromToolButton
            // 
            this.epromToolButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.epromToolButton.Location = new System.Drawing.Point(12, 327);
            this.epromToolButton.Name = "epromToolButton";
            this.epromToolButton.Size = new System.Drawing.Size(190, 50);
            this.epromToolButton.TabIndex = 22;
            this.epromToolButton.Text = "EPROM Tool";
            this.epromToolButton.UseVisualStyleBackColor = true;
            this.epromToolButton.Click += new System.EventHandler(this.EpromToolButton_Click);
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.versionLabel.Location = new System.Drawing.Point(347, 382);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(89, 16);
            this.versionLabel.TabIndex = 25;
            this.versionLabel.Text = "Version 1.123";
            this.versionLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // externalPowerText
            // 
            this.externalPowerText.AutoSize = true;
            this.externalPowerText.Location = new System.Drawing.Point(208, 458);
            this.externalPowerText.Name = "externalPowerText";
            this.externalPowerText.Size = new System.Drawing.Size(98, 13);
            this.externalPowerText.TabIndex = 29;
            this.externalPowerText.Text = "External Power --";
            this.toolTip.SetToolTip(this.externalPowerText, "Double-click to clear");
            this.externalPowerText.DoubleClick += new System.EventHandler(this.AddPowerMeterGraph);
            // 
            // lockoutButton
            // 
            this.lockoutButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.lockoutButton.Enabled = false;
            this.lockoutButton.Image = global::BaseGui.Properties.Resources.unlocked;
            this.lockoutButton.Location = new System.Drawing.Point(172, 643);
            this.lockoutButton.MinimumSize = new System.Drawing.Size(46, 36);
            this.lockoutButton.Name = "lockoutButton";
            this.lockoutButton.Size = new System.Drawing.Size(46, 36);
            this.lockoutButton.TabIndex = 32;
            this.toolTip.SetToolTip(this.lockoutButton, "Lockout");
            this.lockoutButton.UseVisualStyleBackColor = true;
            this.lockoutButton.CheckedChanged += new System.EventHandler(this.OnLockoutButtonClick);
            // 
            // tileFormsButton
            // 
            this.tileFormsButton.Image = global::BaseGui.Properties.Resources.Windows;
            this.tileFormsButton.Location = new System.Drawing.Point(276, 643);
            this.tileFormsButton.Name = "tileFormsButton";
            this.tileFormsButton.Size = new System.Drawing.Size(46, 36);
            this.tileFormsButton.TabIndex = 16;
            this.toolTip.SetToolTip(this.tileFormsButton, "Minimize Other Windows (Programmer Use Only)");
            this.tileFormsButton.UseVisualStyleBackColor = true;
            this.tileFormsButton.Click += new System.EventHandler(this.ArrangeChildForms);
            // 
            // settingsButton
            // 
            this.settingsButton.Image = global::BaseGui.Properties.Resources.settings;
            this.settingsButton.Location = new System.Drawing.Point(328, 643);
            this.settingsButton.Name = "settingsButton";
            this.settingsButton.Size = new System.Drawing.Size(46, 36);
            this.settingsButton.TabIndex = 19;
            this.toolTip.SetToolTip(this.settingsButton, "Settings");
            this.settingsButton.UseVisualStyleBackColor = true;
            this.settingsButton.Click += new System.EventHandler(this.settingsButton_Click);
            // 
            // scriptButton
            // 
            this.scriptButton.Image = global::BaseGui.Properties.Resources.Script;
            this.scriptButton.Location = new System.Drawing.Point(224, 643);
            this.scriptButton.Name = "scriptButton";
            this.scriptButton.Size = new System.Drawing.Size(46, 36);
            this.scriptButton.TabIndex = 18;
            this.toolTip.SetToolTip(this.scriptButton, "Script");
            this.scriptButton.UseVisualStyleBackColor = true;
            this.scriptButton.Click += new System.EventHandler(this.ScriptButton_Click);
            // 
            // excelExportButton
            // 
            this.excelExportButton.Image = global::BaseGui.Properties.Resources.Excel;
            this.excelExportButton.Location = new System.Drawing.Point(120, 643);
            this.excelExportButton.Name = "excelExportButton";
            this.excelExportButton.Size = new System.Drawing.Size(46, 36);
            this.excelExportButton.TabIndex = 15;
            this.toolTip.SetToolTip(this.excelExportButton, "Export Data to Excel");
            this.excelExportButton.UseVisualStyleBackColor = true;
            this.excelExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // commandPromptButton
            // 
            this.commandPromptButton.Image = ((System.Drawing.Image)(resources.GetObject("commandPromptButton.Image")));
            this.commandPromptButton.Location = new System.Drawing.Point(68, 643);
            this.commandPromptButton.Name = "commandPromptButton";
            this.commandPromptButton.Size = new System.Drawing.Size(46, 36);
            this.commandPromptButton.TabIndex = 14;
            this.toolTip.SetToolTip(this.commandPromptButton, "Open running commands window");
            this.commandPromptButton.UseVisualStyleBackColor = true;
            this.commandPromptButton.Click += new System.EventHandler(this.commandPromptButton_Click);
            // 
            // shutterButton
            // 
            this.shutterButton.Image = global::BaseGui.Properties.Resources.Shutter;
            this.shutterButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.shutterButton.Location = new System.Drawing.Point(279, 88);
            this.shutterButton.Name = "shutterButton";
            this.shutterButton.Size = new System.Drawing.Size(75, 36);
            this.shutterButton.TabIndex = 11;
            this.shutterButton.Text = "Close";
            this.shutterButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.shutterButton, "Shutter Open/Close");
            this.shutterButton.UseVisualStyleBackColor = true;
            this.shutterButton.Click += new System.EventHandler(this.shutterButton_Click);
            // 
            // connectionButton
            // 
            this.connectionButton.Image = global::BaseGui.Properties.Resources.Connect;
            this.connectionButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.connectionButton.Location = new System.Drawing.Point(278, 16);
            this.connectionButton.Name = "connectionButton";
            this.connectionButton.Size = new System.Drawing.Size(75, 36);
            this.connectionButton.TabIndex = 6;
            this.connectionButton.Text = "Connect";
            this.connectionButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.connectionButton, "Establish/End Communications");
            this.connectionButton.UseVisualStyleBackColor = true;
            this.connectionButton.Click += new System.EventHandler(this.connectionButton_Click);
            // 
            // graphButton
            // 
            this.graphButton.Image = ((System.Drawing.Image)(resources.GetObject("graphButton.Image")));
            this.graphButton.Location = new System.Drawing.Point(16, 643);
            this.graphButton.Name = "graphButton";
            this.graphButton.Size = new System.Drawing.Size(46, 36);
            this.graphButton.TabIndex = 2;
            this.toolTip.SetToolTip(this.graphButton, "Graphing, Logging and Updating");
            this.graphButton.UseVisualStyleBackColor = true;
            // 
            // heartBeatPictureBox
            // 
            this.heartBeatPictureBox.Image = global::BaseGui.Properties.Resources.HeartBeat;
            this.heartBeatPictureBox.Location = new System.Drawing.Point(145, 64);
            this.heartBeatPictureBox.Name = "heartBeatPictureBox";
            this.heartBeatPictureBox.Size = new System.Drawing.Size(32, 32);
            this.heartBeatPictureBox.TabIndex = 37;
            this.heartBeatPictureBox.TabStop = false;
            this.toolTip.SetToolTip(this.heartBeatPictureBox, "Laser does not appear to be properly communicating");
            this.heartBeatPictureBox.Visible = false;
            this.heartBeatPictureBox.Click += new System.EventHandler(this.OnHeartbeatTick);
            // 
            // terminalTextBox
            // 
            this.terminalTextBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.terminalTextBox.Location = new System.Drawing.Point(12, 263);
            this.terminalTextBox.Multiline = true;
            this.terminalTextBox.Name = "terminalTextBox";
            this.terminalTextBox.Size = new System.Drawing.Size(362, 58);
            this.terminalTextBox.TabIndex = 21;
            this.terminalTextBox.WordWrap = false;
            // 
            // detailsListView
            // 
            this.detailsListView.AllowColumnReorder = true;
            this.detailsListView.DoubleClickActivation = false;
            this.detailsListView.FullRowSelect = true;
            this.detailsListView.GridLines = true;
            this.detailsListView.HideSelection = false;
            this.detailsListView.Location = new System.Drawing.Point(12, 211);
            this.detailsListView.Name = "detailsListView";
            this.detailsListView.Size = new System.Drawing.Size(362, 46);
            this.detailsListView.TabIndex = 20;
            this.detailsListView.UseCompatibleStateImageBehavior = false;
            this.detailsListView.View = System.Windows.Forms.View.Details;
            this.detailsListView.DoubleClick += new System.EventHandler(this.OnDetailsItemActivated);
            // 
            // copyrightLabel
            // 
            this.copyrightLabel.AutoSize = true;
            this.copyrightLabel.Location = new System.Drawing.Point(347, 402);
            this.copyrightLabel.Name = "copyrightLabel";
            this.copyrightLabel.Size = new System.Drawing.Size(276, 13);
            this.copyrightLabel.TabIndex = 30;
            this.copyrightLabel.Text = "Solrovio CmdStreamPro(TM) Copyright 2013, all rights reserved ";
            this.copyrightLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // oneSecondTimer
            // 
            this.refreshTimer.Interval = 1000;
            this.refreshTimer.Tick += new System.EventHandler(this.oneSecondTimer_Tick);
            // 
            // detailsSearchTextBox
            // 
            this.detailsSearchTextBox.Location = new System.Drawing.Point(272, 185);
            this.detailsSearchTextBox.Name = "detailsSearchTextBox";
            this.detailsSearchTextBox.Size = new System.Drawing.Size(102, 20);
            this.detailsSearchTextBox.TabIndex = 33;
            this.detailsSearchTextBox.TextChanged += new System.EventHandler(this.UpdateDetailsList);
            // 
            // wrikeButton
            // 
            this.wrikeButton.Image = ((System.Drawing.Image)(resources.GetObject("wrikeButton.Image")));
            this.wrikeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.wrikeButton.Location = new System.Drawing.Point(211, 607);
            this.wrikeButton.Name = "wrikeButton";
            this.wrikeButton.Size = new System.Drawing.Size(170, 50);
            this.wrikeButton.TabIndex = 36;
            this.wrikeButton.Text = "Report Bug, Request Feature";
            this.wrikeButton.UseVisualStyleBackColor = true;
            this.wrikeButton.Visible = false;
            this.wrikeButton.Click += new System.EventHandler(this.OpenWrikeForm);
            // 
            // softwareUpgradeButton
            // 
            this.softwareUpgradeButton.Image = global::BaseGui.Properties.Resources.Firmware;
            this.softwareUpgradeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.softwareUpgradeButton.Location = new System.Drawing.Point(12, 607);
            this.softwareUpgradeButton.Name = "softwareUpgradeButton";
            this.softwareUpgradeButton.Size = new System.Drawing.Size(190, 50);
            this.softwareUpgradeButton.TabIndex = 35;
            this.softwareUpgradeButton.Text = "Upgrade Laser Software";
            this.softwareUpgradeButton.UseVisualStyleBackColor = true;
            this.softwareUpgradeButton.Click += new System.EventHandler(this.softwareUpgradeButton_Click);
            // 
            // newGuiButton
            // 
            this.newGuiButton.Image = global::BaseGui.Properties.Resources.Windows;
            this.newGuiButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.newGuiButton.Location = new System.Drawing.Point(208, 551);
            this.newGuiButton.Name = "newGuiButton";
            this.newGuiButton.Size = new System.Drawing.Size(190, 50);
            this.newGuiButton.TabIndex = 34;
            this.newGuiButton.Text = "Open Another CmdStreamPro";
            this.newGuiButton.UseVisualStyleBackColor = true;
            this.newGuiButton.Click += new System.EventHandler(this.OnNewWindowRequested);
            // 
            // blogButton
            // 
            this.blogButton.Image = global::BaseGui.Properties.Resources.Blog;
            this.blogButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.blogButton.Location = new System.Drawing.Point(208, 495);
            this.blogButton.Name = "blogButton";
            this.blogButton.Size = new System.Drawing.Size(190, 50);
            this.blogButton.TabIndex = 31;
            this.blogButton.Text = "Visit Gallarex.net";
            this.blogButton.UseVisualStyleBackColor = true;
            this.blogButton.Click += new System.EventHandler(this.OpenBlogWindow);
            // 
            // emailAuthorButton
            // 
            this.emailAuthorButton.Image = ((System.Drawing.Image)(resources.GetObject("emailAuthorButton.Image")));
            this.emailAuthorButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.emailAuthorButton.Location = new System.Drawing.Point(12, 439);
            this.emailAuthorButton.Name = "emailAuthorButton";
            this.emailAuthorButton.Size = new System.Drawing.Size(190, 50);
            this.emailAuthorButton.TabIndex = 27;
            this.emailAuthorButton.Text = "Email Dr. Solrovio";
            this.emailAuthorButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.emailAuthorButton.UseVisualStyleBackColor = true;
            this.emailAuthorButton.Click += new System.EventHandler(this.emailAuthorButton_Click);
            // 
            // webPageButton
            // 
            this.webPageButton.Image = ((System.Drawing.Image)(resources.GetObject("webPageButton.Image")));
            this.webPageButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.webPageButton.Location = new System.Drawing.Point(12, 383);
            this.webPageButton.Name = "webPageButton";
            this.webPageButton.Size = new System.Drawing.Size(190, 50);
            this.webPageButton.TabIndex = 28;
            this.webPageButton.Text = "Open Author\'s Web Page";
            this.webPageButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.webPageButton.UseVisualStyleBackColor = true;
            this.webPageButton.Click += new System.EventHandler(this.ShowProductHelp);
            // 
            // laserManualButton
            // 
            this.laserManualButton.Image = ((System.Drawing.Image)(resources.GetObject("laserManualButton.Image")));
            this.laserManualButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.laserManualButton.Location = new System.Drawing.Point(12, 551);
            this.laserManualButton.Name = "laserManualButton";
            this.laserManualButton.Size = new System.Drawing.Size(190, 50);
            this.laserManualButton.TabIndex = 26;
            this.laserManualButton.Text = "Laser User Manual";
            this.laserManualButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.laserManualButton.UseVisualStyleBackColor = true;
            this.laserManualButton.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // aboutTabPictureBox
            // 
            this.aboutTabPictureBox.Image = global::BaseGui.Properties.Resources.solrovio_tagline_logo_black_72dpi;
            this.aboutTabPictureBox.Location = new System.Drawing.Point(208, 327);
            this.aboutTabPictureBox.Name = "aboutTabPictureBox";
            this.aboutTabPictureBox.Size = new System.Drawing.Size(125, 125);
            this.aboutTabPictureBox.TabIndex = 23;
            this.aboutTabPictureBox.TabStop = false;
            // 
            // faultsLed
            // 
            this.faultsLed.Image = ((System.Drawing.Image)(resources.GetObject("faultsLed.Image")));
            this.faultsLed.Location = new System.Drawing.Point(12, 126);
            this.faultsLed.Name = "faultsLed";
            this.faultsLed.Size = new System.Drawing.Size(30, 30);
            this.faultsLed.State = DraveLia.Led.LedState.Off;
            this.faultsLed.TabIndex = 12;
            this.faultsLed.TabStop = false;
            // 
            // shutterLed
            // 
            this.shutterLed.Image = ((System.Drawing.Image)(resources.GetObject("shutterLed.Image")));
            this.shutterLed.Location = new System.Drawing.Point(12, 84);
            this.shutterLed.Name = "shutterLed";
            this.shutterLed.Size = new System.Drawing.Size(30, 30);
            this.shutterLed.State = DraveLia.Led.LedState.Off;
            this.shutterLed.TabIndex = 9;
            this.shutterLed.TabStop = false;
            // 
            // keySwitchLed
            // 
            this.keySwitchLed.Image = ((System.Drawing.Image)(resources.GetObject("keySwitchLed.Image")));
            this.keySwitchLed.Location = new System.Drawing.Point(12, 48);
            this.keySwitchLed.Name = "keySwitchLed";
            this.keySwitchLed.Size = new System.Drawing.Size(30, 30);
            this.keySwitchLed.State = DraveLia.Led.LedState.Off;
            this.keySwitchLed.TabIndex = 7;
            this.keySwitchLed.TabStop = false;
            // 
            // connectionLed
            // 
            this.connectionLed.Image = ((System.Drawing.Image)(resources.GetObject("connectionLed.Image")));
            this.connectionLed.Location = new System.Drawing.Point(12, 12);
            this.connectionLed.Name = "connectionLed";
            this.connectionLed.Size = new System.Drawing.Size(30, 30);
            this.connectionLed.State = DraveLia.Led.LedState.Off;
            this.connectionLed.TabIndex = 4;
            this.connectionLed.TabStop = false;
            // 
            // contextMenuStrip1
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuOpenItem,
            this.contextMenuCloseItem});
            this.contextMenu.Name = "contextMenuStrip1";
            this.contextMenu.Size = new System.Drawing.Size(105, 48);
            // 
            // graphToolStripMenuItem
            // 
            this.contextMenuOpenItem.Image = global::BaseGui.Properties.Resources.Help30;
            this.contextMenuOpenItem.Name = "graphToolStripMenuItem";
            this.contextMenuOpenItem.Size = new System.Drawing.Size(104, 22);
            this.contextMenuOpenItem.Text = "Graph";
            this.contextMenuOpenItem.Click += new System.EventHandler(this.OnManualSection1Click);
            // 
            // parametersToolStripMenuItem
            // 
            this.contextMenuCloseItem.Image = global::BaseGui.Properties.Resources.Help30;
            this.contextMenuCloseItem.Name = "parametersToolStripMenuItem";
            this.contextMenuCloseItem.Size = new System.Drawing.Size(104, 22);
            this.contextMenuCloseItem.Text = "Update";
            this.contextMenuCloseItem.Click += new System.EventHandler(this.OnManualSection2Click);
            // 
            // laserDatasheetButton
            // 
            this.laserDatasheetButton.Image = ((System.Drawing.Image)(resources.GetObject("laserDatasheetButton.Image")));
            this.laserDatasheetButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.laserDatasheetButton.Location = new System.Drawing.Point(12, 495);
            this.laserDatasheetButton.Name = "laserDatasheetButton";
            this.laserDatasheetButton.Size = new System.Drawing.Size(190, 50);
            this.laserDatasheetButton.TabIndex = 38;
            this.laserDatasheetButton.Text = "Laser Datasheet";
            this.laserDatasheetButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.laserDatasheetButton.UseVisualStyleBackColor = true;
            this.laserDatasheetButton.Click += new System.EventHandler(this.OpenDownloadedFile);
            // 
            // BaseGuiForm
            // 
            this.ClientSize = new System.Drawing.Size(449, 691);
            this.Controls.Add(this.laserDatasheetButton);
            this.Controls.Add(this.heartBeatPictureBox);
            this.Controls.Add(this.wrikeButton);
            this.Controls.Add(this.softwareUpgradeButton);
            this.Controls.Add(this.newGuiButton);
            this.Controls.Add(this.detailsSearchTextBox);
            this.Controls.Add(this.lockoutButton);
            this.Controls.Add(this.blogButton);
            this.Controls.Add(this.copyrightLabel);
            this.Controls.Add(this.externalPowerText);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.emailAuthorButton);
            this.Controls.Add(this.webPageButton);
            this.Controls.Add(this.laserManualButton);
            this.Controls.Add(this.aboutTabPictureBox);
            this.Controls.Add(this.epromToolButton);
            this.Controls.Add(this.terminalTextBox);
            this.Controls.Add(this.detailsListView);
            this.Controls.Add(this.tileFormsButton);
            this.Controls.Add(this.settingsButton);
            this.Controls.Add(this.scriptButton);
            this.Controls.Add(this.excelExportButton);
            this.Controls.Add(this.commandPromptButton);
            this.Controls.Add(this.faultsText);
            this.Controls.Add(this.faultsLed);
            this.Controls.Add(this.shutterButton);
            this.Controls.Add(this.shutterText);
            this.Controls.Add(this.shutterLed);
            this.Controls.Add(this.keySwitchText);
            this.Controls.Add(this.keySwitchLed);
            this.Controls.Add(this.connectionButton);
            this.Controls.Add(this.connectionText2);
            this.Controls.Add(this.connectionText1);
            this.Controls.Add(this.connectionLed);
            this.Controls.Add(this.graphButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BaseGuiForm";
            this.Text = "CmdStreamPro Control Panel";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SolrovioGuiForm_FormClosing);
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.SizeChanged += new System.EventHandler(this.HandleWindowStateChanged);
            ((System.ComponentModel.ISupportInitialize)(this.heartBeatPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.aboutTabPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.faultsLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.shutterLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.keySwitchLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.connectionLed)).EndInit();
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #region Remote capabilities

        /// <summary>
        /// Sends a command to the laser. Nothing related to GUI.
        /// </summary>
        /// <param name="command">The raw text of the command to send</param>
        /// <returns>True if the command sent successfully</returns>
        public bool SendCommand(string command)
        {
            // The && short-circuits, so iSerial.SendCommand is not called at all while
            // disconnected.
            return dataLogger.iSerial.connected && dataLogger.iSerial.SendCommand(command);
        }



        /// <summary>
        /// Sends a command to the laser and waits for a reply.
        /// Nothing related to GUI.
        /// </summary>
        /// <param name="command">The command to send</param>
        /// <param name="reply">The laser reply, if any</param>
        /// <returns>True if the transaction completed successfully</returns>
        public bool Transaction(string command, out string reply)
        {
            if (dataLogger.iSerial.connected)
                return dataLogger.iSerial.Transaction(command, out reply);

            // An out parameter must be assigned on every path, so a disconnected call yields an
            // empty reply.
            reply = "";
            return false;
        }



        /// <summary>
        /// Gets the laser's value for a query
        /// </summary>
        /// <param name="query">The raw query string, ie "?HOURS"</param>
        /// <returns>The value, or 0 if the query failed</returns>
        public Int32 GetIntParam(string query)
        {
            // The bool from iSerial.GetParam is discarded, so a failed query and a real 0 look the
            // same; use the bool-returning GetParam overload to tell them apart.
            Int32 value = 0;
            if (dataLogger.iSerial.connected)
                dataLogger.iSerial.GetParam(query, out value);
            return value;
        }



        /// <summary>
        /// Gets the laser's value for a query. May be used to check for command failure.
        /// </summary>
        /// <param name="query">The raw query string, ie "?HOURS"</param>
        /// <param name="param">The query value, 0 if the query failed</param>
        /// <returns>True if the query transaction completed, false if something failed</returns>
        public bool GetParam(string query, out Int32 param)
        {
            // Assigned before the connection check so callers always see 0 on the early false
            // return.
            param = 0;
            if (!dataLogger.iSerial.connected)
                return false;

            return dataLogger.iSerial.GetParam(query, out param);
        }



        /// <summary>
        /// Gets the laser's value for a query. May be used to check for command failure.
        /// </summary>
        /// <param name="query">The raw query string, ie "?HOURS"</param>
        /// <param name="param">The query value, 0 if the query failed</param>
        /// <returns>True if the query transaction completed, false if something failed</returns>
        public bool GetParam(string query, out double param)
        {
            bool value = false;
            // The serial layer reads a float, which is widened to double; the extra digits are
            // float rounding, e.g. 0.1F becomes about 0.100000001490116.
            float result = 0.0F;
            if (dataLogger.iSerial.connected)
                value = dataLogger.iSerial.GetParam(query, out result);
            param = result;
            return value;
        }



        /// <summary>
        /// Gets the laser's value for a query. May be used to check for command failure.
        /// </summary>
        /// <param name="query">The raw query string, ie "?HOURS"</param>
        /// <param name="param">The query value, 0 if the query failed</param>
        /// <returns>True if the query transaction completed, false if something failed</returns>
        public bool GetParam(string query, out string param)
        {
            bool ok = false;
            // Preset so a disconnected call hands back an empty string rather than null.
            param = "";
            if (dataLogger.iSerial.connected)
                ok = dataLogger.iSerial.GetParam(query, out param);
            return ok;
        }



        /// <summary>
        /// Waits for the laser connection to be established.
        /// This is a synchronous function that polls the connection
        /// state every 100 ms for up to 20 seconds.
        /// </summary>
        /// <returns>True if the laser is connected, false if the timeout happened.
        /// </returns>
        public bool Connect()
        {
            // 200 passes of 100 ms give the 20 second ceiling. The loop blocks the calling thread,
            // so calling it on the UI thread freezes the window until it returns.
            for (int count = 200; count > 0; --count)
            {
                int delay = 100;
                if (dataLogger.iSerial.connected)
                    break;
                System.Threading.Thread.Sleep(delay);
            }
            // Re-reads the flag, so a connection made during the final sleep still counts as
            // success.
            return dataLogger.iSerial.connected;
        }



        /// <value>
        /// Accesses dataLogger.iSerial.connected. So the .NET
        /// client code doesn't have to.
        /// </value>
        public bool Connected
        {
            get { return dataLogger.iSerial.connected; }
        }
        #endregion // Remote capabilities

        #region Properties

        /// <value>
        /// The date and time to show data from
        /// </value>
        public DateTime ViewDataFrom
        {
            get { return LaserTime; }
            set
            {
                LaserTime = value;
                // LaserTime is set first so handlers of the old-data event see the new start time.
                dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
            }
        }
        #endregion // Properties
    }
}
