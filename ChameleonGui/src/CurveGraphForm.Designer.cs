using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace ChameleonGui
{
    public class CurveGraphForm : System.Windows.Forms.Form
    {
	private System.ComponentModel.IContainer components;
	private DraveLia.GraphControl graphCurve;
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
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
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurveGraphForm));
		this.graphCurve = new DraveLia.GraphControl();
		this.SuspendLayout();
		// 
		// graphCurve
		// 
		this.graphCurve.Dock = System.Windows.Forms.DockStyle.Fill;
		this.graphCurve.Location = new System.Drawing.Point(0, 0);
		this.graphCurve.Name = "graphCurve";
		this.graphCurve.Size = new System.Drawing.Size(292, 266);
		this.graphCurve.TabIndex = 0;
		// 
		// CurveGraphForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(292, 266);
		this.Controls.Add(this.graphCurve);
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Name = "CurveGraphForm";
		this.Text = "Curve Plot";
		this.ResumeLayout(false);

	}
	#endregion



	public CurveGraphForm()
	{
	    InitializeComponent();
	    graphCurve.xLabel = "Wavelength (nm)";
	    graphCurve.xLabelFormat = "g4";
	}
	public void FillGraphPoints(double[] graphPointsx, double[] graphPointsy, string curveName)
	{
	    int i = graphPointsx.GetUpperBound(0);
	    while ((i > 0) && (graphPointsx[i] == 0))
	    {
		i--;
	    }
	    if (i != 0)
	    {
		// recreate  arrays of the correct length and dump the zeros
		double[] xcrds = new double[i + 1];
		double[] ycrds = new double[i + 1];
		for (int n = 0; n <= i; n++)
		{
		    xcrds[n] = graphPointsx[n];
		    ycrds[n] = graphPointsy[n];
		}
		graphCurve.AddPoints(xcrds, ycrds, DraveLia.GraphControl.LineStyle.Points, Color.Blue, "Curve Points");
		graphCurve.SetArea(680.0, 1080.0, 8000.0, 60000.0);
		graphCurve.title="";
		this.Text = curveName;
		this.Invalidate();
	    }
	}
    }
}
