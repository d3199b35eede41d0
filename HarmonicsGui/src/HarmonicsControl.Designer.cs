namespace HarmonicsGui
{
    partial class HarmonicsControl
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabHarmonicsSubControl = new System.Windows.Forms.TabControl();
            this.LBO1Temptab = new System.Windows.Forms.TabPage();
            this.LBO1_Temp_groupBox = new System.Windows.Forms.GroupBox();
            this.LBO1_Current_groupBox = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.LBO1_Current_textBox = new System.Windows.Forms.TextBox();
            this.LBO1_Slew_groupBox = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.LBO1_Slew_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO1_Ramp_groupBox = new System.Windows.Forms.GroupBox();
            this.LBO1_Ramp_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Cooldown_checkBox = new System.Windows.Forms.CheckBox();
            this.LBO1_Target_groupBox = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.LBO1_Target_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Openloop_01_groupBox = new System.Windows.Forms.GroupBox();
            this.LBO1_DAC_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Enable_OpenLoop_01_checkBox = new System.Windows.Forms.CheckBox();
            this.LBO2Temptab = new System.Windows.Forms.TabPage();
            this.LBO2_Temp_groupBox = new System.Windows.Forms.GroupBox();
            this.LBO2_Current_groupBox = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.LBO2_Current_textBox = new System.Windows.Forms.TextBox();
            this.LBO2_Slew_groupBox = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.LBO2_Slew_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO2_Ramp_groupBox = new System.Windows.Forms.GroupBox();
            this.LBO2_Ramp_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO2_Target_groupBox = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.LBO2_Target_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Openloop_02_groupBox = new System.Windows.Forms.GroupBox();
            this.LBO2_DAC_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Enable_Openloop_02_checkBox = new System.Windows.Forms.CheckBox();
            this.Steppertab = new System.Windows.Forms.TabPage();
            this.Stepper_LBO1_groupBox = new System.Windows.Forms.GroupBox();
            this.Home_Steppers_button = new System.Windows.Forms.Button();
            this.Stepper2_YPos_groupBox = new System.Windows.Forms.GroupBox();
            this.Stepper1_YPos_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Stepper1_XPos_groupBox = new System.Windows.Forms.GroupBox();
            this.Stepper1_XPos_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.PIDtab = new System.Windows.Forms.TabPage();
            this.LBO2_PID_groupBox = new System.Windows.Forms.GroupBox();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.LBO2_Derivative_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.LBO2_Integral_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox14 = new System.Windows.Forms.GroupBox();
            this.LBO2_Proportional_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO1_PID_groupBox = new System.Windows.Forms.GroupBox();
            this.LBO1_Derivative_groupBox = new System.Windows.Forms.GroupBox();
            this.LBO1_Derivative_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO1_Integral_groupBox = new System.Windows.Forms.GroupBox();
            this.LBO1_Integral_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO1_Proportional_groupBox = new System.Windows.Forms.GroupBox();
            this.LBO1_Proportional_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Sample_rate_groupBox = new System.Windows.Forms.GroupBox();
            this.SampleRate_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.tabHarmonicsSubControl.SuspendLayout();
            this.LBO1Temptab.SuspendLayout();
            this.LBO1_Temp_groupBox.SuspendLayout();
            this.LBO1_Current_groupBox.SuspendLayout();
            this.LBO1_Slew_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Slew_numericUpDown)).BeginInit();
            this.LBO1_Ramp_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Ramp_numericUpDown)).BeginInit();
            this.LBO1_Target_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Target_numericUpDown)).BeginInit();
            this.Openloop_01_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_DAC_numericUpDown)).BeginInit();
            this.LBO2Temptab.SuspendLayout();
            this.LBO2_Temp_groupBox.SuspendLayout();
            this.LBO2_Current_groupBox.SuspendLayout();
            this.LBO2_Slew_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Slew_numericUpDown)).BeginInit();
            this.LBO2_Ramp_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Ramp_numericUpDown)).BeginInit();
            this.LBO2_Target_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Target_numericUpDown)).BeginInit();
            this.Openloop_02_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_DAC_numericUpDown)).BeginInit();
            this.Steppertab.SuspendLayout();
            this.Stepper_LBO1_groupBox.SuspendLayout();
            this.Stepper2_YPos_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Stepper1_YPos_numericUpDown)).BeginInit();
            this.Stepper1_XPos_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Stepper1_XPos_numericUpDown)).BeginInit();
            this.PIDtab.SuspendLayout();
            this.LBO2_PID_groupBox.SuspendLayout();
            this.groupBox10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Derivative_numericUpDown)).BeginInit();
            this.groupBox13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Integral_numericUpDown)).BeginInit();
            this.groupBox14.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Proportional_numericUpDown)).BeginInit();
            this.LBO1_PID_groupBox.SuspendLayout();
            this.LBO1_Derivative_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Derivative_numericUpDown)).BeginInit();
            this.LBO1_Integral_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Integral_numericUpDown)).BeginInit();
            this.LBO1_Proportional_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Proportional_numericUpDown)).BeginInit();
            this.Sample_rate_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SampleRate_numericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // tabHarmonicsSubControl
            // 
            this.tabHarmonicsSubControl.Controls.Add(this.LBO1Temptab);
            this.tabHarmonicsSubControl.Controls.Add(this.LBO2Temptab);
            this.tabHarmonicsSubControl.Controls.Add(this.Steppertab);
            this.tabHarmonicsSubControl.Controls.Add(this.PIDtab);
            this.tabHarmonicsSubControl.Location = new System.Drawing.Point(10, 6);
            this.tabHarmonicsSubControl.Name = "tabHarmonicsSubControl";
            this.tabHarmonicsSubControl.SelectedIndex = 0;
            this.tabHarmonicsSubControl.Size = new System.Drawing.Size(358, 390);
            this.tabHarmonicsSubControl.TabIndex = 1;
            // 
            // LBO1Temptab
            // 
            this.LBO1Temptab.Controls.Add(this.LBO1_Temp_groupBox);
            this.LBO1Temptab.Location = new System.Drawing.Point(4, 22);
            this.LBO1Temptab.Name = "LBO1Temptab";
            this.LBO1Temptab.Padding = new System.Windows.Forms.Padding(3);
            this.LBO1Temptab.Size = new System.Drawing.Size(350, 364);
            this.LBO1Temptab.TabIndex = 0;
            this.LBO1Temptab.Text = "LBO1 Temperature";
            this.LBO1Temptab.UseVisualStyleBackColor = true;
            // 
            // LBO1_Temp_groupBox
            // 
            this.LBO1_Temp_groupBox.Controls.Add(this.LBO1_Current_groupBox);
            this.LBO1_Temp_groupBox.Controls.Add(this.LBO1_Slew_groupBox);
            this.LBO1_Temp_groupBox.Controls.Add(this.LBO1_Ramp_groupBox);
            this.LBO1_Temp_groupBox.Controls.Add(this.Cooldown_checkBox);
            this.LBO1_Temp_groupBox.Controls.Add(this.LBO1_Target_groupBox);
            this.LBO1_Temp_groupBox.Controls.Add(this.Openloop_01_groupBox);
            this.LBO1_Temp_groupBox.Location = new System.Drawing.Point(60, 6);
            this.LBO1_Temp_groupBox.Name = "LBO1_Temp_groupBox";
            this.LBO1_Temp_groupBox.Size = new System.Drawing.Size(220, 350);
            this.LBO1_Temp_groupBox.TabIndex = 3;
            this.LBO1_Temp_groupBox.TabStop = false;
            this.LBO1_Temp_groupBox.Text = "LBO1";
            // 
            // LBO1_Current_groupBox
            // 
            this.LBO1_Current_groupBox.Controls.Add(this.label1);
            this.LBO1_Current_groupBox.Controls.Add(this.LBO1_Current_textBox);
            this.LBO1_Current_groupBox.Location = new System.Drawing.Point(10, 20);
            this.LBO1_Current_groupBox.Name = "LBO1_Current_groupBox";
            this.LBO1_Current_groupBox.Size = new System.Drawing.Size(95, 60);
            this.LBO1_Current_groupBox.TabIndex = 6;
            this.LBO1_Current_groupBox.TabStop = false;
            this.LBO1_Current_groupBox.Text = "Current Temp";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(67, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(18, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "˚C";
            // 
            // LBO1_Current_textBox
            // 
            this.LBO1_Current_textBox.Enabled = false;
            this.LBO1_Current_textBox.Location = new System.Drawing.Point(12, 25);
            this.LBO1_Current_textBox.Name = "LBO1_Current_textBox";
            this.LBO1_Current_textBox.Size = new System.Drawing.Size(50, 20);
            this.LBO1_Current_textBox.TabIndex = 0;
            this.LBO1_Current_textBox.Text = "100.00";
            this.LBO1_Current_textBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // LBO1_Slew_groupBox
            // 
            this.LBO1_Slew_groupBox.Controls.Add(this.label9);
            this.LBO1_Slew_groupBox.Controls.Add(this.LBO1_Slew_numericUpDown);
            this.LBO1_Slew_groupBox.Location = new System.Drawing.Point(65, 160);
            this.LBO1_Slew_groupBox.Name = "LBO1_Slew_groupBox";
            this.LBO1_Slew_groupBox.Size = new System.Drawing.Size(95, 60);
            this.LBO1_Slew_groupBox.TabIndex = 5;
            this.LBO1_Slew_groupBox.TabStop = false;
            this.LBO1_Slew_groupBox.Text = "Slew Rate";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(67, 29);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(24, 13);
            this.label9.TabIndex = 2;
            this.label9.Text = "V/s";
            // 
            // LBO1_Slew_numericUpDown
            // 
            this.LBO1_Slew_numericUpDown.Location = new System.Drawing.Point(12, 25);
            this.LBO1_Slew_numericUpDown.Maximum = new decimal(new int[] {
            3000,
            0,
            0,
            0});
            this.LBO1_Slew_numericUpDown.Name = "LBO1_Slew_numericUpDown";
            this.LBO1_Slew_numericUpDown.Size = new System.Drawing.Size(50, 20);
            this.LBO1_Slew_numericUpDown.TabIndex = 0;
            this.LBO1_Slew_numericUpDown.ValueChanged += new System.EventHandler(this.LBO1_Slew_numericUpDown_ValueChanged);
            this.LBO1_Slew_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO1_Slew_numericUpDown_KeyPress);
            // 
            // LBO1_Ramp_groupBox
            // 
            this.LBO1_Ramp_groupBox.Controls.Add(this.LBO1_Ramp_numericUpDown);
            this.LBO1_Ramp_groupBox.Location = new System.Drawing.Point(65, 90);
            this.LBO1_Ramp_groupBox.Name = "LBO1_Ramp_groupBox";
            this.LBO1_Ramp_groupBox.Size = new System.Drawing.Size(95, 60);
            this.LBO1_Ramp_groupBox.TabIndex = 4;
            this.LBO1_Ramp_groupBox.TabStop = false;
            this.LBO1_Ramp_groupBox.Text = "Ramp Rate";
            // 
            // LBO1_Ramp_numericUpDown
            // 
            this.LBO1_Ramp_numericUpDown.Location = new System.Drawing.Point(12, 25);
            this.LBO1_Ramp_numericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.LBO1_Ramp_numericUpDown.Name = "LBO1_Ramp_numericUpDown";
            this.LBO1_Ramp_numericUpDown.Size = new System.Drawing.Size(50, 20);
            this.LBO1_Ramp_numericUpDown.TabIndex = 0;
            this.LBO1_Ramp_numericUpDown.ValueChanged += new System.EventHandler(this.LBO1_Ramp_numericUpDown_ValueChanged);
            this.LBO1_Ramp_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO1_Ramp_numericUpDown_KeyPress);
            // 
            // Cooldown_checkBox
            // 
            this.Cooldown_checkBox.AutoSize = true;
            this.Cooldown_checkBox.Checked = true;
            this.Cooldown_checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.Cooldown_checkBox.Location = new System.Drawing.Point(52, 320);
            this.Cooldown_checkBox.Name = "Cooldown_checkBox";
            this.Cooldown_checkBox.Size = new System.Drawing.Size(115, 17);
            this.Cooldown_checkBox.TabIndex = 3;
            this.Cooldown_checkBox.Text = "Cooldown Enabled";
            this.Cooldown_checkBox.UseVisualStyleBackColor = true;
            this.Cooldown_checkBox.Click += new System.EventHandler(this.Cooldown_checkBox_Click);
            // 
            // LBO1_Target_groupBox
            // 
            this.LBO1_Target_groupBox.Controls.Add(this.label10);
            this.LBO1_Target_groupBox.Controls.Add(this.LBO1_Target_numericUpDown);
            this.LBO1_Target_groupBox.Location = new System.Drawing.Point(115, 20);
            this.LBO1_Target_groupBox.Name = "LBO1_Target_groupBox";
            this.LBO1_Target_groupBox.Size = new System.Drawing.Size(95, 60);
            this.LBO1_Target_groupBox.TabIndex = 1;
            this.LBO1_Target_groupBox.TabStop = false;
            this.LBO1_Target_groupBox.Text = "Target Temp";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(67, 29);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(18, 13);
            this.label10.TabIndex = 3;
            this.label10.Text = "˚C";
            // 
            // LBO1_Target_numericUpDown
            // 
            this.LBO1_Target_numericUpDown.DecimalPlaces = 2;
            this.LBO1_Target_numericUpDown.Location = new System.Drawing.Point(12, 25);
            this.LBO1_Target_numericUpDown.Maximum = new decimal(new int[] {
            165,
            0,
            0,
            0});
            this.LBO1_Target_numericUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.LBO1_Target_numericUpDown.Name = "LBO1_Target_numericUpDown";
            this.LBO1_Target_numericUpDown.Size = new System.Drawing.Size(53, 20);
            this.LBO1_Target_numericUpDown.TabIndex = 0;
            this.LBO1_Target_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.LBO1_Target_numericUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.LBO1_Target_numericUpDown.ValueChanged += new System.EventHandler(this.LBO1_Target_numericUpDown_ValueChanged);
            this.LBO1_Target_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO1_Target_numericUpDown_KeyPress);
            // 
            // Openloop_01_groupBox
            // 
            this.Openloop_01_groupBox.Controls.Add(this.LBO1_DAC_numericUpDown);
            this.Openloop_01_groupBox.Controls.Add(this.Enable_OpenLoop_01_checkBox);
            this.Openloop_01_groupBox.Location = new System.Drawing.Point(50, 230);
            this.Openloop_01_groupBox.Name = "Openloop_01_groupBox";
            this.Openloop_01_groupBox.Size = new System.Drawing.Size(120, 80);
            this.Openloop_01_groupBox.TabIndex = 0;
            this.Openloop_01_groupBox.TabStop = false;
            this.Openloop_01_groupBox.Text = "Open Loop Mode";
            // 
            // LBO1_DAC_numericUpDown
            // 
            this.LBO1_DAC_numericUpDown.Enabled = false;
            this.LBO1_DAC_numericUpDown.Location = new System.Drawing.Point(15, 45);
            this.LBO1_DAC_numericUpDown.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.LBO1_DAC_numericUpDown.Name = "LBO1_DAC_numericUpDown";
            this.LBO1_DAC_numericUpDown.Size = new System.Drawing.Size(80, 20);
            this.LBO1_DAC_numericUpDown.TabIndex = 1;
            this.LBO1_DAC_numericUpDown.ValueChanged += new System.EventHandler(this.LBO1_DAC_numericUpDown_ValueChanged);
            this.LBO1_DAC_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO1_DAC_numericUpDown_KeyPress);
            // 
            // Enable_OpenLoop_01_checkBox
            // 
            this.Enable_OpenLoop_01_checkBox.AutoSize = true;
            this.Enable_OpenLoop_01_checkBox.Location = new System.Drawing.Point(20, 20);
            this.Enable_OpenLoop_01_checkBox.Name = "Enable_OpenLoop_01_checkBox";
            this.Enable_OpenLoop_01_checkBox.Size = new System.Drawing.Size(92, 17);
            this.Enable_OpenLoop_01_checkBox.TabIndex = 0;
            this.Enable_OpenLoop_01_checkBox.Text = "Disable Servo";
            this.Enable_OpenLoop_01_checkBox.UseVisualStyleBackColor = true;
            this.Enable_OpenLoop_01_checkBox.CheckedChanged += new System.EventHandler(this.Enable_OpenLoop_01_checkBox_CheckedChanged);
            // 
            // LBO2Temptab
            // 
            this.LBO2Temptab.Controls.Add(this.LBO2_Temp_groupBox);
            this.LBO2Temptab.Location = new System.Drawing.Point(4, 22);
            this.LBO2Temptab.Name = "LBO2Temptab";
            this.LBO2Temptab.Size = new System.Drawing.Size(350, 364);
            this.LBO2Temptab.TabIndex = 3;
            this.LBO2Temptab.Text = "LBO2 Temperature";
            this.LBO2Temptab.UseVisualStyleBackColor = true;
            // 
            // LBO2_Temp_groupBox
            // 
            this.LBO2_Temp_groupBox.Controls.Add(this.LBO2_Current_groupBox);
            this.LBO2_Temp_groupBox.Controls.Add(this.LBO2_Slew_groupBox);
            this.LBO2_Temp_groupBox.Controls.Add(this.LBO2_Ramp_groupBox);
            this.LBO2_Temp_groupBox.Controls.Add(this.LBO2_Target_groupBox);
            this.LBO2_Temp_groupBox.Controls.Add(this.Openloop_02_groupBox);
            this.LBO2_Temp_groupBox.Location = new System.Drawing.Point(60, 6);
            this.LBO2_Temp_groupBox.Name = "LBO2_Temp_groupBox";
            this.LBO2_Temp_groupBox.Size = new System.Drawing.Size(220, 350);
            this.LBO2_Temp_groupBox.TabIndex = 6;
            this.LBO2_Temp_groupBox.TabStop = false;
            this.LBO2_Temp_groupBox.Text = "LBO2";
            // 
            // LBO2_Current_groupBox
            // 
            this.LBO2_Current_groupBox.Controls.Add(this.label2);
            this.LBO2_Current_groupBox.Controls.Add(this.LBO2_Current_textBox);
            this.LBO2_Current_groupBox.Location = new System.Drawing.Point(10, 20);
            this.LBO2_Current_groupBox.Name = "LBO2_Current_groupBox";
            this.LBO2_Current_groupBox.Size = new System.Drawing.Size(95, 60);
            this.LBO2_Current_groupBox.TabIndex = 7;
            this.LBO2_Current_groupBox.TabStop = false;
            this.LBO2_Current_groupBox.Text = "Current Temp";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(67, 29);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(18, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "˚C";
            // 
            // LBO2_Current_textBox
            // 
            this.LBO2_Current_textBox.Enabled = false;
            this.LBO2_Current_textBox.Location = new System.Drawing.Point(12, 25);
            this.LBO2_Current_textBox.Name = "LBO2_Current_textBox";
            this.LBO2_Current_textBox.Size = new System.Drawing.Size(50, 20);
            this.LBO2_Current_textBox.TabIndex = 0;
            this.LBO2_Current_textBox.Text = "100.00";
            this.LBO2_Current_textBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // LBO2_Slew_groupBox
            // 
            this.LBO2_Slew_groupBox.Controls.Add(this.label11);
            this.LBO2_Slew_groupBox.Controls.Add(this.LBO2_Slew_numericUpDown);
            this.LBO2_Slew_groupBox.Location = new System.Drawing.Point(65, 160);
            this.LBO2_Slew_groupBox.Name = "LBO2_Slew_groupBox";
            this.LBO2_Slew_groupBox.Size = new System.Drawing.Size(95, 60);
            this.LBO2_Slew_groupBox.TabIndex = 4;
            this.LBO2_Slew_groupBox.TabStop = false;
            this.LBO2_Slew_groupBox.Text = "Slew Rate";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(67, 29);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(24, 13);
            this.label11.TabIndex = 1;
            this.label11.Text = "V/s";
            // 
            // LBO2_Slew_numericUpDown
            // 
            this.LBO2_Slew_numericUpDown.Location = new System.Drawing.Point(12, 25);
            this.LBO2_Slew_numericUpDown.Maximum = new decimal(new int[] {
            3000,
            0,
            0,
            0});
            this.LBO2_Slew_numericUpDown.Name = "LBO2_Slew_numericUpDown";
            this.LBO2_Slew_numericUpDown.Size = new System.Drawing.Size(50, 20);
            this.LBO2_Slew_numericUpDown.TabIndex = 0;
            this.LBO2_Slew_numericUpDown.ValueChanged += new System.EventHandler(this.LBO2_Slew_numericUpDown_ValueChanged);
            this.LBO2_Slew_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO2_Slew_numericUpDown_KeyPress);
            // 
            // LBO2_Ramp_groupBox
            // 
            this.LBO2_Ramp_groupBox.Controls.Add(this.LBO2_Ramp_numericUpDown);
            this.LBO2_Ramp_groupBox.Location = new System.Drawing.Point(65, 90);
            this.LBO2_Ramp_groupBox.Name = "LBO2_Ramp_groupBox";
            this.LBO2_Ramp_groupBox.Size = new System.Drawing.Size(95, 60);
            this.LBO2_Ramp_groupBox.TabIndex = 3;
            this.LBO2_Ramp_groupBox.TabStop = false;
            this.LBO2_Ramp_groupBox.Text = "Ramp Rate";
            // 
            // LBO2_Ramp_numericUpDown
            // 
            this.LBO2_Ramp_numericUpDown.Location = new System.Drawing.Point(12, 25);
            this.LBO2_Ramp_numericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.LBO2_Ramp_numericUpDown.Name = "LBO2_Ramp_numericUpDown";
            this.LBO2_Ramp_numericUpDown.Size = new System.Drawing.Size(50, 20);
            this.LBO2_Ramp_numericUpDown.TabIndex = 0;
            this.LBO2_Ramp_numericUpDown.ValueChanged += new System.EventHandler(this.LBO2_Ramp_numericUpDown_ValueChanged);
            this.LBO2_Ramp_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO2_Ramp_numericUpDown_KeyPress);
            // 
            // LBO2_Target_groupBox
            // 
            this.LBO2_Target_groupBox.Controls.Add(this.label12);
            this.LBO2_Target_groupBox.Controls.Add(this.LBO2_Target_numericUpDown);
            this.LBO2_Target_groupBox.Location = new System.Drawing.Point(115, 20);
            this.LBO2_Target_groupBox.Name = "LBO2_Target_groupBox";
            this.LBO2_Target_groupBox.Size = new System.Drawing.Size(95, 60);
            this.LBO2_Target_groupBox.TabIndex = 2;
            this.LBO2_Target_groupBox.TabStop = false;
            this.LBO2_Target_groupBox.Text = "Target Temp";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(67, 29);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(18, 13);
            this.label12.TabIndex = 2;
            this.label12.Text = "˚C";
            // 
            // LBO2_Target_numericUpDown
            // 
            this.LBO2_Target_numericUpDown.DecimalPlaces = 2;
            this.LBO2_Target_numericUpDown.Location = new System.Drawing.Point(12, 25);
            this.LBO2_Target_numericUpDown.Maximum = new decimal(new int[] {
            80,
            0,
            0,
            0});
            this.LBO2_Target_numericUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.LBO2_Target_numericUpDown.Name = "LBO2_Target_numericUpDown";
            this.LBO2_Target_numericUpDown.Size = new System.Drawing.Size(53, 20);
            this.LBO2_Target_numericUpDown.TabIndex = 1;
            this.LBO2_Target_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.LBO2_Target_numericUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.LBO2_Target_numericUpDown.ValueChanged += new System.EventHandler(this.LBO2_Target_numericUpDown_ValueChanged);
            this.LBO2_Target_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO2_Target_numericUpDown_KeyPress);
            // 
            // Openloop_02_groupBox
            // 
            this.Openloop_02_groupBox.Controls.Add(this.LBO2_DAC_numericUpDown);
            this.Openloop_02_groupBox.Controls.Add(this.Enable_Openloop_02_checkBox);
            this.Openloop_02_groupBox.Location = new System.Drawing.Point(50, 230);
            this.Openloop_02_groupBox.Name = "Openloop_02_groupBox";
            this.Openloop_02_groupBox.Size = new System.Drawing.Size(120, 80);
            this.Openloop_02_groupBox.TabIndex = 1;
            this.Openloop_02_groupBox.TabStop = false;
            this.Openloop_02_groupBox.Text = "Open Loop Mode";
            // 
            // LBO2_DAC_numericUpDown
            // 
            this.LBO2_DAC_numericUpDown.Enabled = false;
            this.LBO2_DAC_numericUpDown.Location = new System.Drawing.Point(15, 45);
            this.LBO2_DAC_numericUpDown.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.LBO2_DAC_numericUpDown.Name = "LBO2_DAC_numericUpDown";
            this.LBO2_DAC_numericUpDown.Size = new System.Drawing.Size(80, 20);
            this.LBO2_DAC_numericUpDown.TabIndex = 2;
            this.LBO2_DAC_numericUpDown.ValueChanged += new System.EventHandler(this.LBO2_DAC_numericUpDown_ValueChanged);
            this.LBO2_DAC_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO2_DAC_numericUpDown_KeyPress);
            // 
            // Enable_Openloop_02_checkBox
            // 
            this.Enable_Openloop_02_checkBox.AutoSize = true;
            this.Enable_Openloop_02_checkBox.Location = new System.Drawing.Point(20, 20);
            this.Enable_Openloop_02_checkBox.Name = "Enable_Openloop_02_checkBox";
            this.Enable_Openloop_02_checkBox.Size = new System.Drawing.Size(92, 17);
            this.Enable_Openloop_02_checkBox.TabIndex = 1;
            this.Enable_Openloop_02_checkBox.Text = "Disable Servo";
            this.Enable_Openloop_02_checkBox.UseVisualStyleBackColor = true;
            this.Enable_Openloop_02_checkBox.CheckedChanged += new System.EventHandler(this.Enable_Openloop_02_checkBox_CheckedChanged);
            // 
            // Steppertab
            // 
            this.Steppertab.Controls.Add(this.Stepper_LBO1_groupBox);
            this.Steppertab.Location = new System.Drawing.Point(4, 22);
            this.Steppertab.Name = "Steppertab";
            this.Steppertab.Padding = new System.Windows.Forms.Padding(3);
            this.Steppertab.Size = new System.Drawing.Size(350, 364);
            this.Steppertab.TabIndex = 1;
            this.Steppertab.Text = "Stepper Control";
            this.Steppertab.UseVisualStyleBackColor = true;
            // 
            // Stepper_LBO1_groupBox
            // 
            this.Stepper_LBO1_groupBox.Controls.Add(this.Home_Steppers_button);
            this.Stepper_LBO1_groupBox.Controls.Add(this.Stepper2_YPos_groupBox);
            this.Stepper_LBO1_groupBox.Controls.Add(this.Stepper1_XPos_groupBox);
            this.Stepper_LBO1_groupBox.Location = new System.Drawing.Point(10, 17);
            this.Stepper_LBO1_groupBox.Name = "Stepper_LBO1_groupBox";
            this.Stepper_LBO1_groupBox.Size = new System.Drawing.Size(316, 232);
            this.Stepper_LBO1_groupBox.TabIndex = 1;
            this.Stepper_LBO1_groupBox.TabStop = false;
            this.Stepper_LBO1_groupBox.Text = "Stepper Motor Position";
            // 
            // Home_Steppers_button
            // 
            this.Home_Steppers_button.Enabled = false;
            this.Home_Steppers_button.Location = new System.Drawing.Point(20, 190);
            this.Home_Steppers_button.Name = "Home_Steppers_button";
            this.Home_Steppers_button.Size = new System.Drawing.Size(96, 23);
            this.Home_Steppers_button.TabIndex = 5;
            this.Home_Steppers_button.Text = "Home Steppers";
            this.Home_Steppers_button.UseVisualStyleBackColor = true;
            this.Home_Steppers_button.Click += new System.EventHandler(this.Home_Steppers_button_Click);
            // 
            // Stepper2_YPos_groupBox
            // 
            this.Stepper2_YPos_groupBox.Controls.Add(this.Stepper1_YPos_numericUpDown);
            this.Stepper2_YPos_groupBox.Location = new System.Drawing.Point(19, 109);
            this.Stepper2_YPos_groupBox.Name = "Stepper2_YPos_groupBox";
            this.Stepper2_YPos_groupBox.Size = new System.Drawing.Size(100, 60);
            this.Stepper2_YPos_groupBox.TabIndex = 4;
            this.Stepper2_YPos_groupBox.TabStop = false;
            this.Stepper2_YPos_groupBox.Text = "Y Position";
            // 
            // Stepper1_YPos_numericUpDown
            // 
            this.Stepper1_YPos_numericUpDown.Enabled = false;
            this.Stepper1_YPos_numericUpDown.Location = new System.Drawing.Point(14, 25);
            this.Stepper1_YPos_numericUpDown.Maximum = new decimal(new int[] {
            3000,
            0,
            0,
            0});
            this.Stepper1_YPos_numericUpDown.Name = "Stepper1_YPos_numericUpDown";
            this.Stepper1_YPos_numericUpDown.Size = new System.Drawing.Size(73, 20);
            this.Stepper1_YPos_numericUpDown.TabIndex = 0;
            this.Stepper1_YPos_numericUpDown.ValueChanged += new System.EventHandler(this.Stepper1_YPos_numericUpDown_ValueChanged);
            this.Stepper1_YPos_numericUpDown.Enter += new System.EventHandler(this.Stepper1_numericUpDown_Enter);
            this.Stepper1_YPos_numericUpDown.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Stepper1_YPos_numericUpDown_KeyDown);
            // 
            // Stepper1_XPos_groupBox
            // 
            this.Stepper1_XPos_groupBox.Controls.Add(this.Stepper1_XPos_numericUpDown);
            this.Stepper1_XPos_groupBox.Location = new System.Drawing.Point(19, 34);
            this.Stepper1_XPos_groupBox.Name = "Stepper1_XPos_groupBox";
            this.Stepper1_XPos_groupBox.Size = new System.Drawing.Size(100, 60);
            this.Stepper1_XPos_groupBox.TabIndex = 3;
            this.Stepper1_XPos_groupBox.TabStop = false;
            this.Stepper1_XPos_groupBox.Text = "X Position";
            // 
            // Stepper1_XPos_numericUpDown
            // 
            this.Stepper1_XPos_numericUpDown.Enabled = false;
            this.Stepper1_XPos_numericUpDown.InterceptArrowKeys = false;
            this.Stepper1_XPos_numericUpDown.Location = new System.Drawing.Point(14, 25);
            this.Stepper1_XPos_numericUpDown.Maximum = new decimal(new int[] {
            3000,
            0,
            0,
            0});
            this.Stepper1_XPos_numericUpDown.Name = "Stepper1_XPos_numericUpDown";
            this.Stepper1_XPos_numericUpDown.Size = new System.Drawing.Size(73, 20);
            this.Stepper1_XPos_numericUpDown.TabIndex = 0;
            this.Stepper1_XPos_numericUpDown.ValueChanged += new System.EventHandler(this.Stepper1_XPos_numericUpDown_ValueChanged);
            this.Stepper1_XPos_numericUpDown.Enter += new System.EventHandler(this.Stepper1_numericUpDown_Enter);
            this.Stepper1_XPos_numericUpDown.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Stepper1_XPos_numericUpDown_KeyDown);
            // 
            // PIDtab
            // 
            this.PIDtab.Controls.Add(this.LBO2_PID_groupBox);
            this.PIDtab.Controls.Add(this.LBO1_PID_groupBox);
            this.PIDtab.Controls.Add(this.Sample_rate_groupBox);
            this.PIDtab.Location = new System.Drawing.Point(4, 22);
            this.PIDtab.Name = "PIDtab";
            this.PIDtab.Size = new System.Drawing.Size(350, 364);
            this.PIDtab.TabIndex = 2;
            this.PIDtab.Text = "PID Control";
            this.PIDtab.UseVisualStyleBackColor = true;
            // 
            // LBO2_PID_groupBox
            // 
            this.LBO2_PID_groupBox.Controls.Add(this.groupBox10);
            this.LBO2_PID_groupBox.Controls.Add(this.groupBox13);
            this.LBO2_PID_groupBox.Controls.Add(this.groupBox14);
            this.LBO2_PID_groupBox.Location = new System.Drawing.Point(182, 93);
            this.LBO2_PID_groupBox.Name = "LBO2_PID_groupBox";
            this.LBO2_PID_groupBox.Size = new System.Drawing.Size(152, 238);
            this.LBO2_PID_groupBox.TabIndex = 8;
            this.LBO2_PID_groupBox.TabStop = false;
            this.LBO2_PID_groupBox.Text = "LBO2";
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.LBO2_Derivative_numericUpDown);
            this.groupBox10.Location = new System.Drawing.Point(15, 160);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(120, 60);
            this.groupBox10.TabIndex = 5;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Derivative Gain";
            // 
            // LBO2_Derivative_numericUpDown
            // 
            this.LBO2_Derivative_numericUpDown.DecimalPlaces = 4;
            this.LBO2_Derivative_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LBO2_Derivative_numericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.LBO2_Derivative_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LBO2_Derivative_numericUpDown.Name = "LBO2_Derivative_numericUpDown";
            this.LBO2_Derivative_numericUpDown.Size = new System.Drawing.Size(85, 20);
            this.LBO2_Derivative_numericUpDown.TabIndex = 0;
            this.LBO2_Derivative_numericUpDown.ValueChanged += new System.EventHandler(this.LBO2_Derivative_numericUpDown_ValueChanged);
            this.LBO2_Derivative_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO2_Derivative_numericUpDown_KeyPress);
            // 
            // groupBox13
            // 
            this.groupBox13.Controls.Add(this.LBO2_Integral_numericUpDown);
            this.groupBox13.Location = new System.Drawing.Point(15, 90);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(120, 60);
            this.groupBox13.TabIndex = 4;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Integral Gain";
            // 
            // LBO2_Integral_numericUpDown
            // 
            this.LBO2_Integral_numericUpDown.DecimalPlaces = 4;
            this.LBO2_Integral_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LBO2_Integral_numericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.LBO2_Integral_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LBO2_Integral_numericUpDown.Name = "LBO2_Integral_numericUpDown";
            this.LBO2_Integral_numericUpDown.Size = new System.Drawing.Size(85, 20);
            this.LBO2_Integral_numericUpDown.TabIndex = 0;
            this.LBO2_Integral_numericUpDown.ValueChanged += new System.EventHandler(this.LBO2_Integral_numericUpDown_ValueChanged);
            this.LBO2_Integral_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO2_Integral_numericUpDown_KeyPress);
            // 
            // groupBox14
            // 
            this.groupBox14.Controls.Add(this.LBO2_Proportional_numericUpDown);
            this.groupBox14.Location = new System.Drawing.Point(15, 20);
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.Size = new System.Drawing.Size(120, 60);
            this.groupBox14.TabIndex = 1;
            this.groupBox14.TabStop = false;
            this.groupBox14.Text = "Proportional Gain";
            // 
            // LBO2_Proportional_numericUpDown
            // 
            this.LBO2_Proportional_numericUpDown.DecimalPlaces = 4;
            this.LBO2_Proportional_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LBO2_Proportional_numericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.LBO2_Proportional_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LBO2_Proportional_numericUpDown.Name = "LBO2_Proportional_numericUpDown";
            this.LBO2_Proportional_numericUpDown.Size = new System.Drawing.Size(85, 20);
            this.LBO2_Proportional_numericUpDown.TabIndex = 0;
            this.LBO2_Proportional_numericUpDown.ValueChanged += new System.EventHandler(this.LBO2_Proportional_numericUpDown_ValueChanged);
            this.LBO2_Proportional_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO2_Proportional_numericUpDown_KeyPress);
            // 
            // LBO1_PID_groupBox
            // 
            this.LBO1_PID_groupBox.Controls.Add(this.LBO1_Derivative_groupBox);
            this.LBO1_PID_groupBox.Controls.Add(this.LBO1_Integral_groupBox);
            this.LBO1_PID_groupBox.Controls.Add(this.LBO1_Proportional_groupBox);
            this.LBO1_PID_groupBox.Location = new System.Drawing.Point(10, 93);
            this.LBO1_PID_groupBox.Name = "LBO1_PID_groupBox";
            this.LBO1_PID_groupBox.Size = new System.Drawing.Size(152, 238);
            this.LBO1_PID_groupBox.TabIndex = 7;
            this.LBO1_PID_groupBox.TabStop = false;
            this.LBO1_PID_groupBox.Text = "LBO1";
            // 
            // LBO1_Derivative_groupBox
            // 
            this.LBO1_Derivative_groupBox.Controls.Add(this.LBO1_Derivative_numericUpDown);
            this.LBO1_Derivative_groupBox.Location = new System.Drawing.Point(15, 160);
            this.LBO1_Derivative_groupBox.Name = "LBO1_Derivative_groupBox";
            this.LBO1_Derivative_groupBox.Size = new System.Drawing.Size(120, 60);
            this.LBO1_Derivative_groupBox.TabIndex = 5;
            this.LBO1_Derivative_groupBox.TabStop = false;
            this.LBO1_Derivative_groupBox.Text = "Derivative Gain";
            // 
            // LBO1_Derivative_numericUpDown
            // 
            this.LBO1_Derivative_numericUpDown.DecimalPlaces = 4;
            this.LBO1_Derivative_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LBO1_Derivative_numericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.LBO1_Derivative_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LBO1_Derivative_numericUpDown.Name = "LBO1_Derivative_numericUpDown";
            this.LBO1_Derivative_numericUpDown.Size = new System.Drawing.Size(85, 20);
            this.LBO1_Derivative_numericUpDown.TabIndex = 0;
            this.LBO1_Derivative_numericUpDown.ValueChanged += new System.EventHandler(this.LBO1_Derivative_numericUpDown_ValueChanged);
            this.LBO1_Derivative_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO1_Derivative_numericUpDown_KeyPress);
            // 
            // LBO1_Integral_groupBox
            // 
            this.LBO1_Integral_groupBox.Controls.Add(this.LBO1_Integral_numericUpDown);
            this.LBO1_Integral_groupBox.Location = new System.Drawing.Point(15, 90);
            this.LBO1_Integral_groupBox.Name = "LBO1_Integral_groupBox";
            this.LBO1_Integral_groupBox.Size = new System.Drawing.Size(120, 60);
            this.LBO1_Integral_groupBox.TabIndex = 4;
            this.LBO1_Integral_groupBox.TabStop = false;
            this.LBO1_Integral_groupBox.Text = "Integral Gain";
            // 
            // LBO1_Integral_numericUpDown
            // 
            this.LBO1_Integral_numericUpDown.DecimalPlaces = 4;
            this.LBO1_Integral_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LBO1_Integral_numericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.LBO1_Integral_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LBO1_Integral_numericUpDown.Name = "LBO1_Integral_numericUpDown";
            this.LBO1_Integral_numericUpDown.Size = new System.Drawing.Size(85, 20);
            this.LBO1_Integral_numericUpDown.TabIndex = 0;
            this.LBO1_Integral_numericUpDown.ValueChanged += new System.EventHandler(this.LBO1_Integral_numericUpDown_ValueChanged);
            this.LBO1_Integral_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO1_Integral_numericUpDown_KeyPress);
            // 
            // LBO1_Proportional_groupBox
            // 
            this.LBO1_Proportional_groupBox.Controls.Add(this.LBO1_Proportional_numericUpDown);
            this.LBO1_Proportional_groupBox.Location = new System.Drawing.Point(15, 20);
            this.LBO1_Proportional_groupBox.Name = "LBO1_Proportional_groupBox";
            this.LBO1_Proportional_groupBox.Size = new System.Drawing.Size(120, 60);
            this.LBO1_Proportional_groupBox.TabIndex = 1;
            this.LBO1_Proportional_groupBox.TabStop = false;
            this.LBO1_Proportional_groupBox.Text = "Proportional Gain";
            // 
            // LBO1_Proportional_numericUpDown
            // 
            this.LBO1_Proportional_numericUpDown.DecimalPlaces = 4;
            this.LBO1_Proportional_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LBO1_Proportional_numericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.LBO1_Proportional_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LBO1_Proportional_numericUpDown.Name = "LBO1_Proportional_numericUpDown";
            this.LBO1_Proportional_numericUpDown.Size = new System.Drawing.Size(85, 20);
            this.LBO1_Proportional_numericUpDown.TabIndex = 0;
            this.LBO1_Proportional_numericUpDown.ValueChanged += new System.EventHandler(this.LBO1_Proportional_numericUpDown_ValueChanged);
            this.LBO1_Proportional_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LBO1_Proportional_numericUpDown_KeyPress);
            // 
            // Sample_rate_groupBox
            // 
            this.Sample_rate_groupBox.Controls.Add(this.SampleRate_numericUpDown);
            this.Sample_rate_groupBox.Location = new System.Drawing.Point(114, 16);
            this.Sample_rate_groupBox.Name = "Sample_rate_groupBox";
            this.Sample_rate_groupBox.Size = new System.Drawing.Size(120, 60);
            this.Sample_rate_groupBox.TabIndex = 6;
            this.Sample_rate_groupBox.TabStop = false;
            this.Sample_rate_groupBox.Text = "Sample Rate";
            // 
            // SampleRate_numericUpDown
            // 
            this.SampleRate_numericUpDown.DecimalPlaces = 4;
            this.SampleRate_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.SampleRate_numericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.SampleRate_numericUpDown.Name = "SampleRate_numericUpDown";
            this.SampleRate_numericUpDown.Size = new System.Drawing.Size(85, 20);
            this.SampleRate_numericUpDown.TabIndex = 0;
            this.SampleRate_numericUpDown.ValueChanged += new System.EventHandler(this.SampleRate_numericUpDown_ValueChanged);
            this.SampleRate_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SampleRate_numericUpDown_KeyPress);
            // 
            // HarmonicsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabHarmonicsSubControl);
            this.Name = "HarmonicsControl";
            this.Size = new System.Drawing.Size(376, 400);
            this.Load += new System.EventHandler(this.HarmonicsControl_Load);
            this.tabHarmonicsSubControl.ResumeLayout(false);
            this.LBO1Temptab.ResumeLayout(false);
            this.LBO1_Temp_groupBox.ResumeLayout(false);
            this.LBO1_Temp_groupBox.PerformLayout();
            this.LBO1_Current_groupBox.ResumeLayout(false);
            this.LBO1_Current_groupBox.PerformLayout();
            this.LBO1_Slew_groupBox.ResumeLayout(false);
            this.LBO1_Slew_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Slew_numericUpDown)).EndInit();
            this.LBO1_Ramp_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Ramp_numericUpDown)).EndInit();
            this.LBO1_Target_groupBox.ResumeLayout(false);
            this.LBO1_Target_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Target_numericUpDown)).EndInit();
            this.Openloop_01_groupBox.ResumeLayout(false);
            this.Openloop_01_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_DAC_numericUpDown)).EndInit();
            this.LBO2Temptab.ResumeLayout(false);
            this.LBO2_Temp_groupBox.ResumeLayout(false);
            this.LBO2_Current_groupBox.ResumeLayout(false);
            this.LBO2_Current_groupBox.PerformLayout();
            this.LBO2_Slew_groupBox.ResumeLayout(false);
            this.LBO2_Slew_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Slew_numericUpDown)).EndInit();
            this.LBO2_Ramp_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Ramp_numericUpDown)).EndInit();
            this.LBO2_Target_groupBox.ResumeLayout(false);
            this.LBO2_Target_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Target_numericUpDown)).EndInit();
            this.Openloop_02_groupBox.ResumeLayout(false);
            this.Openloop_02_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_DAC_numericUpDown)).EndInit();
            this.Steppertab.ResumeLayout(false);
            this.Stepper_LBO1_groupBox.ResumeLayout(false);
            this.Stepper2_YPos_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Stepper1_YPos_numericUpDown)).EndInit();
            this.Stepper1_XPos_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Stepper1_XPos_numericUpDown)).EndInit();
            this.PIDtab.ResumeLayout(false);
            this.LBO2_PID_groupBox.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Derivative_numericUpDown)).EndInit();
            this.groupBox13.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Integral_numericUpDown)).EndInit();
            this.groupBox14.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LBO2_Proportional_numericUpDown)).EndInit();
            this.LBO1_PID_groupBox.ResumeLayout(false);
            this.LBO1_Derivative_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Derivative_numericUpDown)).EndInit();
            this.LBO1_Integral_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Integral_numericUpDown)).EndInit();
            this.LBO1_Proportional_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LBO1_Proportional_numericUpDown)).EndInit();
            this.Sample_rate_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SampleRate_numericUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabHarmonicsSubControl;
        private System.Windows.Forms.TabPage LBO1Temptab;
        private System.Windows.Forms.GroupBox LBO1_Temp_groupBox;
        private System.Windows.Forms.GroupBox LBO1_Slew_groupBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown LBO1_Slew_numericUpDown;
        private System.Windows.Forms.GroupBox LBO1_Ramp_groupBox;
        private System.Windows.Forms.NumericUpDown LBO1_Ramp_numericUpDown;
        private System.Windows.Forms.CheckBox Cooldown_checkBox;
        private System.Windows.Forms.GroupBox LBO1_Target_groupBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown LBO1_Target_numericUpDown;
        private System.Windows.Forms.GroupBox Openloop_01_groupBox;
        private System.Windows.Forms.NumericUpDown LBO1_DAC_numericUpDown;
        private System.Windows.Forms.CheckBox Enable_OpenLoop_01_checkBox;
        private System.Windows.Forms.TabPage Steppertab;
        private System.Windows.Forms.GroupBox Stepper_LBO1_groupBox;
        private System.Windows.Forms.Button Home_Steppers_button;
        private System.Windows.Forms.GroupBox Stepper2_YPos_groupBox;
        private System.Windows.Forms.NumericUpDown Stepper1_YPos_numericUpDown;
        private System.Windows.Forms.GroupBox Stepper1_XPos_groupBox;
        private System.Windows.Forms.NumericUpDown Stepper1_XPos_numericUpDown;
        private System.Windows.Forms.TabPage PIDtab;
        private System.Windows.Forms.GroupBox LBO2_PID_groupBox;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.NumericUpDown LBO2_Derivative_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox13;
        private System.Windows.Forms.NumericUpDown LBO2_Integral_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox14;
        private System.Windows.Forms.NumericUpDown LBO2_Proportional_numericUpDown;
        private System.Windows.Forms.GroupBox LBO1_PID_groupBox;
        private System.Windows.Forms.GroupBox LBO1_Derivative_groupBox;
        private System.Windows.Forms.NumericUpDown LBO1_Derivative_numericUpDown;
        private System.Windows.Forms.GroupBox LBO1_Integral_groupBox;
        private System.Windows.Forms.NumericUpDown LBO1_Integral_numericUpDown;
        private System.Windows.Forms.GroupBox LBO1_Proportional_groupBox;
        private System.Windows.Forms.NumericUpDown LBO1_Proportional_numericUpDown;
        private System.Windows.Forms.GroupBox Sample_rate_groupBox;
        private System.Windows.Forms.NumericUpDown SampleRate_numericUpDown;
        private System.Windows.Forms.GroupBox LBO1_Current_groupBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox LBO1_Current_textBox;
        private System.Windows.Forms.TabPage LBO2Temptab;
        private System.Windows.Forms.GroupBox LBO2_Temp_groupBox;
        private System.Windows.Forms.GroupBox LBO2_Current_groupBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox LBO2_Current_textBox;
        private System.Windows.Forms.GroupBox LBO2_Slew_groupBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown LBO2_Slew_numericUpDown;
        private System.Windows.Forms.GroupBox LBO2_Ramp_groupBox;
        private System.Windows.Forms.NumericUpDown LBO2_Ramp_numericUpDown;
        private System.Windows.Forms.GroupBox LBO2_Target_groupBox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.NumericUpDown LBO2_Target_numericUpDown;
        private System.Windows.Forms.GroupBox Openloop_02_groupBox;
        private System.Windows.Forms.NumericUpDown LBO2_DAC_numericUpDown;
        private System.Windows.Forms.CheckBox Enable_Openloop_02_checkBox;
    }
}
