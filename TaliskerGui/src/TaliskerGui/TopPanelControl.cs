/*
 * Shows a live status panel for a laser, polled over a serial link that a DataLogger holds.
 * StartThread hands a logger to one shared BackgroundWorker. Its FPThread waits for the link, then
 * on each cycle takes the shared mutex, reads nine values into fields, and runs RefreshPanel on
 * the UI thread through Invoke. RefreshPanel turns those fields into label text and shows or hides
 * labels based on the picker mode and the harmonic. StopThread clears threadRunning and pumps
 * messages until the loop sets threadStopped, and InServiceMode picks which readout fills the
 * space right of the rep rate.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using BaseGui;

namespace TaliskerGui
{
  public class TopPanelControl : UserControl
  {
    /// <summary>
    /// Both fields are static, so every panel instance shares one polling worker and one lock, and
    /// IsBusy lets only one polling loop run at a time.
    /// </summary>
    static BackgroundWorker littleworker = new BackgroundWorker();
    static Mutex mutex = new Mutex();

    private System.ComponentModel.IContainer components = null;
    private delegate void ScreenUpdater();
    private System.Windows.Forms.Label Top_label;
    private System.Windows.Forms.Label Energy_label;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label Energy_Out_label;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label Power_Out_label;
    private System.Windows.Forms.Label Power_label;
    private System.Windows.Forms.Label Regen_label;
    private System.Windows.Forms.Label Picker_label;
    private System.Windows.Forms.Label Status_label;
    private System.Windows.Forms.Label Seed_label;
    private System.Windows.Forms.Label Attenuation_label;
    private System.Windows.Forms.Label KHz_label;
    private System.Windows.Forms.Label RepRate_label;
    private System.Windows.Forms.Label Pulse_Picker_label;
    private System.Windows.Forms.Label Laser_Status_label;
    private System.Windows.Forms.Label Seed_Laser_label;
    private System.Windows.Forms.Label MHz_label;
    private System.Windows.Forms.Label Attenuation_Output_label;
    private System.Windows.Forms.Label Measured_RR_label;
    private System.Windows.Forms.Label Second_parm_label;
    private System.Windows.Forms.Label Second_Parm_End_label;
    private System.Windows.Forms.Label Residual_Power_label;
    private System.Windows.Forms.Label Comma_label;
    private System.Windows.Forms.Label Watts_label;
    private System.Windows.Forms.Label Mode_label;
    private System.Windows.Forms.Label nm_label;
    private System.Windows.Forms.Timer littleclock;

    /// <summary>
    /// This is the loop's run flag. It is set by StartThread, cleared by StopThread, and checked
    /// both while waiting for the link and once per polling cycle.
    /// </summary>
    public bool threadRunning = false;
    /// <summary>
    /// The pause in milliseconds after each parameter read, and the base of the timer interval in
    /// StopThread.
    /// </summary>
    private int refreshRate = 100;
    private DataLogger logger;
    private ScreenUpdater doUpdate;
    /// <summary>
    /// Starts true so that StopThread returns at once when no loop has ever run. FPThread sets it
    /// false only after the connection wait ends.
    /// </summary>
    public bool   threadStopped = true;

    /// <summary>
    /// The worker thread writes these fields and RefreshPanel reads them on the UI thread.
    /// LaserStatus shows "Unknown" until the first ?STATE read.
    /// </summary>
    private string LaserStatus = "Unknown";
    private float  EnergyOut;
    private float  PowerOut;
    private int    RepRate;
    private float  MeasuredRepRate;
    private int    Attenuation;
    private int    PPMode;
    private float  SeedLaser;
    private int    HarmonicsOutput;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the labels. The energy and power rows and their uJ and W units start hidden, and
    /// Mode_label starts at "355" until the first refresh.
    /// </summary>
    private void InitializeComponent()
    {
      this.Top_label = new System.Windows.Forms.Label();
      this.Energy_label = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.Energy_Out_label = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.Power_Out_label = new System.Windows.Forms.Label();
      this.Power_label = new System.Windows.Forms.Label();
      this.Regen_label = new System.Windows.Forms.Label();
      this.Picker_label = new System.Windows.Forms.Label();
      this.Status_label = new System.Windows.Forms.Label();
      this.Seed_label = new System.Windows.Forms.Label();
      this.Attenuation_label = new System.Windows.Forms.Label();
      this.KHz_label = new System.Windows.Forms.Label();
      this.RepRate_label = new System.Windows.Forms.Label();
      this.Pulse_Picker_label = new System.Windows.Forms.Label();
      this.Laser_Status_label = new System.Windows.Forms.Label();
      this.Seed_Laser_label = new System.Windows.Forms.Label();
      this.MHz_label = new System.Windows.Forms.Label();
      this.Attenuation_Output_label = new System.Windows.Forms.Label();
      this.Measured_RR_label = new System.Windows.Forms.Label();
      this.Second_parm_label = new System.Windows.Forms.Label();
      this.Second_Parm_End_label = new System.Windows.Forms.Label();
      this.Residual_Power_label = new System.Windows.Forms.Label();
      this.Comma_label = new System.Windows.Forms.Label();
      this.Watts_label = new System.Windows.Forms.Label();
      this.Mode_label = new System.Windows.Forms.Label();
      this.nm_label = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // Top_label
      // 
      this.Top_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Top_label.Location = new System.Drawing.Point(80, 5);
      this.Top_label.Name = "Top_label";
      this.Top_label.Size = new System.Drawing.Size(70, 15);
      this.Top_label.TabIndex = 0;
      this.Top_label.Text = "TALISKER:";
      // 
      // Energy_label
      // 
      this.Energy_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Energy_label.Location = new System.Drawing.Point(40, 95);
      this.Energy_label.Name = "Energy_label";
      this.Energy_label.Size = new System.Drawing.Size(110, 15);
      this.Energy_label.TabIndex = 1;
      this.Energy_label.Text = "355-nm Energy:";
      this.Energy_label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.Energy_label.Visible = false;
      // 
      // label1
      // 
      this.label1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.Location = new System.Drawing.Point(211, 95);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(25, 15);
      this.label1.TabIndex = 5;
      this.label1.Text = "uJ";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.label1.Visible = false;
      // 
      // Energy_Out_label
      // 
      this.Energy_Out_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Energy_Out_label.Location = new System.Drawing.Point(171, 95);
      this.Energy_Out_label.Name = "Energy_Out_label";
      this.Energy_Out_label.Size = new System.Drawing.Size(40, 15);
      this.Energy_Out_label.TabIndex = 4;
      this.Energy_Out_label.Text = "0.0";
      this.Energy_Out_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.Energy_Out_label.Visible = false;
      // 
      // label2
      // 
      this.label2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label2.Location = new System.Drawing.Point(211, 108);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(25, 15);
      this.label2.TabIndex = 10;
      this.label2.Text = "W";
      this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.label2.Visible = false;
      // 
      // Power_Out_label
      // 
      this.Power_Out_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Power_Out_label.Location = new System.Drawing.Point(171, 108);
      this.Power_Out_label.Name = "Power_Out_label";
      this.Power_Out_label.Size = new System.Drawing.Size(40, 15);
      this.Power_Out_label.TabIndex = 9;
      this.Power_Out_label.Text = "0.00";
      this.Power_Out_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.Power_Out_label.Visible = false;
      // 
      // Power_label
      // 
      this.Power_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Power_label.Location = new System.Drawing.Point(40, 108);
      this.Power_label.Name = "Power_label";
      this.Power_label.Size = new System.Drawing.Size(110, 15);
      this.Power_label.TabIndex = 6;
      this.Power_label.Text = "355-nm  Power:";
      this.Power_label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.Power_label.Visible = false;
      // 
      // Regen_label
      // 
      this.Regen_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Regen_label.Location = new System.Drawing.Point(30, 35);
      this.Regen_label.Name = "Regen_label";
      this.Regen_label.Size = new System.Drawing.Size(120, 15);
      this.Regen_label.TabIndex = 11;
      this.Regen_label.Text = "Amplifier Stage:";
      this.Regen_label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // Picker_label
      // 
      this.Picker_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Picker_label.Location = new System.Drawing.Point(16, 50);
      this.Picker_label.Name = "Picker_label";
      this.Picker_label.Size = new System.Drawing.Size(134, 15);
      this.Picker_label.TabIndex = 12;
      this.Picker_label.Text = "Pulse Picker mode:";
      this.Picker_label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // Status_label
      // 
      this.Status_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Status_label.Location = new System.Drawing.Point(16, 20);
      this.Status_label.Name = "Status_label";
      this.Status_label.Size = new System.Drawing.Size(134, 15);
      this.Status_label.TabIndex = 13;
      this.Status_label.Text = "Laser Status:";
      this.Status_label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // Seed_label
      // 
      this.Seed_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Seed_label.Location = new System.Drawing.Point(16, 80);
      this.Seed_label.Name = "Seed_label";
      this.Seed_label.Size = new System.Drawing.Size(134, 15);
      this.Seed_label.TabIndex = 14;
      this.Seed_label.Text = "Seed Laser:";
      this.Seed_label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // Attenuation_label
      // 
      this.Attenuation_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Attenuation_label.Location = new System.Drawing.Point(16, 65);
      this.Attenuation_label.Name = "Attenuation_label";
      this.Attenuation_label.Size = new System.Drawing.Size(134, 15);
      this.Attenuation_label.TabIndex = 15;
      this.Attenuation_label.Text = "Attenuation:";
      this.Attenuation_label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // KHz_label
      // 
      this.KHz_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.KHz_label.Location = new System.Drawing.Point(210, 35);
      this.KHz_label.Name = "KHz_label";
      this.KHz_label.Size = new System.Drawing.Size(30, 15);
      this.KHz_label.TabIndex = 16;
      this.KHz_label.Text = "KHz";
      this.KHz_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // RepRate_label
      // 
      this.RepRate_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.RepRate_label.Location = new System.Drawing.Point(171, 35);
      this.RepRate_label.Name = "RepRate_label";
      this.RepRate_label.Size = new System.Drawing.Size(40, 15);
      this.RepRate_label.TabIndex = 17;
      this.RepRate_label.Text = "0";
      this.RepRate_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // Pulse_Picker_label
      // 
      this.Pulse_Picker_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Pulse_Picker_label.Location = new System.Drawing.Point(171, 50);
      this.Pulse_Picker_label.Name = "Pulse_Picker_label";
      this.Pulse_Picker_label.Size = new System.Drawing.Size(150, 15);
      this.Pulse_Picker_label.TabIndex = 18;
      this.Pulse_Picker_label.Text = "Continuous";
      this.Pulse_Picker_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // Laser_Status_label
      // 
      this.Laser_Status_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Laser_Status_label.Location = new System.Drawing.Point(171, 20);
      this.Laser_Status_label.Name = "Laser_Status_label";
      this.Laser_Status_label.Size = new System.Drawing.Size(155, 15);
      this.Laser_Status_label.TabIndex = 19;
      this.Laser_Status_label.Text = "Ready";
      this.Laser_Status_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // Seed_Laser_label
      // 
      this.Seed_Laser_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Seed_Laser_label.Location = new System.Drawing.Point(171, 80);
      this.Seed_Laser_label.Name = "Seed_Laser_label";
      this.Seed_Laser_label.Size = new System.Drawing.Size(40, 15);
      this.Seed_Laser_label.TabIndex = 21;
      this.Seed_Laser_label.Text = "0";
      this.Seed_Laser_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // MHz_label
      // 
      this.MHz_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.MHz_label.Location = new System.Drawing.Point(210, 80);
      this.MHz_label.Name = "MHz_label";
      this.MHz_label.Size = new System.Drawing.Size(32, 15);
      this.MHz_label.TabIndex = 20;
      this.MHz_label.Text = "MHz";
      this.MHz_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // Attenuation_Output_label
      // 
      this.Attenuation_Output_label.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Attenuation_Output_label.Location = new System.Drawing.Point(171, 65);
      this.Attenuation_Output_label.Name = "Attenuation_Output_label";
      this.Attenuation_Output_label.Size = new System.Drawing.Size(40, 15);
      this.Attenuation_Output_label.TabIndex = 22;
      this.Attenuation_Output_label.Text = "0";
      this.Attenuation_Output_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // Measured_RR_label
      // 
      this.Measured_RR_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Measured_RR_label.Location = new System.Drawing.Point(258, 35);
      this.Measured_RR_label.Name = "Measured_RR_label";
      this.Measured_RR_label.Size = new System.Drawing.Size(40, 15);
      this.Measured_RR_label.TabIndex = 23;
      this.Measured_RR_label.Text = "0";
      this.Measured_RR_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // Second_parm_label
      // 
      this.Second_parm_label.AutoSize = true;
      this.Second_parm_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Second_parm_label.Location = new System.Drawing.Point(247, 35);
      this.Second_parm_label.Name = "Second_parm_label";
      this.Second_parm_label.Size = new System.Drawing.Size(11, 13);
      this.Second_parm_label.TabIndex = 24;
      this.Second_parm_label.Text = "[";
      // 
      // Second_Parm_End_label
      // 
      this.Second_Parm_End_label.AutoSize = true;
      this.Second_Parm_End_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Second_Parm_End_label.Location = new System.Drawing.Point(298, 35);
      this.Second_Parm_End_label.Name = "Second_Parm_End_label";
      this.Second_Parm_End_label.Size = new System.Drawing.Size(11, 13);
      this.Second_Parm_End_label.TabIndex = 25;
      this.Second_Parm_End_label.Text = "]";
      // 
      // Residual_Power_label
      // 
      this.Residual_Power_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Residual_Power_label.Location = new System.Drawing.Point(245, 35);
      this.Residual_Power_label.Name = "Residual_Power_label";
      this.Residual_Power_label.Size = new System.Drawing.Size(30, 15);
      this.Residual_Power_label.TabIndex = 26;
      this.Residual_Power_label.Text = "0";
      this.Residual_Power_label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // Comma_label
      // 
      this.Comma_label.AutoSize = true;
      this.Comma_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Comma_label.Location = new System.Drawing.Point(235, 35);
      this.Comma_label.Name = "Comma_label";
      this.Comma_label.Size = new System.Drawing.Size(11, 13);
      this.Comma_label.TabIndex = 27;
      this.Comma_label.Text = ",";
      // 
      // Watts_label
      // 
      this.Watts_label.AutoSize = true;
      this.Watts_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Watts_label.Location = new System.Drawing.Point(275, 36);
      this.Watts_label.Name = "Watts_label";
      this.Watts_label.Size = new System.Drawing.Size(19, 13);
      this.Watts_label.TabIndex = 28;
      this.Watts_label.Text = "W";
      // 
      // Mode_label
      // 
      this.Mode_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Mode_label.Location = new System.Drawing.Point(171, 5);
      this.Mode_label.Name = "Mode_label";
      this.Mode_label.Size = new System.Drawing.Size(35, 15);
      this.Mode_label.TabIndex = 29;
      this.Mode_label.Text = "355";
      this.Mode_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // nm_label
      // 
      this.nm_label.AutoSize = true;
      this.nm_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.nm_label.Location = new System.Drawing.Point(205, 6);
      this.nm_label.Name = "nm_label";
      this.nm_label.Size = new System.Drawing.Size(58, 13);
      this.nm_label.TabIndex = 30;
      this.nm_label.Text = "nm Mode";
      this.nm_label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // TopPanelControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.ControlDark;
      this.Controls.Add(this.nm_label);
      this.Controls.Add(this.Mode_label);
      this.Controls.Add(this.Watts_label);
      this.Controls.Add(this.Comma_label);
      this.Controls.Add(this.Residual_Power_label);
      this.Controls.Add(this.Second_Parm_End_label);
      this.Controls.Add(this.Second_parm_label);
      this.Controls.Add(this.Measured_RR_label);
      this.Controls.Add(this.Attenuation_Output_label);
      this.Controls.Add(this.Seed_Laser_label);
      this.Controls.Add(this.MHz_label);
      this.Controls.Add(this.Laser_Status_label);
      this.Controls.Add(this.Pulse_Picker_label);
      this.Controls.Add(this.RepRate_label);
      this.Controls.Add(this.KHz_label);
      this.Controls.Add(this.Attenuation_label);
      this.Controls.Add(this.Seed_label);
      this.Controls.Add(this.Status_label);
      this.Controls.Add(this.Picker_label);
      this.Controls.Add(this.Regen_label);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.Power_Out_label);
      this.Controls.Add(this.Power_label);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.Energy_Out_label);
      this.Controls.Add(this.Energy_label);
      this.Controls.Add(this.Top_label);
      this.Name = "TopPanelControl";
      this.Size = new System.Drawing.Size(342, 133);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    /// <summary>
    /// Construction only lays out the labels. Polling starts only when StartThread is called with a
    /// non-null logger.
    /// </summary>
    public TopPanelControl()
    {
      InitializeComponent();
    }
    
    /// <summary>
    /// The setter is write-only. A running loop uses a new value on its next Sleep, because it
    /// reads the field each time.
    /// </summary>
    public int RefreshRate
    {
      set
      {
        refreshRate = value;
      }
    }
    
    /// <summary>
    /// The service view and the operator view share the space right of the rep rate. Service shows
    /// the bracketed measured rate, operator shows the residual power in W.
    /// </summary>
    public bool InServiceMode
    {
      set
      {
        // The setter is write-only. Until it is first set, all five labels keep the visibility
        // InitializeComponent gave them, so both readouts are shown.
        if (value == true)
        {
          Measured_RR_label.Visible     = true;
          Second_parm_label.Visible     = true;
          Second_Parm_End_label.Visible = true;
          Residual_Power_label.Visible  = false;
          Watts_label.Visible           = false;
        }
        else
        {
          Measured_RR_label.Visible     = false;
          Second_parm_label.Visible     = false;
          Second_Parm_End_label.Visible = false;
          Residual_Power_label.Visible  = true;
          Watts_label.Visible           = true;
        }
      }
    }

    public void StartThread(DataLogger lgr)
    {
      // A null logger is ignored, which leaves any earlier logger and any running loop as they
      // were.
      if (lgr == null) return;

      logger = lgr;
      // The logger is replaced even when a loop is already running, and that loop reads the new
      // logger on its next pass.
      if (littleworker.IsBusy) return;

      // FPThread removes this handler as its first step, so a later StartThread never leaves two
      // handlers attached to the shared worker.
      littleworker.DoWork += new DoWorkEventHandler(this.FPThread);
      threadRunning = true;
      littleworker.RunWorkerAsync();
      littleworker.WorkerSupportsCancellation = true;
    }
  
    public  void StopThread()
    {
      // The loop exits after finishing its current cycle.
      threadRunning = false;
      
      // wait for final thread read to finish, otherwise sockets closed these
      // instances are still in the thread and want to update screen.
      // Messages are pumped meanwhile, as the loop's last Invoke needs the UI thread.
      while (!threadStopped)
      {
        Application.DoEvents();
        Thread.Sleep(10);
      }
      
      // Starts a one-shot Windows Forms timer. With the default refreshRate of 100 it ticks once
      // after 1100 ms, and OnTimer then stops and disposes it.
      littleclock          =  new System.Windows.Forms.Timer();
      littleclock.Interval =  refreshRate + 1000;
      littleclock.Tick     += new System.EventHandler(this.OnTimer);
      threadRunning        = false;
      littleclock.Start();
    }
    
    /// <summary>
    /// Runs on the UI thread at the first tick. Stopping before disposing means the timer never
    /// ticks again.
    /// </summary>
    private void OnTimer (object source, EventArgs e)
    {
      littleclock.Stop();
      littleclock.Dispose();
    }

    // thread that constantly reads FP values
    private void FPThread (object sender, DoWorkEventArgs e)
    {
      // This unhooks the handler that StartThread added, and is paired with that line.
      littleworker.DoWork -= new DoWorkEventHandler(this.FPThread);

      // wait for connection to engine
      while (!logger.iSerial.connected && threadRunning)
      {
        Thread.Sleep(100);
      }

      // StopThread waits on this flag, which is cleared only after the link is up or threadRunning
      // has gone false.
      threadStopped = false;
      // RefreshPanel is attached for this loop's lifetime only. The loop below runs until
      // threadRunning or the logger's own logThreadRunning turns false.
      doUpdate     += new ScreenUpdater(this.RefreshPanel);
      
      // read dpm values from laser
      while (threadRunning == true && logger.logThreadRunning == true)
      {
        if (logger.iSerial.connected)
        {
          // The lock is held across all nine reads and the screen refresh. Other code that takes
          // GetMutex can then keep its own link traffic from interleaving with a polling cycle.
          if (GetMutex() == true)
          {
            try
            {
            // engine
            logger.iSerial.GetParam("?ENERGYE",    out EnergyOut);  Thread.Sleep(refreshRate);
            // Each of the nine reads is followed by a refreshRate pause. At the default 100 ms, a
            // cycle takes at least 9 × 100 = 900 ms plus link time, and the lock is held for all
            // of it.
            logger.iSerial.GetParam("?PPDOUT",     out PowerOut);   Thread.Sleep(refreshRate);
            logger.iSerial.GetParam("?RR",         out RepRate);    Thread.Sleep(refreshRate);
            logger.iSerial.GetParam("?EXTRR",      out MeasuredRepRate);  Thread.Sleep(refreshRate);
            logger.iSerial.GetParam("?AOMMODE",    out PPMode);     Thread.Sleep(refreshRate);
            logger.iSerial.GetParam("?STATE",      out LaserStatus);Thread.Sleep(refreshRate);
            logger.iSerial.GetParam("?seedf",      out SeedLaser);  Thread.Sleep(refreshRate);
            logger.iSerial.GetParam("?HARM:MODE",  out HarmonicsOutput); Thread.Sleep(refreshRate);
            logger.iSerial.GetParam("?ATT",        out Attenuation);  Thread.Sleep(refreshRate);
            
            // update display
            if (logger.iSerial.connected)
            {
              // Invoke blocks until RefreshPanel returns on the UI thread, so the fields are not
              // overwritten while the labels are being set.
              Invoke(doUpdate);
            }
            }
            finally
            {
              // Runs even if a read or Invoke throws, and releases on this worker thread, which is
              // the thread that took the lock.
              ReleaseMutex();
            }
          }
        }
        else
        {
          // Sleeps while disconnected so the loop does not spin.
          Thread.Sleep(refreshRate);
        }
      }
      
      // Detaches RefreshPanel, so a later loop adds it afresh.
      doUpdate     -= new ScreenUpdater(this.RefreshPanel);
    
      // Setting this ends the DoEvents wait in StopThread.
      threadStopped = true;
    }
    
    // update screen with new values
    public void RefreshPanel()
    {
      // Numbers are formatted with the current culture's default ToString. When the control is
      // hidden, the switch below may blank energy and power again.
      Energy_Out_label.Text     = (EnergyOut).ToString();
      Power_Out_label.Text      = (PowerOut).ToString();
      RepRate_label.Text        = (RepRate).ToString(); 
      Attenuation_Output_label.Text = (Attenuation).ToString();
      // Example: MeasuredRepRate 2000 displays as 200.
      Measured_RR_label.Text    = (MeasuredRepRate/10f).ToString();
      // Example: PowerOut 2.5 and MeasuredRepRate 4000 give 2.5 * 4000 / 10000 = 1.
      Residual_Power_label.Text = (PowerOut * MeasuredRepRate/10000f).ToString();
      
      // Modes 2 and 3 blank energy and power. Any other value except 0 leaves the previous picker
      // text in place.
      switch (PPMode)
      {
        case 0:
          Pulse_Picker_label.Text = "Continuous";
          break;
        case 2:
          Pulse_Picker_label.Text   = "Divided";
          Energy_Out_label.Text     = "";
          Power_Out_label.Text      = "";
          break;
        case 3:
          Pulse_Picker_label.Text   = "Burst";
          Energy_Out_label.Text     = "";
          Power_Out_label.Text      = "";
          break;
      }
      
      // Shows the ?STATE reply as returned, without mapping it to other text.
      Laser_Status_label.Text   = LaserStatus;
      Seed_Laser_label.Text     = (SeedLaser).ToString();
      // Shows the raw harmonic value, for example 355, next to the nm Mode text.
      Mode_label.Text           = (HarmonicsOutput).ToString();
      
      // The energy and power rows and their unit labels are shown only when the harmonic reads
      // 355.
      if (HarmonicsOutput == 355)
      {
        Energy_label.Visible      = true;
        Energy_Out_label.Visible  = true;
        Power_label.Visible       = true;
        Power_Out_label.Visible   = true;
        label1.Visible            = true;
        label2.Visible            = true;
      }
      else
      {
        Energy_label.Visible      = false;
        Energy_Out_label.Visible  = false;
        Power_label.Visible       = false;
        Power_Out_label.Visible   = false;
        label1.Visible            = false;
        label2.Visible            = false;
      } 
    }
    
    /// <summary>
    /// WaitOne has no timeout and blocks until the lock is free. It must be released on the same
    /// thread that took it.
    /// </summary>
    public bool GetMutex()
    {
      return mutex.WaitOne();
    }

    public void ReleaseMutex()
    {
      mutex.ReleaseMutex();
    }

  }
}
