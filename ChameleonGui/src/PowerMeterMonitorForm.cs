/*
 * Shows a live power reading. On Load, a thread pool loop polls the meter every 100 ms and hands
 * each successful reading to the UI thread, which prints it in the label. The loop stops once the
 * form is disposed or BeginInvoke fails because the window handle is gone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using DraveLia;

namespace ChameleonGui
{
	public class PowerMeterMonitorForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label PowerMonitorlabel;
		private System.Windows.Forms.Label label1;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.PowerMonitorlabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// PowerMonitorlabel
			// 
			this.PowerMonitorlabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PowerMonitorlabel.Font = new System.Drawing.Font("Courier New", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.PowerMonitorlabel.Location = new System.Drawing.Point(12, 9);
			this.PowerMonitorlabel.Name = "PowerMonitorlabel";
			this.PowerMonitorlabel.Size = new System.Drawing.Size(205, 45);
			this.PowerMonitorlabel.TabIndex = 0;
			this.PowerMonitorlabel.Text = "0.0";
			this.PowerMonitorlabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Courier New", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(223, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(59, 45);
			this.label1.TabIndex = 1;
			this.label1.Text = "W";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// PowerMeterMonitorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 63);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.PowerMonitorlabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PowerMeterMonitorForm";
			this.Text = "Power Meter Readout";
			this.Load += new System.EventHandler(this.PowerMeterMonitorForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private PowerMeter theMeter;
		private delegate void UpdateformSig(float rd);
		private UpdateformSig Updateform;

		public PowerMeterMonitorForm(PowerMeter mtr)
		{
			InitializeComponent();
			theMeter = mtr;

		}
		/// <summary>
		/// The delegate is created before the work item is queued, because the loop passes it to
		/// BeginInvoke.
		/// </summary>
		private void PowerMeterMonitorForm_Load(object sender, EventArgs e)
		{
			// define delegate
			Updateform = new UpdateformSig(UpdatePowerLabel);
			// spawn thread to monitor ...
			ThreadPool.QueueUserWorkItem(new WaitCallback(PowerMeterLoopThread), this);
		}

		private void PowerMeterLoopThread(object o)
		{
			Form p = (Form)o;
			bool didit = false;
			float res = 0.0f;
			while (p.IsDisposed == false)
			{
				// A false return skips the update, so the label keeps its last value.
				didit = theMeter.ReadPower(ref res);
				if ( didit == true && p.IsDisposed == false )
				{
					try
					{
						// The label belongs to the UI thread; BeginInvoke queues the update there
						// without making this loop wait for it.
						this.BeginInvoke(Updateform, res);
					}
					catch (InvalidOperationException)
					{
						// window handle is gone: the form has been closed
						break;
					}
				}
				// refresh at 10Hz
				Thread.Sleep(100);
			}
		}
		private void UpdatePowerLabel(float reading)
		{
			// F3 gives three decimals, so 1.23456 shows as 1.235.
			PowerMonitorlabel.Text = reading.ToString("F3");
		}
	}
}
