using System;
using BaseGui;
namespace NorreVex
{
	partial class QualeZaControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Component Designer generated code

		private System.Windows.Forms.TabControl tabControlSettings;
		private System.Windows.Forms.TabPage Temptab;
		private System.Windows.Forms.GroupBox LBO1_Temp_groupBox;
		private System.Windows.Forms.GroupBox Temp_Setpoint_groupBox;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.NumericUpDown Temp_Setpoint_numericUpDown;
		private System.Windows.Forms.TabPage CurrentLooptab;
		private System.Windows.Forms.GroupBox groupBox28;
		private System.Windows.Forms.GroupBox groupBox31;
		private System.Windows.Forms.NumericUpDown Current_Max_numericUpDown;
		private System.Windows.Forms.GroupBox groupBox30;
		private System.Windows.Forms.NumericUpDown Current_Setpoint_numericUpDown;
		private System.Windows.Forms.TabPage LightLooptab;
        private System.Windows.Forms.GroupBox LightLoopSetpoint_groupBox;
		private System.Windows.Forms.NumericUpDown LightLoop_Setpoint_numericUpDown;
		private System.Windows.Forms.GroupBox ActualLD1Temp_groupBox;
		private System.Windows.Forms.GroupBox Temp_Actual_groupBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox LightLoop_groupBox;
		private System.Windows.Forms.GroupBox PDOut_groupBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
        private QualeZaPIDControl QualeZaCurrent_PIDControl;
        private QualeZaPIDControl QualeZaLightLoop_PIDControl;
        private QualeZaPIDControl QualeZaTemp_PIDControl;
        private System.Windows.Forms.Button PreAmp1_button;
        private System.Windows.Forms.Button PreAmp2_button;
        private System.Windows.Forms.Button SBR_button;
        private System.Windows.Forms.Button PowerAmp_button;
        private System.Windows.Forms.Button SHG_button;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.PictureBox SBROut_pictureBox;
        private System.Windows.Forms.PictureBox PreAmp1Out_pictureBox;
        private System.Windows.Forms.PictureBox PreAmp2Out_pictureBox;
        private System.Windows.Forms.PictureBox AmpOut_pictureBox;
        private System.Windows.Forms.PictureBox SBRSelector_pictureBox;
        private System.Windows.Forms.PictureBox PreAmp1Selector_pictureBox;
        private System.Windows.Forms.PictureBox PreAmp2Selector_pictureBox;
        private System.Windows.Forms.PictureBox AmpSelector_pictureBox;
        private System.Windows.Forms.PictureBox SHGselector_pictureBox;
        private System.Windows.Forms.Panel Selector_panel;
        private System.Windows.Forms.Label Mode_label;
        private System.Windows.Forms.ComboBox Mode_comboBox;
        private System.Windows.Forms.Label Current_Actual_label;
        private System.Windows.Forms.Label Temp_Actual_label;
        private System.Windows.Forms.Label PDOut_label;

		private void InitializeComponent()
		{
            this.tabControlSettings = new System.Windows.Forms.TabControl();
            this.LightLooptab = new System.Windows.Forms.TabPage();
            this.QualeZaLightLoop_PIDControl = new NorreVex.QualeZaPIDControl();
            this.LightLoop_groupBox = new System.Windows.Forms.GroupBox();
            this.PDOut_groupBox = new System.Windows.Forms.GroupBox();
            this.PDOut_label = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.LightLoopSetpoint_groupBox = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.LightLoop_Setpoint_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Temptab = new System.Windows.Forms.TabPage();
            this.QualeZaTemp_PIDControl = new NorreVex.QualeZaPIDControl();
            this.LBO1_Temp_groupBox = new System.Windows.Forms.GroupBox();
            this.Temp_Actual_groupBox = new System.Windows.Forms.GroupBox();
            this.Temp_Actual_label = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.Temp_Setpoint_groupBox = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.Temp_Setpoint_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.CurrentLooptab = new System.Windows.Forms.TabPage();
            this.QualeZaCurrent_PIDControl = new NorreVex.QualeZaPIDControl();
            this.groupBox28 = new System.Windows.Forms.GroupBox();
            this.ActualLD1Temp_groupBox = new System.Windows.Forms.GroupBox();
            this.Current_Actual_label = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox31 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.Current_Max_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox30 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.Current_Setpoint_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.PreAmp1_button = new System.Windows.Forms.Button();
            this.PreAmp2_button = new System.Windows.Forms.Button();
            this.SBR_button = new System.Windows.Forms.Button();
            this.PowerAmp_button = new System.Windows.Forms.Button();
            this.SHG_button = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.SBRSelector_pictureBox = new System.Windows.Forms.PictureBox();
            this.AmpOut_pictureBox = new System.Windows.Forms.PictureBox();
            this.PreAmp2Out_pictureBox = new System.Windows.Forms.PictureBox();
            this.PreAmp1Out_pictureBox = new System.Windows.Forms.PictureBox();
            this.SBROut_pictureBox = new System.Windows.Forms.PictureBox();
            this.PreAmp1Selector_pictureBox = new System.Windows.Forms.PictureBox();
            this.PreAmp2Selector_pictureBox = new System.Windows.Forms.PictureBox();
            this.AmpSelector_pictureBox = new System.Windows.Forms.PictureBox();
            this.SHGselector_pictureBox = new System.Windows.Forms.PictureBox();
            this.Selector_panel = new System.Windows.Forms.Panel();
            this.Mode_label = new System.Windows.Forms.Label();
            this.Mode_comboBox = new System.Windows.Forms.ComboBox();
            this.tabControlSettings.SuspendLayout();
            this.LightLooptab.SuspendLayout();
            this.LightLoop_groupBox.SuspendLayout();
            this.PDOut_groupBox.SuspendLayout();
            this.LightLoopSetpoint_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LightLoop_Setpoint_numericUpDown)).BeginInit();
            this.Temptab.SuspendLayout();
            this.LBO1_Temp_groupBox.SuspendLayout();
            this.Temp_Actual_groupBox.SuspendLayout();
            this.Temp_Setpoint_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Temp_Setpoint_numericUpDown)).BeginInit();
            this.CurrentLooptab.SuspendLayout();
            this.groupBox28.SuspendLayout();
            this.ActualLD1Temp_groupBox.SuspendLayout();
            this.groupBox31.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Current_Max_numericUpDown)).BeginInit();
            this.groupBox30.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Current_Setpoint_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SBRSelector_pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AmpOut_pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreAmp2Out_pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreAmp1Out_pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SBROut_pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreAmp1Selector_pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreAmp2Selector_pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AmpSelector_pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SHGselector_pictureBox)).BeginInit();
            this.Selector_panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlSettings
            // 
            this.tabControlSettings.Controls.Add(this.LightLooptab);
            this.tabControlSettings.Controls.Add(this.Temptab);
            this.tabControlSettings.Controls.Add(this.CurrentLooptab);
            this.tabControlSettings.Location = new System.Drawing.Point(3, 44);
            this.tabControlSettings.Name = "tabControlSettings";
            this.tabControlSettings.SelectedIndex = 0;
            this.tabControlSettings.Size = new System.Drawing.Size(350, 247);
            this.tabControlSettings.TabIndex = 1;
            // 
            // LightLooptab
            // 
            this.LightLooptab.Controls.Add(this.QualeZaLightLoop_PIDControl);
            this.LightLooptab.Controls.Add(this.LightLoop_groupBox);
            this.LightLooptab.Location = new System.Drawing.Point(4, 22);
            this.LightLooptab.Name = "LightLooptab";
            this.LightLooptab.Padding = new System.Windows.Forms.Padding(3);
            this.LightLooptab.Size = new System.Drawing.Size(342, 221);
            this.LightLooptab.TabIndex = 4;
            this.LightLooptab.Text = "Light Loop";
            this.LightLooptab.UseVisualStyleBackColor = true;
            // 
            // QualeZaLightLoop_PIDControl
            // 
            this.QualeZaLightLoop_PIDControl.Location = new System.Drawing.Point(177, 2);
            this.QualeZaLightLoop_PIDControl.Name = "QualeZaLightLoop_PIDControl";
            this.QualeZaLightLoop_PIDControl.PIDType = NorreVex.GrousePIDType.LightLoop;
            this.QualeZaLightLoop_PIDControl.Size = new System.Drawing.Size(164, 216);
            this.QualeZaLightLoop_PIDControl.TabIndex = 11;
            // 
            // LightLoop_groupBox
            // 
            this.LightLoop_groupBox.Controls.Add(this.PDOut_groupBox);
            this.LightLoop_groupBox.Controls.Add(this.LightLoopSetpoint_groupBox);
            this.LightLoop_groupBox.Location = new System.Drawing.Point(15, 5);
            this.LightLoop_groupBox.Name = "LightLoop_groupBox";
            this.LightLoop_groupBox.Size = new System.Drawing.Size(152, 146);
            this.LightLoop_groupBox.TabIndex = 10;
            this.LightLoop_groupBox.TabStop = false;
            this.LightLoop_groupBox.Text = "LightLoop";
            // 
            // PDOut_groupBox
            // 
            this.PDOut_groupBox.Controls.Add(this.PDOut_label);
            this.PDOut_groupBox.Controls.Add(this.label3);
            this.PDOut_groupBox.Location = new System.Drawing.Point(15, 80);
            this.PDOut_groupBox.Name = "PDOut_groupBox";
            this.PDOut_groupBox.Size = new System.Drawing.Size(120, 50);
            this.PDOut_groupBox.TabIndex = 9;
            this.PDOut_groupBox.TabStop = false;
            this.PDOut_groupBox.Text = "PhotoDiode Output";
            // 
            // PDOut_label
            // 
            this.PDOut_label.BackColor = System.Drawing.SystemColors.ControlLight;
            this.PDOut_label.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PDOut_label.Location = new System.Drawing.Point(15, 20);
            this.PDOut_label.Name = "PDOut_label";
            this.PDOut_label.Size = new System.Drawing.Size(70, 17);
            this.PDOut_label.TabIndex = 3;
            this.PDOut_label.Text = "0.000";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(91, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(23, 18);
            this.label3.TabIndex = 2;
            this.label3.Text = "V";
            // 
            // LightLoopSetpoint_groupBox
            // 
            this.LightLoopSetpoint_groupBox.Controls.Add(this.label2);
            this.LightLoopSetpoint_groupBox.Controls.Add(this.LightLoop_Setpoint_numericUpDown);
            this.LightLoopSetpoint_groupBox.Location = new System.Drawing.Point(15, 20);
            this.LightLoopSetpoint_groupBox.Name = "LightLoopSetpoint_groupBox";
            this.LightLoopSetpoint_groupBox.Size = new System.Drawing.Size(120, 50);
            this.LightLoopSetpoint_groupBox.TabIndex = 7;
            this.LightLoopSetpoint_groupBox.TabStop = false;
            this.LightLoopSetpoint_groupBox.Text = "Set Point ";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(91, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(23, 18);
            this.label2.TabIndex = 1;
            this.label2.Text = "V";
            // 
            // LightLoop_Setpoint_numericUpDown
            // 
            this.LightLoop_Setpoint_numericUpDown.DecimalPlaces = 3;
            this.LightLoop_Setpoint_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LightLoop_Setpoint_numericUpDown.Maximum = new decimal(new int[] {
            65520,
            0,
            0,
            0});
            this.LightLoop_Setpoint_numericUpDown.Name = "LightLoop_Setpoint_numericUpDown";
            this.LightLoop_Setpoint_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LightLoop_Setpoint_numericUpDown.TabIndex = 0;
            this.LightLoop_Setpoint_numericUpDown.ValueChanged += new System.EventHandler(this.LightLoop_Setpoint_numericUpDown_ValueChanged);
            this.LightLoop_Setpoint_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LightLoop_Setpoint_numericUpDown_KeyPress);
            // 
            // Temptab
            // 
            this.Temptab.Controls.Add(this.QualeZaTemp_PIDControl);
            this.Temptab.Controls.Add(this.LBO1_Temp_groupBox);
            this.Temptab.Location = new System.Drawing.Point(4, 22);
            this.Temptab.Name = "Temptab";
            this.Temptab.Padding = new System.Windows.Forms.Padding(3);
            this.Temptab.Size = new System.Drawing.Size(342, 221);
            this.Temptab.TabIndex = 0;
            this.Temptab.Text = "Temperature Control";
            this.Temptab.UseVisualStyleBackColor = true;
            // 
            // QualeZaTemp_PIDControl
            // 
            this.QualeZaTemp_PIDControl.Location = new System.Drawing.Point(177, 2);
            this.QualeZaTemp_PIDControl.Name = "QualeZaTemp_PIDControl";
            this.QualeZaTemp_PIDControl.PIDType = NorreVex.GrousePIDType.Temperature;
            this.QualeZaTemp_PIDControl.Size = new System.Drawing.Size(164, 216);
            this.QualeZaTemp_PIDControl.TabIndex = 3;
            // 
            // LBO1_Temp_groupBox
            // 
            this.LBO1_Temp_groupBox.Controls.Add(this.Temp_Actual_groupBox);
            this.LBO1_Temp_groupBox.Controls.Add(this.Temp_Setpoint_groupBox);
            this.LBO1_Temp_groupBox.Location = new System.Drawing.Point(15, 5);
            this.LBO1_Temp_groupBox.Name = "LBO1_Temp_groupBox";
            this.LBO1_Temp_groupBox.Size = new System.Drawing.Size(152, 146);
            this.LBO1_Temp_groupBox.TabIndex = 2;
            this.LBO1_Temp_groupBox.TabStop = false;
            this.LBO1_Temp_groupBox.Text = "Temperature";
            // 
            // Temp_Actual_groupBox
            // 
            this.Temp_Actual_groupBox.Controls.Add(this.Temp_Actual_label);
            this.Temp_Actual_groupBox.Controls.Add(this.label1);
            this.Temp_Actual_groupBox.Location = new System.Drawing.Point(15, 80);
            this.Temp_Actual_groupBox.Name = "Temp_Actual_groupBox";
            this.Temp_Actual_groupBox.Size = new System.Drawing.Size(120, 50);
            this.Temp_Actual_groupBox.TabIndex = 2;
            this.Temp_Actual_groupBox.TabStop = false;
            this.Temp_Actual_groupBox.Text = "Actual Temperature";
            // 
            // Temp_Actual_label
            // 
            this.Temp_Actual_label.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Temp_Actual_label.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Temp_Actual_label.Location = new System.Drawing.Point(15, 20);
            this.Temp_Actual_label.Name = "Temp_Actual_label";
            this.Temp_Actual_label.Size = new System.Drawing.Size(70, 17);
            this.Temp_Actual_label.TabIndex = 4;
            this.Temp_Actual_label.Text = "0.0";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(90, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(18, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "˚C";
            // 
            // Temp_Setpoint_groupBox
            // 
            this.Temp_Setpoint_groupBox.Controls.Add(this.label6);
            this.Temp_Setpoint_groupBox.Controls.Add(this.Temp_Setpoint_numericUpDown);
            this.Temp_Setpoint_groupBox.Location = new System.Drawing.Point(15, 20);
            this.Temp_Setpoint_groupBox.Name = "Temp_Setpoint_groupBox";
            this.Temp_Setpoint_groupBox.Size = new System.Drawing.Size(120, 50);
            this.Temp_Setpoint_groupBox.TabIndex = 1;
            this.Temp_Setpoint_groupBox.TabStop = false;
            this.Temp_Setpoint_groupBox.Text = "Set Point";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(90, 24);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(18, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "˚C";
            // 
            // Temp_Setpoint_numericUpDown
            // 
            this.Temp_Setpoint_numericUpDown.DecimalPlaces = 2;
            this.Temp_Setpoint_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.Temp_Setpoint_numericUpDown.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.Temp_Setpoint_numericUpDown.Name = "Temp_Setpoint_numericUpDown";
            this.Temp_Setpoint_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.Temp_Setpoint_numericUpDown.TabIndex = 0;
            this.Temp_Setpoint_numericUpDown.ValueChanged += new System.EventHandler(this.Temp_Target_numericUpDown_ValueChanged);
            this.Temp_Setpoint_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Temp_Target_numericUpDown_KeyPress);
            // 
            // CurrentLooptab
            // 
            this.CurrentLooptab.Controls.Add(this.QualeZaCurrent_PIDControl);
            this.CurrentLooptab.Controls.Add(this.groupBox28);
            this.CurrentLooptab.Location = new System.Drawing.Point(4, 22);
            this.CurrentLooptab.Name = "CurrentLooptab";
            this.CurrentLooptab.Padding = new System.Windows.Forms.Padding(3);
            this.CurrentLooptab.Size = new System.Drawing.Size(342, 221);
            this.CurrentLooptab.TabIndex = 1;
            this.CurrentLooptab.Text = "Current Loop";
            this.CurrentLooptab.UseVisualStyleBackColor = true;
            // 
            // QualeZaCurrent_PIDControl
            // 
            this.QualeZaCurrent_PIDControl.Location = new System.Drawing.Point(177, 2);
            this.QualeZaCurrent_PIDControl.Name = "QualeZaCurrent_PIDControl";
            this.QualeZaCurrent_PIDControl.PIDType = NorreVex.GrousePIDType.Current;
            this.QualeZaCurrent_PIDControl.Size = new System.Drawing.Size(164, 216);
            this.QualeZaCurrent_PIDControl.TabIndex = 1;
            // 
            // groupBox28
            // 
            this.groupBox28.Controls.Add(this.ActualLD1Temp_groupBox);
            this.groupBox28.Controls.Add(this.groupBox31);
            this.groupBox28.Controls.Add(this.groupBox30);
            this.groupBox28.Location = new System.Drawing.Point(15, 5);
            this.groupBox28.Name = "groupBox28";
            this.groupBox28.Size = new System.Drawing.Size(152, 206);
            this.groupBox28.TabIndex = 0;
            this.groupBox28.TabStop = false;
            this.groupBox28.Text = "Current";
            // 
            // ActualLD1Temp_groupBox
            // 
            this.ActualLD1Temp_groupBox.Controls.Add(this.Current_Actual_label);
            this.ActualLD1Temp_groupBox.Controls.Add(this.label5);
            this.ActualLD1Temp_groupBox.Location = new System.Drawing.Point(15, 80);
            this.ActualLD1Temp_groupBox.Name = "ActualLD1Temp_groupBox";
            this.ActualLD1Temp_groupBox.Size = new System.Drawing.Size(120, 50);
            this.ActualLD1Temp_groupBox.TabIndex = 3;
            this.ActualLD1Temp_groupBox.TabStop = false;
            this.ActualLD1Temp_groupBox.Text = "Actual Current";
            // 
            // Current_Actual_label
            // 
            this.Current_Actual_label.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Current_Actual_label.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Current_Actual_label.Location = new System.Drawing.Point(15, 20);
            this.Current_Actual_label.Name = "Current_Actual_label";
            this.Current_Actual_label.Size = new System.Drawing.Size(70, 17);
            this.Current_Actual_label.TabIndex = 4;
            this.Current_Actual_label.Text = "0.0";
            this.Current_Actual_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(91, 22);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(23, 18);
            this.label5.TabIndex = 3;
            this.label5.Text = "mA";
            // 
            // groupBox31
            // 
            this.groupBox31.Controls.Add(this.label7);
            this.groupBox31.Controls.Add(this.Current_Max_numericUpDown);
            this.groupBox31.Location = new System.Drawing.Point(15, 140);
            this.groupBox31.Name = "groupBox31";
            this.groupBox31.Size = new System.Drawing.Size(120, 50);
            this.groupBox31.TabIndex = 1;
            this.groupBox31.TabStop = false;
            this.groupBox31.Text = "Max Current";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(91, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(23, 18);
            this.label7.TabIndex = 3;
            this.label7.Text = "mA";
            // 
            // Current_Max_numericUpDown
            // 
            this.Current_Max_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.Current_Max_numericUpDown.Maximum = new decimal(new int[] {
            13000,
            0,
            0,
            0});
            this.Current_Max_numericUpDown.Name = "Current_Max_numericUpDown";
            this.Current_Max_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.Current_Max_numericUpDown.TabIndex = 0;
            this.Current_Max_numericUpDown.ValueChanged += new System.EventHandler(this.Current_Max_numericUpDown_ValueChanged);
            this.Current_Max_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Current_Max_numericUpDown_KeyPress);
            // 
            // groupBox30
            // 
            this.groupBox30.Controls.Add(this.label4);
            this.groupBox30.Controls.Add(this.Current_Setpoint_numericUpDown);
            this.groupBox30.Location = new System.Drawing.Point(15, 20);
            this.groupBox30.Name = "groupBox30";
            this.groupBox30.Size = new System.Drawing.Size(120, 50);
            this.groupBox30.TabIndex = 0;
            this.groupBox30.TabStop = false;
            this.groupBox30.Text = "Set Point";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(91, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(23, 18);
            this.label4.TabIndex = 2;
            this.label4.Text = "mA";
            // 
            // Current_Setpoint_numericUpDown
            // 
            this.Current_Setpoint_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.Current_Setpoint_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.Current_Setpoint_numericUpDown.Name = "Current_Setpoint_numericUpDown";
            this.Current_Setpoint_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.Current_Setpoint_numericUpDown.TabIndex = 0;
            this.Current_Setpoint_numericUpDown.ValueChanged += new System.EventHandler(this.Current_Setpoint_numericUpDown_ValueChanged);
            this.Current_Setpoint_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Current_Setpoint_numericUpDown_KeyPress);
            // 
            // PreAmp1_button
            // 
            this.PreAmp1_button.Location = new System.Drawing.Point(86, 60);
            this.PreAmp1_button.Name = "PreAmp1_button";
            this.PreAmp1_button.Size = new System.Drawing.Size(50, 50);
            this.PreAmp1_button.TabIndex = 3;
            this.PreAmp1_button.Text = "Off";
            this.PreAmp1_button.UseVisualStyleBackColor = true;
            this.PreAmp1_button.Click += new System.EventHandler(this.PreAmp1_button_Click);
            // 
            // PreAmp2_button
            // 
            this.PreAmp2_button.Location = new System.Drawing.Point(156, 60);
            this.PreAmp2_button.Name = "PreAmp2_button";
            this.PreAmp2_button.Size = new System.Drawing.Size(50, 50);
            this.PreAmp2_button.TabIndex = 4;
            this.PreAmp2_button.Text = "Off";
            this.PreAmp2_button.UseVisualStyleBackColor = true;
            this.PreAmp2_button.Click += new System.EventHandler(this.PreAmp2_button_Click);
            // 
            // SBR_button
            // 
            this.SBR_button.Location = new System.Drawing.Point(16, 60);
            this.SBR_button.Name = "SBR_button";
            this.SBR_button.Size = new System.Drawing.Size(50, 50);
            this.SBR_button.TabIndex = 5;
            this.SBR_button.Text = "Off";
            this.SBR_button.UseVisualStyleBackColor = true;
            this.SBR_button.Click += new System.EventHandler(this.SBR_button_Click);
            // 
            // PowerAmp_button
            // 
            this.PowerAmp_button.Location = new System.Drawing.Point(226, 60);
            this.PowerAmp_button.Name = "PowerAmp_button";
            this.PowerAmp_button.Size = new System.Drawing.Size(50, 50);
            this.PowerAmp_button.TabIndex = 6;
            this.PowerAmp_button.Text = "Off";
            this.PowerAmp_button.UseVisualStyleBackColor = true;
            this.PowerAmp_button.Click += new System.EventHandler(this.PowerAmp_button_Click);
            // 
            // SHG_button
            // 
            this.SHG_button.Location = new System.Drawing.Point(296, 60);
            this.SHG_button.Name = "SHG_button";
            this.SHG_button.Size = new System.Drawing.Size(50, 50);
            this.SHG_button.TabIndex = 7;
            this.SHG_button.Text = "Off";
            this.SHG_button.UseVisualStyleBackColor = true;
            this.SHG_button.Click += new System.EventHandler(this.SHG_button_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(25, 31);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 13);
            this.label8.TabIndex = 8;
            this.label8.Text = "Osc";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(81, 31);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(61, 13);
            this.label9.TabIndex = 9;
            this.label9.Text = "PreAmp 1";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(153, 31);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(61, 13);
            this.label10.TabIndex = 10;
            this.label10.Text = "PreAmp 2";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(237, 31);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(31, 13);
            this.label11.TabIndex = 11;
            this.label11.Text = "Amp";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(305, 31);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(33, 13);
            this.label12.TabIndex = 12;
            this.label12.Text = "SHG";
            // 
            // SBRSelector_pictureBox
            // 
            this.SBRSelector_pictureBox.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.SBRSelector_pictureBox.Location = new System.Drawing.Point(37, 111);
            this.SBRSelector_pictureBox.Name = "SBRSelector_pictureBox";
            this.SBRSelector_pictureBox.Size = new System.Drawing.Size(9, 36);
            this.SBRSelector_pictureBox.TabIndex = 17;
            this.SBRSelector_pictureBox.TabStop = false;
            // 
            // AmpOut_pictureBox
            // 
            this.AmpOut_pictureBox.BackColor = System.Drawing.Color.LawnGreen;
            this.AmpOut_pictureBox.Location = new System.Drawing.Point(275, 80);
            this.AmpOut_pictureBox.Name = "AmpOut_pictureBox";
            this.AmpOut_pictureBox.Size = new System.Drawing.Size(20, 10);
            this.AmpOut_pictureBox.TabIndex = 16;
            this.AmpOut_pictureBox.TabStop = false;
            this.AmpOut_pictureBox.Visible = false;
            // 
            // PreAmp2Out_pictureBox
            // 
            this.PreAmp2Out_pictureBox.BackColor = System.Drawing.Color.LawnGreen;
            this.PreAmp2Out_pictureBox.Location = new System.Drawing.Point(205, 80);
            this.PreAmp2Out_pictureBox.Name = "PreAmp2Out_pictureBox";
            this.PreAmp2Out_pictureBox.Size = new System.Drawing.Size(20, 10);
            this.PreAmp2Out_pictureBox.TabIndex = 15;
            this.PreAmp2Out_pictureBox.TabStop = false;
            this.PreAmp2Out_pictureBox.Visible = false;
            // 
            // PreAmp1Out_pictureBox
            // 
            this.PreAmp1Out_pictureBox.BackColor = System.Drawing.Color.LawnGreen;
            this.PreAmp1Out_pictureBox.Location = new System.Drawing.Point(135, 80);
            this.PreAmp1Out_pictureBox.Name = "PreAmp1Out_pictureBox";
            this.PreAmp1Out_pictureBox.Size = new System.Drawing.Size(20, 10);
            this.PreAmp1Out_pictureBox.TabIndex = 14;
            this.PreAmp1Out_pictureBox.TabStop = false;
            this.PreAmp1Out_pictureBox.Visible = false;
            // 
            // SBROut_pictureBox
            // 
            this.SBROut_pictureBox.BackColor = System.Drawing.Color.LawnGreen;
            this.SBROut_pictureBox.Location = new System.Drawing.Point(66, 80);
            this.SBROut_pictureBox.Name = "SBROut_pictureBox";
            this.SBROut_pictureBox.Size = new System.Drawing.Size(20, 10);
            this.SBROut_pictureBox.TabIndex = 13;
            this.SBROut_pictureBox.TabStop = false;
            this.SBROut_pictureBox.Visible = false;
            // 
            // PreAmp1Selector_pictureBox
            // 
            this.PreAmp1Selector_pictureBox.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.PreAmp1Selector_pictureBox.Location = new System.Drawing.Point(107, 111);
            this.PreAmp1Selector_pictureBox.Name = "PreAmp1Selector_pictureBox";
            this.PreAmp1Selector_pictureBox.Size = new System.Drawing.Size(9, 36);
            this.PreAmp1Selector_pictureBox.TabIndex = 18;
            this.PreAmp1Selector_pictureBox.TabStop = false;
            this.PreAmp1Selector_pictureBox.Visible = false;
            // 
            // PreAmp2Selector_pictureBox
            // 
            this.PreAmp2Selector_pictureBox.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.PreAmp2Selector_pictureBox.Location = new System.Drawing.Point(177, 111);
            this.PreAmp2Selector_pictureBox.Name = "PreAmp2Selector_pictureBox";
            this.PreAmp2Selector_pictureBox.Size = new System.Drawing.Size(9, 36);
            this.PreAmp2Selector_pictureBox.TabIndex = 19;
            this.PreAmp2Selector_pictureBox.TabStop = false;
            this.PreAmp2Selector_pictureBox.Visible = false;
            // 
            // AmpSelector_pictureBox
            // 
            this.AmpSelector_pictureBox.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.AmpSelector_pictureBox.Location = new System.Drawing.Point(247, 111);
            this.AmpSelector_pictureBox.Name = "AmpSelector_pictureBox";
            this.AmpSelector_pictureBox.Size = new System.Drawing.Size(9, 36);
            this.AmpSelector_pictureBox.TabIndex = 20;
            this.AmpSelector_pictureBox.TabStop = false;
            this.AmpSelector_pictureBox.Visible = false;
            // 
            // SHGselector_pictureBox
            // 
            this.SHGselector_pictureBox.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.SHGselector_pictureBox.Location = new System.Drawing.Point(317, 111);
            this.SHGselector_pictureBox.Name = "SHGselector_pictureBox";
            this.SHGselector_pictureBox.Size = new System.Drawing.Size(9, 36);
            this.SHGselector_pictureBox.TabIndex = 21;
            this.SHGselector_pictureBox.TabStop = false;
            this.SHGselector_pictureBox.Visible = false;
            // 
            // Selector_panel
            // 
            this.Selector_panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Selector_panel.Controls.Add(this.Mode_label);
            this.Selector_panel.Controls.Add(this.Mode_comboBox);
            this.Selector_panel.Controls.Add(this.tabControlSettings);
            this.Selector_panel.Location = new System.Drawing.Point(3, 149);
            this.Selector_panel.Name = "Selector_panel";
            this.Selector_panel.Size = new System.Drawing.Size(356, 294);
            this.Selector_panel.TabIndex = 22;
            // 
            // Mode_label
            // 
            this.Mode_label.AutoSize = true;
            this.Mode_label.Location = new System.Drawing.Point(12, 15);
            this.Mode_label.Name = "Mode_label";
            this.Mode_label.Size = new System.Drawing.Size(37, 13);
            this.Mode_label.TabIndex = 3;
            this.Mode_label.Text = "Mode:";
            // 
            // Mode_comboBox
            // 
            this.Mode_comboBox.FormattingEnabled = true;
            this.Mode_comboBox.Location = new System.Drawing.Point(52, 12);
            this.Mode_comboBox.Name = "Mode_comboBox";
            this.Mode_comboBox.Size = new System.Drawing.Size(99, 21);
            this.Mode_comboBox.TabIndex = 2;
            this.Mode_comboBox.SelectionChangeCommitted += new System.EventHandler(this.Mode_comboBox_SelectionChangeCommitted);
            // 
            // QualeZaControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Selector_panel);
            this.Controls.Add(this.SHGselector_pictureBox);
            this.Controls.Add(this.AmpSelector_pictureBox);
            this.Controls.Add(this.PreAmp2Selector_pictureBox);
            this.Controls.Add(this.PreAmp1Selector_pictureBox);
            this.Controls.Add(this.SBRSelector_pictureBox);
            this.Controls.Add(this.AmpOut_pictureBox);
            this.Controls.Add(this.PreAmp2Out_pictureBox);
            this.Controls.Add(this.PreAmp1Out_pictureBox);
            this.Controls.Add(this.SBROut_pictureBox);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.SHG_button);
            this.Controls.Add(this.PowerAmp_button);
            this.Controls.Add(this.SBR_button);
            this.Controls.Add(this.PreAmp2_button);
            this.Controls.Add(this.PreAmp1_button);
            this.Name = "QualeZaControl";
            this.Size = new System.Drawing.Size(362, 449);
            this.Load += new System.EventHandler(this.QualeZaControl_Load);
            this.tabControlSettings.ResumeLayout(false);
            this.LightLooptab.ResumeLayout(false);
            this.LightLoop_groupBox.ResumeLayout(false);
            this.PDOut_groupBox.ResumeLayout(false);
            this.LightLoopSetpoint_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LightLoop_Setpoint_numericUpDown)).EndInit();
            this.Temptab.ResumeLayout(false);
            this.LBO1_Temp_groupBox.ResumeLayout(false);
            this.Temp_Actual_groupBox.ResumeLayout(false);
            this.Temp_Actual_groupBox.PerformLayout();
            this.Temp_Setpoint_groupBox.ResumeLayout(false);
            this.Temp_Setpoint_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Temp_Setpoint_numericUpDown)).EndInit();
            this.CurrentLooptab.ResumeLayout(false);
            this.groupBox28.ResumeLayout(false);
            this.ActualLD1Temp_groupBox.ResumeLayout(false);
            this.groupBox31.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Current_Max_numericUpDown)).EndInit();
            this.groupBox30.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Current_Setpoint_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SBRSelector_pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AmpOut_pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreAmp2Out_pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreAmp1Out_pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SBROut_pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreAmp1Selector_pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreAmp2Selector_pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AmpSelector_pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SHGselector_pictureBox)).EndInit();
            this.Selector_panel.ResumeLayout(false);
            this.Selector_panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

    }
}
