// Stand-in for Microsoft Excel's COM interop assembly (Microsoft.Office.Interop.Excel): the
// application, its workbooks and their sheet collections. Excel is a host program that cannot
// run here, so this is a plain in-memory model with only the members this project calls.
//
// What it does:
// - Worksheets keep the cell values the code writes (Cells[r,c].Value2, Paste of the clipboard's
//   tab/newline text) and give them back through Value2 / Text.
// - Workbook.SaveAs / Save / Close(true, ...) write the workbook as a tab-separated text file,
//   whatever the file name's extension or the XlFileFormat asked for. Workbooks.Open reads such
//   a file back.
// - Charts, axes, series and shapes are plain property holders; nothing is drawn.
// - Visible = true shows nothing: there is no Excel window. A workbook that the code leaves open
//   for the user (without saving it) is simply dropped. Quit does nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application() { Workbooks = new Workbooks(this); }

        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }
        public Workbooks Workbooks { get; }
        public Workbook ActiveWorkbook { get; internal set; }

        public void Quit() { }
    }

    public class ApplicationClass : Application { }

    public class Workbooks
    {
        private readonly Application application;

        internal Workbooks(Application application) { this.application = application; }

        public Workbook Add(object Template)
        {
            var workbook = new Workbook();
            workbook.Worksheets.Add(null, null, null, null);
            application.ActiveWorkbook = workbook;
            return workbook;
        }

        // Reads a tab-separated text file (as written by SaveAs) into the first sheet.
        public Workbook Open(object Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            string path = (string)Filename;
            string text;
            try { text = File.ReadAllText(path); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new COMException("Cannot open '" + path + "': " + e.Message);
            }
            Workbook workbook = Add(null);
            workbook.FullName = path;
            Worksheet sheet = workbook.Worksheets[1];
            sheet.PutText(1, 1, text);
            return workbook;
        }
    }

    public class Workbook
    {
        public Workbook()
        {
            Worksheets = new Sheets(this);
            Charts = new Charts(this);
        }

        public Sheets Worksheets { get; }
        public Charts Charts { get; }
        public Worksheet ActiveSheet { get; internal set; }
        // The workbook's VBA project (stand-in: stubs/VbeInterop keeps the code added to it).
        public Microsoft.Vbe.Interop.VBProject VBProject { get; } = new Microsoft.Vbe.Interop.VBProject();

        // The file the workbook was last saved to or opened from; null until then.
        internal string FullName;

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            FullName = (string)Filename;
            Write(FullName);
        }

        // A workbook that was never saved or opened has no file, so Save then does nothing.
        public void Save()
        {
            if (FullName != null)
                Write(FullName);
        }

        // Saves only when SaveChanges is the boolean true (to Filename if one is given).
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            if (SaveChanges is bool save && save)
            {
                if (Filename is string name)
                    FullName = name;
                Save();
            }
        }

        // One sheet is written as plain rows of tab-separated cell texts. With several sheets,
        // each block starts with a "[sheet name]" line and blocks are separated by a blank line.
        private void Write(string path)
        {
            var text = new StringBuilder();
            bool several = Worksheets.Count > 1;
            for (int i = 1; i <= Worksheets.Count; i++)
            {
                if (several)
                {
                    if (i > 1) text.Append("\r\n");
                    text.Append('[').Append(Worksheets[i].Name).Append("]\r\n");
                }
                Worksheets[i].AppendText(text);
            }
            try { File.WriteAllText(path, text.ToString(), Encoding.UTF8); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new COMException("Cannot save '" + path + "': " + e.Message);
            }
        }
    }

    // Workbook.Worksheets.
    public class Sheets
    {
        private readonly Workbook workbook;
        private readonly List<Worksheet> sheets = new List<Worksheet>();
        private int created;

        internal Sheets(Workbook workbook) { this.workbook = workbook; }

        internal int Count => sheets.Count;

        public Worksheet this[object Index] => sheets[Convert.ToInt32(Index) - 1];

        // Inserts after After or before Before when given, otherwise before the active sheet.
        // The new sheet becomes the active one.
        public Worksheet Add(object Before, object After, object Count, object Type)
        {
            created++;
            var sheet = new Worksheet(workbook, "Sheet" + created);
            int at;
            if (After is Worksheet after)
                at = sheets.IndexOf(after) + 1;
            else if (Before is Worksheet before)
                at = sheets.IndexOf(before);
            else
                at = workbook.ActiveSheet == null ? 0 : sheets.IndexOf(workbook.ActiveSheet);
            sheets.Insert(at, sheet);
            workbook.ActiveSheet = sheet;
            return sheet;
        }

        internal Worksheet Find(string name) => sheets.Find(s => s.Name == name);
    }

    // Workbook.Charts: the chart sheets. Chart.Location moves a chart out of here onto a worksheet.
    public class Charts
    {
        private readonly Workbook workbook;
        private readonly List<Chart> charts = new List<Chart>();
        private int created;

        internal Charts(Workbook workbook) { this.workbook = workbook; }

        public int Count => charts.Count;

        public Chart this[object Index] => charts[Convert.ToInt32(Index) - 1];

        public Chart Add(object Before, object After, object Count, object Type)
        {
            created++;
            var chart = new Chart(workbook, "Chart" + created);
            charts.Add(chart);
            return chart;
        }

        internal void Remove(Chart chart) => charts.Remove(chart);
    }
}
