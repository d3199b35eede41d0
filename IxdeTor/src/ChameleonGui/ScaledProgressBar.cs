/*
 * Wraps a VerticalProgressBar in a user control and, when ScaleOn is set, paints a numbered tick
 * scale in a 20-pixel strip to its left. The range, value and colour properties pass straight
 * through to the inner bar, and each setter invalidates the control so the scale repaints to
 * match. Resize and the ScaleOn setter both size the bar to keep that strip free. Paint then reads
 * the bar's Location, Height and range to place one label and tick per graduation, with the lowest
 * value at the bottom.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ChameleonGui
{
	public class ScaledProgressBar : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Step between scale ticks, in value units; Paint draws no scale while it is 0.
		/// </summary>
		private int graduation = 1;
		private System.ComponentModel.IContainer components;
		private VerticalProgressBar.VerticalProgressBar verticalProgressBar;

		/// <summary>
		/// Read by Resize and Paint to choose between the full-size layout and the layout with the
		/// label strip.
		/// </summary>
		private bool scaleOn = false;

		public ScaledProgressBar()
		{
			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.verticalProgressBar = new VerticalProgressBar.VerticalProgressBar();
			this.SuspendLayout();
			// 
			// verticalProgressBar
			// 
			this.verticalProgressBar.BorderStyle = VerticalProgressBar.BorderStyles.Classic;
			this.verticalProgressBar.Color = System.Drawing.Color.Blue;
			this.verticalProgressBar.Location = new System.Drawing.Point(96, 0);
			this.verticalProgressBar.Maximum = 100;
			this.verticalProgressBar.Minimum = 0;
			this.verticalProgressBar.Name = "verticalProgressBar";
			this.verticalProgressBar.Size = new System.Drawing.Size(54, 150);
			this.verticalProgressBar.Step = 10;
			this.verticalProgressBar.Style = VerticalProgressBar.Styles.Solid;
			this.verticalProgressBar.TabIndex = 0;
			this.verticalProgressBar.Value = 50;
			// 
			// ScaledProgressBar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.verticalProgressBar);
			this.Name = "ScaledProgressBar";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ScaledProgressBar_Paint);
			this.Resize += new System.EventHandler(this.ScaledProgressBar_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		[Description("Show VerticalProgressBar Scale"), Category("VerticalProgressBar")]
		public bool ScaleOn
		{
			get
			{
				return scaleOn;
			}
			set
			{
				// Layout only changes on a real toggle, so setting the current value again moves
				// nothing.
				if(scaleOn != value)
				{
					if(value)
					{
						//change dock style of verticalprogresssbar
						this.verticalProgressBar.Dock = DockStyle.None;
						//resize progressbar
						this.verticalProgressBar.Height = this.Height;
						// Shifting the bar 20 pixels right leaves room for the labels that Paint
						// draws at Location.X - 20.
						this.verticalProgressBar.Width  = this.Width - 20;
						this.verticalProgressBar.Location = new Point(20,3);
					}
					else
					{
						//resize progressbar
						this.verticalProgressBar.Size = new Size(verticalProgressBar.Width,verticalProgressBar.Size.Height);
						this.verticalProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
					}
					//redraw
					this.Invalidate();
				}
				scaleOn = value;
			}
		}

		[Description("Set the interval between each garduation line on the Scale")]
		public int Graduation
		{
			get
			{
				return graduation;
			}

			set
			{
				// A graduation wider than the whole range is ignored and the old value is kept,
				// but the control still repaints.
				if(value <= verticalProgressBar.Maximum - verticalProgressBar.Minimum)
				{
					graduation = value;
				}

				this.Invalidate();
			}
		}

		[Description("Determines the maximum value on the scale")]
		public int Maximum
		{
			get
			{
				return verticalProgressBar.Maximum;
			}
			set
			{
				verticalProgressBar.Maximum = value;
				this.Invalidate();
			}
		}

		[Description("Determines the minimum value on the scale")]
		public int Minimum
		{
			get
			{
				return verticalProgressBar.Minimum;
			}

			set
			{
				verticalProgressBar.Minimum = value;
				this.Invalidate();
			}
		}

		[Description("Determines the value on the scale")]
		public int Value
		{
			get
			{
				return verticalProgressBar.Value;
			}

			set
			{
				verticalProgressBar.Value = value;
				this.Invalidate();
			}
		}

		[Description("Determines the colour of the scale")]
		public Color Colour
		{
			get
			{
				return verticalProgressBar.Color;
			}

			set
			{
				verticalProgressBar.Color = value;
				this.Invalidate();
			}
		}


		private void ScaledProgressBar_Resize(object sender, System.EventArgs e)
		{
			if(scaleOn)
			{
				// Keeps the 20-pixel label strip while the scale is on; otherwise the bar takes
				// the full control size.
				verticalProgressBar.Size = new Size(this.Width - 20,this.Height);
			}
			else
			{
				verticalProgressBar.Size = new Size(this.Width,this.Height);
			}

			this.Invalidate();
		}

		private void ScaledProgressBar_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			//Create Graphics to display the string
			Graphics g = e.Graphics;

			//Create Font for the string.
			Font displayFont = new Font("Ariel",6);

			//Create brush for the drawstring
			Brush displayBrush = System.Drawing.Brushes.Black;
			
			//Create pen to draw lines
			System.Drawing.Pen displayPen = new Pen(displayBrush, 2);
			
			if(graduation != 0)
			{
				// Counts the whole steps in the range; for example, a range of 0..100 with
				// graduation 10 gives 10.
				int number = (verticalProgressBar.Maximum - verticalProgressBar.Minimum) / graduation;
				// The span can shrink below the graduation after Maximum or Minimum changes. That
				// would leave no full step to draw.
				if(number == 0)
				{
					return;
				}
				// Pixels per step: with a bar height of 150, graduation 10 and range 100, this is
				// 150 * 10 / 100 = 15.
				float interval = (float)verticalProgressBar.Size.Height * graduation / (verticalProgressBar.Maximum - verticalProgressBar.Minimum);
				int j = 0;

				if(scaleOn)
				{            
					// j counts steps up from the bar's bottom edge, so with those numbers the tick
					// for 30 (j = 3) lands 45 pixels up and the tick for 100 sits on the top edge.
					for(int i = verticalProgressBar.Minimum;i <= verticalProgressBar.Maximum;i = i + graduation)
					{
						g.DrawString(i.ToString(), displayFont, new System.Drawing.SolidBrush(System.Drawing.Color.Black),verticalProgressBar.Location.X - 20,verticalProgressBar.Location.Y + verticalProgressBar.Height - j*interval - 3);
						// The tick runs from 1 to 6 pixels left of the bar, between the label and
						// the bar.
						g.DrawLine(displayPen,new PointF(verticalProgressBar.Location.X - 1,verticalProgressBar.Location.Y + verticalProgressBar.Height - j*interval),new PointF(verticalProgressBar.Location.X - 6,verticalProgressBar.Location.Y + verticalProgressBar.Height - j*interval));
						j++;
					}
				}
				else
				{
					for(int i = verticalProgressBar.Minimum;i <= verticalProgressBar.Maximum;i = i + graduation)
					{
						g.DrawString(" ", displayFont, new System.Drawing.SolidBrush(System.Drawing.Color.Black),verticalProgressBar.Location.X - 20,verticalProgressBar.Location.Y + verticalProgressBar.Height - j*interval - 3);
						j++;
					}
				}
			}
		}
	}
}
