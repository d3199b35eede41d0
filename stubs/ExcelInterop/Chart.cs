// Stand-in for Microsoft Excel's COM interop assembly (Microsoft.Office.Interop.Excel): charts,
// series, axes and shapes. Nothing is drawn; these only hold the properties the project sets,
// with only the members this project calls. See Application.cs for the overall behaviour.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Chart
    {
        Chart Location(XlChartLocation Where, object Name);
    }

    public class Chart : _Chart
    {
        private readonly Workbook workbook;   // null for a chart embedded through ChartObjects
        private readonly SeriesCollection series = new SeriesCollection();
        private readonly Dictionary<(XlAxisType, XlAxisGroup), Axis> axes = new Dictionary<(XlAxisType, XlAxisGroup), Axis>();

        internal Chart(Workbook workbook, string name)
        {
            this.workbook = workbook;
            Name = name;
        }

        public string Name { get; }
        public XlChartType ChartType { get; set; }
        public bool HasLegend { get; set; }
        public bool HasTitle { get; set; }

        // SeriesCollection(Missing) is the collection.
        public SeriesCollection SeriesCollection(object Index) => series;

        // SeriesCollection(n) is the n-th series, counted from 1. Excel fills a new chart from the
        // sheet's selection, so the project reads series 1 straight after Charts.Add; here the
        // missing series are added, empty, when asked for.
        public Series SeriesCollection(int Index)
        {
            while (series.Count < Index)
                series.NewSeries();
            return series.Item(Index);
        }

        public Axis Axes(XlAxisType Type, XlAxisGroup AxisGroup)
        {
            if (!axes.TryGetValue((Type, AxisGroup), out Axis axis))
                axes[(Type, AxisGroup)] = axis = new Axis();
            return axis;
        }

        // The first column of Source gives the X values; every further column becomes a series.
        public void SetSourceData(Range Source, object PlotBy)
        {
            series.Clear();
            Range columns = Source.Columns;
            Range x = columns[1, System.Reflection.Missing.Value];
            for (int c = 2; c <= Source.Column2 - Source.Column1 + 1; c++)
            {
                Series s = series.NewSeries();
                s.XValues = x;
                s.Values = columns[c, System.Reflection.Missing.Value];
            }
        }

        // Moves the chart from the workbook's chart sheets onto the worksheet called Name, as the
        // last of its shapes.
        public Chart Location(XlChartLocation Where, object Name)
        {
            Worksheet sheet = workbook.Worksheets.Find((string)Name);
            sheet.Shapes.Add(new Shape { Name = this.Name, Width = 360, Height = 216 });
            workbook.Charts.Remove(this);
            return this;
        }
    }

    public class SeriesCollection
    {
        private readonly List<Series> items = new List<Series>();

        public int Count => items.Count;

        public Series NewSeries()
        {
            var s = new Series(this);
            items.Add(s);
            return s;
        }

        internal Series Item(int index) => items[index - 1];
        internal void Remove(Series s) => items.Remove(s);
        internal void Clear() => items.Clear();
    }

    public class Series
    {
        private readonly SeriesCollection owner;

        internal Series(SeriesCollection owner) { this.owner = owner; }

        public object XValues { get; set; }
        public object Values { get; set; }
        public string Name { get; set; }
        public XlMarkerStyle MarkerStyle { get; set; }
        public XlAxisGroup AxisGroup { get; set; }

        public object Delete()
        {
            owner.Remove(this);
            return null;
        }
    }

    public class Axis
    {
        public bool HasTitle { get; set; }
        public AxisTitle AxisTitle { get; } = new AxisTitle();
        public bool HasMajorGridlines { get; set; }
        public TickLabels TickLabels { get; } = new TickLabels();
    }

    public class AxisTitle
    {
        public string Text { get; set; }
    }

    public class TickLabels
    {
        public object NumberFormat { get; set; }
    }

    // Worksheet.ChartObjects(...): charts embedded in a worksheet.
    public class ChartObjects
    {
        public ChartObject Add(double Left, double Top, double Width, double Height) =>
            new ChartObject(new Chart(null, "Chart"));
    }

    public class ChartObject
    {
        internal ChartObject(Chart chart) { Chart = chart; }

        public Chart Chart { get; }
    }

    public class Shapes
    {
        private readonly List<Shape> items = new List<Shape>();

        public int Count => items.Count;

        public Shape Item(object Index) => items[Convert.ToInt32(Index) - 1];

        public Shape AddOLEObject(object ClassType, object Filename, object Link, object DisplayAsIcon,
            object IconFileName, object IconIndex, object IconLabel, object Left, object Top, object Width, object Height) =>
            Add(new Shape { Left = Convert.ToSingle(Left), Top = Convert.ToSingle(Top), Width = Convert.ToSingle(Width), Height = Convert.ToSingle(Height) });

        public Shape AddFormControl(XlFormControl Type, int Left, int Top, int Width, int Height) =>
            Add(new Shape { Left = Left, Top = Top, Width = Width, Height = Height });

        internal Shape Add(Shape shape)
        {
            items.Add(shape);
            return shape;
        }
    }

    public class Shape
    {
        internal Shape() { }

        public string Name { get; set; }
        public float Top { get; set; }
        public float Left { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public string OnAction { get; set; }
        public TextFrame TextFrame { get; } = new TextFrame();
    }

    public class TextFrame
    {
        private readonly Characters characters = new Characters();

        public Characters Characters(object Start = null, object Length = null) => characters;
    }

    public class Characters
    {
        public string Text { get; set; }
    }
}
