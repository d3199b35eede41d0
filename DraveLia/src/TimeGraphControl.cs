/*
 * Draws time-stamped float series against a DateTime x axis, with a primary y axis on the left and
 * an optional secondary one on the right, as a WinForms user control. Callers fill seriesList and
 * call SetArea, which rounds the limits outward to whole minutes, hours or days and to whole or
 * tenth y units; the caller then invalidates. Each paint locks mutex and runs DrawAxes first,
 * which lays out insideAxes and computes tick spacing and pixel scales, then DrawPoints and
 * DrawHighlights, which reuse those scales. The mouse handlers read the layout and scales left by
 * the last paint to set a cursor on the nearest point of the first series, or to turn a left-drag
 * rectangle into new limits. Exports render through the same paint routine into a bitmap, or write
 * tab-separated text that can also be pasted into an Excel sheet and charted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DraveLia
{
/// <summary>
/// The state is almost all public fields: the paint code writes the layout and the scales, and the
/// mouse handlers and exports read them back, so anything that uses pixels needs at least one paint
/// first.
/// </summary>
[global::System.Runtime.InteropServices.ComVisible(false)]
public class TimeGraphControl : System.Windows.Forms.UserControl
{
	// Required designer variable.
	private System.ComponentModel.IContainer components;

	// data
	public List<Series> seriesList;

	// location of axis limits
	public bool showLegend;
	/// <summary>
	/// xSecondary reserves a band above the plot for x ticks and labels; ySecondary reserves a band
	/// on the right, enables ySecondaryScale and rounding of the secondary limits, and turns on the
	/// right-hand tick labels.
	/// </summary>
	public bool xSecondary;
	public bool ySecondary;

	// cursor
	public bool displayCursor;
	/// <summary>
	/// Time the cursor is placed at; each paint snaps it to the nearest point of the first series
	/// before drawing the crosshair.
	/// </summary>
	public DateTime timeCursor;
	/// <summary>
	/// Only when this is true does a left button press start a drag rectangle that can zoom.
	/// </summary>
	public bool enableZooming;
	/// <summary>
	/// True while this graph reports a cursor the user set on it (during mouseCursorEvent).
	/// </summary>
	public bool settingCursor;
	/// <summary>
	/// Series the user last set the cursor on; -1 when the cursor came from elsewhere.
	/// </summary>
	public int displayCursorSeries = -1;
	/// <summary>
	/// A point drawn circled: data point highlightDataPoint of series highlightSeries (-1: none).
	/// </summary>
	public int highlightSeries = -1;
	/// <summary>
	/// Checked against seriesList and the series' data at draw time, so any out-of-range pair
	/// simply draws no circle.
	/// </summary>
	public int highlightDataPoint = -1;
	/// <summary>
	/// Draws a highlight frame round the whole control.
	/// </summary>
	public bool highlightOutline;
	/// <summary>
	/// Held while painting; callers changing seriesList or series data from other threads lock
	/// it too.
	/// </summary>
	public object mutex = new object();

	// layout
	/// <summary>
	/// Extra pixels left of the primary y axis band, to line up the axes of stacked graphs.
	/// </summary>
	public int leftMargin;
	/// <summary>
	/// Height of the band below the plot taken by x tick labels at the last paint.
	/// </summary>
	public int xPrimaryHeight;

	// Tick marks
	public int minTicks = 2;
	/// <summary>
	/// minTicks and maxTicks bound the tick search in CalculateTicks; with the defaults 2 and 6,
	/// any nonzero range gives 2 to 6 divisions.
	/// </summary>
	public int maxTicks = 6;
	/// <summary>
	/// These sizes are in units that DrawAxes multiplies by 10 or 12 pixels; with the defaults, a
	/// tick band is (0.5 + 1.5) * 10 = 20 pixels.
	/// </summary>
	public double tickSize = 0.5;
	public double tickLabelSpacing = 1.5;
	public double axisLabelSpacing = 1.5;
	public double titleSpacing = 1.5;

	// Axes
	public string xLabel = "";
	public string yLabel = "";
	/// <summary>
	/// An empty title removes the title text, but DrawAxes still keeps half of the title band above
	/// the plot.
	/// </summary>
	public string title = "Graph Title";

    /// <summary>
    /// The default x span is the hour ending when the control is constructed.
    /// </summary>
    public DateTime xMin = DateTime.Now.AddHours(-1);
	public DateTime xMax = DateTime.Now;

	/// <summary>
	/// The scaling code keeps these rounded; the autoscale flags only decide whether the
	/// two-argument SetArea overload and the no-argument one refit y to the data.
	/// </summary>
	public float yPrimaryMin;
    public float yPrimaryMax = 10;
	public bool yPrimaryAutoScale = true;
	public float ySecondaryMin;
	public float ySecondaryMax = 10;
	public bool ySecondaryAutoScale = true;

	/// <summary>
	/// Grid lines are grey and drawn only at interior ticks, never on the plot frame.
	/// </summary>
	public bool showGrid = true;
	/// <summary>
	/// xPrimary reserves the bottom tick band and yPrimary the left one; yPrimary must also be true
	/// for RoundScalePrimaryY to change the primary limits at all.
	/// </summary>
	public bool xPrimary = true;
	public bool yPrimary = true;
	public bool xPrimaryTickLabels = true;
	public bool yPrimaryTickLabels = true;
	public bool xSecondaryTickLabels = true;
	public bool ySecondaryTickLabels = true;

	// show date/time
	private enum ShowDateTime { TimeOnly, DateOnly, TimeAndDate };
	/// <summary>
	/// CalculateTicks chooses this on every paint; TimeAndDate doubles the height of the bottom
	/// tick band, because time and date are drawn on two rows.
	/// </summary>
	private ShowDateTime showDateTime;
	/// <summary>
	/// dateFormat is the locale's short date with a two-digit year; shortDateFormat is the same
	/// pattern without the year; timeFormat is the locale's short time with its spaces removed.
	/// </summary>
	private string dateFormat;
	private string shortDateFormat;
	private string timeFormat;

	// graph members
	private int xDivs;
	/// <summary>
	/// The division counts and spacings are set by CalculateTicks. The scales are set by DrawAxes:
	/// xScale in pixels per second, and the y scales in pixels per unit.
	/// </summary>
	private int yPrimaryDivs;
	private int ySecondaryDivs;
	private double xScale;
	private double yPrimaryScale;
	private double yPrimarySpacing;
	private double ySecondaryScale;
	private double ySecondarySpacing;
	private TimeSpan xSpacing;

	// members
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
	/// graphRect is the whole area laid out at the last paint: the client area, or a bitmap during
	/// export. insideAxes is the framed plot rectangle inside the axis bands.
	/// </summary>
	private Rectangle graphRect;
	private Rectangle insideAxes;
	/// <summary>
	/// These are the pixel corners of the current drag, with endZoom clamped to insideAxes while it
	/// moves.
	/// </summary>
	private Point startZoom;
	private Point endZoom;
	private bool zooming;
	private bool blackBackground;

	/// <summary>
	/// One point: time x, value y.
	/// </summary>
	public class Data
	{
		/// <summary>
		/// One sample: x is the time and y is the value on the axis of its series.
		/// </summary>
		public DateTime x;
		public float y;

		public Data(DateTime x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>
	/// Holds one plotted line. Its constructor makes pen and brush from the colour, and ClearPoints
	/// and Dispose dispose them, so each series owns its drawing objects.
	/// </summary>
	public class Series
	{
		/// <summary>
		/// Lines join points in list order, and cursor lookups assume x is ascending. Callers
		/// changing it from another thread lock the graph's mutex.
		/// </summary>
		public List<Data> data;
		/// <summary>
		/// Red by default; pen and brush are built from this value only in the constructors.
		/// </summary>
		public Color color = Color.Red;
		/// <summary>
		/// pen draws lines, markers and the highlight circle; brush draws the legend text.
		/// </summary>
		public Pen pen;
		public SolidBrush brush;
		public TimeGraphControl.LineStyle lineStyle = TimeGraphControl.LineStyle.LinesAndRectangles;
		/// <summary>
		/// Used as legend text, as the column header in text exports and as the Excel series name.
		/// </summary>
		public string description;
		/// <summary>
		/// Defaults to Primary, the enum's first value, so a series lands on the left axis unless
		/// set otherwise.
		/// </summary>
		public TimeGraphControl.Axis axis;

		/// <summary>
		/// Builds an empty series with its pen and brush in the given colour.
		/// </summary>
		public Series(Color _color)
		{
			color = _color;
			data = new List<Data>();
			pen = new Pen(color);
			brush = new SolidBrush(color);
		}

		/// <summary>
		/// Builds an empty series with the default red pen and brush.
		/// </summary>
		public Series()
		{
			data = new List<Data>();
			pen = new Pen(color);
			brush = new SolidBrush(color);
		}

		/// <summary>
		/// Appends without sorting, so callers keep x ascending themselves.
		/// </summary>
		public void Add(DateTime x, float y)
		{
			data.Add(new Data(x, y));
		}
	}

	[global::System.Runtime.InteropServices.ComVisible(false)]
	public enum Axis
	{
		/// <summary>
		/// Primary and Secondary are the only two values; the rest are aliases for them.
		/// </summary>
		Primary,
		Secondary,
		yPrimary = Primary, left = Primary,
		ySecondary = Secondary, right = Secondary
	}

	/// <summary>
	/// Off draws nothing; Dashed and Dotted draw lines with that pen. Solid, Line and invisible
	/// (no markers) are plain Lines; Block is lines with block markers.
	/// </summary>
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public enum LineStyle { Lines, Rectangles, LinesAndRectangles, NumberedMarkers, xDataLabels, Off, Dashed, Dotted,
		/// <summary>
		/// These aliases map onto the first five values, so a switch or comparison on Lines also
		/// matches Solid, solid, Line and invisible.
		/// </summary>
		Solid = Lines, solid = Lines, Line = Lines, invisible = Lines, Block = LinesAndRectangles }

	[global::System.Runtime.InteropServices.ComVisible(false)]
	public delegate void MouseMoveDelegate(Series series, DateTime x, float y, TimeGraphControl graph);
	/// <summary>
	/// Raised with the nearest point of the first series while the mouse moves with no cursor
	/// shown, and during every paint that draws the cursor crosshair.
	/// </summary>
	public event MouseMoveDelegate mouseMoveEvent;

	[global::System.Runtime.InteropServices.ComVisible(false)]
	public delegate void MouseCursorDelegate(bool cursorOn, DateTime x, float y, TimeGraphControl graph);
	/// <summary>
	/// Raised with true and the snapped point when the user sets a cursor, and with false, y 0 and
	/// the last cursor time when a cursor is cleared.
	/// </summary>
	public event MouseCursorDelegate mouseCursorEvent;

	[global::System.Runtime.InteropServices.ComVisible(false)]
	public delegate void ZoomDelegate(DateTime xMin, DateTime xMax, float yMin, float yMax, TimeGraphControl graph);
	/// <summary>
	/// When this has subscribers, a finished drag only reports the new limits and leaves the
	/// control's own limits unchanged.
	/// </summary>
	public event ZoomDelegate zoomEvent;

	/// <summary>
	/// Raised when the x labels change between time, date and time-and-date, which changes
	/// xPrimaryHeight.
	/// </summary>
	public delegate void OnXLabelFormatChangeDelegate();
	/// <summary>
	/// CalculateTicks raises this before DrawAxes recomputes xPrimaryHeight, so a handler that
	/// reads xPrimaryHeight during the event still sees the previous height.
	/// </summary>
	public event OnXLabelFormatChangeDelegate OnXLabelFormatChange;

	/// <summary>
	/// Width of the band left of the plot taken by the primary y tick labels and label.
	/// </summary>
	public int yPrimaryWidth
	{
		// Repeats the left-band arithmetic of DrawAxes without leftMargin; with the defaults and a
		// y label, that gives 20 + 18 = 38 pixels.
		get
		{
			int width = 0;
			if (yPrimary)
				width += (int)((tickSize + tickLabelSpacing) * 10);
			if (yLabel != "")
				width += (int)(axisLabelSpacing * 12);
			return width;
		}
	}

	/// <summary>
	/// Decimals of the y tick labels: 2 for spans to 0.2 (below 100), 1 for spans to 1 or ticks
	/// under 1 apart, else 0.
	/// </summary>
	public int yPrimaryDecimalPlaces
	{
		// Uses the spacing from the last CalculateTicks, so the value is current only after a
		// paint.
		get { return DecimalPlaces(yPrimaryMin, yPrimaryMax, yPrimarySpacing); }
	}

	public int ySecondaryDecimalPlaces
	{
		get { return DecimalPlaces(ySecondaryMin, ySecondaryMax, ySecondarySpacing); }
	}

	/// <summary>
	/// Same rule as the format strings in DrawAxes. Examples: 0..0.15 gives 2; 0..5 with spacing
	/// 0.5 gives 1; 0..50 with spacing 10 gives 0; 100..100.1 gives 1, because the two-decimal case
	/// also needs min below 100.
	/// </summary>
	private static int DecimalPlaces(double min, double max, double spacing)
	{
		if ((max - min <= 0.2) && (min < 100))
			return 2;
		if ((max - min <= 1) || (spacing < 1))
			return 1;
		return 0;
	}

	/// <summary>
	/// Read at paint time: the background fills black, and the frame, ticks and text switch to
	/// white, while series colours stay unchanged.
	/// </summary>
	[System.ComponentModel.Description("Switches the background colour of the graph to black. Text will be displayed in white.")]
	public bool BlackBackground
	{
		get { return blackBackground; }
		set { blackBackground = value; }
	}

	[System.ComponentModel.Description("If true the grid lines will be visible on the graph")]
	public bool ShowGrid
	{
		get { return showGrid; }
		set { showGrid = value; }
	}

	/// <summary>
	/// Creates the shared pens, brushes and fonts, the empty series list, and the date and time
	/// patterns used for x labels.
	/// </summary>
	public TimeGraphControl()
	{
		// This call is required by the Windows.Forms Form Designer.
		InitializeComponent();

		// Double buffered
		DoubleBuffered = true;
		// With background erasing skipped, the Paint handler must fill the whole graphRect itself,
		// and it does so first.
		SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);

		whiteBrush = new SolidBrush(Color.White);
		blackBrush = new SolidBrush(Color.Black);
		blackPen = new Pen(Color.Black);
		whitePen = new Pen(Color.White);
		bluePen = new Pen(Color.Blue);
		gridPen = new Pen(Color.Gray);
		dotPen = new Pen(Color.Black);
		dotPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
		labelFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
		axisFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
		seriesList = new List<Series>();

		// date based on computer's locale
		dateFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
		// Example: MM/dd/yyyy becomes MM/dd/yy with the short form MM/dd; yyyy-MM-dd becomes
		// yy-MM-dd, and dropping the leading year and its separator leaves MM-dd.
		dateFormat = dateFormat.Replace("yyyy", "yy");
		shortDateFormat = dateFormat;
		if (dateFormat.StartsWith("yy"))
		{
			shortDateFormat = dateFormat.Substring(2).TrimStart(new char[] { '/', '-', ' ', '.' });
		}
		else if (dateFormat.Contains("yy"))
		{
			shortDateFormat = dateFormat.Remove(dateFormat.IndexOf("yy"));
		}
		shortDateFormat = shortDateFormat.TrimEnd(new char[] { '/', '-', ' ' });

		// Example: h:mm tt becomes h:mmtt, which keeps tick labels narrow.
		timeFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
		timeFormat = timeFormat.Replace(" ", "");
	}

	#region User Interface
	/// <summary>
	/// Sets the x and primary y limits explicitly and rounds them, along with the existing
	/// secondary limits; the autoscale flags are ignored, and nothing repaints until the caller
	/// invalidates.
	/// </summary>
	public void SetArea(DateTime _xMin, DateTime _xMax, double _yMin, double _yMax)
	{
		xMin = _xMin;
		xMax = _xMax;
		yPrimaryMin = (float)_yMin;
		yPrimaryMax = (float)_yMax;
		RoundScaleX();
		RoundScalePrimaryY();
		RoundScaleSecondaryY();
	}

	/// <summary>
	/// Sets and rounds the x limits only, then refits each y axis to the data where its autoscale
	/// flag is set.
	/// </summary>
	public void SetArea(DateTime _xMin, DateTime _xMax)
	{
		xMin = _xMin;
		xMax = _xMax;
		RoundScaleX();
		if (yPrimaryAutoScale) { AutoScalePrimaryY(); }
		if (ySecondaryAutoScale) { AutoScaleSecondaryY(); }
	}

	/// <summary>
	/// Fits x to all data, and fits each y axis whose autoscale flag is set.
	/// </summary>
	public void SetArea()
	{
		AutoScaleX();
		if (yPrimaryAutoScale) { AutoScalePrimaryY(); }
		if (ySecondaryAutoScale) { AutoScaleSecondaryY(); }
	}
	#endregion

	#region Scaling
	/// <summary>
	/// Scans every point of every series for the earliest and latest x. With an empty list, the
	/// limits keep their current values and are only rounded.
	/// </summary>
	private void AutoScaleX()
	{
		if (seriesList.Count > 0)
		{
			if (seriesList[0].data.Count > 0)
			{
				// The scan is seeded from the first series' first point, or from an hour before
				// now when that series is empty.
				xMin = seriesList[0].data[0].x;
			}
			else
			{
				xMin = DateTime.Now.AddHours(-1);
			}
			xMax = xMin;
			foreach (Series s in seriesList)
			{
				int count = s.data.Count;
				for (int i = 0; i < count; i++)
				{
					if (s.data[i].x < xMin)
					{
						xMin = s.data[i].x;
					}
					if (s.data[i].x > xMax)
					{
						xMax = s.data[i].x;
					}
				}
			}
		}
		RoundScaleX();
	}

	/// <summary>
	/// The unit is chosen from the unrounded span: up to 180 minutes rounds outward to whole
	/// minutes, up to 48 hours to whole hours, and beyond that to whole days. Example: 10:07:30 to
	/// 10:52:15 becomes 10:07 to 10:53.
	/// </summary>
	private void RoundScaleX()
	{
		TimeSpan range = xMax - xMin;

		if (range.TotalMinutes <= 180)
		{
			xMin = xMin.AddMilliseconds(-xMin.Millisecond);
			xMin = xMin.AddSeconds(-xMin.Second);
			xMax = xMax.AddMilliseconds(-xMax.Millisecond);
			if (xMax.Second != 0) { xMax = xMax.AddSeconds(60 - xMax.Second); }
		}
		else if (range.TotalHours <= 48)
		{
			xMin = xMin.AddMilliseconds(-xMin.Millisecond);
			xMin = xMin.AddSeconds(-xMin.Second);
			xMin = xMin.AddMinutes(-xMin.Minute);
			xMax = xMax.AddMilliseconds(-xMax.Millisecond);
			if (xMax.Second != 0) { xMax = xMax.AddSeconds(60 - xMax.Second); }
			if (xMax.Minute != 0) { xMax = xMax.AddMinutes(60 - xMax.Minute); }
		}
		else
		{
			xMin = xMin.AddMilliseconds(-xMin.Millisecond);
			xMin = xMin.AddSeconds(-xMin.Second);
			xMin = xMin.AddMinutes(-xMin.Minute);
			xMin = xMin.AddHours(-xMin.Hour);
			xMax = xMax.AddMilliseconds(-xMax.Millisecond);
			if (xMax.Second != 0) { xMax = xMax.AddSeconds(60 - xMax.Second); }
			if (xMax.Minute != 0) { xMax = xMax.AddMinutes(60 - xMax.Minute); }
			if (xMax.Hour != 0) { xMax = xMax.AddHours(24 - xMax.Hour); }
		}
		// Equal limits, such as two times already on the same minute, become a one-hour span
		// ending at xMax, which keeps xScale finite.
		if (xMin == xMax) { xMin = xMin.AddHours(-1); }
	}

	/// <summary>
	/// Only series on the primary axis count. If no point is found, the limits fall back to 0..1;
	/// an empty series list leaves the current limits, which are then only rounded.
	/// </summary>
	private void AutoScalePrimaryY()
	{
		if (seriesList.Count > 0)
		{
			yPrimaryMin = float.MaxValue;
			yPrimaryMax = float.MinValue;
			foreach (Series s in seriesList)
			{
				int count = s.data.Count;
				if (s.axis == Axis.Primary)
				{
					for (int i = 0; i < count; i++)
					{
						if (s.data[i].y < yPrimaryMin)
						{
							yPrimaryMin = s.data[i].y;
						}
						if (s.data[i].y > yPrimaryMax)
						{
							yPrimaryMax = s.data[i].y;
						}
					}
				}
			}
			// Like the secondary axis: with no primary series the limits fall back to 0..1.
			if (yPrimaryMin == float.MaxValue)
			{
				yPrimaryMin = 0;
			}
			if (yPrimaryMax == float.MinValue)
			{
				yPrimaryMax = 1;
			}
		}
		RoundScalePrimaryY();
	}

	/// <summary>
	/// Mirrors the primary version, using only series on the secondary axis.
	/// </summary>
	private void AutoScaleSecondaryY()
	{
		if (seriesList.Count > 0)
		{
			ySecondaryMin = float.MaxValue;
			ySecondaryMax = float.MinValue;
			foreach (Series s in seriesList)
			{
				int count = s.data.Count;
				if (s.axis == Axis.Secondary)
				{
					for (int i = 0; i < count; i++)
					{
						if (s.data[i].y < ySecondaryMin)
						{
							ySecondaryMin = s.data[i].y;
						}
						if (s.data[i].y > ySecondaryMax)
						{
							ySecondaryMax = s.data[i].y;
						}
					}
				}
			}
			if (ySecondaryMin == float.MaxValue)
			{
				ySecondaryMin = 0;
			}
			if (ySecondaryMax == float.MinValue)
			{
				ySecondaryMax = 1;
			}
		}
		RoundScaleSecondaryY();
	}

	/// <summary>
	/// Rounds the primary limits as below, then repaints when invalidate is true.
	/// </summary>
	public void RoundScalePrimaryY(bool invalidate)
	{
		RoundScalePrimaryY();
		if (invalidate)
			Invalidate();
	}

	/// <summary>
	/// Spans under 0.1 round outward to tenths, and wider spans to whole units. Examples:
	/// 0.03..0.07 becomes 0..0.1; 2.3..7.8 becomes 2..8; and 5..5 widens to 4..6, so the span is
	/// never zero. Nothing happens when yPrimary is false.
	/// </summary>
	private void RoundScalePrimaryY()
	{
		if (yPrimary)
		{
			if (yPrimaryMax - yPrimaryMin < 0.1)
			{
				yPrimaryMin *= 10;
				yPrimaryMax *= 10;
				yPrimaryMin = (float)Math.Floor(yPrimaryMin);
				yPrimaryMax = (float)Math.Ceiling(yPrimaryMax);
				yPrimaryMin *= 0.1f;
				yPrimaryMax *= 0.1f;
			}
			else
			{
				yPrimaryMin = (float)Math.Floor(yPrimaryMin);
				yPrimaryMax = (float)Math.Ceiling(yPrimaryMax);
			}
			if (yPrimaryMin == yPrimaryMax)
			{
				yPrimaryMin--;
				yPrimaryMax++;
			}
		}
	}

	/// <summary>
	/// Same rounding as the primary axis, applied only when ySecondary is true.
	/// </summary>
	private void RoundScaleSecondaryY()
	{
		if (ySecondary)
		{
			if (ySecondaryMax - ySecondaryMin < 0.1)
			{
				ySecondaryMin *= 10;
				ySecondaryMax *= 10;
				ySecondaryMin = (float)Math.Floor(ySecondaryMin);
				ySecondaryMax = (float)Math.Ceiling(ySecondaryMax);
				ySecondaryMin *= 0.1f;
				ySecondaryMax *= 0.1f;
			}
			else
			{
				ySecondaryMin = (float)Math.Floor(ySecondaryMin);
				ySecondaryMax = (float)Math.Ceiling(ySecondaryMax);
			}
			if (ySecondaryMin == ySecondaryMax)
			{
				ySecondaryMin--;
				ySecondaryMax++;
			}
		}
	}
	#endregion

	#region Data management
	/// <summary>
	/// Replaces every series with a single new one built from the given points.
	/// </summary>
	public void SetPoints(List<DateTime> x, List<float> y, TimeGraphControl.LineStyle lineStyle, Color color, string description)
	{
		ClearPoints();
		AddPoints(x, y, lineStyle, color, description);
	}

	public void SetPoints(DateTime[] x, float[] y, TimeGraphControl.LineStyle lineStyle, Color color, string description)
	{
		ClearPoints();
		AddPoints(x, y, lineStyle, color, description);
	}

	/// <summary>
	/// Builds a new series from copies of the points and appends it to the list; the list is
	/// changed without taking mutex, so callers on other threads lock it themselves.
	/// </summary>
	public void AddPoints(List<DateTime> x, List<float> y, TimeGraphControl.LineStyle lineStyle, Color color, string description)
	{
		Series s = new Series(color);

		s.color = color;
		s.pen = new Pen(color);
		s.description = description;
		s.lineStyle = lineStyle;
		// The points are copied: point i pairs x[i] with y[i], as far as both lists go.
		for (int i = 0; i < x.Count && i < y.Count; i++)
			s.Add(x[i], y[i]);
		seriesList.Add(s);
	}

	/// <summary>
	/// Copies the arrays into lists and adds them as one series.
	/// </summary>
	public void AddPoints(DateTime[] x, float[] y, TimeGraphControl.LineStyle lineStyle, Color color, string description)
	{
		AddPoints(new List<DateTime>(x), new List<float>(y), lineStyle, color, description);
	}

	/// <summary>
	/// Each series' pen and brush are disposed before the list empties, so a Series object a caller
	/// still holds keeps only disposed drawing objects.
	/// </summary>
	public void ClearPoints()
	{
		// dispose pens and brushes
		foreach (Series s in seriesList)
		{
			s.pen.Dispose();
			s.brush.Dispose();
		}
		// clear the graphs lists of series
		seriesList.Clear();
	}

	/// <summary>
	/// Frees the control's own pens, brushes and fonts, and every series' pen and brush;
	/// base.Dispose then runs the Dispose(bool) override below, which releases the designer
	/// components.
	/// </summary>
	public void Dispose()
	{
		// dispose of pen(s)
		blackPen.Dispose();
		whitePen.Dispose();
		bluePen.Dispose();
		gridPen.Dispose();
		dotPen.Dispose();
		// dispose of brushe(s)
		whiteBrush.Dispose();
		blackBrush.Dispose();
		// dispose of font(s)
		axisFont.Dispose();
		labelFont.Dispose();
		// dispose of series pen(s) and brush(es)
		foreach (Series s in seriesList)
		{
			s.pen.Dispose();
			s.brush.Dispose();
		}
		seriesList.Clear();
		// dispose of ourself
		base.Dispose();
	}
	#endregion

	#region Import/Export
	/// <summary>
	/// The image takes the size of the last paint's graphRect, so the control must have been
	/// painted first.
	/// </summary>
	public void CopyBitmapToClipboard()
	{
		Bitmap image = ToBitmap(graphRect.Width, graphRect.Height);
		Clipboard.Clear();
		Clipboard.SetImage(image);
	}

	/// <summary>
	/// Paints into a new bitmap by calling the Paint handler with no sender, so the layout fits the
	/// requested size. This overwrites graphRect, insideAxes and the scales, which the mouse
	/// handlers then read until the next screen paint.
	/// </summary>
	public Bitmap ToBitmap(int width, int height)
	{
		Bitmap image = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
		Graphics graphics = Graphics.FromImage(image);
		Rectangle rectangle = new Rectangle(0, 0, width, height);
		PaintEventArgs e = new PaintEventArgs(graphics, rectangle);

		TimeGraphControl_Paint(null, e);
		return image;
	}

	/// <summary>
	/// Saves a JPEG at the size of the last paint, once the user confirms a file name.
	/// </summary>
	public void SaveBitmapToFile()
	{
		SaveFileDialog dialog = new SaveFileDialog();
		dialog.Filter = "jpeg files (*.jpg)|*.jpg";
		dialog.FilterIndex = 1;
		dialog.RestoreDirectory = true;
		if (dialog.ShowDialog() == DialogResult.OK)
		{
			Bitmap image = ToBitmap(graphRect.Width, graphRect.Height);
			image.Save(dialog.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
		}
	}

	/// <summary>
	/// Renders at the given size and writes the image to the stream in the given format.
	/// </summary>
	public void ToStream(System.IO.Stream stream, int width, int height, System.Drawing.Imaging.ImageFormat format)
	{
		Bitmap image = ToBitmap(width, height);
		image.Save(stream, format);
	}

	/// <summary>
	/// Declared without override, so it hides the inherited ToString: only calls made through a
	/// TimeGraphControl reference reach it.
	/// </summary>
	public string ToString()
	{
		return ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo);
	}

	/// <summary>
	/// As ToString, with the times written by dateTimeFormatInfo.
	/// </summary>
	public string ToString(System.Globalization.DateTimeFormatInfo dateTimeFormatInfo)
	{
		// Layout: the title, a blank line, then a header row with three columns per series
		// (xLabel, description, empty), then one row per index up to the longest series. Example:
		// with series of 3 and 1 points, rows two and three hold three tabs for the second series.
		string data = title + "\r\n\r\n";
		int i;
		int iCount = seriesList.Count;
		int colMax = 0;
		// headers
		for (i = 0; i < iCount; i++)
		{
			data += xLabel + "\t" + seriesList[i].description + "\t\t";
			if (seriesList[i].data.Count > colMax) { colMax = seriesList[i].data.Count; }
		}
		data += "\r\n";
		// data
		for (int j = 0; j < colMax; j++)
		{
			for (i = 0; i < iCount; i++)
			{
				if (seriesList[i].data.Count > j)
				{
					// The time uses the given format info, but the y value uses the current
					// culture.
					data += seriesList[i].data[j].x.ToString(dateTimeFormatInfo) + "\t" + seriesList[i].data[j].y + "\t\t";
				}
				else
				{
					data += "\t\t\t";
				}
			}
			data += "\r\n";
		}
		return data;
	}

	/// <summary>
	/// Replaces the clipboard contents with the tab-separated text.
	/// </summary>
	public void CopyDataToClipboard()
	{
		Clipboard.Clear();
		Clipboard.SetText(this.ToString());
	}

	public void CopyDataToClipboard(System.Globalization.DateTimeFormatInfo dateTimeFormatInfo)
	{
		Clipboard.Clear();
		Clipboard.SetText(this.ToString(dateTimeFormatInfo));
	}

	/// <summary>
	/// Writes the same layout as ToString, but formats x with the current culture. If the file
	/// can't be opened, a message box shows and the method returns. Only IOException is caught, and
	/// a failing row shows its own message box while writing goes on.
	/// </summary>
	public void SaveDataToFile()
	{
		SaveFileDialog dialog = new SaveFileDialog();
		dialog.Filter = "Text files (*.txt)|*.txt";
		dialog.FilterIndex = 1;
		dialog.RestoreDirectory = true;
		if (dialog.ShowDialog() == DialogResult.OK)
		{
			System.IO.StreamWriter writer = null;
			try
			{
				// try to open stream
				writer = new System.IO.StreamWriter(dialog.FileName);
			}
			catch (System.IO.IOException ex)
			{
				MessageBox.Show(this, "Could not write to file. System returned this error message:\r\n\r\n" + ex.Message, "Save data to file", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// The header block is built and written once, before the data rows.
			string data = title + "\r\n\r\n";
			int i;
			int iCount = seriesList.Count;
			int j;
			int colMax = 0;
			// headers
			for (i = 0; i < iCount; i++)
			{
				data += xLabel + "\t" + seriesList[i].description + "\t\t";
				if (seriesList[i].data.Count > colMax) { colMax = seriesList[i].data.Count; }
			}
			data += "\r\n";
			try
			{
				// write line
				writer.Write(data);
			}
			catch (System.IO.IOException ex)
			{
				MessageBox.Show(this, "Could not write to file. System returned this error message:\r\n\r\n" + ex.Message, "Save data to file", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// data
			data = "";
			// Each data row is written as soon as it is built, and the buffer is then emptied.
			for (j = 0; j < colMax; j++)
			{
				for (i = 0; i < iCount; i++)
				{
					if (seriesList[i].data.Count > j)
					{
						data += seriesList[i].data[j].x + "\t" + seriesList[i].data[j].y + "\t\t";
					}
					else
					{
						data += "\t\t\t";
					}
				}
				data += "\r\n";
				try
				{
					// write line
					writer.Write(data);
				}
				catch (System.IO.IOException ex)
				{
					MessageBox.Show(this, "Could not write to file. System returned this error message:\r\n\r\n" + ex.Message, "Save data to file", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				data = "";
			}
			try
			{
				writer.Close();
				writer.Dispose();
			}
			catch (System.IO.IOException ex)
			{
				MessageBox.Show(this, "Could not close file. System returned this error message:\r\n\r\n" + ex.Message, "Save data to file", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}

	/// <summary>
	/// Exports with no extra columns to the left of the chart.
	/// </summary>
	public void ExportDataToExcel(Microsoft.Office.Interop.Excel.Workbook workbook, Microsoft.Office.Interop.Excel.Worksheet worksheet)
	{
		ExportDataToExcel(workbook, worksheet, 0);
	}

	/// <summary>
	/// As above, with the chart placed extraColumns further right, leaving those columns free
	/// for the caller.
	/// </summary>
	public void ExportDataToExcel(Microsoft.Office.Interop.Excel.Workbook workbook, Microsoft.Office.Interop.Excel.Worksheet worksheet, int extraColumns)
	{
		// rows becomes the longest series. The first and last dates come from each series' first
		// and last points, which relies on x being ascending.
		int rows = 0;
		DateTime firstDate = DateTime.MaxValue;
		DateTime lastDate = DateTime.MinValue;
		foreach (Series s in seriesList)
		{
			if (s.data.Count > rows)
			{
				rows = s.data.Count;
			}
			if (s.data.Count > 0)
			{
				if (s.data[0].x < firstDate)
				{
					firstDate = s.data[0].x;
				}
				if (s.data[s.data.Count - 1].x > lastDate)
				{
					lastDate = s.data[s.data.Count - 1].x;
				}
			}
		}
		// Above 65,000 rows the user is asked whether to continue; choosing cancel ends the
		// export.
		if (rows > 65000)
		{
			if (MessageBox.Show("There are more than 65,000 rows of data selected.\r\nOnly the first 65,000 rows will be exported to Excel.\r\nDo you want to continue?", "Export to Excel", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				rows = 65000;
			}
			else
			{
				return;
			}
		}
		// With no points at all, a message shows and nothing is pasted.
		if (rows == 0)
		{
			MessageBox.Show("There is no data to be exported", "Export to Excel", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
			return;
		}
		else
		{
			// The text reaches Excel through the clipboard, so whatever the user had copied is
			// replaced.
			CopyDataToClipboard();
			worksheet.Paste(worksheet.Cells[1, 1], false);
			worksheet.Columns.AutoFit();
			string[] lines = this.title.Split('\n');
			// Data starts below the title lines, a blank row and the header row. Example: a
			// one-line title gives an upper bound of 0, so row0 is 4: title in row 1, blank row 2,
			// headers row 3, first point row 4.
			int row0 = lines.GetUpperBound(0) + 4;
			Microsoft.Office.Interop.Excel.Chart chart = (Microsoft.Office.Interop.Excel.Chart)workbook.Charts.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
			chart.ChartType = Microsoft.Office.Interop.Excel.XlChartType.xlXYScatterLines;
			chart.HasLegend = seriesList.Count > 1;
			// add each series
			Microsoft.Office.Interop.Excel.SeriesCollection seriesCollection = chart.SeriesCollection(System.Reflection.Missing.Value);
			Microsoft.Office.Interop.Excel.Series newSeries;
			string title0 = "";
			string title1 = "";
			// Series i has its times in column 1 + 3i and its values in column 2 + 3i, from row0
			// down through its own point count. Series 0 reuses the chart's first series, and
			// later ones are added.
			for (int i = 0; i < seriesList.Count; i++)
			{
				if (i == 0)
				{
					newSeries = chart.SeriesCollection(1);
				}
				else
				{
					newSeries = seriesCollection.NewSeries();
				}
				newSeries.XValues = worksheet.get_Range(worksheet.Cells[row0, 1 + i * 3], worksheet.Cells[row0 + seriesList[i].data.Count - 1, 1 + i * 3]);
				newSeries.Values = worksheet.get_Range(worksheet.Cells[row0, 2 + i * 3], worksheet.Cells[row0 + seriesList[i].data.Count - 1, 2 + i * 3]);
				newSeries.Name = seriesList[i].description;
				newSeries.MarkerStyle = Microsoft.Office.Interop.Excel.XlMarkerStyle.xlMarkerStyleNone;

				// Each value axis is titled with the descriptions of its series, joined by ", ".
				if (seriesList[i].axis == Axis.Primary)
				{
					newSeries.AxisGroup = Microsoft.Office.Interop.Excel.XlAxisGroup.xlPrimary;
					if (title0 != "") { title0 = title0 + ", "; };
					title0 = title0 + seriesList[i].description;
				}
				else
				{
					newSeries.AxisGroup = Microsoft.Office.Interop.Excel.XlAxisGroup.xlSecondary;
					if (title1 != "") { title1 = title1 + ", "; };
					title1 = title1 + seriesList[i].description;
				}
			}
			Microsoft.Office.Interop.Excel.Axis axis;
			axis = chart.Axes(Microsoft.Office.Interop.Excel.XlAxisType.xlValue, Microsoft.Office.Interop.Excel.XlAxisGroup.xlPrimary);
			axis.HasTitle = true;
			axis.AxisTitle.Text = title0;
			if (title1 != "")
			{
				axis = chart.Axes(Microsoft.Office.Interop.Excel.XlAxisType.xlValue, Microsoft.Office.Interop.Excel.XlAxisGroup.xlSecondary);
				axis.HasTitle = true;
				axis.AxisTitle.Text = title1;
			}
			axis = chart.Axes(Microsoft.Office.Interop.Excel.XlAxisType.xlCategory, Microsoft.Office.Interop.Excel.XlAxisGroup.xlPrimary);
			axis.HasTitle = true;
			axis.AxisTitle.Text = xLabel;
			axis.HasMajorGridlines = true;
			// Ticks show hours and minutes when every series starts and ends on the same calendar
			// day; otherwise they show day and month.
			if (firstDate.Date == lastDate.Date)
			{
				axis.TickLabels.NumberFormat = "hh:mm";
			}
			else
			{
				axis.TickLabels.NumberFormat = "d-mmm";
			}
			chart.HasTitle = false;
			string title = chart.Name;
			// The chart is placed level with the first data row, just to the right of 3 * (series
			// + 1) + extraColumns columns. Example: two series and no extra columns give columns 1
			// to 9.
			Microsoft.Office.Interop.Excel.Range range = worksheet.get_Range(worksheet.Cells[row0, 1], worksheet.Cells[row0, 3 * (seriesList.Count + 1) + extraColumns]);
			double top = range.Top;
			double left = range.Left + range.Width;
			// Moving the chart into the worksheet makes it the sheet's last shape, which is the
			// one the next lines reposition.
			chart.Location(Microsoft.Office.Interop.Excel.XlChartLocation.xlLocationAsObject, worksheet.Name);
			worksheet.Shapes.Item(worksheet.Shapes.Count).Top = (float)top;
			worksheet.Shapes.Item(worksheet.Shapes.Count).Left = (float)left;
		}
	}
	#endregion

	#region Drawing routines
	/// <summary>
	/// Lays out insideAxes by cutting bands off graphRect, derives the pixel scales, then draws the
	/// frame, title, axis labels, legend, ticks, grid and cursor. DrawPoints and DrawHighlights
	/// depend on the scales set here, so this has to run first.
	/// </summary>
	private void DrawAxes(Graphics graphics)
	{
		// Spacing settings are multiplied by these to get pixels: 10 for tick bands, 12 for text
		// lines.
		const float tensOfPixels = 10f;
		const float unitsOfPixels = 12f;

		Pen pen = blackPen;
		SolidBrush b = blackBrush;
		if (blackBackground)
		{
			pen = whitePen;
			b = whiteBrush;
		}

		// Must come before the layout, because the chosen date/time format decides the height of
		// the bottom band.
		CalculateTicks();
		// Left, Right, Top and Bottom sides
		insideAxes.X = graphRect.X + leftMargin;
		insideAxes.Y = graphRect.Y;
		if (yPrimary)
		{
			insideAxes.X += (int)((tickSize + tickLabelSpacing) * tensOfPixels);
		}
		if (yLabel != "")
		{
			insideAxes.X += (int)(axisLabelSpacing * unitsOfPixels);
		}
		if (xSecondary)
		{
			insideAxes.Y += (int)((tickSize + tickLabelSpacing) * tensOfPixels);
		}
		// The legend takes half a tick band, 10 pixels by default, above the plot.
		if (showLegend || seriesList.Count > 1)
		{
			insideAxes.Y += (int)((tickSize + tickLabelSpacing) * tensOfPixels * 0.5);
		}
		if (title != "")
		{
			insideAxes.Y += (int)(titleSpacing * unitsOfPixels);
		}
		else
		{
			insideAxes.Y += (int)(0.5 * titleSpacing * unitsOfPixels);
		}

		// Both sources of graphRect start at 0, so subtracting X gives the width out to the right
		// edge. Example: width 400 with the plot starting at 38 leaves 362, minus 30 padding, so
		// 332; a secondary axis takes another 20.
		insideAxes.Width = graphRect.Width - insideAxes.X;
		insideAxes.Height = graphRect.Height - insideAxes.Y;
		insideAxes.Width -= (int)(tickLabelSpacing * tensOfPixels * 2);
		if (ySecondary)
		{
			insideAxes.Width -= (int)((tickSize + tickLabelSpacing) * tensOfPixels);
		}
		if (xPrimary)
		{
			if (xPrimaryTickLabels)
			{
				if (showDateTime == ShowDateTime.TimeAndDate)
				{
					insideAxes.Height -= (int)((tickSize + tickLabelSpacing) * tensOfPixels * 2);
				}
				else
				{
					insideAxes.Height -= (int)((tickSize + tickLabelSpacing) * tensOfPixels);
				}
			}
			else
			{
				insideAxes.Height -= (int)((tickSize + 0.25 * tickLabelSpacing) * tensOfPixels);
			}
		}
		if (xLabel != "")
		{
			insideAxes.Height -= (int)(axisLabelSpacing * unitsOfPixels);
		}
		// Measured after all the bottom bands are cut, so it covers the tick labels and the x
		// label.
		xPrimaryHeight = graphRect.Bottom - insideAxes.Bottom;

		TimeSpan range = xMax - xMin;
		// xScale is pixels per second, and the y scales are pixels per unit. Example: a plot 200
		// pixels tall over 0..10 gives 20 pixels per unit.
		xScale = (insideAxes.Right - insideAxes.Left) / (range.TotalSeconds);
		yPrimaryScale = (insideAxes.Bottom - insideAxes.Top) / (yPrimaryMax - yPrimaryMin);
		if (ySecondary)
		{
			ySecondaryScale = (insideAxes.Bottom - insideAxes.Top) / (ySecondaryMax - ySecondaryMin);
		}

		// Rectangle
		graphics.DrawRectangle(pen, insideAxes);

		StringFormat sf = new StringFormat();
		sf.Alignment = StringAlignment.Center;
		sf.LineAlignment = StringAlignment.Near;

		// Title
		if (title != "")
		{
			// The title sits one title band above the plot, raised past the secondary x band when
			// that is shown.
			int offset = (int)(insideAxes.Top - titleSpacing * unitsOfPixels);
			if (xSecondary)
			{
				offset -= (int)((tickSize + tickLabelSpacing) * tensOfPixels);
			}
			graphics.DrawString(title, labelFont, b, (insideAxes.Right + insideAxes.Left) / 2, offset, sf);
		}

		// X-axis
		if (xLabel != "")
		{
			// With the defaults, the x label sits 3 + 15 + 6 = 24 pixels below the plot frame.
			int offset = (int)(insideAxes.Bottom + ((axisLabelSpacing - 1) / 2) * unitsOfPixels);
			if (xPrimary)
			{
				offset += (int)(tickLabelSpacing * tensOfPixels + tickSize * unitsOfPixels);
			}
			graphics.DrawString(xLabel, labelFont, b, (insideAxes.Right + insideAxes.Left) / 2, offset, sf);
		}

		// Y-axis
		if (yLabel != "")
		{
			// Vertical text runs top to bottom; translating to the middle height and rotating 180
			// degrees makes it read bottom to top, and ResetTransform restores the plain
			// coordinates.
			int offset = (int)(insideAxes.Left - ((axisLabelSpacing - 1) / 2) * unitsOfPixels);
			if (yPrimary)
			{
				offset -= (int)(tickLabelSpacing * tensOfPixels + tickSize * unitsOfPixels);
			}
			sf.FormatFlags |= StringFormatFlags.DirectionVertical;
			SizeF size = graphics.MeasureString(yLabel, labelFont, graphRect.Width, sf);
			graphics.TranslateTransform(size.Width, (int)((insideAxes.Bottom + insideAxes.Top) / 2));
			graphics.RotateTransform(180);
			graphics.DrawString(yLabel, labelFont, b, 0, 0, sf);
			graphics.ResetTransform();
			// The XOR clears the vertical flag set above, so later strings draw horizontally.
			sf.FormatFlags ^= StringFormatFlags.DirectionVertical;
		}

		// legend
		if (showLegend || seriesList.Count > 1)
		{
			// Primary descriptions run left to right from the left edge, and secondary ones run
			// right to left from the right edge, each in its series colour.
			sf.Alignment = StringAlignment.Near;
			int offset = graphRect.X;
			foreach (Series s in seriesList)
			{
				if (s.axis == Axis.Primary)
				{
					graphics.DrawString(s.description, axisFont, s.brush, offset, (int)(insideAxes.Top - tickLabelSpacing * tensOfPixels * 1.5), sf);
					SizeF size = graphics.MeasureString(s.description, axisFont);
					offset += size.ToSize().Width;
				}
			}

			sf.Alignment = StringAlignment.Far;
			offset = graphRect.Width;
			foreach (Series s in seriesList)
			{
				if (s.axis == Axis.Secondary)
				{
					graphics.DrawString(s.description, axisFont, s.brush, offset, (int)(insideAxes.Top - tickLabelSpacing * tensOfPixels * 1.5), sf);
					SizeF size = graphics.MeasureString(s.description, axisFont);
					offset -= size.ToSize().Width;
				}
			}
			sf.Alignment = StringAlignment.Center;
		}

		// X axis ticks, labels and grid
		if (xSpacing.Ticks > 0)
		{
			string xString2;
			string xString;
			DateTime thisX;
			// dates
			for (thisX = xMin; thisX <= xMax; thisX += xSpacing)
			{
				// Every tick shows the date without the year when both limits fall in the same
				// year, except the last tick (within a second of xMax), which keeps the year.
				if (Math.Abs((thisX - xMax).TotalSeconds) > 1 && xMin.Year == xMax.Year)
				{
					xString2 = thisX.ToString(this.shortDateFormat);
				}
				else
				{
					xString2 = thisX.ToString(this.dateFormat);
				}
				xString = thisX.ToString(this.timeFormat);
				range = (thisX - xMin);
				int x = (int)(insideAxes.Left + range.TotalSeconds * xScale);
				// Truncation can leave the last tick one pixel short of the frame; snapping it
				// onto the right edge lets the grid test below skip it.
				if (insideAxes.Right - x == 1)
				{
					x = insideAxes.Right;
				}
				// ticks and grids
				if ((xPrimaryTickLabels) && (xPrimary))
				{
					graphics.DrawLine(pen, x, insideAxes.Bottom, x, (int)(insideAxes.Bottom + tickSize * tensOfPixels));
					if (showDateTime == ShowDateTime.TimeAndDate)
					{
						graphics.DrawString(xString, this.axisFont, b, x, (int)(insideAxes.Bottom + tickLabelSpacing * tensOfPixels * 0.5), sf);
						graphics.DrawString(xString2, this.axisFont, b, x, (int)(insideAxes.Bottom + tickLabelSpacing * tensOfPixels * 1.5), sf);
					}
					else if (showDateTime == ShowDateTime.TimeOnly)
					{
						graphics.DrawString(xString, this.axisFont, b, x, (int)(insideAxes.Bottom + tickLabelSpacing * tensOfPixels * 0.5), sf);
					}
					else if (showDateTime == ShowDateTime.DateOnly)
					{
						graphics.DrawString(xString2, this.axisFont, b, x, (int)(insideAxes.Bottom + tickLabelSpacing * tensOfPixels * 0.5), sf);
					}
				}
				if ((xSecondaryTickLabels) && (xSecondary))
				{
					graphics.DrawLine(pen, x, insideAxes.Top, x, (int)(insideAxes.Top - tickSize * tensOfPixels));
					if (showDateTime == ShowDateTime.TimeAndDate)
					{
						graphics.DrawString(xString, this.axisFont, b, x, (int)(insideAxes.Top - tickLabelSpacing * tensOfPixels * 0.5), sf);
						graphics.DrawString(xString2, this.axisFont, b, x, (int)(insideAxes.Top - tickLabelSpacing * tensOfPixels * 1.5), sf);
					}
					else if (showDateTime == ShowDateTime.TimeOnly)
					{
						graphics.DrawString(xString, this.axisFont, b, x, (int)(insideAxes.Top - tickLabelSpacing * tensOfPixels * 0.5), sf);
					}
					else if (showDateTime == ShowDateTime.DateOnly)
					{
						graphics.DrawString(xString2, this.axisFont, b, x, (int)(insideAxes.Top - tickLabelSpacing * tensOfPixels * 0.5), sf);
					}
				}
				if (showGrid)
				{
					// Grid lines that fall on the frame are not drawn.
					if ((x != insideAxes.Left) && (x != insideAxes.Right))
					{
						graphics.DrawLine(gridPen, x, insideAxes.Bottom - 1, x, insideAxes.Top + 1);
					}
				}
			}
		}

		// Y data
		if (this.yPrimaryTickLabels && this.yPrimary)
		{
			double y;
			int yPixel;
			string yString;
			string yString2;
			y = this.yPrimaryMin;
			sf.Alignment = StringAlignment.Far;
			// Same rule as DecimalPlaces: two decimals for spans up to 0.2 below 100, one for
			// spans up to 1 or spacings under 1, otherwise none.
			if ((this.yPrimaryMax - this.yPrimaryMin <= 0.2) && (this.yPrimaryMin < 100))
			{ yString = "f2"; }
			else if ((this.yPrimaryMax - this.yPrimaryMin <= 1) || (this.yPrimarySpacing < 1)) { yString = "f1"; }
			else { yString = "f0"; }
			// Ticks step up from the minimum while below the maximum. Example: 0..10 with spacing
			// 2 draws 0, 2, 4, 6 and 8 here, and the block after the loop draws 10 at the top of
			// the frame.
			while (y < this.yPrimaryMax)
			{
				// Values within 0.00001 of zero print as 0, so rounding error built up while
				// stepping still labels the zero tick cleanly; this is skipped when the spacing
				// itself is tiny.
				if ((Math.Abs(y) < 0.00001) && (this.yPrimarySpacing > 0.001)) { yString2 = "0"; }
				else { yString2 = y.ToString(yString); }
				// Example: with min 0, 20 pixels per unit and the frame bottom at 220, the value 4
				// lands at pixel 140.
				yPixel = (int)(insideAxes.Bottom - ((y - this.yPrimaryMin) * this.yPrimaryScale));
				graphics.DrawLine(pen, insideAxes.Left, yPixel, (int)(insideAxes.Left - this.tickSize * tensOfPixels), yPixel);
				// The label is right-aligned, ending 7.5 pixels left of the frame, and raised 5
				// pixels so it centres on the tick.
				graphics.DrawString(yString2, this.axisFont, b, (int)(insideAxes.Left - this.tickSize * 1.5 * tensOfPixels), (int)(yPixel - tensOfPixels / 2), sf);
				if (showGrid)
				{
					if ((yPixel != insideAxes.Bottom) && (yPixel != insideAxes.Top))
					{
						graphics.DrawLine(this.gridPen, insideAxes.Left + 1, yPixel, insideAxes.Right - 1, yPixel);
					}
				}
				y += this.yPrimarySpacing;
			}
			// The top tick is drawn only when the loop overshot the maximum by less than half a
			// spacing, and it is pinned to the frame top.
			if (y - this.yPrimaryMax < this.yPrimarySpacing * 0.5)
			{
				y = this.yPrimaryMax;
				if ((Math.Abs(y) < 0.00001) && (this.yPrimarySpacing > 0.001)) { yString2 = "0"; }
				else { yString2 = y.ToString(yString); }
				yPixel = insideAxes.Top;
				graphics.DrawLine(pen, insideAxes.Left, yPixel, (int)(insideAxes.Left - this.tickSize * tensOfPixels), yPixel);
				graphics.DrawString(yString2, this.axisFont, b, (int)(insideAxes.Left - this.tickSize * 1.5 * tensOfPixels), (int)(yPixel - tensOfPixels / 2), sf);
			}
		}
		// Y secondary
		if (this.ySecondaryTickLabels && this.ySecondary)
		{
			double y;
			int yPixel;
			string yString;
			string yString2;
			// Mirrors the primary ticks on the right side, with left-aligned labels and no grid
			// lines.
			y = this.ySecondaryMin;
			sf.Alignment = StringAlignment.Near;
			if ((this.ySecondaryMax - this.ySecondaryMin <= 0.2) && (this.ySecondaryMin < 100))
			{ yString = "f2"; }
			else if ((this.ySecondaryMax - this.ySecondaryMin <= 1) || (this.ySecondarySpacing < 1)) { yString = "f1"; }
			else { yString = "f0"; }
			while (y < this.ySecondaryMax)
			{
				if ((Math.Abs(y) < 0.00001) && (this.ySecondarySpacing > 0.001)) { yString2 = "0"; }
				else { yString2 = y.ToString(yString); }
				yPixel = (int)(insideAxes.Bottom - ((y - this.ySecondaryMin) * this.ySecondaryScale));
				graphics.DrawLine(pen, insideAxes.Right, yPixel, (int)(insideAxes.Right + this.tickSize * tensOfPixels), yPixel);
				graphics.DrawString(yString2, this.axisFont, b, (int)(insideAxes.Right + this.tickSize * 1.5 * tensOfPixels), (int)(yPixel - tensOfPixels / 2), sf);
				y += this.ySecondarySpacing;
			}
			if (y - this.ySecondaryMax < this.ySecondarySpacing * 0.5)
			{
				y = this.ySecondaryMax;
				if ((Math.Abs(y) < 0.00001) && (this.ySecondarySpacing > 0.001)) { yString2 = "0"; }
				else { yString2 = y.ToString(yString); }
				yPixel = insideAxes.Top;
				graphics.DrawLine(pen, insideAxes.Right, yPixel, (int)(insideAxes.Right + this.tickSize * tensOfPixels), yPixel);
				graphics.DrawString(yString2, this.axisFont, b, (int)(insideAxes.Right + this.tickSize * 1.5 * tensOfPixels), (int)(yPixel - tensOfPixels / 2), sf);
			}
		}
		sf.Alignment = StringAlignment.Center;

		int xIndex;
		// if cursor on, draw cursor
		if (displayCursor)
		{
			// With no series, the cursor is switched off for good rather than just skipped for
			// this paint.
			if (seriesList.Count == 0)
			{
				displayCursor = false;
			}
			else
			{
				// The crosshair snaps to the first series' point nearest timeCursor and is placed
				// on the primary scale, whatever axis that series uses. It is drawn, and reported
				// through mouseMoveEvent, only when that point lies inside the plot.
				xIndex = FindClosestDataPoint(timeCursor);
				if (xIndex >= 0)
				{
					range = seriesList[0].data[xIndex].x - xMin;
					int cursorX = insideAxes.X + (int)(range.TotalSeconds * xScale);
					int cursorY = insideAxes.Y + (int)(insideAxes.Bottom - insideAxes.Top - (seriesList[0].data[xIndex].y - yPrimaryMin) * yPrimaryScale);
					if ((cursorX >= insideAxes.Left) && (cursorX <= insideAxes.Right) && (cursorY >= insideAxes.Top) && (cursorY <= insideAxes.Bottom))
					{
						graphics.DrawLine(bluePen, cursorX, insideAxes.Bottom, cursorX, insideAxes.Top);
						graphics.DrawLine(bluePen, insideAxes.Left, cursorY, insideAxes.Right, cursorY);
						if(mouseMoveEvent != null)
						{
							mouseMoveEvent(seriesList[0], seriesList[0].data[xIndex].x, seriesList[0].data[xIndex].y, this);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Works out the tick spacing of all axes and the x label format for the present limits.
	/// </summary>
	public void CalculateTicks()
	{
		// Picks the x division count in minutes, hours or days according to the span. Example: 45
		// minutes goes to CalculateTicks(45), which gives 4 divisions, so ticks fall 11.25 minutes
		// apart.
		ShowDateTime oldShowDateTime = showDateTime;
		double x;
		TimeSpan range = xMax - xMin;
		// Spans under 1.5 minutes get a single division, which puts ticks only at the two ends.
		if (range.TotalMinutes < 1.5)
		{
			xDivs = 1;
		}
		else if (range.TotalMinutes <= 180)
		{
			xDivs = CalculateTicks(Math.Round(range.TotalMinutes));
		}
		else if (range.TotalHours <= 48)
		{
			if (range.TotalHours < 1.5)
			{
				xDivs = 1;
			}
			else
			{
				xDivs = CalculateTicks(Math.Round(range.TotalHours));
			}
		}
		else
		{
			if (range.TotalDays < 1.5)
			{
				xDivs = 1;
			}
			else
			{
				xDivs = CalculateTicks(Math.Round(range.TotalDays));
			}
		}
		// The x spacing is the span divided evenly in TimeSpan ticks, so ticks always start at
		// xMin and land on xMax.
		xSpacing = new TimeSpan(range.Ticks / xDivs);
		x = yPrimaryMax - yPrimaryMin;
		yPrimaryDivs = CalculateTicks(x);
		yPrimarySpacing = x / yPrimaryDivs;
		x = ySecondaryMax - ySecondaryMin;
		ySecondaryDivs = CalculateTicks(x);
		ySecondarySpacing = x / ySecondaryDivs;

		// calculate the date/time string
		if ((xMin.Date == xMax.Date) && (xMin.Date == DateTime.Now.Date))
		{
			showDateTime = ShowDateTime.TimeOnly;
		}
		else if ((xMin.Hour == 0) && (xMin.Minute == 0) &&
				(xMax.Hour == 0) && (xMax.Minute == 0))
		{
			showDateTime = ShowDateTime.DateOnly;
		}
		else
		{
			showDateTime = ShowDateTime.TimeAndDate;
		}
		if (showDateTime != oldShowDateTime && OnXLabelFormatChange != null)
			OnXLabelFormatChange();
	}

	/// <summary>
	/// Returns a division count rather than a spacing. It starts from the power of ten at or below
	/// range / minTicks and grows it by 2, 2.5 and 2 until it reaches range / maxTicks. Example:
	/// range 10 starts at 1, becomes 2, and gives 5 divisions. A zero range gives 1.
	/// </summary>
	private int CalculateTicks(double range)
	{
		double x;
		double y;
		double z; // tick spacing

		if (range == 0) { z = 1; }
		else
		{
			// if range < 0 it causes problems
			if (range < 0) { range = -range; }

			x = range / minTicks;
			y = Math.Floor(Math.Log(x) / Math.Log(10) + 1000) - 1000; // probably a neater way to deal with negative log();
			x = range / maxTicks;
			z = Math.Pow(10, y);
			while (z < x)
			{
				if (z < x)
				{
					z *= 2;
				}
				if (z < x)
				{
					z *= 2.5;
				}
				if (z < x)
				{
					z *= 2;
				}
			}
			z = range / z;
		}
		return (int)z;
	}

	private int CalculateTicks(TimeSpan range)
	{
		return 2;
	}

	/// <summary>
	/// The clip keeps line segments inside the frame; it stays set after this returns, which is why
	/// DrawHighlights resets it before drawing the outline.
	/// </summary>
	private void DrawPoints(Graphics graphics)
	{
		// clip the inside of the axes
		graphics.Clip = new Region(insideAxes);
		// go through each set of data points
		foreach (Series s in seriesList)
		{
			DrawSeries(graphics, s);
		}
	}

	/// <summary>
	/// Maps each point to pixels with the scale and minimum of its series' axis, then draws markers
	/// and segments from the previous point according to the line style.
	/// </summary>
	private void DrawSeries(Graphics graphics, Series series)
	{
		int i;
		int dx, dy;
		int lastdx, lastdy;
		TimeSpan range;
		double min;
		double scale;

		// Correctly scale this series of data
		if (series.axis == Axis.Primary)
		{
			min = yPrimaryMin;
			scale = yPrimaryScale;
		}
		else
		{
			min = ySecondaryMin;
			scale = ySecondaryScale;
		}

		// plot first point
		if (series.data.Count > 0)
		{
			// Seeding the previous point with the first one makes the first segment zero-length;
			// the first point's marker is drawn even before the range check and is left to the
			// clip.
			range = series.data[0].x - xMin;
			lastdx = insideAxes.X + (int)(range.TotalSeconds * xScale);
			lastdy = insideAxes.Y + (int)(insideAxes.Bottom - insideAxes.Top - (series.data[0].y - min) * scale);
			if (series.lineStyle == TimeGraphControl.LineStyle.LinesAndRectangles
				|| series.lineStyle == TimeGraphControl.LineStyle.Rectangles)
			{
				DrawRectangle(graphics, series.pen, lastdx, lastdy);
			}

			for (i = 0; i < series.data.Count; i++)
			{
				// only show points inside the graph
				if (series.data[i].x >= xMin)
				{
					// locate point
					range = series.data[i].x - xMin;
					dx = insideAxes.X + (int)(range.TotalSeconds * xScale);
					dy = insideAxes.Y + (int)(insideAxes.Bottom - insideAxes.Top - (series.data[i].y - min) * scale);

					// Draws the point if:
					// its in the axes (in x and y directions),
					// or for a line, the previous point drawn was inside the axes
					if ((insideAxes.Left - 1 <= lastdx) &&
						(insideAxes.Left - 1 <= dx) &&
						(insideAxes.Right + 1 >= lastdx) &&
						(insideAxes.Right + 1 >= dx) &&
						(insideAxes.Top - 1 <= lastdy) &&
						(insideAxes.Bottom + 1 >= dy))
					{

						if (series.lineStyle == TimeGraphControl.LineStyle.LinesAndRectangles
							|| series.lineStyle == TimeGraphControl.LineStyle.Rectangles)
						{
							DrawRectangle(graphics, series.pen, dx, dy);
						}

						if (series.lineStyle == TimeGraphControl.LineStyle.LinesAndRectangles
							|| series.lineStyle == TimeGraphControl.LineStyle.Lines)
						{
							graphics.DrawLine(series.pen, lastdx, lastdy, dx, dy);
						}
						else if (series.lineStyle == TimeGraphControl.LineStyle.Dashed
							|| series.lineStyle == TimeGraphControl.LineStyle.Dotted)
						{
							// A dashed or dotted pen is built per segment in the series colour and
							// disposed straight after.
							using (Pen pen = new Pen(series.color))
							{
								pen.DashStyle = series.lineStyle == TimeGraphControl.LineStyle.Dashed
									? System.Drawing.Drawing2D.DashStyle.Dash : System.Drawing.Drawing2D.DashStyle.Dot;
								graphics.DrawLine(pen, lastdx, lastdy, dx, dy);
							}
						}
					}
					lastdx = dx;
					lastdy = dy;
				}
			}
		}
	}

	/// <summary>
	/// Draws a 3x3-pixel square centred on the point, skipped when the point is within one pixel of
	/// the top or left edge.
	/// </summary>
	private void DrawRectangle(Graphics graphics, Pen pen, int x, int y)
	{
		if ((x > 1) && (y > 1))
		{
			graphics.DrawRectangle(pen, x - 1, y - 1, 2, 2);
		}
	}
	#endregion

	#region Form routines
	private void TimeGraphControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
	{
		// ToBitmap calls this with no sender and the bitmap's rectangle, so an export is laid
		// out at the size asked for.
		graphRect = (sender == null) ? e.ClipRectangle : ClientRectangle;
		if (blackBackground)
		{
			e.Graphics.FillRectangle(blackBrush, graphRect);
		}
		else
		{
			e.Graphics.FillRectangle(whiteBrush, graphRect);
		}
		// Axes go before points and highlights, because they compute the scales those two use;
		// holding mutex keeps the series from changing mid-draw.
		lock (mutex)
		{
			DrawAxes(e.Graphics);
			DrawPoints(e.Graphics);
			DrawHighlights(e.Graphics);
		}
		// While dragging, the dashed zoom rectangle is drawn over the finished graph.
		if (this.zooming)
		{
			this.Update();
			DrawZoomRectangle(e.Graphics);
		}
	}

	/// <summary>
	/// Circles the highlighted point and frames the control when highlightOutline is set.
	/// </summary>
	private void DrawHighlights(Graphics graphics)
	{
		// The circle has an 8-pixel diameter round the point, uses the series' own axis scale and
		// is clipped to the plot.
		if (highlightSeries >= 0 && highlightSeries < seriesList.Count && highlightDataPoint >= 0 && highlightDataPoint < seriesList[highlightSeries].data.Count)
		{
			Series series = seriesList[highlightSeries];
			Data point = series.data[highlightDataPoint];
			double min = series.axis == Axis.Primary ? yPrimaryMin : ySecondaryMin;
			double scale = series.axis == Axis.Primary ? yPrimaryScale : ySecondaryScale;
			int dx = insideAxes.X + (int)((point.x - xMin).TotalSeconds * xScale);
			int dy = insideAxes.Y + (int)(insideAxes.Bottom - insideAxes.Top - (point.y - min) * scale);
			graphics.DrawEllipse(series.pen, dx - 4, dy - 4, 8, 8);
		}
		if (highlightOutline)
		{
			// Clearing the clip lets the 3-pixel outline reach the control's edges.
			graphics.ResetClip();
			using (Pen pen = new Pen(SystemColors.Highlight, 3))
				graphics.DrawRectangle(pen, 1, 1, graphRect.Width - 3, graphRect.Height - 3);
		}
	}

	/// <summary>
	/// Repaints so the layout is redone at the new size.
	/// </summary>
	private void TimeGraphControl_Resize(object sender, System.EventArgs e)
	{
		Invalidate();
	}
	#endregion

	#region Mouse methods
	/// <summary>
	/// Turns a pixel into a time by reversing xScale, then finds the nearest point of the first
	/// series. Example: plot at 40 and 300 wide, one-hour span, pixel 190 gives xMin + 30 minutes.
	/// Returns -1 before any paint has given the plot a width.
	/// </summary>
	private int FindClosestDataPoint(int xPixel)
	{
		int closest = -1;
		if ((seriesList.Count > 0) && (insideAxes.Width > 0))
		{
			Series s = seriesList[0];
			int max = s.data.Count;
			if (max > 0)
			{
				TimeSpan range = xMax - xMin;
				DateTime cursorX = xMin.AddSeconds(range.TotalSeconds * (xPixel - insideAxes.X) / insideAxes.Width);
				if (cursorX <= s.data[0].x)
				{
					closest = 0;
				}
				else if (cursorX >= s.data[max - 1].x)
				{
					closest = max - 1;
				}
				else
				{
					// A linear scan to the first point not earlier than the cursor time; the
					// earlier neighbour wins only when strictly closer, so ties go to the later
					// point.
					for (closest = 0; (closest < max) && (s.data[closest].x < cursorX); closest++) ;
					if (closest != 0)
					{
						if (cursorX - s.data[closest - 1].x < s.data[closest].x - cursorX)
						{
							closest--;
						}
					}
				}
			}
		}
		return closest;
	}

	/// <summary>
	/// index is the point of seriesList[series] nearest in time to x; false (index -1) when that
	/// series does not exist or is empty.
	/// </summary>
	public bool FindClosestDataPoint(DateTime x, int series, out int index)
	{
		// Same nearest-point search as below, against the series the caller names.
		index = FindClosestDataPoint(x, series);
		return index >= 0;
	}

	/// <summary>
	/// Times before the first point or after the last clamp to the end indexes; otherwise the
	/// search is the same scan and tie rule as the pixel version.
	/// </summary>
	private int FindClosestDataPoint(DateTime x, int series = 0)
	{
		int closest = -1;
		if (seriesList.Count > series)
		{
			Series s = seriesList[series];
			int max = s.data.Count;
			if (max > 0)
			{
				if (x <= s.data[0].x)
				{
					closest = 0;
				}
				else if (x >= s.data[max - 1].x)
				{
					closest = max - 1;
				}
				else
				{
					for (closest = 0; (closest < max) && (s.data[closest].x < x); closest++) ;
					if (closest != 0)
					{
						if (x - s.data[closest - 1].x < s.data[closest].x - x)
						{
							closest--;
						}
					}
				}
			}
		}
		return closest;
	}

	private void TimeGraphControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// Reports the nearest point only while no cursor is shown; with a cursor on, each paint
		// reports the cursor point instead.
		if (mouseMoveEvent != null)
		{
			if (!displayCursor)
			{
				int closest = FindClosestDataPoint(e.X);
				if (closest >= 0)
				{
					DateTime x = seriesList[0].data[closest].x;
					float y = seriesList[0].data[closest].y;
					mouseMoveEvent(seriesList[0], x, y, this);
				}
			}
		}

		// The drag corner is clamped to the plot, and a repaint redraws the rectangle.
		if (zooming)
		{
			endZoom.X = e.X;
			endZoom.Y = e.Y;
			if (endZoom.X > insideAxes.Right)
			{
				endZoom.X = insideAxes.Right;
			}
			if (endZoom.X < insideAxes.Left)
			{
				endZoom.X = insideAxes.Left;
			}
			if (endZoom.Y > insideAxes.Bottom)
			{
				endZoom.Y = insideAxes.Bottom;
			}
			if (endZoom.Y < insideAxes.Top)
			{
				endZoom.Y = insideAxes.Top;
			}
			Invalidate();
		}
	}

	/// <summary>
	/// Normalises the two corners so the drag can go in any direction.
	/// </summary>
	private void DrawZoomRectangle(Graphics graphics)
	{
		int x;
		int y;
		int width;
		int height;

		if (endZoom.X >= startZoom.X)
		{
			x = startZoom.X;
			width = endZoom.X - startZoom.X;
		}
		else
		{
			x = endZoom.X;
			width = startZoom.X - endZoom.X;
		}
		if (endZoom.Y >= startZoom.Y)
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
	/// A right click places or clears the cursor.
	/// </summary>
	private void TimeGraphControl_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Right)
		{
			SetMouseCursor(sender, e);
		}
	}

	/// <summary>
	/// Both corners start at the press point, so a click without movement makes an empty rectangle.
	/// </summary>
	private void TimeGraphControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		if ((e.Button == MouseButtons.Left) && (enableZooming))
		{
			startZoom.X = e.X;
			startZoom.Y = e.Y;
			endZoom.X = e.X;
			endZoom.Y = e.Y;
			zooming = true;
		}
	}

	/// <summary>
	/// Clamps and normalises the drag. If both sides exceed 5 pixels it zooms; otherwise the
	/// release counts as a cursor click.
	/// </summary>
	private void TimeGraphControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		if ((e.Button == MouseButtons.Left) && (zooming))
		{
			endZoom.X = e.X;
			endZoom.Y = e.Y;
			if (endZoom.X > insideAxes.Right)
			{
				endZoom.X = insideAxes.Right;
			}
			if (endZoom.X < insideAxes.Left)
			{
				endZoom.X = insideAxes.Left;
			}
			if (endZoom.Y > insideAxes.Bottom)
			{
				endZoom.Y = insideAxes.Bottom;
			}
			if (endZoom.Y < insideAxes.Top)
			{
				endZoom.Y = insideAxes.Top;
			}
			zooming = false;

			int topX;
			int topY;
			int bottomX;
			int bottomY;

			// draw the new graph
			if (endZoom.X >= startZoom.X)
			{
				topX = startZoom.X;
				bottomX = endZoom.X;
			}
			else
			{
				bottomX = startZoom.X;
				topX = endZoom.X;
			}
			if (endZoom.Y >= startZoom.Y)
			{
				topY = startZoom.Y;
				bottomY = endZoom.Y;
			}
			else
			{
				bottomY = startZoom.Y;
				topY = endZoom.Y;
			}
			if (((bottomX - topX > 5) && (bottomY - topY > 5)) && (insideAxes.Width > 0))
			{
				// zoom
				DateTime newxMin;
				DateTime newxMax;
				double newyPrimaryMin;
				double newyPrimaryMax;
				TimeSpan range = xMax - xMin;

				// Edges left on the frame keep their old limits exactly. Example: plot at 40 to
				// 340, one hour, drag from 100 to 190 gives xMin + 12 minutes to xMax - 30
				// minutes.
				if (topX == insideAxes.Left)
				{
					newxMin = xMin;
				}
				else
				{
					newxMin = xMin.AddSeconds(range.TotalSeconds * (topX - insideAxes.Left) / insideAxes.Width);
				}

				if (bottomX == insideAxes.Right)
				{
					newxMax = xMax;
				}
				else
				{
					newxMax = xMax.AddSeconds(-range.TotalSeconds * (insideAxes.Right - bottomX) / insideAxes.Width);
				}

				// Only the primary y axis is zoomed. Example: frame top 20, height 200, 0..10,
				// drag from 70 to 170 gives 2.5..7.5, which SetArea then rounds to 2..8.
				if (topY == insideAxes.Top)
				{
					newyPrimaryMax = yPrimaryMax;
				}
				else
				{
					newyPrimaryMax = yPrimaryMax - ((yPrimaryMax - yPrimaryMin) * (topY - insideAxes.Top) / insideAxes.Height);
				}

				if (bottomY == insideAxes.Bottom)
				{
					newyPrimaryMin = yPrimaryMin;
				}
				else
				{
					newyPrimaryMin = yPrimaryMin + ((yPrimaryMax - yPrimaryMin) * (insideAxes.Bottom - bottomY) / insideAxes.Height);
				}

				// zoom in on points
				if(zoomEvent != null)
				{
					zoomEvent(newxMin, newxMax, (float)newyPrimaryMin, (float)newyPrimaryMax, this);
				}
				else
				{
					SetArea(newxMin, newxMax, newyPrimaryMin, newyPrimaryMax);
					Invalidate();
				}
			}
			else
			{
				SetMouseCursor(sender, e);
			}
		}
	}

	/// <summary>
	/// Snaps the cursor to the first series' point nearest the mouse inside the plot, or turns it
	/// off outside. The events report each change, and the control repaints only when the state or
	/// the time actually changed.
	/// </summary>
	private void SetMouseCursor( object sender, System.Windows.Forms.MouseEventArgs e)
	{
		bool tempDisplayCursor = displayCursor;
		DateTime tempTimeCursor = this.timeCursor;

		if (insideAxes.Contains(e.X, e.Y))
		{
			// on the graph
			int closest = FindClosestDataPoint(e.X);
			if (closest >= 0)
			{
				timeCursor = seriesList[0].data[closest].x;
				displayCursor = true;
				displayCursorSeries = 0;
				if (mouseCursorEvent != null)
				{
					settingCursor = true;
					mouseCursorEvent(true, timeCursor, seriesList[0].data[closest].y, this);
					settingCursor = false;
				}
			}
			else
			{
				displayCursor = false;
			}
		}
		else
		{
			// off the graph so turn off cursor
			displayCursor = false;
		}
		if (mouseCursorEvent != null)
		{
			if (tempDisplayCursor && (!displayCursor))
			{
				settingCursor = true;
				// When a cursor is cleared, the last cursor time is reported with y set to 0.
				mouseCursorEvent(false, timeCursor, 0, this);
				settingCursor = false;
			}
		}

		if ((tempDisplayCursor != displayCursor) || (tempTimeCursor != timeCursor))
		{
			this.Invalidate();
	}
	}
	#endregion

	#region Windows ninx_form_generated_code
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		// Releases the designer container; the public Dispose above frees the drawing objects and
		// then ends up here.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.SuspendLayout();
		//
		// TimeGraphControl
		//
		this.AutoScaleDimensions = new System.Drawing.SizeF( 6f, 13f );
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.MouseClick +=new System.Windows.Forms.MouseEventHandler( this.TimeGraphControl_MouseClick );
		this.Name = "TimeGraphControl";
		this.Paint +=new System.Windows.Forms.PaintEventHandler( this.TimeGraphControl_Paint );
		this.MouseMove +=new System.Windows.Forms.MouseEventHandler( this.TimeGraphControl_MouseMove );
		this.MouseDown +=new System.Windows.Forms.MouseEventHandler( this.TimeGraphControl_MouseDown );
		this.Resize +=new System.EventHandler( this.TimeGraphControl_Resize );
		this.MouseUp +=new System.Windows.Forms.MouseEventHandler( this.TimeGraphControl_MouseUp );
		this.ResumeLayout(false);
	}
	#endregion

}
}
