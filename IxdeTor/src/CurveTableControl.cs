using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BaseGui;

namespace IxdeTor
{
    /// <summary>
    /// A table of CurvePoints rows of one kind (RowType) under a line of column headings. The rows
    /// talk to the laser themselves; the table builds them, passes its settings down, starts their
    /// reads, writes and file transfers, and collects each row's X/Y into x_axis/y_axis.
    /// </summary>
    public class CurveTableControl : UserControl
    {
        /// <summary>
        /// The row kind to build. The default (0) is CurveRow. MaxEnergy and MaxEnergyRow both build
        /// MaxEnergyRow; HalfWaveAngleRow builds TaliskerWaveplateRow.
        /// </summary>
        public enum RowTypeSelections
        {
            CurveRow,
            CalibratorRow,
            EEPROMCurveRow,
            MaxEnergyRow,
            MaxEnergy,
            RegisterRow,
            TaliskerEEPROM,
            HalfWaveAngleRow
        }

        public delegate void DataReadyEvent(object sender, EventArgs e);
        /// <summary>
        /// Raised once every row has reported after ForceHardwareRetrieve, and after
        /// ForceHardwareUpdate has written all rows.
        /// </summary>
        public event DataReadyEvent DataReady;

        public delegate void PlotableDataChange(object sender, EventArgs e);
        /// <summary>
        /// Raised when x_axis/y_axis change: after a full read or write, a file read, a reorder,
        /// or when one row reports on its own (an edit).
        /// </summary>
        public event PlotableDataChange PlotableDataChangeEvent;

        public BaseRow[] row = new BaseRow[0];
        public double[] x_axis = new double[0];
        public double[] y_axis = new double[0];

        private Panel headingPanel;
        private Panel rowPanel;
        private DataLogger logger;
        private DataLogger rowsLogger;
        private RowTypeSelections rowType;
        private int curvePoints;
        private int curveNumber;
        private int column1FixedAt;
        private bool dynamicUpdate = true;
        private int tMax, tMin;
        private Font headingsFont;
        /// <summary>
        /// Row reports still due from ForceHardwareRetrieve (overlapping calls add up, so DataReady
        /// waits for the last read); -1 while ForceHardwareUpdate writes them.
        /// </summary>
        private int pending;

        public CurveTableControl()
        {
            headingPanel = new Panel();
            rowPanel = new Panel();
            SuspendLayout();
            headingPanel.Dock = DockStyle.Top;
            headingPanel.Height = 20;
            rowPanel.Dock = DockStyle.Fill;
            rowPanel.AutoScroll = true;
            rowPanel.Resize += (sender, e) => LayoutTable();
            Controls.Add(rowPanel);
            Controls.Add(headingPanel);
            Name = "CurveTableControl";
            Size = new Size(266, 262);
            ResumeLayout(false);
        }

        public DataLogger reference
        {
            set { logger = value; }
        }

        public RowTypeSelections RowType
        {
            get { return rowType; }
            set { rowType = value; }
        }

        /// <summary>
        /// The number of rows RegenerateTable builds.
        /// </summary>
        public int CurvePoints
        {
            get { return curvePoints; }
            set { curvePoints = value; }
        }

        /// <summary>
        /// The laser curve the CurveRows read and write; changing it retargets rows already built.
        /// </summary>
        public int CurveNumber
        {
            get { return curveNumber; }
            set
            {
                curveNumber = value;
                foreach (BaseRow r in row)
                    if (r is CurveRow)
                        ((CurveRow)r).Curve = value;
            }
        }

        /// <summary>
        /// Width of the first column in pixels; 0 shares the width equally among all columns.
        /// </summary>
        public int Column1FixedAt
        {
            get { return column1FixedAt; }
            set
            {
                column1FixedAt = value;
                foreach (BaseRow r in row)
                    r.Column1FixedAt = value;
                LayoutTable();
            }
        }

        /// <summary>
        /// When true, rows read the laser as they load and write each field back as it is left.
        /// </summary>
        public bool DynamicUpdate
        {
            get { return dynamicUpdate; }
            set
            {
                dynamicUpdate = value;
                foreach (BaseRow r in row)
                    r.DynamicUpdate = value;
            }
        }

        public Font HeadingsFont
        {
            get { return headingsFont ?? Font; }
            set { headingsFont = value; LayoutTable(); }
        }

        /// <summary>
        /// Wavelength limits of the CurveRows (0 leaves a row's own limit).
        /// </summary>
        public int TMax
        {
            get { return tMax; }
            set { tMax = value; ApplyLimits(); }
        }

        public int TMin
        {
            get { return tMin; }
            set { tMin = value; ApplyLimits(); }
        }

        /// <summary>
        /// Throws the rows away and builds CurvePoints new rows of RowType (numbered 0 up), with the
        /// current reference, curve number and settings.
        /// </summary>
        public void RegenerateTable()
        {
            SuspendLayout();
            rowPanel.SuspendLayout();
            foreach (BaseRow r in row)
            {
                r.RowDataReadyEvent -= Row_DataReady;
                rowPanel.Controls.Remove(r);
                r.Dispose();
            }
            rowPanel.AutoScrollPosition = new Point(0, 0);

            row = new BaseRow[Math.Max(curvePoints, 0)];
            x_axis = new double[row.Length];
            y_axis = new double[row.Length];
            pending = 0;
            rowsLogger = logger;
            for (int i = 0; i < row.Length; i++)
            {
                row[i] = NewRow(i);
                row[i].DynamicUpdate = dynamicUpdate;
                row[i].Column1FixedAt = column1FixedAt;
                row[i].TabIndex = i;
                row[i].RowDataReadyEvent += Row_DataReady;
                rowPanel.Controls.Add(row[i]);
            }
            ApplyLimits();
            rowPanel.ResumeLayout(false);
            ResumeLayout(false);
            LayoutTable();
        }

        private BaseRow NewRow(int i)
        {
            switch (rowType)
            {
                case RowTypeSelections.CalibratorRow:
                    CalibratorRow calibratorRow = new CalibratorRow(i, logger);
                    calibratorRow.RowKeyPress += Row_KeyPress;
                    return calibratorRow;
                case RowTypeSelections.EEPROMCurveRow:
                    EEPROMCurveRow eepromCurveRow = new EEPROMCurveRow(i, logger);
                    eepromCurveRow.RowKeyPress += Row_KeyPress;
                    return eepromCurveRow;
                case RowTypeSelections.MaxEnergyRow:
                case RowTypeSelections.MaxEnergy:
                    MaxEnergyRow maxEnergyRow = new MaxEnergyRow(row.Length, i, logger);
                    maxEnergyRow.RowKeyPress += Row_KeyPress;
                    return maxEnergyRow;
                case RowTypeSelections.RegisterRow:
                    return new RegisterRow(i, logger);
                case RowTypeSelections.TaliskerEEPROM:
                    TaliskerEEPROMRow eepromRow = new TaliskerEEPROMRow(i, logger);
                    eepromRow.RowKeyPress += Row_KeyPress;
                    return eepromRow;
                case RowTypeSelections.HalfWaveAngleRow:
                    TaliskerWaveplateRow waveplateRow = new TaliskerWaveplateRow(i, logger);
                    waveplateRow.RowKeyPress += Row_KeyPress;
                    return waveplateRow;
                default:
                    CurveRow curveRow = new CurveRow(curveNumber, i, logger);
                    curveRow.RowKeyPress += Row_KeyPress;
                    return curveRow;
            }
        }

        /// <summary>
        /// Starts every row's read from the laser; DataReady follows once all have reported. Rows
        /// built before the reference was set are rebuilt first, since a row keeps the logger it
        /// was made with.
        /// </summary>
        public void ForceHardwareRetrieve()
        {
            if (rowsLogger != logger)
                RegenerateTable();
            if (logger == null || row.Length == 0)
            {
                // Nothing to read: the rows have no laser to ask.
                RaiseDataReady();
                return;
            }
            BaseRow.ErrorFlag = false;
            pending = Math.Max(pending, 0) + row.Length;
            foreach (BaseRow r in row)
                r.HardwareRetrieve();
        }

        /// <summary>
        /// Writes every row to the laser, then raises PlotableDataChangeEvent and DataReady.
        /// </summary>
        public void ForceHardwareUpdate()
        {
            if (rowsLogger != logger)
                RegenerateTable();
            pending = -1;
            try
            {
                foreach (BaseRow r in row)
                    r.HardwareUpdate(this, EventArgs.Empty);
            }
            finally
            {
                pending = 0;
            }
            UpdateAxes();
            RaisePlotableDataChange();
            RaiseDataReady();
        }

        /// <summary>
        /// Writes every row, in order, to the writer.
        /// </summary>
        public void ForceFileUpdate(TextWriter writer)
        {
            foreach (BaseRow r in row)
                r.FileUpdate(writer);
        }

        /// <summary>
        /// Lets every row, in order, read its line from the reader (which must be a StreamReader).
        /// </summary>
        public void ForceFileRetrieve(TextReader reader)
        {
            foreach (BaseRow r in row)
                r.FileRetrieve(reader);
            UpdateAxes();
            RaisePlotableDataChange();
        }

        /// <summary>
        /// Sorts the rows by X (column 1) or Y (column 2), rising, with unset (0) values last, and
        /// renumbers them in the new order. Returns false, and leaves the order alone, when two set
        /// values are equal.
        /// </summary>
        public bool ReOrderRows(int column)
        {
            Func<BaseRow, double> key = r => column == 2 ? r.Y_coord : r.X_coord;
            List<double> set = row.Select(key).Where(v => v != 0).ToList();
            if (set.Distinct().Count() != set.Count)
                return false;

            int[] numbers = row.Select(r => r.RowNumber).ToArray();
            row = row.OrderBy(r => key(r) == 0).ThenBy(key).ToArray();
            for (int i = 0; i < row.Length; i++)
            {
                row[i].RowNumber = numbers[i];
                row[i].TabIndex = i;
            }
            LayoutTable();
            UpdateAxes();
            RaisePlotableDataChange();
            return true;
        }

        private void Row_DataReady(object sender, EventArgs e)
        {
            if (pending < 0)
                return;    // ForceHardwareUpdate reports once for all rows
            int i = Array.IndexOf(row, sender as BaseRow);
            if (i < 0)
                return;
            x_axis[i] = row[i].X_coord;
            y_axis[i] = row[i].Y_coord;
            if (pending == 0)
            {
                RaisePlotableDataChange();
            }
            else if (--pending == 0)
            {
                RaisePlotableDataChange();
                RaiseDataReady();
            }
        }

        /// <summary>
        /// Enter in a row's last field moves on to the next row.
        /// </summary>
        private void Row_KeyPress(object sender, KeyPressEventArgs e)
        {
            int i = Array.IndexOf(row, sender as BaseRow);
            if (i >= 0 && i + 1 < row.Length)
                row[i + 1].SelectNextControl(null, true, true, true, true);
        }

        private void UpdateAxes()
        {
            for (int i = 0; i < row.Length; i++)
            {
                x_axis[i] = row[i].X_coord;
                y_axis[i] = row[i].Y_coord;
            }
        }

        private void ApplyLimits()
        {
            foreach (BaseRow r in row)
            {
                CurveRow curveRow = r as CurveRow;
                if (curveRow == null)
                    continue;
                if (tMax > 0)
                    curveRow.Wavelength_Max = tMax;
                if (tMin > 0)
                    curveRow.Wavelength_Min = tMin;
            }
        }

        private void RaiseDataReady()
        {
            if (DataReady != null)
                DataReady(this, EventArgs.Empty);
        }

        private void RaisePlotableDataChange()
        {
            if (PlotableDataChangeEvent != null)
                PlotableDataChangeEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stacks the rows and lays the headings out over the columns the rows draw: the first
        /// column Column1FixedAt wide (or an equal share), the others sharing the rest.
        /// </summary>
        private void LayoutTable()
        {
            if (headingPanel == null)
                return;
            int height = 0;
            foreach (BaseRow r in row)
                height += r.Height;
            bool vScroll = height > rowPanel.Height;
            int width = rowPanel.Width - (vScroll ? 17 : 0);

            int y = rowPanel.AutoScrollPosition.Y;
            foreach (BaseRow r in row)
            {
                r.BaseRowVScroll = vScroll;
                r.Bounds = new Rectangle(0, y, width, r.Height);
                r.Invalidate();
                y += r.Height;
            }

            string[] headings = row.Length > 0 ? row[0].HeadingStrings : new string[0];
            headingPanel.SuspendLayout();
            while (headingPanel.Controls.Count > headings.Length)
                headingPanel.Controls[headingPanel.Controls.Count - 1].Dispose();
            while (headingPanel.Controls.Count < headings.Length)
                headingPanel.Controls.Add(new Label { BorderStyle = BorderStyle.FixedSingle, TextAlign = ContentAlignment.MiddleCenter });
            headingPanel.Height = HeadingsFont.Height + 8;
            int x = 0;
            for (int i = 0; i < headings.Length; i++)
            {
                int w;
                if (column1FixedAt > 0)
                    w = i == 0 ? column1FixedAt : (width - column1FixedAt) / Math.Max(headings.Length - 1, 1);
                else
                    w = width / headings.Length;
                Control heading = headingPanel.Controls[i];
                heading.Text = headings[i];
                heading.Font = HeadingsFont;
                heading.Bounds = new Rectangle(x, 0, w, headingPanel.Height);
                x += w;
            }
            headingPanel.ResumeLayout(false);
        }
    }
}
