/*
 * Edits three spectrometer settings: automatic integration on or off, a manual integration time
 * and a boxcar count. Each setting is a property that reads and writes its control directly. While
 * automatic integration is checked, the integration time inputs stay disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ChameleonGui
{
    public class SpectrometerSettingsDialog : System.Windows.Forms.Form
    {
	private System.Windows.Forms.CheckBox Integrate_checkBox;
	private System.Windows.Forms.Label IntegrationTime_label;
	private System.Windows.Forms.NumericUpDown IntegrationTime_numericUpDown;
	private System.Windows.Forms.NumericUpDown Boxcar_numericUpDown;
	private System.Windows.Forms.Label Boxcar_label;
	private System.ComponentModel.IContainer components = null;

	protected override void Dispose( bool disposing )
	{
	    if( disposing && components != null)
		components.Dispose();
	    base.Dispose (disposing);
	}

	#region Windows Form Designer generated code

	private void InitializeComponent()
	{
	    this.Integrate_checkBox = new System.Windows.Forms.CheckBox();
	    this.IntegrationTime_label = new System.Windows.Forms.Label();
	    this.IntegrationTime_numericUpDown = new System.Windows.Forms.NumericUpDown();
	    this.Boxcar_numericUpDown = new System.Windows.Forms.NumericUpDown();
	    this.Boxcar_label = new System.Windows.Forms.Label();
	    ((System.ComponentModel.ISupportInitialize)(this.IntegrationTime_numericUpDown)).BeginInit();
	    ((System.ComponentModel.ISupportInitialize)(this.Boxcar_numericUpDown)).BeginInit();
	    this.SuspendLayout();
	    // 
	    // Integrate_checkBox
	    // 
	    this.Integrate_checkBox.AutoSize = true;
	    this.Integrate_checkBox.Checked = true;
	    this.Integrate_checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
	    this.Integrate_checkBox.Location = new System.Drawing.Point(12, 25);
	    this.Integrate_checkBox.Name = "Integrate_checkBox";
	    this.Integrate_checkBox.Size = new System.Drawing.Size(147, 17);
	    this.Integrate_checkBox.TabIndex = 2;
	    this.Integrate_checkBox.Text = "Use Automatic integration";
	    this.Integrate_checkBox.UseVisualStyleBackColor = true;
	    this.Integrate_checkBox.CheckedChanged += new System.EventHandler(this.Integrate_checkBox_CheckedChanged);
	    // 
	    // IntegrationTime_label
	    // 
	    this.IntegrationTime_label.AutoSize = true;
	    this.IntegrationTime_label.Enabled = false;
	    this.IntegrationTime_label.Location = new System.Drawing.Point(29, 59);
	    this.IntegrationTime_label.Name = "IntegrationTime_label";
	    this.IntegrationTime_label.Size = new System.Drawing.Size(102, 13);
	    this.IntegrationTime_label.TabIndex = 4;
	    this.IntegrationTime_label.Text = "Integration Time(ms)";
	    // 
	    // IntegrationTime_numericUpDown
	    // 
	    this.IntegrationTime_numericUpDown.Enabled = false;
	    this.IntegrationTime_numericUpDown.Location = new System.Drawing.Point(137, 57);
	    this.IntegrationTime_numericUpDown.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
	    this.IntegrationTime_numericUpDown.Name = "IntegrationTime_numericUpDown";
	    this.IntegrationTime_numericUpDown.Size = new System.Drawing.Size(57, 20);
	    this.IntegrationTime_numericUpDown.TabIndex = 5;
	    this.IntegrationTime_numericUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
	    // 
	    // Boxcar_numericUpDown
	    // 
	    this.Boxcar_numericUpDown.Location = new System.Drawing.Point(137, 95);
	    this.Boxcar_numericUpDown.Name = "Boxcar_numericUpDown";
	    this.Boxcar_numericUpDown.Size = new System.Drawing.Size(57, 20);
	    this.Boxcar_numericUpDown.TabIndex = 9;
	    this.Boxcar_numericUpDown.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
	    // 
	    // Boxcar_label
	    // 
	    this.Boxcar_label.AutoSize = true;
	    this.Boxcar_label.Location = new System.Drawing.Point(29, 97);
	    this.Boxcar_label.Name = "Boxcar_label";
	    this.Boxcar_label.Size = new System.Drawing.Size(82, 13);
	    this.Boxcar_label.TabIndex = 8;
	    this.Boxcar_label.Text = "Boxcar average";
	    // 
	    // SpectrometerSettingsDialog
	    // 
	    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	    this.ClientSize = new System.Drawing.Size(210, 137);
	    this.Controls.Add(this.Boxcar_numericUpDown);
	    this.Controls.Add(this.Boxcar_label);
	    this.Controls.Add(this.IntegrationTime_numericUpDown);
	    this.Controls.Add(this.IntegrationTime_label);
	    this.Controls.Add(this.Integrate_checkBox);
	    this.Name = "SpectrometerSettingsDialog";
	    this.Text = "SpectrometerSettingsDialog";
	    ((System.ComponentModel.ISupportInitialize)(this.IntegrationTime_numericUpDown)).EndInit();
	    ((System.ComponentModel.ISupportInitialize)(this.Boxcar_numericUpDown)).EndInit();
	    this.ResumeLayout(false);
	    this.PerformLayout();

	}
	#endregion

	public bool AutoIntegrate
	{
	    set
	    {
		Integrate_checkBox.Checked = value;
	    }
	    get
	    {
		return Integrate_checkBox.Checked;
	    }
	}

	/// <summary>
	/// NumericUpDown throws ArgumentOutOfRangeException outside Minimum to Maximum; here that range
	/// is 0 to 250, so a value of 300 fails.
	/// </summary>
	public decimal IntegrateTime
	{
	    set
	    {
		IntegrationTime_numericUpDown.Value = value;
	    }
	    get
	    {
		return IntegrationTime_numericUpDown.Value;
	    }
	}

	public decimal Boxcar
	{
	    set
	    {
		// Boxcar_numericUpDown keeps the default limits of 0 to 100.
		Boxcar_numericUpDown.Value = value;
	    }
	    get
	    {
		return Boxcar_numericUpDown.Value;
	    }
	}

	public SpectrometerSettingsDialog(bool auto, decimal inttime, decimal bcar )
	{
	    InitializeComponent();
	    // Passing false raises CheckedChanged, which enables the time inputs; passing true leaves
	    // them disabled as InitializeComponent set them.
	    AutoIntegrate = auto;
	    IntegrateTime = inttime;
	    Boxcar = bcar;

	}

	private void Integrate_checkBox_CheckedChanged(object sender, EventArgs e)
	{
	    IntegrationTime_label.Enabled       = !Integrate_checkBox.Checked;
	    IntegrationTime_numericUpDown.Enabled = !Integrate_checkBox.Checked;
	}
    }
}
