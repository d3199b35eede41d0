// Stand-in for Microsoft Excel's COM interop assembly (Microsoft.Office.Interop.Excel): a
// worksheet that keeps its cell values in memory, and Range as a rectangle of that sheet's cells.
// Only the members this project calls are here. See Application.cs for the overall behaviour.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Worksheet
    {
        void Activate();
    }

    public class Worksheet : _Worksheet
    {
        internal const int MaxRows = 1048576, MaxColumns = 16384;

        private readonly Workbook workbook;
        // Cell values by (row, column), both counted from 1. An empty cell has no entry.
        private readonly Dictionary<(int, int), object> cells = new Dictionary<(int, int), object>();

        internal Worksheet(Workbook workbook, string name)
        {
            this.workbook = workbook;
            Name = name;
            Shapes = new Shapes();
        }

        public string Name { get; set; }
        public Range Cells => new Range(this, 1, 1, MaxRows, MaxColumns, false);
        public Range Columns => new Range(this, 1, 1, MaxRows, MaxColumns, true);
        public Shapes Shapes { get; }

        private ChartObjects chartObjects;
        public ChartObjects ChartObjects(object Index) => chartObjects ?? (chartObjects = new ChartObjects());

        public void Activate() { workbook.ActiveSheet = this; }

        // Cell1 and Cell2 are Ranges (their top-left cells) or "A1"-style addresses.
        public Range get_Range(object Cell1, object Cell2)
        {
            (int r1, int c1) = Corner(Cell1);
            (int r2, int c2) = Cell2 == null || Cell2 is System.Reflection.Missing ? (r1, c1) : Corner(Cell2);
            return new Range(this, Math.Min(r1, r2), Math.Min(c1, c2), Math.Max(r1, r2), Math.Max(c1, c2), false);
        }

        private static (int, int) Corner(object cell)
        {
            if (cell is Range range)
                return (range.Row1, range.Column1);
            string address = ((string)cell).Replace("$", "").ToUpperInvariant();
            int i = 0, column = 0;
            while (i < address.Length && char.IsLetter(address[i]))
                column = column * 26 + (address[i++] - 'A' + 1);
            return (int.Parse(address.Substring(i), CultureInfo.InvariantCulture), column);
        }

        // Pastes the clipboard's text at Destination: one row per line, one cell per tab.
        public void Paste(object Destination, object Link)
        {
            var at = (Range)Destination;
            PutText(at.Row1, at.Column1, System.Windows.Forms.Clipboard.GetText());
        }

        internal void PutText(int row, int column, string text)
        {
            string[] lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            int count = lines.Length;
            if (count > 0 && lines[count - 1] == "")
                count--;   // the text's final line break does not start another row
            for (int i = 0; i < count; i++)
            {
                string[] fields = lines[i].Split('\t');
                for (int j = 0; j < fields.Length; j++)
                    SetCell(row + i, column + j, fields[j]);
            }
        }

        internal object GetCell(int row, int column) => cells.TryGetValue((row, column), out object value) ? value : null;

        internal void SetCell(int row, int column, object value)
        {
            if (value == null || value as string == "")
                cells.Remove((row, column));
            else
                cells[(row, column)] = value;
        }

        // Rows 1 to the last used one; each row's cell texts up to its last used cell, tab-separated.
        internal void AppendText(StringBuilder text)
        {
            if (cells.Count == 0) return;
            int lastRow = cells.Keys.Max(k => k.Item1);
            for (int row = 1; row <= lastRow; row++)
            {
                int lastColumn = cells.Keys.Where(k => k.Item1 == row).Select(k => k.Item2).DefaultIfEmpty(0).Max();
                for (int column = 1; column <= lastColumn; column++)
                {
                    if (column > 1) text.Append('\t');
                    text.Append(Range.TextOf(GetCell(row, column)));
                }
                text.Append("\r\n");
            }
        }
    }

    public class Range
    {
        // Nominal cell size in points, used only for the position members.
        private const double RowHeight = 15, ColumnWidth = 48;

        private readonly Worksheet sheet;
        internal readonly int Row1, Column1, Row2, Column2;
        // True for a Columns collection: indexing it with one number picks a column.
        private readonly bool columns;

        internal Range(Worksheet sheet, int row1, int column1, int row2, int column2, bool columns)
        {
            this.sheet = sheet;
            Row1 = row1; Column1 = column1; Row2 = row2; Column2 = column2;
            this.columns = columns;
        }

        // [row, column] counted from this range's top-left cell; on a Columns range,
        // [n, Missing] is the range's n-th column.
        public Range this[object RowIndex, object ColumnIndex]
        {
            get
            {
                if (columns && ColumnIndex is System.Reflection.Missing)
                {
                    int column = Column1 + Convert.ToInt32(RowIndex) - 1;
                    return new Range(sheet, Row1, column, Row2, column, false);
                }
                int r = Row1 + Convert.ToInt32(RowIndex) - 1, c = Column1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(sheet, r, c, r, c, false);
            }
        }

        public Range Columns => new Range(sheet, Row1, Column1, Row2, Column2, true);

        // Value2 reads and writes the top-left cell (the project uses it on single cells only).
        // Text the way Excel takes it in: a number gives a double, a date its OLE date number.
        public object Value2
        {
            get { return Interpret(sheet.GetCell(Row1, Column1)); }
            set { sheet.SetCell(Row1, Column1, value); }
        }

        private static object Interpret(object value)
        {
            if (value is DateTime date)
                return date.ToOADate();
            if (value is string s)
            {
                if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double number))
                    return number;
                if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                    return date.ToOADate();
            }
            return value;
        }

        public object Text => TextOf(sheet.GetCell(Row1, Column1));

        internal static string TextOf(object value) => value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);

        public double Top => (Row1 - 1) * RowHeight;
        public double Left => (Column1 - 1) * ColumnWidth;
        public double Width => (Column2 - Column1 + 1) * ColumnWidth;

        private Font font;
        public Font Font => font ?? (font = new Font());

        public object AutoFit() => null;

        // Sorts the range's rows top to bottom on the Key1 column, ascending; numbers come
        // before text and empty cells last. The other arguments are the ones the project passes.
        public object Sort(object Key1, XlSortOrder Order1, object Key2, object Type, XlSortOrder Order2, object Key3,
            XlSortOrder Order3, XlYesNoGuess Header, object OrderCustom, object MatchCase, XlSortOrientation Orientation,
            XlSortMethod SortMethod, XlSortDataOption DataOption1, XlSortDataOption DataOption2, XlSortDataOption DataOption3)
        {
            int key = ((Range)Key1).Column1 - Column1;
            int width = Column2 - Column1 + 1;
            var rows = new List<object[]>();
            for (int r = Row1; r <= Row2; r++)
            {
                var row = new object[width];
                for (int c = 0; c < width; c++)
                    row[c] = sheet.GetCell(r, Column1 + c);
                rows.Add(row);
            }
            Func<object[], object> keyOf = row => Interpret(row[key]);
            var sorted = rows
                .OrderBy(row => keyOf(row) == null ? 2 : keyOf(row) is string ? 1 : 0)
                .ThenBy(row => keyOf(row) is string ? 0.0 : Convert.ToDouble(keyOf(row) ?? 0.0, CultureInfo.CurrentCulture))
                .ThenBy(row => keyOf(row) as string ?? "", StringComparer.CurrentCultureIgnoreCase)
                .ToList();
            for (int r = 0; r < sorted.Count; r++)
                for (int c = 0; c < width; c++)
                    sheet.SetCell(Row1 + r, Column1 + c, sorted[r][c]);
            return null;
        }
    }

    public class Font
    {
        public object Color { get; set; }
    }
}
