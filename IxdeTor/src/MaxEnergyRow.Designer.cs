namespace IxdeTor
{
    partial class MaxEnergyRow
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.column2 = new System.Windows.Forms.NumericUpDown();
            this.column3 = new System.Windows.Forms.NumericUpDown();
            this.column4 = new System.Windows.Forms.NumericUpDown();
            this.column5 = new System.Windows.Forms.NumericUpDown();
            this.column6 = new System.Windows.Forms.NumericUpDown();
            this.RR_textBox = new System.Windows.Forms.TextBox();
            this.Enable_checkBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.column2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.column3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.column4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.column5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.column6)).BeginInit();
            this.SuspendLayout();
            // 
            // column2
            // 
            this.column2.Location = new System.Drawing.Point(63, 0);
            this.column2.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.column2.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.column2.Name = "column2";
            this.column2.Size = new System.Drawing.Size(50, 20);
            this.column2.TabIndex = 1;
            this.column2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.column2.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.column2.Leave += new System.EventHandler(this.column2_Leave);
            this.column2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.column2.Enter += new System.EventHandler(this.column2_Enter);
            // 
            // column3
            // 
            this.column3.Location = new System.Drawing.Point(112, 0);
            this.column3.Maximum = new decimal(new int[] {
            158,
            0,
            0,
            0});
            this.column3.Minimum = new decimal(new int[] {
            48,
            0,
            0,
            0});
            this.column3.Name = "column3";
            this.column3.Size = new System.Drawing.Size(50, 20);
            this.column3.TabIndex = 2;
            this.column3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.column3.Value = new decimal(new int[] {
            48,
            0,
            0,
            0});
            this.column3.Leave += new System.EventHandler(this.column3_Leave);
            this.column3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.column3.Enter += new System.EventHandler(this.column3_Enter);
            // 
            // column4
            // 
            this.column4.Location = new System.Drawing.Point(161, 0);
            this.column4.Maximum = new decimal(new int[] {
            3000,
            0,
            0,
            0});
            this.column4.Name = "column4";
            this.column4.Size = new System.Drawing.Size(60, 20);
            this.column4.TabIndex = 3;
            this.column4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.column4.Leave += new System.EventHandler(this.column4_Leave);
            this.column4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.column4.Enter += new System.EventHandler(this.column4_Enter);
            // 
            // column5
            // 
            this.column5.DecimalPlaces = 1;
            this.column5.Location = new System.Drawing.Point(220, 0);
            this.column5.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.column5.Name = "column5";
            this.column5.Size = new System.Drawing.Size(50, 20);
            this.column5.TabIndex = 4;
            this.column5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.column5.Leave += new System.EventHandler(this.column5_Leave);
            this.column5.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
            this.column5.Enter += new System.EventHandler(this.column5_Enter);
            // 
            // column6
            // 
            this.column6.Enabled = false;
            this.column6.Location = new System.Drawing.Point(267, 0);
            this.column6.Maximum = new decimal(new int[] {
            3000,
            0,
            0,
            0});
            this.column6.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.column6.Name = "column6";
            this.column6.Size = new System.Drawing.Size(60, 20);
            this.column6.TabIndex = 5;
            this.column6.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.column6.Leave += new System.EventHandler(this.column6_Leave);
            this.column6.Enter += new System.EventHandler(this.column6_Enter);
            // 
            // RR_textBox
            // 
            this.RR_textBox.Location = new System.Drawing.Point(0, 0);
            this.RR_textBox.Name = "RR_textBox";
            this.RR_textBox.Size = new System.Drawing.Size(60, 20);
            this.RR_textBox.TabIndex = 6;
            this.RR_textBox.Leave += new System.EventHandler(this.RR_textBox_Leave);
            this.RR_textBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RR_textBox_KeyPress);
            this.RR_textBox.Enter += new System.EventHandler(this.RR_textBox_Enter);
            // 
            // Enable_checkBox
            // 
            this.Enable_checkBox.AutoSize = true;
            this.Enable_checkBox.Location = new System.Drawing.Point(333, 3);
            this.Enable_checkBox.Name = "Enable_checkBox";
            this.Enable_checkBox.Size = new System.Drawing.Size(15, 14);
            this.Enable_checkBox.TabIndex = 7;
            this.Enable_checkBox.UseVisualStyleBackColor = true;
            this.Enable_checkBox.Leave += new System.EventHandler(this.Enable_checkBox_Leave);
            // 
            // MaxEnergyRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Enable_checkBox);
            this.Controls.Add(this.RR_textBox);
            this.Controls.Add(this.column6);
            this.Controls.Add(this.column5);
            this.Controls.Add(this.column4);
            this.Controls.Add(this.column3);
            this.Controls.Add(this.column2);
            this.Name = "MaxEnergyRow";
            this.Size = new System.Drawing.Size(400, 20);
            this.Load += new System.EventHandler(this.MaxEnergyRow_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MaxEnergyRow_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.column2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.column3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.column4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.column5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.column6)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NumericUpDown column2;
        private System.Windows.Forms.NumericUpDown column3;
        private System.Windows.Forms.NumericUpDown column4;
        private System.Windows.Forms.NumericUpDown column5;
        private System.Windows.Forms.NumericUpDown column6;
        private System.Windows.Forms.TextBox RR_textBox;
        private System.Windows.Forms.CheckBox Enable_checkBox;
    }
}
