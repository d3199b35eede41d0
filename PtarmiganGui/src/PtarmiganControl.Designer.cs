namespace PtarmiganGui
{
    partial class PtarmiganControl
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
            this.tabControlSettings = new System.Windows.Forms.TabControl();
            this.LBOTemptab = new System.Windows.Forms.TabPage();
            this.TEC2_groupBox = new System.Windows.Forms.GroupBox();
            this.groupBox27 = new System.Windows.Forms.GroupBox();
            this.TEC2_differential_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox26 = new System.Windows.Forms.GroupBox();
            this.TEC2_integral_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox25 = new System.Windows.Forms.GroupBox();
            this.TEC2_prop_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox20 = new System.Windows.Forms.GroupBox();
            this.groupBox24 = new System.Windows.Forms.GroupBox();
            this.TEC1_differential_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox23 = new System.Windows.Forms.GroupBox();
            this.TEC1_integral_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox22 = new System.Windows.Forms.GroupBox();
            this.TEC1_prop_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO2_Temp_groupBox = new System.Windows.Forms.GroupBox();
            this.LD2_Temp_Actual_groupBox = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.LD2_Temp_Actual_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO2_Target_groupBox = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.LD2_Temp_Target_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO1_Temp_groupBox = new System.Windows.Forms.GroupBox();
            this.LD1_Temp_Actual_groupBox = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.LD1_Temp_Actual_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO1_Target_groupBox = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.LD1_Temp_Target_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.CurrentLooptab = new System.Windows.Forms.TabPage();
            this.groupBox28 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.TEC1_Current_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.ActualLD1Temp_groupBox = new System.Windows.Forms.GroupBox();
            this.LD1_Current_Actual_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox34 = new System.Windows.Forms.GroupBox();
            this.LD1_Step_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox31 = new System.Windows.Forms.GroupBox();
            this.LD1_Max_I_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox30 = new System.Windows.Forms.GroupBox();
            this.LD1_Current_Setpoint_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LD2_Current_Control_groupBox = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.TEC2_Current_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.ActualLD2Temp_groupBox = new System.Windows.Forms.GroupBox();
            this.LD2_Current_Actual_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox35 = new System.Windows.Forms.GroupBox();
            this.LD2_Step_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox33 = new System.Windows.Forms.GroupBox();
            this.LD2_Max_I_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox32 = new System.Windows.Forms.GroupBox();
            this.LD2_Current_Setpoint_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LightLooptab = new System.Windows.Forms.TabPage();
            this.OperatingMode_groupBox = new System.Windows.Forms.GroupBox();
            this.FixedCL_radioButton = new System.Windows.Forms.RadioButton();
            this.FixedLL_radioButton = new System.Windows.Forms.RadioButton();
            this.DynamicLL_radioButton = new System.Windows.Forms.RadioButton();
            this.groupBox45 = new System.Windows.Forms.GroupBox();
            this.LL_Current_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox44 = new System.Windows.Forms.GroupBox();
            this.LL_DR_L_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox43 = new System.Windows.Forms.GroupBox();
            this.LL_DR_R_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox42 = new System.Windows.Forms.GroupBox();
            this.LL_SP_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox41 = new System.Windows.Forms.GroupBox();
            this.LL_RI_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox40 = new System.Windows.Forms.GroupBox();
            this.LL_RP_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox38 = new System.Windows.Forms.GroupBox();
            this.LL_D_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox37 = new System.Windows.Forms.GroupBox();
            this.LL_I_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox36 = new System.Windows.Forms.GroupBox();
            this.LL_P_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.PIDtab = new System.Windows.Forms.TabPage();
            this.LBO2_PID_groupBox = new System.Windows.Forms.GroupBox();
            this.groupBox18 = new System.Windows.Forms.GroupBox();
            this.LD2_integral_ramp_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox19 = new System.Windows.Forms.GroupBox();
            this.LD2_prop_ramp_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.LD2_Derivative_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.LD2_Integral_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox14 = new System.Windows.Forms.GroupBox();
            this.LD2_Proportional_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO1_PID_groupBox = new System.Windows.Forms.GroupBox();
            this.groupBox16 = new System.Windows.Forms.GroupBox();
            this.LD1_integral_ramp_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.LD1_prop_ramp_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO1_Derivative_groupBox = new System.Windows.Forms.GroupBox();
            this.LD1_Derivative_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO1_Integral_groupBox = new System.Windows.Forms.GroupBox();
            this.LD1_Integral_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LBO1_Proportional_groupBox = new System.Windows.Forms.GroupBox();
            this.LD1_Proportional_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.tabControlSettings.SuspendLayout();
            this.LBOTemptab.SuspendLayout();
            this.TEC2_groupBox.SuspendLayout();
            this.groupBox27.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TEC2_differential_numericUpDown)).BeginInit();
            this.groupBox26.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TEC2_integral_numericUpDown)).BeginInit();
            this.groupBox25.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TEC2_prop_numericUpDown)).BeginInit();
            this.groupBox20.SuspendLayout();
            this.groupBox24.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TEC1_differential_numericUpDown)).BeginInit();
            this.groupBox23.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TEC1_integral_numericUpDown)).BeginInit();
            this.groupBox22.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TEC1_prop_numericUpDown)).BeginInit();
            this.LBO2_Temp_groupBox.SuspendLayout();
            this.LD2_Temp_Actual_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Temp_Actual_numericUpDown)).BeginInit();
            this.LBO2_Target_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Temp_Target_numericUpDown)).BeginInit();
            this.LBO1_Temp_groupBox.SuspendLayout();
            this.LD1_Temp_Actual_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Temp_Actual_numericUpDown)).BeginInit();
            this.LBO1_Target_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Temp_Target_numericUpDown)).BeginInit();
            this.CurrentLooptab.SuspendLayout();
            this.groupBox28.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TEC1_Current_numericUpDown)).BeginInit();
            this.ActualLD1Temp_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Current_Actual_numericUpDown)).BeginInit();
            this.groupBox34.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Step_numericUpDown)).BeginInit();
            this.groupBox31.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Max_I_numericUpDown)).BeginInit();
            this.groupBox30.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Current_Setpoint_numericUpDown)).BeginInit();
            this.LD2_Current_Control_groupBox.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TEC2_Current_numericUpDown)).BeginInit();
            this.ActualLD2Temp_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Current_Actual_numericUpDown)).BeginInit();
            this.groupBox35.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Step_numericUpDown)).BeginInit();
            this.groupBox33.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Max_I_numericUpDown)).BeginInit();
            this.groupBox32.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Current_Setpoint_numericUpDown)).BeginInit();
            this.LightLooptab.SuspendLayout();
            this.OperatingMode_groupBox.SuspendLayout();
            this.groupBox45.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LL_Current_numericUpDown)).BeginInit();
            this.groupBox44.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LL_DR_L_numericUpDown)).BeginInit();
            this.groupBox43.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LL_DR_R_numericUpDown)).BeginInit();
            this.groupBox42.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LL_SP_numericUpDown)).BeginInit();
            this.groupBox41.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LL_RI_numericUpDown)).BeginInit();
            this.groupBox40.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LL_RP_numericUpDown)).BeginInit();
            this.groupBox38.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LL_D_numericUpDown)).BeginInit();
            this.groupBox37.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LL_I_numericUpDown)).BeginInit();
            this.groupBox36.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LL_P_numericUpDown)).BeginInit();
            this.PIDtab.SuspendLayout();
            this.LBO2_PID_groupBox.SuspendLayout();
            this.groupBox18.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_integral_ramp_numericUpDown)).BeginInit();
            this.groupBox19.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_prop_ramp_numericUpDown)).BeginInit();
            this.groupBox10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Derivative_numericUpDown)).BeginInit();
            this.groupBox13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Integral_numericUpDown)).BeginInit();
            this.groupBox14.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Proportional_numericUpDown)).BeginInit();
            this.LBO1_PID_groupBox.SuspendLayout();
            this.groupBox16.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_integral_ramp_numericUpDown)).BeginInit();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_prop_ramp_numericUpDown)).BeginInit();
            this.LBO1_Derivative_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Derivative_numericUpDown)).BeginInit();
            this.LBO1_Integral_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Integral_numericUpDown)).BeginInit();
            this.LBO1_Proportional_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Proportional_numericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControlSettings
            // 
            this.tabControlSettings.Controls.Add(this.LBOTemptab);
            this.tabControlSettings.Controls.Add(this.CurrentLooptab);
            this.tabControlSettings.Controls.Add(this.LightLooptab);
            this.tabControlSettings.Controls.Add(this.PIDtab);
            this.tabControlSettings.Location = new System.Drawing.Point(3, 3);
            this.tabControlSettings.Name = "tabControlSettings";
            this.tabControlSettings.SelectedIndex = 0;
            this.tabControlSettings.Size = new System.Drawing.Size(355, 394);
            this.tabControlSettings.TabIndex = 1;
            // 
            // LBOTemptab
            // 
            this.LBOTemptab.Controls.Add(this.TEC2_groupBox);
            this.LBOTemptab.Controls.Add(this.groupBox20);
            this.LBOTemptab.Controls.Add(this.LBO2_Temp_groupBox);
            this.LBOTemptab.Controls.Add(this.LBO1_Temp_groupBox);
            this.LBOTemptab.Location = new System.Drawing.Point(4, 22);
            this.LBOTemptab.Name = "LBOTemptab";
            this.LBOTemptab.Padding = new System.Windows.Forms.Padding(3);
            this.LBOTemptab.Size = new System.Drawing.Size(347, 368);
            this.LBOTemptab.TabIndex = 0;
            this.LBOTemptab.Text = "Temperature Control";
            this.LBOTemptab.UseVisualStyleBackColor = true;
            // 
            // TEC2_groupBox
            // 
            this.TEC2_groupBox.Controls.Add(this.groupBox27);
            this.TEC2_groupBox.Controls.Add(this.groupBox26);
            this.TEC2_groupBox.Controls.Add(this.groupBox25);
            this.TEC2_groupBox.Location = new System.Drawing.Point(182, 157);
            this.TEC2_groupBox.Name = "TEC2_groupBox";
            this.TEC2_groupBox.Size = new System.Drawing.Size(152, 205);
            this.TEC2_groupBox.TabIndex = 5;
            this.TEC2_groupBox.TabStop = false;
            this.TEC2_groupBox.Text = "TEC 2";
            // 
            // groupBox27
            // 
            this.groupBox27.Controls.Add(this.TEC2_differential_numericUpDown);
            this.groupBox27.Location = new System.Drawing.Point(16, 140);
            this.groupBox27.Name = "groupBox27";
            this.groupBox27.Size = new System.Drawing.Size(120, 50);
            this.groupBox27.TabIndex = 3;
            this.groupBox27.TabStop = false;
            this.groupBox27.Text = "Derivative Gain";
            // 
            // TEC2_differential_numericUpDown
            // 
            this.TEC2_differential_numericUpDown.DecimalPlaces = 2;
            this.TEC2_differential_numericUpDown.Location = new System.Drawing.Point(25, 20);
            this.TEC2_differential_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.TEC2_differential_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.TEC2_differential_numericUpDown.Name = "TEC2_differential_numericUpDown";
            this.TEC2_differential_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.TEC2_differential_numericUpDown.TabIndex = 1;
            this.TEC2_differential_numericUpDown.ValueChanged += new System.EventHandler(this.TEC2_differential_numericUpDown_ValueChanged);
            this.TEC2_differential_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TEC2_differential_numericUpDown_KeyPress);
            // 
            // groupBox26
            // 
            this.groupBox26.Controls.Add(this.TEC2_integral_numericUpDown);
            this.groupBox26.Location = new System.Drawing.Point(16, 80);
            this.groupBox26.Name = "groupBox26";
            this.groupBox26.Size = new System.Drawing.Size(120, 50);
            this.groupBox26.TabIndex = 2;
            this.groupBox26.TabStop = false;
            this.groupBox26.Text = "Integral Gain";
            // 
            // TEC2_integral_numericUpDown
            // 
            this.TEC2_integral_numericUpDown.DecimalPlaces = 2;
            this.TEC2_integral_numericUpDown.Location = new System.Drawing.Point(25, 20);
            this.TEC2_integral_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.TEC2_integral_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.TEC2_integral_numericUpDown.Name = "TEC2_integral_numericUpDown";
            this.TEC2_integral_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.TEC2_integral_numericUpDown.TabIndex = 1;
            this.TEC2_integral_numericUpDown.ValueChanged += new System.EventHandler(this.TEC2_integral_numericUpDown_ValueChanged);
            this.TEC2_integral_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TEC2_integral_numericUpDown_KeyPress);
            // 
            // groupBox25
            // 
            this.groupBox25.Controls.Add(this.TEC2_prop_numericUpDown);
            this.groupBox25.Location = new System.Drawing.Point(15, 20);
            this.groupBox25.Name = "groupBox25";
            this.groupBox25.Size = new System.Drawing.Size(120, 50);
            this.groupBox25.TabIndex = 1;
            this.groupBox25.TabStop = false;
            this.groupBox25.Text = "Proportional Gain";
            // 
            // TEC2_prop_numericUpDown
            // 
            this.TEC2_prop_numericUpDown.DecimalPlaces = 2;
            this.TEC2_prop_numericUpDown.Location = new System.Drawing.Point(25, 20);
            this.TEC2_prop_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.TEC2_prop_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.TEC2_prop_numericUpDown.Name = "TEC2_prop_numericUpDown";
            this.TEC2_prop_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.TEC2_prop_numericUpDown.TabIndex = 1;
            this.TEC2_prop_numericUpDown.ValueChanged += new System.EventHandler(this.TEC2_prop_numericUpDown_ValueChanged);
            this.TEC2_prop_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TEC2_prop_numericUpDown_KeyPress);
            // 
            // groupBox20
            // 
            this.groupBox20.Controls.Add(this.groupBox24);
            this.groupBox20.Controls.Add(this.groupBox23);
            this.groupBox20.Controls.Add(this.groupBox22);
            this.groupBox20.Location = new System.Drawing.Point(15, 157);
            this.groupBox20.Name = "groupBox20";
            this.groupBox20.Size = new System.Drawing.Size(152, 205);
            this.groupBox20.TabIndex = 4;
            this.groupBox20.TabStop = false;
            this.groupBox20.Text = "TEC 1";
            // 
            // groupBox24
            // 
            this.groupBox24.Controls.Add(this.TEC1_differential_numericUpDown);
            this.groupBox24.Location = new System.Drawing.Point(16, 140);
            this.groupBox24.Name = "groupBox24";
            this.groupBox24.Size = new System.Drawing.Size(120, 50);
            this.groupBox24.TabIndex = 2;
            this.groupBox24.TabStop = false;
            this.groupBox24.Text = "Derivative Gain";
            // 
            // TEC1_differential_numericUpDown
            // 
            this.TEC1_differential_numericUpDown.DecimalPlaces = 2;
            this.TEC1_differential_numericUpDown.Location = new System.Drawing.Point(26, 20);
            this.TEC1_differential_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.TEC1_differential_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.TEC1_differential_numericUpDown.Name = "TEC1_differential_numericUpDown";
            this.TEC1_differential_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.TEC1_differential_numericUpDown.TabIndex = 1;
            this.TEC1_differential_numericUpDown.ValueChanged += new System.EventHandler(this.TEC1_differential_numericUpDown_ValueChanged);
            this.TEC1_differential_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TEC1_differential_numericUpDown_KeyPress);
            // 
            // groupBox23
            // 
            this.groupBox23.Controls.Add(this.TEC1_integral_numericUpDown);
            this.groupBox23.Location = new System.Drawing.Point(16, 80);
            this.groupBox23.Name = "groupBox23";
            this.groupBox23.Size = new System.Drawing.Size(120, 50);
            this.groupBox23.TabIndex = 1;
            this.groupBox23.TabStop = false;
            this.groupBox23.Text = "Integral Gain";
            // 
            // TEC1_integral_numericUpDown
            // 
            this.TEC1_integral_numericUpDown.DecimalPlaces = 2;
            this.TEC1_integral_numericUpDown.Location = new System.Drawing.Point(26, 20);
            this.TEC1_integral_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.TEC1_integral_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.TEC1_integral_numericUpDown.Name = "TEC1_integral_numericUpDown";
            this.TEC1_integral_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.TEC1_integral_numericUpDown.TabIndex = 1;
            this.TEC1_integral_numericUpDown.ValueChanged += new System.EventHandler(this.TEC1_integral_numericUpDown_ValueChanged);
            this.TEC1_integral_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TEC1_integral_numericUpDown_KeyPress);
            // 
            // groupBox22
            // 
            this.groupBox22.Controls.Add(this.TEC1_prop_numericUpDown);
            this.groupBox22.Location = new System.Drawing.Point(16, 20);
            this.groupBox22.Name = "groupBox22";
            this.groupBox22.Size = new System.Drawing.Size(120, 50);
            this.groupBox22.TabIndex = 0;
            this.groupBox22.TabStop = false;
            this.groupBox22.Text = "Proportional Gain";
            // 
            // TEC1_prop_numericUpDown
            // 
            this.TEC1_prop_numericUpDown.DecimalPlaces = 2;
            this.TEC1_prop_numericUpDown.Location = new System.Drawing.Point(26, 20);
            this.TEC1_prop_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.TEC1_prop_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.TEC1_prop_numericUpDown.Name = "TEC1_prop_numericUpDown";
            this.TEC1_prop_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.TEC1_prop_numericUpDown.TabIndex = 1;
            this.TEC1_prop_numericUpDown.ValueChanged += new System.EventHandler(this.TEC1_prop_numericUpDown_ValueChanged);
            this.TEC1_prop_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TEC1_prop_numericUpDown_KeyPress);
            // 
            // LBO2_Temp_groupBox
            // 
            this.LBO2_Temp_groupBox.Controls.Add(this.LD2_Temp_Actual_groupBox);
            this.LBO2_Temp_groupBox.Controls.Add(this.LBO2_Target_groupBox);
            this.LBO2_Temp_groupBox.Location = new System.Drawing.Point(182, 5);
            this.LBO2_Temp_groupBox.Name = "LBO2_Temp_groupBox";
            this.LBO2_Temp_groupBox.Size = new System.Drawing.Size(152, 146);
            this.LBO2_Temp_groupBox.TabIndex = 3;
            this.LBO2_Temp_groupBox.TabStop = false;
            this.LBO2_Temp_groupBox.Text = "LD2";
            // 
            // LD2_Temp_Actual_groupBox
            // 
            this.LD2_Temp_Actual_groupBox.Controls.Add(this.label2);
            this.LD2_Temp_Actual_groupBox.Controls.Add(this.LD2_Temp_Actual_numericUpDown);
            this.LD2_Temp_Actual_groupBox.Location = new System.Drawing.Point(16, 80);
            this.LD2_Temp_Actual_groupBox.Name = "LD2_Temp_Actual_groupBox";
            this.LD2_Temp_Actual_groupBox.Size = new System.Drawing.Size(120, 50);
            this.LD2_Temp_Actual_groupBox.TabIndex = 3;
            this.LD2_Temp_Actual_groupBox.TabStop = false;
            this.LD2_Temp_Actual_groupBox.Text = "Actual Temperature";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(90, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(18, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "˚C";
            // 
            // LD2_Temp_Actual_numericUpDown
            // 
            this.LD2_Temp_Actual_numericUpDown.DecimalPlaces = 2;
            this.LD2_Temp_Actual_numericUpDown.Enabled = false;
            this.LD2_Temp_Actual_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD2_Temp_Actual_numericUpDown.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.LD2_Temp_Actual_numericUpDown.Name = "LD2_Temp_Actual_numericUpDown";
            this.LD2_Temp_Actual_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD2_Temp_Actual_numericUpDown.TabIndex = 0;
            // 
            // LBO2_Target_groupBox
            // 
            this.LBO2_Target_groupBox.Controls.Add(this.label5);
            this.LBO2_Target_groupBox.Controls.Add(this.LD2_Temp_Target_numericUpDown);
            this.LBO2_Target_groupBox.Location = new System.Drawing.Point(15, 20);
            this.LBO2_Target_groupBox.Name = "LBO2_Target_groupBox";
            this.LBO2_Target_groupBox.Size = new System.Drawing.Size(120, 50);
            this.LBO2_Target_groupBox.TabIndex = 2;
            this.LBO2_Target_groupBox.TabStop = false;
            this.LBO2_Target_groupBox.Text = "Target Temperature";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(90, 24);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(18, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "˚C";
            // 
            // LD2_Temp_Target_numericUpDown
            // 
            this.LD2_Temp_Target_numericUpDown.DecimalPlaces = 2;
            this.LD2_Temp_Target_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD2_Temp_Target_numericUpDown.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.LD2_Temp_Target_numericUpDown.Name = "LD2_Temp_Target_numericUpDown";
            this.LD2_Temp_Target_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD2_Temp_Target_numericUpDown.TabIndex = 1;
            this.LD2_Temp_Target_numericUpDown.ValueChanged += new System.EventHandler(this.LD2_Temp_Target_numericUpDown_ValueChanged);
            this.LD2_Temp_Target_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD2_Temp_Target_numericUpDown_KeyPress);
            // 
            // LBO1_Temp_groupBox
            // 
            this.LBO1_Temp_groupBox.Controls.Add(this.LD1_Temp_Actual_groupBox);
            this.LBO1_Temp_groupBox.Controls.Add(this.LBO1_Target_groupBox);
            this.LBO1_Temp_groupBox.Location = new System.Drawing.Point(15, 5);
            this.LBO1_Temp_groupBox.Name = "LBO1_Temp_groupBox";
            this.LBO1_Temp_groupBox.Size = new System.Drawing.Size(152, 146);
            this.LBO1_Temp_groupBox.TabIndex = 2;
            this.LBO1_Temp_groupBox.TabStop = false;
            this.LBO1_Temp_groupBox.Text = "LD1";
            // 
            // LD1_Temp_Actual_groupBox
            // 
            this.LD1_Temp_Actual_groupBox.Controls.Add(this.label1);
            this.LD1_Temp_Actual_groupBox.Controls.Add(this.LD1_Temp_Actual_numericUpDown);
            this.LD1_Temp_Actual_groupBox.Location = new System.Drawing.Point(16, 80);
            this.LD1_Temp_Actual_groupBox.Name = "LD1_Temp_Actual_groupBox";
            this.LD1_Temp_Actual_groupBox.Size = new System.Drawing.Size(120, 50);
            this.LD1_Temp_Actual_groupBox.TabIndex = 2;
            this.LD1_Temp_Actual_groupBox.TabStop = false;
            this.LD1_Temp_Actual_groupBox.Text = "Actual Temperature";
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
            // LD1_Temp_Actual_numericUpDown
            // 
            this.LD1_Temp_Actual_numericUpDown.DecimalPlaces = 2;
            this.LD1_Temp_Actual_numericUpDown.Enabled = false;
            this.LD1_Temp_Actual_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD1_Temp_Actual_numericUpDown.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.LD1_Temp_Actual_numericUpDown.Name = "LD1_Temp_Actual_numericUpDown";
            this.LD1_Temp_Actual_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD1_Temp_Actual_numericUpDown.TabIndex = 0;
            // 
            // LBO1_Target_groupBox
            // 
            this.LBO1_Target_groupBox.Controls.Add(this.label6);
            this.LBO1_Target_groupBox.Controls.Add(this.LD1_Temp_Target_numericUpDown);
            this.LBO1_Target_groupBox.Location = new System.Drawing.Point(16, 20);
            this.LBO1_Target_groupBox.Name = "LBO1_Target_groupBox";
            this.LBO1_Target_groupBox.Size = new System.Drawing.Size(120, 50);
            this.LBO1_Target_groupBox.TabIndex = 1;
            this.LBO1_Target_groupBox.TabStop = false;
            this.LBO1_Target_groupBox.Text = "Target Temperature";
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
            // LD1_Temp_Target_numericUpDown
            // 
            this.LD1_Temp_Target_numericUpDown.DecimalPlaces = 2;
            this.LD1_Temp_Target_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD1_Temp_Target_numericUpDown.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.LD1_Temp_Target_numericUpDown.Name = "LD1_Temp_Target_numericUpDown";
            this.LD1_Temp_Target_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD1_Temp_Target_numericUpDown.TabIndex = 0;
            this.LD1_Temp_Target_numericUpDown.ValueChanged += new System.EventHandler(this.LD1_Temp_Target_numericUpDown_ValueChanged);
            this.LD1_Temp_Target_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD1_Temp_Target_numericUpDown_KeyPress);
            // 
            // CurrentLooptab
            // 
            this.CurrentLooptab.Controls.Add(this.groupBox28);
            this.CurrentLooptab.Controls.Add(this.LD2_Current_Control_groupBox);
            this.CurrentLooptab.Location = new System.Drawing.Point(4, 22);
            this.CurrentLooptab.Name = "CurrentLooptab";
            this.CurrentLooptab.Padding = new System.Windows.Forms.Padding(3);
            this.CurrentLooptab.Size = new System.Drawing.Size(347, 368);
            this.CurrentLooptab.TabIndex = 1;
            this.CurrentLooptab.Text = "Current Control";
            this.CurrentLooptab.UseVisualStyleBackColor = true;
            // 
            // groupBox28
            // 
            this.groupBox28.Controls.Add(this.groupBox1);
            this.groupBox28.Controls.Add(this.ActualLD1Temp_groupBox);
            this.groupBox28.Controls.Add(this.groupBox34);
            this.groupBox28.Controls.Add(this.groupBox31);
            this.groupBox28.Controls.Add(this.groupBox30);
            this.groupBox28.Location = new System.Drawing.Point(15, 5);
            this.groupBox28.Name = "groupBox28";
            this.groupBox28.Size = new System.Drawing.Size(152, 328);
            this.groupBox28.TabIndex = 0;
            this.groupBox28.TabStop = false;
            this.groupBox28.Text = "LD1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.TEC1_Current_numericUpDown);
            this.groupBox1.Location = new System.Drawing.Point(15, 260);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(120, 50);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "TEC Current";
            // 
            // TEC1_Current_numericUpDown
            // 
            this.TEC1_Current_numericUpDown.Enabled = false;
            this.TEC1_Current_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.TEC1_Current_numericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.TEC1_Current_numericUpDown.Name = "TEC1_Current_numericUpDown";
            this.TEC1_Current_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.TEC1_Current_numericUpDown.TabIndex = 0;
            // 
            // ActualLD1Temp_groupBox
            // 
            this.ActualLD1Temp_groupBox.Controls.Add(this.LD1_Current_Actual_numericUpDown);
            this.ActualLD1Temp_groupBox.Location = new System.Drawing.Point(15, 80);
            this.ActualLD1Temp_groupBox.Name = "ActualLD1Temp_groupBox";
            this.ActualLD1Temp_groupBox.Size = new System.Drawing.Size(120, 50);
            this.ActualLD1Temp_groupBox.TabIndex = 3;
            this.ActualLD1Temp_groupBox.TabStop = false;
            this.ActualLD1Temp_groupBox.Text = "Actual Current mA";
            // 
            // LD1_Current_Actual_numericUpDown
            // 
            this.LD1_Current_Actual_numericUpDown.DecimalPlaces = 2;
            this.LD1_Current_Actual_numericUpDown.Enabled = false;
            this.LD1_Current_Actual_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD1_Current_Actual_numericUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.LD1_Current_Actual_numericUpDown.Name = "LD1_Current_Actual_numericUpDown";
            this.LD1_Current_Actual_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD1_Current_Actual_numericUpDown.TabIndex = 0;
            // 
            // groupBox34
            // 
            this.groupBox34.Controls.Add(this.LD1_Step_numericUpDown);
            this.groupBox34.Location = new System.Drawing.Point(15, 200);
            this.groupBox34.Name = "groupBox34";
            this.groupBox34.Size = new System.Drawing.Size(120, 50);
            this.groupBox34.TabIndex = 2;
            this.groupBox34.TabStop = false;
            this.groupBox34.Text = "Step (slew)";
            // 
            // LD1_Step_numericUpDown
            // 
            this.LD1_Step_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD1_Step_numericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.LD1_Step_numericUpDown.Minimum = new decimal(new int[] {
            4096,
            0,
            0,
            0});
            this.LD1_Step_numericUpDown.Name = "LD1_Step_numericUpDown";
            this.LD1_Step_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD1_Step_numericUpDown.TabIndex = 0;
            this.LD1_Step_numericUpDown.Value = new decimal(new int[] {
            4096,
            0,
            0,
            0});
            this.LD1_Step_numericUpDown.ValueChanged += new System.EventHandler(this.LD1_Step_numericUpDown_ValueChanged);
            this.LD1_Step_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD1_Step_numericUpDown_KeyPress);
            // 
            // groupBox31
            // 
            this.groupBox31.Controls.Add(this.LD1_Max_I_numericUpDown);
            this.groupBox31.Location = new System.Drawing.Point(15, 140);
            this.groupBox31.Name = "groupBox31";
            this.groupBox31.Size = new System.Drawing.Size(120, 50);
            this.groupBox31.TabIndex = 1;
            this.groupBox31.TabStop = false;
            this.groupBox31.Text = "Max Current mA";
            // 
            // LD1_Max_I_numericUpDown
            // 
            this.LD1_Max_I_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD1_Max_I_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.LD1_Max_I_numericUpDown.Name = "LD1_Max_I_numericUpDown";
            this.LD1_Max_I_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD1_Max_I_numericUpDown.TabIndex = 0;
            this.LD1_Max_I_numericUpDown.ValueChanged += new System.EventHandler(this.LD1_Max_I_numericUpDown_ValueChanged);
            this.LD1_Max_I_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD1_Max_I_numericUpDown_KeyPress);
            // 
            // groupBox30
            // 
            this.groupBox30.Controls.Add(this.LD1_Current_Setpoint_numericUpDown);
            this.groupBox30.Location = new System.Drawing.Point(15, 20);
            this.groupBox30.Name = "groupBox30";
            this.groupBox30.Size = new System.Drawing.Size(120, 50);
            this.groupBox30.TabIndex = 0;
            this.groupBox30.TabStop = false;
            this.groupBox30.Text = "Setpoint Current mA";
            // 
            // LD1_Current_Setpoint_numericUpDown
            // 
            this.LD1_Current_Setpoint_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD1_Current_Setpoint_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.LD1_Current_Setpoint_numericUpDown.Name = "LD1_Current_Setpoint_numericUpDown";
            this.LD1_Current_Setpoint_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD1_Current_Setpoint_numericUpDown.TabIndex = 0;
            this.LD1_Current_Setpoint_numericUpDown.ValueChanged += new System.EventHandler(this.LD1_Current_Setpoint_numericUpDown_ValueChanged);
            this.LD1_Current_Setpoint_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD1_Current_Setpoint_numericUpDown_KeyPress);
            // 
            // LD2_Current_Control_groupBox
            // 
            this.LD2_Current_Control_groupBox.Controls.Add(this.groupBox2);
            this.LD2_Current_Control_groupBox.Controls.Add(this.ActualLD2Temp_groupBox);
            this.LD2_Current_Control_groupBox.Controls.Add(this.groupBox35);
            this.LD2_Current_Control_groupBox.Controls.Add(this.groupBox33);
            this.LD2_Current_Control_groupBox.Controls.Add(this.groupBox32);
            this.LD2_Current_Control_groupBox.Location = new System.Drawing.Point(182, 5);
            this.LD2_Current_Control_groupBox.Name = "LD2_Current_Control_groupBox";
            this.LD2_Current_Control_groupBox.Size = new System.Drawing.Size(152, 328);
            this.LD2_Current_Control_groupBox.TabIndex = 1;
            this.LD2_Current_Control_groupBox.TabStop = false;
            this.LD2_Current_Control_groupBox.Text = "LD2";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.TEC2_Current_numericUpDown);
            this.groupBox2.Location = new System.Drawing.Point(15, 260);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(120, 50);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "TEC Current";
            // 
            // TEC2_Current_numericUpDown
            // 
            this.TEC2_Current_numericUpDown.Enabled = false;
            this.TEC2_Current_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.TEC2_Current_numericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.TEC2_Current_numericUpDown.Name = "TEC2_Current_numericUpDown";
            this.TEC2_Current_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.TEC2_Current_numericUpDown.TabIndex = 0;
            // 
            // ActualLD2Temp_groupBox
            // 
            this.ActualLD2Temp_groupBox.Controls.Add(this.LD2_Current_Actual_numericUpDown);
            this.ActualLD2Temp_groupBox.Location = new System.Drawing.Point(15, 80);
            this.ActualLD2Temp_groupBox.Name = "ActualLD2Temp_groupBox";
            this.ActualLD2Temp_groupBox.Size = new System.Drawing.Size(120, 50);
            this.ActualLD2Temp_groupBox.TabIndex = 4;
            this.ActualLD2Temp_groupBox.TabStop = false;
            this.ActualLD2Temp_groupBox.Text = "Actual Current mA";
            // 
            // LD2_Current_Actual_numericUpDown
            // 
            this.LD2_Current_Actual_numericUpDown.DecimalPlaces = 2;
            this.LD2_Current_Actual_numericUpDown.Enabled = false;
            this.LD2_Current_Actual_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD2_Current_Actual_numericUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.LD2_Current_Actual_numericUpDown.Name = "LD2_Current_Actual_numericUpDown";
            this.LD2_Current_Actual_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD2_Current_Actual_numericUpDown.TabIndex = 0;
            // 
            // groupBox35
            // 
            this.groupBox35.Controls.Add(this.LD2_Step_numericUpDown);
            this.groupBox35.Location = new System.Drawing.Point(15, 200);
            this.groupBox35.Name = "groupBox35";
            this.groupBox35.Size = new System.Drawing.Size(120, 50);
            this.groupBox35.TabIndex = 2;
            this.groupBox35.TabStop = false;
            this.groupBox35.Text = "Step (slew)";
            // 
            // LD2_Step_numericUpDown
            // 
            this.LD2_Step_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD2_Step_numericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.LD2_Step_numericUpDown.Minimum = new decimal(new int[] {
            4096,
            0,
            0,
            0});
            this.LD2_Step_numericUpDown.Name = "LD2_Step_numericUpDown";
            this.LD2_Step_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD2_Step_numericUpDown.TabIndex = 0;
            this.LD2_Step_numericUpDown.Value = new decimal(new int[] {
            4096,
            0,
            0,
            0});
            this.LD2_Step_numericUpDown.ValueChanged += new System.EventHandler(this.LD2_Step_numericUpDown_ValueChanged);
            this.LD2_Step_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD2_Step_numericUpDown_KeyPress);
            // 
            // groupBox33
            // 
            this.groupBox33.Controls.Add(this.LD2_Max_I_numericUpDown);
            this.groupBox33.Location = new System.Drawing.Point(15, 140);
            this.groupBox33.Name = "groupBox33";
            this.groupBox33.Size = new System.Drawing.Size(120, 50);
            this.groupBox33.TabIndex = 2;
            this.groupBox33.TabStop = false;
            this.groupBox33.Text = "Max Current mA";
            // 
            // LD2_Max_I_numericUpDown
            // 
            this.LD2_Max_I_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD2_Max_I_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.LD2_Max_I_numericUpDown.Name = "LD2_Max_I_numericUpDown";
            this.LD2_Max_I_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD2_Max_I_numericUpDown.TabIndex = 0;
            this.LD2_Max_I_numericUpDown.ValueChanged += new System.EventHandler(this.LD2_Max_I_numericUpDown_ValueChanged);
            this.LD2_Max_I_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD2_Max_I_numericUpDown_KeyPress);
            // 
            // groupBox32
            // 
            this.groupBox32.Controls.Add(this.LD2_Current_Setpoint_numericUpDown);
            this.groupBox32.Location = new System.Drawing.Point(15, 20);
            this.groupBox32.Name = "groupBox32";
            this.groupBox32.Size = new System.Drawing.Size(120, 50);
            this.groupBox32.TabIndex = 1;
            this.groupBox32.TabStop = false;
            this.groupBox32.Text = "Setpoint Current mA";
            // 
            // LD2_Current_Setpoint_numericUpDown
            // 
            this.LD2_Current_Setpoint_numericUpDown.Location = new System.Drawing.Point(15, 20);
            this.LD2_Current_Setpoint_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.LD2_Current_Setpoint_numericUpDown.Name = "LD2_Current_Setpoint_numericUpDown";
            this.LD2_Current_Setpoint_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD2_Current_Setpoint_numericUpDown.TabIndex = 0;
            this.LD2_Current_Setpoint_numericUpDown.ValueChanged += new System.EventHandler(this.LD2_Current_Setpoint_numericUpDown_ValueChanged);
            this.LD2_Current_Setpoint_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD2_Current_Setpoint_numericUpDown_KeyPress);
            // 
            // LightLooptab
            // 
            this.LightLooptab.Controls.Add(this.OperatingMode_groupBox);
            this.LightLooptab.Controls.Add(this.groupBox45);
            this.LightLooptab.Controls.Add(this.groupBox44);
            this.LightLooptab.Controls.Add(this.groupBox43);
            this.LightLooptab.Controls.Add(this.groupBox42);
            this.LightLooptab.Controls.Add(this.groupBox41);
            this.LightLooptab.Controls.Add(this.groupBox40);
            this.LightLooptab.Controls.Add(this.groupBox38);
            this.LightLooptab.Controls.Add(this.groupBox37);
            this.LightLooptab.Controls.Add(this.groupBox36);
            this.LightLooptab.Location = new System.Drawing.Point(4, 22);
            this.LightLooptab.Name = "LightLooptab";
            this.LightLooptab.Padding = new System.Windows.Forms.Padding(3);
            this.LightLooptab.Size = new System.Drawing.Size(347, 368);
            this.LightLooptab.TabIndex = 4;
            this.LightLooptab.Text = "Light Loop";
            this.LightLooptab.UseVisualStyleBackColor = true;
            // 
            // OperatingMode_groupBox
            // 
            this.OperatingMode_groupBox.Controls.Add(this.FixedCL_radioButton);
            this.OperatingMode_groupBox.Controls.Add(this.FixedLL_radioButton);
            this.OperatingMode_groupBox.Controls.Add(this.DynamicLL_radioButton);
            this.OperatingMode_groupBox.Location = new System.Drawing.Point(15, 15);
            this.OperatingMode_groupBox.Name = "OperatingMode_groupBox";
            this.OperatingMode_groupBox.Size = new System.Drawing.Size(150, 100);
            this.OperatingMode_groupBox.TabIndex = 11;
            this.OperatingMode_groupBox.TabStop = false;
            this.OperatingMode_groupBox.Text = "Operating Mode";
            // 
            // FixedCL_radioButton
            // 
            this.FixedCL_radioButton.AutoSize = true;
            this.FixedCL_radioButton.Location = new System.Drawing.Point(16, 74);
            this.FixedCL_radioButton.Name = "FixedCL_radioButton";
            this.FixedCL_radioButton.Size = new System.Drawing.Size(114, 17);
            this.FixedCL_radioButton.TabIndex = 2;
            this.FixedCL_radioButton.TabStop = true;
            this.FixedCL_radioButton.Text = "Fixed Current Loop";
            this.FixedCL_radioButton.UseVisualStyleBackColor = true;
            this.FixedCL_radioButton.CheckedChanged += new System.EventHandler(this.FixedCL_radioButton_CheckedChanged);
            // 
            // FixedLL_radioButton
            // 
            this.FixedLL_radioButton.AutoSize = true;
            this.FixedLL_radioButton.Location = new System.Drawing.Point(16, 47);
            this.FixedLL_radioButton.Name = "FixedLL_radioButton";
            this.FixedLL_radioButton.Size = new System.Drawing.Size(103, 17);
            this.FixedLL_radioButton.TabIndex = 1;
            this.FixedLL_radioButton.TabStop = true;
            this.FixedLL_radioButton.Text = "Fixed Light Loop";
            this.FixedLL_radioButton.UseVisualStyleBackColor = true;
            this.FixedLL_radioButton.CheckedChanged += new System.EventHandler(this.FixedLL_radioButton_CheckedChanged);
            // 
            // DynamicLL_radioButton
            // 
            this.DynamicLL_radioButton.AutoSize = true;
            this.DynamicLL_radioButton.Enabled = false;
            this.DynamicLL_radioButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.DynamicLL_radioButton.Location = new System.Drawing.Point(16, 19);
            this.DynamicLL_radioButton.Name = "DynamicLL_radioButton";
            this.DynamicLL_radioButton.Size = new System.Drawing.Size(119, 17);
            this.DynamicLL_radioButton.TabIndex = 0;
            this.DynamicLL_radioButton.Text = "Dynamic Light Loop";
            this.DynamicLL_radioButton.UseVisualStyleBackColor = true;
            this.DynamicLL_radioButton.Click += new System.EventHandler(this.DynamicLL_radioButton_Click);
            // 
            // groupBox45
            // 
            this.groupBox45.Controls.Add(this.LL_Current_numericUpDown);
            this.groupBox45.Location = new System.Drawing.Point(180, 65);
            this.groupBox45.Name = "groupBox45";
            this.groupBox45.Size = new System.Drawing.Size(150, 50);
            this.groupBox45.TabIndex = 10;
            this.groupBox45.TabStop = false;
            this.groupBox45.Text = "Initial Light Loop Current";
            // 
            // LL_Current_numericUpDown
            // 
            this.LL_Current_numericUpDown.Location = new System.Drawing.Point(38, 20);
            this.LL_Current_numericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.LL_Current_numericUpDown.Name = "LL_Current_numericUpDown";
            this.LL_Current_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LL_Current_numericUpDown.TabIndex = 0;
            this.LL_Current_numericUpDown.ValueChanged += new System.EventHandler(this.LL_Current_numericUpDown_ValueChanged);
            this.LL_Current_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LL_Current__numericUpDown_KeyPress);
            // 
            // groupBox44
            // 
            this.groupBox44.Controls.Add(this.LL_DR_L_numericUpDown);
            this.groupBox44.Location = new System.Drawing.Point(180, 245);
            this.groupBox44.Name = "groupBox44";
            this.groupBox44.Size = new System.Drawing.Size(150, 50);
            this.groupBox44.TabIndex = 9;
            this.groupBox44.TabStop = false;
            this.groupBox44.Text = "DriveRate Locked";
            // 
            // LL_DR_L_numericUpDown
            // 
            this.LL_DR_L_numericUpDown.Location = new System.Drawing.Point(38, 20);
            this.LL_DR_L_numericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.LL_DR_L_numericUpDown.Name = "LL_DR_L_numericUpDown";
            this.LL_DR_L_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LL_DR_L_numericUpDown.TabIndex = 0;
            this.LL_DR_L_numericUpDown.ValueChanged += new System.EventHandler(this.LL_DR_L_numericUpDown_ValueChanged);
            this.LL_DR_L_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LL_DR_L__numericUpDown_KeyPress);
            // 
            // groupBox43
            // 
            this.groupBox43.Controls.Add(this.LL_DR_R_numericUpDown);
            this.groupBox43.Location = new System.Drawing.Point(180, 185);
            this.groupBox43.Name = "groupBox43";
            this.groupBox43.Size = new System.Drawing.Size(150, 50);
            this.groupBox43.TabIndex = 8;
            this.groupBox43.TabStop = false;
            this.groupBox43.Text = "DriveRate Ramping";
            // 
            // LL_DR_R_numericUpDown
            // 
            this.LL_DR_R_numericUpDown.Location = new System.Drawing.Point(38, 20);
            this.LL_DR_R_numericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.LL_DR_R_numericUpDown.Name = "LL_DR_R_numericUpDown";
            this.LL_DR_R_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LL_DR_R_numericUpDown.TabIndex = 0;
            this.LL_DR_R_numericUpDown.ValueChanged += new System.EventHandler(this.LL_DR_R_numericUpDown_ValueChanged);
            this.LL_DR_R_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LL_DR_R__numericUpDown_KeyPress);
            // 
            // groupBox42
            // 
            this.groupBox42.Controls.Add(this.LL_SP_numericUpDown);
            this.groupBox42.Location = new System.Drawing.Point(180, 125);
            this.groupBox42.Name = "groupBox42";
            this.groupBox42.Size = new System.Drawing.Size(150, 50);
            this.groupBox42.TabIndex = 7;
            this.groupBox42.TabStop = false;
            this.groupBox42.Text = "Set Point ";
            // 
            // LL_SP_numericUpDown
            // 
            this.LL_SP_numericUpDown.DecimalPlaces = 3;
            this.LL_SP_numericUpDown.Location = new System.Drawing.Point(38, 20);
            this.LL_SP_numericUpDown.Maximum = new decimal(new int[] {
            65520,
            0,
            0,
            0});
            this.LL_SP_numericUpDown.Name = "LL_SP_numericUpDown";
            this.LL_SP_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LL_SP_numericUpDown.TabIndex = 0;
            this.LL_SP_numericUpDown.ValueChanged += new System.EventHandler(this.LL_SP_numericUpDown_ValueChanged);
            this.LL_SP_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LL_SP__numericUpDown_KeyPress);
            // 
            // groupBox41
            // 
            this.groupBox41.Controls.Add(this.LL_RI_numericUpDown);
            this.groupBox41.Location = new System.Drawing.Point(180, 301);
            this.groupBox41.Name = "groupBox41";
            this.groupBox41.Size = new System.Drawing.Size(150, 50);
            this.groupBox41.TabIndex = 6;
            this.groupBox41.TabStop = false;
            this.groupBox41.Text = "Integral Ramp";
            // 
            // LL_RI_numericUpDown
            // 
            this.LL_RI_numericUpDown.DecimalPlaces = 3;
            this.LL_RI_numericUpDown.Location = new System.Drawing.Point(38, 20);
            this.LL_RI_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.LL_RI_numericUpDown.Name = "LL_RI_numericUpDown";
            this.LL_RI_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LL_RI_numericUpDown.TabIndex = 0;
            this.LL_RI_numericUpDown.ValueChanged += new System.EventHandler(this.LL_RI_numericUpDown_ValueChanged);
            this.LL_RI_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LL_RI__numericUpDown_KeyPress);
            // 
            // groupBox40
            // 
            this.groupBox40.Controls.Add(this.LL_RP_numericUpDown);
            this.groupBox40.Location = new System.Drawing.Point(15, 301);
            this.groupBox40.Name = "groupBox40";
            this.groupBox40.Size = new System.Drawing.Size(150, 50);
            this.groupBox40.TabIndex = 5;
            this.groupBox40.TabStop = false;
            this.groupBox40.Text = "Proportional Ramp";
            // 
            // LL_RP_numericUpDown
            // 
            this.LL_RP_numericUpDown.DecimalPlaces = 3;
            this.LL_RP_numericUpDown.Location = new System.Drawing.Point(38, 20);
            this.LL_RP_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LL_RP_numericUpDown.Name = "LL_RP_numericUpDown";
            this.LL_RP_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LL_RP_numericUpDown.TabIndex = 0;
            this.LL_RP_numericUpDown.ValueChanged += new System.EventHandler(this.LL_RP_numericUpDown_ValueChanged);
            this.LL_RP_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LL_RP_numericUpDown_KeyPress);
            // 
            // groupBox38
            // 
            this.groupBox38.Controls.Add(this.LL_D_numericUpDown);
            this.groupBox38.Location = new System.Drawing.Point(15, 245);
            this.groupBox38.Name = "groupBox38";
            this.groupBox38.Size = new System.Drawing.Size(150, 50);
            this.groupBox38.TabIndex = 4;
            this.groupBox38.TabStop = false;
            this.groupBox38.Text = "Derivative Gain";
            // 
            // LL_D_numericUpDown
            // 
            this.LL_D_numericUpDown.DecimalPlaces = 3;
            this.LL_D_numericUpDown.Location = new System.Drawing.Point(38, 20);
            this.LL_D_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LL_D_numericUpDown.Name = "LL_D_numericUpDown";
            this.LL_D_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LL_D_numericUpDown.TabIndex = 0;
            this.LL_D_numericUpDown.ValueChanged += new System.EventHandler(this.LL_D_numericUpDown_ValueChanged);
            this.LL_D_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LL_D_numericUpDown_KeyPress);
            // 
            // groupBox37
            // 
            this.groupBox37.Controls.Add(this.LL_I_numericUpDown);
            this.groupBox37.Location = new System.Drawing.Point(15, 185);
            this.groupBox37.Name = "groupBox37";
            this.groupBox37.Size = new System.Drawing.Size(150, 50);
            this.groupBox37.TabIndex = 3;
            this.groupBox37.TabStop = false;
            this.groupBox37.Text = "Integral Gain";
            // 
            // LL_I_numericUpDown
            // 
            this.LL_I_numericUpDown.DecimalPlaces = 3;
            this.LL_I_numericUpDown.Location = new System.Drawing.Point(38, 20);
            this.LL_I_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LL_I_numericUpDown.Name = "LL_I_numericUpDown";
            this.LL_I_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LL_I_numericUpDown.TabIndex = 0;
            this.LL_I_numericUpDown.ValueChanged += new System.EventHandler(this.LL_I_numericUpDown_ValueChanged);
            this.LL_I_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LL_I__numericUpDown_KeyPress);
            // 
            // groupBox36
            // 
            this.groupBox36.Controls.Add(this.LL_P_numericUpDown);
            this.groupBox36.Location = new System.Drawing.Point(15, 125);
            this.groupBox36.Name = "groupBox36";
            this.groupBox36.Size = new System.Drawing.Size(150, 50);
            this.groupBox36.TabIndex = 2;
            this.groupBox36.TabStop = false;
            this.groupBox36.Text = "Proportional Gain";
            // 
            // LL_P_numericUpDown
            // 
            this.LL_P_numericUpDown.DecimalPlaces = 3;
            this.LL_P_numericUpDown.Location = new System.Drawing.Point(38, 20);
            this.LL_P_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LL_P_numericUpDown.Name = "LL_P_numericUpDown";
            this.LL_P_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LL_P_numericUpDown.TabIndex = 0;
            this.LL_P_numericUpDown.ValueChanged += new System.EventHandler(this.LL_P_numericUpDown_ValueChanged);
            this.LL_P_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LL_P__numericUpDown_KeyPress);
            // 
            // PIDtab
            // 
            this.PIDtab.Controls.Add(this.LBO2_PID_groupBox);
            this.PIDtab.Controls.Add(this.LBO1_PID_groupBox);
            this.PIDtab.Location = new System.Drawing.Point(4, 22);
            this.PIDtab.Name = "PIDtab";
            this.PIDtab.Size = new System.Drawing.Size(347, 368);
            this.PIDtab.TabIndex = 3;
            this.PIDtab.Text = "PID Control";
            this.PIDtab.UseVisualStyleBackColor = true;
            // 
            // LBO2_PID_groupBox
            // 
            this.LBO2_PID_groupBox.Controls.Add(this.groupBox18);
            this.LBO2_PID_groupBox.Controls.Add(this.groupBox19);
            this.LBO2_PID_groupBox.Controls.Add(this.groupBox10);
            this.LBO2_PID_groupBox.Controls.Add(this.groupBox13);
            this.LBO2_PID_groupBox.Controls.Add(this.groupBox14);
            this.LBO2_PID_groupBox.Location = new System.Drawing.Point(182, 5);
            this.LBO2_PID_groupBox.Name = "LBO2_PID_groupBox";
            this.LBO2_PID_groupBox.Size = new System.Drawing.Size(152, 354);
            this.LBO2_PID_groupBox.TabIndex = 4;
            this.LBO2_PID_groupBox.TabStop = false;
            this.LBO2_PID_groupBox.Text = "LD2";
            // 
            // groupBox18
            // 
            this.groupBox18.Controls.Add(this.LD2_integral_ramp_numericUpDown);
            this.groupBox18.Location = new System.Drawing.Point(15, 283);
            this.groupBox18.Name = "groupBox18";
            this.groupBox18.Size = new System.Drawing.Size(120, 60);
            this.groupBox18.TabIndex = 9;
            this.groupBox18.TabStop = false;
            this.groupBox18.Text = "Integral Ramp";
            // 
            // LD2_integral_ramp_numericUpDown
            // 
            this.LD2_integral_ramp_numericUpDown.DecimalPlaces = 2;
            this.LD2_integral_ramp_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LD2_integral_ramp_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LD2_integral_ramp_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LD2_integral_ramp_numericUpDown.Name = "LD2_integral_ramp_numericUpDown";
            this.LD2_integral_ramp_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD2_integral_ramp_numericUpDown.TabIndex = 0;
            this.LD2_integral_ramp_numericUpDown.ValueChanged += new System.EventHandler(this.LD2_integral_ramp_numericUpDown_ValueChanged);
            this.LD2_integral_ramp_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD2_integral_ramp_numericUpDown_KeyPress);
            // 
            // groupBox19
            // 
            this.groupBox19.Controls.Add(this.LD2_prop_ramp_numericUpDown);
            this.groupBox19.Location = new System.Drawing.Point(15, 215);
            this.groupBox19.Name = "groupBox19";
            this.groupBox19.Size = new System.Drawing.Size(120, 60);
            this.groupBox19.TabIndex = 8;
            this.groupBox19.TabStop = false;
            this.groupBox19.Text = "Proportional Ramp";
            // 
            // LD2_prop_ramp_numericUpDown
            // 
            this.LD2_prop_ramp_numericUpDown.DecimalPlaces = 2;
            this.LD2_prop_ramp_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LD2_prop_ramp_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LD2_prop_ramp_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LD2_prop_ramp_numericUpDown.Name = "LD2_prop_ramp_numericUpDown";
            this.LD2_prop_ramp_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD2_prop_ramp_numericUpDown.TabIndex = 0;
            this.LD2_prop_ramp_numericUpDown.ValueChanged += new System.EventHandler(this.LD2_prop_ramp_numericUpDown_ValueChanged);
            this.LD2_prop_ramp_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD2_prop_ramp_numericUpDown_KeyPress);
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.LD2_Derivative_numericUpDown);
            this.groupBox10.Location = new System.Drawing.Point(15, 147);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(120, 60);
            this.groupBox10.TabIndex = 5;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Derivative Gain";
            // 
            // LD2_Derivative_numericUpDown
            // 
            this.LD2_Derivative_numericUpDown.DecimalPlaces = 2;
            this.LD2_Derivative_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LD2_Derivative_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LD2_Derivative_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LD2_Derivative_numericUpDown.Name = "LD2_Derivative_numericUpDown";
            this.LD2_Derivative_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD2_Derivative_numericUpDown.TabIndex = 0;
            this.LD2_Derivative_numericUpDown.ValueChanged += new System.EventHandler(this.LD2_Derivative_numericUpDown_ValueChanged);
            this.LD2_Derivative_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD2_Derivative_numericUpDown_KeyPress);
            // 
            // groupBox13
            // 
            this.groupBox13.Controls.Add(this.LD2_Integral_numericUpDown);
            this.groupBox13.Location = new System.Drawing.Point(15, 80);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(120, 60);
            this.groupBox13.TabIndex = 4;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Integral Gain";
            // 
            // LD2_Integral_numericUpDown
            // 
            this.LD2_Integral_numericUpDown.DecimalPlaces = 2;
            this.LD2_Integral_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LD2_Integral_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LD2_Integral_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LD2_Integral_numericUpDown.Name = "LD2_Integral_numericUpDown";
            this.LD2_Integral_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD2_Integral_numericUpDown.TabIndex = 0;
            this.LD2_Integral_numericUpDown.ValueChanged += new System.EventHandler(this.LD2_Integral_numericUpDown_ValueChanged);
            this.LD2_Integral_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD2_Integral_numericUpDown_KeyPress);
            // 
            // groupBox14
            // 
            this.groupBox14.Controls.Add(this.LD2_Proportional_numericUpDown);
            this.groupBox14.Location = new System.Drawing.Point(15, 16);
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.Size = new System.Drawing.Size(120, 60);
            this.groupBox14.TabIndex = 1;
            this.groupBox14.TabStop = false;
            this.groupBox14.Text = "Proportional Gain";
            // 
            // LD2_Proportional_numericUpDown
            // 
            this.LD2_Proportional_numericUpDown.DecimalPlaces = 2;
            this.LD2_Proportional_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LD2_Proportional_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LD2_Proportional_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LD2_Proportional_numericUpDown.Name = "LD2_Proportional_numericUpDown";
            this.LD2_Proportional_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD2_Proportional_numericUpDown.TabIndex = 0;
            this.LD2_Proportional_numericUpDown.ValueChanged += new System.EventHandler(this.LD2_Proportional_numericUpDown_ValueChanged);
            this.LD2_Proportional_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD2_Proportional_numericUpDown_KeyPress);
            // 
            // LBO1_PID_groupBox
            // 
            this.LBO1_PID_groupBox.Controls.Add(this.groupBox16);
            this.LBO1_PID_groupBox.Controls.Add(this.groupBox5);
            this.LBO1_PID_groupBox.Controls.Add(this.LBO1_Derivative_groupBox);
            this.LBO1_PID_groupBox.Controls.Add(this.LBO1_Integral_groupBox);
            this.LBO1_PID_groupBox.Controls.Add(this.LBO1_Proportional_groupBox);
            this.LBO1_PID_groupBox.Location = new System.Drawing.Point(15, 5);
            this.LBO1_PID_groupBox.Name = "LBO1_PID_groupBox";
            this.LBO1_PID_groupBox.Size = new System.Drawing.Size(152, 354);
            this.LBO1_PID_groupBox.TabIndex = 3;
            this.LBO1_PID_groupBox.TabStop = false;
            this.LBO1_PID_groupBox.Text = "LD1";
            // 
            // groupBox16
            // 
            this.groupBox16.Controls.Add(this.LD1_integral_ramp_numericUpDown);
            this.groupBox16.Location = new System.Drawing.Point(15, 283);
            this.groupBox16.Name = "groupBox16";
            this.groupBox16.Size = new System.Drawing.Size(120, 60);
            this.groupBox16.TabIndex = 7;
            this.groupBox16.TabStop = false;
            this.groupBox16.Text = "Integral Ramp";
            // 
            // LD1_integral_ramp_numericUpDown
            // 
            this.LD1_integral_ramp_numericUpDown.DecimalPlaces = 2;
            this.LD1_integral_ramp_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LD1_integral_ramp_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LD1_integral_ramp_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LD1_integral_ramp_numericUpDown.Name = "LD1_integral_ramp_numericUpDown";
            this.LD1_integral_ramp_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD1_integral_ramp_numericUpDown.TabIndex = 0;
            this.LD1_integral_ramp_numericUpDown.ValueChanged += new System.EventHandler(this.LD1_integral_ramp_numericUpDown_ValueChanged);
            this.LD1_integral_ramp_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD1_integral_ramp_numericUpDown_KeyPress);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.LD1_prop_ramp_numericUpDown);
            this.groupBox5.Location = new System.Drawing.Point(15, 215);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(120, 60);
            this.groupBox5.TabIndex = 6;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Proportional Ramp";
            // 
            // LD1_prop_ramp_numericUpDown
            // 
            this.LD1_prop_ramp_numericUpDown.DecimalPlaces = 2;
            this.LD1_prop_ramp_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LD1_prop_ramp_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LD1_prop_ramp_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LD1_prop_ramp_numericUpDown.Name = "LD1_prop_ramp_numericUpDown";
            this.LD1_prop_ramp_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD1_prop_ramp_numericUpDown.TabIndex = 0;
            this.LD1_prop_ramp_numericUpDown.ValueChanged += new System.EventHandler(this.LD1_prop_ramp_numericUpDown_ValueChanged);
            this.LD1_prop_ramp_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD1_prop_ramp_numericUpDown_KeyPress);
            // 
            // LBO1_Derivative_groupBox
            // 
            this.LBO1_Derivative_groupBox.Controls.Add(this.LD1_Derivative_numericUpDown);
            this.LBO1_Derivative_groupBox.Location = new System.Drawing.Point(15, 147);
            this.LBO1_Derivative_groupBox.Name = "LBO1_Derivative_groupBox";
            this.LBO1_Derivative_groupBox.Size = new System.Drawing.Size(120, 60);
            this.LBO1_Derivative_groupBox.TabIndex = 5;
            this.LBO1_Derivative_groupBox.TabStop = false;
            this.LBO1_Derivative_groupBox.Text = "Derivative Gain";
            // 
            // LD1_Derivative_numericUpDown
            // 
            this.LD1_Derivative_numericUpDown.DecimalPlaces = 2;
            this.LD1_Derivative_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LD1_Derivative_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LD1_Derivative_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LD1_Derivative_numericUpDown.Name = "LD1_Derivative_numericUpDown";
            this.LD1_Derivative_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD1_Derivative_numericUpDown.TabIndex = 0;
            this.LD1_Derivative_numericUpDown.ValueChanged += new System.EventHandler(this.LD1_Derivative_numericUpDown_ValueChanged);
            this.LD1_Derivative_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD1_Derivative_numericUpDown_KeyPress);
            // 
            // LBO1_Integral_groupBox
            // 
            this.LBO1_Integral_groupBox.Controls.Add(this.LD1_Integral_numericUpDown);
            this.LBO1_Integral_groupBox.Location = new System.Drawing.Point(15, 80);
            this.LBO1_Integral_groupBox.Name = "LBO1_Integral_groupBox";
            this.LBO1_Integral_groupBox.Size = new System.Drawing.Size(120, 60);
            this.LBO1_Integral_groupBox.TabIndex = 4;
            this.LBO1_Integral_groupBox.TabStop = false;
            this.LBO1_Integral_groupBox.Text = "Integral Gain";
            // 
            // LD1_Integral_numericUpDown
            // 
            this.LD1_Integral_numericUpDown.DecimalPlaces = 2;
            this.LD1_Integral_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LD1_Integral_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LD1_Integral_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LD1_Integral_numericUpDown.Name = "LD1_Integral_numericUpDown";
            this.LD1_Integral_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD1_Integral_numericUpDown.TabIndex = 0;
            this.LD1_Integral_numericUpDown.ValueChanged += new System.EventHandler(this.LD1_Integral_numericUpDown_ValueChanged);
            this.LD1_Integral_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD1_Integral_numericUpDown_KeyPress);
            // 
            // LBO1_Proportional_groupBox
            // 
            this.LBO1_Proportional_groupBox.Controls.Add(this.LD1_Proportional_numericUpDown);
            this.LBO1_Proportional_groupBox.Location = new System.Drawing.Point(15, 16);
            this.LBO1_Proportional_groupBox.Name = "LBO1_Proportional_groupBox";
            this.LBO1_Proportional_groupBox.Size = new System.Drawing.Size(120, 60);
            this.LBO1_Proportional_groupBox.TabIndex = 1;
            this.LBO1_Proportional_groupBox.TabStop = false;
            this.LBO1_Proportional_groupBox.Text = "Proportional Gain";
            // 
            // LD1_Proportional_numericUpDown
            // 
            this.LD1_Proportional_numericUpDown.DecimalPlaces = 2;
            this.LD1_Proportional_numericUpDown.Location = new System.Drawing.Point(15, 25);
            this.LD1_Proportional_numericUpDown.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            131072});
            this.LD1_Proportional_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.LD1_Proportional_numericUpDown.Name = "LD1_Proportional_numericUpDown";
            this.LD1_Proportional_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.LD1_Proportional_numericUpDown.TabIndex = 0;
            this.LD1_Proportional_numericUpDown.ValueChanged += new System.EventHandler(this.LD1_Proportional_numericUpDown_ValueChanged);
            this.LD1_Proportional_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LD1_Proportional_numericUpDown_KeyPress);
            // 
            // PtarmiganControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControlSettings);
            this.Name = "PtarmiganControl";
            this.Size = new System.Drawing.Size(414, 399);
            this.Load += new System.EventHandler(this.PtarmiganControl_Load);
            this.tabControlSettings.ResumeLayout(false);
            this.LBOTemptab.ResumeLayout(false);
            this.TEC2_groupBox.ResumeLayout(false);
            this.groupBox27.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TEC2_differential_numericUpDown)).EndInit();
            this.groupBox26.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TEC2_integral_numericUpDown)).EndInit();
            this.groupBox25.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TEC2_prop_numericUpDown)).EndInit();
            this.groupBox20.ResumeLayout(false);
            this.groupBox24.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TEC1_differential_numericUpDown)).EndInit();
            this.groupBox23.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TEC1_integral_numericUpDown)).EndInit();
            this.groupBox22.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TEC1_prop_numericUpDown)).EndInit();
            this.LBO2_Temp_groupBox.ResumeLayout(false);
            this.LD2_Temp_Actual_groupBox.ResumeLayout(false);
            this.LD2_Temp_Actual_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Temp_Actual_numericUpDown)).EndInit();
            this.LBO2_Target_groupBox.ResumeLayout(false);
            this.LBO2_Target_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Temp_Target_numericUpDown)).EndInit();
            this.LBO1_Temp_groupBox.ResumeLayout(false);
            this.LD1_Temp_Actual_groupBox.ResumeLayout(false);
            this.LD1_Temp_Actual_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Temp_Actual_numericUpDown)).EndInit();
            this.LBO1_Target_groupBox.ResumeLayout(false);
            this.LBO1_Target_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Temp_Target_numericUpDown)).EndInit();
            this.CurrentLooptab.ResumeLayout(false);
            this.groupBox28.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TEC1_Current_numericUpDown)).EndInit();
            this.ActualLD1Temp_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Current_Actual_numericUpDown)).EndInit();
            this.groupBox34.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Step_numericUpDown)).EndInit();
            this.groupBox31.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Max_I_numericUpDown)).EndInit();
            this.groupBox30.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Current_Setpoint_numericUpDown)).EndInit();
            this.LD2_Current_Control_groupBox.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TEC2_Current_numericUpDown)).EndInit();
            this.ActualLD2Temp_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Current_Actual_numericUpDown)).EndInit();
            this.groupBox35.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Step_numericUpDown)).EndInit();
            this.groupBox33.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Max_I_numericUpDown)).EndInit();
            this.groupBox32.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Current_Setpoint_numericUpDown)).EndInit();
            this.LightLooptab.ResumeLayout(false);
            this.OperatingMode_groupBox.ResumeLayout(false);
            this.OperatingMode_groupBox.PerformLayout();
            this.groupBox45.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LL_Current_numericUpDown)).EndInit();
            this.groupBox44.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LL_DR_L_numericUpDown)).EndInit();
            this.groupBox43.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LL_DR_R_numericUpDown)).EndInit();
            this.groupBox42.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LL_SP_numericUpDown)).EndInit();
            this.groupBox41.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LL_RI_numericUpDown)).EndInit();
            this.groupBox40.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LL_RP_numericUpDown)).EndInit();
            this.groupBox38.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LL_D_numericUpDown)).EndInit();
            this.groupBox37.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LL_I_numericUpDown)).EndInit();
            this.groupBox36.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LL_P_numericUpDown)).EndInit();
            this.PIDtab.ResumeLayout(false);
            this.LBO2_PID_groupBox.ResumeLayout(false);
            this.groupBox18.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD2_integral_ramp_numericUpDown)).EndInit();
            this.groupBox19.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD2_prop_ramp_numericUpDown)).EndInit();
            this.groupBox10.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Derivative_numericUpDown)).EndInit();
            this.groupBox13.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Integral_numericUpDown)).EndInit();
            this.groupBox14.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD2_Proportional_numericUpDown)).EndInit();
            this.LBO1_PID_groupBox.ResumeLayout(false);
            this.groupBox16.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD1_integral_ramp_numericUpDown)).EndInit();
            this.groupBox5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD1_prop_ramp_numericUpDown)).EndInit();
            this.LBO1_Derivative_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Derivative_numericUpDown)).EndInit();
            this.LBO1_Integral_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Integral_numericUpDown)).EndInit();
            this.LBO1_Proportional_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LD1_Proportional_numericUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControlSettings;
        private System.Windows.Forms.TabPage LBOTemptab;
        private System.Windows.Forms.GroupBox TEC2_groupBox;
        private System.Windows.Forms.GroupBox groupBox27;
        private System.Windows.Forms.NumericUpDown TEC2_differential_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox26;
        private System.Windows.Forms.NumericUpDown TEC2_integral_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox25;
        private System.Windows.Forms.NumericUpDown TEC2_prop_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox20;
        private System.Windows.Forms.GroupBox groupBox24;
        private System.Windows.Forms.NumericUpDown TEC1_differential_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox23;
        private System.Windows.Forms.NumericUpDown TEC1_integral_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox22;
        private System.Windows.Forms.NumericUpDown TEC1_prop_numericUpDown;
        private System.Windows.Forms.GroupBox LBO2_Temp_groupBox;
        private System.Windows.Forms.GroupBox LBO2_Target_groupBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown LD2_Temp_Target_numericUpDown;
        private System.Windows.Forms.GroupBox LBO1_Temp_groupBox;
        private System.Windows.Forms.GroupBox LBO1_Target_groupBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown LD1_Temp_Target_numericUpDown;
        private System.Windows.Forms.TabPage CurrentLooptab;
        private System.Windows.Forms.GroupBox groupBox28;
        private System.Windows.Forms.GroupBox groupBox34;
        private System.Windows.Forms.NumericUpDown LD1_Step_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox31;
        private System.Windows.Forms.NumericUpDown LD1_Max_I_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox30;
        private System.Windows.Forms.NumericUpDown LD1_Current_Setpoint_numericUpDown;
        private System.Windows.Forms.GroupBox LD2_Current_Control_groupBox;
        private System.Windows.Forms.GroupBox groupBox35;
        private System.Windows.Forms.NumericUpDown LD2_Step_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox33;
        private System.Windows.Forms.NumericUpDown LD2_Max_I_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox32;
        private System.Windows.Forms.NumericUpDown LD2_Current_Setpoint_numericUpDown;
        private System.Windows.Forms.TabPage PIDtab;
        private System.Windows.Forms.GroupBox LBO2_PID_groupBox;
        private System.Windows.Forms.GroupBox groupBox18;
        private System.Windows.Forms.NumericUpDown LD2_integral_ramp_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox19;
        private System.Windows.Forms.NumericUpDown LD2_prop_ramp_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.NumericUpDown LD2_Derivative_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox13;
        private System.Windows.Forms.NumericUpDown LD2_Integral_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox14;
        private System.Windows.Forms.NumericUpDown LD2_Proportional_numericUpDown;
        private System.Windows.Forms.GroupBox LBO1_PID_groupBox;
        private System.Windows.Forms.GroupBox groupBox16;
        private System.Windows.Forms.NumericUpDown LD1_integral_ramp_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.NumericUpDown LD1_prop_ramp_numericUpDown;
        private System.Windows.Forms.GroupBox LBO1_Derivative_groupBox;
        private System.Windows.Forms.NumericUpDown LD1_Derivative_numericUpDown;
        private System.Windows.Forms.GroupBox LBO1_Integral_groupBox;
        private System.Windows.Forms.NumericUpDown LD1_Integral_numericUpDown;
        private System.Windows.Forms.GroupBox LBO1_Proportional_groupBox;
        private System.Windows.Forms.NumericUpDown LD1_Proportional_numericUpDown;
        private System.Windows.Forms.TabPage LightLooptab;
        private System.Windows.Forms.GroupBox groupBox45;
        private System.Windows.Forms.NumericUpDown LL_Current_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox44;
        private System.Windows.Forms.NumericUpDown LL_DR_L_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox43;
        private System.Windows.Forms.NumericUpDown LL_DR_R_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox42;
        private System.Windows.Forms.NumericUpDown LL_SP_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox41;
        private System.Windows.Forms.NumericUpDown LL_RI_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox40;
        private System.Windows.Forms.NumericUpDown LL_RP_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox38;
        private System.Windows.Forms.NumericUpDown LL_D_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox37;
        private System.Windows.Forms.NumericUpDown LL_I_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox36;
        private System.Windows.Forms.NumericUpDown LL_P_numericUpDown;
        private System.Windows.Forms.GroupBox OperatingMode_groupBox;
        private System.Windows.Forms.RadioButton FixedCL_radioButton;
        private System.Windows.Forms.RadioButton FixedLL_radioButton;
        private System.Windows.Forms.RadioButton DynamicLL_radioButton;
        private System.Windows.Forms.GroupBox ActualLD1Temp_groupBox;
        private System.Windows.Forms.NumericUpDown LD1_Current_Actual_numericUpDown;
        private System.Windows.Forms.GroupBox ActualLD2Temp_groupBox;
        private System.Windows.Forms.NumericUpDown LD2_Current_Actual_numericUpDown;
        private System.Windows.Forms.GroupBox LD1_Temp_Actual_groupBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown LD1_Temp_Actual_numericUpDown;
        private System.Windows.Forms.GroupBox LD2_Temp_Actual_groupBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown LD2_Temp_Actual_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown TEC1_Current_numericUpDown;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown TEC2_Current_numericUpDown;

    }
}
