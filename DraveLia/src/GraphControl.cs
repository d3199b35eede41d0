/*
 * Draws x-y charts of one or more data series in a Windows Forms control and exports them as a
 * bitmap, tab-separated text or an Excel workbook with a scatter chart. Data enters through
 * SetPoints or AddPoints into seriesList, and SetArea fits the axis bounds to it. Each paint fills
 * the background, then DrawAxes computes tick spacing, the plot rectangle insideAxes and the pixel
 * scales, and DrawPoints maps every point to pixels with those values. insideAxes, xScale and
 * yScale are only set while painting, so PixelToX, the mouse handlers and the zoom arithmetic rely
 * on an earlier paint. A left-button drag zooms to new bounds, and a right-click pins a cursor on
 * the nearest point of the first series.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Font = System.Drawing.Font;
using Rectangle = System.Drawing.Rectangle;


namespace DraveLia
{
	[ComVisible(false)] 
	public class GraphControl : UserControl
	{
		private System.ComponentModel.IContainer components;
		[ComVisible(false)]
		/// <summary>
		/// Off draws nothing. The other names draw as the first three: Line, Solid and spline as
		/// straight Lines, Points and Dot as Rectangles.
		/// </summary>
		public enum LineStyle { Lines, Rectangles, LinesAndRectangles, Off, Line = Lines, Solid = Lines, spline = Lines, Points = Rectangles, Dot = Rectangles };
		[ComVisible(false)]
		public delegate void MouseMoveDelegate(double x, double y);
		/// <summary>
		/// Raised with the data coordinates of the nearest point of the first series: on mouse move
		/// while no cursor is pinned, on a right-click that pins one, and on every paint while the
		/// cursor is shown.
		/// </summary>
		public event MouseMoveDelegate mouseMoveEvent;
		[ComVisible(false)]
		public delegate void ZoomDelegate(double xMin, double xMax, double yMin, double yMax);
		/// <summary>
		/// Raised on mouse-up with the new bounds before SetArea applies them, so a handler still
		/// sees the old xMin..yMax fields.
		/// </summary>
		public event ZoomDelegate zoomEvent;
		public bool secondaryX;
		public bool secondaryY;
		public bool displayCursor;
		public bool enableZooming;
		/// <summary>
		/// Index into the first series only; DrawAxes turns displayCursor off when this index is
		/// past the end of that series.
		/// </summary>
		public int cursorDataPoint;
		private int xDivs;
		private int yDivs;
		/// <summary>
		/// Pixels per data unit, written by DrawAxes on each paint and read by DrawSeries and the
		/// cursor drawing.
		/// </summary>
		private double xScale;
		private double yScale;
		/// <summary>
		/// Data distance between ticks, range divided by the division count from CalculateTicks.
		/// </summary>
		private double xSpacing;
		private double ySpacing;
		/// <summary>
		/// Lower and upper bounds on the tick count that CalculateTicks aims for.
		/// </summary>
		public int minTicks = 2;
		public int maxTicks = 6;
		/// <summary>
		/// Spacings in layout units: DrawAxes multiplies them by a 10-pixel grid or a 12-pixel font
		/// unit, so tickSize 0.5 gives 5-pixel tick marks.
		/// </summary>
		public double tickSize = 0.5;
		public double tickLabelSpacing = 1.5;
		public double axisLabelSpacing = 1.5;
		public double titleSpacing = 1.5;
		public string xLabel = "X-Axis";
		/// <summary>
		/// Numeric format for x tick labels only; y tick labels pick their own format from the
		/// range.
		/// </summary>
		public string xLabelFormat = "g4";
		public string yLabel = "";
		public string title = "Graph Title";
		public bool showGrid = true;
		public bool primaryX = true;
		public bool primaryY = true;
		public double xMax = 10.0;
		public double yMax = 10.0;
		public double xMin = 0.0;
		public double yMin = 0.0;
		private SolidBrush whiteBrush;
		private SolidBrush blackBrush;
		private Pen blackPen;
		private Pen bluePen;
		private Pen whitePen;
		private Pen dotPen;
		private Pen gridPen;
		private Font labelFont;
		private Font axisFont;
		/// <summary>
		/// Area painted: the client rectangle on screen, or the bitmap rectangle when ToBitmap
		/// renders.
		/// </summary>
		private Rectangle graphRect;
		/// <summary>
		/// Plot frame in pixels, derived from graphRect minus label and tick margins on every
		/// paint.
		/// </summary>
		private Rectangle insideAxes;
		/// <summary>
		/// Corners of the zoom drag in pixels; endZoom is clamped to insideAxes, startZoom is kept
		/// as pressed.
		/// </summary>
		private System.Drawing.Point startZoom;
		private System.Drawing.Point endZoom;
		private bool zooming;
		private bool blackBackground;
		/// <summary>
		/// Thread culture captured at construction, before the constructor may replace it, and put
		/// back by Dispose().
		/// </summary>
		private System.Globalization.CultureInfo oldCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

		[ComVisible(false)]
		public class Series
		{
			public Color color = Color.Red;
			public LineStyle lineStyle = LineStyle.LinesAndRectangles;
			public List<double> x;
			public List<double> y;
			/// <summary>
			/// Created from color in the constructors; changing color later does not change this
			/// pen, which is why AddPoints builds a new pen.
			/// </summary>
			public Pen pen;
			public string description;
			public Series(Color _color)
			{
				color = _color;
				x = new List<double>();
				y = new List<double>();
				pen = new Pen(color);
			}
			public Series()
			{
				x = new List<double>();
				y = new List<double>();
				pen = new Pen(color);
			}
		};
		public List<Series> seriesList;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
			this.SuspendLayout();
			// 
			// GraphControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "GraphControl";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.GraphControl_Paint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GraphControl_MouseMove);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.GraphControl_MouseClick);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GraphControl_MouseDown);
			this.Resize += new System.EventHandler(this.GraphControl_Resize);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.GraphControl_MouseUp);
			this.ResumeLayout(false);

		}
		#endregion

		[Description("Switches the background colour of the graph to black. Text will be displayed in white.")] 
		public bool BlackBackground
		{
			set
			{
				blackBackground = value;
			}
			get
			{
				return blackBackground;
			}
		}

		[Description("If true the grid lines will be visible on the graph")]
		public bool ShowGrid
		{
			set
			{
				showGrid = value;
			}
			get
			{
				return showGrid;
			}
		}

		public GraphControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Double buffering together with AllPaintingInWmPaint makes each repaint, including
			// the ones during a zoom drag, draw off-screen first.
			DoubleBuffered = true;

			SetStyle(ControlStyles.AllPaintingInWmPaint, true );

			whiteBrush = new SolidBrush(System.Drawing.Color.White);
			blackBrush = new SolidBrush(System.Drawing.Color.Black);
			blackPen = new Pen(System.Drawing.Color.Black);
			whitePen = new Pen(System.Drawing.Color.White);
			bluePen = new Pen(System.Drawing.Color.Blue);
			gridPen = new Pen(System.Drawing.Color.Gray);
			dotPen = new Pen(System.Drawing.Color.Black);
			dotPen.DashStyle = DashStyle.Dash;
			labelFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
			axisFont =  new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
			seriesList = new List<Series>();

			// Any culture whose English name lacks "English" is replaced by en-US on the calling
			// thread, so labels, the text export and Excel pasting use a period as decimal
			// separator; this lasts for the whole thread until Dispose() restores oldCulture.
			if(Thread.CurrentThread.CurrentCulture.EnglishName.Contains("English") == false)
			{
				Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			}
		}

		/// <summary>
		/// Sets the bounds exactly as given, without the outward rounding of the parameterless
		/// overload; the zoom code relies on that.
		/// </summary>
		public void SetArea(double _xMin, double _xMax, double _yMin, double _yMax)
		{
			xMin = _xMin;
			xMax = _xMax;
			yMin = _yMin;
			yMax = _yMax;
		}
		/// <summary>
		/// Fits the bounds to all series and rounds them outward; the seed is the first point of
		/// the first series, or 0 when that series is empty, so 0 then always lies in the range.
		/// With no series the current bounds are only rounded.
		/// </summary>
		public void SetArea()
		{
			int i, n;

			if(seriesList.Count > 0)
			{
				if(seriesList[0].x.Count > 0)
				{
					xMin = seriesList[0].x[0];
					yMin = seriesList[0].y[0];
				}
				else
				{
					xMin = 0;
					yMin = 0;
				}
				xMax = xMin;
				yMax = yMin;

				foreach(Series series in seriesList)
				{
					n = series.x.Count;
					for(i=0;i<n;i++)
					{
						if(series.x[i] < xMin)
							xMin = series.x[i];
						if(series.x[i] > xMax)
							xMax = series.x[i];
						if(series.y[i] < yMin)
							yMin = series.y[i];
						if(series.y[i] > yMax)
							yMax = series.y[i];
					}
				}
			}
			
			// Ranges under 0.1 are rounded to tenths instead of whole numbers, e.g. x from 0.52 to
			// 0.55 becomes 5.2..5.5, then 5..6, then 0.5..0.6; x from 0.2 to 7.6 takes the else
			// branch and becomes 0..8.
			if((xMax - xMin) < 0.1)
			{	// scale the graph if we are showing very small values
				xMin *= 10;
				xMax *= 10;
				xMin = Math.Floor(xMin);
				xMax = Math.Ceiling(xMax);
				xMin *= 0.1;
				xMax *= 0.1;
			}
			else
			{
				xMin = Math.Floor(xMin);
				xMax = Math.Ceiling(xMax);
			}
			if((yMax - yMin) < 0.1)
			{	// scale the graph if we are showing very small values
				yMin *= 10;
				yMax *= 10;
				yMin = Math.Floor(yMin);
				yMax = Math.Ceiling(yMax);
				yMin *= 0.1;
				yMax *= 0.1;
			}
			else
			{
				yMin = Math.Floor(yMin);
				yMax = Math.Ceiling(yMax);
			}
			// Equal bounds would make xScale a division by zero; a single point at x = 3 survives
			// rounding as 3..3 and is widened here to 2..4.
			if(xMin == xMax)
			{
				xMin -= 1;
				xMax += 1;
			}
			if(yMin == yMax)
			{
				yMin -= 1;
				yMax += 1;
			}
		}
		/// <summary>
		/// Replaces every existing series with this one.
		/// </summary>
		public void SetPoints(List<double> x, List<double> y, LineStyle lineStyle, Color color, string description)
		{
			ClearPoints();
			AddPoints(x, y, lineStyle, color, description);
		}
		public void SetPoints(double[] x, double[] y, LineStyle lineStyle, Color color, string description)
		{
			ClearPoints();
			AddPoints(x, y, lineStyle, color, description);
		}
		/// <summary>
		/// Stores the caller's own list objects, so later changes to them show up on the next
		/// paint.
		/// </summary>
		public void AddPoints(List<double> x, List<double> y, LineStyle lineStyle, Color color, string description)
		{
			Series series = new Series();
			series.color = color;
			series.pen = new Pen(color);
			series.description = description;
			series.lineStyle = lineStyle;
			series.x = x;
			series.y = y;
			seriesList.Add(series);
		}
		/// <summary>
		/// Copies the array values into new lists, so later changes to the arrays do not affect the
		/// graph.
		/// </summary>
		public void AddPoints(double[] x, double[] y, LineStyle lineStyle, Color color, string description)
		{
			Series series = new Series();
			series.color = color;
			series.pen = new Pen(color);
			series.description = description;
			series.lineStyle = lineStyle;
			series.x = new List<double>(x.Length);
			series.y = new List<double>(y.Length);
			for(int i=0;i<x.Length;i++)
				series.x.Add(x[i]);
			for(int i=0;i<y.Length;i++)
				series.y.Add(y[i]);
			seriesList.Add(series);
		}
		public void ClearPoints()
		{
			seriesList.Clear();
		}

		/// <summary>
		/// Hides rather than overrides the inherited Dispose(), so it runs only when called through
		/// a GraphControl-typed reference; it frees the pens and fonts and then restores the
		/// culture of the thread calling it.
		/// </summary>
		public new void Dispose()
		{
			blackPen.Dispose();
			whitePen.Dispose();
			bluePen.Dispose();
			gridPen.Dispose();
			dotPen.Dispose();
			whiteBrush.Dispose();
			blackBrush.Dispose();
			axisFont.Dispose();
			labelFont.Dispose();
			seriesList.Clear();
			base.Dispose();
			System.Threading.Thread.CurrentThread.CurrentCulture = oldCulture;
		}

		/// <summary>
		/// Uses graphRect's size from the last paint, so the image matches the on-screen size.
		/// </summary>
		public void CopyBitmapToClipboard()
		{
			Bitmap bitmap;
			bitmap = ToBitmap(graphRect.Width, graphRect.Height);
			Clipboard.Clear();
			Clipboard.SetImage(bitmap);
		}
		/// <summary>
		/// Renders by calling the paint handler with a null sender, which makes it draw into the
		/// bitmap's rectangle; this overwrites graphRect, insideAxes and the scales until the next
		/// on-screen paint. The caller owns the returned bitmap.
		/// </summary>
		public Bitmap ToBitmap(int width, int height)
		{
			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			Graphics graphics = Graphics.FromImage(bitmap);
			Rectangle rectangle = new Rectangle(0, 0, width, height);
			PaintEventArgs paintArgs = new PaintEventArgs(graphics, rectangle);
            
			GraphControl_Paint(null, paintArgs);

			return bitmap;
		}
		public void SaveBitmapToFile()
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();

			saveFileDialog.Filter = "jpeg files (*.jpg)|*.jpg";
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.RestoreDirectory = true;

			if(saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				Bitmap bitmap;
				bitmap = ToBitmap(graphRect.Width, graphRect.Height);
				bitmap.Save(saveFileDialog.FileName, ImageFormat.Jpeg);
			}
		}

		public void ToStream(System.IO.Stream stream, int width, int height, ImageFormat format)
		{
			Bitmap bitmap;
			bitmap = ToBitmap(width, height);
			bitmap.Save(stream, format);
		}

		/// <summary>
		/// Hides object.ToString, so calls through an object reference get the default text. Output
		/// is the title and a blank line, then per series a header row of xLabel and the
		/// description, one tab-separated x y row per point, and a blank line; numbers use the
		/// current culture.
		/// </summary>
		public new string ToString()
		{
			string str = "";
			str += (title + "\r\n\r\n");
			foreach(Series series in seriesList)
			{
				str += (xLabel + "\t" + series.description + "\r\n");
				for(int i = 0, n = series.x.Count; i < n; i++)
					str += (series.x[i] + "\t" + series.y[i] + "\r\n");
				str += "\r\n";
			}
			return str;
		}

		public void CopyDataToClipboard()
		{
			Clipboard.Clear();
			Clipboard.SetText(this.ToString());
		}

		public void SaveDataToFile()
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
            string str;

			saveFileDialog.Filter = "Text files (*.txt)|*.txt";
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.RestoreDirectory = true;

			if(saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				str = ToString();
				try
				{
					System.IO.StreamWriter f = new System.IO.StreamWriter(saveFileDialog.FileName);
					f.Write(str);
					f.Close();
					f.Dispose();
				}
				catch (System.IO.IOException exc)
				{
					MessageBox.Show(this, "Could not write to file. System returned this error message:\r\n\r\n" + exc.Message, "Save data to file", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Pastes the ToString text into the first worksheet through the clipboard, replacing its
		/// contents, then adds a scatter chart of the first series only; the 65000 cap limits the
		/// chart ranges, while the paste always holds the whole text.
		/// </summary>
		public void ExportDataToExcel(Microsoft.Office.Interop.Excel.Application excelApp)
		{
			// Row count of the longest series, used to size the chart ranges.
			int maxRow = 0;
			foreach(Series series in seriesList)
			{
				if(series.x.Count > maxRow)
					maxRow = series.x.Count;
			}

			if(maxRow > 65000)
			{
				if(MessageBox.Show("There are more than 65,000 rows of data selected.\r\nOnly the first 65,000 rows will be exported to Excel.\r\nDo you want to continue?",
						   "Export to Excel", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
					maxRow = 65000;
				else
					return;
			}

			// Reached with no series or only empty ones; nothing is created in Excel.
			if(maxRow == 0)
			{
				MessageBox.Show("There is no data to be exported","Export to Excel", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
				return;
			}

			// Excel stays hidden while the workbook and chart are built and is shown at the end.
			excelApp.Visible = false;
			Workbook workbook = excelApp.Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
			Worksheet worksheet = (Worksheet)workbook.Worksheets[1];
			CopyDataToClipboard();
			worksheet.Paste(worksheet.Cells[1, 1], false);

			Microsoft.Office.Interop.Excel.Chart chart = (Microsoft.Office.Interop.Excel.Chart)workbook.Charts.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
			chart.ChartType = Microsoft.Office.Interop.Excel.XlChartType.xlXYScatterLines;
			chart.HasLegend = false;
			chart.HasTitle = false;

			// The text layout puts the title in row 1, a blank row 2 and the header in row 3, so
			// data starts at row 4, with x in column 1 and the first series' y in column 2.
			Microsoft.Office.Interop.Excel.Series newSeries = (Microsoft.Office.Interop.Excel.Series)chart.SeriesCollection(1);
			newSeries.XValues = worksheet.get_Range(worksheet.Cells[4,1],worksheet.Cells[4+maxRow,1]);
			newSeries.Values = worksheet.get_Range(worksheet.Cells[4,2],worksheet.Cells[4+maxRow,2]);
			newSeries.Name = seriesList[0].description;

			Microsoft.Office.Interop.Excel.Axis axis;
			axis = (Microsoft.Office.Interop.Excel.Axis)chart.Axes(Microsoft.Office.Interop.Excel.XlAxisType.xlValue, Microsoft.Office.Interop.Excel.XlAxisGroup.xlPrimary);
			axis.HasTitle = true;
			axis.AxisTitle.Text = seriesList[0].description;
			axis = (Microsoft.Office.Interop.Excel.Axis)chart.Axes(Microsoft.Office.Interop.Excel.XlAxisType.xlCategory, Microsoft.Office.Interop.Excel.XlAxisGroup.xlPrimary);
			axis.HasTitle = true;
			axis.AxisTitle.Text = xLabel;

			string str = chart.Name;

			// The chart is placed level with the first data row, just right of a block one column
			// wider than the pasted series columns.
			Range range = worksheet.get_Range(worksheet.Cells[4, 1], worksheet.Cells[4, seriesList.Count+2]);
			Double top = (Double)(range.Top);
			Double left = (Double)(range.Left) + (Double)(range.Width);

			// Moving the chart onto the worksheet makes it that sheet's most recently added shape,
			// hence the Shapes.Count index below.
			chart.Location(Microsoft.Office.Interop.Excel.XlChartLocation.xlLocationAsObject, worksheet.Name);
			worksheet.Shapes.Item(worksheet.Shapes.Count).Top = (float)top;
			worksheet.Shapes.Item(worksheet.Shapes.Count).Left = (float)left;

			excelApp.Visible = true;
		}

		/// <summary>
		/// Lays out and draws the frame, title, axis labels, ticks, grid and cursor; it also sets
		/// insideAxes, xScale and yScale, which DrawPoints and the mouse code need, so it must run
		/// before them. gridSize and fontSize are fixed pixel units for the margins.
		/// </summary>
		private void DrawAxes(Graphics graphics)
		{
			float gridSize = 10;
			float fontSize = 12;
			
			Pen pen = blackPen;
			SolidBrush brush = blackBrush;
			if(blackBackground)
			{
				pen = whitePen;
				brush = whiteBrush;
			}
			// Fills xSpacing and ySpacing, which both tick loops below step by.
			CalculateTicks();
			double x;
			string buffer;
			int fieldLength = 0;
			// First pass only measures the widest y tick label to size the left margin. Labels are
			// "0" near zero, two decimals when the range is at most 0.2 and yMin below 100,
			// integers when the range exceeds 1 and spacing is at least 1, one decimal otherwise;
			// y 0..10 with spacing 2 gives "0" to "8", widest 1.
			for(x=yMin;x<yMax;x+=ySpacing)
			{
				if(Math.Abs(x) < 0.00001 && ySpacing > 0.001)
					buffer = "0";	// avoid negative zeros!
				else
					if((yMax - yMin) <= 0.2 && yMin < 100.0)
						buffer = x.ToString("f2");
					else if((yMax - yMin) > 1.0 && ySpacing >= 1.0)
						buffer = x.ToString("f0");
					else
						buffer = x.ToString("f1");
				if(buffer.Length > fieldLength)
					fieldLength = buffer.Length;
			}

			// Calculate the rectangle inside the axes, in pixel coordinates
			insideAxes.X = graphRect.X;
			insideAxes.Y = graphRect.Y;
			if(primaryY)
				insideAxes.X += (int)((tickSize + tickLabelSpacing + fieldLength/2) * gridSize);
			if(yLabel != "")
				insideAxes.X += (int)(axisLabelSpacing * fontSize);
			if(secondaryX)
				insideAxes.Y += (int)((tickSize + tickLabelSpacing) * gridSize);
			if(title != "")
				insideAxes.Y += (int)(titleSpacing * fontSize);
			else
				insideAxes.Y += (int)(0.5 * titleSpacing * fontSize);
			
			// The width is measured from graphRect's origin; the right margin below is
			// tickLabelSpacing * gridSize, 15 pixels by default.
			insideAxes.Width = graphRect.Width - insideAxes.X;
			insideAxes.Height = graphRect.Height - insideAxes.Y;
			insideAxes.Width -= (int)(tickLabelSpacing * gridSize);
			if(secondaryY)
				insideAxes.Width -= (int)((tickSize + tickLabelSpacing + fieldLength/2) * gridSize);
			if(primaryX)
				insideAxes.Height -= (int)((tickSize + tickLabelSpacing) * gridSize);
			if(xLabel != "")
				insideAxes.Height -= (int)(1.2 * axisLabelSpacing * fontSize);
			
			// Example: a 400-pixel-wide frame over x 0..8 gives 50 pixels per unit.
			xScale = (insideAxes.Right - insideAxes.Left)/(xMax - xMin);
			yScale = (insideAxes.Bottom - insideAxes.Top)/(yMax - yMin);

			graphics.DrawRectangle(pen, insideAxes);

			int y;
			int x4;
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Near;
			if(title != "")
			{
				y = (int)(insideAxes.Top - titleSpacing * fontSize);
				if(secondaryX)
					y -= (int)((tickSize + tickLabelSpacing) * gridSize);
				graphics.DrawString(title,labelFont,brush, (insideAxes.Right + insideAxes.Left)/2, y, format);
			}
			if(xLabel != "")
			{
				y = (int)(insideAxes.Bottom + ((axisLabelSpacing - 1)/2) * fontSize);
				if(primaryX)
					y += (int)(tickLabelSpacing * gridSize + tickSize * fontSize);
				graphics.DrawString(xLabel, labelFont, brush, (insideAxes.Right + insideAxes.Left)/2, y, format);
			}
			if(yLabel != "")
			{
				x4 = (int)(insideAxes.Left - ((axisLabelSpacing - 1) / 2) * fontSize);
				if(primaryY)
					x4 -= (int)(tickLabelSpacing * gridSize + tickSize * fontSize);
				// The y label is laid out vertically, translated to mid-height and rotated 180
				// degrees; the transform is reset and the flag toggled off so later strings draw
				// horizontally.
				format.FormatFlags |= StringFormatFlags.DirectionVertical;
				SizeF labelSize = graphics.MeasureString(yLabel, labelFont, graphRect.Width, format);
				graphics.TranslateTransform(labelSize.Width, (insideAxes.Bottom + insideAxes.Top)/2);
				graphics.RotateTransform(180);
				graphics.DrawString(yLabel, labelFont, brush, 0, 0, format);
				graphics.ResetTransform();
				format.FormatFlags ^= StringFormatFlags.DirectionVertical;
			}

            int x2;
			// Ticks run from xMin while below xMax; the tick at xMax is drawn separately
			// afterwards so it lands exactly on the right edge despite accumulated rounding in x.
			for(x=xMin;x<xMax;x+=xSpacing)
			{
				if(Math.Abs(x) < 0.00001 && xSpacing > 0.001)
					buffer = "0";	// avoid negative zeros!
				else
					buffer = x.ToString(xLabelFormat);

				x2 = (int)(insideAxes.Left+((x-xMin)*xScale));
				if(primaryX)
				{
					graphics.DrawLine(pen, x2, insideAxes.Bottom, x2, (int)(insideAxes.Bottom + tickSize * gridSize));
					graphics.DrawString(buffer, axisFont, brush, x2, (int)(insideAxes.Bottom+tickLabelSpacing*gridSize*0.5), format);
				}
				if(secondaryX)
				{
					graphics.DrawLine(pen, x2, insideAxes.Top, x2, (int)(insideAxes.Top - tickSize * gridSize));
					graphics.DrawString(buffer, axisFont, brush, x2, (int)(insideAxes.Top - tickLabelSpacing * gridSize), format);
				}
				// Grid lines are skipped where they would overlap the frame edges.
				if(showGrid && x2 != insideAxes.Left && x2 != insideAxes.Right)
					graphics.DrawLine(gridPen, x2, insideAxes.Bottom-1, x2, insideAxes.Top+1);
			}
			// After the loop x is at or past xMax; for 0..8 in steps of 2 it ends at 8, and 8 - 8
			// is below 1, so "8" is drawn at the right edge.
			if((x - xMax) < xSpacing * 0.5)
			{
				x = xMax;
				if(Math.Abs(x) < 0.00001 && xSpacing > 0.001)
					buffer = "0";	// avoid negative zeros!
				else
					buffer = x.ToString(xLabelFormat);
				x2 = insideAxes.Right;
				if(primaryX)
				{
					graphics.DrawLine(pen, x2, insideAxes.Bottom, x2, (int)(insideAxes.Bottom + tickSize * gridSize));
					graphics.DrawString(buffer, axisFont, brush, x2, (int)(insideAxes.Bottom+tickLabelSpacing*gridSize*0.5), format);
				}
				if(secondaryX)
				{
					graphics.DrawLine(pen, x2, insideAxes.Top, x2, (int)(insideAxes.Top - tickSize * gridSize));
					graphics.DrawString(buffer, axisFont, brush, x2, (int)(insideAxes.Top - tickLabelSpacing * gridSize), format);
				}
			}

            int y2;
			// y labels are right-aligned left of the frame; secondary-axis labels switch to left
			// alignment for their own draw only.
			format.Alignment = StringAlignment.Far;
			for(x=yMin;x<yMax;x+=ySpacing)
			{
				if(Math.Abs(x) < 0.00001 && ySpacing > 0.001)
					buffer = "0";	// avoid negative zeros!
				else if((yMax - yMin) <= 0.2 && yMin < 100.0)
					buffer = x.ToString("f2");
				else if((yMax - yMin) > 1.0 && ySpacing >= 1.0)
					buffer = x.ToString("f0");
				else
					buffer = x.ToString("f1");
				// Pixel y grows downward, so data y is measured up from the frame bottom.
				y2 = (int)(insideAxes.Bottom - ((x-yMin)*yScale));
				if(primaryY)
				{
					graphics.DrawLine(pen, insideAxes.Left, y2, (int)(insideAxes.Left - tickSize * gridSize), y2);
					graphics.DrawString(buffer, axisFont, brush, (int)(insideAxes.Left - tickSize * 1.5 * gridSize), (int)(y2 - gridSize * 0.5), format);
				}
				if(secondaryY)
				{
					graphics.DrawLine(pen, insideAxes.Right, y2, (int)(insideAxes.Right + tickSize * gridSize), y2);
					format.Alignment = StringAlignment.Near;
					graphics.DrawString(buffer, axisFont, brush, (int)(insideAxes.Right + tickSize * 1.5 * gridSize), (int)(y2 - gridSize * 0.5), format);
					format.Alignment = StringAlignment.Far;
				}
				if(showGrid && y2 != insideAxes.Bottom && y2 != insideAxes.Top)
					graphics.DrawLine(gridPen, insideAxes.Left+1, y2, insideAxes.Right-1, y2);
			}
			if((x - yMax) < ySpacing * 0.5)
			{
				x = yMax;
				if(Math.Abs(x) < 0.00001 && ySpacing > 0.001)
					buffer = "0";	// avoid negative zeros!
				else if((yMax - yMin) <= 0.2 && yMin < 100.0)
					buffer = x.ToString("f2");
				else if((yMax - yMin) > 1.0 && ySpacing >= 1.0)
					buffer = x.ToString("f0");
				else
					buffer = x.ToString("f1");
				y2 = insideAxes.Top;
				if(primaryY)
				{
					graphics.DrawLine(pen, insideAxes.Left, y2, (int)(insideAxes.Left - tickSize * gridSize), y2);
					graphics.DrawString(buffer, axisFont, brush, (int)(insideAxes.Left - tickSize * 1.5 * gridSize), (int)(y2 - gridSize * 0.5), format);
				}
				if(secondaryY)
				{
					graphics.DrawLine(pen, insideAxes.Right, y2, (int)(insideAxes.Right + tickSize * gridSize), y2);
					format.Alignment = StringAlignment.Near;
					graphics.DrawString(buffer, axisFont, brush, (int)(insideAxes.Right + tickSize * 1.5 * gridSize), (int)(y2 - gridSize * 0.5), format);
					format.Alignment = StringAlignment.Far;
				}
			}
			format.Alignment = StringAlignment.Center;

			// The pinned cursor is a vertical and horizontal line through the chosen point of the
			// first series, and mouseMoveEvent fires on every paint while it is shown.
			if(displayCursor)
			{
				if(seriesList.Count == 0 || cursorDataPoint >= seriesList[0].x.Count)
				{
					displayCursor = false;
					return;
				}
				int xPixel = insideAxes.X + (int)((seriesList[0].x[cursorDataPoint] - xMin) * xScale);
				// Insides Y plus height equals Bottom, so this is the same mapping DrawSeries
				// uses.
				int yPixel = insideAxes.Y + (int)(insideAxes.Bottom - insideAxes.Top - (seriesList[0].y[cursorDataPoint] - yMin) * yScale);
				graphics.DrawLine(bluePen, xPixel, insideAxes.Bottom, xPixel, insideAxes.Top);
				graphics.DrawLine(bluePen, insideAxes.Left, yPixel, insideAxes.Right, yPixel);
				if(mouseMoveEvent != null)
				{
					mouseMoveEvent(seriesList[0].x[cursorDataPoint], seriesList[0].y[cursorDataPoint]);
				}
			}
		}

		/// <summary>
		/// Example: x range 8 gives 4 divisions and a spacing of 2.
		/// </summary>
		private void CalculateTicks()
		{
			double range = xMax - xMin;
			xDivs = CalculateTicks(range);
			xSpacing = range/xDivs;
			range = yMax - yMin;
			yDivs = CalculateTicks(range);
			ySpacing = range / yDivs;
		}

		/// <summary>
		/// Picks a division count from a step size in the 1, 2, 5, 10 sequence. For range 8: 8/2 =
		/// 4 has log10 about 0.6, floored to 0, so the start step is 1; the target is 8/6 = 1.33; 1
		/// doubles to 2, which is no longer below it; 8/2 gives 4 divisions.
		/// </summary>
		private int CalculateTicks(double range)
		{
			if(range < 0)
				range = -range;

			// This local shadows the tickSize field.
			double tickSize = range/minTicks;
			double idealTickSize = Math.Floor(Math.Log(tickSize) / Math.Log(10) + 1000) - 1000;
			tickSize = range/maxTicks;
			double lastTickSize = Math.Pow(10, idealTickSize);

			// Each pass steps 1 to 2, then to 5, then to 10 in the current decade, stopping once
			// the step reaches range/maxTicks.
			while(lastTickSize < tickSize)
			{
				if(lastTickSize < tickSize)
                    lastTickSize *= 2.0;
				if(lastTickSize < tickSize)
                    lastTickSize *= 2.5;
				if(lastTickSize < tickSize)
                    lastTickSize *= 2.0;
			}
			lastTickSize = range/lastTickSize;
			return (int)lastTickSize;
		}

		private void DrawPoints(Graphics graphics)
		{
			// The clip cuts lines at the frame and stays set for the rest of this paint, including
			// the zoom rectangle drawn after it.
			graphics.Clip = new Region(insideAxes);

			foreach(Series series in seriesList)
				DrawSeries(graphics, series);
		}

		/// <summary>
		/// Maps each point with xScale and yScale; x1 and y1 are carried forward every step, so a
		/// skipped segment does not break the chain for later ones.
		/// </summary>
		private void DrawSeries(Graphics graphics, Series series)
		{
            int i, x1, y1, x2, y2, n;
			n = series.x.Count;
			if(n > 0)
			{
				x1 = insideAxes.X + (int)((series.x[0] - xMin) * xScale);
				y1 = insideAxes.Y + (int)(insideAxes.Bottom - insideAxes.Top - (series.y[0] - yMin) * yScale);
				// The first point has no segment before it, so its marker is drawn here when it
				// lies within one pixel of the frame.
				if(series.lineStyle == LineStyle.LinesAndRectangles || series.lineStyle == LineStyle.Rectangles)
				{
					if(insideAxes.Left - 1 <= x1 && insideAxes.Right + 1 >= x1 && insideAxes.Top - 1 <= y1 && insideAxes.Bottom + 1 >= y1)
						DrawRectangle(graphics, series.pen, x1, y1);
				}
				for(i=1; i < n; i++)
				{
					x2 = insideAxes.X + (int)((series.x[i] - xMin) * xScale);
					y2 = insideAxes.Y + (int)(insideAxes.Bottom - insideAxes.Top  - (series.y[i] - yMin) * yScale);
					if(insideAxes.Left - 1 <= x1 && insideAxes.Left - 1 <= x2 && insideAxes.Right + 1 >= x1 && insideAxes.Right + 1 >= x2 && insideAxes.Top - 1 <= y1 && insideAxes.Bottom + 1 >= y2)
					{
						if(series.lineStyle == LineStyle.LinesAndRectangles || series.lineStyle == LineStyle.Rectangles)
							DrawRectangle(graphics, series.pen, x2, y2);
						if(series.lineStyle == LineStyle.LinesAndRectangles || series.lineStyle == LineStyle.Lines)
							graphics.DrawLine(series.pen, x1, y1, x2, y2);
					}
					x1 = x2;
					y1 = y2;
				}
			}
		}

		/// <summary>
		/// A 2-by-2 outline covers 3 by 3 pixels centered on the point.
		/// </summary>
		private void DrawRectangle(Graphics graphics, Pen pen, int x, int y)
		{
			graphics.DrawRectangle(pen, x - 1, y - 1, 2, 2);
		}

		private void GraphControl_Paint(object sender, PaintEventArgs e)
		{
			// A null sender means ToBitmap is rendering, so its rectangle is used; background,
			// axes, points and zoom rectangle are drawn in that order because the points need the
			// layout from DrawAxes and the rectangle must be on top.
			graphRect = (sender == null) ? e.ClipRectangle : ClientRectangle;

			if(blackBackground)
				e.Graphics.FillRectangle(blackBrush, graphRect);
			else
				e.Graphics.FillRectangle(whiteBrush, graphRect);

			DrawAxes(e.Graphics);
			DrawPoints(e.Graphics);
			if(zooming)
			{
				Update();
				DrawZoomRectangle(e.Graphics);
			}
		}

		/// <summary>
		/// The whole layout depends on the control size, so any resize repaints everything.
		/// </summary>
		private void GraphControl_Resize(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Inverse of the x mapping: with frame X 40, width 400 and x 0..8, pixel 240 gives 0 + 8 *
		/// 200 / 400 = 4.
		/// </summary>
		public double PixelToX(int xPixel)
		{
			return xMin + (xMax - xMin) * (xPixel - insideAxes.X) / (insideAxes.Width);
		}
		/// <summary>
		/// Expects the first series' x values in ascending order; returns -1 when there is no
		/// series or it is empty. For x values 0, 2, 4 and a target of 2.9 the loop stops at index
		/// 2, and since 0.9 &lt; 1.1 it steps back to index 1.
		/// </summary>
		int FindClosestDataPoint(int xPixel)
		{	// find data point whose X position is closest to that of the click
			double x;
			int n;
			int dataPoint = -1;
			if(seriesList.Count > 0)
			{
				Series series = seriesList[0];
				n = series.x.Count;
				if(n > 0)
				{
					x = PixelToX(xPixel);
					if(x <= series.x[0])
					{
						dataPoint = 0;
					}
					else if(x >= series.x[n - 1])
						dataPoint = n - 1;
					else
					{
                        for (dataPoint = 0; dataPoint < n && series.x[dataPoint] < x; dataPoint++)
						{}
						if(dataPoint != 0)
							if((x - series.x[dataPoint-1]) < (series.x[dataPoint] - x))
								dataPoint--;
					}
				}
			}
			return dataPoint;
		}

		/// <summary>
		/// Reports the nearest point only while no cursor is pinned; during a drag it clamps the
		/// end to the frame and repaints to show the zoom rectangle.
		/// </summary>
		private void GraphControl_MouseMove(object sender, MouseEventArgs e)
		{
			if(mouseMoveEvent != null && !displayCursor)
			{
				int dataPoint = FindClosestDataPoint(e.X);
				if(dataPoint >= 0)
				{
					double x, y;
					x = seriesList[0].x[dataPoint];
					y = seriesList[0].y[dataPoint];
					mouseMoveEvent(x, y);
				}
			}
			if(zooming)
			{	// zooming a region of the graph
				endZoom = e.Location;

				if(endZoom.X > insideAxes.Right)
					endZoom.X = insideAxes.Right;
				if(endZoom.X < insideAxes.Left)
					endZoom.X = insideAxes.Left;

				if(endZoom.Y > insideAxes.Bottom)
					endZoom.Y = insideAxes.Bottom;
                if (endZoom.Y < insideAxes.Top)
					endZoom.Y = insideAxes.Top;

				Invalidate();	// repaint the graph
			}
		}

		/// <summary>
		/// Orders the two corners so a drag in any direction gives a non-negative width and height.
		/// </summary>
		private void DrawZoomRectangle(System.Drawing.Graphics graphics)
		{
			int x, y, width, height;	// rectangle to draw
			if(endZoom.X >= startZoom.X)
			{
				x = startZoom.X;
                width = endZoom.X - startZoom.X;
			}
			else
			{
				x = endZoom.X;
                width = startZoom.X - endZoom.X;
			}
			if(endZoom.Y >= startZoom.Y)
			{
				y = startZoom.Y;
                height = endZoom.Y - startZoom.Y;
			}
			else
			{
				y = endZoom.Y;
                height = startZoom.Y - endZoom.Y;
			}

			graphics.DrawRectangle(dotPen, x, y, width, height);
		}

		/// <summary>
		/// A right-click inside the frame pins the cursor on the nearest point; outside, or with no
		/// data, it unpins it. The control repaints only when the cursor state or index changed.
		/// </summary>
		private void GraphControl_MouseClick(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{	// display cursor
				bool oldDisplayCursor = displayCursor;
				int oldCursorDataPoint = cursorDataPoint;
				if(insideAxes.Contains(e.Location))
				{
					cursorDataPoint = FindClosestDataPoint(e.X);

					if(cursorDataPoint >= 0)
					{
						displayCursor = true;
						if(mouseMoveEvent != null)
						{	// call back to parent function to display x and y coordinate of cursor
							mouseMoveEvent(seriesList[0].x[cursorDataPoint], seriesList[0].y[cursorDataPoint]);
						}
					}
					else
						displayCursor = false;
				}
				else
					displayCursor = false;

				if(oldDisplayCursor != displayCursor || oldCursorDataPoint != cursorDataPoint)
					Invalidate();
			}
		}

		/// <summary>
		/// The press position becomes both corners, so a click with no drag leaves a zero-size
		/// rectangle.
		/// </summary>
		private void GraphControl_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left && enableZooming != false)
			{	// zoom into a region of the graph
				startZoom = e.Location;
				endZoom = e.Location;
				zooming = true;
			}
		}

		/// <summary>
		/// Clamps and orders the corners, then turns pixel edges into data bounds; pixel top maps
		/// to yMax because pixel y grows downward.
		/// </summary>
		private void GraphControl_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left && zooming)
			{	// zoom into the selected region		
				endZoom = e.Location;

				if(endZoom.X > insideAxes.Right)
					endZoom.X = insideAxes.Right;
				if(endZoom.X < insideAxes.Left)
					endZoom.X = insideAxes.Left;

				if(endZoom.Y > insideAxes.Bottom)
					endZoom.Y = insideAxes.Bottom;
				if(endZoom.Y < insideAxes.Top)
					endZoom.Y = insideAxes.Top;

				zooming = false;
				
				int left, top, right, bottom;
				if(endZoom.X >= startZoom.X)
				{
					left = startZoom.X;
					right = endZoom.X;
				}
				else
				{
					right = startZoom.X;
					left = endZoom.X;
				}
				
				if(endZoom.Y >= startZoom.Y)
				{
					top = startZoom.Y;
					bottom = endZoom.Y;
				}
				else
				{
					bottom = startZoom.Y;
					top = endZoom.Y;
				}

				// A zero-width or zero-height selection only clears the rectangle and keeps the
				// current bounds.
				if(left == right || top == bottom)
				{
					Invalidate();
					return;
				}

				// Edges on the frame keep the current bound exactly. Example: x 0..8, frame left
				// 40, width 400, drag from 140 to 340 gives xMin 0 + 8 * 100 / 400 = 2 and xMax 8
				// - 8 * 100 / 400 = 6.
				double xMinLimit, xMaxLimit, yMinLimit, yMaxLimit;
				if(left == insideAxes.Left)
					xMinLimit = xMin;
				else
					xMinLimit = xMin + (xMax - xMin) * (left - insideAxes.Left) / (insideAxes.Width);
				if(right == insideAxes.Right)
					xMaxLimit = xMax;
				else
					xMaxLimit = xMax - (xMax - xMin) * (insideAxes.Right - right) / (insideAxes.Width);

				if(top == insideAxes.Top)
					yMaxLimit = yMax;
				else
					yMaxLimit = yMax - (yMax - yMin) * (top - insideAxes.Top) / (insideAxes.Height);
				if(bottom == insideAxes.Bottom)
					yMinLimit = yMin;
				else
					yMinLimit = yMin + (yMax - yMin) * (insideAxes.Bottom - bottom) / (insideAxes.Height);

				if(zoomEvent != null)
				{
					zoomEvent(xMinLimit, xMaxLimit, yMinLimit, yMaxLimit);
				}
				// The new bounds are not rounded, so the ticks come straight from CalculateTicks
				// on them.
				SetArea(xMinLimit, xMaxLimit, yMinLimit, yMaxLimit);
				Invalidate();
			}
		}
	}
}
