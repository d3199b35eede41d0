namespace NorreVex
{
    partial class QualeZaPIDControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.PID_groupBox = new System.Windows.Forms.GroupBox();
            this.Derivative_groupBox = new System.Windows.Forms.GroupBox();
            this.Derivative_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Integral_groupBox = new System.Windows.Forms.GroupBox();
            this.Integral_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.Proportional_groupBox = new System.Windows.Forms.GroupBox();
            this.Proportional_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.PID_groupBox.SuspendLayout();
            this.Derivative_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Derivative_numericUpDown)).BeginInit();
            this.Integral_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Integral_numericUpDown)).BeginInit();
            this.Proportional_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Proportional_numericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // PID_groupBox
            // 
            this.PID_groupBox.Controls.Add(this.Derivative_groupBox);
            this.PID_groupBox.Controls.Add(this.Integral_groupBox);
            this.PID_groupBox.Controls.Add(this.Proportional_groupBox);
            this.PID_groupBox.Location = new System.Drawing.Point(3, 3);
            this.PID_groupBox.Name = "PID_groupBox";
            this.PID_groupBox.Size = new System.Drawing.Size(152, 205);
            this.PID_groupBox.TabIndex = 6;
            this.PID_groupBox.TabStop = false;
            this.PID_groupBox.Text = "PID";
            // 
            // Derivative_groupBox
            // 
            this.Derivative_groupBox.Controls.Add(this.Derivative_numericUpDown);
            this.Derivative_groupBox.Location = new System.Drawing.Point(16, 140);
            this.Derivative_groupBox.Name = "Derivative_groupBox";
            this.Derivative_groupBox.Size = new System.Drawing.Size(120, 50);
            this.Derivative_groupBox.TabIndex = 2;
            this.Derivative_groupBox.TabStop = false;
            this.Derivative_groupBox.Text = "Derivative Gain";
            // 
            // Derivative_numericUpDown
            // 
            this.Derivative_numericUpDown.DecimalPlaces = 2;
            this.Derivative_numericUpDown.Location = new System.Drawing.Point(26, 20);
            this.Derivative_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.Derivative_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.Derivative_numericUpDown.Name = "Derivative_numericUpDown";
            this.Derivative_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.Derivative_numericUpDown.TabIndex = 1;
            this.Derivative_numericUpDown.ValueChanged += new System.EventHandler(this.Derivative_numericUpDown_ValueChanged);
            this.Derivative_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Derivative_numericUpDown_KeyPress);
            // 
            // Integral_groupBox
            // 
            this.Integral_groupBox.Controls.Add(this.Integral_numericUpDown);
            this.Integral_groupBox.Location = new System.Drawing.Point(16, 80);
            this.Integral_groupBox.Name = "Integral_groupBox";
            this.Integral_groupBox.Size = new System.Drawing.Size(120, 50);
            this.Integral_groupBox.TabIndex = 1;
            this.Integral_groupBox.TabStop = false;
            this.Integral_groupBox.Text = "Integral Gain";
            // 
            // Integral_numericUpDown
            // 
            this.Integral_numericUpDown.DecimalPlaces = 2;
            this.Integral_numericUpDown.Location = new System.Drawing.Point(26, 20);
            this.Integral_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.Integral_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.Integral_numericUpDown.Name = "Integral_numericUpDown";
            this.Integral_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.Integral_numericUpDown.TabIndex = 1;
            this.Integral_numericUpDown.ValueChanged += new System.EventHandler(this.Integral_numericUpDown_ValueChanged);
            this.Integral_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integral_numericUpDown_KeyPress);
            // 
            // Proportional_groupBox
            // 
            this.Proportional_groupBox.Controls.Add(this.Proportional_numericUpDown);
            this.Proportional_groupBox.Location = new System.Drawing.Point(16, 20);
            this.Proportional_groupBox.Name = "Proportional_groupBox";
            this.Proportional_groupBox.Size = new System.Drawing.Size(120, 50);
            this.Proportional_groupBox.TabIndex = 0;
            this.Proportional_groupBox.TabStop = false;
            this.Proportional_groupBox.Text = "Proportional Gain";
            // 
            // Proportional_numericUpDown
            // 
            this.Proportional_numericUpDown.DecimalPlaces = 2;
            this.Proportional_numericUpDown.Location = new System.Drawing.Point(26, 20);
            this.Proportional_numericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.Proportional_numericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.Proportional_numericUpDown.Name = "Proportional_numericUpDown";
            this.Proportional_numericUpDown.Size = new System.Drawing.Size(70, 20);
            this.Proportional_numericUpDown.TabIndex = 1;
            this.Proportional_numericUpDown.ValueChanged += new System.EventHandler(this.Proportional_numericUpDown_ValueChanged);
            this.Proportional_numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Proportional_numericUpDown_KeyPress);
            // 
            // QualeZaPIDControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PID_groupBox);
            this.Name = "QualeZaPIDControl";
            this.Size = new System.Drawing.Size(164, 216);
            this.PID_groupBox.ResumeLayout(false);
            this.Derivative_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Derivative_numericUpDown)).EndInit();
            this.Integral_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Integral_numericUpDown)).EndInit();
            this.Proportional_groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Proportional_numericUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox PID_groupBox;
        private System.Windows.Forms.GroupBox Derivative_groupBox;
        private System.Windows.Forms.NumericUpDown Derivative_numericUpDown;
        private System.Windows.Forms.GroupBox Integral_groupBox;
        private System.Windows.Forms.NumericUpDown Integral_numericUpDown;
        private System.Windows.Forms.GroupBox Proportional_groupBox;
        private System.Windows.Forms.NumericUpDown Proportional_numericUpDown;
    }
}
