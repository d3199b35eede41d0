namespace IxdeTor
{
    partial class EEPROMCurveRow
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
            this.column2 = new System.Windows.Forms.Label();
            this.column1 = new System.Windows.Forms.Label();
            this.QS_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Stepper_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.CW_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Slit_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Power_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.SlowPDLow_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.SlowPDHigh_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.FastPDLow_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.FastPDHigh_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Slow_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Start_panel = new System.Windows.Forms.Panel();
            this.Start_checkBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.QS_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Stepper_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CW_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Slit_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Power_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SlowPDLow_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SlowPDHigh_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FastPDLow_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FastPDHigh_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Slow_numericUpDown)).BeginInit();
            this.Start_panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // column2
            // 
            this.column2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.column2.Location = new System.Drawing.Point(60, 0);
            this.column2.Name = "column2";
            this.column2.Size = new System.Drawing.Size(58, 20);
            this.column2.TabIndex = 15;
            this.column2.Text = "-";
            this.column2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // column1
            // 
            this.column1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.column1.Location = new System.Drawing.Point(3, 0);
            this.column1.Name = "column1";
            this.column1.Size = new System.Drawing.Size(58, 20);
            this.column1.TabIndex = 14;
            this.column1.Text = "-";
            this.column1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // QS_numericUpDown
            // 
            this.QS_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.QS_numericUpDown.DecimalPlaces = 1;
            this.QS_numericUpDown.Location = new System.Drawing.Point(231, 0);
            this.QS_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.QS_numericUpDown.Name = "QS_numericUpDown";
            this.QS_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.QS_numericUpDown.TabIndex = 12;
            this.QS_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.QS_numericUpDown.Leave += new System.EventHandler(this.QS_numericUpDown_Leave);
            this.QS_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.QS_numericUpDown.Enter += new System.EventHandler(this.QS_numericUpDown_Enter);
            // 
            // Stepper_numericUpDown
            // 
            this.Stepper_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Stepper_numericUpDown.Location = new System.Drawing.Point(117, 0);
            this.Stepper_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.Stepper_numericUpDown.Name = "Stepper_numericUpDown";
            this.Stepper_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.Stepper_numericUpDown.TabIndex = 10;
            this.Stepper_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Stepper_numericUpDown.Leave += new System.EventHandler(this.Stepper_numericUpDown_Leave);
            this.Stepper_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.Stepper_numericUpDown.Enter += new System.EventHandler(this.Stepper_numericUpDown_Enter);
            // 
            // CW_numericUpDown
            // 
            this.CW_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CW_numericUpDown.DecimalPlaces = 1;
            this.CW_numericUpDown.Location = new System.Drawing.Point(288, 0);
            this.CW_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.CW_numericUpDown.Name = "CW_numericUpDown";
            this.CW_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.CW_numericUpDown.TabIndex = 13;
            this.CW_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.CW_numericUpDown.Leave += new System.EventHandler(this.CW_numericUpDown_Leave);
            this.CW_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.CW_numericUpDown.Enter += new System.EventHandler(this.CW_numericUpDown_Enter);
            // 
            // Slit_numericUpDown
            // 
            this.Slit_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Slit_numericUpDown.Location = new System.Drawing.Point(174, 0);
            this.Slit_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.Slit_numericUpDown.Name = "Slit_numericUpDown";
            this.Slit_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.Slit_numericUpDown.TabIndex = 11;
            this.Slit_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Slit_numericUpDown.Leave += new System.EventHandler(this.Slit_numericUpDown_Leave);
            this.Slit_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.Slit_numericUpDown.Enter += new System.EventHandler(this.Slit_numericUpDown_Enter);
            // 
            // Power_numericUpDown
            // 
            this.Power_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Power_numericUpDown.Location = new System.Drawing.Point(345, 0);
            this.Power_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.Power_numericUpDown.Name = "Power_numericUpDown";
            this.Power_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.Power_numericUpDown.TabIndex = 16;
            this.Power_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Power_numericUpDown.Leave += new System.EventHandler(this.Power_numericUpDown_Leave);
            this.Power_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.Power_numericUpDown.Enter += new System.EventHandler(this.Power_numericUpDown_Enter);
            // 
            // SlowPDLow_numericUpDown
            // 
            this.SlowPDLow_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SlowPDLow_numericUpDown.Location = new System.Drawing.Point(400, 0);
            this.SlowPDLow_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.SlowPDLow_numericUpDown.Name = "SlowPDLow_numericUpDown";
            this.SlowPDLow_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.SlowPDLow_numericUpDown.TabIndex = 17;
            this.SlowPDLow_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.SlowPDLow_numericUpDown.Leave += new System.EventHandler(this.SlowPDLow_numericUpDown_Leave);
            this.SlowPDLow_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.SlowPDLow_numericUpDown.Enter += new System.EventHandler(this.SlowPDLow_numericUpDown_Enter);
            // 
            // SlowPDHigh_numericUpDown
            // 
            this.SlowPDHigh_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SlowPDHigh_numericUpDown.Location = new System.Drawing.Point(460, 0);
            this.SlowPDHigh_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.SlowPDHigh_numericUpDown.Name = "SlowPDHigh_numericUpDown";
            this.SlowPDHigh_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.SlowPDHigh_numericUpDown.TabIndex = 18;
            this.SlowPDHigh_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.SlowPDHigh_numericUpDown.Leave += new System.EventHandler(this.SlowPDHigh_numericUpDown_Leave);
            this.SlowPDHigh_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.SlowPDHigh_numericUpDown.Enter += new System.EventHandler(this.SlowPDHigh_numericUpDown_Enter);
            // 
            // FastPDLow_numericUpDown
            // 
            this.FastPDLow_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.FastPDLow_numericUpDown.Location = new System.Drawing.Point(520, 0);
            this.FastPDLow_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.FastPDLow_numericUpDown.Name = "FastPDLow_numericUpDown";
            this.FastPDLow_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.FastPDLow_numericUpDown.TabIndex = 19;
            this.FastPDLow_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.FastPDLow_numericUpDown.Leave += new System.EventHandler(this.FastPDLow_numericUpDown_Leave);
            this.FastPDLow_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.FastPDLow_numericUpDown.Enter += new System.EventHandler(this.FastPDLow_numericUpDown_Enter);
            // 
            // FastPDHigh_numericUpDown
            // 
            this.FastPDHigh_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.FastPDHigh_numericUpDown.Location = new System.Drawing.Point(580, 0);
            this.FastPDHigh_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.FastPDHigh_numericUpDown.Name = "FastPDHigh_numericUpDown";
            this.FastPDHigh_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.FastPDHigh_numericUpDown.TabIndex = 20;
            this.FastPDHigh_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.FastPDHigh_numericUpDown.Leave += new System.EventHandler(this.FastPDHigh_numericUpDown_Leave);
            this.FastPDHigh_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.FastPDHigh_numericUpDown.Enter += new System.EventHandler(this.FastPDHigh_numericUpDown_Enter);
            // 
            // Slow_numericUpDown
            // 
            this.Slow_numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Slow_numericUpDown.DecimalPlaces = 2;
            this.Slow_numericUpDown.Enabled = false;
            this.Slow_numericUpDown.Location = new System.Drawing.Point(700, 0);
            this.Slow_numericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.Slow_numericUpDown.Name = "Slow_numericUpDown";
            this.Slow_numericUpDown.Size = new System.Drawing.Size(58, 20);
            this.Slow_numericUpDown.TabIndex = 22;
            this.Slow_numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Slow_numericUpDown.Leave += new System.EventHandler(this.Slow_numericUpDown_Leave);
            this.Slow_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.Slow_numericUpDown.Enter += new System.EventHandler(this.Slow_numericUpDown_Enter);
            // 
            // Start_panel
            // 
            this.Start_panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Start_panel.Controls.Add(this.Start_checkBox);
            this.Start_panel.Location = new System.Drawing.Point(640, 0);
            this.Start_panel.Name = "Start_panel";
            this.Start_panel.Size = new System.Drawing.Size(58, 20);
            this.Start_panel.TabIndex = 23;
            // 
            // Start_checkBox
            // 
            this.Start_checkBox.AutoSize = true;
            this.Start_checkBox.Location = new System.Drawing.Point(24, 3);
            this.Start_checkBox.Name = "Start_checkBox";
            this.Start_checkBox.Size = new System.Drawing.Size(15, 14);
            this.Start_checkBox.TabIndex = 0;
            this.Start_checkBox.UseVisualStyleBackColor = true;
            // 
            // EEPROMCurveRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Start_panel);
            this.Controls.Add(this.Slow_numericUpDown);
            this.Controls.Add(this.FastPDHigh_numericUpDown);
            this.Controls.Add(this.FastPDLow_numericUpDown);
            this.Controls.Add(this.SlowPDHigh_numericUpDown);
            this.Controls.Add(this.SlowPDLow_numericUpDown);
            this.Controls.Add(this.Power_numericUpDown);
            this.Controls.Add(this.column2);
            this.Controls.Add(this.column1);
            this.Controls.Add(this.QS_numericUpDown);
            this.Controls.Add(this.Stepper_numericUpDown);
            this.Controls.Add(this.CW_numericUpDown);
            this.Controls.Add(this.Slit_numericUpDown);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "EEPROMCurveRow";
            this.Size = new System.Drawing.Size(815, 20);
            this.Load += new System.EventHandler(this.EEPROMCurveRow_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EEPROMCurveRow_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.QS_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Stepper_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CW_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Slit_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Power_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SlowPDLow_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SlowPDHigh_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FastPDLow_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FastPDHigh_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Slow_numericUpDown)).EndInit();
            this.Start_panel.ResumeLayout(false);
            this.Start_panel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label column2;
        private System.Windows.Forms.Label column1;
        private System.Windows.Forms.NumericUpDown QS_numericUpDown;
        private System.Windows.Forms.NumericUpDown Stepper_numericUpDown;
        private System.Windows.Forms.NumericUpDown CW_numericUpDown;
        private System.Windows.Forms.NumericUpDown Slit_numericUpDown;
        private System.Windows.Forms.NumericUpDown Power_numericUpDown;
        private System.Windows.Forms.NumericUpDown SlowPDLow_numericUpDown;
        private System.Windows.Forms.NumericUpDown SlowPDHigh_numericUpDown;
        private System.Windows.Forms.NumericUpDown FastPDLow_numericUpDown;
        private System.Windows.Forms.NumericUpDown FastPDHigh_numericUpDown;
        private System.Windows.Forms.NumericUpDown Slow_numericUpDown;
        private System.Windows.Forms.Panel Start_panel;
        private System.Windows.Forms.CheckBox Start_checkBox;
    }
}
