/*
 * Shows X and Y beam profile curves on one graph control in a maximized window. The position axis
 * is fixed at -3000 to 3000 and the value axis at 0 to 1. Callers push curves through the add
 * methods, which redraw at once, and report peaks through the title.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraveLia;


namespace ChameleonGui
{
	public class BeamProfilerFullscreenForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		public int xPeak, yPeak;
		private DraveLia.GraphControl Live_graphControl;

		/// <summary>
		/// Adds to the same control as AddYPoints, so the two curves are told apart only by the
		/// color and label passed in.
		/// </summary>
		public void AddXPoints(double[] xPos, double[] xData, GraphControl.LineStyle lineStyle, Color color, string str)
		{
			Live_graphControl.AddPoints(xPos, xData, lineStyle, color, str);
			Live_graphControl.Invalidate();
		}
		public void AddYPoints(double[] yPos, double[] yData, GraphControl.LineStyle lineStyle, Color color, string str)
		{
			Live_graphControl.AddPoints(yPos, yData, lineStyle, color, str);
			Live_graphControl.Invalidate();

		}
		public void UpdatePeakPoints( int xPos, int yPos)
		{
			// D4 pads to four digits, so 42 shows as 0042 and -37 as -0037; this method calls no
			// Invalidate itself.
			Live_graphControl.title = "XPeak=" + xPos.ToString("D4") + "  YPeak=" + yPos.ToString("D4") ;
		}
		public void ClearPoints()
		{
			Live_graphControl.ClearPoints();
		}
		public BeamProfilerFullscreenForm()
		{
			// Must run first, because Live_graphControl is created inside InitializeComponent and
			// the lines below would otherwise dereference null.
			InitializeComponent();
			// set up the graph control for the scan
			Live_graphControl.title = "Current X and Y position";
			Live_graphControl.xLabel = "Position (µm) X=Yellow, Y=Red";
			Live_graphControl.xLabelFormat = "g4";
			Live_graphControl.yLabel = "";
			Live_graphControl.xMax = 3000;
			Live_graphControl.xMin = -3000;
			Live_graphControl.yMax = 1.0;  // values are unit normalized
			Live_graphControl.yMin = 0.0;

		}


		#region Windows Form Designer generated code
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BeamProfilerFullscreenForm));
			this.Live_graphControl = new DraveLia.GraphControl();
			this.SuspendLayout();
			// 
			// Live_graphControl
			// 
			this.Live_graphControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.Live_graphControl.BlackBackground = true;
			this.Live_graphControl.Location = new System.Drawing.Point(12, 12);
			this.Live_graphControl.Name = "Live_graphControl";
			this.Live_graphControl.ShowGrid = true;
			this.Live_graphControl.Size = new System.Drawing.Size(268, 242);
			this.Live_graphControl.TabIndex = 0;
			// 
			// BeamProfilerFullscreenForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.Live_graphControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "BeamProfilerFullscreenForm";
			this.Text = "ThorLabs BeamProfiler";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
